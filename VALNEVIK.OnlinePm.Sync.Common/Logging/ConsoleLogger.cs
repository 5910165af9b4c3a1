/*
 * Writes log lines to the console, each stamped with the local time as yyyyMMddHHmmss.fff and
 * tagged INFO, WARN, ERROR or TRACE. Trace output appears only when the LogTraceOutputToConsole
 * app setting parses as true.
 */
using VALNEVIK.Common.Logging;
using VALNEVIK.OnlinePm.Sync.Common.Constants;
using VALNEVIK.OnlinePm.Sync.Common.Interfaces;
using System;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;

namespace VALNEVIK.OnlinePm.Sync.Common.Logging
{
    [ExcludeFromCodeCoverage]
    public class ConsoleLogger : ISyncLogger
    {
        private readonly bool _logTraceToConsole;

        public ConsoleLogger()
        {
            // TryParse leaves the flag false when the setting is missing or is not a boolean, so
            // trace output is off unless configured.
            Boolean.TryParse(ConfigurationManager.AppSettings[AppSettingKeys.LogTraceOutputToConsole],out _logTraceToConsole);
        }

        public void Info(string message)
        {
            Console.WriteLine("{0}: INFO:  {1}", DateTime.Now.ToString("yyyyMMddHHmmss.fff"), message);
        }

        public void Warn(string message)
        {
            Console.WriteLine("{0}: WARN:  {1}", DateTime.Now.ToString("yyyyMMddHHmmss.fff"), message);
        }

        public void Error(Exception exception)
        {
            Console.WriteLine("{0}: ERROR:  {1}", DateTime.Now.ToString("yyyyMMddHHmmss.fff"), exception);
            // The inner exception is written again as a separate line after the outer one.
            if (exception.InnerException != null) Console.WriteLine("{0}: ERROR:  {1}", DateTime.Now.ToString("yyyyMMddHHmmss.fff"), exception.InnerException);
        }

        public void Trace(string message)
        {
            if (_logTraceToConsole)
            {
                Console.WriteLine("{0}: TRACE: {1}", DateTime.Now.ToString("yyyyMMddHHmmss.fff"), message);
            }
        }
    }
}
