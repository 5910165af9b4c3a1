using System;
using System.IO;
using VALNEVIK.Central.Common.AppServices.Security;

namespace VALNEVIK.Central.Common.AppServices
{
    // This class provides operations to handle the locating of KeyDataStore file. 
    internal class KeyDataStoreLocator : ILookupLocator
    {
        /// <summary>
        /// Returns the path to KeyDataStore
        /// </summary>
        /// <returns></returns>
        public string GetPath()
        {
            //Get the current app directory
            var workingDirectoryPath = AppDomain.CurrentDomain.BaseDirectory;
            // The application base directory is searched first, so a copy there wins over the
            // local deploy folder. DllName picks the 32- or 64-bit library to match the running
            // process.
            var keyDataStorePath = Path.Combine(workingDirectoryPath, DataManagementService.DllName);
            if (File.Exists(keyDataStorePath)) 
                return keyDataStorePath;
            
            //Get the Local Deploy Folder path
            workingDirectoryPath = EnvironmentHelper.LocalDeployFolder;
            keyDataStorePath = Path.Combine(workingDirectoryPath, DataManagementService.DllName);
            if (File.Exists(keyDataStorePath)) 
                return keyDataStorePath;
            
            // Empty, not null, means neither folder holds the library.
            return string.Empty;
        }
    }
}
