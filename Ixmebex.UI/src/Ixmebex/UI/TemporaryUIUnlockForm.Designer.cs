namespace Ixmebex.UI
{
    partial class TemporaryUIUnlockForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TemporaryUIUnlockForm));
            this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_YesButton = new Ixmebex.UIControls.StandardButton();
            this.m_NoButton = new Ixmebex.UIControls.StandardButton();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UnlockPeriodComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // m_RoundPanel
            // 
            this.m_RoundPanel.BackColor = System.Drawing.Color.Black;
            this.m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
            this.m_RoundPanel.BorderWidth = 2;
            this.m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RoundPanel.Location = new System.Drawing.Point(0, 0);
            this.m_RoundPanel.Name = "m_RoundPanel";
            this.m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
            this.m_RoundPanel.Radius = 8;
            this.m_RoundPanel.Size = new System.Drawing.Size(500, 200);
            this.m_RoundPanel.TabIndex = 0;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(92, 18);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(212, 20);
            this.standardLabel1.TabIndex = 1;
            this.standardLabel1.Text = "User Interface Lock Override";
            // 
            // m_YesButton
            // 
            this.m_YesButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_YesButton.BackColor = System.Drawing.Color.Transparent;
            this.m_YesButton.BorderWidth = 2;
            this.m_YesButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_YesButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_YesButton.Checked = false;
            this.m_YesButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_YesButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_YesButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YesButton.HideImageWhenDisabled = true;
            this.m_YesButton.HorizontalImageOverlapWithText = 0;
            this.m_YesButton.Image = null;
            this.m_YesButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_YesButton.InsideBorderMargin = 2;
            this.m_YesButton.Label = "Yes";
            this.m_YesButton.Location = new System.Drawing.Point(315, 130);
            this.m_YesButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_YesButton.Name = "m_YesButton";
            this.m_YesButton.OrangeLook = false;
            this.m_YesButton.PressShift = 2;
            this.m_YesButton.Size = new System.Drawing.Size(80, 60);
            this.m_YesButton.TabIndex = 3;
            this.m_YesButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_YesButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_YesButton.Toggle = false;
            this.m_YesButton.UseButtonPressedBorderColour = true;
            this.m_YesButton.VerticalTextShift = 0;
            this.m_YesButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_YesButton_Click);
            // 
            // m_NoButton
            // 
            this.m_NoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_NoButton.BackColor = System.Drawing.Color.Transparent;
            this.m_NoButton.BorderWidth = 2;
            this.m_NoButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_NoButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_NoButton.Checked = false;
            this.m_NoButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_NoButton.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.m_NoButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NoButton.HideImageWhenDisabled = false;
            this.m_NoButton.HorizontalImageOverlapWithText = 0;
            this.m_NoButton.Image = null;
            this.m_NoButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_NoButton.InsideBorderMargin = 2;
            this.m_NoButton.Label = "No";
            this.m_NoButton.Location = new System.Drawing.Point(407, 130);
            this.m_NoButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_NoButton.Name = "m_NoButton";
            this.m_NoButton.OrangeLook = false;
            this.m_NoButton.PressShift = 2;
            this.m_NoButton.Size = new System.Drawing.Size(80, 60);
            this.m_NoButton.TabIndex = 4;
            this.m_NoButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_NoButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_NoButton.Toggle = false;
            this.m_NoButton.UseButtonPressedBorderColour = true;
            this.m_NoButton.VerticalTextShift = 0;
            this.m_NoButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_NoButton_Click);
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(395, 60);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(65, 20);
            this.standardLabel3.TabIndex = 1;
            this.standardLabel3.Text = "minutes";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 18);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(61, 58);
            this.pictureBox1.TabIndex = 5;
            this.pictureBox1.TabStop = false;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(92, 60);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(218, 20);
            this.standardLabel4.TabIndex = 1;
            this.standardLabel4.Text = "Automatically re-lock the UI in";
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(92, 108);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(121, 20);
            this.standardLabel2.TabIndex = 1;
            this.standardLabel2.Text = "Unlock UI now?";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(315, 58);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(80, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_UnlockPeriodComboBox;
            // 
            // TemporaryUIUnlockForm
            // 
            this.AcceptButton = this.m_YesButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.CancelButton = this.m_NoButton;
            this.ClientSize = new System.Drawing.Size(500, 200);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_YesButton);
            this.Controls.Add(this.m_NoButton);
            this.Controls.Add(this.standardLabel3);
            this.Controls.Add(this.standardLabel4);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_RoundPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "TemporaryUIUnlockForm";
            this.Text = "Closing Down";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CloseAppForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Ixmebex.UIControls.RoundPanelControl m_RoundPanel;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        public Ixmebex.UIControls.StandardButton m_YesButton;
        public Ixmebex.UIControls.StandardButton m_NoButton;
        private Ixmebex.UIControls.StandardLabel standardLabel3;
        private System.Windows.Forms.PictureBox pictureBox1;
        private Ixmebex.UIControls.StandardLabel standardLabel4;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_UnlockPeriodComboBox;
    }
}
