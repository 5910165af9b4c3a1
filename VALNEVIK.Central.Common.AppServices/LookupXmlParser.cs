using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Xml;

namespace VALNEVIK.Central.Common.AppServices
{
    // This is a lookup.xml parser with specific lookup.xml parsing knowledge.
    internal static class LookupXmlParser
    {
        // Select lookup.xml nodes as root node to contain data
        private static XmlNodeList SelectNodes(XmlDocument xdoc)
        {
            if (xdoc == null)
                return null;
            
            try
            {
                // Only ConnectionString elements directly under a Params root are read. An XPath
                // failure is logged and treated as no entries.
                return xdoc.SelectNodes("Params/ConnectionString");
            }
            catch (Exception ex)
            {
                Trace.WriteLine(@"LookupXmlManager::SelectNodes: lookup.Xml parsing failed:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Select Lookup.Xml node by key
        /// 
        /// The Lookup Xml Structure:
        ///<Params xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
        ///   <ConnectionString Key="1" String_Value="Data Source=.\SQLEXPRESS;Initial Catalog=DemoDb;Integrated Security=SSPI" Model_Company_Database_indicator="False">
        ///      <Description>Prototype Demo Company</Description>
        ///   </ConnectionString>
        ///</Params>
        /// </summary>
        /// <param name="xdoc"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static XmlNode SelectNode(XmlDocument xdoc, string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;
            
            var nodes = SelectNodes(xdoc);
            if (nodes == null)
                return null;
            
            foreach (XmlNode node in nodes)
            {
                // Entries without a Key attribute are skipped rather than failing the search.
                if (node.Attributes != null && node.Attributes["Key"] != null)
                {
                    // Trimmed and case-sensitive; on duplicate keys the first entry wins.
                    if (node.Attributes["Key"].Value.Trim() == key.Trim())
                    {
                        return node;
                    }
                }
            }
            return null;
        }
        
        // Parse the content to generate connection info
        private static LookupConnection Parse(XmlNode node)
        {
            if (node == null)
                return null;
            
            if (node.Attributes == null)
                return null;
            
            //Key
            var keyNode = node.Attributes["Key"];
            // Both Key and String_Value are required; if either is missing the entry is dropped.
            if (keyNode == null || string.IsNullOrEmpty(keyNode.Value)) return null;
            
            //String_Value
            var stringValue = node.Attributes["String_Value"];
            if (stringValue == null || string.IsNullOrEmpty(stringValue.Value)) return null;
            
            //Description
            var descriptionStr = string.Empty;
            var descriptionNode = node.SelectSingleNode("Description");
            if (descriptionNode != null)
            {
                descriptionStr = descriptionNode.InnerText;
            }
            
            // A malformed String_Value makes the builder throw. Nothing here catches it, so it
            // reaches the caller. The builder also accepts synonyms such as Server for Data
            // Source.
            var csb = new SqlConnectionStringBuilder(stringValue.Value);
            // Key is stored untrimmed, while matching trims. UserId, Password and
            // UseWindowsAuthentication are overwritten later if lookup.bin has a matching entry.
            var lookUpConnection = new LookupConnection
            {
                Key = keyNode.Value,
                Database = csb.InitialCatalog,
                Server = csb.DataSource,
                Description = descriptionStr,
                UserId = csb.UserID,
                Password = csb.Password,
                UseWindowsAuthentication = csb.IntegratedSecurity, //True for Windows Auth and False for SQL Server Auth
                ConnectionStringRaw = stringValue.Value
            };
            return lookUpConnection;
        }

        /// <summary>
        /// Get the lookup connection with a specific key
        /// </summary>
        /// <param name="xdoc"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        internal static LookupConnection GetConnection(XmlDocument xdoc, string key)
        {
            return Parse(SelectNode(xdoc, key));
        }
        
        /// <summary>
        /// Get all lookup connections
        /// </summary>
        /// <param name="xdoc"></param>
        /// <returns></returns>
        internal static List<LookupConnection> GetConnection(XmlDocument xdoc)
        {
            // Always returns a list; it is empty when the document is missing or unreadable.
            var connections = new List<LookupConnection>();
            var nodes = SelectNodes(xdoc);
            if (nodes == null)
                return connections;
            
            foreach (XmlNode node in nodes)
            {
                var connection = Parse(node);
                if (connection != null)
                    connections.Add(connection);
            }
            return connections;
        }
    }
}
