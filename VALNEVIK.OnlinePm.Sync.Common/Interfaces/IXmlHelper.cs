/*
 * Returns the value of one node, chosen by nodeType, from an XML string.
 */
namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface IXmlHelper
    {
        string GetSingleNodeValue(string xml, string nodeType);
    }
}
