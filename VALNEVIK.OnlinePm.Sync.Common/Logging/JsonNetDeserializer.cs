/*
 * Adapts Json.NET to RestSharp's IDeserializer so that response bodies become objects through
 * JsonConvert; RootElement, Namespace and DateFormat are stored but no method here reads them.
 */
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;
using System.Diagnostics.CodeAnalysis;

namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    [ExcludeFromCodeCoverage]
    public class JsonNetDeserializer : IDeserializer
    {
        public string RootElement { get; set; }
        public string Namespace { get; set; }
        public string DateFormat { get; set; }

        /// <summary>
        /// Reads only the raw Content of the response, not its headers or status.
        /// </summary>
        public T Deserialize<T>(IRestResponse response)
        {
            return JsonConvert.DeserializeObject<T>(response.Content);
        }

        public T Deserialize<T>(string response)
        {
            return JsonConvert.DeserializeObject<T>(response);
        }

        public object Deserialize(string response, System.Type type)
        {
            return JsonConvert.DeserializeObject(response, type);
        }

        public object Deserialize(string response)
        {
            JsonSerializerSettings settings = new JsonSerializerSettings();
            // CheckAdditionalContent makes Json.NET throw if text follows the first JSON value.
            settings.CheckAdditionalContent = true;
            return JsonConvert.DeserializeObject(response, settings);
        }
    }
}
