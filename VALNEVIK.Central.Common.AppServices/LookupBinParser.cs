/*
 * Finds the Database entry in a decrypted lookup.bin document whose ConnectionKey matches a key
 * and turns it into a LookupCredential. GetCredential passes the result of SelectNode, which walks
 * the Databases/Database nodes, to Parse, which reads the key, user, password and
 * Windows-authentication flag. A missing document, key, node or key text gives null instead of a
 * credential.
 */
using System;
using System.Diagnostics;
using System.Xml;

namespace VALNEVIK.Central.Common.AppServices
{
    // This is a lookup.bin parser with specific lookup.bin parsing knowledge.
    internal static class LookupBinParser
    {
        // Select lookup.bin nodes as root node to contain data
        private static XmlNodeList SelectNodes(XmlDocument xdoc)
        {
            if (xdoc == null)
                return null;
            
            try
            {
                // The path is relative to the document node, so it matches only under a root
                // element named Databases; a document with another root yields an empty list, not
                // null.
                return xdoc.SelectNodes("Databases/Database");
            }
            catch (Exception ex)
            {
                // An XPath failure is logged and reported as null, the same as a missing document.
                Trace.WriteLine(@"LookupBinHelper::SelectNodes: lookup.bin parsing failed:" + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Select Lookup.bin node by key
        /// 
        /// The Lookup bin Xml Structure:
        /// <Databases>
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
        /// <param name="xdoc"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private static XmlNode SelectNode(XmlDocument xdoc, string key)
        {
            // A null or empty key matches nothing, so no credential is returned for it.
            if (string.IsNullOrEmpty(key))
                return null;
            
            var nodes = SelectNodes(xdoc);
            if (nodes == null)
                return null;
            
            foreach (XmlNode node in nodes)
            {
                var keyNode = node.SelectSingleNode("ConnectionKey");
                // Both sides are trimmed before a case-sensitive comparison, so " 1 " in the file
                // matches key "1"; when keys repeat, the first matching node wins.
                if (keyNode != null && keyNode.InnerText.Trim() == key.Trim())
                {
                    return node;
                }
            }
            return null;
        }

        // Parse the content to generate credential info
        private static LookupCredential Parse(XmlNode node)
        {
            if (node == null)
                return null;
            
            //Key
            var keyNode = node.SelectSingleNode("ConnectionKey");
            // A node whose ConnectionKey is missing or empty gives no credential even if it has a
            // login; whitespace-only text passes this check and becomes an empty Key after
            // trimming.
            if (keyNode == null || string.IsNullOrEmpty(keyNode.InnerText)) return null;
            var lookupCredential = new LookupCredential {Key = keyNode.InnerText.Trim()};
            
            //UserId
            var userIdNode = node.SelectSingleNode("SqlServerLogin/UserId");
            if (userIdNode != null)
            {
                lookupCredential.UserId = userIdNode.InnerText.Trim();
            }
            
            //Password
            var pwdNode = node.SelectSingleNode("SqlServerLogin/Password");
            if (pwdNode != null)
            {
                lookupCredential.Password = pwdNode.InnerText.Trim();
            }
            
            //UseWindowsAuthentication
            var isWindowsAuthNode = node.SelectSingleNode("UseWindowsAuthentication");
            if (isWindowsAuthNode != null)
            {
                bool isWindowsAuthentication;
                // Text that is not true or false in any letter case, such as "yes" or "1", leaves
                // the flag at its default false.
                if (bool.TryParse(isWindowsAuthNode.InnerText.Trim(), out isWindowsAuthentication))
                    lookupCredential.UseWindowsAuthentication = isWindowsAuthentication;
            }
            
            // UserId and Password stay null when their SqlServerLogin elements are absent.
            return lookupCredential;
        }

        internal static LookupCredential GetCredential(XmlDocument xdoc, string key)
        {
            return Parse(SelectNode(xdoc, key));
        }
    }
}
