using System.IO;

namespace VALNEVIK.Central.Common.AppServices
{
    // This class provides operations to handle the locating of lookup.xml file.
    internal class LookupXmlLocator : ILookupLocator
    {
        /// <summary>
        /// Comes from configuration or the caller and may be null or empty.
        /// </summary>
        private readonly string _pathHint;
        private string _pathCached;
        
        public LookupXmlLocator()
        {
            _pathHint = string.Empty;
            _pathCached = string.Empty;
        }

        public LookupXmlLocator(string pathHint)
        {
            _pathHint = pathHint;
            _pathCached = string.Empty;
        }

        /// <summary>
        /// Returns the path to lookup.xml
        /// The file is taken from the path hint or else from the Deployment Folder
        /// </summary>
        /// <returns></returns>
        public string GetPath()
        {
            //Use cached path
            if (!string.IsNullOrEmpty(_pathCached)) return _pathCached;
            
            //Use the configuration setting as hint
            if (!string.IsNullOrEmpty(_pathHint) && File.Exists(_pathHint))
            {
                // The hint is used only if the file exists; otherwise the deploy folder is
                // searched.
                _pathCached = _pathHint;
                return _pathHint;
            }
            
            //Get the Deploy Folder path
            var localDeployFolder = EnvironmentHelper.DeployFolder;
            var lookupXmlPath = Path.Combine(localDeployFolder, "Lookup.xml");
            if (File.Exists(lookupXmlPath))
            {
                // Once cached, the path is kept for the life of this locator, even if the file is
                // later moved.
                _pathCached = lookupXmlPath;
                return _pathCached;
            }
            
            // Nothing is cached on a miss, so later calls search again.
            return string.Empty;
        }
    }
}
