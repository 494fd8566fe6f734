namespace Ixmebex.UIPropertyControls
{
    partial class ScoutTransceiverPropertyMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScoutTransceiverPropertyMain));
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.TypeTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_InternalHRPCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_ModeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardGroupBox4 = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost6 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TransceiverPortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_PictureBox = new System.Windows.Forms.PictureBox();
            this.m_DeviceTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_FirmwareTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox5 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_NSHPowerLabel = new Ixmebex.UIControls.StandardLabel();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_NSHPowerCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddress2 = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_IPAddress = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_RXPort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_TXPort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
            this.m_UseHeadingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox4.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
            this.standardGroupBox5.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.TypeTextBox);
            this.m_GeneralGroupBox.Controls.Add(this.elementHost2);
            this.m_GeneralGroupBox.Controls.Add(this.m_TypeLabel);
            this.m_GeneralGroupBox.Controls.Add(this.standardLabel5);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 179);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // TypeTextBox
            // 
            this.TypeTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.TypeTextBox.BackColor = System.Drawing.Color.Black;
            this.TypeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.TypeTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.TypeTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.TypeTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.TypeTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.TypeTextBox.HighlightOnUserModify = true;
            this.TypeTextBox.Location = new System.Drawing.Point(60, 53);
            this.TypeTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.TypeTextBox.Multiline = true;
            this.TypeTextBox.MultilineSupportsEnter = false;
            this.TypeTextBox.Name = "TypeTextBox";
            this.TypeTextBox.ReadOnly = true;
            this.TypeTextBox.Size = new System.Drawing.Size(149, 28);
            this.TypeTextBox.TabIndex = 10;
            this.TypeTextBox.Text = "Scout ";
            this.TypeTextBox.UserModified = false;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(60, 93);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(149, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_InternalHRPCombobox;
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(19, 59);
            this.m_TypeLabel.Name = "m_TypeLabel";
            this.m_TypeLabel.Size = new System.Drawing.Size(33, 15);
            this.m_TypeLabel.TabIndex = 9;
            this.m_TypeLabel.Text = "Type";
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(6, 89);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(48, 30);
            this.standardLabel5.TabIndex = 7;
            this.standardLabel5.Text = "Internal\r\nHRP";
            this.standardLabel5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(11, 21);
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
            this.m_Name.Location = new System.Drawing.Point(60, 15);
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
            this.m_PortLabel.Location = new System.Drawing.Point(26, 24);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(70, 15);
            this.m_PortLabel.TabIndex = 5;
            this.m_PortLabel.Text = "Transceiver";
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(5, 28);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(73, 15);
            this.standardLabel3.TabIndex = 6;
            this.standardLabel3.Text = "Tx/Rx Mode";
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
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.standardLabel3);
            this.standardGroupBox1.Controls.Add(this.elementHost1);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(200, 59);
            this.standardGroupBox1.TabIndex = 10;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Transmit/Receive Settings";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(81, 24);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(110, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_ModeCombo;
            // 
            // standardGroupBox4
            // 
            this.standardGroupBox4.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox4.Controls.Add(this.elementHost6);
            this.standardGroupBox4.Controls.Add(this.elementHost5);
            this.standardGroupBox4.Controls.Add(this.elementHost4);
            this.standardGroupBox4.Controls.Add(this.standardLabel6);
            this.standardGroupBox4.Controls.Add(this.standardLabel7);
            this.standardGroupBox4.Controls.Add(this.m_PortLabel);
            this.standardGroupBox4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox4.Location = new System.Drawing.Point(3, 184);
            this.standardGroupBox4.Name = "standardGroupBox4";
            this.standardGroupBox4.Size = new System.Drawing.Size(218, 133);
            this.standardGroupBox4.TabIndex = 20;
            this.standardGroupBox4.TabStop = false;
            this.standardGroupBox4.Text = "Comms Settings";
            // 
            // elementHost6
            // 
            this.elementHost6.Location = new System.Drawing.Point(104, 96);
            this.elementHost6.Name = "elementHost6";
            this.elementHost6.Size = new System.Drawing.Size(105, 26);
            this.elementHost6.TabIndex = 53;
            this.elementHost6.Text = "elementHost1";
            this.elementHost6.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(104, 58);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(105, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_BaudRateComboBox;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(104, 20);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(105, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_TransceiverPortCombo;
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(3, 100);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(96, 15);
            this.standardLabel6.TabIndex = 17;
            this.standardLabel6.Text = "Data-Parity-Stop";
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(31, 62);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(65, 15);
            this.standardLabel7.TabIndex = 15;
            this.standardLabel7.Text = "Baud Rate";
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_PictureBox);
            this.standardGroupBox2.Controls.Add(this.m_DeviceTextBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.standardLabel8);
            this.standardGroupBox2.Controls.Add(this.m_FirmwareTextBox);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(227, 65);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(200, 117);
            this.standardGroupBox2.TabIndex = 21;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Version ";
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_PictureBox.Location = new System.Drawing.Point(8, 23);
            this.m_PictureBox.Name = "m_PictureBox";
            this.m_PictureBox.Size = new System.Drawing.Size(53, 88);
            this.m_PictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.m_PictureBox.TabIndex = 81;
            this.m_PictureBox.TabStop = false;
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
            this.m_DeviceTextBox.Location = new System.Drawing.Point(96, 21);
            this.m_DeviceTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DeviceTextBox.MultilineSupportsEnter = false;
            this.m_DeviceTextBox.Name = "m_DeviceTextBox";
            this.m_DeviceTextBox.ReadOnly = true;
            this.m_DeviceTextBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_DeviceTextBox.Size = new System.Drawing.Size(95, 23);
            this.m_DeviceTextBox.TabIndex = 0;
            this.m_DeviceTextBox.Text = "Unknown";
            this.m_DeviceTextBox.UserModified = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(67, 24);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(27, 15);
            this.standardLabel2.TabIndex = 2;
            this.standardLabel2.Text = "S/N";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(66, 57);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(28, 15);
            this.standardLabel8.TabIndex = 3;
            this.standardLabel8.Text = "F/W";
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
            this.m_FirmwareTextBox.Location = new System.Drawing.Point(96, 54);
            this.m_FirmwareTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_FirmwareTextBox.MultilineSupportsEnter = false;
            this.m_FirmwareTextBox.Name = "m_FirmwareTextBox";
            this.m_FirmwareTextBox.ReadOnly = true;
            this.m_FirmwareTextBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_FirmwareTextBox.Size = new System.Drawing.Size(95, 23);
            this.m_FirmwareTextBox.TabIndex = 1;
            this.m_FirmwareTextBox.Text = "Unknown";
            this.m_FirmwareTextBox.UserModified = false;
            // 
            // standardGroupBox5
            // 
            this.standardGroupBox5.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox5.Controls.Add(this.m_NSHPowerLabel);
            this.standardGroupBox5.Controls.Add(this.elementHost3);
            this.standardGroupBox5.Controls.Add(this.standardLabel1);
            this.standardGroupBox5.Controls.Add(this.m_IPAddress2);
            this.standardGroupBox5.Controls.Add(this.m_IPAddress);
            this.standardGroupBox5.Controls.Add(this.m_RXPort);
            this.standardGroupBox5.Controls.Add(this.standardLabel4);
            this.standardGroupBox5.Controls.Add(this.m_TXPort);
            this.standardGroupBox5.Controls.Add(this.standardLabel9);
            this.standardGroupBox5.Controls.Add(this.standardLabel10);
            this.standardGroupBox5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox5.Location = new System.Drawing.Point(3, 184);
            this.standardGroupBox5.Name = "standardGroupBox5";
            this.standardGroupBox5.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.standardGroupBox5.Size = new System.Drawing.Size(424, 133);
            this.standardGroupBox5.TabIndex = 51;
            this.standardGroupBox5.TabStop = false;
            this.standardGroupBox5.Text = "Comms Settings";
            this.standardGroupBox5.Visible = false;
            // 
            // m_NSHPowerLabel
            // 
            this.m_NSHPowerLabel.AutoSize = true;
            this.m_NSHPowerLabel.BackColor = System.Drawing.Color.Black;
            this.m_NSHPowerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NSHPowerLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NSHPowerLabel.Location = new System.Drawing.Point(23, 30);
            this.m_NSHPowerLabel.Name = "m_NSHPowerLabel";
            this.m_NSHPowerLabel.Size = new System.Drawing.Size(96, 15);
            this.m_NSHPowerLabel.TabIndex = 33;
            this.m_NSHPowerLabel.Text = "NSH Power Port";
            this.m_NSHPowerLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(125, 26);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(110, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_NSHPowerCombobox;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(7, 100);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(112, 15);
            this.standardLabel1.TabIndex = 31;
            this.standardLabel1.Text = "Receive IP Address";
            // 
            // m_IPAddress2
            // 
            this.m_IPAddress2.AutoSize = true;
            this.m_IPAddress2.BackColor = System.Drawing.Color.Black;
            this.m_IPAddress2.BroadcastAddress = false;
            this.m_IPAddress2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IPAddress2.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPAddress2.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPAddress2.HighlightOnUserModify = true;
            this.m_IPAddress2.IPAddress = ((System.Net.IPAddress)(resources.GetObject("m_IPAddress2.IPAddress")));
            this.m_IPAddress2.IPAddressString = "192.168.179.100";
            this.m_IPAddress2.Location = new System.Drawing.Point(122, 95);
            this.m_IPAddress2.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress2.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress2.Name = "m_IPAddress2";
            this.m_IPAddress2.ReadOnly = false;
            this.m_IPAddress2.Size = new System.Drawing.Size(161, 26);
            this.m_IPAddress2.TabIndex = 30;
            this.m_IPAddress2.UserModified = false;
            this.m_IPAddress2.Valid = true;
            // 
            // m_IPAddress
            // 
            this.m_IPAddress.AutoSize = true;
            this.m_IPAddress.BackColor = System.Drawing.Color.Black;
            this.m_IPAddress.BroadcastAddress = false;
            this.m_IPAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IPAddress.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPAddress.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPAddress.HighlightOnUserModify = true;
            this.m_IPAddress.IPAddress = ((System.Net.IPAddress)(resources.GetObject("m_IPAddress.IPAddress")));
            this.m_IPAddress.IPAddressString = "192.168.179.100";
            this.m_IPAddress.Location = new System.Drawing.Point(123, 60);
            this.m_IPAddress.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress.Name = "m_IPAddress";
            this.m_IPAddress.ReadOnly = false;
            this.m_IPAddress.Size = new System.Drawing.Size(161, 26);
            this.m_IPAddress.TabIndex = 28;
            this.m_IPAddress.UserModified = false;
            this.m_IPAddress.Valid = true;
            // 
            // m_RXPort
            // 
            this.m_RXPort.AllowNegative = true;
            this.m_RXPort.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_RXPort.BackColor = System.Drawing.Color.Black;
            this.m_RXPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_RXPort.DecimalPlaces = ((uint)(0u));
            this.m_RXPort.FireUACChangeEventOnUpdate = false;
            this.m_RXPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_RXPort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_RXPort.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_RXPort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_RXPort.HighlightOnUserModify = true;
            this.m_RXPort.Increment = 1D;
            this.m_RXPort.InvalidValue = "";
            this.m_RXPort.Location = new System.Drawing.Point(334, 93);
            this.m_RXPort.Margin = new System.Windows.Forms.Padding(5);
            this.m_RXPort.MaxValue = 65535D;
            this.m_RXPort.MinValue = 0D;
            this.m_RXPort.Name = "m_RXPort";
            this.m_RXPort.Size = new System.Drawing.Size(53, 26);
            this.m_RXPort.TabIndex = 27;
            this.m_RXPort.Text = "50001";
            this.m_RXPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_RXPort.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_RXPort.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_RXPort.UserModified = false;
            this.m_RXPort.Valid = true;
            this.m_RXPort.Value = 50001D;
            this.m_RXPort.WordWrap = false;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(302, 99);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(29, 15);
            this.standardLabel4.TabIndex = 26;
            this.standardLabel4.Text = "Port";
            // 
            // m_TXPort
            // 
            this.m_TXPort.AllowNegative = true;
            this.m_TXPort.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_TXPort.BackColor = System.Drawing.Color.Black;
            this.m_TXPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TXPort.DecimalPlaces = ((uint)(0u));
            this.m_TXPort.FireUACChangeEventOnUpdate = false;
            this.m_TXPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TXPort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TXPort.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TXPort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TXPort.HighlightOnUserModify = true;
            this.m_TXPort.Increment = 1D;
            this.m_TXPort.InvalidValue = "";
            this.m_TXPort.Location = new System.Drawing.Point(334, 60);
            this.m_TXPort.Margin = new System.Windows.Forms.Padding(5);
            this.m_TXPort.MaxValue = 65535D;
            this.m_TXPort.MinValue = 0D;
            this.m_TXPort.Name = "m_TXPort";
            this.m_TXPort.Size = new System.Drawing.Size(53, 26);
            this.m_TXPort.TabIndex = 25;
            this.m_TXPort.Text = "50000";
            this.m_TXPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TXPort.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_TXPort.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_TXPort.UserModified = false;
            this.m_TXPort.Valid = true;
            this.m_TXPort.Value = 50000D;
            this.m_TXPort.WordWrap = false;
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(302, 66);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(29, 15);
            this.standardLabel9.TabIndex = 12;
            this.standardLabel9.Text = "Port";
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(4, 65);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(116, 15);
            this.standardLabel10.TabIndex = 11;
            this.standardLabel10.Text = "Transmit IP Address";
            // 
            // m_UseHeadingCheckBox
            // 
            this.m_UseHeadingCheckBox.AutoSize = true;
            this.m_UseHeadingCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_UseHeadingCheckBox.Checked = true;
            this.m_UseHeadingCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_UseHeadingCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UseHeadingCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UseHeadingCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UseHeadingCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UseHeadingCheckBox.HighlightOnUserModify = true;
            this.m_UseHeadingCheckBox.Location = new System.Drawing.Point(3, 350);
            this.m_UseHeadingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseHeadingCheckBox.Name = "m_UseHeadingCheckBox";
            this.m_UseHeadingCheckBox.Size = new System.Drawing.Size(95, 20);
            this.m_UseHeadingCheckBox.TabIndex = 52;
            this.m_UseHeadingCheckBox.Text = "Use heading";
            this.m_UseHeadingCheckBox.UserModified = false;
            this.m_UseHeadingCheckBox.UseVisualStyleBackColor = false;
            // 
            // ScoutTransceiverPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_UseHeadingCheckBox);
            this.Controls.Add(this.standardGroupBox5);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox4);
            this.Name = "ScoutTransceiverPropertyMain";
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox4.ResumeLayout(false);
            this.standardGroupBox4.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.standardGroupBox5.ResumeLayout(false);
            this.standardGroupBox5.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_PortLabel;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        private Ixmebex.UIControls.StandardCheckBox m_UseInTrackingCheckBox;
        protected Ixmebex.UIControls.StandardLabel standardLabel3;
        protected Ixmebex.UIControls.StandardLabel standardLabel5;
        protected Ixmebex.UIControls.StandardTextBox TypeTextBox;
        protected Ixmebex.UIControls.StandardLabel m_TypeLabel;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox4;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private System.Windows.Forms.PictureBox m_PictureBox;
        private Ixmebex.UIControls.StandardTextBox m_DeviceTextBox;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardLabel standardLabel8;
        private Ixmebex.UIControls.StandardTextBox m_FirmwareTextBox;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox5;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.IPv4AddressControl m_IPAddress2;
        private Ixmebex.UIControls.IPv4AddressControl m_IPAddress;
        protected Ixmebex.UIControls.NumericBox m_RXPort;
        private Ixmebex.UIControls.StandardLabel standardLabel4;
        protected Ixmebex.UIControls.NumericBox m_TXPort;
        private Ixmebex.UIControls.StandardLabel standardLabel9;
        private Ixmebex.UIControls.StandardLabel standardLabel10;
        protected Ixmebex.UIControls.StandardLabel m_NSHPowerLabel;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_InternalHRPCombobox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_ModeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost6;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TransceiverPortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_NSHPowerCombobox;
        private Ixmebex.UIControls.StandardCheckBox m_UseHeadingCheckBox;
    }
}
