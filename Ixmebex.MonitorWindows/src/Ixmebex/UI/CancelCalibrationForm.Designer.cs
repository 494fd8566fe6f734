namespace Ixmebex.UI
{
    partial class CancelCalibrationForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing )
        {
            if ( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( CancelCalibrationForm ) );
            this.m_RoundPanel = new Ixmebex.UIControls.RoundPanelControl();
            this.m_Description = new System.Windows.Forms.Label();
            this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
            this.m_Label = new System.Windows.Forms.Label();
            this.m_AnimatedWaitImage = new Ixmebex.UIControls.AnimatedImage();
            this.m_CountUpTimer = new System.Windows.Forms.Timer( this.components );
            this.SuspendLayout();
            // 
            // m_RoundPanel
            // 
            this.m_RoundPanel.BorderColour = System.Drawing.Color.SteelBlue;
            this.m_RoundPanel.BorderWidth = 2;
            this.m_RoundPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RoundPanel.Location = new System.Drawing.Point( 0, 0 );
            this.m_RoundPanel.Name = "m_RoundPanel";
            this.m_RoundPanel.PanelColour = System.Drawing.Color.Transparent;
            this.m_RoundPanel.Radius = 8;
            this.m_RoundPanel.Size = new System.Drawing.Size( 396, 179 );
            this.m_RoundPanel.TabIndex = 0;
            // 
            // m_Description
            // 
            this.m_Description.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Description.AutoSize = true;
            this.m_Description.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
            this.m_Description.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Description.Location = new System.Drawing.Point( 42, 39 );
            this.m_Description.Name = "m_Description";
            this.m_Description.Size = new System.Drawing.Size( 272, 20 );
            this.m_Description.TabIndex = 84;
            this.m_Description.Text = "Calibrating BOP and LFJ Beacons...";
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb( ((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))) );
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.Font = new System.Drawing.Font( "Microsoft Sans Serif", 9F );
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 1;
            this.m_CancelButton.Image = ((System.Drawing.Image)(resources.GetObject( "m_CancelButton.Image" )));
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point( 264, 90 );
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding( 1 );
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size( 80, 60 );
            this.m_CancelButton.TabIndex = 2;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate( this.m_CancelButton_Click );
            // 
            // m_Label
            // 
            this.m_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Label.Font = new System.Drawing.Font( "Microsoft Sans Serif", 12F );
            this.m_Label.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_Label.Location = new System.Drawing.Point( 19, 20 );
            this.m_Label.Name = "m_Label";
            this.m_Label.Size = new System.Drawing.Size( 561, 44 );
            this.m_Label.TabIndex = 83;
            this.m_Label.Text = "You can choose to completely shutdown <Ixmebex.ProductSettings.Name>, or just this display.";
            // 
            // m_AnimatedWaitImage
            // 
            this.m_AnimatedWaitImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AnimatedWaitImage.BackColor = System.Drawing.Color.Transparent;
            this.m_AnimatedWaitImage.ImageList = null;
            this.m_AnimatedWaitImage.Location = new System.Drawing.Point( 48, 84 );
            this.m_AnimatedWaitImage.Looping = true;
            this.m_AnimatedWaitImage.Name = "m_AnimatedWaitImage";
            this.m_AnimatedWaitImage.Size = new System.Drawing.Size( 64, 64 );
            this.m_AnimatedWaitImage.TabIndex = 84;
            this.m_AnimatedWaitImage.TimerInterval = 100;
            // 
            // m_CountUpTimer
            // 
            this.m_CountUpTimer.Interval = 1000;
            this.m_CountUpTimer.Tick += new System.EventHandler( this.m_CountUpTimer_Tick );
            // 
            // CancelCalibrationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size( 396, 179 );
            this.Controls.Add( this.m_Description );
            this.Controls.Add( this.m_AnimatedWaitImage );
            this.Controls.Add( this.m_CancelButton );
            this.Controls.Add( this.m_RoundPanel );
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CancelCalibrationForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Closing Down";
            this.TopMost = true;
            this.Load += new System.EventHandler( this.CancelCalibrationForm_Load );
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler( this.CancelCalibrationForm_FormClosing );
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        private Ixmebex.UIControls.RoundPanelControl m_RoundPanel;
        protected Ixmebex.UIControls.StandardButton m_CancelButton;
        private System.Windows.Forms.Label m_Label;
        private System.Windows.Forms.Label m_Description;
        private Ixmebex.UIControls.AnimatedImage m_AnimatedWaitImage;
        private System.Windows.Forms.Timer m_CountUpTimer;
    }
}
