/*
 * Fills the heading-sensor panel from the device and reference frame found through
 * PropertyContainer, refreshes it when either raises a change event, and writes the edited values
 * back in ApplyChangedUISettings. The Serial and UDP radio buttons pick the comms path: they
 * switch which of two overlapping group boxes is shown, and on apply only the checked path is sent
 * to m_DeviceProvider. The constructor loads UDP defaults first, and a later device update
 * replaces them with the decoded primary port. Heading correction is inverted on both read and
 * write, and the tracking flag is stored as its negation, the cloak.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.HeadingInterface;
using Ixmebex.Communication;
using Ixmebex.Generic.DataTypes.Primitives;
using System.Net;
using System.Globalization;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Summary description for HeadingPropertyMain.
    /// </summary>
    public partial class HeadingPropertyMain : PropertyBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HeadingPropertyMain()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the child controls it acts on already exist.
            SettingDayTimeColorsChanged();

            //We should not allow file name characters in the name field
            m_Name.AllowFilePathCharacters = false;

            // Replaces the designer's UDP address with loopback and sets the receive port, so the
            // UDP fields hold known values until a device with a UDP port fills them.
            SetDefaultUdpValues();
        }

        /// <summary>
        /// Set default UDP Settings
        /// </summary>
        private void SetDefaultUdpValues()
        {
            //If UDP is not supported, we disable the button
            if(!ProductSettings.SupportsUDP)
            {
                // Only the UDP option is blocked. Serial stays selected because the designer
                // checks it by default.
                m_UDPRadioButton.Enabled = false;
            }
            
            //Fill UDP Modes
            m_UDPModeCombobox.Clear();
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            // Selects the third name returned by Enum.GetNames. ApplyChangedUISettings casts this
            // index back to UDPTransferMode.
            m_UDPModeCombobox.SelectedIndex = 2;
            
            
            m_IPv4AddressControl.IPAddressString = "127.0.0.1";
            m_UDPReceivePort.Value = 50001d;
        }

        /// <summary>
        /// Handle reference frame change events.  The reference frame is looked up through the component's PropertyContainer.
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            // Both lookups must succeed. With no frame or no event args, the panel keeps its
            // current values.
            IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();
            if ((refFrame == null) || (args == null))
                return;

            // These changed field flags indicate a change to the reference frame
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0) UpdateName(m_Name, refFrame);

            // Deal with the Tracking flag
            if ((args.ModifiedField & ReferenceFramePropertyField.Cloak) != 0) m_UseInTrackingCheckBox.Checked = !refFrame.GetCloak();

            // Deal with installation correction
            if ((args.ModifiedField & ReferenceFramePropertyField.Orientation) != 0)
            {
                // Mirrors ApplyChangedUISettings, which inverts the entered heading before storing
                // it. Inverting the stored orientation here shows the heading in the same form it
                // was typed.
                IPitchRollHeading ori = refFrame.GetOrientation();
                ori = TransformationHomogeneous.InvertOrientation(ori);
                m_HeadingCorrectionsBox.Heading = ori.Heading;
            }
        }

        /// <summary>
        /// Handle change events of device properties.
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            // A null UpdatedDeviceProperties is handled below as a full refresh, not as a skip.
            IDevice device = PropertyContainer.LookupDevice();
            if (args == null || device == null)
                return;

            DeviceProperties devProps = args.UpdatedDeviceProperties;

            // Update the name when the change belongs to this device
            if (devProps != null && device.UID == devProps.DeviceUID)
            {
                IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();

                // These changed field flags indicate a change to the underlying device
                if (devProps.ArePropertiesModified(DevicePropertyModified.DeviceName))
                    UpdateName(m_Name, refFrame);
            }
            // Update device type.
            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, device);

            // Port settings are reloaded only on a full refresh. An update for one property leaves
            // the user's comms edits on screen.
            if(args.UpdatedDeviceProperties == null)
            {
                if(IsCurrentDevicePortUDP(device.UID))
                {
                    // Setting Checked raises CheckedChanged, which runs
                    // UpdateCommunicationsDisplay and shows the matching group box.
                    m_UDPRadioButton.Checked = true;
                    m_SerialRadioButton.Checked = false;
                    string udpName = device.DataPort(PortAllocation.Primary);
                    if(!String.IsNullOrEmpty(udpName))
                        UpdateUDPSettings(udpName);
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    m_UDPRadioButton.Checked = false;
                }

                // Runs on both paths, so the serial combos are filled even when UDP is active.
                PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }

            IHeading headingDevice = device as IHeading;
            if(headingDevice != null)
            {
                // The standard deviation is reloaded on every device event, full or partial.
                // Devices that are not IHeading leave the box unchanged.
                m_HeadingStdDevNumericBox.Value = headingDevice.HeadingSD;
            }
        }

        /// <summary>
        /// Apply changed to relevant device or reference frame
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice">If true, only the UI settings are applied.  No physical devices
        /// are affected
        /// </param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Security", "CA2102:CatchNonClsCompliantExceptionsInGeneralHandlers")]
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice device = PropertyContainer.LookupDevice();
            IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();

            // Returns false, and changes nothing, when either lookup fails.
            if (refFrame == null || device == null)
                return false;

            const string logPrefix = "Change Heading Device ";
            string logPage = logPrefix + refFrame.GetName();

            ApplyName(m_Name, refFrame);
            ApplyDeviceType(m_TypeCombo, device, refFrame);
            // Unlike the settings below, the comms branch runs on every apply, whether or not the
            // user edited it. The UDP path logs three entries and reassigns the channel each time.
            if(m_SerialRadioButton.Checked)
            {
                ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                IPAddress ipAddress = m_IPv4AddressControl.IPAddress;
                // The cast treats the combo index as the enum value. Index i becomes
                // UDPTransferMode value i.
                UDPTransferMode transMode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "IP Address", ipAddress.ToString());
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP receive port", m_UDPReceivePort.Value.ToString(CultureInfo.InvariantCulture));

                // Passes the same mode and address twice. The first port is 0 and the second is
                // the receive port. For example, a receive port of 50001 gives 0 for the first
                // port and 50001 for the second.
                string deviceProperty = EthernetHelpers.FormatUDPSettings(transMode, ipAddress.ToString(), 0, transMode,
                                                                          ipAddress.ToString(), (int)m_UDPReceivePort.Value,
                                                                          "");

                m_DeviceProvider.AssignDataChannel(device.UID, deviceProperty, PortAllocation.Primary);
            }

            // Deal with the  Tracking flag
            if (m_UseInTrackingCheckBox.UserModified)
            {
                // this is intentionally reversed !
                Boolean cloaked = !(m_UseInTrackingCheckBox.Checked);
                // Negates the check box. Checked, meaning used in tracking, stores cloaked =
                // false. Unchecked stores cloaked = true.
                refFrame.SetCloak(cloaked);
                m_UserTransactionLog.LogUserTransaction(logPage, "UseInTracking", m_UseInTrackingCheckBox.Checked.ToString());
            }

            // Deal with installation correction
            if (m_HeadingCorrectionsBox.UserModified)
            {
                // Builds the orientation from heading alone, with pitch and roll set to zero. It
                // is then inverted and stored on the frame.
                IPitchRollHeading ori = new PitchRollHeading(0, 0, m_HeadingCorrectionsBox.Heading);
                ori = TransformationHomogeneous.InvertOrientation(ori);
                refFrame.SetOrientation(ori);

                m_UserTransactionLog.LogUserTransaction(logPage, "HeadingCorrection", m_HeadingCorrectionsBox.Heading.ToString());
            }
            
            if(m_HeadingStdDevNumericBox.UserModified)
            {
                // Standard deviation is written only to IHeading devices. Otherwise the edit is
                // dropped and nothing is logged.
                IHeading headingDevice = device as IHeading;
                if(headingDevice != null)
                {
                    headingDevice.HeadingSD = m_HeadingStdDevNumericBox.Value;
                    m_UserTransactionLog.LogUserTransaction(logPage, "HeadingStdDev", m_HeadingStdDevNumericBox.Value.ToString());
                }
            }

            // True means the lookups succeeded. It does not report whether any field changed.
            return true;
        }

        /// <summary>
        /// Checks current device in the form to see if its port is UDP or not
        /// </summary>
        /// <param name="uid"></param>
        /// <returns></returns>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            bool udpIsCurrentDevice = false;
            // A null result counts as not UDP, so the panel falls back to serial.
            ICommunicationDevice commDevice = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if(commDevice != null)
            {
                string sName = commDevice.GetName();
                // Detection is a case-sensitive substring test on the port name. Only names that
                // contain "UDP" select the UDP path.
                if(!String.IsNullOrEmpty(sName) && sName.Contains("UDP"))
                    udpIsCurrentDevice = true;
            }

            return udpIsCurrentDevice;
        }


        /// <summary>
        /// Fills the UDP fields from a port string. Strings that fail IsUDPSettings are ignored.
        /// </summary>
        private void UpdateUDPSettings(string sName)
        {
            //Check if this is udp settings
            if(EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    // Decoding runs before any control is touched. If it throws, the fields keep
                    // their previous values and the exception text goes to WindowsEvent.Log.
                    UDPSettings settings = EthernetHelpers.DecodeUDPString(sName);
                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    // The enum value is used directly as the combo index, the reverse of the cast
                    // in ApplyChangedUISettings.
                    m_UDPModeCombobox.SelectedIndex = (int) settings.ReceiveMode;
                    m_IPv4AddressControl.IPAddressString = settings.ReceiveIPAddress;
                    m_UDPReceivePort.Value = settings.RxPort;
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception.ToString());
                }
            }
        }

        /// <summary>
        /// Both radio handlers run the same refresh, so the display follows whichever button
        /// changes.
        /// </summary>
        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        private void UpdateCommunicationsDisplay()
        {
            // The two group boxes share a location and size. Exactly one is visible, chosen only
            // by the UDP button, so serial is the default whenever UDP is not checked.
            if(m_UDPRadioButton.Checked)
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
    }
}
