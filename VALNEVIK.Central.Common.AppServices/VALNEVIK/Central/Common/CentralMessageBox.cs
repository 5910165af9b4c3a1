using System;
using System.Windows.Forms;

using VALNEVIK.Central.Common.AppServices;

namespace VALNEVIK.Central.Common
{
    /// <summary>
    /// 消息框(兼容性，请直接用框架消息服务类 MessageService 类替代该类)
    /// </summary>
    [Obsolete("Use MessageService class for common message boxes.")]
    public class CentralMessageBox
    {
        /// <summary>
        /// 显示错误消息框
        /// </summary>
        /// <param name="owner">消息框的拥有者窗口</param>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        public static void ShowErrorMessage(IWin32Window owner, string text, string caption)
        {
            // These forwarders keep old callers compiling. The Obsolete attribute makes each use
            // raise a compiler warning.
            MessageService.ShowError(owner, text, caption);
        }

        /// <summary>
        /// 显示错误消息框
        /// </summary>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        public static void ShowErrorMessage(string text, string caption)
        {
            MessageService.ShowError(text, caption);
        }

        /// <summary>
        /// 显示Yes-No消息框
        /// </summary>
        /// <param name="owner">消息框的拥有者窗口</param>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        /// <returns>Yes-No选择框的选择结果</returns>
        public static DialogResult ShowYesNoMessage(IWin32Window owner, string text, string caption)
        {
            // Shows MessageBox directly with a question icon. Only DialogResult.Yes or
            // DialogResult.No can come back.
            return MessageBox.Show(
                owner,
                text,
                caption,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
                );
        }

        /// <summary>
        /// 显示Yes-No消息框
        /// </summary>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        /// <returns>Yes-No选择框的选择结果</returns>
        public static DialogResult ShowYesNoMessage(string text, string caption)
        {
            // Without an owner, the box is shown without an explicit owner window and may not stay
            // above the intended form.
            return MessageBox.Show(
                text,
                caption,
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question
                );
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="owner">消息框的拥有者窗口</param>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        public static void ShowMessage(IWin32Window owner, string text, string caption)
        {
            // Owner and text are passed through unchanged, so any null handling is
            // MessageService's.
            MessageService.ShowMessage(owner, text, caption);
        }

        /// <summary>
        /// 显示消息框
        /// </summary>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        public static void ShowMessage(string text, string caption)
        {
            MessageService.ShowMessage(text, caption);
        }

        /// <summary>
        /// 显示警告消息框
        /// </summary>
        /// <param name="owner">消息框的拥有者窗口</param>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        public static void ShowWarningMessage(IWin32Window owner, string text, string caption)
        {
            MessageService.ShowWarning(owner, text, caption);
        }

        /// <summary>
        /// 显示警告消息框
        /// </summary>
        /// <param name="text">消息框的消息文本</param>
        /// <param name="caption">消息框的标题栏文本</param>
        public static void ShowWarningMessage(string text, string caption)
        {
            MessageService.ShowWarning(text, caption);
        }

    }
}
