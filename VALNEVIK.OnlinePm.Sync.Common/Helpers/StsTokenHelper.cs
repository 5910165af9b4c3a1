/*
 * Turns an encrypted refresh token into an access token in two calls: Initialise decrypts and
 * resets, then RefreshAccessToken asks the OAuth helper for a new token.
 */
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using VALNEVIK.OnlinePm.Sync.Common.Utility;

namespace VALNEVIK.OnlinePm.Sync.Common.Helpers
{
    /// <summary>
    /// Holds one practice's refresh token, decrypted, and the access token last issued for it.
    /// </summary>
    public class StsTokenHelper : IStsTokenHelper
    {
        private readonly ICryptoHelper _cryptoHelper;
        private readonly IOAuthHelper _oAuthHelper;

        public StsTokenHelper(ICryptoHelper cryptoHelper, IOAuthHelper oAuthHelper)
        {
            _cryptoHelper = cryptoHelper;
            _oAuthHelper = oAuthHelper;
        }

        public string RefreshToken { get; private set; }

        public StsAccessToken AccessToken { get; private set; }

        public void Initialise(string refreshTokenCrypt)
        {
            RefreshToken = _cryptoHelper.DecryptPracticeSettingsValue(refreshTokenCrypt);
            // Cleared so no token issued for a previous practice survives a re-initialise.
            AccessToken = null;
        }

        public void RefreshAccessToken()
        {
            // Before Initialise, RefreshToken is null.
            AccessToken = _oAuthHelper.RefreshAccessToken(RefreshToken);
        }
    }
}
