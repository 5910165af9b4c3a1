using System;
using System.Diagnostics;

namespace VALNEVIK.Central.Common.AppServices
{
	/// <summary>
	/// Writes Info and higher to the Windows event log under the VALNEVIK log, using each message's
	/// product as the source.
	/// </summary>
	public class LogToEventLog : ILog
	{
		private const string VALNEVIK_LOG = "VALNEVIK";


		public LogToEventLog()
		{
		}

		// Converts from switch severity levels to windows event levels
		private EventLogEntryType ConvertSeverityToType(LogSeverity severity)
		{
			// Debug and Info both map to Information. Error, Fatal and any unknown value map to
			// Error.
			EventLogEntryType convertedSeverity;
			// convert the severity levels
			switch (severity)
			{
				case LogSeverity.Debug:
				case LogSeverity.Info:
					convertedSeverity = EventLogEntryType.Information;
					break;
				case LogSeverity.Warning:
					convertedSeverity = EventLogEntryType.Warning;
					break;
				case LogSeverity.Error:
				case LogSeverity.Fatal:
					convertedSeverity = EventLogEntryType.Error;
					break;
				default:
					// unknown event severities are logged as errors
					convertedSeverity = EventLogEntryType.Error;
					break;
			}
			return convertedSeverity;
		}

		public void Log(object sender, LogEventArgs e)
		{
			// Debug entries never reach the event log, whatever the logger's threshold.
			if (e.Severity == LogSeverity.Debug)
			{
				return;
			}

            // The product is the event source name, so messages without one are dropped.
            if (string.IsNullOrEmpty(e.Product))
            {
                return;
            }

            try
            {
                // An entry is written only when CreateSource reports success.
                if (EventLogWrapper.CreateSource(e.Product, VALNEVIK_LOG))
                {
                    string message = string.Empty;
                    if (!string.IsNullOrEmpty(e.Message))
                    {
                        message = message + e.Message;
                    }

                    if (e.Exception != null)
                    {
                        // With no message text, the entry starts with a newline.
                        message = message + Environment.NewLine + ExceptionHelper.GetMessages(e.Exception);
                    }

                    // write a log entry reference the wrapped source name
                    using (EventLog eventLog = new EventLog())
                    {
                        eventLog.Source = e.Product;
                        eventLog.WriteEntry(message, ConvertSeverityToType(e.Severity));
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures go only to InternalLog and are not rethrown, so the caller and any
                // later observers carry on.
                InternalLog.Debug(string.Format("LogToEventlog - problem occurs when write to EventLog: {0}", exc.Message));
            }
		}
	}
}
