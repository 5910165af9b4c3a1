/*
 * Switches at run time whether Info and Trace events also go to the LogCentral NLog target, by
 * adding or removing one catch-all logging rule for that target in the active configuration.
 * ConfigureLowerLevelLogs looks for an existing rule covering both levels and acts only when the
 * requested state differs, so repeated calls with the same value change nothing.
 */
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using NLog;
using NLog.Config;
using NLog.Targets;
using System;
using System.Linq;

namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    public class LoggerConfigurator : ILoggerConfigurator
    {
        private readonly ISyncLogger _logger;
        
        public LoggerConfigurator(ISyncLogger logger)
        {
            _logger = logger;
        }
        
        public void ConfigureLowerLevelLogs(bool isEnabled)
        {
            try
            {
                // Find logging rule
                var lowerLevelLoggingRule = LogManager.Configuration.LoggingRules
                    .FirstOrDefault(r => r.Targets.Any(n => n.Name == CustomLogTargets.LogCentral)
                                         && r.Levels.Contains(LogLevel.Info) && r.Levels.Contains(LogLevel.Trace));

                if (isEnabled && lowerLevelLoggingRule == null)
                {
                    // First throws if no target named LogCentral exists; the catch below turns
                    // that into a warning.
                    StartSendingLowerLogs();
                }
                else if (!isEnabled && lowerLevelLoggingRule != null)
                {
                    StopSendingLowerLogs(lowerLevelLoggingRule);   
                }
            }
            catch (Exception ex)
            {
                // Any failure here, including a null LogManager.Configuration, is only logged as a
                // warning.
                _logger.Warn($"Configuring lower-level logs failed. ERROR: [{ex.Message}]");
            }
        }
        
        private static void StopSendingLowerLogs(LoggingRule lowerLevelLoggingRule)
        {
            LogManager.Configuration.LoggingRules.Remove(lowerLevelLoggingRule);
            // ReconfigExistingLoggers makes loggers already created pick up the changed rules.
            LogManager.ReconfigExistingLoggers();
        }

        private static void StartSendingLowerLogs()
        {
            Target logCentralTarget = LogManager.Configuration.AllTargets.First(t => t.Name == CustomLogTargets.LogCentral);
            var lowerLevelLoggingRule = new LoggingRule("*", logCentralTarget);
            lowerLevelLoggingRule.EnableLoggingForLevel(LogLevel.Info);
            lowerLevelLoggingRule.EnableLoggingForLevel(LogLevel.Trace);
            LogManager.Configuration.LoggingRules.Add(lowerLevelLoggingRule);
            LogManager.ReconfigExistingLoggers();
        }
    }
}
