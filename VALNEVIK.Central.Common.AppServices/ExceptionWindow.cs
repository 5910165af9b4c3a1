/*
 * Shows a modal dialog that reports an exception, with a summary, a details pane that can be
 * expanded or collapsed, and a Continue or Close button. RegisterHandlersForUnhandledExceptions
 * hooks the UI-thread and app-domain unhandled exception events and sets MessageService's error
 * reporter. Both event handlers log the exception and open the window only when debug logging is
 * enabled. Every ShowExceptionWindow overload funnels into the seven-argument one, which supplies
 * a default caption and falls back to a message box if building or showing the dialog throws. The
 * constructor fills both text boxes and logs; Load collapses the form, and the toggle button then
 * switches between collapsed and expanded.
 */
#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

#endregion

namespace VALNEVIK.Central.Common.AppServices
{
    public class ExceptionWindow : Form
    {
        #region Class Variables ___________________________________________________________

        /// <summary>
        /// Pixel gaps used for layout: the outer margin, the gap between the toggle button and the
        /// details box, and the room left below the toggle button or details box for the button
        /// row.
        /// </summary>
        private const int SMALL_SPACING = 6;
        private const int STD_SPACING = 13;
        private const int BOTTOM_SPACING = 46;

        private Exception m_Exception;
        private string m_Message;
        private object m_Sender;
        private string m_Caption;
        private bool _showMessageOnly;
        private bool _showSystemInfoAtBottom;

        private IContainer components;
        private PictureBox pictureBox1;
        private TextBox txtSummary;
        private TextBox txtDetails;
        private Button cmdToggle;
        private Button cmdContinue;
        private ImageList imageList1;

        /// <summary>
        /// Static, so one image is shared by every window; Load reads it, so a new value set
        /// through DisplayBitmap shows on windows loaded afterwards.
        /// </summary>
        private static Bitmap s_DisplayBitmap = SystemIcons.Error.ToBitmap();
        #endregion

        #region Properties ________________________________________________________________

        public static Bitmap DisplayBitmap
        {
            get { return s_DisplayBitmap; }
            set { s_DisplayBitmap = value; }
        }
        #endregion

        #region Exception Handling ________________________________________________________

        /// <summary>
        /// Each call adds the handlers again, so calling it twice makes every exception log and
        /// show twice.
        /// </summary>
        public static void RegisterHandlersForUnhandledExceptions()
        {
            // ThreadException covers exceptions that escape the Windows Forms message loop;
            // UnhandledException covers any other thread, where the process may be ending.
            Application.ThreadException += ShowExceptionWindow;
            AppDomain.CurrentDomain.UnhandledException += ShowExceptionWindow;

            // The compiler binds the method group to whichever overload matches the delegate type
            // of CustomErrorReporter.
            MessageService.CustomErrorReporter = ShowExceptionWindow;
        }

        private static void ShowExceptionWindow(object sender, ThreadExceptionEventArgs e)
        {
            Logger.Instance.Error("ThreadException caught", e.Exception);

            // Without debug logging, the exception is only logged and the user sees nothing.
            if (Logger.Instance.IsDebugEnabled)
            {
                ShowExceptionWindow(sender, e.Exception, null, null);
            }
        }

        private static void ShowExceptionWindow(object sender, UnhandledExceptionEventArgs e)
        {
            // Yields null when the thrown object is not an Exception, and that null is passed on
            // to the logger and the window.
            Exception exception = e.ExceptionObject as Exception;

            Logger.Instance.Error("UnhandledException caught", exception);
            if (e.IsTerminating)
            {
                Logger.Instance.Fatal("Runtime is terminating because of unhandled exception.");
            }
            if (Logger.Instance.IsDebugEnabled)
            {
                // A terminating runtime turns the button text into Close; the null caption becomes
                // the default title.
                ShowExceptionWindow(sender, exception, "Unhandled exception", e.IsTerminating, null);
            }
        }

        public static void ShowExceptionWindow(object sender, Exception exception, string message, string caption)
        {
            ShowExceptionWindow(sender, exception, message, false, caption);
        }

        public static void ShowExceptionWindow(object sender,
            Exception exception,
            string message,
            string caption,
            bool showMessageOnly,
            bool showSystemInfoAtBottom)
        {
            // This public path never marks the error as terminating.
            ShowExceptionWindow(sender, exception, message, false, caption, showMessageOnly, showSystemInfoAtBottom);
        }
        private static void ShowExceptionWindow(object sender, Exception exception, string message, bool mustTerminate, string caption)
        {
            ShowExceptionWindow(sender, exception, message, mustTerminate, caption, false, false);
        }

