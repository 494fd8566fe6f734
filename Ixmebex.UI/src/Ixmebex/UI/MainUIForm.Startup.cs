/*
 * Acts as the main window host: it wires the tracking, reference frame, device, scheduler, job,
 * alarm and logger services into the screens and status bar, and runs the start-up sequence. On
 * load it reads application settings, hides itself, restores the persisted layout behind a WPF
 * splash window, waits briefly for a dongle update on a pool thread, reopens the last job and
 * starts the resource monitor. A one-shot jiggle timer then finishes the layout and marks the form
 * as fully loaded. Service events arrive on other threads and are marshalled onto the UI thread
 * before they touch controls. WndProc routes close requests, clipboard-chain messages, screen
 * grabs and dongle plug events, and a shared lock serializes the dongle checks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Management;

using Ixmebex.UID;

using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Scheduler;
using Ixmebex.TrackerObservations;
using Ixmebex.NTracker;
using Ixmebex.SystemManager;
using Ixmebex.AlarmModel;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.FilterMgr;
using Ixmebex.Wpf;
using Ixmebex.Generic.DataTypes.Primitives;
using _SN_ResourceMonitor;
using Microsoft.Win32;
using NativePrintSupport = Ixmebex.UIControls.TimePlotWithLegendCtrl.NativePrintSupport;

namespace Ixmebex.UI {
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog {
        //
        // Setup subscriptions for Core modules.
        // 
        private void SubscribeToCoreModules() {
            try {
                // All interfaces are fetched before any subscription is made, and the whole method
                // shares one try block. A failure part way, such as a null core or a failed hub
                // cast, is only logged, and subscriptions already made stay in place.
                ITracker trackerInterface = m_MainUICore.TrackerCore.TrackerInterface;
                IObservationManager observationManager = trackerInterface.ObservationManagerInterface;
                IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;
                IDeviceProvider deviceProvider = m_MainUICore.DeviceProviderCore;
                IFilterManager filterManager = trackerInterface.FilterManagerInterface;
                ISchedulerConfig schedulerConfig = m_MainUICore.SchedulerCore.GetIFSchedulerConfig();
                IMeasurement measurement = m_MainUICore.SchedulerCore.GetIFMeasurement();
                ISystemManagerCore systemManager = m_MainUICore.SystemManagerCore;
                IJobFileManager jobFileManager = systemManager.GetJobFileManager();
                IAlarmManager iAlarmManager = systemManager.GetAlarmManager();
                ILoggerAdmin iLoggerAdmin = m_MainUICore.LoggerCore.LoggerInterface.LoggerAdminInterface;

                // Authentication and dongle-activation events are registered before SetMenuStates,
                // so menu states are computed once here and then kept current by the handler.
                systemManager.SubscribeTo_AuthenticationChanged(AuthenticationChangedEventHandler);
                systemManager.SubscribeTo_DongleActivationRequest(ActivateTimeExpiringDongleHandler);

                SetMenuStates();

                ((BaseUISubscriptionHub)m_UISubscriptionHub).SubscriptionControl = m_SubscriptionControlForm.SubscriptionControl;
                ((BaseUISubscriptionHub)m_UISubscriptionHub).DeviceManager = deviceProvider;
                // The hub receives every service reference before anything that relies on it is
                // initialised. The two casts above require the hub to be a BaseUISubscriptionHub,
                // and any other type throws an exception that the catch below only logs.
                m_UISubscriptionHub.ObservationManager = observationManager;
                m_UISubscriptionHub.ReferenceFrameManager = referenceFrameManager;
                m_UISubscriptionHub.FilterManager = filterManager;
                m_UISubscriptionHub.SchedulerConfig = schedulerConfig;
                m_UISubscriptionHub.Measurement = measurement;
                m_UISubscriptionHub.MeasurementRPS = measurement.GetIFMeasurementRPS();
                m_UISubscriptionHub.SystemManager = systemManager;

                // The live graph proxy gets the same frame, filter, job and device services plus
                // this form as host, so graphs share the subscription gate used by the rest of the
                // UI.
                m_LiveGraphSubscriptionProxy.Initialize(referenceFrameManager, filterManager, jobFileManager, deviceProvider, TimeProvider, this, m_SubscriptionControlForm.SubscriptionControl);

                // Subscriptions for reference frame events.
                referenceFrameManager.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
                // Every reference frame event uses the same trailing argument 0 as the other core
                // subscriptions in this method.
                referenceFrameManager.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                referenceFrameManager.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
                referenceFrameManager.SubscribeTo_ReferenceFrameAvailability(ReferenceFrameAvailabilityHandler, 0);
                referenceFrameManager.SubscribeTo_PotentialProblemsWithSettings(PotentialProblemsWithSettingsHandler, 0);
                referenceFrameManager.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);
                referenceFrameManager.SubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler, 0);

                // Subscriptions for Measured Ranges events.
                observationManager.SubscribeTo_MeasuredRanges(Chart_MeasuredRangesHandler, 0);

                // Subscriptions for device provider events.
                deviceProvider.SubscribeTo_DeviceInstanceAdded(DeviceInstanceAddedHandler, 0);
                deviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedHandler, 0);
                deviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedHandler, 0);

                // Start subscriptions for the front frame of reference combobox control with the reference frame.
                m_FrameOfReferenceCombo.Subscribe(filterManager, referenceFrameManager);

                // Subscriptions for job events.
                jobFileManager.SubscribeTo_JobStateChanged(JobStateChangedHandler);
                jobFileManager.SubscribeTo_JobNameChanged(JobNameChangedHandler);

                // Subscriptions for Dual Redundant key following events
                if (ProductSettings.SupportsDualRedundancy()) {
                    // The manager may be absent even when the product supports redundancy, so the
                    // current state is copied into Redundancy only when one exists.
                    IDualRedundantManager dualRedundantManager = m_MainUICore.SystemManagerCore.GetDualRedundantManager();
                    if (dualRedundantManager != null) {
                        Redundancy.State = dualRedundantManager.DualRedundantState;
                        // Removing the handler before adding it keeps exactly one registration if
                        // this method runs more than once.
                        dualRedundantManager.UnSubscribeTo_DualRedundantStateChanged(DualRedundantStateChangedHandler);
                        dualRedundantManager.SubscribeTo_DualRedundantStateChanged(DualRedundantStateChangedHandler);
                    }
                }

                // Subscriptions for Alarm events.
                iAlarmManager.SubscribeToAlarmStateChangesUpdate(AlarmStateChangesUpdateHandler);
                // Both alarm streams are subscribed. New alarms drive the alarm button through
                // NewAlarmsUpdateHandler, and state changes go to a separate handler.
                iAlarmManager.SubscribeToNewAlarmsUpdate(NewAlarmsUpdateHandler);

                // Subscriptions for Event events
                m_UISubscriptionHub.SubscribeTo_EventManagerEvents(MiniViewEventsHandler);

                // Subscriptions for ad hoc house keeping completed events
                iLoggerAdmin.SubscribeTo_AdhocHouseKeepingSessionComplete(loggingMaintenanceHousekeepingComplete);

                // Subscriptions for schedulerconfig events
                m_MainUICore.SchedulerCore.GetIFSchedulerConfig().SubscribeTo_SchedulerConfigChanged(SchedulerConfigChangedHandler, 0);
            } catch (Exception e) {
                // Any error here is logged rather than rethrown, so start-up continues even if
                // some subscriptions never took effect.
                WindowsEvent.Log(e);
            }
        }

        //
        // Method handling jitters from the form automatically collapse when a main UI scroller element is removed.
        // 
        private void m_JiggleFormTimer_Tick(object sender, EventArgs e) {
            // Stopping first makes the timer one-shot: the layout work below runs once per Start,
            // and Load starts it once after 500 ms.
            m_JiggleFormTimer.Stop();

            // Applying the full-screen setting and then re-enabling the nav text layout makes a
            // single recalculation happen against the final window size, not against each
            // intermediate resize.
            SettingFullScreenChanged();
            m_NavTextManager.SuppressReCalcLayout = false;
            m_NavTextManager.RecalcLayout();

            // Set last, so the flag is true only after the deferred layout pass has completed.
            m_bFormWellAndTruelyLoaded = true;
        }

        //
        // Method handling scheduler config changes.
        // 
        public void SchedulerConfigChangedHandler(object sender,
                                                  IList<EventArgs> eaList) {
            try {
                // Events arrive on service threads. The call is re-queued onto the UI thread with
                // BeginInvoke and this invocation returns, and the queued call re-enters with
                // InvokeRequired false.
                if (FormHelper.InvokeRequired(this)) {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(SchedulerConfigChangedHandler), new object[] { sender, eaList });
                    return;
                }

                // A batch can hold mixed argument types, and anything that is not a
                // SchedulerConfigChangedEventArgs is skipped.
                foreach (EventArgs ea in eaList) {
                    SchedulerConfigChangedEventArgs eventArgs = ea as SchedulerConfigChangedEventArgs;

                    if (eventArgs == null)
                        continue;

                    // ModifiedField is a bit set. Only a change that includes a tracking-mode bit
                    // (suspend or simulate) updates the pause-tracking control, whatever other bits
                    // are also set.
                    if ((eventArgs.ModifiedField & (SchedulerConfigPropertyField.AcousticSuspend | SchedulerConfigPropertyField.Simulate)) != 0)
                        Chart_ShowHidePauseTracking(eventArgs.Data);
                }
            } catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }

        //
        // This method shows the connection number on the status bar.
        // 
        private void ShowConnectionNumberOnStatusBar(String sSystemIndex) {
            // Indexes 1 to 4 select Khaki, LightGreen, LightSkyBlue and LightPink. Entry 0 (Black)
            // is never used, because the range check below admits only 1 to 4.
            Color[] i_csRedundancyColours = new Color[] { Color.Black, Color.Khaki, Color.LightGreen, Color.LightSkyBlue, Color.LightPink };

            Boolean bShowSystemIndex = false;
            int nSystemIndex = 0;
            if (!String.IsNullOrEmpty(sSystemIndex)) {
                Boolean bTryParse = int.TryParse(sSystemIndex, out nSystemIndex);
                Boolean bExcentricException = ProductSettings.IsRanger2OBC5G() ||
                                              ProductSettings.IsRanger2OBC6G() ||
                                              ProductSettings.IsRanger2MiniOrMicro();
                // The index is shown only when it parses, lies between 1 and 4, the product
                // supports multiple users and is none of the excluded Ranger 2 variants. For
                // example, "3" on a multi-user product gives "Connection 3" in LightSkyBlue, while
                // "5", "abc", null or an empty string give the hidden state.
                if (bTryParse && nSystemIndex >= 1 && nSystemIndex <= 4 && !bExcentricException && ProductSettings.SupportsMultiUser())
                    bShowSystemIndex = true;
            }

            if (bShowSystemIndex) {
                m_StatusBarConnectionNumber.Text = "Connection " + nSystemIndex.ToString();
                m_StatusBarConnectionNumber.BackColor = Color.Black;
                m_StatusBarConnectionNumber.ForeColor = i_csRedundancyColours[nSystemIndex];
            } else {
                // Clearing the text and drawing black on black hides the label while keeping its
                // width in the status bar layout.
                m_StatusBarConnectionNumber.Text = "";
                m_StatusBarConnectionNumber.BackColor = Color.Black;
                m_StatusBarConnectionNumber.ForeColor = Color.Black;
            }
        }

        //
        // Determines whether the single remote control device is enabled.
        // 
        private bool IsRemoteControlEnabled() {
            // The result is true only when exactly one RCD device exists, it implements IRCD, and
            // its properties report RCDEnabled. Zero devices, several devices or null properties
            // all give false.
            bool bState = false;
            var devices = m_MainUICore.DeviceProviderCore.GetDevicesByType(typeof(RCDDeviceUID));
            if (devices.Count == 1) {
                var rcd = devices[0] as DeviceManager.RCDInterface.IRCD;
                if (rcd != null) {
                    var properties = rcd.GetRCDProperties();
                    if (properties != null) {
                        bState = properties.RCDEnabled;
                    } 
                }
            }
            return bState;
        }

        private void ShowHideRemoteControStatusOnStatusBar() {
            // The dual redundant status label is written here only on products without dual
            // redundancy, so on redundant products this method leaves the label alone.
            if (!ProductSettings.SupportsDualRedundancy()) {
                // The old font is disposed before replacement so each call releases its GDI font
                // handle instead of leaking one.
                m_StatusBarDualRedundantState.Font.Dispose();
                m_StatusBarDualRedundantState.Font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);

                if (IsRemoteControlEnabled()) {
                    m_StatusBarDualRedundantState.Text = "Remote Control";
                    m_StatusBarDualRedundantState.ForeColor = Color.Black;
                    m_StatusBarDualRedundantState.BackColor = Color.Lime;

                    //
                    // Change the permanent value for changes in config during Main UI program execution.
                    //

                    UILockState.TemporaryLockOverride = true;
                    // The lock takes the exclusive-control setting read in MainUIForm_Load, and
                    // the temporary override is raised only for this assignment. When remote
                    // control is off, the lock is cleared without the override.
                    UILockState.LockUiForRemoteControl = s_EnableExclusiveControlOfSystem;
                    UILockState.TemporaryLockOverride = false;
                }
                else {
                    m_StatusBarDualRedundantState.Text = "";
                    m_StatusBarDualRedundantState.ForeColor = Color.Black;
                    m_StatusBarDualRedundantState.BackColor = Color.Black;

                    UILockState.LockUiForRemoteControl = false;
                }
            }
        }

        // 
        // Open the application settings XML file and load it into each MainUI variable.
        //
        // SystemIndex with these options (each one from 1-4):
        // Black
        // Khaki
        // LightGreen
        // LightSkyBlue
        // LightPink
        //
        private void MainUIForm_Load(object sender, EventArgs e) {
            // Any failure in start-up, including a missing or malformed setting that makes
            // Boolean.Parse, Enum.Parse or int.Parse throw, reaches the catch below. There it is
            // logged, shown and ends the process.
            try {
                ApplicationSerializer settingsSerializer = ApplicationSerializer.Open(false);
                // When the settings file cannot be opened, the fields and display units keep their
                // existing values and the connection number label is not updated.
                if (settingsSerializer != null) {
                    s_EnableExclusiveControlOfSystem = Boolean.Parse(settingsSerializer.GetSettingsData("RemoteControl", "EnableExclusiveControlOfSystem"));
                    m_bAllowCommsViewersToStayOpenForever = Boolean.Parse(settingsSerializer.GetSettingsData("Behavior", "AllowCommsViewersToStayOpenForever"));

                    // Each unit setting must exactly match a UnitValue member name (case
                    // sensitive), or Enum.Parse throws.
                    DisplayUnits.CurrentWorldFramePositionDisplayFormat = (UnitValue)Enum.Parse(typeof(UnitValue), settingsSerializer.GetSettingsData("Job", "DisplayFormat"));
                    DisplayUnits.CurrentLocalFramePositionDisplayFormat = (UnitValue)Enum.Parse(typeof(UnitValue), settingsSerializer.GetSettingsData("Job", "DisplayFormatRelative"));
                    DisplayUnits.CurrentDistanceUnits = (UnitValue)Enum.Parse(typeof(UnitValue), settingsSerializer.GetSettingsData("Job", "DistanceUnits"));
                    DisplayUnits.CurrentSpeedUnits = (UnitValue)Enum.Parse(typeof(UnitValue), settingsSerializer.GetSettingsData("Job", "SpeedUnits"));
                    DisplayUnits.CurrentTemperatureUnits = (UnitValue)Enum.Parse(typeof(UnitValue), settingsSerializer.GetSettingsData("Job", "TemperatureUnits"));
                    DisplayUnits.CurrentPressureUnits = (UnitValue)Enum.Parse(typeof(UnitValue), settingsSerializer.GetSettingsData("Job", "PressureUnits"));
                    SetMaxSliderRange(int.Parse(settingsSerializer.GetSettingsData("Chart", "MaxChartRange")));

                    String SystemIndex = settingsSerializer.GetSettingsData("DeviceManager", "SystemIndex");
                    ShowConnectionNumberOnStatusBar(SystemIndex);
                }

                // Registering the form as the main UI window comes after the start-up transaction
                // is logged and before any child window or splash is created.
                LogUserTransaction("Start Main UI");

                FormHelper.SetMainUIWindow(this);

                // Hide the main form until we're ready to display the user splash screen which is rendered with transparent background so that all system
                // resources are available from the start. Note that we use BaseForm's Hide method so that we bypass our own Hide handling which would save
                // window settings in the persistence file and needs to be avoided here!
                //
                base.Hide();

                // Load the last known UI settings from our persistence file. 
                //
                m_UIPersistence.LoadUISettings();

                // Get window positions from the settings form and if none are found we show the splash screen and take up the whole screen
                //
                RestoreMainUISettingsAndShowSplash();

                // Alarm state is pushed once before the dongle wait and the job load.
                NotifyAlarmChange();

                // Request a dongle update on another thread and wait up to five seconds for it to complete
                // before the last job is loaded.
                m_WaitForUpdate = new ManualResetEvent(true);
                m_WaitForUpdate.Reset();

                // The worker takes m_LastDK2Lock, so this request is serialized with any dongle
                // plug check already running.
                ThreadPool.QueueUserWorkItem(s => {
                    InvokeRequestDongleUpdate();
                });

                // The wait returns after at most five seconds. If RequestDongleUpdate throws, Set
                // is never called and the job load proceeds after the full timeout.
                m_WaitForUpdate.WaitOne(5000);

                // The last job loads only after the dongle state has been refreshed or the wait
                // has expired.
                m_MainUICore.SystemManagerCore.LoadLastJob();

                // Note: Resource monitor system must be started after openning an existing job.
                m_MainUICore.SystemManagerCore.StartResourceMonitorSystem();

                // The timing source timer is set to one-second intervals and its Elapsed handler
                // is attached here, so this must happen only once.
                m_TimingSourceTimer.Interval = 1000;
                m_TimingSourceTimer.Elapsed += m_TimingSourceTimer_Elapsed;
                m_TimingSourceTimer.Start();

                // Calling the resize handler directly sizes the splitters for the restored window
                // before the first real resize event arrives.
                MainUIForm_Resize(null, null);

                m_WpfMiniViewer.FadeIntervalMS = 3000;
                m_WpfMiniViewer.DeleteRowWhenBelowOpacityThreshold = false;
                m_WpfMiniViewer.OpacityThreshold = 80;

                // The border becomes sizable only now, after the splash has been shown and the
                // persisted layout applied.
                FormBorderStyle = FormBorderStyle.Sizable;
                SizeGripStyle = SizeGripStyle.Show;
                m_NavTextManager.Panel2Collapsed = true;

                // The jiggle timer finishes layout 500 ms later in m_JiggleFormTimer_Tick, once
                // the size box has rendered.
                m_JiggleFormTimer.Interval = 500; // Very small delay before jiggle form, so that the size box is fully rendered.
                m_JiggleFormTimer.Start();

                // No focus default.
                RestoreMenuState(false);

                // A distance of 0 collapses the device status area until the first
                // StatusPanelChangeEvent sets its real height.
                m_DeviceStatus_TrackingButtons_SplitCont.SplitterDistance = 0;

            } catch (Exception exception) {
                string msg = "MainUIForm_Load Exception:\r\n" + exception.ToString();
                WindowsEvent.Log(msg);
                MessageBox.Show(msg);
                // Start-up failure is fatal: the process kills itself instead of continuing with a
                // half-initialised main window.
                Process.GetCurrentProcess().Kill();
            }
        }

        private void RestoreMainUISettingsAndShowSplash() {
            try {
                // Get persisted UI setting for this Main UI form.
                XmlElement settingsElement = m_UIPersistence.GetFormElement(this);

                Point splashStartPosition = new Point();

                if (settingsElement != null) {
                    // Load MainForm's position and size settings from the previous run.
                    LoadXML(settingsElement);

                    // Is Fullscreen?
                    m_bIsFullScreen = XMLHelper.LoadAttribute(settingsElement, "IsFullScreen", true);

                    // The fallback values 366 and 600 apply when the attribute is missing from an
                    // otherwise present settings element.
                    m_NavTextManager.Chart_DualNavText_SplitContainerSplitterDistance = XMLHelper.LoadAttribute(settingsElement, "Chart_DualNavText_SplitContainerSplitterDistance", NavTextManager.SingleColumnDefaultWidth);
                    m_DualNavText_MiniViewer_SplitCont.SplitterDistance = XMLHelper.LoadAttribute(settingsElement, "DualNavText_MiniViewer_SplitContSplitterDistance", 600);
                    SettingFullScreenChanged();

                    // Get splash screen position and if none are found calculate a new position based on the main UI size.
                    Screen[] Screen_Array = Screen.AllScreens;

                    // Without a saved Location or Size, the primary working area is used, so the
                    // bounds always describe a real rectangle.
                    Point savedLocation = XMLHelper.LoadPoint(settingsElement, "Location", Screen_Array[0].WorkingArea.Location);
                    Size splashStartSize = XMLHelper.LoadSize(settingsElement, "Size", Screen_Array[0].WorkingArea.Size);
                    Rectangle splashStartBounds = new Rectangle(savedLocation, splashStartSize);

                    Screen primaryScreen = null;
                    int largestIntersectArea = 0;

                    // The splash goes on the screen that overlaps the saved window most. For
                    // example, saved bounds at X 1920 and width 1920 on two 1920-wide screens
                    // intersect only the second one, which is chosen.
                    foreach (Screen screen in Screen_Array) {
                        Rectangle bounds = screen.Bounds;
                        bounds.Intersect(splashStartBounds);
                        int screenArea = bounds.Width * bounds.Height;
                        if (screenArea > largestIntersectArea) {
                            largestIntersectArea = screenArea;
                            primaryScreen = screen;
                        }
                    }

                    // If the saved bounds overlap no screen, primaryScreen stays null and the
                    // splash remains at position (0,0).
                    if (primaryScreen != null) {
                        // The splash is centred in the chosen working area. For example, Left
                        // 1920, Width 1920 and a 600-wide splash give X = 1920 + 960 - 300 = 2580.
                        splashStartPosition.X = (primaryScreen.WorkingArea.Left + (primaryScreen.WorkingArea.Width / 2)) - (m_SplashScreenSize.Width / 2);
                        splashStartPosition.Y = (primaryScreen.WorkingArea.Top + (primaryScreen.WorkingArea.Height / 2)) - (m_SplashScreenSize.Height / 2);
                    }
                }
                else {
                    // No Main UI Xml settings could be found so display the splash screen center screen, just incase its a multiscreen setup we use
                    // the 2nd screen as primary.
                    //
                    Screen[] Screen_Array = Screen.AllScreens;

                    // Move main UI window to the second monitor where available as
                    // no persisted values known at this point.
                    StartPosition = FormStartPosition.Manual;
                    // On first run with several monitors, the window and splash are placed on the
                    // second screen (index 1), and otherwise on the first.
                    if (Screen_Array.Length > 1) {
                        Location = new Point(Screen_Array[1].WorkingArea.X, Screen_Array[1].WorkingArea.Y);
                        Size = new Size(Screen_Array[1].WorkingArea.Width, Screen_Array[1].WorkingArea.Height);

                        splashStartPosition.X = (Screen_Array[1].WorkingArea.Left + (Screen_Array[1].WorkingArea.Width / 2)) - (m_SplashScreenSize.Width / 2);
                        splashStartPosition.Y = (Screen_Array[1].WorkingArea.Top + (Screen_Array[1].WorkingArea.Height / 2)) - (m_SplashScreenSize.Height / 2);
                    }
                    else {
                        Location = new Point(Screen_Array[0].WorkingArea.X, Screen_Array[0].WorkingArea.Y);
                        Size = new Size(Screen_Array[0].WorkingArea.Width, Screen_Array[0].WorkingArea.Height);

                        splashStartPosition.X = (Screen_Array[0].WorkingArea.Left + (Screen_Array[0].WorkingArea.Width / 2)) - (m_SplashScreenSize.Width / 2);
                        splashStartPosition.Y = (Screen_Array[0].WorkingArea.Top + (Screen_Array[0].WorkingArea.Height / 2)) - (m_SplashScreenSize.Height / 2);
                    }

                    // Maximising is applied only on first run. A restored layout keeps its saved
                    // size and full-screen flag.
                    WindowState = FormWindowState.Maximized;
                }

                m_WpfSplashWindow = new WpfSplashWindow();

                String ProductName = ProductSettings.Name;
                m_WpfSplashWindow.ProductName = ProductName;

                // The splash shows the version and patch details reported by the system manager.
                m_WpfSplashWindow.MajoritySoftwareVersion = m_MainUICore.SystemManagerCore.GetMajoritySoftwareVersion();
                m_WpfSplashWindow.PatchesFilePath = m_MainUICore.SystemManagerCore.GetPatchesFilePath();

                m_WpfSplashWindow.Left = splashStartPosition.X;
                m_WpfSplashWindow.Top = splashStartPosition.Y;

                m_WpfSplashWindow.BackgroundImage = ProductSettings.WpfSplashWindowImage;

                // Set the splash screen software version and add a tick source.
                SetSplashScreenTickOptions();
                SetSplashExpiryDate();

                // Modeless keyboard interop lets this WPF window receive keyboard input while it
                // is hosted under a Windows Forms message loop.
                ElementHost.EnableModelessKeyboardInterop(m_WpfSplashWindow);
                // The splash is owned by the main form, so it stays above it and follows it.
                SetOwner(this, m_WpfSplashWindow);

                m_WpfSplashWindow.Show();
                // The status text is set after Show, so the first visible state reads
                // "Initialising".
                m_WpfSplashWindow.StatusText = "Initialising";

            } catch (Exception exception) {
                WindowsEvent.Log(exception);
            }
        }

        //
        // We capture the close system command and route it through the exit menu handling
        // before letting the form close.
        // 
        protected override void WndProc(ref Message m) {
            // Close is first routed through the exit menu logic. If that leaves m_bClosingJob set,
            // the message is swallowed, and otherwise it falls through to the default case and
            // base.WndProc closes the form.
            if (m.Msg == WM_SYSCOMMAND && (int)m.WParam == SC_CLOSE) {
                exitMenuItem_Click(null, null);
                if (m_bClosingJob)
                    return;
            }

            switch (m.Msg) {
                // Only respond to handling the delegated screen grabbing if we've 
                // first tripped a flag to tell us we need to do so.  
                //
                case WM_DRAWCLIPBOARD: {
                        // Every clipboard change is forwarded to the next viewer. Printing or
                        // preview runs only when GetImageFromClipboard succeeds and a screen dump
                        // was requested.
                        NativePrintSupport.SendMessage(nextClipboardViewer, m.Msg, m.WParam, m.LParam);
                        if (GetImageFromClipboard()) {
                            if (m_bRequestedScreenDump) {

                                Cursor = Cursors.WaitCursor;
                                FocusTool();
                                if (m_ePrintAction == ePrintAction.SelectPrinter) {
                                    DoPrinterSelect();
                                } else if (m_ePrintAction == ePrintAction.PrintPreview) {
                                    DoPrintPreview();
                                }

                                Cursor = Cursors.Default;
                                // Clearing the flag means later clipboard changes from other
                                // programs do not trigger printing.
                                m_bRequestedScreenDump = false;
                            }
                        }
                        break;
                    }

                // Handle message equiring removal from the clipboard viewers list.
                //
                case WM_CHANGECBCHAIN: {
                        // This follows the Win32 clipboard viewer chain rule. If the window
                        // leaving is our successor, its own successor in LParam replaces it, and
                        // otherwise the message is passed down the chain.
                        if (m.WParam == nextClipboardViewer) {
                            nextClipboardViewer = m.LParam;
                        } else {
                            NativePrintSupport.SendMessage(nextClipboardViewer, m.Msg, m.WParam, m.LParam);
                        }
                        break;
                    }

                // Handle self-added delegated message to take the image copy of the form.
                //
                case NATIVE_GRAB_SCREEN: {
                        CaptureAndSave();
                        break;
                    }

                // Handle self-added delegated message to initiate dongle comparison
                //
                case WM_USER_INDICATE_DK2_ADDED_REMOVED: {
                        // The lock is the one held by the dongle workers, so this check can wait
                        // while a worker's WMI query runs.
                        lock (m_LastDK2Lock) {
                            // .. will process this event, but only if it has been 
                            //    more than three seconds since last time.
                            if ((DateTime.Now-m_LastDK2Change).TotalSeconds > 3) {
                                ThreadPool.QueueUserWorkItem(s => { InvokeGetDk2USBDevicesAttached(); });
                            }
                        }
                        break;
                    }

                default: {
                        try {
                            // Exceptions from default processing are logged and swallowed so they
                            // do not escape the message loop.
                            base.WndProc(ref m);
                        } catch (Exception e) {
                            WindowsEvent.Log(e.ToString());
                        }

                        break;
                    }
            }
        }

        private void InvokeGetDk2USBDevicesAttached() {
            // The count query, the comparison and the update request all run under the shared
            // lock, so concurrent plug events cannot interleave updates of m_nUSBDK2Attached and
            // m_LastDK2Change.
            lock (m_LastDK2Lock) {
                try {
                    // Get total number of DK2 dongles attached to compare later.
                    int nEntities = GetDk2USBDevicesAttached();

                    // Save a copy for comparison in subsequent WndProc calls that flag 
                    // the adding and removal of USB dongles.
                    //
                    // Dongle has been added or removed, or dongle needs activating.
                    //
                    if (m_nUSBDK2Attached != nEntities || m_DongleDisabled) {
                        m_nUSBDK2Attached = nEntities;

                        m_LastDK2Change = DateTime.Now;

                        // Cause the updating of the dongle change state 
                        // and notify any subscribees of the change in state.
                        //
                        m_MainUICore.SystemManagerCore.RequestDongleUpdate();
                    }
                } catch (Exception e) {
                    WindowsEvent.Log(e, "Unexpected exception experienced in InvokeGetDk2USBDevicesAttached().");
                }
            }
        }

        private void InvokeRequestDongleUpdate() {
            lock (m_LastDK2Lock) {
                try {
                    m_MainUICore.SystemManagerCore.RequestDongleUpdate();

                    // Set is reached only after RequestDongleUpdate returns normally, which
                    // releases the start-up wait in MainUIForm_Load.
                    m_WaitForUpdate.Set();
                } catch (Exception e) {
                    WindowsEvent.Log(e, "Unexpected exception experienced in InvokeRequestDongleUpdate().");
                }
            }
        }

        //
        // Obtain a DK2/3/4 dongle total count.
        // 
        protected int GetDk2USBDevicesAttached() {
            int iAns = 0;

            try {
                // WMI counts Plug and Play entities whose device ID contains either of two USB
                // vendor identifiers, so every matching entity, not only whole dongles, adds to
                // the total.
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_PNPEntity WHERE PNPDeviceID LIKE '%VID_0ADA%' OR PNPDeviceID LIKE '%VID_064F%'")) {
                    using (ManagementObjectCollection collection = searcher.Get()) {
                        iAns = collection.Count;
                    }
                }
            } catch (Exception exc) {
                // On a WMI failure the count falls back to 0, which may itself look like a change
                // to InvokeGetDk2USBDevicesAttached.
                WindowsEvent.Log("Get USB DK2 count error experienced.  Info: " + exc.ToString());
            }
            return iAns;
        }

        //
        // Method handling child form close.
        // 
        private void ChildForm_FormClosing(object sender,
                                           FormClosingEventArgs e) {
            // Allow children forms from closing.
            BaseForm child = sender as BaseForm;

            // Child forms that refuse closing are left untouched. For the rest, settings are saved
            // before the subscriptions are dropped.
            if (child != null && child.AllowedToClose) {
                SaveChildFormSettings(child);

                // UnSubscribe is skipped while the system is shutting down.
                if (!m_bSystemShuttingDown)
                    child.UnSubscribe();

                // Child forms are tracked by full type name, so at most one instance per type is
                // registered, and removing by name clears that slot for the next open.
                if (m_ChildForms.ContainsKey(child.GetType().ToString()))
                    m_ChildForms.Remove(child.GetType().ToString());

                LogUserTransaction(child.Text + " is Closing");
            }
        }

        //
        // Method handling child form close.
        // 
        private void ChildForm_WpfWindowClosing(object sender, CancelEventArgs e) {

            BaseWindow child = sender as BaseWindow;

            // This mirrors ChildForm_FormClosing for WPF children: it keys on the type name, saves
            // settings first and logs using the window Title.
            if (child != null && child.AllowedToClose) {
                SaveChildWpfWindowSettings(child);

                if (!m_bSystemShuttingDown)
                    child.UnSubscribe();

                if (m_ChildWpfWindows.ContainsKey(child.GetType().ToString()))
                    m_ChildWpfWindows.Remove(child.GetType().ToString());

                LogUserTransaction(child.Title + " is Closing");
            }
        }

        //
        // This is to help with the subscriptions to get removed from the core modules when 
        // the CASIUS tool closes. Causing the toolset to hang for 20-30 seconds when closing
        // the tool and at the future time when main UI wants to close.
        // 
        //
        private void m_CASIUS_MainForm_FormClosed(object sender, FormClosedEventArgs e) {
            // The closed tool's subscriptions are released here unless a shutdown is already in
            // progress.
            LogUserTransaction("CASIUS Tool Closed");

            // The sender is cast with as, so this line assumes the CASIUS form derives from
            // BaseForm.
            if (!m_bSystemShuttingDown)
                (sender as BaseForm).UnSubscribe();
        }

        //
        // Method handling resizes to make sizes friendly to the physical screen.
        // 
        private void MainUIForm_Resize(object sender, EventArgs e) {
            // Force the menu bar backimage control size exactly to the menu bar size, and allows
            // the custom sizing of the drawn backimage across the full width of the menu bar after 
            // main UI has been constructed dynamically.
            //
            SetHorizontalSplitterDistance(m_MenuBar_EverythingElse_SplitCont, m_MenuBar.Size.Height + 1);

            // The status bar keeps a fixed 40-pixel band. For example, a 800-pixel-high container
            // with a 4-pixel splitter gives a distance of 800 - 40 - 4 = 756.
            SetHorizontalSplitterDistance(m_StatusBar_EverythingElse_SplitCont, m_StatusBar_EverythingElse_SplitCont.Size.Height - 40 - m_StatusBar_EverythingElse_SplitCont.SplitterWidth);

            // Determine height of the device status panel.
            //
            int scrollerHeight = 62; // Default device status panel height with no device scrollers.
            // With scrollers present, the band height comes from the first scroller plus its
            // margin above and below. For example, a height of 50 with a margin of 3 gives 56, and
            // without scrollers it stays 62.
            if (m_NavTrackingBarPanel.Controls.Count > 0) {
                scrollerHeight = m_NavTrackingBarPanel.Controls[0].Size.Height;
                scrollerHeight += m_NavTrackingBarPanel.Controls[0].Margin.All * 2;
            }

            int bottomSplitterHeight = m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.Size.Height - scrollerHeight - m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.SplitterWidth;

            SetHorizontalSplitterDistance(m_DeviceStatusTrackingButtons_EverythingElse_SplitCont, bottomSplitterHeight);
        }

        //
        // To size the status label panel so that it occupies all of the width.
        // 
        private void m_StatusBar_SizeChanged(object sender, EventArgs e) {
            int sizeGripDimension = 22;
            if (SizeGripStyle == SizeGripStyle.Show) {
                sizeGripDimension = 22;
            }

            // The alarm text takes whatever width the other status items and the size grip leave.
            // For example, a 1200-wide bar with 700 of other items gives 500.
            int otherWidth = m_StatusBarAlarmIcon.Width +
                             m_TimeOfDay.Width +
                             m_StatusBarSplitter0.Width +
                             m_StatusBarSplitter1.Width +
                             m_StatusBarConnectionNumber.Width +
                             m_StatusBarDualRedundantState.Width +
                             m_StatusBarSplitter2.Width +
                             m_StatusBarJobName.Width +
                             m_StatusBarSplitter3.Width +
                             m_TODIndicator.Width +
                             sizeGripDimension;

            // When the bar is narrower than the other items, the alarm text keeps its previous
            // width instead of going negative.
            if (m_StatusBar.Width > otherWidth)
                m_StatusBarAlarmText.Width = m_StatusBar.Width - otherWidth;
        }

        //
        // Method handling timer elapse for new alarms received
        // 
        private void m_StatusBarAlarmTimer_Tick(object sender, EventArgs e) {
        }

        //
        // Get remote control interface object pointer. Returns null if remote control is not operational. 
        // 
        public Ixmebex.RemoteControl.IRemoteControl GetRemoteControlInterface() {
            // The result is null when the UI core or its remote control core is missing, so
            // callers must check before use.
            Ixmebex.RemoteControl.IRemoteControl prc = null;
            if (m_MainUICore != null) {
                Ixmebex.RemoteControl.IRemoteControlCore rcc = m_MainUICore.RemoteControlCore;
                if (rcc != null)
                    prc = rcc.RemoteControl;
            }
            return prc;
        }

        //
        // Initialise the device status panel, this action is taken once.
        //
        private void InitializeDeviceStatusPanel() {
            // Set up subscription for device information synchronisation.
            IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;
            IDeviceProvider deviceProvider = m_MainUICore.DeviceProviderCore;
            
            ((BaseUserControl)m_DeviceStatusPanel).UnSubscribe();
            m_DeviceStatusPanel.Subscribe(deviceProvider, referenceFrameManager, this);
            m_DeviceStatusPanel.StatusPanelChangeEvent += M_DeviceStatusPanel_StatusPanelChangeEvent;
        }

        //
        // Method handling Device Panel state changes.
        //
        private void M_DeviceStatusPanel_StatusPanelChangeEvent(object sender, NavDeviceStatusPanelEventArgs e) {
            // Expand device button panel based on number of Device statuses to be displayed.
            int numberOfDisplayedDevices = 0;
            // Each of the eight device indicators counts when its LED is not off.
            numberOfDisplayedDevices += m_DeviceStatusPanel.NCU.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;
            numberOfDisplayedDevices += m_DeviceStatusPanel.Deployment.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;
            numberOfDisplayedDevices += m_DeviceStatusPanel.INS.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;
            numberOfDisplayedDevices += m_DeviceStatusPanel.Transceiver.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;
            numberOfDisplayedDevices += m_DeviceStatusPanel.GPS.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;
            numberOfDisplayedDevices += m_DeviceStatusPanel.Heading.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;
            numberOfDisplayedDevices += m_DeviceStatusPanel.Attitude.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;
            numberOfDisplayedDevices += m_DeviceStatusPanel.Beacon.DeviceState != ImageProvider.LedState.LED_OFF ? 1 : 0;

            // Each displayed device needs 41 pixels, plus 16 for the splitter when any are shown.
            // For example, three lit devices give 3 × 41 + 16 = 139, and none gives 0, which
            // collapses the panel.
            int height = 41 * numberOfDisplayedDevices;

            if (height > 0)
                height += 16; // This is required to resize the splitter properly.
            //The heights of the devices is 41, but the splitter defines the bottom of the drag area in terms
            //of distance form the TOP. Only if we have visible drag controls in the device button panel
            //should we expand the devices buttons.

            m_DeviceStatus_TrackingButtons_SplitCont.SplitterDistance = height;
        }

        //
        // Method handling newly received alarms.
        //
        public void NewAlarmsUpdateHandler(object sender,
                                           IList<EventArgs> eaList) {
            // The subscription gate is checked before marshalling, so a disallowed handler does no
            // cross-thread work at all.
            if (m_SubscriptionControlForm.SubscriptionControl.NotAllowed("Allow_MUI_NewAlarmsUpdateHandler"))
                return;

            try {
                if (FormHelper.InvokeRequired(this)) {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(NewAlarmsUpdateHandler), new object[] { sender, eaList });
                    return;
                }

                // Each argument in the batch updates the button in turn, so the last
                // ReceivedAlarmsEventArgs in the list decides what is finally shown.
                foreach (EventArgs ea in eaList) {
                    ReceivedAlarmsEventArgs alarmsEventArgs = ea as ReceivedAlarmsEventArgs;

                    if (alarmsEventArgs == null)
                        continue;

                    // Only the first alarm of a non-empty list is passed on, and an empty list
                    // clears the button by passing null.
                    if (alarmsEventArgs.Alarms.Count > 0) {
                        IAlarm alarm = alarmsEventArgs.Alarms[0];
                        UpdateAlarmButton(alarm);
                    } else {
                        UpdateAlarmButton(null);
                    }
                }
            } catch (Exception ex) {
                WindowsEvent.Log(ex);
            }
        }
    }
}
