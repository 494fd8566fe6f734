namespace Ixmebex.DAT
{
    partial class TravelTimePlotForm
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
            if (disposing && components != null)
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
            this.ClosePB = new Ixmebex.UIControls.StandardButton();
            this.simpleButton1 = new Ixmebex.UIControls.StandardButton();
            this.m_ObservationViewerFormPanel = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // ClosePB
            // 
            this.ClosePB.AccessibleDescription = "";
            this.ClosePB.AccessibleName = "";
            this.ClosePB.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ClosePB.BackColor = System.Drawing.Color.Transparent;
            this.ClosePB.BorderWidth = 2;
            this.ClosePB.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ClosePB.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.ClosePB.Checked = false;
            this.ClosePB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ClosePB.ForeColor = System.Drawing.Color.SteelBlue;
            this.ClosePB.HideImageWhenDisabled = false;
            this.ClosePB.HorizontalImageOverlapWithText = 0;
            this.ClosePB.Image = null;
            this.ClosePB.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ClosePB.InsideBorderMargin = 2;
            this.ClosePB.Label = "Close";
            this.ClosePB.Location = new System.Drawing.Point(746, 454);
            this.ClosePB.Margin = new System.Windows.Forms.Padding(1);
            this.ClosePB.Name = "ClosePB";
            this.ClosePB.PressShift = 2;
            this.ClosePB.Size = new System.Drawing.Size(100, 45);
            this.ClosePB.TabIndex = 21;
            this.ClosePB.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ClosePB.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ClosePB.Toggle = false;
            this.ClosePB.UseButtonPressedBorderColour = true;
            this.ClosePB.VerticalTextShift = 0;
            // 
            // simpleButton1
            // 
            this.simpleButton1.AccessibleDescription = "";
            this.simpleButton1.AccessibleName = "";
            this.simpleButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.simpleButton1.BackColor = System.Drawing.Color.Transparent;
            this.simpleButton1.BorderWidth = 2;
            this.simpleButton1.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.simpleButton1.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.simpleButton1.Checked = false;
            this.simpleButton1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.simpleButton1.ForeColor = System.Drawing.Color.SteelBlue;
            this.simpleButton1.HideImageWhenDisabled = false;
            this.simpleButton1.HorizontalImageOverlapWithText = 0;
            this.simpleButton1.Image = null;
            this.simpleButton1.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.simpleButton1.InsideBorderMargin = 2;
            this.simpleButton1.Label = "Close";
            this.simpleButton1.Location = new System.Drawing.Point(682, 383);
            this.simpleButton1.Margin = new System.Windows.Forms.Padding(1);
            this.simpleButton1.Name = "simpleButton1";
            this.simpleButton1.PressShift = 2;
            this.simpleButton1.Size = new System.Drawing.Size(100, 45);
            this.simpleButton1.TabIndex = 22;
            this.simpleButton1.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.simpleButton1.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.simpleButton1.Toggle = false;
            this.simpleButton1.UseButtonPressedBorderColour = true;
            this.simpleButton1.VerticalTextShift = 0;
            this.simpleButton1.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.simpleButton1_Click);
            // 
            // m_ObservationViewerFormPanel
            // 
            this.m_ObservationViewerFormPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ObservationViewerFormPanel.Location = new System.Drawing.Point(12, 12);
            this.m_ObservationViewerFormPanel.Name = "m_ObservationViewerFormPanel";
            this.m_ObservationViewerFormPanel.Size = new System.Drawing.Size(770, 367);
            this.m_ObservationViewerFormPanel.TabIndex = 23;
            // 
            // TravelTimePlotForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(792, 438);
            this.Controls.Add(this.m_ObservationViewerFormPanel);
            this.Controls.Add(this.simpleButton1);
            this.Controls.Add(this.ClosePB);
            this.Name = "TravelTimePlotForm";
            this.Text = "Travel Time Plot";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.ResumeLayout(false);

        }
        #endregion

        private Ixmebex.UIControls.StandardButton ClosePB;
        private Ixmebex.UIControls.StandardButton simpleButton1;
        private System.Windows.Forms.Panel m_ObservationViewerFormPanel;
    }
}
