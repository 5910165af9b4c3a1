/*
 * Signals that a named resource could not be found; the single-string constructor prefixes the
 * name with fixed text, and the protected constructor rebuilds instances during serialization.
 */
using System;
using System.Runtime.Serialization;

namespace VALNEVIK.Central.Common.AppServices
{
    [Serializable]
    public class ResourceNotFoundException : Exception
    {
        public ResourceNotFoundException(string resource) : base("Resource not found : " + resource) {}
        public ResourceNotFoundException() {}
        public ResourceNotFoundException(string message, Exception innerException) : base(message, innerException) {}

        protected ResourceNotFoundException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
