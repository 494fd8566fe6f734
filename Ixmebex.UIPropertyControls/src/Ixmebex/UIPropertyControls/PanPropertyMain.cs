/*
 * Keeps a property panel in step with a device that implements IPAN, and writes the operator's
 * edits back to it. The property container calls the UpdateUI methods to fill the controls from
 * the device and its reference frame. ApplyChangedUISettings reads the controls back: it sets the
 * name, then either the serial settings or an encoded UDP data channel, then the transceiver link
 * and the PAN properties. The two radio buttons choose which of two group boxes is shown, and the
 * SMS, raw and wake-up check boxes all run one shared rule. UserModified flags on the controls
 * decide which values are written and logged.
 */
namespace Ixmebex.UIPropertyControls
{
    using Ixmebex.Communication;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.ManualCommand;
    using Ixmebex.DeviceManager.PANInterface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.UI.Controls.Simple;
    using Ixmebex.UI.Helpers;
    using Ixmebex.UID;
    using Ixmebex.UIControls;
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Windows.Controls;

    public partial class PanPropertyMain : PropertyBase
    {
        public PanPropertyMain()
        {
            InitializeComponent();
            // This handler is attached in code, so it must come after InitializeComponent, which
            // creates the combo.
            m_TransceiverCombo.SelectionChangedEvent += new SelectionChangedEventHandler(this.M_TransceiverCombo_SelectionChangedEvent);
            SettingDayTimeColorsChanged();
            
            // Replaces the designer's placeholder text in the scheduling label.
            m_SchedulingTextBox.Text = "BOP systems must use\r\nthis option. Other external\r\nsystems can turn this off if\r\ncommand scheduling is not\r\nrequired.";

            m_Name.AllowFilePathCharacters = false;
            
        }

        /// <summary>
        /// ModifiedField is a bit set, so a change flagged as Name|Type still passes the Name test.
        /// Only the name is refreshed here. Nothing happens if there is no frame or no args.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame refFrame = this.PropertyContainer.LookupReferenceFrame();

            if ((refFrame == null) || (args == null))
            {
                return;
            }

            // Name
            if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
            {
                UpdateName(m_Name, refFrame);
            }

        }

