/*
 * Edits an alarm-report device's name, enable flag and port A link, which is either serial or UDP.
 * Device and reference-frame events refill the controls. The serial or UDP radio button is chosen
 * by whether port A's settings name contains "UDP", and checking it swaps which settings group is
 * visible. ApplyChangedUISettings writes the name, then either the serial settings or a formatted
 * UDP string, then queues a properties copy carrying the enable flag. The UDP mode list is always
 * locked, so only the IP address and ports can be changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Windows.Forms;

using Ixmebex.Communication;
using Ixmebex.DeviceManager.ALRInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.UIPropertyControls
{
    /// <summary>
    /// Shows all the editable properties of a ALRLog object.
    /// </summary>
    public partial class ALRPropertyMain : PropertyBase
    {
        public ALRPropertyMain()
        {
            InitializeComponent();

            // Make sure fonts and colors of 
            // day/night images are correct
            SettingDayTimeColorsChanged();

            // -> Make user unable to change log mode
            m_UDPModeCombobox.Clear();
            // The list is filled from Enum.GetNames, so each index is the position of a name in
            // the enum's value order; index 2 selects the third name.
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            m_UDPModeCombobox.SelectedIndex = 2;
            m_UDPModeCombobox.IsEnabled = false;

            // default ip settings
            m_IPv4AddressControl.IPAddressString = "192.168.179.100";
            // These values replace the ones set in InitializeComponent, so they are the defaults
            // the user sees before any device data arrives.
            m_UDPTransmitPort.Value = 50001;
            m_UDPReceivePort.Value = 50000;

            // Setup the defaults
            m_EnableCheckBox.Checked = true;
            // Both group boxes share one location and size, so exactly one must be visible; this
            // matches the Serial button, which starts checked.
            m_UDPSettingsGroupbox.Visible = false;
            m_RS232GroupBox.Visible = true;


            CanApplyRegardlessOfUILock = true;

        }

        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame RefFrame = PropertyContainer.LookupReferenceFrame();

            if ((RefFrame == null) || (args == null))
                return;

            // ModifiedField is a bit mask, so the name is refreshed whenever the Name bit is set,
            // including when the value is All.
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                UpdateName(m_Name, RefFrame);
        }

        public override void UpdateUIAfterReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs args)
        {
            // A parent change is handled as a change to every field, so the name is always
            // refreshed.
            ReferenceFrameChangedEventArgs e = new ReferenceFrameChangedEventArgs(args.ChildUID, ReferenceFramePropertyField.All);
            UpdateUIAfterReferenceFrameChanged(e);
        }

        /// <summary>
        /// Port A counts as UDP only when its settings name contains "UDP" (case-sensitive); a null
        /// device or an empty name counts as serial.
        /// </summary>
        private bool IsCurrentDevicePortUdp(UID.DeviceUID uid)
        {
            bool isUdp = false;

            Ixmebex.Communication.ICommunicationDevice cs =
                m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);

            if (cs != null)
            {
                string csName = cs.GetName();

                if (!string.IsNullOrEmpty(csName) && csName.Contains(@"UDP"))
                    isUdp = true;
            }

            return isUdp;
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IDevice Device = PropertyContainer.LookupDevice();
            IALR ALR = Device as IALR;

            if ((args == null) || (Device == null) || (ALR == null))
                return;

            // we only want to change settings if it's not a parameter update message
            if (args.UpdatedDeviceProperties == null)
            {
                // -> Determine if serial or UDP and apply settings based on this
                if (IsCurrentDevicePortUdp(Device.UID))
                {
                    // Setting Checked raises CheckedChanged, which swaps the visible group box
                    // through UpdateCommunicationsDisplay.
                    m_UDPRadioButton.Checked = true;

                    string dataPortString = Device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(dataPortString))
                        UpdateUdpSettings(dataPortString);
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                }

                // Serial settings are loaded in both cases, so the serial combos are already
                // filled if the user switches from UDP to serial.
                PopulatePrimaryRS232Settings(Device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }

            // update the enable checkbox
            ALRProperties DeviceProperties = Device.GetPropertiesCopy() as ALRProperties;
            if (DeviceProperties != null)
            {
                m_EnableCheckBox.Checked = DeviceProperties.ALREnabled;
            }

        }

        /// <summary>
        /// Same refresh as UpdateUIAfterDevicePropertyChanged, except that the enable checkbox is
        /// set first and a full refresh happens only when args.DeviceProperties is null.
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            IDevice Device = PropertyContainer.LookupDevice();
            IALR ALR = Device as IALR;

            if ((args == null) || (Device == null) || (ALR == null))
                return;

            // update the enable checkbox
            ALRProperties DeviceProperties = Device.GetPropertiesCopy() as ALRProperties;
            if (DeviceProperties != null)
            {
                m_EnableCheckBox.Checked = DeviceProperties.ALREnabled;
            }

            // we only want to change settings if it's not a parameter update message
            if (args.DeviceProperties == null)
            {
                // -> Determine if serial or UDP and apply settings based on this
                if (IsCurrentDevicePortUdp(Device.UID))
                {
                    m_UDPRadioButton.Checked = true;

                    string dataPortString = Device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(dataPortString))
                        UpdateUdpSettings(dataPortString);
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                }

                PopulatePrimaryRS232Settings(Device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }
        }

        /// <summary>
        /// Returns false without changing anything if the device, its reference frame or its IALR
        /// interface is missing; otherwise the name is always applied before the comms settings.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice Device = PropertyContainer.LookupDevice();
            IReferenceFrame ReferenceFrame = PropertyContainer.LookupReferenceFrame();
            IALR ALR = Device as IALR;

            if ((ReferenceFrame == null) || (Device == null) || (ALR == null))
                return false;

            ApplyName(m_Name, ReferenceFrame);

            if (m_SerialRadioButton.Checked)
            {
                // -> Update serial interface
                ApplyPrimaryRS232Settings(Device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                // -> Re-apply comms settings
                IPAddress ip = m_IPv4AddressControl.IPAddress;
                // The index is cast straight back to the enum, so this is correct only while
                // UDPTransferMode values run 0, 1, 2… in declaration order.
                UDPTransferMode transferMode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                // Every UDP field is logged on each apply, even fields the user did not change,
                // and logging happens before the channel is reassigned.
                m_UserTransactionLog.LogUserTransaction("Change NMEA_AlarmReport", "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change NMEA_AlarmReport", "IP Address", ip.ToString());
                m_UserTransactionLog.LogUserTransaction("Change NMEA_AlarmReport", "UDP transmit port", m_UDPTransmitPort.Value.ToString());
                m_UserTransactionLog.LogUserTransaction("Change NMEA_AlarmReport", "UDP receive port", m_UDPReceivePort.Value.ToString());

                // The same mode and IP address are used for both the transmit and receive sides,
                // so only the two port numbers differ, e.g. Tx 50001 and Rx 50000.
                string comms =
                    EthernetHelpers.FormatUDPSettings(transferMode, ip.ToString(), (int)m_UDPTransmitPort.Value, transferMode, ip.ToString(), (int)m_UDPReceivePort.Value, "");

                m_DeviceProvider.AssignDataChannel(Device.UID, comms, PortAllocation.Primary);
            }

            // Only a copy of the properties is changed and then queued, so the enable flag takes
            // effect only when the queue is applied.
            ALRProperties DeviceProperties = Device.GetPropertiesCopy() as ALRProperties;
            if (DeviceProperties != null)
            {
                DeviceProperties.ALREnabled = m_EnableCheckBox.Checked;
                AddDevicePropertiesToApplyQueue(new List<DeviceProperties>() { DeviceProperties });
            }

            return true;
        }

        /// <summary>
        /// Strings that IsUDPSettings rejects are ignored, so the controls keep their previous
        /// values.
        /// </summary>
        private void UpdateUdpSettings(string sName)
        {
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings udpSettings = EthernetHelpers.DecodeUDPString(sName);

                    // The list is refilled before SelectedIndex is set, so the decoded mode's
                    // index is within range.
                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    m_UDPModeCombobox.IsEnabled = false;
                    m_UDPModeCombobox.SelectedIndex = (int)udpSettings.TransmitMode;

                    m_IPv4AddressControl.IPAddressString = udpSettings.TransmitIPAddress;
                    m_UDPTransmitPort.Value = (double)udpSettings.TxPort;
                    m_UDPReceivePort.Value = (double)udpSettings.RxPort;
                }
                catch (Exception ex)
                {
                    // A decode failure is logged rather than thrown, so one bad port string does
                    // not stop the rest of the device refresh.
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
        /// Both radio handlers call this on every switch, once for the button being unchecked and
        /// once for the one being checked; it only reads m_UDPRadioButton, so repeated calls give
        /// the same result.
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
