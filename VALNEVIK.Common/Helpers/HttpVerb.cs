/*
 * HTTP methods, each tagged with its wire name through a Description attribute.
 */
using System.ComponentModel;

namespace VALNEVIK.Common.Helpers
{
    public enum HttpVerb
    {
        [Description("GET")] Get,
        [Description("POST")] Post,
        [Description("PUT")] Put,
        [Description("DELETE")] Delete
    }
}
