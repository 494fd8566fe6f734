namespace Ixmebex.UIPropertyControls
{
    partial class SoundVelocityPropertyMain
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SoundVelocityPropertyMain));
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_SoundVelocityBox = new Ixmebex.UIControls.SimpleSpeedBox();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_LastUpdateTime = new Ixmebex.UIControls.StandardTextBox();
            this.m_RS232GroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_SerialRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPSettingsGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.m_RS232GroupBox.SuspendLayout();
            this.m_UDPSettingsGroupbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.elementHost1);
            this.m_GeneralGroupBox.Controls.Add(this.m_TypeLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 98);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(59, 58);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_TypeCombo;
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(18, 62);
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
            this.m_NameLabel.Location = new System.Drawing.Point(10, 24);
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
            this.m_Name.Location = new System.Drawing.Point(59, 18);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_SoundVelocityBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel3);
            this.standardGroupBox2.Controls.Add(this.standardLabel1);
            this.standardGroupBox2.Controls.Add(this.m_LastUpdateTime);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 293);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(424, 104);
            this.standardGroupBox2.TabIndex = 2;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Device Data";
            // 
            // m_SoundVelocityBox
            // 
            this.m_SoundVelocityBox.AutoSize = true;
            this.m_SoundVelocityBox.BackColor = System.Drawing.Color.Black;
            this.m_SoundVelocityBox.DecimalPlaces = ((uint)(2u));
            this.m_SoundVelocityBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SoundVelocityBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SoundVelocityBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SoundVelocityBox.HighlightOnUserModify = true;
            this.m_SoundVelocityBox.Location = new System.Drawing.Point(101, 26);
            this.m_SoundVelocityBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SoundVelocityBox.MaxValue = 10000000;
            this.m_SoundVelocityBox.MinValue = -10000000;
            this.m_SoundVelocityBox.Name = "m_SoundVelocityBox";
            this.m_SoundVelocityBox.ReadOnly = true;
            this.m_SoundVelocityBox.Size = new System.Drawing.Size(160, 26);
            this.m_SoundVelocityBox.Speed = double.NaN;
            this.m_SoundVelocityBox.TabIndex = 13;
            this.m_SoundVelocityBox.UserModified = false;
            this.m_SoundVelocityBox.Valid = false;
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(11, 30);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(82, 15);
            this.standardLabel3.TabIndex = 12;
            this.standardLabel3.Text = "Sound Speed";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(15, 66);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(78, 15);
            this.standardLabel1.TabIndex = 9;
            this.standardLabel1.Text = "Last updated";
            // 
            // m_LastUpdateTime
            // 
            this.m_LastUpdateTime.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_LastUpdateTime.BackColor = System.Drawing.Color.Black;
            this.m_LastUpdateTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_LastUpdateTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_LastUpdateTime.ForeColor = System.Drawing.Color.LightBlue;
            this.m_LastUpdateTime.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LastUpdateTime.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LastUpdateTime.HighlightOnUserModify = true;
            this.m_LastUpdateTime.Location = new System.Drawing.Point(101, 62);
            this.m_LastUpdateTime.Margin = new System.Windows.Forms.Padding(5);
            this.m_LastUpdateTime.Multiline = true;
            this.m_LastUpdateTime.MultilineSupportsEnter = false;
            this.m_LastUpdateTime.Name = "m_LastUpdateTime";
            this.m_LastUpdateTime.ReadOnly = true;
            this.m_LastUpdateTime.Size = new System.Drawing.Size(124, 26);
            this.m_LastUpdateTime.TabIndex = 8;
            this.m_LastUpdateTime.UserModified = false;
            // 
            // m_RS232GroupBox
            // 
            this.m_RS232GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232GroupBox.Controls.Add(this.elementHost5);
            this.m_RS232GroupBox.Controls.Add(this.elementHost4);
            this.m_RS232GroupBox.Controls.Add(this.elementHost3);
            this.m_RS232GroupBox.Controls.Add(this.m_PortLabel);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232GroupBox.Location = new System.Drawing.Point(3, 141);
            this.m_RS232GroupBox.Name = "m_RS232GroupBox";
            this.m_RS232GroupBox.Size = new System.Drawing.Size(218, 133);
            this.m_RS232GroupBox.TabIndex = 20;
            this.m_RS232GroupBox.TabStop = false;
            this.m_RS232GroupBox.Text = "Comms Settings";
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(104, 96);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(105, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(104, 58);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(105, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_BaudRateComboBox;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(104, 20);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(105, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_PortCombo;
            // 
            // m_PortLabel
            // 
            this.m_PortLabel.AutoSize = true;
            this.m_PortLabel.BackColor = System.Drawing.Color.Black;
            this.m_PortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_PortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PortLabel.Location = new System.Drawing.Point(67, 24);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(29, 15);
            this.m_PortLabel.TabIndex = 13;
            this.m_PortLabel.Text = "Port";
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
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(31, 62);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(65, 15);
            this.standardLabel5.TabIndex = 15;
            this.standardLabel5.Text = "Baud Rate";
            // 
            // m_UDPRadioButton
            // 
            this.m_UDPRadioButton.AllowClick = true;
            this.m_UDPRadioButton.AutoCheck = false;
            this.m_UDPRadioButton.AutoSize = true;
            this.m_UDPRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UDPRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.HighlightOnUserModify = true;
            this.m_UDPRadioButton.Location = new System.Drawing.Point(140, 109);
            this.m_UDPRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPRadioButton.Name = "m_UDPRadioButton";
            this.m_UDPRadioButton.Size = new System.Drawing.Size(52, 20);
            this.m_UDPRadioButton.TabIndex = 26;
            this.m_UDPRadioButton.Text = "UDP";
            this.m_UDPRadioButton.UserModified = false;
            this.m_UDPRadioButton.UseVisualStyleBackColor = false;
            this.m_UDPRadioButton.CheckedChanged += new System.EventHandler(this.m_UDPRadioButton_CheckedChanged);
            // 
            // m_SerialRadioButton
            // 
            this.m_SerialRadioButton.AllowClick = true;
            this.m_SerialRadioButton.AutoCheck = false;
            this.m_SerialRadioButton.AutoSize = true;
            this.m_SerialRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_SerialRadioButton.Checked = true;
            this.m_SerialRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SerialRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SerialRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SerialRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SerialRadioButton.HighlightOnUserModify = true;
            this.m_SerialRadioButton.Location = new System.Drawing.Point(73, 109);
            this.m_SerialRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_SerialRadioButton.Name = "m_SerialRadioButton";
            this.m_SerialRadioButton.Size = new System.Drawing.Size(57, 20);
            this.m_SerialRadioButton.TabIndex = 25;
            this.m_SerialRadioButton.TabStop = true;
            this.m_SerialRadioButton.Text = "Serial";
            this.m_SerialRadioButton.UserModified = false;
            this.m_SerialRadioButton.UseVisualStyleBackColor = false;
            this.m_SerialRadioButton.CheckedChanged += new System.EventHandler(this.m_SerialRadioButton_CheckedChanged);
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(5, 112);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(50, 15);
            this.standardLabel2.TabIndex = 24;
            this.standardLabel2.Text = "Comms";
            // 
            // m_UDPSettingsGroupbox
            // 
            this.m_UDPSettingsGroupbox.BackColor = System.Drawing.Color.Black;
            this.m_UDPSettingsGroupbox.Controls.Add(this.elementHost2);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPv4AddressControl);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPReceivePort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel7);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel14);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPAddressLabel);
            this.m_UDPSettingsGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPSettingsGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(3, 142);
            this.m_UDPSettingsGroupbox.Name = "m_UDPSettingsGroupbox";
            this.m_UDPSettingsGroupbox.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.m_UDPSettingsGroupbox.Size = new System.Drawing.Size(218, 133);
            this.m_UDPSettingsGroupbox.TabIndex = 27;
            this.m_UDPSettingsGroupbox.TabStop = false;
            this.m_UDPSettingsGroupbox.Text = "UDP Settings";
            this.m_UDPSettingsGroupbox.Visible = false;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(59, 22);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(150, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_UDPModeCombobox;
            // 
            // m_IPv4AddressControl
            // 
            this.m_IPv4AddressControl.AutoSize = true;
            this.m_IPv4AddressControl.BackColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IPv4AddressControl.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPv4AddressControl.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.HighlightOnUserModify = true;
            this.m_IPv4AddressControl.IPAddress = ((System.Net.IPAddress)(resources.GetObject("m_IPv4AddressControl.IPAddress")));
            this.m_IPv4AddressControl.IPAddressString = "192.168.179.100";
            this.m_IPv4AddressControl.Location = new System.Drawing.Point(52, 56);
            this.m_IPv4AddressControl.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.Name = "m_IPv4AddressControl";
            this.m_IPv4AddressControl.ReadOnly = false;
            this.m_IPv4AddressControl.Size = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.TabIndex = 28;
            this.m_IPv4AddressControl.UserModified = false;
            this.m_IPv4AddressControl.Valid = true;
            // 
            // m_UDPReceivePort
            // 
            this.m_UDPReceivePort.AllowNegative = true;
            this.m_UDPReceivePort.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_UDPReceivePort.BackColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UDPReceivePort.DecimalPlaces = ((uint)(0u));
            this.m_UDPReceivePort.FireUACChangeEventOnUpdate = false;
            this.m_UDPReceivePort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_UDPReceivePort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_UDPReceivePort.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UDPReceivePort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.HighlightOnUserModify = true;
            this.m_UDPReceivePort.Increment = 1;
            this.m_UDPReceivePort.InvalidValue = "";
            this.m_UDPReceivePort.Location = new System.Drawing.Point(52, 89);
            this.m_UDPReceivePort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPReceivePort.MaxValue = 65535;
            this.m_UDPReceivePort.MinValue = 0;
            this.m_UDPReceivePort.Name = "m_UDPReceivePort";
            this.m_UDPReceivePort.Size = new System.Drawing.Size(72, 26);
            this.m_UDPReceivePort.TabIndex = 27;
            this.m_UDPReceivePort.Text = "50001";
            this.m_UDPReceivePort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UDPReceivePort.UnitType = Ixmebex.UIControls.UnitType.Metric;
            this.m_UDPReceivePort.UnitValue = Ixmebex.UIControls.UnitValue.Length;
            this.m_UDPReceivePort.UserModified = false;
            this.m_UDPReceivePort.Valid = true;
            this.m_UDPReceivePort.Value = 50001D;
            this.m_UDPReceivePort.WordWrap = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(3, 94);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(47, 15);
            this.standardLabel7.TabIndex = 26;
            this.standardLabel7.Text = "Rx Port";
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(9, 26);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(39, 15);
            this.standardLabel14.TabIndex = 18;
            this.standardLabel14.Text = "Mode";
            // 
            // m_IPAddressLabel
            // 
            this.m_IPAddressLabel.AutoSize = true;
            this.m_IPAddressLabel.BackColor = System.Drawing.Color.Black;
            this.m_IPAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_IPAddressLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_IPAddressLabel.Location = new System.Drawing.Point(3, 61);
            this.m_IPAddressLabel.Name = "m_IPAddressLabel";
            this.m_IPAddressLabel.Size = new System.Drawing.Size(49, 15);
            this.m_IPAddressLabel.TabIndex = 11;
            this.m_IPAddressLabel.Text = "IP Addr.";
            // 
            // SoundVelocityPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.m_UDPSettingsGroupbox);
            this.Controls.Add(this.m_UDPRadioButton);
            this.Controls.Add(this.m_SerialRadioButton);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox2);
            this.Name = "SoundVelocityPropertyMain";
            this.Load += new System.EventHandler(this.SoundVelocityPropertyMain_Load);
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.m_RS232GroupBox.ResumeLayout(false);
            this.m_RS232GroupBox.PerformLayout();
            this.m_UDPSettingsGroupbox.ResumeLayout(false);
            this.m_UDPSettingsGroupbox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_TypeLabel;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        protected Ixmebex.UIControls.StandardTextBox m_LastUpdateTime;
        protected Ixmebex.UIControls.StandardLabel standardLabel3;
        private Ixmebex.UIControls.SimpleSpeedBox m_SoundVelocityBox;
        private Ixmebex.UIControls.StandardGroupBox m_RS232GroupBox;
        protected Ixmebex.UIControls.StandardLabel m_PortLabel;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        private Ixmebex.UIControls.StandardRadioButton m_UDPRadioButton;
        private Ixmebex.UIControls.StandardRadioButton m_SerialRadioButton;
        protected Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardGroupBox m_UDPSettingsGroupbox;
        private Ixmebex.UIControls.IPv4AddressControl m_IPv4AddressControl;
        protected Ixmebex.UIControls.NumericBox m_UDPReceivePort;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.StandardLabel standardLabel14;
        private Ixmebex.UIControls.StandardLabel m_IPAddressLabel;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private UI.Controls.Simple.ProteusCombo m_TypeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private UI.Controls.Simple.ProteusCombo m_UDPModeCombobox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private UI.Controls.Simple.ProteusCombo m_PortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
    }
}
