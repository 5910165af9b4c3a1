namespace VALNEVIK.Common.Security.OAuth
{
    using System;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// The profile the provider gives for an access token: {"uid", "username", "expires_at" (UTC)}.
    /// A new profile is empty and not valid.
    /// </summary>
    public class UserProfile : IUserProfile
    {
        public string UserName { get; private set; }
        public string Uid { get; private set; }
        public DateTime UtcTokenExpiryDate { get; private set; }

        public bool IsUserProfileValid => !string.IsNullOrEmpty(Uid) && UtcTokenExpiryDate > DateTime.UtcNow;

        public void ParseJSon(string jsonObject)
        {
            var profile = JObject.Parse(jsonObject);
            UserName = (string)profile["username"];
            Uid = (string)profile["uid"];
            UtcTokenExpiryDate = ((DateTime?)profile["expires_at"] ?? DateTime.MinValue).ToUniversalTime();
        }
    }
}
