/*
 * Sets the unit-bearing column headings of the beacon tables and decides, for one beacon at a
 * time, which settings cells on the Advanced, Main, Tracking, HardwareStatus, SensorsConfig and
 * AdditionalStatus tabs are visible or enabled. ShowHide_ControlsForBeacon looks up every cell it
 * touches through GetCell, using the tab, the device UID's Value and a column identifier. It then
 * reads the device and its reference frame from the shared m_DeviceProvider and
 * m_ReferenceFrameManager and applies its rules in a fixed order, so later rules override earlier
 * ones. SupportsActivityTime and IsTransceiverMRT are predicates it calls. Both public-facing
 * routines log exceptions through WindowsEvent.Log instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.SystemManager;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using System.Windows.Controls.Primitives;

using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.NReferenceFrame;
using Ixmebex.Devices;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for BeaconControlPanel.xaml
    /// </summary>
    public partial class BeaconControlPanel : UserControl
    {
        /// <summary>
        /// Some tables have units in the header, update them when we change settings
        /// </summary>
        private void UpdateHeaderRowsWithCurrentUnits()
        {
            // One try block covers every tab, so an exception on any table is logged and also
            // stops the remaining tables and tabs from being retitled.
            try
            {
                foreach (WpfTable table in GetWpfTables(BeaconTab.Main))
                {
                    foreach (HeaderCellState headerCell in table.GetHeaderRows()[1].HeaderCells)
                    {
                    }
                }

                // Headings are rewritten only on the second header row (index 1) of each table. A
                // table with fewer than two header rows throws here, and the catch ends the whole
                // refresh.
                foreach (WpfTable table in GetWpfTables(BeaconTab.Tracking))
                {
                    foreach (HeaderCellState headerCell in table.GetHeaderRows()[1].HeaderCells)
                    {
                        // Each header cell is matched by comparing its ColumnIndex with the index
                        // the header definition returns for an identifier string. For example, if
                        // "Eastings" maps to column 3, only the cell whose ColumnIndex is 3 is
                        // retitled, and the identifier strings must match the table definition
                        // exactly.
                        if (headerCell.ColumnIndex == headerCell.HeaderDefinition.GetColumnIndexFromIdentifier("Eastings"))
                        {
                            // Both enums are cast to int, so they are compared by numeric value.
                            // In the grid-based format the heading takes the length unit string of
                            // UnitType.Depth; for example, a unit string of m gives "Eastings
                            // (m)". Any other format gives the geographic title "Longitude" with
                            // no unit.
                            if ((int)DisplayUnits.CurrentWorldFramePositionDisplayFormat == (int)WorldFramePositionDisplayFormat.Metres)
                            {
                                headerCell.Text = "Eastings" + " (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Depth) + ")";
                            }
                            else
                            {
                                headerCell.Text = "Longitude";
                            }
                            // Update is called once after either branch has set Text, so the new
                            // title is applied to the cell whichever title was chosen.
                            headerCell.Update();
                        }

                        // Mirrors the Eastings rule: "Northings (unit)" in the grid-based format,
                        // otherwise "Latitude".
                        if (headerCell.ColumnIndex == headerCell.HeaderDefinition.GetColumnIndexFromIdentifier("Northings"))
                        {
                            if ((int)DisplayUnits.CurrentWorldFramePositionDisplayFormat == (int)WorldFramePositionDisplayFormat.Metres)
                            {
                                headerCell.Text = "Northings" + " (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Depth) + ")";
                            }
                            else
                            {
                                headerCell.Text = "Latitude";
                            }
                            headerCell.Update();
                        }

                        // Depth always carries a unit, whatever the position display format is.
                        if (headerCell.ColumnIndex == headerCell.HeaderDefinition.GetColumnIndexFromIdentifier("Depth"))
                        {
                            headerCell.Text = "Depth" + " (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Depth) + ")";
                            headerCell.Update();
                        }

                        if (headerCell.ColumnIndex == headerCell.HeaderDefinition.GetColumnIndexFromIdentifier("Quality"))
                        {
                            headerCell.Text = "Quality" + " (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Depth) + ")";
                            headerCell.Update();
                        }
                    }
                }

                // On the sensor data tab, temperature and sound speed headings use their own unit
                // types, while the depth sensor heading reuses the depth unit.
                foreach (WpfTable table in GetWpfTables(BeaconTab.SensorData))
                {
                    foreach (HeaderCellState headerCell in table.GetHeaderRows()[1].HeaderCells)
                    {
                        if (headerCell.ColumnIndex == headerCell.HeaderDefinition.GetColumnIndexFromIdentifier("TemperatureSensor"))
                        {
                            headerCell.Text = "Temperature" + " (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Temperature) + ")";
                            headerCell.Update();
                        }

                        if (headerCell.ColumnIndex == headerCell.HeaderDefinition.GetColumnIndexFromIdentifier("DepthSensor"))
                        {
                            headerCell.Text = "Depth" + " (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Depth) + ")";
                            headerCell.Update();
                        }

                        if (headerCell.ColumnIndex == headerCell.HeaderDefinition.GetColumnIndexFromIdentifier("SoundSpeedSensor"))
                        {
                            headerCell.Text = "Sound Speed" + " (" + DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.SoundSpeed) + ")";
                            headerCell.Update();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and swallowed, so the headings keep whatever text they had
                // before the failing cell.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns true only for an IBeacon that is a type 4 beacon, is not one of the listed
        /// device types, and has a telemetry transceiver whose current settings report
        /// Is6GTransceiver. Devices that are not beacons give false.
        /// </summary>
        private bool SupportsActivityTime(IDevice iDevice)
        {
            IBeacon iBeacon = iDevice as IBeacon;
            if (iBeacon == null)
            {
                return false;
            }

            // The && chain short-circuits left to right. The TelemetryTransceiver null test
            // therefore runs before GetCurrentSettings is called on it, and the type exclusions
            // are checked before the transceiver is touched at all.
            return iBeacon.IsType4Beacon() &&
                iDevice.DeviceType != typeof(AvTrak2) &&
                iDevice.DeviceType != typeof(WSM6) &&
                iDevice.DeviceType != typeof(WSM6Plus) &&
                iDevice.DeviceType != typeof(WRT) &&
                iDevice.DeviceType != typeof(SST6) &&
                iDevice.DeviceType != typeof(NanoTransponderV2) &&
                iDevice.DeviceType != typeof(AvTrak6Nano) &&
                iDevice.DeviceType != typeof(RT_6) &&
                iDevice.DeviceType != typeof(Marker6) &&
                iDevice.DeviceType != typeof(RT_6_6000) &&
                iBeacon.TelemetryTransceiver != null &&
                iBeacon.TelemetryTransceiver.GetCurrentSettings().Is6GTransceiver;
        }

        /// <summary>
        /// What beacon control features do/don't exist for the selected beacon
        /// </summary>
        private void ShowHide_ControlsForBeacon(DeviceUID deviceUID, bool bRefreshUpdateRateCell = false)
        {
            // Runs in three stages: fetch and validate every cell, apply the transceiver and
            // channel rules, then apply the reference-frame, telemetry-tracking, sensor and
            // update-rate rules. All exceptions are logged, not thrown.
            try
            {
                // Cells are addressed by tab, by the device UID's Value as the row key, and by
                // column identifier. The "SkipTelemetry" identifier is fetched separately from the
                // Advanced, Main and SensorsConfig tabs, and each of the three cells is shown or
                // hidden on its own.
                DataCellState teleRControl = GetCell(BeaconTab.Advanced, deviceUID.Value, "TelemTcvr");
                DataCellState tevPowerControl = GetCell(BeaconTab.Advanced, deviceUID.Value, "TcvrPower");
                DataCellState tevRxGainControl = GetCell(BeaconTab.Advanced, deviceUID.Value, "TcvrRxGain");
                DataCellState tevTelemetryControl = GetCell(BeaconTab.Advanced, deviceUID.Value, "TcvrTelemetry");
                DataCellState beaconTelemetryControl = GetCell(BeaconTab.Advanced, deviceUID.Value, "BeaconTelemetry");
                DataCellState beaconTelemetryPowerControl = GetCell(BeaconTab.Advanced, deviceUID.Value, "BeaconPower");
                DataCellState beaconTelemetryRxGainControl = GetCell(BeaconTab.Advanced, deviceUID.Value, "BeaconRxGain");
                DataCellState skipTelemetry = GetCell(BeaconTab.Advanced, deviceUID.Value, "SkipTelemetry");

                DataCellState interrogateChannelControl = GetCell(BeaconTab.Main, deviceUID.Value, "InterrogateChannel");
                DataCellState replyChannelControl = GetCell(BeaconTab.Main, deviceUID.Value, "ReplyChannel");
                DataCellState TATmsControl = GetCell(BeaconTab.Main, deviceUID.Value, "TATms");
                DataCellState updateRateControl = GetCell(BeaconTab.Main, deviceUID.Value, "UpdateRate");
                DataCellState batteryStatusControl = GetCell(BeaconTab.Main, deviceUID.Value, "BatteryStatus");
                DataCellState batteryTiltOverride = GetCell(BeaconTab.Main, deviceUID.Value, "BatteryTiltOverride");
                // On the Main tab the "SkipTelemetry" column is held as telemetryEnableControl;
                // the Advanced-tab cell with the same identifier is skipTelemetry.
                DataCellState telemetryEnableControl = GetCell(BeaconTab.Main, deviceUID.Value, "SkipTelemetry");
                DataCellState trackingStateControl = GetCell(BeaconTab.Main, deviceUID.Value, "TrackingState");
                DataCellState telemetryTrackingStateControl = GetCell(BeaconTab.Main, deviceUID.Value, "TelemetryTrackingState");

                // TrackingState exists on both the Main and Tracking tabs, and the two cells are
                // always given the same visibility below.
                DataCellState trackingStateControlTracking = GetCell(BeaconTab.Tracking, deviceUID.Value, "TrackingState");
                DataCellState deploymentControl = GetCell(BeaconTab.Tracking, deviceUID.Value, "Deployment");

                DataCellState beaconTypeControl = GetCell(BeaconTab.HardwareStatus, deviceUID.Value, "BeaconType");
                DataCellState transducerTypeControl = GetCell(BeaconTab.HardwareStatus, deviceUID.Value, "TransducerType");
                DataCellState releaseTypeControl = GetCell(BeaconTab.HardwareStatus, deviceUID.Value, "ReleaseType");
                DataCellState beaconUIDControl = GetCell(BeaconTab.HardwareStatus, deviceUID.Value, "BeaconUID");
                DataCellState firmwareUIDControl = GetCell(BeaconTab.HardwareStatus, deviceUID.Value, "Firmware");

                DataCellState configEnableSensorControl = GetCell(BeaconTab.SensorsConfig, deviceUID.Value, "SkipTelemetry");
                DataCellState sensorBeaconStyleControl = GetCell(BeaconTab.SensorsConfig, deviceUID.Value, "SensorBeaconStyle");
                DataCellState sensorDepthOffsetControl = GetCell(BeaconTab.SensorsConfig, deviceUID.Value, "SensorDepthOffset");
                DataCellState sensorStandardDeviationControl = GetCell(BeaconTab.SensorsConfig, deviceUID.Value, "SensorStandardDeviation");
                DataCellState sensorDepthAidingControl = GetCell(BeaconTab.SensorsConfig, deviceUID.Value, "SensorDepthAiding");
                DataCellState sensorManualDepthControl = GetCell(BeaconTab.SensorsConfig, deviceUID.Value, "SensorManualDepth");
                DataCellState pulsePositionModeControl = GetCell(BeaconTab.SensorsConfig, deviceUID.Value, "PulsePositionMode");

                DataCellState activityTimeControl = GetCell(BeaconTab.AdditionalStatus, deviceUID.Value, "Activity Time");

                // If any of these cells is missing for this row, the method returns before
                // changing anything, so no tab is left half updated.
                if (beaconUIDControl == null || beaconTypeControl == null || transducerTypeControl == null ||
                    releaseTypeControl == null || beaconTelemetryControl == null || teleRControl == null ||
                    interrogateChannelControl == null || replyChannelControl == null || TATmsControl == null ||
                    updateRateControl == null || batteryStatusControl == null || trackingStateControl == null ||
                    trackingStateControlTracking == null || deploymentControl == null || firmwareUIDControl == null ||
                    telemetryEnableControl == null || configEnableSensorControl == null || skipTelemetry == null ||
                    sensorDepthAidingControl == null || sensorManualDepthControl == null || pulsePositionModeControl == null ||
                    sensorBeaconStyleControl == null || sensorDepthOffsetControl == null || sensorStandardDeviationControl == null ||
                    tevPowerControl == null || tevRxGainControl == null || tevTelemetryControl == null ||
                    beaconTelemetryPowerControl == null || beaconTelemetryRxGainControl == null)
                {
                    return;
                }

                // A UID that no longer resolves to a device leaves every cell as it is.
                IDevice device = m_DeviceProvider.GetDevice(deviceUID);
                if (device == null)
                {
                    return;
                }

                // The device must expose BeaconProperties, implement IBeacon and have a reference
                // frame under the same UID cast to ReferenceFrameUID; if any one is missing,
                // nothing is changed.
                BeaconProperties beaconProperties = device.GetPropertiesCopy() as BeaconProperties;
                IBeacon beacon = device as IBeacon;
                IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame((ReferenceFrameUID)deviceUID);
                if (beacon == null || beaconProperties == null || referenceFrame == null)
                {
                    return;
                }

                // Picks the first device returned for TransceiverDeviceUID whose UID's runtime
                // type is exactly TransceiverDeviceUID, because GetType().Equals rejects
                // subclasses. This system transceiver, not the beacon's own telemetry transceiver,
                // drives the branches below, and it stays null when none matches.
                ITransceiver transceiver = null;
                foreach (IDevice transceiverDevice in m_DeviceProvider.GetDevicesByType(typeof(TransceiverDeviceUID)))
                {
                    if (transceiverDevice.UID.GetType().Equals(typeof(TransceiverDeviceUID)))
                    {
                        transceiver = transceiverDevice as ITransceiver;
                        break;
                    }
                }

                // Activity time visibility depends only on the beacon, so it is set before and
                // outside the transceiver branches.
                activityTimeControl.IsVisible = SupportsActivityTime(device);

                // Without a transceiver, the else branch further down hides nearly every control,
                // including the channel cells and the update rate.
                if (transceiver != null)
                {
                    // A telemetry beacon falls into one of three cases. A transceiver with a type
                    // 4 interface shows the full telemetry set. A type 4 beacon without such a
                    // transceiver hides telemetry and keeps only the channel cells. Any other
                    // beacon shows telemetry but hides release type and beacon UID.
                    if (beaconProperties.HasTelemetry)
                    {
                        if (transceiver.GetType4DeviceInterface() != null)
                        {
                            telemetryEnableControl.IsVisible = true;
                            configEnableSensorControl.IsVisible = true;
                            skipTelemetry.IsVisible = true;
                            teleRControl.IsVisible = true;
                            tevTelemetryControl.IsVisible = true;
                            beaconTelemetryControl.IsVisible = true;
                            beaconTelemetryPowerControl.IsVisible = true;
                            beaconTelemetryPowerControl.DataCellData.ToolTipText = "Op Range will choose a power level based on the Operating Range in the Environmental settings";
                            beaconTelemetryRxGainControl.IsVisible = true;
                            beaconTelemetryRxGainControl.DataCellData.ToolTipText = "Op Range will choose a rx gain based on the Operating Range in the Environmental settings";
                            batteryStatusControl.IsVisible = true;
                            tevRxGainControl.IsVisible = true;
                            tevPowerControl.IsVisible = true;
                            transducerTypeControl.IsVisible = true;
                            releaseTypeControl.IsVisible = true;
                            beaconUIDControl.IsVisible = true;
                            firmwareUIDControl.IsVisible = true;
                            interrogateChannelControl.IsVisible = true;
                            replyChannelControl.IsVisible = true;
                            TATmsControl.IsVisible = true;

                            // The battery/tilt override is shown only when a battery-low or tilt
                            // flag is raised and not yet overridden, and only on the redundancy
                            // master. In this branch the cell keeps its previous visibility when
                            // no flag is raised.
                            if (beacon.GetCurrentSettings().BatteryLow || beacon.GetCurrentSettings().TiltFlag)
                            {
                                if (!beacon.GetCurrentSettings().BatteryTiltFlagOverride)
                                {
                                    batteryTiltOverride.IsVisible = Redundancy.IsMaster;
                                }
                            }

                            // Release type and beacon UID apply only to type 4 beacons, so they
                            // are hidden again here after being shown above.
                            if (!beacon.IsType4Beacon())
                            {
                                releaseTypeControl.IsVisible = false;
                                beaconUIDControl.IsVisible = false;
                            }

                            // These models keep the telemetry selection cells visible but not
                            // editable.
                            if (device.DeviceType == typeof(RT_6) || device.DeviceType == typeof(Marker6) ||
                                device.DeviceType == typeof(SST6) || device.DeviceType == typeof(RT_6_6000))
                            {
                                tevTelemetryControl.IsEnabled = false;
                                beaconTelemetryControl.IsEnabled = false;
                            }
                        }
                        else if (beacon.IsType4Beacon())
                        {
                            // A type 4 beacon behind a transceiver without a type 4 interface
                            // cannot use telemetry, so every telemetry and hardware-status cell is
                            // hidden and the tooltips are cleared. Only interrogate, reply and TAT
                            // remain.
                            telemetryEnableControl.IsVisible = false;
                            configEnableSensorControl.IsVisible = false;
                            skipTelemetry.IsVisible = false;
                            teleRControl.IsVisible = false;
                            tevTelemetryControl.IsVisible = false;
                            beaconTelemetryControl.IsVisible = false;
                            beaconTelemetryPowerControl.IsVisible = false;
                            beaconTelemetryPowerControl.DataCellData.ToolTipText = "";
                            beaconTelemetryRxGainControl.IsVisible = false;
                            beaconTelemetryRxGainControl.DataCellData.ToolTipText = "";
                            batteryStatusControl.IsVisible = false;
                            transducerTypeControl.IsVisible = false;
                            releaseTypeControl.IsVisible = false;
                            beaconUIDControl.IsVisible = false;
                            firmwareUIDControl.IsVisible = false;
                            batteryTiltOverride.IsVisible = false;
                            interrogateChannelControl.IsVisible = true;
                            replyChannelControl.IsVisible = true;
                            TATmsControl.IsVisible = true;
                        }
                        else
                        {
                            telemetryEnableControl.IsVisible = true;
                            configEnableSensorControl.IsVisible = true;
                            skipTelemetry.IsVisible = true;
                            teleRControl.IsVisible = true;
                            tevTelemetryControl.IsVisible = true;
                            beaconTelemetryControl.IsVisible = true;
                            beaconTelemetryPowerControl.IsVisible = true;
                            beaconTelemetryPowerControl.DataCellData.ToolTipText = "Op Range will choose a power level based on the Operating Range in the Environmental settings";
                            beaconTelemetryRxGainControl.IsVisible = true;
                            beaconTelemetryRxGainControl.DataCellData.ToolTipText = "Op Range will choose a rx gain based on the Operating Range in the Environmental settings";
                            batteryStatusControl.IsVisible = true;
                            transducerTypeControl.IsVisible = true;
                            firmwareUIDControl.IsVisible = true;
                            tevRxGainControl.IsVisible = true;
                            tevPowerControl.IsVisible = true;

                            // Unlike the type 4 branch, this one also hides the override when no
                            // flag is raised. The inner condition repeats the flag test, so it
                            // reduces to Redundancy.IsMaster.
                            if (beacon.GetCurrentSettings().BatteryLow || beacon.GetCurrentSettings().TiltFlag)
                            {
                                if (beacon.GetCurrentSettings().BatteryTiltFlagOverride)
                                {
                                    batteryTiltOverride.IsVisible = false;
                                }
                                else
                                {
                                    batteryTiltOverride.IsVisible = Redundancy.IsMaster &&
                                        (beacon.GetCurrentSettings().BatteryLow || beacon.GetCurrentSettings().TiltFlag);
                                }
                            }
                            else
                            {
                                batteryTiltOverride.IsVisible = false;
                            }

                            releaseTypeControl.IsVisible = false;
                            beaconUIDControl.IsVisible = false;
                            interrogateChannelControl.IsVisible = true;
                            replyChannelControl.IsVisible = true;
                            TATmsControl.IsVisible = true;
                        }
                    }
                    else
                    {
                        // For a beacon without telemetry, only WSM, WSM6 and PGT keep the
                        // skip-telemetry and telemetry transceiver cells. Every other telemetry
                        // and hardware-status cell is hidden for all models.
                        Type deviceType = device.DeviceType;
                        if (deviceType == typeof(WSM) || deviceType == typeof(WSM6) || deviceType == typeof(PGT))
                        {
                            telemetryEnableControl.IsVisible = true;
                            configEnableSensorControl.IsVisible = true;
                            skipTelemetry.IsVisible = true;
                            teleRControl.IsVisible = true;
                        }
                        else
                        {
                            telemetryEnableControl.IsVisible = false;
                            configEnableSensorControl.IsVisible = false;
                            skipTelemetry.IsVisible = false;
                            teleRControl.IsVisible = false;
                        }

                        tevTelemetryControl.IsVisible = false;
                        beaconTelemetryControl.IsVisible = false;
                        beaconTelemetryPowerControl.IsVisible = false;
                        beaconTelemetryPowerControl.DataCellData.ToolTipText = "";
                        beaconTelemetryRxGainControl.IsVisible = false;
                        beaconTelemetryRxGainControl.DataCellData.ToolTipText = "";
                        batteryStatusControl.IsVisible = false;
                        transducerTypeControl.IsVisible = false;
                        releaseTypeControl.IsVisible = false;
                        beaconUIDControl.IsVisible = false;
                        firmwareUIDControl.IsVisible = false;
                        batteryTiltOverride.IsVisible = false;
                    }

                    // Channel rules run in sequence, and each later type check overwrites the
                    // enabled state set before it. A QuickSet channel disables reply and TAT but
                    // leaves interrogate as it was. AODC and Nodal channels also disable
                    // interrogate.
                    Beacon_Address address = beaconProperties.Address;
                    if (address != null)
                    {
                        IChannel channel = address.ChannelInformation;
                        if (channel is IQuickSetChannel || channel is IAODCChannel || channel is INodalChannel)
                        {
                            if (channel is IAODCChannel || channel is INodalChannel)
                            {
                                interrogateChannelControl.IsEnabled = false;
                            }
                            replyChannelControl.IsEnabled = false;
                            TATmsControl.IsEnabled = false;
                        }
                        else
                        {
                            // For other channel kinds, interrogate and TAT are enabled. Reply is
                            // enabled only when the channel now held by the interrogate cell, not
                            // the stored address, is Wideband1 or Wideband2 and its ChannelEnum
                            // name contains "Basic". A wideband channel without "Basic" in its
                            // name leaves reply disabled.
                            interrogateChannelControl.IsEnabled = true;
                            replyChannelControl.IsEnabled = false;
                            if (channel != null)
                            {
                                IChannel selectedChannel = interrogateChannelControl.GetData() as IChannel;
                                if (selectedChannel != null &&
                                    (selectedChannel.SignalType == SignalType.Wideband1 || selectedChannel.SignalType == SignalType.Wideband2) &&
                                    selectedChannel.ChannelEnum.ToString().Contains("Basic"))
                                {
                                    replyChannelControl.IsEnabled = true;
                                }
                            }
                            TATmsControl.IsEnabled = true;
                        }

                        // HPR400 interrogate channels allow only the interrogate choice,
                        // overriding the general rule above.
                        if (channel is IHPR400InterrogateChannel)
                        {
                            interrogateChannelControl.IsEnabled = true;
                            replyChannelControl.IsEnabled = false;
                            TATmsControl.IsEnabled = false;
                        }

                        // SST and OBC interrogate channels have the opposite pattern: interrogate
                        // and TAT are locked and only the reply channel is editable.
                        if (channel is SSTInterrogateChannel)
                        {
                            interrogateChannelControl.IsEnabled = false;
                            replyChannelControl.IsEnabled = true;
                            TATmsControl.IsEnabled = false;
                        }

                        if (channel is OBCInterrogateChannel)
                        {
                            interrogateChannelControl.IsEnabled = false;
                            replyChannelControl.IsEnabled = true;
                            TATmsControl.IsEnabled = false;
                        }

                        // For these models all three channel cells are locked, whatever the
                        // channel type set above. Every model except AvTrak2 also locks telemetry
                        // power and rx gain and clears their tooltips.
                        if (device.DeviceType == typeof(AvTrak2) || device.DeviceType == typeof(RT_6) ||
                            device.DeviceType == typeof(Marker6) || device.DeviceType == typeof(SST6) ||
                            device.DeviceType == typeof(RT_6_6000))
                        {
                            interrogateChannelControl.IsEnabled = false;
                            replyChannelControl.IsEnabled = false;
                            TATmsControl.IsEnabled = false;

                            if (device.DeviceType == typeof(RT_6) || device.DeviceType == typeof(SST6) ||
                                device.DeviceType == typeof(Marker6) || device.DeviceType == typeof(RT_6_6000))
                            {
                                beaconTelemetryRxGainControl.IsEnabled = false;
                                beaconTelemetryRxGainControl.DataCellData.ToolTipText = "";
                                beaconTelemetryPowerControl.IsEnabled = false;
                                beaconTelemetryPowerControl.DataCellData.ToolTipText = "";
                            }
                        }

                        // Gyro models lock the sensor beacon style cell. Its visibility is decided
                        // later, in the sensor section.
                        if (device.DeviceType == typeof(GyroCompatt5) || device.DeviceType == typeof(GyroCompatt6))
                        {
                            sensorBeaconStyleControl.IsEnabled = false;
                        }
                    }

                    // When the beacon's TelemetryTranceiver resolves to an MRT transceiver, the
                    // transceiver rx gain cell is hidden, even though a telemetry branch above may
                    // have shown it.
                    if (beaconProperties.TelemetryTranceiver != null)
                    {
                        IDevice telemetryTransceiver = m_DeviceProvider.GetDevice(beaconProperties.TelemetryTranceiver);
                        if (telemetryTransceiver != null && (telemetryTransceiver.GetPropertiesCopy() as TransceiverProperties).IsMRT())
                        {
                            tevRxGainControl.IsVisible = false;
                        }
                    }

                    // These models also lock the battery/tilt override cell. Only IsEnabled is
                    // changed; its visibility stays as set above.
                    if (device.DeviceType == typeof(RT_6) || device.DeviceType == typeof(Marker6) ||
                        device.DeviceType == typeof(SST6) || device.DeviceType == typeof(RT_6_6000))
                    {
                        batteryTiltOverride.IsEnabled = false;
                    }
                }
                else
                {
                    // Without any transceiver the beacon cannot be addressed, so channel,
                    // telemetry, hardware-status, tracking-state and update-rate cells are all
                    // hidden.
                    telemetryEnableControl.IsVisible = false;
                    configEnableSensorControl.IsVisible = false;
                    skipTelemetry.IsVisible = false;
                    trackingStateControlTracking.IsVisible = false;
                    trackingStateControl.IsVisible = false;
                    teleRControl.IsVisible = false;
                    tevPowerControl.IsVisible = false;
                    tevRxGainControl.IsVisible = false;
                    tevTelemetryControl.IsVisible = false;
                    beaconTelemetryControl.IsVisible = false;
                    interrogateChannelControl.IsVisible = false;
                    replyChannelControl.IsVisible = false;
                    TATmsControl.IsVisible = false;
                    updateRateControl.IsVisible = false;
                    beaconTelemetryPowerControl.IsVisible = false;
                    beaconTelemetryPowerControl.DataCellData.ToolTipText = "";
                    beaconTelemetryRxGainControl.IsVisible = false;
                    beaconTelemetryRxGainControl.DataCellData.ToolTipText = "";
                    batteryStatusControl.IsVisible = false;
                    transducerTypeControl.IsVisible = false;
                    releaseTypeControl.IsVisible = false;
                    beaconUIDControl.IsVisible = false;
                    firmwareUIDControl.IsVisible = false;
                    batteryTiltOverride.IsVisible = false;
                }

                // Deployment and tracking state only apply to standalone beacons, vehicle beacons and (with LUSBL) array beacons
                bool bShowTrackingState = false;
                // A frame with no parent counts as standalone and shows both tracking state and
                // deployment. An array parent shows both only when the product supports LUSBL. A
                // vehicle parent shows both tracking state and deployment. Any other parent hides
                // deployment.
                if (referenceFrame.GetParentUID() != null)
                {
                    if (referenceFrame.GetParentUID() is ArrayReferenceFrameUID)
                    {
                        if (ProductSettings.SupportsLUSBL())
                        {
                            bShowTrackingState = true;
                            deploymentControl.IsVisible = true;
                        }
                        else
                        {
                            deploymentControl.IsVisible = false;
                        }
                    }
                    else if (referenceFrame.GetParentUID() is VehicleReferenceFrameUID)
                    {
                        bShowTrackingState = true;
                        deploymentControl.IsVisible = true;
                    }
                    else
                    {
                        deploymentControl.IsVisible = false;
                    }
                }
                else
                {
                    bShowTrackingState = true;
                    deploymentControl.IsVisible = true;
                }

                // This runs after the transceiver branches, so its result decides both
                // tracking-state cells. When the address is null they keep their earlier
                // visibility.
                if (bShowTrackingState)
                {
                    Beacon_Address trackingAddress = beaconProperties.Address;
                    if (trackingAddress != null)
                    {
                        // A transceiver without a type 4 interface cannot track tone, HPR400 or
                        // chirp beacons, so tracking state is hidden for those signal types. All
                        // other cases show it, including the case with no transceiver, where the
                        // condition is false.
                        if (transceiver != null && transceiver.GetType4DeviceInterface() == null &&
                            (trackingAddress.ChannelInformation.SignalType == SignalType.Tone ||
                             trackingAddress.ChannelInformation.SignalType == SignalType.HPR ||
                             trackingAddress.ChannelInformation.SignalType == SignalType.Chirp))
                        {
                            trackingStateControlTracking.IsVisible = false;
                            trackingStateControl.IsVisible = false;
                        }
                        else
                        {
                            trackingStateControlTracking.IsVisible = true;
                            trackingStateControl.IsVisible = true;
                        }
                    }
                }
                else
                {
                    trackingStateControlTracking.IsVisible = false;
                    trackingStateControl.IsVisible = false;
                }

                // Telemetry tracking needs all of the following: product support, a type 4
                // transceiver, a type 4 beacon, the TelemetryTracking functionality on the beacon,
                // and a non-wideband interrogate channel.
                bool bSupportsTelemetryTracking = ProductSettings.SupportsTelemetryTracking;
                bool bIsType4Beacon = beacon.IsType4Beacon();
                bool bType4Transceiver = transceiver != null && transceiver.GetType4DeviceInterface() != null;
                bool bBeaconSupportsTelemetryTracking = beacon.GetCurrentSettings().Functionality.Contains(Functionality.TelemetryTracking);
                double protocolVersion = 0;
                // ProtocolVersion is parsed with double.TryParse in the invariant culture. If there
                // is no transceiver or the text does not parse, bHasProtocolVersion is false and
                // the version gate below is skipped.
                bool bHasProtocolVersion = transceiver != null && double.TryParse(transceiver.ProtocolVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out protocolVersion);

                bool bWidebandChannel = false;
                // The wideband test reads the channel currently held by the interrogate cell, so a
                // selection the user has not yet saved already counts.
                IChannel currentChannel = interrogateChannelControl.GetData() as IChannel;
                if (currentChannel != null &&
                    (currentChannel.SignalType == SignalType.Wideband1 || currentChannel.SignalType == SignalType.Wideband2))
                {
                    bWidebandChannel = true;
                }

                bool bEnableTelemetryTracking = bSupportsTelemetryTracking && bType4Transceiver && bIsType4Beacon &&
                    bBeaconSupportsTelemetryTracking && !bWidebandChannel;

                // An MRT telemetry transceiver on an engineering-enabled product turns telemetry
                // tracking on regardless of the conditions above. The protocol version check below
                // still applies.
                if (IsTransceiverMRT(beaconProperties.TelemetryTranceiver) && ProductSettings.SupportsEngineering)
                {
                    bEnableTelemetryTracking = true;
                }

                // Enabling needs protocol version 2.0 or higher. For example, "1.5" parses to 1.5
                // and disables tracking, while "2.1" keeps it enabled.
                if (bHasProtocolVersion && bEnableTelemetryTracking)
                {
                    double minimumProtocolVersion = 2.0;
                    bEnableTelemetryTracking &= protocolVersion >= minimumProtocolVersion;
                }

                // When telemetry tracking is not allowed, the checkbox is cleared and marked
                // Unmodified, and SmsTrackingEnabled is set false on the object that
                // GetCurrentSettings returns.
                telemetryTrackingStateControl.IsEnabled = bEnableTelemetryTracking;
                if (!bEnableTelemetryTracking)
                {
                    telemetryTrackingStateControl.SetChecked(bEnableTelemetryTracking, ModificationState.Unmodified);
                    beacon.GetCurrentSettings().SmsTrackingEnabled = bEnableTelemetryTracking;
                }

                // Manual depth and depth aiding are offered only for beacons with no parent frame.
                // The PVT branch below shows them regardless.
                if (referenceFrame.GetParentUID() != null)
                {
                    sensorManualDepthControl.IsVisible = false;
                    sensorDepthAidingControl.IsVisible = false;
                }
                else
                {
                    sensorManualDepthControl.IsVisible = true;
                    sensorDepthAidingControl.IsVisible = true;
                }

                // PVT beacons hide pulse position and the sensor style, offset and standard
                // deviation cells, and always show manual depth and depth aiding, overriding the
                // parent-frame rule just applied.
                if (beaconProperties.IsPVT)
                {
                    pulsePositionModeControl.IsVisible = false;
                    sensorBeaconStyleControl.IsVisible = false;
                    sensorDepthOffsetControl.IsVisible = false;
                    sensorStandardDeviationControl.IsVisible = false;
                    sensorManualDepthControl.IsVisible = true;
                    sensorDepthAidingControl.IsVisible = true;
                }
                else
                {
                    // The interrogate channel is read again from the Main cell. The two
                    // capabilities decide whether pulse position can be offered at all.
                    LPTBeaconProperties lptProperties = beaconProperties as LPTBeaconProperties;
                    CapabilityStatus extendedPulsePositionStatus = device.GetCapability(DeviceCapability.PulsePositionAngle);
                    CapabilityStatus pulsePositionStatus = device.GetCapability(DeviceCapability.PulsePositionDepth);
                    IChannel interrogateChannel = GetCell(BeaconTab.Main, deviceUID.Value, "InterrogateChannel").GetData() as IChannel;

                    // Wideband navigation or individual interrogate channels and SST6 leave pulse
                    // position visible but locked, with a tooltip explaining the restriction.
                    if (interrogateChannel is WidebandNavigationChannel || interrogateChannel is WidebandIndividualInterrogateChannel ||
                        device.DeviceType == typeof(SST6))
                    {
                        pulsePositionModeControl.IsVisible = false;
                        pulsePositionModeControl.DataCellData.ToolTipText = "Only available in CIS mode";
                        pulsePositionModeControl.IsVisible = true;
                        pulsePositionModeControl.IsEnabled = false;
                    }
                    else
                    {
                        // Otherwise the cell starts visible and enabled, then is hidden when there
                        // is nothing to choose. For example, a mode list that is empty or holds
                        // only "None" hides it, and so does a device for which both pulse position
                        // capabilities report NotSupported.
                        pulsePositionModeControl.DataCellData.ToolTipText = "";
                        pulsePositionModeControl.IsVisible = true;
                        pulsePositionModeControl.IsEnabled = true;

                        List<NameIDPair> pulsePositionModes = GetAllPulsePositionModes(beacon, beaconProperties);
                        if (pulsePositionModes.Count == 0 || (pulsePositionModes.Count == 1 && pulsePositionModes[0].Name == "None"))
                        {
                            pulsePositionModeControl.IsVisible = false;
                        }
                        else if (pulsePositionStatus == CapabilityStatus.NotApplicable && extendedPulsePositionStatus == CapabilityStatus.NotApplicable)
                        {
                            pulsePositionModeControl.IsVisible = false;
                        }
                        else
                        {
                            pulsePositionModeControl.IsVisible = true;
                        }
                    }

                    // Only these property types show the sensor beacon style, depth offset and
                    // standard deviation cells.
                    if (beaconProperties is LPTBeaconProperties || beaconProperties is DPTProperties ||
                        beaconProperties is GyroCompatt5Properties || beaconProperties is GyroCompatt6Properties ||
                        beaconProperties is HPRProperties || beaconProperties is WidebandSubMiniProperties ||
                        beaconProperties is WidebandSubMini6Properties)
                    {
                        sensorBeaconStyleControl.IsVisible = true;
                        sensorDepthOffsetControl.IsVisible = true;
                        sensorStandardDeviationControl.IsVisible = true;
                    }
                    else
                    {
                        sensorBeaconStyleControl.IsVisible = false;
                        sensorDepthOffsetControl.IsVisible = false;
                        sensorStandardDeviationControl.IsVisible = false;
                    }

                    // Runs after the type check above, so AvTrak2 LPT beacons and SST6, Marker6
                    // and RT_6 hide the three sensor cells even when their property type would
                    // show them.
                    if ((lptProperties != null && lptProperties.IsAvTrak2) ||
                        device.DeviceType == typeof(SST6) || device.DeviceType == typeof(Marker6) || device.DeviceType == typeof(RT_6))
                    {
                        sensorBeaconStyleControl.IsVisible = false;
                        sensorDepthOffsetControl.IsVisible = false;
                        sensorStandardDeviationControl.IsVisible = false;
                    }
                }

                // Array beacons take their effective update rate from the reference frame and
                // cannot edit it. Other beacons can edit it. The value is written only when
                // bRefreshUpdateRateCell is true, and it is marked Unmodified; array beacons also
                // get the s_ArrayBeaconUpdateRateAdvice text.
                double updateRate = referenceFrame.GetEffectiveUpdateRateSeconds();
                if (referenceFrame.GetParentUID() != null && referenceFrame.GetParentUID() is ArrayReferenceFrameUID)
                {
                    updateRateControl.IsEnabled = false;
                    if (bRefreshUpdateRateCell)
                    {
                        SetCell(BeaconTab.Main, deviceUID.Value, "UpdateRate", updateRate, ModificationState.Unmodified, s_ArrayBeaconUpdateRateAdvice);
                    }
                }
                else
                {
                    updateRateControl.IsEnabled = true;
                    if (bRefreshUpdateRateCell)
                    {
                        SetCell(BeaconTab.Main, deviceUID.Value, "UpdateRate", updateRate, ModificationState.Unmodified, null);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged, and cells already changed before the failure keep their
                // new state.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns true only when the UID resolves to a device whose properties are
        /// TransceiverProperties reporting IsMRT. A null m_DeviceProvider gives a null device
        /// through ?., so the result is false.
        /// </summary>
        private bool IsTransceiverMRT(DeviceUID uid)
        {
            bool bIsMRT = false;

            IDevice device = m_DeviceProvider?.GetDevice(uid);
            if (device != null)
            {
                TransceiverProperties properties = device.GetPropertiesCopy() as TransceiverProperties;
                if (properties != null && properties.IsMRT())
                {
                    bIsMRT = true;
                }
            }

            return bIsMRT;
        }
    }
}
