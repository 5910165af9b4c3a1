/*
 * Registers every service of the status app with StructureMap in one pass. The config classes, the
 * logger, the updater pieces, the SQL helper and the form, timer and presenter are single shared
 * instances, so configuration is read and validated once. The services in the second block carry
 * no lifecycle. Stateful ones among them, such as the token helper, are therefore not held by the
 * singletons across checks.
 */
namespace VALNEVIK.OnlinePm.Sync.Client.Status
{
    using StructureMap;
    using VALNEVIK.Common.Configuration;
    using VALNEVIK.Common.Security.OAuth;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Interfaces;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Presenters;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Services;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Utility;
    using VALNEVIK.OnlinePm.Sync.Client.Status.Views;
    using VALNEVIK.OnlinePm.Sync.Common.AutoUpdate;
    using VALNEVIK.OnlinePm.Sync.Common.Constants;
    using VALNEVIK.OnlinePm.Sync.Common.Helpers;
    using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
    using VALNEVIK.OnlinePm.Sync.Common.Logging;
    using VALNEVIK.OnlinePm.Sync.Common.Managers;

    /// <summary>
    /// The program's registry. What lives for the whole process is a singleton; the rest is made
    /// anew in each status check's nested container.
    /// </summary>
    internal static class Ioc
    {
        public static void Bootstrap(ConfigurationExpression x)
        {
            x.For<ISyncLogger>().Singleton().Use(() => new SyncClientLogger(new SyncClientContext(ApplicationNames.ClientStatusApp)));
            x.For<IStatusConfig>().Singleton().Use<StatusConfig>();
            x.For<IRestConfig>().Singleton().Use<RestConfig>();
            // AutoUpdateConfig parses and checks its settings in its constructor, so a bad value
            // fails the first resolution of this type.
            x.For<IAutoUpdateConfig>().Singleton().Use<AutoUpdateConfig>();
            x.For<IAutoUpdaterProxyConfig>().Singleton().Use<AutoUpdaterProxyConfig>();
            // A named instance. The Guid is read from the proxy config when the proxy is first
            // built and, since this is a singleton, never again.
            x.For<IAutoUpdaterProxy>().Singleton().Use("updater proxy", c => new AutoUpdaterProxy { Guid = c.GetInstance<IAutoUpdaterProxyConfig>().AutoUpdateServiceId });
            x.For<IAutoUpdateTimer>().Singleton().Use<AutoUpdateTimer>();
            x.For<IAutoUpdateHelper>().Singleton().Use<AutoUpdateHelper>();
            x.For<ISqlHelper>().Singleton().Use<SqlHelper>();
            x.For<IPracticeDbManager>().Singleton().Use<PracticeDbManager>();
            // A singleton view: every resolution of IStatusView returns the same StatusForm.
            x.For<IStatusView>().Singleton().Use<StatusForm>();
            x.For<IStatusTimer>().Singleton().Use<StatusTimer>();
            x.For<IStatusPresenter>().Singleton().Use<StatusPresenter>();

            x.For<IWorker>().Use<Worker>();
            x.For<IAggregatedStatusService>().Use<AggregatedStatusService>();
            x.For<IDbStatusService>().Use<DbStatusService>();
            x.For<IDbStatusDao>().Use<DbStatusDao>();
            x.For<IStatelessSqlHelper>().Use<StatelessSqlHelper>();
            x.For<IStaleSynchronisationPolicy>().Use<StaleSynchronisationPolicy>();
            x.For<IXmlHelper>().Use<XmlHelper>();
            x.For<ISyncApiService>().Use<SyncApiService>();
            x.For<IStatusRestClientHelper>().Use<StatusRestClientHelper>();
            x.For<IRetryHelper>().Use<RetryHelper>();
            // The one singleton among the per-check services.
            x.For<ILogHelper>().Singleton().Use<LogHelper>();
            // Not a singleton: StsTokenHelper keeps one practice's tokens, and SyncApiService
            // re-initialises it for each dataset.
            x.For<IStsTokenHelper>().Use<StsTokenHelper>();
            x.For<ICryptoHelper>().Use<CryptoHelper>();
            x.For<IOAuthHelper>().Use<OAuthHelper>();
            x.For<IOAuthService>().Use<OAuthService>();
            x.For<IFrameworkConfiguration>().Use<FrameworkConfiguration>();
        }
    }
}
