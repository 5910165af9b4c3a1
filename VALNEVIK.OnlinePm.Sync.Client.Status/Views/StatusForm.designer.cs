namespace VALNEVIK.OnlinePm.Sync.Client.Status.Views
{
    partial class StatusForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.statusNotifyIcon = new System.Windows.Forms.NotifyIcon(components);
            this.titleLabel = new System.Windows.Forms.Label();
            this.hr = new System.Windows.Forms.Label();
            this.troubleLinkLabel = new System.Windows.Forms.LinkLabel();
            this.pnlInfo = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // statusNotifyIcon
            // 
            this.statusNotifyIcon.Click += new System.EventHandler(this.statusNotifyIcon_Click);
            // 
            // titleLabel
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.Location = new System.Drawing.Point(12, 9);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(129, 13);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "VALNEVIK Contacts Migration";
            // 
            // hr
            // 
            this.hr.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.hr.Location = new System.Drawing.Point(12, 31);
            this.hr.Name = "hr";
            this.hr.Size = new System.Drawing.Size(253, 2);
            this.hr.TabIndex = 1;
            // 
            // troubleLinkLabel
            // 
            this.troubleLinkLabel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.troubleLinkLabel.LinkArea = new System.Windows.Forms.LinkArea(0, 21);
            this.troubleLinkLabel.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(34)))), ((int)(((byte)(111)))), ((int)(((byte)(189)))));
            this.troubleLinkLabel.Location = new System.Drawing.Point(0, 145);
            this.troubleLinkLabel.Name = "troubleLinkLabel";
            this.troubleLinkLabel.Padding = new System.Windows.Forms.Padding(0, 0, 10, 0);
            this.troubleLinkLabel.Size = new System.Drawing.Size(277, 23);
            this.troubleLinkLabel.TabIndex = 2;
            this.troubleLinkLabel.TabStop = true;
            this.troubleLinkLabel.Text = "Troubleshooting Guide";
            this.troubleLinkLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.troubleLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.troubleLinkLabel_LinkClicked);
            // 
            // pnlInfo
            // 
            this.pnlInfo.AutoScroll = true;
            this.pnlInfo.Location = new System.Drawing.Point(12, 36);
            this.pnlInfo.Name = "pnlInfo";
            this.pnlInfo.Size = new System.Drawing.Size(253, 107);
            this.pnlInfo.TabIndex = 3;
            // 
            // StatusForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(277, 168);
            this.ControlBox = false;
            this.Controls.Add(this.pnlInfo);
            this.Controls.Add(this.troubleLinkLabel);
            this.Controls.Add(this.hr);
            this.Controls.Add(this.titleLabel);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(293, 184);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(293, 184);
            this.Name = "StatusForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Deactivate += new System.EventHandler(this.StatusForm_Deactivate);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.NotifyIcon statusNotifyIcon;
        private System.Windows.Forms.Label titleLabel;
        private System.Windows.Forms.Label hr;
        private System.Windows.Forms.LinkLabel troubleLinkLabel;
        private System.Windows.Forms.Panel pnlInfo;

        #endregion
    }
}
