using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// The Lookup Connection Manager is a data layer component.
    /// It provides services to handle Loopup Connection Information regardless where
    /// the information is being stored, either in database or in files.
    /// 
    /// Currently the implementation relies on lookup.xml and lookup.bin files.
    /// </summary>
    public class LookupConnectionManager : ILookupConnectionManager
    {
        private LookupXmlLocator _lookupXmlLocator;
        private LookupBinLocator _lookupBinLocator;
        
        // An instance of lookup.bin handle that handles lookup connection credential
        private LookupBinManager _lookupBinManager;
        
        // An instance of lookup.xml handle that handles lookup connection info
        private LookupXmlManager _lookupXmlManager;

        /// <summary>
        /// Creates an instance of LookupConnectionManager.
        /// </summary>
        public LookupConnectionManager()
        {
            //lookup.xml path hint can be provided by the LookUpXMLPath configuration setting
            var lookUpXmlPathHint = ConfigurationManager.AppSettings.Get("LookUpXMLPath");
            // Both managers share one locator, so lookup.bin is always taken from the folder where
            // lookup.xml was found.
            _lookupXmlLocator = new LookupXmlLocator(lookUpXmlPathHint);
            _lookupBinLocator = new LookupBinLocator(_lookupXmlLocator);
            _lookupXmlManager = new LookupXmlManager(_lookupXmlLocator);
            _lookupBinManager = new LookupBinManager(_lookupBinLocator);
        }
        
        /// <summary>
        /// Creates an instance of LookupConnectionManager with a specific path hint for lookup.xml.
        /// </summary>
        public LookupConnectionManager(string lookupXmlPathHint)
        {
            _lookupXmlLocator = new LookupXmlLocator(lookupXmlPathHint);
            _lookupBinLocator = new LookupBinLocator(_lookupXmlLocator);
            _lookupXmlManager = new LookupXmlManager(_lookupXmlLocator);
            _lookupBinManager = new LookupBinManager(_lookupBinLocator);
        }

        // Update lookup connection credentials
        private static void UpdateLookupConnectionCredential(LookupConnection lookupConnection, LookupCredential lookupCredential)
        {
            if (lookupConnection == null)
                return;
            
            // Without a credential, the connection keeps the values parsed from lookup.xml.
            if (lookupCredential == null)
                return;
            
            // A matching credential overwrites all three values, even when its user id or password
            // is null.
            lookupConnection.UserId = lookupCredential.UserId;
            lookupConnection.Password = lookupCredential.Password;
            lookupConnection.UseWindowsAuthentication = lookupCredential.UseWindowsAuthentication;
        }

        // Read all lookup connection with credential
        public List<LookupConnection> ReadAllLookupConnectionInfo()
        {
            // ToList materialises the entries so each can be updated in place and returned.
            var list = _lookupXmlManager.ReadLookupConnections().ToList();
            foreach (var connection in list)
            {
                // The lookup.bin document is cached, so the file is decrypted once, not once per
                // entry.
                var lookupCredential = _lookupBinManager.ReadCredential(connection.Key);
                UpdateLookupConnectionCredential(connection, lookupCredential);
            }
            return list;
        }

        // Read specific lookup connection with credential
        public LookupConnection ReadLookupConnectionInfo(string key)
        {
            // Null when the key is not in lookup.xml. The credential is still read but then
            // discarded.
            var lookupConnection = _lookupXmlManager.ReadLookupConnection(key);
            var lookupCredential = _lookupBinManager.ReadCredential(key);
            UpdateLookupConnectionCredential(lookupConnection, lookupCredential);
            return lookupConnection;
        }
    }
}
