/*
 * Base for NLog-backed loggers that stamp every entry with the public instance properties of an
 * application context. Info, Warn and Error each build a LogEventInfo and copy the context's
 * key/value pairs into its Properties. They then call the subclass hook and write through the one
 * NLog Logger chosen at construction.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Monads;
using System.Reflection;
using VALNEVIK.Common.ExtensionMethods;
using VALNEVIK.Common.Model;
using NLog;

namespace VALNEVIK.Common.Logging
{
    [ExcludeFromCodeCoverage]
    public abstract class BaseLogger<TContext> : ILogger where TContext : IContext
    {
        protected TContext Context { get; private set; }

        private readonly Logger _logger;

        protected BaseLogger(TContext appContext, string loggerName = "")
        {
            Context = appContext;
            // A null or empty name selects NLog's current-class logger; any other name returns the
            // named logger, so configuration rules can target it.
            _logger = string.IsNullOrEmpty(loggerName) ? LogManager.GetCurrentClassLogger() : LogManager.GetLogger(loggerName);
        }

        /// <summary>
        /// Runs after the context properties are copied, so a subclass writing the same key
        /// overwrites the context value.
        /// </summary>
        protected abstract void ConfigureAdditionalPropertiesFor(LogEventInfo logEvent);

        public void Info(string message)
        {
            var logEvent = new LogEventInfo(LogLevel.Info, string.Empty, message);
            Context.ToKeyValuePairs(BindingFlags.Instance | BindingFlags.Public)
                .Do(item => logEvent.Properties[item.Key] = item.Value);
            ConfigureAdditionalPropertiesFor(logEvent);
            _logger.Log(logEvent);
        }

        public void Warn(string message)
        {
            var logEvent = new LogEventInfo(LogLevel.Warn, string.Empty, message);
            Context.ToKeyValuePairs(BindingFlags.Instance | BindingFlags.Public)
                .Do(item => logEvent.Properties[item.Key] = item.Value);
            ConfigureAdditionalPropertiesFor(logEvent);
            _logger.Log(logEvent);
        }

        public void Error(Exception exception)
        {
            // The exception's Message becomes the event text, and the exception itself is attached
            // for layouts that render it; a null exception throws here.
            var logEvent = new LogEventInfo(LogLevel.Error, string.Empty, exception.Message);
            logEvent.Exception = exception;
            Context.ToKeyValuePairs(BindingFlags.Instance | BindingFlags.Public)
                .Do(item => logEvent.Properties[item.Key] = item.Value);
            ConfigureAdditionalPropertiesFor(logEvent);
            _logger.Log(logEvent);
        }
    }
}
