/*
 * Sends each message both to NLog under the name SyncClientLogger and to a ConsoleLogger. Trace
 * and Error build their own NLog events, copying every public instance property of the context not
 * marked IgnoreDataMember plus the CorrelationId from the mapped diagnostics context; Info and
 * Warn leave the NLog side to the base class. These methods hide rather than override the base
 * ones, so calls through a BaseLogger reference skip the console output.
 */
using VALNEVIK.Common.Logging;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using NLog;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    [ExcludeFromCodeCoverage]
    public class SyncClientLogger : BaseLogger<SyncClientContext>, ISyncLogger
    {
        private const string LoggerName = "SyncClientLogger";
        private readonly ISyncLogger _consoleLogger;
        private readonly Logger _logger;

        public SyncClientLogger(SyncClientContext syncClientContext)
            : base(syncClientContext, LoggerName)
        {
            _consoleLogger = new ConsoleLogger();
            _logger = LogManager.GetLogger(LoggerName);
        }

        protected override void ConfigureAdditionalPropertiesFor(LogEventInfo logEvent)
        {
            var correlationId = MappedDiagnosticsContext.Get("CorrelationId");
            // Properties.Add throws if the event already holds a CorrelationId key.
            logEvent.Properties.Add("CorrelationId", correlationId);
        }

        public new void Trace(string message)
        {
            var logEvent = new LogEventInfo(LogLevel.Trace, string.Empty, message);
            GetContextProperties().ForEach(item => logEvent.Properties[item.Key] = item.Value);
            ConfigureAdditionalPropertiesFor(logEvent);
            _logger.Log(logEvent);
            _consoleLogger.Trace(message);
        }

        public new void Info(string message)
        {
            base.Info(message);
            _consoleLogger.Info(message);
        }

        public new void Error(Exception exception)
        {
            // The NLog message is prefixed with Exception: and the event carries the exception
            // itself, so targets can render its details.
            var logEvent = new LogEventInfo(LogLevel.Error, string.Empty, "Exception: " + exception.Message){Exception = exception};
            GetContextProperties().ForEach(item => logEvent.Properties[item.Key] = item.Value);
            ConfigureAdditionalPropertiesFor(logEvent);
            _logger.Log(logEvent);
            _consoleLogger.Error(exception);
        }

        public new void Warn(string message)
        {
            base.Warn(message);
            _consoleLogger.Warn(message);
        }

        private List<KeyValuePair<string, object>> GetContextProperties()
        {
            // Reflects on the runtime type, so public properties of SyncClientContext subclasses
            // are included too; values are read afresh on each call.
            return Context.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => !Attribute.IsDefined(p, typeof(IgnoreDataMemberAttribute)))
                .Select(p => new KeyValuePair<string, object>(p.Name, p.GetValue(Context, null)))
                .ToList();
        }
    }
}
