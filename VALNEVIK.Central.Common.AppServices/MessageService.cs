/*
 * Thin wrappers over the WinForms message box. Every overload funnels into Show, which picks the
 * icon by severity and always offers a single OK button, so these calls report to the user but
 * never ask anything.
 */
using System;
using System.Windows.Forms;

namespace VALNEVIK.Central.Common.AppServices
{
    /// <summary>
    /// The common message boxes. A null caption falls back to DefaultTitle.
    /// </summary>
    public static class MessageService
    {
        /// <summary>
        /// Read on each call, not cached, so the fallback title follows RuntimeWrapper.ProductName
        /// at the moment a box opens.
        /// </summary>
        public static string DefaultTitle => RuntimeWrapper.ProductName;

        /// <summary>
        /// Shows an exception to the user; ExceptionWindow sets it to its own window.
        /// </summary>
        public static Action<object, Exception, string, string> CustomErrorReporter { get; set; }

        public static void ShowError(string text, string caption) => ShowError(null, text, caption);

        public static void ShowError(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxIcon.Error);

        public static void ShowMessage(string text, string caption) => ShowMessage(null, text, caption);

        public static void ShowMessage(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxIcon.Information);

        /// <summary>
        /// Passes a null caption, so the box is titled with DefaultTitle.
        /// </summary>
        public static void ShowWarning(string text) => ShowWarning(null, text, null);

        public static void ShowWarning(string text, string caption) => ShowWarning(null, text, caption);

        public static void ShowWarning(IWin32Window owner, string text, string caption) => Show(owner, text, caption, MessageBoxIcon.Warning);

        private static void Show(IWin32Window owner, string text, string caption, MessageBoxIcon icon)
        {
            // Modal: blocks the calling thread until the user closes the box, and the returned
            // DialogResult is discarded.
            MessageBox.Show(owner, text, caption ?? DefaultTitle, MessageBoxButtons.OK, icon);
        }
    }
}
