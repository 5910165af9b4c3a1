namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Service Account element
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ServiceAccountElement : ConfigurationElement
    {
        /// <summary>
        /// Email address key
        /// </summary>
        private const string EmailAddressKey = "emailAddress";

        /// <summary>
        /// Assigned to key
        /// </summary>
        private const string AssignedToKey = "assignedTo";

        /// <summary>
        /// Gets the service account. Email address
        /// </summary>
        [ConfigurationProperty(EmailAddressKey, IsRequired = true)]
        public string EmailAddress
        {
            // Also serves as the collection key, so each address must be unique within the
            // section.
            get { return (string) this[EmailAddressKey]; }
            set { this[EmailAddressKey] = value; }
        }

        /// <summary>
        /// Gets the Assigned to product
        /// </summary>
        [ConfigurationProperty(AssignedToKey, IsRequired = true)]
        public string AssignedTo
        {
            // Required; the collection rejects an element that lacks it when the config file is
            // loaded.
            get { return (string) this[AssignedToKey]; }
            set { this[AssignedToKey] = value; }
        }
    }
}
