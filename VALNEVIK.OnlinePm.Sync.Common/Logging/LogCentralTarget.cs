/*
 * Custom NLog target that posts each log event as JSON over HTTP. Both Write overloads build a
 * message dictionary from the event's properties plus timestamp, level, process, thread and
 * environment details, create a new RestClient for Host and a POST request carrying DevKey in an
 * x-api-key header. They differ only in how the request runs: synchronously, or asynchronously
 * with NLog's continuation called once the response arrives. Host must be a valid absolute URI,
 * since new Uri throws otherwise.
 */
using VALNEVIK.Common.ExtensionMethods;
using VALNEVIK.Common.Model;
using NLog;
using NLog.Common;
using NLog.Targets;
using RestSharp;
using System.Configuration;
using System.Collections.Generic;
using System.Diagnostics;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using RestSharp.Serializers;


namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    [ExcludeFromCodeCoverage]
    [Target(CustomLogTargets.LogCentral)]
    public class LogCentralTarget : TargetWithLayout
    {
        public string Host { get; set; }
        public string DevKey { get; set; }
        public string QueueName { get; set; }

        protected override void Write(LogEventInfo logEvent)
        {
            // Execute's response is discarded here; only the asynchronous path passes errors back
            // to NLog.
            LogToLogCentral(logEvent, (client, request) => client.Execute(request));
        }

        protected override void Write(AsyncLogEventInfo logEvent)
        {
            // The callback captures logEvent so that its continuation can be completed when
            // RestSharp delivers the response.
            LogToLogCentral(logEvent.LogEvent, (client, request) => client.ExecuteAsync(request, response => HandleAsyncResponse(logEvent, response)));
        }

        private void LogToLogCentral(LogEventInfo logEvent, Action<RestClient, IRestRequest> executeAction)
        {
            var logMessage = CreateMessage(logEvent);
            var restClient = CreateRestClient();
            var restRequest = BuildTheRequestFor(logMessage);


            executeAction(restClient, restRequest);
        }

        private static Dictionary<object, object> CreateMessage(LogEventInfo logEvent)
        {
            // Copies the event properties so additions do not alter the event itself; reading
            // DataSetId through the indexer throws KeyNotFoundException if the event lacks that
            // property.
            var logProperties = new Dictionary<object, object>(logEvent.Properties);
            logProperties["TenantId"] = logProperties["DataSetId"];


            logProperties["Timestamp"] = logEvent.TimeStamp;
            logProperties["Environment"] = ConfigurationManager.AppSettings.Get("Environment");
            logProperties["Message"] = logEvent.Message;
            logProperties["Level"] = logEvent.Level.Name;
            logProperties["ProcessId"] = Process.GetCurrentProcess().Id;
            logProperties["ThreadId"] = Thread.CurrentThread.ManagedThreadId;    

            if (logEvent.Exception != null)
            {
                logProperties["Exception"] = logEvent.Exception;
            }
            return logProperties;
        }

        private static void HandleAsyncResponse(AsyncLogEventInfo logEvent, IRestResponse response)
        {
            // ErrorException is null on success, which NLog treats as completion without error.
            logEvent.Continuation(response.ErrorException);
        }

        private RestClient CreateRestClient()
        {
            var restClient = new RestClient
            {
                BaseUrl = new Uri(Host),
            };

            // Registers the Json.NET deserializer under the content type taken from
            // ContentType.Json's description.
            restClient.AddHandler(ContentType.Json.GetDescription(), new JsonNetDeserializer());

            return restClient;
        }

        private RestRequest BuildTheRequestFor(Dictionary<object, object> logMessage)
        {
            var restRequest = CreateRestRequest();
            restRequest.AddParameter(CreateMessageJsonBodyParameter(logMessage));
            return restRequest;
        }

        private RestRequest CreateRestRequest()
        {
            var request = new RestRequest(Method.POST) { JsonSerializer = new JsonNetSerializer() };
            
            request.AddHeader("x-api-key", DevKey);

            return request;
        }

        private Parameter CreateMessageJsonBodyParameter(object logMessage)
        {
            // The body wraps the single message in an array under logMessage next to the queue
            // name, and SerializeToJson turns it into the request body.
            return new Parameter(ContentType.Json.GetDescription(),
                new
                {
                    logQueue = QueueName,
                    logMessage = new[] { logMessage }
                }.SerializeToJson(),
                ParameterType.RequestBody);
        }
    }
}
