namespace VALNEVIK.OnlinePm.Sync.Client.Status.Controls
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Windows.Forms;

    [ExcludeFromCodeCoverage]
    // Disable until we need to test UI Controls.
    public partial class DatasetStatusControl : UserControl
    {
        /// <summary>
        ///     Constructs the UI control.
        /// </summary>
        /// <param name="datasetId">Id of the dataset associated to this control</param>
        /// <param name="statusIcon">Initial status icon</param>
        /// <param name="statusMessage">Initial status message</param>
        public DatasetStatusControl(Guid datasetId, Icon statusIcon, string statusMessage)
        {
            InitializeComponent();

            // Apply the system message box font to the control and to each child, since the
            // designer sets none.
            Font = SystemFonts.MessageBoxFont;
            foreach (Control component in Controls)
            {
                component.Font = SystemFonts.MessageBoxFont;
            }

            DatasetId = datasetId;
            // Reuses Update so the initial display and later refreshes follow the same path.
            Update(statusIcon, statusMessage);
        }

        /// <summary>
        ///     Id of the dataset associated to this control
        /// </summary>
        public Guid DatasetId { get; private set; }

        internal Bitmap Image
        {
            get { return (Bitmap) pbStatusIcon.Image; }
        }

        internal string Message
        {
            get { return lblStatus.Text; }
        }

        /// <summary>
        ///     Updates the visual display of the control.
        /// </summary>
        /// <param name="statusIcon">New status icon</param>
        /// <param name="statusMessage">New status message</param>
        public void Update(Icon statusIcon, string statusMessage)
        {
            // The icon is converted to a bitmap because the picture box shows an Image; statusIcon
            // must not be null.
            pbStatusIcon.Image = Bitmap.FromHicon(statusIcon.Handle);
            lblStatus.Text = statusMessage;
        }
    }
}
