/*
 * Edits a remote control device's name, enabled flag and primary data channel, which is either
 * serial or UDP. Device and reference-frame notifications from the property container pull current
 * values into the controls. In a device notification, a null property set reloads the whole
 * channel, while a properties object only updates the enabled box. ApplyChangedUISettings pushes
 * the controls back in a fixed order: the name, then either the serial settings or an encoded UDP
 * string, then the enabled flag, which is queued. The two radio buttons decide which of the two
 * overlapping settings group boxes is visible and which one is applied.
 */
namespace Ixmebex.UIPropertyControls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Net;
    using System.Windows.Forms;

    using Ixmebex.Communication;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.RCDInterface;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.UIControls;
    using Ixmebex.UID;
    using Ixmebex.UI.Controls.Simple;

    /// <summary>
    /// RCD property main control
    /// </summary>
    public class RCDPropertyMain : PropertyBase
    {

        #region Fields

        // Shown in the method InitializeComponent()
        private IContainer components = null;
        /// <summary>
        /// These controls are created and laid out in InitializeComponent. The ProteusCombo boxes
        /// are WPF controls shown inside ElementHost instances.
        /// </summary>
        protected StandardGroupBox m_GeneralGroupBox;
        protected StandardLabel m_NameLabel;
        protected StandardTextBox m_Name;
        protected StandardLabel standardLabel1;
        private StandardGroupBox m_UDPSettingsGroupbox;
        private StandardLabel standardLabel14;
        private StandardLabel m_PortLabel;
        private StandardLabel m_IPAddressLabel;
        private StandardLabel standardLabel2;
        protected NumericBox m_UDPTransmitPort;
        protected NumericBox m_UDPReceivePort;
        private StandardCheckBox m_EnableCheckBox;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private StandardGroupBox m_RS232GroupBox;
        private StandardLabel standardLabel6;
        private StandardLabel standardLabel5;
        private ProteusCombo m_UDPModeCombobox;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        private ProteusCombo m_PortCombo;
        private ProteusCombo m_DataParityStopComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private ProteusCombo m_BaudRateComboBox;
        private StandardRadioButton m_UDPRadioButton;
        private StandardRadioButton m_SerialRadioButton;
        protected StandardLabel standardLabel3;
        private IPv4AddressControl m_IPv4AddressControl;
        protected StandardGroupBox standardGroupBox1;
        protected StandardLabel standardLabel8;

        #endregion

        /// <summary> 
        /// Initialize the control
        /// </summary>
        public RCDPropertyMain()
        {
            // InitializeComponent must run first because every step below touches controls it
            // creates. The values set here replace the designer's, so the transmit port starts at
            // 50001 and the receive port at 50000, the reverse of the designer defaults.
            InitializeComponent();
            SettingDayTimeColorsChanged();

            // The mode list comes from Enum.GetNames, which lists names in order of their values,
            // so a list index equals the enum value when the values run 0, 1, 2 and so on. Index 2
            // selects the third name. The combo is disabled, so the mode is shown but cannot be
            // changed here.
            m_UDPModeCombobox.Clear();
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            m_UDPModeCombobox.SelectedIndex = 2;
            m_UDPModeCombobox.IsEnabled = false;

            m_IPv4AddressControl.IPAddressString = "192.168.179.100";
            m_UDPTransmitPort.Value = 50001;
            m_UDPReceivePort.Value = 50000;

            m_EnableCheckBox.Checked = true;

            // Both settings groups sit at the same location, so only one is shown at a time.
            // Serial is the starting state, matching the serial radio button checked in the
            // designer.
            m_UDPSettingsGroupbox.Visible = false;
            m_RS232GroupBox.Visible = true;

            m_Name.AllowFilePathCharacters = false;
            CanApplyRegardlessOfUILock = true;
        }

        #region Events

        /// <summary>
        /// Respond to a reference frame notification, namely a reference frame having its properties modified
        /// </summary>
        /// <param name="args">Data passed providing details about the changes made</param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame currentReferenceFrame = this.PropertyContainer.LookupReferenceFrame();

            if (currentReferenceFrame == null || args == null)
            {
                return;
            }

            // Only ReferenceFrameName modifications refresh the panel; other changed fields are
            // ignored.
            if (args.ModifiedField.HasFlag(ReferenceFramePropertyField.Name))
            {
                this.UpdateName(this.m_Name, currentReferenceFrame);
            }
        }

        public override void UpdateUIAfterReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs args)
        {
            // A parent change is turned into a name-change notification for the child frame, so
            // reparenting refreshes the name through UpdateUIAfterReferenceFrameChanged.
            ReferenceFrameChangedEventArgs newArgs = new ReferenceFrameChangedEventArgs(args.ChildUID, ReferenceFramePropertyField.Name);
            this.UpdateUIAfterReferenceFrameChanged(newArgs);
        }

        /// <summary>
        /// Check whether the primary data port of the device uses UDP
        /// </summary>
        private Boolean IsCurrentDevicePortUDP(DeviceUID uid)
        {
            // Detection is by name only. The primary data port counts as UDP when its name
            // contains "UDP" as a case-sensitive match. A missing port or a null or empty name
            // gives false, which puts the panel in serial mode.
            Boolean isUDP = false;
            ICommunicationDevice portSettings = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);

            if (portSettings != null)
            {
                String name = portSettings.GetName();

                if (!String.IsNullOrEmpty(name) && name.Contains("UDP"))
                {
                    isUDP = true;
                }
            }

            return isUDP;
        }

        /// <summary>
        /// Respond to a device property changed update
        /// </summary>
        /// <param name="args">Data passed providing details about the changes made</param>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IDevice selectedDevice = this.PropertyContainer.LookupDevice();
            IRCD selectedRCD = selectedDevice as IRCD;

            // The device must be an IRCD; a missing device or any other device type leaves the
            // panel unchanged.
            if (args == null || selectedDevice == null || selectedRCD == null)
            {
                return;
            }

            // A null property set is treated as a request to reload the communication settings
            // from the device rather than as an incremental update.
            if (args.UpdatedDeviceProperties == null)
            {
                // Device setting on the UI
                if(this.IsCurrentDevicePortUDP(selectedDevice.UID))
                {
                    this.m_UDPRadioButton.Checked = true;
                    this.m_SerialRadioButton.Checked = false;
                    // The UDP fields are refreshed only when the port description is non-empty;
                    // otherwise they keep their previous or constructor values.
                    String currentSettings = selectedDevice.DataPort(PortAllocation.Primary);

                    if (!String.IsNullOrEmpty(currentSettings))
                    {
                        this.UpdateUDPSettings(currentSettings);
                    }
                }
                else
                {
                    this.m_SerialRadioButton.Checked = true;
                    this.m_UDPRadioButton.Checked = false;
                }

                // The serial combos are populated in both branches, so switching back to Serial
                // later shows the device's current serial values.
                this.PopulatePrimaryRS232Settings(selectedDevice, this.m_PortCombo, this.m_BaudRateComboBox, this.m_DataParityStopComboBox, false);
            }

            RCDProperties rcdProperties = args.UpdatedDeviceProperties as RCDProperties;

            // The enabled box changes only when the update flags RCDEnabled as modified. A
            // properties object of another type fails the as cast and is ignored.
            if (rcdProperties != null && rcdProperties.ArePropertiesModified(RCDPropertyModified.RCDEnabled))
            {
                this.m_EnableCheckBox.Checked = rcdProperties.RCDEnabled;
            }
        }

        /// <summary>
        /// Respond to a device is online ready update
        /// </summary>
        /// <param name="args">Data passed providing details about the changes made</param>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            IDevice selectedDevice = this.PropertyContainer.LookupDevice();
            IRCD selectedRCD = selectedDevice as IRCD;

            if (args == null || selectedDevice == null || selectedRCD == null)
            {
                return;
            }

            // Unlike the property-changed handler, this reads the enabled flag from a full copy of
            // the device properties and applies it whenever a copy is available.
            RCDProperties rcdProperties = selectedDevice.GetPropertiesCopy() as RCDProperties;

            if (rcdProperties != null)
            {
                this.m_EnableCheckBox.Checked = rcdProperties.RCDEnabled;
            }

            // These reload steps repeat those in UpdateUIAfterDevicePropertyChanged and must be
            // kept in step with them.
            if (args.DeviceProperties == null)
            {
                // Device setting on the UI
                if(this.IsCurrentDevicePortUDP(selectedDevice.UID))
                {
                    this.m_UDPRadioButton.Checked = true;
                    this.m_SerialRadioButton.Checked = false;
                    String currentSettings = selectedDevice.DataPort(PortAllocation.Primary);

                    if (!String.IsNullOrEmpty(currentSettings))
                    {
                        this.UpdateUDPSettings(currentSettings);
                    }
                }
                else
                {
                    this.m_SerialRadioButton.Checked = true;
                    this.m_UDPRadioButton.Checked = false;
                }

                this.PopulatePrimaryRS232Settings(selectedDevice, this.m_PortCombo, this.m_BaudRateComboBox, this.m_DataParityStopComboBox, false);
            }
        }

        public override Boolean ApplyChangedUISettings(Boolean bDontApplyToPhysicalDevice)
        {
            // Returns false and applies nothing, not even the name, when the frame or an IRCD
            // device is missing; otherwise it always returns true.
            IDevice currentDevice = this.PropertyContainer.LookupDevice();
            IReferenceFrame currentReferenceFrame = this.PropertyContainer.LookupReferenceFrame();
            IRCD selectedRCD = currentDevice as IRCD;

            if (currentReferenceFrame == null || currentDevice == null || selectedRCD == null)
            {
                return false;
            }

            String contextInfo = "Change RCD";

            this.ApplyName(this.m_Name, currentReferenceFrame);

            // Only the serial button is read; whenever it is unchecked, the UDP fields are
            // applied.
            if (this.m_SerialRadioButton.Checked)
            {
                this.ApplyPrimaryRS232Settings(currentDevice, this.m_PortCombo, this.m_BaudRateComboBox, this.m_DataParityStopComboBox);
            }
            else
            {
                // Each UDP value is logged under the "Change RCD" context before the channel is
                // assigned, so the log records the attempt even if the assignment throws.
                IPAddress ipAddress = this.m_IPv4AddressControl.IPAddress;
                // The selected index is cast straight to UDPTransferMode, relying on the same
                // index-to-value match used when the list was filled.
                UDPTransferMode transferMode = (UDPTransferMode)this.m_UDPModeCombobox.SelectedIndex;

                // Log the user changes
                m_UserTransactionLog.LogUserTransaction(contextInfo, "UDP mode", this.m_UDPModeCombobox.SelectedItem as String);
                m_UserTransactionLog.LogUserTransaction(contextInfo, "IP Address", ipAddress.ToString());
                m_UserTransactionLog.LogUserTransaction(contextInfo, "UDP transmit port", this.m_UDPTransmitPort.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                m_UserTransactionLog.LogUserTransaction(contextInfo, "UDP receive port", this.m_UDPReceivePort.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The same mode and address go into both the transmit and receive halves; only the
                // ports differ. For example, with mode index 2, Tx 50001 and Rx 50000, both halves
                // carry mode 2 and the one address, with ports 50001 and 50000.
                String udpData = EthernetHelpers.FormatUDPSettings(transferMode, ipAddress.ToString(), (Int32)this.m_UDPTransmitPort.Value,
                                                                   transferMode, ipAddress.ToString(), (Int32)this.m_UDPReceivePort.Value, "");

                m_DeviceProvider.AssignDataChannel(currentDevice.UID, udpData, PortAllocation.Primary);
            }

            // The flag is sent in a fresh default RCDProperties object with only RCDEnabled set,
            // and it is queued rather than applied at once. If no default properties are returned,
            // the flag is not applied.
            RCDProperties rcdProperties = currentDevice.GetDefaultProperties<RCDProperties>();

            if (rcdProperties != null)
            {
                rcdProperties.RCDEnabled = this.m_EnableCheckBox.Checked;
                AddDevicePropertiesToApplyQueue(new List<DeviceProperties>() { rcdProperties });
            }

            return true;
        }

        /// <summary>
        /// Update the UDP settings
        /// </summary>
        /// <param name="sName">communication settings in a string format</param>
        private void UpdateUDPSettings(String sName)
        {
            // Strings not recognised as UDP settings are ignored, and the fields keep their
            // values.
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    // Any exception from decoding or filling the fields is written to the Windows
                    // event log and not rethrown, so a bad string does not escape the notification
                    // handler.
                    UDPSettings udpSettings = EthernetHelpers.DecodeUDPString(sName);

                    // Clean then add string
                    this.m_UDPModeCombobox.Clear();
                    // The list is rebuilt before selecting, so the decoded TransmitMode, cast to
                    // an index, lands on the matching name. Only the transmit mode and address are
                    // shown, since applying writes the same values to both halves.
                    this.m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    this.m_UDPModeCombobox.IsEnabled = false;
                    this.m_UDPModeCombobox.SelectedIndex = (Int32)udpSettings.TransmitMode;
                    this.m_IPv4AddressControl.IPAddressString = udpSettings.TransmitIPAddress;
                    this.m_UDPTransmitPort.Value = udpSettings.TxPort;
                    this.m_UDPReceivePort.Value = udpSettings.RxPort;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Both buttons call the same method, so one switch may run it twice; it only sets
        /// visibility, so repeated calls give the same result.
        /// </summary>
        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateCommunicationsDisplay();
        }

        private void UpdateCommunicationsDisplay()
        {
            // Visibility follows the UDP button alone; any other state shows the serial group.
            if (this.m_UDPRadioButton.Checked)
            {
                this.m_UDPSettingsGroupbox.Visible = true;
                this.m_RS232GroupBox.Visible = false;
            }
            else
            {
                this.m_UDPSettingsGroupbox.Visible = false;
                this.m_RS232GroupBox.Visible = true;
            }
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when managed resources are being released; base disposal
            // always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// In the designer layout, both port boxes accept 0 to 65535, the name allows 16
        /// characters, and AutoCheck is off on both radio buttons.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RCDPropertyMain));
            this.m_UDPSettingsGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPTransmitPort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_RS232GroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_EnableCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_UDPRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_SerialRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.standardLabel3 = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.standardLabel8 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPSettingsGroupbox.SuspendLayout();
            this.m_RS232GroupBox.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_UDPSettingsGroupbox
            // 
            this.m_UDPSettingsGroupbox.BackColor = System.Drawing.Color.Black;
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPv4AddressControl);
            this.m_UDPSettingsGroupbox.Controls.Add(this.elementHost4);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPReceivePort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel2);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPTransmitPort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel14);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_PortLabel);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPAddressLabel);
            this.m_UDPSettingsGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPSettingsGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(3, 184);
            this.m_UDPSettingsGroupbox.Name = "m_UDPSettingsGroupbox";
            this.m_UDPSettingsGroupbox.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.m_UDPSettingsGroupbox.Size = new System.Drawing.Size(231, 165);
            this.m_UDPSettingsGroupbox.TabIndex = 15;
            this.m_UDPSettingsGroupbox.TabStop = false;
            this.m_UDPSettingsGroupbox.Text = "UDP Settings";
            this.m_UDPSettingsGroupbox.Visible = false;
            // 
            // m_IPv4AddressControl
            // 
            this.m_IPv4AddressControl.AutoSize = true;
            this.m_IPv4AddressControl.BackColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_IPv4AddressControl.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_IPv4AddressControl.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IPv4AddressControl.HighlightOnUserModify = true;
            this.m_IPv4AddressControl.IPAddress = ((System.Net.IPAddress)(resources.GetObject("m_IPv4AddressControl.IPAddress")));
            this.m_IPv4AddressControl.IPAddressString = "192.168.179.100";
            this.m_IPv4AddressControl.Location = new System.Drawing.Point(60, 56);
            this.m_IPv4AddressControl.MaximumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.MinimumSize = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.Name = "m_IPv4AddressControl";
            this.m_IPv4AddressControl.ReadOnly = false;
            this.m_IPv4AddressControl.Size = new System.Drawing.Size(161, 26);
            this.m_IPv4AddressControl.TabIndex = 28;
            this.m_IPv4AddressControl.UserModified = false;
            this.m_IPv4AddressControl.Valid = true;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(60, 24);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(157, 26);
            this.elementHost4.TabIndex = 52;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_UDPModeCombobox;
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
            this.m_UDPReceivePort.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_UDPReceivePort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPReceivePort.HighlightOnUserModify = true;
            this.m_UDPReceivePort.Increment = 1;
            this.m_UDPReceivePort.InvalidValue = "";
            this.m_UDPReceivePort.Location = new System.Drawing.Point(60, 126);
            this.m_UDPReceivePort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPReceivePort.MaxValue = 65535;
            this.m_UDPReceivePort.MinValue = 0;
            this.m_UDPReceivePort.Name = "m_UDPReceivePort";
            this.m_UDPReceivePort.Size = new System.Drawing.Size(72, 26);
            this.m_UDPReceivePort.TabIndex = 27;
            this.m_UDPReceivePort.Text = "50001";
            this.m_UDPReceivePort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UDPReceivePort.UnitType = Ixmebex.UIControls.UnitType.ucTypeDefault;
            this.m_UDPReceivePort.UnitValue = Ixmebex.UIControls.UnitValue.ucValDefault;
            this.m_UDPReceivePort.UserModified = false;
            this.m_UDPReceivePort.Valid = true;
            this.m_UDPReceivePort.Value = 50001;
            this.m_UDPReceivePort.WordWrap = false;
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(7, 131);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(47, 15);
            this.standardLabel2.TabIndex = 26;
            this.standardLabel2.Text = "Rx Port";
            // 
            // m_UDPTransmitPort
            // 
            this.m_UDPTransmitPort.AllowNegative = true;
            this.m_UDPTransmitPort.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.m_UDPTransmitPort.BackColor = System.Drawing.Color.Black;
            this.m_UDPTransmitPort.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_UDPTransmitPort.DecimalPlaces = ((uint)(0u));
            this.m_UDPTransmitPort.FireUACChangeEventOnUpdate = false;
            this.m_UDPTransmitPort.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_UDPTransmitPort.ForeColor = System.Drawing.Color.LightBlue;
            this.m_UDPTransmitPort.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_UDPTransmitPort.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPTransmitPort.HighlightOnUserModify = true;
            this.m_UDPTransmitPort.Increment = 1;
            this.m_UDPTransmitPort.InvalidValue = "";
            this.m_UDPTransmitPort.Location = new System.Drawing.Point(60, 90);
            this.m_UDPTransmitPort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPTransmitPort.MaxValue = 65535;
            this.m_UDPTransmitPort.MinValue = 0;
            this.m_UDPTransmitPort.Name = "m_UDPTransmitPort";
            this.m_UDPTransmitPort.Size = new System.Drawing.Size(72, 26);
            this.m_UDPTransmitPort.TabIndex = 25;
            this.m_UDPTransmitPort.Text = "50000";
            this.m_UDPTransmitPort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UDPTransmitPort.UnitType = Ixmebex.UIControls.UnitType.ucTypeDefault;
            this.m_UDPTransmitPort.UnitValue = Ixmebex.UIControls.UnitValue.ucValDefault;
            this.m_UDPTransmitPort.UserModified = false;
            this.m_UDPTransmitPort.Valid = true;
            this.m_UDPTransmitPort.Value = 50000;
            this.m_UDPTransmitPort.WordWrap = false;
            // 
            // standardLabel14
            // 
            this.standardLabel14.AutoSize = true;
            this.standardLabel14.BackColor = System.Drawing.Color.Black;
            this.standardLabel14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel14.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel14.Location = new System.Drawing.Point(13, 26);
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
            this.m_PortLabel.Location = new System.Drawing.Point(7, 95);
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
            this.m_IPAddressLabel.Location = new System.Drawing.Point(7, 61);
            this.m_IPAddressLabel.Name = "m_IPAddressLabel";
            this.m_IPAddressLabel.Size = new System.Drawing.Size(49, 15);
            this.m_IPAddressLabel.TabIndex = 11;
            this.m_IPAddressLabel.Text = "IP Addr.";
            // 
            // m_RS232GroupBox
            // 
            this.m_RS232GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232GroupBox.Controls.Add(this.elementHost3);
            this.m_RS232GroupBox.Controls.Add(this.elementHost2);
            this.m_RS232GroupBox.Controls.Add(this.elementHost1);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel1);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232GroupBox.Location = new System.Drawing.Point(3, 184);
            this.m_RS232GroupBox.Name = "m_RS232GroupBox";
            this.m_RS232GroupBox.Size = new System.Drawing.Size(231, 213);
            this.m_RS232GroupBox.TabIndex = 48;
            this.m_RS232GroupBox.TabStop = false;
            this.m_RS232GroupBox.Text = "Serial Settings";
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(101, 95);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(104, 26);
            this.elementHost3.TabIndex = 52;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(101, 57);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(104, 26);
            this.elementHost2.TabIndex = 52;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_BaudRateComboBox;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(101, 21);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(104, 26);
            this.elementHost1.TabIndex = 52;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_PortCombo;
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(69, 26);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(29, 15);
            this.standardLabel1.TabIndex = 5;
            this.standardLabel1.Text = "Port";
            // 
            // standardLabel6
            // 
            this.standardLabel6.AutoSize = true;
            this.standardLabel6.BackColor = System.Drawing.Color.Black;
            this.standardLabel6.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel6.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel6.Location = new System.Drawing.Point(2, 99);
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
            this.standardLabel5.Location = new System.Drawing.Point(32, 61);
            this.standardLabel5.Name = "standardLabel5";
            this.standardLabel5.Size = new System.Drawing.Size(65, 15);
            this.standardLabel5.TabIndex = 15;
            this.standardLabel5.Text = "Baud Rate";
            // 
            // m_GeneralGroupBox
            // 
            this.m_GeneralGroupBox.BackColor = System.Drawing.Color.Black;
            this.m_GeneralGroupBox.Controls.Add(this.m_EnableCheckBox);
            this.m_GeneralGroupBox.Controls.Add(this.m_UDPRadioButton);
            this.m_GeneralGroupBox.Controls.Add(this.m_SerialRadioButton);
            this.m_GeneralGroupBox.Controls.Add(this.standardLabel3);
            this.m_GeneralGroupBox.Controls.Add(this.m_NameLabel);
            this.m_GeneralGroupBox.Controls.Add(this.m_Name);
            this.m_GeneralGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_GeneralGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(3, 8);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(231, 170);
            this.m_GeneralGroupBox.TabIndex = 0;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // m_EnableCheckBox
            // 
            this.m_EnableCheckBox.AutoSize = true;
            this.m_EnableCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_EnableCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_EnableCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EnableCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_EnableCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_EnableCheckBox.HighlightOnUserModify = true;
            this.m_EnableCheckBox.Location = new System.Drawing.Point(60, 64);
            this.m_EnableCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_EnableCheckBox.Name = "m_EnableCheckBox";
            this.m_EnableCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_EnableCheckBox.Size = new System.Drawing.Size(64, 20);
            this.m_EnableCheckBox.TabIndex = 6;
            this.m_EnableCheckBox.Text = "Enable";
            this.m_EnableCheckBox.UserModified = false;
            this.m_EnableCheckBox.UseVisualStyleBackColor = false;
            // 
            // m_UDPRadioButton
            // 
            this.m_UDPRadioButton.AllowClick = true;
            this.m_UDPRadioButton.AutoCheck = false;
            this.m_UDPRadioButton.AutoSize = true;
            this.m_UDPRadioButton.BackColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPRadioButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_UDPRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UDPRadioButton.HighlightOnUserModify = true;
            this.m_UDPRadioButton.Location = new System.Drawing.Point(60, 139);
            this.m_UDPRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPRadioButton.Name = "m_UDPRadioButton";
            this.m_UDPRadioButton.Size = new System.Drawing.Size(52, 20);
            this.m_UDPRadioButton.TabIndex = 7;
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
            this.m_SerialRadioButton.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_SerialRadioButton.HighlightForeColor = System.Drawing.Color.Black;
            this.m_SerialRadioButton.HighlightOnUserModify = true;
            this.m_SerialRadioButton.Location = new System.Drawing.Point(60, 109);
            this.m_SerialRadioButton.Margin = new System.Windows.Forms.Padding(5);
            this.m_SerialRadioButton.Name = "m_SerialRadioButton";
            this.m_SerialRadioButton.Size = new System.Drawing.Size(57, 20);
            this.m_SerialRadioButton.TabIndex = 7;
            this.m_SerialRadioButton.TabStop = true;
            this.m_SerialRadioButton.Text = "Serial";
            this.m_SerialRadioButton.UserModified = false;
            this.m_SerialRadioButton.UseVisualStyleBackColor = false;
            this.m_SerialRadioButton.CheckedChanged += new System.EventHandler(this.m_SerialRadioButton_CheckedChanged);
            // 
            // standardLabel3
            // 
            this.standardLabel3.AutoSize = true;
            this.standardLabel3.BackColor = System.Drawing.Color.Black;
            this.standardLabel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel3.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel3.Location = new System.Drawing.Point(13, 89);
            this.standardLabel3.Name = "standardLabel3";
            this.standardLabel3.Size = new System.Drawing.Size(50, 15);
            this.standardLabel3.TabIndex = 3;
            this.standardLabel3.Text = "Comms";
            // 
            // m_NameLabel
            // 
            this.m_NameLabel.AutoSize = true;
            this.m_NameLabel.BackColor = System.Drawing.Color.Black;
            this.m_NameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_NameLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NameLabel.Location = new System.Drawing.Point(11, 28);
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
            this.m_Name.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
            this.m_Name.HighlightForeColor = System.Drawing.Color.Black;
            this.m_Name.HighlightOnUserModify = true;
            this.m_Name.Location = new System.Drawing.Point(60, 22);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(145, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.Text = "Remote 1";
            this.m_Name.UserModified = false;
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.standardLabel8);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(240, 8);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(184, 389);
            this.standardGroupBox1.TabIndex = 0;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Transceiver Power/Gain";
            // 
            // standardLabel8
            // 
            this.standardLabel8.AutoSize = true;
            this.standardLabel8.BackColor = System.Drawing.Color.Black;
            this.standardLabel8.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel8.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel8.Location = new System.Drawing.Point(8, 17);
            this.standardLabel8.Name = "standardLabel8";
            this.standardLabel8.Size = new System.Drawing.Size(164, 225);
            this.standardLabel8.TabIndex = 9;
            this.standardLabel8.Text = resources.GetString("standardLabel8.Text");
            // 
            // RCDPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.m_UDPSettingsGroupbox);
            this.Controls.Add(this.standardGroupBox1);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "RCDPropertyMain";
            this.m_UDPSettingsGroupbox.ResumeLayout(false);
            this.m_UDPSettingsGroupbox.PerformLayout();
            this.m_RS232GroupBox.ResumeLayout(false);
            this.m_RS232GroupBox.PerformLayout();
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
    }
}
