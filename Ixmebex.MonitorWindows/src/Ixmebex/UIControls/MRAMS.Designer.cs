namespace Ixmebex.UIControls
{
    partial class MRAMS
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MRAMS));
            this.m_StatusLabel = new StandardLabel();
            this.m_ConfigButton = new StandardButton();
            this.m_BOPStatus = new StandardLabel();
            this.m_LFJStatus = new StandardLabel();
            this.m_UpdateCheckTimer = new System.Windows.Forms.Timer(this.components);
            this.m_AgeLabel = new StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_WpfMRAMControl = new WpfMRAMControl2();
            this.m_GetButton = new StandardButton();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(652, 673);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(734, 673);
            // 
            // m_StatusLabel
            // 
            this.m_StatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_StatusLabel.BackColor = System.Drawing.Color.Black;
            this.m_StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this.m_StatusLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_StatusLabel.Location = new System.Drawing.Point(9, 664);
            this.m_StatusLabel.Name = "m_StatusLabel";
            this.m_StatusLabel.Size = new System.Drawing.Size(454, 71);
            this.m_StatusLabel.TabIndex = 15;
            this.m_StatusLabel.Text = "LFJ beacon not defined\r\nBOP Heading not defined";
            // 
            // m_ConfigButton
            // 
            this.m_ConfigButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ConfigButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ConfigButton.BorderWidth = 2;
            this.m_ConfigButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ConfigButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ConfigButton.Checked = false;
            this.m_ConfigButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ConfigButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ConfigButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ConfigButton.HideImageWhenDisabled = false;
            this.m_ConfigButton.HorizontalImageOverlapWithText = 0;
            this.m_ConfigButton.Image = null;
            this.m_ConfigButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ConfigButton.InsideBorderMargin = 2;
            this.m_ConfigButton.Label = "Configure...";
            this.m_ConfigButton.Location = new System.Drawing.Point(555, 673);
            this.m_ConfigButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ConfigButton.Name = "m_ConfigButton";
            this.m_ConfigButton.PressShift = 2;
            this.m_ConfigButton.Size = new System.Drawing.Size(80, 60);
            this.m_ConfigButton.TabIndex = 14;
            this.m_ConfigButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ConfigButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ConfigButton.Toggle = false;
            this.m_ConfigButton.UseButtonPressedBorderColour = true;
            this.m_ConfigButton.VerticalTextShift = 0;
            this.m_ConfigButton.Click += new StandardButton.StandardButtonDelegate(this.m_ConfigButton_Click);
            // 
            // m_BOPStatus
            // 
            this.m_BOPStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_BOPStatus.AutoSize = true;
            this.m_BOPStatus.BackColor = System.Drawing.Color.Black;
            this.m_BOPStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this.m_BOPStatus.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_BOPStatus.Location = new System.Drawing.Point(156, 660);
            this.m_BOPStatus.Name = "m_BOPStatus";
            this.m_BOPStatus.Size = new System.Drawing.Size(93, 31);
            this.m_BOPStatus.TabIndex = 16;
            this.m_BOPStatus.Text = "BOP  :";
            // 
            // m_LFJStatus
            // 
            this.m_LFJStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_LFJStatus.AutoSize = true;
            this.m_LFJStatus.BackColor = System.Drawing.Color.Black;
            this.m_LFJStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 20F);
            this.m_LFJStatus.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LFJStatus.Location = new System.Drawing.Point(156, 698);
            this.m_LFJStatus.Name = "m_LFJStatus";
            this.m_LFJStatus.Size = new System.Drawing.Size(75, 31);
            this.m_LFJStatus.TabIndex = 17;
            this.m_LFJStatus.Text = "LFJ :";
            // 
            // m_UpdateCheckTimer
            // 
            this.m_UpdateCheckTimer.Interval = 1000;
            this.m_UpdateCheckTimer.Tick += new System.EventHandler(this.m_UpdateCheckTimer_Tick);
            // 
            // m_AgeLabel
            // 
            this.m_AgeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AgeLabel.AutoSize = true;
            this.m_AgeLabel.BackColor = System.Drawing.Color.Black;
            this.m_AgeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_AgeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AgeLabel.Location = new System.Drawing.Point(9, 664);
            this.m_AgeLabel.Name = "m_AgeLabel";
            this.m_AgeLabel.Size = new System.Drawing.Size(138, 20);
            this.m_AgeLabel.TabIndex = 16;
            this.m_AgeLabel.Text = "Time since update";
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.elementHost1.Location = new System.Drawing.Point(15, 12);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(797, 645);
            this.elementHost1.TabIndex = 18;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_WpfMRAMControl;
            // 
            // m_GetButton
            // 
            this.m_GetButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GetButton.BackColor = System.Drawing.Color.Transparent;
            this.m_GetButton.BorderWidth = 2;
            this.m_GetButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_GetButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_GetButton.Checked = false;
            this.m_GetButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_GetButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GetButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GetButton.HideImageWhenDisabled = false;
            this.m_GetButton.HorizontalImageOverlapWithText = 1;
            this.m_GetButton.Image = ((System.Drawing.Image)(resources.GetObject("m_GetButton.Image")));
            this.m_GetButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_GetButton.InsideBorderMargin = 2;
            this.m_GetButton.Label = "";
            this.m_GetButton.Location = new System.Drawing.Point(473, 673);
            this.m_GetButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_GetButton.Name = "m_GetButton";
            this.m_GetButton.PressShift = 2;
            this.m_GetButton.Size = new System.Drawing.Size(80, 60);
            this.m_GetButton.TabIndex = 19;
            this.m_GetButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_GetButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_GetButton.Toggle = false;
            this.m_GetButton.UseButtonPressedBorderColour = true;
            this.m_GetButton.VerticalTextShift = 0;
            this.m_GetButton.Click += new StandardButton.StandardButtonDelegate(this.m_GetButton_Click);
            // 
            // MRAMS
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(824, 737);
            this.Controls.Add(this.m_GetButton);
            this.Controls.Add(this.m_ConfigButton);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_LFJStatus);
            this.Controls.Add(this.m_AgeLabel);
            this.Controls.Add(this.m_BOPStatus);
            this.Controls.Add(this.m_StatusLabel);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(495, 285);
            this.Name = "MRAMS";
            this.Text = "MRAMS";
            this.Load += new System.EventHandler(this.MRAMS_Load);
            this.Resize += new System.EventHandler(this.MRAMS_Resize);
            this.Controls.SetChildIndex(this.m_StatusLabel, 0);
            this.Controls.SetChildIndex(this.m_BOPStatus, 0);
            this.Controls.SetChildIndex(this.m_AgeLabel, 0);
            this.Controls.SetChildIndex(this.m_LFJStatus, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.elementHost1, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_ConfigButton, 0);
            this.Controls.SetChildIndex(this.m_GetButton, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private StandardLabel m_StatusLabel;
        private StandardButton m_ConfigButton;
        private StandardLabel m_BOPStatus;
        private StandardLabel m_LFJStatus;
        private System.Windows.Forms.Timer m_UpdateCheckTimer;
        private StandardLabel m_AgeLabel;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private WpfMRAMControl2 m_WpfMRAMControl;
        private StandardButton m_GetButton;
    }
}
