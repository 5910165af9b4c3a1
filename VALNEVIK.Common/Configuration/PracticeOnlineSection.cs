namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Defines custom configuration here allowing adding a section to a config file
    /// </summary>
    public class PracticeOnlineSection : ConfigurationSection
    {
        /// <summary>
        /// The two upload settings are optional strings rather than ints, so FrameworkConfiguration
        /// can fall back to its defaults when they are missing or not numeric.
        /// </summary>
        const string ClientIdKey = "clientId";
        const string ScopesKey = "scopes";
        const string RedirectUriKey = "redirectUri";
        const string ApiUrlKey = "apiUrl";
        const string MaxUploadFileSizeKey = "maxUploadFileSize";
        const string UploadFileTimeoutKey = "uploadFileTimeout";

        /// <summary>
        /// Obtains the client id expected by the Practice Online API.
        /// </summary>
        [ConfigurationProperty(ClientIdKey, IsRequired = true)]
        public string ClientId
        {
            get { return (string)this[ClientIdKey]; }
            set { this[ClientIdKey] = value; }
        }

        /// <summary>
        /// Obtains the set of scopes to be requested for the Online Framework.
        /// </summary>
        [ConfigurationProperty(ScopesKey, IsRequired = true)]
        public string Scopes
        {
            get { return (string)this[ScopesKey]; }
            set { this[ScopesKey] = value; }
        }

        /// <summary>
        /// Obtains the uri to redirect to once authorization to the Online API has been secured.
        /// </summary>
        [ConfigurationProperty(RedirectUriKey, IsRequired = true)]
        public string RedirectUri
        {
            get { return (string)this[RedirectUriKey]; }
            set { this[RedirectUriKey] = value; }
        }

        /// <summary>
        /// Obtains the URI to Practice Online's API.
        /// </summary>
        [ConfigurationProperty(ApiUrlKey, IsRequired = true)]
        public string ApiUrl
        {
            get { return (string) this[ApiUrlKey]; }
            set { this[ApiUrlKey] = value; }
        }

        /// <summary>
        /// Obtains the Maximum Upload File Size (in bytes).
        /// </summary>
        [ConfigurationProperty(MaxUploadFileSizeKey, IsRequired = false)]
        public string MaxUploadFileSize
        {
            // Size in bytes; a missing value makes MaxUploadFileSize fall back to 18874368 (18 x
            // 1024 x 1024).
            get { return (string) this[MaxUploadFileSizeKey]; }
            set { this[MaxUploadFileSizeKey] = value; }
        }

        /// <summary>
        /// Obtains the Upload File Timeout (in milliseconds).
        /// </summary>
        [ConfigurationProperty(UploadFileTimeoutKey, IsRequired = false)]
        public string UploadFileTimeout
        {
            // Timeout in milliseconds; a missing value makes UploadFileTimeout fall back to 300000
            // (5 x 60 x 1000).
            get { return (string) this[UploadFileTimeoutKey]; }
            set { this[UploadFileTimeoutKey] = value; }
        }
    }
}
