/*
 * Implements the main property page for an attitude device: the operator edits its name and type
 * and picks either a serial link or a UDP address and receive port. The container's device and
 * reference-frame events pull current values into the controls through the UpdateUIAfter methods.
 * ApplyChangedUISettings pushes them back and sends a UDP link to the device provider as one
 * formatted configuration string. Two radio buttons choose which of two overlapping settings boxes
 * is shown, and the UDP or serial choice is read again at apply time. The constructor seeds UDP
 * defaults first, so the UDP box is filled even for a serial device.
 */
using System.Collections.Generic;
using Ixmebex.Helpers;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using System.Net;
using Ixmebex.Communication;
using System.ComponentModel;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// ERA Main properties page
    /// </summary>
    public class ERA_PropertyMain : PropertyBase
    {
        private System.ComponentModel.IContainer components;
        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected UIControls.StandardLabel m_TypeLabel;
        protected UIControls.StandardLabel m_NameLabel;
        /// <summary>
        /// The designer limits it to 16 characters; UpdateName writes it and ApplyName reads it,
        /// both through the reference frame rather than the device.
        /// </summary>
        protected UIControls.StandardTextBox m_Name;
        private UIControls.HeadingBox headingBox1;
        /// <summary>
        /// Starts visible and is hidden whenever the UDP button is checked; its three combos are
        /// filled from, and applied to, the device's primary port.
        /// </summary>
        private Ixmebex.UIControls.StandardGroupBox m_RS232GroupBox;
        protected UIControls.StandardLabel m_PortLabel;
        private UIControls.StandardLabel standardLabel6;
        private UIControls.StandardLabel standardLabel5;
        /// <summary>
        /// Both radio buttons have AutoCheck turned off, so Windows Forms does not toggle them on a
        /// click, and the code sets both Checked values as a pair.
        /// </summary>
        private UIControls.StandardRadioButton m_UDPRadioButton;
        private UIControls.StandardRadioButton m_SerialRadioButton;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        /// <summary>
        /// Starts hidden in the designer and sits over m_RS232GroupBox; its values are read at
        /// apply time only when Serial is not checked.
        /// </summary>
        private UIControls.StandardGroupBox m_UDPSettingsGroupbox;
        /// <summary>
        /// At apply time its IPAddress is read once and turned into text for both the log entry and
        /// the configuration string.
        /// </summary>
        private UIControls.IPv4AddressControl m_IPv4AddressControl;
        /// <summary>
        /// The designer limits it to 0 through 65535; its double Value is cast to int when the
        /// configuration string is built.
        /// </summary>
        protected UIControls.NumericBox m_UDPReceivePort;
        private UIControls.StandardLabel standardLabel7;
        private UIControls.StandardLabel standardLabel14;
        private UIControls.StandardLabel m_IPAddressLabel;
        /// <summary>
        /// Each ElementHost holds one ProteusCombo as its WPF Child, which is how these combos sit
        /// inside the Windows Forms group boxes.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Rebuilt from the device's available types on every device property update, whether or
        /// not the update names this device.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TypeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        /// <summary>
        /// Its items are the UDPTransferMode names, so its SelectedIndex is converted directly to
        /// and from the enum.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_UDPModeCombobox;
        private System.Windows.Forms.Integration.ElementHost elementHost3;
        /// <summary>
        /// These three serial combos are filled by PopulatePrimaryRS232Settings and read back by
        /// ApplyPrimaryRS232Settings.
        /// </summary>
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;

        /// <summary>
        /// Constructor
        /// </summary>
        public ERA_PropertyMain()
        {
            // Must run first, because every later step in the constructor uses the controls it
            // creates.
            InitializeComponent();

            SettingDayTimeColorsChanged();

            // Set here after InitializeComponent, which does not set this property.
            m_Name.AllowFilePathCharacters = false;

            // These defaults stay on screen until a device refresh finds a UDP port and
            // UpdateUDPSettings replaces them.
            SetDefaultUdpValues();
        }

        /// <summary>
        /// Set default udp values
        /// </summary>
        private void SetDefaultUdpValues()
        {
            // Disabling blocks only the operator's click; a device refresh that finds a UDP port
            // still checks the button from code.
            if (ProductSettings.SupportsUDP == false)
            {
                // Hide the ability to switch to UDP comms
                m_UDPRadioButton.Enabled = false;
            }

            // Set default values for UDP settings
            m_UDPModeCombobox.Clear();

            // Clearing first means a repeated call rebuilds the list instead of adding the names a
            // second time.
            m_UDPModeCombobox.AddRange<string>(Enum.GetNames(typeof(UDPTransferMode)));

            // Enum.GetNames lists names in order of value, so this index selects Both only while
            // UDPTransferMode's values run consecutively from zero.
            m_UDPModeCombobox.SelectedIndex = (int)UDPTransferMode.Both;

            m_IPv4AddressControl.IPAddressString = "127.0.0.1";
            m_UDPReceivePort.Value = 50001;
        }

        /// <summary>
        /// UpdateUIAfterReferenceFrameChanged
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // Looked up on every call, so the name shown comes from the current reference frame
            // and not from the event arguments.
            IReferenceFrame RefFrame = PropertyContainer.LookupReferenceFrame();
            // do nothing if null
            if (RefFrame == null || args == null)
            {
                return;
            }

            // ModifiedField is tested as a bit flag, so a change that sets several flags at once
            // still refreshes the name when the Name bit is among them.
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
            {
                // Only the name box is touched here; the type and link controls wait for a device
                // property update.
                UpdateName(m_Name, RefFrame);
            }
        }

        /// <summary>
        /// UpdateUIAfterDevicePropertyChanged
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IDevice Device = PropertyContainer.LookupDevice();

            // do nothing if null
            if (args == null || Device == null)
            {
                return;
            }

            // May be null, and the two checks below treat null differently: the name is not
            // refreshed, but the full link refresh runs.
            DeviceProperties deviceUpdateProperties = args.UpdatedDeviceProperties;

            // The name is refreshed only when the update names this page's device; the type list
            // below is rebuilt for any update.
            if (deviceUpdateProperties != null && Device.UID == (BaseUID)deviceUpdateProperties.DeviceUID)
            {
                IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();
                // Only a DeviceName modification refreshes the name box; other modifications to
                // this device skip it.
                if (deviceUpdateProperties.ArePropertiesModified(new DevicePropertyModified[] { (DevicePropertyModified.DeviceName) }))
                {
                    // refFrame is looked up fresh here rather than taken from the event.
                    UpdateName(m_Name, refFrame);
                }
            }

            // General
            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, Device);

            // A null property set means a full refresh, and only then are the link controls
            // reloaded, so a property-specific update never overwrites link settings the operator
            // is still editing.
            if (args.UpdatedDeviceProperties == null)
            {
                // Determine which group box we should display and what values to populate
                if (IsCurrentDevicePortUDP(Device.UID))
                {
                    // Setting Checked raises the CheckedChanged handler, which switches the
                    // visible settings box to UDP.
                    m_UDPRadioButton.Checked = true;
                    // Unchecking Serial raises its handler too, and because the display follows
                    // the UDP button, the UDP box stays shown.
                    m_SerialRadioButton.Checked = false;

                    // Only the primary port is read, which matches the primary port that
                    // ApplyChangedUISettings assigns.
                    string portName = Device.DataPort(PortAllocation.Primary);

                    // With no port name, the UDP controls keep their earlier values, which start
                    // as the constructor's defaults.
                    if (string.IsNullOrEmpty(portName) == false)
                    {
                        // The primary port name is itself the encoded UDP settings string, so it
                        // is decoded back into the mode, address and port controls.
                        UpdateUDPSettings(portName);
                    }
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    // Serial is checked before UDP is cleared, so once both steps are done the
                    // handler shows the serial box.
                    m_UDPRadioButton.Checked = false;
                }

                // Serial
                PopulatePrimaryRS232Settings(Device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }
        }

        /// <summary>
        /// UpdateUIAfterDeviceInstanceReady
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            // The device is looked up only to confirm it exists before the data page is changed.
            IDevice device = PropertyContainer.LookupDevice();
            // do nothing if null
            if (args == null || device == null)
            {
                return;
            }

            // set visibility of attitude fields
            PropertyContainer.SetPitchRollHeadingVisibilityOnDataPage(true, false);
        }

        /// <summary>
        ///ERA ApplyChangedUISettings return false on failure
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice"></param>
        /// <returns></returns>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            // Both lookups happen before any change, so a missing device or frame leaves the name,
            // type and link untouched.
            IDevice device = PropertyContainer.LookupDevice();

            IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();

            if (refFrame == null || device == null)
            {
                // Returns false only when the device or reference frame cannot be found; in that
                // case nothing is applied.
                return false;
            }

            string sLogMessage = "Change Attitude Device " + refFrame.GetName();
            // The name and type are applied before the link settings and whatever link is chosen.
            ApplyName(m_Name, refFrame);
            ApplyDeviceType(m_TypeCombo, device, refFrame);

            // Any state with Serial unchecked takes the UDP branch, including the case where
            // neither button is checked.
            if (m_SerialRadioButton.Checked)
            {
                // Apply serial port comms settings
                ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                // Udp
                IPAddress ipAddress = m_IPv4AddressControl.IPAddress;
                // Uses the same index-to-enum mapping as when the combo was filled, so the index
                // of Both maps back to Both.
                UDPTransferMode mode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                // All three UDP values are logged before the provider call, so they are logged
                // even if applying the channel fails.
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "IP Address", ipAddress.ToString());
                // InvariantCulture keeps the logged port in plain digits whatever the regional
                // settings are, for example 50001.
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP receive port", m_UDPReceivePort.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // The mode and address are passed twice, with 0 in the first port position and the
                // receive port in the second, giving the string form that UpdateUDPSettings tests
                // with IsUDPSettings.
                string configuration = EthernetHelpers.FormatUDPSettings(mode, ipAddress.ToString(), 0, mode, ipAddress.ToString(), (int)m_UDPReceivePort.Value, "");

                // Call device provider to apply changes
                m_DeviceProvider.AssignDataChannel(device.UID, configuration, PortAllocation.Primary);
            }
            // The UDP branch returns true whatever AssignDataChannel does.
            return true;
        }

        /// <summary>
        /// IsCurrentDevicePortUDP
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            // Serial is the default: a missing settings object or an empty name both return false.
            bool isUDPComms = false;

            // The provider, not the device, supplies the primary port's settings, and UDP or
            // serial is decided from their name alone.
            ICommunicationDevice settings = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);

            if (settings != null)
            {
                string name = settings.GetName();

                if (string.IsNullOrEmpty(name) == false)
                {
                    // The test is a case-sensitive substring match, so a name containing "udp" in
                    // lower case counts as serial.
                    if (name.Contains("UDP"))
                    {
                        isUDPComms = true;
                    }
                }
            }
            return isUDPComms;
        }

        /// <summary>
        /// UpdateUDPSettings
        /// </summary>
        /// <param name="sName"></param>
        private void UpdateUDPSettings(string sName)
        {
            // Test and Update UDP values
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                // Decode errors are logged and not rethrown, so a malformed string leaves the
                // controls as they were before the failing step.
                try
                {
                    // Decoding runs only after IsUDPSettings accepts the string, and an exception
                    // here skips every control update below.
                    UDPSettings decodedSettings = EthernetHelpers.DecodeUDPString(sName);
                    // The list is rebuilt before the index is set, so the index lines up with the
                    // enum names.
                    m_UDPModeCombobox.Clear();

                    m_UDPModeCombobox.AddRange<string>(Enum.GetNames(typeof(UDPTransferMode)));

                    // For example, a decoded ReceiveMode of Both selects the same index that
                    // SetDefaultUdpValues uses.
                    m_UDPModeCombobox.SelectedIndex = (int)decodedSettings.ReceiveMode;

                    // The decoded address is applied as text through IPAddressString, and RxPort
                    // then fills the receive port box.
                    m_IPv4AddressControl.IPAddressString = decodedSettings.ReceiveIPAddress;
                    m_UDPReceivePort.Value = decodedSettings.RxPort;
                }
                catch (Exception ex)
                {
                    // Exception.ToString includes the message and stack trace, so the log entry
                    // shows where decoding failed.
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// m_SerialRadioButton_CheckedChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // This handler fires on both check and uncheck, and UpdateCommunicationsDisplay
            // decides from the UDP button alone.
            UpdateCommunicationsDisplay();
        }

        /// <summary>
        /// m_UDPRadioButton_CheckedChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Runs the same display update as the Serial handler, so a change on either button
            // leaves the two boxes consistent.
            UpdateCommunicationsDisplay();
        }

        /// <summary>
        /// UpdateCommunicationsDisplay
        /// </summary>
        private void UpdateCommunicationsDisplay()
        {
            // Both group boxes sit at the same location and size, so exactly one must be visible;
            // the visible box is decided only by the UDP button's state.
            if (m_UDPRadioButton.Checked)
            {
                // Turn on UDP settings
                m_UDPSettingsGroupbox.Visible = true;

                // Turn off serial settings
                m_RS232GroupBox.Visible = false;
            }
            else
            {
                // Turn off UDP settings
                m_UDPSettingsGroupbox.Visible = false;

                // Turn on Serial settings
                m_RS232GroupBox.Visible = true;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed here only on an explicit Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal runs last, after this class's own components, whatever the value of
            // disposing.
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout starts with Serial checked and the UDP box hidden, which matches the serial
        /// default. The address and port set here are replaced by SetDefaultUdpValues in the
        /// constructor. The receive port box limits values to 0 through 65535.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ERA_PropertyMain));
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.headingBox1 = new Ixmebex.UIControls.HeadingBox();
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
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPSettingsGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_GeneralGroupBox.SuspendLayout();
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
            this.m_GeneralGroupBox.Location = new System.Drawing.Point(5, 3);
            this.m_GeneralGroupBox.Name = "m_GeneralGroupBox";
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 101);
            this.m_GeneralGroupBox.TabIndex = 4;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(60, 59);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 26);
            this.elementHost1.TabIndex = 51;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = this.m_TypeCombo;
            // 
            // m_TypeLabel
            // 
            this.m_TypeLabel.AutoSize = true;
            this.m_TypeLabel.BackColor = System.Drawing.Color.Black;
            this.m_TypeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TypeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TypeLabel.Location = new System.Drawing.Point(19, 64);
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
            this.m_NameLabel.Location = new System.Drawing.Point(11, 26);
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
            this.m_Name.Location = new System.Drawing.Point(60, 20);
            this.m_Name.Margin = new System.Windows.Forms.Padding(5);
            this.m_Name.MaxLength = 16;
            this.m_Name.Multiline = true;
            this.m_Name.MultilineSupportsEnter = false;
            this.m_Name.Name = "m_Name";
            this.m_Name.Size = new System.Drawing.Size(150, 28);
            this.m_Name.TabIndex = 0;
            this.m_Name.UserModified = false;
            // 
            // headingBox1
            // 
            this.headingBox1.AutoSize = true;
            this.headingBox1.BackColor = System.Drawing.Color.Black;
            this.headingBox1.DecimalPlaces = ((uint)(2u));
            this.headingBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.headingBox1.Heading = double.NaN;
            this.headingBox1.HeadingLabel = "Heading";
            this.headingBox1.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.headingBox1.HighlightForeColor = System.Drawing.Color.Black;
            this.headingBox1.HighlightOnUserModify = true;
            this.headingBox1.Location = new System.Drawing.Point(2, 94);
            this.headingBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.headingBox1.MaxValue = 1D;
            this.headingBox1.MinValue = 0D;
            this.headingBox1.Name = "headingBox1";
            this.headingBox1.ReadOnly = false;
            this.headingBox1.Size = new System.Drawing.Size(190, 26);
            this.headingBox1.TabIndex = 1;
            this.headingBox1.UserModified = false;
            this.headingBox1.Valid = false;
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
            this.m_RS232GroupBox.Location = new System.Drawing.Point(5, 143);
            this.m_RS232GroupBox.Name = "m_RS232GroupBox";
            this.m_RS232GroupBox.Size = new System.Drawing.Size(218, 133);
            this.m_RS232GroupBox.TabIndex = 20;
            this.m_RS232GroupBox.TabStop = false;
            this.m_RS232GroupBox.Text = "Comms Settings";
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(104, 94);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(105, 26);
            this.elementHost5.TabIndex = 51;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(104, 57);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(105, 26);
            this.elementHost4.TabIndex = 51;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_BaudRateComboBox;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(104, 20);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(105, 26);
            this.elementHost3.TabIndex = 51;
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
            this.m_UDPRadioButton.Location = new System.Drawing.Point(146, 112);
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
            this.m_SerialRadioButton.Location = new System.Drawing.Point(79, 112);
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
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(11, 115);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(50, 15);
            this.standardLabel1.TabIndex = 24;
            this.standardLabel1.Text = "Comms";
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
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(5, 143);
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
            this.elementHost2.Location = new System.Drawing.Point(52, 23);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(150, 26);
            this.elementHost2.TabIndex = 51;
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
            this.m_UDPReceivePort.Increment = 1D;
            this.m_UDPReceivePort.InvalidValue = "";
            this.m_UDPReceivePort.Location = new System.Drawing.Point(52, 89);
            this.m_UDPReceivePort.Margin = new System.Windows.Forms.Padding(5);
            this.m_UDPReceivePort.MaxValue = 65535D;
            this.m_UDPReceivePort.MinValue = 0D;
            this.m_UDPReceivePort.Name = "m_UDPReceivePort";
            this.m_UDPReceivePort.Size = new System.Drawing.Size(72, 26);
            this.m_UDPReceivePort.TabIndex = 27;
            this.m_UDPReceivePort.Text = "50001";
            this.m_UDPReceivePort.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.m_UDPReceivePort.UnitType = Ixmebex.UIControls.UnitType.Angle;
            this.m_UDPReceivePort.UnitValue = Ixmebex.UIControls.UnitValue.Degrees;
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
            // ERA_PropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_UDPSettingsGroupbox);
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.m_UDPRadioButton);
            this.Controls.Add(this.m_SerialRadioButton);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Name = "ERA_PropertyMain";
            this.m_GeneralGroupBox.ResumeLayout(false);
            this.m_GeneralGroupBox.PerformLayout();
            this.m_RS232GroupBox.ResumeLayout(false);
            this.m_RS232GroupBox.PerformLayout();
            this.m_UDPSettingsGroupbox.ResumeLayout(false);
            this.m_UDPSettingsGroupbox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
