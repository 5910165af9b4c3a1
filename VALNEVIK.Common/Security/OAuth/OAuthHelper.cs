/*
 * Builds HttpWebRequests for the OAuth provider's authorize, revoke, validate and token exchange
 * actions, and reads back the raw response text. A POST writes its URL-encoded form body while it
 * is being built, so the caller only passes the finished request to CallOAuthProvider. The
 * provider address, client id, secret and scopes are plain properties and must be set before a
 * request is built.
 */
namespace VALNEVIK.Common.Security.OAuth
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using VALNEVIK.Common.ExtensionMethods;

    /// <summary>
    /// Builds the requests to the OAuth provider and sends them. Each action goes to
    /// "{OAuthProvider}/{action}"; form values are URL-encoded.
    /// </summary>
    internal class OAuthHelper
    {
        public string OAuthProvider { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string Scopes { get; set; }

        /// <summary>
        /// A login is an email address.
        /// </summary>
        public bool IsValidLogin(string login)
        {
            // && stops at the first test, so a null or empty login never reaches IsValidEmail.
            return login.IsNotNullOrEmpty() && login.IsValidEmail();
        }

        public bool IsValidPassword(string password)
        {
            return password.IsNotNullOrEmpty();
        }

        /// <summary>
        /// authorize sends the login and password when a login is given, else the token as a
        /// refresh token; validate sends the token as a Bearer header; revoke sends it as a
        /// refresh token.
        /// </summary>
        public HttpWebRequest BuildRequest(ActionType action, string token, string login, string password)
        {
            switch (action)
            {
                case ActionType.authorize:
                    // Only null selects the refresh-token grant; an empty login still takes the
                    // password grant.
                    return login != null
                        ? Post(action, null, OAuthConstant.RequestBodyCredentials, ClientId, ClientSecret, Scopes, login, password, GrantType.password)
                        : Post(action, null, OAuthConstant.RequestBodyRefreshToken, ClientId, ClientSecret, token, GrantType.refresh_token);
                case ActionType.revoke:
                    return Post(action, null, OAuthConstant.RequestBodyRefreshToken, ClientId, ClientSecret, token, GrantType.refresh_token);
                case ActionType.validate:
                    var request = Create(action, string.Format(OAuthConstant.RequestQueryString, Encode(Scopes)), token);
                    request.Method = "GET";
                    return request;
                default:
                    // The two exchange actions also land here; they have their own builders below.
                    throw new ArgumentOutOfRangeException(nameof(action));
            }
        }

        public HttpWebRequest BuildRequestForExchangeToken(ExchangeTokenInfo info)
        {
            // The access token goes in a Bearer header, while the destination client's id, scopes
            // and redirect URI fill the form body in that order.
            return Post(ActionType.exchangeToken, info.AccessToken, OAuthConstant.RequestBodyExchangeToken,
                info.DestinationClientId, info.DestinationClientScopes, info.DestinationClientRedirectUri);
        }

        public HttpWebRequest BuildRequestForAuthenticationExchange(ExchangeTokenInfo info)
        {
            return Post(ActionType.authenticationexchange, info.AccessToken, OAuthConstant.RequestBodyAuthenticationExchange,
                info.DestinationClientId, info.DestinationClientScopes, info.DestinationClientRedirectUri);
        }

        /// <summary>
        /// Returns the body of the provider's answer; an error status throws a WebException.
        /// </summary>
        public string CallOAuthProvider(HttpWebRequest request)
        {
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private HttpWebRequest Create(ActionType action, string query, string bearerToken)
        {
            // TrimEnd keeps exactly one slash. A provider of "base/" or "base" both give
            // "base/revoke" for ActionType.revoke, since the enum member's name becomes the path
            // segment.
            var request = (HttpWebRequest)WebRequest.Create(OAuthProvider.TrimEnd('/') + "/" + action + query);
            if (bearerToken != null)
            {
                request.Headers[HttpRequestHeader.Authorization] = OAuthConstant.AuthorizationType + bearerToken;
            }

            return request;
        }

        private HttpWebRequest Post(ActionType action, string bearerToken, string bodyFormat, params object[] values)
        {
            var request = Create(action, string.Empty, bearerToken);
            // Method and ContentType are set before GetRequestStream, because HttpWebRequest
            // refuses header changes once the request stream is open.
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Each value is turned to text and escaped before formatting, so the placeholders {0},
            // {1} and so on in bodyFormat take the values in argument order, with null as empty
            // text; for example, a scope "read write" becomes read%20write.
            var body = Encoding.UTF8.GetBytes(string.Format(bodyFormat, Array.ConvertAll(values, v => (object)Encode(v?.ToString()))));
            using (var stream = request.GetRequestStream())
            {
                stream.Write(body, 0, body.Length);
            }

            return request;
        }

        private static string Encode(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }
    }
}
