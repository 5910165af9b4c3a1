namespace VALNEVIK.Common.Configuration
{
    using System.Configuration;

    /// <summary>
    /// Service account element collection
    /// </summary>
    [ExcludeFromCodeCoverage]
    public class ServiceAccountElementCollection : ConfigurationElementCollection
    {
        /// <summary>
        /// The service account key
        /// </summary>
        private const string ServiceAccountKey = "serviceAccount";

        /// <summary>
        /// Collection type
        /// </summary>
        public override ConfigurationElementCollectionType CollectionType =>
            ConfigurationElementCollectionType.BasicMap;

        /// <summary>
        /// Element name
        /// </summary>
        protected override string ElementName => ServiceAccountKey;

        /// <summary>
        /// Creates a new element.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Configuration.ConfigurationElement" />.
        /// </returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new ServiceAccountElement();
        }

        /// <summary>
        /// Gets the element key for a specified configuration element.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Object" />.
        /// </returns>
        /// <param name="element">The <see cref="T:System.Configuration.ConfigurationElement" /> to return the key for.
        /// </param>
        protected override object GetElementKey(ConfigurationElement element)
        {
            // Elements are keyed by email address, so Get looks one up by address and a repeated
            // address is treated as the same key.
            return ((ServiceAccountElement)element).EmailAddress;
        }

        /// <summary>
        /// Gets a configuration element collection element by email address
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>Service account element</returns>
        public ServiceAccountElement Get(string emailAddress)
        {
            // BaseGet returns null when no element has this address.
            return (ServiceAccountElement) BaseGet(emailAddress);
        }

        /// <summary>
        /// Gets the <see cref="ServiceAccountElement" /> at the specified index.
        /// </summary>
        /// <value>
        /// The <see cref="ServiceAccountElement" />.
        /// </value>
        /// <param name="index">The index.</param>
        /// <returns>Service account element</returns>
        public new ServiceAccountElement this[int index]
        {
            // Hides the base indexer so callers receive the typed element without casting.
            get { return (ServiceAccountElement)BaseGet(index); }
        }
    }
}
