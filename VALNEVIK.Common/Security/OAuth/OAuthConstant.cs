namespace VALNEVIK.Common.Security.OAuth
{
    using System.ComponentModel;

    /// <summary>
    /// OAuth constant class object
    /// </summary>
    internal static class OAuthConstant
    {
        /// <summary>
        /// Oauth refresh token request string
        /// </summary>
        internal const string RequestBodyRefreshToken = "client_id={0}&client_secret={1}&refresh_token={2}&grant_type={3}";

        /// <summary>
        /// Oauth credential request string
        /// </summary>
        internal const string RequestBodyCredentials = "client_id={0}&client_secret={1}&scope={2}&username={3}&password={4}&grant_type={5}";
        
        /// <summary>
        /// Oauth request query string
        /// </summary>
        internal const string RequestQueryString = "?scope={0}";

        /// <summary>
        /// Authorization type
        /// </summary>
        internal const string AuthorizationType = "Bearer ";

        /// <summary>
        /// Oauth request for exchange token
        /// </summary>
        internal const string RequestBodyExchangeToken = "client_id={0}&response_type=code&scope={1}&redirect_uri={2}";

        /// <summary>
        /// Oauth request for authentication exchage
        /// </summary>
        internal const string RequestBodyAuthenticationExchange = "client_id={0}&scope={1}&redirect_uri={2}";

        /// <summary>
        /// Oauth Single Sign On URL pattern
        /// </summary>
        internal const string SingleSignOnUrlPattern =
            "{0}/oauth2/AuthorizeExchange/Authorize?client_id={1}&scope={2}&redirect_uri={3}&response_type=code&auth_code={4}";
    }

    /// <summary>
    /// Oauth call action types
    /// </summary>
    internal enum ActionType
    {
        /// <summary>
        ///  The type of request for new token.
        /// </summary>
        [Description("The type of request for new token.")]
        authorize,

        /// <summary>
        /// The type of request for retrieve profile.
        /// </summary>
        [Description("The type of request for retrieve profile.")]
        validate,

        /// <summary>
        /// The type of request for revoke.
        /// </summary>
        [Description("The type of request for revoke.")]
        revoke,

        /// <summary>
        /// The type of request for exchange token to code.
        /// </summary>
        [Description("The type of request for exchange token to code.")]
        exchangeToken,

        /// <summary>
        /// The type of request for authentication exchange.
        /// </summary>
        [Description("The type of request for authentication exchange.")]
        authenticationexchange
    }

    /// <summary>
    /// Oauth action grant type
    /// </summary>
    internal enum GrantType
    {
        /// <summary>
        /// The type of request for renew token or revoke.
        /// </summary>
        [Description("The type of request for renew token or revoke.")]
        refresh_token,
        
        /// <summary>
        /// The type of request for new token.
        /// </summary>
        [Description("The type of request for new token.")]
        password,
    }
}
