using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;
using System.Text;
using VALNEVIK.Common.Enumerations;
using VALNEVIK.Common.Model;
using System.Web;
using VALNEVIK.Common.Configuration;

namespace VALNEVIK.Common.Security.OAuth
{
    /// <summary>
    /// This service class is a wrapper around OAuthHelper class. The calling client does not need to
    /// know about the details of OAuthHelper, this class will do it for you. 
    /// Just call methods here will do.
    /// </summary>
    public sealed class OAuthService : IOAuthService
    {
        private readonly OAuthHelper _oAuthHelper;
        private readonly IFrameworkConfiguration _frameworkConfiguration;

        public OAuthService(IFrameworkConfiguration frameworkConfiguration)
        {
            _frameworkConfiguration = frameworkConfiguration;
            // The helper copies the server, client id, secret and scopes once, here; every later
            // call in this class uses these copied values.
            _oAuthHelper = new OAuthHelper { OAuthProvider = _frameworkConfiguration.AuthenticationServer, ClientId = _frameworkConfiguration.ClientId, ClientSecret = _frameworkConfiguration.ClientSecret, Scopes = _frameworkConfiguration.Scopes };
        }

        /// <summary>
        /// Crosscheck if provide login and password are in a valid format.
        /// </summary>
        /// <param name="login">Login to VALNEVIK Account</param>
        /// <param name="password">Password to VALNEVIK Account</param>
        /// <returns>True if provided inputs are valid, otherwise False</returns>
        public bool IsValidCredential(string login, string password)
        {
            // Both checks must pass. A login that fails the check skips the password check.
            return _oAuthHelper.IsValidLogin(login)
                   && _oAuthHelper.IsValidPassword(password);
        }

        /// <summary>
        /// This method will crosscheck if login and password belong to a valid VALNEVIK account.
        /// </summary>
        /// <param name="login">Login to VALNEVIK Account</param>
        /// <param name="password">Password to VALNEVIK Account</param>
        /// <param name="faultBlock">The callback to notify outside object</param>
        /// <returns>True if login and password belong to a valid VALNEVIK account, otherwise False</returns>
        public bool ConfirmCredentials(string login, string password, Action<Exception> faultBlock = null)
        {
            // AuthenticateUser is given the faultBlock, so a failed server call or response reaches
            // it there and comes back as null.
            try
            {
                // Call to OAuth for authentication
                var tokenResult = AuthenticateUser(login,
                                                   password,
                                                   faultBlock);
                // A null token means either the credentials failed the format check or the server
                // call failed; both give false.
                return tokenResult != null && tokenResult.IsTokenValid;
            }
            catch (Exception ex)
            {
                if (faultBlock != null)
                {
                    faultBlock(ex);
                }

                return false;
            }
        }

