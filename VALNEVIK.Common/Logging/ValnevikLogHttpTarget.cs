/*
 * NLog target, registered as ValnevikLog, that posts each rendered log entry to an HTTP endpoint.
 * Host, Username, Password, DevKey and QueueName are filled from NLog configuration. Every write
 * builds a fresh RestSharp client with basic authentication. It sends a POST whose JSON body pairs
 * QueueName with a one-element array holding the rendered message, plus a DevKey header.
 */
using System;
using System.Collections.Generic;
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
    [ExcludeFromCodeCoverage]
    [Target("ValnevikLog")]
    public class ValnevikLogHttpTarget : TargetWithLayout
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

        public string DevKey
        {
            get;
            set;
        }

        public string QueueName
        {
            get;
            set;
        }

        protected override void Write(LogEventInfo logEvent)
        {
            string postData = Layout.Render(logEvent);
            RestClient client = CreateRestClient();
            RestRequest request = CreateRequest(postData);
            client.Execute(request);
        }

        protected override void Write(AsyncLogEventInfo logEvent)
        {
            string postData = Layout.Render(logEvent.LogEvent);
            RestClient client = CreateRestClient();
            RestRequest request = CreateRequest(postData);
            client.ExecuteAsync(request, (response) => HandleAsyncResponse(logEvent, response));
        }

        private static void HandleAsyncResponse(AsyncLogEventInfo logEvent, IRestResponse response)
        {
            // A null ErrorException tells NLog the write succeeded, so an HTTP error status
            // without a transport error also counts as success.
            logEvent.Continuation.Invoke(response.ErrorException);
        }

        private RestClient CreateRestClient()
        {
            // Host must be an absolute URI string; the Uri constructor throws on null or relative
            // text.
            var client = new RestClient
            {
                BaseUrl = new Uri(Host),
                Authenticator = new HttpBasicAuthenticator(Username, Password)
            };
            client.AddHandler(ContentType.Json.GetDescription(), new JsonNetDeserializer());
            return client;
        }

        private RestRequest CreateRequest(string logMessage)
        {
            var request = new RestRequest(Method.POST)
            {
                JsonSerializer = new JsonNetSerializer()
            };

            // Clearing leaves the body added next as the only parameter before the DevKey header
            // is appended.
            request.Parameters.Clear();

            // RestSharp uses a body parameter's name as its content type, so the JSON content type
            // is passed as the name.
            request.AddParameter(new Parameter(ContentType.Json.GetDescription(),
                new KeyValuePair<string, string[]>(QueueName, new[] { logMessage }).SerializeToJson(),
                ParameterType.RequestBody));
            request.AddHeader(HeaderTokens.DevKey, DevKey);

            return request;
        }
    }
}
