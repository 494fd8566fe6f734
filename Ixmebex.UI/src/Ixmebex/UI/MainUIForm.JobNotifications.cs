/*
 * Reacts to job and redundancy notifications for the main operator window and carries out the
 * matching screen work. JobStateChangedHandler and DualRedundantStateChangedHandler move each
 * batch onto the UI thread. Every job state then goes through HandleJobState, which shows or
 * closes a wait screen, rebuilds the window after a load, and hands over to HandleJobUnloaded once
 * a job is unloaded so a new job can be started. Starting a new job sets m_bNewJobBeingCreated,
 * and the next Loaded state reads that flag to open the job editor. On close,
 * UnSubscribeOnUIClosing detaches the handlers; for printing, the dialog choice is stored in a
 * field and acted on from a one-shot timer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

using System.Windows.Threading;

using Ixmebex.Filters;
using Ixmebex.FilterMgr;
using Ixmebex.Scheduler;
using Ixmebex.TrackerObservations;
using Ixmebex.Helpers;

using Ixmebex.SystemManager;
using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.Wpf;
using Ixmebex.BeaconSetup;

using Ixmebex.DeviceManager.Interface;

using Ixmebex.Generic.DataTypes.Primitives;

using Ixmebex.DeviceManager.TODInterface;
using Ixmebex.AlarmModel;
using NativePrintSupport = Ixmebex.UIControls.TimePlotWithLegendCtrl.NativePrintSupport;

namespace Ixmebex.UI
{
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
    {
        #region Job Notifications
        /// <summary>
        /// Runs the window's reaction to one job state, then always refreshes the menus and the job
        /// name unless a Loaded step returns early; src is only appended to the event log text.
        /// </summary>
        private void HandleJobState(JobState state, string src)
        {
            // Only a change of state does any work, so two Loaded notifications in a row run the
            // load steps once. The field is updated before the switch, so a state raised while
            // this one is being handled is compared against the new value.
            if (state == m_LocalJobState)
            {
                // ignore if we have already been notified
                return;
            }
            m_LocalJobState = state;

            switch (m_LocalJobState)
            {
                case JobState.UnLoading:
                    { Ixmebex.Helpers.WindowsEvent.Log("UI received Job UnLoading " + src, EventLogEntryType.Information);
                        try
                        {
                            // The threaded wait form is only used when the WPF splash window is
                            // absent; when that window exists, the Loading and Loaded cases just
                            // change its status text instead.
                            if (m_WpfSplashWindow == null)
                            {
                                // The visibility check keeps a second wait form from being opened
                                // when one is already showing from an earlier state.
                                if (!WaitForCompletionForm.IsSplashScreenThreadedVisible())
                                {
                                    Size loadingJobSize = WaitForCompletionForm.GetSizeThreaded();
                                    // Centres the wait form on this window: with the window at
                                    // X=100 and 1000 wide and the wait form 400 wide, X is 100 +
                                    // (1000 - 400) / 2 = 400, and Y is worked out the same way.
                                    Point loadingJobLocation = new Point(Location.X + (Size.Width - loadingJobSize.Width) / 2,
                                                                         Location.Y + (Size.Height - loadingJobSize.Height) / 2 );
                                    WaitForCompletionForm.ShowWaitForCompletionFormThreaded(FormStartPosition.Manual, loadingJobLocation);
                                }
                                WaitForCompletionForm.UpdateStatusStringThreaded("Preparing to load ...");
                            }
                        }
                        catch (Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex);
                            MessageBox.Show("MainUIForm.JobStateChangedHandler : JobState.Loading\n" + ex.ToString());
                        }
                    }
                    break;

                case JobState.UnLoaded5G:
                    {
                        Ixmebex.Helpers.WindowsEvent.Log("UI received Job UnLoaded: Failed to load 5G job because no longer supported " + src, EventLogEntryType.Information);

                        // Both wait screens are closed before the modal question below is asked.
                        if (m_WpfSplashWindow != null) { m_WpfSplashWindow.Close(); m_WpfSplashWindow = null; }
                        WaitForCompletionForm.CloseSplashScreenThreaded();


                        // NEW JOB PROMPT HERE
                        if (MessageForm.ShowDialog("This job contains 5G transceivers/beacons which are no longer supported.\r\n\r\n" +
                                        "Would you like to create a new job?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen, new Point(), new Size()) == DialogResult.Yes)
                        {
                            LogUserTransaction("User seleted to create a new job following abort of non-supported 5G job");
                            // Yes reuses the ordinary unloaded path, which opens the new-job
                            // dialog or, on single-job products, starts the fixed job directly.
                            HandleJobUnloaded(src);
                        }
                        else
                        {
                            LogUserTransaction("User seleted to open an existing job following abort of non-supported 5G job");
                            // No calls the open-job menu handler directly, with null sender and
                            // arguments, to let the user pick an existing job.
                            openJobMenuItem_Click(null, null);
                        }
                    }
                    break;

                case JobState.UnLoaded:
                    Ixmebex.Helpers.WindowsEvent.Log("UI received Job UnLoaded " + src, EventLogEntryType.Information);

                    if (m_WpfSplashWindow != null) { m_WpfSplashWindow.Close();   m_WpfSplashWindow = null; }
                    // Closes the wait screens before HandleJobUnloaded, which may show the modal
                    // new-job dialog.
                    WaitForCompletionForm.CloseSplashScreenThreaded();
                    HandleJobUnloaded(src);
                    break;

                case JobState.Loading:
                    {
                        Ixmebex.Helpers.WindowsEvent.Log("UI received Job Loading " + src, EventLogEntryType.Information);

                        // A new load clears the closing flag set while the previous job was being
                        // closed.
                        m_bClosingJob = false;
                        try
                        {
                            // The UI is cleared before the new job's data arrives, so nothing from
                            // the previous job stays on screen during loading.
                            ClearUI();
                            if (m_WpfSplashWindow != null) { m_WpfSplashWindow.StatusText = "Loading Job"; }
                            else
                            {
                                if (!WaitForCompletionForm.IsSplashScreenThreadedVisible())
                                {
                                    Size loadingJobSize = WaitForCompletionForm.GetSizeThreaded();
                                    Point loadingJobLocation = new Point(Location.X +(Size.Width  -loadingJobSize.Width) /2,
                                                                         Location.Y +(Size.Height -loadingJobSize.Height) /2) ;
                                    WaitForCompletionForm.ShowWaitForCompletionFormThreaded(FormStartPosition.Manual, loadingJobLocation );
                                }
                                WaitForCompletionForm.UpdateStatusStringThreaded("Loading Job...");
                            }
                        }
                        catch (Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex);
                            MessageBox.Show("MainUIForm.JobStateChangedHandler : JobState.Loading\n" + ex.ToString());
                        }
                    }
                    break;

                case JobState.Loaded:
                    {
                        Ixmebex.Helpers.WindowsEvent.Log("UI received Job Loaded " + src, EventLogEntryType.Information);

                        m_bClosingJob = false;

                        // The frame-of-reference combo is reset here and only refilled from the
                        // positioning tree further down, after the child forms are restored.
                        m_FrameOfReferenceCombo.Reset();

                        // Job-specific settings are copied into the local DOM first, because
                        // LoadJobSpecificMainFormSettingsFromLocalDOM below reads them from there.
                        LoadJobSpecificUISettingsFromSystemManagerStringToLocalDOM();

                        // Runs on every load and can end this process when the user confirms the
                        // duplicate warning.
                        CheckForDuplicateProcessesRunning();

                        IFilterManager iFM = m_MainUICore.FilterManager;
                        IJobFileManager iJFM = m_MainUICore.SystemManagerCore.GetJobFileManager();
                        // Keeps the loaded job's UID for the rest of the window to use.
                        m_ActiveJobUID = iJFM.GetJobUID();

                        IReferenceFrameManager iRFM = m_MainUICore.ReferenceFrameManager;


                        InitializeDeviceStatusPanel();

                        if (m_WpfSplashWindow != null) { m_WpfSplashWindow.StatusText = "Caching Data"; }
                        else
                        {
                            if (!WaitForCompletionForm.IsSplashScreenThreadedVisible())
                            {
                                Size loadingJobSize = WaitForCompletionForm.GetSizeThreaded();
                                Point loadingJobLocation = new Point(Location.X + (Size.Width - loadingJobSize.Width) / 2,
                                                                     Location.Y + (Size.Height - loadingJobSize.Height) / 2);
                                WaitForCompletionForm.ShowWaitForCompletionFormThreaded(FormStartPosition.Manual, loadingJobLocation);
                            }
                            WaitForCompletionForm.UpdateStatusStringThreaded("Caching Data...");
                        }

                        // The window is shown before its saved layout is applied and its child
                        // forms are restored.
                        this.Show();

                        LoadJobSpecificMainFormSettingsFromLocalDOM(true);

                        // Each failure in the try blocks below is logged, reported in a message
                        // box and ends the handler at once. The remaining Loaded steps, and the
                        // SetMenuStates and UpdateJobNameOnUI calls at the end, then do not run
                        // for that load.
                        try
                        {
                            RestoreChildForms();
                        }
                        catch (Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex);
                            MessageBox.Show("MainUIForm.JobStateChangedHandler : JobState.Loaded \nRestoreChildForms()... PROBLEM\n" + ex.ToString());
                            return;
                        }

                        // Close WPF Wait Screen
                        if (m_WpfSplashWindow != null)
                        {
                            m_WpfSplashWindow.Close();
                            m_WpfSplashWindow = null;
                        }

                        // Called whether or not the WPF window was used, so the threaded wait form
                        // is also gone before the positioning tree is applied.
                        WaitForCompletionForm.CloseSplashScreenThreaded();

                        try
                        {
                            PositioningTreeChangedEventArgs positioningTree = iFM.GetPositioningTree();
                            // Refills the combo that was reset at the start of this case, using
                            // the filter manager's current positioning tree.
                            m_FrameOfReferenceCombo.OnPositioningTreeChanged(positioningTree);
                        }
                        catch (Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex);
                            MessageBox.Show("MainUIForm.JobStateChangedHandler : JobState.Loaded \nList<HashSet<ReferenceFrameUID>> positioningTree = iFM.GetPositioningTree(); : threw exception\n" + ex.ToString());
                            return;
                        }

                        try
                        {
                            UpdateTrackingBarFromExistingJob();
                            UpdatePitchRollHeadingVesselSelection();
                        }
                        catch (Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex);
                            MessageBox.Show("MainUIForm.JobStateChangedHandler : JobState.Loaded \nUpdateTrackingBarFromExistingJob()... PROBLEM\n" + ex.ToString());
                            return;
                        }

                        try
                        {
                            // The flag is only set when HandleJobUnloaded starts a new job, so
                            // this is the Loaded state that follows it. The job editor opens
                            // first; on the product types checked here, default devices are then
                            // added to the job, and a failure to add them is reported.
                            if (m_bNewJobBeingCreated)
                            {
                                editJobMenuItem_Click(null, null);

                                if ((ProductSettings.IsRanger2MiniOrMicro()) && (!m_MainUICore.ReferenceFrameManager.AddDefaultDevicesToJob(ProductSettings.DeNovoType)))
                                {
                                    MessageForm.ShowDialog("Could not create all the devices", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, new Point(), new Size());
                                }
                            }
                            // Cleared for every load, so a later reload of an existing job does
                            // not open the editor again.
                            m_bNewJobBeingCreated = false;
                        }
                        catch (Exception ex)
                        {
                            Ixmebex.Helpers.WindowsEvent.Log(ex);
                            MessageBox.Show("MainUIForm.JobStateChangedHandler : JobState.Loaded \neditJobMenuItem_Click()... PROBLEM\n" + ex.ToString());
                            return;
                        }


                        // The TOD and INS devices are looked up again on every load, and a
                        // trigger-in subscription is only made when the job has a TOD device.
                        m_TODDevice = GetTODIfItExists();
                        if (m_TODDevice != null)
                        {
                            m_TODDevice.SubscribeTo_TriggerIn(TriggerInHandler, 0);
                        }

                        m_INSDevice = GetINSIfItExists();
                        if (m_INSDevice != null)    //subscribe to INS device 
                        {
                            // Raw and cooked INS output both go to the same handler, through two
                            // separate subscriptions.
                            m_INSDevice.SubscribeTo_DeviceObservations(INSDeviceObservationsHandler, 300, DeviceSubscriptionTypes.INSRawOutput );
                            m_INSDevice.SubscribeTo_DeviceObservations(INSDeviceObservationsHandler, 300, DeviceSubscriptionTypes.INSCookedOutput );
                        }

                        m_NavTextManager.LastTimeSinceINSAidingSeconds = double.NaN; //we don't want to display an old (from before this last job change) INS time for Aiding
                        // Cleared for the same reason as the aiding time above, so the first value
                        // shown comes from the new job.
                        m_NavTextManager.LastINS1DRMS = double.NaN;
                        m_AlarmButton.NotifyPropertyChange(m_bAlarmAudioEnabled, m_bAlarmButtonVisible);

                        if (ProductSettings.SupportsBackdrops)
                        {
                            Chart_BackdropChanged();
                        }

                        ShowHideRemoteControStatusOnStatusBar();

                        // The mini viewer is emptied so it starts with no entries from the
                        // previous job.
                        m_WpfMiniViewer.Clear();

                        //load up unit strings from job file
                        DisplayUnits.FireChangedEvent(UIControls.UnitType.Distance, DisplayUnits.CurrentDistanceUnits);
                        DisplayUnits.FireChangedEvent(UIControls.UnitType.Speed, DisplayUnits.CurrentSpeedUnits    );
                        DisplayUnits.FireChangedEvent(UIControls.UnitType.Temperature, DisplayUnits.CurrentTemperatureUnits );
                    }
                    break;
            }
            // Runs after every handled state, including UnLoading, so the menus match the new
            // state.
            SetMenuStates();
            UpdateJobNameOnUI();
        }

        /// <summary>
        /// Used after a job is unloaded. It either asks the user for a new job or, on single-job
        /// products, starts a fixed job straight away. In both paths m_bNewJobBeingCreated ends up
        /// true before the asynchronous creation starts, and the Loaded state that later follows
        /// reads it.
        /// </summary>
        private void HandleJobUnloaded(string src)
        {
            m_bClosingJob = false;
            m_StatusBarJobName.Text = "<none> ";

            m_ReferenceFrameForPitchRollHeadingBoxes = null;

            ISystemManagerCore iSysMan = m_MainUICore.SystemManagerCore;
            IJobFileManager iJFM = iSysMan.GetJobFileManager();
            IReferenceFrameManager iRFM = m_MainUICore.ReferenceFrameManager;

            if (ProductSettings.SupportsMultipleJobs())
            {
                try
                {
                    // The starting depth is the largest operating range. When settings can be
                    // opened, it is replaced by the saved default.
                    double depth = ProductSettings.GetMaximumOperatingRangePossible();
                    ApplicationSettings.ApplicationSerializer appSettings = ApplicationSettings.ApplicationSerializer.Open(false);
                    if (appSettings != null)
                    {
                        // Set default depth from previous user selection
                        depth = System.Double.Parse(appSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"));
                        // Only the lower bound is enforced: with a minimum of 10, a saved 5
                        // becomes 10, while a saved value above the maximum is kept. If
                        // Double.Parse cannot read the saved value it throws, control goes to the
                        // catch below, and no dialog is shown.
                        if (depth < ProductSettings.GetMinimumOperatingRangePossible()) depth = ProductSettings.GetMinimumOperatingRangePossible();
                    }

                    NewJobWindow dlg = new NewJobWindow();
                    SetOwner(this, dlg);

                    dlg.OperatingDepth = depth;
                    // Creating from a template is only offered when the job installation data file
                    // exists.
                    dlg.CreateFromTemplateCheckBox.Visibility = iJFM.JobInstallationDataFileExists() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

                    // Requirement Check to disallow creation of Jobs with duplicate names
                    List<IJobFileDetails> jobDetails = iJFM.GetAvailableJobs();
                    List<string> jobsAlreadyRegistered = new List<string>();
                    foreach (IJobFileDetails jobDetail in jobDetails)
                    {
                        // Names are stored in lowercase, so "Survey" and "survey" count as the
                        // same existing job.
                        jobsAlreadyRegistered.Add(jobDetail.Name.ToLower());
                    }
                    dlg.ExistingJobNames = jobsAlreadyRegistered;

                    // The WPF ShowDialog returns a nullable bool, and only true counts as OK;
                    // false or null is logged as a cancel.
                    if (dlg.ShowDialog() == true)
                    {
                        // The accepted depth is clamped the same way and saved with no decimals,
                        // so 1234.6 is saved as "1235".
                        if (dlg.OperatingDepth < ProductSettings.GetMinimumOperatingRangePossible()) dlg.OperatingDepth = ProductSettings.GetMinimumOperatingRangePossible();
                        if (appSettings != null)
                            appSettings.SaveSettingsData("Job", "DefaultOperatingDepthMetres", dlg.OperatingDepth.ToString("F0"));
                        LogUserTransaction("New Job form Closed (OK)");

                        CloseChildFormsBeforeClosingJob(false);
                        ClearUI();
                        // The old job's child forms and UI are cleared first. The flag is set
                        // before the asynchronous creation starts, so the Loaded state it later
                        // raises sees the flag and opens the editor.
                        m_bNewJobBeingCreated = true;

                        string selectedVesselType = dlg.SurfaceVesselComboBox.SelectedItem as string;
                        // "USV" and "RIG" are matched ignoring case; anything else, including no
                        // selection, gives a ship vessel.
                        if (string.Compare(selectedVesselType, "USV", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            m_MainUICore.ReferenceFrameManager.InitialSurfaceVesselType = typeof(USVReferenceFrameUID);
                        }
                        else if (string.Compare(selectedVesselType, "RIG", StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            m_MainUICore.ReferenceFrameManager.InitialSurfaceVesselType = typeof(RigReferenceFrameUID);
                        }
                        else
                        {
                            m_MainUICore.ReferenceFrameManager.InitialSurfaceVesselType = typeof(ShipReferenceFrameUID);
                        }

                        string newJobName = dlg.JobNameTextBox.Text;
                        // The trimmed name is used, so leading or trailing spaces typed in the
                        // dialog are not part of the job name.
                        newJobName = newJobName.Trim();

                        if (dlg.CreateFromTemplateCheckBox.IsChecked == true)
                        {
                            LogUserTransaction("New Job from Template", newJobName);
                            // Creation is asynchronous; the rest of the process arrives later as
                            // job state notifications through JobStateChangedHandler.
                            iJFM.NewJobFromTemplateAsync(newJobName, dlg.JobSummaryTextBox.Text);
                        }
                        else
                        {
                            LogUserTransaction("New Job", newJobName);
                            iJFM.NewJobAsync(newJobName, dlg.JobSummaryTextBox.Text);
                        }
                    }
                    else
                        LogUserTransaction("New Job form Closed (CANCEL)");
                }
                catch (Exception ex)
                {
                    Ixmebex.Helpers.WindowsEvent.Log(ex);
                    // Shows which of the core, system manager, job file manager and reference
                    // frame manager were null when the failure happened.
                    MessageBox.Show("MainUIForm.JobStateChangedHandler : JobState.UnLoaded\n"
                                          + "core = " + ((m_MainUICore != null) ? m_MainUICore.ToString() : "null") + "\n"
                                          + "iSysMan = " + ((iSysMan != null) ? iSysMan.ToString() : "null") + "\n"
                                          + "iJFM = " + ((iJFM != null) ? iJFM.ToString() : "null") + "\n"
                                          + "iRFM = " + ((iRFM != null) ? iRFM.ToString() : "null") + "\n"
                                          + ex.ToString());
                }
            }
            else
            {
                // With a single job there is no dialog: a ship-type job with a fixed name is
                // created and the template lock is set.
                m_bNewJobBeingCreated = true;
                iRFM.InitialSurfaceVesselType = typeof(ShipReferenceFrameUID);
                iJFM.TemplateLock = true;
                iJFM.NewJobAsync("SINGLEJob", string.Empty);
            }
        }
        #endregion Job Notifications

        #region Job Notifications
        /// <summary>
        /// Entry point for job state batches from the job file manager; each item ends up in
        /// HandleJobState.
        /// </summary>
        public void JobStateChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // A subscription control setting can switch this handler off, and the batch is then
            // dropped without any work.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_JobStateChangedHandler")) { return; }

            try
            {
                // When called off the UI thread, the same batch is queued back onto the UI thread
                // and this call returns without handling it.
                if (Ixmebex.Helpers.FormHelper.InvokeRequired(this))
                {
                    // Cross thread begin invoke
                    Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(JobStateChangedHandler), sender, eaList);
                }
                else
                {
                    // Items are handled in order. An exception from any item is only logged, and
                    // the rest of that batch is dropped.
                    foreach (System.EventArgs ea in eaList)
                    {
                        JobStateChangedEventArgs jobEventArgs = ea as JobStateChangedEventArgs;
                        HandleJobState(jobEventArgs.State, "(fromEvent)");
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Applies redundancy state changes to the global redundancy state, the navigation text,
        /// the menus and the active/passive text.
        /// </summary>
        public void DualRedundantStateChangedHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_DualRedundantStateChangedHandler")) { return; }

            try
            {
                if (Ixmebex.Helpers.FormHelper.InvokeRequired(this))
                {
                    // Cross thread begin invoke
                    Ixmebex.Helpers.FormHelper.BeginInvoke(this, new BaseSuperDelegate(DualRedundantStateChangedHandler), sender, eaList);
                }
                else
                {
                    foreach (System.EventArgs ea in eaList)
                    {
                        DualRedundantStateChangedEventArgs stateEventArgs = ea as DualRedundantStateChangedEventArgs;
                        // Items of any other event type are skipped.
                        if (stateEventArgs != null)
                        {
                            // The shared redundancy state is set before the menus are refreshed,
                            // so _SetMenuStates reads the new value.
                            SystemManager.Redundancy.State = stateEventArgs.State;
                            // IsMaster is always true when dual redundancy is not supported.
                            // Otherwise it is true only for Master and DisabledUnprompted;
                            // for example, Master with dual redundancy supported gives true.
                            m_NavTextManager.IsMaster = (!ProductSettings.SupportsDualRedundancy() || 
                                                        ((stateEventArgs.State == DualRedundantState.Master) || (stateEventArgs.State == DualRedundantState.DisabledUnprompted)));

                            _SetMenuStates();
                            UpdateActivePassiveTextOnUI();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }
        #endregion Job Notifications

        #region UnSubscribe
        /// <summary>
        /// Unsubscribes from the events.
        /// If PreventSubscribeToPropertyChange isn't set then
        /// it also resets them back to 0ms so that the application
        /// can close nicely.
        /// </summary>
        private void UnSubscribeOnUIClosing()
        {
            // All detaching runs inside one try, so an exception from any call skips the detaches
            // after it and is only logged.
            try
            {
                if (m_MainUICore != null)
                {
                    // Without a tracker core the reference frame and observation detaches are
                    // skipped, but the job, alarm, redundancy and scheduler detaches below still
                    // run.
                    if (m_MainUICore.TrackerCore != null)
                    {
                        #region Ref Frame MUI
                        // The pitch/roll/heading subscription only exists while a frame is
                        // selected for those boxes, and clearing the field records that it is
                        // gone.
                        if (m_ReferenceFrameForPitchRollHeadingBoxes != null)
                        {
                            m_MainUICore.ObservationManager.UnSubscribeTo_RawPitchRollHeading(Chart_RawPitchRollHeadingChangedHandler);
                            m_ReferenceFrameForPitchRollHeadingBoxes = null;
                        }

                        IReferenceFrameManager iRFM = m_MainUICore.ReferenceFrameManager;
                        IDeviceProvider iDP = m_MainUICore.DeviceProviderCore;

                        iRFM.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                        iRFM.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                        iRFM.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                        iRFM.UnSubscribeTo_ReferenceFrameAvailability(ReferenceFrameAvailabilityHandler);
                        iRFM.UnSubscribeTo_PotentialProblemsWithSettings(PotentialProblemsWithSettingsHandler);
                        iRFM.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);
                        iRFM.UnSubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler);

                        iDP.UnSubscribeTo_DeviceInstanceAdded(DeviceInstanceAddedHandler);
                        iDP.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler);
                        iDP.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler);
                        m_FrameOfReferenceCombo.Model.UnSubscribeTo_SelectedReferenceFrameChanged(SelectedFrameOfReferenceChangedHandler);

                        IFilterManager iFM = m_MainUICore.FilterManager;

                        // Chart and text position subscriptions are each keyed by the frame they
                        // were made for, so the same frame has to be passed back to remove them.
                        if (m_ChartCurrentlySubscribedToFrameOfReference != null)
                        {
                            m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(ChartAcousticReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                            m_UISubscriptionHub.UnSubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(ChartINSPassthroughReferenceFramePositionChangedHandler, m_ChartCurrentlySubscribedToFrameOfReference);
                        }

                        if (m_TextCurrentlySubscribedToFrameOfReference != null)
                        {
                            m_UISubscriptionHub.UnSubscribeTo_AnyBufferedReferenceFramePositionChanged(TextAcousticReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                            m_UISubscriptionHub.UnSubscribeTo_AnyINSPassthroughReferenceFramePositionChanged(TextINSPassthroughReferenceFramePositionChangedHandler, m_TextCurrentlySubscribedToFrameOfReference);
                        }

                        m_FrameOfReferenceCombo.UnSubscribe();
                        
                        ((BaseUserControl)m_DeviceStatusPanel).UnSubscribe();
                        #endregion Ref Frame MUI

                        #region Observation Manager MUI
                        IObservationManager iOM = m_MainUICore.ObservationManager;
                        iOM.UnSubscribeTo_MeasuredRanges(Chart_MeasuredRangesHandler);
                        #endregion Observation Manager MUI
                    }
                    
                    #region Job MUI
                    // The job file manager, alarm and redundancy detaches only need the system
                    // manager core.
                    if (m_MainUICore.SystemManagerCore != null)
                    {
                        #region JobFileManager MUI
                        IJobFileManager iJFM = m_MainUICore.SystemManagerCore.GetJobFileManager();
                        iJFM.UnSubscribeTo_JobStateChanged(JobStateChangedHandler);
                        iJFM.UnSubscribeTo_JobNameChanged(JobNameChangedHandler);
                        #endregion JobFileManager MUI

                        IAlarmManager iAlarmManager = m_MainUICore.SystemManagerCore.GetAlarmManager();
                        iAlarmManager.UnSubscribeToAlarmStateChangesUpdate(AlarmStateChangesUpdateHandler);
                        iAlarmManager.UnSubscribeToNewAlarmsUpdate(NewAlarmsUpdateHandler);

                        // The redundancy handler is only detached on products that support dual
                        // redundancy, and only when a manager is returned.
                        if (ProductSettings.SupportsDualRedundancy())
                        {
                            IDualRedundantManager iDRM = m_MainUICore.SystemManagerCore.GetDualRedundantManager();

                            if (iDRM != null)
                                iDRM.UnSubscribeTo_DualRedundantStateChanged(DualRedundantStateChangedHandler);
                        }
                    }

                    #region LiveGraphTool MUI
                    // The scheduler config subscription is detached separately, only when a
                    // scheduler core exists.
                    if (m_MainUICore.SchedulerCore != null)
                    {
                        IScheduler iScheduler = m_MainUICore.SchedulerCore;
                        ISchedulerConfig iSchedulerConfig = iScheduler.GetIFSchedulerConfig();
                        iSchedulerConfig.UnSubscribeTo_SchedulerConfigChanged(SchedulerConfigChangedHandler);
                    }
                    #endregion LiveGraphTool MUI

                    #endregion Job MUI

                }
            }

            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }
        #endregion UnSubscribe

        /// <summary>
        /// Warns when any process whose name contains the marker text is running more than once,
        /// and offers to kill them all. Confirming kills every matching process and then this
        /// process.
        /// </summary>
        private void CheckForDuplicateProcessesRunning()
        {
            // Requirement (See UI Requirments 1.0 Page 17) Application must inform the user (via user alerts)
            // if the following processes appear to be run more than once:
            // PingServer, RangeDataProcessor, NavigationServer, ObservationRouter, PositionFilter, EventManager, SystemManagar
            List<string> processNames = new List<string>();
            foreach (System.Diagnostics.Process p in System.Diagnostics.Process.GetProcesses())
            {
                if (p.ProcessName.Contains("FENNEVAN"))
                {
                    string simpleName = p.ProcessName;
                    // "Console" and ".vshost" are removed so that variants of the same process
                    // count as one name; for example, "XConsole" and "X" both become "X".
                    simpleName = simpleName.Replace("Console", "");
                    simpleName = simpleName.Replace(".vshost", "");
                    processNames.Add(simpleName);
                }
            }

            // Sorting only orders the names listed in the message.
            processNames.Sort();
            List<string> uniqueNames = new List<string>();
            List<string> duplicateNames = new List<string>();
            // Each name goes to the unique list the first time and to the duplicate list the
            // second time; later copies add nothing. For example, [A, A, A, B] gives unique [A, B]
            // and duplicates [A].
            foreach (string s in processNames)
            {
                if (!uniqueNames.Contains(s))
                    uniqueNames.Add(s);
                else if (!duplicateNames.Contains(s))
                    duplicateNames.Add(s);
            }

            if (duplicateNames.Count > 0)
            {
                string processes = string.Empty;
                foreach (string s in duplicateNames)
                    processes += s + "   ";

                // The dialog offers only OK, and an OK result starts the kill.
                if (MessageForm.ShowDialog(ProductSettings.Name + " startup Problem.\r\n\r\n" +
                    "The following processes are running as duplicates:\r\n\r\n" + processes + "\r\n\r\n" +
                    "Possible causes: \r\n\r\n" +
                    "  1. The application has been started up via DevStudio and you do not have:\r\n\r\n" +
                    "              /startAll:false    ...set for the SystemManager/MainUI\r\n\r\n" +
                    "  2. The application did not shutdown properly last time." + "\r\n\r\n" +
                    "Press OK to kill all related processes now.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, new Point(), new Size()) == DialogResult.OK)
                {
                    Process[] myProcesses = System.Diagnostics.Process.GetProcesses();
                    foreach (Process p in myProcesses)
                    {
                        // Swallow exceptions.  We are trying to kill all processes associated with Ranger2 and at least 1 (the most recently started) will
                        // be owned by this process and it will not allow us to kill ourselves.  It doesn't matter, as we are only missing 1 (the last one).
                        if (p.ProcessName.Contains("FENNEVAN") && p.Id != System.Diagnostics.Process.GetCurrentProcess().Id)
                        {
                            try
                            {
                                p.Kill();
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    // Once the other processes have been killed, this process ends itself.
                    Process.GetCurrentProcess().Kill();
                }
            }
        }

        /// <summary>
        /// Logs the request first, then asks to become master.
        /// </summary>
        private void becomeMasterMenuItem_Click(object sender, EventArgs e)
        {
            LogUserTransaction("Become Master requested (currently Slave)");
            BecomeMaster();
        }

        /// <summary>
        /// Asks whether to save a PNG or print, keeps the answer in m_PrintOrPNG_DialogResult and
        /// starts a timer. The capture is done later, in ProcessPrintRequest, from the timer tick.
        /// </summary>
        private void printScreenMenuItem_Click(object sender, EventArgs e)
        {

            LogUserTransaction("Print selected");

            PrintOrPNGForm printOrPNGForm = new PrintOrPNGForm();
            // TopMost with a centred start keeps the choice dialog in front of the main window.
            printOrPNGForm.TopMost = true;
            printOrPNGForm.StartPosition = FormStartPosition.CenterScreen;
            
            m_PrintOrPNG_DialogResult = printOrPNGForm.ShowDialog();

            // Any error while closing or disposing the dialog is ignored, so the timer below is
            // always started.
            try
            {
                printOrPNGForm.Close();
                printOrPNGForm.Dispose();
            }
            catch
            {
            }

            // Delay the print action so the PrintOrPNGForm is gone before the screen is captured
            m_DelayedPrintActionTimer.Interval = 500;
            m_DelayedPrintActionTimer.Start();
        }
        private void m_DelayedPrintActionTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer first makes each print request fire only one tick.
            m_DelayedPrintActionTimer.Stop();
            ProcessPrintRequest();
        }
        private void ProcessPrintRequest()
        {
            // Yes saves a PNG of this window, No goes through the clipboard and print capture, and
            // Cancel does nothing.
            switch (m_PrintOrPNG_DialogResult)
            {
                case DialogResult.Yes:
                    {
                        // The snapshot bitmap is disposed once it has been written out as a PNG.
                        Bitmap bitmap = TakeSnapshotOfForm(this);
                        SaveBitmapAsPNG(this, bitmap);
                        bitmap.Dispose();
                    }
                    break;

                case DialogResult.No:
                    // The clipboard is emptied and this window is registered as a clipboard
                    // viewer. The request flag is set before CaptureAndSave runs.
                    EmptyClipboard();

                    NativePrintSupport.SetClipboardViewer((int)this.Handle);
                    m_ePrintAction = ePrintAction.SelectPrinter;
                    m_bRequestedScreenDump = true;
                    CaptureAndSave();
                    break;

                case DialogResult.Cancel:
                    break;
            }
        }
        /// <summary>
        /// Each page of m_PrintDocument is drawn by PrintPage.
        /// </summary>
        private void m_PrintDocument_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            PrintPage(e);
        }

        /// <summary>
        /// Reads a bitmap from the clipboard into m_FormBitmap and turns it to inverted greyscale.
        /// Returns true only when a bitmap was found; it returns false when none is present or when
        /// any exception is logged.
        /// </summary>
        private bool GetImageFromClipboard()
        {
            //code from msdn - clipboard.getDataObject().getData(...) - returns null for Bitmap type
            try
            {
                // The new DataObject is replaced at once by the clipboard's object, so only that
                // object is checked.
                IDataObject dataObject = new DataObject();
                // Then retrieve formatted data from clipboard.
                dataObject = Clipboard.GetDataObject();
                // Check for certain data formats.
                if (dataObject.GetDataPresent(DataFormats.Bitmap))
                {
                    // The bitmap comes from the data object rather than a typed clipboard call, as
                    // the comment above describes, and the greyscale conversion is applied to
                    // m_FormBitmap.
                    m_FormBitmap = dataObject.GetData(DataFormats.Bitmap) as Bitmap;
                    ConvertToGreyScaleAndInvert();
                    return true;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            // Reached when no bitmap format is present or after a logged exception, such as a null
            // data object.
            return false;
        }
    }
}
