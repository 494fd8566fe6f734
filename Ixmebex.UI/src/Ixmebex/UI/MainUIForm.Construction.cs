/*
 * Builds and runs the main navigation window, or runs headless when the command line asks for no
 * UI. The constructor does startup in a fixed order: it checks the number format and parses the
 * command line, writes the restart info file, creates the system manager and MainUICore, and only
 * then builds controls, images, timers and event wiring, which all read from that core.
 * Colour-scheme, lock, full-screen and display-unit changes arrive later through overrides and
 * handlers that restyle the built controls. Operator actions go to the core's event manager
 * through the LogUserTransaction overloads. BecomeMaster reaches the dual-redundant manager
 * through the system manager.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.IO;
using System.Xml.Xsl;
using System.Collections.Generic;
using System.Drawing.Printing;
using Ixmebex.UIControls;
using Ixmebex.DeviceInterfaces;
using Ixmebex.UID;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UsageCounters;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.Colours;
using Ixmebex.Filters;
using Ixmebex.Scheduler;
using Arction.Wpf.Charting.Views;
using Ixmebex.Observations;
using Ixmebex.ApplicationSettings;
using Ixmebex.SystemManager;
using Ixmebex.WpfControls;
using NativePrintSupport = Ixmebex.UIControls.TimePlotWithLegendCtrl.NativePrintSupport;


namespace Ixmebex.UI
{
	public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
	{

		#region "Global Variables"

		/// <summary>
		/// The active product-variant menu defaults, picked from the list that
		/// Create_ProductVariant_MenuDefaults fills.
		/// </summary>
		ProductVariantMenuDefaults m_CurrentMenuDefaults;
		List<ProductVariantMenuDefaults> m_AllDefaultMenuProductVariants = new List<ProductVariantMenuDefaults>();

		List<FormsMenuData> m_MenuData = new List<FormsMenuData>();


		/// <summary>
		/// Both start at MinValue, so any real observation time compares as newer.
		/// </summary>
		PCInstrumentTime m_LastHeadingObservationTimeStamp = PCInstrumentTime.MinValue;
		PCInstrumentTime m_LastPitchRollObservationTimeStamp = PCInstrumentTime.MinValue;

        PCInstrumentTime m_LastAcousticPositionUpdateTimeStamp = PCInstrumentTime.MinValue;
        PCInstrumentTime m_LastINSPositionUpdateTimeStamp = PCInstrumentTime.MinValue;

		/// <summary>
		/// How long a pitch, roll or heading reading is counted as current.
		/// </summary>
		TimeSpan m_PitchRollHeadingLongevity = TimeSpan.FromSeconds(2);

		bool m_bWorldReferenceFrameAvailable = true;


		NavTextManager m_NavTextManager = new NavTextManager();

		int m_nPitchRollHeadingUpdateRateHertz = 2;     // default 2Hz.

		bool m_bAlarmButtonVisible = true;
		bool m_bAlarmAudioEnabled = true;

		bool m_bIsFullScreen = true;

        System.Xml.XmlDocument m_JobSpecificUISettingsXmlDocument = new System.Xml.XmlDocument();

		Timer m_JiggleFormTimer = new Timer();

        UIPersistence m_UIPersistence = new UIPersistence();

		readonly Size m_SplashScreenSize = new Size(600, 450);

		Timer m_CommsViewerActiveTimer = new Timer();

		SubscriptionControlForm m_SubscriptionControlForm = new SubscriptionControlForm();

		UISubscriptionHub m_UISubscriptionHub = new UISubscriptionHub();

		LiveGraphToolSubscriptionProxy m_LiveGraphSubscriptionProxy = new LiveGraphToolSubscriptionProxy();

		Timer m_DelayedPrintActionTimer = new Timer();

        NonReEntrantTimer m_TimingSourceTimer = new NonReEntrantTimer();

        /// <summary>
        /// Keyed per vehicle reference frame, so each vehicle keeps its own latest INS and acoustic
        /// position.
        /// </summary>
        Dictionary<VehicleReferenceFrameUID, PositionXYZ> m_LastINSPositionOfINSParentVehicle = new Dictionary<VehicleReferenceFrameUID, PositionXYZ>();
        Dictionary<VehicleReferenceFrameUID, PositionXYZ> m_LastAcouticPositionOfINSParentVehicle = new Dictionary<VehicleReferenceFrameUID, PositionXYZ>();


        PCInstrumentTime m_LastTODPulseTimeUTC = PCInstrumentTime.MinValue;
        ToolStripLed m_TODIndicator      = new ToolStripLed();

        string m_sStatusBarAlarmText = string.Empty;

        List<ReferenceFrameUID> m_StoppedTrackingForSimulation = new List<ReferenceFrameUID>();

        /// <summary>
        /// Open child windows are keyed by string, so one key maps to at most one open form or WPF
        /// window.
        /// </summary>
        Dictionary<string, BaseForm> m_ChildForms = new Dictionary<string, BaseForm>();
        Dictionary<string, BaseWindow> m_ChildWpfWindows = new Dictionary<string, BaseWindow>();

        List<TrackingButtonInfo> m_TrackingButtonList = new List<TrackingButtonInfo>();

        Timer m_ZoomToFitTimer = new Timer();

        bool s_EnableExclusiveControlOfSystem = true;

        /// <summary>
        /// m_LastDK2Lock is a separate object used only for locking around m_LastDK2Change.
        /// </summary>
        DateTime m_LastDK2Change = DateTime.MinValue;
        object m_LastDK2Lock = new object();

        /// <summary>
        /// Fixed menu captions, kept in one place so menu text and any comparisons against it stay
        /// the same.
        /// </summary>
        readonly string m_sMakeMobile = "Make Mobile";
        readonly string m_sMakeFixed = "Make Fixed";
        readonly string m_sAddToArray = "Add to <Array>";
        readonly string m_sAddTo = "Add to ";
        readonly string m_sStartCalibrating = "Start Calibrating";

        DialogResult m_PrintOrPNG_DialogResult = DialogResult.Cancel;

        Font m_FntBold = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Bold);
        Font m_FntRegular = new Font(FontFamily.GenericSansSerif, 12f, FontStyle.Regular);

        PrintDocument m_PrintDocument = new PrintDocument();

        List<AlarmInfo> m_SortedAlarms = new List<AlarmInfo>();

        /// <summary>
        /// The status-bar alarm scroll starts at AlarmStartScrollPosition and is moved by
        /// m_AlarmScrollTimer.
        /// </summary>
        int m_AlarmPosition = AlarmStartScrollPosition;

        Timer m_AlarmScrollTimer = new Timer();

		#endregion

		#region "Constructor"

        /// <summary>
        /// Any exception raised here ends in the catch at the bottom, which logs it, shows it and
        /// kills the process, so a half-built window never stays open.
        /// </summary>
        public MainUIForm()
        {
            try
            {
                m_TimeProvider = new TimeProvider();

                // Registered here, before Chart_Create builds any chart later in this constructor.
                Arction.Wpf.Charting.LightningChartUltimate.SetDeploymentKey("<LIGHTNINGCHART_DEPLOYMENT_KEY>");


                System.Globalization.CultureInfo savedCultureInfoOriginal = System.Threading.Thread.CurrentThread.CurrentCulture;

                System.Globalization.CultureInfo savedCultureInfoOriginalUI = System.Threading.Thread.CurrentThread.CurrentUICulture;

                // Number parsing and display assume '.' as the decimal mark; under a culture that
                // uses ',' the operator is told and the process is killed at once, so nothing
                // after this runs.
                if (savedCultureInfoOriginal.NumberFormat.NumberDecimalSeparator != ".")
                {
                    MessageForm.ShowDialog("This application requires English decimal number formats to work correctly.   \r\n\r\n" +
                                           "\r\n" +
                                           "      - Please go to the Windows Control Panel / Region and Language / Formats tab     \r\n\r\n" +
                                           "      - Set Format to:   English (United Kingdom)\r\n\r\n" +
                                           "      - Restart the application.",
                                           MessageBoxButtons.OK
                    );
                    System.Diagnostics.Process.GetCurrentProcess().Kill();              // exit ASAP - at the earliest opportunity
                }




                CheckAndSetDisplayDPI();

                // Layout recalculation is turned off from the start of construction, and nothing
                // in this constructor turns it back on.
                m_NavTextManager.SuppressReCalcLayout = true;

                m_JiggleFormTimer.Tick += new EventHandler(m_JiggleFormTimer_Tick);

                m_CommandLineParser = new CmdLineParser();
                // A bad command line is fatal: the message is shown and the process is killed
                // before any core service starts.
                if (m_CommandLineParser.ParsedOK == false)
                {
                    MessageBox.Show("MainUI : Command Line didn't parse correctly\r\n");
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }

                m_bDontUseClickThroughMenus = m_CommandLineParser.DontUseClickThroughMenus;

                // This flag picks the branch below: the full window build, or headless job load
                // and resource monitoring.
                m_bNoUi = m_CommandLineParser.NoUI;

                // Runs in both UI and no-UI modes, so a restart always has the current executable
                // and arguments.
                GenerateProcessRestartInfoFile();

                // Only the interval and handler are set here; the timer is not started by the
                // constructor.
                m_ZoomToFitTimer.Interval = 500;                            // once each half second
                m_ZoomToFitTimer.Tick += new EventHandler(m_ZoomToFitTimer_Tick);

                m_nUSBDK2Attached = GetDk2USBDevicesAttached();

                // Event logging is set up before the core services are created, so the catch
                // blocks below can log through it.
                WindowsEvent.Initialise(ProductSettings.InstallName);


                m_UIPersistence.Initialize(ProductSettings.InstallName);


                // ForceNewJob from the command line is passed to the system manager when it is
                // created.
                ISystemManagerCore systemMgrInterface = new SystemManagerCore(m_CommandLineParser.ForceNewJob);
                // These static values are shared by every BaseForm and BaseUserControl created
                // afterwards, so they must be set before any child form or control is built.
                BaseForm.GlobalIcon = ProductSettings.Icon;
                BaseForm.GlobalName = ProductSettings.Name;
                BaseUserControl.GlobalIcon = ProductSettings.Icon;
                BaseUserControl.GlobalName = ProductSettings.Name;

                m_MainUICore = new MainUICore();

                // MainUICore must be initialised with the system manager before its FilterManager
                // is read just below.
                m_MainUICore.InitialiseMembers(systemMgrInterface);


                // The filter IDs are cached once here for later comparisons against the filters in
                // use.
                m_KalmanUID = m_MainUICore.FilterManager.GetKalmanID();
                m_LeastSquaresUID = m_MainUICore.FilterManager.GetLeastSquaresID();
                m_InsPassThroughUID = m_MainUICore.FilterManager.GetINSPassthroughID();
                m_WorldUID = new WorldReferenceFrameUID();



                try
                {
                    // Reading this.Handle forces the window handle to be created here, before
                    // InitializeComponent. SetClipboardViewer adds this window to the clipboard
                    // viewer chain and returns the next viewer, which is kept in
                    // nextClipboardViewer.
                    EmptyClipboard();

                    nextClipboardViewer = (IntPtr)NativePrintSupport.SetClipboardViewer((int)this.Handle);
                }
                catch (Exception e)
                {
                    // A clipboard failure is only logged; startup goes on without it.
                    WindowsEvent.Log(e);
                }




                if (!m_bNoUi)
                {
                    // Designer controls exist only after this call, so every control access below
                    // has to come after it.
                    InitializeComponent();

                    GenerateAndAssignMenuData();

                    Create_ProductVariant_MenuDefaults();

                    // The nav text manager takes the split containers and both nav text controls,
                    // so it can size and fill them for the current reference frame.
                    m_NavTextManager.Initialize(this, m_MainUICore.ReferenceFrameManager, m_MainUICore.FilterManager, m_Chart_EverythingElse_SplitCont, m_NavText1_NavText2_SplitCont, m_NavTextControl1, m_NavTextControl2, TimeProvider);

                    m_MenuBar_EverythingElse_SplitCont.SplitterWidth = 2;

                    m_StatusBar_EverythingElse_SplitCont.SplitterWidth = 2;

                    m_DeviceStatusTrackingButtons_EverythingElse_SplitCont.SplitterWidth = 2;

                    m_DeviceStatus_TrackingButtons_SplitCont.SplitterWidth = 2;

                    m_Chart_EverythingElse_SplitCont.SplitterWidth = 3;

                    m_DualNavText_MiniViewer_SplitCont.SplitterWidth = 3;

                    m_NavText1_NavText2_SplitCont.SplitterWidth = 1;

                    m_DayNightButton.Image = ImageProvider.GetDayNightImage();

                    // Built after the split containers are configured, so the chart goes into
                    // their final layout.
                    Chart_Create();



                    m_LocalJobState = JobState.UnLoaded;


                    // Hide the Frame of Reference Combo if the relevant licence isn't present...
                    m_FrameOfReferenceCombo.Visible = (ProductSettings.SupportsFrameOfReference() && ProductSettings.IsDongleValid);

                    Icon = ProductSettings.Icon;

                    Text = "Ixmebex " + ProductSettings.Name;

                    // The combo is cleared before its model is attached, so only frames supplied
                    // by the reference frame manager appear.
                    m_FrameOfReferenceCombo.Clear();


                    // Print, delayed-print, comms-viewer and alarm-scroll timers get their
                    // handlers here, but none is started.
                    m_PrintDocument.PrintPage += new PrintPageEventHandler(m_PrintDocument_PrintPage);

                    m_DelayedPrintActionTimer.Tick += new EventHandler(m_DelayedPrintActionTimer_Tick);

                    m_CommsViewerActiveTimer.Tick += new EventHandler(m_CommsViewerActiveTimer_Tick);

                    m_AlarmScrollTimer.Tick += new EventHandler(m_StatusBarAlarmScrollTimer_Tick);


                    FrameOfReferenceComboModel model = new FrameOfReferenceComboModel (m_MainUICore.ReferenceFrameManager);
                    m_FrameOfReferenceCombo.Model = model;
                    // Changes of the selected frame go to SelectedFrameOfReferenceChangedHandler.
                    m_FrameOfReferenceCombo.Model.SubscribeTo_SelectedReferenceFrameChanged(SelectedFrameOfReferenceChangedHandler, 0);


                    m_AlarmButton = new AlarmButtonForm();
                    m_AlarmButton.Click += new AlarmButtonForm.AlarmButtonDelegate(m_AlarmButton_Click);

                    // The app name is set before the toolbar images are fetched just below.
                    ImageProvider.sAppName = ProductSettings.Name;

                    m_JobEditButton.Image           = ImageProvider.GetJobEditImage();
                    m_ViewReportsButton.Image       = ImageProvider.GetViewReportsImage();
                    m_ViewBeaconsButton.Image       = ImageProvider.GetViewBeaconsImage();
                    m_ViewCommsButton.Image         = ImageProvider.GetViewCommsImage();
                    m_ViewEventsButton.Image        = ImageProvider.GetViewEventsImage();
                    m_ViewCommsTableButton.Image    = ImageProvider.GetViewCommsTableImage();
                    m_EnvironmentalButton.Image     = ImageProvider.GetViewEnvironmentalImage();
                    m_PrintButton.Image             = ImageProvider.GetPrinter32x32Image();
                    m_QuickTrackToolButton.Image    = ImageProvider.GetQuickTrackImage();


                    // For one product variant the quick-track button is removed from the toolbar
                    // completely, so its image set above is never shown.
                    if (ProductSettings.IsRanger2MiniHF())
                    {
                        m_NavToolBarFlowLayoutPanel.Controls.Remove(m_QuickTrackToolButton);
                    }


                    // The time-of-day LED is added to the status bar hidden; both the tool-strip
                    // item and its LED control are set invisible.
                    m_StatusBar.Items.Add(m_TODIndicator);
                    m_TODIndicator.LedControl.Size = new System.Drawing.Size(28, 28);
                    m_TODIndicator.LedControl.Use3DBevel = false;
                    m_TODIndicator.LedControl.On = false;
                    m_TODIndicator.LedControl.ActiveColour = Color.LimeGreen;
                    m_TODIndicator.LedControl.InActiveColour = Color.FromArgb(255, 0, 50, 0);
                    m_TODIndicator.Visible = false;                 // default off will use registry settings to turn on...
                    m_TODIndicator.LedControl.Visible = false;

                    // The size handler is run with a long placeholder text, so the status bar is
                    // laid out for a wide clock, and the text is then blanked with spaces. The
                    // handler gets null sender and args, so it must not use them.
                    m_TimeOfDay.Text = "xxxxxxxxxxxx";
                    m_StatusBar_SizeChanged(null, null);
                    m_TimeOfDay.Text = "                          ";

                    // Add tooltip enabling button
                    m_StatusBar.ShowItemToolTips = true;

                    // The chart panel keeps at least 380 pixels, while the device-status panel may
                    // collapse to zero.
                    m_Chart_EverythingElse_SplitCont.Panel1MinSize = 380;
                    m_DeviceStatus_TrackingButtons_SplitCont.Panel1MinSize = 0;


                    m_StatusBarSplitter1.ForeColor = ApplicationColours.Scheme.BorderColor;
                    m_StatusBarSplitter2.ForeColor = ApplicationColours.Scheme.BorderColor;
                    m_StatusBarSplitter3.ForeColor = ApplicationColours.Scheme.BorderColor;
                    m_TimeOfDay.ForeColor = ApplicationColours.Scheme.ForeColor;
                    m_StatusBarJobName.ForeColor = ApplicationColours.Scheme.ForeColor;

                    m_TimeOfDay.Image = ImageProvider.GetClockImage();
                    m_TimeOfDay.ImageScaling = ToolStripItemImageScaling.None;

                    m_StatusBarJobName.Image = ImageProvider.GetUnlocked24x24();
                    m_StatusBarJobName.ImageScaling = ToolStripItemImageScaling.None;






                    m_PopupHelper = new PopupWindowHelper();              // this intercepts popup's created from datagridviews etc.
                    m_PopupHelper.PopupClosed += new PopupClosedEventHandler(m_PopupHelper_PopupClosed);
                    m_PopupHelper.PopupCancel += new PopupCancelEventHandler(m_PopupHelper_PopupCancel);

                    // Whether tracking forces the UI lock comes from the product settings. Expiry
                    // of a temporary override reopens the resume form through
                    // TemporaryLockOverrideExpiredEvent.
                    UILockState.DongleEnforceUiLockDuringTracking = ProductSettings.IsJobLockingEnforcedDuringTracking;
                    UILockState.TemporaryLockOverrideExpiredEvent += TemporaryLockOverrideExpiredEvent;

                    // Subscribes only after the controls the core callbacks update have been
                    // created.
                    SubscribeToCoreModules();

                    m_WpfMiniViewer.LaunchEventViewerEvent += new Action(m_WpfMiniViewer_LaunchEventViewerEvent);
                    m_WpfMiniViewer.RetryButtonEvent += new WpfMiniViewer.ButtonEventDelegate(m_WpfMiniViewer_RetryEvent);
                    m_WpfMiniViewer.IgnoreButtonEvent += new WpfMiniViewer.ButtonEventDelegate(m_WpfMiniViewer_IgnoreEvent);
                    m_WpfMiniViewer.CancelButtonEvent += new WpfMiniViewer.ButtonEventDelegate(m_WpfMiniViewer_CancelEvent);

                    // Applied after all controls are built, so every container picks up the
                    // current scheme.
                    ApplicationColours.SetContainerControlColours(this);

                    Chart_SetBannerMessage("");

                    // Unit changes redraw the chart units and the nav text format; see
                    // DisplayUnits_ChangedEvent.
                    DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);

                    // Counts one display of the main UI per construction.
                    UsageCounterManager.IncrementCounter(Category.Display_MainUI, 1);
                }

                else
                {
                    // Headless mode: the last job is loaded and resource monitoring starts, with
                    // no window built.
                    m_MainUICore.SystemManagerCore.LoadLastJob();
                    m_MainUICore.SystemManagerCore.StartResourceMonitorSystem();
                }
            }
            catch (Exception e)
            {
                // The full exception text goes to the Windows event log and a message box before
                // the process is killed.
                string msg = "MainUIForm.Constructor Exception:\r\n" + e.ToString();

                WindowsEvent.Log(msg);

                MessageBox.Show(msg);

                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
        }

		/// <summary>
		/// Ignores the changed unit type and value and reads the current distance units directly,
		/// so any unit change triggers the same refresh.
		/// </summary>
		private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
		{
			Chart_SetDisplayUnits (DisplayUnits.CurrentDistanceUnits);

			NavTextUpdatePositionDisplayFormatForFrameOfReference ();
		}

		private void NavTextUpdatePositionDisplayFormatForFrameOfReference ()
		{
			// Only local frames are switched; with the world frame selected, the nav text format
			// is left as it is.
			if (m_TextCurrentlySubscribedToFrameOfReference != m_WorldUID)
			{
				// The local-frame display format choice picks Cartesian mode; any other format
				// gives range/bearing.
				if (DisplayUnits.CurrentLocalFramePositionDisplayFormat == UnitValue.bho_LocalCartesian)
					m_NavTextManager.SetCartesianMode(m_TextCurrentlySubscribedToFrameOfReference);
				else
					m_NavTextManager.SetRangeBearingMode(m_TextCurrentlySubscribedToFrameOfReference);
			}
		
		}


		/// <summary>
		/// Writes an XML file naming the process to kill and how to restart it, with the same
		/// arguments, for whatever reads ProcessRestartInfo.
		/// </summary>
		void GenerateProcessRestartInfoFile()
		{

			string m_strProcessRestartInfoPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) +
													@"\Ixmebex\Common\Config\\ProcessRestartInfo.xml";

			try
			{
				ProcessRestartInfo pri = new ProcessRestartInfo();
				
				// Location is the full path of the running assembly.
				string sLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;


				// The name to kill has no folder or extension, for example a path ending in
				// MainUI.exe gives "MainUI".
				string sLocationWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(sLocation);

     
				pri.ProcessesToKill.Add(sLocationWithoutExtension);
				pri.ProcessToRestart = sLocation;

				
				string[] cmd = System.Environment.GetCommandLineArgs();

				string sCommandLineArgs = string.Empty;

				if (cmd.Length>1)
				{
					// Arguments after the program name are joined with one space after each, for
					// example "-a" and "b" give "-a b ".
					for (int i=1; i<cmd.Length; i++)			// ignore program name at position 0
					{
						sCommandLineArgs += cmd[i];

						sCommandLineArgs += " ";

				    }
				}

				pri.ProcessToRestartCommandLineArguments = sCommandLineArgs;

				ProcessRestartInfo.Save(m_strProcessRestartInfoPath, pri);

				Ixmebex.Helpers.WindowsEvent.Log("Launcher generated restart info file successfully: \r\n" + m_strProcessRestartInfoPath, 
													System.Diagnostics.EventLogEntryType.Information); 
			    
			}
			catch (Exception e)
			{
				// Failure is only logged; startup goes on without the file.
				Ixmebex.Helpers.WindowsEvent.Log(e, "Launcher failed to generate restart info file: \r\n" + m_strProcessRestartInfoPath); 

			}
		}


        /// <summary>
        /// Menu states are recomputed on every lock change. Any reason other than Unlocked shows
        /// the locked padlock on the job-name panel.
        /// </summary>
        protected override void UILockChange(UiLockReason reason, string sMsg)
        {
            SetMenuStates();

            if (reason == UiLockReason.Unlocked)
            {
                m_StatusBarJobName.Image = ImageProvider.GetUnlocked24x24();
            }
            else
            {
                m_StatusBarJobName.Image = ImageProvider.GetLocked24x24();
            }

            m_StatusBarJobName.ImageScaling = ToolStripItemImageScaling.None;

        }

        /// <summary>
        /// Raised when a temporary lock override runs out, so the operator is offered the resume
        /// form.
        /// </summary>
        private void TemporaryLockOverrideExpiredEvent()
        {
            ShowTemporaryUIUnlockResumeForm();
        }

        protected override void SettingFullScreenChanged()
		{
			// Full screen means borderless and maximised. Leaving it restores the border and grip
			// but does not change WindowState, so the window stays maximised until resized.
			if (m_bIsFullScreen)
			{
				this.FormBorderStyle	= FormBorderStyle.None;
				this.SizeGripStyle		= SizeGripStyle.Hide;
				this.WindowState = FormWindowState.Maximized;
			}
			else
			{
				this.FormBorderStyle	= FormBorderStyle.Sizable;
				this.SizeGripStyle		= SizeGripStyle.Show;
			}
		}

		protected override void SettingDayTimeColorsChanged()
		{
            // This control is null until InitializeComponent has run, for example in no-UI mode,
            // so there is nothing to recolour yet.
            if (m_StatusBarSplitter0 == null)
                return;

			try
			{
                base.SettingDayTimeColorsChanged();

                m_StatusBarSplitter0.ForeColor = ApplicationColours.Scheme.BorderColor;
                m_StatusBarSplitter1.ForeColor = ApplicationColours.Scheme.BorderColor;
                m_StatusBarSplitter2.ForeColor = ApplicationColours.Scheme.BorderColor;
                m_StatusBarSplitter3.ForeColor = ApplicationColours.Scheme.BorderColor;
                m_TimeOfDay.ForeColor = ApplicationColours.Scheme.ForeColor;
                m_StatusBarJobName.ForeColor = ApplicationColours.Scheme.ForeColor;

                // The image provider is switched to the new scheme first, so the images fetched
                // below come from that scheme.
                ImageProvider.ColorScheme = this.ColourScheme;

                m_FrameOfReferenceCombo.ColorScheme = this.ColourScheme;

				m_JobEditButton.Image			= ImageProvider.GetJobEditImage();
				m_ViewReportsButton.Image		= ImageProvider.GetViewReportsImage();
				m_ViewBeaconsButton.Image		= ImageProvider.GetViewBeaconsImage();
				m_ViewCommsButton.Image			= ImageProvider.GetViewCommsImage();
				m_ViewEventsButton.Image		= ImageProvider.GetViewEventsImage();
                m_ViewCommsTableButton.Image	= ImageProvider.GetViewCommsTableImage();
				m_EnvironmentalButton.Image		= ImageProvider.GetViewEnvironmentalImage();
				m_PrintButton.Image				= ImageProvider.GetPrinter32x32Image();

				m_TimeOfDay.Image				= ImageProvider.GetClockImage();


                m_WpfMiniViewer.ColorScheme = this.ColourScheme;
 
 				// Forces a repaint, so colours drawn by this form are redrawn in the new scheme.
 				Invalidate();
			}

			catch (Exception e)
			{
				// A failure while restyling is logged and the form keeps whatever colours were
				// already applied.
				WindowsEvent.Log(e);
			}

		}


		/// <summary>
		/// Returning null gives an unlimited remoting lifetime, so a remote reference to this form
		/// does not expire.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			 return null;
		}

		#endregion          // "Constructor"



		#region "IUserTransactionLog implemetation"

        /// <summary>
        /// Logs a change from prevValue to newValue as a UserTransaction1 event. Values equal apart
        /// from case, for example "On" and "on", are skipped, as are two nulls. Any exception is
        /// swallowed, so logging never breaks the UI action that called it.
        /// </summary>
        public void LogUserTransaction(string cmd, string target, string prevValue, string newValue)
        {
            try
            {
                if (String.Compare(prevValue, newValue, true) == 0)         // no change - don't log
                    return;

                if (m_MainUICore != null)
                {
                    IEventManager em = m_MainUICore.EventMgrInterface;

                    if (em != null)
                    {
                        List<string> strings = new List<string>();

                        strings.Add(cmd);
                        strings.Add(target);
                        strings.Add(prevValue);
                        strings.Add(newValue);

                        // The four strings are passed in order: cmd, target, previous value, new
                        // value.
                        em.RaiseEvent(null, null, null, m_MainUICore.ComponentUID, EventDefinitionsEnum.UserTransaction1, strings);
                    }
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Same as the four-argument form, but without a previous value and without the no-change
        /// check, raised as UserTransaction2 with three strings.
        /// </summary>
        public void LogUserTransaction(string cmd, string target, string newValue)
        {
            try
            {
                if (m_MainUICore != null)
                {
                    IEventManager em = m_MainUICore.EventMgrInterface;

                    if (em != null)
                    {
                        List<string> strings = new List<string>();

                        strings.Add(cmd);
                        strings.Add(target);
                        strings.Add(newValue);

                        em.RaiseEvent(null, null, null, m_MainUICore.ComponentUID, EventDefinitionsEnum.UserTransaction2, strings);
                    }
                }
            }
            catch
            { 
            }
        }

        /// <summary>
        /// Logs a command and its target as UserTransaction3; skipped without error if the core or
        /// event manager is missing.
        /// </summary>
        public void LogUserTransaction(string cmd, string target)
        {
            try
            {
                if (m_MainUICore != null)
                {
                    IEventManager em = m_MainUICore.EventMgrInterface;

                    if (em != null)
                    {
                        List<string> strings = new List<string>();

                        strings.Add(cmd);
                        strings.Add(target);

                        em.RaiseEvent(null, null, null, m_MainUICore.ComponentUID, EventDefinitionsEnum.UserTransaction3, strings);
                    }
                }
            }
            catch
            { 
            }
        }


        /// <summary>
        /// Logs free text as UserTransaction4, with the same null checks and swallowed exceptions
        /// as the other overloads.
        /// </summary>
        public void LogUserTransaction(string description)
        {
            try
            {
                if (m_MainUICore != null)
                {
                    IEventManager em = m_MainUICore.EventMgrInterface;

                    if (em != null)
                    {
                        List<string> strings = new List<string>();

                        strings.Add(description);

                        em.RaiseEvent(null, null, null, m_MainUICore.ComponentUID, EventDefinitionsEnum.UserTransaction4, strings);
                    }
                }
            }
            catch
            { 
            }
        }

		#endregion


		#region "IMainUIHost implementation"

		
        /// <summary>
        /// Handlers are added to FrameOfReferenceSelectionChangedEvent; adding the same delegate
        /// twice makes it run twice.
        /// </summary>
        public void SubscribeTo_FrameOfReferenceSelectionChanged(FrameOfReferenceSelectionChangedDelegate del)
		{
            FrameOfReferenceSelectionChangedEvent += del;
		}

        public void UnSubscribeTo_FrameOfReferenceSelectionChanged(FrameOfReferenceSelectionChangedDelegate del)
        {
            FrameOfReferenceSelectionChangedEvent -= del;
        }

        /// <summary>
        /// Opens the job editor through the toolbar button's own click handler, then selects the
        /// item. If no editor is active afterwards, nothing is shown.
        /// </summary>
        public void InvokeJobEditor(ReferenceFrameUID uid)
        {
            m_JobEditButton_Click(null, null);                                 // Open Job Editor

            NavJobEditorForm jobEditor = GetActiveJobEditor();

            if (jobEditor != null)
            {
                jobEditor.ShowItem(uid);
            }
        }


        /// <summary>
        /// Returns null when the core or its system manager does not exist yet; callers must check.
        /// </summary>
        IDualRedundantManager GetDualRedundantManager()
        {
            IDualRedundantManager dualRedundantMgr = null;

            if ((m_MainUICore != null) &&
                (m_MainUICore.SystemManagerCore != null))
            {
                dualRedundantMgr = m_MainUICore.SystemManagerCore.GetDualRedundantManager();
            }

            return dualRedundantMgr;
        }

        /// <summary>
        /// The cross link is checked first, then the permission, and each outcome is logged. With
        /// no dual-redundant manager the request is dropped without a log or a message.
        /// </summary>
        public void BecomeMaster()
        {
            IDualRedundantManager mgr = GetDualRedundantManager();

            if (mgr != null)
            {
                if (mgr.IsMasterSlaveCrossLinkAvailable())
                {

                    bool allowed = mgr.IsBecomeMasterAllowed();

                    if (allowed)
                    {
                        // Only this path actually asks the manager to switch this station to
                        // master.
                        mgr.BecomeMasterRequestedByUser();

                        LogUserTransaction("'Become Master' menu option selected");
                    }
                    else
                    {
                        LogUserTransaction("'Become Master' menu option selected. The operation was not allowed. A Slave in a failed state cannot become master.");

                        MessageForm.ShowDialog("You are not allowed to 'Become Master' when in a failed state.",
                                                        MessageBoxButtons.OK);
                    }
                }
                else
                {
                    LogUserTransaction("'Become Master' menu option selected. The operation was not allowed. The Master-Slave cross link was not available.");

                    MessageForm.ShowDialog("Unable to 'Become Master' because the Master-Slave cross link is not available.",
                                                MessageBoxButtons.OK);
                }
            }

        }

        #endregion
    }
}
