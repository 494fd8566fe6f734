/*
 * Keeps the beacon table in step with the devices. Batches of property-change events are moved
 * onto the UI thread and filtered down to property updates. Each update is written into the cells
 * of every tab that has a column for that property. For each update, the device, its beacon
 * interface and its reference frame are looked up by UID. Only the properties the update marks as
 * modified are rewritten, and they are written as NotModified so the cells read as matching the
 * device. A write to the current sort column flags a resort, done once at the end of the batch;
 * any update whose properties are not fully set enables the apply button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    public partial class BeaconControlPanel : UserControl
    {
        /// <summary>
        /// Receives a batch of event arguments from the device layer. All of the work is posted to
        /// the UI dispatcher, so this method returns before any cell changes. The sender and list
        /// are handed through as the delegate's arguments rather than being captured.
        /// </summary>
        private void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // BeginInvoke at Render priority queues the delegate asynchronously on the control's
            // dispatcher thread. The cell and button calls below touch WPF objects, so they must
            // run there. The lambda uses only its own parameters s and _eaList, which carry the
            // values passed in the object array at the end.
            Dispatcher.BeginInvoke(new Action<object, IList<EventArgs>>(delegate(object s, IList<EventArgs> _eaList)
            {
                // Set by each property block that writes the column that currently orders the
                // table. It is kept across the whole batch and checked once after the loop.
                bool resortRequired = false;
                // Starts true and is AND-ed with IsFullySet for every update that carries
                // BeaconProperties. A single update that is not fully set therefore leaves it
                // false and enables the apply button after the loop. Updates without
                // BeaconProperties never change it.
                bool allFullySet = true;
                // The incoming list is filtered first. Other EventArgs types are dropped silently.
                List<DevicePropertyUpdateEventArgs> updateArgsList = new List<DevicePropertyUpdateEventArgs>();
                foreach (EventArgs eventArgs in _eaList)
                {
                    DevicePropertyUpdateEventArgs updateArgs = eventArgs as DevicePropertyUpdateEventArgs;
                    if (updateArgs != null)
                    {
                        updateArgsList.Add(updateArgs);
                    }
                }
                // Each update sits in its own try, so an exception from one update is logged and
                // the loop moves on to the next one.
                for (int i = 0; i < updateArgsList.Count; i++)
                {
                    try
                    {
                        DevicePropertyUpdateEventArgs devicePropertyUpdateEventArgs = updateArgsList[i];
                        if (devicePropertyUpdateEventArgs.UpdatedDeviceUID != null)
                        {
                            // The same UID drives three lookups: the device, its beacon interface
                            // and the reference frame that supplies the address label.
                            IDevice device = m_DeviceProvider.GetDevice(devicePropertyUpdateEventArgs.UpdatedDeviceUID);
                            IBeacon beacon = device as IBeacon;
                            IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(devicePropertyUpdateEventArgs.UpdatedDeviceUID);
                            IDeviceReferenceFrame deviceReferenceFrame = referenceFrame as IDeviceReferenceFrame;
                            // A continue here skips only this update. Later updates in the batch
                            // are still processed, and the apply-button check after the loop is
                            // still reached.
                            if (device == null || beacon == null || deviceReferenceFrame == null)
                            {
                                continue;
                            }
                            if (devicePropertyUpdateEventArgs.UpdatedDeviceProperties != null)
                            {
                                // The cast yields null for property objects that are not
                                // BeaconProperties. In that case only the BeaconType cell below is
                                // written for this update.
                                BeaconProperties beaconProperties = devicePropertyUpdateEventArgs.UpdatedDeviceProperties as BeaconProperties;
                                // The label shown in every Address column comes from the reference
                                // frame, not from beacon.Address; beacon.Address is only tested
                                // for null further down.
                                string addressLabel = deviceReferenceFrame.GetAddressLabel();
                                string beaconTypeNameFromType = BeaconResources.GetBeaconTypeNameFromType(device.DeviceType);
                                // The beacon type name is rewritten on every update with
                                // properties, whether or not anything type-related changed.
                                SetCell(BeaconTab.HardwareStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconType", beaconTypeNameFromType, ModificationState.NotModified);
                                // Set by UpdateInterrogateCell when it writes the interrogate
                                // cell, so the fallback call near the end of this block does not
                                // run it a second time.
                                bool interrogateUpdated = false;
                                if (beaconProperties != null)
                                {
                                    allFullySet &= beaconProperties.IsFullySet;
                                    // Read once per update. Every "resortRequired = true" below
                                    // compares its column identifier with this value.
                                    string currentSortColumnIdentifier = GetCurrentSortColumnIdentifier();
                                    // SkipTelemetry is taken from the live beacon object and
                                    // written to the three tabs that show it, on every update.
                                    SetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "SkipTelemetry", beacon.SkipTelemetry, ModificationState.NotModified);
                                    SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "SkipTelemetry", beacon.SkipTelemetry, ModificationState.NotModified);
                                    SetCell(BeaconTab.SensorsConfig, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "SkipTelemetry", beacon.SkipTelemetry, ModificationState.NotModified);
                                    // These three cells are fetched up front because the telemetry
                                    // block needs all of them to exist. GetCell can return null,
                                    // for example when the row is not present on that tab.
                                    DataCellState trackingStateCell = GetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TelemetryTrackingState");
                                    DataCellState tcvrTelemetryCell = GetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TcvrTelemetry");
                                    DataCellState beaconTelemetryCell = GetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconTelemetry");
                                    // The telemetry cells are refreshed only when the
                                    // Functionality set changed and all three cells exist.
                                    if (trackingStateCell != null && tcvrTelemetryCell != null && beaconTelemetryCell != null && beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.Functionality }))
                                    {
                                        // Telemetry starts as supported if the beacon reports the
                                        // Telemetry functionality. A telemetry transceiver can
                                        // then narrow it further.
                                        bool telemetrySupported = beaconProperties.Functionality.Contains(Functionality.Modem);
                                        if (beacon.TelemetryTransceiver != null)
                                        {
                                            double protocolVersion;
                                            // If ProtocolVersion does not parse as a double, the
                                            // transceiver's version is ignored and
                                            // telemetrySupported keeps the functionality result.
                                            // Example: "1.5" parses to 1.5, which is below 2.0, so
                                            // support becomes false; "2.1" keeps it true; an
                                            // unparsable string changes nothing.
                                            if (double.TryParse(beacon.TelemetryTransceiver.ProtocolVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out protocolVersion))
                                            {
                                                double minimumProtocolVersion = 2.0;
                                                telemetrySupported &= protocolVersion >= minimumProtocolVersion;
                                            }
                                            // When telemetry is not supported, the tracking
                                            // checkbox is cleared and SmsTrackingEnabled is
                                            // switched off in the beacon's current settings. This
                                            // happens only when a telemetry transceiver is
                                            // assigned.
                                            if (!telemetrySupported)
                                            {
                                                trackingStateCell.SetChecked(false, ModificationState.NotModified);
                                                beacon.GetCurrentSettings().SmsTrackingEnabled = false;
                                            }
                                        }
                                        // Both speed cells are filled from the description
                                        // attributes of the current settings' enum values, not
                                        // from the raw enum names.
                                        string descriptionAttributeFromEnumValue = EnumSupport.GetDescriptionAttributeFromEnumValue(beacon.GetCurrentSettings().TransmitTelemetrySpeed);
                                        string descriptionAttributeFromEnumValue2 = EnumSupport.GetDescriptionAttributeFromEnumValue(beacon.GetCurrentSettings().ReceiveTelemetrySpeed);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TcvrTelemetry", descriptionAttributeFromEnumValue, ModificationState.NotModified);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconTelemetry", descriptionAttributeFromEnumValue2, ModificationState.NotModified);
                                        // The tracking checkbox is greyed out whenever telemetry
                                        // is unsupported, including when no telemetry transceiver
                                        // is assigned and the checkbox state was left alone.
                                        trackingStateCell.IsEnabled = telemetrySupported;
                                    }
                                    // An Unknown transducer type is not written, so the cell keeps
                                    // whatever value it showed before.
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.TransducerType }) && beaconProperties.TransducerType != DeviceManager.BeaconInterface.TransducerType.Unknown)
                                    {
                                        SetCell(BeaconTab.HardwareStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TransducerType", beaconProperties.TransducerType, ModificationState.NotModified);
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.Enabled }))
                                    {
                                        // GetOperationalStatus fills the images and text through
                                        // out parameters. The initial values are only there to
                                        // satisfy definite assignment.
                                        BitmapImage[] statusImages = null;
                                        string statusDescription = string.Empty;
                                        GetOperationalStatus(referenceFrame, device, beaconProperties, out statusImages, out statusDescription);
                                        UpdateEnableCellWithOperationalStatus(devicePropertyUpdateEventArgs.UpdatedDeviceUID, statusImages, statusDescription);
                                    }
                                    // A changed address with a null beacon.Address writes nothing.
                                    // Otherwise the label goes to the Address column of all seven
                                    // tabs, so the rows stay identifiable on whichever tab is
                                    // shown.
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.Address }) && beacon.Address != null)
                                    {
                                        SetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", addressLabel, ModificationState.NotModified);
                                        SetCell(BeaconTab.Tracking, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", addressLabel, ModificationState.NotModified);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", addressLabel, ModificationState.NotModified);
                                        SetCell(BeaconTab.SensorsConfig, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", addressLabel, ModificationState.NotModified);
                                        SetCell(BeaconTab.HardwareStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", addressLabel, ModificationState.NotModified);
                                        SetCell(BeaconTab.AdditionalStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", addressLabel, ModificationState.NotModified);
                                        SetCell(BeaconTab.SensorData, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", addressLabel, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "Address")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.TurnAroundTime }))
                                    {
                                        // "F1" formats with one decimal in the current culture,
                                        // for example 12.34 becomes "12.3". The cell therefore
                                        // holds text, and sorting on TATms sorts those strings.
                                        SetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TATms", beaconProperties.TurnAroundTime.ToString("F1"), ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "TATms")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.InterrogateChannel }))
                                    {
                                        // This result is combined with any resort flag raised
                                        // earlier rather than replacing it. The out
                                        // flag tells the fallback call near the end that the cell
                                        // has already been handled.
                                        resortRequired |= UpdateInterrogateCell(currentSortColumnIdentifier, devicePropertyUpdateEventArgs.UpdatedDeviceUID, device, beaconProperties, out interrogateUpdated);
                                        _ = beacon.GetCurrentSettings().SmsTrackingEnabled;
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.SmsTrackingEnabled }))
                                    {
                                        // When SMS tracking changes, both telemetry speed cells
                                        // are re-read from the beacon's current settings, which
                                        // the functionality block above may have just altered.
                                        string descriptionAttributeFromEnumValue3 = EnumSupport.GetDescriptionAttributeFromEnumValue(beacon.GetCurrentSettings().TransmitTelemetrySpeed);
                                        string descriptionAttributeFromEnumValue4 = EnumSupport.GetDescriptionAttributeFromEnumValue(beacon.GetCurrentSettings().ReceiveTelemetrySpeed);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TcvrTelemetry", descriptionAttributeFromEnumValue3, ModificationState.NotModified);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconTelemetry", descriptionAttributeFromEnumValue4, ModificationState.NotModified);
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.TransmitTelemetry }))
                                    {
                                        // Unlike the block above, the transmit and receive speed
                                        // blocks read the speeds from the update's own
                                        // BeaconProperties.
                                        string descriptionAttributeFromEnumValue5 = EnumSupport.GetDescriptionAttributeFromEnumValue(beaconProperties.TransmitTelemetrySpeed);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TcvrTelemetry", descriptionAttributeFromEnumValue5, ModificationState.NotModified);
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.ReceiveTelemetry }))
                                    {
                                        string descriptionAttributeFromEnumValue6 = EnumSupport.GetDescriptionAttributeFromEnumValue(beaconProperties.ReceiveTelemetrySpeed);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconTelemetry", descriptionAttributeFromEnumValue6, ModificationState.NotModified);
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.ReplyChannel }))
                                    {
                                        // A null channel, or one whose enum is Unknown, leaves the
                                        // reply channel cell unchanged.
                                        IChannel currentReplyChannel = GetCurrentReplyChannel(beaconProperties);
                                        if (currentReplyChannel != null && currentReplyChannel.ChannelEnum != ChannelEnumerate.Unknown)
                                        {
                                            SetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "ReplyChannel", currentReplyChannel, ModificationState.NotModified);
                                            if (currentSortColumnIdentifier == "ReplyChannel")
                                            {
                                                resortRequired = true;
                                            }
                                        }
                                    }
                                    // Any of the four battery-related flags triggers a recompute
                                    // of the combined battery icon, description, warning text and
                                    // tilt-override state.
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.BatteryVoltage, BeaconPropertyModified.BatteryCount, BeaconPropertyModified.BatteryLow, BeaconPropertyModified.BatteryTiltFlagOverride }))
                                    {
                                        string batteryStatusDescription = string.Empty;
                                        string warningText = string.Empty;
                                        BitmapImage batteryStatusImage = null;
                                        bool isOverride = false;
                                        // The helper returns everything through out parameters, so
                                        // the defaults above are never displayed by themselves.
                                        GetBatteryStatusStringAndImage(beacon, beaconProperties, out batteryStatusImage, out batteryStatusDescription, out warningText, out isOverride);
                                        if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.BatteryVoltage, BeaconPropertyModified.BatteryCount, BeaconPropertyModified.BatteryLow, BeaconPropertyModified.BatteryTiltFlagOverride }))
                                        {
                                            // The warning text is passed along with the battery
                                            // image and description to the same cell.
                                            SetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BatteryStatus", batteryStatusImage, batteryStatusDescription, ModificationState.NotModified, warningText);
                                        }
                                        if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.BatteryTiltFlagOverride }))
                                        {
                                            // The override flag is written through SetCell and
                                            // then also put straight into the cell's Checked data,
                                            // so the checkbox shows the override state.
                                            SetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BatteryTiltOverride", isOverride, ModificationState.NotModified, warningText);
                                            // GetCell can return null when the row has no such
                                            // cell; the direct Checked write is then skipped.
                                            DataCellState tiltOverrideCell = GetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BatteryTiltOverride");
                                            if (tiltOverrideCell != null)
                                            {
                                                tiltOverrideCell.DataCellData.Checked = isOverride;
                                            }
                                        }
                                        else
                                        {
                                            SetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BatteryTiltOverride", isOverride, ModificationState.NotModified, warningText);
                                            DataCellState tiltOverrideCell = GetCell(BeaconTab.Main, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BatteryTiltOverride");
                                            if (tiltOverrideCell != null)
                                            {
                                                tiltOverrideCell.DataCellData.Checked = isOverride;
                                            }
                                        }
                                    }
                                    // The as-cast gives a non-null value only when the UID is a
                                    // TransceiverDeviceUID.
                                    TransceiverDeviceUID transceiverDeviceUID = devicePropertyUpdateEventArgs.UpdatedDeviceUID as TransceiverDeviceUID;
                                    if (devicePropertyUpdateEventArgs.UpdatedDeviceUID != null || transceiverDeviceUID != null)
                                    {
                                        if (beaconProperties != null && beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.AcousticLinkStatus }))
                                        {
                                            // Link status is refreshed only when the acoustic link
                                            // status is flagged as modified, and is tagged as the
                                            // beacon side of the link.
                                            UpdateLinkStatus(devicePropertyUpdateEventArgs.UpdatedDeviceUID, beaconProperties, LinkStatusType.Beacon);
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.TelemetryTransceiver }))
                                    {
                                        // The telemetry transceiver cell gets the transceiver
                                        // object itself. ShowHide_ControlsForBeacon is then called
                                        // because the controls shown for a beacon depend on it.
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TelemTcvr", beacon.TelemetryTransceiver, ModificationState.NotModified);
                                        ShowHide_ControlsForBeacon(devicePropertyUpdateEventArgs.UpdatedDeviceUID, false);
                                        if (currentSortColumnIdentifier == "TelemTcvr")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.TransceiverRangePower }))
                                    {
                                        // Transceiver ranging power is shown as its enum
                                        // description text, so the TcvrPower column sorts by that
                                        // text.
                                        string descriptionAttributeFromEnumValue7 = EnumSupport.GetDescriptionAttributeFromEnumValue(beaconProperties.TransceiverRangingPower);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TcvrPower", descriptionAttributeFromEnumValue7, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "TcvrPower")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.BeaconTransmitPower }))
                                    {
                                        // Beacon power follows the same pattern: the description
                                        // attribute of BeaconRangingPower is what the BeaconPower
                                        // cell holds.
                                        string descriptionAttributeFromEnumValue8 = EnumSupport.GetDescriptionAttributeFromEnumValue(beaconProperties.BeaconRangingPower);
                                        Console.WriteLine("SETTING BEACON POWER UI " + descriptionAttributeFromEnumValue8);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconPower", descriptionAttributeFromEnumValue8, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "BeaconPower")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.BeaconReceiveGain }))
                                    {
                                        string descriptionAttributeFromEnumValue9 = EnumSupport.GetDescriptionAttributeFromEnumValue(beaconProperties.BeaconReceiveGain);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconRxGain", descriptionAttributeFromEnumValue9, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "BeaconRxGain")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.TransceiverGain }))
                                    {
                                        // GetTransceiverRxGain builds the display text from the
                                        // properties. No resort check follows, so the TcvrRxGain
                                        // column is not re-sorted by this block.
                                        string transceiverRxGain = GetTransceiverRxGain(beaconProperties);
                                        SetCell(BeaconTab.Advanced, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "TcvrRxGain", transceiverRxGain, ModificationState.NotModified);
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.ReleaseFitted }))
                                    {
                                        // Starts as "Dual" and is replaced by the enum name only
                                        // when ReleaseFitted is a defined member of ReleaseType.
                                        // An undefined value is therefore shown as "Dual".
                                        string releaseTypeText = "Dual";
                                        if (Enum.IsDefined(typeof(ReleaseType), beaconProperties.ReleaseFitted))
                                        {
                                            releaseTypeText = beaconProperties.ReleaseFitted.ToString();
                                        }
                                        if (releaseTypeText != string.Empty)
                                        {
                                            SetCell(BeaconTab.HardwareStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "ReleaseType", releaseTypeText, ModificationState.NotModified);
                                            if (currentSortColumnIdentifier == "ReleaseType")
                                            {
                                                resortRequired = true;
                                            }
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.BeaconUID }))
                                    {
                                        // The BeaconUID column is filled from BeaconID in the
                                        // properties.
                                        SetCell(BeaconTab.HardwareStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconUID", beaconProperties.BeaconID, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "BeaconUID")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.FirmwareVersion }))
                                    {
                                        SetCell(BeaconTab.HardwareStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Firmware", beaconProperties.FirmwareVersion, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "Firmware")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.DataReplyType }))
                                    {
                                        // The data reply type is turned into a NameIDPair by
                                        // GetPulsePositionMode before it reaches the SensorsConfig
                                        // tab.
                                        NameIDPair pulsePositionMode = GetPulsePositionMode(beaconProperties);
                                        SetCell(BeaconTab.SensorsConfig, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "PulsePositionMode", pulsePositionMode, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "PulsePositionMode")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.BeaconStyle }))
                                    {
                                        // The beacon style is likewise converted to a NameIDPair
                                        // for the SensorBeaconStyle cell.
                                        NameIDPair beaconStyle = GetBeaconStyle(beaconProperties);
                                        SetCell(BeaconTab.SensorsConfig, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "SensorBeaconStyle", beaconStyle, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "SensorBeaconStyle")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.DepthSensorStdDev }))
                                    {
                                        // Depth sensor standard deviation and offset are written
                                        // as raw values, unlike the enum-backed cells, which get
                                        // description text.
                                        SetCell(BeaconTab.SensorsConfig, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "SensorStandardDeviation", beaconProperties.DepthSensorStdDev, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "SensorStandardDeviation")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.DepthSensorOffset }))
                                    {
                                        SetCell(BeaconTab.SensorsConfig, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "SensorDepthOffset", beaconProperties.DepthSensorOffset, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "SensorDepthOffset")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.GyroSensorStatus }))
                                    {
                                        // The gyro cell gets both a colour derived from the status
                                        // and the raw GyroSensorStatus value.
                                        Color gyroStatusColor = GetGyroStatusColor(beaconProperties);
                                        SetCell(BeaconTab.AdditionalStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "GyroStatus", gyroStatusColor, beaconProperties.GyroSensorStatus, ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "GyroStatus")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    if (beaconProperties.ArePropertiesModified(new DevicePropertyModified[] { BeaconPropertyModified.ActivityTime }))
                                    {
                                        // ActivityTime arrives as an index and is converted by
                                        // ActivityTimeHelper before display. The column identifier
                                        // contains a space, and the sort comparison uses the same
                                        // spelling.
                                        SetCell(BeaconTab.AdditionalStatus, devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Activity Time", ActivityTimeHelper.GetActivityTimeFromIndex(beaconProperties.ActivityTime), ModificationState.NotModified);
                                        if (currentSortColumnIdentifier == "Activity Time")
                                        {
                                            resortRequired = true;
                                        }
                                    }
                                    // The interrogate cell is checked on every update, even when
                                    // InterrogateChannel was not flagged. This keeps the responder
                                    // trigger port text current. Its result is combined with the
                                    // resort flag raised so far.
                                    if (!interrogateUpdated)
                                    {
                                        resortRequired |= UpdateInterrogateCell(currentSortColumnIdentifier, devicePropertyUpdateEventArgs.UpdatedDeviceUID, device, beaconProperties, out interrogateUpdated);
                                    }
                                    // Controls are shown or hidden again after all writes, so they
                                    // reflect the final state of this update.
                                    ShowHide_ControlsForBeacon(devicePropertyUpdateEventArgs.UpdatedDeviceUID, false);
                                    // Recomputes the beacon's user-modified state from the new
                                    // properties, tagged with the reason "DevicePropertyChanged".
                                    UpdateBeaconUserModifiedState(beacon, beaconProperties, "DevicePropertyChanged");
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Logging here and continuing keeps one failing update from abandoning the
                        // rest of the batch.
                        WindowsEvent.Log(ex);
                    }
                }
                // Evaluated once after the loop, so re-framing and sorting happen at most once
                // per batch, whichever update raised the flag.
                if (resortRequired)
                {
                    ReFrameAndReSort();
                }
                if (!allFullySet)
                {
                    EnableApplyButton();
                }
            }), DispatcherPriority.Render, new object[] { sender, eaList });
        }

        /// <summary>
        /// Writes the Main-tab InterrogateChannel cell and returns true when that cell is the
        /// current sort column and was written. bUpdated reports whether any write happened. A
        /// responder-triggered beacon shows a trigger serial port; otherwise the acoustic
        /// interrogate channel is shown.
        /// </summary>
        private bool UpdateInterrogateCell(string sSortColumnID, DeviceUID updatedDeviceUID, IDevice iDevice, BeaconProperties beaconProperties, out bool bUpdated)
        {
            bool resortRequired = false;
            bUpdated = false;
            // In responder mode the beacon is fired through a wired trigger, so the cell shows a
            // port name rather than a channel.
            if (beaconProperties.ResponderTrigger)
            {
                // Without the cell nothing is written, and both results stay false.
                DataCellState cell = GetCell(BeaconTab.Main, updatedDeviceUID.Value, "InterrogateChannel");
                if (cell != null)
                {
                    // DataPort(PortAllocation.AssignToAddress) gives the serial port the device currently
                    // has for triggering. It may be null or empty.
                    string triggerPort = iDevice.DataPort(PortAllocation.AssignToAddress);
                    // A missing value becomes an empty string. A non-null value that is not a
                    // string, such as a channel object left from acoustic mode, becomes null.
                    string currentCellText = ((cell.GetData() != null) ? (cell.GetData() as string) : "");
                    // So this branch runs when the cell holds a non-string value, which means it
                    // is switching from channel display to port display.
                    if (currentCellText == null)
                    {
                        string interrogateText = string.Empty;
                        // On a Ranger2MiniWithESH product the trigger port name is fixed to
                        // s_sESHTriggerPortName. Otherwise the first available trigger serial port
                        // is offered, or "Not Available" when there are none.
                        if (!ProductSettings.IsRanger2MiniWithESH())
                        {
                            List<string> availablePorts = new List<string>(m_DeviceProvider.GetAvailableSerialPorts("Trigger"));
                            interrogateText = BeaconControlPanel.s_ResponderPrefix + (availablePorts.Count > 0 ? availablePorts[0] : "Not Available");
                        }
                        else
                        {
                            interrogateText = s_sESHTriggerPortName;
                        }
                        // Written as Differs, because the port shown is a suggestion that has not
                        // yet been applied to the device.
                        SetCell(BeaconTab.Main, updatedDeviceUID.Value, "InterrogateChannel", interrogateText, ModificationState.Differs);
                        bUpdated = true;
                        if (sSortColumnID == "InterrogateChannel")
                        {
                            resortRequired = true;
                        }
                    }
                    else if (!ProductSettings.IsRanger2MiniWithESH())
                    {
                        ModificationState modState = ModificationState.NotModified;
                        // With no trigger port assigned, the first available port is proposed. The
                        // cell is marked Differs and the apply button is enabled so the choice can
                        // be sent. Example: available ports COM3 and COM5 give COM3.
                        if (string.IsNullOrEmpty(triggerPort))
                        {
                            modState = ModificationState.Differs;
                            EnableDisableApplyButton(true);
                            List<string> availablePorts = new List<string>(m_DeviceProvider.GetAvailableSerialPorts("Trigger"));
                            if (availablePorts.Count > 0)
                            {
                                triggerPort = availablePorts[0];
                            }
                            else
                            {
                                triggerPort = "Not Available";
                            }
                        }
                        // The cell is rewritten only when the text to compare differs from what it
                        // shows. This avoids needless writes and resorts on every device update.
                        if (BeaconControlPanel.s_ResponderPrefix + triggerPort != currentCellText)
                        {
                            string newInterrogateText = BeaconControlPanel.s_ResponderPrefix + triggerPort;
                            SetCell(BeaconTab.Main, updatedDeviceUID.Value, "InterrogateChannel", newInterrogateText, modState);
                            bUpdated = true;
                            if (sSortColumnID == "InterrogateChannel")
                            {
                                resortRequired = true;
                            }
                        }
                    }
                }
            }
            else if (beaconProperties.InterrogateChannel.ChannelEnum != ChannelEnumerate.Unknown)
            {
                // GetCurrentInterrogateChannel chooses the IChannel to show from the properties.
                // The cell holds that object, not text, which is what the string test above later
                // relies on.
                IChannel currentInterrogateChannel = GetCurrentInterrogateChannel(beaconProperties);
                SetCell(BeaconTab.Main, updatedDeviceUID.Value, "InterrogateChannel", currentInterrogateChannel, ModificationState.NotModified);
                bUpdated = true;
                if (sSortColumnID == "InterrogateChannel")
                {
                    resortRequired = true;
                }
            }
            // Only a write to the column the table is currently sorted by makes this true.
            return resortRequired;
        }
    }
}
