namespace VALNEVIK.Central.Common.AppServices
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    /// <summary>
    /// Implements a WebBrowser control for displaying contents of web url.
    /// Also shows a Close Icom in the top-right corner
    /// Can operate in 2 modes - Maximized and Minimized
    /// </summary>
    public class BaseHelpBrowser : UserControl
    {
        // Attributes
        // ===========

        // Private member variables
        private HelpBrowserState m_BrowserState;
        private bool m_IsCloseIconVisible;
        private IContainer components;
        private WebBrowser uiWebBrowser;
        internal PictureBox uiCloseIcon;
        /// <summary>
        /// Heights in pixels. The designer height of 70 matches the default maximum.
        /// </summary>
        private int m_MaxViewHeight = 70, m_MinViewHeight = 20;


        // Events
        // ======

        // Public event notifiers
        public event GenericEventHandler<BaseHelpBrowser, ViewChangedEventArgs> ViewChanged;


        // Properties
        // ==========

        // Public properties

        /// <summary>
        /// Get/Set the current mode of the HelpBrowser
        /// </summary>
        /// <seealso cref=" HelpBrowserState"/>
        public HelpBrowserState BrowserState
        {
            get { return m_BrowserState; }
            // Only stores the value. It does not resize or raise ViewChanged; Maximize and
            // Minimize do both.
            set { m_BrowserState = value; }
        }

        /// <summary>
        /// Shows/Hides the Close icon in the top right corner.
        /// It will be hidden in Minimized mode, irrespective of the value of this property.
        /// </summary>
        public bool IsCloseIconVisible
        {
            get { return m_IsCloseIconVisible; }
            set
            {
                m_IsCloseIconVisible = value;
                uiCloseIcon.Visible = m_IsCloseIconVisible && m_BrowserState == HelpBrowserState.MaximizedWithValidUrl;
            }
        }

        /// <summary>
        /// Sets the Max viewing height of the browser
        /// </summary>
        /// The value can be changed at runtime.
        /// <remarks>
        /// if browser view is set to Maximize then it will use default height.
        /// To change the default value set this property.
        /// </remarks>
        public int MaxViewHeight
        {
            get { return m_MaxViewHeight; }
            // A new value takes effect on the next ShowControls call, not immediately.
            set { m_MaxViewHeight = value; }
        }

        /// <summary>
        /// Sets the Min viewing height of the browser
        /// </summary>
        /// The value can be changed at runtime.
        public int MinViewHeight
        {
            get { return m_MinViewHeight; }
            set { m_MinViewHeight = value; }
        }

        // Constructors
        // ============

        // Public Constructors
        public BaseHelpBrowser()
        {
            InitializeComponent();
        }

        // Methods
        // ============

        // Private Methods
        private void ShowControls(HelpBrowserState browserState)
        {
            // The state is stored before the resize, so handlers run during the height change
            // already see the new state.
            BrowserState = browserState;

            // Only MaximizedWithValidUrl expands. Both minimized states share the same layout and
            // differ only in the state reported.
            if (browserState == HelpBrowserState.MaximizedWithValidUrl)
            {
                this.Height = MaxViewHeight;
                uiCloseIcon.Visible  = IsCloseIconVisible;
                uiWebBrowser.Visible = true;
            }
            else
            {
                this.Height = MinViewHeight;
                uiCloseIcon.Visible  = false;
                uiWebBrowser.Visible = false;
            }

            var e = new ViewChangedEventArgs(browserState);
            // Raised on every call, even when the state is unchanged.
            EventsHelper.Fire(ViewChanged, this, e);
        }

        // Public Methods

        /// <summary>
        /// Maximizes the HelpBrowser with pointing to the currently loaded url
        /// </summary>
        /// 
        public void Maximize()
        {
            ShowControls(HelpBrowserState.MaximizedWithValidUrl);
        }

        /// <summary>
        /// Minimizes the HelpBrowser with pointing to the currently loaded url
        /// </summary>
        public void Minimize()
        {
            ShowControls(HelpBrowserState.MinimizedWithValidUrl);
        }

        /// <summary>
        /// Minimizes the HelpBrowser with pointing to a Error page
        /// </summary>
        public void MinimizeAndDisable()
        {
            ShowControls(HelpBrowserState.MinimizedWithInvalidUrl);
        }


        /// <summary>
        /// Navigates to the requested path (web, file, resource)
        /// </summary>
        /// <param name="url">should point to an html resource with detailed contents</param>
        /// <seealso cref="ShowHelpContent"/>
        /// <seealso cref="ShowPopupContent"/>
        public void Navigate(string url)
        {
            // An empty string is also rejected with ArgumentNullException.
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentNullException("url");
            }
            uiWebBrowser.Navigate(url);
        }

        /// <summary>
        /// Display File resource in Window mode(Right Hand Side)
        /// </summary>
        /// <param name="productName">Name of the product</param>
        /// <param name="helpTag">Section in the product help file</param>
        /// <remarks>
        /// The control navigates to the Html file in localmachine.
        /// </remarks>
        public void ShowHelpContent(string productName, string helpTag)
        {
            // Empty strings pass these checks; only null is rejected.
            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }
            if (helpTag == null)
            {
                throw new ArgumentNullException("helpTag");
            }
            var finder = new HelpFinder();
            string filePath = finder.FindHelpFile(productName, helpTag);

            // When no file is found, nothing changes and no ViewChanged is raised, unlike
            // ShowPopupContent.
            if (!string.IsNullOrEmpty(filePath))
            {
                Logger.Instance.Debug(string.Format("ShowHelpContent - {0}", filePath));
                uiWebBrowser.Navigate(filePath);
            }
        }

        /// <summary>
        /// Display File resource in Popup mode(in Balloon format)
        /// The resolution of picture should '170 * 65' or '85 * 32' or '340 * 130'
        /// </summary>
        /// <param name="productName">Name of the product</param>
        /// <param name="helpTag">Section in the product help file</param>
        /// <param name="stateAfterNavigation">Whether to minimize or maximize after navigation.
        /// Should be set to either MinimizedWithValidUrl or MaximizedWithValidUrl</param>
        /// <remarks>
        /// If argument for stateAfterNavigation is invalid then an exception will be thrown.
        /// If no html file is available then Error page will be displayed. 
        /// </remarks>
        public void ShowPopupContent(string productName, string helpTag, HelpBrowserState stateAfterNavigation)
        {
            if (productName == null)
            {
                throw new ArgumentNullException("productName");
            }
            if (helpTag == null)
            {
                throw new ArgumentNullException("helpTag");
            }

            // Only MinimizedWithInvalidUrl is rejected; every other value is accepted.
            if (stateAfterNavigation == HelpBrowserState.MinimizedWithInvalidUrl)
            {
                throw new ArgumentException("stateAfterNavigation is set to an invalid value");
            }

            var finder = new HelpFinder();
            string filePath = finder.FindPopupFile(productName, helpTag);

            if (string.IsNullOrEmpty(filePath))
            {
                // A missing popup file collapses the panel and raises ViewChanged, while the
                // browser keeps its previous page.
                ShowControls(HelpBrowserState.MinimizedWithInvalidUrl);
                return;
            }
            Logger.Instance.Debug(string.Format("ShowPopupContent - {0}", filePath));
            // Navigate only starts loading; ShowControls runs without waiting for the page to
            // finish.
            uiWebBrowser.Navigate(filePath);
            ShowControls(stateAfterNavigation);
        }


        // Event Handlers
        // ===========================

        // Private Event Handlers
        private void uiCloseIcon_Click(object sender, EventArgs e)
        {
            // Collapses but keeps a ValidUrl state, so Maximize reopens the same page.
            ShowControls(HelpBrowserState.MinimizedWithValidUrl);
        }

        #region Component Designer generated code

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
            }
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BaseHelpBrowser));
            this.uiWebBrowser = new System.Windows.Forms.WebBrowser();
            this.uiCloseIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.uiCloseIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // uiWebBrowser
            // 
            this.uiWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uiWebBrowser.IsWebBrowserContextMenuEnabled = false;
            this.uiWebBrowser.Location = new System.Drawing.Point(0, 0);
            this.uiWebBrowser.MinimumSize = new System.Drawing.Size(200, 30);
            this.uiWebBrowser.Name = "uiWebBrowser";
            this.uiWebBrowser.ScriptErrorsSuppressed = true;
            this.uiWebBrowser.ScrollBarsEnabled = false;
            this.uiWebBrowser.Size = new System.Drawing.Size(630, 70);
            this.uiWebBrowser.TabIndex = 0;
            this.uiWebBrowser.TabStop = false;
            this.uiWebBrowser.WebBrowserShortcutsEnabled = false;
            // 
            // uiCloseIcon
            // 
            this.uiCloseIcon.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.uiCloseIcon.BackColor = System.Drawing.Color.Transparent;
            this.uiCloseIcon.Image = ((System.Drawing.Image)(resources.GetObject("uiCloseIcon.Image")));
            this.uiCloseIcon.InitialImage = null;
            this.uiCloseIcon.Location = new System.Drawing.Point(614, -2);
            this.uiCloseIcon.Name = "uiCloseIcon";
            this.uiCloseIcon.Size = new System.Drawing.Size(16, 16);
            this.uiCloseIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.uiCloseIcon.TabIndex = 12;
            this.uiCloseIcon.TabStop = false;
            this.uiCloseIcon.Click += new System.EventHandler(this.uiCloseIcon_Click);
            // 
            // BaseHelpBrowser
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.uiCloseIcon);
            this.Controls.Add(this.uiWebBrowser);
            this.Name = "BaseHelpBrowser";
            this.Size = new System.Drawing.Size(630, 70);
            ((System.ComponentModel.ISupportInitialize)(this.uiCloseIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion		
	}

	/// <summary>
	/// Fires when the display mode of the Help Browser is changed
	/// </summary>
	public class ViewChangedEventArgs : EventArgs
	{
		private HelpBrowserState m_State;

		public ViewChangedEventArgs(HelpBrowserState browserState)
		{
			// The setter is internal, so only this assembly can change State after construction.
			State = browserState;
		}
		
		/// <summary>
		/// Get the current mode of the help finder
		/// </summary>
		public HelpBrowserState State
		{
			get { return m_State; }
			internal set { m_State = value; }
		}
	}
}
