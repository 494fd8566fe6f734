namespace Ixmebex.UI
{
	partial class CloseAppForm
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CloseAppForm));
			this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
			this.m_Label = new System.Windows.Forms.Label();
			this.m_ShutdownButton = new Ixmebex.UIControls.StandardButton();
			this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
			this.m_RoundPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_RoundPanel
			// 
			this.m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
			this.m_RoundPanel.BorderWidth = 2;
			this.m_RoundPanel.Controls.Add(this.m_Label);
			this.m_RoundPanel.Controls.Add(this.m_ShutdownButton);
			this.m_RoundPanel.Controls.Add(this.m_CancelButton);
			this.m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_RoundPanel.Location = new System.Drawing.Point(0, 0);
			this.m_RoundPanel.Name = "m_RoundPanel";
			this.m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
			this.m_RoundPanel.Radius = 8;
			this.m_RoundPanel.Size = new System.Drawing.Size(323, 200);
			this.m_RoundPanel.TabIndex = 0;
			// 
			// m_Label
			// 
			this.m_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
			this.m_Label.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_Label.Location = new System.Drawing.Point(19, 30);
			this.m_Label.Name = "m_Label";
			this.m_Label.Size = new System.Drawing.Size(297, 44);
			this.m_Label.TabIndex = 83;
			this.m_Label.Text = "Exit Marksman Dual Redundant";
			this.m_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_ShutdownButton
			// 
			this.m_ShutdownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_ShutdownButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ShutdownButton.BorderWidth = 2;
			this.m_ShutdownButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_ShutdownButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_ShutdownButton.Checked = false;
			this.m_ShutdownButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ShutdownButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ShutdownButton.HideImageWhenDisabled = false;
			this.m_ShutdownButton.HorizontalImageOverlapWithText = 0;
			this.m_ShutdownButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ShutdownButton.Image")));
			this.m_ShutdownButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ShutdownButton.InsideBorderMargin = 2;
			this.m_ShutdownButton.Label = "Exit";
			this.m_ShutdownButton.Location = new System.Drawing.Point(31, 114);
			this.m_ShutdownButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_ShutdownButton.Name = "m_ShutdownButton";
			this.m_ShutdownButton.PressShift = 2;
			this.m_ShutdownButton.Size = new System.Drawing.Size(115, 60);
			this.m_ShutdownButton.TabIndex = 0;
			this.m_ShutdownButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ShutdownButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ShutdownButton.Toggle = false;
			this.m_ShutdownButton.UseButtonPressedBorderColour = true;
			this.m_ShutdownButton.VerticalTextShift = 0;
			this.m_ShutdownButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ShutdownButton_Click);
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
			// CloseAppForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(323, 200);
			this.Controls.Add(this.m_RoundPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "CloseAppForm";
			this.Text = "Closing Down";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.CloseAppForm_Load);
			this.m_RoundPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		private Ixmebex.UIControls.RoundPanelControl m_RoundPanel;
		private System.Windows.Forms.Label m_Label;
		protected Ixmebex.UIControls.StandardButton m_ShutdownButton;
		protected Ixmebex.UIControls.StandardButton m_CancelButton;
	}
}
