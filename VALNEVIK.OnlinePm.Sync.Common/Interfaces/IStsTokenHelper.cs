/*
 * Initialise takes the encrypted refresh token; RefreshAccessToken renews AccessToken, whose
 * HasExpired shows when it is stale.
 */
using VALNEVIK.OnlinePm.Sync.Common.Utility;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface IStsTokenHelper
    {
        void Initialise(string refreshTokenCrypt);
        string RefreshToken { get; }
        StsAccessToken AccessToken { get; }
        void RefreshAccessToken();
    }
}
