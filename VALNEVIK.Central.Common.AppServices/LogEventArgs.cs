/*
 * Carries one log entry from Logger to its attached observers: severity, message, optional
 * exception, the product that raised it, its version and a creation timestamp. The product is
 * passed in or falls back to the current process short name; LogToEventLog uses it as the event
 * source and skips entries where it is empty.
 */
using System;

namespace VALNEVIK.Central.Common.AppServices
{
    public class LogEventArgs : EventArgs
    {
        LogSeverity m_Severity;
        string m_Message;
        Exception m_Exception;
        /// <summary>
        /// Local time captured in the constructor, not when an observer later handles the entry.
        /// </summary>
        DateTime m_Date;
        string m_Product;
        string m_ProductVersion;

        public LogEventArgs(LogSeverity severity, string message, Exception exception)
        {
            this.m_Severity = severity;
            this.m_Message = message;
            this.m_Exception = exception;

            m_Product = RuntimeWrapper.CurrentProcessShortName;
            m_Date = DateTime.Now;
            m_ProductVersion = RuntimeWrapper.ProductVersion;
        }

        public LogEventArgs(LogSeverity severity, string message, Exception exception, string product)
        {
            this.m_Severity = severity;
            this.m_Message = message;
            this.m_Exception = exception;
            this.m_Product = product;

            m_Date = DateTime.Now;
            m_ProductVersion = RuntimeWrapper.ProductVersion;
        }

        public LogSeverity Severity
        {
            get { return m_Severity; }
            set { m_Severity = value; }
        }

        public string Message
        {
            get { return m_Message; }
            set { m_Message = value; }
        }

        public Exception Exception
        {
            get { return m_Exception; }
            set { m_Exception = value; }
        }

        public string Product
        {
            get { return m_Product; }
            set { m_Product = value; }
        }

        public string ProductVersion
        {
            get { return m_ProductVersion; }
        }

        public DateTime Date
        {
            get { return m_Date; }
            set { m_Date = value; }
        }

        /// <summary>
        /// Format "G" yields the enum member name, such as "Warning", or the number for an
        /// undefined value.
        /// </summary>
        public string SeverityString
        {
            get { return Severity.ToString("G"); }
        }

        public override string ToString()
        {
            // Date uses the sortable pattern yyyy-MM-ddTHH:mm:ss; a null Exception formats as an
            // empty last field.
            return string.Format("{0:s} - {1} - {2} - {3}", Date, SeverityString, Message, Exception);
        }
    }
}
