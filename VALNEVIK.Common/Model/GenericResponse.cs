/*
 * Carries a deserialized value with the raw body, HTTP status code and status description.
 */
using System.Net;

namespace VALNEVIK.Common.Model
{
    public class GenericResponse<T>
    {
        public T Value { get; set; }
        public string Content { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public string StatusDescription { get; set; }
    }
}
