using System;
using System.Diagnostics;
using System.IO;
using NLog;
using LogManager = NLog.LogManager;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Writes log events to NLog and can write a log header to a file
    /// </summary>
    public class LogToNLog : ILog
    {
        /// <summary>
        /// Pads the process id to five digits, e.g. 812 becomes "00812".
        /// </summary>
        private const string FIVE_DIGITS_FORMAT_STRING = "D5";

        /// <summary>
        /// Starts true and is cleared only after an open chooses Append, so later opens skip the
        /// date check.
        /// </summary>
        private bool m_NeedToCheckOpenMode = true;

        private Stream m_Stream;
        private string m_FileName;
        private FileMode m_FileOpenMode;
        private NLog.Logger _nLogLogger;

        public LogToNLog()
        {
            // Log writes through this named logger.
            this._nLogLogger = LogManager.GetLogger("nlog");
        }       
        public LogToNLog(string fileName)
        {
            this._nLogLogger = LogManager.GetLogger("nlog");
            m_FileName = fileName;
            // The folder is created up front so that the later FileStream open does not fail on a
            // missing directory.
            string logDir = Path.GetDirectoryName(m_FileName);
            if (!Directory.Exists(logDir))
            {
                Directory.CreateDirectory(logDir); // if direcoty doesnot exits create directory
            }
            m_NeedToCheckOpenMode = true;
        }

        /// <summary>
        /// Writes the Log header to the file
        /// </summary>
        public void WriteHeader()
        {
            try
            {
                // If the open fails, m_Stream stays null, the StreamWriter constructor throws, and
                // the catch below handles it.
                OpenStream();
                using (var sw = new StreamWriter(m_Stream))
                {
                    sw.Write(RuntimeWrapper.GetDefaultLogFileHeader());
                    sw.Write(Environment.NewLine);
                    sw.Flush();
                }
                // Disposing the StreamWriter already closed m_Stream. This call clears the field
                // so the next OpenStream opens a fresh stream.
                CloseStream();
            }
            catch (Exception e)
            {
                // may be file is used by another process - unlikely to get this case
                InternalLog.Debug(string.Format("LogToFile - problem occurs when write log file header: {0}", e.Message));
            }
        }
        /// <summary>
        /// Format the log message and write it to NLog
        /// </summary>
        /// <param name="sender">The sender of the log event</param>
        /// <param name="e">The log event</param>
        public void Log(object sender, LogEventArgs e)
        {
            try
            {
                var productName = string.Empty;
                var logMessage = string.Empty;

                string assetsName = "Assets";
                string clientAccountingName = "ClientAccounting";
                string workpapersName = "Workpapers";

                string methodName = "";
                if (e.Exception != null)
                {
                    // The stack trace, when there is one, also becomes the NLog message text (see
                    // the LogEventInfo below).
                    methodName = (e.Exception.StackTrace != null) ? e.Exception.StackTrace : "LogToNlog - Filling Attributes in to LogFile parameters";
                }
                else
                {
                    methodName = "LogToNlog - Filling Attributes in to LogFile parameters";
                }

                if (e.Exception != null)
                {
                    if (e.Exception.Source != null)
                    {
                        // The first match wins and Contains is case-sensitive, e.g. a Source
                        // holding both "Assets" and "Workpapers" gives "Assets".
                        if (e.Exception.Source.Contains(assetsName))
                        {
                            productName = assetsName;
                        }
                        else if (e.Exception.Source.Contains(clientAccountingName))
                        {
                            productName = clientAccountingName;
                        }
                        else if (e.Exception.Source.Contains(workpapersName))
                        {
                            productName = workpapersName;
                        }
                        else
                        {
                            productName = "Default";
                        }

                        // {1:s} writes the date in sortable form, yyyy-MM-ddTHH:mm:ss.
                        logMessage = string.Format("[{0}] - [{1:s}] [{2}] [{3}] [{4}] [{5}]", e.Exception.Source, e.Date, s_ProcessIdString, e.SeverityString, methodName, e.Message);
                    }
                    else
                    {
                        // An exception without a Source leaves productName empty rather than
                        // "Default".
                        logMessage = string.Format("[{0}] - [{1:s}] [{2}] [{3}] [{4}] [{5}]", "", e.Date, s_ProcessIdString, e.SeverityString, methodName, e.Message);
                    }

                }
                else if (e.Product != null)
                {
                    // Product is used only when there is no exception.
                    productName = e.Product;
                    logMessage = string.Format("[{0}] - [{1:s}] [{2}] [{3}] [{4}] [{5}]", e.Product, e.Date, s_ProcessIdString, e.SeverityString, methodName, e.Message);
                }
                else
                {
                    productName = "Default";
                    logMessage = string.Format("[{0}] - [{1:s}] [{2}] [{3}] [{4}] [{5}]", "Custom Error", e.Date, s_ProcessIdString, e.SeverityString, methodName, e.Message);
                }

                if (e.Exception != null)
                {
                    logMessage = logMessage + Environment.NewLine + ExceptionHelper.GetMessages(e.Exception);
                }

                // An unrecognised name makes NLog throw here; the catch below then drops the
                // event.
                LogLevel severityLevel = LogLevel.FromString(e.SeverityString);
                    
                // The formatted text travels as this exception's message, so layouts that render
                // the exception output it. The original exception survives only as text.
                Exception ex  = new Exception(logMessage);
                LogEventInfo log = new LogEventInfo(severityLevel, _nLogLogger.Name, methodName);
                log.Properties.Add("ProductName", productName);
                // Time of writing, which can differ from e.Date.
                log.Properties.Add("date", DateTime.Now);                    
                // -1 when the registry value is missing or not numeric.
                log.Properties.Add("UserId", EnvironmentHelper.LoginEmpId);                    
                log.Properties.Add("ProductVersion", e.ProductVersion);

                log.Exception = ex;
                _nLogLogger.Log(log);
            }
            catch (Exception ex)
            {
                // Failures are swallowed so that logging never throws to the caller.
                InternalLog.Debug(string.Format("LogToFile - problem occurs when write log file message: {0}", ex.Message));
            }
        }

        /// <summary>
        /// Determins wether a new lof file should be created or not
        /// If the file already exists and was last written on another day then we create a new file
        /// Otherwise open the existing file
        /// </summary>
        private void CheckFileOpenMode()
        {
            m_FileOpenMode = System.IO.FileMode.Append;

            // Open if exist, create if not exist
            if (File.Exists(m_FileName))
            {

                // If a file already exists, and it was not written today then
                // the file is recreated
                if (File.GetLastWriteTime(m_FileName).Date != DateTime.Now.Date)
                {
                    m_FileOpenMode = System.IO.FileMode.Create;
                }
            }
            else
            {
                m_FileOpenMode = System.IO.FileMode.Create;
            }

            // After Create, the flag stays set, so the next open re-checks, finds today's file and
            // appends.
            if (m_FileOpenMode == System.IO.FileMode.Append)
            {
                m_NeedToCheckOpenMode = false;
            }
        }

        private void CloseStream()
        {
            if (m_Stream != null)
            {
                m_Stream.Close();
                m_Stream = null;
            }
        }

        /// <summary>
        /// Creates a stream to the log file if it has been previously closed
        /// For this reser the stream variable to null
        /// </summary>
        private void OpenStream()
        {
            if (m_Stream == null)
            {
                if (m_NeedToCheckOpenMode)
                {
                    CheckFileOpenMode();
                }
                
                try
                {
                    // FileShare.ReadWrite lets other processes read and write the file while it is
                    // open. On failure m_Stream stays null.
                    m_Stream = new FileStream(m_FileName, m_FileOpenMode, FileAccess.Write, FileShare.ReadWrite);
                }
                catch (Exception ex)
                {
                    InternalLog.Error($"Failed to open file {m_FileName}. {ex.Message}");
                }
            }
        }

        /// <summary>
        /// Computed once per process when the type is initialised.
        /// </summary>
        private static string s_ProcessIdString = Process.GetCurrentProcess().Id.ToString(FIVE_DIGITS_FORMAT_STRING);
    }
}
