namespace VALNEVIK.OnlinePm.Sync.Client.Status.Controls
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public partial class DatasetStatusControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.pbStatusIcon = new System.Windows.Forms.PictureBox();
            this.lblStatus = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.pbStatusIcon)).BeginInit();
            this.SuspendLayout();

            // 
            // pbStatusIcon
            // 
            this.pbStatusIcon.Location = new System.Drawing.Point(4, 6);
            this.pbStatusIcon.Name = "pbStatusIcon";
            this.pbStatusIcon.Size = new System.Drawing.Size(16, 16);
            this.pbStatusIcon.TabIndex = 0;
            this.pbStatusIcon.TabStop = false;

            // 
            // lblStatus
            // 
            this.lblStatus.Location = new System.Drawing.Point(27, 8);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(205, 23);
            this.lblStatus.TabIndex = 1;

            // 
            // DatasetStatusControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.pbStatusIcon);
            this.DoubleBuffered = true;
            this.Name = "DatasetStatusControl";
            this.Size = new System.Drawing.Size(235, 30);
            ((System.ComponentModel.ISupportInitialize)(this.pbStatusIcon)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private PictureBox pbStatusIcon;

        // ReSharper disable once InconsistentNaming
        private Label lblStatus;
    }
}
