/*
 * Binds the settings of one attitude device and its reference frame to this panel and writes them
 * back. The UpdateUI overrides pull state into the controls when the container reports a
 * reference-frame change, a device-property change or a ready device instance.
 * ApplyChangedUISettings pushes it back, mostly only for controls whose UserModified flag is set,
 * and logs each change. Both directions fetch the device and frame through PropertyContainer and
 * stop early when a lookup returns null. The serial and UDP radio buttons decide which comms group
 * is shown and which channel set-up the apply step performs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Communication;
using Ixmebex.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using System.Globalization;

namespace Ixmebex.UIPropertyControls
{
    public partial class PitchRollPropertyMain : PropertyBase
    {
        /// <summary>
        /// Builds the designer controls first, because every later step in the constructor writes
        /// to those controls.
        /// </summary>
        public PitchRollPropertyMain()
        {
            InitializeComponent();
            this.SettingDayTimeColorsChanged();

            // Switch off anything but text and numbers in the Name field
            m_Name.AllowFilePathCharacters = false;

            // Runs after InitializeComponent, so it replaces the designer's address and port and
            // fills the UDP mode list, which the designer leaves empty.
            this.SetDefaultUdpValues();
        }

        /// <summary>
        /// Set UDP read only options to their default form.
        /// </summary>
        private void SetDefaultUdpValues()
        {
            // Only the radio button is disabled when UDP is unsupported. The UDP controls below
            // are still filled, so switching a device to UDP later finds sensible defaults.
            if (!ProductSettings.SupportsUDP)
            {
                m_UDPRadioButton.Enabled = false;
            }
            m_UDPModeCombobox.Clear();
            // Enum.GetNames returns names in value order. ApplyChangedUISettings casts
            // SelectedIndex straight back to UDPTransferMode, so this list must keep that order.
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            // Preselects the third enum name as the default receive mode.
            m_UDPModeCombobox.SelectedIndex = 2;
            m_IPv4AddressControl.IPAddressString = "127.0.0.1";
            m_UDPReceivePort.Value = 50001;
        }

        /// <summary>
        /// Updates the UI after the reference frame of this device has changed.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // ModifiedField is a bit set, so one event can carry several of the flags tested
            // below, and each is handled on its own.
            IReferenceFrame specificRefFrame = PropertyContainer.LookupReferenceFrame();

            // Check that we have the right data
            if (specificRefFrame == null || args == null)
            {
                // Wrong Ref Frame has been modified.  
                return;
            }

            // Update name if changed
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
            {
                this.UpdateName(m_Name, specificRefFrame);
            }

            // Update UseInTracking if changed
            if ((args.ModifiedField & ReferenceFramePropertyField.Cloak) != 0)
            {
                // The frame stores a cloak flag while the panel shows the opposite, Use in
                // Tracking. A cloaked frame therefore shows as unchecked.
                m_UseInTrackingCheckBox.Checked = !specificRefFrame.GetCloak();
            }

            // The corrections boxes show the inverse of the frame's stored orientation.
            // ApplyChangedUISettings inverts the edited values again before storing them, so the
            // two places must stay paired.
            if ((args.ModifiedField & ReferenceFramePropertyField.Orientation) != 0)
            {
                IPitchRollHeading readOnlyApproximateOrientation = specificRefFrame.GetOrientation();
                readOnlyApproximateOrientation = TransformationHomogeneous.InvertOrientation(readOnlyApproximateOrientation);
                m_PitchRollCorrectionsBox.Pitch = readOnlyApproximateOrientation.Pitch;
                m_PitchRollCorrectionsBox.Roll = readOnlyApproximateOrientation.Roll;
                m_HeadingCorrectionsBox.Heading = readOnlyApproximateOrientation.Heading;
            }
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IDevice specificDevice = PropertyContainer.LookupDevice();
            if (args == null || specificDevice == null)
            {
                // No data.  
                return;
            }

            // A null UpdatedDeviceProperties is treated further down as a type being assigned.
            // That is the case where the comms controls are reloaded.
            var deviceProp = args.UpdatedDeviceProperties;
            var activeAttitudeDev = specificDevice as IAttitude;
            // Only events for this panel's own device refresh the name and accuracy fields. Other
            // devices' events fall through to the type list and comms steps.
            if (deviceProp != null && specificDevice.UID == deviceProp.DeviceUID)
            {
                IReferenceFrame specificRefFrame = PropertyContainer.LookupReferenceFrame();
                if (deviceProp.ArePropertiesModified(DevicePropertyModified.DeviceName))
                {
                    this.UpdateName(m_Name, specificRefFrame);

                    if (activeAttitudeDev != null)
                    {
                        m_UseHeadingCheckBox.Checked = activeAttitudeDev.UseHeading;
                        m_HeadingStdDevBox.Heading = activeAttitudeDev.HeadingSD;
                        // Both accuracy boxes take the device values here. They are set again
                        // after the comms step, where the heading one is gated on HasHeading.
                        m_AttitudeStdDevBox.Heading = activeAttitudeDev.AttitudeSD;
                        //Check if the attitude message may contain the message timestamp and if the use of the timestamp is enabled.
                        //This checks if the attitude sentence contains the GPS timestamps and if the functionality is supported / enabled.
                        m_UseTimeStampCheckBox.Checked = activeAttitudeDev.MessageContainsUtcTime && activeAttitudeDev.UseMessageTime;
                    }
                }
            }
            // Rebuilds the type list on every call that gets past the null checks, not only on
            // name or type changes.
            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, specificDevice);
            // only a single instance of lodestar allowed.
            m_TypeCombo.Items.Remove(typeof(Lodestar));
            //only update if in the process of assigning a new type
            if (args.UpdatedDeviceProperties == null)
            {
                // The radio choice must be made before the RS232 fields are filled. Setting
                // Checked raises CheckedChanged, which swaps the visible comms group.
                if (IsCurrentDevicePortUDP(specificDevice.UID))
                {
                    m_UDPRadioButton.Checked = true;
                    m_SerialRadioButton.Checked = false;
                    string udpSetting = specificDevice.DataPort(PortAllocation.Primary);
                    // An empty port string leaves the UDP controls at their constructor defaults.
                    if (!string.IsNullOrEmpty(udpSetting))
                    {
                        this.UpdateUDPSettings(udpSetting);
                    }
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    m_UDPRadioButton.Checked = false;
                }
                this.PopulatePrimaryRS232Settings(specificDevice, m_PortCombo, m_BaudRateComboBox,
                    m_DataParityStopComboBox, false);
            }

            if (activeAttitudeDev != null)
            {
                m_AttitudeStdDevBox.Heading = activeAttitudeDev.AttitudeSD;

                if (activeAttitudeDev.HasHeading)
                {
                    m_HeadingStdDevBox.Heading = activeAttitudeDev.HeadingSD;
                }
            }
        }

        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            IDevice specificDevice = PropertyContainer.LookupDevice();
            if (args == null || specificDevice == null)
            {
                // No data.  
                return;
            }
            var activeAttitudeDev = specificDevice as IAttitude;
            //Default to hidden
            if (activeAttitudeDev != null)
            {
                // The heading accuracy box and the data page's heading display are both tied to
                // HasHeading. A sensor without heading therefore shows pitch and roll only.
                bool hasHeading = activeAttitudeDev.HasHeading;
                m_HeadingStdDevBox.Visible = hasHeading;
                this.PropertyContainer.SetPitchRollHeadingVisibilityOnDataPage(true, hasHeading);

                //Default to unused until told otherwise
                m_UseHeadingCheckBox.Visible = activeAttitudeDev.UseHeadingFlag;
                // Mirrors the device's UseHeading even while the box is hidden, so a later apply sees
                // the device's value rather than the designer's checked default.
                m_UseHeadingCheckBox.Checked = activeAttitudeDev.UseHeading;

                //Default to unused until told otherwise
                m_UseTimeStampCheckBox.Visible = activeAttitudeDev.MessageContainsUtcTime;
            }
        }


        /// <summary>
        /// Returns false and changes nothing when either the device or the frame cannot be found.
        /// Otherwise it always returns true, whatever was or was not changed.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice specificDevice = PropertyContainer.LookupDevice();
            IReferenceFrame specificRefFrame = PropertyContainer.LookupReferenceFrame();
            if (specificRefFrame == null || specificDevice == null)
            {
                return false;                    // We should have a valid network device switch off the updates
            }
            // Shared action text for the log entries below. For example, a frame named "MRU1"
            // gives "Change Attitude Device MRU1".
            string changeDeviceAction = "Change Attitude Device " + specificRefFrame.GetName();

            // Name, type and comms are applied on every call. The settings after them are written
            // only when their control's UserModified flag is set.
            ApplyName(m_Name, specificRefFrame);
            ApplyDeviceType(m_TypeCombo, specificDevice, specificRefFrame);
            //---device is reset here when changing from serial to UDP forcing reconfiguration of the port--//
            if (m_SerialRadioButton.Checked)
            {
                this.ApplyPrimaryRS232Settings(specificDevice, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                // The three UDP log entries are written on every apply in UDP mode, whether or not
                // the values were edited.
                var ip = m_IPv4AddressControl.IPAddress;
                // Relies on the combo holding the enum names in value order, as filled by
                // SetDefaultUdpValues and UpdateUDPSettings.
                UDPTransferMode mode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;
                m_UserTransactionLog.LogUserTransaction("Change Device " + specificDevice.Name, "UDP mode",
                    m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change Device " + specificDevice.Name, "IP Address",
                    ip.ToString());
                m_UserTransactionLog.LogUserTransaction("Change Device " + specificDevice.Name, "UDP receive port",
                    m_UDPReceivePort.Value.ToString(CultureInfo.InvariantCulture));
                string udpSettings = EthernetHelpers.FormatUDPSettings(mode, ip.ToString(), 0, mode, ip.ToString(),
                    (int)m_UDPReceivePort.Value, "");
                //---device is reset here when changing from serial to UDP forcing reconfiguration of the port--//
                m_DeviceProvider.AssignDataChannel(specificDevice.UID, udpSettings, PortAllocation.Primary);
            }
            // Update UseInTracking
            if (m_UseInTrackingCheckBox.UserModified == true)
            {
                // Reverse to cloak as we show in UseInTracking
                specificRefFrame.SetCloak(!m_UseInTrackingCheckBox.Checked);
                m_UserTransactionLog.LogUserTransaction(changeDeviceAction, "UseInTracking", m_UseInTrackingCheckBox.Checked.ToString());
            }

            // Update orientation
            if (m_PitchRollCorrectionsBox.UserModified == true || m_HeadingCorrectionsBox.UserModified == true)
            {
                // Both boxes are read together even if only one was edited, because the frame
                // takes pitch, roll and heading as one orientation.
                IPitchRollHeading newOrientation = new PitchRollHeading(m_PitchRollCorrectionsBox.Pitch, m_PitchRollCorrectionsBox.Roll, m_HeadingCorrectionsBox.Heading);
                newOrientation = TransformationHomogeneous.InvertOrientation(newOrientation);
                
                specificRefFrame.SetOrientation(newOrientation);

                // Uses current-culture formatting. For example, pitch 1.5, roll -0.25 and heading
                // 90 log as "P=1.5 R=-0.25 H=90", or "P=1,5" under a comma-decimal culture.
                string orientation = "P=" + m_PitchRollCorrectionsBox.Pitch.ToString() + " R=" + m_PitchRollCorrectionsBox.Roll.ToString() + " H=" + m_HeadingCorrectionsBox.Heading.ToString();

                m_UserTransactionLog.LogUserTransaction(changeDeviceAction, "AttitudeCorrection", orientation);
            }

            // Update AttitudeStdDev
            IAttitude specificComputableDevice = specificDevice as IAttitude;
            // Devices that are not IAttitude skip every accuracy, heading and time setting and
            // still count as applied.
            if (specificComputableDevice != null)
            {
                //set the values in the data class because we can reset
                if (m_AttitudeStdDevBox.UserModified == true)
                {
                    // The box is limited by the designer to the range 0.01 to 1 with two decimal
                    // places, so it cannot write a zero value.
                    specificComputableDevice.AttitudeSD = m_AttitudeStdDevBox.Heading;
                    m_UserTransactionLog.LogUserTransaction(changeDeviceAction, "AttitudeStdDev",
                        m_AttitudeStdDevBox.Heading.ToString(CultureInfo.InvariantCulture));
                }

                // Update HeadingStdDev
                if (m_HeadingStdDevBox.UserModified == true && specificComputableDevice.HasHeading)
                {
                    specificComputableDevice.HeadingSD = m_HeadingStdDevBox.Heading;
                    m_UserTransactionLog.LogUserTransaction(changeDeviceAction, "HeadingStdDev",
                        m_HeadingStdDevBox.Heading.ToString(CultureInfo.InvariantCulture));
                }

                //Check to see if Heading can be set
                if (specificComputableDevice.UseHeadingFlag)
                {
                    //Update UseHeading
                    if (m_UseHeadingCheckBox.UserModified == true)
                    {
                        specificComputableDevice.UseHeading = m_UseHeadingCheckBox.Checked;
                        m_UserTransactionLog.LogUserTransaction(changeDeviceAction, "UseHeading", m_UseHeadingCheckBox.Checked.ToString());
                    }
                }

                //Check the message contains a timestamp to the UTC time and if its been updated.
                if (specificComputableDevice.MessageContainsUtcTime)
                {
                    //Check to see if Use timestamp can be set
                    if (m_UseTimeStampCheckBox.UserModified == true)
                    {
                        specificComputableDevice.UseMessageTime = m_UseTimeStampCheckBox.Checked;
                        m_UserTransactionLog.LogUserTransaction(changeDeviceAction, "UseMessageTime", m_UseTimeStampCheckBox.Checked.ToString());
                    }
                }
                else //Default to off and uncheckable if no timestamps
                {
                    specificComputableDevice.UseMessageTime = false;
                }

                //Update visibilities based on settings.
                m_UseHeadingCheckBox.Visible = specificComputableDevice.UseHeadingFlag;
                m_UseHeadingCheckBox.Checked = specificComputableDevice.UseHeading;
                m_UseTimeStampCheckBox.Visible = specificComputableDevice.MessageContainsUtcTime;
                m_UseTimeStampCheckBox.Checked = specificComputableDevice.MessageContainsUtcTime && specificComputableDevice.UseMessageTime;
            }
            return true;
        }

        /// <summary>
        /// Decides UDP from the data port's device name. A null device or an empty name counts as
        /// serial.
        /// </summary>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            bool isUdpDevice = false;
            ICommunicationDevice device = this.m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if (device != null)
            {
                string name = device.GetName();
                // string.Contains is case-sensitive, so only names containing upper-case "UDP"
                // count as UDP.
                if (!string.IsNullOrEmpty(name) && name.Contains("UDP"))
                {
                    isUdpDevice = true;
                }
            }
            return isUdpDevice;
        }

        private void UpdateUDPSettings(string sName)
        {
            // Strings that fail IsUDPSettings are ignored, and the controls keep their current
            // values.
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                // Any exception from decoding or filling the controls is passed to
                // WindowsEvent.Log instead of reaching the caller. If the failure comes after the
                // list is cleared, the mode combo can be left refilled but unselected.
                try    //Decode UDP has lots of code within it to ensure no fault
                {
                    UDPSettings iSettings = EthernetHelpers.DecodeUDPString(sName);
                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    // Maps the decoded mode to a list index, which again assumes the names are in
                    // enum value order.
                    m_UDPModeCombobox.SelectedIndex = (int)iSettings.ReceiveMode;
                    m_IPv4AddressControl.IPAddressString = iSettings.ReceiveIPAddress;
                    // The receive port box accepts 0 to 65535.
                    m_UDPReceivePort.Value = iSettings.RxPort;
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc.ToString());
                }
            }
        }

        //Update the screens with their visibilities depending on what comms they're using.
        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            this.UpdateCommunicationsDisplay();
        }

        /// <summary>
        /// Only the UDP button is read here. When it is unchecked, the serial group is shown,
        /// whatever the serial button's own state.
        /// </summary>
        private void UpdateCommunicationsDisplay()
        {
            if (m_UDPRadioButton.Checked)
            {
                m_UDPSettingsGroupbox.Visible = true;
                m_RS232GroupBox.Visible = false;
            }
            else
            {
                m_UDPSettingsGroupbox.Visible = false;
                m_RS232GroupBox.Visible = true;
            }
        }


        #region Component Designer generated code
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox1;
        /// <summary>
        /// Displays the inverted frame orientation. Its pitch and roll are read and written by
        /// property, not by the label text set in the designer.
        /// </summary>
        private Ixmebex.UIControls.PitchRollBox m_PitchRollCorrectionsBox;
        protected Ixmebex.UIControls.StandardGroupBox m_GeneralGroupBox;
        protected Ixmebex.UIControls.StandardLabel m_TypeLabel;
        protected Ixmebex.UIControls.StandardLabel m_NameLabel;
        protected Ixmebex.UIControls.StandardTextBox m_Name;
        private Ixmebex.UIControls.StandardCheckBox m_UseInTrackingCheckBox;
        private Ixmebex.UIControls.HeadingBox m_HeadingCorrectionsBox;
        private Ixmebex.UIControls.StandardGroupBox standardGroupBox2;
        private Ixmebex.UIControls.HeadingBox headingBox1;
        private Ixmebex.UIControls.HeadingBox m_AttitudeStdDevBox;
        private Ixmebex.UIControls.HeadingBox m_HeadingStdDevBox;
        private Ixmebex.UIControls.StandardCheckBox m_UseHeadingCheckBox;
        private Ixmebex.UIControls.StandardGroupBox m_RS232GroupBox;
        protected Ixmebex.UIControls.StandardLabel m_PortLabel;
        private Ixmebex.UIControls.StandardLabel standardLabel6;
        private Ixmebex.UIControls.StandardLabel standardLabel5;
        /// <summary>
        /// AutoCheck is off for both comms buttons, so whatever checks one of them decides whether
        /// the other is cleared.
        /// </summary>
        private Ixmebex.UIControls.StandardRadioButton m_UDPRadioButton;
        private Ixmebex.UIControls.StandardRadioButton m_SerialRadioButton;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardGroupBox m_UDPSettingsGroupbox;
        private Ixmebex.UIControls.IPv4AddressControl m_IPv4AddressControl;
        protected Ixmebex.UIControls.NumericBox m_UDPReceivePort;
        private Ixmebex.UIControls.StandardLabel standardLabel7;
        private Ixmebex.UIControls.StandardLabel standardLabel14;
        private Ixmebex.UIControls.StandardLabel m_IPAddressLabel;
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_TypeCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost4;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_DataParityStopComboBox;
        private  System.Windows.Forms.Integration.ElementHost elementHost3;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_BaudRateComboBox;
        private System.Windows.Forms.Integration.ElementHost elementHost2;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_PortCombo;
        private System.Windows.Forms.Integration.ElementHost elementHost5;
        private Ixmebex.UI.Controls.Simple.ProteusCombo m_UDPModeCombobox;
        private Ixmebex.UIControls.StandardCheckBox m_UseTimeStampCheckBox;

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
            // The components container is disposed only on an explicit Dispose. Finalizer calls
            // pass only to the base class.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PitchRollPropertyMain));
            this.standardGroupBox1 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_HeadingCorrectionsBox = new Ixmebex.UIControls.HeadingBox();
            this.m_PitchRollCorrectionsBox = new Ixmebex.UIControls.PitchRollBox();
            this.m_GeneralGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.m_TypeCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_TypeLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_NameLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_Name = new Ixmebex.UIControls.StandardTextBox();
            this.m_UseInTrackingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
            this.m_AttitudeStdDevBox = new Ixmebex.UIControls.HeadingBox();
            this.m_HeadingStdDevBox = new Ixmebex.UIControls.HeadingBox();
            this.headingBox1 = new Ixmebex.UIControls.HeadingBox();
            this.m_UseHeadingCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_RS232GroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost4 = new System.Windows.Forms.Integration.ElementHost();
            this.m_DataParityStopComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost3 = new System.Windows.Forms.Integration.ElementHost();
            this.m_BaudRateComboBox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.elementHost2 = new System.Windows.Forms.Integration.ElementHost();
            this.m_PortCombo = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_PortLabel = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel6 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel5 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.m_SerialRadioButton = new Ixmebex.UIControls.StandardRadioButton();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.m_UDPSettingsGroupbox = new Ixmebex.UIControls.StandardGroupBox();
            this.elementHost5 = new System.Windows.Forms.Integration.ElementHost();
            this.m_UDPModeCombobox = new Ixmebex.UI.Controls.Simple.ProteusCombo();
            this.m_IPv4AddressControl = new Ixmebex.UIControls.IPv4AddressControl();
            this.m_UDPReceivePort = new Ixmebex.UIControls.NumericBox();
            this.standardLabel7 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel14 = new Ixmebex.UIControls.StandardLabel();
            this.m_IPAddressLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_UseTimeStampCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.standardGroupBox1.SuspendLayout();
            this.m_GeneralGroupBox.SuspendLayout();
            this.standardGroupBox2.SuspendLayout();
            this.m_RS232GroupBox.SuspendLayout();
            this.m_UDPSettingsGroupbox.SuspendLayout();
            this.SuspendLayout();
            // 
            // standardGroupBox1
            // 
            this.standardGroupBox1.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox1.Controls.Add(this.m_HeadingCorrectionsBox);
            this.standardGroupBox1.Controls.Add(this.m_PitchRollCorrectionsBox);
            this.standardGroupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox1.Location = new System.Drawing.Point(227, 3);
            this.standardGroupBox1.Name = "standardGroupBox1";
            this.standardGroupBox1.Size = new System.Drawing.Size(200, 138);
            this.standardGroupBox1.TabIndex = 0;
            this.standardGroupBox1.TabStop = false;
            this.standardGroupBox1.Text = "Installation Correction";
            // 
            // m_HeadingCorrectionsBox
            // 
            this.m_HeadingCorrectionsBox.AutoSize = true;
            this.m_HeadingCorrectionsBox.BackColor = System.Drawing.Color.Black;
            this.m_HeadingCorrectionsBox.DecimalPlaces = ((uint)(3u));
            this.m_HeadingCorrectionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HeadingCorrectionsBox.Heading = double.NaN;
            this.m_HeadingCorrectionsBox.HeadingLabel = "Heading";
            this.m_HeadingCorrectionsBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HeadingCorrectionsBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HeadingCorrectionsBox.HighlightOnUserModify = true;
            this.m_HeadingCorrectionsBox.Location = new System.Drawing.Point(2, 94);
            this.m_HeadingCorrectionsBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_HeadingCorrectionsBox.MaxValue = 359.9999999999D;
            this.m_HeadingCorrectionsBox.MinValue = -180D;
            this.m_HeadingCorrectionsBox.Name = "m_HeadingCorrectionsBox";
            this.m_HeadingCorrectionsBox.ReadOnly = false;
            this.m_HeadingCorrectionsBox.Size = new System.Drawing.Size(190, 26);
            this.m_HeadingCorrectionsBox.TabIndex = 1;
            this.m_HeadingCorrectionsBox.UserModified = false;
            this.m_HeadingCorrectionsBox.Valid = false;
            // 
            // m_PitchRollCorrectionsBox
            // 
            this.m_PitchRollCorrectionsBox.AutoSize = true;
            this.m_PitchRollCorrectionsBox.BackColor = System.Drawing.Color.Black;
            this.m_PitchRollCorrectionsBox.DecimalPlaces = ((uint)(3u));
            this.m_PitchRollCorrectionsBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_PitchRollCorrectionsBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_PitchRollCorrectionsBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_PitchRollCorrectionsBox.HighlightOnUserModify = true;
            this.m_PitchRollCorrectionsBox.Location = new System.Drawing.Point(2, 22);
            this.m_PitchRollCorrectionsBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_PitchRollCorrectionsBox.MaxValue = 180D;
            this.m_PitchRollCorrectionsBox.MinValue = -180D;
            this.m_PitchRollCorrectionsBox.Name = "m_PitchRollCorrectionsBox";
            this.m_PitchRollCorrectionsBox.Pitch = double.NaN;
            this.m_PitchRollCorrectionsBox.PitchLabel = "Roll";
            this.m_PitchRollCorrectionsBox.PitchReadOnly = false;
            this.m_PitchRollCorrectionsBox.PitchValid = false;
            this.m_PitchRollCorrectionsBox.ReadOnly = false;
            this.m_PitchRollCorrectionsBox.Roll = double.NaN;
            this.m_PitchRollCorrectionsBox.RollLabel = "Pitch";
            this.m_PitchRollCorrectionsBox.RollReadOnly = false;
            this.m_PitchRollCorrectionsBox.RollValid = false;
            this.m_PitchRollCorrectionsBox.Size = new System.Drawing.Size(190, 62);
            this.m_PitchRollCorrectionsBox.TabIndex = 0;
            this.m_PitchRollCorrectionsBox.UserModified = false;
            this.m_PitchRollCorrectionsBox.Valid = false;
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
            this.m_GeneralGroupBox.Size = new System.Drawing.Size(218, 99);
            this.m_GeneralGroupBox.TabIndex = 4;
            this.m_GeneralGroupBox.TabStop = false;
            this.m_GeneralGroupBox.Text = "General";
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(60, 60);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(150, 26);
            this.elementHost1.TabIndex = 52;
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
            this.m_UseInTrackingCheckBox.Location = new System.Drawing.Point(5, 375);
            this.m_UseInTrackingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseInTrackingCheckBox.Name = "m_UseInTrackingCheckBox";
            this.m_UseInTrackingCheckBox.Size = new System.Drawing.Size(111, 20);
            this.m_UseInTrackingCheckBox.TabIndex = 5;
            this.m_UseInTrackingCheckBox.Text = "Use in Tracking";
            this.m_UseInTrackingCheckBox.UserModified = false;
            this.m_UseInTrackingCheckBox.UseVisualStyleBackColor = true;
            // 
            // standardGroupBox2
            // 
            this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
            this.standardGroupBox2.Controls.Add(this.m_AttitudeStdDevBox);
            this.standardGroupBox2.Controls.Add(this.m_HeadingStdDevBox);
            this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardGroupBox2.Location = new System.Drawing.Point(230, 147);
            this.standardGroupBox2.Name = "standardGroupBox2";
            this.standardGroupBox2.Size = new System.Drawing.Size(197, 98);
            this.standardGroupBox2.TabIndex = 0;
            this.standardGroupBox2.TabStop = false;
            this.standardGroupBox2.Text = "Standard Deviations";
            // 
            // m_AttitudeStdDevBox
            // 
            this.m_AttitudeStdDevBox.AutoSize = true;
            this.m_AttitudeStdDevBox.BackColor = System.Drawing.Color.Black;
            this.m_AttitudeStdDevBox.DecimalPlaces = ((uint)(2u));
            this.m_AttitudeStdDevBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AttitudeStdDevBox.Heading = double.NaN;
            this.m_AttitudeStdDevBox.HeadingLabel = "Attitude";
            this.m_AttitudeStdDevBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_AttitudeStdDevBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_AttitudeStdDevBox.HighlightOnUserModify = true;
            this.m_AttitudeStdDevBox.Location = new System.Drawing.Point(2, 22);
            this.m_AttitudeStdDevBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_AttitudeStdDevBox.MaxValue = 1D;
            this.m_AttitudeStdDevBox.MinValue = 0.01D;
            this.m_AttitudeStdDevBox.Name = "m_AttitudeStdDevBox";
            this.m_AttitudeStdDevBox.ReadOnly = false;
            this.m_AttitudeStdDevBox.Size = new System.Drawing.Size(190, 26);
            this.m_AttitudeStdDevBox.TabIndex = 1;
            this.m_AttitudeStdDevBox.UserModified = false;
            this.m_AttitudeStdDevBox.Valid = false;
            // 
            // m_HeadingStdDevBox
            // 
            this.m_HeadingStdDevBox.AutoSize = true;
            this.m_HeadingStdDevBox.BackColor = System.Drawing.Color.Black;
            this.m_HeadingStdDevBox.DecimalPlaces = ((uint)(2u));
            this.m_HeadingStdDevBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_HeadingStdDevBox.Heading = double.NaN;
            this.m_HeadingStdDevBox.HeadingLabel = "Heading";
            this.m_HeadingStdDevBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_HeadingStdDevBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_HeadingStdDevBox.HighlightOnUserModify = true;
            this.m_HeadingStdDevBox.Location = new System.Drawing.Point(2, 58);
            this.m_HeadingStdDevBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.m_HeadingStdDevBox.MaxValue = 1D;
            this.m_HeadingStdDevBox.MinValue = 0.01D;
            this.m_HeadingStdDevBox.Name = "m_HeadingStdDevBox";
            this.m_HeadingStdDevBox.ReadOnly = false;
            this.m_HeadingStdDevBox.Size = new System.Drawing.Size(190, 26);
            this.m_HeadingStdDevBox.TabIndex = 1;
            this.m_HeadingStdDevBox.UserModified = false;
            this.m_HeadingStdDevBox.Valid = false;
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
            this.m_UseHeadingCheckBox.Location = new System.Drawing.Point(5, 345);
            this.m_UseHeadingCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseHeadingCheckBox.Name = "m_UseHeadingCheckBox";
            this.m_UseHeadingCheckBox.Size = new System.Drawing.Size(95, 20);
            this.m_UseHeadingCheckBox.TabIndex = 8;
            this.m_UseHeadingCheckBox.Text = "Use heading";
            this.m_UseHeadingCheckBox.UserModified = false;
            this.m_UseHeadingCheckBox.UseVisualStyleBackColor = false;
            this.m_UseHeadingCheckBox.Visible = false;
            // 
            // m_RS232GroupBox
            // 
            this.m_RS232GroupBox.BackColor = System.Drawing.Color.Black;
            this.m_RS232GroupBox.Controls.Add(this.elementHost4);
            this.m_RS232GroupBox.Controls.Add(this.elementHost3);
            this.m_RS232GroupBox.Controls.Add(this.elementHost2);
            this.m_RS232GroupBox.Controls.Add(this.m_PortLabel);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel6);
            this.m_RS232GroupBox.Controls.Add(this.standardLabel5);
            this.m_RS232GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_RS232GroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_RS232GroupBox.Location = new System.Drawing.Point(5, 147);
            this.m_RS232GroupBox.Name = "m_RS232GroupBox";
            this.m_RS232GroupBox.Size = new System.Drawing.Size(218, 137);
            this.m_RS232GroupBox.TabIndex = 20;
            this.m_RS232GroupBox.TabStop = false;
            this.m_RS232GroupBox.Text = "Comms Settings";
            // 
            // elementHost4
            // 
            this.elementHost4.Location = new System.Drawing.Point(104, 96);
            this.elementHost4.Name = "elementHost4";
            this.elementHost4.Size = new System.Drawing.Size(105, 26);
            this.elementHost4.TabIndex = 52;
            this.elementHost4.Text = "elementHost1";
            this.elementHost4.Child = this.m_DataParityStopComboBox;
            // 
            // elementHost3
            // 
            this.elementHost3.Location = new System.Drawing.Point(104, 58);
            this.elementHost3.Name = "elementHost3";
            this.elementHost3.Size = new System.Drawing.Size(105, 26);
            this.elementHost3.TabIndex = 52;
            this.elementHost3.Text = "elementHost1";
            this.elementHost3.Child = this.m_BaudRateComboBox;
            // 
            // elementHost2
            // 
            this.elementHost2.Location = new System.Drawing.Point(104, 20);
            this.elementHost2.Name = "elementHost2";
            this.elementHost2.Size = new System.Drawing.Size(105, 26);
            this.elementHost2.TabIndex = 52;
            this.elementHost2.Text = "elementHost1";
            this.elementHost2.Child = this.m_PortCombo;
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
            this.m_UDPRadioButton.Location = new System.Drawing.Point(142, 111);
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
            this.m_SerialRadioButton.Location = new System.Drawing.Point(75, 111);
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
            this.standardLabel1.Location = new System.Drawing.Point(7, 114);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(50, 15);
            this.standardLabel1.TabIndex = 24;
            this.standardLabel1.Text = "Comms";
            // 
            // m_UDPSettingsGroupbox
            // 
            this.m_UDPSettingsGroupbox.BackColor = System.Drawing.Color.Black;
            this.m_UDPSettingsGroupbox.Controls.Add(this.elementHost5);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPv4AddressControl);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_UDPReceivePort);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel7);
            this.m_UDPSettingsGroupbox.Controls.Add(this.standardLabel14);
            this.m_UDPSettingsGroupbox.Controls.Add(this.m_IPAddressLabel);
            this.m_UDPSettingsGroupbox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UDPSettingsGroupbox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UDPSettingsGroupbox.Location = new System.Drawing.Point(5, 147);
            this.m_UDPSettingsGroupbox.Name = "m_UDPSettingsGroupbox";
            this.m_UDPSettingsGroupbox.Padding = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this.m_UDPSettingsGroupbox.Size = new System.Drawing.Size(218, 137);
            this.m_UDPSettingsGroupbox.TabIndex = 27;
            this.m_UDPSettingsGroupbox.TabStop = false;
            this.m_UDPSettingsGroupbox.Text = "UDP Settings";
            this.m_UDPSettingsGroupbox.Visible = false;
            // 
            // elementHost5
            // 
            this.elementHost5.Location = new System.Drawing.Point(52, 22);
            this.elementHost5.Name = "elementHost5";
            this.elementHost5.Size = new System.Drawing.Size(150, 26);
            this.elementHost5.TabIndex = 52;
            this.elementHost5.Text = "elementHost1";
            this.elementHost5.Child = this.m_UDPModeCombobox;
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
            this.m_UDPReceivePort.UnitType = Ixmebex.UIControls.UnitType.None;
            this.m_UDPReceivePort.UnitValue = Ixmebex.UIControls.UnitValue.Metres;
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
            // m_UseTimeStampCheckBox
            // 
            this.m_UseTimeStampCheckBox.AutoSize = true;
            this.m_UseTimeStampCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_UseTimeStampCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_UseTimeStampCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_UseTimeStampCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_UseTimeStampCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_UseTimeStampCheckBox.HighlightOnUserModify = true;
            this.m_UseTimeStampCheckBox.Location = new System.Drawing.Point(5, 317);
            this.m_UseTimeStampCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_UseTimeStampCheckBox.Name = "m_UseTimeStampCheckBox";
            this.m_UseTimeStampCheckBox.Size = new System.Drawing.Size(132, 20);
            this.m_UseTimeStampCheckBox.TabIndex = 28;
            this.m_UseTimeStampCheckBox.Text = "Use Message Time";
            this.m_UseTimeStampCheckBox.UserModified = false;
            this.m_UseTimeStampCheckBox.UseVisualStyleBackColor = false;
            this.m_ToolTip.SetToolTip(this.m_UseTimeStampCheckBox, "Use the time from the message as the time of validity.\r\nOnly used when the softwa" +
        "re is UTC time synchronised.");
            // 
            // PitchRollPropertyMain
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_UseTimeStampCheckBox);
            this.Controls.Add(this.m_UDPSettingsGroupbox);
            this.Controls.Add(this.m_UDPRadioButton);
            this.Controls.Add(this.m_RS232GroupBox);
            this.Controls.Add(this.m_SerialRadioButton);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_UseHeadingCheckBox);
            this.Controls.Add(this.m_UseInTrackingCheckBox);
            this.Controls.Add(this.m_GeneralGroupBox);
            this.Controls.Add(this.standardGroupBox2);
            this.Controls.Add(this.standardGroupBox1);
            this.Name = "PitchRollPropertyMain";
            this.standardGroupBox1.ResumeLayout(false);
            this.standardGroupBox1.PerformLayout();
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
        #endregion
    }
}
