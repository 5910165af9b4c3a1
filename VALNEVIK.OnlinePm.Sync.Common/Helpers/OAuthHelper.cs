using System;
using VALNEVIK.Common.Security.OAuth;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using VALNEVIK.OnlinePm.Sync.Common.Utility;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    /// <summary>
    /// Refreshes STS access tokens through the sign-in service.
    /// </summary>
    public class OAuthHelper : IOAuthHelper
    {
        private readonly IOAuthService _oAuthService;

        public OAuthHelper(IOAuthService oAuthService)
        {
            _oAuthService = oAuthService;
        }

        /// <summary>
        /// Throws when the sign-in service gives no valid token, with its error as the inner
        /// exception.
        /// </summary>
        public StsAccessToken RefreshAccessToken(string refreshToken)
        {
            Exception error = null;
            var token = _oAuthService.RefreshAccessToken(refreshToken, ex => error = ex);
            if (token == null || !token.IsTokenValid)
            {
                throw new ApplicationException("OAuthHelper: no access token was issued for the refresh token", error);
            }

            return new StsAccessToken { TokenValue = token.AccessToken, TokenExpiry = token.ExpirationDateTime };
        }
    }
}
