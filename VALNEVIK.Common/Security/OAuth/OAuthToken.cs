namespace VALNEVIK.Common.Security.OAuth
{
    using System;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The tokens of an OAuth provider's answer: {"access_token", "refresh_token", "expires_in"
    /// (seconds)}. ExpirationDateTime is local time.
    /// </summary>
    public class OAuthToken
    {
        /// <param name="json">The provider's answer.</param>
        public OAuthToken(string json, bool throwIfInvalid)
        {
            var answer = JObject.Parse(json);
            AccessToken = (string)answer["access_token"];
            RefreshToken = (string)answer["refresh_token"];
            ExpirationDateTime = DateTime.Now.AddSeconds((double?)answer["expires_in"] ?? 0);
        }

        public string AccessToken { get; private set; }
        public string RefreshToken { get; private set; }
        public DateTime ExpirationDateTime { get; private set; }

        public bool IsTokenValid => !string.IsNullOrEmpty(AccessToken) && ExpirationDateTime > DateTime.Now;
    }

    /// <summary>
    /// The code of an exchange answer: {"code"}.
    /// </summary>
    public class AuthorizeCode
    {
        /// <param name="json">The provider's answer.</param>
        public AuthorizeCode(string json, bool throwIfInvalid)
        {
            Code = (string)JObject.Parse(json)["code"];
        }

        public string Code { get; private set; }
    }

    /// <summary>
    /// The code of an authentication exchange answer, which single sign-on hands on.
    /// </summary>
    public class AuthenticationCode : AuthorizeCode
    {
        public AuthenticationCode(string json, bool throwIfInvalid) : base(json, throwIfInvalid)
        {
        }
    }

    /// <summary>
    /// The current client's access token and the client it is exchanged to.
    /// </summary>
    public class ExchangeTokenInfo
    {
        public string AccessToken { get; set; }
        public string DestinationClientId { get; set; }
        public string DestinationClientScopes { get; set; }
        public string DestinationClientRedirectUri { get; set; }
    }
}
