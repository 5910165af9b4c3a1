using System.IO;

namespace VALNEVIK.Central.Common.AppServices
{
    // This class provides operations to handle the locating of lookup.bin file.
    internal class LookupBinLocator : ILookupLocator
    {
        // The cached path to lookup.bin
        private string _pathCached;
        // The lookup xml locator
        private readonly LookupXmlLocator _lookupXmlLocator;

        /// <summary>
        /// Creates an instance of LookupBinLocator, which is dependent on LookupXmlLocator.
        /// </summary>
        /// <param name="lookupXmlLocator"></param>
        public LookupBinLocator(LookupXmlLocator lookupXmlLocator)
        {
            _lookupXmlLocator = lookupXmlLocator;
            // Starts empty so the first GetPath call does the search.
            _pathCached = string.Empty;
        }

        /// <summary>
        /// Returns the path to lookup.bin
        /// The file will only be located in the Deployment Folder where lookup.xml is located
        /// </summary>
        /// <returns></returns>
        public string GetPath()
        {
            //Use cached path
            if (!string.IsNullOrEmpty(_pathCached)) return _pathCached;
            
            //Find the Deploy folder first
            var lookupXmlPath = _lookupXmlLocator.GetPath();
            // Without lookup.xml there is no folder to search, so lookup.bin is reported as
            // missing.
            if (string.IsNullOrEmpty(lookupXmlPath))
                return string.Empty;
            
            //Get the Local Deploy Folder path
            var workingDirectoryPath = Path.GetDirectoryName(lookupXmlPath);
            // Lookup.bin must sit beside lookup.xml; no other folder is searched.
            var lookupBinPath = Path.Combine(workingDirectoryPath, "Lookup.bin");
            if (File.Exists(lookupBinPath))
            {
                // Only a found path is cached. A miss is searched again on every call, so a file
                // copied in later is still picked up.
                _pathCached = lookupBinPath;
                return lookupBinPath;
            }
            
            return string.Empty;
        }
    }
}
