/*
 * Central logging entry point: one shared instance filters messages by a configurable minimum
 * severity and broadcasts each accepted one as a LogEventArgs to observers subscribed through
 * Attach. Setting Severity precomputes one enabled flag per level, so each logging call is a flag
 * test followed, when enabled, by building the event args and raising the Log event through OnLog.
 * Observers implementing ILog are wired in and out with Attach and Detach; with none attached,
 * accepted messages are discarded. The threshold starts at Error until a caller changes it.
 */
using System;
using System.Diagnostics;

namespace VALNEVIK.Central.Common.AppServices
{
    public sealed class Logger
    {
        /// <summary>
        /// Created once during type initialization; the private constructor prevents any other
        /// instance, so Severity and subscribers are process-wide.
        /// </summary>
        private static readonly Logger instance = new Logger();

        public delegate void LogEventHandler(
            object sender, LogEventArgs e);

        /// <summary>
        /// Multicast: handlers run synchronously on the logging thread in subscription order, and
        /// an exception from one stops the rest and reaches the logging caller.
        /// </summary>
        public event LogEventHandler Log;


        private Logger()
        {
            // default setting
            Severity = LogSeverity.Error;
        }

        public static Logger Instance
        {
            get { return instance; }
        }


        #region Severity Members

        LogSeverity m_Severity;

        public LogSeverity Severity
        {
            get { return m_Severity; }
            set
            {
                m_Severity = value;

                int severityValue = (int)m_Severity;
                // A level is enabled when its enum value is greater than or equal to the
                // threshold's; with Severity set to Warning, Warning itself is enabled because
                // both sides are equal, and each other level depends on how its value compares to
                // Warning's.
                m_IsDebugEnabled = ((int)LogSeverity.Debug >= severityValue);
                m_IsInfoEnabled = ((int)LogSeverity.Info >= severityValue);
                m_IsWarningEnabled = ((int)LogSeverity.Warning >= severityValue);
                m_IsErrorEnabled = ((int)LogSeverity.Error >= severityValue);
                m_IsFatalEnabled = ((int)LogSeverity.Fatal >= severityValue);
            }
        }

        #endregion Severity Members

        #region Boolean Logging (Supports Performance)

        /// <summary>
        /// Cached results of the threshold comparison, exposed through the Is*Enabled properties so
        /// callers can skip building costly messages when a level is off.
        /// </summary>
        bool m_IsDebugEnabled;
        bool m_IsInfoEnabled;
        bool m_IsWarningEnabled;
        bool m_IsErrorEnabled;
        bool m_IsFatalEnabled;

        public bool IsDebugEnabled
        {
            get { return m_IsDebugEnabled; }
        }

        public bool IsInfoEnabled
        {
            get { return m_IsInfoEnabled; }
        }

        public bool IsWarningEnabled
        {
            get { return m_IsWarningEnabled; }
        }

        public bool IsErrorEnabled
        {
            get { return m_IsErrorEnabled; }
        }

        public bool IsFatalEnabled
        {
            get { return m_IsFatalEnabled; }
        }
        #endregion Boolean Logging (Supports Performance)

        #region Message Logging

        /// <summary>
        /// The one-argument overloads test the flag and delegate to the two-argument form, which
        /// tests it again; there the product falls back to the process short name.
        /// </summary>
        public void Debug(string message)
        {
            if (m_IsDebugEnabled)
            {
                Debug(message, null);
            }
        }

        public void Debug(string message, Exception exception)
        {
            if (m_IsDebugEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Debug, message, exception));
            }
        }

        /// <summary>
        /// The product overloads tag entries with a name other than the process, which
        /// LogToEventLog then uses as its event source.
        /// </summary>
        public void Debug(string product, string message, Exception exception)
        {
            if (m_IsDebugEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Debug, message, exception, product));
            }
        }

        public void Info(string message)
        {
            if (m_IsInfoEnabled)
            {
                Info(message, null);
            }
        }
        public void Info(string message, Exception exception)
        {
            if (m_IsInfoEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Info, message, exception));
            }
        }

        public void Info(string product, string message, Exception exception)
        {
            if (m_IsInfoEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Info, message, exception, product));
            }
        }

        public void Warning(string message)
        {
            if (m_IsWarningEnabled)
            {
                Warning(message, null);
            }
        }
        public void Warning(string message, Exception exception)
        {
            if (m_IsWarningEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Warning, message, exception));
            }
        }

        public void Warning(string product, string message, Exception exception)
        {
            if (m_IsWarningEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Warning, message, exception, product));
            }
        }

        public void Error(string message)
        {
            if (m_IsErrorEnabled)
            {
                Error(message, null);
            }
        }
        public void Error(string message, Exception exception)
        {
            if (m_IsErrorEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Error, message, exception));
            }
        }

        public void Error(string product, string message, Exception exception)
        {
            if (m_IsErrorEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Error, message, exception, product));
            }
        }

        public void Fatal(string message)
        {
            if (m_IsFatalEnabled)
            {
                Fatal(message, null);
            }
        }
        public void Fatal(string message, Exception exception)
        {
            if (m_IsFatalEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Fatal, message, exception));
            }
        }

        public void Fatal(string product, string message, Exception exception)
        {
            if (m_IsFatalEnabled)
            {
                OnLog(new LogEventArgs(LogSeverity.Fatal, message, exception, product));
            }
        }


        #endregion Message Logging

        #region Protected Standard Pattern

        /// <summary>
        /// Public, so a caller can raise a prebuilt LogEventArgs, bypassing the severity flags
        /// entirely.
        /// </summary>
        public void OnLog(LogEventArgs e)
        {
            // Read once, since another thread may detach the last observer.
            var log = Log;
            if (log != null)
            {
                log(this, e);
            }
        }
        #endregion Protected Standard Pattern


        #region Observable Pattern, used to integrate with external loggers

        public void Attach(ILog observer)
        {
            if (observer != null)
            {
                // Starts true so that any observer other than LogToEventLog is attached
                // unconditionally.
                bool foundUseEventLog = true;
                // because it should not write the log when the config is not set for Event Log
                if (observer is LogToEventLog)
                {
                    Trace.WriteLine("AF::Logger::Attach() - processing LogToEventLog");
                    string strFoundUseEventLog;

                    // Reads the UseEventLog setting with Yes as the fallback argument; only a
                    // value that lowercases to yes attaches the event log observer, so No or true
                    // leave it out.
                    strFoundUseEventLog = AppSettingsWrapper.Get("UseEventLog", "Yes");
                    foundUseEventLog = (strFoundUseEventLog.ToLower() == "yes");
                }

                if (foundUseEventLog)
                {
                    // Attaching the same observer twice subscribes it twice, so each entry reaches
                    // it twice.
                    Log += observer.Log;
                }

                Trace.WriteLine(string.Format("AF::Logger::Attach() - attached? {0}", foundUseEventLog));

            }
        }

        public void Detach(ILog observer)
        {
            if (observer != null)
            {
                // Removes one subscription of this observer's Log method; detaching an observer
                // never attached does nothing.
                Log -= observer.Log;
            }
        }


        #endregion Observable Pattern
    }
}