        private static void ShowExceptionWindow(object sender,
            Exception exception,
            string message,
            bool mustTerminate,
            string caption,
            bool showMessageOnly,
            bool showSystemInfoAtBottom)
        {
            if (caption == null)
            {
                caption = MessageService.DefaultTitle;
            }

            try
            {
                // The using block disposes the form after ShowDialog returns, because a form shown
                // modally is not disposed when it closes.
                using (ExceptionWindow exceptionWindow = new ExceptionWindow(sender,
                    exception,
                    message,
                    mustTerminate,
                    caption,
                    showMessageOnly,
                    showSystemInfoAtBottom))
                {
                    exceptionWindow.ShowDialog();
                }
            }
            catch (Exception e)
            {
                // If the dialog itself fails, a plain message box shows the exception text, or the
                // message when there is no exception, instead.
                Logger.Instance.Warning("Error showing ExceptionWindow", e);

                // Something has gone wrong when showing the friendly window. 
                // Use default message.
                MessageBox.Show(exception != null ? exception.ToString() : message, message, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Constructor _______________________________________________________________

        public ExceptionWindow(object sender, Exception exception, string message, bool mustTerminate, string caption)
            : this(sender, exception, message, mustTerminate, caption, false, false)
        {
        }

        public ExceptionWindow(object sender, Exception exception, string message, bool mustTerminate, string caption,
            bool showMessageOnly, bool showSystemInfoAtBottom)
        {
            InitializeComponent();

            m_Sender = sender;
            m_Exception = exception;
            m_Message = message;
            m_Caption = caption;
            _showMessageOnly = showMessageOnly;
            _showSystemInfoAtBottom = showSystemInfoAtBottom;

            // Only the summary ignores the exception here; the details are still built from it.
            if (_showMessageOnly)
            {
                txtSummary.Text = m_Message;
            }
            else
            {
                //Get the summary messages
                txtSummary.Text = ExceptionHelper.GetMessages(m_Exception, m_Sender, m_Message);
            }

            //Get the details
            txtDetails.Text = ExceptionHelper.GetCombinedDetails(m_Exception, m_Sender, _showSystemInfoAtBottom);

            //We log the exception under the following conditions:
            //a) If the exception is not terminating (which I have to assume is the case
            //   if the ExceptionWindow is not terminating your app), then we log as an error
            //b) If the exception does indeed cause the app to terminate, then we will
            //   log it as the all serious FATAL. 

            if (mustTerminate)
            {
                cmdContinue.Text = "&Close";
                string fatalMessage = string.Format("Fatal error in ExceptionWindow{0}{1}", Environment.NewLine, ExceptionHelper.GetExceptionDetails(m_Exception));
                Logger.Instance.Fatal(fatalMessage);
            }
            else
            {
                string errorMessage = string.Format("Error in ExceptionWindow{0}{1}", Environment.NewLine, ExceptionHelper.GetExceptionDetails(m_Exception));
                Logger.Instance.Error(errorMessage);
            }
        }
        #endregion

        #region Event Handling ____________________________________________________________

        private void ExceptionWindow_Load(object sender, EventArgs e)
        {
            // Set at Load, so m_Caption replaces the designer text of "ExceptionWindow".
            Text = m_Caption;
            pictureBox1.Image = DisplayBitmap;

            // Makes sure the window gets the focus
            TopMost = true;
            TopMost = false;

            // Make the details invisible
            txtDetails.Anchor = AnchorStyles.None;
            txtDetails.Visible = false;
            Height = cmdToggle.Bottom + BOTTOM_SPACING;
            cmdContinue.Focus();
        }

        private void cmdToggle_Click(object sender, EventArgs e)
        {
            // Image 0 (down arrow) means collapsed; any other index is treated as expanded.
            switch (cmdToggle.ImageIndex)
            {
                case 0:
                    Height += 250;
                    // With the designer layout, this places the box at 132 + 6 = 138, just below
                    // the toggle button.
                    txtDetails.Location = new Point(cmdToggle.Left, cmdToggle.Bottom + SMALL_SPACING);
                    // Fills the enlarged client area and leaves the bottom spacing for the Continue
                    // button row.
                    txtDetails.Height = ClientSize.Height - txtDetails.Top - BOTTOM_SPACING;
                    // With the designer sizes, 368 + 75 = 443 for Continue's right edge, minus 14,
                    // gives 429, the designer width of the box.
                    txtDetails.Width = cmdContinue.Right - STD_SPACING - 1;
                    txtDetails.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                    txtDetails.Visible = true;
                    cmdToggle.ImageIndex = 1;
                    cmdContinue.Focus();
                    break;
                default:
                    // Layout is suspended so that hiding the box and resizing the form are laid
                    // out once, at ResumeLayout.
                    SuspendLayout();
                    cmdToggle.ImageIndex = 0;
                    txtDetails.Anchor = AnchorStyles.None;
                    txtDetails.Visible = false;
                    Height = cmdToggle.Bottom + BOTTOM_SPACING;
                    ResumeLayout();
                    cmdContinue.Focus();
                    break;
            }
        }

        private void cmdContinue_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Designer __________________________________________________________________

        /// <summary>
        /// components owns imageList1, so disposing it also releases the arrow images.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the expanded layout with fixed pixel positions. Load and the toggle handler then
        /// resize the form relative to cmdToggle, so moving that button changes the collapsed
        /// height.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ExceptionWindow));
            pictureBox1 = new PictureBox();
            txtSummary = new TextBox();
            txtDetails = new TextBox();
            cmdToggle = new Button();
            imageList1 = new ImageList(components);
            cmdContinue = new Button();
            ((ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // pictureBox1
            // 
            pictureBox1.Location = new Point(STD_SPACING, STD_SPACING);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(32, 32);
            pictureBox1.TabIndex = 0;
            pictureBox1.TabStop = false;
            // 
            // txtSummary
            // 
            txtSummary.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtSummary.BackColor = SystemColors.Control;
            txtSummary.BorderStyle = BorderStyle.None;
            txtSummary.CausesValidation = false;
            txtSummary.Location = new Point(61, STD_SPACING);
            txtSummary.Multiline = true;
            txtSummary.Name = "txtSummary";
            txtSummary.ReadOnly = true;
            txtSummary.Size = new Size(381, 83);
            txtSummary.TabIndex = 1;
            txtSummary.TabStop = false;
            txtSummary.Text = "Summary description";
            // 
            // txtDetails
            // 
            txtDetails.CausesValidation = false;
            txtDetails.Font = new Font("Courier New", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            txtDetails.Location = new Point(STD_SPACING, 140);
            txtDetails.Multiline = true;
            txtDetails.Name = "txtDetails";
            txtDetails.ScrollBars = ScrollBars.Both;
            txtDetails.Size = new Size(429, 221);
            txtDetails.TabIndex = 2;
            txtDetails.Text = "Runtime and exception details";
            // 
            // cmdToggle
            // 
            cmdToggle.FlatStyle = FlatStyle.Flat;
            cmdToggle.ForeColor = SystemColors.ControlLight;
            cmdToggle.ImageIndex = 0;
            cmdToggle.ImageList = imageList1;
            cmdToggle.Location = new Point(STD_SPACING, 109);
            cmdToggle.Name = "cmdToggle";
            cmdToggle.Size = new Size(23, 23);
            cmdToggle.TabIndex = 3;
            cmdToggle.UseVisualStyleBackColor = true;
            cmdToggle.Click += cmdToggle_Click;
            // 
            // imageList1
            // 
            imageList1.ImageStream = (ImageListStreamer)resources.GetObject("imageList1.ImageStream");
            imageList1.TransparentColor = Color.Transparent;
            imageList1.Images.SetKeyName(0, "nav_down_blue.ico");
            imageList1.Images.SetKeyName(1, "nav_up_blue.ico");
            // 
            // cmdContinue
            // 
            cmdContinue.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            cmdContinue.Location = new Point(368, 373);
            cmdContinue.Name = "cmdContinue";
            cmdContinue.Size = new Size(75, 23);
            cmdContinue.TabIndex = 4;
            cmdContinue.Text = "C&ontinue";
            cmdContinue.UseVisualStyleBackColor = true;
            cmdContinue.Click += cmdContinue_Click;
            // 
            // ExceptionWindow
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(460, 408);
            Controls.Add(cmdContinue);
            Controls.Add(cmdToggle);
            Controls.Add(txtDetails);
            Controls.Add(txtSummary);
            Controls.Add(pictureBox1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExceptionWindow";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "ExceptionWindow";
            Load += ExceptionWindow_Load;
            ((ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion
    }
}
