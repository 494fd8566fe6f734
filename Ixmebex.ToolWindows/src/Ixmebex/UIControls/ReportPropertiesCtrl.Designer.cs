namespace Ixmebex.UIControls {
    partial class ReportPropertiesCtrl {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            this.m_TabControl = new NavTabControl();
            this.m_CommsTabPage = new NavTabPage();
            this.standardLabel1 = new StandardLabel();
            this.m_UDPSettingsGroupbox = new StandardGroupBox();
            this.m_IPv4AddressControl = new IPv4AddressControl();
            this.m_UDPReceivePort = new NumericBox();
            this.m_UDPTransmitPort = new NumericBox();
            this.standardLabel21 = new StandardLabel();
            this.standardLabel14 = new StandardLabel();
            this.m_PortLabel = new StandardLabel();
            this.m_IPAddressLabel = new StandardLabel();
            this.m_RS232SettingsGroupBox = new StandardGroupBox();
            this.standardLabel5 = new StandardLabel();
            this.standardLabel6 = new StandardLabel();
            this.m_AdvancedTabPage = new NavTabPage();
            this.m_SendZeroForBlankFieldsLabel = new StandardLabel();
            this.m_SendZeroForBlankFieldsCheckBox = new StandardCheckBox();
            this.m_SSBOnSubseaVehicleCheckBox = new StandardCheckBox();
            this.m_SSBOnSubseaVehicleLabel = new StandardLabel();
            this.m_UserDefinedIndex = new StandardCheckBox();
            this.m_AllowDuplicateIndexLabel = new StandardLabel();
            this.m_OutputSDLimitDistanceBox = new SimpleDistanceBox();
            this.standardLabel17 = new StandardLabel();
            this.m_SDScaleFactorNumericBox = new NumericBox();
            this.standardLabel7 = new StandardLabel();
            this.m_TelegramCountNumericBox = new NumericBox();
            this.m_InvertRollCheckBox = new StandardCheckBox();
            this.m_InvertPitchCheckBox = new StandardCheckBox();
            this.standardLabel9 = new StandardLabel();
            this.standardLabel16 = new StandardLabel();
            this.m_TelegramSpacingNumericBox = new NumericBox();
            this.standardLabel10 = new StandardLabel();
            this.standardLabel13 = new StandardLabel();
            this.standardLabel12 = new StandardLabel();
            this.m_DefaultsTabPage = new NavTabPage();
            this.m_FrameOfReferenceComboBox = new OutputTelegramFrameOfReferenceComboBox();
            this.standardLabel4 = new StandardLabel();
            this.m_sourceLabel = new StandardLabel();
            this.m_orientationLabel = new StandardLabel();
            this.m_frameOfRefenceLabel = new StandardLabel();
            this.standardLabel15 = new StandardLabel();
            this.standardLabel11 = new StandardLabel();
            this.standardLabel8 = new StandardLabel();
            this.roundedTabDrawer1 = new RoundedTabDrawer();
            this.m_TelegramNameTextBox = new StandardTextBox();
            this.standardLabel2 = new StandardLabel();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_OrientationComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost6 = new System.Windows.Forms.Integration.ElementHost();
            this.m_SourceComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TabControl.SuspendLayout();
            this.m_CommsTabPage.SuspendLayout();
            this.m_UDPSettingsGroupbox.SuspendLayout();
            this.m_RS232SettingsGroupBox.SuspendLayout();
            this.m_AdvancedTabPage.SuspendLayout();
            this.m_DefaultsTabPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TabControl
            // 
            this.m_TabControl.ActiveColor = System.Drawing.Color.Black;
            this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TabControl.BackColor = System.Drawing.Color.Black;
            this.m_TabControl.BorderColor = System.Drawing.Color.Transparent;
            this.m_TabControl.Controls.Add(this.m_CommsTabPage);
            this.m_TabControl.Controls.Add(this.m_AdvancedTabPage);
            this.m_TabControl.Controls.Add(this.m_DefaultsTabPage);
            this.m_TabControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TabControl.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TabControl.HighlightColor = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(127)))), ((int)(((byte)(127)))));
            this.m_TabControl.ImageIndex = -1;
            this.m_TabControl.ImageList = null;
            this.m_TabControl.InactiveColor = System.Drawing.Color.Black;
            this.m_TabControl.Location = new System.Drawing.Point(0, 50);
            this.m_TabControl.Name = "m_TabControl";
            this.m_TabControl.ScrollButtonStyle = NavScrollButtonStyle.Always;
            this.m_TabControl.SelectedIndex = 0;
            this.m_TabControl.SelectedTab = this.m_CommsTabPage;
            this.m_TabControl.ShadowColor = System.Drawing.Color.FromArgb(((int)(((byte)(80)))), ((int)(((byte)(80)))), ((int)(((byte)(80)))));
            this.m_TabControl.Size = new System.Drawing.Size(281, 339);
            this.m_TabControl.TabDock = System.Windows.Forms.DockStyle.Top;
            this.m_TabControl.TabDrawer = this.roundedTabDrawer1;
            this.m_TabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TabControl.TabIndex = 16;
            this.m_TabControl.Text = "navTabControl1";
            // 
            // m_CommsTabPage
            // 
            this.m_CommsTabPage.Controls.Add(this.m_UDPSettingsGroupbox);
            this.m_CommsTabPage.Controls.Add(this.m_RS232SettingsGroupBox);
            this.m_CommsTabPage.Controls.Add(this.standardLabel1);
            this.m_CommsTabPage.Controls.Add(this.elementHost2);
            this.m_CommsTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_CommsTabPage.ImageIndex = -1;
            this.m_CommsTabPage.Location = new System.Drawing.Point(4, 36);
            this.m_CommsTabPage.Name = "m_CommsTabPage";
            this.m_CommsTabPage.Size = new System.Drawing.Size(273, 299);
            this.m_CommsTabPage.TabIndex = 0;
            this.m_CommsTabPage.Text = "Comms";
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(82, 14);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(29, 15);
            this.standardLabel1.TabIndex = 3;
            this.standardLabel1.Text = "Port";
            // 
            // m_UDPSettingsGroupbox
            // 
            this.m_UDPSettingsGroupbox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_UDPSettingsGroupbox.BackColor = System.Drawing.Color.Black;
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPv4AddressControl);
            this.m_UDPSettingsGroupbox.Controls.Add(this.elementHost1);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPReceivePort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPTransmitPort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel21);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel14);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_PortLabel);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPAddressLabel);
            this.m_UDPSettingsGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPSettingsGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(6, 44);
            this.m_UDPSettingsGroupbox.Name = "m_UDPSettingsGroupbox";
            this.m_UDPSettingsGroupbox.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.m_UDPSettingsGroupbox.Size = new System.Drawing.Size(260, 252);
            this.m_UDPSettingsGroupbox.TabIndex = 14;
            this.m_UDPSettingsGroupbox.TabStop = false;
            this.m_UDPSettingsGroupbox.Text = "UDP  Settings";
            this.m_UDPSettingsGroupbox.Visible = false;
            // 
            // m_IPv4AddressControl
            // 
            this.m_IPv4AddressControl.AutoSize = true;
            this.m_IPv4AddressControl.BackColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IPv4AddressControl.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IPv4AddressControl.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.HighlightOnUserModify = true;
            this.m_IPv4AddressControl.IPAddress = System.Net.IPAddress.Any;
            this.m_IPv4AddressControl.IPAddressString = "0.0.0.0";
            this.m_IPv4AddressControl.Location = new System.Drawing.Point(75, 56);
            this.m_IPv4AddressControl.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.Name = "m_IPv4AddressControl";
            this.m_IPv4AddressControl.ReadOnly = false;
            this.m_IPv4AddressControl.Size = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.TabIndex = 27;
            this.m_IPv4AddressControl.UserModified = false;
            this.m_IPv4AddressControl.Valid = true;
            // 
            // m_UDPReceivePort
            // 
            this.m_UDPReceivePort.AllowNegative = true;
            this.m_UDPReceivePort.BackColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UDPReceivePort.DecimalPlaces = ((uint)(0u));
            this.m_UDPReceivePort.Enabled = false;
            this.m_UDPReceivePort.FireUACChangeEventOnUpdate = false;
            this.m_UDPReceivePort.Font = new System.Drawing.Font("Arial", 12F);
            this.m_UDPReceivePort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_UDPReceivePort.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UDPReceivePort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.HighlightOnUserModify = true;
            this.m_UDPReceivePort.Increment = 1D;
            this.m_UDPReceivePort.InvalidValue = "";
            this.m_UDPReceivePort.Location = new System.Drawing.Point(75, 126);
            this.m_UDPReceivePort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPReceivePort.MaxValue = 65535D;
            this.m_UDPReceivePort.MinValue = 0D;
            this.m_UDPReceivePort.Name = "m_UDPReceivePort";
            this.m_UDPReceivePort.Size = new System.Drawing.Size(76, 26);
            this.m_UDPReceivePort.TabIndex = 16;
            this.m_UDPReceivePort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UDPReceivePort.UnitType = UnitType.None;
            this.m_UDPReceivePort.UnitValue = UnitValue.None;
            this.m_UDPReceivePort.UserModified = false;
            this.m_UDPReceivePort.Valid = false;
            this.m_UDPReceivePort.Value = double.NaN;
            this.m_UDPReceivePort.Visible = false;
            this.m_UDPReceivePort.WordWrap = false;
            // 
            // m_UDPTransmitPort
            // 
            this.m_UDPTransmitPort.AllowNegative = true;
            this.m_UDPTransmitPort.BackColor = System.Drawing.Color.Black;
            this.m_UDPTransmitPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UDPTransmitPort.DecimalPlaces = ((uint)(0u));
            this.m_UDPTransmitPort.FireUACChangeEventOnUpdate = false;
            this.m_UDPTransmitPort.Font = new System.Drawing.Font("Arial", 12F);
            this.m_UDPTransmitPort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_UDPTransmitPort.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UDPTransmitPort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPTransmitPort.HighlightOnUserModify = true;
            this.m_UDPTransmitPort.Increment = 1D;
            this.m_UDPTransmitPort.InvalidValue = "";
            this.m_UDPTransmitPort.Location = new System.Drawing.Point(75, 90);
            this.m_UDPTransmitPort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPTransmitPort.MaxValue = 65535D;
            this.m_UDPTransmitPort.MinValue = 0D;
            this.m_UDPTransmitPort.Name = "m_UDPTransmitPort";
            this.m_UDPTransmitPort.Size = new System.Drawing.Size(76, 26);
            this.m_UDPTransmitPort.TabIndex = 16;
            this.m_UDPTransmitPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UDPTransmitPort.UnitType = UnitType.None;
            this.m_UDPTransmitPort.UnitValue = UnitValue.None;
            this.m_UDPTransmitPort.UserModified = false;
            this.m_UDPTransmitPort.Valid = false;
            this.m_UDPTransmitPort.Value = double.NaN;
            this.m_UDPTransmitPort.WordWrap = false;
            // 
            // standardLabel21
            // 
            this.standardLabel21.AutoSize = true;
            this.standardLabel21.BackColor = System.Drawing.Color.Black;
            this.standardLabel21.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel21.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel21.Location = new System.Drawing.Point(22, 132);
            this.standardLabel21.Name = "standardLabel21";
            this.standardLabel21.Size = new System.Drawing.Size(47, 15);
            this.standardLabel21.TabIndex = 26;
            this.standardLabel21.Text = "Rx Port";
            this.standardLabel21.Visible = false;
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(28, 26);
            this.standardLabel14.Name = "standardLabel14";
            this.standardLabel14.Size = new System.Drawing.Size(39, 15);
            this.standardLabel14.TabIndex = 18;
            this.standardLabel14.Text = "Mode";
            // 
            // m_PortLabel
            // 
            this.m_PortLabel.AutoSize = true;
            this.m_PortLabel.BackColor = System.Drawing.Color.Black;
            this.m_PortLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_PortLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PortLabel.Location = new System.Drawing.Point(22, 96);
            this.m_PortLabel.Name = "m_PortLabel";
            this.m_PortLabel.Size = new System.Drawing.Size(45, 15);
            this.m_PortLabel.TabIndex = 12;
            this.m_PortLabel.Text = "Tx Port";
            // 
            // m_IPAddressLabel
            // 
            this.m_IPAddressLabel.AutoSize = true;
            this.m_IPAddressLabel.BackColor = System.Drawing.Color.Black;
            this.m_IPAddressLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_IPAddressLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_IPAddressLabel.Location = new System.Drawing.Point(4, 61);
            this.m_IPAddressLabel.Name = "m_IPAddressLabel";
            this.m_IPAddressLabel.Size = new System.Drawing.Size(65, 15);
            this.m_IPAddressLabel.TabIndex = 11;
            this.m_IPAddressLabel.Text = "IP Address";
            // 
            // m_RS232SettingsGroupBox
            // 
            this.m_RS232SettingsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_RS232SettingsGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232SettingsGroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232SettingsGroupBox.Controls.Add(this.elementHost4);
            this.m_RS232SettingsGroupBox.Controls.Add(this.elementHost3);
            this.m_RS232SettingsGroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232SettingsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232SettingsGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232SettingsGroupBox.Location = new System.Drawing.Point(6, 44);
            this.m_RS232SettingsGroupBox.Name = "m_RS232SettingsGroupBox";
            this.m_RS232SettingsGroupBox.Size = new System.Drawing.Size(260, 252);
            this.m_RS232SettingsGroupBox.TabIndex = 15;
            this.m_RS232SettingsGroupBox.TabStop = false;
            this.m_RS232SettingsGroupBox.Text = "RS232 Settings";
            // 
            // standardLabel5
            // 
            this.standardLabel5.AutoSize = true;
            this.standardLabel5.BackColor = System.Drawing.Color.Black;
            this.standardLabel5.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel5.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel5.Location = new System.Drawing.Point(10, 65);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(96, 15);
            this.standardLabel5.TabIndex = 7;
            this.standardLabel5.Text = "Data-Parity-Stop";
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(41, 27);
            this.standardLabel6.Name = "standardLabel6";
            this.standardLabel6.Size = new System.Drawing.Size(65, 15);
            this.standardLabel6.TabIndex = 4;
            this.standardLabel6.Text = "Baud Rate";
            // 
            // m_AdvancedTabPage
            // 
            this.m_AdvancedTabPage.Controls.Add(this.m_SendZeroForBlankFieldsLabel);
            this.m_AdvancedTabPage.Controls.Add(this.m_SendZeroForBlankFieldsCheckBox);
            this.m_AdvancedTabPage.Controls.Add(this.m_SSBOnSubseaVehicleCheckBox);
            this.m_AdvancedTabPage.Controls.Add(this.m_SSBOnSubseaVehicleLabel);
            this.m_AdvancedTabPage.Controls.Add(this.m_UserDefinedIndex);
            this.m_AdvancedTabPage.Controls.Add(this.m_AllowDuplicateIndexLabel);
            this.m_AdvancedTabPage.Controls.Add(this.m_OutputSDLimitDistanceBox);
            this.m_AdvancedTabPage.Controls.Add(this.standardLabel17);
            this.m_AdvancedTabPage.Controls.Add(this.m_SDScaleFactorNumericBox);
            this.m_AdvancedTabPage.Controls.Add(this.standardLabel7);
            this.m_AdvancedTabPage.Controls.Add(this.m_TelegramCountNumericBox);
            this.m_AdvancedTabPage.Controls.Add(this.m_InvertRollCheckBox);
            this.m_AdvancedTabPage.Controls.Add(this.m_InvertPitchCheckBox);
            this.m_AdvancedTabPage.Controls.Add(this.standardLabel9);
            this.m_AdvancedTabPage.Controls.Add(this.standardLabel16);
            this.m_AdvancedTabPage.Controls.Add(this.m_TelegramSpacingNumericBox);
            this.m_AdvancedTabPage.Controls.Add(this.standardLabel10);
            this.m_AdvancedTabPage.Controls.Add(this.standardLabel13);
            this.m_AdvancedTabPage.Controls.Add(this.standardLabel12);
            this.m_AdvancedTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_AdvancedTabPage.ImageIndex = -1;
            this.m_AdvancedTabPage.Location = new System.Drawing.Point(4, 36);
            this.m_AdvancedTabPage.Name = "m_AdvancedTabPage";
            this.m_AdvancedTabPage.Size = new System.Drawing.Size(273, 299);
            this.m_AdvancedTabPage.TabIndex = 1;
            this.m_AdvancedTabPage.Text = "Advanced";
            // 
            // m_SendZeroForBlankFieldsLabel
            // 
            this.m_SendZeroForBlankFieldsLabel.AutoSize = true;
            this.m_SendZeroForBlankFieldsLabel.BackColor = System.Drawing.Color.Black;
            this.m_SendZeroForBlankFieldsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SendZeroForBlankFieldsLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SendZeroForBlankFieldsLabel.Location = new System.Drawing.Point(15, 241);
            this.m_SendZeroForBlankFieldsLabel.Name = "m_SendZeroForBlankFieldsLabel";
            this.m_SendZeroForBlankFieldsLabel.Size = new System.Drawing.Size(145, 15);
            this.m_SendZeroForBlankFieldsLabel.TabIndex = 22;
            this.m_SendZeroForBlankFieldsLabel.Text = "Send 0.00 for blank fields";
            this.m_SendZeroForBlankFieldsLabel.Visible = false;
            // 
            // m_SendZeroForBlankFieldsCheckBox
            // 
            this.m_SendZeroForBlankFieldsCheckBox.AutoSize = true;
            this.m_SendZeroForBlankFieldsCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_SendZeroForBlankFieldsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SendZeroForBlankFieldsCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SendZeroForBlankFieldsCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SendZeroForBlankFieldsCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SendZeroForBlankFieldsCheckBox.HighlightOnUserModify = true;
            this.m_SendZeroForBlankFieldsCheckBox.Location = new System.Drawing.Point(168, 239);
            this.m_SendZeroForBlankFieldsCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SendZeroForBlankFieldsCheckBox.Name = "m_SendZeroForBlankFieldsCheckBox";
            this.m_SendZeroForBlankFieldsCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_SendZeroForBlankFieldsCheckBox.Size = new System.Drawing.Size(21, 20);
            this.m_SendZeroForBlankFieldsCheckBox.TabIndex = 21;
            this.m_SendZeroForBlankFieldsCheckBox.UserModified = false;
            this.m_SendZeroForBlankFieldsCheckBox.UseVisualStyleBackColor = true;
            this.m_SendZeroForBlankFieldsCheckBox.Visible = false;
            // 
            // m_SSBOnSubseaVehicleCheckBox
            // 
            this.m_SSBOnSubseaVehicleCheckBox.AutoSize = true;
            this.m_SSBOnSubseaVehicleCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_SSBOnSubseaVehicleCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SSBOnSubseaVehicleCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SSBOnSubseaVehicleCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SSBOnSubseaVehicleCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SSBOnSubseaVehicleCheckBox.HighlightOnUserModify = true;
            this.m_SSBOnSubseaVehicleCheckBox.Location = new System.Drawing.Point(168, 239);
            this.m_SSBOnSubseaVehicleCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SSBOnSubseaVehicleCheckBox.Name = "m_SSBOnSubseaVehicleCheckBox";
            this.m_SSBOnSubseaVehicleCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_SSBOnSubseaVehicleCheckBox.Size = new System.Drawing.Size(21, 20);
            this.m_SSBOnSubseaVehicleCheckBox.TabIndex = 20;
            this.m_SSBOnSubseaVehicleCheckBox.UserModified = false;
            this.m_SSBOnSubseaVehicleCheckBox.UseVisualStyleBackColor = true;
            this.m_SSBOnSubseaVehicleCheckBox.Visible = false;
            // 
            // m_SSBOnSubseaVehicleLabel
            // 
            this.m_SSBOnSubseaVehicleLabel.AutoSize = true;
            this.m_SSBOnSubseaVehicleLabel.BackColor = System.Drawing.Color.Black;
            this.m_SSBOnSubseaVehicleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SSBOnSubseaVehicleLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SSBOnSubseaVehicleLabel.Location = new System.Drawing.Point(3, 241);
            this.m_SSBOnSubseaVehicleLabel.Name = "m_SSBOnSubseaVehicleLabel";
            this.m_SSBOnSubseaVehicleLabel.Size = new System.Drawing.Size(157, 15);
            this.m_SSBOnSubseaVehicleLabel.TabIndex = 19;
            this.m_SSBOnSubseaVehicleLabel.Text = "Use SSB for subsea vehicle";
            this.m_SSBOnSubseaVehicleLabel.Visible = false;
            // 
            // m_UserDefinedIndex
            // 
            this.m_UserDefinedIndex.AutoSize = true;
            this.m_UserDefinedIndex.BackColor = System.Drawing.Color.Black;
            this.m_UserDefinedIndex.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UserDefinedIndex.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UserDefinedIndex.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UserDefinedIndex.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UserDefinedIndex.HighlightOnUserModify = true;
            this.m_UserDefinedIndex.Location = new System.Drawing.Point(168, 214);
            this.m_UserDefinedIndex.Margin = new System.Windows.Forms.Padding(5);
            this.m_UserDefinedIndex.Name = "m_UserDefinedIndex";
            this.m_UserDefinedIndex.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_UserDefinedIndex.Size = new System.Drawing.Size(21, 20);
            this.m_UserDefinedIndex.TabIndex = 18;
            this.m_UserDefinedIndex.UserModified = false;
            this.m_UserDefinedIndex.UseVisualStyleBackColor = true;
            // 
            // m_AllowDuplicateIndexLabel
            // 
            this.m_AllowDuplicateIndexLabel.AutoSize = true;
            this.m_AllowDuplicateIndexLabel.BackColor = System.Drawing.Color.Black;
            this.m_AllowDuplicateIndexLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AllowDuplicateIndexLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AllowDuplicateIndexLabel.Location = new System.Drawing.Point(29, 216);
            this.m_AllowDuplicateIndexLabel.Name = "m_AllowDuplicateIndexLabel";
            this.m_AllowDuplicateIndexLabel.Size = new System.Drawing.Size(131, 15);
            this.m_AllowDuplicateIndexLabel.TabIndex = 17;
            this.m_AllowDuplicateIndexLabel.Text = "Allow duplicate indices";
            // 
            // m_OutputSDLimitDistanceBox
            // 
            this.m_OutputSDLimitDistanceBox.AutoSize = true;
            this.m_OutputSDLimitDistanceBox.BackColor = System.Drawing.Color.Black;
            this.m_OutputSDLimitDistanceBox.DecimalPlaces = ((uint)(2u));
            this.m_OutputSDLimitDistanceBox.Distance = double.NaN;
            this.m_OutputSDLimitDistanceBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_OutputSDLimitDistanceBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_OutputSDLimitDistanceBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_OutputSDLimitDistanceBox.HighlightOnUserModify = true;
            this.m_OutputSDLimitDistanceBox.Location = new System.Drawing.Point(168, 94);
            this.m_OutputSDLimitDistanceBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_OutputSDLimitDistanceBox.MaxValue = 10000000D;
            this.m_OutputSDLimitDistanceBox.MinValue = -10000000D;
            this.m_OutputSDLimitDistanceBox.Name = "m_OutputSDLimitDistanceBox";
            this.m_OutputSDLimitDistanceBox.ReadOnly = false;
            this.m_OutputSDLimitDistanceBox.Size = new System.Drawing.Size(106, 26);
            this.m_OutputSDLimitDistanceBox.TabIndex = 16;
            this.m_OutputSDLimitDistanceBox.UserModified = false;
            this.m_OutputSDLimitDistanceBox.Valid = false;
            // 
            // standardLabel17
            // 
            this.standardLabel17.AutoSize = true;
            this.standardLabel17.BackColor = System.Drawing.Color.Black;
            this.standardLabel17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel17.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel17.Location = new System.Drawing.Point(55, 136);
            this.standardLabel17.Name = "standardLabel17";
            this.standardLabel17.Size = new System.Drawing.Size(105, 15);
            this.standardLabel17.TabIndex = 15;
            this.standardLabel17.Text = "Error Scale Factor";
            // 
            // m_SDScaleFactorNumericBox
            // 
            this.m_SDScaleFactorNumericBox.AllowNegative = true;
            this.m_SDScaleFactorNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_SDScaleFactorNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_SDScaleFactorNumericBox.DecimalPlaces = ((uint)(2u));
            this.m_SDScaleFactorNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_SDScaleFactorNumericBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_SDScaleFactorNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_SDScaleFactorNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_SDScaleFactorNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SDScaleFactorNumericBox.HighlightOnUserModify = true;
            this.m_SDScaleFactorNumericBox.Increment = 1D;
            this.m_SDScaleFactorNumericBox.InvalidValue = "";
            this.m_SDScaleFactorNumericBox.Location = new System.Drawing.Point(168, 130);
            this.m_SDScaleFactorNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_SDScaleFactorNumericBox.MaxValue = 1E+18D;
            this.m_SDScaleFactorNumericBox.MinValue = 0D;
            this.m_SDScaleFactorNumericBox.Name = "m_SDScaleFactorNumericBox";
            this.m_SDScaleFactorNumericBox.Size = new System.Drawing.Size(77, 26);
            this.m_SDScaleFactorNumericBox.TabIndex = 14;
            this.m_SDScaleFactorNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_SDScaleFactorNumericBox.UnitType = UnitType.None;
            this.m_SDScaleFactorNumericBox.UnitValue = UnitValue.None;
            this.m_SDScaleFactorNumericBox.UserModified = false;
            this.m_SDScaleFactorNumericBox.Valid = false;
            this.m_SDScaleFactorNumericBox.Value = double.NaN;
            this.m_SDScaleFactorNumericBox.WordWrap = false;
            // 
            // standardLabel7
            // 
            this.standardLabel7.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel7.AutoSize = true;
            this.standardLabel7.BackColor = System.Drawing.Color.Black;
            this.standardLabel7.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel7.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel7.Location = new System.Drawing.Point(18, 269);
            this.standardLabel7.Name = "standardLabel7";
            this.standardLabel7.Size = new System.Drawing.Size(201, 15);
            this.standardLabel7.TabIndex = 5;
            this.standardLabel7.Text = "* Applies to Ship/Rig telegrams only";
            // 
            // m_TelegramCountNumericBox
            // 
            this.m_TelegramCountNumericBox.AllowNegative = true;
            this.m_TelegramCountNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_TelegramCountNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TelegramCountNumericBox.DecimalPlaces = ((uint)(0u));
            this.m_TelegramCountNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_TelegramCountNumericBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TelegramCountNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TelegramCountNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TelegramCountNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TelegramCountNumericBox.HighlightOnUserModify = true;
            this.m_TelegramCountNumericBox.Increment = 1D;
            this.m_TelegramCountNumericBox.InvalidValue = "";
            this.m_TelegramCountNumericBox.Location = new System.Drawing.Point(168, 56);
            this.m_TelegramCountNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_TelegramCountNumericBox.MaxValue = 5D;
            this.m_TelegramCountNumericBox.MinValue = 0D;
            this.m_TelegramCountNumericBox.Name = "m_TelegramCountNumericBox";
            this.m_TelegramCountNumericBox.Size = new System.Drawing.Size(77, 26);
            this.m_TelegramCountNumericBox.TabIndex = 0;
            this.m_TelegramCountNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TelegramCountNumericBox.UnitType = UnitType.None;
            this.m_TelegramCountNumericBox.UnitValue = UnitValue.None;
            this.m_TelegramCountNumericBox.UserModified = false;
            this.m_TelegramCountNumericBox.Valid = false;
            this.m_TelegramCountNumericBox.Value = double.NaN;
            this.m_TelegramCountNumericBox.WordWrap = false;
            // 
            // m_InvertRollCheckBox
            // 
            this.m_InvertRollCheckBox.AutoSize = true;
            this.m_InvertRollCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_InvertRollCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_InvertRollCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_InvertRollCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_InvertRollCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_InvertRollCheckBox.HighlightOnUserModify = true;
            this.m_InvertRollCheckBox.Location = new System.Drawing.Point(168, 189);
            this.m_InvertRollCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_InvertRollCheckBox.Name = "m_InvertRollCheckBox";
            this.m_InvertRollCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_InvertRollCheckBox.Size = new System.Drawing.Size(47, 20);
            this.m_InvertRollCheckBox.TabIndex = 13;
            this.m_InvertRollCheckBox.Text = "Roll";
            this.m_InvertRollCheckBox.UserModified = false;
            this.m_InvertRollCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_InvertPitchCheckBox
            // 
            this.m_InvertPitchCheckBox.AutoSize = true;
            this.m_InvertPitchCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_InvertPitchCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_InvertPitchCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_InvertPitchCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_InvertPitchCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_InvertPitchCheckBox.HighlightOnUserModify = true;
            this.m_InvertPitchCheckBox.Location = new System.Drawing.Point(168, 163);
            this.m_InvertPitchCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_InvertPitchCheckBox.Name = "m_InvertPitchCheckBox";
            this.m_InvertPitchCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_InvertPitchCheckBox.Size = new System.Drawing.Size(53, 20);
            this.m_InvertPitchCheckBox.TabIndex = 12;
            this.m_InvertPitchCheckBox.Text = "Pitch";
            this.m_InvertPitchCheckBox.UserModified = false;
            this.m_InvertPitchCheckBox.UseVisualStyleBackColor = true;
            // 
            // standardLabel9
            // 
            this.standardLabel9.AutoSize = true;
            this.standardLabel9.BackColor = System.Drawing.Color.Black;
            this.standardLabel9.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel9.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel9.Location = new System.Drawing.Point(108, 22);
            this.standardLabel9.Name = "standardLabel9";
            this.standardLabel9.Size = new System.Drawing.Size(52, 15);
            this.standardLabel9.TabIndex = 3;
            this.standardLabel9.Text = "Spacing";
            // 
            // standardLabel16
            // 
            this.standardLabel16.AutoSize = true;
            this.standardLabel16.BackColor = System.Drawing.Color.Black;
            this.standardLabel16.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel16.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel16.Location = new System.Drawing.Point(247, 22);
            this.standardLabel16.Name = "standardLabel16";
            this.standardLabel16.Size = new System.Drawing.Size(24, 15);
            this.standardLabel16.TabIndex = 5;
            this.standardLabel16.Text = "ms";
            // 
            // m_TelegramSpacingNumericBox
            // 
            this.m_TelegramSpacingNumericBox.AllowNegative = true;
            this.m_TelegramSpacingNumericBox.BackColor = System.Drawing.Color.Black;
            this.m_TelegramSpacingNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TelegramSpacingNumericBox.DecimalPlaces = ((uint)(0u));
            this.m_TelegramSpacingNumericBox.FireUACChangeEventOnUpdate = false;
            this.m_TelegramSpacingNumericBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TelegramSpacingNumericBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TelegramSpacingNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TelegramSpacingNumericBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TelegramSpacingNumericBox.HighlightOnUserModify = true;
            this.m_TelegramSpacingNumericBox.Increment = 1D;
            this.m_TelegramSpacingNumericBox.InvalidValue = "";
            this.m_TelegramSpacingNumericBox.Location = new System.Drawing.Point(168, 16);
            this.m_TelegramSpacingNumericBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_TelegramSpacingNumericBox.MaxValue = 500D;
            this.m_TelegramSpacingNumericBox.MinValue = 0D;
            this.m_TelegramSpacingNumericBox.Name = "m_TelegramSpacingNumericBox";
            this.m_TelegramSpacingNumericBox.Size = new System.Drawing.Size(77, 26);
            this.m_TelegramSpacingNumericBox.TabIndex = 1;
            this.m_TelegramSpacingNumericBox.Text = "0";
            this.m_TelegramSpacingNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_TelegramSpacingNumericBox.UnitType = UnitType.None;
            this.m_TelegramSpacingNumericBox.UnitValue = UnitValue.None;
            this.m_TelegramSpacingNumericBox.UserModified = false;
            this.m_TelegramSpacingNumericBox.Valid = true;
            this.m_TelegramSpacingNumericBox.Value = 0D;
            this.m_TelegramSpacingNumericBox.WordWrap = false;
            // 
            // standardLabel10
            // 
            this.standardLabel10.AutoSize = true;
            this.standardLabel10.BackColor = System.Drawing.Color.Black;
            this.standardLabel10.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel10.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel10.Location = new System.Drawing.Point(40, 60);
            this.standardLabel10.Name = "standardLabel10";
            this.standardLabel10.Size = new System.Drawing.Size(120, 15);
            this.standardLabel10.TabIndex = 2;
            this.standardLabel10.Text = "Max. Repeat Count *";
            // 
            // standardLabel13
            // 
            this.standardLabel13.AutoSize = true;
            this.standardLabel13.BackColor = System.Drawing.Color.Black;
            this.standardLabel13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel13.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel13.Location = new System.Drawing.Point(124, 165);
            this.standardLabel13.Name = "standardLabel13";
            this.standardLabel13.Size = new System.Drawing.Size(36, 15);
            this.standardLabel13.TabIndex = 5;
            this.standardLabel13.Text = "Invert";
            // 
            // standardLabel12
            // 
            this.standardLabel12.AutoSize = true;
            this.standardLabel12.BackColor = System.Drawing.Color.Black;
            this.standardLabel12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel12.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel12.Location = new System.Drawing.Point(98, 100);
            this.standardLabel12.Name = "standardLabel12";
            this.standardLabel12.Size = new System.Drawing.Size(62, 15);
            this.standardLabel12.TabIndex = 5;
            this.standardLabel12.Text = "SD Limit *";
            // 
            // m_DefaultsTabPage
            // 
            this.m_DefaultsTabPage.Controls.Add(this.m_FrameOfReferenceComboBox);
            this.m_DefaultsTabPage.Controls.Add(this.elementHost6);
            this.m_DefaultsTabPage.Controls.Add(this.elementHost5);
            this.m_DefaultsTabPage.Controls.Add(this.standardLabel4);
            this.m_DefaultsTabPage.Controls.Add(this.m_sourceLabel);
            this.m_DefaultsTabPage.Controls.Add(this.m_orientationLabel);
            this.m_DefaultsTabPage.Controls.Add(this.m_frameOfRefenceLabel);
            this.m_DefaultsTabPage.Controls.Add(this.standardLabel15);
            this.m_DefaultsTabPage.Controls.Add(this.standardLabel11);
            this.m_DefaultsTabPage.Controls.Add(this.standardLabel8);
            this.m_DefaultsTabPage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_DefaultsTabPage.ImageIndex = -1;
            this.m_DefaultsTabPage.Location = new System.Drawing.Point(4, 36);
            this.m_DefaultsTabPage.Name = "m_DefaultsTabPage";
            this.m_DefaultsTabPage.Size = new System.Drawing.Size(273, 299);
            this.m_DefaultsTabPage.TabIndex = 2;
            this.m_DefaultsTabPage.Text = "Defaults";
            // 
            // m_FrameOfReferenceComboBox
            // 
            this.m_FrameOfReferenceComboBox.BackColor = System.Drawing.Color.Black;
            this.m_FrameOfReferenceComboBox.ExcludedReferenceFrameUID = null;
            this.m_FrameOfReferenceComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_FrameOfReferenceComboBox.ForeColor = System.Drawing.Color.Black;
            this.m_FrameOfReferenceComboBox.FrameOfReferenceTypeFilter = new System.Collections.Generic.List<System.Type>();
            this.m_FrameOfReferenceComboBox.Location = new System.Drawing.Point(133, 88);
            this.m_FrameOfReferenceComboBox.Name = "m_FrameOfReferenceComboBox";
            this.m_FrameOfReferenceComboBox.SelectedFrameOfReference = null;
            this.m_FrameOfReferenceComboBox.Size = new System.Drawing.Size(120, 26);
            this.m_FrameOfReferenceComboBox.TabIndex = 10;
            // 
            // standardLabel4
            // 
            this.standardLabel4.AutoSize = true;
            this.standardLabel4.BackColor = System.Drawing.Color.Black;
            this.standardLabel4.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel4.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel4.Location = new System.Drawing.Point(78, 22);
            this.standardLabel4.Name = "standardLabel4";
            this.standardLabel4.Size = new System.Drawing.Size(161, 15);
            this.standardLabel4.TabIndex = 11;
            this.standardLabel4.Text = "Default settings for beacons.";
            // 
            // m_sourceLabel
            // 
            this.m_sourceLabel.AutoSize = true;
            this.m_sourceLabel.BackColor = System.Drawing.Color.Black;
            this.m_sourceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_sourceLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_sourceLabel.Location = new System.Drawing.Point(74, 167);
            this.m_sourceLabel.Name = "m_sourceLabel";
            this.m_sourceLabel.Size = new System.Drawing.Size(46, 15);
            this.m_sourceLabel.TabIndex = 9;
            this.m_sourceLabel.Text = "Source";
            // 
            // m_orientationLabel
            // 
            this.m_orientationLabel.AutoSize = true;
            this.m_orientationLabel.BackColor = System.Drawing.Color.Black;
            this.m_orientationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_orientationLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_orientationLabel.Location = new System.Drawing.Point(53, 129);
            this.m_orientationLabel.Name = "m_orientationLabel";
            this.m_orientationLabel.Size = new System.Drawing.Size(67, 15);
            this.m_orientationLabel.TabIndex = 7;
            this.m_orientationLabel.Text = "Orientation";
            // 
            // m_frameOfRefenceLabel
            // 
            this.m_frameOfRefenceLabel.AutoSize = true;
            this.m_frameOfRefenceLabel.BackColor = System.Drawing.Color.Black;
            this.m_frameOfRefenceLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_frameOfRefenceLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_frameOfRefenceLabel.Location = new System.Drawing.Point(13, 91);
            this.m_frameOfRefenceLabel.Name = "m_frameOfRefenceLabel";
            this.m_frameOfRefenceLabel.Size = new System.Drawing.Size(107, 15);
            this.m_frameOfRefenceLabel.TabIndex = 5;
            this.m_frameOfRefenceLabel.Text = "Frame Of Refence";
            // 
            // standardLabel15
            // 
            this.standardLabel15.AutoSize = true;
            this.standardLabel15.BackColor = System.Drawing.Color.Black;
            this.standardLabel15.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel15.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel15.Location = new System.Drawing.Point(147, 167);
            this.standardLabel15.Name = "standardLabel15";
            this.standardLabel15.Size = new System.Drawing.Size(89, 15);
            this.standardLabel15.TabIndex = 14;
            this.standardLabel15.Text = "Not applicable.";
            // 
            // standardLabel11
            // 
            this.standardLabel11.AutoSize = true;
            this.standardLabel11.BackColor = System.Drawing.Color.Black;
            this.standardLabel11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel11.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel11.Location = new System.Drawing.Point(147, 129);
            this.standardLabel11.Name = "standardLabel11";
            this.standardLabel11.Size = new System.Drawing.Size(89, 15);
            this.standardLabel11.TabIndex = 13;
            this.standardLabel11.Text = "Not applicable.";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(147, 93);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(89, 15);
            this.standardLabel8.TabIndex = 12;
            this.standardLabel8.Text = "Not applicable.";
            // 
            // m_TelegramNameTextBox
            // 
            this.m_TelegramNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TelegramNameTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_TelegramNameTextBox.BackColor = System.Drawing.Color.Black;
            this.m_TelegramNameTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_TelegramNameTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TelegramNameTextBox.ForeColor = System.Drawing.Color.LightBlue;
            this.m_TelegramNameTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TelegramNameTextBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TelegramNameTextBox.HighlightOnUserModify = true;
            this.m_TelegramNameTextBox.Location = new System.Drawing.Point(75, 9);
            this.m_TelegramNameTextBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_TelegramNameTextBox.MultilineSupportsEnter = false;
            this.m_TelegramNameTextBox.Name = "m_TelegramNameTextBox";
            this.m_TelegramNameTextBox.Size = new System.Drawing.Size(195, 26);
            this.m_TelegramNameTextBox.TabIndex = 15;
            this.m_TelegramNameTextBox.UserModified = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(26, 14);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(41, 15);
            this.standardLabel2.TabIndex = 14;
            this.standardLabel2.Text = "Name";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(75, 22);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(118, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_UDPModeCombobox;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(119, 10);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(118, 26);
            this.elementHost2.TabIndex = 53;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_PortCombo;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(113, 23);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(118, 26);
            this.elementHost3.TabIndex = 53;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_BaudRateCombo;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(113, 62);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(118, 26);
            this.elementHost4.TabIndex = 53;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(133, 126);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(120, 26);
            this.elementHost5.TabIndex = 53;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_OrientationComboBox;
            // 
            // elementHost6
            // 
            this.elementHost6.Location = new System.Drawing.Point(133, 163);
            this.elementHost6.Name = "elementHost6";
            this.elementHost6.Size = new System.Drawing.Size(120, 26);
            this.elementHost6.TabIndex = 53;
            this.elementHost6.Text = "elementHost1";
            this.elementHost6.Child = this.m_SourceComboBox;
            // 
            // ReportPropertiesCtrl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_TabControl);
            this.Controls.Add(this.m_TelegramNameTextBox);
            this.Controls.Add(this.standardLabel2);
            this.Name = "ReportPropertiesCtrl";
            this.Size = new System.Drawing.Size(281, 392);
            this.m_TabControl.ResumeLayout(false);
            this.m_CommsTabPage.ResumeLayout(false);
            this.m_CommsTabPage.PerformLayout();
            this.m_UDPSettingsGroupbox.ResumeLayout(false);
            this.m_UDPSettingsGroupbox.PerformLayout();
            this.m_RS232SettingsGroupBox.ResumeLayout(false);
            this.m_RS232SettingsGroupBox.PerformLayout();
            this.m_AdvancedTabPage.ResumeLayout(false);
            this.m_AdvancedTabPage.PerformLayout();
            this.m_DefaultsTabPage.ResumeLayout(false);
            this.m_DefaultsTabPage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private NavTabControl m_TabControl;
        private NavTabPage m_CommsTabPage;
        private StandardGroupBox m_UDPSettingsGroupbox;
        private StandardLabel standardLabel21;
        private StandardLabel standardLabel14;
        private StandardLabel m_PortLabel;
        private StandardLabel m_IPAddressLabel;
        private StandardLabel standardLabel1;
        private StandardGroupBox m_RS232SettingsGroupBox;
        private StandardLabel standardLabel6;
        private NavTabPage m_AdvancedTabPage;
        private SimpleDistanceBox m_OutputSDLimitDistanceBox;
        private StandardLabel standardLabel17;
        private NumericBox m_SDScaleFactorNumericBox;
        private StandardLabel standardLabel7;
        private NumericBox m_TelegramCountNumericBox;
        private StandardCheckBox m_InvertRollCheckBox;
        private StandardCheckBox m_InvertPitchCheckBox;
        private StandardLabel standardLabel9;
        private StandardLabel standardLabel16;
        private NumericBox m_TelegramSpacingNumericBox;
        private StandardLabel standardLabel10;
        private StandardLabel standardLabel13;
        private StandardLabel standardLabel12;
        private StandardTextBox m_TelegramNameTextBox;
        private StandardLabel standardLabel2;
        private RoundedTabDrawer roundedTabDrawer1;
        private NumericBox m_UDPReceivePort;
        private NumericBox m_UDPTransmitPort;
        private StandardLabel standardLabel5;
        private IPv4AddressControl m_IPv4AddressControl;
        private StandardCheckBox m_UserDefinedIndex;
        private StandardLabel m_AllowDuplicateIndexLabel;
        private StandardCheckBox m_SSBOnSubseaVehicleCheckBox;
        private StandardLabel m_SSBOnSubseaVehicleLabel;
        private NavTabPage m_DefaultsTabPage;
        private StandardLabel m_sourceLabel;
        private StandardLabel m_orientationLabel;
        private StandardLabel m_frameOfRefenceLabel;
        private OutputTelegramFrameOfReferenceComboBox m_FrameOfReferenceComboBox;
        private StandardLabel standardLabel4;
        private StandardLabel standardLabel15;
        private StandardLabel standardLabel11;
        private StandardLabel standardLabel8;
        private StandardLabel m_SendZeroForBlankFieldsLabel;
        private StandardCheckBox m_SendZeroForBlankFieldsCheckBox;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_UDPModeCombobox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost6;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_SourceComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_OrientationComboBox;
    }
}
