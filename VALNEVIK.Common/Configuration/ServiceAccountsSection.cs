namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Defines framework Service Accounts configuration here allowing adding a section to a config file
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ServiceAccountsSection : ConfigurationSection
    {
        /// <summary>
        /// The service accounts element colection
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public ServiceAccountElementCollection Elements
        {
            // The empty name together with IsDefaultCollection lets the serviceAccount elements
            // sit directly inside the section without a wrapper element.
            get { return (ServiceAccountElementCollection)this[""]; }
        }
    }
}
