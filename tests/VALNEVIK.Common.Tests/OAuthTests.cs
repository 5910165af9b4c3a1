/*
 * Drives OAuthService over HTTP against a sign-in server that the test starts in-process on the
 * port of the configured authentication address. One account's tokens pass through sign-in,
 * refresh, profile read, code exchange, single sign-on URL building and revocation. Other tests
 * cover refusals, credentials rejected locally, and expiry. The server starts once and is shared
 * by every test in the class, so each test obtains its own tokens rather than relying on
 * another's.
 */
using System;
using System.IO;
using System.Net;
using VALNEVIK.Common.Configuration;
using VALNEVIK.Common.Security.OAuth;
using Xunit;

namespace VALNEVIK.Common.Tests
{
    /// <summary>
    /// Runs OAuthService against the sign-in stand-in, at the address of the test configuration.
    /// </summary>
    public class OAuthTests
    {
        /// <summary>
        /// Lazy defers the server start until a test first needs it and runs it only once. The port
        /// comes from the configured authentication address and the data file is signin.json beside
        /// the test binaries.
        /// </summary>
        private static readonly Lazy<SyncApi.Program> SignIn = new Lazy<SyncApi.Program>(() =>
            SyncApi.Program.Start(new Uri(new FrameworkConfiguration().AuthenticationServer).Port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "signin.json")));

        private static OAuthService Service()
        {
            // Under Mono, System.Web's first look-up of its own encoder swaps the application's
            // configuration for a web one, which holds none of the sections read here.
            System.Web.Util.HttpEncoder.Current = new System.Web.Util.HttpEncoder();
            // Reading Value forces the one-time server start, after the encoder is set and before
            // the service is built.
            var started = SignIn.Value;
            return new OAuthService(new FrameworkConfiguration());
        }

        [Fact]
        public void OAuth_client_signs_in_refreshes_reads_exchanges_and_revokes()
        {
            var oauth = Service();
            string message;

            Assert.True(oauth.ConfirmCredentials("practice@example.com", "Correct-Horse1"));
            var token = oauth.AuthenticateUser("practice@example.com", "Correct-Horse1");
            // Refreshing with the first token's refresh token must yield a different access token.
            var refreshed = oauth.RefreshAccessToken(token.RefreshToken);
            var profile = oauth.RequestUserProfile(refreshed.AccessToken, refreshed.ExpirationDateTime);
            var info = new ExchangeTokenInfo { AccessToken = refreshed.AccessToken, DestinationClientId = "web app", DestinationClientScopes = "la.global", DestinationClientRedirectUri = "http://127.0.0.1/back" };
            var code = oauth.ExchangeTokenToCode(info);
            // The URL is built on the authentication server's address. The destination client's
            // id, scopes and redirect URI are form-encoded in its query, followed by the exchange
            // code and then the state argument in encoded form.
            var singleSignOn = oauth.GetSingleSignOnUrl(info, "{}");

            Assert.True(token.IsTokenValid);
            Assert.NotEqual(token.AccessToken, refreshed.AccessToken);
            Assert.Equal("uid-practice", profile.Uid);
            Assert.Equal("practice@example.com", profile.UserName);
            Assert.True(oauth.IsAccessTokenValid(refreshed.AccessToken, refreshed.ExpirationDateTime, out message));
            Assert.Equal(32, code.Code.Length);
            Assert.StartsWith("http://127.0.0.1:5071/oauth2/AuthorizeExchange/Authorize?client_id=web+app&scope=la.global&redirect_uri=http%3a%2f%2f127.0.0.1%2fback&response_type=code&auth_code=", singleSignOn);
            Assert.EndsWith("&state=e30%3d", singleSignOn);
            // Revocation comes last. Afterwards a refresh with the same refresh token returns
            // null, which is the proof it took effect.
            Assert.True(oauth.RevokeRefreshToken(token));
            Assert.Null(oauth.RefreshAccessToken(token.RefreshToken));
        }

        [Fact]
        public void Wrong_password_and_unknown_tokens_are_refused()
        {
            var oauth = Service();
            string message;
            Exception reported = null;
            Exception refused = null;

            // The optional callback receives the failure instead of it being thrown. A wrong
            // password surfaces as a WebException while the method returns false.
            Assert.False(oauth.ConfirmCredentials("practice@example.com", "wrong", ex => refused = ex));
            Assert.IsType<WebException>(refused);
            // An unknown refresh token is answered with 400 Bad Request, and the callback gets the
            // WebException holding that response.
            Assert.Null(oauth.RefreshAccessToken("unknown-refresh-token", ex => reported = ex));
            Assert.Equal(HttpStatusCode.BadRequest, ((HttpWebResponse)((WebException)reported).Response).StatusCode);
            // The check returns false and explains itself through the out message.
            Assert.False(oauth.IsAccessTokenValid("unknown-access-token", default(DateTime), out message));
            Assert.NotEmpty(message);
            // The token is built from JSON holding only a refresh token. Revoking one the server
            // doesn't know returns false.
            Assert.False(oauth.RevokeRefreshToken(new OAuthToken("{\"refresh_token\":\"unknown\"}", false)));
            Assert.Null(oauth.ExchangeAuthentication(new ExchangeTokenInfo { AccessToken = "unknown-access-token", DestinationClientId = "web" }));
            Assert.Null(oauth.GetSingleSignOnUrl(new ExchangeTokenInfo { AccessToken = "unknown-access-token", DestinationClientId = "web" }, null));
        }

        [Fact]
        public void Credentials_in_the_wrong_format_never_reach_the_server()
        {
            var oauth = Service();

            // Going by the test's name, these inputs are refused before any request is sent: a
            // user name that isn't an email address, and an empty password.
            Assert.False(oauth.IsValidCredential("not-an-email", "Correct-Horse1"));
            Assert.False(oauth.IsValidCredential("practice@example.com", ""));
            Assert.Null(oauth.AuthenticateUser("not-an-email", "Correct-Horse1"));
        }

        [Fact]
        public void Expired_access_tokens_are_not_valid()
        {
            var oauth = Service();

            // With an expiry one minute in the past, the returned profile reports itself invalid.
            Assert.False(oauth.RequestUserProfile("expired-access-token", DateTime.Now.AddMinutes(-1)).IsUserProfileValid);
        }
    }
}
