/*
 * Shows the beacons that are second generation, have telemetry and are not mobile in one table,
 * with their clock offsets, and keeps that table in step with reference frame and device property
 * events. Subscribe stores the services, registers the handlers and fills the table once through
 * RemoveAndReAddAllBeacons; Unsubscribe detaches from whichever services are stored at that
 * moment. Every handler queues its work on the UI dispatcher at Render priority, edits rows by
 * their long row id (the UID's Value) and column identifier, and refreshes visuals at the end. The
 * two action buttons turn the selected rows into a map from device interface to Doppler check
 * state and pass it to InstrumentTimeSync on a background task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Media;
using Ixmebex.BeaconSetup;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.WpfControls;
using Ixmebex.UIControls;

namespace WpfRemoteInstrumentSync
{
    /// <summary>
    /// Interaction logic for WpfRemoteInstrumentSync.xaml
    /// </summary>
    public partial class WpfRemoteInstrumentSync : UserControl
    {
        /// <summary>
        /// These services are set only by Subscribe and stay null until then; the handlers and
        /// action buttons check the reference frame manager and device provider for null before
        /// they touch them.
        /// </summary>
        IUserTransactionLog m_UserTransactionLog;
        IDeviceProvider m_DeviceProvider;
        IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// A new instance is created on every Subscribe call, and both action buttons queue no work
        /// while it is null.
        /// </summary>
        InstrumentTimeSync m_InstrumentTimeSyncTool;

        /// <summary>
        /// The time converter argument is not stored or used here. The handlers are registered
        /// before the initial fill, so on the UI thread any events raised during the fill are
        /// queued behind it. Calling Subscribe again replaces the stored services, and the old
        /// services keep their registrations unless Unsubscribe runs first.
        /// </summary>
        public void Subscribe(IUserTransactionLog iUserTransactionLog, IDeviceProvider iDeviceProvider, IReferenceFrameManager iRefFrameManager, ITimeConverter iTimeConverter)
        {
            m_UserTransactionLog = iUserTransactionLog;
            m_DeviceProvider = iDeviceProvider;
            m_ReferenceFrameManager = iRefFrameManager;
            m_InstrumentTimeSyncTool = new InstrumentTimeSync();
            
            if (m_ReferenceFrameManager != null)
            {
                // Each registration passes 0 as its second argument, and each one here has a
                // matching UnSubscribeTo call in Unsubscribe.
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameBulkAdded(ReferenceFrameBulkAddedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            }

            if (m_DeviceProvider != null)
            {
                m_DeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
            }

            // Clears the table and rebuilds it from every reference frame the manager knows, so
            // the table starts complete without waiting for add events.
            RemoveAndReAddAllBeacons();
        }

        /// <summary>
        /// Only detaches the handlers. Existing rows stay in the table, and work that BeginInvoke
        /// has already queued can still run after this returns.
        /// </summary>
        public void Unsubscribe()
        {
            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameBulkAdded(ReferenceFrameBulkAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            }

            if (m_DeviceProvider != null)
            {
                m_DeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
            }
        }

        #region Main Grid
        /// <summary>
        /// Queues one dispatcher call per event argument, so a batch of N deletions produces N
        /// separate removals and N visual refreshes. Single deletions remove listed rows; a
        /// delete-all argument clears every table.
        /// </summary>
        private void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            // Need to ensure we are accessing UI (avoid reentrancy)
            foreach (EventArgs ea in eaList)
            {
                // BeginInvoke returns at once. The queued lambda reads the captured loop variable
                // ea, and the sender and ea passed at the end of the call only fill its two unused
                // parameters.
                Dispatcher.BeginInvoke((Action<object,EventArgs>) ((s, e) =>
                {
                    try
                    {
                        ReferenceFrameDeletedEventArgs referenceFrameDeletedEventArgs = ea as ReferenceFrameDeletedEventArgs;
                        ReferenceFrameDeletedAllEventArgs referenceFrameDeletedAllEventArgs = ea as ReferenceFrameDeletedAllEventArgs;
                        // Argument types other than the two delete types are ignored.
                        if (referenceFrameDeletedEventArgs == null && referenceFrameDeletedAllEventArgs == null)
                        {
                            return;
                        }

                        // Write any changed data to grid
                        if (referenceFrameDeletedEventArgs != null)
                        {
                            // Checked inside the queued work because the services can change
                            // between queueing and running.
                            if (m_ReferenceFrameManager == null || m_DeviceProvider == null)
                            {
                                return;
                            }

                            // SuspendVisualUpdates is set through the type name, so it is static
                            // and pauses every WpfTable. The finally block always turns it back
                            // on, even when the removal fails.
                            try
                            {
                                // Disable rendering or there is a TON of UI thread activity when adding more than one beacon
                                WpfTable.SuspendVisualUpdates = true;

                                // Remove the beacons matching the provided list of id's
                                RemoveBeacons(referenceFrameDeletedEventArgs.UIDs);
                            }
                            catch (Exception exc)
                            {
                                WindowsEvent.Log(exc);
                            }
                            finally
                            {
                                // Enable visual updates
                                WpfTable.SuspendVisualUpdates = false;

                                // One full redraw replaces the per-row redraws that were
                                // suppressed during the removal.
                                UpdateAllTableVisuals();
                            }
                        }
                        else if (referenceFrameDeletedAllEventArgs != null)
                        {
                            // The delete-all path also clears the tree's sort descriptions through
                            // RemoveAllBeacons and re-adds no rows.
                            try
                            {
                                // Disable rendering
                                WpfTable.SuspendVisualUpdates = true;

                                // Remove all the beacons
                                RemoveAllBeacons();
                            }
                            catch (Exception exc)
                            {
                                WindowsEvent.Log(exc);
                            }
                            finally
                            {
                                // Enable visual updates
                                WpfTable.SuspendVisualUpdates = false;

                                UpdateAllTableVisuals();
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Catches anything thrown outside the inner blocks, including from
                        // UpdateAllTableVisuals, which has no catch of its own.
                        WindowsEvent.Log(exc);
                    }
                }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
            }
        }

        /// <summary>
        /// Empties every table in the tree, then removes the tree's item sort descriptions. Only
        /// RemoveAndReAddAllBeacons adds the SortField description back, so after a delete-all
        /// event the tree stays unsorted until the next full rebuild.
        /// </summary>
        private void RemoveAllBeacons()
        {
            try
            {
                // Remove all the beacon rows from the tables
                foreach (WpfTable table in GetWpfTables())
                {
                    // Remove all the beacon rows from this table
                    table.RemoveAllDataRows();
                }

                // Clear all column sorts so that when we add the values back the new sort definitions are recognised 
                // and the cell values are sorted correctly.
                m_ScrollingTreeViewMain.TreeView.Items.SortDescriptions.Clear();
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Unlike the delete and change handlers, the whole batch goes into a single dispatcher
        /// call, so any number of add events gives one suspended update and one redraw. Visual
        /// updates are suspended before the try, and the finally block always restores them.
        /// </summary>
        private void ReferenceFrameBulkAddedHandler(object sender, IList<EventArgs> eaList)
        {
            // Need to ensure we are accessing UI (avoid reentrancy)
            Dispatcher.BeginInvoke((Action<object, IList<EventArgs>>)((s, _eaList) =>
            {
                // Disable rendering or there is a TON of UI thread activity when adding more than one beacon
                WpfTable.SuspendVisualUpdates = true;

                try
                {
                    // Merges the UIDs from every bulk-add argument in the batch into one list in
                    // arrival order; other argument types add nothing.
                    List<ReferenceFrameUID> rfUIDsAdded = new List<ReferenceFrameUID>();
                    foreach (EventArgs ea in _eaList)
                    {
                        ReferenceFrameBulkAddedEventArgs referenceFrameBulkAddedEventArgs = ea as ReferenceFrameBulkAddedEventArgs;
                        if (referenceFrameBulkAddedEventArgs != null)
                        {
                            rfUIDsAdded.AddRange(referenceFrameBulkAddedEventArgs.UIDsAdded);
                        }
                    }

                    //Add beacons
                    if (rfUIDsAdded.Count > 0)
                    {
                        try
                        {
                            for (int i = 0; i < rfUIDsAdded.Count; i++)
                            {
                                // A UID that is not a beacon UID becomes null here, and AddBeacon
                                // returns at once for a null UID.
                                BeaconDeviceUID beaconUID = rfUIDsAdded[i] as BeaconDeviceUID;
                                // Only the last UID in the merged list asks for a resort. For
                                // three UIDs, i = 0 and 1 give false and i = 2 gives true, so the
                                // table is resorted and reframed once rather than three times.
                                bool bResortAndFrame = (i == (rfUIDsAdded.Count - 1));

                                // Do not add unless it has telemetry 
                                if (m_DeviceProvider != null)
                                {
                                    IDevice device = m_DeviceProvider.GetDevice(beaconUID);
                                    if (device != null)
                                    {
                                        // Don't add non-Gen 2 beacons
                                        BeaconProperties beaconProperties = device.GetPropertiesCopy() as BeaconProperties;
                                        // Lets through only second-generation beacons with
                                        // telemetry. The mobile check happens later, inside
                                        // AddBeacon.
                                        if (beaconProperties != null && beaconProperties.Generation == DeviceGeneration.Six && beaconProperties.HasTelemetry)
                                        {
                                            AddBeacon(beaconUID, bResortAndFrame);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc);
                        }
                    }
                }
                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
                finally
                {
                    // Enable visual updates
                    WpfTable.SuspendVisualUpdates = false;

                    UpdateAllTableVisuals();
                }
            }), System.Windows.Threading.DispatcherPriority.Render, sender, eaList);
        }

        /// <summary>
        /// Builds one row of nine cells from a copy of the device's properties and adds it to the
        /// first table, keyed by beaconUID.Value. It returns without a row when the UID, either
        /// service, the reference frame, the device or its beacon properties is missing. Errors are
        /// logged rather than thrown, so the bulk loops that call it carry on with the next UID.
        /// </summary>
        private void AddBeacon(BeaconDeviceUID beaconUID, bool bResortAndFrame = true)
        {
            if (beaconUID == null || m_ReferenceFrameManager == null || m_DeviceProvider == null)
            {
                return;
            }

            try
            {
                IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
                IDeviceReferenceFrame devRF = referenceFrame as IDeviceReferenceFrame;
                IDevice device = m_DeviceProvider.GetDevice(beaconUID);
                if (referenceFrame == null || devRF == null || device == null)
                {
                    return;
                }

                BeaconProperties beaconProperties = device.GetPropertiesCopy() as BeaconProperties;
                if (beaconProperties == null)
                {
                    return;
                }

                // Do not add if Mobile
                if (beaconProperties.TransmitTelemetrySpeed == Transmit_Telemetry.Mobile)
                {
                    // Beacons set to mobile telemetry speed never get a row, so later SetCell
                    // calls for them find no cell and change nothing.
                    return;
                }

                //------------------ DEVICE PROPERTIES ------------------

                // Local Time Offset Previous 
                string strLocalTimeOffsetPrevious;
                // A NaN offset is shown as a blank cell rather than as the text NaN; the other
                // three offsets follow the same rule.
                if (double.IsNaN(beaconProperties.PreviousLocalTimeOffset))
                {
                    strLocalTimeOffsetPrevious = string.Empty;
                }
                else
                {
                    // The format depends on the value's size: 0.0123456 gives "0.012346", and
                    // 12.34 gives "12.3".
                    string formatString = GetNumberFormat(beaconProperties.PreviousLocalTimeOffset);
                    strLocalTimeOffsetPrevious = beaconProperties.PreviousLocalTimeOffset.ToString(formatString);
                }

                // Local Time Offset Current 
                string strLocalTimeOffsetCurrent;
                if (double.IsNaN(beaconProperties.CurrentLocalTimeOffset))
                {
                    strLocalTimeOffsetCurrent = string.Empty;
                }
                else
                {
                    string formatString = GetNumberFormat(beaconProperties.CurrentLocalTimeOffset);
                    strLocalTimeOffsetCurrent = beaconProperties.CurrentLocalTimeOffset.ToString(formatString);
                }

                // Remote Time Offset Previous 
                string strRemoteTimeOffsetPrevious;
                if (double.IsNaN(beaconProperties.PreviousRemoteTimeOffset))
                {
                    strRemoteTimeOffsetPrevious = string.Empty;
                }
                else
                {
                    string formatString = GetNumberFormat(beaconProperties.PreviousRemoteTimeOffset);
                    strRemoteTimeOffsetPrevious = beaconProperties.PreviousRemoteTimeOffset.ToString(formatString);
                }

                // Remote Time Offset Current 
                string strRemoteTimeOffsetCurrent;
                if (double.IsNaN(beaconProperties.CurrentRemoteTimeOffset))
                {
                    strRemoteTimeOffsetCurrent = string.Empty;
                }
                else
                {
                    string formatString = GetNumberFormat(beaconProperties.CurrentRemoteTimeOffset);
                    strRemoteTimeOffsetCurrent = beaconProperties.CurrentRemoteTimeOffset.ToString(formatString);
                }

                // Last Time Offset Update
                string strLastTimeOffsetUpdate = string.Empty;
                // DateTime.MinValue stands for no update yet and leaves the cell blank. In this
                // custom format, "/" and ":" are replaced by the current culture's date and time
                // separators, and the two spaces are kept as written.
                if (beaconProperties.LastTimeOffsetUpdate != DateTime.MinValue)
                {
                    strLastTimeOffsetUpdate = beaconProperties.LastTimeOffsetUpdate.ToString("yyyy/MM/dd  HH:mm:ss");
                }

                // Doppler Compensation
                bool bDopplerCompensation = beaconProperties.IsTimeOffsetDopplerCompensated;


                //------------------ ADD BEACON ROW ------------------
                var dataCellDataList = new List<DataCellData>();

                // The list is positional, so its order has to match the column order in the table
                // definition file. The final entry is a bool, which the table treats as a check
                // value and which later updates change through the bool SetCell overload under
                // "DopplerCompensation".
                dataCellDataList.AddRange(new List<DataCellData>
                {
                    // Row
                    new DataCellData(false),

                    // Prefix
                    new DataCellData(devRF.GetBeaconPrefix()),

                    // Address
                    new DataCellData(devRF.GetAddressLabel()),

                    // Local Time Offset Prev
                    new DataCellData(strLocalTimeOffsetPrevious),

                    // Local Time Offset Curr
                    new DataCellData(strLocalTimeOffsetCurrent),

                    // Remote Time Offset Prev
                    new DataCellData(strRemoteTimeOffsetPrevious),

                    // Remote Time Offset Curr
                    new DataCellData(strRemoteTimeOffsetCurrent),

                    // Last Time Offset Update
                    new DataCellData(strLastTimeOffsetUpdate),

                    // Doppler Compensation
                    new DataCellData(bDopplerCompensation)
                });

                // Add to TreeView
                if (m_ScrollingTreeViewMain != null)
                {
                    // Only the first table in the tree gets the row, while the state updates below
                    // run over every table.
                    List<WpfTable> tableList = WpfTableHelper.GetTablesInTree(m_ScrollingTreeViewMain.TreeView);
                    WpfTable table = null;
                    if (tableList.Count > 0)
                    {
                        table = tableList.First();
                    }

                    if (table != null)
                    {
                        // The row id is the UID's Value. RemoveBeacons, SetCell and the button
                        // handlers all find the row again through this same long.
                        table.AddDataRow(beaconUID.Value, dataCellDataList);

                        // Need to sort and frame
                        if (bResortAndFrame)
                        {
                            // Skipped during bulk loads, which resort once at the end instead of
                            // once per row.
                            table.ReFrameAndReSortData();
                        }
                    }

                    // Make sure row is black text rather than red text
                    foreach (WpfTable wpfTable in GetWpfTables())
                    {
                        // Runs on every table, including any that did not get the row, and
                        // refreshes the DopplerCompensation header check box now that a new row
                        // has added a check value.
                        wpfTable.SetRowState(beaconUID.Value, RowState.Normal, false);
                        wpfTable.UpdateHeaderCheckBoxState("DopplerCompensation");
                    }
                }
            }
            catch (Exception exc)
            {
                // Errors are logged and swallowed, so a failed row leaves the table unchanged for
                // that beacon.
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Picks a fixed-point format from the magnitude: below 10 gives six decimals ("F6") and 10
        /// or more gives one ("F1"). For example, -3.5 gives "-3.500000" and 10.04 gives "10.0". A
        /// NaN gives "F6" because NaN &gt;= 10 is false, but every caller checks for NaN first.
        /// </summary>
        string GetNumberFormat(double timeOffsetValue)
        {
            double absValue = Math.Abs(timeOffsetValue);
            string formatString = "F6";
            if (absValue >= 10.0)
            {
                formatString = "F1";
            }

            return formatString;
        }

        /// <summary>
        /// Removes the rows whose ids match the given UIDs' Values from every table, with the wait
        /// cursor shown throughout. UIDs with no matching row are passed to RemoveDataRow like any
        /// other. A null sequence throws inside the try, which is logged, and the finally block
        /// still restores the cursor.
        /// </summary>
        public void RemoveBeacons(IEnumerable<ReferenceFrameUID> rfUIDsToDelete, bool bResortAndFrame = true)
        {
            try
            {
                // Change cursor to wait while table is updating
                Mouse.OverrideCursor = Cursors.Wait;

                // Loop through the provided list of reference frame id's.  
                // For all matches remove the associated beacons.
                foreach (ReferenceFrameUID refFrameUID in rfUIDsToDelete)
                {
                    // Remove all the beacon rows from the tables
                    foreach (WpfTable table in GetWpfTables())
                    {
                        // Remove all the beacon rows from this table
                        table.RemoveDataRow(refFrameUID.Value, false);
                    }
                }

                // Need to sort and frame after deleting beacons if told to do so
                if (bResortAndFrame)
                {
                    // Removals are made with false, and then every table is resorted once when
                    // asked, so deleting N rows costs one resort and not N.
                    foreach (WpfTable table in GetWpfTables())
                    {
                        table.ReFrameAndReSortData();
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
            finally
            {
                // Change cursor back to standard
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Builds a map from each selected, idle, telemetry-linked beacon's device interface to its
        /// row's Doppler check state, then hands the map to the sync tool on a background task. A
        /// click on an instance that is not the master only shows a warning and does nothing else.
        /// </summary>
        private void m_SynchroniseButton_Click(object sender, EventArgs e)
        {
            // Warn user if this instance is not the master
            if (!Redundancy.IsMaster)
            {
                WpfTableHelper.ShowNotMasterWarningMessage(this);
                return;
            }

            // Without the services or the log there is nothing to look up or record, so the click
            // does nothing.
            if (m_DeviceProvider == null || m_ReferenceFrameManager == null || m_UserTransactionLog == null)
            {
                return;
            }

            try
            {
                m_UserTransactionLog.LogUserTransaction("Remote Instrument Synchronisation Tool : Get time offset button pressed");

                // Update button changes back onto beacon
                List<DataRowState> selectedRows = GetAllSelectedRows();
                // Keys are device interfaces and values are the Doppler check states read from the
                // table when the button is clicked, not from the device. Dictionary.Add throws on
                // a key that is already present, and that row's own catch then logs the error and
                // skips the row.
                Dictionary<IType4Device, bool> BeaconsToSync = new Dictionary<IType4Device, bool>();

                foreach (DataRowState selRow in selectedRows)
                {
                    try
                    {
                        // Rebuilds the beacon UID from the row id, which works because AddBeacon
                        // keys each row by the UID's Value.
                        BeaconDeviceUID id = new BeaconDeviceUID(selRow.ID);
                        var device = m_DeviceProvider.GetDevice(id);
                        IBeacon beacon = device as IBeacon;
                        if (beacon != null)
                        {
                            IReferenceFrame beaconRef = m_ReferenceFrameManager.GetReferenceFrame(id);
                            if (beaconRef != null)
                            {
                                // Check if beacon currently performing a blocking transaction
                                string beaconName = beaconRef.GetName();
                                // A busy beacon gets its own message box and log entry and is left
                                // out of the map, while the other selected beacons still go ahead.
                                if (device.InBlockingTransaction())
                                {
                                    WpfTableHelper.ShowMessage(beaconName + " is busy.\r\n\r\nCannot get time offset from this beacon until the current operation has finished.", this);
                                    m_UserTransactionLog.LogUserTransaction("Remote Instrument Synchronisation Tool : Cannot process command on " + beaconName + " until current blocking operation has finished");
                                }
                                else if (beacon.TelemetryTransceiver != null)
                                {
                                    // Need to create transceiver type4Device BEFORE the itemFileManagerDevice
                                    IType4Device type4Transceiver = beacon.TelemetryTransceiver.GetType4DeviceInterface();
                                    IType4Device type4Device = beacon.GetType4DeviceInterface();

                                    // A beacon that lacks either interface is skipped without a
                                    // message or log entry. The transceiver interface is only
                                    // tested for null and is not put into the map.
                                    if (type4Transceiver != null && type4Device != null)
                                    {
                                        // Create additions/deletions lists for this beacon
                                        BeaconsToSync.Add(type4Device, RowHasDopplerCompensationChecked(selRow));
                                        m_UserTransactionLog.LogUserTransaction("Remote Instrument Synchronisation Tool : Synchronising " + beaconName + " time offset");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc);
                    }
                }

                // Sync time
                if (m_InstrumentTimeSyncTool != null)
                {
                    // The click returns at once, and the sync runs on a thread pool thread.
                    // Exceptions thrown inside the task are not seen by this method's catch.
                    new Task(() => { m_InstrumentTimeSyncTool.SynchroniseInstruments(BeaconsToSync); }).Start();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
        #endregion

        #region Beacon Updates

        /// <summary>
        /// Rebuilds the whole table inside one suspension. It clears every row, adds each reference
        /// frame that is a second-generation beacon with telemetry without resorting, then resorts
        /// and reframes every table once. Finally it adds the SortField ascending description to
        /// the tree items. RemoveAllBeacons cleared the descriptions first, so the tree holds
        /// exactly one after each rebuild.
        /// </summary>
        private void RemoveAndReAddAllBeacons()
        {
            if (m_ReferenceFrameManager == null || m_DeviceProvider == null)
            {
                return;
            }

            try
            {
                // Disable rendering or there is a TON of UI thread activity when adding more than one beacon
                WpfTable.SuspendVisualUpdates = true;

                // Remove all from the table
                RemoveAllBeacons();

                // Re-add all beacons
                List<ReferenceFrameUID> rfUIDs = m_ReferenceFrameManager.GetAllReferenceFrames();
                foreach (ReferenceFrameUID referenceFrameUID in rfUIDs)
                {
                    // Reference frames of any other kind are skipped before the device lookup.
                    if (referenceFrameUID is BeaconDeviceUID)
                    {
                        // Don't add non-Gen 2 beacons
                        IDevice device = m_DeviceProvider.GetDevice(referenceFrameUID as DeviceUID);
                        if (device != null)
                        {
                            BeaconProperties beaconProperties = device.GetPropertiesCopy() as BeaconProperties;
                            // Uses the same filter as the bulk-add handler, so both paths accept
                            // the same beacons.
                            if (beaconProperties != null && beaconProperties.Generation == DeviceGeneration.Six && beaconProperties.HasTelemetry)
                            {
                                // Passes false so that each row is added without a resort; the
                                // single ReFrameAndReSort call that follows covers all of them.
                                AddBeacon(referenceFrameUID as BeaconDeviceUID, false);
                            }
                        }
                    }
                }

                // Recalculate display frame and reposition X's on diagram
                ReFrameAndReSort();

                // Sort the tree items on their sort field
                m_ScrollingTreeViewMain.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", ListSortDirection.Ascending));
            }
            catch (Exception exc)
            {
                // A failure here leaves whatever rows were added before it, and the finally block
                // still turns updates back on and redraws.
                WindowsEvent.Log(exc);
            }
            finally
            {
                // Enable visual updates
                WpfTable.SuspendVisualUpdates = false;

                // Update the tables
                UpdateAllTableVisuals();
            }
        }

        /// <summary>
        /// Queues the whole batch as one dispatcher call and updates the cells of every beacon
        /// whose properties changed. Only address and time fields are checked through their
        /// modified flags, and it resorts when a changed column is the current sort column.
        /// </summary>
        private void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            Dispatcher.BeginInvoke((Action<object, IList<EventArgs>>)((s, _eaList) =>
            {
                foreach (EventArgs _ea in _eaList)
                {
                    try
                    {
                        if (m_ReferenceFrameManager == null || m_DeviceProvider == null)
                        {
                            // This return leaves the whole batch, not just this argument, so the
                            // remaining arguments in the batch are not processed.
                            return;
                        }

                        // Arguments that are not property updates are skipped and processing moves
                        // on to the next one.
                        DevicePropertyUpdateEventArgs devicePropertyUpdateEventArgs = _ea as DevicePropertyUpdateEventArgs;
                        if (devicePropertyUpdateEventArgs == null)
                        {
                            continue;
                        }

                        // Assume no resorting and reframing is required.
                        // However if entries are added or existing values are updated, then a resorting and a reframing may be required.
                        // If resorting /reframing is required, call ReFrameAndReSort() afterwards.
                        bool bSortAndFrame = false;

                        // Only update beacons that have telemetry
                        if (devicePropertyUpdateEventArgs.UpdatedDeviceUID != null)
                        {
                            IDevice device = m_DeviceProvider.GetDevice(devicePropertyUpdateEventArgs.UpdatedDeviceUID);
                            IBeacon beacon = device as IBeacon;
                            IDeviceReferenceFrame devRF = m_ReferenceFrameManager.GetReferenceFrame(devicePropertyUpdateEventArgs.UpdatedDeviceUID) as IDeviceReferenceFrame;
                            // Non-beacon devices and devices without a device reference frame are
                            // skipped. There is no generation or telemetry check here; a beacon
                            // without a row simply matches no cell.
                            if (device == null || beacon == null || devRF == null)
                            {
                                continue;
                            }

                            if (devicePropertyUpdateEventArgs.UpdatedDeviceProperties != null)
                            {
                                BeaconProperties beaconProperties = devicePropertyUpdateEventArgs.UpdatedDeviceProperties as BeaconProperties;
                                // The address label comes from the reference frame, not from the
                                // properties, and it is read even when the address did not change.
                                string data = devRF.GetAddressLabel();
                                string typeString = Ixmebex.BeaconSetup.BeaconResources.GetBeaconTypeNameFromType(device.DeviceType);
                                // The BeaconType cell is written on every update that carries
                                // properties, whatever those properties flag as modified.
                                SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "BeaconType", typeString, ModificationState.Normal);

                                if (beaconProperties != null)
                                {
                                    // Check for addresss updates
                                    string currentSortColumnIdentifier = GetCurrentSortColumnIdentifier();
                                    if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.Address))
                                    {
                                        // The cell is written only when the beacon has an address,
                                        // but the resort check below runs either way.
                                        if (beacon.Address != null)
                                        {
                                            // Update table entry
                                            SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "Address", data, ModificationState.Normal);
                                        }

                                        // If we are currently sorting on this field, may need a resort.
                                        if (currentSortColumnIdentifier == "Address")
                                        {
                                            bSortAndFrame = true;
                                        }
                                    }

                                    // Check for time updates
                                    if (beaconProperties.ArePropertiesModified(BeaconPropertyModified.TimeFields))
                                    {
                                        // Each offset cell is written only when the new value is
                                        // not NaN, so a NaN leaves the old text in place. The
                                        // timestamp below is instead blanked when it holds
                                        // DateTime.MinValue.
                                        if (!double.IsNaN(beaconProperties.PreviousLocalTimeOffset))
                                        {
                                            // Local Time Offset Previous
                                            string formatString = GetNumberFormat(beaconProperties.PreviousLocalTimeOffset);
                                            SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "LocalTimeOffsetPrevious", beaconProperties.PreviousLocalTimeOffset.ToString(formatString), ModificationState.Normal);
                                        }

                                        if (!double.IsNaN(beaconProperties.CurrentLocalTimeOffset))
                                        {
                                            // Local Time Offset Current
                                            string formatString = GetNumberFormat(beaconProperties.CurrentLocalTimeOffset);
                                            SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "LocalTimeOffsetCurrent", beaconProperties.CurrentLocalTimeOffset.ToString(formatString), ModificationState.Normal);
                                        }

                                        if (!double.IsNaN(beaconProperties.PreviousRemoteTimeOffset))
                                        {
                                            // Remote Time Offset Previous
                                            string formatString = GetNumberFormat(beaconProperties.PreviousRemoteTimeOffset);
                                            SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "RemoteTimeOffsetPrevious", beaconProperties.PreviousRemoteTimeOffset.ToString(formatString), ModificationState.Normal);
                                        }

                                        if (!double.IsNaN(beaconProperties.CurrentRemoteTimeOffset))
                                        {
                                            // Remote Time Offset Current
                                            string formatString = GetNumberFormat(beaconProperties.CurrentRemoteTimeOffset);
                                            SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "RemoteTimeOffsetCurrent", beaconProperties.CurrentRemoteTimeOffset.ToString(formatString), ModificationState.Normal);
                                        }

                                        if (beaconProperties.LastTimeOffsetUpdate != DateTime.MinValue)
                                        {
                                            // Last Time Offset Update
                                            SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "LastTimeOffsetUpdate", beaconProperties.LastTimeOffsetUpdate.ToString("yyyy/MM/dd  HH:mm:ss"), ModificationState.Normal);
                                        }
                                        else
                                        {
                                            // Blanks the timestamp so that a reset to
                                            // DateTime.MinValue clears a date shown earlier.
                                            SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "LastTimeOffsetUpdate", string.Empty, ModificationState.Normal);
                                        }

                                        // Doppler Compensation
                                        SetCell(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "DopplerCompensation", beaconProperties.IsTimeOffsetDopplerCompensated, ModificationState.Normal);

                                        // Clear user modified state on Doppler Compensation. It may be shown as modified as "value entered" when manually checked
                                        // in this dialog. However once the actual instrument config file is changed by this tool it has been changed by the tool
                                        // and is no longer considered modified in a future dialog or on synchnronisation
                                        SetClearUserModified(devicePropertyUpdateEventArgs.UpdatedDeviceUID.Value, "DopplerCompensation");

                                        // If we are currently sorting on this field, may need a resort.
                                        if (currentSortColumnIdentifier == "LocalTimeOffsetPrevious" || currentSortColumnIdentifier == "LocalTimeOffsetCurrent" || currentSortColumnIdentifier == "RemoteTimeOffsetPrevious" || currentSortColumnIdentifier == "RemoteTimeOffsetCurrent" || currentSortColumnIdentifier == "LastTimeOffsetUpdate" || currentSortColumnIdentifier == "DopplerCompensation")
                                        {
                                            // A change to any time or Doppler column that is being
                                            // used for sorting can move the row, so the table is
                                            // resorted.
                                            bSortAndFrame = true;
                                        }
                                    }
                                }
                            }
                        }

                        // Should we resort and reframe the table and diagram?
                        if (bSortAndFrame == true)
                        {
                            // The resort runs once per argument that needs it, so a batch can
                            // resort several times.
                            ReFrameAndReSort();
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc);
                    }
                }
            }), System.Windows.Threading.DispatcherPriority.Render, sender, eaList);
        }

        /// <summary>
        /// Queues one dispatcher call per argument. Only name changes to beacon reference frames
        /// are handled, and they rewrite the Prefix cell; any other change is ignored.
        /// </summary>
        private void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                Dispatcher.BeginInvoke((Action<object, EventArgs>)((s, e) =>
                {
                    try
                    {
                        bool bSortAndFrame = false;

                        // Unlike the delete handler, this reads the argument passed in through the
                        // lambda's e parameter.
                        ReferenceFrameChangedEventArgs referenceFrameChangedEventArgs = e as ReferenceFrameChangedEventArgs;
                        if (referenceFrameChangedEventArgs == null || m_ReferenceFrameManager == null || m_DeviceProvider == null)
                        {
                            return;
                        }

                        // The frame is looked up again when the work runs, so a frame deleted in
                        // the meantime is skipped.
                        IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(referenceFrameChangedEventArgs.UID);
                        if (referenceFrame == null)
                        {
                            return;
                        }

                        // Check if its a beacon change that we are interested in
                        if (referenceFrameChangedEventArgs.UID as BeaconDeviceUID != null)
                        {
                            // Check sort parameters to see if a resort will be required.
                            string currentSortColumnIdentifier = GetCurrentSortColumnIdentifier();

                            // Check for name change
                            if ((referenceFrameChangedEventArgs.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                            {
                                // ModifiedField is tested as bit flags, so a change that also
                                // touches other members still counts as a name change here.
                                IDeviceReferenceFrame devRF = referenceFrame as IDeviceReferenceFrame;
                                if (devRF != null)
                                {
                                    // Update table entry
                                    SetCell(referenceFrame.GetUID().Value, "Prefix", devRF.GetBeaconPrefix(), ModificationState.Normal);

                                    // If we are currently sorting on this field, may need a resort
                                    if (currentSortColumnIdentifier == "Prefix")
                                    {
                                        // The prefix has changed, so rows sorted by prefix may now
                                        // be out of order.
                                        bSortAndFrame = true;
                                    }
                                }
                            }
                        }

                        // Should we resort and reframe the table and diagram?
                        if (bSortAndFrame == true)
                        {
                            // Reached only when the Prefix cell changed while the table is sorted
                            // on it.
                            ReFrameAndReSort();
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc);
                    }
                }), System.Windows.Threading.DispatcherPriority.Render, sender, ea);
            }
        }

        /// <summary>
        /// Works like the synchronise button: it takes the same master check, the same row
        /// filtering and the same busy-beacon messages. The difference is that the background task
        /// calls GetTimeOffsets to read the offsets rather than set them.
        /// </summary>
        private void m_GetTimeOffsetButton_Click(object sender, EventArgs e)
        {
            // Warn user if this instance is not the master
            if (!Redundancy.IsMaster)
            {
                WpfTableHelper.ShowNotMasterWarningMessage(this);
                return;
            }

            if (m_ReferenceFrameManager == null || m_DeviceProvider == null || m_UserTransactionLog == null)
            {
                return;
            }

            try
            {
                m_UserTransactionLog.LogUserTransaction("Remote Instrument Synchronisation Tool : Get time offset button pressed");

                //Update button changes back onto beacon
                List<DataRowState> selectedRows = GetAllSelectedRows();
                // Keys are the beacons' device interfaces and values are the rows' Doppler check
                // states. A key that is already present makes Add throw, and that row's catch logs
                // the error and skips it.
                Dictionary<IType4Device, bool> beaconsToGetOffset = new Dictionary<IType4Device, bool>();
                foreach (DataRowState selRow in selectedRows)
                {
                    try
                    {
                        // The row id is the beacon UID's Value, as set by AddBeacon.
                        BeaconDeviceUID id = new BeaconDeviceUID(selRow.ID);
                        var device = m_DeviceProvider.GetDevice(id);
                        IBeacon beacon = device as IBeacon;
                        if (beacon != null)
                        {
                            IReferenceFrame beaconRef = m_ReferenceFrameManager.GetReferenceFrame(id);
                            if (beaconRef != null)
                            {
                                // Check if beacon currently performing a blocking transaction
                                string beaconName = beaconRef.GetName();
                                // Busy beacons are reported one at a time and left out, while the
                                // others are still queried.
                                if (device.InBlockingTransaction())
                                {
                                    WpfTableHelper.ShowMessage(beaconName + " is busy.\r\n\r\nCannot get time offset from this beacon until the current operation has finished.", this);
                                    m_UserTransactionLog.LogUserTransaction("Remote Instrument Synchronisation Tool : Cannot process command on " + beaconName + " until current blocking operation has finished");
                                }
                                else if (beacon.TelemetryTransceiver != null)
                                {
                                    // Need to create transceiver type4Device BEFORE the itemFileManagerDevice.
                                    IType4Device type4Transceiver = beacon.TelemetryTransceiver.GetType4DeviceInterface();
                                    IType4Device type4Device = beacon.GetType4DeviceInterface();

                                    // A beacon missing either interface is skipped without a
                                    // message.
                                    if (type4Transceiver != null && type4Device != null)
                                    {
                                        // Create additions/deletions lists for this beacon
                                        beaconsToGetOffset.Add(type4Device, RowHasDopplerCompensationChecked(selRow));
                                        m_UserTransactionLog.LogUserTransaction("Remote Instrument Synchronisation Tool : Getting " + beaconName + " time offset");
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        WindowsEvent.Log(exc);
                    }
                }

                // Get time
                if (m_InstrumentTimeSyncTool != null)
                {
                    // Runs on the thread pool, and this method returns before the query finishes.
                    new Task(() => { m_InstrumentTimeSyncTool.GetTimeOffsets(beaconsToGetOffset); }).Start();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
        #endregion

        #region Dodgy
        /// <summary>
        /// Clears the user-modified flag on the first cell found for this row and column in any
        /// table. It does nothing when no table has that cell and logs any error.
        /// </summary>
        private void SetClearUserModified(long id, string columnIdentifier)
        {
            try
            {
                DataCellState cell = GetCell(id, columnIdentifier);
                if (cell != null)
                {
                    cell.ClearUserModified();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
        #endregion Dodgy

        #region Utilities

        /// <summary>
        /// InitializeComponent creates m_ScrollingTreeViewMain from the markup, and CreateTree then
        /// builds the empty table. The table therefore exists before Subscribe fills it.
        /// </summary>
        public WpfRemoteInstrumentSync()
        {
            InitializeComponent();
            CreateTree();
        }

        /// <summary>
        /// Adds a single top-level tree item holding one child, and that child holds the only
        /// WpfTable, which starts sorted on Address. Every other method finds this table by
        /// searching the tree. Errors are logged, and in that case the control can end up with no
        /// table at all.
        /// </summary>
        private void CreateTree()
        {
            try
            {
                // Table definition file
                string tableDefinitionFile = "InstrumentSynchTableDefinition.xml";

                // Add a single branch to the tree for the synchronisable beacons
                if (m_ScrollingTreeViewMain == null)
                {
                    return;
                }

                TreeView treeView = m_ScrollingTreeViewMain.TreeView;

                // "Synchronisable Beacons"
                CustomTreeViewItem beaconTreeViewItem = new CustomTreeViewItem();
                beaconTreeViewItem.Foreground = Brushes.SteelBlue;
                // This value is what the tree's ascending SortField description, added on each
                // rebuild, uses to order this top-level item.
                beaconTreeViewItem.SortField = "! Mobile";
                Label label = new Label();
                label.Content = "Synchronisable Beacons";
                label.Foreground = Brushes.SteelBlue;
                beaconTreeViewItem.Header = label;

                treeView.Items.Add(beaconTreeViewItem);

                // Add a sub tree item to hold the table
                TreeViewItem beaconSubTreeItem = new TreeViewItem();
                beaconSubTreeItem.Foreground = Brushes.SteelBlue;

                WpfTable beaconTable = new WpfTable();
                beaconTable.TabID = 1;
                // Column definitions are loaded from a resource in this assembly. The nine cells
                // built in AddBeacon and every column identifier passed to SetCell have to match
                // this file.
                beaconTable.HeaderUri = "pack://application:,,,/WpfRemoteInstrumentSync;component/Tables/" + tableDefinitionFile;
                beaconTable.SnapsToDevicePixels = true;
                // Only the column-sort-changed callback is supplied; every other callback slot is
                // null.
                beaconTable.Subscribe(null, null, null, null, null, null, ColumnSortChangedHandler, null, null, null, null, null, null);

                // Shift all rows left by 15 pixels
                Grid grid = new Grid();
                // The negative left margin cancels the indent the child tree item would otherwise
                // add.
                grid.Margin = new Thickness(-15, 0, 0, 0);
                grid.Children.Add(beaconTable);
                beaconSubTreeItem.Header = grid;

                // Sort column
                beaconTable.SortOnField("Address");

                // Add the table to the sub tree
                beaconTreeViewItem.Items.Add(beaconSubTreeItem);

                // Expands the branch so that the table is visible at start, then refreshes the
                // items so that the tree picks up the added children.
                beaconTreeViewItem.IsExpanded = true;
                treeView.Items.Refresh();
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// When one table is resorted, reorders every other table in the same category to match its
        /// row order and redraws their frame bars. While the tree holds only the table CreateTree
        /// adds, no other table matches and the loop does nothing.
        /// </summary>
        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<long /*row id*/, int /*row index*/> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
        {
            try
            {
                // Ensure all other tables have the same row order also.
                foreach (WpfTable table in GetWpfTables())
                {
                    // Column sorting changed in Table A
                    // Re-sort Table B (only), to match so user knows the rows on this table correspond to the rows on Table A
                    if (table != sourceTable && table.Category == sourceTable.Category)
                    {
                        table.SortRowsToMatch(rowIDtoRowIndexDictionary, sortColumnIdentifier, sortDirection);

                        // Frame range bars 
                        table.UpdateFrameVisual();
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Searches the tree again and returns a new list on every call. When the tree view is
        /// missing or the search fails, it returns an empty list, so the callers' loops run zero
        /// times.
        /// </summary>
        private List<WpfTable> GetWpfTables()
        {
            List<WpfTable> tableList = new List<WpfTable>();
            try
            {
                ScrollingTreeView treeView = m_ScrollingTreeViewMain;
                if (treeView != null)
                {
                    TreeView tv = treeView.TreeView;
                    tableList.AddRange(WpfTableHelper.GetTablesInTree(tv));
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return tableList;
        }

        // Return a list of all the selected rows from each of the tables
        private List<DataRowState> GetAllSelectedRows()
        {
            // Gathers the rows table by table in tree order. If an error occurs, the rows
            // collected so far are still returned.
            List<DataRowState> selectedRows = new List<DataRowState>();

            try
            {
                foreach (WpfTable table in GetWpfTables())
                {
                    selectedRows.AddRange(table.GetSelectedRows());
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return selectedRows;
        }

        /// <summary>
        /// Has no catch of its own, so any exception goes to the caller. Each caller reaches it
        /// from a finally block inside a handler that logs the error.
        /// </summary>
        private void UpdateAllTableVisuals()
        {
            // Update the table visuals
            foreach (WpfTable wpfTable in GetWpfTables())
            {
                wpfTable.UpdateAllVisuals();
            }
        }

        /// <summary>
        /// Resorts and reframes every table, one after another. An exception stops the remaining
        /// tables and is logged.
        /// </summary>
        private void ReFrameAndReSort()
        {
            try
            {
                // Resort the data if required -> reframe and reposition x's
                foreach (WpfTable wpfTable in GetWpfTables())
                {
                    wpfTable.ReFrameAndReSortData();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Reads the check state currently shown in the table, which may be the operator's own
        /// edit. It returns false for a null row or a row without a DopplerCompensation cell.
        /// </summary>
        private bool RowHasDopplerCompensationChecked(DataRowState dataRowState)
        {
            // Initialise result of the check
            if (dataRowState == null)
            {
                return false;
            }
            bool result = false;

            // Check for Doppler Compensation enabled 
            DataCellState dopplerCompensationCell = dataRowState.GetCell("DopplerCompensation");
            if (dopplerCompensationCell != null)
            {
                result = dopplerCompensationCell.GetChecked();
            }

            return result;
        }

        /// <summary>
        /// Returns the first non-empty sort identifier found in tree order, or an empty string when
        /// no table is sorted. The empty string never equals a column name, so callers then skip
        /// the resort.
        /// </summary>
        private string GetCurrentSortColumnIdentifier()
        {
            // Establish what the current sort parameters are.
            // Use the first table for info since they will all be row aligned anyway.
            string sortIdentifier = string.Empty;

            try
            {
                foreach (WpfTable table in GetWpfTables())
                {
                    string /*identifier*/ p = table.GetCurrentSortColumnIdentifier();
                    if (!string.IsNullOrEmpty(p))
                    {
                        sortIdentifier = p;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return sortIdentifier;
        }

        /// <summary>
        /// Returns the cell from the first table that has this row and column, or null when no
        /// table has it or the search throws.
        /// </summary>
        public DataCellState GetCell(long id, string columnIdentifier)
        {
            DataCellState cell = null;

            try
            {
                List<WpfTable> tableList = GetWpfTables();
                for (int i = 0; i < tableList.Count; i++)
                {
                    DataCellState p = tableList[i].GetCell(id, columnIdentifier);
                    if (p != null)
                    {
                        cell = p;
                        break;
                    }
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return cell;
        }

        /// <summary>
        /// Writes data, modification state and optional tooltip to the cell when it exists. A
        /// missing row or column is a silent no-op, which is what lets updates for beacons without
        /// a row pass harmlessly.
        /// </summary>
        public void SetCell(long id, string columnIdentifier, object data, ModificationState requiredModification, string toolTipText = null)
        {
            try
            {
                DataCellState cell = GetCell(id, columnIdentifier);
                if (cell != null)
                {
                    cell.SetData(data, requiredModification, toolTipText);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// A bool argument resolves to this overload rather than the object one, because bool to
        /// bool is a better conversion than boxing to object. So the DopplerCompensation update
        /// sets the check state rather than cell data.
        /// </summary>
        public void SetCell(long id, string columnIdentifier, bool bChecked, ModificationState requiredModification)
        {
            try
            {
                DataCellState cell = GetCell(id, columnIdentifier);
                if (cell != null)
                {
                    cell.SetChecked(bChecked, requiredModification);
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
        #endregion

        #region Global
        /// <summary>
        /// Closes the window that hosts this control. When the control is not inside a window,
        /// GetWindow returns null and nothing is closed.
        /// </summary>
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Close Button pressed");

                Window parentWindow = Window.GetWindow(this);
                if (parentWindow != null)
                {
                    parentWindow.Close();
                }
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        /// <summary>
        /// Passes the host window, or null when the control is not inside a window, to
        /// WpfPrinting.PrintOrPNG. Any exception is logged.
        /// </summary>
        private void m_PrintButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Print Button pressed");
                WpfPrinting.PrintOrPNG(Window.GetWindow(this));
            }
            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }
        #endregion

    }
}
