namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Defines online framework specific configuration here allowing adding a section to a config file
    /// </summary>
    public class OnlineFrameworkSection : ConfigurationSection
    {
        /// <summary>
        /// Both attributes are required, so a section without them throws when it is loaded.
        /// </summary>
        const string OnlineApiUrlKey = "onlineApiUrl";
        const string DevKeyKey = "devKey";

        /// <summary>
        /// Obtains the URL of the online framework's baseline services
        /// </summary>
        [ConfigurationProperty(OnlineApiUrlKey, IsRequired = true)]
        public string OnlineApiUrl
        {
            get { return (string)this[OnlineApiUrlKey]; }
            set { this[OnlineApiUrlKey] = value; }
        }

        /// <summary>
        /// Obtains the dev key from the configuration instance for this installation
        /// </summary>
        [ConfigurationProperty(DevKeyKey, IsRequired = true)]
        public string DevKey
        {
            get { return (string)this[DevKeyKey]; }
            set { this[DevKeyKey] = value; }
        }
    }
}
