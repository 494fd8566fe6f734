/*
 * Presents a system-status device's name, enable flag and primary communications channel, and
 * turns user edits back into device changes. The constructor sets defaults. The UpdateUIAfter…
 * overrides refresh the controls from the reference frame, the primary data-port settings and the
 * device properties. ApplyChangedUISettings writes the name, then the serial or UDP channel, then
 * queues the enable flag. Which of two overlapping group boxes is shown always follows the
 * Serial/UDP radio buttons through UpdateCommunicationsDisplay.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.SystemStatusInterface;


using Ixmebex.Communication;
using Ixmebex.UI.Controls.Simple;

namespace Ixmebex.UIPropertyControls
{
    public partial class SystemStatusPropertyMain : PropertyBase
    {
        /// <summary>
        /// These defaults apply until a device event overwrites them. They replace the designer's
        /// port values, so transmit becomes 50001 and receive 50000.
        /// </summary>
        public SystemStatusPropertyMain()
        {
            InitializeComponent();
            SettingDayTimeColorsChanged();

            m_UDPModeCombobox.Clear();
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            // The index selects the third name from Enum.GetNames, which lists names in
            // underlying-value order. The combo is disabled, so only UpdateUdpSettings changes the
            // mode the user sees.
            m_UDPModeCombobox.SelectedIndex = 2;
            m_UDPModeCombobox.IsEnabled = false;

            m_IPv4AddressControl.IPAddressString = "192.168.179.100";
            m_UDPTransmitPort.Value = 50001;
            m_UDPReceivePort.Value = 50000;

            m_EnableCheckBox.Checked = true;

            // Matches the designer's checked Serial radio button; later switches go through
            // UpdateCommunicationsDisplay.
            this.m_UDPSettingsGroupbox.Visible = false;
            this.m_RS232GroupBox.Visible = true;

            this.CanApplyRegardlessOfUILock = true;
        }

        /// <summary>
        /// Of all the changed fields, only the name is reflected here. The method does nothing when
        /// the frame or the args are null.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            var referenceFrame = this.PropertyContainer.LookupReferenceFrame();

            if (referenceFrame == null || args == null) return;

            // Bitmask test: for ModifiedField = Name | Color, the AND is nonzero, so the name is
            // refreshed; for Color alone it is zero.
            if ((args.ModifiedField & (ReferenceFramePropertyField.Name)) != 0)
            {
                UpdateName(m_Name, referenceFrame);
            }
        }

        /// <summary>
        /// Builds synthetic change args with several flags so that the frame-changed handler runs
        /// again; of these flags, only Name has an effect there.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs args)
        {
            var eventArgs = new ReferenceFrameChangedEventArgs(args.ChildUID, ReferenceFramePropertyField.DistanceFromParent | ReferenceFramePropertyField.Orientation |
                                                               ReferenceFramePropertyField.Name | ReferenceFramePropertyField.EditorData);

            this.UpdateUIAfterReferenceFrameChanged(eventArgs);
        }

        /// <summary>
        /// Returns true only when the primary port's settings name contains "UDP" (case-sensitive).
        /// A null settings object or an empty name gives false, which callers treat as serial.
        /// </summary>
        private bool IsCurrentDevicePortUdp(DeviceUID uid)
        {
            bool bIsUDPPort = false;
            var commDevice = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if (commDevice != null)
            {
                string settingName = commDevice.GetName();
                if (!string.IsNullOrEmpty(settingName) && settingName.Contains("UDP"))
                    bIsUDPPort = true;

            }

            return bIsUDPPort;
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            var device = this.PropertyContainer.LookupDevice();
            var systemStatus = device as ISystemStatus;
            if (args == null || device == null || systemStatus == null)
                return;

            // A null property set means a full refresh, so the comms mode and serial combos are
            // reloaded from the device.
            if (args.UpdatedDeviceProperties == null)
            {
                if (IsCurrentDevicePortUdp(device.UID))
                {
                    // Setting Checked raises CheckedChanged, which swaps the visible group box.
                    m_UDPRadioButton.Checked = true;

                    // UpdateUdpSettings decodes this string and ignores it if it is not a UDP
                    // settings string.
                    string settingName = device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(settingName))
                        UpdateUdpSettings(settingName);
                }
                else
                    m_SerialRadioButton.Checked = true;

                // Serial combos are filled even in UDP mode, so switching to Serial shows the
                // device's current serial values.
                this.PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }

            // When the property set is null, the cast below gives null, so the checkbox is left
            // unchanged.
            if (device.UID == args.UpdatedDeviceUID)
            {
                Ixmebex.DeviceManager.SystemStatusInterface.SystemStatusProperties tmpProperties = args.UpdatedDeviceProperties as Ixmebex.DeviceManager.SystemStatusInterface.SystemStatusProperties;
                // Only a flagged change to SystemStatusEnabled updates the checkbox, so unrelated
                // property updates leave user edits alone.
                if (tmpProperties != null &&
                    tmpProperties.ArePropertiesModified(Ixmebex.DeviceManager.SystemStatusInterface.SystemStatusPropertyModified.SystemStatusEnabled))
                {
                    m_EnableCheckBox.Checked = tmpProperties.SystemStatusEnabled;
                }
            }
        }

        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            var device = this.PropertyContainer.LookupDevice();
            var systemStatus = device as ISystemStatus;
            if (args == null || device == null || systemStatus == null)
                return;

            // The enable state is read from a copy of the device properties on every ready event,
            // whether or not DeviceProperties is null.
            var tmpProperties = device.GetPropertiesCopy() as Ixmebex.DeviceManager.SystemStatusInterface.SystemStatusProperties;
            if (tmpProperties != null)
            {
                m_EnableCheckBox.Checked = tmpProperties.SystemStatusEnabled;
            }

            if (args.DeviceProperties == null)
            {
                if (IsCurrentDevicePortUdp(device.UID))
                {
                    m_UDPRadioButton.Checked = true;
                    string settingName = device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(settingName))
                        UpdateUdpSettings(settingName);
                }
                else
                    m_SerialRadioButton.Checked = true;

                this.PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }
        }

        /// <summary>
        /// Returns false and applies nothing unless both a reference frame and an ISystemStatus
        /// device exist. Otherwise it applies the name first, then the channel chosen by the radio
        /// buttons, then queues the enable flag.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            var device = this.PropertyContainer.LookupDevice();
            var referenceFrame = this.PropertyContainer.LookupReferenceFrame();
            var systemStatus = device as ISystemStatus;

            if (referenceFrame == null || device == null || systemStatus == null)
                return false;

            ApplyName(m_Name, referenceFrame);

            if(m_SerialRadioButton.Checked)
            {
                ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                var ipAddr = m_IPv4AddressControl.IPAddress;

                // Relies on the combo holding Enum.GetNames in value order, so index 2 casts to
                // the enum value 2.
                var transferMode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                m_UserTransactionLog.LogUserTransaction("Change SystemStatus", "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change SystemStatus", "IP Address", ipAddr.ToString());
                m_UserTransactionLog.LogUserTransaction("Change SystemStatus", "UDP transmit port", m_UDPTransmitPort.Value.ToString());
                m_UserTransactionLog.LogUserTransaction("Change SystemStatus", "UDP receive port", m_UDPReceivePort.Value.ToString());


                // The one mode and address are written for both directions; only the ports differ.
                string sSettings = EthernetHelpers.FormatUDPSettings(transferMode, ipAddr.ToString(), (int)m_UDPTransmitPort.Value,
                                                                transferMode, ipAddr.ToString(), (int)m_UDPReceivePort.Value, "");

                // Assigns the primary channel, the same one IsCurrentDevicePortUdp later reads
                // back.
                m_DeviceProvider.AssignDataChannel(device.UID, sSettings, PortAllocation.Primary);
            }

            // Get the default device properties for this device.
            var devicePropertyBase = device.GetDefaultProperties<SystemStatusProperties>();
            // Starts from default properties, not current ones, so only SystemStatusEnabled comes
            // from the UI. If this is null, the flag is not queued, but the method still returns
            // true.
            if (devicePropertyBase != null)
            {
                // Now copy the UI settings to the device properties object.
                devicePropertyBase.SystemStatusEnabled = m_EnableCheckBox.Checked;

                // Queue the properties to be applied.
                AddDevicePropertiesToApplyQueue(new List<DeviceProperties>() { devicePropertyBase });
            }


            return true ;
        }

        /// <summary>
        /// Strings that are not UDP settings are ignored. DecodeUDPString runs before any control
        /// is touched, so a decode exception leaves every control unchanged and is only logged.
        /// </summary>
        private void UpdateUdpSettings(string sName)
        {
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings settings = EthernetHelpers.DecodeUDPString(sName);

                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    m_UDPModeCombobox.IsEnabled = false;

                    // Only the transmit mode and address are shown, since ApplyChangedUISettings
                    // writes the same values for receive.
                    m_UDPModeCombobox.SelectedIndex = (int)settings.TransmitMode;

                    m_IPv4AddressControl.IPAddressString = settings.TransmitIPAddress;
                    m_UDPTransmitPort.Value = settings.TxPort;
                    m_UDPReceivePort.Value = settings.RxPort;
                }
                catch(Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Switching the selection raises this handler and the UDP one, so the display update runs
        /// twice. It reads the current state each time, so the result is the same.
        /// </summary>
        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        /// <summary>
        /// Both group boxes sit at the same location, so exactly one must be visible at a time.
        /// </summary>
        private void UpdateCommunicationsDisplay()
        {
            if(m_UDPRadioButton.Checked)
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
    }
}
