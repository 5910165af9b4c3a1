/*
 * Drives real WinForms windows in-process: the exception window's summary, details toggle and
 * button text, the error reporter that RegisterHandlersForUnhandledExceptions sets up, message
 * boxes and their captions, the help browser's states and ViewChanged events, and the XML round
 * trip of window placement. Blocking calls go through CloseDialogsOf. Its timer closes every open
 * window and records the captions, so each modal call returns, and the captions come back in the
 * order the windows were opened.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using VALNEVIK.Central.Common;
using VALNEVIK.Central.Common.AppServices;
using Xunit;

namespace VALNEVIK.Central.Common.AppServices.Tests
{
    public class FormsTests
    {
        /// <summary>
        /// Runs a modal call and closes every window it opens, returning their captions.
        /// </summary>
        private static List<string> CloseDialogsOf(Action modal)
        {
            var captions = new List<string>();
            // A System.Windows.Forms.Timer ticks on the UI thread, and the modal call's own
            // message loop pumps it. The 200 ms interval gives the dialog time to appear before
            // the first tick.
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                // ToList copies OpenForms first because closing a form removes it from that
                // collection, and changing a collection while enumerating it throws.
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    captions.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
            modal();
            // Disposing stops the timer once the modal call has returned, so it cannot close
            // windows opened by a later call.
            timer.Dispose();
            return captions;
        }

        /// <summary>
        /// Controls.Find searches all descendants, and Single throws unless exactly one control has
        /// the name, so a renamed or duplicated control fails the test here.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        [Fact]
        public void Exception_window_shows_summary_and_toggles_details()
        {
            var error = new InvalidOperationException("outer", new ArgumentException("inner"));
            // The last argument becomes the window caption. The false flag gives the
            // non-terminating window, which the second block contrasts with true.
            using (var window = new ExceptionWindow(this, error, "Saving failed", false, "Caption"))
            {
                window.Show();
                Application.DoEvents();
                var toggle = Find<Button>(window, "cmdToggle");
                var details = Find<TextBox>(window, "txtDetails");

                // One click shows the details box and switches the toggle's image index to 1.
                toggle.PerformClick();

                Assert.Equal("Caption", window.Text);
                // The summary puts the given message and each message down the inner-exception
                // chain on separate lines: "Saving failed", then "outer", then "inner".
                Assert.Equal("Saving failed" + Environment.NewLine + "outer" + Environment.NewLine + "inner", Find<TextBox>(window, "txtSummary").Text);
                // The details name the sender by its full type name, here this test class.
                Assert.Contains("Sender: " + GetType().FullName, details.Text);
                Assert.Contains("System.InvalidOperationException: outer", details.Text);
                Assert.True(details.Visible);
                Assert.Equal(1, toggle.ImageIndex);
                Assert.Equal("C&ontinue", Find<Button>(window, "cmdContinue").Text);
            }

            // With a null exception only the given message appears in the summary, and the
            // terminating flag turns the continue button into a Close button.
            using (var terminating = new ExceptionWindow(this, null, "Stopping", true, "Caption"))
            {
                Assert.Equal("&Close", Find<Button>(terminating, "cmdContinue").Text);
                Assert.Equal("Stopping", Find<TextBox>(terminating, "txtSummary").Text);
            }
        }

        [Fact]
        public void Registered_handlers_report_errors_through_the_exception_window()
        {
            // After registration CustomErrorReporter opens an ExceptionWindow. The single recorded
            // caption shows that exactly one window opened, with the caption that was passed in.
            ExceptionWindow.RegisterHandlersForUnhandledExceptions();

            var captions = CloseDialogsOf(() => MessageService.CustomErrorReporter(this, new Exception("boom"), "Reported", "Report caption"));

            Assert.Equal(new[] { "Report caption" }, captions);
        }

        [Fact]
        public void Message_boxes_show_with_the_given_or_default_caption()
        {
#pragma warning disable 618
            // Warning 618 flags the obsolete CentralMessageBox members, and it is suppressed only
            // around these two calls.
            var captions = CloseDialogsOf(() => CentralMessageBox.ShowErrorMessage("Error text", "Error caption"));
            captions.AddRange(CloseDialogsOf(() => CentralMessageBox.ShowWarningMessage("Warning text", "Warning caption")));
#pragma warning restore 618
            captions.AddRange(CloseDialogsOf(() => MessageService.ShowMessage("Info text", "Info caption")));
            // ShowWarning without a caption falls back to MessageService.DefaultTitle, the fourth
            // expected caption.
            captions.AddRange(CloseDialogsOf(() => MessageService.ShowWarning("No caption")));

            Assert.Equal(new[] { "Error caption", "Warning caption", "Info caption", MessageService.DefaultTitle }, captions);
        }

        [Fact]
        public void Help_browser_changes_state_and_raises_view_changed()
        {
            // Maximize sets the height to MaxViewHeight (90) and Minimize sets it to MinViewHeight
            // (25).
            using (var browser = new BaseHelpBrowser { MaxViewHeight = 90, MinViewHeight = 25, IsCloseIconVisible = true })
            {
                var states = new List<HelpBrowserState>();
                browser.ViewChanged += (sender, e) => states.Add(e.State);

                browser.Maximize();
                var maximizedHeight = browser.Height;
                browser.Minimize();
                // An unknown product gives no valid URL, so the requested maximized state ends as
                // MinimizedWithInvalidUrl, the third event raised.
                browser.ShowPopupContent("NoSuchProduct", "topic", HelpBrowserState.MaximizedWithValidUrl);

                Assert.Equal(90, maximizedHeight);
                Assert.Equal(25, browser.Height);
                Assert.Equal(new[] { HelpBrowserState.MaximizedWithValidUrl, HelpBrowserState.MinimizedWithValidUrl, HelpBrowserState.MinimizedWithInvalidUrl }, states.ToArray());
                Assert.Equal(HelpBrowserState.MinimizedWithInvalidUrl, browser.BrowserState);
                // ShowPopupContent rejects MinimizedWithInvalidUrl as a requested state, and
                // Navigate rejects an empty URL with ArgumentNullException.
                Assert.Throws<ArgumentException>(() => browser.ShowPopupContent("p", "t", HelpBrowserState.MinimizedWithInvalidUrl));
                Assert.Throws<ArgumentNullException>(() => browser.Navigate(""));
            }
        }

        [Fact]
        public void Window_placement_is_saved_and_restored_as_xml()
        {
            using (var form = new Form())
            {
                // The edits are plain text replacements. They only take effect if a new form's
                // placement XML contains exactly these elements, with show command 1 and Left 0.
                var xml = WindowPlacement.GetPlacement(form.Handle)
                    .Replace("<showCmd>1</showCmd>", "<showCmd>2</showCmd>")
                    .Replace("<Left>0</Left>", "<Left>40</Left>");

                WindowPlacement.SetPlacement(form.Handle, xml);
                var restored = WindowPlacement.GetPlacement(form.Handle);

                Assert.Contains("<Left>40</Left>", restored);
                // Left 40 is applied, but the show command reads back as 1 rather than the 2 that
                // was written.
                Assert.Contains("<showCmd>1</showCmd>", restored);
                // XML that is not a placement leaves the window unchanged instead of throwing.
                WindowPlacement.SetPlacement(form.Handle, "<not-a-placement/>");
                Assert.Equal(restored, WindowPlacement.GetPlacement(form.Handle));
            }
        }
    }
}
