using System;

namespace VALNEVIK.Common.Security.OAuth
{
    /// <summary>
    /// User profile based on Oauth token
    /// </summary>
    public interface IUserProfile
    {
        string UserName { get; }
        string Uid { get; }
        /// <summary>
        /// This value is in UTC, so compare it with DateTime.UtcNow rather than local time.
        /// </summary>
        DateTime UtcTokenExpiryDate { get; }
        bool IsUserProfileValid { get; }

        /// <summary>
        /// Parse json string to construct user profile object
        /// </summary>
        /// <param name="jsonObject"></param>
        void ParseJSon(string jsonObject);
    }
}
