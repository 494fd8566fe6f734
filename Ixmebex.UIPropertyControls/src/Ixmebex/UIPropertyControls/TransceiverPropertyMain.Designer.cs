namespace Ixmebex.UIPropertyControls
{
    partial class TransceiverPropertyMain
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TransceiverPropertyMain));
            this.standardGroupBoxUDP = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddress2 = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_IPAddress = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_RXPort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.m_TXPort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel9 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel10 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBoxSerial = new Ixmebex.UIControls.StandardGroupBox();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ImpliedResponderLatencyInMs = new Ixmebex.UIControls.NumericBox();
            this.m_TriggerLatencyLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GainLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_RangingPowerLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.m_ImpliedResponderCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_LBLModeCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_DistanceFromCRPBox = new Ixmebex.UIControls.XYZPositionBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel4 = new Ixmebex.UIControls.StandardLabel();
            this.m_BootloaderTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.m_PictureBox = new System.Windows.Forms.PictureBox();
            this.m_DeviceTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_FirmwareTextBox = new Ixmebex.UIControls.StandardTextBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_ModeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost6 = new System.Windows.Forms.Integration.ElementHost();
            this.m_ImpliedResponderChannelCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost7 = new System.Windows.Forms.Integration.ElementHost();
            this.m_RangingPowerCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost8 = new System.Windows.Forms.Integration.ElementHost();
            this.m_GainCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardGroupBoxUDP.SuspendLayout();
            this.standardGroupBoxSerial.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // standardGroupBoxUDP
            // 
            this.standardGroupBoxUDP.BackColor = System.Drawing.Color.Black;
            this.standardGroupBoxUDP.Controls.Add(this.standardLabel8);
            this.standardGroupBoxUDP.Controls.Add(this.m_IPAddress2);
            this.standardGroupBoxUDP.Controls.Add(this.m_IPAddress);
            this.standardGroupBoxUDP.Controls.Add(this.m_RXPort);
            this.standardGroupBoxUDP.Controls.Add(this.standardLabel7);
            this.standardGroupBoxUDP.Controls.Add(this.m_TXPort);
            this.standardGroupBoxUDP.Controls.Add(this.standardLabel9);
            this.standardGroupBoxUDP.Controls.Add(this.standardLabel10);
            this.standardGroupBoxUDP.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBoxUDP.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBoxUDP.Location = new System.Drawing.Point(3, 106);
            this.standardGroupBoxUDP.Name = "standardGroupBoxUDP";
            this.standardGroupBoxUDP.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.standardGroupBoxUDP.Size = new System.Drawing.Size(218, 133);
            this.standardGroupBoxUDP.TabIndex = 50;
            this.standardGroupBoxUDP.TabStop = false;
            this.standardGroupBoxUDP.Text = "Comms Settings";
            this.standardGroupBoxUDP.Visible = false;
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(4, 64);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(36, 15);
            this.standardLabel8.TabIndex = 31;
            this.standardLabel8.Text = "Rx IP";
            // 
            // m_IPAddress2
            // 
            this.m_IPAddress2.AutoSize = true;
            this.m_IPAddress2.BackColor = System.Drawing.Color.Black;
            this.m_IPAddress2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_IPAddress2.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPAddress2.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPAddress2.HighlightOnUserModify = true;
            this.m_IPAddress2.IPAddress = ((System.Net.IPAddress)(resources.GetObject("m_IPAddress2.IPAddress")));
            this.m_IPAddress2.IPAddressString = "192.168.179.100";
            this.m_IPAddress2.Location = new System.Drawing.Point(43, 58);
            this.m_IPAddress2.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress2.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress2.Name = "m_IPAddress2";
            this.m_IPAddress2.ReadOnly = true;
            this.m_IPAddress2.Size = new System.Drawing.Size(161, 26);
            this.m_IPAddress2.TabIndex = 30;
            this.m_IPAddress2.UserModified = false;
            this.m_IPAddress2.Valid = true;
            // 
            // m_IPAddress
            // 
            this.m_IPAddress.AutoSize = true;
            this.m_IPAddress.BackColor = System.Drawing.Color.Black;
            this.m_IPAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_IPAddress.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPAddress.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPAddress.HighlightOnUserModify = true;
            this.m_IPAddress.IPAddress = ((System.Net.IPAddress)(resources.GetObject("m_IPAddress.IPAddress")));
            this.m_IPAddress.IPAddressString = "192.168.179.100";
            this.m_IPAddress.Location = new System.Drawing.Point(44, 23);
            this.m_IPAddress.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPAddress.Name = "m_IPAddress";
            this.m_IPAddress.ReadOnly = true;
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
            this.m_RXPort.Increment = 1;
            this.m_RXPort.InvalidValue = "";
            this.m_RXPort.Location = new System.Drawing.Point(128, 96);
            this.m_RXPort.Margin = new System.Windows.Forms.Padding(5);
            this.m_RXPort.MaxValue = 65535;
            this.m_RXPort.MinValue = 0;
            this.m_RXPort.Name = "m_RXPort";
            this.m_RXPort.Size = new System.Drawing.Size(53, 26);
            this.m_RXPort.TabIndex = 27;
            this.m_RXPort.Text = "50001";
            this.m_RXPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_RXPort.UnitType = Ixmebex.UIControls.UnitType.Unknown;
            this.m_RXPort.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_RXPort.UserModified = false;
            this.m_RXPort.Valid = true;
            this.m_RXPort.Value = 50001;
            this.m_RXPort.WordWrap = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(102, 102);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(22, 15);
            this.standardLabel7.TabIndex = 26;
            this.standardLabel7.Text = "Rx";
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
            this.m_TXPort.Increment = 1;
            this.m_TXPort.InvalidValue = "";
            this.m_TXPort.Location = new System.Drawing.Point(42, 96);
            this.m_TXPort.Margin = new System.Windows.Forms.Padding(5);
            this.m_TXPort.MaxValue = 65535;
            this.m_TXPort.MinValue = 0;
            this.m_TXPort.Name = "m_TXPort";
            this.m_TXPort.Size = new System.Drawing.Size(53, 26);
            this.m_TXPort.TabIndex = 25;
            this.m_TXPort.Text = "50000";
            this.m_TXPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TXPort.UnitType = Ixmebex.UIControls.UnitType.Unknown;
            this.m_TXPort.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_TXPort.UserModified = false;
            this.m_TXPort.Valid = true;
            this.m_TXPort.Value = 50000;
            this.m_TXPort.WordWrap = false;
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(18, 102);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(20, 15);
            this.standardLabel9.TabIndex = 12;
            this.standardLabel9.Text = "Tx";
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(4, 29);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(34, 15);
            this.standardLabel10.TabIndex = 11;
            this.standardLabel10.Text = "Tx IP";
            // 
            // standardGroupBoxSerial
            // 
            this.standardGroupBoxSerial.BackColor = System.Drawing.Color.Black;
            this.standardGroupBoxSerial.Controls.Add(this.elementHost4);
            this.standardGroupBoxSerial.Controls.Add(this.elementHost3);
            this.standardGroupBoxSerial.Controls.Add(this.elementHost1);
            this.standardGroupBoxSerial.Controls.Add(this.m_PortLabel);
            this.standardGroupBoxSerial.Controls.Add(this.standardLabel6);
            this.standardGroupBoxSerial.Controls.Add(this.standardLabel5);
            this.standardGroupBoxSerial.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBoxSerial.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBoxSerial.Location = new System.Drawing.Point(3, 106);
            this.standardGroupBoxSerial.Name = "standardGroupBoxSerial";
            this.standardGroupBoxSerial.Size = new System.Drawing.Size(218, 133);
            this.standardGroupBoxSerial.TabIndex = 19;
            this.standardGroupBoxSerial.TabStop = false;
            this.standardGroupBoxSerial.Text = "Comms Settings";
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
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_ImpliedResponderLatencyInMs);
            this.standardGroupBox3.Controls.Add(this.elementHost8);
            this.standardGroupBox3.Controls.Add(this.elementHost7);
            this.standardGroupBox3.Controls.Add(this.elementHost6);
            this.standardGroupBox3.Controls.Add(this.elementHost5);
            this.standardGroupBox3.Controls.Add(this.m_GainLabel);
            this.standardGroupBox3.Controls.Add(this.m_RangingPowerLabel);
            this.standardGroupBox3.Controls.Add(this.standardLabel3);
            this.standardGroupBox3.Controls.Add(this.m_LBLModeCheckBox);
            this.standardGroupBox3.Controls.Add(this.m_TriggerLatencyLabel);
            this.standardGroupBox3.Controls.Add(this.m_ImpliedResponderCheckBox);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(227, 147);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(200, 221);
            this.standardGroupBox3.TabIndex = 10;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Transmit/Receive Settings";
            // 
            // m_ImpliedResponderLatencyInMs
            // 
            this.m_ImpliedResponderLatencyInMs.AllowNegative = true;
            this.m_ImpliedResponderLatencyInMs.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_ImpliedResponderLatencyInMs.BackColor = System.Drawing.Color.Black;
            this.m_ImpliedResponderLatencyInMs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ImpliedResponderLatencyInMs.DecimalPlaces = ((uint)(3u));
            this.m_ImpliedResponderLatencyInMs.FireUACChangeEventOnUpdate = false;
            this.m_ImpliedResponderLatencyInMs.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ImpliedResponderLatencyInMs.ForeColor = System.Drawing.Color.LightBlue;
            this.m_ImpliedResponderLatencyInMs.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ImpliedResponderLatencyInMs.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ImpliedResponderLatencyInMs.HighlightOnUserModify = true;
            this.m_ImpliedResponderLatencyInMs.Increment = 1;
            this.m_ImpliedResponderLatencyInMs.InvalidValue = "";
            this.m_ImpliedResponderLatencyInMs.Location = new System.Drawing.Point(90, 185);
            this.m_ImpliedResponderLatencyInMs.Margin = new System.Windows.Forms.Padding(5);
            this.m_ImpliedResponderLatencyInMs.MaxValue = 65535;
            this.m_ImpliedResponderLatencyInMs.MinValue = 0D;
            this.m_ImpliedResponderLatencyInMs.Name = "m_ImpliedResponderLatencyInMs";
            this.m_ImpliedResponderLatencyInMs.Size = new System.Drawing.Size(97, 26);
            this.m_ImpliedResponderLatencyInMs.TabIndex = 27;
            this.m_ImpliedResponderLatencyInMs.Text = "0.000";
            this.m_ImpliedResponderLatencyInMs.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_ImpliedResponderLatencyInMs.UnitType = Ixmebex.UIControls.UnitType.Unknown;
            this.m_ImpliedResponderLatencyInMs.UnitValue = Ixmebex.UIControls.UnitValue.None;
            this.m_ImpliedResponderLatencyInMs.UserModified = false;
            this.m_ImpliedResponderLatencyInMs.Valid = true;
            this.m_ImpliedResponderLatencyInMs.Value = 0;
            this.m_ImpliedResponderLatencyInMs.WordWrap = false;
            // 
            // m_TriggerLatencyLabel
            // 
            this.m_TriggerLatencyLabel.AutoSize = true;
            this.m_TriggerLatencyLabel.BackColor = System.Drawing.Color.Black;
            this.m_TriggerLatencyLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TriggerLatencyLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TriggerLatencyLabel.Location = new System.Drawing.Point(14, 191);
            this.m_TriggerLatencyLabel.Name = "m_TriggerLatencyLabel";
            this.m_TriggerLatencyLabel.Size = new System.Drawing.Size(77, 15);
            this.m_TriggerLatencyLabel.TabIndex = 26;
            this.m_TriggerLatencyLabel.Text = "Latency (ms)";
            // 
            // m_GainLabel
            // 
            this.m_GainLabel.AutoSize = true;
            this.m_GainLabel.BackColor = System.Drawing.Color.Black;
            this.m_GainLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GainLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GainLabel.Location = new System.Drawing.Point(51, 156);
            this.m_GainLabel.Name = "m_GainLabel";
            this.m_GainLabel.Size = new System.Drawing.Size(33, 15);
            this.m_GainLabel.TabIndex = 10;
            this.m_GainLabel.Text = "Gain";
            // 
            // m_RangingPowerLabel
            // 
            this.m_RangingPowerLabel.AutoSize = true;
            this.m_RangingPowerLabel.BackColor = System.Drawing.Color.Black;
            this.m_RangingPowerLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RangingPowerLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RangingPowerLabel.Location = new System.Drawing.Point(42, 125);
            this.m_RangingPowerLabel.Name = "m_RangingPowerLabel";
            this.m_RangingPowerLabel.Size = new System.Drawing.Size(42, 15);
            this.m_RangingPowerLabel.TabIndex = 8;
            this.m_RangingPowerLabel.Text = "Power";
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(11, 26);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(73, 15);
            this.standardLabel3.TabIndex = 6;
            this.standardLabel3.Text = "Tx/Rx Mode";
            // 
            // m_ImpliedResponderCheckBox
            // 
            this.m_ImpliedResponderCheckBox.AutoSize = true;
            this.m_ImpliedResponderCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_ImpliedResponderCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ImpliedResponderCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ImpliedResponderCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ImpliedResponderCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ImpliedResponderCheckBox.HighlightOnUserModify = true;
            this.m_ImpliedResponderCheckBox.Location = new System.Drawing.Point(14, 59);
            this.m_ImpliedResponderCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_ImpliedResponderCheckBox.Name = "m_ImpliedResponderCheckBox";
            this.m_ImpliedResponderCheckBox.Size = new System.Drawing.Size(74, 20);
            this.m_ImpliedResponderCheckBox.TabIndex = 1;
            this.m_ImpliedResponderCheckBox.Text = "Transmit";
            this.m_ImpliedResponderCheckBox.UserModified = false;
            this.m_ImpliedResponderCheckBox.UseVisualStyleBackColor = true;
            this.m_ImpliedResponderCheckBox.CheckedChanged += new System.EventHandler(this.m_cbImpliedResponder_CheckedChanged);
            // 
            // m_LBLModeCheckBox
            // 
            this.m_LBLModeCheckBox.AutoSize = true;
            this.m_LBLModeCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_LBLModeCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_LBLModeCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LBLModeCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_LBLModeCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_LBLModeCheckBox.HighlightOnUserModify = true;
            this.m_LBLModeCheckBox.Location = new System.Drawing.Point(14, 91);
            this.m_LBLModeCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_LBLModeCheckBox.Name = "m_LBLModeCheckBox";
            this.m_LBLModeCheckBox.Size = new System.Drawing.Size(82, 20);
            this.m_LBLModeCheckBox.TabIndex = 0;
            this.m_LBLModeCheckBox.Text = "LBL Mode";
            this.m_LBLModeCheckBox.UserModified = false;
            this.m_LBLModeCheckBox.UseVisualStyleBackColor = true;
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
            this.m_UseInTrackingCheckBox.CheckedChanged += new System.EventHandler(this.m_UseInTrackingCheckBox_CheckedChanged);
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_TypeLabel);
            this.m_GeneralGroupBox.Controls.Add(this.elementHost2);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 97);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(22, 61);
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
            this.m_NameLabel.Location = new System.Drawing.Point(14, 24);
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
            this.m_Name.Location = new System.Drawing.Point(60, 17);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_DistanceFromCRPBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(200, 138);
            this.standardGroupBox1.TabIndex = 1;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Distance from Vehicle CRP";
            // 
            // m_DistanceFromCRPBox
            // 
            this.m_DistanceFromCRPBox.AutoSize = true;
            this.m_DistanceFromCRPBox.BackColor = System.Drawing.Color.Black;
            this.m_DistanceFromCRPBox.DecimalPlaces = ((uint)(2u));
            this.m_DistanceFromCRPBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_DistanceFromCRPBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_DistanceFromCRPBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_DistanceFromCRPBox.HighlightOnUserModify = true;
            this.m_DistanceFromCRPBox.Location = new System.Drawing.Point(17, 22);
            this.m_DistanceFromCRPBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_DistanceFromCRPBox.Name = "m_DistanceFromCRPBox";
            this.m_DistanceFromCRPBox.ReadOnly = false;
            this.m_DistanceFromCRPBox.Size = new System.Drawing.Size(181, 98);
            this.m_DistanceFromCRPBox.TabIndex = 0;
            this.m_DistanceFromCRPBox.UserModified = false;
            this.m_DistanceFromCRPBox.Valid = false;
            this.m_DistanceFromCRPBox.X = double.NaN;
            this.m_DistanceFromCRPBox.XLabel = "Starboard";
            this.m_DistanceFromCRPBox.XReadOnly = false;
            this.m_DistanceFromCRPBox.XValid = false;
            this.m_DistanceFromCRPBox.Y = double.NaN;
            this.m_DistanceFromCRPBox.YLabel = "Forward";
            this.m_DistanceFromCRPBox.YReadOnly = false;
            this.m_DistanceFromCRPBox.YValid = false;
            this.m_DistanceFromCRPBox.Z = double.NaN;
            this.m_DistanceFromCRPBox.ZLabel = "Down";
            this.m_DistanceFromCRPBox.ZReadOnly = false;
            this.m_DistanceFromCRPBox.ZValid = false;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.standardLabel4);
            this.standardGroupBox2.Controls.Add(this.m_BootloaderTextBox);
            this.standardGroupBox2.Controls.Add(this.m_PictureBox);
            this.standardGroupBox2.Controls.Add(this.m_DeviceTextBox);
            this.standardGroupBox2.Controls.Add(this.standardLabel1);
            this.standardGroupBox2.Controls.Add(this.standardLabel2);
            this.standardGroupBox2.Controls.Add(this.m_FirmwareTextBox);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(3, 245);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(218, 123);
            this.standardGroupBox2.TabIndex = 2;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Version ";
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(88, 90);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(22, 15);
            this.standardLabel4.TabIndex = 83;
            this.standardLabel4.Text = "BL";
            // 
            // m_BootloaderTextBox
            // 
            this.m_BootloaderTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_BootloaderTextBox.BackColor = System.Drawing.Color.Black;
            this.m_BootloaderTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_BootloaderTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            this.m_BootloaderTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_BootloaderTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_BootloaderTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_BootloaderTextBox.HighlightOnUserModify = true;
            this.m_BootloaderTextBox.Location = new System.Drawing.Point(112, 87);
            this.m_BootloaderTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_BootloaderTextBox.MultilineSupportsEnter = false;
            this.m_BootloaderTextBox.Name = "m_BootloaderTextBox";
            this.m_BootloaderTextBox.ReadOnly = true;
            this.m_BootloaderTextBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_BootloaderTextBox.Size = new System.Drawing.Size(95, 23);
            this.m_BootloaderTextBox.TabIndex = 82;
            this.m_BootloaderTextBox.Text = "Unknown";
            this.m_BootloaderTextBox.UserModified = false;
            // 
            // m_PictureBox
            // 
            this.m_PictureBox.BackColor = System.Drawing.Color.Transparent;
            this.m_PictureBox.Image = ((System.Drawing.Image)(resources.GetObject("m_PictureBox.Image")));
            this.m_PictureBox.Location = new System.Drawing.Point(14, 23);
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
            this.m_DeviceTextBox.Location = new System.Drawing.Point(112, 21);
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
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(83, 24);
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
            this.standardLabel2.Location = new System.Drawing.Point(82, 57);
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
            this.m_FirmwareTextBox.Location = new System.Drawing.Point(112, 54);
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
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(60, 57);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(150, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_TypeCombo;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(102, 20);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(109, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_PortCombo;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(102, 58);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(109, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_BaudRateComboBox;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(102, 97);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(109, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(90, 22);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(97, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_ModeCombo;
            // 
            // elementHost6
            // 
            this.elementHost6.Location = new System.Drawing.Point(90, 56);
            this.elementHost6.Name = "elementHost6";
            this.elementHost6.Size = new System.Drawing.Size(97, 26);
            this.elementHost6.TabIndex = 53;
            this.elementHost6.Text = "elementHost1";
            this.elementHost6.Child = this.m_ImpliedResponderChannelCombo;
            // 
            // elementHost7
            // 
            this.elementHost7.Location = new System.Drawing.Point(90, 119);
            this.elementHost7.Name = "elementHost7";
            this.elementHost7.Size = new System.Drawing.Size(97, 26);
            this.elementHost7.TabIndex = 53;
            this.elementHost7.Text = "elementHost1";
            this.elementHost7.Child = this.m_RangingPowerCombo;
            // 
            // elementHost8
            // 
            this.elementHost8.Location = new System.Drawing.Point(90, 151);
            this.elementHost8.Name = "elementHost8";
            this.elementHost8.Size = new System.Drawing.Size(97, 26);
            this.elementHost8.TabIndex = 53;
            this.elementHost8.Text = "elementHost1";
            this.elementHost8.Child = this.m_GainCombo;
            // 
            // TransceiverPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.standardGroupBoxUDP);
            this.Controls.Add(this.standardGroupBox3);
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.standardGroupBoxSerial);
            this.Name = "TransceiverPropertyMain";
            this.standardGroupBoxUDP.ResumeLayout(false);
            this.standardGroupBoxUDP.PerformLayout();
            this.standardGroupBoxSerial.ResumeLayout(false);
            this.standardGroupBoxSerial.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_PictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        protected Ixmebex.UIControls.StandardLabel m_GainLabel;
        protected Ixmebex.UIControls.StandardLabel m_RangingPowerLabel;
        protected Ixmebex.UIControls.StandardLabel standardLabel3;
        private System.Windows.Forms.Integration.ElementHost elementHost8;
        private System.Windows.Forms.Integration.ElementHost elementHost7;
        private System.Windows.Forms.Integration.ElementHost elementHost6;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_ModeCombo;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_ImpliedResponderChannelCombo;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_RangingPowerCombo;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_GainCombo;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TypeCombo;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        #endregion

        private System.Windows.Forms.PictureBox m_PictureBox;
        private UIControls.StandardTextBox m_FirmwareTextBox;
        private UIControls.StandardTextBox m_DeviceTextBox;
        private UIControls.StandardLabel standardLabel1;
        private UIControls.StandardLabel standardLabel2;
        private UIControls.StandardGroupBox standardGroupBox1;
        private UIControls.XYZPositionBox m_DistanceFromCRPBox;
        protected UIControls.StandardLabel m_TypeLabel;
        protected UIControls.StandardLabel m_NameLabel;
        protected UIControls.StandardTextBox m_Name;
        private UIControls.StandardGroupBox standardGroupBox2;
        protected UIControls.StandardGroupBox m_GeneralGroupBox;
        private UIControls.StandardCheckBox m_UseInTrackingCheckBox;
        private UIControls.StandardGroupBox standardGroupBox3;
        private UIControls.StandardCheckBox m_ImpliedResponderCheckBox;
        private UIControls.StandardLabel standardLabel4;
        private UIControls.StandardTextBox m_BootloaderTextBox;
        private UIControls.StandardGroupBox standardGroupBoxSerial;
        protected UIControls.StandardLabel m_PortLabel;
        private UIControls.StandardLabel standardLabel6;
        private UIControls.StandardLabel standardLabel5;
        private UIControls.StandardGroupBox standardGroupBoxUDP;
        private UIControls.IPv4AddressControl m_IPAddress;
        protected UIControls.NumericBox m_RXPort;
        private UIControls.StandardLabel standardLabel7;
        protected UIControls.NumericBox m_TXPort;
        private UIControls.StandardLabel standardLabel9;
        private UIControls.StandardLabel standardLabel10;
        private UIControls.StandardLabel standardLabel8;
        private UIControls.IPv4AddressControl m_IPAddress2;
        protected UIControls.NumericBox m_ImpliedResponderLatencyInMs;
        private UIControls.StandardLabel m_TriggerLatencyLabel;
        private UIControls.StandardCheckBox m_LBLModeCheckBox;
    }
}
