/*
 * Lets the beacon setup tables offer deployment choices, keep edits in step and check picks before
 * they reach the beacons. A cell change is copied into the same row and column of every table,
 * then written to the reference frame or beacon only when this station is the redundancy master;
 * otherwise a warning is shown and the cell is reset from the model. The navigation channel dialog
 * is filled from the main tab's rows and from a per-UID list of the user's last interrogate and
 * reply picks, and the user's choice is written back into the main tab cells. The
 * multiple-selection handlers undo a cell that is hidden, disabled or holds a value outside its
 * allowed list. All of this shares m_ReferenceFrameManager, m_DeviceProvider and the apply and
 * undo buttons, whose state follows the cells' modification state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;


using Ixmebex.Helpers;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Devices;
using Ixmebex.Geodesy;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.UID;
using Ixmebex.WpfControls;
using Ixmebex.DeviceManager.BeaconInterface;

namespace Ixmebex.BeaconSetup
{
    public partial class BeaconControlPanel : UserControl
    {
        /// <summary>
        /// Builds the deployment combo options for one beacon row in the given table.
        /// Mobile-category, user-defined and predefined UI category tables get Mobile, then the
        /// beacon's available arrays if its frame is calibrated, then vehicles. Other tables are
        /// treated as array tables. For example, if the table's category matches array B among
        /// existing arrays A, B and C, the list is Calibrating, Fixed, Mobile, A, C. If it matches
        /// none, the list is the vehicles followed by Mobile. Any exception is logged, and the
        /// items added so far are returned.
        /// </summary>
        private List<object> GetDeploymentComboItems(WpfTable wpfTable, BeaconDeviceUID beaconUID)
        {
            List<object> listNamedUids = new List<object>();

            try
            {
                // The table's category decides the branch, not the beacon's current deployment.
                if (wpfTable.Category.ID == MobileCategory.ID || UICategoryHelper.IsUserDefinedUICategory(m_ReferenceFrameManager, wpfTable.Category) ||
                    UICategoryHelper.IsPreDefinedUICategory(m_ReferenceFrameManager, wpfTable.Category))
                {
                    listNamedUids.Add(MobileCategory);

                    // Arrays are offered here only for a calibrated beacon. If the frame lookup
                    // throws, the catch returns just Mobile.
                    if (m_ReferenceFrameManager.GetReferenceFrame(beaconUID).GetState() == State.Active)
                    {
                        listNamedUids.AddRange(GetFullArrayNameUIDList(beaconUID));
                    }

                    listNamedUids.AddRange(GetVehicleNameUIDList());
                }
                else
                {
                    // The loop does not break, so it scans the whole list; it only records whether
                    // the table belongs to one of the beacon's existing arrays.
                    bool bDoneIt = false;
                    List< NameIDPair> arrayNameUIDList = GetExistingArrayNameUIDList(beaconUID);
                    foreach (NameIDPair item in arrayNameUIDList)
                    {
                        if (wpfTable.Category.ID == item.ID)
                        {
                            bDoneIt = true;
                        }
                    }

                    if (bDoneIt)
                    {
                        listNamedUids.Add(CalibratingCategory);
                        listNamedUids.Add(FixedCategory);
                        listNamedUids.Add(MobileCategory);
                        // The table's own array is left out, so the user can only move the beacon
                        // to a different array or to one of the three fixed categories.
                        foreach (NameIDPair item in arrayNameUIDList)
                        {
                            if (wpfTable.Category.ID != item.ID)
                            {
                                listNamedUids.Add(item);
                            }
                        }
                    }
                    else
                    {
                        listNamedUids.AddRange(GetVehicleNameUIDList());
                        listNamedUids.Add(MobileCategory);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return listNamedUids;
        }

        /// <summary>
        /// Lists the non-vehicle parents the manager reports as available for this beacon, each as
        /// a name and UID pair. Null UIDs are skipped. A UID with no reference frame is listed as
        /// the NewArrayCategory entry instead, so several such UIDs add that entry several times.
        /// The lookup of available UIDs sits outside the try, so an exception there reaches the
        /// caller; exceptions inside the loop are logged and the partial list is returned.
        /// </summary>
        private List<NameIDPair> GetFullArrayNameUIDList(BeaconDeviceUID beaconUID)
        {
            List<ReferenceFrameUID> availableUIDs = m_ReferenceFrameManager.GetAvailableNonVehicleBeaconParents(beaconUID);
            List<NameIDPair> arrayNameUIDList = new List<NameIDPair>();

            try
            {
                foreach (ReferenceFrameUID uid in availableUIDs)
                {
                    if (uid != null)
                    {
                        IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                        if (iRF != null)
                        {
                            arrayNameUIDList.Add(new NameIDPair(iRF.GetName(), uid.Value));
                        }
                        else
                        {
                            arrayNameUIDList.Add(NewArrayCategory);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return arrayNameUIDList;
        }

        /// <summary>
        /// Handles a normal edit of a checkbox-style cell. The new data is first copied into the
        /// matching cell of every table, including the edited cell itself, with
        /// ModificationState.OTHER. The column identifier then selects what is written to the
        /// model. On a non-master station each case shows the warning and resets the edited cell's
        /// Checked flag from the current model value, so the model is left unchanged.
        /// </summary>
        private void CellStateChangedHandlerForNormalStateChange(DataCellState dcs)
        {
            string sColumnIdentifier = dcs.GetColumnIdentifier();
            // The row ID is the beacon's device UID value, so the same ID finds both the reference
            // frame and the device.
            BeaconDeviceUID beaconDeviceUID = new BeaconDeviceUID(dcs.DataRowState.ID);
            IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(beaconDeviceUID);

            // update the other tables asap
            foreach (WpfTable wpfTable in GetWpfTables())
            {
                // GetCell returns null for tables that lack this row or column, and those tables
                // are skipped.
                DataCellState dataCellState = wpfTable.GetCell(dcs.DataRowState.ID, dcs.GetColumnIdentifier());
                if (dataCellState != null)
                {
                    dataCellState.SetData(dcs.DataCellData.Data, ModificationState.OTHER);
                }
            }

            switch (sColumnIdentifier)
            {
                case "IsOnTrackingBar":
                    if (!SystemManager.Redundancy.IsMaster)
                    {
                        WpfTableHelper.ShowNotMasterWarningMessage(this);
                        // Resets the edited cell to what the reference frame holds.
                        dcs.DataCellData.Checked = referenceFrame.GetIsOnTrackingBar();
                    }
                    else
                    {
                        bool bIsSelected = dcs.GetChecked();
                        // On the master the flag goes straight to the reference frame; no apply
                        // step is involved.
                        referenceFrame.SetIsOnTrackingBar(bIsSelected);
                    }
                    break;

                case "IsOnTextDisplay":
                    if (!SystemManager.Redundancy.IsMaster)
                    {
                        WpfTableHelper.ShowNotMasterWarningMessage(this);
                        dcs.DataCellData.Checked = referenceFrame.GetIsOnTextDisplay();
                    }
                    else
                    {
                        bool dbShowOnRangesBar = dcs.GetChecked();
                        referenceFrame.SetIsOnTextDisplay(dbShowOnRangesBar);
                    }
                    break;

                case "SkipTelemetry":
                    if (!SystemManager.Redundancy.IsMaster)
                    {
                        WpfTableHelper.ShowNotMasterWarningMessage(this);
                        // The device is looked up by the same UID. A device that is not an IBeacon
                        // gives null, and then the cell is not reset.
                        IBeacon b1 = m_DeviceProvider.GetDevice(beaconDeviceUID) as IBeacon;
                        if (b1 != null)
                        {
                            dcs.DataCellData.Checked = b1.SkipTelemetry;
                        }
                    }
                    else
                    {
                        // The other tables get the Checked flag through SetChecked, and the edited
                        // cell is excluded by reference.
                        foreach (WpfTable wpfTable in GetWpfTables())
                        {
                            DataCellState dataCellState = wpfTable.GetCell(dcs.DataRowState.ID, sColumnIdentifier);
                            if (dataCellState != null && dcs != dataCellState)
                            {
                                dataCellState.SetChecked(dcs.DataCellData.Checked, ModificationState.OTHER);
                            }
                        }
                        IBeacon b2 = m_DeviceProvider.GetDevice(beaconDeviceUID) as IBeacon;
                        if (b2 != null)
                        {
                            // The flag is set on the beacon object immediately, and only if the
                            // device is an IBeacon.
                            b2.SkipTelemetry = dcs.DataCellData.Checked;
                        }
                    }
                    break;

                case "TrackingState":
                    if (!SystemManager.Redundancy.IsMaster)
                    {
                        WpfTableHelper.ShowNotMasterWarningMessage(this);
                        // On a non-master station the checkbox shows whether the frame is in the
                        // CALIBRATED state.
                        dcs.DataCellData.Checked = (referenceFrame.GetState() == State.Active) ? true : false;
                    }
                    else
                    {
                        // On the master this case only mirrors the flag and refreshes each other
                        // table's header checkbox for the column. It writes nothing to the
                        // reference frame or device.
                        foreach (WpfTable wpfTable in GetWpfTables())
                        {
                            DataCellState dataCellState = wpfTable.GetCell(dcs.DataRowState.ID, sColumnIdentifier);
                            if (dataCellState != null && dcs != dataCellState)
                            {
                                dataCellState.SetChecked(dcs.DataCellData.Checked, ModificationState.OTHER);
                                wpfTable.UpdateHeaderCheckBoxState(sColumnIdentifier);
                            }
                        }
                    }
                    break;

                case "TelemetryTrackingState":
                    // beacon property
                    IBeacon b3 = m_DeviceProvider.GetDevice(beaconDeviceUID) as IBeacon;
                    if (!SystemManager.Redundancy.IsMaster)
                    {
                        WpfTableHelper.ShowNotMasterWarningMessage(this);
                        if (b3 != null)
                        {
                            dcs.DataCellData.Checked = b3.GetCurrentSettings().SmsTrackingEnabled;
                        }
                    }
                    else
                    {
                        // update the other tables asap
                        foreach (WpfTable wpfTable in GetWpfTables())
                        {
                            DataCellState dataCellState = wpfTable.GetCell(dcs.DataRowState.ID, sColumnIdentifier);
                            if (dataCellState != null && dcs != dataCellState)
                            {
                                dataCellState.SetChecked(dcs.DataCellData.Checked, ModificationState.OTHER);
                            }
                        }

                        // Fresh default properties carry only the new SmsTrackingEnabled value.
                        // The desired settings are switched to CommandMode.Set before the
                        // property controller is asked to update this one beacon, and only if the
                        // device is an IBeacon.
                        if (b3 != null)
                        {
                            BeaconProperties beaconProperties = b3.GetDefaultProperties<BeaconProperties>();
                            beaconProperties.SmsTrackingEnabled = dcs.DataCellData.Checked;
                            b3.GetDesiredSettings().CommandMode = CommandMode.Set;
                            m_DeviceProvider.GetPropertyController().UpdateDeviceProperties(new List<BeaconProperties>() { beaconProperties });
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Collects the navigation channels used by every main tab row except the one being edited.
        /// Each row adds up to two entries, one for interrogate and one for reply. For example,
        /// with three rows and row 2 being edited, rows 1 and 3 can add up to four entries. The
        /// dialog then marks these as taken by other beacons.
        /// </summary>
        private List< NavigationChannelDetails> GetListOfExistingBeaconsUsingNavigationChannels(WpfControlGrid.NavSignalType signalType, long IDOfBeaconBeingEdited)
        {
            List<NavigationChannelDetails> listOfExistingNavigationSignals = new List<NavigationChannelDetails>();

            ReadOnlyCollection<DataRowState> dataRowStates = GetAllRowsInMainTab();

            foreach (DataRowState dataRowState in dataRowStates)
            {
                if (IDOfBeaconBeingEdited != dataRowState.ID)
                {
                    NavigationChannelDetails interrogateChannelDetails = null; 
                    NavigationChannelDetails replyChannelDetails = null;

                    GetNavigationChannelDetailsForRow(dataRowState, signalType, out interrogateChannelDetails, out replyChannelDetails);

                    if (interrogateChannelDetails != null)
                    {
                        listOfExistingNavigationSignals.Add(interrogateChannelDetails);
                    }

                    if (replyChannelDetails != null)
                    {
                        listOfExistingNavigationSignals.Add(replyChannelDetails);
                    }
                }
            }

            return listOfExistingNavigationSignals;
        }

        /// <summary>
        /// Gives the interrogate and reply channel details of the selected row
        /// </summary>
        private void GetNavigationChannelDetailsForRow(DataRowState dataRowState, WpfControlGrid.NavSignalType signalType, out NavigationChannelDetails interrogateChannelDetails, out NavigationChannelDetails replyChannelDetails)
        {
            // Both outputs start as null, so a channel that fails the checks below leaves its
            // output null for the caller.
            interrogateChannelDetails = null;
            replyChannelDetails = null;

            DataCellState dcsAddress = GetCell(BeaconTab.Main, dataRowState.ID, "Address");
            DataCellState dcsInterrogateChannel = GetCell(BeaconTab.Main, dataRowState.ID, "InterrogateChannel");
            DataCellState dcsReplyChannel = GetCell(BeaconTab.Main, dataRowState.ID, "ReplyChannel");

            // The address cell's data is used as a string; if it is not one, null is passed on as
            // the beacon address.
            string sBeaconAddress = (dcsAddress.GetData() as string);

            IChannel interrogateChannel = dcsInterrogateChannel.GetData() as IChannel;
            IChannel replyChannel = dcsReplyChannel.GetData() as IChannel;

            // Only channels whose ChannelType is WidebandNavigationChannel are reported. A channel
            // is kept only when its SignalType belongs to the requested signal set: IFMNCIS (the
            // channels below 128) for NAV_WB2, IFMNIRS (128 and above) for NAV_WB2_Plus. For
            // example, for a NAV_WB2 request an IFMNCIS interrogate channel is reported, while an
            // IFMNIRS one gives null.
            if (interrogateChannel != null && interrogateChannel.ChannelType == typeof(WidebandNavigationChannel))
            {
                var status = WpfControlGrid.Status.ExistingInterrogate;

                if (signalType == WpfControlGrid.NavSignalType.NAV_WB2 && interrogateChannel.SignalType == SignalType.IFMNCIS)
                {
                    interrogateChannelDetails = new NavigationChannelDetails(interrogateChannel.ChannelID.ToString(), sBeaconAddress, status);
                }
                else if (signalType == WpfControlGrid.NavSignalType.NAV_WB2_Plus && interrogateChannel.SignalType == SignalType.IFMNIRS)
                {
                    interrogateChannelDetails = new NavigationChannelDetails(interrogateChannel.ChannelID.ToString(), sBeaconAddress, status);
                }
            }

            if (replyChannel != null && replyChannel.ChannelType == typeof(WidebandNavigationChannel))
            {
                // Reply channels get Visit_Reply instead of Visit, so the dialog can place them in
                // the reply column.
                var status = WpfControlGrid.Status.ExistingReply;

                if (signalType == WpfControlGrid.NavSignalType.NAV_WB2 && replyChannel.SignalType == SignalType.IFMNCIS)
                {
                    replyChannelDetails = new NavigationChannelDetails(replyChannel.ChannelID.ToString(), sBeaconAddress, status);
                }
                else if (signalType == WpfControlGrid.NavSignalType.NAV_WB2_Plus && replyChannel.SignalType == SignalType.IFMNIRS)
                {
                    replyChannelDetails = new NavigationChannelDetails(replyChannel.ChannelID.ToString(), sBeaconAddress, status);
                }
            }
        }

        /// <summary>
        /// Turns the apply button on without checking the cells, then recolours the tabs to match.
        /// </summary>
        protected void EnableApplyButton()
        {
            m_ApplyChangesButton.IsEnabled = true;

            UpdateAllTabBackgroundColors();
        }

        /// <summary>
        /// Sets the apply button, and optionally the undo button, to whether any cell is still
        /// modified. With the default false the undo button keeps its current state.
        /// </summary>
        private void EnableDisableApplyButton(bool bDoForUndoAsWell = false)
        {
            bool bAtLeastOneCellModified = IsAtLeastOneCellModified();

            m_ApplyChangesButton.IsEnabled = bAtLeastOneCellModified;
            if (bDoForUndoAsWell)
            {
                m_UndoChangesButton.IsEnabled = bAtLeastOneCellModified;
            }

            // always do this after everything
            UpdateAllTabBackgroundColors();
        }

        /// <summary>
        /// Opens the interrogate and reply dialog for one beacon row. It marks the channels used by
        /// other beacons and this row's own current channels, shows the dialog modally, and on OK
        /// maps the chosen cells to sonic band channels. Those channels are written into the main
        /// tab cells and recorded in the per-UID last-user list. Changes made before the dialog
        /// stay if the user cancels.
        /// </summary>
        private void InvokeAdvancedNavChannelDialog(WpfControlGrid.NavSignalType signalType, DataCellState dcs, IDevice iDevice)
        {
            IBeacon iBeacon = iDevice as IBeacon;
            // The UID is taken from the device and cast; the row's cells are found through the
            // DataCellState's row ID.
            BeaconDeviceUID beacondeviceUID = (iDevice.UID) as BeaconDeviceUID;

            // Undo the changes made till this point
            // As all the valid entries will cause the modification state to be changed again. 
            // And all the specified channels in the dialog will need to be set inside the cell explicitly  
            DataCellState dcsInterrogateChannel = GetCell(BeaconTab.Main, dcs.DataRowState.ID, "InterrogateChannel");
            DataCellState dcsReplyChannel = GetCell(BeaconTab.Main, dcs.DataRowState.ID, "ReplyChannel");
            // Only the interrogate cell is undone here; the reply cell keeps its current data
            // until the dialog result is applied.
            dcsInterrogateChannel.UndoChanges();

            WpfControlGrid.WpfNAVInterrogateReplyWindow navDetailsWindow = new WpfControlGrid.WpfNAVInterrogateReplyWindow();
            // Setting Owner makes the dialog belong to the window that hosts this control.
            navDetailsWindow.Owner = Window.GetWindow(this);

            navDetailsWindow.NavSignalType = signalType;
            // The beacon is identified in the dialog by its current address value as text.
            navDetailsWindow.ActiveBeacon = iBeacon.GetCurrentSettings().Address.Value.ToString();

            // Pre-populate the other cells in all other beacons
            foreach (NavigationChannelDetails channelDetails in GetListOfExistingBeaconsUsingNavigationChannels(signalType, dcs.DataRowState.ID))
            {
                navDetailsWindow.AssignCellState(channelDetails.NavigationSignal, channelDetails.BeaconAddress, channelDetails.Status);
            }
                                             
            // See if the particular row itself already has active cells
            NavigationChannelDetails interrogateChannelDetails = null;
            NavigationChannelDetails replyChannelDetails = null;
            // This row's channels go through the same bandwidth filter as the other rows before
            // they are marked as current.
            GetNavigationChannelDetailsForRow(dcs.DataRowState, signalType, out interrogateChannelDetails, out replyChannelDetails);

            // Finally fill it with values from the last user set channels list
            UIDInterrogateReplyChannelTuple uidInterrogateReplyChannelList = GetLastUserModifiedInterrogateReplyForUID(beacondeviceUID);

            // A stored pair for this UID replaces the row's own channels. Its interrogate channel
            // is also written into the cell as a USER change before the dialog opens. The stored
            // reply channel is only shown and is not written here.
            if (uidInterrogateReplyChannelList != null)
            {
                if (uidInterrogateReplyChannelList.InterrogateChannel != null)
                {
                    interrogateChannelDetails = new NavigationChannelDetails(uidInterrogateReplyChannelList.InterrogateChannel.ChannelID.ToString(), iBeacon.Address.Value.ToString(), WpfControlGrid.Status.ActiveInterrogate);

                    // Update the current Cell
                    SetCell(BeaconTab.Main, dcs.DataRowState.ID, "InterrogateChannel", uidInterrogateReplyChannelList.InterrogateChannel, ModificationState.USER);
                }

                if (uidInterrogateReplyChannelList.ReplyChannel != null)
                {
                    replyChannelDetails = new NavigationChannelDetails(uidInterrogateReplyChannelList.ReplyChannel.ChannelID.ToString(), iBeacon.Address.Value.ToString(), WpfControlGrid.Status.ActiveReply);
                }
            }

            // The status is forced to Visit_Current, because details taken from the row carry
            // Visit, and the dialog needs the current-beacon status.
            if (interrogateChannelDetails != null)
            {
                interrogateChannelDetails.Status = WpfControlGrid.Status.ActiveInterrogate;
                navDetailsWindow.AssignCellState(interrogateChannelDetails.NavigationSignal, interrogateChannelDetails.BeaconAddress, interrogateChannelDetails.Status);
            }

            if (replyChannelDetails != null)
            {
                // The same applies to the reply, which becomes Visit_Current_Reply.
                replyChannelDetails.Status = WpfControlGrid.Status.ActiveReply;
                navDetailsWindow.AssignCellState(replyChannelDetails.NavigationSignal, replyChannelDetails.BeaconAddress, replyChannelDetails.Status);
            }

            bool? dialogResult = navDetailsWindow.ShowDialog();

            IChannel userSelectedInterrogateChannel = null;
            IChannel userSelectedReplyChannel = null;

            // The user pressed the OK button. Set the values
            if (dialogResult.Value)
            {
                // These are the first and second columns in the original nav dialog
                // That is the interrogate and reply columns
                List<WpfControlGrid.SignalCell> activeCells = navDetailsWindow.GetSelectedActiveInterrogateReplyCells();
                // With no active cells nothing more is written, and the cells keep the state set
                // before the dialog.
                if (activeCells.Count > 0)
                {
                    // -1 marks a column with no selected cell and is passed on unchanged to the
                    // FrequencyChart lookups.
                    int firstActiveCell = -1, secondActiveCell = -1;

                    foreach (WpfControlGrid.SignalCell cell in activeCells)
                    {
                        // If there is a cell in the first column.
                        if (cell.State == WpfControlGrid.Status.ActiveInterrogate)
                        {
                            // The first Visit_Current cell wins. Its Signal text must parse as an
                            // integer, or int.Parse throws a FormatException.
                            firstActiveCell = int.Parse(cell.Signal);
                            break;
                        }
                    }

                    foreach (WpfControlGrid.SignalCell cell in activeCells)
                    {
                        // If there is a cell in the second column.
                        if (cell.State == WpfControlGrid.Status.ActiveReply)
                        {
                            secondActiveCell = int.Parse(cell.Signal);
                            break;
                        }
                    }

                    ChannelEnumerate navChannelEnum_Interrogate = ChannelEnumerate.INVALID_ID;
                    ChannelEnumerate navChannelEnum_Reply = ChannelEnumerate.INVALID_ID;

                    // Whether both indexes are advanced navigation indexes decides the flag used
                    // to map both of them, so the pair is always mapped the same way.
                    if (Ixmebex.Acoustics.FrequencyChart.IsAdvancedNavigationChannelIndexes(firstActiveCell, secondActiveCell))
                    {
                        navChannelEnum_Interrogate = Ixmebex.Acoustics.FrequencyChart.GetNavigationChannelFromIndex(firstActiveCell, true);
                        navChannelEnum_Reply = Ixmebex.Acoustics.FrequencyChart.GetNavigationChannelFromIndex(secondActiveCell, true);
                    }
                    else
                    {
                        navChannelEnum_Interrogate = Ixmebex.Acoustics.FrequencyChart.GetNavigationChannelFromIndex(firstActiveCell, false);
                        navChannelEnum_Reply = Ixmebex.Acoustics.FrequencyChart.GetNavigationChannelFromIndex(secondActiveCell, false);
                    }

                    // Both channels are built in the sonic band, whatever band the beacon's
                    // address uses.
                    userSelectedInterrogateChannel = Ixmebex.Acoustics.FrequencyChart.GetChannelFromEnum(navChannelEnum_Interrogate, Frequency_Band.FB_V);
                    userSelectedReplyChannel = Ixmebex.Acoustics.FrequencyChart.GetChannelFromEnum(navChannelEnum_Reply, Frequency_Band.FB_V);

                    // A cell is rewritten, and the choice recorded for the next opening of the
                    // dialog, only when the new channel differs from the cell's data. This avoids
                    // USER modifications that change nothing.
                    if (userSelectedInterrogateChannel != null && (Channel)(dcsInterrogateChannel.GetData() as IChannel) != (Channel)userSelectedInterrogateChannel)
                    {
                        SetCell(BeaconTab.Main, dcs.DataRowState.ID, "InterrogateChannel", userSelectedInterrogateChannel, ModificationState.USER);
                        AddInterrogateToLastUserModifiedInterrogateReplyList(beacondeviceUID, userSelectedInterrogateChannel);
                    }

                    if (userSelectedReplyChannel != null && (Channel)(dcsReplyChannel.GetData() as IChannel) != (Channel)userSelectedReplyChannel)
                    {
                        SetCell(BeaconTab.Main, dcs.DataRowState.ID, "ReplyChannel", userSelectedReplyChannel, ModificationState.USER);
                        AddReplyToLastUserModifiedInterrogateReplyList(beacondeviceUID, userSelectedReplyChannel);
                    }
                }
            }
        }

        /// <summary>
        /// Checks a deployment pick from a multiple selection. A hidden or disabled cell is
        /// reverted. An array pick, meaning NewArrayCategory or an entry of GetArrayNameUIDList, is
        /// reverted while the beacon is not calibrated. For example, a calibrating beacon set to
        /// NewArrayCategory goes back to its previous value, while Mobile or a vehicle is kept. A
        /// calibrated beacon keeps any pick.
        /// </summary>
        private void HandleMultipleSelectionOfDeployments(DataCellState dcs, IReferenceFrame iRF)
        {
            if (!dcs.IsVisible || !dcs.IsEnabled)
            {
                dcs.UndoChanges();
                return;
            }

            // handle UNDO if those new things are selected when the beacon is still calibrating
            NameIDPair deploymentNameIDPair = dcs.GetData() as NameIDPair;
            bool bPartOfSelection = false;

            // Pairs are compared with ==, both against NewArrayCategory and against each entry of
            // the array list.
            if (deploymentNameIDPair == NewArrayCategory)
            {
                bPartOfSelection = true;
            }
            else
            {
                // check it in existing array selection
                foreach (NameIDPair item in GetArrayNameUIDList())
                {
                    if (deploymentNameIDPair == item)
                    {
                        bPartOfSelection = true;
                        break;
                    }
                }
            }

            // if its calibrated we either want the array they were assigned to or new
            bool calibrated = (iRF.GetState() == State.Active);
            if (!calibrated && bPartOfSelection)
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Telemetry transceiver picks are checked only for visibility and enabled state; any value
        /// in a visible, enabled cell is kept.
        /// </summary>
        private void HandleMultipleSelectionOfTelemetryTranceivers(DataCellState dcs)
        {
            if (!dcs.IsVisible || !dcs.IsEnabled)
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Keeps a transceiver power pick only when the cell is visible and enabled and its text
        /// equals one of the powers GetAllTransceiverPowers lists for this beacon and its
        /// properties; otherwise the cell is undone. The comparison is string equality on each item
        /// cast to a string.
        /// </summary>
        private void HandleMultipleSelectionOfTransceiverPowers(DataCellState dcs, IBeacon iBeacon, BeaconProperties beaconProperties)
        {
            if (dcs.IsVisible && dcs.IsEnabled)
            {
                bool bPartOfSelection = false;
                string sData = dcs.GetData() as string;
                foreach (object item in GetAllTransceiverPowers(iBeacon, beaconProperties))
                {
                    if (item as string == sData)
                    {
                        bPartOfSelection = true;
                        break;
                    }
                }
                if (!bPartOfSelection)
                {
                    dcs.UndoChanges();
                    return;
                }
            }
            else
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Same rule for transceiver receive gain: the cell's text must match an entry from
        /// GetAllTransceiverRxGains for these properties, or the cell is undone.
        /// </summary>
        private void HandleMultipleSelectionOfTransceiverRxGains(DataCellState dcs, BeaconProperties beaconProperties)
        {
            if (dcs.IsVisible && dcs.IsEnabled)
            {
                bool bPartOfSelection = false;
                string sData = dcs.GetData() as string;
                foreach (object item in GetAllTransceiverRxGains(beaconProperties))
                {
                    if (item as string == sData)
                    {
                        bPartOfSelection = true;
                        break;
                    }
                }
                if (!bPartOfSelection)
                {
                    dcs.UndoChanges();
                    return;
                }
            }
            else
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Transceiver telemetry picks are checked against GetAllDownTelemetries, so only
        /// down-telemetry values are accepted in this column.
        /// </summary>
        private void HandleMultipleSelectionOfTransceiverTelemetries(DataCellState dcs, BeaconProperties beaconProperties)
        {
            if (dcs.IsVisible && dcs.IsEnabled)
            {
                bool bPartOfSelection = false;
                string sData = dcs.GetData() as string;
                foreach (object item in GetAllDownTelemetries(beaconProperties))
                {
                    if (item as string == sData)
                    {
                        bPartOfSelection = true;
                        break;
                    }
                }
                if (!bPartOfSelection)
                {
                    dcs.UndoChanges();
                    return;
                }
            }
            else
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Beacon power picks must match an entry from GetAllBeaconPowers for the beacon's
        /// properties. Unlike the transceiver power check, no IBeacon is passed.
        /// </summary>
        private void HandleMultipleSelectionOfBeaconPowers(DataCellState dcs, BeaconProperties beaconProperties)
        {
            if (dcs.IsVisible && dcs.IsEnabled)
            {
                bool bPartOfSelection = false;
                string sData = dcs.GetData() as string;
                foreach (object item in GetAllBeaconPowers(beaconProperties))
                {
                    if (item as string == sData)
                    {
                        bPartOfSelection = true;
                        break;
                    }
                }
                if (!bPartOfSelection)
                {
                    dcs.UndoChanges();
                    return;
                }
            }
            else
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Beacon receive gain picks must match an entry from GetAllBeaconRxGains, or the cell is
        /// undone.
        /// </summary>
        private void HandleMultipleSelectionOfBeaconRxGains(DataCellState dcs, BeaconProperties beaconProperties)
        {
            if (dcs.IsVisible && dcs.IsEnabled)
            {
                bool bPartOfSelection = false;
                string sData = dcs.GetData() as string;
                foreach (object item in GetAllBeaconRxGains(beaconProperties))
                {
                    if (item as string == sData)
                    {
                        bPartOfSelection = true;
                        break;
                    }
                }
                if (!bPartOfSelection)
                {
                    dcs.UndoChanges();
                    return;
                }
            }
            else
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Beacon telemetry picks are checked against GetAllUpTelemetries, the counterpart of the
        /// down list used for transceivers.
        /// </summary>
        private void HandleMultipleSelectionOfBeaconTelemetries(DataCellState dcs, BeaconProperties beaconProperties)
        {
            if (dcs.IsVisible && dcs.IsEnabled)
            {
                bool bPartOfSelection = false;
                string sData = dcs.GetData() as string;
                foreach (object item in GetAllUpTelemetries(beaconProperties))
                {
                    if (item as string == sData)
                    {
                        bPartOfSelection = true;
                        break;
                    }
                }
                if (!bPartOfSelection)
                {
                    dcs.UndoChanges();
                    return;
                }
            }
            else
            {
                dcs.UndoChanges();
                return;
            }
        }

        /// <summary>
        /// Checks an interrogate channel pick from a multiple selection. Non-channel data leaves
        /// the cell untouched. A hidden or disabled cell is undone. A channel the beacon cannot use
        /// is undone, unless its broad type is "IIS"; then it is replaced by the individual
        /// interrogate channel for the beacon's address and band. When the pick is accepted, the
        /// reply channel is updated first, then the TAT, and a wideband navigation pick is recorded
        /// for the dialog.
        /// </summary>
        private void HandleMultipleSelectionOfInterrogateChannels(DataCellState dcs, IDevice iDevice)
        {
            IChannel userSelectedInterrogate = dcs.GetData() as IChannel;
            IBeacon iBeacon = iDevice as IBeacon;
            BeaconDeviceUID beacondeviceUID = (iDevice.UID) as BeaconDeviceUID;

            if (userSelectedInterrogate != null)
            {
                bool bAllUpdatesDone = false;

                if (dcs.IsVisible && dcs.IsEnabled)
                {
                    // See if the selected interrogate channel is compatible with (valid for) the beacons (yet)
                    if (!IsChannelCompatibleWithBeacon(iBeacon, userSelectedInterrogate))
                    {
                        // The broad type comes from the description attribute of the channel's
                        // enum value.
                        string sInterrogateChannelType = EnumSupport.GetDescriptionAttributeFromEnumValue(userSelectedInterrogate.ChannelEnum);
                        if (GetBroadChannelType(sInterrogateChannelType) == "IIS")
                        {
                            // first create a new modified interrogate channel to match the beacon address
                            // and set it into the cell
                            IChannel modifiedIISChannel = Ixmebex.Acoustics.FrequencyChart.GetIndividualInterrogateChannelForAddress(iBeacon.Address.Value, iBeacon.Address.ChannelInformation.Band);

                            // A null result means no individual channel was available for this
                            // address, and the pick is undone.
                            if (modifiedIISChannel != null)
                            {
                                dcs.SetData(modifiedIISChannel, ModificationState.USER);
                                bAllUpdatesDone = true;
                            }
                            // Too many beacons for this channel
                            // Just undo the changes
                            else
                            {
                                dcs.UndoChanges();
                            }
                        }
                        else
                        {
                            dcs.UndoChanges();
                        }
                    }
                    else
                    {
                        bAllUpdatesDone = true;
                    }
                }
                else
                {
                    dcs.UndoChanges();
                }

                if (bAllUpdatesDone)
                {
                    // update the reply channel based on the all the UID interrogate channels till this point
                    UpdateReplyChannelAfterUserModifiedInterrogate(beacondeviceUID, dcs);

                    // Update the tat after the mods are done
                    UpdateTATAfterUserModifiedInterrogate(beacondeviceUID, dcs);

                    // This test uses the channel the user picked, not the replacement set into the
                    // cell.
                    if (userSelectedInterrogate.ChannelType == typeof(WidebandNavigationChannel))
                    {
                        AddInterrogateToLastUserModifiedInterrogateReplyList(beacondeviceUID, userSelectedInterrogate);
                    }
                }
            }
        }
    }
}
