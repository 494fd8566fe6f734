/*
 * Binds a time-of-day device's settings to a property panel in both directions. UpdateUIAfter*
 * callbacks copy the device's state into the controls: its data port as serial, UDP or a network
 * address, its trigger port, PPS mode and detection type, and for SNTP devices the update rate and
 * measured offset. ApplyChangedUISettings writes the controls back through the device provider and
 * the ITOD interface, logging each change. Live time messages fill the received-time and
 * arrival-offset boxes, which a timer clears when messages stop. The last arrival offset is kept
 * so Re-Sync can push it to the navigation controller, which Initialize must fetch before
 * Subscribe can listen for sync-offset changes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Windows.Forms;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Scheduler;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UID;
using Ixmebex.UIPropertyControls;
using Ixmebex.UIControls;
using Ixmebex.Environmental;

namespace Ixmebex.UIPropertyControls
{
    public partial class TODPropertyMain : PropertyBase
    {
        /// <summary>
        /// Navigation controller taken from the device provider in Initialize. It stays null until
        /// then, and every use checks for null, so without Initialize no sync-offset subscription
        /// or Re-Sync happens.
        /// </summary>
        private INavigationController m_nsh;

        /// <summary>
        /// TimeSpan.MinValue means no usable arrival offset has been seen yet; ReSyncButton_Click
        /// does nothing while it holds that value.
        /// </summary>
        private TimeSpan m_lastArrivalOffset = TimeSpan.MinValue;

        /// <summary>
        /// Serial is checked in the designer, so the UDP panel starts hidden to match; device
        /// events later pick the real transport.
        /// </summary>
        public TODPropertyMain()
        {
            InitializeComponent();

            // set the initial state of the UDP settings to be hidden
            udpSettings.Visible = false;
            SettingDayTimeColorsChanged();

            m_Name.AllowFilePathCharacters = false;

            SetDefaultUdpValues();
        }

        /// <summary>
        /// Fills the UDP controls with fallback values (broadcast, loopback, port 50001) for
        /// devices whose data port holds no UDP string. UDP is disabled when the product lacks it,
        /// and UpdatePPS only re-enables it when SupportsUDP is true.
        /// </summary>
        private void SetDefaultUdpValues()
        {
            if (ProductSettings.SupportsUDP == false)
            {
                m_UDPRadioButton.Enabled = false;
            }

            m_UDPModeCombobox.Clear();
            m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
            // The selected index equals the enum value only while UDPTransferMode values run 0, 1,
            // 2 … without gaps, because GetNames returns names in value order.
            m_UDPModeCombobox.SelectedIndex = (int)UDPTransferMode.Broadcast;

            m_IPv4AddressControl.IPAddressString = IPAddress.Loopback.ToString();

            m_UDPReceivePort.Value = (double)50001;
        }

        #region Base properties

        // override the property base version of subscribe
        public override void Subscribe()
        {
            base.Subscribe();

            // Connect to this product to get any updates to time message settings
            if (m_nsh != null)
            {
                // This needs m_nsh, so Initialize must run before Subscribe or no listener is
                // registered.
                m_nsh.SubscribeTo_NavControllerPropertyChanged(NSHPropertyChanged);
                // The complement of None marks every field as modified. This makes the SyncOffset
                // test below pass, so the range box is filled straight away instead of waiting for
                // the controller's first change.
                var list = new List<EventArgs>() { new NavControllerPropertyUpdateEventArgs((DeviceUID)m_nsh.UID, ~NavControllerPropertyField.None) };
                NSHPropertyChanged(null, list);
            }
        }

        public override void Initialize(IReferenceFrameManager referenceFrameManager, IGeodesyManager geodesyManager, FilterMgr.IFilterManager filterManager, IDeviceProvider deviceProvider,
            IScheduler scheduler, UISubscriptionHub hub, IUserTransactionLog log, ITimeProvider timeProvider, IEnvironmentalManager environmentalManager)
        {
            base.Initialize(referenceFrameManager, geodesyManager, filterManager, deviceProvider, scheduler, hub, log, timeProvider, environmentalManager);

            if (m_DeviceProvider != null)
            {
                m_nsh = m_DeviceProvider.GetNavigationController();
            }
        }

        /// <summary>
        /// Rebuilds the allowed arrival-offset range text whenever the controller reports a
        /// SyncOffset change. Other fields and other event types in the batch are ignored.
        /// </summary>
        private void NSHPropertyChanged(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs arg in eaList)
            {
                NavControllerPropertyUpdateEventArgs propChangedEvent = arg as NavControllerPropertyUpdateEventArgs;
                if ((propChangedEvent != null) && (m_nsh != null))
                {
                    // Update the ranges that we can set re the sync offset
                    if (0 != (propChangedEvent.ModifiedField & NavControllerPropertyField.SyncOffset))
                    {
                        int syncOffset = m_nsh.GetSyncOffset();

                        // The range is the sync offset ±500 ms, and the format puts a sign on
                        // non-zero values. For example, offset 120 gives "-380 to +620", and
                        // offset 500 gives "0 to +1000".
                        m_ArrivalOffsetRange.Text = (syncOffset - 500).ToString("+#;-#;0") + " to " + (syncOffset + 500).ToString("+#;-#;0");
                    }
                }
            }
        }

        public override void UnSubscribe()
        {
            base.UnSubscribe();

            // UnSubscribe from the events that we want to subscribe to when we start
            if (m_nsh != null)
            {
                // Removes the same handler Subscribe added, so repeated subscribe/unsubscribe
                // cycles do not stack listeners.
                m_nsh.UnSubscribeTo_NavControllerPropertyChanged(NSHPropertyChanged);
            }
        }

        #endregion

        #region TOD messages

        /// <summary>
        /// Fires one interval (600 ms in the designer) after the last time message. It blanks the
        /// received time and arrival offset so stale values do not stay on screen.
        /// </summary>
        private void m_ReceivedTimeStringTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Stopping first makes this a one-shot; the next message restarts the timer.
                m_ReceivedTimeStringTimer.Stop();
                m_UTCBox.Text = string.Empty;
                m_ArrivalOffset.Text = string.Empty;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public override void UpdateUIAfterTODTriggerIn(TriggerInEventArgs args)
        {
            if (args != null)
            {
                m_TriggerInLED.Pulse(300);
            }
        }

        /// <summary>
        /// Shows the time carried by each message and picks an arrival offset to show. An offset
        /// within ±10 s is used as is. A larger offset on an unsynced clock is folded to its
        /// millisecond part. Anything else blanks the box.
        /// </summary>
        public override void UpdateUIAfterTODTimeString(TODTimeStringEventArgs args)
        {
            if (args != null)
            {
                m_UTCBox.Text = args.DateTime.ToString("HH:mm:ss");

                // For precision timing we want the message to arrive between 0 and 1000ms late, this is called the arrival offset.
                if ((args.Difference != TimeSpan.MinValue) && (args.Difference > TimeSpan.FromSeconds(-10.0)) && (args.Difference < TimeSpan.FromSeconds(10.0)))
                {
                    m_lastArrivalOffset = args.Difference;
                    // For example, a difference of 0.35 s shows "+350", and -0.04 s shows "-40".
                    m_ArrivalOffset.Text = args.Difference.TotalMilliseconds.ToString("+#;-#;0");
                }
                else if ((args.Difference != TimeSpan.MinValue) && (!args.TimeSynced))
                {
                    // Milliseconds is only the sub-second part of the difference, so whole seconds
                    // are dropped. For example, 12.7 s gives 700, which becomes -300 below, and
                    // 15.2 s gives 200. Only values above 500 are shifted.
                    int arrOffset = args.Difference.Milliseconds;
                    // check overflow condition
                    if (arrOffset > 500)
                    {
                        arrOffset -= 1000;
                    }

                    var lastArrivalOffsetValue = TimeSpan.FromMilliseconds(arrOffset);
                    m_lastArrivalOffset = lastArrivalOffsetValue;
                    m_ArrivalOffset.Text = lastArrivalOffsetValue.TotalMilliseconds.ToString("+#;-#;0");
                }
                else
                {
                    // m_lastArrivalOffset keeps its previous value here, so Re-Sync can still use
                    // the last good offset.
                    m_ArrivalOffset.Text = "";
                }

                // Stop then Start restarts the countdown, so the display is only cleared 600 ms
                // after the most recent message.
                m_ReceivedTimeStringTimer.Stop();
                m_ReceivedTimeStringTimer.Start();
            }
        }

        #endregion

        public override void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            IReferenceFrame refFrame = PropertyContainer.LookupReferenceFrame();
            if ((null == refFrame) || (null == args))
            {
                return;
            }
            // Only a name change in the reference frame concerns this panel.
            if (0 != (args.ModifiedField & ReferenceFramePropertyField.Name))
            {
                UpdateName(m_Name, refFrame);
            }
        }

        public override void UpdateUIAfterDevicePropertyChanged(DevicePropertyUpdateEventArgs args)
        {
            IDevice device = PropertyContainer.LookupDevice();
            if (null == device)
            {
                return;
            }

            DeviceProperties updatedProps = args.UpdatedDeviceProperties;
            // Property updates for other devices are ignored; only this device's name change is
            // copied into the name box.
            if ((null != updatedProps) && (device.UID == args.UpdatedDeviceUID))
            {
                IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();

                if (updatedProps.ArePropertiesModified(DevicePropertyModified.DeviceName))
                {
                    UpdateName(m_Name, referenceFrame);
                }
            }

            // Update UI with received SNTP event
            if (args is SNTPEventArgs sntpArgs)
            {
                TimeDifferenceTextbox.Text = sntpArgs.OffsetInMs.ToString(CultureInfo.InvariantCulture);
                m_sntpLastReceivedLabel.Text = "Last received: " + sntpArgs.TimeOfReception.ToString("HH:mm:ss");
            }

            // update type combo
            UpdateTypeComboFromAvailableDeviceTypes(m_TypeCombo, device);

            // Port settings are re-read only when the event carries no property set. Ordinary
            // property updates leave the transport controls alone.
            if (args.UpdatedDeviceProperties == null)
            {
                // Populate incoming settings port type
                string incomingPort = device.DataPort(PortAllocation.Primary);
                // For SNTP the radio buttons are left untouched; only the server address box is
                // filled from the data port.
                if (device.DeviceType == typeof(SNTP))
                {
                    if (!string.IsNullOrEmpty(incomingPort))
                    {
                        // For clarity, handling SNTP differently by relying on UI in designer to assume SNTP dataport type. 
                        UpdateIpDomainAddress(incomingPort);
                    }
                }
                else if (IsCurrentDevicePortUDP(device.UID) == true)
                {
                    m_UDPRadioButton.Checked = true;
                    m_SerialRadioButton.Checked = false;
                    
                    if (!string.IsNullOrEmpty(incomingPort))
                    {
                        UpdateUDPSettings(incomingPort);
                    }
                }
                else
                {
                    m_SerialRadioButton.Checked = true;
                    m_UDPRadioButton.Checked = false;
                }

                // update RS232 com settings
                PopulatePrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox, false);
            }

            // update trigger port, including the lemo trigger ports
            m_TriggerPortCombo.Clear();
            // The trigger port list is rebuilt on every event, and the stored trigger port is
            // selected again if there is one.
            m_TriggerPortCombo.AddRange(m_DeviceProvider.GetAvailableSerialPorts("Trigger", false));

            string sTriggerPort = device.DataPort(PortAllocation.Secondary);

            if (!string.IsNullOrEmpty(sTriggerPort))
            {
                m_TriggerPortCombo.SelectedItem = sTriggerPort;
            }

            m_TriggerDetectCombo.Clear();

            ITOD tod = device as ITOD;
            // PPS mode decides both the visibility of the trigger box and whether Update is
            // clickable. Update is disabled whenever PPS drives the timing.
            if (tod != null && tod.IsTODReceiver())
            {
                m_TriggerDetectCombo.AddRange(tod.GetTriggerDetectionTypes());
                m_TriggerDetectCombo.SelectedItem = tod.GetDetectionType();
                if (tod.GetPpsModeEnabled())
                {
                    m_MessageAndPpsRadio.Checked = true;
                    m_TriggerGroupBox.Visible = true;
                    m_buttonGetNow.Enabled = false;
                }
                else
                {
                    m_MessageOnlyRadio.Checked = true;
                    m_TriggerGroupBox.Visible = false;
                    m_buttonGetNow.Enabled = true; // Should be enabled as a user can click the "Get now".
                }
            }
        }

        /// <summary>
        /// Treats the port as UDP when the communication device's name contains "UDP". The match is
        /// case-sensitive. No device or an empty name counts as serial.
        /// </summary>
        private bool IsCurrentDevicePortUDP(DeviceUID uid)
        {
            bool isValidUdp = false;
            ICommunicationDevice transmitDevice = m_DeviceProvider.GetDataPortSettings(uid, PortAllocation.Primary);
            if (transmitDevice != null)
            {
                string deviceName = transmitDevice.GetName();
                if ((!string.IsNullOrEmpty(deviceName)) && deviceName.Contains("UDP"))
                {
                    isValidUdp = true;
                }
            }

            return isValidUdp;
        }

        /// <summary>
        /// Only strings that EthernetHelpers recognises as UDP settings are decoded. A decode
        /// failure is logged, and the controls keep whatever was set before the exception.
        /// </summary>
        private void UpdateUDPSettings(string sName)
        {
            if (EthernetHelpers.IsUDPSettings(sName))
            {
                try
                {
                    UDPSettings udpSettings = EthernetHelpers.DecodeUDPString(sName);

                    m_UDPModeCombobox.Clear();
                    m_UDPModeCombobox.AddRange(Enum.GetNames(typeof(UDPTransferMode)));
                    m_UDPModeCombobox.SelectedIndex = (int)udpSettings.ReceiveMode;

                    m_IPv4AddressControl.IPAddressString = udpSettings.ReceiveIPAddress;

                    m_UDPReceivePort.Value = udpSettings.RxPort;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }                   
        }

        /// <summary>
        /// Shows the decoded SNTP server address. Strings that are not network addresses are
        /// ignored, and decode errors are logged.
        /// </summary>
        private void UpdateIpDomainAddress(string sValue)
        {
            if (EthernetHelpers.IsNetworkAddress(sValue))
            {
                try
                {
                    string settingsStringDecoded = EthernetHelpers.DecodeNetworkAddress(sValue);
                    m_IpDomainAddress.Text = settingsStringDecoded;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex.ToString());
                }
            }
        }

        #region Device driver

        /// <summary>
        /// Resets every optional group to its hidden default and then reveals what this device
        /// supports. SNTP devices swap the time message box for the PC sync box and return early.
        /// </summary>
        public override void UpdateUIAfterDeviceInstanceReady(DeviceInstanceReadyEventArgs args)
        {
            IDevice device = PropertyContainer.LookupDevice();
            if ((null == args) || (null == device))
            {
                return;
            }

            // hide the trigger setting label before we know better
            m_TriggerDetectLabel.Visible = false;
            m_TriggerDetectCombo.IsVisible = false;
            m_TriggerDetectCombo.SelectedIndex = -1;

            // hide the mode setting group box before we know better
            m_ModeGroupBox.Visible = false;

            PCTimeSyncGroupbox.Visible = false;
            m_TimeMessageGroupBox.Visible = true;

            ITOD tod = device as ITOD;
            if (tod != null)
            {
                if (device.DeviceType == typeof(SNTP))
                {
                    m_TimeMessageGroupBox.Visible = false;
                    PCTimeSyncGroupbox.Visible = true;

                    var sntpInfo = tod?.GetSNTPInfo();

                    m_sntpUpdateRate.Text = sntpInfo.UpdateRateInSec.ToString(CultureInfo.InvariantCulture);
                    // NaN offset means nothing has been received yet, so "N/A" and "No data
                    // received" are shown instead of numbers.
                    TimeDifferenceTextbox.Text = !double.IsNaN(sntpInfo.OffsetInMs) ? sntpInfo.OffsetInMs.ToString(CultureInfo.InvariantCulture) : "N/A";

                    string sntpTimeLabelString =
                        !double.IsNaN(sntpInfo.OffsetInMs) ? sntpInfo.TimeOfUpdate.ToString("HH:mm:ss") : "No data received";
                    m_sntpLastReceivedLabel.Text = $"Last received: " + sntpTimeLabelString;

                    return;
                }

                if (tod.IsTODReceiver())
                {
                    // update the trigger detection options if the device supports PPS
                    m_TriggerDetectCombo.Clear();
                    m_TriggerDetectCombo.AddRange(tod.GetTriggerDetectionTypes());
                    m_TriggerDetectCombo.SelectedItem = tod.GetDetectionType();

                    // if there are detection options then show the option group box,
                    // don't show it for beacons which can't support it
                    if (m_TriggerDetectCombo.Count > 1)
                    {
                        m_TriggerDetectCombo.IsVisible = true;
                        m_TriggerDetectLabel.Visible = true;
                        m_ModeGroupBox.Visible = true;

                        if (tod.GetPpsModeEnabled())
                        {
                            m_MessageAndPpsRadio.Checked = true;
                            m_buttonGetNow.Enabled = false;
                        }
                        else
                        {
                            m_MessageOnlyRadio.Checked = true;
                            m_buttonGetNow.Enabled = true;
                        }
                    }
                }
                // Arrival offset and Re-Sync controls appear only when the device has a sync
                // offset.
                bool hasSync = tod.HasSyncOffset();

                m_ArrivalOffset.Visible = hasSync;
                m_ArrivalOffsetRange.Visible = hasSync;
                m_ReSyncButton.Visible = hasSync;
                m_ArrivalOffsetLabel.Visible = hasSync;
                m_ArrivalOffsetLabel2.Visible = hasSync;
                m_ArrivalOffsetRangeLabel.Visible = hasSync;
                m_ArrivalOffsetRangeLabel2.Visible = hasSync;
            }
        }

        #endregion

        #region Accept Changes

        /// <summary>
        /// Writes the panel back to the device and logs each user transaction. It returns false
        /// only when the device or reference frame cannot be found.
        /// </summary>
        public override bool ApplyChangedUISettings(bool bDontApplyToPhysicalDevice)
        {
            IDevice device = PropertyContainer.LookupDevice();
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();
            if ((null == referenceFrame) || (null == device))
            {
                return false;
            }

            string logname = "Change TOD Device " + referenceFrame.GetName();

            // Name and type are applied before the transport settings, which then use the same
            // device object.
            ApplyName(m_Name, referenceFrame);
            ApplyDeviceType(m_TypeCombo, device, referenceFrame);

            ITOD tod = device as ITOD;

            if (device.DeviceType == typeof(SNTP))
            {
                // Make settings string 
                string settingsString = EthernetHelpers.s__NetAddressPrefix + m_IpDomainAddress.Text;

                // Update SNTP server IP/Domain address
                m_DeviceProvider.AssignDataChannel(device.UID, settingsString, PortAllocation.Primary);

                // Update update rate (parsed from UI)
                if (int.TryParse(m_sntpUpdateRate.Text, out var updateRate))
                {
                    tod?.SetSNTPUpdateRate(updateRate);
                }
            }
            else // RS232 OR UDP settings  
            {
                if (m_SerialRadioButton.Checked == true)
                {
                    // serial port
                    ApplyPrimaryRS232Settings(device, m_PortCombo, m_BaudRateComboBox, m_DataParityStopComboBox);
                }
                else
                {
                    IPAddress receiveIPAddress = m_IPv4AddressControl.IPAddress;

                    // Same index-to-enum correspondence as in SetDefaultUdpValues.
                    UDPTransferMode udpTransferMode = (UDPTransferMode)m_UDPModeCombobox.SelectedIndex;
                    m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP mode", (string)m_UDPModeCombobox.SelectedItem);
                    m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "IP Address", receiveIPAddress.ToString());
                    m_UserTransactionLog.LogUserTransaction("Change Device " + device.Name, "UDP receive port", m_UDPReceivePort.Value.ToString(CultureInfo.InvariantCulture));

                    // always assign remote as not known by any this form
                    string settingsString = EthernetHelpers.FormatUDPSettings(udpTransferMode, receiveIPAddress.ToString(), 0, udpTransferMode, receiveIPAddress.ToString(), (int)m_UDPReceivePort.Value, "");
                    m_DeviceProvider.AssignDataChannel(device.UID, settingsString, PortAllocation.Primary);
                }
            }

            // port for triggers
            ApplyPortSettings(device, m_TriggerPortCombo, PortAllocation.Secondary);

            if (tod != null)
            {

                // we always want the TOD device to work in UTC mode
                tod.SetUTCOperation(true);
                
                m_UserTransactionLog.LogUserTransaction(logname, "UTCOperation", "true");

                // Index -1 means no detection type is selected, so the device keeps its current
                // one.
                if (m_TriggerDetectCombo.SelectedIndex > -1) 
                {
                    tod.SetDetectionType((TriggerDetection)m_TriggerDetectCombo.SelectedItem);
                    m_UserTransactionLog.LogUserTransaction(logname, "DetectionType", m_TriggerDetectCombo.SelectedItem.ToString());
                }

                // PPS needs a trigger port. Without one it is forced off, and the radio is reset
                // with UserModified cleared so it is not shown as a pending edit.
                if (m_TriggerPortCombo.SelectedItem != null) 
                {
                    tod.SetPpsModeEnabled(m_MessageAndPpsRadio.Checked);
                }
                else
                {
                    tod.SetPpsModeEnabled(false);
                    m_MessageOnlyRadio.Checked = true;
                    m_MessageOnlyRadio.UserModified = false;
                }

                m_UserTransactionLog.LogUserTransaction(logname, "PPSMode", m_MessageAndPpsRadio.Checked.ToString());

                // Mirrors UpdateUIAfterDevicePropertyChanged: Update is enabled only in
                // message-only mode.
                if (m_MessageAndPpsRadio.Checked)
                {
                    m_buttonGetNow.Enabled = false;

                }
                else
                {
                    m_buttonGetNow.Enabled = true;
                }
            }

            // A stored data port that the provider cannot resolve to settings makes the panel call
            // UndoAllModifications, yet the method still reports success.
            if ((String.IsNullOrEmpty(device.DataPort(PortAllocation.Primary)) == false) &&
                (m_DeviceProvider.GetDataPortSettings(device.UID, PortAllocation.Primary) == null))
            {
                UndoAllModifications();
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Sends the last arrival offset to the navigation controller as the new sync offset,
        /// wrapped into -500..+500 ms.
        /// </summary>
        private void ReSyncButton_Click(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            IReferenceFrame referenceFrame = PropertyContainer.LookupReferenceFrame();
            if ((null == referenceFrame) || (null == device))
            {
                return;
            }

            if ((device is ITOD) && (m_lastArrivalOffset != TimeSpan.MinValue))
            {
                // For example, 730 ms becomes -270, -1240 becomes -240, and 2600 becomes -400.
                // Exactly ±500 is kept.
                int sync = (int)Math.Round(m_lastArrivalOffset.TotalMilliseconds);

                // keep the value within 500ms of zero
                while (sync > 500)
                {
                    sync -= 1000;
                }
                while (sync < -500)
                {
                    sync += 1000;
                }

                // With no navigation controller nothing is set and nothing is logged.
                if (m_nsh != null)
                {
                    m_nsh.SetSyncOffset(sync);

                    string logname = "Change TOD Device " + referenceFrame.GetName();
                    m_UserTransactionLog.LogUserTransaction(logname, "ReSync TOD Offset", sync.ToString());
                }
            }
        }

        private void m_MessageOnlyRadio_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePPS();
        }

        private void m_MessageAndPpsRadio_CheckedChanged(object sender, EventArgs e)
        {
            UpdatePPS();
        }

        /// <summary>
        /// Both radios have AutoCheck off, so during a switch both may briefly be checked or
        /// unchecked; only a consistent pair acts. Update stays disabled until the change is
        /// applied.
        /// </summary>
        private void UpdatePPS()
        {
            m_buttonGetNow.Enabled = false;

            if (m_MessageOnlyRadio.Checked && !m_MessageAndPpsRadio.Checked)
            {
                m_TriggerGroupBox.Visible = false;
                if (ProductSettings.SupportsUDP)
                    m_UDPRadioButton.Enabled = true;
            }
            // PPS option was selected
            if (!m_MessageOnlyRadio.Checked && m_MessageAndPpsRadio.Checked)
            {
                m_TriggerGroupBox.Visible = true;
                // PPS mode requires serial transport, so serial is forced on and UDP is disabled
                // until message-only is chosen again.
                m_SerialRadioButton.SetCheckStateFromNeighbouringRadioButtonUserClick(true);
                m_UDPRadioButton.SetCheckStateFromNeighbouringRadioButtonUserClick(false);
                m_UDPRadioButton.Enabled = false;
                // Refreshes the panels to match the forced serial selection.
                UpdateCommunicationsDisplay();
            }
        }

        private void m_buttonGetNow_Click(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            if (null == device)
            {
                return;
            }

            if (device is ITOD tod1)
            {
                // Asks the device to take its time from the next incoming message; the button is
                // only enabled outside PPS mode.
                tod1.SyncToTimeMessageNow();
            }
        }


        private void m_UDPRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();
        }

        private void m_SerialRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            UpdateCommunicationsDisplay();

        }

        /// <summary>
        /// The serial and UDP panels share one position, so exactly one is shown. Mixed radio
        /// states during a switch change nothing.
        /// </summary>
        private void UpdateCommunicationsDisplay()
        {
            if (m_UDPRadioButton.Checked && !m_SerialRadioButton.Checked)
            {
                udpSettings.Visible = true;
                serialSettings.Visible = false;
            }
            if (m_SerialRadioButton.Checked && !m_UDPRadioButton.Checked)
            {
                udpSettings.Visible = false;
                serialSettings.Visible = true;
            }
        }

        private void SyncCommonTimeToPCTimeButton_Click(object sender, EventArgs e)
        {
            IDevice device = PropertyContainer.LookupDevice();
            if (null == device)
            {
                return;
            }

            if (device is ITOD tod)
            {
                // Used only from the SNTP group; devices that are not ITOD are ignored.
                tod.SyncCommonTimeToPcTime();
            }

        }
    }
}
