namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Defines custom configuration here allowing adding a section to a config file
    /// </summary>
    public class CashbookOnlineSection : ConfigurationSection
    {
        /// <summary>
        /// Each key below must match the attribute name used in the cashbookOnline section of the
        /// config file exactly; renaming a constant changes the attribute the section expects.
        /// </summary>
        const string ClientIdKey = "clientId";
        const string ScopesKey = "scopes";
        const string RedirectUriKey = "redirectUri";
        /// <summary>
        /// The AU and NZ host paths are both required, so a config file missing either one fails
        /// when the section is loaded.
        /// </summary>
        const string WebAppHostPathAu = "webAppHostPathAU";
        const string WebAppHostPathNz = "webAppHostPathNZ";

        /// <summary>
        /// Obtains the client id expected by the Cashbook Online API.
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
            // This value is used as a format string: placeholder {0} receives the regional host
            // and {1} is left as a literal "{0}" for a later format call.
            get { return (string)this[RedirectUriKey]; }
            set { this[RedirectUriKey] = value; }
        }

        /// <summary>
        /// Obtains the uri to Cashbook Online in Australia
        /// </summary>
        [ConfigurationProperty(WebAppHostPathAu, IsRequired = true)]
        public string WebAppHostAu
        {
            // Read-only here, unlike the other properties, so code cannot set the host paths; they
            // come only from the config file.
            get { return (string)this[WebAppHostPathAu]; }
        }

        /// <summary>
        /// Obtains the uri to Cashbook Online in New Zealand
        /// </summary>
        [ConfigurationProperty(WebAppHostPathNz, IsRequired = true)]
        public string WebAppHostNz
        {
            get { return (string)this[WebAppHostPathNz]; }
        }
    }
}
