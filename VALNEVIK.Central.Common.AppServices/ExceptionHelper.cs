using System;
using System.Text;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// Texts for an exception and its inner exceptions; a null exception gives no exception text.
    /// </summary>
    public static class ExceptionHelper
    {
        /// <summary>
        /// The message of the exception and of each inner exception, one a line.
        /// </summary>
        public static string GetMessages(Exception exception)
        {
            var messages = new StringBuilder();
            for (var current = exception; current != null; current = current.InnerException)
            {
                messages.AppendLine(current.Message);
            }

            return messages.ToString().TrimEnd();
        }

        /// <summary>
        /// The caller's message, then the exception's messages.
        /// </summary>
        public static string GetMessages(Exception exception, object sender, string message)
        {
            return string.IsNullOrEmpty(message) ? GetMessages(exception) : (message + Environment.NewLine + GetMessages(exception)).TrimEnd();
        }

        /// <summary>
        /// The exception's type, message and stack trace, inner exceptions included.
        /// </summary>
        public static string GetExceptionDetails(Exception exception)
        {
            return exception == null ? string.Empty : exception.ToString();
        }

        /// <summary>
        /// The sender, the exception details and the system information, which goes first unless
        /// showSystemInfoAtBottom.
        /// </summary>
        public static string GetCombinedDetails(Exception exception, object sender, bool showSystemInfoAtBottom)
        {
            var details = "Sender: " + (sender == null ? "(none)" : sender.GetType().FullName) + Environment.NewLine + GetExceptionDetails(exception);
            var systemInfo = RuntimeWrapper.GetDefaultLogFileHeader();
            return showSystemInfoAtBottom
                ? details + Environment.NewLine + Environment.NewLine + systemInfo
                : systemInfo + Environment.NewLine + Environment.NewLine + details;
        }
    }
}
