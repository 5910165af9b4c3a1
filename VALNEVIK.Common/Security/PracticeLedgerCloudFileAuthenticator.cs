/*
 * RestSharp authenticator that adds a Bearer authorization header built from the access token and
 * then one of two header sets. For a new-URI request it adds a JSON content type and a versioned
 * cashbook accept type; otherwise it adds the practice id and developer key headers. Each header
 * is added only when the request does not already carry one with that name, so a caller's own
 * value wins. Which set is used is fixed by the constructor chosen.
 */
using System;
using RestSharp;
using RestSharp.Authenticators;
using VALNEVIK.Common.ExtensionMethods;

namespace VALNEVIK.Common.Security
{
    public class PracticeLedgerCloudFileAuthenticator : OAuth2Authenticator, IAuthenticator
    {
        public string Version { get; private set; }

        public string DevKey { get; private set; }

        public string PracticeId { get; private set; }

        /// <summary>
        /// Set only by the four-argument constructor; it is false otherwise, which selects the
        /// practice-id and dev-key headers.
        /// </summary>
        private bool _isRequestForNewUri { get; set; }

        private const string AuthorizationHeader = "Authorization";
        private const string PracticeIdHeader = "X-VALNEVIK-CASHBOOK-CLIENT-ID";
        private const string DevKeyHeader = HeaderTokens.DevKey;
        private const string ContentType = "Content-Type";
        private const string ContentValue = "application/json";
        private const string Accept = "Accept";
        private const string AcceptValue = "application/vnd.cashbook-v1+json";

        /// <summary>
        /// Built once from the access token; for example, token abc gives Bearer abc. The header
        /// adder and the base-class parameter override both use it.
        /// </summary>
        private string _authorizationValue;

        public PracticeLedgerCloudFileAuthenticator(string accessToken, string practiceId, string devKey) : base(accessToken)
        {
            SetRequestHeader(accessToken, practiceId, devKey);
        }

        private void SetRequestHeader(string accessToken, string practiceId, string devKey)
        {
            PracticeId = practiceId;
            DevKey = devKey;
            _authorizationValue = String.Format("Bearer {0}",
                                                accessToken);
        }

        public PracticeLedgerCloudFileAuthenticator(string accessToken, string practiceId, string devKey, bool isRequestForNewUri) : base(accessToken)
        {
            SetRequestHeader(accessToken, practiceId, devKey);
            _isRequestForNewUri = isRequestForNewUri;
        }

        private void AddRequestHeadersForNewUri(IRestClient client, IRestRequest request)
        {
            if (!request.Contains(ContentType))
            {
                request.AddParameter(ContentType,
                                     ContentValue,
                                     ParameterType.HttpHeader);
            }

            if (!request.Contains(Accept))
            {
                request.AddParameter(Accept,
                                     AcceptValue,
                                     ParameterType.HttpHeader);
            }
        }

        /// <summary>
        /// Ignores the token passed in and returns the stored value, so the base class sends the
        /// same Bearer string.
        /// </summary>
        protected override Parameter GetAuthenticationParameter(string accessToken)
        {
            return new Parameter(AuthorizationHeader, _authorizationValue, ParameterType.HttpHeader);
        }

        /// <summary>
        /// Hides rather than overrides the base method. Because the class lists IAuthenticator
        /// again, calls made through that interface reach this method, while calls made through the
        /// base type do not.
        /// </summary>
        public new void Authenticate(IRestClient client, IRestRequest request)
        {
            AddAuthorizationHeader(request);

            if (_isRequestForNewUri)
            {
                AddRequestHeadersForNewUri(client, request);
                // Returns early so new-URI requests get no practice id or dev key headers.
                return;
            }

            AddPracticeIdHeader(request);
            AddDevKeyHeader(request);
        }

        private void AddAuthorizationHeader(IRestRequest request)
        {
            if (request.Contains(AuthorizationHeader))
                return;

            request.AddParameter(AuthorizationHeader,
                                 _authorizationValue,
                                 ParameterType.HttpHeader);
        }

        private void AddPracticeIdHeader(IRestRequest request)
        {
            if (request.Contains(PracticeIdHeader))
                return;

            request.AddParameter(PracticeIdHeader,
                                 PracticeId,
                                 ParameterType.HttpHeader);
        }

        private void AddDevKeyHeader(IRestRequest request)
        {
            if (request.Contains(DevKeyHeader))
                return;

            request.AddParameter(DevKeyHeader,
                                 DevKey,
                                 ParameterType.HttpHeader);
        }
    }
}
