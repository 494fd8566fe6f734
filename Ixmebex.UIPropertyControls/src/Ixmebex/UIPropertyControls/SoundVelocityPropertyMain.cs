/*
 * Keeps the sound-speed panel in step with one device and its reference frame, and writes edits
 * back. The panel container calls the UpdateUI handlers to fill the controls from the device, its
 * data port and incoming observations. ApplyChangedUISettings reads them back and applies the name
 * and type. It then assigns either the serial settings or a formatted UDP channel, and queues a
 * copy of the device properties. The two radio buttons choose which of two overlapping group boxes
 * is visible, and that same choice decides which comms path is applied.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Windows;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Depth.Interface;
using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Provides editable properties for sound velocity devices.
    /// </summary>
    public partial class SoundVelocityPropertyMain : PropertyBase
    {
        public SoundVelocityPropertyMain()
        {
            this.InitializeComponent();
            // Colours are applied after InitializeComponent because the child controls must
            // already exist to be recoloured.
            Colours.ApplicationColours.SetContainerControlColours(this);

            m_Name.AllowFilePathCharacters = false;
            // These UDP values are only defaults; UpdateUDPSettings replaces them when the
            // device's primary port turns out to be UDP.
            SetDefaultUdpValues();
        }

        private void SetDefaultUdpValues()
        {
            // Serial stays checked from the designer, so without UDP support the serial panel is
            // the only reachable one.
            if (!ProductSettings.SupportsUDP) { m_UDPRadioButton.Enabled = false; }
            m_UDPModeCombobox.Clear();
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            // Enum.GetNames lists names in value order, so index 2 is the third declared
            // UDPTransferMode.
            m_UDPModeCombobox.SelectedIndex = 2;
            m_IPv4AddressControl.IPAddressString = "127.0.0.1";
            m_UDPReceivePort.Value = 50001d;
        }

        /// <summary>
        /// react to the reference frame property updated event
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame ref_frame = PropertyContainer.LookupReferenceFrame();

            if (ref_frame == null || args == null) { return; }

            // ModifiedField is a flag set; only a change that includes the Name bit refreshes the
            // name box.
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
            {
                UpdateName(m_Name, ref_frame);
            }
        }

        /// <summary>
        /// React to the device instance ready event.
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            PressureDepthSensorProperties inst_prop = PropertyContainer.LookupDevice().GetPropertiesCopy() as
                 PressureDepthSensorProperties;
            // The base handler runs only when the copied properties are
            // PressureDepthSensorProperties; any other property type leaves the panel unchanged.
            if (inst_prop != null)
                base.UpdateUIAfterDeviceInstanceReady(args);
        }

        /// <summary>
        /// React to the device peroperty updated event. Update the UI to react to the updated property value.
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IDevice inst_device = PropertyContainer.LookupDevice();
            if (args == null || inst_device == null) { return; }

            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, inst_device);

            // Comms controls are refreshed only when the event carries no updated-properties list;
            // otherwise just the type combo is updated.
            if (args.UpdatedDeviceProperties == null)
            {
                if (IsCurrentDevicePortUDP(inst_device.UID))
                {
                    m_UDPRadioButton.Checked = true;
                    m_SerialRadioButton.Checked = false;
                    string dataport_name = inst_device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(dataport_name))
                    {
                        UpdateUDPSettings(dataport_name);
                    }
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    m_UDPRadioButton.Checked = false;
                }

                // The RS232 combos are filled in both branches, so switching the radio button to
                // serial later shows the device's current serial values.
                PopulatePrimaryRS232Settings(inst_device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }
        }


        /// <summary>
        /// React to the device observation event. Update the UI to react to the recived observation. 
        /// </summary>
        /// <param name="args"></param>
        public override void UpdateUIWithDeviceObservation(DeviceObservationEventArgs args)
        {
            if (args == null) { return; }

            ISoundSpeedObs snd = args.DeviceObservations.First() as ISoundSpeedObs;

            m_SoundVelocityBox.Speed = snd.Speed;

            // Only the 24-hour time of day is shown; the date is dropped after conversion to
            // common time.
            m_LastUpdateTime.Text = m_TimeProvider.ConvertToCommonTime(snd.TimeStamp).ToString("HH:mm:ss");
        }

        /// <summary>
        /// Pack the current state of the UI back into the data containers 
        /// </summary>
        /// <param name="bDontApplyToPhysicalDevice"></param>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice device = PropertyContainer.LookupDevice();
            IReferenceFrame ref_frame = PropertyContainer.LookupReferenceFrame();

            if (ref_frame == null || device == null) { return false; }

            ApplyName(m_Name, ref_frame);
            ApplyDeviceType(m_TypeCombo, device, ref_frame);

            // The radio state alone picks the comms path, so the hidden panel's values are never
            // applied.
            if (m_SerialRadioButton.Checked)
            {
                ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                // Get the UDP settings.
                IPAddress receive_ip_address = m_IPv4AddressControl.IPAddress;
                // The combo index is cast straight to the enum, which holds only while the list is
                // filled from Enum.GetNames in value order.
                UDPTransferMode trasfer_mode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "IP Address", receive_ip_address.ToString());
                // The invariant culture keeps the logged port as digits only, for example 50001,
                // whatever the locale.
                m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP receive port", m_UDPReceivePort.Value.ToString(CultureInfo.InvariantCulture));

                string udp_settings = EthernetHelpers.FormatUDPSettings(trasfer_mode, 
                    receive_ip_address.ToString(), 0, trasfer_mode, receive_ip_address.ToString(), 
                    (int)m_UDPReceivePort.Value, "");
                m_DeviceProvider.AssignDataChannel(device.UID, udp_settings, PortAllocation.Primary);
            }

            // The properties are copied after the channel assignment, so the queued copy reflects
            // the new name, type and port.
            PropertyBase.AddDevicePropertiesToApplyQueue(
                new List<DeviceProperties>( new DeviceProperties[] {device.GetPropertiesCopy()}));

            return true;
        }

        private void m_DistanceFromCRPBox_Load(object sender, EventArgs e)
        {

        }

        private void m_ManualOverrideCheckBox_CheckedChanged(object sender, EventArgs e)
        {

        }

        private void SoundVelocityPropertyMain_Load(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// UDP is detected by a case-sensitive "UDP" substring in the primary port's name; a
        /// missing port or empty name counts as serial.
        /// </summary>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            bool current_port_is_udp = false;

            ICommunicationDevice comms_device = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if (comms_device != null)
            {
                string sName = comms_device.GetName();
                if (!string.IsNullOrEmpty(sName) && sName.Contains("UDP"))
                {
                    current_port_is_udp = true;
                }
            }
            return current_port_is_udp;
        }

        /// <summary>
        /// Set Source UDP parameters from source udp string
        /// </summary>
        /// <param name="sName">Source udp settings string</param>
        private void UpdateUDPSettings(string sName)
        {
            // Strings not recognised as UDP settings are ignored and the current controls stay as
            // they are.
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings udp_details = EthernetHelpers.DecodeUDPString(sName);
                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    m_UDPModeCombobox.SelectedIndex = (int)udp_details.ReceiveMode;
                    m_IPv4AddressControl.IPAddressString = udp_details.ReceiveIPAddress;
                    m_UDPReceivePort.Value = udp_details.RxPort;
                }
                catch (Exception ex)
                {
                    // Decode errors are logged rather than rethrown, so the panel keeps whatever
                    // values were set before the failing step.
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        /// <summary>
        /// Both radio handlers call this; it reads only the UDP button, so any state other than UDP
        /// checked shows the serial box.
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
    }
}
