using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using VALNEVIK.Central.Common.AppServices.Security;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Lookup Bin Manager
    /// </summary>
    internal class LookupBinManager
    {
        /// <summary>
        /// Last cached document
        /// </summary>
        private static XmlDocument _doc;
        
        /// <summary>
        /// Path of the cached document
        /// </summary>
        private static string _docPath;
        
        private readonly LookupBinLocator _locator;

        /// <summary>
        /// Creates an instance of LookupBinManager with a specific LookupBinLocator.
        /// </summary>
        /// <param name="locator"></param>
        internal LookupBinManager(LookupBinLocator locator)
        {
            _locator = locator;
        }

        // Whether the cached lookup bin document can be used
        private bool CanUseCachedLookupBinDoc(string path)
        {
            // This static cache is shared per process and is separate from the lookup.xml cache.
            if (_doc == null) 
                return false;
            
            if (string.IsNullOrEmpty(_docPath))
                return false;
            
            return _docPath == path;
        }

        /// <summary>
        /// Read lookup bin from the local deployment
        /// </summary>
        /// <returns>Lookup bin content as a XmlDocument</returns>
        internal XmlDocument GetLookupBin()
        {
            // A path change forces a reload, and a null result is retried on the next call.
            if (CanUseCachedLookupBinDoc(_locator.GetPath()))
            {
                return _doc;
            }
            
            _doc = ReadLookupBin(_locator.GetPath());
            _docPath = _locator.GetPath();
            
            return _doc;
        }

        /// <summary>
        /// Read lookup bin as XmlDocument with a specific path
        ///
        /// The file provides credential information stored in encrypted format.
        /// 
        /// The Lookup bin Xml Structure:
        /// <Databases xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
        ///   <Database>
        ///     <ConnectionKey>1</ConnectionKey>
        ///     <SqlServerLogin>
        ///       <UserId>SAMPLE_ADMIN</UserId>
        ///       <Password>管理员</Password>
        ///     </SqlServerLogin>
        ///     <UseWindowsAuthentication>false</UseWindowsAuthentication>
        ///   </Database>
        ///</Databases>
        /// </summary>
        /// <param name="lookupBinPath"></param>
        /// <returns></returns>
        private XmlDocument ReadLookupBin(string lookupBinPath)
        {
            if (!File.Exists(lookupBinPath))
            {
                Trace.WriteLine("LookupBinHelper::LoadContent: lookup.bin does not exist, check location:" + lookupBinPath);
                return null;
            }
            
            try
            {
                // The whole file is read as text, which must be the Base64 form produced by
                // EncryptData.
                var content =  ReadEncryptedContent(lookupBinPath);
                // The constructor loads the key library. It runs inside this try, so key-loading
                // failures are logged and return null too.
                var decryptionService = new DataManagementService();
                content = decryptionService.DecryptData(content);
                
                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched.
                doc.XmlResolver = null;
                doc.LoadXml(content);
                return doc;
            }
            catch (Exception ex)
            {
                // A bad key, bad Base64 or malformed XML all end here as null.
                Trace.WriteLine(@"LookupBinHelper::LoadContent: lookup.bin loading failed:" + ex.Message);
                return null;
            }
        }

        // Load lookup bin content
        private static string ReadEncryptedContent(string lookupBinPath)
        {
            using (var fs = new FileStream(lookupBinPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (var sr = new StreamReader(fs))
                {
                    return sr.ReadToEnd();
                }
            }
        }
        
        /// <summary>
        /// Read Lookup Bin Credential.
        /// The UserId and Password are being returned as real contents
        /// as the contents are encrypted within the file.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        internal LookupCredential ReadCredential(string key)
        {
            // Null when the file is missing or unreadable; the caller then keeps the lookup.xml
            // values.
            var xdoc = GetLookupBin();
            return LookupBinParser.GetCredential(xdoc, key);
        }
    }
}