        /// <summary>
        /// Authenticate user and returns me tokens
        /// </summary>
        /// <param name="login">Login to VALNEVIK Account</param>
        /// <param name="password">Password to VALNEVIK Account</param>
        /// <param name="faultBlock">The callback to notify outside object</param>
        /// <returns>Tokens</returns>
        public OAuthToken AuthenticateUser(string login, string password, Action<Exception> faultBlock = null)
        {
            try
            {
                // Credentials that fail the format check return null without calling the server
                // and without calling faultBlock.
                if (IsValidCredential(login,
                                      password))
                {

                    var request = _oAuthHelper.BuildRequest(ActionType.authorize, null, login, password);
                    string response = _oAuthHelper.CallOAuthProvider(request);
                    var tokens = new OAuthToken(response, false);
                    return tokens;
                }

                return null;
            }
            catch (Exception ex)
            {
                if (faultBlock != null)
                {
                    faultBlock(ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Refresh the access token by using refresh token.
        /// </summary>
        /// <param name="refreshToken"></param>
        /// <param name="faultBlock">The callback to notify outside object</param>
        /// <returns>New OAuthToken with new AccessToken and ExpirationDateTime</returns>
        public OAuthToken RefreshAccessToken(string refreshToken, Action<Exception> faultBlock = null)
        {
            try
            {
                // A refresh goes out as an authorize request with the refresh token in the token
                // slot and no login or password.
                var request = _oAuthHelper.BuildRequest(ActionType.authorize, refreshToken, null, null);
                string response = _oAuthHelper.CallOAuthProvider(request);
                var newToken = new OAuthToken(response, false);
                return newToken;
            }
            catch (Exception ex)
            {
                if (faultBlock != null)
                {
                    faultBlock(ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Retrieve all User information by providing accessToken
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="expirationDateTime"></param>
        /// <returns></returns>
        public IUserProfile RequestUserProfile(string accessToken, DateTime expirationDateTime)
        {
            // An empty or null token gives an empty profile without calling the server.
            if (String.IsNullOrEmpty(accessToken))
                return new UserProfile();

            // A default DateTime means no expiry is known, so the local-time check is skipped. A
            // token that expired at 09:00 is refused at 09:00 or later.
            if (expirationDateTime != new DateTime() && expirationDateTime <= DateTime.Now)
                return new UserProfile();

            // This method has no catch, so server or parse failures reach the caller.
            // IsAccessTokenValid relies on catching them.
            var request = _oAuthHelper.BuildRequest(ActionType.validate, accessToken, null, null);
            string response = _oAuthHelper.CallOAuthProvider(request);
            var userProfile = new UserProfile();
            userProfile.ParseJSon(response);
            return userProfile;
        }

        /// <summary>
        /// This call revokes current refresh token in OAuth.
        /// </summary>
        /// <param name="oauthtoken"></param>
        /// <param name="faultBlock">The callback to notify outside object</param>
        /// <returns>True if successfully revoke refresh token, otherwise false</returns>
        public bool RevokeRefreshToken(OAuthToken oauthtoken, Action<Exception> faultBlock = null)
        {
            try
            {
                // A null token counts as nothing to revoke and gives true.
                if (oauthtoken != null)
                {
                    var request = _oAuthHelper.BuildRequest(ActionType.revoke, oauthtoken.RefreshToken, null, null);
                    string response = _oAuthHelper.CallOAuthProvider(request);

                    // Success is judged only by the response text containing "OK" somewhere, which
                    // is what HttpStatusCode.OK.ToString() gives.
                    return  response.Contains(HttpStatusCode.OK.ToString());
                }

                return true;// return true if nothing to revoke.
            }
            catch (Exception ex)
            {
                if (faultBlock != null)
                {
                    faultBlock(ex);
                }

                return false;
            }
        }

        /// <summary>
        /// It will check if provided accesToken is still valid and within the expiration date time.
        /// </summary>
        /// <param name="accessToken"></param>
        /// <param name="expirationDateTime"></param>
        /// <param name="exceptionMessage"></param>
        /// <param name="faultBlock"></param>
        /// <returns></returns>
        public bool IsAccessTokenValid(string accessToken, DateTime expirationDateTime, out string exceptionMessage, Action<Exception> faultBlock = null)
        {
            // This stays empty unless fetching the profile threw, in which case it holds that
            // exception's message.
            exceptionMessage = string.Empty;

            IUserProfile userProfile;

            // if exception ocurrs at this point, check if the exception was caused by the token not being valid
            // and the message contains the error.
            try
            {
                userProfile = RequestUserProfile(accessToken, expirationDateTime);
            }
            catch (Exception ex)
            {
                if (faultBlock != null)
                {
                    faultBlock(ex);
                }

                // An empty profile stands in after a failure, so the result always comes from
                // IsUserProfileValid.
                userProfile = new UserProfile();
                exceptionMessage = ex.Message;
            }

            return userProfile.IsUserProfileValid;

        }

        /// <summary>
        /// Exchange the Access Token of current client to another client's exchange authorize code
        /// </summary>
        /// <param name="info"></param>
        /// <param name="faultBlock"></param>
        /// <returns></returns>
        public AuthorizeCode ExchangeTokenToCode(ExchangeTokenInfo info, Action<Exception> faultBlock = null)
        {
            try
            {
                // Call to OAuth for OAuth Exchange Code
                var request = _oAuthHelper.BuildRequestForExchangeToken(info);

                string response = _oAuthHelper.CallOAuthProvider(request);

                var authorizeCode = new AuthorizeCode(response, false);
                return authorizeCode;
            }
            catch (Exception ex)
            {
                if (faultBlock != null)
                {
                    faultBlock(ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Exchanges the current token for an authentication code. It returns null and calls
        /// faultBlock on any failure.
        /// </summary>
        public AuthenticationCode ExchangeAuthentication(ExchangeTokenInfo info, Action<Exception> faultBlock = null)
        {
            try
            {
                // Call to OAuth Exchange Authentication code
                var request = _oAuthHelper.BuildRequestForAuthenticationExchange(info);
                string response = _oAuthHelper.CallOAuthProvider(request);
                var authenticationCode = new AuthenticationCode(response, false);
                return authenticationCode;
            }
            catch (Exception ex)
            {
                if (faultBlock != null)
                {
                    faultBlock(ex);
                }

                return null;
            }
        }

        /// <summary>
        /// Returns null when the authentication exchange fails. faultBlock is passed on so the
        /// caller still sees that failure.
        /// </summary>
        public string GetSingleSignOnUrl(ExchangeTokenInfo info, string stateJson, Action<Exception> faultBlock = null)
        {
            var authenticationCode = ExchangeAuthentication(info, faultBlock);

            if (authenticationCode == null)
            {
                return null;
            }

            // The whole server address is lowercased before the cut, so "/OAuth2" is found too.
            // For example, "Host/OAuth2/Token" becomes "host".
            string authenticationServer = _frameworkConfiguration.AuthenticationServer.ToLower();
            string frontEnd = LeftOf(authenticationServer, "/oauth2");

            // Each query value is URL-encoded; frontEnd is inserted exactly as cut from the server
            // address.
            string singleSignOnUrl = string.Format(OAuthConstant.SingleSignOnUrlPattern,
                                    frontEnd,
                                    HttpUtility.UrlEncode(info.DestinationClientId),
                                    HttpUtility.UrlEncode(info.DestinationClientScopes),
                                    HttpUtility.UrlEncode(info.DestinationClientRedirectUri),
                                    HttpUtility.UrlEncode(authenticationCode.Code)
                );

            if (!string.IsNullOrEmpty(stateJson))
            {
                // The state goes through ASCII, so any non-ASCII character becomes '?' before
                // Base64.
                byte[] bytes = Encoding.ASCII.GetBytes(stateJson);
                var stateToken = Convert.ToBase64String(bytes);

                // Base64 can contain '+', '/' and '=', hence the URL encoding. For example, "{}"
                // becomes "e30=" and then "e30%3d".
                singleSignOnUrl = string.Format("{0}&state={1}", singleSignOnUrl, HttpUtility.UrlEncode(stateToken));
            }

            return singleSignOnUrl;
        }

        /// <summary>
        /// Returns the text before the first ordinal match of testString, or the whole source when
        /// there is no match. It throws on a null source.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private string LeftOf(string source, string testString)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            string leftOf = source;

            int position = source.IndexOf(testString, StringComparison.Ordinal);

            if (position != -1)
            {
                leftOf = source.Substring(0, position);

            }

            return leftOf;
        }
    }
}
