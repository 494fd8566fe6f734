namespace XSensUI
{
    partial class RestoreCommunicationForm
    {
        private System.ComponentModel.IContainer components = null;

        private Ixmebex.UIControls.StandardLabel standardLabel3;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private MTFirmwareVersion m_MTVersionInfo;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardButton m_CloseButton;
        private Multimedia.Timer m_Timer;
        protected Ixmebex.UIControls.StandardLabel m_PortLabel;
        private Ixmebex.UIControls.StandardButton m_ConnectBtn;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestoreCommunicationForm));
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
            this.m_Timer = new Multimedia.Timer(this.components);
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_ConnectBtn = new Ixmebex.UIControls.StandardButton();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_MTVersionInfo = new MTFirmwareVersion();
            this.SuspendLayout();
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(23, 30);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(355, 16);
            this.standardLabel3.TabIndex = 2;
            this.standardLabel3.Text = "1- Select the COM port to which the Radian Unit is attached.";
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(23, 360);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(318, 16);
            this.standardLabel6.TabIndex = 5;
            this.standardLabel6.Text = "3- If not successful, restart the procedure from  step 1.";
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(23, 156);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(388, 48);
            this.standardLabel2.TabIndex = 1;
            this.standardLabel2.Text = "2- Power down the Radian Unit and after 10 seconds \r\n     power it up again. If successfully connected, the Radian Unit's \r\n     Device ID and Firmware Version will be displayed.";
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseButton.BorderWidth = 2;
            this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CloseButton.Checked = false;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.HideImageWhenDisabled = false;
            this.m_CloseButton.HorizontalImageOverlapWithText = 0;
            this.m_CloseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CloseButton.Image")));
            this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.InsideBorderMargin = 2;
            this.m_CloseButton.Label = "Close";
            this.m_CloseButton.Location = new System.Drawing.Point(367, 347);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.OrangeLook = false;
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
            this.m_CloseButton.TabIndex = 44;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
            // 
            // m_Timer
            // 
            this.m_Timer.Mode = Multimedia.TimerMode.Periodic;
            this.m_Timer.Period = 20;
            this.m_Timer.Resolution = 1;
            this.m_Timer.SynchronizingObject = null;
            this.m_Timer.Tick += new System.EventHandler(this.m_Timer_Tick);
            // 
            // m_PortLabel
            // 
            this.m_PortLabel.AutoSize = true;
            this.m_PortLabel.BackColor = System.Drawing.Color.Black;
            this.m_PortLabel.Enabled = false;
            this.m_PortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_PortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PortLabel.Location = new System.Drawing.Point(72, 83);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(29, 15);
            this.m_PortLabel.TabIndex = 46;
            this.m_PortLabel.Text = "Port";
            // 
            // m_ConnectBtn
            // 
            this.m_ConnectBtn.BackColor = System.Drawing.Color.Transparent;
            this.m_ConnectBtn.BorderWidth = 2;
            this.m_ConnectBtn.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ConnectBtn.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ConnectBtn.Checked = false;
            this.m_ConnectBtn.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ConnectBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ConnectBtn.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ConnectBtn.HideImageWhenDisabled = true;
            this.m_ConnectBtn.HorizontalImageOverlapWithText = 1;
            this.m_ConnectBtn.Image = null;
            this.m_ConnectBtn.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ConnectBtn.InsideBorderMargin = 2;
            this.m_ConnectBtn.Label = "Connect";
            this.m_ConnectBtn.Location = new System.Drawing.Point(235, 64);
            this.m_ConnectBtn.Margin = new System.Windows.Forms.Padding(1);
            this.m_ConnectBtn.Name = "m_ConnectBtn";
            this.m_ConnectBtn.OrangeLook = false;
            this.m_ConnectBtn.PressShift = 2;
            this.m_ConnectBtn.Size = new System.Drawing.Size(80, 60);
            this.m_ConnectBtn.TabIndex = 47;
            this.m_ConnectBtn.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ConnectBtn.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ConnectBtn.Toggle = false;
            this.m_ConnectBtn.UseButtonPressedBorderColour = true;
            this.m_ConnectBtn.VerticalTextShift = 0;
            this.m_ConnectBtn.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ConnectBtn_Click);
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(107, 79);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(118, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.ChildChanged += new System.EventHandler<System.Windows.Forms.Integration.ChildChangedEventArgs>(this.elementHost1_ChildChanged);
            this.elementHost1.Child = this.m_PortCombo;
            // 
            // m_MTVersionInfo
            // 
            this.m_MTVersionInfo.Location = new System.Drawing.Point(120, 223);
            this.m_MTVersionInfo.Name = "m_MTVersionInfo";
            this.m_MTVersionInfo.Size = new System.Drawing.Size(195, 102);
            this.m_MTVersionInfo.TabIndex = 37;
            // 
            // RestoreCommunicationForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(454, 415);
            this.Controls.Add(this.m_ConnectBtn);
            this.Controls.Add(this.m_PortLabel);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_MTVersionInfo);
            this.Controls.Add(this.standardLabel6);
            this.Controls.Add(this.standardLabel3);
            this.Controls.Add(this.standardLabel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "RestoreCommunicationForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Restore Communication";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RestoreCommunicationForm_FormClosing);
            this.Load += new System.EventHandler(this.RestoreCommunicationForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
