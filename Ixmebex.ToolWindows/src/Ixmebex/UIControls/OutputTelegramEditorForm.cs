/*
 * Builds a grid editor in which each column is an output report and each row is a vessel or beacon
 * frame. Each cell holds that pair's enable, index, frame of reference, orientation, source and
 * mobility controls. Subscribe must be called first: it stores the device provider, frame manager,
 * job manager and log that every other method reads, and builds the grid through PopulateGrid and
 * AddReport. It then listens for report devices being created, removed or changed, so it can add,
 * drop or relabel columns. Edits only mark controls as modified; OK checks indexes and shared
 * ports, writes the modified cells back to their reports, saves the job and closes. Adding or
 * deleting a report saves the job at once, whatever button later closes the form.
 */
using Ixmebex.Communication;
using Ixmebex.Colours;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using Ixmebex.UI.Interfaces;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ixmebex.Acoustics.Interfaces;

namespace Ixmebex.UIControls
{
    public class OutputTelegramEditorForm : BaseForm
    {
        #region Constructor & Destructor
        /// <summary>
        /// Colours are applied before anything else so the designer's sample controls match the
        /// current scheme; the real grid is only built later, by Subscribe. OK only becomes enabled
        /// through UnitAwareControlChangeEventHandler once a tracked control reports a user change.
        /// </summary>
        public OutputTelegramEditorForm()
        {
            InitializeComponent();

            SettingDayTimeColorsChanged();

            // Disable OK button by default
            m_OKButton.Enabled = false;
            // The hidden OK button is the form's AcceptButton, so it is disabled as well;
            // otherwise pressing Enter would run the save path while the visible OK button is
            // disabled.
            m_HiddenOKButton.Enabled = false;
            // From here on the hidden button's enabled state follows m_OKButton through
            // m_OKButton_EnabledChanged, so the rest of the code only ever sets m_OKButton.
            m_OKButton.EnabledChanged += m_OKButton_EnabledChanged;

            // The timer shows the UI-lock message shortly after the change handler that undid a
            // blocked edit has returned, rather than opening a modal dialog inside the combo's own
            // change event.
            m_UndoUserModifictationTimer.Tick += new System.EventHandler(m_UndoUserModifictationTimer_Tick);
            m_UndoUserModifictationTimer.Interval = 20;
            
        }

        void m_OKButton_EnabledChanged(object sender, EventArgs e)
        {
            m_HiddenOKButton.Enabled = m_OKButton.Enabled;
        }

        #endregion

        #region Events
        /// <summary>
        /// Must run once before the form is used: every later handler reads these five references,
        /// and PopulateGrid needs the device provider and frame manager to build rows and columns.
        /// The grid is filled before the hub subscriptions are made, so no device handler runs
        /// until the grid exists.
        /// </summary>
        public void Subscribe(UISubscriptionHub hub, IReferenceFrameManager iRFM, IDeviceProvider iDP, 
            IJobFileManager iJFM, IUserTransactionLog log)
        {
            m_UISubscriptionHub = hub;
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_JobFileManager = iJFM;
            m_UserTransactionLog = log;

            PopulateGrid();

            m_UISubscriptionHub.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_DeviceInstanceReady(DeviceInstanceReady, 0);
            m_UISubscriptionHub.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);
        }

