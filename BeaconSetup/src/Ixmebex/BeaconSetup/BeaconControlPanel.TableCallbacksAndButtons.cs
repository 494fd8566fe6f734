/*
 * Decides, through callbacks from the beacon tables, whether a cell is read-only for the beacon's
 * current state and whether an edit must be blocked, and handles the panel buttons that open modal
 * tools, undo pending edits or send battery and link requests to the selected beacons. Most
 * handlers read the selection from the main tab and turn each row ID into a beacon UID. They then
 * look up the device and its reference frame through the shared device provider and reference
 * frame manager. Commands that reach beacons first check redundancy mastership, the UI lock or
 * remote control, and each action is written to the user transaction log. The host must call
 * UnSubscribe before dropping the panel, because that call detaches this panel's handlers from the
 * managers, the beacons and the static display-units event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

/* dotNET DLL Imports */
using IWandControls;
using DeviceInterfaces.Discovery;
using DeviceManager.Discovery;

/* Ixmebex DLL Imports */
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceInterfaces.IWand.Presenter;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.FilterMgr;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Scheduler;
using Ixmebex.TrackerObservations;
using Ixmebex.Tracking;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceInterfaces.IWand;
using Ixmebex.SystemManager;
using Ixmebex.UID;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// User control to display active WPF Beacon Table and Wind Label controls for beacons to calibrate, modify and tweak
    /// </summary>
    public partial class BeaconControlPanel : UserControl
    {
        #region UnSubscribe

        /// <summary>
        /// This is called externally from the client program to ensure there are no dangling callbacks to this object
        /// </summary>
        public void UnSubscribe()
        {
            // All removals share one try block, so an exception from any call skips every removal
            // after it, and the exception is only logged. The display-units event is static, so
            // until its handler is removed that event holds a reference to this panel. Removing a
            // freshly created delegate still works because C# delegates compare equal by target
            // and method.
            try
            {
                // Unsubscribe from Reference Frame changes
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameBulkAdded(ReferenceFrameBulkAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);

                // Unsubscribe from Observation Manager changes
                m_ObservationManager.UnSubscribeTo_NewRangeObservation(NewRangeObservationHandler);
                
                // Unsubscribe from Device Manager changes
                m_DeviceProvider.UnSubscribeTo_OperationalStatusChanged(OperationalStatusChangedHandler);
                m_DeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
                m_DeviceProvider.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReadyHandler);

                // Unsubscribe from beacon device observations
                foreach (IBeacon beaconDevice in m_DeviceProvider.GetDeviceListByType<IBeacon>())
                {
                    // Only beacons in the provider's list at the moment of this call are detached,
                    // each by the same DeviceObservationHandler method group.
                    ((IDevice)beaconDevice).UnSubscribeTo_DeviceObservations(DeviceObservationHandler);
                }

                // Unsubscribe from SchedulerConfig changes
                m_Scheduler.GetIFSchedulerConfig().UnSubscribeTo_SchedulerConfigChanged(SchedulerConfigChangedHandler);

                // Unsubscribe from Filter Manager changes
                m_FilterManager.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);

                // Unsubscribe from the main Frame of Reference controler
                m_MainUIHost.UnSubscribeTo_FrameOfReferenceSelectionChanged(FrameOfReferenceSelectionChanged);

                // The position-changed subscription is keyed on the current frame of reference, so
                // it can only be removed while that frame is known; when the field is null nothing
                // is removed for it.
                if (m_CurrentFrameOfReference != null)
                {
                    m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChangedHandler, null, m_CurrentFrameOfReference);
                }

                //  Remove Unit Convertor Changed Callback
                Ixmebex.UIControls.DisplayUnits.ChangedEvent -= new Ixmebex.UIControls.DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
            }
            catch (Exception ex)
            {
                // Failures are logged rather than rethrown, so the caller always gets control back
                // even when some handlers stay attached.
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region WpfTable Callback Handlers

        /// <summary>
        /// Callback to check if particular table cell is read only
        /// </summary>
        /// <param name="columnIdentifier"> Column of the table cell</param>
        /// <param name="id"> Row of the table cell</param>
        /// <returns>True if cell is read only</returns>
        private bool IsStateDependentReadOnlyHandler(string columnIdentifier, long id)
        {
            // Starts as editable; each listed column case overwrites it, and the default case
            // leaves any other column editable as far as this handler is concerned.
            bool bIsStateDependentReadOnly = false;

            // Calibration Cells
            switch (columnIdentifier)
            {
                // Position cells are editable only when the row's frame exists, has a parent, that
                // parent is an array frame, and the frame reports Calibrated. For example, a
                // calibrated beacon under an array gives false (editable), while an uncalibrated
                // beacon under an array, a beacon under any other kind of parent, a beacon with no
                // parent, or an ID with no frame all give true.
                case "Eastings":
                case "Northings":
                case "Depth":
                {
                    // The row ID is used directly as the beacon UID value, so the frame lookup
                    // needs no other mapping.
                    BeaconDeviceUID uid = new BeaconDeviceUID(id);
                    IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);

                    // Context object other than fixed beacon or array, take control if required
                    if (frame != null)
                    {
                        ReferenceFrameUID parentUID = frame.GetParentUID();
                        if (parentUID != null)
                        {
                            if (parentUID is ArrayReferenceFrameUID)
                            {
                                if (frame.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrated)
                                {
                                    bIsStateDependentReadOnly = false; // Editable
                                }
                                else
                                {
                                    bIsStateDependentReadOnly = true; // Readonly
                                }
                            }
                            else
                            {
                                bIsStateDependentReadOnly = true;
                            }
                        }
                        else
                        {
                            bIsStateDependentReadOnly = true;
                        }
                    }
                    else
                    {
                        bIsStateDependentReadOnly = true;
                    }
                }
                break;
                // Manual depth is editable only when the same beacon's SensorDepthAiding cell on
                // the sensors configuration tab holds a NameUIDPair whose UID is the manual depth
                // UID. Any other choice, cell data of another type, or a missing frame makes it
                // read-only.
                case "SensorManualDepth":
                {

                    BeaconDeviceUID uid = new BeaconDeviceUID(id);
                    IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (frame != null)
                    {
                        // The sensors tab row is found by the frame's own UID value, so the cell
                        // read belongs to the frame the manager returned.
                        NameUIDPair sensorDepthAiding = GetCell(BeaconTab.SensorsConfig, frame.GetUID().Value, "SensorDepthAiding").GetData() as NameUIDPair;

                        if (sensorDepthAiding != null && sensorDepthAiding.UID == DepthDeviceUID.Manual)
                        {
                            //case where beacon is manual depth and sensor aiding is enabled
                            bIsStateDependentReadOnly = false;
                        }
                        else
                        {
                            bIsStateDependentReadOnly = true;
                        }
                    }
                    else
                    {
                        bIsStateDependentReadOnly = true;
                    }
                }
                break;
                // The depth offset is read-only when the beacon style cell on the sensors
                // configuration tab holds the Standard style ID, and editable for every other
                // style; with no frame it is read-only.
                case "SensorDepthOffset":
                {

                    BeaconDeviceUID uid = new BeaconDeviceUID(id);
                    IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                    if (frame != null)
                    {
                        // The style cell's data is cast to NameIDPair and its ID compared with the
                        // Standard beacon style converted to int.
                        if ((GetCell(BeaconTab.SensorsConfig, frame.GetUID().Value, "SensorBeaconStyle").GetData() as NameIDPair).ID == (int)BeaconStyle.Standard)
                        {
                            //case where the beacon style is monitor
                            bIsStateDependentReadOnly = true;
                        }
                        else
                        {
                            bIsStateDependentReadOnly = false;
                        }
                    }
                    else
                    {
                        bIsStateDependentReadOnly = true;
                    }
                }
                break;
                default:
                    bIsStateDependentReadOnly = false;
                    break;
            }

            // The result is worked out afresh on every call from the current frame and cell data,
            // so a change in calibration state or sensor settings shows the next time the table
            // asks.
            return bIsStateDependentReadOnly;
        }

        /// <summary>
        /// Callback to check if particular table cell is locked
        /// </summary>
        /// <param name="columnIdentifier">Column of the table cell</param>
        /// <param name="id"> Row of the table cell</param>
        /// <returns>True if cell is locked</returns>
        private bool IsUILockedHandler(string columnIdentifier, long id)
        {
            // The column-wide lock check runs first; when it reports locked, the lock message is
            // shown and true is returned without the interrogate channel checks below.
            bool bIsUILocked = IsUILockedForColumn(columnIdentifier);
            if (bIsUILocked)
            {
                // Echo and explain locking
                WpfMessage.ShowDialog(SystemManager.UILockState.GetLockMessage(), WpfMessageBoxStyle.MSGBOX_OKCANCEL, Window.GetWindow(this), true);
            }
            // There is a specific case where we need to lock an individual behaviour of a column
            // of only read-only for some of the selected rows (Interrogate Channel cell)
            else if (columnIdentifier == "InterrogateChannel")
            {
                // The channel checks run only for a cell that is both enabled and visible;
                // otherwise the handler returns the column lock result, which is false on this
                // path.
                DataCellState value = GetCell(BeaconTab.Main, id, columnIdentifier);
                if (value.IsEnabled && value.IsVisible)
                {
                    BeaconDeviceUID beaconUID = new BeaconDeviceUID(id);
                    IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
                    // The properties copy is cast to BeaconProperties and handed to
                    // GetChannelFromBeaconProperties to find the channel of the clicked row.
                    BeaconProperties properties = m_DeviceProvider.GetDevice(beaconUID).GetPropertiesCopy() as BeaconProperties;

                    // Get the channel of the clicked beacon
                    IChannel thisChannel = GetChannelFromBeaconProperties(properties);

                    // Get a collection of channels of the selected beacons
                    List<IChannel> channelList = GetChannelsOfSelectedBeacons();

                    // Now check the validity of the current selection
                    bool bValidSelection = true;
                    string sInvalidMessage = string.Empty;
                    // Each selected beacon's channel is compared with the clicked one. A clash
                    // needs both channels to be of the same special kind, Quickset or the HPR
                    // interrogate channel interface, and to differ after casting to Channel. For
                    // example, clicking a Quickset cell while another selected beacon uses a
                    // different Quickset channel locks the cell; if all selected beacons share the
                    // clicked channel, or the others use ordinary channels, the edit goes ahead.
                    foreach (IChannel channel in channelList)
                    {
                        // See if it's a Quickset
                        if ((thisChannel is IQuickSetChannel)
                            && (channel is IQuickSetChannel)
                            && ((Channel)channel != (Channel)thisChannel))
                        {
                            sInvalidMessage = "You cannot modify more than one Quickset Interrogate Channel.\r\n\r\n" +
                                              "Either the interrogate cell you clicked on is a Quickset, or one of the other selected beacons is a Quickset.\r\n" +
                                              "De-select all beacons in the table and try again";
                            bValidSelection = false;
                            // The first clash ends the loop, so only one message is prepared even
                            // when several selected beacons clash.
                            break;
                        }
                            // Now for HPRs
                        else if ((thisChannel is IHPR400InterrogateChannel)
                                 && (channel is IHPR400InterrogateChannel)
                                 && ((Channel)channel != (Channel)thisChannel))
                        {
                            sInvalidMessage = "You cannot modify more than one HPR Interrogate Channel.\r\n\r\n" +
                                              "Either the interrogate cell you clicked on is a HPR, or one of the other selected beacons is a HPR.\r\n" +
                                              "De-select all beacons in the table and try again";
                            bValidSelection = false;
                            break;
                        }
                    }

                    // Inform user why the cell is locked
                    if (!bValidSelection)
                    {
                        // After the user is told why, the handler returns true for this cell just
                        // as for a column lock.
                        WpfMessage.ShowDialog(sInvalidMessage, WpfMessageBoxStyle.MSGBOX_OKCANCEL, Window.GetWindow(this), true);
                        bIsUILocked = true;
                    }
                }
            }

            return bIsUILocked;
        }

        /// <summary>
        /// Beacon Control Panel Combobox Enumeration Handler
        /// </summary>
        /// <returns>List of the combo boxes to enumerate</returns>
        private List<string> SelectorComboBoxEnumerationHandler()
        {
            // A new empty list is built on each call, so a caller that changes the list does not
            // affect later calls.
            List<string> EnumerationList = new List<string>();

            // No extra timing selector combo-boxes in this instance

            return EnumerationList;
        }

        #endregion

        #region Button Click Events

        /// <summary>
        /// Deselect all selected rows in all tables
        /// </summary>
        private void DeselectAllRows()
        {
            // Walks every table from GetWpfTables; an exception from one table stops the remaining
            // tables and is only logged.
            try
            {
                List<WpfTable> tableList = GetWpfTables();
                foreach (WpfTable table in tableList)
                {
                    table.DeselectAllRows();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Force all tables to cancel any cell edit.
        /// </summary>
        private void ForceChangeFocus()
        {
            // Used before undo so no cell is left in edit mode while the tables revert; as in
            // DeselectAllRows, one failing table stops the loop and the error is only logged.
            try
            {
                List<WpfTable> tableList = GetWpfTables();
                foreach (WpfTable table in tableList)
                {
                    table.ForceChangeFocus();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void m_TerminologyButton_Click(object sender, EventArgs e)
        {
            m_UserTransactionLog.LogUserTransaction("Beacon Table : Terminology Button pressed.");

            // Only one terminology window exists at a time: the field holds the open window and
            // the Closed handler clears it, so a click while it is open activates the existing
            // window and a click after closing builds a new one.
            if (m_TerminologyWindow == null)
            {
                m_TerminologyWindow = new TerminologyWindow();
                m_TerminologyWindow.Closed += new EventHandler(m_TerminologyWindow_Closed);
                m_TerminologyWindow.Show();
            }
            else
            {
                m_TerminologyWindow.Activate();

            }
        }

        private void m_TerminologyWindow_Closed(object sender, EventArgs e)
        {
            // Clearing the field here is what lets the next click open a new window instead of
            // calling into a closed one.
            m_TerminologyWindow = null;
        }

        private void m_UndoChangesButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Undo Button pressed. Orange changes reverted");

                // Force focus to drop
                ForceChangeFocus();
                List<WpfTable> tableList = GetWpfTables();

                // Undo changes for each table in turn
                bool noChangesToUndo = true;
                foreach (WpfTable table in tableList)
                {
                    // Each table is always asked to undo, because the & operator on bools does not
                    // short-circuit; the flag stays true only while every UndoChanges call returns
                    // true. For example, two tables returning true and false leave the flag false.
                    noChangesToUndo &= table.UndoChanges();
                }

                // Disable buttons after change
                m_UndoChangesButton.IsEnabled = false;
                // Undo is disabled after any undo, while Apply is enabled only when at least one
                // table's UndoChanges returned false.
                m_ApplyChangesButton.IsEnabled = !noChangesToUndo;

                // Clear the list we are maintaining that allows us to undo our changes in the nav int reply table
                m_LastUserModifiedInterrogateReplyList.Clear();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void InvokeBeaconWizard(ReferenceFrameUID suggestedParentUID)
        {
            // Public entry for hosts that want the wizard to start with a proposed parent frame;
            // the Add Beacons button calls the same method with null.
            InvokeAddBeaconWizard(suggestedParentUID);
        }

        /// <summary>
        /// User button click event to invoke add new beacon wizard in order to add CTD's or command only beacons
        /// </summary>
        /// <param name="sender">Object that sent the event</param>
        /// <param name="e">Event data</param>
        private void m_AddBeaconsButton_Click(object sender, EventArgs e)
        {
            // Null means the wizard is given no proposed parent frame.
            InvokeAddBeaconWizard(null);
        }

        /// <summary>
        /// Invokes the AddBeaconWizard process and UI
        /// </summary>
        /// <param name="suggestedParent"></param>
        private void InvokeAddBeaconWizard(ReferenceFrameUID suggestedParent)
        {
            // Remote control is checked before the UI lock, so when both apply only the remote
            // control message is shown and the wizard does not open.
            if (IsRemoteControlEnabled())
            {
                WpfMessage.ShowDialog("This function is not available when Remote Control is enabled.\r\n\r\n" +
                                 "To disable Remote Control, go to the Remote Control page in the \r\n System Setup dialog, un-tick the Enable checkbox and press Apply.",
                                 WpfMessageBoxStyle.MSGBOX_OKCANCEL, Window.GetWindow(this), true);
            }
            else if (SystemManager.UILockState.IsUILocked())
            {
                UILockedWarningMessage(SystemManager.UILockState.GetLockMessage());
            }
            else
            {
                try
                {                    
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Add Beacons Button pressed");
                    
                    // The wizard gets the shared frame manager, device provider and log; it is
                    // owned by this panel's window and ShowDialog blocks until it closes.
                    Window AddBeaconVizardForm = new AddBeaconWizard(m_ReferenceFrameManager,
                                                                     m_DeviceProvider,
                                                                     m_UserTransactionLog,
                                                                     suggestedParent);

                    AddBeaconVizardForm.Owner = Window.GetWindow(this);
                    AddBeaconVizardForm.ShowDialog();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// iWAND button
        /// Open wand form and connect to presenter
        /// </summary>
        private void m_iWandButton_Click(object sender, EventArgs e)
        {
            // The UI lock is checked first, then the product settings check; the tool opens only
            // when neither applies.
            if (SystemManager.UILockState.IsUILocked())
            {
                UILockedWarningMessage(SystemManager.UILockState.GetLockMessage());
            }
            else if (ProductSettings.IsRanger2MiniHF())
            {
                WpfMessage.ShowDialog("This feature is not supported by " + ProductSettings.Name, WpfMessageBoxStyle.MSGBOX_OKCANCEL, Window.GetWindow(this), true);
            }
            else
            {
                try
                {
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : iWAND Button pressed.");

                    // The window is owned by this panel's window and given the log before the
                    // presenter, built on the shared device provider and frame manager, connects
                    // to its view; ShowDialog then blocks until the tool closes.
                    iWANDToolWindow iWandForm = new iWANDToolWindow();
                    iWandForm.Owner = Window.GetWindow(this);
                    iWandForm.Initialize(m_UserTransactionLog);

                    // Create iWAND presenter and connect to form.
                    IWandPresenter wandPresenter = new IWandPresenter(m_DeviceProvider, m_ReferenceFrameManager);
                    wandPresenter.ConnectView(iWandForm.WpfiWANDView, true);

                    // Show the form.
                    iWandForm.ShowDialog();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        // Start Auto-Discovery
        private void m_DiscoveryButton_Click(object sender, EventArgs e)
        {
            // Discovery needs an unlocked UI, a 6G transceiver in the job and a product that
            // supports the feature. The inner check tests the product first, so on an unsupported
            // product the not-supported message is shown instead of the transceiver warning.
            if (SystemManager.UILockState.IsUILocked())
            {
                UILockedWarningMessage(SystemManager.UILockState.GetLockMessage());
            }
            else if (!Is6GTransceiverInJob() || ProductSettings.IsRanger2MiniHF())
            {
                if (ProductSettings.IsRanger2MiniHF())
                {
                    WpfMessage.ShowDialog("This feature is not supported by " + ProductSettings.Name, WpfMessageBoxStyle.MSGBOX_OKCANCEL, Window.GetWindow(this), true);
                }
                else
                {
                    // Warn the User of the Environment
                    ShowNo6GTransceiverWarningMessage();
                }
            }
            else
            {
                try
                {
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Auto-Discovery Button pressed.");

                    // Same order as the tool above: owner, log, presenter connected to the view,
                    // then a modal ShowDialog.
                    BeaconDiscoveryToolWindow discoveryForm = new BeaconDiscoveryToolWindow();
                    discoveryForm.Owner = Window.GetWindow(this);
                    discoveryForm.Initialize(m_UserTransactionLog);

                    // Create and start Discovery Presenter
                    DiscoveryPresenter discoveryPresenter = new DiscoveryPresenter(m_DeviceProvider, m_ReferenceFrameManager);
                    discoveryPresenter.ConnectView(discoveryForm.WpfBeaconDiscoveryView, true);

                    discoveryForm.ShowDialog();
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        private void m_SynchroniseButton_Click(object sender, EventArgs e)
        {
            try
            {
                // The three time sync values are copied into the window and written back only when
                // ShowDialog returns true; ShowDialog returns a nullable bool, so false or null
                // leaves the scheduler configuration unchanged.
                ISchedulerConfig schedulerConfig = m_Scheduler.GetIFSchedulerConfig();

                AcousticTimeSyncWindow form = new AcousticTimeSyncWindow();
                form.TimeSyncWindowSeconds = schedulerConfig.TimeSyncWindowSeconds;
                form.TimeSyncWindowOffsetSeconds = schedulerConfig.TimeSyncWindowOffsetSeconds;
                form.IsTimeSynchronised = schedulerConfig.IsTimeSynchronised;
                form.UserTransactionLog = m_UserTransactionLog;

                m_UserTransactionLog.LogUserTransaction("Beacon Table : Synchronise Button pressed");

                if (form.ShowDialog() == true)
                {
                    schedulerConfig.TimeSyncWindowSeconds = form.TimeSyncWindowSeconds;
                    schedulerConfig.TimeSyncWindowOffsetSeconds = form.TimeSyncWindowOffsetSeconds;
                    schedulerConfig.IsTimeSynchronised = form.IsTimeSynchronised;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns false as soon as one selected beacon has compatible telemetry, is a PGT while
        /// PGTs count, or has device type WSM6Plus; an empty selection returns true. Both status
        /// buttons pass false, so for them a PGT alone does not count as having telemetry.
        /// </summary>
        private bool AllSelectedBeaconsDontHaveTelemetry(bool bCountPGTsAsHavingTelemetry = true)
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            bool allDontHaveTelemetry = true;
            foreach (DataRowState dataRowState in selectedRows)
            {
                BeaconDeviceUID beaconUID = new BeaconDeviceUID(dataRowState.ID);
                IDevice device = m_DeviceProvider.GetDevice(beaconUID);
                IBeacon beacon = device as IBeacon;
                // A device whose properties are not HPRProperties gives null here, which simply
                // skips the PGT test.
                HPRProperties hprProperties = device.GetPropertiesCopy() as HPRProperties;

                bool bTreatPGTasHavingTelemetry = false;
                if (bCountPGTsAsHavingTelemetry && (hprProperties != null) && hprProperties.IsPGT)
                {
                    bTreatPGTasHavingTelemetry = true;
                }

                if (IsCompatibleTelemetryPossible(beacon) || bTreatPGTasHavingTelemetry || (device.DeviceType == typeof(WSM6Plus)))
                {
                    allDontHaveTelemetry = false;
                    break;
                }
            }

            return allDontHaveTelemetry;
        }

        /// <summary>
        /// Returns false on the first selected device whose properties are BeaconProperties with
        /// Enabled set; devices with other property types never make it false, and an empty
        /// selection gives true.
        /// </summary>
        private bool AllSelectedBeaconsAreDisabled()
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            bool allDisabled = true;
            foreach (DataRowState dataRowState in selectedRows)
            {
                BeaconDeviceUID beaconUID = new BeaconDeviceUID(dataRowState.ID);
                BeaconProperties beaconProperties = m_DeviceProvider.GetDevice(beaconUID).GetPropertiesCopy() as BeaconProperties;
                if (beaconProperties != null && beaconProperties.Enabled)
                {
                    allDisabled = false;
                    break;
                }
            }

            return allDisabled;
        }

        /// <summary>
        /// Rows whose device is not an IBeacon or has no current settings are skipped, so they
        /// never make the result false; the first beacon with a telemetry speed other than TS_9Bit
        /// does. An empty selection gives true.
        /// </summary>
        private bool AllSelectedRowsAreOnTS9()
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            bool allAreOnTS9 = true;
            foreach (DataRowState dataRowState in selectedRows)
            {
                BeaconDeviceUID beaconUID = new BeaconDeviceUID(dataRowState.ID);
                IDevice device = m_DeviceProvider.GetDevice(beaconUID);
                IBeacon beacon = device as IBeacon;
                DeviceProperties deviceProperties = device.GetPropertiesCopy();

                if (beacon != null && beacon.GetCurrentSettings() != null)
                {
                    if (beacon.GetCurrentSettings().TransmitTelemetrySpeed != Transmit_Telemetry.TS9_TELEMETRY)
                    {
                        allAreOnTS9 = false;
                        break;
                    }
                }
            }

            return allAreOnTS9;
        }

        /// <summary>
        /// A row with no SkipTelemetry cell, or whose cell is hidden, counts as unchecked whatever
        /// the check box holds.
        /// </summary>
        private bool RowHasSkipTelemetryChecked(DataRowState dataRowState)
        {
            bool bChecked = false;
            DataCellState skipTelemetryCell = dataRowState.GetCell("SkipTelemetry");
            if (skipTelemetryCell != null)  // This is the case when a new Transceiver is detected from the Tracking in conjunction with the Remote Control
            {
                if (skipTelemetryCell.IsVisible)
                {
                    bChecked = skipTelemetryCell.GetChecked();
                }
            }
            return bChecked;
        }

        /// <summary>
        /// Stops at the first selected row that is not checked; with no selected rows the result is
        /// true.
        /// </summary>
        private bool AllSelectedRowsHaveSkipTelemetrySet()
        {
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            bool bAllChecked = true;

            foreach (DataRowState dataRowState in selectedRows)
            {
                if (!RowHasSkipTelemetryChecked(dataRowState))
                {
                    bAllChecked = false;
                    break;
                }
            }

            return bAllChecked;
        }

        /// <summary>
        /// Returns false on the first selected device whose type is none of the eight listed types,
        /// and true when all of them match or nothing is selected. For example, a selection of one
        /// WSM and one device of an unlisted type gives false.
        /// </summary>
        private bool AllSelectedRowsAre_WSM_WSM6_HPR_Nano_AODC_SST_OBC_LRT()
        {
            // All selected devices are not capable of returning NAVCube telemetry data
            List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
            bool bAllAre_Incapable_Beacons = true;

            foreach (DataRowState dataRowState in selectedRows)
            {
                BeaconDeviceUID uid = new BeaconDeviceUID(dataRowState.ID);
                IDevice device = m_DeviceProvider.GetDevice(uid);
                Type deviceType = device.DeviceType;

                // LRT has no GET telemetry either
                if ((deviceType != typeof(WSM)) && (deviceType != typeof(WSM6)) &&
                    (deviceType != typeof(HPR)) &&
                    (deviceType != typeof(NanoResponder)) &&
                    (deviceType != typeof(AODC)) &&
                    (deviceType != typeof(SST)) &&
                    (deviceType != typeof(OBC)) &&
                    (deviceType != typeof(LRT)))
                {
                    bAllAre_Incapable_Beacons = false;
                    break;
                }
            }

            return bAllAre_Incapable_Beacons;
        }

        // "Get Battery"
        private void m_GetBatteryButton_Click(object sender, EventArgs e)
        {
            // Beacon commands are sent only from the master system; otherwise just the not-master
            // warning is shown.
            if (!SystemManager.Redundancy.IsMaster)
            {
                WpfTableHelper.ShowNotMasterWarningMessage(this);
            }
            else
            {
                try
                {
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Get Battery Button pressed");

                    // The whole request is refused when no selected beacon has compatible
                    // telemetry, PGTs not counted, or when every selected device is one of the
                    // listed types. Both checks return true on an empty selection, so pressing
                    // with nothing selected shows the incompatible telemetry message.
                    if (AllSelectedBeaconsDontHaveTelemetry(false) || AllSelectedRowsAre_WSM_WSM6_HPR_Nano_AODC_SST_OBC_LRT())
                    {
                        ShowIncompatibleTelemetryMessage_NoOperationDone();
                        m_UserTransactionLog.LogUserTransaction("Beacon Table : Get battery status not done because no selected beacons have telemetry");
                    }
                    else
                    {
                        List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
                        List<string> dontHaveTelemetryBeacons = new List<string>();
                        // Each row is handled on its own: a busy device gets its own message and
                        // log entry and is skipped, a device that is not an IBeacon is skipped
                        // silently, and a beacon without compatible telemetry is collected by name
                        // for one summary message.
                        foreach (DataRowState dataRowState in selectedRows)
                        {
                            BeaconDeviceUID uid = new BeaconDeviceUID(dataRowState.ID);
                            IDevice device = m_DeviceProvider.GetDevice(uid);
                            IBeacon beacon = device as IBeacon;
                            IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                            string deviceName = frame.GetName();

                            // The busy check comes before the IBeacon cast, so a busy device is
                            // reported even when it is not an IBeacon.
                            if (device.InBlockingTransaction())
                            {
                                WpfTableHelper.ShowMessage(deviceName + " is busy.\r\n\r\n" +
                                            "Cannot get battery status from this beacon until the current operation has finished.", this);

                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + deviceName + " until current blocking operation has finished");
                            }
                            else if (beacon != null)
                            {
                                if (IsCompatibleTelemetryPossible(beacon))
                                {
                                    beacon.GetBatteryStatus(true);

                                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Getting " + deviceName + " battery status");
                                }
                                else
                                {
                                    dontHaveTelemetryBeacons.Add(deviceName);
                                }
                            }
                        }

                        // Is there any selected beacons to which we have PSM or BPSK and therefore cannot get battery from ? :
                        if (dontHaveTelemetryBeacons.Count > 0)
                        {
                            // Names are joined with a comma and a space; for example, B1, B2 and
                            // B3 become "B1, B2, B3" in both the message and the log entry.
                            string badBeacons = string.Empty;
                            foreach (string name in dontHaveTelemetryBeacons)
                            {
                                if (string.IsNullOrEmpty(badBeacons))
                                {
                                    badBeacons += name;
                                }
                                else
                                {
                                    badBeacons = badBeacons + ", " + name;
                                }
                            }
                            WpfTableHelper.ShowMessage("Cannot get battery status from beacon(s) " + badBeacons + " as these beacons do not support telemetry.", this);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Get battery status not done because some selected beacons (" + badBeacons + ") do not have telemetry capability ()");
                        }

                        // After a Control Button Click deselect all rows to return the focus to the left hand panel
                        DeselectAllRows();
                    }
                }
                catch (Exception ex)
                {
                    // An exception anywhere in the row loop ends the whole request: later rows are
                    // not handled, the rows stay selected, and the error is only logged.
                    WindowsEvent.Log(ex);
                }
            }
        }

        // "Get Link"
        private void m_GetLinkButton_Click(object sender, EventArgs e)
        {
            // Same master check as the battery request.
            if (!SystemManager.Redundancy.IsMaster)
            {
                WpfTableHelper.ShowNotMasterWarningMessage(this);
            }
            else
            {
                try
                {
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : Get Link Status Button pressed");

                    // Same refusal rule as the battery request, with the same result on an empty
                    // selection.
                    if (AllSelectedBeaconsDontHaveTelemetry(false) || AllSelectedRowsAre_WSM_WSM6_HPR_Nano_AODC_SST_OBC_LRT())
                    {
                        ShowIncompatibleTelemetryMessage_NoOperationDone();
                        m_UserTransactionLog.LogUserTransaction("Beacon Table : Get link status not done because no selected beacons have telemetry");
                    }
                    else
                    {
                        List<DataRowState> selectedRows = GetAllSelectedRowsInMainTab();
                        List<string> dontHaveTelemetryBeacons = new List<string>();
                        foreach (DataRowState dataRowState in selectedRows)
                        {
                            // Each row has its own try block, unlike the battery request, so the
                            // remaining rows are still handled after one fails.
                            try
                            {
                                BeaconDeviceUID uid = new BeaconDeviceUID(dataRowState.ID);
                                IDevice device = m_DeviceProvider.GetDevice(uid);
                                IBeacon beacon = device as IBeacon;
                                // Sounder is only the starting value; it is set from the frame's
                                // state before any request is sent.
                                LinkStatusMode linkMode = LinkStatusMode.Sounder;

                                if (beacon != null)
                                {
                                    IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                                    // Here telemetry compatibility is tested before the busy
                                    // check, so a busy beacon without telemetry appears in the
                                    // summary rather than getting a busy message; the battery
                                    // request checks busy first.
                                    string deviceName = frame.GetName();

                                    if (IsCompatibleTelemetryPossible(beacon))
                                    {
                                        if (frame != null)
                                        {
                                            if (device.InBlockingTransaction())
                                            {
                                                WpfTableHelper.ShowMessage(deviceName + " is busy.\r\n\r\n" +
                                                                           "Cannot get link status from this beacon until the current operation has finished.", this);

                                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Cannot process command on " + deviceName + " until current blocking operation has finished");
                                            }
                                            else
                                            {
                                                // Depending on the beacon mode at the time of the request call either a sounder or responder link
                                                if (beacon.GetCurrentSettings().ResponderTrigger)
                                                {
                                                    // A responder-triggered beacon gets a responder
                                                    // link request; any other beacon gets a sounder
                                                    // request.
                                                    linkMode = LinkStatusMode.Responder;
                                                }
                                                else
                                                {
                                                    linkMode = LinkStatusMode.Sounder;
                                                }

                                                if ((beacon != null) && (IsCompatibleTelemetryPossible(beacon)))
                                                {
                                                    beacon.RequestAcousticLinkStatus(linkMode, true);
                                                }

                                                m_UserTransactionLog.LogUserTransaction("Beacon Table : Getting " + deviceName + " link status");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        dontHaveTelemetryBeacons.Add(deviceName);
                                    }
                                }
                            }
                            catch (Exception eBeacon)
                            {
                                // one bad apple, don't let immediate abort of whole logic
                                WindowsEvent.Log(eBeacon);
                            }
                        }

                        // Is there any selected beacons to which we have PSM or BPSK and therefore cannot get link status from ? :
                        if (dontHaveTelemetryBeacons.Count > 0)
                        {
                            // Joined in the same way as in the battery request before one message
                            // and one log entry are written.
                            string badBeacons = string.Empty;
                            foreach (string name in dontHaveTelemetryBeacons)
                            {
                                if (string.IsNullOrEmpty(badBeacons))
                                {
                                    badBeacons += name;
                                }
                                else
                                {
                                    badBeacons = badBeacons + ", " + name;
                                }
                            }
                            WpfTableHelper.ShowMessage("Cannot get link status from beacon(s) " + badBeacons + " as these beacons do not support telemetry.", this);
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Get link status not done because some selected beacons (" + badBeacons + ") do not have telemetry capability ()");
                        }

                        // After a Control Button Click deselect all rows to return the focus to the left hand panel
                        DeselectAllRows();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        private void m_PrintButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Print Button pressed");

                // The whole containing window, not only this panel, is passed to PrintOrPNG.
                WpfPrinting.PrintOrPNG(Window.GetWindow(this));
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Close WPF Beacon Panel
        /// </summary>
        /// <param name="sender"> Parameter not used</param>
        /// <param name="e"> Paremeter not used</param>
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Close Button pressed");
                // Closes the main GUI Tools Window
                Window window = Window.GetWindow(this);
                // Window.GetWindow returns null when the panel is not hosted in a window, and then
                // the click only writes the log entry.
                if (window != null)
                {
                    window.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion
    }
}
