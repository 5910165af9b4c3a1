/*
 * An access token with its expiry. HasExpired compares TokenExpiry with local DateTime.Now and
 * counts the exact expiry instant as expired, so TokenExpiry must be in local time.
 */
using System;

namespace VALNEVIK.OnlinePm.Sync.Common.Utility
{
    public class StsAccessToken
    {
        public string TokenValue { get; set; }
        public DateTime TokenExpiry { get; set; }
        public bool HasExpired => DateTime.Now >= TokenExpiry;
    }
}
