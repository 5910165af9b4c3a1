namespace VALNEVIK.Common.Configuration
{
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using Contract;

    /// <summary>
    /// For accessing service accounts configuration.
    /// Currently not may be used by Product Installer.
    /// </summary>
    public class ServiceAccountsConfig : IServiceAccountsConfig
    {
        /// <summary>
        /// Set of email addresses and service names assigned to, for each emal address.
        /// </summary>
        private readonly Dictionary<string, string> _accountsMap;

        /// <summary>
        /// For mapping of unassigned service accounts to service names.
        /// </summary>
        private readonly  ServiceAccountsSection _section; // Maps to serviceAccounts in ApiService.dll.config

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceAccountsConfig"/> class.
        /// </summary>
        public ServiceAccountsConfig()
        {
            // Keys are compared ignoring case, so addresses that differ only in letter case count
            // as the same account.
            _accountsMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // The as cast leaves _section null when the section is absent, and AccountsMap then
            // returns an empty map.
            _section = ConfigurationManager.GetSection("serviceAccounts") as ServiceAccountsSection;
        }

        /// <summary>
        /// Returns service accounts configuration
        /// </summary>
        public Dictionary<string, string> AccountsMap
        {
            get
            {
                if (_section == null)
                {
                    return _accountsMap;
                }

                // Filled lazily on each read; entries already present are kept, so only the first
                // mapping seen for an address wins.
                foreach (ServiceAccountElement serviceAccount in _section.Elements)
                {
                    if (_accountsMap.ContainsKey(serviceAccount.EmailAddress))
                    {
                        continue; // Skip if its already added. This prevents duplicates
                    }

                    _accountsMap.Add(serviceAccount.EmailAddress, serviceAccount.AssignedTo);
                }

                return _accountsMap;
            }
        }
    }
}
