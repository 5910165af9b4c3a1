/*
 * Sends each NLog event over HTTP with basic authentication. Both Write overloads render the
 * layout, build a fresh client from Host, ProjectId, SourceType and the credentials, and POST the
 * text as the request body. The synchronous overload ignores the response. The asynchronous one
 * completes NLog's continuation from the RestSharp callback. The five string properties are read
 * on every write, so they must be set before the first event arrives.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using VALNEVIK.Common.ExtensionMethods;
using VALNEVIK.Common.Model;
using VALNEVIK.Common.Serialization;
using NLog;
using NLog.Common;
using NLog.Config;
using NLog.Targets;
using RestSharp;
using RestSharp.Authenticators;

namespace VALNEVIK.Common.Logging
{
    /// <summary>
    /// NLog target that POSTs each rendered event as the raw body to the collector URL.
    /// </summary>
    [Target("SplunkHttp")]
    public class SplunkHttpTarget : TargetWithLayout
    {
        public string Host
        {
            get;
            set;
        }

        public string Username
        {
            get;
            set;
        }

        public string Password
        {
            get;
            set;
        }

        public string ProjectId
        {
            get;
            set;
        }

        public string SourceType
        {
            get;
            set;
        }

        /// <summary>
        /// The response is discarded here, so a failed delivery is never reported back to NLog.
        /// </summary>
        protected override void Write(LogEventInfo logEvent)
        {
            string postData = Layout.Render(logEvent);
            // A new client is built for each event, so a property change applies from the next
            // write onward.
            RestClient client = CreateRestClient();
            RestRequest request = CreateRequest(postData);
            client.Execute(request);
        }

        [ExcludeFromCodeCoverage]
        protected override void Write(AsyncLogEventInfo logEvent)
        {
            string postData = Layout.Render(logEvent.LogEvent);
            RestClient client = CreateRestClient();
            RestRequest request = CreateRequest(postData);
            // The callback reports ErrorException to NLog, so HTTP error statuses without a
            // transport error count as delivered.
            client.ExecuteAsync(request, (response) => HandleAsyncResponse(logEvent, response));
        }

        [ExcludeFromCodeCoverage]
        private static void HandleAsyncResponse(AsyncLogEventInfo logEvent, IRestResponse response)
        {
            logEvent.Continuation.Invoke(response.ErrorException);
        }

        private RestClient CreateRestClient()
        {
            // ProjectId and SourceType are put into the query string without URL encoding, so
            // values containing & or = change the query.
            string urlHost = $"{Host}?index={ProjectId}&sourcetype={SourceType}";
            // If Host is empty, the URL starts with '?' and is not absolute, so the Uri
            // constructor throws.
            var client = new RestClient
            {
                BaseUrl = new Uri(urlHost),
                Authenticator = new HttpBasicAuthenticator(Username, Password)
            };
            client.AddHandler(ContentType.Json.GetDescription(), new JsonNetDeserializer());
            return client;
        }

        private static RestRequest CreateRequest(string logMessage)
        {
            var request = new RestRequest(Method.POST)
            {
                JsonSerializer = new JsonNetSerializer()
            };

            // The request's parameters are cleared so the body parameter added below is the only
            // one sent.
            request.Parameters.Clear();

            // With a RequestBody parameter, RestSharp uses the name as the content type and the
            // value as the body, so the rendered text goes out unchanged.
            request.AddParameter(new Parameter(ContentType.Json.GetDescription(),
                logMessage,
                ParameterType.RequestBody));

            return request;
        }
    }
}
