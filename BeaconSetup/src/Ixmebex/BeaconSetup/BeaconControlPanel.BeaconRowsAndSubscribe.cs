/*
 * Builds and maintains the beacon setup tables. Each beacon gets one row in each of seven tabbed
 * tables, and the tables are grouped by deployment category. Subscribe stores the managers that
 * the other methods read, hooks the frame, observation, device, scheduler, filter and display-unit
 * events, and then rebuilds every row, so AddBeacon does nothing useful until Subscribe has run.
 * AddBeacon reads a beacon's reference frame, its device and its properties, turns them into cell
 * lists, adds those lists to the category's tables, and then adjusts cells that can only be set
 * once the rows exist. The remove methods take rows out of every table, drop category tables left
 * empty, and can re-frame and re-sort what remains; SortOnField and SortTableAndUpdateApplyButton
 * re-order only the Main tables.
 */
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.Time;
using Ixmebex.Tracking;
using Ixmebex.TrackerObservations;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for the BeaconControlPanel.xaml
    /// </summary>
    public partial class BeaconControlPanel : UserControl
    {
        // ---------------------- Private Members ---------------------

        #region Private Members

        /// <summary>
        /// Reference to the main UI host user interface
        /// </summary>
        private IMainUIHost                 m_MainUIHost;

        /// <summary>
        /// Reference to the geodetic information
        /// </summary>
        private IGeodesyManager             m_GeodesyManager;

        /// <summary>
        /// Reference to the collection of filters
        /// </summary>
        private IFilterManager              m_FilterManager;

        /// <summary>
        /// Reference to the scheduler.
        /// </summary>
        private IScheduler                  m_Scheduler;

        /// <summary>
        /// Save the reference to the device manager here
        /// </summary>
        private IDeviceProvider             m_DeviceProvider;

        /// <summary>
        /// Save the reference to the reference frame manager here
        /// </summary>
        private IReferenceFrameManager      m_ReferenceFrameManager;

        /// <summary>
        /// Save the reference to the observation manager here
        /// </summary>
        private IObservationManager         m_ObservationManager;

        /// <summary>
        /// Reference to the ITimeProvider interface, which allows control of the time used for time synchronisation.
        /// </summary>
        private ITimeProvider               m_TimeProvider;

        /// <summary>
        /// Save the reference to the user transaction log
        /// </summary>
        private IUserTransactionLog         m_UserTransactionLog;

        /// <summary>
        /// Static image used for a greyed out coloured state
        /// </summary>
        private static BitmapImage s_GreyStatusImage;

        /// <summary>
        /// Advice provided to users that sets the array beacon rate
        /// </summary>
        private static string s_ArrayBeaconUpdateRateAdvice = @"Tip:" + Environment.NewLine + 
                                                              @"Because this Beacon is part of an Array, its update rate" + 
                                                              $"{ Environment.NewLine }and order can also be set from within the Array itself.";

        #endregion Private Members

        // ------------------------ Public Methods --------------------

        /// <summary>
        /// Called to add a beacon to the panel
        /// </summary>
        /// <param name="beaconUID"></param>
        /// <returns></returns>
        public NameIDPair AddBeacon(BeaconDeviceUID beaconUID)
        {
            //Do nothing if the UID is null, or the mangaers are not present!
            if(beaconUID == null || m_ReferenceFrameManager == null || m_DeviceProvider == null)
            {
                // This is also the result before Subscribe has stored the reference frame manager
                // and device provider, so callers cannot tell an unsubscribed panel from an
                // unknown beacon.
                return null;
            }
            
            // Declared outside the try so that a category already filled in by GetDeploymentInfo
            // is still returned when a later step throws. A failure before that call leaves it
            // null.
            NameIDPair category     = null;

            try
            {
                //Look up the reference frame based on the UID
                IReferenceFrame iRef                = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
                // A frame that is not an IDeviceReferenceFrame gives null here, and the check
                // below then ends the method.
                IDeviceReferenceFrame iDeviceRef    = iRef as IDeviceReferenceFrame;

                // The frame and the device are looked up separately with the same UID; all three
                // lookups must succeed before any row is built.
                IDevice iDevice                     = m_DeviceProvider.GetDevice(beaconUID); 

                //Sanity check
                if (iRef == null || iDeviceRef == null || iDevice == null)
                {
                    return null;
                }

                //Create a list of the datatags to listen for
                List<IDataItem> dataTags = new List<IDataItem>()
                {
                    iDeviceRef.LastBeaconTemperatureObservation,
                    iDeviceRef.LastBeaconDepthObservation,
                    iDeviceRef.LastBeaconSoundSpeedObservation,
                    iDeviceRef.LastBeaconPitchRollHeadingObservation,
                    iDeviceRef.LastBeaconPitchRollObservation
                };

                //Listen for changes to the incoming device observations
                iDevice.SubscribeTo_DeviceObservations(DeviceObservationHandler, 0);

                //Try and convert the device to a beacon
                IBeacon iBeacon             = iDevice as IBeacon;
                // Reached only after the observation handler above has been subscribed, so a
                // device whose properties are not BeaconProperties still keeps that subscription
                // when the method returns null below.
                BeaconProperties bp         = iDevice.GetPropertiesCopy() as BeaconProperties;

                if(bp == null)
                {
                    return null;
                }

                // The key colour gives the name cell its row colour, and the same colour is used
                // on all seven tabs.
                System.Drawing.Color textColour = iRef.GetKeyColor();
                // The key colour's alpha is dropped and replaced with 255, so the row colour is
                // always opaque. For example, a key colour with A=0, R=200, G=40, B=40 becomes
                // (255, 200, 40, 40).
                System.Windows.Media.Color rowColour     = System.Windows.Media.Color.FromArgb(255, textColour.R, textColour.G, textColour.B);

                // Shown in the Main tab's Response Offset cell with one decimal place in the
                // current culture, so 12.345 is shown as "12.3".
                double responseOffset       = iBeacon.TurnAroundTime;

                // The interrogator value goes only into the Main tab row.
                object interrogator         = GetInterrogateData(iDevice, bp);

                // The reply channel is read from the properties first. When it is null or
                // Undefined, the beacon's desired settings are tried instead, and that result can
                // itself still be null or Undefined.
                IChannel channel            = GetCurrentReplyChannel(bp);

                //Make sure we have a valid channel before we try to use anything from it!
                if (channel == null || channel.ChannelEnum == ChannelEnumerate.Undefined)
                {
                    //Get the device properties settings
                    BeaconProperties nextBeaconProperties = iBeacon.GetDesiredSettings();

                    channel = GetCurrentReplyChannel(nextBeaconProperties);
                }

                String name                 = iRef.GetName();
                // The On Bar and Text flags are placed only in the row list named dataTextDisplay.
                bool isOnTrackingBar        = iRef.GetIsOnTrackingBar();
                bool isOnTextDisplay        = iRef.GetIsOnTextDisplay();

                //By default, the gyro columns will always now be available, but check to see whether the beacon has actually got the gyro compass within it.
                bool bHasGyroCompass        = false;
                // Only these two property types count as having a gyro compass. For every other
                // type, the Hardware Status gyro cell shows an empty string, but the gyro columns
                // are still present.
                if (bp is GyroCompatt6Properties || bp is GyroCompatt5Properties)
                {
                    bHasGyroCompass         = true;
                }

                // These power, gain and telemetry-speed settings are shown by the description
                // attribute of each enum value, not by the value's name.
                String transceiverPower     = bp.TransceiverRangingPower.GetDescriptionAttributeFromEnumValue();
                String rangeWhenCollecting  = bp.BeaconRangingPower.GetDescriptionAttributeFromEnumValue();
                // The transceiver receive gain has its own helper instead of a description
                // attribute lookup.
                String transRxSens          = GetTransceiverRxGain(bp);

                String rxSens               = bp.BeaconReceiveGain.GetDescriptionAttributeFromEnumValue();
                String txTelAco             = bp.TransmitTelemetrySpeed.GetDescriptionAttributeFromEnumValue();
                String rxTelAco             = bp.ReceiveTelemetrySpeed.GetDescriptionAttributeFromEnumValue();

                //Only allow tracking to be set to true from here IF the beacon has explitly been set to Off Bar or Aiding only
                State tracking              = iRef.GetState();
                // A frame in NotSet is shown as NotTracking, and every other state is
                // kept as it is. Only the local value changes; the frame's own state is not
                // written here.
                if(tracking == State.NotSet)
                {
                    tracking                = State.NotTracking;
                }

                bool bHasSMS                = (tracking == State.Active) ? true : false;
                // SmsTrackingEnabled feeds the Main tab's SMS Tracking cell directly and does not
                // depend on the tracking state above.
                bool smsTracking            = bp.SmsTrackingEnabled;

                // A null or empty firmware version and a null or empty beacon ID both become "",
                // so these cells never hold null.
                String firmware             = "";
                if (String.IsNullOrEmpty(bp.FirmwareVersion) == false)
                {
                    firmware                = bp.FirmwareVersion;
                }

                String beaconID             = "";
                if(String.IsNullOrEmpty(bp.BeaconID) == false)
                {
                    beaconID                = bp.BeaconID; 
                }

                // These defaults are overwritten by the out parameters of the call below, which
                // also supplies the battery tilt override flag.
                String batteryStatus        = string.Empty;
                String batteryTooltip       = string.Empty;
                BitmapImage batteryImage    = null;
                bool bTiltOverride          = false;
                GetBatteryStatusStringAndImage(iBeacon, bp, out batteryImage, out batteryStatus, out batteryTooltip, out bTiltOverride);

                // The type name is looked up from the device's runtime type. The transducer below
                // is shown with plain ToString, so it shows the enum name and not a description.
                String type                 = BeaconResources.GetBeaconTypeNameFromType(iDevice.DeviceType);
                String tran                 = bp.TransducerType.ToString();

                String release;

                // ToString on an undefined enum value would print a bare number, so any
                // ReleaseFitted value outside ReleaseType is shown as "Dual". Defined values show
                // their enum name.
                if (Enum.IsDefined(typeof(ReleaseType), bp.ReleaseFitted) == true)
                {
                    release                 = bp.ReleaseFitted.ToString();  
                }
                else
                {
                    //Set the default UI hardware mode by default
                    release                 = "Dual"; 
                }

                BitmapImage[] nameImages    = null;
                NameIDPair deployment       = null;
                String tooltip              = String.Empty;

                // GetDeploymentInfo supplies four things: the category that picks which tables
                // receive the rows, the deployment value for the dataTextDisplay list, and the
                // name-cell images and tooltip that every tab shares.
                GetDeploymentInfo(iRef, out category, out deployment, out nameImages, out tooltip);

                BitmapImage[] opstat        = null;
                String opstatTooltip        = String.Empty;

                // The status images and tooltip fill the second cell of every row list below.
                GetOperationalStatus(iRef, iDevice, bp, out opstat, out opstatTooltip);

                // Pulse position and style are name/ID pairs that are placed only in the
                // dataAggregation list.
                NameIDPair pulsePosition    = GetPulsePositionMode(bp);
                NameIDPair style            = GetBeaconStyle(bp);

                //Get the device that has been set as the depth aid for a beacon (auto sensor or manual)
                NameUIDPair depthAid        = GetDepthAidingDevice(iRef);

                // The gyro status colour is the text colour for the Hardware Status gyro cell and
                // for every placeholder cell in the dataAdditionalStatus list.
                System.Windows.Media.Color gyroTextColor = GetGyroStatusColor(bp);

                // The effective update rate is in seconds. Only a beacon whose parent UID is an
                // ArrayReferenceFrameUID gets the array tip as this cell's tooltip.
                double updateRate       = iRef.GetEffectiveUpdateRateSeconds();
                DataCellData updateRateCell = null;
                // A frame with no parent, or with a parent that is not an array, takes the else
                // branch and gets a cell with no tooltip.
                if (iRef.GetParentUID() != null && iRef.GetParentUID() as ArrayReferenceFrameUID != null)
                {
                    // The tooltip text is the static advice string, shared by every array member's
                    // Update Rate cell.
                    updateRateCell = new DataCellData(updateRate, s_ArrayBeaconUpdateRateAdvice);
                }
                else
                {
                    updateRateCell = new DataCellData(updateRate, null);
                }


                //Set data for the Main Tab
                List<DataCellData> dataMain = new List<DataCellData>()
                {
                    new DataCellData(false),                                // Selected
                    new DataCellData(opstat, opstatTooltip),                // Operational Status
                    new DataCellData(rowColour, nameImages, "", tooltip),   // Beacon Name,
                    new DataCellData(iDeviceRef.GetBeaconPrefix()),         // Beacon Prefix
                    new DataCellData(iDeviceRef.GetAddressLabel()),         // Beacon Address Label
                    new DataCellData(interrogator),                         // Interrogator
                    new DataCellData(channel),                              // Channel
                    new DataCellData(smsTracking),                          // SMS Tracking
                    new DataCellData(responseOffset.ToString("F1")),        // Response Offset
                    new DataCellData(s_GreyStatusImage),                    // Telemetry
                    new DataCellData(s_GreyStatusImage),                    // Differential Pressure
                    new DataCellData(s_GreyStatusImage),                    // Temperature
                    new DataCellData(s_GreyStatusImage),                    // Sound Speed
                    new DataCellData(""),                                   // Speed Fig Merit
                    new DataCellData(s_GreyStatusImage),                    // Pitch Roll
                    new DataCellData(s_GreyStatusImage),                    // Accelerometer
                    new DataCellData(s_GreyStatusImage),                    // Gyro
                    new DataCellData(s_GreyStatusImage),                    // Attitude
                    new DataCellData(batteryImage, batteryStatus, batteryTooltip),
                    new DataCellData(bTiltOverride),                        // Battery Tilt Override
                    new DataCellData(tracking == State.Active ? true : false),                  
                    updateRateCell,                                         // Update Rate 
                    new DataCellData(""),                                   // Note/ Warning
                    new DataCellData(iBeacon.SkipTelemetry)                 // Skip Telemetry
                };

                //Set data for the Text Tab
                List<DataCellData> dataTextDisplay = new List<DataCellData>()
                {
                    new DataCellData(false),                                //Selected
                    new DataCellData(opstat, opstatTooltip),                // Operational Status
                    new DataCellData(rowColour, nameImages, "", tooltip),   // Beacon Name,
                    new DataCellData(iDeviceRef.GetBeaconPrefix()),         // Beacon Prefix
                    new DataCellData(iDeviceRef.GetAddressLabel()),         // Beacon Address Label
                    new DataCellData(tracking == State.Active ? true : false),  
                    new DataCellData(deployment),                           // Deployment
                    new DataCellData(null),                                 // GPS1
                    new DataCellData(null),                                 // GPS2
                    new DataCellData(null),                                 // Flags
                    new DataCellData(null),                                 // Changed
                    new DataCellData(isOnTrackingBar),                      // On Bar
                    new DataCellData(isOnTextDisplay)                       // Text
                };

                //Set data for the Tracking Tab
                List<DataCellData> dataTracking = new List<DataCellData>()
                {
                    new DataCellData(false),                                // Selected
                    new DataCellData(opstat, opstatTooltip),                // Operational Status
                    new DataCellData(rowColour, nameImages, "", tooltip),   // Beacon Name,
                    new DataCellData(iDeviceRef.GetBeaconPrefix()),         // Beacon Prefix
                    new DataCellData(iDeviceRef.GetAddressLabel()),         // Beacon Address Label
                    new DataCellData(iBeacon.TelemetryTransceiver),         // Telem Transceiver
                    new DataCellData(transceiverPower),                     // Trans Range Power
                    new DataCellData(transRxSens),                          // Trans Rx Sens
                    new DataCellData(txTelAco),                             // Tx Tel Ac
                    new DataCellData(rangeWhenCollecting),                  // Range When Collecting
                    new DataCellData(rxSens),                               // Beac Rx Sens
                    new DataCellData(rxTelAco),                             // Rx Tel Ac
                    new DataCellData(""),                                   // Note/ Warning
                    new DataCellData(iBeacon.SkipTelemetry)                 // Skip Telemetry
                };

                // In this list the Manual Depth cell holds GetManualDepth only when the depth
                // aid's UID is DepthDeviceUID.Manual. Any other aid, such as an automatic sensor,
                // gives Double.NaN.
                List<DataCellData> dataAggregation = new List<DataCellData>()
                {
                    new DataCellData(false),                                //Selected
                    new DataCellData(opstat, opstatTooltip),                // Operational Status
                    new DataCellData(rowColour, nameImages, "", tooltip),   // Beacon Name,
                    new DataCellData(iDeviceRef.GetBeaconPrefix()),         // Beacon Prefix
                    new DataCellData(iDeviceRef.GetAddressLabel()),         // Beacon Address Label
                    new DataCellData(pulsePosition),                        // Pulse Position Mode
                    new DataCellData(style),                                // Beacon Style
                    new DataCellData(bp.DepthSensorStdDev),                 // Depth Sensor Std Dev
                    new DataCellData(bp.DepthSensorOffset),                 // Depth Sensor Offset
                    new DataCellData(depthAid),                             // Depth Aid
                    new DataCellData(depthAid.UID == DepthDeviceUID.Manual ? iRef.GetManualDepth() : Double.NaN),// Manual Depth Value  
                    new DataCellData(""),                                   // Note/ Warning
                    new DataCellData(iBeacon.SkipTelemetry)                 // Skip Telemetry
                };

                //Set data for the Advanced Tab
                List<DataCellData> dataAdvanced = new List<DataCellData>()
                {
                    new DataCellData(false),                                // Selected
                    new DataCellData(opstat, opstatTooltip),                // Operational Status
                    new DataCellData(rowColour, nameImages, "", tooltip),   // Beacon Name,
                    new DataCellData(iDeviceRef.GetBeaconPrefix()),         // Beacon Prefix
                    new DataCellData(iDeviceRef.GetAddressLabel()),         // Beacon Address Label
                    new DataCellData(type),                                 // Type
                    new DataCellData(tran),                                 // Transducer
                    new DataCellData(release),                              // Release
                    new DataCellData(beaconID),                             // Beacon ID
                    new DataCellData(firmware)                              // Firmware
                };

                //Set data for the HardwareStatus Tab
                List<DataCellData> dataHardwareStatus = new List<DataCellData>()
                {
                    new DataCellData(false),                                // Selected
                    new DataCellData(opstat, opstatTooltip),                // Operational Status
                    new DataCellData(rowColour, nameImages, "", tooltip),   // Beacon Name,
                    new DataCellData(iDeviceRef.GetBeaconPrefix()),         // Beacon Prefix
                    new DataCellData(iDeviceRef.GetAddressLabel()),         // Beacon Address Label
                    new DataCellData((ActivityTimeHelper.GetActivityTimeFromIndex(bp.ActivityTime))),// Activity Time
                    new DataCellData(bHasGyroCompass ? bp.GyroSensorStatus : string.Empty, gyroTextColor),// Gyro
                    new DataCellData("")                                    // Note/ Warning
                };

                //Set data for the AdditionalStatus Tab
                List<DataCellData> dataAdditionalStatus = new List<DataCellData>()
                {
                    new DataCellData(false),                                // Selected
                    new DataCellData(opstat, opstatTooltip),                // Operational Status
                    new DataCellData(rowColour, nameImages, "", tooltip),   // Beacon Name,
                    new DataCellData(iDeviceRef.GetBeaconPrefix()),         // Beacon Prefix
                    new DataCellData(iDeviceRef.GetAddressLabel()),         // Beacon Address Label
                    new DataCellData(string.Empty, gyroTextColor),          // Gyro X
                    new DataCellData(string.Empty, gyroTextColor),          // Gyro Y
                    new DataCellData(string.Empty, gyroTextColor),          // Gyro Z
                    new DataCellData(string.Empty, gyroTextColor),          // Pitch
                    new DataCellData(string.Empty, gyroTextColor),          // Roll
                    new DataCellData(string.Empty, gyroTextColor),          // Longitudinal Induced (Acceleration)
                    new DataCellData(string.Empty, gyroTextColor),          // Lateral Induced (Acceleration)
                };

                //Update the sensor tab with the latest beacon observations
                UpdateSensorTab(dataTags);

                #region Adding rows to the tables and updating them

                //Make sure the category exists and create it if not!
                if (CategoryExists(category) == false)
                {
                    // Categories are created on first use. The first beacon of a deployment
                    // category builds that category's tables before GetSpecificWpfTable is asked
                    // for them below.
                    AddBeaconTableCategory(category);
                }

                //Add the row to the tables
                WpfTable wpfTableMain           = GetSpecificWpfTable(BeaconTab.Main, category);
                // Each call fetches the table for one tab within this beacon's category, so
                // beacons in different categories never share a table.
                WpfTable wpfTableTracking       = GetSpecificWpfTable(BeaconTab.Tracking, category);
                WpfTable wpfTableAdvanced       = GetSpecificWpfTable(BeaconTab.Advanced, category);
                WpfTable wpfTableSensorsConfig  = GetSpecificWpfTable(BeaconTab.SensorsConfig, category);
                WpfTable wpfTableHardwareStatus = GetSpecificWpfTable(BeaconTab.HardwareStatus, category);
                WpfTable wpfTableAdditionalStatus = GetSpecificWpfTable(BeaconTab.AdditionalStatus, category);
                WpfTable wpfTableSensorData     = GetSpecificWpfTable(BeaconTab.SensorData, category);

                // Lists are paired with tables by position: Main takes dataMain, Tracking takes
                // dataTextDisplay, Advanced takes dataTracking, SensorsConfig takes
                // dataAggregation, HardwareStatus takes dataAdvanced, AdditionalStatus takes
                // dataHardwareStatus and SensorData takes dataAdditionalStatus. Each list's cell
                // order must match the columns of the table it goes to, and every row is keyed by
                // beaconUID.Value.
                wpfTableMain.AddDataRow(beaconUID.Value, dataMain);
                wpfTableTracking.AddDataRow(beaconUID.Value, dataTextDisplay);
                wpfTableAdvanced.AddDataRow(beaconUID.Value, dataTracking);
                wpfTableSensorsConfig.AddDataRow(beaconUID.Value, dataAggregation);
                wpfTableHardwareStatus.AddDataRow(beaconUID.Value, dataAdvanced);
                wpfTableAdditionalStatus.AddDataRow(beaconUID.Value, dataHardwareStatus);
                wpfTableSensorData.AddDataRow(beaconUID.Value, dataAdditionalStatus);

                //Update the battery status, as it can makes use of coloured text
                GetBatteryStatusStringAndImage(iBeacon, bp, out batteryImage, out batteryStatus, out batteryTooltip, out bTiltOverride);
                // The battery values are read again and written through SetCell now that the row
                // exists, with ModificationState.Unmodified so that setting them does not mark the
                // row as edited.
                this.SetCell(BeaconTab.Main, beaconUID.Value, "BatteryStatus", batteryImage, batteryStatus, ModificationState.Unmodified, batteryTooltip);
                // The tilt override cell reuses the battery tooltip from the call above.
                this.SetCell(BeaconTab.Main, beaconUID.Value, "BatteryTiltOverride", bTiltOverride, ModificationState.Unmodified, batteryTooltip);

                //This is being called to get the cell instance from the ioCells dictionary, to avoid a crash when devices came flooding in 
                //exactly at the same time. Don't remove it!
                DataCellState dc = GetCell(BeaconTab.Advanced, beaconUID.Value, ColumnIdentifiers.InterrogateChannel);

                //If we're displaying beacons with a style of 'Pressure in Buoyance' then the depth offset is pointless...
                if (iBeacon.GetCurrentSettings().BeaconStyle == BeaconStyle.Standard)
                {
                    // A beacon whose current settings use BeaconStyle.Standard gets its
                    // SensorDepthOffset cell disabled, and other styles leave it enabled. The
                    // style is read from GetCurrentSettings, not from the properties used to build
                    // the rows.
                    dc = GetCell(BeaconTab.SensorsConfig, beaconUID.Value, "SensorDepthOffset");
                    dc.IsEnabled = false;
                }


                //Update the beacon table rows
                foreach (WpfTable wpfTable in GetWpfTables())
                {
                    // Applied across every table that GetWpfTables returns, not only the seven
                    // tables just filled for this category.
                    wpfTable.SetRowState(beaconUID.Value, RowState.Normal);
                }
                
                //In some cases, this will be the first beacon to be added, so the header won't have been updated
                UpdateHeaderRowsWithCurrentUnits();

                //Since the method is actually AddBeacons, ignore the final two parameters!
                ShowHide_ControlsForBeacon(beaconUID);
                // Both show/hide calls run after the rows exist, because they act on this beacon's
                // cells.
                ShowHide_TextAndTrackingCheckboxesForBeacon(beaconUID);

                //Reset device modified state, otherwise it causes a problem when readback happens!
                UpdateBeaconUserModifiedState(iBeacon, bp, "End of AddBeacon");

                #endregion Adding rows to the tables and updating them
            }
            catch (Exception ex)
            {
                // An exception anywhere after the early checks is logged rather than thrown, and
                // any rows already added stay in their tables.
                WindowsEvent.Log(ex);
            }

            // A caller can gather these categories into the set that SortTableAndUpdateApplyButton
            // takes.
            return category;
        }

        /// <summary>
        /// Re-frames and re-sorts only the Main table of each category in the set, then refreshes
        /// the apply button. Because the set holds each category once, each table is sorted once no
        /// matter how many beacons were added to it.
        /// </summary>
        private void SortTableAndUpdateApplyButton(HashSet<NameIDPair> categories)
        {
            //Don't need to re-sort Advanced Tab as nothing happens with this table, while dealing with squitters.
            foreach (NameIDPair nameIDPair in categories)
            {
                WpfTable wpfTable = GetSpecificWpfTable(BeaconTab.Main, nameIDPair);
                // GetSpecificWpfTable is called for categories whose tables already exist, so the
                // set should only hold categories that AddBeacon has returned.
                wpfTable.ReFrameAndReSortData();
            }

            // Runs even when the set is empty, so the apply button state is always refreshed.
            EnableDisableApplyButton();
        }

        /// <summary>
        /// Called to remove beacons from the UI - only to be used on delete messages coming from the ref frame manager!
        /// Does not undo changes to the control panels when deleting beacon frames from the UI
        /// </summary>
        /// <param name="rfUIDsToDelete"></param>
        public void RemoveBeacons(IEnumerable<ReferenceFrameUID> rfUIDsToDelete, bool bResortAndFrame = true)
        {
            //Mainly because AddBeacons can be very much 'heavy lifting' and take enough time for the user to interact,
            //it was allowing users to Undo beacons DURING the add operation.. obviously with terrible results.  
            //This mouse flag is to try and mitigate against this as removal will also call resorting and reframing.
            try
            {
                // The wait cursor is set before any row is removed, and the finally block always
                // clears it, whether or not an exception occurs.
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // A null collection throws here. The exception is logged and the cursor is
                // restored by the finally block.
                foreach (ReferenceFrameUID rfUID in rfUIDsToDelete)
                {
                    // GetWpfTables is called again for each UID, so tables dropped while removing
                    // an earlier UID are not visited again.
                    foreach (WpfTable wpfTable in GetWpfTables())
                    {
                        // Remove data row and no reframe/ re sort)
                        bool bTableRemoved = wpfTable.RemoveDataRow(rfUID.Value, false);
                        // A table leaves its tree only when this call removed a row and left the
                        // table empty. A table that was already empty and had no matching row is
                        // left where it is.
                        if (bTableRemoved == true && wpfTable.RowCount == 0)
                        {
                            RemoveBeaconTableTreeItem(wpfTable);
                        }
                    }
                }

                // Passing false skips re-framing, so a caller removing in several batches can
                // re-frame and re-sort once at the end.
                if (bResortAndFrame == true)
                {
                    // Every remaining table is re-framed and re-sorted, including tables that lost
                    // no rows.
                    foreach (WpfTable wpfTable in GetWpfTables())
                    {
                        // reframe and resort
                        wpfTable.ReFrameAndReSortData();
                    }
                }

                // The selection buttons are refreshed because removed rows may have been the
                // selected ones.
                EnableSelectionSpecificButtons();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                // Setting null hands cursor control back to the individual controls.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Called to remove beacons from the UI - only to be used on delete messages coming from the ref frame manager!
        /// Does not undo changes to the control panels when deleting beacon frames from the UI
        /// </summary>
        /// <param name="beaconUID"></param>
        public void RemoveBeacon(BeaconDeviceUID beaconUID, bool bResortAndFrame = true)
        {
            //Do nothing if the UID is null
            if (beaconUID == null)
            {
                // A null UID returns before the cursor is changed, so no cursor reset is needed.
                return;
            }

            //Mainly because AddBeacons can be very much 'heavy lifting' and take enough time for the user to interact,
            //it was allowing users to Undo beacons DURING the add operation.. obviously with terrible results.  
            //This mouse flag is to try and mitigate against this as removal will also call resorting and reframing.
            try
            {
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // Each table in every category is checked, because only RemoveDataRow's result
                // shows which tables held this beacon.
                foreach (WpfTable wpfTable in GetWpfTables())
                {
                    // Remove data row and do not reframe/ re sort) 
                    bool bTableRemoved = wpfTable.RemoveDataRow(beaconUID.Value, false);

                    // Only a table emptied by this removal is taken out of its tree.
                    if (bTableRemoved == true && wpfTable.RowCount == 0)
                    {
                        RemoveBeaconTableTreeItem(wpfTable);
                    }
                }

                // Passing false leaves re-framing to the caller, for example after several single
                // removals.
                if (bResortAndFrame == true)
                {
                    foreach (WpfTable wpfTable in GetWpfTables())
                    {
                        wpfTable.ReFrameAndReSortData();
                    }
                }

                // The buttons are refreshed because the removed beacon may have been selected.
                EnableSelectionSpecificButtons();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            finally
            {
                // Always restores the normal cursor, including after a logged exception.
                System.Windows.Input.Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Clears the rows of every table and resets the sort descriptions of all seven tree views.
        /// Unlike the remove methods, this does not set a wait cursor and does not call
        /// RemoveBeaconTableTreeItem.
        /// </summary>
        public void RemoveAllBeacons()
        {
            try
            {
                foreach (WpfTable wpfTable in GetWpfTables())
                {
                    // Rows are removed table by table with no re-frame step, because the tables
                    // end up empty.
                    wpfTable.RemoveAllDataRows();
                }

                // Clearing SortDescriptions on each tree's Items removes any sorting applied to
                // that tree's category items.
                m_ScrollingTreeViewMain.TreeView.Items.SortDescriptions.Clear();
                m_ScrollingTreeViewTracking.TreeView.Items.SortDescriptions.Clear();
                m_ScrollingTreeViewAdvanced.TreeView.Items.SortDescriptions.Clear();
                m_ScrollingTreeViewSensorsConfig.TreeView.Items.SortDescriptions.Clear();
                m_ScrollingTreeViewHardwareStatus.TreeView.Items.SortDescriptions.Clear();
                m_ScrollingTreeViewAdditionalStatus.TreeView.Items.SortDescriptions.Clear();
                m_ScrollingTreeViewSensorData.TreeView.Items.SortDescriptions.Clear();

                // With no rows left, the selection-specific buttons are refreshed to match.
                EnableSelectionSpecificButtons();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Update the prefixing of the address labels of beacons managed by this UI tool.
        /// </summary>
        /// <param name="beaconUID">UID of beacon.</param>
        private void UpdateVLCTBeaconPrefix(BeaconDeviceUID beaconUID)
        {
            // Looks up the frame and device, reads the reply channel from the device's properties
            // and passes them to the static overload. Unlike AddBeacon, this never falls back to
            // the desired settings when the channel is missing.
            try
            {
                //Do nothing if the UID is null, or the mangaers are not present!
                if ((beaconUID != null) && (m_ReferenceFrameManager != null) && (m_DeviceProvider != null))
                {
                    // A frame that is not an IDeviceReferenceFrame gives null, and the prefix is
                    // then left unchanged.
                    IDeviceReferenceFrame iDeviceRef = m_ReferenceFrameManager.GetReferenceFrame(beaconUID) as IDeviceReferenceFrame;

                    IDevice iDevice = m_DeviceProvider.GetDevice(beaconUID);

                    //Sanity check
                    if ((iDevice != null) && (iDeviceRef != null))
                    {
                        //Try and convert the device to a beacon
                        BeaconProperties bp = iDevice.GetPropertiesCopy() as BeaconProperties;

                        // Devices whose properties are not BeaconProperties are skipped without
                        // any change.
                        if (bp != null)
                        {
                            IChannel channel = GetCurrentReplyChannel(bp);
                            // The device's runtime type decides in the static overload whether a
                            // prefix is set at all.
                            BeaconControlPanel.UpdateVLCTBeaconPrefix(iDeviceRef, channel, iDevice.DeviceType);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not thrown, so callers are never interrupted by a lookup
                // error.
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Prefix the specified beacon reference frame beacon address label.
        /// </summary>
        /// <param name="iDeviceReferenceFrame">Beacon reference frame.</param>
        /// <param name="iChannel">Beaon's channel.</param>
        /// <param name="deviceType">Beacon's type.</param>
        private static void UpdateVLCTBeaconPrefix(IDeviceReferenceFrame iDeviceReferenceFrame, IChannel iChannel, Type deviceType)
        {
            // A null frame, channel or type means no change is made and nothing is logged.
            try
            {
                if ((iDeviceReferenceFrame != null) && (iChannel != null) && (deviceType != null))
                {
                    // Types are compared with ==, so only these exact three types match and types
                    // derived from them do not. Any other type keeps its existing prefix.
                    if ((deviceType == typeof(SST)) || (deviceType == typeof(OBC)) || (deviceType == typeof(LRT)))
                    {
                       // The channel ID is padded to at least two digits: channel 7 gives "R07"
                       // and 23 gives "R23", while 105 stays "R105".
                       String prefix = "R" + iChannel.ChannelID.ToString("00");
                       iDeviceReferenceFrame.SetBeaconPrefix(prefix);
                    }
                 }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Call this method to sort the main table based on the supplied column header.
        /// This is a little clunky as because of having multiple tables in the control panel the sort order and 
        /// direction is remembered on a per-table basis.  So, pressing a 'Main' or 'Tracking' or 'Advanced' tab header 
        /// button will store the sort direction for that table, and pressing one of the constant sort buttons (such as Deploy Status etc)
        /// will sort any 'second' tables to try and keep things in sync.
        /// </summary>
        /// <param name="columnIdentifier"></param>
        public void SortOnField(string columnIdentifier)
        {
            // Failures while sorting are logged and the remaining tables are left as they are.
            try
            {
                // Only the tables in the Main tree are sorted here, and each table keeps its own
                // sort column and direction.
                foreach (WpfTable wpfTable in GetTablesInTree(BeaconTab.Main))
                {
                    // Each table applies the column identifier to its own sort state, so repeated
                    // calls can change direction per table.
                    wpfTable.SortOnField(columnIdentifier);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #region Subscribe Handler

        /// <summary>
        /// Save references to the UI host and geodetic manager here
        /// </summary>
        /// <param name="iMainUIHost"></param>
        public void Subscribe(IMainUIHost       iMainUIHost,
                              IGeodesyManager   iGM,
                              IReferenceFrameManager iRFM,
                              IObservationManager iOM,
                              IDeviceProvider   iDP,
                              IFilterManager    iFilterManager,
                              IScheduler        iScheduler,
                              IUserTransactionLog iUserTransactionLog,
                              ITimeProvider     iTimeProvider)
        {
            // Any exception, such as one from a null manager, is logged, and every subscription
            // and set-up step after the failing line is skipped.
            try
            {
                // All references are stored before any subscription, because the handlers and
                // RemoveAndReAddAllBeacons below read these fields.
                m_MainUIHost                = iMainUIHost;
                m_GeodesyManager            = iGM;
                m_ReferenceFrameManager     = iRFM;
                m_ObservationManager        = iOM;
                m_DeviceProvider            = iDP;
                m_FilterManager             = iFilterManager;
                m_Scheduler                 = iScheduler;
                m_TimeProvider              = iTimeProvider;
                m_UserTransactionLog        = iUserTransactionLog;

                //Listen to events on the reference frame manager 
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameBulkAdded(ReferenceFrameBulkAddedHandler, 0);   //adding bulk beacons, so all the same added together (1 received message)
                // Bulk adds arrive as one notification for several frames.
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);       //changed that reference frame
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler, 0);//Beacon frame added to an array
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);       //deleted a beacon frame
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);//cleared all frames

                //Listen for new range observations
                m_ObservationManager.SubscribeTo_NewRangeObservation(NewRangeObservationHandler);

                //Listen for beacons being added to the device manager.. this is useful for updating the interrogator label after a new
                //interrogate has been issued for example
                m_DeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
                m_DeviceProvider.SubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler, 0);
                m_DeviceProvider.SubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler, 0);

                //Listen to the scheduler channel changes so we can update the channels
                m_Scheduler.GetIFSchedulerConfig().SubscribeTo_SchedulerConfigChanged(SchedulerConfigChangedHandler, 0);

                // Positioning tree updates from the filter manager are routed to
                // PositioningTreeChangesHandler.
                m_FilterManager.SubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
                
                //Listen if the declared frame of reference is changed or moved around the system
                m_MainUIHost.SubscribeTo_FrameOfReferenceSelectionChanged(FrameOfReferenceSelectionChanged); 
                // ChangedEvent is a static event, so it holds a reference to this panel for as
                // long as the handler stays attached.
                DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;

                //Now readback the selected frame of reference
                FrameOfReferenceSelectionChanged(m_MainUIHost.TextCurrentlySubscribedToFrameOfReference);

                //Start with no beacons so no buttons are enabled
                EnableSelectionSpecificButtons();
                // Apply starts disabled because no edits exist yet.
                m_ApplyChangesButton.IsEnabled = false;

                // Undo starts disabled for the same reason.
                m_UndoChangesButton.IsEnabled = false;

                //This is a work around, as currently the add beacon does not update the UID with the UID ping method - this methords
                //simply deletes everything in the user manager and re-adds the latest ones... 
                RemoveAndReAddAllBeacons();

            }
            catch(Exception ex)
            {
                // Fields assigned before the failing step keep their values, so a partial
                // Subscribe can still let AddBeacon proceed.
                WindowsEvent.Log(ex);
            }
        }

        #endregion Subscribe Handler
    }
}
