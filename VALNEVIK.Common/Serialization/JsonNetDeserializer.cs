/*
 * RestSharp deserializer backed by Json.NET that reads a response body or a raw string into a
 * generic or runtime type. The root element, namespace and date format properties are not used by
 * these methods.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;

namespace VALNEVIK.Common.Serialization
{
    [ExcludeFromCodeCoverage]
    public class JsonNetDeserializer : IDeserializer
    {
        public T Deserialize<T>(IRestResponse response)
        {
            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        public T Deserialize<T>(string response)
        {
            return JsonConvert.DeserializeObject<T>(response);
        }

        public object Deserialize(string response, Type type)
        {
            return JsonConvert.DeserializeObject(response, type);
        }

        public object Deserialize(string response)
        {
            // This untyped form fails if any content follows the first JSON value, instead of
            // ignoring it.
            var settings = new JsonSerializerSettings { CheckAdditionalContent = true };
            return JsonConvert.DeserializeObject(response, settings);
        }
        
        public string RootElement { get; set; }
        public string Namespace { get; set; }
        public string DateFormat { get; set; }
    }
}
