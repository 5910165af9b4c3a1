namespace VALNEVIK.Common.Configuration
{
    using System;
    using System.Configuration;
    using System.Monads;
    using System.Threading;

    /// <summary>
    /// Uses the base framework configuration and reads values from configuration source.
    /// </summary>
    public class FrameworkConfiguration : IFrameworkConfiguration
    {
        /// <summary>
        /// Each section is read at most once per instance; ExecutionAndPublication ensures
        /// concurrent first reads run the factory only once.
        /// </summary>
        private readonly Lazy<FrameworkSecuritySection> _securitySection;
        private readonly Lazy<OnlineFrameworkSection> _onlineSection;
        private readonly Lazy<PracticeOnlineSection> _practiceOnlineSection;
        private readonly Lazy<CashbookOnlineSection> _cashbookOnlineSection;

        /// <summary>
        /// Initializes a new instance of the <see cref="FrameworkConfiguration" /> class.
        /// </summary>
        public FrameworkConfiguration()
        {
            // Use singletons to avoid unnecessary calls to GetSection
            // as this causes significant overhead
            this._securitySection = new Lazy<FrameworkSecuritySection>(
                () =>
                (FrameworkSecuritySection)ConfigurationManager.GetSection("frameworkSecurity"),
                LazyThreadSafetyMode.ExecutionAndPublication);
            // GetSection returns null when the section is absent, and every property that reads
            // from it then throws NullReferenceException.
            this._onlineSection = new Lazy<OnlineFrameworkSection>(
                () => (OnlineFrameworkSection)ConfigurationManager.GetSection("onlineFramework"),
                LazyThreadSafetyMode.ExecutionAndPublication);
            this._practiceOnlineSection = new Lazy<PracticeOnlineSection>(
                () => (PracticeOnlineSection)ConfigurationManager.GetSection("practiceOnline"),
                LazyThreadSafetyMode.ExecutionAndPublication);
            this._cashbookOnlineSection = new Lazy<CashbookOnlineSection>(
                () => (CashbookOnlineSection)ConfigurationManager.GetSection("cashbookOnline"),
                LazyThreadSafetyMode.ExecutionAndPublication);
        }

        /// <summary>
        /// Gets the Framework Security section from the referenced configuration.
        /// </summary>
        /// <value>
        /// The security section.
        /// </value>
        [ExcludeFromCodeCoverage]
        private FrameworkSecuritySection SecuritySection => _securitySection.Value;

        /// <summary>
        /// Gets the Online Framework section from the referenced configuration.
        /// </summary>
        /// <value>
        /// The online section.
        /// </value>
        [ExcludeFromCodeCoverage]
        private OnlineFrameworkSection OnlineSection => _onlineSection.Value;

        /// <summary>
        /// Not resolved until first use, so a config file without practiceOnline works as long as
        /// no Practice Online member is read.
        /// </summary>
        [ExcludeFromCodeCoverage]
        private PracticeOnlineSection PracticeOnlineSection => _practiceOnlineSection.Value;

        [ExcludeFromCodeCoverage]
        private CashbookOnlineSection CashbookOnlineSection => _cashbookOnlineSection.Value;

        /// <summary>
        /// Gets the product id from the application settings section.
        /// </summary>
        /// <inheritdoc cref="IFrameworkConfiguration.ProductId"/>
        public int ProductId
        {
            get
            {
                // TryWith yields a pair whose first item is the converted value; a missing or
                // non-numeric setting gives the default int, 0, instead of throwing.
                var appSettingsValue = ConfigurationManager.AppSettings["ProductId"].TryWith(Convert.ToInt32);
                return appSettingsValue.Item1;
            }
        }

        /// <inheritdoc cref="IFrameworkConfiguration.AuthenticationServer"/>
        public string AuthenticationServer => SecuritySection.AuthenticationServer;

        /// <inheritdoc cref="IFrameworkConfiguration.ClientId"/>
        public string ClientId => SecuritySection.ClientId;

        /// <inheritdoc cref="IFrameworkConfiguration.ClientSecret"/>
        public string ClientSecret => SecuritySection.ClientSecret;

        /// <inheritdoc cref="IFrameworkConfiguration.DevKey"/>
        public string DevKey => SecuritySection.DevKey;

        /// <inheritdoc cref="IFrameworkConfiguration.Scopes"/>
        public string Scopes => SecuritySection.Scopes;

        /// <inheritdoc cref="IFrameworkConfiguration.OnlineApiUrl"/>
        public string OnlineApiUrl => OnlineSection.OnlineApiUrl;

        /// <inheritdoc cref="IFrameworkConfiguration.OnlineApiDevKey"/>
        public string OnlineApiDevKey => OnlineSection.DevKey;

        /// <inheritdoc cref="IFrameworkConfiguration.PracticeOnlineClientId"/>
        public string PracticeOnlineClientId => PracticeOnlineSection.ClientId;

        /// <inheritdoc cref="IFrameworkConfiguration.PracticeOnlineScopes"/>
        public string PracticeOnlineScopes => PracticeOnlineSection.Scopes;

        /// <inheritdoc cref="IFrameworkConfiguration.PracticeOnlineRedirectUri"/>
        public string PracticeOnlineRedirectUri => PracticeOnlineSection.RedirectUri;

        /// <inheritdoc cref="IFrameworkConfiguration.PracticeOnlineApiUrl"/>
        public string PracticeOnlineApiUrl => PracticeOnlineSection.ApiUrl;

        /// <inheritdoc cref="IFrameworkConfiguration.CashbookOnlineClientId"/>
        public string CashbookOnlineClientId => CashbookOnlineSection.ClientId;

        /// <inheritdoc cref="IFrameworkConfiguration.CashbookOnlineScopes"/>
        public string CashbookOnlineScopes => CashbookOnlineSection.Scopes;

        /// <inheritdoc cref="IFrameworkConfiguration.CashbookeOnlineRedirectUriAu"/>
        public string CashbookeOnlineRedirectUriAu => string.Format(CashbookOnlineSection.RedirectUri, CashbookOnlineUrlAu, "{0}");

        /// <inheritdoc cref="IFrameworkConfiguration.CashbookeOnlineRedirectUriNz"/>
        public string CashbookeOnlineRedirectUriNz => string.Format(CashbookOnlineSection.RedirectUri, CashbookOnlineUrlNz,"{0}");

        private string CashbookOnlineUrlAu => CashbookOnlineSection.WebAppHostAu;

        private string CashbookOnlineUrlNz => CashbookOnlineSection.WebAppHostNz;

        /// <inheritdoc cref="IFrameworkConfiguration.MaxUploadFileSize"/>
        public int MaxUploadFileSize => int.TryParse(
            this.PracticeOnlineSection.MaxUploadFileSize,
            out var maxUploadFileSize)
            ? maxUploadFileSize : 18874368; // 18 Mb

        /// <inheritdoc cref="IFrameworkConfiguration.UploadFileTimeout"/>
        public int UploadFileTimeout => int.TryParse(
            this.PracticeOnlineSection.UploadFileTimeout,
            out var uploadFileTimeout)
            ? uploadFileTimeout : 300000; // 5 min
    }
}
