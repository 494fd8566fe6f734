namespace Ixmebex.UIPropertyControls
{
    partial class NavControllerPropertyMain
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_ManagementPortLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_FirmwareLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddress = new Ixmebex.UIControls.StandardTextBox();
            this.m_ManagementPort = new Ixmebex.UIControls.NumericBox();
            this.m_Firmware = new Ixmebex.UIControls.StandardTextBox();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_3v3LED = new Ixmebex.UIControls.Led();
            this.m_5vLED = new Ixmebex.UIControls.Led();
            this.m_24vLED = new Ixmebex.UIControls.Led();
            this.m_48vLED = new Ixmebex.UIControls.Led();
            this.m_3v3Vlabel = new Ixmebex.UIControls.StandardLabel();
            this.m_5Vlabel = new Ixmebex.UIControls.StandardLabel();
            this.m_48VLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_24Vlabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Tcvr5LED = new Ixmebex.UIControls.Led();
            this.m_Tcvr4LED = new Ixmebex.UIControls.Led();
            this.m_Tcvr3LED = new Ixmebex.UIControls.Led();
            this.m_TempLED = new Ixmebex.UIControls.Led();
            this.m_TcvrSlot5Label = new Ixmebex.UIControls.StandardLabel();
            this.m_TcvrSlot4Label = new Ixmebex.UIControls.StandardLabel();
            this.m_TcvrSlot3Label = new Ixmebex.UIControls.StandardLabel();
            this.m_TempLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardGroupBox3 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.standardGroupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_IPAddressLabel
            // 
            this.m_IPAddressLabel.AutoSize = true;
            this.m_IPAddressLabel.BackColor = System.Drawing.Color.Black;
            this.m_IPAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_IPAddressLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_IPAddressLabel.Location = new System.Drawing.Point(40, 63);
            this.m_IPAddressLabel.Name = "m_IPAddressLabel";
            this.m_IPAddressLabel.Size = new System.Drawing.Size(65, 15);
            this.m_IPAddressLabel.TabIndex = 6;
            this.m_IPAddressLabel.Text = "IP Address";
            // 
            // m_ManagementPortLabel
            // 
            this.m_ManagementPortLabel.AutoSize = true;
            this.m_ManagementPortLabel.BackColor = System.Drawing.Color.Black;
            this.m_ManagementPortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ManagementPortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ManagementPortLabel.Location = new System.Drawing.Point(284, 62);
            this.m_ManagementPortLabel.Name = "m_ManagementPortLabel";
            this.m_ManagementPortLabel.Size = new System.Drawing.Size(29, 15);
            this.m_ManagementPortLabel.TabIndex = 8;
            this.m_ManagementPortLabel.Text = "Port";
            // 
            // m_FirmwareLabel
            // 
            this.m_FirmwareLabel.AutoSize = true;
            this.m_FirmwareLabel.BackColor = System.Drawing.Color.Black;
            this.m_FirmwareLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_FirmwareLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_FirmwareLabel.Location = new System.Drawing.Point(46, 99);
            this.m_FirmwareLabel.Name = "m_FirmwareLabel";
            this.m_FirmwareLabel.Size = new System.Drawing.Size(59, 15);
            this.m_FirmwareLabel.TabIndex = 9;
            this.m_FirmwareLabel.Text = "Firmware";
            // 
            // m_IPAddress
            // 
            this.m_IPAddress.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_IPAddress.BackColor = System.Drawing.Color.Black;
            this.m_IPAddress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_IPAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_IPAddress.ForeColor = System.Drawing.Color.LightBlue;
            this.m_IPAddress.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPAddress.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPAddress.HighlightOnUserModify = true;
            this.m_IPAddress.Location = new System.Drawing.Point(111, 57);
            this.m_IPAddress.Margin = new System.Windows.Forms.Padding(5);
            this.m_IPAddress.MultilineSupportsEnter = false;
            this.m_IPAddress.Name = "m_IPAddress";
            this.m_IPAddress.Size = new System.Drawing.Size(132, 26);
            this.m_IPAddress.TabIndex = 1;
            this.m_IPAddress.UserModified = false;
            // 
            // m_ManagementPort
            // 
            this.m_ManagementPort.AllowNegative = true;
            this.m_ManagementPort.BackColor = System.Drawing.Color.Black;
            this.m_ManagementPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ManagementPort.DecimalPlaces = ((uint)(0U));
            this.m_ManagementPort.FireUACChangeEventOnUpdate = false;
            this.m_ManagementPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_ManagementPort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_ManagementPort.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_ManagementPort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_ManagementPort.HighlightOnUserModify = true;
            this.m_ManagementPort.Increment = 1D;
            this.m_ManagementPort.InvalidValue = "";
            this.m_ManagementPort.Location = new System.Drawing.Point(321, 56);
            this.m_ManagementPort.Margin = new System.Windows.Forms.Padding(5);
            this.m_ManagementPort.MaxValue = 1E+18D;
            this.m_ManagementPort.MinValue = -1E+18D;
            this.m_ManagementPort.Name = "m_ManagementPort";
            this.m_ManagementPort.ReadOnly = true;
            this.m_ManagementPort.Size = new System.Drawing.Size(63, 26);
            this.m_ManagementPort.TabIndex = 2;
            this.m_ManagementPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_ManagementPort.UnitType = default(Ixmebex.UIControls.UnitType);
            this.m_ManagementPort.UnitValue = default(Ixmebex.UIControls.UnitValue);
            this.m_ManagementPort.UserModified = false;
            this.m_ManagementPort.Valid = false;
            this.m_ManagementPort.Value = double.NaN;
            this.m_ManagementPort.WordWrap = false;
            // 
            // m_Firmware
            // 
            this.m_Firmware.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_Firmware.BackColor = System.Drawing.Color.Black;
            this.m_Firmware.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_Firmware.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_Firmware.ForeColor = System.Drawing.Color.LightBlue;
            this.m_Firmware.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_Firmware.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Firmware.HighlightOnUserModify = true;
            this.m_Firmware.Location = new System.Drawing.Point(111, 93);
            this.m_Firmware.Margin = new System.Windows.Forms.Padding(5);
            this.m_Firmware.MultilineSupportsEnter = false;
            this.m_Firmware.Name = "m_Firmware";
            this.m_Firmware.Size = new System.Drawing.Size(132, 26);
            this.m_Firmware.TabIndex = 0;
            this.m_Firmware.UserModified = false;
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
            this.m_Name.Location = new System.Drawing.Point(111, 21);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(132, 26);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(64, 27);
            this.m_NameLabel.Name = "m_NameLabel";
            this.m_NameLabel.Size = new System.Drawing.Size(41, 15);
            this.m_NameLabel.TabIndex = 10;
            this.m_NameLabel.Text = "Name";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_Firmware);
            this.m_GeneralGroupBox.Controls.Add(this.m_FirmwareLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Controls.Add(this.m_ManagementPortLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_IPAddressLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_ManagementPort);
            this.m_GeneralGroupBox.Controls.Add(this.m_IPAddress);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(4, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(417, 133);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_3v3LED);
            this.standardGroupBox2.Controls.Add(this.m_5vLED);
            this.standardGroupBox2.Controls.Add(this.m_24vLED);
            this.standardGroupBox2.Controls.Add(this.m_48vLED);
            this.standardGroupBox2.Controls.Add(this.m_3v3Vlabel);
            this.standardGroupBox2.Controls.Add(this.m_5Vlabel);
            this.standardGroupBox2.Controls.Add(this.m_48VLabel);
            this.standardGroupBox2.Controls.Add(this.m_24Vlabel);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(4, 142);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(417, 50);
            this.standardGroupBox2.TabIndex = 1;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "PSU status";
            // 
            // m_3v3LED
            // 
            this.m_3v3LED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_3v3LED.Flashing = false;
            this.m_3v3LED.FlashInterval = 200;
            this.m_3v3LED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_3v3LED.Location = new System.Drawing.Point(354, 18);
            this.m_3v3LED.Name = "m_3v3LED";
            this.m_3v3LED.On = false;
            this.m_3v3LED.Size = new System.Drawing.Size(24, 24);
            this.m_3v3LED.TabIndex = 11;
            this.m_3v3LED.Use3DBevel = true;
            // 
            // m_5vLED
            // 
            this.m_5vLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_5vLED.Flashing = false;
            this.m_5vLED.FlashInterval = 200;
            this.m_5vLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_5vLED.Location = new System.Drawing.Point(243, 18);
            this.m_5vLED.Name = "m_5vLED";
            this.m_5vLED.On = false;
            this.m_5vLED.Size = new System.Drawing.Size(24, 24);
            this.m_5vLED.TabIndex = 11;
            this.m_5vLED.Use3DBevel = true;
            // 
            // m_24vLED
            // 
            this.m_24vLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_24vLED.Flashing = false;
            this.m_24vLED.FlashInterval = 200;
            this.m_24vLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_24vLED.Location = new System.Drawing.Point(126, 18);
            this.m_24vLED.Name = "m_24vLED";
            this.m_24vLED.On = false;
            this.m_24vLED.Size = new System.Drawing.Size(24, 24);
            this.m_24vLED.TabIndex = 11;
            this.m_24vLED.Use3DBevel = true;
            // 
            // m_48vLED
            // 
            this.m_48vLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_48vLED.Flashing = false;
            this.m_48vLED.FlashInterval = 200;
            this.m_48vLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_48vLED.Location = new System.Drawing.Point(9, 18);
            this.m_48vLED.Name = "m_48vLED";
            this.m_48vLED.On = false;
            this.m_48vLED.Size = new System.Drawing.Size(24, 24);
            this.m_48vLED.TabIndex = 11;
            this.m_48vLED.Use3DBevel = true;
            // 
            // m_3v3Vlabel
            // 
            this.m_3v3Vlabel.AutoSize = true;
            this.m_3v3Vlabel.BackColor = System.Drawing.Color.Black;
            this.m_3v3Vlabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_3v3Vlabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_3v3Vlabel.Location = new System.Drawing.Point(378, 23);
            this.m_3v3Vlabel.Name = "m_3v3Vlabel";
            this.m_3v3Vlabel.Size = new System.Drawing.Size(31, 15);
            this.m_3v3Vlabel.TabIndex = 9;
            this.m_3v3Vlabel.Text = "3.3V";
            // 
            // m_5Vlabel
            // 
            this.m_5Vlabel.AutoSize = true;
            this.m_5Vlabel.BackColor = System.Drawing.Color.Black;
            this.m_5Vlabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_5Vlabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_5Vlabel.Location = new System.Drawing.Point(266, 23);
            this.m_5Vlabel.Name = "m_5Vlabel";
            this.m_5Vlabel.Size = new System.Drawing.Size(21, 15);
            this.m_5Vlabel.TabIndex = 9;
            this.m_5Vlabel.Text = "5V";
            // 
            // m_48VLabel
            // 
            this.m_48VLabel.AutoSize = true;
            this.m_48VLabel.BackColor = System.Drawing.Color.Black;
            this.m_48VLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_48VLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_48VLabel.Location = new System.Drawing.Point(31, 23);
            this.m_48VLabel.Name = "m_48VLabel";
            this.m_48VLabel.Size = new System.Drawing.Size(28, 15);
            this.m_48VLabel.TabIndex = 9;
            this.m_48VLabel.Text = "48V";
            // 
            // m_24Vlabel
            // 
            this.m_24Vlabel.AutoSize = true;
            this.m_24Vlabel.BackColor = System.Drawing.Color.Black;
            this.m_24Vlabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_24Vlabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_24Vlabel.Location = new System.Drawing.Point(149, 23);
            this.m_24Vlabel.Name = "m_24Vlabel";
            this.m_24Vlabel.Size = new System.Drawing.Size(28, 15);
            this.m_24Vlabel.TabIndex = 9;
            this.m_24Vlabel.Text = "24V";
            // 
            // m_Tcvr5LED
            // 
            this.m_Tcvr5LED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_Tcvr5LED.Flashing = false;
            this.m_Tcvr5LED.FlashInterval = 200;
            this.m_Tcvr5LED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_Tcvr5LED.Location = new System.Drawing.Point(9, 84);
            this.m_Tcvr5LED.Name = "m_Tcvr5LED";
            this.m_Tcvr5LED.On = false;
            this.m_Tcvr5LED.Size = new System.Drawing.Size(24, 24);
            this.m_Tcvr5LED.TabIndex = 19;
            this.m_Tcvr5LED.Use3DBevel = true;
            // 
            // m_Tcvr4LED
            // 
            this.m_Tcvr4LED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_Tcvr4LED.Flashing = false;
            this.m_Tcvr4LED.FlashInterval = 200;
            this.m_Tcvr4LED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_Tcvr4LED.Location = new System.Drawing.Point(9, 50);
            this.m_Tcvr4LED.Name = "m_Tcvr4LED";
            this.m_Tcvr4LED.On = false;
            this.m_Tcvr4LED.Size = new System.Drawing.Size(24, 24);
            this.m_Tcvr4LED.TabIndex = 20;
            this.m_Tcvr4LED.Use3DBevel = true;
            // 
            // m_Tcvr3LED
            // 
            this.m_Tcvr3LED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_Tcvr3LED.Flashing = false;
            this.m_Tcvr3LED.FlashInterval = 200;
            this.m_Tcvr3LED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_Tcvr3LED.Location = new System.Drawing.Point(9, 19);
            this.m_Tcvr3LED.Name = "m_Tcvr3LED";
            this.m_Tcvr3LED.On = false;
            this.m_Tcvr3LED.Size = new System.Drawing.Size(24, 24);
            this.m_Tcvr3LED.TabIndex = 22;
            this.m_Tcvr3LED.Use3DBevel = true;
            // 
            // m_TempLED
            // 
            this.m_TempLED.ActiveColour = System.Drawing.Color.LimeGreen;
            this.m_TempLED.Flashing = false;
            this.m_TempLED.FlashInterval = 200;
            this.m_TempLED.InActiveColour = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(50)))), ((int)(((byte)(0)))));
            this.m_TempLED.Location = new System.Drawing.Point(7, 20);
            this.m_TempLED.Name = "m_TempLED";
            this.m_TempLED.On = false;
            this.m_TempLED.Size = new System.Drawing.Size(24, 24);
            this.m_TempLED.TabIndex = 21;
            this.m_TempLED.Use3DBevel = true;
            // 
            // m_TcvrSlot5Label
            // 
            this.m_TcvrSlot5Label.AutoSize = true;
            this.m_TcvrSlot5Label.BackColor = System.Drawing.Color.Black;
            this.m_TcvrSlot5Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TcvrSlot5Label.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TcvrSlot5Label.Location = new System.Drawing.Point(30, 90);
            this.m_TcvrSlot5Label.Name = "m_TcvrSlot5Label";
            this.m_TcvrSlot5Label.Size = new System.Drawing.Size(41, 16);
            this.m_TcvrSlot5Label.TabIndex = 18;
            this.m_TcvrSlot5Label.Text = "Slot 5";
            // 
            // m_TcvrSlot4Label
            // 
            this.m_TcvrSlot4Label.AutoSize = true;
            this.m_TcvrSlot4Label.BackColor = System.Drawing.Color.Black;
            this.m_TcvrSlot4Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TcvrSlot4Label.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TcvrSlot4Label.Location = new System.Drawing.Point(31, 57);
            this.m_TcvrSlot4Label.Name = "m_TcvrSlot4Label";
            this.m_TcvrSlot4Label.Size = new System.Drawing.Size(41, 16);
            this.m_TcvrSlot4Label.TabIndex = 17;
            this.m_TcvrSlot4Label.Text = "Slot 4";
            // 
            // m_TcvrSlot3Label
            // 
            this.m_TcvrSlot3Label.AutoSize = true;
            this.m_TcvrSlot3Label.BackColor = System.Drawing.Color.Black;
            this.m_TcvrSlot3Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TcvrSlot3Label.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TcvrSlot3Label.Location = new System.Drawing.Point(31, 24);
            this.m_TcvrSlot3Label.Name = "m_TcvrSlot3Label";
            this.m_TcvrSlot3Label.Size = new System.Drawing.Size(41, 16);
            this.m_TcvrSlot3Label.TabIndex = 12;
            this.m_TcvrSlot3Label.Text = "Slot 3";
            // 
            // m_TempLabel
            // 
            this.m_TempLabel.AutoSize = true;
            this.m_TempLabel.BackColor = System.Drawing.Color.Black;
            this.m_TempLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TempLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TempLabel.Location = new System.Drawing.Point(31, 25);
            this.m_TempLabel.Name = "m_TempLabel";
            this.m_TempLabel.Size = new System.Drawing.Size(78, 15);
            this.m_TempLabel.TabIndex = 14;
            this.m_TempLabel.Text = "Temperature";
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_TcvrSlot3Label);
            this.standardGroupBox1.Controls.Add(this.m_Tcvr5LED);
            this.standardGroupBox1.Controls.Add(this.m_Tcvr3LED);
            this.standardGroupBox1.Controls.Add(this.m_Tcvr4LED);
            this.standardGroupBox1.Controls.Add(this.m_TcvrSlot5Label);
            this.standardGroupBox1.Controls.Add(this.m_TcvrSlot4Label);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(4, 198);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(417, 116);
            this.standardGroupBox1.TabIndex = 12;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Transceiver power supply status";
            // 
            // standardGroupBox3
            // 
            this.standardGroupBox3.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox3.Controls.Add(this.m_TempLED);
            this.standardGroupBox3.Controls.Add(this.m_TempLabel);
            this.standardGroupBox3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox3.Location = new System.Drawing.Point(4, 320);
            this.standardGroupBox3.Name = "standardGroupBox3";
            this.standardGroupBox3.Size = new System.Drawing.Size(417, 50);
            this.standardGroupBox3.TabIndex = 23;
            this.standardGroupBox3.TabStop = false;
            this.standardGroupBox3.Text = "Environmental status";
            // 
            // NavControllerPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.standardGroupBox3);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Name = "NavControllerPropertyMain";
            this.Size = new System.Drawing.Size(430, 378);
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox2.ResumeLayout(false);
            this.standardGroupBox2.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.standardGroupBox3.ResumeLayout(false);
            this.standardGroupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private Ixmebex.UIControls.StandardLabel m_IPAddressLabel;
        private Ixmebex.UIControls.StandardLabel m_ManagementPortLabel;
        private Ixmebex.UIControls.StandardLabel m_FirmwareLabel;
        private Ixmebex.UIControls.StandardTextBox m_Firmware;
        private Ixmebex.UIControls.NumericBox m_ManagementPort;
        private Ixmebex.UIControls.StandardTextBox m_IPAddress;
        private Ixmebex.UIControls.StandardTextBox m_Name;
        private Ixmebex.UIControls.StandardLabel m_NameLabel;
        private Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private Ixmebex.UIControls.Led m_48vLED;
        private Ixmebex.UIControls.StandardLabel m_3v3Vlabel;
        private Ixmebex.UIControls.StandardLabel m_48VLabel;
        private Ixmebex.UIControls.StandardLabel m_24Vlabel;
        private Ixmebex.UIControls.Led m_Tcvr5LED;
        private Ixmebex.UIControls.Led m_Tcvr4LED;
        private Ixmebex.UIControls.Led m_Tcvr3LED;
        private Ixmebex.UIControls.Led m_TempLED;
        private Ixmebex.UIControls.StandardLabel m_TcvrSlot5Label;
        private Ixmebex.UIControls.StandardLabel m_TcvrSlot4Label;
        private Ixmebex.UIControls.StandardLabel m_TcvrSlot3Label;
        private Ixmebex.UIControls.StandardLabel m_TempLabel;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox3;
        private Ixmebex.UIControls.Led m_3v3LED;
        private Ixmebex.UIControls.Led m_5vLED;
        private Ixmebex.UIControls.Led m_24vLED;
        private Ixmebex.UIControls.StandardLabel m_5Vlabel;
    }
}
