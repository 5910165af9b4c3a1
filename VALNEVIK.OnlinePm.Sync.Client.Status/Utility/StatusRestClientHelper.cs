/*
 * Sends REST requests to the sync API with tenant, access-token, client-version and correlation
 * headers, and handles expired tokens and bad responses. The DoRestRequest overloads run each
 * attempt inside the injected retry helper. Within an attempt, a 401 triggers one token refresh
 * and one resend, a second 401 throws UnauthorizedResponseException, and any other unexpected
 * response throws ApplicationException. ExecuteRequest takes a separate path without the retry
 * helper: it refreshes once on 401 and otherwise retries failing statuses itself with a cubic
 * back-off. A token refresh overwrites the access-token parameter added by AddRequestHeaders, or
 * adds it if it is absent.
 */
using System;
using System.Net;
using System.Reflection;
using VALNEVIK.Common;
using VALNEVIK.OnlinePm.Sync.Common;
using VALNEVIK.OnlinePm.Sync.Common.Exceptions;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using RestSharp;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Utility
{
    public class StatusRestClientHelper : IStatusRestClientHelper
    {

        /// <summary>
        /// These header names are sent by AddRequestHeaders. AccessTokenHeaderName is also the
        /// parameter name searched for when a refreshed token replaces the old one.
        /// </summary>
        public const string TenantIdHeaderName = "x-myobapi-tenantid";
        public const string AccessTokenHeaderName = HeaderTokens.AccessTokenKey;
        public const string SyncClientVersionHeaderName = "x-myobapi-syncclientversion";
        public const string RequestIdHeaderName = "x-myobapi-requestid";
        protected String SyncClientVersion { get; private set; }

        private readonly ISyncLogger _logger;
        private readonly IRestConfig _restConfig;
        private readonly IStsTokenHelper _stsTokenHelper;
        private readonly IRetryHelper _retryHelper;

        public StatusRestClientHelper(ISyncLogger logger, IRestConfig restConfig, IStsTokenHelper stsTokenHelper, IRetryHelper retryHelper)
        {
            _logger = logger;
            _restConfig = restConfig;
            _stsTokenHelper = stsTokenHelper;
            _retryHelper = retryHelper;
            // The executing assembly's version is captured once per instance and sent unchanged
            // with every request.
            SyncClientVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            _logger.Trace("RestClientHelper: Ctor");
        }

        /// <summary>
        /// The token value is read at call time. If the token later expires, the refresh paths
        /// replace this header's value on the same request object.
        /// </summary>
        public void AddRequestHeaders(IRestRequest request, Guid tenantId)
        {
            _logger.Trace("RestClientHelper: AddOrUpdateRequestHeaders");
            
            request.AddHeader(TenantIdHeaderName, tenantId.ToString());
            request.AddHeader(AccessTokenHeaderName, _stsTokenHelper.AccessToken.TokenValue);
            request.AddHeader(SyncClientVersionHeaderName, SyncClientVersion);

            // Add thread specific correlationId when we are doing a request call to the api or sts, used for NLog
            request.AddHeader(RequestIdHeaderName, NLog.MappedDiagnosticsContext.Get("CorrelationId"));
        }

        /// <summary>
        /// sleepUnit and RestMaxRetryCount are handed to the retry helper. The response returned is
        /// the last one assigned inside the lambda, so after a refresh and resend it is the second
        /// response.
        /// </summary>
        public IRestResponse DoRestRequest(IRestClient client, IRestRequest request, int sleepUnit, Func<HttpStatusCode, bool> isValidHttpStatusCode = null)
        {
            _logger.Trace("RestClientHelper: DoRestRequest");
            if (client == null) throw new ArgumentNullException("client");
            if (request == null) throw new ArgumentNullException("request");
            // The default accepts any 2xx status; a caller can pass a different test, for example
            // one that also accepts 404.
            if (isValidHttpStatusCode == null) isValidHttpStatusCode = IsHttpStatusCodeSuccess;

            IRestResponse response = null;

            _retryHelper.ExecuteWithRetry(() =>
            {
                response = client.Execute(request);
                bool isAuthorized;
                Process(response, request, false, isValidHttpStatusCode, out isAuthorized);
                // True means ProcessResponse found nothing wrong; any other non-401 failure has
                // already thrown.
                if (isAuthorized) return;

                // Retry but now if we are not authorized on 2nd attempt we throw exception
                response = client.Execute(request);
                // On this second pass a 401 throws instead of refreshing again. Each lambda run
                // therefore sends at most two requests and refreshes the token at most once.
                Process(response, request, true /* throw if unauthorized */, isValidHttpStatusCode, out isAuthorized);
            }, "DoRestRequest", _restConfig.RestMaxRetryCount, sleepUnit);

            return response;
        }

        /// <summary>
        /// Same as the overload above with a sleepUnit of 1000.
        /// </summary>
        public IRestResponse DoRestRequest(IRestClient client, IRestRequest request, Func<HttpStatusCode, bool> isValidHttpStatusCode = null)
        {
            return DoRestRequest(client, request, 1000, isValidHttpStatusCode);
        }

        public T DoRestRequest<T>(IRestClient client, IRestRequest request, int sleepUnit, Func<HttpStatusCode, bool> isValidHttpStatusCode = null) where T : new()
        {
            _logger.Trace("RestClientHelper: DoRestRequest<T>");
            if (client == null) throw new ArgumentNullException("client");
            if (request == null) throw new ArgumentNullException("request");
            if (isValidHttpStatusCode == null) isValidHttpStatusCode = IsHttpStatusCodeSuccess;

            IRestResponse<T> response = null;

            _retryHelper.ExecuteWithRetry(() =>
            {
                response = client.Execute<T>(request);
                bool isAuthorized;
                Process(response, request, false, isValidHttpStatusCode, out isAuthorized);
                if (isAuthorized) return;

                // Retry but now if we are not authorized on 2nd attempt we throw exception
                response = client.Execute<T>(request);
                Process(response, request, true, isValidHttpStatusCode, out isAuthorized);

            }, "DoRestRequest<T>", _restConfig.RestMaxRetryCount, sleepUnit);

            // Only the status is validated; the deserialised body is returned without further
            // checks.
            return response.Data;
        }

        public T DoRestRequest<T>(IRestClient client, IRestRequest request, Func<HttpStatusCode, bool> isValidHttpStatusCode = null) where T : new()
        {
            return DoRestRequest<T>(client, request, 1000, isValidHttpStatusCode);
        }

        /// <summary>
        /// Unlike DoRestRequest, this does not throw on the first call's status. 409 Conflict is
        /// returned like a success. A 401 gets one refresh and resend whose result is returned
        /// unchecked. Other failures are handed to RetryRequest.
        /// </summary>
        public IRestResponse ExecuteRequest(IRestClient restClient, IRestRequest request)
        {

            var response = restClient.Execute(request);
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                case HttpStatusCode.NoContent:
                case HttpStatusCode.Conflict:
                    return response;

                //  A response of 203 can be returned for GET requests.
                case HttpStatusCode.NonAuthoritativeInformation:
                    // 203 leaves the switch and then passes the 2xx test below, so it is returned
                    // as is, like any unlisted 2xx such as 206.
                    break;

                //  Since the access token will expire periodically, you need to get a new one when a unauthorised access response is returned.
                case HttpStatusCode.Unauthorized:
                    return ExecuteRequestWithRefreshedAccessToken(restClient, request);
            }

            // A non-2xx status such as 500 discards this response, and RetryRequest starts with a
            // fresh send.
            if (!IsHttpStatusCodeSuccess(response.StatusCode))
                    response = RetryRequest(restClient, request);

            return response;

        }

        /// <summary>
        /// Refreshes the token, writes it into the request and sends once more without inspecting
        /// the result.
        /// </summary>
        private IRestResponse ExecuteRequestWithRefreshedAccessToken(IRestClient restClient, IRestRequest request)
        {
            _logger.Info("RestClientHelper: ExecuteRequest: Request was Unauthorized - getting a new access token...");
            _stsTokenHelper.RefreshAccessToken();
            try
            {
                // Find returns null when the request has no token parameter yet. Setting Value
                // then throws NullReferenceException, and the catch adds the header instead.
                request.Parameters.Find(x => x.Name == AccessTokenHeaderName).Value = _stsTokenHelper.AccessToken.TokenValue;
            }
            catch (NullReferenceException)
            {
                request.AddHeader(StatusRestClientHelper.AccessTokenHeaderName, _stsTokenHelper.AccessToken.TokenValue);
            }

            return restClient.Execute(request);
        }

        /// <summary>
        /// Sends until a 2xx arrives or the limit is passed. With RestMaxRetryCount 3, attempts 1
        /// to 3 fail and sleep, and a fourth failure makes retryCount 4, which is greater than 3,
        /// so it throws. That allows RestMaxRetryCount + 1 sends here, after the original send in
        /// ExecuteRequest.
        /// </summary>
        private IRestResponse RetryRequest(IRestClient restClient, IRestRequest request)
        {
            bool isCorrectResponse;
            int retryCount = 0;
            IRestResponse response;

            do
            {
                response = restClient.Execute(request);

                isCorrectResponse = IsHttpStatusCodeSuccess(response.StatusCode);

                retryCount++;
                var numberOfRetriesExceed = retryCount > _restConfig.RestMaxRetryCount;

                if (!isCorrectResponse && numberOfRetriesExceed)
                {
                    var errorMessage = String.Format("RestClientHelper: RetryRequest: Invalid http response received. ResponseStatus = {0}, StatusCode = {1}, Url = {2}, ErrorMessage = {3}, RequestResource={4}",
                                                     response.ResponseStatus,
                                                     response.StatusCode,
                                                     response.ResponseUri,
                                                     response.ErrorMessage ?? String.Empty,
                                                     request.Resource);
                    throw new ApplicationException(errorMessage);
                }

                // The back-off grows cubically: retryCount 1 sleeps 3^3 = 27 s, 2 sleeps 64 s and
                // 3 sleeps 125 s. The sleep also runs after a successful attempt, before the loop
                // condition ends the loop.
                var sleepFor = (int)Math.Pow(retryCount + 2, 3) * 1000;   // back off in seconds i.e. (retryCount + 2)^3
                System.Threading.Thread.Sleep(sleepFor);

            } while (!isCorrectResponse && retryCount <= _restConfig.RestMaxRetryCount);

            return response;
        }

        /// <summary>
        /// An acceptable response returns at once. On the first pass, a 401 refreshes the token in
        /// the request and reports isAuthorized false, so the caller resends. On the second pass, a
        /// 401 throws.
        /// </summary>
        private void Process(IRestResponse response, IRestRequest request, bool throwIfUnauthorized, Func<HttpStatusCode, bool> isValidHttpStatusCode, out bool isAuthorized)
        {
            _logger.Trace("RestClientHelper: Process");
            if (response == null) throw new ArgumentNullException("response");
            if (request == null) throw new ArgumentNullException("request");

            ProcessResponse(response, isValidHttpStatusCode, out isAuthorized);
            if (isAuthorized) return;

            if (!throwIfUnauthorized)
            {
                _logger.Info("RestClientHelper: Process: Request was Unauthorized - getting a new access token...");
                _stsTokenHelper.RefreshAccessToken();
                try
                {
                    request.Parameters.Find(x => x.Name == AccessTokenHeaderName).Value = _stsTokenHelper.AccessToken.TokenValue;
                }
                catch (NullReferenceException)
                {
                    request.AddHeader(StatusRestClientHelper.AccessTokenHeaderName, _stsTokenHelper.AccessToken.TokenValue);
                }
                return;
            }

            throw new UnauthorizedResponseException("RestClientHelper: Process: Request was Unauthorized even after getting a new access token!");
        }

        /// <summary>
        /// The 401 test comes before the other checks, so a 401 is never reported as a general
        /// failure. A transport failure (ResponseStatus not Completed) or a status rejected by
        /// isValidHttpStatusCode throws ApplicationException. Its message carries the error
        /// message, or the body when there is no error message.
        /// </summary>
        private static void ProcessResponse(IRestResponse response,
            Func<HttpStatusCode, bool> isValidHttpStatusCode, out bool isAuthorized)
        {
            if (response == null)
                throw new ArgumentNullException("response");

            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                isAuthorized = false;
                return;
            }

            if (response.ResponseStatus != ResponseStatus.Completed || !isValidHttpStatusCode(response.StatusCode))
            {
                var errorText = String.Format(
                    "RestClientHelper: ProcessResponse: ResponseStatus or StatusCode is unexpected: ResponseStatus = {0}, StatusCode = {1}, Url = {2}, ErrorMessage = {3}",
                    response.ResponseStatus,
                    response.StatusCode,
                    response.ResponseUri,
                    response.ErrorMessage ?? response.Content ?? string.Empty);

                throw new ApplicationException(errorText);
            }

            isAuthorized = true;
        }

        /// <summary>
        /// Treats 200 through 299 as success, since HttpStatusCode.Ambiguous is 300. It is virtual,
        /// so a subclass can change the default test used by DoRestRequest and ExecuteRequest.
        /// </summary>
        protected virtual bool IsHttpStatusCodeSuccess(HttpStatusCode statusCode)
        {
            return statusCode >= HttpStatusCode.OK && statusCode < HttpStatusCode.Ambiguous;
        }
    }
}
