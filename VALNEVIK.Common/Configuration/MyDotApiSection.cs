namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Defines configuration here allowing adding a section to a config file
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class MyDotApiSection : ConfigurationSection
    {
        /// <summary>
        /// MyDotApiSection
        /// </summary>
        private const string MyDotApiServerAddress = "mydotapiserver";

        /// <summary>
        /// Server key
        /// </summary>
        private const string MasheryDeveloperKey = "devKey";

        /// <summary>
        /// Endpoint folder key
        /// </summary>
        private const string EndpointFolderPath = "folderpath";

        /// <summary>
        /// The scope keys
        /// </summary>
        private const string ScopeKeys = "scopes";

        /// <summary>
        /// Obtains the MyDotApi server from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(MyDotApiServerAddress, IsRequired = true)]
        public string MyDotApiServer
        {
            // All four attributes are required, so the section fails to load if any is missing
            // from its config element.
            get { return (string)this[MyDotApiServerAddress]; }
            set { this[MyDotApiServerAddress] = value; }
        }

        /// <summary>
        /// Obtains the masherydeveloper from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(MasheryDeveloperKey, IsRequired = true)]
        public string MasheryDeveloper
        {
            // Read from the devKey attribute; the property name and the attribute name differ, and
            // the config file must use the attribute name.
            get { return (string)this[MasheryDeveloperKey]; }
            set { this[MasheryDeveloperKey] = value; }
        }

        /// <summary>
        /// Obtains the Endpoint folder from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(EndpointFolderPath, IsRequired = true)]
        public string EndpointFolder
        {
            get { return (string)this[EndpointFolderPath]; }
            set { this[EndpointFolderPath] = value; }
        }

        /// <summary>
        /// The scope keys
        /// </summary>
        [ConfigurationProperty(ScopeKeys, IsRequired = true)]
        public string Scopes
        {
            // Held as a single string exactly as written in the config file; any splitting of
            // individual scopes is left to the caller.
            get { return (string)this[ScopeKeys]; }
            set { this[ScopeKeys] = value; }
        }
    }
}
