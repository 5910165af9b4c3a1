using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Lookup Xml Manager
    /// </summary>
    internal class LookupXmlManager
    {
        /// <summary>
        /// Last cached document
        /// </summary>
        private static XmlDocument _doc;
        
        /// <summary>
        /// Path of the cached document
        /// </summary>
        private static string _docPath;
        
        /// <summary>
        /// The lookup xml locator
        /// </summary>
        private readonly LookupXmlLocator _locator;

        /// <summary>
        /// Creates an instance of LookupXmlManager with a specific LookupXmlLocator.
        /// </summary>
        /// <param name="locator"></param>
        internal LookupXmlManager(LookupXmlLocator locator)
        {
            _locator = locator;
        }

        // Whether the cached lookup xml document can be used
        private bool CanUseCachedLookupXml(string path)
        {
            // The cache is static, so every manager in the process shares it, whatever locator it
            // was given.
            if (_doc == null) 
                return false;
            
            if (string.IsNullOrEmpty(_docPath))
                return false;
            
            // The cache is reused only for the same path. A changed path forces a reload, but a
            // change to the file at the same path is not detected.
            return _docPath == path;
        }

        /// <summary>
        /// Read lookup xml from the local deployment
        /// </summary>
        /// <returns>Lookup xml content as a XmlDocument</returns>
        internal XmlDocument GetLookupXml()
        {
            // GetPath runs three times here. The locator caches a found path, so the three calls
            // agree once the file has been found.
            if (CanUseCachedLookupXml(_locator.GetPath()))
            {
                return _doc;
            }
            
            // A failed read stores null, so the next call tries again.
            _doc = ReadLookupXml(_locator.GetPath());
            _docPath = _locator.GetPath();

            return _doc;
        }

        /// <summary>
        /// Read lookup xml as XmlDocument with a specific path
        /// 
        /// The file provides connection information.
        /// 
        /// The Lookup Xml Structure:
        ///<Params xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
        ///  <ConnectionString Key="1" String_Value="Data Source=.\SQLEXPRESS;Initial Catalog=DemoDb;Integrated Security=SSPI" Model_Company_Database_indicator="False">
        ///    <Description>Prototype Demo Company</Description>
        ///  </ConnectionString>
        ///</Params>
        /// </summary>
        /// <param name="lookupXmlPath"></param>
        /// <returns></returns>
        private static XmlDocument ReadLookupXml(string lookupXmlPath)
        {
            if (!File.Exists(lookupXmlPath))
            {
                Trace.WriteLine("LookupXmlManager::ReadLookupXml: lookup.Xml does not exist, check location:" + lookupXmlPath);
                return null;
            }
            
            try
            {
                var doc = new XmlDocument();
                // With no resolver, external DTDs and entities are not fetched during loading.
                doc.XmlResolver = null;
                // FileShare.ReadWrite lets the file be read while another process holds it open
                // for writing.
                using (var fs = new FileStream(lookupXmlPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (var sr = new StreamReader(fs))
                    {
                        doc.Load(sr);
                    }
                }
                return doc;
            }
            catch (Exception ex)
            {
                // Every load error becomes null, and callers then see no connections.
                Trace.WriteLine(@"LookupXmlManager::LoadContent: lookup.Xml loading failed:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Read Lookup Connection info
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public LookupConnection ReadLookupConnection(string key)
        {
            var xdoc = GetLookupXml();
            // A null document gives a null connection.
            return LookupXmlParser.GetConnection(xdoc, key);
        }

        /// <summary>
        /// Read Lookup Connection list
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerable<LookupConnection> ReadLookupConnections()
        {
            var xdoc = GetLookupXml();
            return LookupXmlParser.GetConnection(xdoc);
        }
    }
}
