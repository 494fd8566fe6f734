/*
 * Runs the beacon table panel's actions. It reads the current selection and device state to enable
 * buttons and build tooltips, opens the group and special-properties dialogs, and warns when
 * telemetry cannot run or will be skipped. It also applies Deployment edits from the Tracking
 * tables. Those edits are first gathered per destination parent in m_ReparentingInfo, then applied
 * as one parent change per destination, and then the job UID tree is rebuilt. Device state comes
 * from m_DeviceProvider and frame state from m_ReferenceFrameManager, both looked up by UIDs built
 * from table row IDs. Every user action checks UILockState first and records itself in
 * m_UserTransactionLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.UID;
using Ixmebex.WpfControls;

namespace Ixmebex.BeaconSetup
{
    public partial class BeaconControlPanel : UserControl
    {
        /// <summary>
        /// Returns true only when the beacon's settings report telemetry and a telemetry
        /// transceiver is assigned. The transceiver must also either expose a Type4 device
        /// interface or serve a beacon that is not a Type4 beacon, so a Type4 beacon needs a
        /// Type4-capable transceiver. Any exception, such as a null beacon, is logged and the
        /// result stays false.
        /// </summary>
        private bool IsCompatibleTelemetryPossible(IBeacon iBeacon)
        {
            bool result = false;

            try
            {
                if (iBeacon.GetCurrentSettings().HasTelemetry)
                {
                    ITransceiver transceiver = iBeacon.TelemetryTransceiver;

                    if (transceiver != null)
                    {
                        // A Type4-capable transceiver serves any telemetry beacon, so nothing more
                        // is checked on this branch.
                        if (transceiver.GetType4DeviceInterface() != null)
                        {
                            result = true;
                        }
                        else
                        if (!iBeacon.IsType4Beacon())
                        {
                            result = true;
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return result;
        }

        /// <summary>
        /// Scans every transceiver the device provider knows and stops at the first one that
        /// exposes a Type4 device interface. An empty list, or an exception while reading it, gives
        /// false.
        /// </summary>
        private bool Is6GTransceiverInJob()
        {
            bool result = false;

            try
            {
                List<ITransceiver> transceiverList = m_DeviceProvider.GetDeviceListByType<ITransceiver>();

                foreach (ITransceiver transceiver in transceiverList)
                {
                    if (transceiver.GetType4DeviceInterface() != null)
                    {
                        result = true;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return result;
        }

        /// <summary>
        /// Chooses the wording from the selected row count: two or more rows get the plural
        /// message. A count of zero or one gets the singular one. The dialog is modal and owned by
        /// the window that hosts this panel.
        /// </summary>
        private void ShowIncompatibleTelemetryMessage_NoOperationDone()
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            string sMessage = string.Empty;

            if (selectedRows.Count > 1)
            {
                sMessage = "None of the selected beacons are capable of telemetry for this operation," + Environment.NewLine +
                    "or don't have a telemetry transceiver assigned." + Environment.NewLine + Environment.NewLine +
                    "The operation will not be performed.";
            }
            else
            {
                sMessage = "The selected beacon is not capable of telemetry for this operation," + Environment.NewLine +
                    "or doesn't have a telemetry transceiver assigned." + Environment.NewLine + Environment.NewLine +
                    "The operation will not be performed.";
            }

            WpfMessage.ShowDialog(sMessage, WpfMessageBoxStyle.OK, Window.GetWindow(this), true);
        

        }

        /// <summary>
        /// Uses the same wording rule as the no-operation version, but the last sentence says only
        /// the telemetry part is dropped. Callers go on with the rest of the operation after this.
        /// </summary>
        private void ShowIncompatibleTelemetryMessage_OperationDoneAnyway()
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            string sMessage = string.Empty;

            if (selectedRows.Count > 1)
            {
                sMessage = "None of the selected beacons are capable of telemetry for this operation," + Environment.NewLine +
                    "or don't have a telemetry transceiver assigned." + Environment.NewLine + Environment.NewLine +
                    "No telemetry operations will be performed.";
            }
            else
            {
                sMessage = "The selected beacon is not capable of telemetry for this operation," + Environment.NewLine +
                    "or doesn't have a telemetry transceiver assigned." + Environment.NewLine + Environment.NewLine +
                    "No telemetry operations will be performed.";
            }

            WpfMessage.ShowDialog(sMessage, WpfMessageBoxStyle.OK, Window.GetWindow(this), true);
        }

        /// <summary>
        /// Plural wording for two or more selected rows, singular otherwise. This version tells the
        /// user the whole operation is abandoned.
        /// </summary>
        private void ShowSkipTelemetrySelectedForAllBeaconsMessage_NoOperationDone()
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            string sMessage = string.Empty;

            if (selectedRows.Count > 1)
            {
                sMessage = "All selected beacons have \"Skip Telemetry\" checked." + Environment.NewLine + Environment.NewLine +
                    "The operation will not be performed.";
            }
            else
            {
                sMessage = "The selected beacon has \"Skip Telemetry\" checked." + Environment.NewLine + Environment.NewLine +
                    "The operation will not be performed.";
            }

            WpfMessage.ShowDialog(sMessage, WpfMessageBoxStyle.OK, Window.GetWindow(this), true);
        }

        /// <summary>
        /// Same count rule as the version before, but here only telemetry operations are skipped
        /// and the rest of the action still runs.
        /// </summary>
        private void ShowSkipTelemetrySelectedForAllBeaconsMessage_OperationDoneAnyway()
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            string sMessage = string.Empty;

            if (selectedRows.Count > 1)
            {
                sMessage = "All selected beacons have \"Skip Telemetry\" checked." + Environment.NewLine + Environment.NewLine +
                    "Telemetry operations will not be performed.";
            }
            else
            {
                sMessage = "The selected beacon has \"Skip Telemetry\" checked." + Environment.NewLine + Environment.NewLine +
                    "Telemetry operations will not be performed.";
            }

            WpfMessage.ShowDialog(sMessage, WpfMessageBoxStyle.OK, Window.GetWindow(this), true);
        }

        /// <summary>
        /// Shows the text returned by UILockState.GetLockMessage, used by each button handler that
        /// returns early while the UI is locked.
        /// </summary>
        private void UILockedWarningMessage(string sMsg)
        {
            WpfMessage.ShowDialog(sMsg, WpfMessageBoxStyle.OK, Window.GetWindow(this), true);
        }

        private void ShowNo6GTransceiverWarningMessage()
        {
            WpfMessage.ShowDialog("This feature can not be used unless a 6G Transceiver is present.", WpfMessageBoxStyle.OK, Window.GetWindow(this), true);
        }

        /// <summary>
        /// Builds a readable list of quoted items joined by commas, with "and" before the last one.
        /// For ["A","B","C"]: index 0 is below Count-2 (1), so it adds ", ". Index 1 equals
        /// Count-2, so it adds " and ". Index 2 adds nothing, which gives "A", "B" and "C", each in
        /// quotes. One item gives just that quoted item, and an empty list gives an empty string.
        /// </summary>
        private string MakePhraseFromList(List<string> sStringList)
        {
            string sResult = string.Empty;

            try
            {
                for(int index = 0; index < sStringList.Count; index++)
                {
                    sResult += "\"" + sStringList[index] + "\"";
                    // Separators go only between items. Count-2 is the second-to-last index, which
                    // is the only one that takes " and ".
                    if(index < sStringList.Count - 2)
                    {
                        sResult += ", ";
                    }
                    else
                    if(index == sStringList.Count - 2)
                    {
                        sResult += " and ";
                    }
                }
            }
            catch (Exception ex)
            {
                // A null list throws inside the loop; the exception is logged and the empty string
                // is returned.
                WindowsEvent.Log(ex);
            }

            return sResult;
        }

        /// <summary>
        /// Opens the change-group dialog for the main tab's current selection. The rows are read
        /// before the dialog opens so it works on the selection as it was when the button was
        /// pressed.
        /// </summary>
        private void m_ChangeUICategoryButton_Click(object sender, EventArgs e)
        {
            // The lock check comes before logging, so pressing a button while locked leaves no
            // entry in the transaction log.
            if (UILockState.IsUILocked())
            {
                UILockedWarningMessage(UILockState.GetLockMessage());
                return;
            }

            m_UserTransactionLog.LogUserTransaction("Beacon Table : Change Group button pressed");

            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();

            try
            {

                ChangeBeaconGroupWindow dlg = new ChangeBeaconGroupWindow();

                dlg.Initialize(this, m_ReferenceFrameManager, selectedRows, m_UserTransactionLog);
                dlg.Owner = Window.GetWindow(this);

                // Rows are deselected only when the dialog closes with a true result. This clears
                // the selection after an applied change, and EnableSelectionSpecificButtons then
                // has nothing selected to work on.
                if (dlg.ShowDialog().Value)
                {
                    DeselectAllRows();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Opens the group management dialog. It does not depend on the selection, and nothing in
        /// the panel changes after it closes.
        /// </summary>
        private void m_ManageUICategoryButton_Click(object sender, EventArgs e)
        {
            if (UILockState.IsUILocked())
            {
                UILockedWarningMessage(UILockState.GetLockMessage());
                return;
            }

            m_UserTransactionLog.LogUserTransaction("Beacon Table : Manage Group button pressed");

            try
            {
                ManageBeaconGroupWindow dlg = new ManageBeaconGroupWindow();

                dlg.Initialize(m_ReferenceFrameManager, m_UserTransactionLog);
                dlg.Owner = Window.GetWindow(this);
                dlg.ShowDialog();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns true if any row for the beacon has at least one cell whose state is
        /// ValueModified in a device-setting column, as IsCellForDeviceOnly classes it. Edits only
        /// to table or tracking columns, such as Select or Eastings, do not count.
        /// </summary>
        private bool AtLeastOneDeviceCellChangedInRow(List<DataRowState> listOfDataRowStatesForOneBeacon)
        {
            bool valueFound = false;

            foreach (DataRowState rowState in listOfDataRowStatesForOneBeacon)
            {
                foreach (DataCellState dataCellState in rowState.DataCells)
                {
                    if ((dataCellState.CurrentState == ModificationState.ValueModified) && IsCellForDeviceOnly(dataCellState))
                    {
                        valueFound = true;
                        break;
                    }
                }
            }

            return valueFound;
        }

        /// <summary>
        /// Sorts column identifiers into two groups. The first group holds table, display and
        /// tracking columns, which give false. The second group holds transceiver and beacon device
        /// settings, link status, firmware and hardware fields, which give true. Any identifier in
        /// neither list also falls back to false, so a new device column must be added to the true
        /// group to be counted.
        /// </summary>
        private bool IsCellForDeviceOnly(DataCellState dataCellState)
        {
            bool result = false;
            string sColumnIdentifier = dataCellState.GetColumnIdentifier();

            switch (sColumnIdentifier)
            {
                case "Select":
                case "EnableStatus":
                case "LockStatus":
                case "Key":
                case "Prefix":
                case "Address":
                case "SkipTelemetry":
                case "UpdateRate":
                case "TrackingState":
                case "Deployment":
                case "Eastings":
                case "Northings":
                case "Depth":
                case "Quality":
                case "IsOnTrackingBar":
                case "IsOnTextDisplay":
                    result = false;
                    break;

                case "TcvrRxGain":
                case "TcvrPower":
                case "TcvrTelemetry":
                case "BeaconPower":
                case "BeaconRxGain":
                case "BeaconTelemetry":
                case "TelemTcvr":
                case "TATms":
                case "InterrogateChannel":
                case "ReplyChannel":
                case "PulsePositionMode":
                case "SensorBeaconStyle":
                case "SensorStandardDeviation":
                case "SensorDepthOffset":
                case "SensorDepthAiding":
                case "SensorManualDepth":
                case "ResponderOption":
                case "ResponderPort":
                case "BatteryTiltOverride":
                case "BeaconType":
                case "TcvrLinkStatusXC":
                case "TcvrLinkStatusSN":
                case "TcvrLinkStatusDB":
                case "TcvrLinkStatusIL":
                case "BeaconLinkStatusXC":
                case "BeaconLinkStatusSN":
                case "BeaconLinkStatusDB":
                case "BeaconLinkStatusIL":
                case "Firmware":
                case "BeaconUID":
                case "TransmitWait":
                case "TransducerType":
                case "ReleaseType":
                    result = true;
                    break;

            }

            return result;
        }

        /// <summary>
        /// Queues a beacon under the parent it should move to. The list for a destination is
        /// created when that destination is first seen, so beacons bound for the same parent end up
        /// in one list and are moved with one SetParentForBeacons call.
        /// </summary>
        private void AddBeaconForReparenting(ReferenceFrameUID destinationParentUID, BeaconDeviceUID beaconUID)
        {
            try
            {
                if (!m_ReparentingInfo.ContainsKey(destinationParentUID))
                {
                    m_ReparentingInfo.Add(destinationParentUID, new List<BeaconDeviceUID>());
                }

                m_ReparentingInfo[destinationParentUID].Add(beaconUID);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Linear search over all reference frames for the UID whose numeric Value matches. It
        /// returns the first match, or null when none matches. It turns the ID stored in a
        /// NameIDPair back into a typed UID.
        /// </summary>
        private ReferenceFrameUID GetReferenceFrameUIDFromValue(long value)
        {
            var Ruids = m_ReferenceFrameManager.GetAllReferenceFrames();

            foreach (ReferenceFrameUID ruid in Ruids)
            {
                if (ruid.Value == value)
                {
                    return ruid;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the name/ID pairs for every array frame that the manager can resolve, in the
        /// order GetAllReferenceFrames returns them. Non-array frames and frames with no resolvable
        /// reference frame are left out. ApplyTrackingDeploymentChanges compares a chosen
        /// Deployment value against these pairs to find an existing array destination.
        /// </summary>
        private List<NameIDPair> GetArrayNameUIDList()
        {
            List<NameIDPair> arrayList = new List<NameIDPair>();

            try
            {
                var Ruids = m_ReferenceFrameManager.GetAllReferenceFrames();
                
                foreach (ReferenceFrameUID ruid in Ruids)
                {
                    if ((ruid == null) || ruid == (BaseUID)null)
                        continue;

                    var ruidInstance = ruid as ArrayReferenceFrameUID;

                    if (ruidInstance is ArrayReferenceFrameUID)
                    {
                        IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(ruid);

                        if (referenceFrame != null)
                        {
                            arrayList.Add(new NameIDPair(referenceFrame.GetName(), ruid.Value));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return arrayList;
        }
        
        /// <summary>
        /// Applies user edits to the Deployment column of every Tracking table in two phases.
        /// First, each modified cell is matched to a destination, and either its calibration state
        /// is set now or its beacon is queued in m_ReparentingInfo. Second, each queued group is
        /// reparented and the job UID tree is rebuilt. Cells are cleared of their user-modified
        /// flag only when a change was applied, so rejected choices stay marked as modified. Both
        /// phases sit in one try, so an exception logs and skips all reparenting queued so far.
        /// </summary>
        private void ApplyTrackingDeploymentChanges()
        {
            try
            {
                // The queue is emptied at the start so groups left from an earlier apply are not
                // moved again.
                m_ReparentingInfo.Clear();

                foreach (WpfTable wpfTable in GetTablesInTree(BeaconTab.Tracking))
                {
                    foreach (DataCellState cellState in wpfTable.GetModifiedCells())
                    {
                        // Cells in columns other than Deployment never set this flag, so this
                        // method leaves their modified state as it is.
                        bool bChangeApplied = false;

                        BeaconDeviceUID beaconUID = new BeaconDeviceUID(cellState.DataRowState.ID);
                        IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
                        string sBeaconName = referenceFrame.GetName();
                        string sColumnIdentifier = cellState.GetColumnIdentifier();

                        if (sColumnIdentifier == "Deployment")
                        {
                            NameIDPair newValueNameUIDPair = cellState.GetData() as NameIDPair;

                            // New Array is accepted only for a VALID beacon, and only when the
                            // manager lists the new-array ID among the beacon's available
                            // non-vehicle parents. Otherwise the cell stays modified and nothing
                            // is queued.
                            if (newValueNameUIDPair == NewArrayCategory)
                            {
                                if (referenceFrame.GetState() == Ixmebex.Tracking.State.Active)
                                {
                                    List<ReferenceFrameUID> availableParents = m_ReferenceFrameManager.GetAvailableNonVehicleBeaconParents(beaconUID);
                                    // The destination key is built as an ArrayReferenceFrameUID
                                    // from the New Array category's ID. This key is later passed
                                    // as the parent to SetParentForBeacons.
                                    ArrayReferenceFrameUID newArray = new ArrayReferenceFrameUID(NewArrayCategory.ID);

                                    if (availableParents.Any(Uid => Uid is ArrayReferenceFrameUID && ((BaseUID)Uid).Value == newArray.Value))
                                    {
                                        AddBeaconForReparenting(newArray, beaconUID);
                                        m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + sBeaconName + " : " + sColumnIdentifier + " = New Array");
                                        bChangeApplied = true;
                                    }
                                }
                            }
                            else
                            if (wpfTable.Category != MobileCategory && newValueNameUIDPair == MobileCategory)
                            {
                                // Mobile is queued under a TemporaryReferenceFrameUID carrying the
                                // Mobile category ID. The second phase checks for exactly this
                                // type and value to know that the parent should be removed.
                                AddBeaconForReparenting(new TemporaryReferenceFrameUID(MobileCategory.ID), beaconUID);
                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + sBeaconName + " : " + sColumnIdentifier + " = " + ReferenceFrameData.UINameMobile);
                                bChangeApplied = true;
                            }
                            else
                            if (newValueNameUIDPair == CalibratingCategory)
                            {
                                referenceFrame.SetBeaconCalibrationState(BeaconCalibrationState.Calibrating);
                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + sBeaconName + " : " + sColumnIdentifier + " = Calibrating");
                                bChangeApplied = true;
                            }
                            else
                            if (newValueNameUIDPair == FixedCategory)
                            {
                                referenceFrame.SetBeaconCalibrationState(BeaconCalibrationState.FIXED);
                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + sBeaconName + " : " + sColumnIdentifier + " = Fixed");
                                bChangeApplied = true;
                            }
                            else
                            {

                                if (!bChangeApplied)
                                {
                                    // Any other value is matched against existing arrays first.
                                    // The same VALID-state and available-parent checks apply as
                                    // for New Array, using the array's ID.
                                    foreach (NameIDPair arrayNUP in GetArrayNameUIDList())
                                    {
                                        if (newValueNameUIDPair == arrayNUP)
                                        {
                                            if (referenceFrame.GetState() == Ixmebex.Tracking.State.Active)
                                            {
                                                if (m_ReferenceFrameManager.GetAvailableNonVehicleBeaconParents(beaconUID).Any(Uid => Uid is ArrayReferenceFrameUID && ((BaseUID)Uid).Value == arrayNUP.ID))
                                                {
                                                    ReferenceFrameUID destinationParent = GetReferenceFrameUIDFromValue(newValueNameUIDPair.ID);

                                                    AddBeaconForReparenting(destinationParent, beaconUID);
                                                    IReferenceFrame destinationParentReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(destinationParent);

                                                    if(destinationParentReferenceFrame != null)
                                                    {
                                                        m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + sBeaconName + " : " + sColumnIdentifier + " = Array : " + destinationParentReferenceFrame.GetName());
                                                    }

                                                    bChangeApplied = true;
                                                    // Stops at the first matching array. The vehicle
                                                    // search below then runs only if no array took the
                                                    // change.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }

                                if (!bChangeApplied)
                                {
                                    // Vehicle destinations have no state or availability check
                                    // here. A match with a vehicle pair queues the beacon
                                    // directly.
                                    foreach (NameIDPair vehicleNUIDPair in GetVehicleNameUIDList())
                                    {
                                        if (newValueNameUIDPair == vehicleNUIDPair)
                                        {
                                            ReferenceFrameUID destinationParent = GetReferenceFrameUIDFromValue(newValueNameUIDPair.ID);

                                            AddBeaconForReparenting(destinationParent, beaconUID);
                                            IReferenceFrame destinationParentReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(destinationParent);

                                            if (destinationParentReferenceFrame != null)
                                            {
                                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Applying : " + sBeaconName + " : " + sColumnIdentifier + " = Subsea Vehicle : " + destinationParentReferenceFrame.GetName());
                                            }

                                            bChangeApplied = true;
                                            break;

                                        }
                                    }
                                }
                            }
                        }

                        if (bChangeApplied)
                        {
                            cellState.ClearUserModified();
                        }
                    }
                }

                //Do the re-parenting here
                foreach (KeyValuePair<ReferenceFrameUID, List<BeaconDeviceUID>> reparentPair in m_ReparentingInfo)
                {
                    //Change UI category for beacons, and remove parent (for mobile)
                    foreach (BeaconDeviceUID beaconUID in reparentPair.Value)
                    {
                        IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);

                        // Before reparenting, each moved beacon's UI category is set to
                        // UICategoryDefinedByDeployment, so its category follows its new parent.
                        // The setter is only called when the value differs.
                        if (referenceFrame.GetUICategory() != ReferenceFrameData.UICategoryDefinedByDeployment)
                        {
                            referenceFrame.SetUICategory(ReferenceFrameData.UICategoryDefinedByDeployment);
                        }
                    }

                    // The Mobile group is recognised by both type and ID. A null parent detaches
                    // those beacons, while every other group gets its key as the new parent.
                    if ((reparentPair.Key is TemporaryReferenceFrameUID) && reparentPair.Key.Value == MobileCategory.ID)
                    {
                        //Mobile
                        m_ReferenceFrameManager.SetParentForBeacons(false, reparentPair.Value, null); // Parent is removed for mobile
                    }
                    else
                    {
                        m_ReferenceFrameManager.SetParentForBeacons(false, reparentPair.Value, reparentPair.Key);
                    }
                }

                // Rebuilt once, after all groups are moved, so the tree reflects every reparenting
                // at the same time.
                m_ReferenceFrameManager.ReBuildJobUIDTree();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns the RCDExclusiveBehaviour flag of the remote control device. This is only read
        /// when exactly one device is registered under RCDDeviceUID. None, more than one, a device
        /// that is not an IRCD, or missing properties all give false.
        /// </summary>
        private bool IsRemoteControlEnabled()
        {
            bool result = false;
            List<DeviceManager.Interface.IDevice> rcdList = m_DeviceProvider.GetDevicesByType(typeof(RCDDeviceUID));

            if (rcdList.Count == 1)
            {
                DeviceManager.RCDInterface.IRCD rcd = rcdList[0] as DeviceManager.RCDInterface.IRCD;

                if (rcd != null)
                {
                    DeviceManager.RCDInterface.RCDProperties rcdProperties = rcd.GetRCDProperties();

                    if (rcdProperties != null)
                    {
                        result = rcdProperties.RCDExclusiveBehaviour;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Recomputes which buttons are enabled from the main tab's current selection. Most buttons
        /// need at least one selected row. Change Group also needs every selected beacon to be
        /// mobile. Release needs exactly one beacon that is not deployed on a vehicle. Set Status,
        /// Enable and Disable are turned off whenever any selected beacon uses TS9 telemetry. Any
        /// exception is logged and leaves the buttons as they were.
        /// </summary>
        private void EnableSelectionSpecificButtons()
        {
            try
            {
                //Only enable the editable UICategory button if all of the beacons are mobile - they cannot be re-parented if they are not mobile!
                List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
                bool bAtLeastOneBeaconSelected = selectedRows.Count >= 1;
                bool bSingleBeaconSelected = selectedRows.Count == 1;
                bool bAllSelectedBeaconsAreDeployedOnVehicle = UICategoryHelper.AllSelectedBeaconsAreDeployedOnVehicle(m_ReferenceFrameManager, selectedRows);
                bool bAllSelectedBeaconsAreMobile = UICategoryHelper.AllSelectedBeaconsAreMobile(m_ReferenceFrameManager, selectedRows);

                m_ChangeUICategoryButton.IsEnabled = bAtLeastOneBeaconSelected && bAllSelectedBeaconsAreMobile;
                m_GetStatusButton.IsEnabled = bAtLeastOneBeaconSelected;
                m_GetBatteryButton.IsEnabled = bAtLeastOneBeaconSelected;
                m_GetLinkButton.IsEnabled = bAtLeastOneBeaconSelected;
                m_GetSensor.IsEnabled = bAtLeastOneBeaconSelected;
                m_SetStatusButton.IsEnabled = bAtLeastOneBeaconSelected && !TS9TelemetryInUse(selectedRows);
                m_DeleteButton.IsEnabled = bAtLeastOneBeaconSelected;
                m_EnableButton.IsEnabled = bAtLeastOneBeaconSelected && !TS9TelemetryInUse(selectedRows);
                m_DisableButton.IsEnabled = bAtLeastOneBeaconSelected && !TS9TelemetryInUse(selectedRows);
                // With a single selection, bAllSelectedBeaconsAreDeployedOnVehicle describes just
                // that beacon, so Release is refused only for a beacon on a vehicle.
                m_ReleaseButton.IsEnabled = bSingleBeaconSelected && !bAllSelectedBeaconsAreDeployedOnVehicle;
                m_ExportBeaconsButton.IsEnabled = bAtLeastOneBeaconSelected;

                string sToolTipHeader = string.Empty;
                string sToolTipDescription = string.Empty;
                
                // The same check that enables the button also supplies its tooltip. A disabled
                // button then explains when it would apply, and an enabled one lists what can be
                // edited.
                m_SpecialPropertiesButton.IsEnabled = SelectedBeaconHasSpecialProperties(out sToolTipHeader, out sToolTipDescription);
                m_SpecialPropertiesButton.ToolTipHeader = sToolTipHeader;
                m_SpecialPropertiesButton.ToolTipDescription = sToolTipDescription;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        
        /// <summary>
        /// Returns true as soon as one selected beacon's transmit telemetry speed is TS9_TELEMETRY.
        /// Rows whose device cannot be found, or whose settings are null, are skipped. An empty
        /// selection gives false.
        /// </summary>
        public bool TS9TelemetryInUse(List<DataRowState> selectedRows)
        {
            bool bResult = false;

            foreach (DataRowState dataRowState in selectedRows)
            {
                BeaconDeviceUID uid = new BeaconDeviceUID(dataRowState.ID);
                IBeacon iBeacon = m_DeviceProvider.GetDevice(uid) as IBeacon;

                if ((iBeacon != null) && (iBeacon.GetCurrentSettings() != null) && iBeacon.GetCurrentSettings().TransmitTelemetrySpeed == Transmit_Telemetry.TS9_TELEMETRY)
                {
                    bResult = true;
                    break;
                }
            }

            return bResult;
        }
        
        /// <summary>
        /// Decides whether the special-properties editor applies and builds its tooltip. Only an
        /// exactly-one selection is examined. Each matching feature appends its label, with ", "
        /// between labels and a final ".". For example, a responder on a vehicle gives "Offset to
        /// vehicle CRP, Responder Latency.". Zero or several selected rows, or a single beacon that
        /// matches nothing, produce the generic header and description instead, and the method
        /// returns false.
        /// </summary>
        private bool SelectedBeaconHasSpecialProperties(out string sToolTipHeader, out string sToolTipDescription)
        {
            //Enables button if at least one of the special property controls apply to at least one of the selected beacons
            bool bApplies = false;
            sToolTipHeader = string.Empty;
            sToolTipDescription = string.Empty;

            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();

            if (selectedRows.Count == 1)
            {
                BeaconDeviceUID uid = new BeaconDeviceUID(selectedRows[0].ID);
                IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                IBeacon iBeacon = m_DeviceProvider.GetDevice(uid) as IBeacon;

                if (referenceFrame != null)
                {
                    ReferenceFrameUID parentUID = referenceFrame.GetParentUID();
                    if (parentUID != null || parentUID != (BaseUID)null)
                    {
                        // Only a vehicle parent adds the offset entry. Array or other parents add
                        // nothing.
                        if (parentUID is VehicleReferenceFrameUID)
                        {
                            //Only one beacon selected, and it has a Vehicle parent, so parent/calculation width+length offset applied
                            bApplies = true;
                            sToolTipDescription += "Offset to vehicle CRP";
                        }
                    }
                }

                // The device checks run separately from the frame check, so a beacon with no
                // reference frame can still qualify through its own settings.
                BeaconProperties beaconProperties = (iBeacon != null) ? iBeacon.GetCurrentSettings() : null;
                if (beaconProperties != null)
                {
                    if (beaconProperties.ResponderTrigger)
                    {
                        bApplies = true;

                        // Each label after the first gets a comma separator. This relies on the
                        // description being empty until some feature is found.
                        if (sToolTipDescription.Length > 0)
                            sToolTipDescription += ", ";

                        sToolTipDescription += "Responder Latency";
                    }


                    if (beaconProperties is GyroCompatt5Properties || beaconProperties is GyroCompatt6Properties)
                    {
                        //Only one beacon selected, and it is a GyroCompatt5 or 6, so GyroCompatt enable/dis applies
                        bApplies = true;

                        if (sToolTipDescription.Length > 0)
                            sToolTipDescription += ", ";

                        sToolTipDescription += "GyroCompatt Enable/Disable";
                    }

                    if (iBeacon.GetCurrentSettings().IsPVT)
                    {
                        bApplies = true;

                        if (sToolTipDescription.Length > 0)
                            sToolTipDescription += ", ";

                        sToolTipDescription += "PVT Alignment and Position";
                    }

                    // PGT is a flag on HPR settings only. Other settings types fail the cast and
                    // skip this entry.
                    HPRProperties hprProperties = beaconProperties as HPRProperties;

                    if (hprProperties != null && hprProperties.IsPGT)
                    {
                        //Only one beacon selected, and it is a HPR, so PGT special needed
                        bApplies = true;

                        if (sToolTipDescription.Length > 0)
                            sToolTipDescription += ", ";

                        sToolTipDescription += "PGT Command Address";
                    }

                    if (beaconProperties.Functionality.Contains(Functionality.SMS))
                    {
                        //Only one beacon selected, and it has SMS functionality, so SMS port can be configured
                        bApplies = true;

                        if (sToolTipDescription.Length > 0)
                            sToolTipDescription += ", ";

                        sToolTipDescription += "SMS Port";
                    }
                }

                // The full stop is added even when nothing matched. It is replaced below in that
                // case.
                sToolTipDescription += ".";
            }

            if (bApplies)
            {
                //If any of the above applicable, then apply the button under those circumstances
                sToolTipHeader = "Edit the following special parameters:";
            }
            else
            {
                //If none of the above, then explain when the button applies
                sToolTipHeader = "Edit a selected beacon's special parameters.";
                // Overwrites whatever was built above, including the lone ".", so a button with
                // nothing to apply always shows this explanation.
                sToolTipDescription = "This feature only applies to: Responders, GyroCompatts, PVTs and beacons attached to subsea vehicles.\r\nOnly one beacon can be selected at a time.";
            }

            return bApplies;
        }

        private void m_SpecialPropertiesButton_Click(object sender, EventArgs e)
        {
            if (UILockState.IsUILocked())
            {
                UILockedWarningMessage(UILockState.GetLockMessage());
                return;
            }

            m_UserTransactionLog.LogUserTransaction("Beacon Table : Special Properties button pressed");

            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();

            try
            {
                SpecialPropertiesWindow dlg = new SpecialPropertiesWindow();

                dlg.Initialize(this, m_ReferenceFrameManager, m_DeviceProvider, selectedRows, m_UserTransactionLog);
                dlg.Owner = Window.GetWindow(this);

                if (dlg.ShowDialog().Value)
                {
                    DeselectAllRows();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Writes the same status animation frames and tooltip into the EnableStatus cell of the
        /// beacon's row in all seven tabs, so every view shows the same state. The state is set to
        /// UpToDate rather than ValueModified, and the device-change check in this class counts
        /// only ValueModified cells.
        /// </summary>
        private void UpdateEnableCellWithOperationalStatus(UID.DeviceUID dUID, BitmapImage[] operationalStatusAnimation, string sTooltip)
        {
            SetCell(BeaconTab.Main, dUID.Value, "EnableStatus", operationalStatusAnimation, ModificationState.UpToDate, sTooltip);
            SetCell(BeaconTab.Tracking, dUID.Value, "EnableStatus", operationalStatusAnimation, ModificationState.UpToDate, sTooltip);
            SetCell(BeaconTab.Advanced, dUID.Value, "EnableStatus", operationalStatusAnimation, ModificationState.UpToDate, sTooltip);
            SetCell(BeaconTab.SensorsConfig, dUID.Value, "EnableStatus", operationalStatusAnimation, ModificationState.UpToDate, sTooltip);
            SetCell(BeaconTab.HardwareStatus, dUID.Value, "EnableStatus", operationalStatusAnimation, ModificationState.UpToDate, sTooltip);
            SetCell(BeaconTab.AdditionalStatus, dUID.Value, "EnableStatus", operationalStatusAnimation, ModificationState.UpToDate, sTooltip);
            SetCell(BeaconTab.SensorData, dUID.Value, "EnableStatus", operationalStatusAnimation, ModificationState.UpToDate, sTooltip);
        }

        /// <summary>
        /// Maps the beacon's gyro sensor status text to a colour by exact, case-sensitive
        /// comparison. "On" gives Lime, "Off" or "Old Data" give Red, and "Unsettled" gives Orange.
        /// Any other text, including null or empty, keeps SteelBlue.
        /// </summary>
        private Color GetGyroStatusColor(BeaconProperties beaconProperties)
        {
            Color color = System.Windows.Media.Colors.SteelBlue;

            if (beaconProperties.GyroSensorStatus == "On")
            {
                color = Colors.Lime;
            }
            else
            if (beaconProperties.GyroSensorStatus == "Off" || beaconProperties.GyroSensorStatus == "Old Data")
            {
                color = Colors.Red;
            }
            else
            if(beaconProperties.GyroSensorStatus == "Unsettled")
            {
                color = Colors.Orange;
            }

            return color;
        }

        /// <summary>
        /// Records the interrogate channel the user last set for a beacon. An existing entry is
        /// updated in place, which keeps any reply channel already stored. Otherwise a new entry is
        /// added with only the interrogate channel set.
        /// </summary>
        private void AddInterrogateToLastUserModifiedInterrogateReplyList(UID.BeaconDeviceUID uid, Acoustics.Interfaces.IChannel interrogateChannel)
        {
            bool bFound = false;

            foreach (UIDInterrogateReplyChannelTuple iRTuple in m_LastUserModifiedInterrogateReplyList)
            {
                // Both sides are cast to BaseUID, so the comparison uses BaseUID's equality
                // operator rather than a comparison of the BeaconDeviceUID type.
                if ((BaseUID)iRTuple.UID == (BaseUID)uid)
                {
                    iRTuple.InterrogateChannel = interrogateChannel;
                    bFound = true;
                    break;
                }
            }

            if(!bFound)
            {
                UIDInterrogateReplyChannelTuple newInterrogateReply = new UIDInterrogateReplyChannelTuple();

                newInterrogateReply.UID = uid;
                newInterrogateReply.InterrogateChannel = interrogateChannel;

                m_LastUserModifiedInterrogateReplyList.Add(newInterrogateReply);
            }
        }

        /// <summary>
        /// The reply-channel counterpart of the interrogate update. It updates the beacon's entry
        /// in place if it exists, otherwise it adds one with only the reply channel set. Each
        /// beacon therefore keeps a single entry that holds whichever of the two channels have been
        /// edited.
        /// </summary>
        private void AddReplyToLastUserModifiedInterrogateReplyList(UID.BeaconDeviceUID uid, Acoustics.Interfaces.IChannel replyChannel)
        {
            bool bFound = false;

            foreach (UIDInterrogateReplyChannelTuple iRTuple in m_LastUserModifiedInterrogateReplyList)
            {
                if ((BaseUID)iRTuple.UID == (BaseUID)uid)
                {
                    iRTuple.ReplyChannel = replyChannel;
                    bFound = true;
                    break;
                }
            }

            if (!bFound)
            {
                UIDInterrogateReplyChannelTuple newInterrogateReply = new UIDInterrogateReplyChannelTuple();

                newInterrogateReply.UID = uid;
                newInterrogateReply.ReplyChannel = replyChannel;

                m_LastUserModifiedInterrogateReplyList.Add(newInterrogateReply);
            }
        }

        /// <summary>
        /// Returns the beacon's stored channel entry, or null if the user has never changed either
        /// channel for it. Either channel inside a returned entry may still be unset if only the
        /// other one was edited.
        /// </summary>
        private UIDInterrogateReplyChannelTuple GetLastUserModifiedInterrogateReplyForUID(UID.BeaconDeviceUID uid)
        {
            UIDInterrogateReplyChannelTuple result = null;

            foreach (UIDInterrogateReplyChannelTuple iRTuple in m_LastUserModifiedInterrogateReplyList)
            {
                if ((BaseUID)iRTuple.UID == (BaseUID)uid)
                {
                    result = iRTuple;
                    break;
                }
            }

            return result;
        }
    }
}