        /// <summary>
        /// Reverses the three hub subscriptions made in Subscribe; FormClosed calls it, so the
        /// device handlers stop working on this grid once the form is gone. It relies on Subscribe
        /// having stored the hub.
        /// </summary>
        public override void UnSubscribe()
        {
            m_UISubscriptionHub.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler);
            m_UISubscriptionHub.UnSubscribeTo_DeviceInstanceReady(DeviceInstanceReady);
            m_UISubscriptionHub.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
            base.UnSubscribe();
        }

        /// <summary>
        /// Runs from the constructor and again at the end of PopulateGrid, because it walks
        /// this.Controls and can only colour the combos and labels that exist at the time it runs.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            UACHelper.SetProteusComboColours(this.Controls, Properties.Settings.Default.ColourScheme);

            m_ReportGrid.ExternalBorderColor = ApplicationColours.Scheme.BorderColor;
            m_ReportGrid.HeaderGridColor = ApplicationColours.Scheme.BorderColor;
            m_ReportGrid.InternalGridColor = ApplicationColours.Scheme.BorderColor;

            this.Invalidate();
        }
        #endregion

        #region UAC Unit Changed
        /// <summary>
        /// Proteus combo changes are sent to the same handler as unit-aware controls. The null
        /// arguments are never read there, because that handler rescans the whole form rather than
        /// looking at the sender.
        /// </summary>
        private void ProteusComboChangeHandler(object sender, UACChangeEventArgs2 uacChangeEventArgs2)
        {
            UnitAwareControlChangeEventHandler(null, null);
        }

        // Handle combo changes from any controls
        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            // Update the OK button Enabled state
            bool bAtLeastOneUnitAwareControlChanged = Helpers.HasAtLeastOneUnitAwareControlChanged(this.Controls);
            bool bAtLeastOneProteusComboChanged = (UACHelper.HasAtLeastOneProteusComboChanged(this.Controls));
            // OK is recomputed from the modified flags of every control on the form, not just the
            // one that changed, so it stays enabled while any cell anywhere is still flagged.
            m_OKButton.Enabled = (bAtLeastOneUnitAwareControlChanged || bAtLeastOneProteusComboChanged);

            // If one of the UAC or Proteus Combos has been modified and the UI is locked out the undo the
            // modification, throw up a message and restore UserModifed values to false
            if ((bAtLeastOneUnitAwareControlChanged || bAtLeastOneProteusComboChanged) &&
                (UILockState.IsUILocked()))
            {
                // Both kinds of control are rolled back before the timer starts, so by the time
                // the lock message appears the grid already shows the values it had before the
                // blocked edit.
                Helpers.UndoModifictation_ForChildren(this.Controls);
                UACHelper.UndoModifictation_ProteusCombo(this.Controls);

                m_UndoUserModifictationTimer.Start();
            }
        }

        private void m_UndoUserModifictationTimer_Tick(object sender, EventArgs e)
        {
            // The timer is stopped first so the message is shown once per blocked edit, and later
            // ticks cannot stack further dialogs on top of an open one.
            m_UndoUserModifictationTimer.Stop();
            MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
        }
        #endregion

        #region UI Events
        /// <summary>
        /// Each column header holds its own edit and close buttons, so the report is found by
        /// walking from the clicked button to its parent HeaderCell and reading its ReportUID.
        /// False opens the properties dialog on its normal page.
        /// </summary>
        private void EditPropertiesButton_Click(object sender, EventArgs e)
        {
            StandardButton sourceButton = sender as StandardButton;
            if (sourceButton != null)
            {
                // Get header cell from parent
                HeaderCell sourceHeader = sourceButton.Parent as HeaderCell;
                if (sourceHeader != null)
                {
                    ShowReportPropertiesDialog(sourceHeader.ReportUID, false);
                }
            }
        }

        /// <summary>
        /// Deleting takes effect immediately and saves the job, whether the form is later closed
        /// with OK or Cancel. This handler never touches the grid; a column is only removed when
        /// DeviceInstanceRemovedHandler receives a removal for that report UID.
        /// </summary>
        private void CloseReportButton_Click(object sender, EventArgs e)
        {
            if (!DoesStatePreventAction())
            {
                // Get header cell from parent
                DialogResult result = MessageForm.ShowDialog("Delete this Output Telegram?",
                    MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen);
                if (result == DialogResult.Yes)
                {
                    HeaderCell sourceHeader = (sender as StandardButton).Parent as HeaderCell;
                    m_DeviceProvider.RemoveDevice(sourceHeader.ReportUID, false, true);

                    if (m_JobFileManager != null)
                    {
                        m_JobFileManager.SaveJobAsync();
                    }

                    // The logged name is read from the header label, which
                    // DevicePropertyChangedHandler updates whenever it is told the device name
                    // changed.
                    m_UserTransactionLog.LogUserTransaction("Remove Report", sourceHeader.ReportNameLabel.Text);
                }
            }
        }

        /// <summary>
        /// Shared gate for add, delete and OK. When the UI is locked it shows the lock message
        /// itself and returns true, so callers simply skip their action without showing a message
        /// of their own.
        /// </summary>
        private bool DoesStatePreventAction()
        {
            // Check UILocked
            bool preventAction = false;
            if (UILockState.IsUILocked())
            {
                preventAction = true;
                MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
            }

            return preventAction;
        }
        /// <summary>
        /// The new report is created, typed, bound to the chosen port and given defaults here, and
        /// the job is saved at once. The only place a report column is added after the initial
        /// build is DeviceInstanceReady.
        /// </summary>
        private void m_AddReportButton_Click(object sender, EventArgs e)
        {
            if (!DoesStatePreventAction())
            {
                NewReportForm newReport = new NewReportForm();
                newReport.Initialize(m_DeviceProvider, m_UserTransactionLog);
                // NewReportForm gathers the type, name, port and framing; nothing is created
                // unless the dialog returns OK and also reports ReadyToCreate.
                if (newReport.ShowDialog() == DialogResult.OK)
                {
                    if (newReport.ReadyToCreate)
                    {
                        // The device is created with an empty name; the name typed in the dialog
                        // is applied afterwards through SetName, once the device can be fetched as
                        // an IReport.
                        ReportDeviceUID reportDevice = (m_DeviceProvider.CreateDevice(typeof(ReportDeviceUID), string.Empty, true)) as ReportDeviceUID;
                        m_DeviceProvider.SetDeviceInstanceType(reportDevice, newReport.SelectedReportType.Type);
                        m_DeviceProvider.AssignDataChannel(reportDevice, newReport.ReportPropertiesCtrl.Props.CommsPort, PortAllocation.Primary);
                        IDevice iReport = m_DeviceProvider.GetDevice(reportDevice);
                        IReport ireportDevice = iReport as IReport;
                        if (ireportDevice != null)
                        {
                            iReport.SetName(newReport.ReportPropertiesCtrl.Props.TelegramName);
                            // Defaults are set after the name and before the port settings; they
                            // depend only on the frames, orientations and sources the report
                            // supports, not on the port.
                            InitialiseBeaconDefaultSettings(ireportDevice);

                            ICommunicationDevice commDevice = m_DeviceProvider.GetDataPortSettings(reportDevice, PortAllocation.Primary);
                            if (commDevice != null)
                            {
                                commDevice.BaudRate = newReport.ReportPropertiesCtrl.Props.BaudRate;
                                commDevice.DataParityStop = newReport.ReportPropertiesCtrl.Props.DataParityStop;
                                // Baud rate and framing go to the communication device behind the
                                // data port, and the port is marked as an output-telegram port.
                                // When the port has no communication device these settings are
                                // skipped.
                                commDevice.SetPortFunction(PortFunction.OutputTelegram);
                            }
                        }

                        if (m_JobFileManager != null)
                        {
                            m_JobFileManager.SaveJobAsync();
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Gives a new report beacon defaults it can actually use. The default frame is the world
        /// frame if the report accepts one, otherwise the surface vessel frame, both looked up in
        /// the filtered list; when neither is present the default is set to null. The orientation
        /// and source defaults are replaced only when the report's lists for a beacon do not
        /// contain them, and then the first listed value is used.
        /// </summary>
        private void InitialiseBeaconDefaultSettings(Ixmebex.DeviceManager.ReportsInterface.IReport iReport)
        {
            // Set the default Frame of Reference to World or Vehicle (in that order preference) if there is at least one available option

            List<ReferenceFrameUID> frameOfReferenceOptions = GetFilteredAndSortedFramesOfReference(iReport);
            if (frameOfReferenceOptions.Count > 0)
            {
                ReferenceFrameUID worldUid = frameOfReferenceOptions.Find(x => (x is WorldReferenceFrameUID));
                ReferenceFrameUID vehicleUid = frameOfReferenceOptions.Find(x => (x is SurfaceVesselReferenceFrameUID));
                iReport.BeaconDefaultSelectedFrameOfReference = (ReferenceFrameUID)(worldUid ?? vehicleUid);
            }

            // Set the default Orientation to North Up or Beacon displacement (in that order preference) if this is not already a supported Orientation
            BeaconDeviceUID beacon = new BeaconDeviceUID();
            // Both lists come from the report for a beacon UID; an empty list leaves the matching
            // default untouched.
            List<ReportOrientation> availableOrientations = iReport.GetAvailableOrientations(beacon);
            List<ReportSource> availableSources = iReport.GetAvailableSources(beacon);
            ReportOrientation defaultOrientation = iReport.BeaconDefaultOrientation;
            // Example: with a current default that is missing from a non-empty list, element 0 of
            // the report's list becomes the new default. With an empty list the current default
            // stays, even though it is not listed.
            if ((availableOrientations.Count > 0) && (!availableOrientations.Contains(defaultOrientation)))
	        {
                iReport.BeaconDefaultOrientation = availableOrientations[0];
	        }
            ReportSource defaultSource = iReport.BeaconDefaultSource;
            if ((availableSources.Count > 0) && (!availableSources.Contains(defaultSource)))
            {
                iReport.BeaconDefaultSource = availableSources[0];
            }
        }

        /// <summary>
        /// Returns the uncloaked vehicle, world, waypoint and beacon frames whose exact runtime
        /// type is among the frame-of-reference types the report allows for a beacon. The order is
        /// the frame manager's, with no sorting here. Contains compares Type objects, so a subclass
        /// is kept only when its own type is listed, and an empty type list gives an empty result.
        /// </summary>
        private List<ReferenceFrameUID> GetFilteredAndSortedFramesOfReference(IReport iReport)
        {
            List<Type> references = iReport.GetAvailableFrameOfReferenceTypes(new BeaconDeviceUID());

            // Query components...
            List<ReferenceFrameUID> uncloakedReferenceFrames = m_ReferenceFrameManager.GetAllUncloakedReferenceFrames();
            List<ReferenceFrameUID> filteredReferenceFrameUID = new List<ReferenceFrameUID>();
            foreach (ReferenceFrameUID uid in uncloakedReferenceFrames)
            {
                if ((uid is VehicleReferenceFrameUID) || (uid is WorldReferenceFrameUID) ||
                    (uid is WayPointReferenceFrameUID) || (uid is BeaconDeviceUID))
                {
                    Type type = uid.GetType();
                    bool bRefNotEmpty = false;
                    if (references.Count > 0)
                    {
                        bRefNotEmpty = references.Contains(type);
                    }

                    if (bRefNotEmpty)
                    {
                        filteredReferenceFrameUID.Add(uid);
                    }
                }
            }
            return filteredReferenceFrameUID;
        }

        /// <summary>
        /// The hidden buttons are the form's AcceptButton and CancelButton, so Enter and Escape run
        /// exactly the same code as clicking the visible buttons.
        /// </summary>
        private void m_HiddenOKButton_Click(object sender, EventArgs e)
        {
            m_OKButton_Click(sender, e);
        }

        /// <summary>
        /// Escape lands here through CancelButton; m_CancelButton_Click sets DialogResult.Cancel,
        /// closes and disposes the form.
        /// </summary>
        private void m_HiddenCancelButton_Click(object sender, EventArgs e)
        {
            m_CancelButton_Click(sender, e);
        }

        /// <summary>
        /// Blocks OK when two checked cells of the same report select the same index, but only for
        /// a report whose AllowMultipleIndexes is false and whose HasIndexProperty is true. Only
        /// the first clash is reported, and then the scan stops. An exception is logged and the
        /// result reached so far is returned.
        /// </summary>
        private bool IsReportIndexesValid()
        {
            bool ret = true;
            try
            {
                var selectedIndexList = new List<string>();
                foreach (var control in m_ReportGrid.Controls)
                {
                    OutputTelegramCell otc = (control as OutputTelegramCell);
                    if (otc != null)
                    {
                        int selectedIndex = -1;
                        // A cell takes part only when its box is checked and it has a selected
                        // index; any other cell keeps -1 and is skipped.
                        if (otc.IndexComboBox.SelectedItem != null && otc.EnableCheckBox.Checked)
                        {
                            selectedIndex = (int)otc.IndexComboBox.SelectedItem;
                        }
                        if (-1 != selectedIndex)
                        {
                            // The key joins the report UID text with the index, so an index is
                            // only compared with other indexes of the same report. For example,
                            // index 7 in two different reports gives two different keys.
                            string reportIndex = otc.ReportUID + selectedIndex.ToString();
                            var idev = m_DeviceProvider.GetDevice(otc.ReportUID);
                            var ireportDevice = idev as IReport;
                            // The key is tested before it is added, so the first cell with a given
                            // key passes and only the second one raises the message.
                            if (selectedIndexList.Contains(reportIndex) && ireportDevice != null && ireportDevice.AllowMultipleIndexes == false && ireportDevice.HasIndexProperty == true)
                            {
                                string deviceName = idev.Name;
                                string strMsg = "Two targets are using the same index in report: " + deviceName + ".\r\n\r\nPlease ensure that each target has a different index.";
                                MessageForm.ShowDialog(strMsg, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);

                                ret = false;
                                break;
                            }

                            selectedIndexList.Add(reportIndex);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return ret;
        }

        /// <summary>
        /// Returns true when two checked cells, in any reports, would send on the same data port
        /// and each is either a surface vessel or a beacon whose parent is an array frame. Example:
        /// reports A and B share a port, with the vessel checked in A and an array beacon checked
        /// in B; the second match shows the message. Ports are compared by their full DataPort
        /// strings.
        /// </summary>
        private bool IsDuplicateShipOrRefBeacon()
        {
            bool ret = false;
            try
            {
                var selectedPortList = new List<string>();
                foreach (var control in m_ReportGrid.Controls)
                {
                    OutputTelegramCell otc = (control as OutputTelegramCell);
                    if (otc != null)
                    {
                        if (otc.EnableCheckBox.Checked)
                        {
                            bool bIsShipOrRef = false;

                            if (otc.TrackableItemUID is SurfaceVesselReferenceFrameUID)
                            {
                                bIsShipOrRef = true;
                            }
                            else if (otc.TrackableItemUID is BeaconDeviceUID)
                            {
                                // Beacons count only when their parent frame is an array frame;
                                // beacons without a parent, or under any other kind of frame, are
                                // skipped.
                                ReferenceFrameUID parrefFrame = m_ReferenceFrameManager.GetReferenceFrame(otc.TrackableItemUID).GetParentUID();
                                if (parrefFrame != null)
                                {
                                    bIsShipOrRef = (parrefFrame is ArrayReferenceFrameUID);
                                }
                            }

                            if (bIsShipOrRef)
                            {
                                // The port comes from the report device, not from the cell, so all
                                // targets in one report share it. Two such targets checked in the
                                // same report therefore also count as a duplicate.
                                string reportPort = m_DeviceProvider.GetDevice(otc.ReportUID).DataPort(PortAllocation.Primary);
                                if (selectedPortList.Contains(reportPort))
                                {
                                    string strMsg = "This configuration would result in duplicate ship and reference beacon data being sent " +
                                        "out on port: " + reportPort + ".\r\n\r\n" +
                                        "Please modify the port selection or disable one of the targets.";
                                    MessageForm.ShowDialog(strMsg, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);

                                    ret = true;
                                    break;
                                }

                                selectedPortList.Add(reportPort);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return ret;
        }
        /// <summary>
        /// Order matters: index clashes are checked first, then duplicate port data, and the UI
        /// lock last. Any failing check leaves the form open with its edits intact. Each modified
        /// cell is written inside its own try, so a failing cell is logged and skipped while the
        /// others still save; then the job is saved, flags are cleared, OK is disabled, and the
        /// form closes and disposes itself.
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            bool bIndexvalid = IsReportIndexesValid();
            if (bIndexvalid)
            {
                bIndexvalid = !IsDuplicateShipOrRefBeacon();
            }

            if (bIndexvalid && (!DoesStatePreventAction()))
            {
                try
                {
                    foreach (var control in m_ReportGrid.Controls)
                    {
                        OutputTelegramCell otc = (control as OutputTelegramCell);
                        if (otc != null)
                        {
                            if (otc.UserModified)
                            {
                                try
                                {
                                    // transName joins the report name and the target's frame name,
                                    // and it heads every log entry written for this cell.
                                    ReportDeviceUID reportUID = otc.ReportUID;
                                    ReferenceFrameUID trackableItemUID = otc.TrackableItemUID;
                                    IReferenceFrame referenceFrame = m_ReferenceFrameManager.GetReferenceFrame(trackableItemUID);
                                    IDevice iReport = m_DeviceProvider.GetDevice(reportUID);
                                    IReport ireportDevice = iReport as IReport;
                                    string transName = "Change Report " + iReport.Name + "/" + referenceFrame.GetName();

                                    // There are two write paths. When the enable box itself was
                                    // toggled, a newly enabled cell has every setting written
                                    // whether touched or not, and a disabled cell only gets index
                                    // -1. When the box was not toggled, only the controls flagged
                                    // as modified are written.
                                    if (otc.EnableCheckBox.UserModified)
                                    {
                                        if (otc.EnableCheckBox.Checked)
                                        {
                                            // An enabled cell with no index choices is stored with
                                            // index -2, so the report keeps the target without an
                                            // index. CreateOutputTelegramCell later reads -2 back
                                            // as checked, with the index combo cleared and
                                            // disabled.
                                            if (otc.IndexComboBox.Count == 0)
                                            {
                                                ireportDevice.SetIndex(trackableItemUID, -2); // Const for no target data
                                                m_UserTransactionLog.LogUserTransaction(transName, "Index", "ON (-2)");
                                            }
                                            else if (otc.IndexComboBox.SelectedItem != null)
                                            {
                                                int index = (int)otc.IndexComboBox.SelectedItem;
                                                ireportDevice.SetIndex(trackableItemUID, index);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Index", index.ToString());
                                            }

                                            if (otc.FrameOfReferenceComboBox.SelectedFrameOfReference != null)
                                            {
                                                // The chosen frame's name is looked up only for the
                                                // log entry; the report itself is given the frame
                                                // UID.
                                                ireportDevice.SetFrameOfReference(trackableItemUID, otc.FrameOfReferenceComboBox.SelectedFrameOfReference);
                                                IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(otc.FrameOfReferenceComboBox.SelectedFrameOfReference);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Frame of Ref", refFrame.GetName());
                                            }

                                            if (otc.OrientationComboBox.SelectedItem != null)
                                            {
                                                // Combo items are the enum Description texts added
                                                // in CreateOutputTelegramCell, so the selection is
                                                // turned back into the enum through that
                                                // description. The log records the enum name for
                                                // orientation but the description text for source
                                                // and mobility.
                                                string description = otc.OrientationComboBox.SelectedItem as string;
                                                ReportOrientation orientation = (ReportOrientation)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportOrientation), description);
                                                ireportDevice.SetOrientation(trackableItemUID, orientation);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Orientation", orientation.ToString());
                                            }
                                            else
                                            {
                                                // With no orientation selected the report is given
                                                // NorthUp, so an enabled target always ends up with
                                                // an orientation.
                                                ireportDevice.SetOrientation(trackableItemUID, ReportOrientation.NorthUp);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Orientation", ReportOrientation.NorthUp.ToString());
                                            }

                                            if (otc.SourceComboBox.SelectedItem != null)
                                            {
                                                string description = otc.SourceComboBox.SelectedItem as string;
                                                ReportSource source = (ReportSource)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportSource), description);
                                                ireportDevice.SetSource(trackableItemUID, source);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Source", description);
                                                
                                                //Auto set world frame with lat long orientation
                                                if (source == ReportSource.DevicePosition)
                                                {
                                                    // This runs after the frame and orientation above
                                                    // were written, so a Position source overwrites them
                                                    // with the world frame and LatLong. Moving it
                                                    // earlier would let the combo values win.
                                                    AutoSetWorldFrameWithLatLongOrientation(otc, trackableItemUID, ireportDevice, transName);
                                                }
                                            }

                                            if (otc.MobilityStatusComboBox.SelectedItem != null)
                                            {
                                                string description = otc.MobilityStatusComboBox.SelectedItem as string;
                                                ReportMobilityStatus status = (ReportMobilityStatus)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportMobilityStatus), description);
                                                ireportDevice.SetReportMobilityStatus(trackableItemUID, status);
                                                m_UserTransactionLog.LogUserTransaction(transName, "MobilityStatus", description);
                                            }
                                            
                                            if (m_ReferenceFrameManager != null)
                                            {
                                                // Tracking status has no control of its own; it is
                                                // derived from the target frame's state when OK is
                                                // pressed. It is Tracking when that state is
                                                // State.Tracking and NotTracking otherwise.
                                                ReportTrackingStatus trkStatus = ((m_ReferenceFrameManager.GetReferenceFrame(trackableItemUID)).GetState() == State.Tracking) ? ReportTrackingStatus.Tracked : ReportTrackingStatus.NotTracked;
                                                ireportDevice.SetReportTrackingStatus(trackableItemUID, trkStatus);
                                            }

                                        }
                                        else
                                        {
                                            // -1 switches the target off in this report, and its
                                            // other stored settings are left as they were.
                                            // CreateOutputTelegramCell shows such a target
                                            // unchecked, and the enable handler treats a real
                                            // index of -1 as needing a new index.
                                            ireportDevice.SetIndex(trackableItemUID, -1); // Const for OFF
                                            m_UserTransactionLog.LogUserTransaction(transName, "Index", "OFF (-1)");
                                        }
                                    }
                                    else
                                    {
                                        // Only save the information that has changed
                                        if (otc.IndexComboBox.UserModified)
                                        {
                                            if (otc.IndexComboBox.SelectedItem != null)
                                            {
                                                int index = (int)otc.IndexComboBox.SelectedItem;
                                                ireportDevice.SetIndex(trackableItemUID, index);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Index", index.ToString());
                                            }
                                        }

                                        // The frame is written only when the frame combo's own
                                        // flag is set. CreateOutputTelegramCell sets that flag
                                        // when it had to preselect the first frame, so such a
                                        // preselection is written by the first OK that saves this
                                        // cell.
                                        if (otc.FrameOfReferenceComboBox.ComboBox.UserModified)
                                        {
                                            if (otc.FrameOfReferenceComboBox.SelectedFrameOfReference != null)
                                            {
                                                ireportDevice.SetFrameOfReference(trackableItemUID, otc.FrameOfReferenceComboBox.SelectedFrameOfReference);
                                                IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(otc.FrameOfReferenceComboBox.SelectedFrameOfReference);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Frame of Ref", refFrame.GetName());
                                            }
                                        }

                                        if (otc.OrientationComboBox.UserModified)
                                        {
                                            if (otc.OrientationComboBox.SelectedItem != null)
                                            {
                                                string description = otc.OrientationComboBox.SelectedItem as string;
                                                ReportOrientation orientation = (ReportOrientation)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportOrientation), description);
                                                ireportDevice.SetOrientation(trackableItemUID, orientation);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Orientation", orientation.ToString());
                                            }
                                            else
                                            {
                                                ireportDevice.SetOrientation(trackableItemUID, ReportOrientation.NorthUp);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Orientation", ReportOrientation.NorthUp.ToString());
                                            }
                                        }

                                        // Ensure that, if the FoR changes but we can't set the orientation because it's not available,
                                        // then we still set the orientation to the North Up
                                        if (otc.FrameOfReferenceComboBox.ComboBox.UserModified && !otc.OrientationComboBox.IsVisible)
                                        {
                                            // North Up the default Beacon Orientation
                                            ireportDevice.SetOrientation(trackableItemUID, ReportOrientation.NorthUp);
                                            m_UserTransactionLog.LogUserTransaction(transName, "Orientation", ReportOrientation.NorthUp.ToString());
                                        }

                                        if (otc.SourceComboBox.UserModified)
                                        {
                                            if (otc.SourceComboBox.SelectedItem != null)
                                            {
                                                string description = otc.SourceComboBox.SelectedItem as string;
                                                ReportSource source = (ReportSource)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportSource), description);
                                                ireportDevice.SetSource(trackableItemUID, source);
                                                m_UserTransactionLog.LogUserTransaction(transName, "Source", description);
                                                
                                                //Auto set world frame with lat long orientation
                                                if (source == ReportSource.DevicePosition)
                                                {
                                                    // Same override as in the enable path: a Position
                                                    // source forces the world frame and LatLong after
                                                    // any frame or orientation written earlier in this
                                                    // save.
                                                    AutoSetWorldFrameWithLatLongOrientation(otc, trackableItemUID, ireportDevice, transName);
                                                }
                                            }
                                        }

                                        if (otc.MobilityStatusComboBox.UserModified)
                                        {
                                            if (otc.MobilityStatusComboBox.SelectedItem != null)
                                            {
                                                string description = otc.MobilityStatusComboBox.SelectedItem as string;
                                                ReportMobilityStatus mobility = (ReportMobilityStatus)EnumSupport.GetEnumFromDescriptionAttribute(typeof(ReportMobilityStatus), description);
                                                ireportDevice.SetReportMobilityStatus(trackableItemUID, mobility);
                                                m_UserTransactionLog.LogUserTransaction(transName, "MobilityStatus", description);
                                            }
                                        }

                                        if (m_ReferenceFrameManager != null)
                                        {
                                            // Tracking status is recomputed, from the frame state
                                            // at save time, for every modified cell on this path,
                                            // even when only one unrelated control changed.
                                            ReportTrackingStatus trkStatus = ((m_ReferenceFrameManager.GetReferenceFrame(trackableItemUID)).GetState() == State.Tracking) ? ReportTrackingStatus.Tracked : ReportTrackingStatus.NotTracked;
                                            ireportDevice.SetReportTrackingStatus(trackableItemUID, trkStatus);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                // The job is saved once, after all cells are written, and the save still runs when
                // some cells threw and were logged.
                if (m_JobFileManager != null)
                {
                    m_JobFileManager.SaveJobAsync();
                }

                //Clear all UserModified after SaveJob
                Helpers.ClearUserModified(this.Controls);
                // Flags are cleared after the save so no control is left marked as pending. The
                // form is then closed and disposed, and any disposal exception is ignored.
                UACHelper.ClearProteusComboUserModified(this.Controls);

                m_OKButton.Enabled = false;

                this.DialogResult = DialogResult.OK;
                this.Close();
                try
                {
                    this.Dispose();
                }
                catch
                {
                    // do nothing.
                }
            }
        }

        /// <summary>
        /// Points the target at the first world frame that the cell's frame combo offers, sets
        /// LatLong orientation, and logs both under transName. The match is on the exact type
        /// WorldReferenceFrameUID; when the combo offers no world frame nothing changes, not even
        /// the orientation.
        /// </summary>
        private void AutoSetWorldFrameWithLatLongOrientation(OutputTelegramCell otc, ReferenceFrameUID outputRefFrameUID,
            IReport iReport, string sName)
        { 
            //Auto set FrameWithLatLongOrientation
            ReferenceFrameUID worldframeUID = otc.FrameOfReferenceComboBox.UIFramesOfReference.FirstOrDefault(x => x.GetType() == typeof(WorldReferenceFrameUID));
            if (worldframeUID != null)
            {
                iReport.SetFrameOfReference(outputRefFrameUID, worldframeUID);
                IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(worldframeUID);
                m_UserTransactionLog.LogUserTransaction(sName, "Frame of Ref", refFrame.GetName());

                iReport.SetOrientation(outputRefFrameUID, ReportOrientation.LatLong);
                m_UserTransactionLog.LogUserTransaction(sName, "Orientation", ReportOrientation.LatLong.ToString());
            }
        }
        

        /// <summary>
        /// Cancel writes nothing to the reports. Reports added or deleted from this form were
        /// already saved when that happened.
        /// </summary>
        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
            try
            {
                this.Dispose();
            }
            catch
            {
                // do nothing.
            }
        }
        /// <summary>
        /// Device events may arrive on another thread, so the handler re-posts itself to the UI
        /// thread with the same arguments and returns. Each ready event for an IReport device fills
        /// the current last, spare column and then appends a new 350-wide spare column. Example:
        /// with two reports the grid has four columns; the new report goes into column 3 and the
        /// count becomes five.
        /// </summary>
        public void DeviceInstanceReady(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceInstanceReady), new object[] { sender, eaList });
                }
                else
                {
                    // A batch can hold several events; other event types, and devices that are not
                    // reports, are ignored.
                    foreach (EventArgs EA in eaList)
                    {
                        DeviceInstanceReadyEventArgs Args = EA as DeviceInstanceReadyEventArgs;
                        if (Args != null)
                        {
                            IReport irptDevice = m_DeviceProvider.GetDevice(Args.InstanceUID) as IReport;
                            if (irptDevice != null)
                            {
                                // This is the same sorted list PopulateGrid uses, so each new cell
                                // lines up with the name label in its row.
                                List<IReferenceFrame> m_orderedReferenceFrames = GetSortedReportableReferenceFrames();

                                // Layout is suspended while the column is filled and sized, so the
                                // grid lays out once at the end.
                                m_ReportGrid.SuspendLayout();
                                AddReport(irptDevice, m_ReportGrid.ColumnCount - 1, m_orderedReferenceFrames);
                                m_ReportGrid.ColumnCount++;
                                m_ReportGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 350));
                                m_ReportGrid.ResumeLayout();
                                m_OKButton.Enabled = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Also re-posts itself to the UI thread. Only removals whose UID is a ReportDeviceUID are
        /// handled, and each one drops that report's whole column.
        /// </summary>
        public void DeviceInstanceRemovedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DeviceInstanceRemovedHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs EA in eaList)
                    {
                        DeviceInstanceRemovedEventArgs deviceEvtArgs = EA as DeviceInstanceRemovedEventArgs;
                        if (deviceEvtArgs != null)
                        {
                            ReportDeviceUID reportUid = (deviceEvtArgs.UID) as ReportDeviceUID;
                            if (reportUid != null)
                            {
                                this.RemoveTelegramControlsFromGrid(reportUid);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Handles Device propery changes, e.g. device name
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eaList"></param>
        public void DevicePropertyChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(DevicePropertyChangedHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs EA in eaList)
                    {
                        // Update the header of the report column if the name changed
                        DevicePropertyUpdateEventArgs args = EA as DevicePropertyUpdateEventArgs;
                        if (args != null)
                        {
                            ReportDeviceUID reportDevUid = args.UpdatedDeviceUID as ReportDeviceUID;
                            if (reportDevUid != null)
                            {
                                // A name change updates the header's name label. Any other
                                // property change on the report refreshes the port label from the
                                // data port's communication device.
                                IDevice iReport = m_DeviceProvider.GetDevice(reportDevUid);
                                if (iReport is IReport)
                                {
                                    HeaderCell headerCell = GetHeaderCell(reportDevUid);
                                    if (headerCell != null)
                                    {
                                        if (args.UpdatedDeviceProperties != null &&
                                            args.UpdatedDeviceProperties.ArePropertiesModified(DevicePropertyModified.DeviceName))
                                        {
                                            headerCell.ReportNameLabel.Text = iReport.Name;
                                        }
                                        else
                                        {
                                            ICommunicationDevice commDevice = m_DeviceProvider.GetDataPortSettings(reportDevUid, PortAllocation.Primary);
                                            if (commDevice != null)
                                            {
                                                // Here the label shows the communication device's
                                                // name, while AddReport first fills it from the
                                                // DataPort string, cut at ';' for UDP settings.
                                                headerCell.ComPortLabel.Text = commDevice.GetName();
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        #region Implementation
        /// <summary>
        /// Pushes a report's stored index, frame, orientation and source back into every cell of
        /// that report's column, with the same index rules as CreateOutputTelegramCell. An index of
        /// 0 or more with choices checks the box and selects it, and -2 checks it with the index
        /// combo disabled. Anything else, including -99 for a target the report does not use,
        /// unchecks and disables the box.
        /// </summary>
        private void UpdateGridCell(ReportDeviceUID reportToBeUpdatedUID)
        {
            foreach (var control in m_ReportGrid.Controls)
            {
                OutputTelegramCell otc = (control as OutputTelegramCell);
                if (otc != null)
                {
                    try
                    {
                        ReportDeviceUID telegramReportDeviceUID = otc.ReportUID;
                        if (reportToBeUpdatedUID == telegramReportDeviceUID)
                        {
                            ReferenceFrameUID refFrameUid = otc.TrackableItemUID;
                            IReport ireport = m_DeviceProvider.GetDevice(telegramReportDeviceUID) as IReport;
                            int nIndex = (-99);
                            if (ireport.IsReferenceUsed(refFrameUid) == true)
                            {
                                nIndex = ireport.GetIndex(refFrameUid);
                            }

                            if ((otc.IndexComboBox.Count > 0) && (nIndex >= 0))
                            {
                                otc.EnableCheckBox.Checked = true;
                                otc.EnableCheckBox.Enabled = true;
                                otc.IndexComboBox.SelectedItem = nIndex;
                                otc.IndexComboBox.IsEnabled = true;                            
                            }
                            else if (nIndex == (-2))
                            {
                                otc.EnableCheckBox.Checked = true;
                                otc.EnableCheckBox.Enabled = true;
                                otc.IndexComboBox.IsEnabled = false;
                            }
                            else
                            {
                                otc.EnableCheckBox.Checked = false;
                                otc.EnableCheckBox.Enabled = false;
                            }

                            ReferenceFrameUID frameOfReference = ireport.GetFrameOfReference(refFrameUid);
                            if ((otc.FrameOfReferenceComboBox.ComboBox.Count > 0) && (frameOfReference != null))
                            {
                                otc.FrameOfReferenceComboBox.SelectedFrameOfReference = frameOfReference;
                            }

                            if (otc.OrientationComboBox.Count > 0)
                            {
                                // Stored enum values are turned into their Description text,
                                // because that text is what the combos hold.
                                string orientation = EnumSupport.GetDescriptionAttributeFromEnumValue(ireport.GetOrientation(refFrameUid));
                                otc.OrientationComboBox.SelectedItem = orientation;
                            }

                            if (otc.SourceComboBox.Count > 0)
                            {
                                string source = EnumSupport.GetDescriptionAttributeFromEnumValue(ireport.GetSource(refFrameUid));
                                otc.SourceComboBox.SelectedItem = source;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
        }
        /// <summary>
        /// Finds the column of this report's HeaderCell and removes that whole column. Only header
        /// cells carry a UID to match; the cells below are found by their column position.
        /// </summary>
        private void RemoveTelegramControlsFromGrid(ReportDeviceUID rUID)
        {
            int index = (-1);
            try
            {
                foreach (Control C in m_ReportGrid.Controls)
                {
                    HeaderCell hc = (C as HeaderCell);
                    if ((hc != null) && (hc.ReportUID == rUID))
                    {
                        // GetCellPosition gives the header's column, which is also the column of
                        // every cell belonging to that report.
                        index = m_ReportGrid.GetCellPosition(C).Column;
                        break;
                    }
                }
                if (index != (-1))
                {
                    RemoveColumn(m_ReportGrid, index);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        private HeaderCell GetHeaderCell(ReportDeviceUID rUID)
        {
            HeaderCell rHeaderCell = null;
            try
            {
                foreach (Control C in m_ReportGrid.Controls)
                {
                    HeaderCell hc = (C as HeaderCell);
                    if ((hc != null) && (hc.ReportUID == rUID))
                    {
                        rHeaderCell = hc;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return (rHeaderCell);
        }
        /// <summary>
        /// Removes one column. Its controls are unhooked from the change handlers and disposed,
        /// every control to its right moves one column left, and the last column style is dropped.
        /// Dropping the last style rather than the removed one keeps the widths right because all
        /// report columns are 350 wide; for example, removing column 2 of five leaves 100, 350,
        /// 350, 350.
        /// </summary>
        private void RemoveColumn(TableLayoutPanel panel, int nColumnIndex)
        {
            try
            {
                // A column index past the end is ignored, so a stale index removes nothing.
                if ((nColumnIndex >= panel.ColumnCount) || (panel.ColumnStyles == null))
                {
                    return;
                }
                // Clean-up controls.
                for (int nRowIndex = 0; nRowIndex < panel.RowCount; nRowIndex++)
                {
                    Control contentControl = panel.GetControlFromPosition(nColumnIndex, nRowIndex);
                    if (contentControl != null)
                    {
                        // Handlers are removed before Dispose so the form-wide change handler is
                        // not left attached to disposed controls.
                        Helpers.UnSubscribeToUnitAwareControlChanges(contentControl.Controls, UnitAwareControlChangeEventHandler);
                        UACHelper.UnSubscribeToProteusComboChanges(contentControl.Controls, ProteusComboChangeHandler);
                        contentControl.Dispose();
                        panel.Controls.Remove(contentControl);
                    }
                }

                // Move the other columns.
                for (int nRemainderColumnIndex = nColumnIndex + 1; nRemainderColumnIndex < panel.ColumnCount; nRemainderColumnIndex++)
                {
                    for (int nRowIndex = 0; nRowIndex < panel.RowCount; nRowIndex++)
                    {
                        // Columns are walked left to right, so each control moves into a slot that
                        // has already been emptied.
                        Control contentControl = panel.GetControlFromPosition(nRemainderColumnIndex, nRowIndex);
                        if (contentControl != null)
                        {
                            // Control found in this column.
                            panel.SetColumn(contentControl, nRemainderColumnIndex - 1);
                        }
                    }
                }

                // Remove the column styles.
                panel.ColumnStyles.RemoveAt(panel.ColumnCount - 1);
                panel.ColumnCount--;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Rebuilds the whole grid from the device provider and frame manager. Column 0 (100 wide)
        /// holds the target names, columns 1 to N hold one report each (350), and one more 350
        /// column stays empty for the next added report. Row 0 (60 high) holds the headers, each
        /// target gets an 80-high row, and a 30-high row closes the table. Example: 3 reports and 4
        /// targets give 5 columns and 6 rows.
        /// </summary>
        private void PopulateGrid()
        {
            // Loading reports.
            List<IReport> reports = new List<IReport>();
            if (m_DeviceProvider != null)
            {
                reports = m_DeviceProvider.GetAllReports();
            }

            m_ReportGrid.SuspendLayout();

            // Disable attachment to binding functions, so that the initial load doesn't get reported as a modified event
            Helpers.UnSubscribeToUnitAwareControlChanges(this.Controls, UnitAwareControlChangeEventHandler);
            UACHelper.UnSubscribeToProteusComboChanges(this.Controls, ProteusComboChangeHandler);

            // Remove any existing controls.
            foreach (var control in m_ReportGrid.Controls)
            {
                // Only BaseUserControl children are disposed here; the Clear below detaches every
                // control, including the designer's sample cells and labels.
                BaseUserControl bc = (control as BaseUserControl);
                if (bc != null)
                {
                    bc.Dispose();
                }
            }
            m_ReportGrid.AutoScroll = true;
            m_ReportGrid.Controls.Clear();

            // Reset the columns and rows.
            m_ReportGrid.RowCount = 0;
            m_ReportGrid.RowStyles.Clear();

            m_ReportGrid.ColumnCount = 0;
            m_ReportGrid.ColumnStyles.Clear();

            // Set columns.
            m_ReportGrid.ColumnCount = reports.Count + 2;  // Extra columns for names on the left.
            m_ReportGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
            for (int i = 0; i < reports.Count; i++)
            {
                m_ReportGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 350));

            }
            m_ReportGrid.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 350));

            // Set rows.
            List<IReferenceFrame> m_orderedReferenceFrames = GetSortedReportableReferenceFrames();
            int rowCount = m_orderedReferenceFrames.Count;

            // The extra two rows are the header row and the closing 30-high row. Labels are added
            // in list order, so row i+1 belongs to the i-th frame.
            m_ReportGrid.RowCount = rowCount + 2; // Extra row for the header.
            m_ReportGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 60));
            int rowIndex = 1;
            foreach (IReferenceFrame refFrame in m_orderedReferenceFrames)
            {
                try
                {
                    m_ReportGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 80));

                    string beaconName = refFrame.GetName();
                    StandardLabel beaconLabel = new StandardLabel();
                    beaconLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                            | AnchorStyles.Left)
                                            | AnchorStyles.Right));
                    beaconLabel.BackColor = System.Drawing.Color.Black;
                    beaconLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                    beaconLabel.ForeColor = System.Drawing.Color.SteelBlue;
                    beaconLabel.Location = new System.Drawing.Point(3, 3);
                    beaconLabel.Margin = new System.Windows.Forms.Padding(3);
                    beaconLabel.Name = "m_" + beaconName;
                    beaconLabel.Size = new System.Drawing.Size(94, 64);
                    beaconLabel.TabIndex = 2;
                    beaconLabel.Text = beaconName;
                    beaconLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    // The label's Tag carries the frame UID, tying each row label to its frame.
                    beaconLabel.Tag = refFrame.GetUID();
                    m_ReportGrid.Controls.Add(beaconLabel, 0, rowIndex);
                    rowIndex++;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            m_ReportGrid.RowStyles.Add(new RowStyle(SizeType.Absolute, 30));

            // Report columns start at 1 because column 0 holds the target names.
            int colIndex = 1;
            foreach (IReport report in reports)
            {
                AddReport(report, colIndex, m_orderedReferenceFrames);
                colIndex++;
            }

            m_ReportGrid.ResumeLayout();

            // All flags are cleared after the build, so the initial load is not treated as an edit
            // and OK starts disabled.
            Helpers.ClearUserModified(this.Controls);
            UACHelper.ClearProteusComboUserModified(this.Controls);
            m_OKButton.Enabled = false;

            // Colours are applied again because the labels and cells created above did not exist
            // when the constructor applied them.
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Adds one report: its header in row 0 of the given column, then one cell per frame in
        /// rows 1 and up, in the order of items. Each cell has its flags cleared and is then hooked
        /// to the change handlers. Before building the cells it finds which vessel or
        /// array-parented beacon the report already outputs, so single-output reports can restrict
        /// their enable boxes.
        /// </summary>
        private void AddReport(IReport iReport, int column, List<IReferenceFrame> items)
        {
            try
            {
                iReport.CheckTelegramsWrtVehicleReferencePointsFlag();

                IDevice iReportDevice = iReport as IDevice;
                ReportDeviceUID uid = iReportDevice.UID as ReportDeviceUID;

                bool bSupportsMultipleOutputs = iReport.SupportsMultipleOutputs;

                // Inset each report as a header.
                HeaderCell headerCell = new HeaderCell();
                headerCell.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                                    | AnchorStyles.Left)
                                    | AnchorStyles.Right));
                headerCell.BackColor = System.Drawing.Color.Black;
                headerCell.Location = new System.Drawing.Point(103, 3);
                headerCell.Name = "xxxColumnHeaderCell";
                headerCell.Size = new System.Drawing.Size(344, 54);
                // Tab order runs column by column: headers get 1000 + 100 × column and cells 10000
                // + 100 × column + row. For example, column 2 row 3 gives 1200 for the header and
                // 10203 for the cell.
                headerCell.TabIndex = 1000 + (100 * column);

                string port = iReportDevice.DataPort(PortAllocation.Primary);
                // For UDP settings only the text before the first ';' is shown in the port label.
                if (EthernetHelpers.IsUDPSettings(iReportDevice.DataPort(PortAllocation.Primary)))
                {
                    port = port.Split(';')[0];
                }

                headerCell.ComPortLabel.Text = port;
                string reportType = iReportDevice.DeviceType.ToString();
                reportType = reportType.ToUpper();
                // The device type name is uppercased and the REPORT_ text removed before it is
                // shown.
                headerCell.ReportTypeLabel.Text = reportType.Replace("REPORT_", "");
                headerCell.ReportNameLabel.Text = iReportDevice.Name;
                headerCell.ReportUID = uid;
                // The buttons find their report through this parent HeaderCell, so the header
                // carries ReportUID before it goes into the grid.
                headerCell.CloseReportButton.Click += CloseReportButton_Click;
                headerCell.EditPropertiesButton.Click += EditPropertiesButton_Click;

                m_ReportGrid.Controls.Add(headerCell, column, 0);

                // After the loop this holds the last listed target that is a surface vessel or
                // array-parented beacon and is already enabled in this report, either with index 0
                // or more plus free choices, or with -2. It is null when there is none.
                ReferenceFrameUID AvailableSurfaceVesselOrArrayReferenceFrameUID = null;

                //determine if a SV or ARRAY has been previously enabled
                foreach (IReferenceFrame itm in items)
                {
                    try
                    {
                        ReferenceFrameUID RefFrameUID = itm.GetUID();
                        // -99 means the report does not use this target; GetIndex is only called
                        // for targets the report does use.
                        int nIndex = (-99);
                        if (iReport.IsReferenceUsed(RefFrameUID) == true)
                        {
                            nIndex = iReport.GetIndex(RefFrameUID);
                        }
                        List<int> unusedIndices = iReport.GetUnusedIndices(RefFrameUID);
                        if (unusedIndices != null)
                        {
                            if (AllowUserDefinedIndexes(iReportDevice))
                            {
                                unusedIndices.Add(nIndex);
                            }
                            else if ((nIndex != (-99)) && (!unusedIndices.Contains(nIndex)))
                            {
                                unusedIndices.Add(nIndex);
                            }

                            if (unusedIndices.Count > 0)
                            {
                                try
                                {
                                    unusedIndices.Sort();
                                }
                                catch (Exception ex)
                                {
                                    WindowsEvent.Log(ex);
                                }
                            }
                        }

                        List<int> indexes = new List<int>(unusedIndices);
                        // -1 and -2 are removed because they mark the off and no-index states, not
                        // values a user can pick.
                        indexes.RemoveAll(n => n == -1);
                        indexes.RemoveAll(n => n == -2);

                        if ((indexes.Count > 0 && nIndex >= 0)||(nIndex==(-2)))
                        {
                            IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(RefFrameUID);

                            bool bIsSurfaceVeselBeacon = (RefFrameUID is SurfaceVesselReferenceFrameUID);
                            bool bIsBeacon = (RefFrameUID is BeaconDeviceUID);
                            bool bIsArrayBeaconWithoutVessel = false;
                            if (bIsBeacon)
                            {
                                ReferenceFrameUID parRef = refFrame.GetParentUID();
                                if (parRef != null)
                                {
                                    bIsArrayBeaconWithoutVessel = (parRef is ArrayReferenceFrameUID);
                                }
                            }

                            if (bIsSurfaceVeselBeacon || bIsArrayBeaconWithoutVessel)
                            {
                                AvailableSurfaceVesselOrArrayReferenceFrameUID = RefFrameUID;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }

                //Populate the Reference Grid
                int rowIndex = 1;
                foreach (IReferenceFrame itm in items)
                {
                    try
                    {
                        // Each cell is added, then its flags are cleared, then it is subscribed,
                        // so values set while creating it are not counted as user edits.
                        OutputTelegramCell otc = CreateOutputTelegramCell(iReport, column, rowIndex, itm,
                            uid, bSupportsMultipleOutputs, AvailableSurfaceVesselOrArrayReferenceFrameUID);
                        m_ReportGrid.Controls.Add(otc, column, rowIndex);
                        Helpers.ClearUserModified(otc.Controls);
                        UACHelper.ClearProteusComboUserModified(otc.Controls);

                        Helpers.SubscribeToUnitAwareControlChanges(otc.Controls, UnitAwareControlChangeEventHandler);
                        UACHelper.SubscribeToProteusComboChanges(otc.Controls, ProteusComboChangeHandler);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                    rowIndex++;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Builds one cell for a report and target pair and loads the report's stored settings into
        /// it. The index combo lists the free indexes plus the current one. The enable state
        /// follows the stored index, and the frame, source and mobility combos are filled from what
        /// the report allows for this target and hidden unless the box is checked. An exception is
        /// logged and the partly built cell is still returned.
        /// </summary>
        private OutputTelegramCell CreateOutputTelegramCell(IReport iReport, int column, int row, IReferenceFrame iRF,
            ReportDeviceUID reportUID, bool bSupportsMultipleOutputs, ReferenceFrameUID enabledSurfaceVesselOrArrayBeacon)
        {
            //Telegram for each item (reference)
            OutputTelegramCell otc = new OutputTelegramCell();
            try
            {
                ReferenceFrameUID trackableItemUID = iRF.GetUID();
                // The cell reports enable changes to
                // xxxOutputTelegramCell_EnableCheckBoxChangedEvent, which adjusts the other cells
                // of the same report.
                otc.EnableCheckBoxChangedEvent += xxxOutputTelegramCell_EnableCheckBoxChangedEvent;
                otc.BackColor = System.Drawing.Color.Black;
                otc.Location = new System.Drawing.Point(103, 63);
                otc.Name = "xxxOutputTelegramCell";
                otc.Size = new System.Drawing.Size(344, 74);
                otc.TabIndex = 10000 + (100 * column) + row;
                otc.TrackableItemUID = iRF.GetUID();
                otc.ReportUID = reportUID;
                otc.DeviceProvider = m_DeviceProvider;
                int nIndex = (-99);

                if (iReport.IsReferenceUsed(trackableItemUID) == true)
                {
                    nIndex = iReport.GetIndex(trackableItemUID);
                }

                List<int> unusedIndices = iReport.GetUnusedIndices(trackableItemUID);
                if (unusedIndices != null)
                {
                    // Add the selected index, if it doesn't already belong to the unused ones
                    if ((nIndex != (-99)) && (!unusedIndices.Contains(nIndex)))
                    {
                        unusedIndices.Add(nIndex);
                    }

                    if (unusedIndices.Count > 0)
                    {
                        try
                        {
                            unusedIndices.Sort();
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                    }
                }
                // A copy is filtered, so the combo holds the sorted free indexes without the -1
                // and -2 markers.
                List<int> indexes = new List<int>(unusedIndices);
                indexes.RemoveAll(n => n == -1);
                indexes.RemoveAll(n => n == -2);
                otc.IndexComboBox.Clear();
                foreach (int index in indexes)
                {
                    otc.IndexComboBox.Add(index);
                }

                // A selection is first preselected from GetNextAvailableIndex and flagged as
                // modified; the branch below replaces both when the report already holds a real
                // index.
                if (indexes.Count > 0)
                {
                    otc.IndexComboBox.SelectedItem = GetNextAvailableIndex(iReport, trackableItemUID);
                    otc.IndexComboBox.UserModified = true; // Ensure changes to ComboBox selection are recognised as a modification by the form save function
                }

                // Rules for the enable box: reports with multiple outputs allow every target.
                // Otherwise, when a vessel or array-parented beacon is already enabled, only that
                // target and beacons without a parent frame can be enabled; with none enabled,
                // every target can be.
                if (bSupportsMultipleOutputs)
                {
                    // Beacon supports multiple outputs
                    otc.EnableCheckBox.Enabled = true;
                }
                else if (enabledSurfaceVesselOrArrayBeacon != null)
                {
                    IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(trackableItemUID);

                    bool bIsBeacon = (trackableItemUID is BeaconDeviceUID);
                    bool bIsBeaconWithoutParent = false;
                    // Beacons with no parent frame stay enableable next to the enabled vessel or
                    // array beacon.
                    if (bIsBeacon && (refFrame.GetParentUID() == null))
                    {
                        bIsBeaconWithoutParent = true;
                    }

                    otc.EnableCheckBox.Enabled = (trackableItemUID == enabledSurfaceVesselOrArrayBeacon) || bIsBeaconWithoutParent;
                }
                else
                {
                    // This Beacon supports only one output
                    otc.EnableCheckBox.Enabled = true;
                }

                // A stored index of 0 or more replaces the preselection and clears its flag, so
                // opening the form does not count as a change. A stored -2 shows as checked, with
                // an empty, disabled index combo.
                if ((indexes.Count > 0) && (nIndex >= 0))
                {
                    otc.EnableCheckBox.Checked = true;
                    otc.EnableCheckBox.Enabled = true;
                    otc.IndexComboBox.SelectedItem = nIndex;
                    otc.IndexComboBox.UserModified = false;
                    otc.IndexComboBox.IsEnabled = true;
                }
                else if (nIndex == (-2))
                {
                    otc.EnableCheckBox.Checked = true;
                    otc.EnableCheckBox.Enabled = true;
                    otc.IndexComboBox.Clear();
                    otc.IndexComboBox.IsEnabled = false;
                }
                else
                {
                    otc.EnableCheckBox.Checked = false;
                }

                // Index controls are shown only for a checked cell that has index choices; a -2
                // cell has none, so they stay hidden.
                bool bVisible = (otc.EnableCheckBox.Checked && otc.IndexComboBox.Count > 0);
                otc.IndexComboBox.IsVisible = bVisible;
                otc.IndexLabel.Visible = bVisible;

                List<Type> FrameOfReference = iReport.GetAvailableFrameOfReferenceTypes(trackableItemUID);
                otc.FrameOfReferenceComboBox.Initialize(m_ReferenceFrameManager);
                otc.FrameOfReferenceComboBox.FrameOfReferenceTypeFilter = FrameOfReference;
                // The target's own frame is excluded, so a target cannot be picked as its own
                // frame of reference.
                otc.FrameOfReferenceComboBox.ExcludedReferenceFrameUID = trackableItemUID;
                otc.FrameOfReferenceComboBox.UpdateContent();

                ReferenceFrameUID FrameOfReferenceUID = iReport.GetFrameOfReference(trackableItemUID);
                if (FrameOfReferenceUID != null)
                {
                    otc.FrameOfReferenceComboBox.SelectedFrameOfReference = FrameOfReferenceUID;
                }
                else
                {
                    // With no stored frame the first offered frame is selected and flagged, so a
                    // later OK writes it to the report.
                    otc.FrameOfReferenceComboBox.SelectFirstItem();
                    otc.FrameOfReferenceComboBox.ComboBox.UserModified = true; // Ensure changes to ComboBox selection are recognised as a modification by the form save function
                }

                bVisible = (otc.EnableCheckBox.Checked && otc.FrameOfReferenceComboBox.ComboBox.Count > 0);
                otc.FrameOfReferenceComboBox.Visible = bVisible;
                otc.FrameLabel.Visible = bVisible;

                // Populate the Source ComboBox
                List<ReportSource> sources = iReport.GetAvailableSources(trackableItemUID);

                // Source choices are the Description texts of the sources the report allows for
                // this target, and the stored source is selected by its text.
                otc.SourceComboBox.IsEnabled = true;
                otc.SourceComboBox.Clear();
                foreach (ReportSource source in sources)
                {
                    string fetchDescription = EnumSupport.GetDescriptionAttributeFromEnumValue(source);
                    otc.SourceComboBox.Add(fetchDescription);
                }

                ReportSource currentSource = iReport.GetSource(trackableItemUID);
                string selectedDescription = EnumSupport.GetDescriptionAttributeFromEnumValue(currentSource);
                otc.SourceComboBox.SelectedItem = selectedDescription;

                // A Position source narrows the frame and orientation choices to the world frame
                // and LatLong, matching what AutoSetWorldFrameWithLatLongOrientation writes on
                // save.
                if (currentSource == ReportSource.DevicePosition)
                {
                    otc.OnlyShowWorldFrameAndLatLongOrientation();
                }

                // Source visibility reuses the frame-combo condition, so the source is shown
                // exactly when the frame combo is.
                otc.SourceComboBox.IsVisible = bVisible;
                otc.SourceLabel.Visible = bVisible;

                // Populate the MobilityStatus ComboBox
                List<ReportMobilityStatus> mobilityStatuses = iReport.GetAvailableMobilityStatuses(trackableItemUID);
                otc.MobilityStatusComboBox.IsEnabled = true;
                otc.MobilityStatusComboBox.Clear();

                // Without DP fixed support the only choice offered is POSITION_IS_ACOUSTIC,
                // whatever status the report stores.
                if (ProductSettings.SupportsDPFixedFlag())
                {
                    foreach (ReportMobilityStatus mobilityStatus in mobilityStatuses)
                    {
                        string fetchDescription = EnumSupport.GetDescriptionAttributeFromEnumValue(mobilityStatus);
                        otc.MobilityStatusComboBox.Add(fetchDescription);
                    }

                    string currentMobilityStatus = EnumSupport.GetDescriptionAttributeFromEnumValue(iReport.GetReportMobilityStatus(trackableItemUID));
                    otc.MobilityStatusComboBox.SelectedItem = currentMobilityStatus;
                }
                else
                {
                    otc.MobilityStatusComboBox.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(ReportMobilityStatus.UseCurrentBeaconMobility));
                    otc.MobilityStatusComboBox.SelectedIndex = 0;
                }

                // Mobility is shown only for checked beacon targets whose report offers more than
                // one status, since a single status leaves nothing to choose.
                bVisible = (otc.EnableCheckBox.Checked && (mobilityStatuses.Count > 1) && (trackableItemUID is BeaconDeviceUID));
                otc.MobilityStatusComboBox.IsVisible = bVisible;
                otc.MobilityStatusLabel.Visible = bVisible;

                bool bIsSensor = iReport.IsSensorReport();
                // The enable box is hidden when no frame of reference is offered, unless the
                // report is a sensor report.
                otc.EnableCheckBox.Visible = otc.FrameOfReferenceComboBox.ComboBox.Count > 0 || bIsSensor;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return otc;
        }

        /// <summary>
        /// Returns the beacon's interrogation channel ID when its current settings use
        /// SignalType.Ceres, and -1 otherwise; UIDs that are not beacons also give -1.
        /// </summary>
        private int SetDefaultIndex(DeviceUID deviceUID)
        {
            int defaultIndex = -1;
            IBeacon beacon = m_DeviceProvider.GetDevice(deviceUID) as IBeacon;
            if (beacon != null)
            {
                if (beacon.GetCurrentSettings().InterrogateChannel.SignalType == SignalType.Ceres)
                {
                    defaultIndex = beacon.GetCurrentSettings().InterrogateChannel.ChannelID;
                }
            }

            return defaultIndex;
        }
        /// <summary>
        /// True only for devices that are IReport and have AllowMultipleIndexes set; any other
        /// device gives false.
        /// </summary>
        private static bool AllowUserDefinedIndexes(IDevice iReportDevice)
        {
            if (!(iReportDevice is IReport))
            {
                return false;
            }

            return ((IReport)iReportDevice).AllowMultipleIndexes;
        }
        /// <summary>
        /// Runs over every cell of the report whose enable box changed. When the changed cell is
        /// enabled with no real index (-1), it gets the next available index, or else the first
        /// choice, flagged as modified; with a real index, that index is reselected. In
        /// single-output reports, enabling a vessel or array-parented beacon disables and unchecks
        /// every other vessel or array-parented beacon of that report, and disabling it re-enables
        /// all other cells.
        /// </summary>
        private void xxxOutputTelegramCell_EnableCheckBoxChangedEvent(ReferenceFrameUID changedTrackableItemUID, ReportDeviceUID changedReportUID, bool bEnabled)
        {
            foreach (var control in m_ReportGrid.Controls)
            {
                OutputTelegramCell otc = (control as OutputTelegramCell);
                if (otc != null)
                {
                    try
                    {
                        ReportDeviceUID telegramReportDeviceUID = otc.ReportUID;
                        if (changedReportUID == telegramReportDeviceUID)
                        {
                            IReport ireport = m_DeviceProvider.GetDevice(telegramReportDeviceUID) as IReport;
                            bool bSupportsMultipleOutputs = ireport.SupportsMultipleOutputs;
                            ReferenceFrameUID refFrameUid = otc.TrackableItemUID;
                            if (bEnabled && (refFrameUid == changedTrackableItemUID))
                            {
                                if (ireport.GetRealIndex(refFrameUid) == (-1))
                                {
                                    // GetNextAvailableIndex returns -1 for targets without an
                                    // interrogation channel, so those fall back to the first item
                                    // in the combo.
                                    int nIndex = GetNextAvailableIndex(ireport, changedTrackableItemUID);
                                    if (nIndex != (-1))
                                    {
                                        otc.IndexComboBox.SelectedItem = nIndex;
                                        otc.IndexComboBox.UserModified = true; // Ensure changes to ComboBox selection are recognised as a modification by the form save function
                                    }
                                    else if (otc.IndexComboBox.Count > 0)
                                    {
                                        otc.IndexComboBox.SelectedIndex = 0;
                                        otc.IndexComboBox.UserModified = true; // Ensure changes to ComboBox selection are recognised as a modification by the form save function
                                    }
                                }
                                else
                                {
                                    otc.IndexComboBox.SelectedItem = ireport.GetRealIndex(refFrameUid);
                                }
                            }

                            if (!bSupportsMultipleOutputs)
                            {
                                IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(changedTrackableItemUID);
                                bool bIsSurfaceVeselBeacon = (changedTrackableItemUID is SurfaceVesselReferenceFrameUID);
                                bool bIsChangedBeacon = (changedTrackableItemUID is BeaconDeviceUID);
                                bool bIsChangedArrayBeaconWithoutVessel = false;

                                if (bIsChangedBeacon)
                                {
                                    ReferenceFrameUID parRef = refFrame.GetParentUID();
                                    if (parRef != null)
                                    {
                                        bIsChangedArrayBeaconWithoutVessel = (parRef is ArrayReferenceFrameUID);
                                    }
                                }

                                IReferenceFrame availableReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(refFrameUid);

                                bool bAvailableRefIsSurfaceVesselOrWithoutVessel = (refFrameUid is SurfaceVesselReferenceFrameUID);
                                bool bAvailableRefIsBeacon = (refFrameUid is BeaconDeviceUID);
                                bool bAvailableRefIsArrayBeaconWithoutVessel = false;
                                if (bAvailableRefIsBeacon)
                                {
                                    ReferenceFrameUID parRef = availableReferenceFrame.GetParentUID();
                                    if (parRef != null)
                                    {
                                        bAvailableRefIsArrayBeaconWithoutVessel = (parRef is ArrayReferenceFrameUID);
                                    }
                                }

                                // Other cells are changed only when the target that changed is a
                                // vessel or array-parented beacon; changes on any other target
                                // leave their enable state alone.
                                if (refFrameUid != changedTrackableItemUID && (bIsSurfaceVeselBeacon || bIsChangedArrayBeaconWithoutVessel))
                                {
                                    if (bEnabled)
                                    {
                                        if (bAvailableRefIsSurfaceVesselOrWithoutVessel || bAvailableRefIsArrayBeaconWithoutVessel)
                                        {
                                            otc.EnableCheckBox.Enabled = false;
                                            otc.EnableCheckBox.Checked = false;
                                        }
                                        else
                                        {
                                            otc.EnableCheckBox.Enabled = true;
                                        }
                                    }
                                    else
                                    {
                                        otc.EnableCheckBox.Enabled = true;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
        }
        /// <summary>
        /// Scans every checked cell in the grid, across all reports, and reports whether a target
        /// other than uID has nIndex selected. Cells with no selection are skipped.
        /// </summary>
        private bool IsIndexInUse(int nIndex, ReferenceFrameUID uID)
        {
            bool bIndexInUse = false;
            try
            {
                foreach (var control in m_ReportGrid.Controls)
                {
                    OutputTelegramCell otc = (control as OutputTelegramCell);
                    if ((otc != null)&&(otc.IndexComboBox.SelectedItem!=null)&&(otc.EnableCheckBox.Checked))
                    {
                        if ((int)otc.IndexComboBox.SelectedItem == nIndex)
                        {
                            if (uID != otc.TrackableItemUID)
                            {
                                bIndexInUse = true;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return (bIndexInUse);
        }
        /// <summary>
        /// Picks an index whose last two digits equal the beacon's interrogation channel ID.
        /// Example: free indexes [3, 105, 205] and channel 5 give 105, because 105 % 100 = 5. When
        /// nothing matches, Find returns 0 and the first free index is used instead. Without
        /// multiple indexes, an index already used by another target is replaced by the first free
        /// one not in use. Targets that are not beacons, or have no interrogation channel, get -1.
        /// </summary>
        private int GetNextAvailableIndex(IReport iReport, ReferenceFrameUID trackableItemUID)
        {
            int index = (-1);
            try
            {
                // A new list is built from the report's free indexes, so removing -1 and -2 leaves
                // the report's own list unchanged.
                List<int> indexes = new List<int>(iReport.GetUnusedIndices(trackableItemUID));
                indexes.RemoveAll(n => n == -1);
                indexes.RemoveAll(n => n == -2);
                IBeacon nbeacon = m_DeviceProvider.GetDevice(trackableItemUID as DeviceUID) as IBeacon;

                if (nbeacon != null && nbeacon.InterrogateChannel != null)
                {
                    int nAddress = nbeacon.InterrogateChannel.ChannelID;
                    index = indexes.Find(i => ((i % 100) == nAddress));
                    if ((index == 0) && (indexes.Count > 0))
                    {
                        index = indexes[0];
                    }

                    if (iReport.AllowMultipleIndexes)
                    {
                        index = indexes.Find(i => ((i % 100) == nAddress));
                    }
                    else if (IsIndexInUse(index, trackableItemUID))
                    {
                        // In the case that the indexes are not user defined and the selected index is already in use by
                        // another beacon, try to find a more suitable index, and only if one is not found just use the first available
                        for (int i = 0; i < indexes.Count; ++i)
                        {
                            if (!IsIndexInUse(indexes[i], trackableItemUID))
                            {
                                index = indexes[i];
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return (index);
        }
        /// <summary>
        /// True when the frame's parent is a vehicle frame; a UID the manager does not return a
        /// frame for gives false.
        /// </summary>
        private bool ParentIsVehicle(ReferenceFrameUID rfuid)
        {
            bool bIsVessel = false;
            IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(rfuid);
            if (refFrame != null)
            {
                bIsVessel = refFrame.GetParentUID() is VehicleReferenceFrameUID;
            }
            return bIsVessel;
        }

        /// <summary>
        /// Rows are the vehicle and beacon frames, minus any whose parent is a vehicle frame,
        /// sorted with m_ReferenceFrameTypeAndNameComparer. PopulateGrid and DeviceInstanceReady
        /// both use this list, so labels and cells share one row order.
        /// </summary>
        private List<IReferenceFrame> GetSortedReportableReferenceFrames()
        {
            List<ReferenceFrameUID> all = m_ReferenceFrameManager.GetAllReferenceFrames();
            List<ReferenceFrameUID> referenceFrames = all.FindAll(uid => ((uid is VehicleReferenceFrameUID) || (uid is BeaconDeviceUID)));
            referenceFrames.RemoveAll(uid => (ParentIsVehicle(uid)));

            List<IReferenceFrame> orderedReferenceFrames = new List<IReferenceFrame>();
            foreach (ReferenceFrameUID uid in referenceFrames)
            {
                orderedReferenceFrames.Add(m_ReferenceFrameManager.GetReferenceFrame(uid));
            }
            orderedReferenceFrames.Sort(m_ReferenceFrameTypeAndNameComparer);
            return orderedReferenceFrames;
        }

        /// <summary>
        /// Change handlers are detached as closing begins, so no change events reach
        /// UnitAwareControlChangeEventHandler while the form is torn down.
        /// </summary>
        private void OutputTelegramEditorForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Helpers.UnSubscribeToUnitAwareControlChanges(this.Controls, UnitAwareControlChangeEventHandler);
            UACHelper.UnSubscribeToProteusComboChanges(this.Controls, ProteusComboChangeHandler);
        }
        /// <summary>
        /// Hub subscriptions are dropped after the form closes; a failure is logged rather than
        /// thrown out of the close event.
        /// </summary>
        private void OutputTelegramEditorForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                this.UnSubscribe();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Opens the properties dialog for one report. After OK, with the properties accepted, it
        /// writes back only the properties flagged as modified. Advanced settings are written only
        /// when the dialog's advanced controls are valid, and baud rate and framing go to the data
        /// port's communication device.
        /// </summary>
        private void ShowReportPropertiesDialog(ReportDeviceUID rUID, bool bForceAdvancedTabPageToForeground)
        {
            try
            {
                ReportPropertiesForm dlgReportEdit = new ReportPropertiesForm();
                dlgReportEdit.ForceAdvancedTabPageToForeground = bForceAdvancedTabPageToForeground;
                dlgReportEdit.ShowAdvancedFieldsUserModified = bForceAdvancedTabPageToForeground;
                dlgReportEdit.ShowAllFieldsUserModified = false;

                dlgReportEdit.Initialize(m_ReferenceFrameManager, m_DeviceProvider, m_UserTransactionLog, rUID);
                if (dlgReportEdit.ShowDialog() == DialogResult.OK)
                {
                    if (dlgReportEdit.PropertiesAreOK)
                    {
                        IDevice ireportDevice = m_DeviceProvider.GetDevice(rUID);
                        IReport iReport = ireportDevice as IReport;

                        if (iReport != null)
                        {
                            // Only save the options that were changed

                            if (dlgReportEdit.ReportPropertiesCtrl.Props.TelegramNameModified)
                            {
                                ireportDevice.SetName(dlgReportEdit.ReportPropertiesCtrl.Props.TelegramName);
                            }

                            if (dlgReportEdit.ReportPropertiesCtrl.Props.CommsPortModified)
                            {
                                // The data channel is assigned before the port's communication
                                // device is fetched below, so baud rate and framing apply to the
                                // newly assigned port.
                                m_DeviceProvider.AssignDataChannel(rUID, dlgReportEdit.ReportPropertiesCtrl.Props.CommsPort, PortAllocation.Primary);
                            }

                            if (dlgReportEdit.ReportPropertiesCtrl.Props.BeaconDefaultSelectedFrameOfReferenceModified)
                            {
                                iReport.BeaconDefaultSelectedFrameOfReference = (dlgReportEdit.ReportPropertiesCtrl.Props.BeaconDefaultSelectedFrameOfReference);
                            }

                            if (dlgReportEdit.ReportPropertiesCtrl.Props.BeaconDefaultOrientationModified)
                            {
                                iReport.BeaconDefaultOrientation = (dlgReportEdit.ReportPropertiesCtrl.Props.BeaconDefaultOrientation);
                            }

                            if (dlgReportEdit.ReportPropertiesCtrl.Props.BeaconDefaultSourceModified)
                            {
                                iReport.BeaconDefaultSource = dlgReportEdit.ReportPropertiesCtrl.Props.BeaconDefaultSource;
                            }

                            // Advanced settings are written as a group only when the dialog's
                            // advanced controls are valid; otherwise every advanced change is
                            // skipped, including ones flagged as modified.
                            if (dlgReportEdit.ReportPropertiesCtrl.AdvancedControlsValid())
                            {
                                if (dlgReportEdit.ReportPropertiesCtrl.Props.SSBOnSubseaVehicleModified)
                                {
                                    iReport.AllowSSBOnSubseaVehicle = (dlgReportEdit.ReportPropertiesCtrl.Props.AllowSSBOnSubseaVehicle);
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.SendZeroForBlankFieldsModified)
                                {
                                    iReport.SendZeroForBlankFields = (dlgReportEdit.ReportPropertiesCtrl.Props.SendZeroForBlankFields);
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.UserDefinedIndexesModified)
                                {
                                    iReport.AllowMultipleIndexes = (dlgReportEdit.ReportPropertiesCtrl.Props.UserDefinedIndexes);
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.MinTelegramSpacingMillisecondsModified)
                                {
                                    iReport.MinTelegramSpacingMilliseconds = dlgReportEdit.ReportPropertiesCtrl.Props.MinTelegramSpacingMilliseconds;
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.TelegramCountModified)
                                {
                                    iReport.TelegramCount = (dlgReportEdit.ReportPropertiesCtrl.Props.TelegramCount);
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.TelegramOutputSDLimit_mModified)
                                {
                                    iReport.TelegramOutputSDLimit_m = (dlgReportEdit.ReportPropertiesCtrl.Props.TelegramOutputSDLimit_m);
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.SDScaleFactorModified)
                                {
                                    iReport.SDScaleFactor = (dlgReportEdit.ReportPropertiesCtrl.Props.SDScaleFactor);
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.InvertPitchModified)
                                {
                                    iReport.InvertPitch = dlgReportEdit.ReportPropertiesCtrl.Props.InvertPitch;
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.InvertRollModified)
                                {
                                    iReport.InvertRoll = dlgReportEdit.ReportPropertiesCtrl.Props.InvertRoll;
                                }
                            }

                            ICommunicationDevice commDevice = m_DeviceProvider.GetDataPortSettings(rUID, PortAllocation.Primary);
                            if (commDevice != null)
                            {
                                if (dlgReportEdit.ReportPropertiesCtrl.Props.BaudRateModified)
                                {
                                    commDevice.BaudRate = dlgReportEdit.ReportPropertiesCtrl.Props.BaudRate;
                                }

                                if (dlgReportEdit.ReportPropertiesCtrl.Props.DataParityStopModified)
                                {
                                    commDevice.DataParityStop = dlgReportEdit.ReportPropertiesCtrl.Props.DataParityStop;
                                }
                            }
                        }

                        dlgReportEdit.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion

        #region Designer
        /// <summary>
        /// Disposes the designer components along with the form. OK and Cancel both dispose the
        /// form after closing it and ignore any exception from doing so.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Designer-built layout. The grid's header, cell and labels here are design-time samples
        /// that PopulateGrid clears. The hidden buttons are set as AcceptButton and CancelButton so
        /// that Enter and Escape reach the OK and Cancel handlers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputTelegramEditorForm));
            m_CancelButton = new Ixmebex.UIControls.StandardButton();
            m_OKButton = new Ixmebex.UIControls.StandardButton();
            m_AddReportButton = new Ixmebex.UIControls.StandardButton();
            m_HiddenOKButton = new System.Windows.Forms.Button();
            m_HiddenCancelButton = new System.Windows.Forms.Button();
            m_ReportGrid = new SpecialTableLayoutPanelWithBorder();
            testColumnHeaderCell = new HeaderCell();
            standardLabel12 = new Ixmebex.UIControls.StandardLabel();
            standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            testOutputTelegramCell = new OutputTelegramCell();
            m_ReportGrid.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 1;
            this.m_CancelButton.Image = (System.Drawing.Image)resources.GetObject("m_CancelButton.Image");
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(776, 486);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.OrangeLook = false;
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 1;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CancelButton_Click);
            // 
            // m_OKButton
            // 
            this.m_OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_OKButton.BackColor = System.Drawing.Color.Transparent;
            this.m_OKButton.BorderWidth = 2;
            this.m_OKButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_OKButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_OKButton.Checked = false;
            this.m_OKButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_OKButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_OKButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_OKButton.HideImageWhenDisabled = false;
            this.m_OKButton.HorizontalImageOverlapWithText = 1;
            this.m_OKButton.Image = (System.Drawing.Image)resources.GetObject("m_OKButton.Image");
            this.m_OKButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.m_OKButton.InsideBorderMargin = 2;
            this.m_OKButton.Label = "OK";
            this.m_OKButton.Location = new System.Drawing.Point(694, 486);
            this.m_OKButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_OKButton.Name = "m_OKButton";
            this.m_OKButton.OrangeLook = false;
            this.m_OKButton.PressShift = 2;
            this.m_OKButton.Size = new System.Drawing.Size(80, 60);
            this.m_OKButton.TabIndex = 0;
            this.m_OKButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_OKButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_OKButton.Toggle = false;
            this.m_OKButton.UseButtonPressedBorderColour = true;
            this.m_OKButton.VerticalTextShift = 0;
            this.m_OKButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_OKButton_Click);
            // 
            // m_AddReportButton
            // 
            this.m_AddReportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AddReportButton.BackColor = System.Drawing.Color.Transparent;
            this.m_AddReportButton.BorderWidth = 2;
            this.m_AddReportButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_AddReportButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_AddReportButton.Checked = false;
            this.m_AddReportButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_AddReportButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AddReportButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_AddReportButton.HideImageWhenDisabled = false;
            this.m_AddReportButton.HorizontalImageOverlapWithText = 1;
            this.m_AddReportButton.Image = (System.Drawing.Image)resources.GetObject("m_AddReportButton.Image");
            this.m_AddReportButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddReportButton.InsideBorderMargin = 2;
            this.m_AddReportButton.Label = "Add";
            this.m_AddReportButton.Location = new System.Drawing.Point(591, 486);
            this.m_AddReportButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_AddReportButton.Name = "m_AddReportButton";
            this.m_AddReportButton.OrangeLook = false;
            this.m_AddReportButton.PressShift = 2;
            this.m_AddReportButton.Size = new System.Drawing.Size(80, 60);
            this.m_AddReportButton.TabIndex = 2;
            this.m_AddReportButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_AddReportButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_AddReportButton.Toggle = false;
            this.m_AddReportButton.UseButtonPressedBorderColour = true;
            this.m_AddReportButton.VerticalTextShift = 0;
            this.m_AddReportButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_AddReportButton_Click);
            // 
            // m_HiddenOKButton
            // 
            this.m_HiddenOKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenOKButton.Location = new System.Drawing.Point(705, 503);
            this.m_HiddenOKButton.Name = "m_HiddenOKButton";
            this.m_HiddenOKButton.Size = new System.Drawing.Size(53, 23);
            this.m_HiddenOKButton.TabIndex = 17;
            this.m_HiddenOKButton.Text = "OK_Hide";
            this.m_HiddenOKButton.UseVisualStyleBackColor = true;
            this.m_HiddenOKButton.Click += new System.EventHandler(this.m_HiddenOKButton_Click);
            // 
            // m_HiddenCancelButton
            // 
            this.m_HiddenCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_HiddenCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_HiddenCancelButton.Location = new System.Drawing.Point(789, 503);
            this.m_HiddenCancelButton.Name = "m_HiddenCancelButton";
            this.m_HiddenCancelButton.Size = new System.Drawing.Size(53, 23);
            this.m_HiddenCancelButton.TabIndex = 17;
            this.m_HiddenCancelButton.Text = "Cancel_Hide";
            this.m_HiddenCancelButton.UseVisualStyleBackColor = true;
            this.m_HiddenCancelButton.Click += new System.EventHandler(this.m_HiddenCancelButton_Click);
            // 
            // m_ReportGrid
            // 
            this.m_ReportGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ReportGrid.AutoScroll = true;
            this.m_ReportGrid.ColumnCount = 3;
            this.m_ReportGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 100F));
            this.m_ReportGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 350F));
            this.m_ReportGrid.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 488F));
            this.m_ReportGrid.Controls.Add(this.testColumnHeaderCell, 1, 0);
            this.m_ReportGrid.Controls.Add(this.standardLabel12, 0, 3);
            this.m_ReportGrid.Controls.Add(this.standardLabel1, 0, 2);
            this.m_ReportGrid.Controls.Add(this.standardLabel2, 0, 1);
            this.m_ReportGrid.Controls.Add(this.testOutputTelegramCell, 1, 1);
            this.m_ReportGrid.ExternalBorderColor = System.Drawing.Color.DarkBlue;
            this.m_ReportGrid.HeaderGridColor = System.Drawing.Color.DarkBlue;
            this.m_ReportGrid.InternalGridColor = System.Drawing.Color.DarkBlue;
            this.m_ReportGrid.Location = new System.Drawing.Point(0, 0);
            this.m_ReportGrid.Margin = new System.Windows.Forms.Padding(0);
            this.m_ReportGrid.Name = "m_ReportGrid";
            this.m_ReportGrid.RowCount = 6;
            this.m_ReportGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 60F));
            this.m_ReportGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.m_ReportGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.m_ReportGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.m_ReportGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.m_ReportGrid.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 80F));
            this.m_ReportGrid.Size = new System.Drawing.Size(867, 475);
            this.m_ReportGrid.TabIndex = 16;
            // 
            // testColumnHeaderCell
            // 
            this.testColumnHeaderCell.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.testColumnHeaderCell.BackColor = System.Drawing.Color.Black;
            this.testColumnHeaderCell.Location = new System.Drawing.Point(103, 3);
            this.testColumnHeaderCell.Name = "testColumnHeaderCell";
            this.testColumnHeaderCell.Size = new System.Drawing.Size(344, 54);
            this.testColumnHeaderCell.TabIndex = 3;
            // 
            // standardLabel12
            // 
            this.standardLabel12.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel12.BackColor = System.Drawing.Color.Black;
            this.standardLabel12.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel12.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel12.Location = new System.Drawing.Point(3, 223);
            this.standardLabel12.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabel12.Name = "standardLabel12";
            this.standardLabel12.Size = new System.Drawing.Size(94, 74);
            this.standardLabel12.TabIndex = 2;
            this.standardLabel12.Text = "101";
            this.standardLabel12.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // standardLabel1
            // 
            this.standardLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(3, 143);
            this.standardLabel1.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(94, 74);
            this.standardLabel1.TabIndex = 2;
            this.standardLabel1.Text = "101";
            this.standardLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // standardLabel2
            // 
            this.standardLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(3, 63);
            this.standardLabel2.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(94, 74);
            this.standardLabel2.TabIndex = 2;
            this.standardLabel2.Text = "101";
            this.standardLabel2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // testOutputTelegramCell
            // 
            this.testOutputTelegramCell.BackColor = System.Drawing.Color.Black;
            this.testOutputTelegramCell.DeviceProvider = null;
            this.testOutputTelegramCell.Location = new System.Drawing.Point(103, 63);
            this.testOutputTelegramCell.Name = "testOutputTelegramCell";
            this.testOutputTelegramCell.ReportUID = null;
            this.testOutputTelegramCell.Size = new System.Drawing.Size(344, 74);
            this.testOutputTelegramCell.TabIndex = 5;
            this.testOutputTelegramCell.TrackableItemUID = null;
            // 
            // OutputTelegramEditorForm
            // 
            this.AcceptButton = this.m_HiddenOKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_HiddenCancelButton;
            this.ClientSize = new System.Drawing.Size(866, 562);
            this.Controls.Add(this.m_ReportGrid);
            this.Controls.Add(this.m_AddReportButton);
            this.Controls.Add(this.m_CancelButton);
            this.Controls.Add(this.m_OKButton);
            this.Controls.Add(this.m_HiddenCancelButton);
            this.Controls.Add(this.m_HiddenOKButton);
            this.DoubleBuffered = true;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 590);
            this.Name = "OutputTelegramEditorForm";
            this.Text = "Output Telegram Editor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OutputTelegramEditorForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.OutputTelegramEditorForm_FormClosed);
            m_ReportGrid.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion

        #region Private Members
        /// <summary>
        /// Set by Subscribe and null before then; PopulateGrid only loads reports when this is set.
        /// </summary>
        private Ixmebex.DeviceManager.Interface.IDeviceProvider m_DeviceProvider;
        private Ixmebex.NReferenceFrame.IReferenceFrameManager m_ReferenceFrameManager;
        private Ixmebex.UI.IUserTransactionLog m_UserTransactionLog;
        private Ixmebex.UI.UISubscriptionHub m_UISubscriptionHub;
        /// <summary>
        /// May be null; every job save in this form is guarded by a null check.
        /// </summary>
        private Ixmebex.SystemManager.IJobFileManager m_JobFileManager;
        private System.ComponentModel.IContainer components;
        private Ixmebex.UIControls.StandardButton m_CancelButton;
        private Ixmebex.UIControls.StandardButton m_OKButton;
        private Ixmebex.UIControls.StandardButton m_AddReportButton;
        private Ixmebex.UIControls.SpecialTableLayoutPanelWithBorder m_ReportGrid;
        protected Ixmebex.UIControls.StandardLabel standardLabel12;
        protected Ixmebex.UIControls.StandardLabel standardLabel1;
        protected Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.OutputTelegramCell testOutputTelegramCell;
        private Ixmebex.UIControls.HeaderCell testColumnHeaderCell;
        /// <summary>
        /// Orders the grid rows in GetSortedReportableReferenceFrames.
        /// </summary>
        private ReferenceFrameTypeAndNameComparer m_ReferenceFrameTypeAndNameComparer = new ReferenceFrameTypeAndNameComparer();
        private System.Windows.Forms.Button m_HiddenOKButton;
        private System.Windows.Forms.Button m_HiddenCancelButton;

        /// <summary>
        /// Created here rather than in the designer code; its Tick handler and interval are set in
        /// the constructor.
        /// </summary>
        private System.Windows.Forms.Timer m_UndoUserModifictationTimer = new System.Windows.Forms.Timer();

        #endregion
    }
}
