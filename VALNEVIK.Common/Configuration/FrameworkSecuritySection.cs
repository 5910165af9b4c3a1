namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Defines the framework security configuration here allowing adding a section to a config file
    /// </summary>
    public class FrameworkSecuritySection : ConfigurationSection
    {
        /// <summary>
        /// The keys must match the attribute names in the frameworkSecurity config section; DevKey
        /// and Scopes are optional and return null when absent.
        /// </summary>
        const string AuthenticationServerKey = "authenticationServer";
        const string ClientIdKey = "clientId";
        const string ClientSecretKey = "clientSecret";
        const string DevKeyKey = "devKey";
        const string ScopesKey = "scopes";

        /// <summary>
        /// Obtains the authentication server from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(AuthenticationServerKey, IsRequired = true)]
        public string AuthenticationServer
        {
            get { return (string)this[AuthenticationServerKey]; }
            set { this[AuthenticationServerKey] = value; }
        }

        /// <summary>
        /// Obtains the client id from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(ClientIdKey, IsRequired = true)]
        public string ClientId
        {
            get { return (string)this[ClientIdKey]; }
            set { this[ClientIdKey] = value; }
        }

        /// <summary>
        /// Obtains the client secret from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(ClientSecretKey, IsRequired = true)]
        public string ClientSecret
        {
            get { return (string)this[ClientSecretKey]; }
            set { this[ClientSecretKey] = value; }
        }

        /// <summary>
        /// Obtains the dev key from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(DevKeyKey, IsRequired = false)]
        public string DevKey
        {
            // Optional, so callers must handle a null value.
            get { return (string)this[DevKeyKey]; }
            set { this[DevKeyKey] = value; }
        }

        /// <summary>
        /// Obtains the scopes from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(ScopesKey, IsRequired = false)]
        public string Scopes
        {
            get { return (string)this[ScopesKey]; }
            set { this[ScopesKey] = value; }
        }
    }
}