        /// <summary>
        /// Builds a change event for the child with Name, Type, ScaleFactor and Mounting flagged,
        /// so it reuses the path above. Only the Name flag has any effect there.
        /// </summary>
        public override void UpdateUIAfterReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs args)
        {
            ReferenceFrameChangedEventArgs eventArg = new ReferenceFrameChangedEventArgs(args.ChildUID, ReferenceFramePropertyField.Name
                | ReferenceFramePropertyField.ConfigDataItem | ReferenceFramePropertyField.Orientation);
            this.UpdateUIAfterReferenceFrameChanged(eventArg);
        }

        /// <summary>
        /// There are two cases. If UpdatedDeviceProperties is null, the link controls are fully
        /// refreshed; otherwise only the PAN fields flagged in the update are copied into the check
        /// boxes.
        /// </summary>
        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IDevice device = this.PropertyContainer.LookupDevice();
            IReferenceFrame refFrame = this.PropertyContainer.LookupReferenceFrame();
            IPAN panptDevice = device as IPAN;

            if (args == null || device == null || panptDevice == null)
            {
                return;
            }

            string infoString = "Change Pan Device " + (refFrame != null ? refFrame.GetName() : string.Empty);

            if (args.UpdatedDeviceProperties == null)
            {
                // Setting Checked raises CheckedChanged, which calls UpdateCommunicationsDisplay.
                // That swaps the visible group box, and when UDP is chosen it reloads the UDP
                // controls from the data port.
                if (IsCurrentDevicePortUDP(device.UID))
                {
                    m_UDPRadioButton.Checked = true;
                    m_SerialRadioButton.Checked = false;

                    string name = device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(name))
                    {
                        UpdateUDPSettings(name);
                    }
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    m_UDPRadioButton.Checked = false;
                }

                // This runs for both link types, so the hidden serial box also holds the device's
                // current values.
                PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }

            DeviceProperties properties = device.GetPropertiesCopy();
            // If the device returns no property copy, the method stops before any check box is
            // touched.
            if (properties == null)
            {
                return;
            }

            // In the full-refresh case UpdatedDeviceProperties is null, so this cast gives null
            // and the method returns. A refresh never changes the check boxes.
            PANProperties panProperties = args.UpdatedDeviceProperties as PANProperties;

            if (panProperties == null)
            {
                return;
            }

            try
            {
                // The SMS box is shown or hidden from the product setting on every PAN update,
                // whatever fields are flagged.
                m_SMSCheckBox.Visible = ProductSettings.SupportsTelemetryTracking;

                // Each box is set only when its field is flagged. Boxes for fields that are not
                // flagged keep what they show, including edits the operator has not yet applied.
                if (panProperties.ArePropertiesModified(PANPropertyModified.SMS))
                {
                    m_SMSCheckBox.Checked = panProperties.SubscribeToSMS;
                }
                if (panProperties.ArePropertiesModified(PANPropertyModified.RawMode))
                {
                    m_RawModeCheckBox.Checked = panProperties.RawMode;
                }

                if (panProperties.ArePropertiesModified(PANPropertyModified.WakeupTones))
                {
                    m_UseWakeupTonesCheckBox.Checked = panProperties.UseWakeupTones;
                }

                if (panProperties.ArePropertiesModified(PANPropertyModified.ScheduleCommands))
                {
                    m_SchduleCommandsCheckBox.Checked = panProperties.ScheduleCommands;
                }
            }
            catch (Exception e)
            {
                // The exception is logged and not rethrown. Boxes set before the failure keep
                // their new values, and later ones are not set.
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Repeats the link refresh above, then rebuilds the transceiver list and picks which
        /// transceiver is selected.
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            IDevice device = this.PropertyContainer.LookupDevice();
            IPAN panptDevice = device as IPAN;
            IReferenceFrame refFrame = this.PropertyContainer.LookupReferenceFrame();

            if (args == null || device == null || panptDevice == null)
            {
                return;
            }

            string infoString = "Change Pan Device " + (refFrame != null ? refFrame.GetName() : string.Empty);

            DeviceProperties properties = device.GetPropertiesCopy();
            // palProperties is null when the copy is not a PANProperties; it decides below whether
            // the raw/wake-up rule runs.
            PANProperties palProperties = properties as PANProperties;

            if (properties == null)
            {
                return;
            }

            if (args.DeviceProperties == null)
            {
                if (IsCurrentDevicePortUDP(device.UID))
                {
                    m_UDPRadioButton.Checked = true;
                    m_SerialRadioButton.Checked = false;
                    string name = device.DataPort(PortAllocation.Primary);
                    if (!string.IsNullOrEmpty(name))
                    {
                        UpdateUDPSettings(name);
                    }
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    m_UDPRadioButton.Checked = false;
                }

                PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }

            // The list is cleared first, so repeated ready events do not add the transceivers
            // again.
            m_TransceiverCombo.Clear();
            List<IDevice> deviceList = m_DeviceProvider.GetDeviceList();
            List<IDevice> transCeiverList = new List<IDevice>();
            foreach(IDevice dev in deviceList)
            {
                // This is an exact type match, so devices whose UID is a subclass of
                // TransceiverDeviceUID are left out.
                if(dev.UID.GetType().Equals(typeof(TransceiverDeviceUID))) 
                {
                    transCeiverList.Add(dev);
                }
            }
            m_TransceiverCombo.AddRange(transCeiverList.ToArray());

            ITransceiver transceiver = panptDevice.ManualCommandInterface as ITransceiver;
            if (transceiver != null)
            {
                string text = ((IDevice)transceiver).Name;
                // The current interface is found by its ToString text in the combo.
                int selectionIndex = m_TransceiverCombo.FindString(transceiver.ToString());
                m_TransceiverCombo.SelectedIndex = selectionIndex;
            }
            else if (m_TransceiverCombo.Count > 0)
            {
                // With no transceiver assigned, the first entry is picked and marked
                // user-modified, and the container is told of a Source change. The next apply then
                // treats it as the operator's choice and logs it.
                m_TransceiverCombo.SelectedItem = m_TransceiverCombo[0];
                ((UACBase)m_TransceiverCombo).UserModified = true;
                this.PropertyContainer.UnitAwareControlChangeEventHandler(m_TransceiverCombo, new UnitAwareControlChangeEventArgs(ChangeType.Source));
            }

            if (m_TransceiverCombo.Count > 0)
            {
                IDevice selectedDevice = null;
                if (m_TransceiverCombo.SelectedItem != null)
                {
                    selectedDevice = m_TransceiverCombo.SelectedItem as IDevice;
                }
                else
                {
                    // This fallback picks index 0 when the search left nothing selected. Unlike
                    // the case above, it does not set UserModified.
                    m_TransceiverCombo.SelectedIndex = 0;
                    selectedDevice = m_TransceiverCombo.SelectedItem as IDevice;
                }

                if (selectedDevice != null && palProperties != null)
                {
                    // Runs the raw/wake-up rule once, so the wake-up box's enabled state matches
                    // the values just loaded.
                    UpdateRawModeAndUseWakeUpToneControls();
                }
            }
        }

        /// <summary>
        /// Returns false only when the frame, the device or IPAN is missing. It returns true even
        /// when no transceiver is selected and no properties are queued.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice device = this.PropertyContainer.LookupDevice();
            IReferenceFrame refFrame = this.PropertyContainer.LookupReferenceFrame();
            IPAN panDevice = device as IPAN;

            if (refFrame == null || device == null || panDevice == null)
            {
                return false;
            }

            string infoString = "Change Pan Device " + refFrame.GetName();

            ApplyName(m_Name, refFrame);

            if (m_SerialRadioButton.Checked)
            {
                ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
            }
            else
            {
                IPAddress ipAddress = m_IPv4AddressControl.IPAddress;

                // The combo index is cast straight to the enum. This works because
                // UpdateUDPSettings fills the combo with Enum.GetNames in declaration order, so
                // index 0 is the first declared mode.
                UDPTransferMode mode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;

                // These four entries are logged on every UDP apply, whether or not the fields were
                // edited.
                m_UserTransactionLog.LogUserTransaction("Change PAN", "UDP mode", m_UDPModeCombobox.SelectedItem as string);
                m_UserTransactionLog.LogUserTransaction("Change PAN", "IP Address", ipAddress.ToString());
                m_UserTransactionLog.LogUserTransaction("Change PAN", "UDP transmit port", m_UDPTransmitPort.Value.ToString());
                m_UserTransactionLog.LogUserTransaction("Change PAN", "UDP receive port", m_UDPReceivePort.Value.ToString());

                // The same mode and address are used for both directions, so only the ports differ
                // between the transmit and receive halves.
                string udpName = EthernetHelpers.FormatUDPSettings(mode, ipAddress.ToString(), (int)m_UDPTransmitPort.Value, 
                                                                   mode, ipAddress.ToString(), (int)m_UDPReceivePort.Value, string.Empty);

                // The encoded string becomes the device's data channel. IsCurrentDevicePortUDP
                // later recognises this channel when the panel is refreshed.
                m_DeviceProvider.AssignDataChannel(device.UID, udpName, PortAllocation.Primary);
            }

            // Starts from the device's default PAN properties, not its current copy. Fields the
            // operator did not change keep those defaults, except ScheduleCommands, which is
            // always copied.
            PANProperties properties = device.GetDefaultProperties<PANProperties>();

            IDevice dev = m_TransceiverCombo.SelectedItem as IDevice;
            // The same selected item is cast two ways: as IDevice for its UID and as ITransceiver
            // for its settings.
            ITransceiver transceiver = m_TransceiverCombo.SelectedItem as ITransceiver;
            if (transceiver != null)
            {
                if (properties != null)
                {
                    properties.AssignedTelemetryTransciver = transceiver.GetTransceiverUID();
                }
                
                // The association and ManualCommandInterface are set on every apply. Only the log
                // entry depends on the combo having been changed.
                m_DeviceProvider.AssociateDevices(device.UID, ((IDevice)transceiver).UID);

                panDevice.ManualCommandInterface = (IManualCommand)transceiver;


                if (m_TransceiverCombo.UserModified)
                {
                    m_UserTransactionLog.LogUserTransaction(infoString, "ManualCommandInterface", m_TransceiverCombo.SelectedItem.ToString());
                }
            }

            // Properties are queued only when a transceiver is selected and default PAN properties
            // exist. Otherwise only the name and link changes take effect.
            if (m_TransceiverCombo.Count > 0 && transceiver != null && properties != null)
            {
                // Clearing the flag means later applies do not log the transceiver again unless it
                // changes.
                m_TransceiverCombo.UserModified = false;

                TransceiverProperties devProperties = transceiver.GetDesiredSettings();

                properties.AssignedTelemetryTransciver = transceiver.GetTransceiverUID();

                if (devProperties != null)
                {
                    // Each box is copied only if the operator changed it. A box left alone, or
                    // changed only by this code without setting UserModified, leaves the default
                    // in place.
                    if (m_RawModeCheckBox.UserModified)
                    {
                        properties.RawMode = m_RawModeCheckBox.Checked;
                    }

                    if (m_UseWakeupTonesCheckBox.UserModified)
                    {
                        properties.UseWakeupTones = m_UseWakeupTonesCheckBox.Checked;
                    }

                    if (m_SMSCheckBox.UserModified)
                    {
                        properties.SubscribeToSMS = m_SMSCheckBox.Checked;
                    }
                }

                if (dev != null && devProperties != null)
                {
                    // TelemetryWaitOverride is set on the transceiver's desired settings, which
                    // are queued together with the PAN properties below.
                    devProperties.TelemetryWaitOverride = true;
                }

                properties.ScheduleCommands = m_SchduleCommandsCheckBox.Checked;

                PropertyBase.AddDevicePropertiesToApplyQueue(new List<DeviceProperties>() { properties, devProperties });
            }

            return true;
        }

        /// <summary>
        /// Shows the wake-up box only when the transceiver's current settings implement
        /// IType4Properties. An item that is not an ITransceiver leaves its visibility as it was.
        /// </summary>
        private void M_TransceiverCombo_SelectionChangedEvent(object sender, SelectionChangedEventArgs e)
        {
            IDevice pTxcvr = m_TransceiverCombo.SelectedItem as IDevice;
            ITransceiver pTransceiver = m_TransceiverCombo.SelectedItem as ITransceiver;
            if(pTransceiver != null)
            {
                DeviceProperties tcvrProperties = (DeviceProperties)pTransceiver.GetCurrentSettings();
                IType4Properties pxcvr4Properties = tcvrProperties as IType4Properties;

                if(pxcvr4Properties != null)
                {
                    m_UseWakeupTonesCheckBox.Visible = true;
                    return;
                }
                m_UseWakeupTonesCheckBox.Visible = false;
            }
        }

        private void m_RawMode_CheckedChanged(object sender, EventArgs e)
        {
            UpdateRawModeAndUseWakeUpToneControls();
        }

        private void m_UseWakeupTones_CheckedChanged(object sender, EventArgs e)
        {
            UpdateRawModeAndUseWakeUpToneControls();
        }

        /// <summary>
        /// Both SMS branches apply the same rule. With raw mode on, the wake-up box is disabled
        /// and, if it is checked, it is unchecked and marked user-modified so the next apply writes
        /// false. Unchecking it fires its CheckedChanged and re-enters here. For example, with raw
        /// on and wake-up on, the box is unchecked; the nested pass sees it unchecked and only
        /// disables it. With raw mode off, the box is enabled again.
        /// </summary>
        private void UpdateRawModeAndUseWakeUpToneControls()
        {
            if (m_SMSCheckBox.Checked)
            {
                if (m_RawModeCheckBox.Checked)
                {
                    if (m_UseWakeupTonesCheckBox.Checked)
                    {
                        m_UseWakeupTonesCheckBox.Checked = false;
                        m_UseWakeupTonesCheckBox.UserModified = true;
                    }

                    m_UseWakeupTonesCheckBox.Enabled = false;
                }
                else
                {
                    m_UseWakeupTonesCheckBox.Enabled = true;
                }
            }
            else
            {
                if (m_RawModeCheckBox.Checked)
                {
                    m_UseWakeupTonesCheckBox.Enabled = false;
                    if (m_UseWakeupTonesCheckBox.Checked)
                    {
                        m_UseWakeupTonesCheckBox.Checked = false;
                        m_UseWakeupTonesCheckBox.UserModified = true;
                    }
                }
                else
                {
                    m_UseWakeupTonesCheckBox.Enabled = true;
                }
            }
        }

        private void m_SMSCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateRawModeAndUseWakeUpToneControls();
        }

        private void standardGroupBox2_Enter(object sender, EventArgs e)
        {
            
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
        /// Both group boxes sit at the same place, so exactly one is shown, based only on
        /// m_UDPRadioButton. Each time UDP is shown, its controls are reloaded from the stored data
        /// channel, replacing any values typed but not applied.
        /// </summary>
        private void UpdateCommunicationsDisplay()
        {
            if (m_UDPRadioButton.Checked)
            {
                m_UDPSettingsGroupbox.Visible = true;
                m_RS232GroupBox.Visible = false;

                IDevice device = this.PropertyContainer.LookupDevice();
                string name = device.DataPort(PortAllocation.Primary);
                if (!string.IsNullOrEmpty(name))
                {
                    UpdateUDPSettings(name);
                }
            }
            else
            {
                m_UDPSettingsGroupbox.Visible = false;
                m_RS232GroupBox.Visible = true;

            }
        }
     
        /// <summary>
        /// If sName is an encoded UDP channel, the controls are filled from it; otherwise they get
        /// fixed defaults. The mode combo is rebuilt and disabled in both cases, so the operator
        /// cannot change the mode here.
        /// </summary>
        private void UpdateUDPSettings(string sName)
        {
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings info = EthernetHelpers.DecodeUDPString(sName);
                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange((Enum.GetNames(typeof(UDPTransferMode))));
                    m_UDPModeCombobox.IsEnabled = false;
                    // The enum value is used as the combo index, which assumes the enum values are
                    // 0 to n-1 in declaration order.
                    m_UDPModeCombobox.SelectedIndex = (int)info.TransmitMode;
                    m_IPv4AddressControl.IPAddressString = info.TransmitIPAddress;

                    m_UDPTransmitPort.Value = (double)info.TxPort;
                    m_UDPReceivePort.Value = (double)info.RxPort;
                }
                catch (Exception exc)
                {
                    // If decoding fails, the error is logged and the controls set before the
                    // failure keep their new values.
                    WindowsEvent.Log(exc.ToString());
                }
            }
            else
            {
                m_UDPModeCombobox.Clear();
                m_UDPModeCombobox.AddRange((Enum.GetNames(typeof(UDPTransferMode))));
                m_UDPModeCombobox.IsEnabled = false;
                m_UDPModeCombobox.SelectedIndex = (int)UDPTransferMode.Duplex;
                m_IPv4AddressControl.IPAddressString = "127.0.0.1";

                m_UDPTransmitPort.Value = 50001d;
                m_UDPReceivePort.Value = 50000d;
            }
        }

        /// <summary>
        /// The test is a case-sensitive search for "UDP" in the data-port device's name. A missing
        /// device or an empty name counts as serial.
        /// </summary>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            bool bUDPMode = false;
            ICommunicationDevice dataDevice = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if (dataDevice != null)
            {
                string name = dataDevice.GetName();
                if (!string.IsNullOrEmpty(name))
                {
                    if (name.Contains("UDP"))
                    {
                        bUDPMode = true;
                    }
                }
            }
            return bUDPMode;
        }
    }
}
