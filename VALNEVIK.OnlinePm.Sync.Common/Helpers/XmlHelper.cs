using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using VALNEVIK.OnlinePm.Sync.Common.Logging;
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    /// <summary>
    /// Reads a single element's text from an XML string and throws when the input is blank or the
    /// element cannot be found.
    /// </summary>
    public class XmlHelper  : IXmlHelper
    {
        private readonly ISyncLogger _logger;

        public XmlHelper(ISyncLogger logger)
        {
            _logger = logger;
            _logger.Trace("XmlHelper: Ctor");
        }

        /// <summary>
        /// Given a string of XML, extract the contents of the tag nodeType e.g. given xmlString=<node>content</node> and nodeType=node, this function will return content
        /// </summary>
        /// <param name="xml">XML as a string</param>
        /// <param name="nodeType">name of the node to return</param>
        /// <returns></returns>
        public string GetSingleNodeValue(string xml, string nodeType)
        {
            _logger.Trace("XmlHelper: GetSingleNodeValue");
             if (String.IsNullOrWhiteSpace(xml))
            {
                throw new ArgumentNullException("xml");
            }

            if (String.IsNullOrWhiteSpace(nodeType))
            {
                throw new ArgumentNullException("nodeType");
            }

            // some xml seems to have a ? which is not allowed
            if (xml.StartsWith("?"))
            {
                xml = xml.Substring(1);
            }

            // Whitespace is dropped so node values are not padded by formatting, and with no
            // resolver no external entities are fetched.
            var settings = new XmlReaderSettings
            {
                IgnoreWhitespace = true,
                DtdProcessing = DtdProcessing.Parse,
                MaxCharactersFromEntities = 10000000,
                XmlResolver = null
            };
            XDocument document;
            using (var reader = XmlReader.Create(new StringReader(xml), settings))
            {
                document = XDocument.Load(reader);
            }

            if (document == null)
            {
                throw new ApplicationException("xml parse failed");
            }

            // SingleOrDefault returns null when the tag is absent and throws when it appears more
            // than once, so only one match is accepted.
            var node = document.Descendants(nodeType).SingleOrDefault();
            if (node == null)
            {
                throw new ApplicationException(nodeType + " element missing or duplicated");
            }

            // Value joins the text of all child nodes, so nested markup comes back as plain
            // concatenated text.
            return node.Value;
        }
    }
}
