namespace Ixmebex.UI
{
	partial class CloseDisplayOnlyForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
			this.m_Description = new System.Windows.Forms.Label();
			this.m_CloseThisDisplayButton = new Ixmebex.UIControls.StandardButton();
			this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
			this.m_RoundPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_RoundPanel
			// 
			this.m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
			this.m_RoundPanel.BorderWidth = 2;
			this.m_RoundPanel.Controls.Add(this.m_CloseThisDisplayButton);
			this.m_RoundPanel.Controls.Add(this.m_CancelButton);
			this.m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RoundPanel.Location = new System.Drawing.Point(0, 0);
			this.m_RoundPanel.Name = "m_RoundPanel";
			this.m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
			this.m_RoundPanel.Radius = 8;
			this.m_RoundPanel.Size = new System.Drawing.Size(323, 200);
			this.m_RoundPanel.TabIndex = 0;
			// 
			// m_Description
			// 
			this.m_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_Description.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_Description.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_Description.Location = new System.Drawing.Point(11, 30);
			this.m_Description.Name = "m_Description";
			this.m_Description.Size = new System.Drawing.Size(300, 44);
			this.m_Description.TabIndex = 84;
			this.m_Description.Text = "Marksman Dual Redundant\r\nRemote Display";
			this.m_Description.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_CloseThisDisplayButton
			// 
			this.m_CloseThisDisplayButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_CloseThisDisplayButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CloseThisDisplayButton.BorderWidth = 2;
			this.m_CloseThisDisplayButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CloseThisDisplayButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_CloseThisDisplayButton.Checked = false;
			this.m_CloseThisDisplayButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CloseThisDisplayButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CloseThisDisplayButton.HideImageWhenDisabled = false;
			this.m_CloseThisDisplayButton.HorizontalImageOverlapWithText = 0;
			this.m_CloseThisDisplayButton.Image = null;
			this.m_CloseThisDisplayButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CloseThisDisplayButton.InsideBorderMargin = 2;
			this.m_CloseThisDisplayButton.Label = "Close Display";
			this.m_CloseThisDisplayButton.Location = new System.Drawing.Point(31, 114);
			this.m_CloseThisDisplayButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CloseThisDisplayButton.Name = "m_CloseThisDisplayButton";
			this.m_CloseThisDisplayButton.PressShift = 2;
			this.m_CloseThisDisplayButton.Size = new System.Drawing.Size(115, 60);
			this.m_CloseThisDisplayButton.TabIndex = 1;
			this.m_CloseThisDisplayButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CloseThisDisplayButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CloseThisDisplayButton.Toggle = false;
			this.m_CloseThisDisplayButton.UseButtonPressedBorderColour = true;
			this.m_CloseThisDisplayButton.VerticalTextShift = 0;
			this.m_CloseThisDisplayButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseThisDisplayButton_Click);
			// 
			// m_CancelButton
			// 
			this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CancelButton.BorderWidth = 2;
			this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_CancelButton.Checked = false;
			this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CancelButton.HideImageWhenDisabled = false;
			this.m_CancelButton.HorizontalImageOverlapWithText = 0;
			this.m_CancelButton.Image = null;
			this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CancelButton.InsideBorderMargin = 2;
			this.m_CancelButton.Label = "Cancel";
			this.m_CancelButton.Location = new System.Drawing.Point(219, 114);
			this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CancelButton.Name = "m_CancelButton";
			this.m_CancelButton.PressShift = 2;
			this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
			this.m_CancelButton.TabIndex = 2;
			this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CancelButton.Toggle = false;
			this.m_CancelButton.UseButtonPressedBorderColour = true;
			this.m_CancelButton.VerticalTextShift = 0;
			this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
			// 
			// CloseDisplayOnlyForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(323, 200);
			this.Controls.Add(this.m_Description);
			this.Controls.Add(this.m_RoundPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "CloseDisplayOnlyForm";
			this.Text = "Closing Down";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.CloseDisplayOnlyForm_Load);
			this.m_RoundPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private Ixmebex.UIControls.RoundPanelControl m_RoundPanel;
		protected Ixmebex.UIControls.StandardButton m_CloseThisDisplayButton;
		protected Ixmebex.UIControls.StandardButton m_CancelButton;
		private System.Windows.Forms.Label m_Description;
	}
}
