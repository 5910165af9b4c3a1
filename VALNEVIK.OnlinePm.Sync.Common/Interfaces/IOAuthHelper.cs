/*
 * Exchanges a refresh token for a new StsAccessToken holding a value and an expiry.
 */
using VALNEVIK.OnlinePm.Sync.Common.Utility;

namespace VALNEVIK.OnlinePm.Sync.Common.Interfaces
{
    public interface IOAuthHelper
    {
        StsAccessToken RefreshAccessToken(string refreshToken);
    }
}
