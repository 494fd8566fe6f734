/*
 * Handles the beacon table's command buttons (get sensors, delete, release, enable, disable) and
 * the helpers that place a beacon in a deployment category. Each handler first checks that the
 * operator may act, then filters the selection by telemetry capability and skip-telemetry flags,
 * and refuses the whole operation with a message when nothing qualifies. It then turns each
 * selected row ID into a BeaconDeviceUID, looks up the device in m_DeviceProvider and its
 * reference frame in m_ReferenceFrameManager, and sends the command. Busy devices are skipped with
 * a message, every step and refusal goes to m_UserTransactionLog, and exceptions go to
 * WindowsEvent. The helpers choose a beacon's category, icon animation and tooltip from its parent
 * frame, and list the vehicles and non-vehicle parents it could join.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.WpfControls;
using DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.TransceiverInterface;
using BaseSuperDelegate = Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate;
using BeaconProperties = Ixmebex.DeviceManager.BeaconInterface.BeaconProperties;
using Beacon_Address = Ixmebex.DeviceManager.BeaconInterface.Beacon_Address;
using HPRProperties = Ixmebex.DeviceManager.BeaconInterface.HPRProperties;
using IBeacon = Ixmebex.DeviceManager.BeaconInterface.IBeacon;
using IDevice = Ixmebex.DeviceManager.Interface.IDevice;
using IReferenceFrame = Ixmebex.NReferenceFrame.IReferenceFrame;
using ListBox = System.Windows.Controls.ListBox;
using SensorData = Ixmebex.DeviceManager.Sensors.SensorData;
using Type = System.Type;
using WindowsEvent = Ixmebex.Helpers.WindowsEvent;

namespace Ixmebex.BeaconSetup
{    
    public partial class BeaconControlPanel : System.Windows.Controls.UserControl
	{
		#region Class event handlers

        /// <summary>
        /// Requests a fresh reading of the depth, compass X axis, heading, pitch and temperature
        /// sensors that each selected beacon is configured with, then clears the selection.
        /// </summary>
        private void m_GetSensors_Click(object sender, EventArgs e)
        {
            // Only the redundancy master may send acoustic commands, so a standby instance shows a
            // warning and does nothing else, not even logging the button press.
            if (!Redundancy.IsMaster)
            {
                WpfTableHelper.ShowNotMasterWarningMessage(this);
                return;
            }
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Get Sensors Button pressed");
                // The whole operation is refused when no selected beacon has telemetry or when
                // every selected row is one of the beacon types named by the helper, so in those
                // cases no beacon is asked for anything.
                if ((AllSelectedBeaconsDontHaveTelemetry(false) || AllSelectedRowsAre_WSM_WSM6_HPR_Nano_AODC_SST_OBC_LRT()))
                {
                    ShowIncompatibleTelemetryMessage_NoOperationDone();
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Get Sensors not done because no selected beacons have telemetry");
                }
                else
                {
                    List<DataRowState> selectedRowList = GetAllSelectedRowsInMainTab();
                    // Names of beacons without compatible telemetry are collected during the loop
                    // so that a single combined message is shown at the end, rather than one
                    // dialog per beacon.
                    List<string> errorDeviceNames = new List<string>();
                    foreach (DataRowState row in selectedRowList)
                    {
                        // Each row has its own try block, so an exception on one beacon is only
                        // written to the event log and the remaining rows are still processed.
                        try
                        {
                            BeaconDeviceUID beaconUID = new BeaconDeviceUID(row.ID);
                            IDevice result = m_DeviceProvider.GetDevice(beaconUID);
                            // Devices that are not IBeacon give null here and their rows are
                            // skipped without any message or log entry.
                            IBeacon beacon = result as IBeacon;

                            if (beacon != null)
                            {
                                IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
                                String deviceName = rf?.GetName();
                                                                
                                if (IsCompatibleTelemetryPossible(beacon))
                                {
                                    
                                    if (rf != null)
                                    {

                                        // A device in a blocking transaction is not sent a new
                                        // request; the operator is told it is busy and the loop
                                        // moves on to the next row.
                                        if (result.InBlockingTransaction())
                                        {
                                            WpfTableHelper.ShowMessage(deviceName + " is busy.\r\n\r\nCannot get sensors from this beacon until the current operation has finished.", this);                                           
                                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + deviceName + " until current blocking operation has finished");
                                        }
                                        else
                                        {
                                                                                        
                                            if (beacon != null)
                                            {
                                                // Only the five sensor types matched below are
                                                // requested, and any other configured sensor is
                                                // ignored. For example, a beacon configured with
                                                // Depth, Temperature and some other type produces
                                                // the request list [Depth, Temperature].
                                                var sensorList = beacon.GetCurrentSettings().Sensors;
                                                // With no configured sensors no request is sent, but
                                                // the "Getting sensors" log entry below is still
                                                // written for that beacon.
                                                if (sensorList.Count > 0)
                                                {
                                                    List<SensorType> requestedSensorList = new List<SensorType>();

                                                    for (int i = 0; i < sensorList.Count; i++)
                                                    {
                                                        if (sensorList[i].Sensor == SensorType.Compass)
                                                        {
                                                            requestedSensorList.Add(SensorType.Compass);
                                                        }
                                                        else if (sensorList[i].Sensor == SensorType.Depth)
                                                        {
                                                            requestedSensorList.Add(SensorType.Depth);
                                                        }
                                                        else if (sensorList[i].Sensor == SensorType.HeadingRollPitch)
                                                        {
                                                            requestedSensorList.Add(SensorType.HeadingRollPitch);
                                                        }
                                                        else if (sensorList[i].Sensor == SensorType.RollPitch)
                                                        {
                                                            requestedSensorList.Add(SensorType.RollPitch);
                                                        }
                                                        else if (sensorList[i].Sensor == SensorType.Temperature)
                                                        {
                                                            requestedSensorList.Add(SensorType.Temperature);
                                                        }
                                                    }
                                                    // The filtered list is sent in one call per beacon,
                                                    // and the other two arguments are the same for every
                                                    // beacon.
                                                    beacon.GetSensorMeasurementAsyncronously(requestedSensorList, PCInstrumentTime.MinValue, true);
                                                }
                                            }
                                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Getting " + deviceName + " sensors");
                                        }
                                    }
                                }
                                else
                                {
                                    errorDeviceNames.Add(deviceName);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                    }
                    if (errorDeviceNames.Count > 0)
                    {
                        // Joins the collected names with ", ", for example A, B and C become "A,
                        // B, C". The first name is appended without a leading separator.
                        string deviceNames = string.Empty;
                        foreach (var name in errorDeviceNames)
                        {
                            if (string.IsNullOrEmpty(deviceNames))
                            {
                                deviceNames += name;
                            }
                            else
                            {
                                deviceNames = deviceNames + ", " + name;
                            }
                        }
                        WpfTableHelper.ShowMessage("Cannot get sensors from beacon(s) " + deviceNames + " as these beacons do not support telemetry.", this);
                        m_UserTransactionLog.LogUserTransaction("Beacon Table : Get sensors not done because some selected beacons (" + deviceNames + ") do not have telemetry capability ()");
                    }
                    // The selection is cleared even when some rows were busy, incompatible or
                    // threw exceptions, so the operator has to reselect before retrying.
                    DeselectAllRows();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

	    /// <summary>
	    /// Deletes all selected beacons after a confirmation prompt. If any of the beacons are not disabled
	    /// the user will be asked if they wish to disable all beacons prior to beacon(s) deleted
	    /// </summary>
	    /// 
	    private void m_DeleteButton_Click(object sender, EventArgs e)
	    {
	        // Unlike the other handlers, this one checks the UI lock and the Remote Control state
	        // rather than redundancy master status, and both checks come before the operator is
	        // asked to confirm.
	        if (UILockState.IsUILocked())
	        {
	           UILockedWarningMessage(UILockState.GetLockMessage());
	           return;
	        }
            
            if (IsRemoteControlEnabled())
            {
                WpfMessage.ShowDialog("This function is not available when Remote Control is enabled.\r\n\r\n" + 
                                      "To disable Remote Control, go to the Remote Control page in the \r\n System Setup dialog," +
                                      " un-tick the Enable checkbox and press Apply." , WpfMessageBoxStyle.OK, Window.GetWindow(this));
                return;
            }

	        // If the operator cancels, the cancellation is logged and nothing is deleted or
	        // disabled.
	        if(!WpfMessage.ShowDialog("Delete all selected beacons?",
	                        WpfMessageBoxStyle.CancelOK,
	                        Window.GetWindow(this)))
	        {
	            m_UserTransactionLog.LogUserTransaction("Beacon Table : Delete action cancelled by user.");
	            return;
	        }

	        try
			{
	            m_UserTransactionLog.LogUserTransaction("Beacon Table : Delete Button pressed");
			    bool bDelAndDisable = false;
                bool bIsNotAllSelectedBeaconDontHaveTelemetry = !(AllSelectedBeaconsDontHaveTelemetry(true)); //Need to invert the check as we want to know if ANY beacons don't have telemetry and above checks if ALL do...
                // Each flag negates an "all selected rows" helper, so it is true as soon as at
                // least one row breaks that condition. The disable question is only asked when the
                // selection is not all disabled, not all skip-telemetry and not all on TS9.
                bool bIsNotAllSelectedBeaconsAreDisabled = !(AllSelectedBeaconsAreDisabled());                
                bool bIsNotAllSelectedRowsHaveSkipTelemetrySet = !(AllSelectedRowsHaveSkipTelemetrySet());
                bool bIsNotAllSelectedRowsAreOnTS9 = !(AllSelectedRowsAreOnTS9());

                //UnknownSRT (SSBL Dongle), BeaconWirelessModem and ManualDevice devices don't have a disable function so if they are selected
                //we shouldn't ask this question ...
                if (bIsNotAllSelectedBeaconDontHaveTelemetry && bIsNotAllSelectedBeaconsAreDisabled && bIsNotAllSelectedRowsHaveSkipTelemetrySet && bIsNotAllSelectedRowsAreOnTS9) //At least one must have telemetry and enabled
			    {
			        // Cancelling this second prompt does not cancel the delete. The first
			        // confirmation already accepted deletion, so the beacons are still deleted,
			        // just without being disabled first.
			        if (WpfMessage.ShowDialog("Disable selected beacons first?",
			            WpfMessageBoxStyle.CancelOK,
			            Window.GetWindow(this))) bDelAndDisable = true;
			    }

			    // The wait cursor stays on for the whole loop. It is cleared after the batch calls
			    // and again in the finally block, so an exception cannot leave it set.
			    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
				List<DataRowState> selectedRowList = GetAllSelectedRowsInMainTab();

                // Beacons are sorted into two lists so that each group goes to the reference frame
                // manager in a single batch call after the loop.
                List<ReferenceFrameUID> uidsForDelAndDisable = new List<ReferenceFrameUID>();
                List<ReferenceFrameUID> uidsForDeleteOnly = new List<ReferenceFrameUID>();
                		
				foreach (DataRowState row in selectedRowList)
				{
                    try
                    {
                        BeaconDeviceUID beaconUID = new BeaconDeviceUID(row.ID);
                        IDevice result = m_DeviceProvider.GetDevice(beaconUID);
                        IBeacon beacon = result as IBeacon;
                        IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);

                        // A busy beacon is left out of both lists, so it is neither disabled nor
                        // deleted by this press.
                        if (result.InBlockingTransaction())
                        {
                            String deviceName = rf.GetName();
                            WpfTableHelper.ShowMessage(deviceName + " is busy.\r\n\r\nCannot delete this beacon until the current operation has finished.", this);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + deviceName + " until current blocking operation has finished");
                            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                            continue;
                        }

                        String beaconName = rf.GetName();

                        bool bIsCompatibleTelemetryForBeacon = false;

                        //Do not disable devices which have skipTelemety (i.e. don't have telemetry receieve capability)
                        if (bDelAndDisable && !RowHasSkipTelemetryChecked(row)) 
                        {
                            bool bCanBeaconTransceiverTransmitTelemetry = true;
                            bool bCanBeaconItselfDoTelemetry = true;

                            // Telemetry capability is only worked out when the operator chose to
                            // disable first and the row does not have skip telemetry set;
                            // otherwise bIsCompatibleTelemetryForBeacon stays false and the beacon
                            // is deleted directly.
                            var beaconCurrentSetting = beacon.GetCurrentSettings();
                            if (beaconCurrentSetting.HasTelemetry)
                            {
                                if (beacon.TelemetryTransceiver.GetType4DeviceInterface() != null)
                                {
                                    bCanBeaconTransceiverTransmitTelemetry = false; //We're dealing with a transceiver obj. Dissallow transmission of telemetry.
                                }
                                if (beaconCurrentSetting is IType4Properties)
                                {
                                    bCanBeaconItselfDoTelemetry = false;
                                }
                                // Because && binds tighter than ||, this is true when the device
                                // is working, has telemetry, and either its transceiver has a
                                // Type4 interface, or neither the transceiver nor the settings are
                                // Type4. For example, a working beacon with IType4Properties
                                // settings on a transceiver without a Type4 interface gives false.
                                if (bCanBeaconTransceiverTransmitTelemetry && beaconCurrentSetting.HasTelemetry && bCanBeaconItselfDoTelemetry && result.IsWorking || !bCanBeaconTransceiverTransmitTelemetry && beaconCurrentSetting.HasTelemetry && result.IsWorking)
                                {
                                    bIsCompatibleTelemetryForBeacon = true;
                                }
                            }
                        } 
                        
                        //
                        //Unsubscribe to the observations..
                        //If we are in the middle of a remote control operation we may not have unscribed yet.. 
                        //try this here .. we may get a DEVM92 fail when unscribing and not airing the subscribe delegate..
                        //
                        if (result != null)
                        {
                            // Every beacon that is not busy stops delivering observations to this
                            // panel before it is queued, whichever list it joins.
                            result.UnSubscribeTo_DeviceObservations(DeviceObservationHandler);
                        }

                        // A beacon goes to the disable-then-delete list only when the operator
                        // asked to disable and its telemetry check passed. All other beacons,
                        // including those that could not be disabled, are deleted directly.
                        if (bDelAndDisable && bIsCompatibleTelemetryForBeacon)
                        {
                            uidsForDelAndDisable.Add(beaconUID);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Deleting " + beaconName + " (after disabling)");
                        }
                        else
                        {
                            uidsForDeleteOnly.Add(beaconUID);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Deleting " + beaconName + " (without disabling)");
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
				}
			    

				try
				{
                    // Both batch requests are made inside one SuperDelegateTransaction, which is
                    // disposed when the block ends, even if either call throws.
                    using (SuperDelegateTransaction transaction = new SuperDelegateTransaction())
                    {
                        // Empty lists are not passed on, so a selection made up entirely of busy
                        // beacons makes neither call.
                        if (uidsForDelAndDisable.Count > 0)
                        {
                            // Request that these beacons are disabled and then deleted when the device manager confirms they're not monitored.
                            m_ReferenceFrameManager.DisableAndDeleteBeacons(uidsForDelAndDisable);
                        }

                        if (uidsForDeleteOnly.Count > 0)
                        {
                            m_ReferenceFrameManager.Delete(uidsForDeleteOnly);
                        }
                    }
				}
				catch (Exception ex)
				{
                    WindowsEvent.Log(ex);
				}

                Mouse.OverrideCursor = null;
			} 
			catch (Exception ex) 
			{
                WindowsEvent.Log( ex );
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
	    }

	    /// <summary>
	    /// Release the transponder in the currently selected row after getting a
	    /// confirmation from the user. The release type of the first column is 
	    /// honoured.
	    /// </summary>
	    private void m_ReleaseButton_Click(object sender, EventArgs e)
	    {
	        // Release sends an acoustic command, so it is limited to the redundancy master like
	        // the other telemetry buttons.
	        if (!Redundancy.IsMaster)
	        {
                WpfTableHelper.ShowNotMasterWarningMessage(this);
	            return;
	        }
            
            try
			{
	            m_UserTransactionLog.LogUserTransaction("Beacon Table : Release Button pressed");
                List<DataRowState> selectedRowList = this.GetAllSelectedRowsInMainTab();
				// Only one beacon at a time may be released. With no row selected, none of these
				// branches runs and the handler only logs the button press.
				if (selectedRowList.Count > 1)
				{
                    WpfMessage.ShowDialog("For safety, multiple beacons cannot be released at once.\r\nPlease " +
                                                "select only one beacon and try again.", WpfMessageBoxStyle.OK, Window.GetWindow(this));
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Release not allowed because multiple beacons selected.");
				}
                else if (selectedRowList.Count == 1)
				{
					BeaconDeviceUID beaconUID = new BeaconDeviceUID(selectedRowList[0].ID);
					IDevice result = m_DeviceProvider.GetDevice(beaconUID);
					IBeacon itr = result as IBeacon;
                    // The beacon counts as an integrated PGT only when its property copy is
                    // HPRProperties with IsPGT set. Such beacons can be released through a
                    // telemetry transceiver even without the standard telemetry check.
                    BeaconProperties properties = result.GetPropertiesCopy() as BeaconProperties;
                    HPRProperties hprProps = properties as HPRProperties;
				    var isHPRIntegratedPGT = false;
                    if (hprProps != null && hprProps.IsPGT)
                    {
                        isHPRIntegratedPGT = true;
                    }

                    // True when ReleaseFitted is not one single defined ReleaseType member; the
                    // code below then treats it as two fitted release mechanisms.
                    bool isMultipleReleaseMechanic = !(Enum.IsDefined(typeof(Ixmebex.DeviceManager.BeaconInterface.ReleaseType), properties.ReleaseFitted));
				    // Release is allowed with compatible telemetry, for an integrated PGT that has
				    // a telemetry transceiver, or for any device whose type is LRT, whatever its
				    // telemetry state.
				    if (!(IsCompatibleTelemetryPossible(itr) || itr.TelemetryTransceiver != null && isHPRIntegratedPGT || result.DeviceType == typeof(LRT)))
				    {
                        ShowIncompatibleTelemetryMessage_NoOperationDone();
                        m_UserTransactionLog.LogUserTransaction("Beacon Table : Release not done because selected beacon doesn't have compatible telemetry");
				    }
				    else
				    {
                        IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
                        String deviceName = rf.GetName();

                        if (result.InBlockingTransaction())
                        {
                            WpfTableHelper.ShowMessage(deviceName + " is busy.\r\n\r\nCannot release this beacon until the current operation has finished.", this);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + deviceName + " until current blocking operation has finished");
                        }
                        else if (AllSelectedRowsHaveSkipTelemetrySet())
                        {
                            ShowSkipTelemetrySelectedForAllBeaconsMessage_NoOperationDone();
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Release not done because skip telemetry set for all selected beacons.");
                        }
                        else
                        {
                            if (itr != null)
                            {
                                ReleaseBeaconWindow releaseBeaconWindow = new ReleaseBeaconWindow();
                                releaseBeaconWindow.Owner = Window.GetWindow(this);

                                // The type name shown in the confirmation text comes from the
                                // first available device entry whose Type matches. If there is
                                // none, it falls back to DeviceType.ToString().
                                var avaliableDevice = m_DeviceProvider.GetAvailableDeviceForType(typeof(BeaconDeviceUID)).FindAll(x => x.Type == result.DeviceType);
                                var deviceType = result.DeviceType.ToString();
                                if (avaliableDevice?.Count > 0)
                                {
                                    deviceType = avaliableDevice[0].Name;
                                }

                                releaseBeaconWindow.InformationText = "Confirm Release of:  " + deviceType + "   " + deviceName;

                                if (isHPRIntegratedPGT)
                                {
                                    // For an integrated PGT the window offers the command
                                    // addresses from the default HPR properties, preselecting the
                                    // beacon's current one, and both release buttons are
                                    // relabelled. If there are no addresses, the window keeps its
                                    // defaults.
                                    var addresses = ((BeaconProperties)itr.GetDefaultProperties<HPRProperties>()).AvailableCommandAddresses;
                                    if (addresses != null)
                                    {
                                        releaseBeaconWindow.PGTCommandAddressList = new List<Beacon_Address>();
                                        releaseBeaconWindow.PGTCommandAddressList.AddRange(addresses);
                                        releaseBeaconWindow.PGTCommandAddress = itr.GetCurrentSettings().CommandAddress;
                                        releaseBeaconWindow.m_StandardReleaseButton.Text = "Standard\r\nRelease";
                                        releaseBeaconWindow.m_EmergencyReleaseButton.Text = "Emergency\r\nRelease";
                                    }
                                }
                                else if (isMultipleReleaseMechanic)
                                {                              
                                    /*All beacon types should have a standard release fitted, so hard code the dictionary
                                     * and then add the second release type if available */
                                    releaseBeaconWindow.ReleaseInformations = new Dictionary<ReleaseModule, ReleaseType>();
                                    // The code expects the text of a combined ReleaseFitted value
                                    // to hold two comma-separated names, for example "X, Y". X is
                                    // taken as the standard release and Y as the second release,
                                    // and Enum.Parse ignores the space before Y.
                                    string[] strReleaseTypeArray = itr.GetCurrentSettings().ReleaseFitted.ToString().Split(',');
                                    ReleaseType standardReleaseType = (ReleaseType)Enum.Parse(typeof(ReleaseType), strReleaseTypeArray[0]);
                                    ReleaseType secondReleaseType = (ReleaseType)Enum.Parse(typeof(ReleaseType), strReleaseTypeArray[1]);
                                    
                                    releaseBeaconWindow.ReleaseInformations.Add(ReleaseModule.Primary, standardReleaseType);
                                    releaseBeaconWindow.ReleaseInformations.Add(ReleaseModule.Secondary, secondReleaseType);
                                    releaseBeaconWindow.m_StandardReleaseButton.Text = "Release";
                                }
                                else
                                {
                                    releaseBeaconWindow.m_StandardReleaseButton.Text = "Release";
                                }

                                // releaseFitted is true when ReleaseFitted is Unknown, and
                                // isMobile is true when the BeaconID text is "Unknown". The window
                                // is shown for any value other than None, or when both of these
                                // hold.
                                bool releaseFitted = itr.GetCurrentSettings().ReleaseFitted == ReleaseType.Unknown;
                                bool isMobile = itr.GetCurrentSettings().BeaconID == "Unknown";

                                if (itr.GetCurrentSettings().ReleaseFitted != ReleaseType.None ||  (isMobile && releaseFitted )  )
                                {
                                        // ShowDialog returns a nullable bool, so only an explicit
                                        // true sends anything. Closing or cancelling the window
                                        // releases nothing and keeps the selection.
                                        if (releaseBeaconWindow.ShowDialog() == true)
                                        {
                                            if (releaseBeaconWindow.IsEmergency)
                                            {
                                                // An emergency release of an integrated PGT sends
                                                // the fitted release type with the emergency flag
                                                // set and the command address chosen in the window.
                                                if (isHPRIntegratedPGT)
                                                {
                                                    itr.Release(itr.GetCurrentSettings().ReleaseFitted, true, releaseBeaconWindow.PGTCommandAddress);
                                                }
                                                else
                                                {
                                                    if (isMultipleReleaseMechanic)
                                                    {
                                                        //Update the UID so outgoing commands can be targeted to specific release module.
                                                        itr.GetCurrentSettings().ReleaseModule = releaseBeaconWindow.SelectedRelease.Key;
                                                        itr.Release(releaseBeaconWindow.SelectedRelease.Value, false); 
                                                    }
                                                }
                                                m_UserTransactionLog.LogUserTransaction("Beacon Table : " + deviceName + " has been emergency released");
                                            }
                                            else
                                            {
                                                // A standard release of an integrated PGT sends the
                                                // same command without the emergency flag. A beacon
                                                // with a single mechanism sends its fitted release
                                                // type.
                                                if (isHPRIntegratedPGT)
                                                {
                                                    itr.Release(itr.GetCurrentSettings().ReleaseFitted, false, releaseBeaconWindow.PGTCommandAddress);
                                                }
                                                else
                                                {
                                                    if (isMultipleReleaseMechanic)
                                                    {
                                                        //Update the UID so outgoing commands can be targeted to specific release module.
                                                        itr.GetCurrentSettings().ReleaseModule = releaseBeaconWindow.SelectedRelease.Key;
                                                        itr.Release(releaseBeaconWindow.SelectedRelease.Value, false);
                                                    }
                                                    else
                                                    {
                                                        itr.Release(itr.GetCurrentSettings().ReleaseFitted, false);
                                                    }                                                       
                                                }
                                                m_UserTransactionLog.LogUserTransaction("Beacon Table : " + deviceName + " has been released");
                                            }

                                            // The selection is cleared only after a confirmed
                                            // release.
                                            DeselectAllRows();
                                      }
                                }
                                else
                                {
                                    // A beacon whose ReleaseFitted is None, and which is not an
                                    // unknown mobile beacon, gets only this message and no
                                    // command.
                                    WpfMessage.ShowDialog(String.Format("Beacon {0} has no release mechanism fitted.", deviceName), WpfMessageBoxStyle.OK, Window.GetWindow(this));
                                }
                            }
                        }
				    }
                }
			}
            catch (Exception ex)
            {
                WindowsEvent.Log( ex );
            }
        }

	    /// <summary>
	    /// Enable all selected beacons.
		/// 
	    /// </summary>
	    private void m_EnableButton_Click(object sender, EventArgs e)
	    {
	        // Enabling is an acoustic command, so a standby instance shows the not-master warning
	        // and returns.
	        if (!Redundancy.IsMaster)
	        {
	            WpfTableHelper.ShowNotMasterWarningMessage(this);
	            return;
	        }
	        
	        try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Enable Button pressed");
                // The whole operation is refused before confirmation when no selected beacon has
                // telemetry or every selected row has skip telemetry set.
                if (AllSelectedBeaconsDontHaveTelemetry(true))
                {
                    ShowIncompatibleTelemetryMessage_NoOperationDone();
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Enable not done because no selected beacons have telemetry");
                }
                else if (AllSelectedRowsHaveSkipTelemetrySet())
                {
                    ShowSkipTelemetrySelectedForAllBeaconsMessage_NoOperationDone();
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Enable not done because skip telemetry set for all selected beacons.");
                }
                else
                {
                    bool confirmEnable = WpfMessage.ShowDialog("Are you sure you want to enable all selected beacons?",
                                                                WpfMessageBoxStyle.CancelOK, Window.GetWindow(this));
                    if (confirmEnable)
                    {
                        List<DataRowState> selectedRowList = GetAllSelectedRowsInMainTab();
                        // This loop has no per-row try block. An exception on one row ends the
                        // loop through the outer catch, so later rows are not enabled and the
                        // selection is not cleared.
                        foreach (DataRowState row in selectedRowList)
                        {
                            BeaconDeviceUID beaconUID = new BeaconDeviceUID(row.ID);
                            IDevice result = m_DeviceProvider.GetDevice(beaconUID);
                            IBeacon itr = result as IBeacon;
                            BeaconProperties properties = result.GetPropertiesCopy() as BeaconProperties;
                            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);

                            // Busy beacons are reported one by one and skipped, while the
                            // remaining rows are still processed.
                            if (result.InBlockingTransaction())
                            {
                                String deviceName = rf.GetName();
                                WpfTableHelper.ShowMessage(deviceName + " is busy.\r\n\r\nCannot enable this beacon until the current operation has finished.", this);
                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + deviceName + " until current blocking operation has finished");
                            }
                            else
                            {
                                String beaconName = rf.GetName();

                                // Rows with skip telemetry set are passed over without a message
                                // or log entry.
                                if (!RowHasSkipTelemetryChecked(row))
                                {
                                    if (itr != null)
                                    {
                                        HPRProperties hprProps = properties as HPRProperties;
                                        bool isHPRIntegratedPGT = false;
                                        if (hprProps != null && hprProps.IsPGT)
                                        {
                                            isHPRIntegratedPGT = true;
                                        }

                                        // The same eligibility as for release, except there is no
                                        // special case for LRT: compatible telemetry, or an
                                        // integrated PGT that has a telemetry transceiver. Beacons
                                        // that fail this test are skipped without a message.
                                        if (IsCompatibleTelemetryPossible(itr) || itr.TelemetryTransceiver != null && isHPRIntegratedPGT)
                                        {
                                            itr.Enable(true);
                                            m_UserTransactionLog.LogUserTransaction("Beacon Table : " + beaconName + " has been enabled");
                                        }
                                    }
                                }
                            }
                        }
                        DeselectAllRows();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log( ex );
            }
        }

		/// <summary>
		/// Disable all selected beacons.
		/// </summary>
		private void m_DisableButton_Click(object sender, EventArgs e)
		{
		    // Disabling mirrors enabling: master check, the same refusals for the whole selection,
		    // one confirmation, then a loop over each row.
		    if (!Redundancy.IsMaster)
		    {
                WpfTableHelper.ShowNotMasterWarningMessage(this);
		        return;
		    }

			try
			{
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Disable Button pressed");
                if (AllSelectedBeaconsDontHaveTelemetry(true))
                {
                    ShowIncompatibleTelemetryMessage_NoOperationDone();
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Disable not done because no selected beacons have telemetry");
                }
                else if (AllSelectedRowsHaveSkipTelemetrySet())
                {
                    ShowSkipTelemetrySelectedForAllBeaconsMessage_NoOperationDone();
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Disable not done because skip telemetry set for all selected beacons.");
                } 
                else
                {
                
                    bool confirmEnable = WpfMessage.ShowDialog("Are you sure you want to disable all selected beacons?",
                                                                WpfMessageBoxStyle.CancelOK, Window.GetWindow(this));
                    if (confirmEnable)
                    {
                        List<DataRowState> selectedRowList = GetAllSelectedRowsInMainTab();
                        // As in the enable handler, an exception on any row ends the loop through
                        // the outer catch and leaves the selection in place.
                        foreach (DataRowState row in selectedRowList)
                        {
                            BeaconDeviceUID beaconUID = new BeaconDeviceUID(row.ID);
                            IDevice result = m_DeviceProvider.GetDevice(beaconUID);
                            IBeacon beacon = result as IBeacon;
                            BeaconProperties properties = result.GetPropertiesCopy() as BeaconProperties;
                            IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);

                            if (result.InBlockingTransaction())
                            {
                                String deviceName = rf.GetName();
                                WpfTableHelper.ShowMessage(deviceName + " is busy.\r\n\r\nCannot disable this beacon until the current operation has finished.", this);
                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + deviceName + " until current blocking operation has finished");
                            }
                            else
                            {
                                String beaconName = rf.GetName();

                                if (!RowHasSkipTelemetryChecked(row))
                                {
                                    if (beacon != null)
                                    {
                                        HPRProperties hprProps = properties as HPRProperties;
                                        bool isHPRIntegratedPGT = false;
                                        if (hprProps != null && hprProps.IsPGT)
                                        {
                                            isHPRIntegratedPGT = true;
                                        }

                                        // Only beacons that pass the same telemetry test as enable
                                        // are sent the disable command and logged. Others are
                                        // skipped without a message.
                                        if (IsCompatibleTelemetryPossible(beacon) || beacon.TelemetryTransceiver != null && isHPRIntegratedPGT)
                                        {
                                            beacon.Disable(true);
                                            m_UserTransactionLog.LogUserTransaction("Beacon Table : " + beaconName + " has been disabled");
                                        }

                                        
                                    }
                                }
                            }
                        }
                        DeselectAllRows();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log( ex );
            }
        }
       
        /// <summary>
		/// Helper functions at load of beacon setup user control.
		/// 
		/// Gets the deployment information for the beacon based on the NReferenceFrame object it is a
		/// part of.
		/// 
		/// For any item that the beacon is related to in some way i.e Calibrating or in an array a category
		/// is added for that beacon deployment (Mobile array is treated as a non category). <br/>
		/// 
		/// Additional beacons can be added as a deployment to an existing category but it can only be in one 
		/// category at a time (if at all).
		/// <br/>
		/// </summary>
		/// <param name="iBeaconRF">NReferenceFrame object beacon is part of</param>
		/// <param name="categoryToAddTo">If the beacon belongs to a category this is the category, otherwise equals beacon category</param>
		/// <param name="deployment">Beacon deployment information i.e ref, calibrating</param>
		private void GetDeploymentInfo(IReferenceFrame iBeaconRF, out NameIDPair categoryToAddTo, 
                                                out NameIDPair deployment, out BitmapImage[] animation, out string sTooltip)
		{
			// The parent frame decides the category: no parent means the beacon stands alone, a
			// vehicle parent means it is attached, and any other parent is treated as an array.
			ReferenceFrameUID parentUID = iBeaconRF.GetParentUID();
			BeaconCalibrationState calState = iBeaconRF.GetBeaconCalibrationState();
			string deviceName = iBeaconRF.GetName();
			
			// All out parameters are first set to the mobile defaults, so every one of them has a
			// value even if a later lookup throws.
			animation = s_MobAnimation;
			categoryToAddTo = MobileCategory;
			deployment = categoryToAddTo;

			sTooltip = deviceName + " is Mobile";

		    try
		    {
                if (parentUID == null)
                {
                    // A standalone beacon is always shown as Mobile. Its category is Mobile unless
                    // its UI category holds a real value, in which case it is grouped under that
                    // category's name. For example, UI category 7 named "Spare" gives category
                    // ("Spare", 7) and deployment Mobile.
                    long uiCategory = iBeaconRF.GetUICategory();
                    if (uiCategory == ReferenceFrameData.UICategoryDefinedByDeployment)
                    {
                        animation = s_MobAnimation;
                        categoryToAddTo = MobileCategory;
                        deployment = MobileCategory;
                        sTooltip = deviceName + " is Mobile";
                    }
                    else
                    {
                        string sName = m_ReferenceFrameManager.GetUICategoryName(uiCategory);
                        animation = s_MobAnimation;
                        categoryToAddTo = new NameIDPair(sName, uiCategory);
                        deployment = MobileCategory;
                        sTooltip = deviceName + " is Mobile";
                    }
                }
                else
                {
                    // Any beacon with a parent gets the calibrating animation while calibrating
                    // and the reference animation otherwise.
                    animation = calState == BeaconCalibrationState.Calibrating ? s_CalAnimation : s_RefAnimation;
                    IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(parentUID);
                    // The category is the parent frame, identified by its name and the numeric
                    // value of its UID.
                    categoryToAddTo = new NameIDPair(iRF.GetName(), parentUID.Value);

                    if (parentUID is VehicleReferenceFrameUID)
                    {
                        // For a vehicle parent, the deployment is the vehicle itself, and the
                        // tooltip names the vehicle the beacon is attached to.
                        deployment = categoryToAddTo;
                        sTooltip = deviceName + " is attached to " + iRF.GetName();
                    }
                    else
                    {
                        // For a non-vehicle parent the deployment depends on the calibration
                        // state. For example, beacon B1 in array A while calibrating gives
                        // category (A, id of A), deployment CalibratingCategory and tooltip "B1 is
                        // Calibrating".
                        deployment = (calState == BeaconCalibrationState.Calibrating) ? CalibratingCategory : FixedCategory;
                        sTooltip = deviceName + " is " + ((calState == BeaconCalibrationState.Calibrating) ? "Calibrating" : "a Fixed Reference");
                    }
                }
            }
            catch (Exception ex)
            {
                // After an exception the out parameters keep whatever was assigned before it,
                // which at least means the mobile defaults.
                WindowsEvent.Log( ex );
            }
        }

		/// <summary>
		/// Returns the name and UID value of every vehicle frame that the reference frame manager
		/// says can take a beacon device, in the order GetAllReferenceFrames returns them.
		/// </summary>
		private List<NameIDPair> GetVehicleNameUIDList()
		{
            // This call is outside the try block, so an exception from it goes to the caller
            // instead of being logged here.
            List<ReferenceFrameUID> uidList = m_ReferenceFrameManager.GetAllReferenceFrames();
			List<NameIDPair> nameUIDList = new List<NameIDPair>();
            
            try
            {
                foreach (ReferenceFrameUID uid in uidList)
                {
                    IReferenceFrame iRF = null;
                    // Only vehicle UIDs are looked up; every other frame leaves iRF null and is
                    // skipped.
                    if (uid is VehicleReferenceFrameUID)
                    {
                        iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    }

                    if (iRF != null)
                    {
                        string sendErr = string.Empty;
                        // The error text returned through sendErr is not used; a vehicle that
                        // refuses a beacon is just left off the list.
                        if (m_ReferenceFrameManager.CanAddDeviceToVehicle(iRF.GetUID(), typeof(BeaconDeviceUID), ref sendErr))
                        {
                            nameUIDList.Add(new NameIDPair(iRF.GetName(), uid.Value));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log( ex );
            }
			// If an exception occurs partway through, the vehicles collected before it are still
			// returned.
			return nameUIDList;
		}
        
		/// <summary>
		/// Gets an existing array names and UIDs that the beacon can be added to, the beacon
		/// cannot be add to the existing array it is currently part of.
		/// </summary>
		/// <param name="beaconUID">UID of beacon currently being setup</param>
		private List<NameIDPair> GetExistingArrayNameUIDList(BeaconDeviceUID beaconUID)
		{
            // The candidate parents come entirely from the reference frame manager for this
            // beacon, and the call is outside the try block, so an exception from it reaches the
            // caller.
            List<ReferenceFrameUID> uidList = m_ReferenceFrameManager.GetAvailableNonVehicleBeaconParents(beaconUID); 
			List<NameIDPair> nameUIDList = new List<NameIDPair>();
            
            try
            {
                foreach (ReferenceFrameUID uid in uidList)
                {
                    // Null UIDs and UIDs that do not resolve to a reference frame are skipped
                    // rather than added with empty names.
                    if (uid != null)
                    {
                        IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                        if (iRF != null)
                        {
                            nameUIDList.Add(new NameIDPair(iRF.GetName(), uid.Value));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log( ex );
            }
			// An exception partway through only ends the loop, so the caller gets the arrays
			// collected up to that point.
			return nameUIDList;
		}

		#endregion
	}    
}
