namespace Ixmebex.UIPropertyControls {
    partial class LodestarUSBLPropertyMain {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LodestarUSBLPropertyMain));
            this.m_CapabilityTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_sLodestarFirmware = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_TimeSyncLED = new Ixmebex.UIControls.Led();
            this.standardLabel12 = new Ixmebex.UIControls.StandardLabel();
            this.m_AidingDataLED = new Ixmebex.UIControls.Led();
            this.m_AHRSOKLED = new Ixmebex.UIControls.Led();
            this.standardLabel11 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.m_InertialLed = new Ixmebex.UIControls.Led();
            this.m_OptimisedLED = new Ixmebex.UIControls.Led();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_sActualOperationalMode = new Ixmebex.UIControls.StandardTextBox();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.standardTextBox1 = new Ixmebex.UIControls.StandardTextBox();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_DeviceTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_FirmwareTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.m_PictureBox = new System.Windows.Forms.PictureBox();
            this.m_DataAgeTimer = new System.Windows.Forms.Timer(this.components);
            this.standardGroupBox4 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel13 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_LodestarPortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_ModeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TcvrPortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
            this.standardGroupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CapabilityTooltip
            // 
            this.m_CapabilityTooltip.ToolTipTitle = "Shows the current capabilty of the Lodestar.";
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.standardLabel8);
            this.standardGroupBox1.Controls.Add(this.m_sLodestarFirmware);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(227, 293);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(198, 71);
            this.standardGroupBox1.TabIndex = 82;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Lodestar Version ";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(9, 31);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(28, 15);
            this.standardLabel8.TabIndex = 3;
            this.standardLabel8.Text = "F/W";
            // 
            // m_sLodestarFirmware
            // 
            this.m_sLodestarFirmware.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_sLodestarFirmware.BackColor = System.Drawing.Color.Black;
            this.m_sLodestarFirmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_sLodestarFirmware.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.m_sLodestarFirmware.ForeColor = System.Drawing.Color.LightBlue;
            this.m_sLodestarFirmware.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_sLodestarFirmware.HighlightForeColor = System.Drawing.Color.Black;
            this.m_sLodestarFirmware.HighlightOnUserModify = true;
            this.m_sLodestarFirmware.Location = new System.Drawing.Point(46, 28);
            this.m_sLodestarFirmware.Margin = new System.Windows.Forms.Padding(5);
            this.m_sLodestarFirmware.MultilineSupportsEnter = false;
            this.m_sLodestarFirmware.Name = "m_sLodestarFirmware";
            this.m_sLodestarFirmware.ReadOnly = true;
            this.m_sLodestarFirmware.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_sLodestarFirmware.Size = new System.Drawing.Size(147, 23);
            this.m_sLodestarFirmware.TabIndex = 1;
            this.m_sLodestarFirmware.Text = "Unknown";
            this.m_sLodestarFirmware.UserModified = false;
            // 
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_TimeSyncLED);
            this.standardGroupBox3.Controls.Add(this.standardLabel12);
            this.standardGroupBox3.Controls.Add(this.m_AidingDataLED);
            this.standardGroupBox3.Controls.Add(this.m_AHRSOKLED);
            this.standardGroupBox3.Controls.Add(this.standardLabel11);
            this.standardGroupBox3.Controls.Add(this.standardLabel10);
            this.standardGroupBox3.Controls.Add(this.standardLabel7);
            this.standardGroupBox3.Controls.Add(this.standardLabel6);
            this.standardGroupBox3.Controls.Add(this.m_InertialLed);
            this.standardGroupBox3.Controls.Add(this.m_OptimisedLED);
            this.standardGroupBox3.Controls.Add(this.standardLabel4);
            this.standardGroupBox3.Controls.Add(this.m_sActualOperationalMode);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(198, 178);
            this.standardGroupBox3.TabIndex = 10;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Navigation";
            // 
            // m_TimeSyncLED
            // 
            this.m_TimeSyncLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_TimeSyncLED.Flashing = false;
            this.m_TimeSyncLED.FlashInterval = 200;
            this.m_TimeSyncLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_TimeSyncLED.Location = new System.Drawing.Point(141, 53);
            this.m_TimeSyncLED.Name = "m_TimeSyncLED";
            this.m_TimeSyncLED.On = false;
            this.m_TimeSyncLED.Size = new System.Drawing.Size(24, 24);
            this.m_TimeSyncLED.TabIndex = 37;
            this.m_TimeSyncLED.Use3DBevel = true;
            // 
            // standardLabel12
            // 
            this.standardLabel12.AutoSize = true;
            this.standardLabel12.BackColor = System.Drawing.Color.Black;
            this.standardLabel12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel12.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel12.Location = new System.Drawing.Point(55, 122);
            this.standardLabel12.Name = "standardLabel12";
            this.standardLabel12.Size = new System.Drawing.Size(70, 15);
            this.standardLabel12.TabIndex = 50;
            this.standardLabel12.Text = "Aiding Data";
            this.standardLabel12.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // m_AidingDataLED
            // 
            this.m_AidingDataLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_AidingDataLED.Flashing = false;
            this.m_AidingDataLED.FlashInterval = 200;
            this.m_AidingDataLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_AidingDataLED.Location = new System.Drawing.Point(141, 117);
            this.m_AidingDataLED.Name = "m_AidingDataLED";
            this.m_AidingDataLED.On = false;
            this.m_AidingDataLED.Size = new System.Drawing.Size(24, 24);
            this.m_AidingDataLED.TabIndex = 49;
            this.m_AidingDataLED.Use3DBevel = true;
            // 
            // m_AHRSOKLED
            // 
            this.m_AHRSOKLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_AHRSOKLED.Flashing = false;
            this.m_AHRSOKLED.FlashInterval = 200;
            this.m_AHRSOKLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_AHRSOKLED.Location = new System.Drawing.Point(141, 75);
            this.m_AHRSOKLED.Name = "m_AHRSOKLED";
            this.m_AHRSOKLED.On = false;
            this.m_AHRSOKLED.Size = new System.Drawing.Size(24, 24);
            this.m_AHRSOKLED.TabIndex = 48;
            this.m_AHRSOKLED.Use3DBevel = true;
            // 
            // standardLabel11
            // 
            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = System.Drawing.Color.Black;
            this.standardLabel11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel11.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel11.Location = new System.Drawing.Point(32, 80);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new System.Drawing.Size(93, 15);
            this.standardLabel11.TabIndex = 47;
            this.standardLabel11.Text = "AHRS Accepted";
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(13, 58);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(112, 15);
            this.standardLabel10.TabIndex = 46;
            this.standardLabel10.Text = "Time Synchronised";
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(20, 144);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(105, 15);
            this.standardLabel7.TabIndex = 45;
            this.standardLabel7.Text = "Inertial Navigation";
            this.standardLabel7.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(8, 101);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(117, 15);
            this.standardLabel6.TabIndex = 44;
            this.standardLabel6.Text = "Optimised Acoustics";
            // 
            // m_InertialLed
            // 
            this.m_InertialLed.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_InertialLed.Flashing = false;
            this.m_InertialLed.FlashInterval = 200;
            this.m_InertialLed.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_InertialLed.Location = new System.Drawing.Point(141, 139);
            this.m_InertialLed.Name = "m_InertialLed";
            this.m_InertialLed.On = false;
            this.m_InertialLed.Size = new System.Drawing.Size(24, 24);
            this.m_InertialLed.TabIndex = 43;
            this.m_InertialLed.Use3DBevel = true;
            // 
            // m_OptimisedLED
            // 
            this.m_OptimisedLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_OptimisedLED.Flashing = false;
            this.m_OptimisedLED.FlashInterval = 200;
            this.m_OptimisedLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_OptimisedLED.Location = new System.Drawing.Point(141, 96);
            this.m_OptimisedLED.Name = "m_OptimisedLED";
            this.m_OptimisedLED.On = false;
            this.m_OptimisedLED.Size = new System.Drawing.Size(24, 24);
            this.m_OptimisedLED.TabIndex = 42;
            this.m_OptimisedLED.Use3DBevel = true;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(6, 24);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(80, 15);
            this.standardLabel4.TabIndex = 8;
            this.standardLabel4.Text = "Configuration";
            // 
            // m_sActualOperationalMode
            // 
            this.m_sActualOperationalMode.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_sActualOperationalMode.BackColor = System.Drawing.Color.Black;
            this.m_sActualOperationalMode.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_sActualOperationalMode.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_sActualOperationalMode.ForeColor = System.Drawing.Color.LightBlue;
            this.m_sActualOperationalMode.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_sActualOperationalMode.HighlightForeColor = System.Drawing.Color.Black;
            this.m_sActualOperationalMode.HighlightOnUserModify = true;
            this.m_sActualOperationalMode.Location = new System.Drawing.Point(94, 18);
            this.m_sActualOperationalMode.Margin = new System.Windows.Forms.Padding(5);
            this.m_sActualOperationalMode.MultilineSupportsEnter = false;
            this.m_sActualOperationalMode.Name = "m_sActualOperationalMode";
            this.m_sActualOperationalMode.ReadOnly = true;
            this.m_sActualOperationalMode.Size = new System.Drawing.Size(94, 26);
            this.m_sActualOperationalMode.TabIndex = 3;
            this.m_sActualOperationalMode.Text = "Unknown";
            this.m_sActualOperationalMode.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.m_sActualOperationalMode.UserModified = false;
            // 
            // m_UseInTrackingCheckBox
            // 
            this.m_UseInTrackingCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_UseInTrackingCheckBox.AutoSize = true;
            this.m_UseInTrackingCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_UseInTrackingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UseInTrackingCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UseInTrackingCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UseInTrackingCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UseInTrackingCheckBox.HighlightOnUserModify = true;
            this.m_UseInTrackingCheckBox.Location = new System.Drawing.Point(3, 375);
            this.m_UseInTrackingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseInTrackingCheckBox.Name = "m_UseInTrackingCheckBox";
            this.m_UseInTrackingCheckBox.Size = new System.Drawing.Size(111, 20);
            this.m_UseInTrackingCheckBox.TabIndex = 4;
            this.m_UseInTrackingCheckBox.Text = "Use in Tracking";
            this.m_UseInTrackingCheckBox.UserModified = false;
            this.m_UseInTrackingCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.elementHost1);
            this.m_GeneralGroupBox.Controls.Add(this.elementHost2);
            this.m_GeneralGroupBox.Controls.Add(this.standardLabel9);
            this.m_GeneralGroupBox.Controls.Add(this.standardLabel5);
            this.m_GeneralGroupBox.Controls.Add(this.standardTextBox1);
            this.m_GeneralGroupBox.Controls.Add(this.m_TypeLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(4, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(217, 178);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(40, 100);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(55, 15);
            this.standardLabel9.TabIndex = 13;
            this.standardLabel9.Text = "Lodestar";
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(22, 140);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(73, 15);
            this.standardLabel5.TabIndex = 13;
            this.standardLabel5.Text = "Tx/Rx Mode";
            // 
            // standardTextBox1
            // 
            this.standardTextBox1.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.standardTextBox1.BackColor = System.Drawing.Color.Black;
            this.standardTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.standardTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardTextBox1.ForeColor = System.Drawing.Color.LightBlue;
            this.standardTextBox1.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.standardTextBox1.HighlightForeColor = System.Drawing.Color.Black;
            this.standardTextBox1.HighlightOnUserModify = true;
            this.standardTextBox1.Location = new System.Drawing.Point(55, 56);
            this.standardTextBox1.Margin = new System.Windows.Forms.Padding(5);
            this.standardTextBox1.Multiline = true;
            this.standardTextBox1.MultilineSupportsEnter = false;
            this.standardTextBox1.Name = "standardTextBox1";
            this.standardTextBox1.Size = new System.Drawing.Size(150, 28);
            this.standardTextBox1.TabIndex = 8;
            this.standardTextBox1.Text = "Lodestar USBL";
            this.standardTextBox1.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.standardTextBox1.UserModified = false;
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(14, 62);
            this.m_TypeLabel.Name = "m_TypeLabel";
            this.m_TypeLabel.Size = new System.Drawing.Size(33, 15);
            this.m_TypeLabel.TabIndex = 4;
            this.m_TypeLabel.Text = "Type";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(6, 24);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(41, 15);
            this.m_NameLabel.TabIndex = 3;
            this.m_NameLabel.Text = "Name";
            // 
            // m_Name
            // 
            this.m_Name.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_Name.BackColor = System.Drawing.Color.Black;
            this.m_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Name.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Name.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Name.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Name.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Name.HighlightOnUserModify = true;
            this.m_Name.Location = new System.Drawing.Point(55, 18);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // m_PortLabel
            // 
            this.m_PortLabel.AutoSize = true;
            this.m_PortLabel.BackColor = System.Drawing.Color.Black;
            this.m_PortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_PortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PortLabel.Location = new System.Drawing.Point(29, 24);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(70, 15);
            this.m_PortLabel.TabIndex = 5;
            this.m_PortLabel.Text = "Transceiver";
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_DeviceTextBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel1);
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.m_FirmwareTextBox);
            this.standardGroupBox2.Controls.Add(this.m_PictureBox);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(227, 188);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(198, 99);
            this.standardGroupBox2.TabIndex = 2;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Transceiver Version ";
            // 
            // m_DeviceTextBox
            // 
            this.m_DeviceTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_DeviceTextBox.BackColor = System.Drawing.Color.Black;
            this.m_DeviceTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_DeviceTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.m_DeviceTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_DeviceTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DeviceTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DeviceTextBox.HighlightOnUserModify = true;
            this.m_DeviceTextBox.Location = new System.Drawing.Point(92, 20);
            this.m_DeviceTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DeviceTextBox.MultilineSupportsEnter = false;
            this.m_DeviceTextBox.Name = "m_DeviceTextBox";
            this.m_DeviceTextBox.ReadOnly = true;
            this.m_DeviceTextBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_DeviceTextBox.Size = new System.Drawing.Size(101, 23);
            this.m_DeviceTextBox.TabIndex = 0;
            this.m_DeviceTextBox.Text = "Unknown";
            this.m_DeviceTextBox.UserModified = false;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(63, 23);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(27, 15);
            this.standardLabel1.TabIndex = 2;
            this.standardLabel1.Text = "S/N";
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(63, 56);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(28, 15);
            this.standardLabel2.TabIndex = 3;
            this.standardLabel2.Text = "F/W";
            // 
            // m_FirmwareTextBox
            // 
            this.m_FirmwareTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_FirmwareTextBox.BackColor = System.Drawing.Color.Black;
            this.m_FirmwareTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_FirmwareTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.m_FirmwareTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_FirmwareTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_FirmwareTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_FirmwareTextBox.HighlightOnUserModify = true;
            this.m_FirmwareTextBox.Location = new System.Drawing.Point(92, 53);
            this.m_FirmwareTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_FirmwareTextBox.MultilineSupportsEnter = false;
            this.m_FirmwareTextBox.Name = "m_FirmwareTextBox";
            this.m_FirmwareTextBox.ReadOnly = true;
            this.m_FirmwareTextBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_FirmwareTextBox.Size = new System.Drawing.Size(101, 23);
            this.m_FirmwareTextBox.TabIndex = 1;
            this.m_FirmwareTextBox.Text = "Unknown";
            this.m_FirmwareTextBox.UserModified = false;
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_PictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBox.Image")));
            this.m_PictureBox.Location = new System.Drawing.Point(5, 18);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new System.Drawing.Size(57, 70);
            this.m_PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.m_PictureBox.TabIndex = 81;
            this.m_PictureBox.TabStop = false;
            // 
            // m_DataAgeTimer
            // 
            this.m_DataAgeTimer.Enabled = true;
            this.m_DataAgeTimer.Interval = 500;
            this.m_DataAgeTimer.Tick += new System.EventHandler(this.m_DataAgeTimer_Tick);
            // 
            // standardGroupBox4
            // 
            this.standardGroupBox4.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox4.Controls.Add(this.elementHost5);
            this.standardGroupBox4.Controls.Add(this.elementHost4);
            this.standardGroupBox4.Controls.Add(this.elementHost3);
            this.standardGroupBox4.Controls.Add(this.standardLabel13);
            this.standardGroupBox4.Controls.Add(this.standardLabel14);
            this.standardGroupBox4.Controls.Add(this.m_PortLabel);
            this.standardGroupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox4.Location = new System.Drawing.Point(3, 187);
            this.standardGroupBox4.Name = "standardGroupBox4";
            this.standardGroupBox4.Size = new System.Drawing.Size(218, 133);
            this.standardGroupBox4.TabIndex = 83;
            this.standardGroupBox4.TabStop = false;
            this.standardGroupBox4.Text = "Comms Settings";
            // 
            // standardLabel13
            // 
            this.standardLabel13.AutoSize = true;
            this.standardLabel13.BackColor = System.Drawing.Color.Black;
            this.standardLabel13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel13.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel13.Location = new System.Drawing.Point(3, 100);
            this.standardLabel13.Name = "standardLabel13";
            this.standardLabel13.Size = new System.Drawing.Size(96, 15);
            this.standardLabel13.TabIndex = 17;
            this.standardLabel13.Text = "Data-Parity-Stop";
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(31, 62);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(65, 15);
            this.standardLabel14.TabIndex = 15;
            this.standardLabel14.Text = "Baud Rate";
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(103, 96);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(102, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_LodestarPortCombo;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(103, 136);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(102, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_ModeCombo;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(104, 20);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(102, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_TcvrPortCombo;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(104, 58);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(102, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_BaudRateComboBox;
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(104, 96);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(102, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_DataParityStopComboBox;
            // 
            // LodestarUSBLPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.standardGroupBox4);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.standardGroupBox3);
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox2);
            this.Name = "LodestarUSBLPropertyMain";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.standardGroupBox4.ResumeLayout(false);
            this.standardGroupBox4.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.PictureBox m_PictureBox;
        private Ixmebex.UIControls.StandardTextBox m_FirmwareTextBox;
        private Ixmebex.UIControls.StandardTextBox m_DeviceTextBox;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_PortLabel;
        protected Ixmebex.UIControls.StandardLabel m_TypeLabel;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        private Ixmebex.UIControls.StandardCheckBox m_UseInTrackingCheckBox;
        protected Ixmebex.UIControls.StandardTextBox standardTextBox1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox3;
        protected Ixmebex.UIControls.StandardLabel standardLabel4;
        private Ixmebex.UIControls.StandardTextBox m_sActualOperationalMode;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardLabel standardLabel8;
        private Ixmebex.UIControls.StandardTextBox m_sLodestarFirmware;
        private System.Windows.Forms.ToolTip m_CapabilityTooltip;
        private System.Windows.Forms.Timer m_DataAgeTimer;
        private Ixmebex.UIControls.Led m_TimeSyncLED;
        protected Ixmebex.UIControls.StandardLabel standardLabel12;
        private Ixmebex.UIControls.Led m_AidingDataLED;
        private Ixmebex.UIControls.Led m_AHRSOKLED;
        protected Ixmebex.UIControls.StandardLabel standardLabel11;
        protected Ixmebex.UIControls.StandardLabel standardLabel10;
        protected Ixmebex.UIControls.StandardLabel standardLabel7;
        protected Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.Led m_InertialLed;
        private Ixmebex.UIControls.Led m_OptimisedLED;
        protected Ixmebex.UIControls.StandardLabel standardLabel5;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox4;
        protected Ixmebex.UIControls.StandardLabel standardLabel9;
        private Ixmebex.UIControls.StandardLabel standardLabel13;
        private Ixmebex.UIControls.StandardLabel standardLabel14;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_LodestarPortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_ModeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TcvrPortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
    }
}
