namespace Ixmebex.UI
{
    partial class CloseDisplayOnlyBecauseOfNetworkFailForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloseDisplayOnlyBecauseOfNetworkFailForm));
            this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
            this.m_Description = new System.Windows.Forms.Label();
            this.m_CloseThisDisplayButton = new Ixmebex.UIControls.StandardButton();
            this.m_Label = new System.Windows.Forms.Label();
            this.m_PictureBox = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // m_RoundPanel
            // 
            this.m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
            this.m_RoundPanel.BorderWidth = 2;
            this.m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RoundPanel.Location = new System.Drawing.Point(0, 0);
            this.m_RoundPanel.Name = "m_RoundPanel";
            this.m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
            this.m_RoundPanel.Radius = 8;
            this.m_RoundPanel.Size = new System.Drawing.Size(750, 350);
            this.m_RoundPanel.TabIndex = 0;
            // 
            // m_Description
            // 
            this.m_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Description.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_Description.Location = new System.Drawing.Point(82, 33);
            this.m_Description.Name = "m_Description";
            this.m_Description.Size = new System.Drawing.Size(620, 148);
            this.m_Description.TabIndex = 84;
            this.m_Description.Text = resources.GetString("m_Description.Text");
            this.m_Description.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // m_CloseThisDisplayButton
            // 
            this.m_CloseThisDisplayButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseThisDisplayButton.BorderWidth = 2;
            this.m_CloseThisDisplayButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CloseThisDisplayButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CloseThisDisplayButton.Checked = false;
            this.m_CloseThisDisplayButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.m_CloseThisDisplayButton.ForeColor = System.Drawing.Color.Orange;
            this.m_CloseThisDisplayButton.HideImageWhenDisabled = false;
            this.m_CloseThisDisplayButton.HorizontalImageOverlapWithText = 0;
            this.m_CloseThisDisplayButton.Image = null;
            this.m_CloseThisDisplayButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseThisDisplayButton.InsideBorderMargin = 2;
            this.m_CloseThisDisplayButton.Label = "Close and Restart Display";
            this.m_CloseThisDisplayButton.Location = new System.Drawing.Point(253, 222);
            this.m_CloseThisDisplayButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseThisDisplayButton.Name = "m_CloseThisDisplayButton";
            this.m_CloseThisDisplayButton.PressShift = 2;
            this.m_CloseThisDisplayButton.Size = new System.Drawing.Size(244, 80);
            this.m_CloseThisDisplayButton.TabIndex = 1;
            this.m_CloseThisDisplayButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseThisDisplayButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseThisDisplayButton.Toggle = false;
            this.m_CloseThisDisplayButton.UseButtonPressedBorderColour = true;
            this.m_CloseThisDisplayButton.VerticalTextShift = 0;
            this.m_CloseThisDisplayButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseThisDisplayButton_Click);
            // 
            // m_Label
            // 
            this.m_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Label.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Label.Location = new System.Drawing.Point(19, 20);
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size(561, 44);
            this.m_Label.TabIndex = 83;
            this.m_Label.Text = "You can choose to completely shutdown <Ixmebex.ProductSettings.Name>, or just this display.";
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBox.Image")));
            this.m_PictureBox.Location = new System.Drawing.Point(12, 12);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new System.Drawing.Size(64, 64);
            this.m_PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_PictureBox.TabIndex = 85;
            this.m_PictureBox.TabStop = false;
            // 
            // CloseDisplayOnlyBecauseOfNetworkFailForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(750, 350);
            this.Controls.Add(this.m_PictureBox);
            this.Controls.Add(this.m_Description);
            this.Controls.Add(this.m_CloseThisDisplayButton);
            this.Controls.Add(this.m_RoundPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CloseDisplayOnlyBecauseOfNetworkFailForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Closing Down";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.CloseDisplayOnlyBecauseOfNetworkFailForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private Ixmebex.UIControls.RoundPanelControl m_RoundPanel;

        protected Ixmebex.UIControls.StandardButton m_CloseThisDisplayButton;
        private System.Windows.Forms.Label m_Label;
        private System.Windows.Forms.Label m_Description;
        private System.Windows.Forms.PictureBox m_PictureBox;
    }
}
