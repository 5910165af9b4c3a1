/*
 * Answers questions about the logged-in user and the install location from the registry, falling
 * back to the application base directory. The three Login properties read the current user's Login
 * key on every call and cache nothing. DeployFolder and LocalDeployFolder cache their result in
 * static fields and check on each call that the folder still exists, so a folder that disappears
 * triggers a fresh search. A registry folder counts only if it exists and holds a marker file:
 * Lookup.xml for the VPM key, ClientFrameWork.exe for the Central key.
 */
using System;
using System.Configuration;
using System.IO;
using Microsoft.Win32;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Helper class to query user and environment info
    /// </summary>
    public static class EnvironmentHelper
    {
        private const string VB_CENTRAL_LOGIN = "HKEY_CURRENT_USER\\SOFTWARE\\VB and VBA Program Settings\\CentralConnection\\Login";
        private const string USER_VAL = "User";
        private const string CONNKEY_VAL = "ConnKey";
        private const string EMPID_VAL = "EmpId";
        public const string LOOKUP_XML = "Lookup.xml";
        public const string LOOKUP_BIN = "Lookup.bin";
        public const string KEYDATASTORE_DLL = "KeydataStore.dll";

        private const string CLIENT_FRAME_WORK_EXE = "ClientFrameWork.exe";
        private const string HKLM_CENTRAL_KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\VALNEVIK\Central";
        private const string HKLM_VPM_KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\VALNEVIK\VPM";
        private const string DEPLOYFOLDER_NAME = "DeployFolder";
        private const string HKLM_WOW_CENTRAL_KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\VALNEVIK\Central";
        private const string HKLM_WOW_VPM_KEY = @"HKEY_LOCAL_MACHINE\SOFTWARE\Wow6432Node\VALNEVIK\VPM";
        /// <summary>
        /// Cache for DeployFolder; a null, empty or vanished value makes the next read search
        /// again.
        /// </summary>
        private static string _deployFolder;
        private static string _localDeployFolder;

        static EnvironmentHelper()
        {
            _deployFolder = string.Empty;
            _localDeployFolder = string.Empty;
        }

        /// <summary>
        /// The 'working' database of the user that is currently logged in. Read from the current user's VB Central Connection Login registry key. 
        /// </summary>
        public static string LoginDbKey
        {
            get
            {
                // Registry.GetValue gives null when the key is absent and the supplied null
                // default when the value is absent; the as-cast also gives null for a non-string
                // value such as a DWORD, so each of these cases ends as an empty string.
                var connkey = Registry.GetValue(VB_CENTRAL_LOGIN, CONNKEY_VAL, null) as string;
                return connkey ?? string.Empty;
            }
        }

        /// <summary>
        /// The empid of the user that is currently logged in. Read from the current user's VB Central Connection Login registry key. 
        /// </summary>
        public static int LoginEmpId
        {
            get
            {
                var empIdText = Registry.GetValue(VB_CENTRAL_LOGIN, EMPID_VAL, null) as string;

                int empId;
                // TryParse fails on null, empty or non-numeric text and on numbers beyond int
                // range, e.g. "12x" or "99999999999", and each of these becomes -1.
                if (!int.TryParse(empIdText, out empId))
                {
                    return -1;
                }
                return empId;
            }
        }

        /// <summary>
        /// The name of the user that is currently logged in. Read from the current user's VB Central Connection Login registry key. 
        /// </summary>
        public static string LoginUser
        {
            get
            {
                var empname = Registry.GetValue(VB_CENTRAL_LOGIN, USER_VAL, null) as string;
                return empname ?? string.Empty;
            }
        }


        /// <summary>
        /// Find the path of lookup.xml using the configured path hint.
        /// </summary>
        /// <returns></returns>
        public static string LookupXmlPath()
        {
            //read configured path hint
            var configuredPathHint = ConfigurationManager.AppSettings.Get("LookUpXMLPath");
            // The hint is null when the LookUpXMLPath app setting is absent, and it is passed on
            // unchanged.
            return LookupXmlPath(configuredPathHint);
        }

        public static string LookupXmlPath(string configuredPathHint)
        {
            var finder=new LookupXmlLocator(configuredPathHint);
            return finder.GetPath();
        }

		/// <summary>
        /// Get deploy folder e.g D:\Program File\VALNEVIK\Central\Assets-end-user
        /// If not found LookupXML and ClientFrameWork, return the application base directory
        /// </summary>
        public static string DeployFolder
        {
            get
            {
                // Reuse the cached folder only while it still exists on disk.
                if (!string.IsNullOrEmpty(_deployFolder) && Directory.Exists(_deployFolder))
                {
                    return _deployFolder;
                }

                // Order matters: when both keys point to valid folders, the VPM folder wins over
                // the Central folder.
                _deployFolder = GetFolderByVpmKey();

                if (!string.IsNullOrEmpty(_deployFolder) && Directory.Exists(_deployFolder))
                {
                    return _deployFolder;
                }

                _deployFolder = GetFolderByCentralKey();

                if (!string.IsNullOrEmpty(_deployFolder) && Directory.Exists(_deployFolder))
                {
                    return _deployFolder;
                }

                // This fallback is cached too, so while it exists later calls return it without
                // reading the registry again, even if a key is added afterwards.
                _deployFolder = AppDomain.CurrentDomain.BaseDirectory;
                
                return _deployFolder;
            }
        }

        public static string LocalDeployFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(_localDeployFolder) && Directory.Exists(_localDeployFolder))
                {
                    return _localDeployFolder;
                }

                // Unlike DeployFolder, the VPM key is never consulted, so the result is the
                // Central folder or the base directory.
                _localDeployFolder = GetFolderByCentralKey();

                if (!string.IsNullOrEmpty(_localDeployFolder) && Directory.Exists(_localDeployFolder))
                {
                    return _localDeployFolder;
                }

                _localDeployFolder = AppDomain.CurrentDomain.BaseDirectory;

                return _localDeployFolder;
            }
        }

        internal static string GetFolderByCentralKey()
        {
            var centralKey = HKLM_CENTRAL_KEY;

            // IntPtr.Size is 8 in a 64-bit process; the explicit Wow6432Node path lets it read the
            // same 32-bit registry view that a 32-bit process reaches through the plain path.
            if (IntPtr.Size == 8)
            {
                centralKey = HKLM_WOW_CENTRAL_KEY;
            }

            var folder = Registry.GetValue(centralKey, DEPLOYFOLDER_NAME, null) as string;

            // A folder without ClientFrameWork.exe is rejected with an empty string, so callers
            // move on to their next candidate.
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder) && IsClientFrameWorkExeExists(folder))
            {
                return folder;
            }

            return string.Empty;
        }

        internal static string GetFolderByVpmKey()
        {
            var vpmKey = HKLM_VPM_KEY;
            if (IntPtr.Size == 8)
            {
                vpmKey = HKLM_WOW_VPM_KEY;
            }

            var folder = Registry.GetValue(vpmKey, DEPLOYFOLDER_NAME, null) as string;

            // The VPM folder must contain Lookup.xml, not ClientFrameWork.exe, to be accepted.
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder) && IsLookUpXmlExists(folder))
            {
                return folder;
            }

            return string.Empty;
        }

        private static bool IsClientFrameWorkExeExists(string folder)
        {
            // Path.Combine adds a separator only when needed, e.g. D:\App and D:\App\ both give
            // D:\App\ClientFrameWork.exe.
            var clientFrameWorkPath = Path.Combine(folder, CLIENT_FRAME_WORK_EXE);
            return File.Exists(clientFrameWorkPath);
        }

        private static bool IsLookUpXmlExists(string folder)
        {
            var lookUpXmlPath = Path.Combine(folder, LOOKUP_XML);
            return File.Exists(lookUpXmlPath);
        }

        private static bool IsKeyDataStoreExists(string folder)
        {
            var keyDataStorePath = Path.Combine(folder, KEYDATASTORE_DLL);
            return File.Exists(keyDataStorePath);
        }
    }
}
