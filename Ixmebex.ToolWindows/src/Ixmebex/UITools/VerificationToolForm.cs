/*
 * Records live position fixes for selected subsea mobiles, logs each recording as a timed leg, and
 * replays saved legs onto one scatter-plot tab per selected mobile. Subscribe must run first: it
 * stores the service interfaces, builds both WPF tables, fills them and reads earlier legs from
 * the logger, and UnSubscribe reverses it. Selecting legs starts asynchronous logger reads whose
 * results are cached in m_Positions by object and leg. The completion callback pushes cached fixes
 * into the plots and unlocks the tables. Save logs the bracket and rebuilds the legs table, and
 * Export and Create Report write only saved legs to CSV or PDF.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Gios.Pdf;
using Ixmebex.Data.Calibration;
using Ixmebex.Observations;
using Ixmebex.Geodesy;
using Ixmebex.UID;

using System.Windows.Media.Effects;
using WpfShaderEffectLibrary;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Helper;
using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Ixmebex.WpfControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.NLogger;
using Ixmebex.Colours;
using Ixmebex.Filters;
using Ixmebex.Tracking;
using Ixmebex.Time;
using Ixmebex.UIControls;
using Ixmebex.UI;
using Ixmebex.EventModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.HeadingInterface;
using Ixmebex.DeviceManager.AttitudeInterface;
using Ixmebex.DeviceManager.GPSInterface;
using Ixmebex.FilterMgr;
using Ixmebex.Environmental;
using Ixmebex.NTracker;
using Ixmebex.NLogger.Repository;


namespace Ixmebex.UITools
{
	/// <summary>
	/// Sealed form built on BaseForm, which supplies the UnSubscribe this form overrides and the
	/// AllowedToClose flag read when closing.
	/// </summary>
	public sealed class VerificationToolForm : BaseForm
	{
		/// <summary>
		/// Raised by AddWaypointEventHandler whenever any tab's scatter plot raises its own
		/// AddWaypointEvent; Subscribe attaches the caller's handler here.
		/// </summary>
		public event ScatterPlotUserControl.AddWaypointDelegate AddWaypointEvent;
		
		/// <summary>
		/// Backing value for ColorScheme; 0 keeps the shared gamma at 1.
		/// </summary>
		private int m_ColorScheme = 0;

		/// <summary>
		/// Static, so one Gamma effect instance is shared by both tables of every open form; a
		/// ColorScheme change on one form changes the gamma seen on all of them.
		/// </summary>
		public static WpfShaderEffectLibrary.Gamma GammaFilter = new Gamma();

		/// <summary>
		/// Snapshot of each leg row's ID and selection as last seen; UpdateUIWithSelectedData
		/// compares the table against it to find legs whose selection changed. Access is guarded by
		/// a lock on the set itself.
		/// </summary>
		private HashSet<LegState> m_LegsImage = new HashSet<LegState>();
		/// <summary>
		/// Leg start time to a map of mobile name to the UID value logged with that leg, parsed
		/// from the start event's info text. It is used both to choose which UID to read for a
		/// current row and, in reverse, to find which current row a logged UID belongs to.
		/// </summary>
		private Dictionary<DateTime, Dictionary<string, long>> m_LegToBeaconMap = new Dictionary<DateTime, Dictionary<string, long>>();
		// Known beacon UID, to leg ID to FixPointCollection
		private Dictionary<long, Dictionary<long, LegData>> m_Positions = new Dictionary<long, Dictionary<long, LegData>>(100);
		/// <summary>
		/// Set once LogStartVerification has logged the session start; LogTimeBracket and
		/// LogStopVerification log nothing while it is false.
		/// </summary>
		private bool m_bCalibrationSessionActive = false;
		/// <summary>
		/// True between Start and Stop; live fixes are collected only while it is set, and Report
		/// and Export stay disabled.
		/// </summary>
		private bool m_bRecording = false;
		/// <summary>
		/// Cleared by NavDeviceStatusPanelChangeHandler when any device error is found; gates the
		/// Start button together with AtLeastOneItemIsTracked.
		/// </summary>
		private bool m_bCanStartRecording = true;
		/// <summary>
		/// Signalled by the logger callbacks so RetrieveAllFromToDateTimePairs can wait for each
		/// asynchronous read before continuing.
		/// </summary>
		private ManualResetEvent m_AftDataRetrievalCompleteEvent = new ManualResetEvent(false);
		/// <summary>
		/// Time range of logged data, filled by ProcessLoggerDateTimeRange and then used as the
		/// limits of the calibration-event read; reset to the widest range before each retrieval.
		/// </summary>
		private IFromToDateTime m_LoggedDataDateTimeRange = new FromToDateTime(CommonTime.MinValue, CommonTime.MaxValue, "");
		/// <summary>
		/// Leg brackets rebuilt from logged start and stop event pairs; each Info holds the minimum
		/// fix count as text.
		/// </summary>
		private List<IFromToDateTime> m_FromToDateTimePairs = new List<IFromToDateTime>();
		/// <summary>
		/// Source UID stamped on every logged calibration event; it stays null until
		/// ComponentSrcUID is set.
		/// </summary>
		private PhysicalObjectUID m_VerificationSourceUID;
		/// <summary>
		/// Association UID shared by the session's start, leg and stop events; created with an
		/// invalid UID type in LogStartVerification.
		/// </summary>
		private AssociationUID m_AFT_UID;
		/// <summary>
		/// Kept so UnSubscribe can detach exactly the handler that Subscribe added.
		/// </summary>
		private ScatterPlotUserControl.AddWaypointDelegate m_addWaypointHandler;

		/// <summary>
		/// Start and end of the current or last recording, taken from the time provider;
		/// LogTimeBracket writes them as the leg bracket.
		/// </summary>
		private CommonTime m_StartDateTime = CommonTime.MinValue;	private CommonTime m_EndDateTime = CommonTime.MinValue;
		/// <summary>
		/// Selects beacon rows one at a time after PopulateBeaconTable, ticking every 250 ms as set
		/// in the constructor.
		/// </summary>
		private System.Windows.Forms.Timer m_populationTimer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Index of the next beacon row the population timer will select.
		/// </summary>
		private int m_nPopulateIndex;

		// Logger interface
		private ILogger m_LoggerInterface;
		private IEventManager m_EventManager;
		private IDeviceProvider m_DeviceProvider;
		private IReferenceFrameManager m_ReferenceFrameManager;
		private ITracker m_TrackerInterface;
		private IGeodesyManager m_GeodesyManager;
		private IFilterManager m_FilterManager;
		private ITimeProvider m_TimeProvider;
		/// <summary>
		/// Source of the device LED states read by NavDeviceStatusPanelChangeHandler.
		/// </summary>
		private NavDeviceStatusPanel m_NavDeviceStatusPanel;
		private IMainUIHost m_MainUIHost;
		private IUserTransactionLog m_UserTransactionLog;
		/// <summary>
		/// WPF table of saved legs, created in CreateLegsTable and hosted in elementHost1; row IDs
		/// are random and leg columns are From, To and MinFixes.
		/// </summary>
		private LegsTable m_LegsTable;
		/// <summary>
		/// WPF table of mobiles; its row IDs are reference-frame UID values and its row tags hold
		/// the name that GetCurrentBeaconID matches.
		/// </summary>
		private BeaconsTable m_BeaconsTable;

		// Report
		private PdfDocument m_pdf;
		/// <summary>
		/// 72 points per inch over 25.4 mm per inch gives about 2.835; the PDF is laid out in
		/// millimetres through SetScaleFactor, and WriteTable divides point positions by this to
		/// get back millimetres, so 283.5 points becomes 100 mm.
		/// </summary>
		private double m_dScale = 72.0 / 25.4;	// Points per mm
		/// <summary>
		/// Vertical write position in millimetres from the page top; advanced by each report
		/// section and reset by ThrowPage and WriteTable whenever a new page is started.
		/// </summary>
		private double m_dCurrentY;
		private PdfPage m_currentPage;
		/// <summary>
		/// Every page created for the report, kept so the footer with page number and total can be
		/// added after all content is placed.
		/// </summary>
		private List<PdfPage> m_pages = new List<PdfPage>();
		/// <summary>
		/// Printable area in millimetres: 20 + 170 gives a right edge at 190 and 20 + 257 a bottom
		/// at 277, inside the 210 by 297 A4 page.
		/// </summary>
		private double m_dLeftOfPage = 20;	private double m_dTopOfPage = 20;	private double m_dHeightOfPage = 257;	private double m_dWidthOfPage = 170;
		private Font m_fontSmall = new Font("Arial", 8);
		private Font m_fontRegular = new Font("Arial", 9);
		private Font m_fontBold = new Font("Arial", 9, FontStyle.Bold);
		private Font m_fontSection = new Font("Arial", 11, FontStyle.Bold);
		private Font m_fontTitle = new Font("Arial", 24, FontStyle.Bold);
		/// <summary>
		/// Opened in the constructor; AddNavTabPage reads the proximity threshold setting from it
		/// for each new plot.
		/// </summary>
		private ApplicationSerializer m_appSerializer = null;
		/// <summary>
		/// Month, day and time only, used for the display text of leg cells in the table.
		/// </summary>
		private string m_DateTimeFormat = "MMM dd HH:mm:ss";

		// Components
		private IContainer components;
		private StandardButton m_StopRecordingButton;
		private StandardButton m_StartRecordingButton;
		private StandardButton m_SaveToDatabaseButton;
		private StandardGroupBox m_CollectedLegsGroupBox;
		private StandardGroupBox standardGroupBox2;
		private StandardGroupBox m_BeaconsGroupBox;
		private StandardButton m_CloseButton;
		private StandardButton m_CreateReportButton;
		private System.Windows.Forms.ToolTip toolTip1;
		private RoundedTabDrawer roundedTabDrawer1;
		private NavTabPage tabPage1;
		private NavTabControl m_TabControl;
		private ScatterPlotUserControl scatterPlotUserControl1;
		private StandardTextBox m_ErrorReasonsTextBox;
		private Label m_ErrorLabel;
		private StandardButton m_ExportToCSVButton;
		private System.Windows.Forms.Integration.ElementHost elementHost1;
		private Label m_ReadingDataLabel;
		private AnimatedImage m_AnimatedWaitImage;
		private NumericBox m_AutoStopCountNumericBox;
		private StandardCheckBox m_AutoStopCheckBox;
		private StandardLabel m_exportWarningLabel;


		#region Startup
		public VerificationToolForm()
		{
			InitializeComponent();
			try
			{
				m_appSerializer = ApplicationSerializer.Open(false);

				// The wait image stays hidden and stopped until StartAnimatedWaitImage runs for a
				// logger read.
				m_AnimatedWaitImage.ImageList = ImageProvider.GetWaitImageList();
				m_AnimatedWaitImage.TimerInterval = 60;
				m_AnimatedWaitImage.Visible = false;
				m_ReadingDataLabel.Visible = false;
				m_AnimatedWaitImage.Stop();

				m_StartRecordingButton.Image = ImageProvider.GetStartRecordingImage();
				m_StopRecordingButton.Image = ImageProvider.GetStopRecordingImage();
				m_SaveToDatabaseButton.Image = ImageProvider.GetSaveToDatabaseImage();
				m_CloseButton.Image = ImageProvider.GetCloseImage();

				// Start, Stop and Save stay disabled here; Subscribe later computes their real
				// state from devices and tables.
				m_bCanStartRecording = true;
				m_ErrorReasonsTextBox.Text = string.Empty;
				m_ErrorReasonsTextBox.Visible = false;
				m_ErrorLabel.Text = string.Empty;
				m_StartRecordingButton.Enabled = false;
				m_StopRecordingButton.Enabled = false;
				m_SaveToDatabaseButton.Enabled = false;

				// These click events are wired in code; the Close and Export buttons are wired in
				// InitializeComponent instead.
				m_StartRecordingButton.Click += new StandardButton.StandardButtonDelegate(m_StartRecordingButton_Click);
				m_StopRecordingButton.Click += new StandardButton.StandardButtonDelegate(m_StopRecordingButton_Click);
				m_SaveToDatabaseButton.Click += new StandardButton.StandardButtonDelegate(m_SaveToDatabaseButton_Click);
				m_CreateReportButton.Click += new StandardButton.StandardButtonDelegate(m_CreateReportButton_Click);
				m_populationTimer.Tick += new EventHandler(M_populationTimer_Tick);
				m_populationTimer.Interval = 250;

				// Pages are copied to a list first because removing them while enumerating
				// TabPages would change the collection being iterated. This clears the
				// designer-made tab and its scatter plot so tabs exist only for selected mobiles.
				List<NavTabPage> tabs = new List<NavTabPage>();
				foreach (NavTabPage tabPage in m_TabControl.TabPages)
				{
					tabs.Add(tabPage);
				}
				foreach (NavTabPage tabPage in tabs)
				{
					ScatterPlotUserControl scatterPlotUserControl = tabPage.Controls[0] as ScatterPlotUserControl;
					if (scatterPlotUserControl != null)
					{
						scatterPlotUserControl.AddWaypointEvent -= new ScatterPlotUserControl.AddWaypointDelegate(AddWaypointEventHandler);
						scatterPlotUserControl.UnSubscribe();
						scatterPlotUserControl.Dispose();
					}
					m_TabControl.RemovePage(tabPage);
				}

				this.FormClosing += new FormClosingEventHandler(VerificationFormClosing);
				SettingDayTimeColorsChanged();
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}
		#endregion

		#region Legs Table

		/// <summary>
		/// Creates the legs WPF table, registers the full set of handlers its Subscribe takes,
		/// hosts it in elementHost1 and sorts by From. Only the selection-changed handler does
		/// work; the others do nothing or return null or false.
		/// </summary>
		private void CreateLegsTable() 
		{ 
			try
			{
				m_LegsTable = new LegsTable();
				m_LegsTable.Table.Name = "LegsTable";

				// Subscribe to customise the table
				m_LegsTable.Table.Subscribe(new GridElement.IsStateDependentReadOnlyDelegate(LegsIsStateDependentReadOnlyHandler), 
											new GridElement.IsUILockedDelegate(LegsIsUILockedHandler), 
											new GridElement.SelectorComboBoxEnumeratorDelegate(LegsSelectorComboBoxEnumerationHandler), 
											new GridElement.GeneralComboBoxEnumeratorDelegate(LegsGeneralComboBoxEnumerationHandler), 
											new GridElement.GeneralMenuEnumeratorDelegate(LegsGeneralMenuEnumerationHandler), 
											new GridElement.CustomSelectionMadeDelegate(LegsCustomSelectionHandler),
											new WpfTable.ColumnSortChangedDelegate(LegsColumnSortChangedHandler), 
											new DataRowState.DataRowStateSelectionChangedDelegate(LegsDataRowStateSelectionChangedHandler),
											new GridElement.CellStateChangedDelegate(LegsCellStateChangedHandler), 
											new GridElement.NumericBoxChangeDelegate(LegsNumericBoxChangedHandler), 
											new GridElement.DegreesMinutesSecondsBoxChangeDelegate(LegsDegreesMinutesSecondsBoxChangedHandler), 
											new GridElement.TextBoxChangeDelegate(LegsTextBoxChangedHandler), 
											new GridElement.ButtonPressedDelegate(LegsButtonPressedHandler));
				
				m_LegsTable.Margin = new System.Windows.Thickness(5,5,5,5);
				elementHost1.Child = m_LegsTable;
				// NaN width and height leave the WPF table to size itself within its host.
				m_LegsTable.Width = double.NaN;
				m_LegsTable.Height = double.NaN;
				m_LegsTable.Table.SortOnField("From");
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		// Mandatory
		private void LegsButtonPressedHandler(DataCellState cellstate)
		{
		}
		// Mandatory
		private void LegsTextBoxChangedHandler(UACTextBox nb, DataCellState cellstate)
		{
		}
		// Mandatory
		private void LegsDegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cellstate)
		{
		}
		// Mandatory
		private void LegsNumericBoxChangedHandler(UACNumericBox nb, DataCellState cellstate)
		{
		}
		// Mandatory
		private void LegsCellStateChangedHandler(List<DataCellState> listofchangedcells)
		{
		}
		// Manadtory
		private void LegsColumnSortChangedHandler(WpfTable sourcetable, Dictionary<long, int> rowidtorowindexdictionary, string sortcolumnidentifier, SortDirection sortdirection)
		{
		}
		// Mandatory
		private void LegsCustomSelectionHandler(string customselectiontype, List<DataRowState> rowsofinterest)
		{
		}
		// Mandatory
		private System.Windows.Controls.MenuItem LegsGeneralMenuEnumerationHandler(WpfTable wpftable, string columnidentifier, long id)
		{
			return null;
		}
		// Mandatory
		private List<object> LegsGeneralComboBoxEnumerationHandler(WpfTable wpftable, string columnidentifier, long id)
		{
			return null;
		}
		// Mandatory
		private List<string> LegsSelectorComboBoxEnumerationHandler()
		{
			return null;
		}
		// Mandatory
		private bool LegsIsUILockedHandler(string columnidentifier, long id)
		{
			return false;
		}
		// Mandatory
		private bool LegsIsStateDependentReadOnlyHandler(string columnidentifier, long id)
		{
			return false;    // true = Can be forced to editable using ctrl key.
		}
		#endregion

		#region Beacons Table

		/// <summary>
		/// Builds the mobiles table the same way, but creates its own ElementHost sized to the
		/// group box client area less 20 pixels across and 30 down, and sorts by the Beacon column.
		/// </summary>
		private void CreateBeaconsTable() 
		{  
			try
			{
				m_BeaconsTable = new BeaconsTable();
				m_BeaconsTable.Table.Name = "BeaconsTable";

				m_BeaconsTable.Table.Subscribe(new GridElement.IsStateDependentReadOnlyDelegate(BeaconsIsStateDependentReadOnlyHandler), 
											   new GridElement.IsUILockedDelegate(BeaconsIsUILockedHandler), 
											   new GridElement.SelectorComboBoxEnumeratorDelegate(BeaconsSelectorComboBoxEnumerationHandler), 
											   new GridElement.GeneralComboBoxEnumeratorDelegate(BeaconsGeneralComboBoxEnumerationHandler), 
											   new GridElement.GeneralMenuEnumeratorDelegate(BeaconsGeneralMenuEnumerationHandler), 
											   new GridElement.CustomSelectionMadeDelegate(BeaconsCustomSelectionHandler),
											   new WpfTable.ColumnSortChangedDelegate(BeaconsColumnSortChangedHandler), 
											   new DataRowState.DataRowStateSelectionChangedDelegate(BeaconsDataRowStateSelectionChangedHandler),
											   new GridElement.CellStateChangedDelegate(BeaconsCellStateChangedHandler), 
											   new GridElement.NumericBoxChangeDelegate(BeaconsNumericBoxChangedHandler), 
											   new GridElement.DegreesMinutesSecondsBoxChangeDelegate(BeaconsDegreesMinutesSecondsBoxChangedHandler), 
											   new GridElement.TextBoxChangeDelegate(BeaconsTextBoxChangedHandler), 
											   new GridElement.ButtonPressedDelegate(BeaconsButtonPressedHandler));

				m_BeaconsTable.Margin = new System.Windows.Thickness(5,5,5,5);
				System.Windows.Forms.Integration.ElementHost BeaconElementHost = new System.Windows.Forms.Integration.ElementHost();
				BeaconElementHost.Location = new System.Drawing.Point(10, 20);
				BeaconElementHost.Name = "elementHost";
				BeaconElementHost.Size = new System.Drawing.Size(this.m_BeaconsGroupBox.ClientSize.Width - 20, this.m_BeaconsGroupBox.ClientSize.Height - 30);
				BeaconElementHost.Margin = new System.Windows.Forms.Padding(0);
				BeaconElementHost.TabIndex = 0;
				BeaconElementHost.Text = "elementHost";
				BeaconElementHost.Child = m_BeaconsTable;

				// Add elementHost to groupbox
				this.m_BeaconsGroupBox.Controls.Add(BeaconElementHost);
				
			
				m_BeaconsTable.Table.SortOnField("Beacon");
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		// Mandatory
		private void BeaconsButtonPressedHandler(DataCellState cellstate)
		{
		}
		// Mandatory
		private void BeaconsTextBoxChangedHandler(UACTextBox nb, DataCellState cellstate)
		{
		}
		// Mandatory
		private void BeaconsDegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cellstate)
		{
		}
		// Mandatory
		private void BeaconsNumericBoxChangedHandler(UACNumericBox nb, DataCellState cellstate)
		{
		}
		// Mandatory
		private void BeaconsCellStateChangedHandler(List<DataCellState> listofchangedcells)
		{
		}
		// Manadtory
		private void BeaconsColumnSortChangedHandler(WpfTable sourcetable, Dictionary<long, int> rowidtorowindexdictionary, string sortcolumnidentifier, SortDirection sortdirection)
		{
		}
		// Mandatory
		private void BeaconsCustomSelectionHandler(string customselectiontype, List<DataRowState> rowsofinterest)
		{
		}
		// Mandatory
		private System.Windows.Controls.MenuItem BeaconsGeneralMenuEnumerationHandler(WpfTable wpftable, string columnidentifier, long id)
		{
			return null;
		}
		// Mandatory
		private List<object> BeaconsGeneralComboBoxEnumerationHandler(WpfTable wpftable, string columnidentifier, long id)
		{
			return null;
		}
		// Mandatory
		private List<string> BeaconsSelectorComboBoxEnumerationHandler()
		{
			return null;
		}
		// Mandatory
		private bool BeaconsIsUILockedHandler(string columnidentifier, long id)
		{
			return false;
		}
		// Mandatory
		private bool BeaconsIsStateDependentReadOnlyHandler(string columnidentifier, long id)
		{
			return false;    // true = Can be forced to editable using ctrl key.
		}


		#endregion


		private void m_CloseButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		#region Subscribe/unsubscribe

		/// <summary>
		/// Stores the service interfaces and wires the form up. The order matters: the tables must
		/// exist before the status handler, PopulateBeaconTable and PopulateFromToDateTimeRows use
		/// them. An exception is logged and leaves the form partly subscribed.
		/// </summary>
		public void Subscribe(ILogger iLogger, IEventManager iEventManager, IDeviceProvider iDevProvider, IReferenceFrameManager iRFM, ITracker iTracker, IFilterManager iFM, IGeodesyManager iGM, ITimeProvider itp, NavDeviceStatusPanel dsp, IMainUIHost imuih, IUserTransactionLog log, ScatterPlotUserControl.AddWaypointDelegate addWaypointEventHandler)
		{
			try
			{
				m_LoggerInterface = iLogger;
				m_EventManager = iEventManager;
				m_DeviceProvider = iDevProvider;
				m_ReferenceFrameManager = iRFM;
				m_TrackerInterface = iTracker;
				m_FilterManager = iFM;
				m_TimeProvider = itp;
				m_NavDeviceStatusPanel = dsp;
				m_MainUIHost = imuih;
				m_UserTransactionLog = log;
				m_GeodesyManager = iGM;
				m_addWaypointHandler = addWaypointEventHandler;

				// The caller's handler is added to this form's event; AddWaypointEventHandler
				// forwards every tab's waypoints to it.
				AddWaypointEvent += addWaypointEventHandler;

				#region Table
				CreateLegsTable();
				CreateBeaconsTable();
				#endregion

				#region ReferenceFrames
				if (m_ReferenceFrameManager != null)
				{
					m_ReferenceFrameManager.SubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler), 0);
					m_ReferenceFrameManager.SubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler), 0);
					m_ReferenceFrameManager.SubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler), 0);
					m_ReferenceFrameManager?.SubscribeTo_ReferenceFrameParentChanged(new BaseSuperDelegate(ReferenceFrameParentChangedHandler), 0);
				}
				#endregion

				#region NavDeviceStatusPanel
				if (m_NavDeviceStatusPanel != null)
				{
					m_NavDeviceStatusPanel.StatusPanelChangeEvent += new EventHandler<NavDeviceStatusPanelEventArgs>(NavDeviceStatusPanelChangeHandler);
					// Called once directly so the error text and Start button reflect device state
					// before any panel change arrives.
					NavDeviceStatusPanelChangeHandler(null, null);
				}
				#endregion

				#region Filters
				if (m_FilterManager != null)
				{
					// Positions come from the buffered world-frame stream; the handler keeps only
					// least-squares fixes of selected mobiles.
					m_FilterManager.SubscribeTo_BufferedReferenceFramePositionChanged(new BaseSuperDelegate(BufferedReferenceFramePositionChanged), WorldReferenceFrameUID.WorldUID);
				}
				#endregion

				// Rows are added first, then the population timer selects each row one tick at a
				// time.
				PopulateBeaconTable();

				PopulateFromToDateTimeRows();

				// Logs the session start event once the logger answers.
				LogStartVerification();


				UpdateRecordingButtonStates();
				UpdateButtonStates();

				// Both tables share the static gamma effect so ColorScheme changes reach them
				// directly.
				m_BeaconsTable.Effect = GammaFilter;
				m_LegsTable.Effect = GammaFilter;

				Ixmebex.UIControls.Properties.Settings.Default.PropertyChanged += ColoursPropertyChanged;
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Tears down in roughly reverse order: tabs and their plots, table rows, grid handlers,
		/// the waypoint event, service subscriptions, then the base class. Delegates passed for
		/// removal are new instances, which .NET matches to the originals by target and method.
		/// </summary>
		public override void UnSubscribe()
		{
			try
			{
				#region Table
				// Remove all navigation tab pages.
				RemoveNavTabPages();
				m_BeaconsTable?.Table?.RemoveAllDataRows();
				m_BeaconsTable.Table.UnSubscribe(new GridElement.IsStateDependentReadOnlyDelegate(BeaconsIsStateDependentReadOnlyHandler), 
												new GridElement.IsUILockedDelegate(BeaconsIsUILockedHandler), 
												new GridElement.SelectorComboBoxEnumeratorDelegate(BeaconsSelectorComboBoxEnumerationHandler), 
												new GridElement.GeneralComboBoxEnumeratorDelegate(BeaconsGeneralComboBoxEnumerationHandler), 
												new GridElement.GeneralMenuEnumeratorDelegate(BeaconsGeneralMenuEnumerationHandler), 
												new GridElement.CustomSelectionMadeDelegate(BeaconsCustomSelectionHandler),
												new WpfTable.ColumnSortChangedDelegate(BeaconsColumnSortChangedHandler), 
												new DataRowState.DataRowStateSelectionChangedDelegate(BeaconsDataRowStateSelectionChangedHandler),
												new GridElement.CellStateChangedDelegate(BeaconsCellStateChangedHandler), 
												new GridElement.NumericBoxChangeDelegate(BeaconsNumericBoxChangedHandler), 
												new GridElement.DegreesMinutesSecondsBoxChangeDelegate(BeaconsDegreesMinutesSecondsBoxChangedHandler), 
												new GridElement.TextBoxChangeDelegate(BeaconsTextBoxChangedHandler), 
												new GridElement.ButtonPressedDelegate(BeaconsButtonPressedHandler));

				m_LegsTable.Table.UnSubscribe(new GridElement.IsStateDependentReadOnlyDelegate(LegsIsStateDependentReadOnlyHandler), 
											  new GridElement.IsUILockedDelegate(LegsIsUILockedHandler), 
											  new GridElement.SelectorComboBoxEnumeratorDelegate(LegsSelectorComboBoxEnumerationHandler), 
											  new GridElement.GeneralComboBoxEnumeratorDelegate(LegsGeneralComboBoxEnumerationHandler), 
											  new GridElement.GeneralMenuEnumeratorDelegate(LegsGeneralMenuEnumerationHandler), 
											  new GridElement.CustomSelectionMadeDelegate(LegsCustomSelectionHandler),
											  new WpfTable.ColumnSortChangedDelegate(LegsColumnSortChangedHandler), 
											  new DataRowState.DataRowStateSelectionChangedDelegate(LegsDataRowStateSelectionChangedHandler),
											  new GridElement.CellStateChangedDelegate(LegsCellStateChangedHandler), 
											  new GridElement.NumericBoxChangeDelegate(LegsNumericBoxChangedHandler), 
											  new GridElement.DegreesMinutesSecondsBoxChangeDelegate(LegsDegreesMinutesSecondsBoxChangedHandler), 
											  new GridElement.TextBoxChangeDelegate(LegsTextBoxChangedHandler), 
											  new GridElement.ButtonPressedDelegate(LegsButtonPressedHandler));
				#endregion

				this.AddWaypointEvent -= m_addWaypointHandler;

				#region ReferenceFrames
				if (m_ReferenceFrameManager != null)
				{
					m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(new BaseSuperDelegate(ReferenceFrameAddedHandler));
					m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(new BaseSuperDelegate(ReferenceFrameDeletedHandler));
					m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(new BaseSuperDelegate(ReferenceFrameChangedHandler));
					m_ReferenceFrameManager?.UnSubscribeTo_ReferenceFrameParentChanged(new BaseSuperDelegate(ReferenceFrameParentChangedHandler));
				}
				#endregion

				#region Status Panel
				if (m_NavDeviceStatusPanel != null)
				{
					m_NavDeviceStatusPanel.StatusPanelChangeEvent -= new EventHandler<NavDeviceStatusPanelEventArgs>(NavDeviceStatusPanelChangeHandler);
				}
				#endregion

				#region Filters
				if (m_FilterManager != null)
				{
					m_FilterManager.UnSubscribeTo_BufferedReferenceFramePositionChanged(new BaseSuperDelegate(BufferedReferenceFramePositionChanged), WorldReferenceFrameUID.WorldUID);
				}
				#endregion

				Ixmebex.UIControls.Properties.Settings.Default.PropertyChanged -= ColoursPropertyChanged;

				base.UnSubscribe();
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}
		#endregion

		#region Colours

		/// <summary>
		/// Reacts only to a ColourScheme setting that differs from the current value. Setting
		/// ColorScheme updates the shared gamma; each tab is then selected in turn and its plot
		/// given a minimum brightness of scheme / (MaxSchemes + 12), so scheme 0 gives 0.
		/// </summary>
		private void ColoursPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ColourScheme")
			{
				if (this.ColorScheme != Ixmebex.UIControls.Properties.Settings.Default.ColourScheme)
				{
					try
					{
						// Change the plots brightness (alpha values) etc.
						ColorScheme = Ixmebex.UIControls.Properties.Settings.Default.ColourScheme;
						double minimumBrightness = ((double)ColorScheme) / ((double)(ApplicationColours.MaxSchemes + 12));

						foreach (NavTabPage tabPage in m_TabControl.TabPages)
						{
							m_TabControl.SelectedTab = tabPage;
						
							ReferenceFrameUID uid = tabPage.Tag as ReferenceFrameUID;
							if (uid != null)
							{
								ScatterPlotUserControl scatterPlotUserControl = GetScatterPlotUserControl(uid.Value);
								if (scatterPlotUserControl != null)
								{
									scatterPlotUserControl.SetBrightness(minimumBrightness);
								}
							}
						}
					}
					catch (Exception excep)
					{
						Ixmebex.Helpers.WindowsEvent.Log(excep);
					}
				}
			}
		}

		/// <summary>
		/// Maps scheme to gamma: 0 gives 1.0, 1 gives 1.2, 3 gives 1.4, and every other value,
		/// including 2, gives 1.3; where the default label sits in a C# switch does not affect
		/// matching.
		/// </summary>
		public int ColorScheme
		{
			get { return m_ColorScheme; }
			set
			{
				try
				{
					m_ColorScheme = value;

					switch (m_ColorScheme)
					{
						case 0: GammaFilter.GammaValue = 1; break;
						case 1: GammaFilter.GammaValue = (float)1.2; break;
						default: GammaFilter.GammaValue = (float)1.3; break;
						case 3: GammaFilter.GammaValue = (float)1.4; break;
					}
				}
				catch (Exception e)
				{
					Ixmebex.Helpers.WindowsEvent.Log(e);
				}
			}
		}
		#endregion

		#region Reference frame handlers

		/// <summary>
		/// Must run on the UI thread: when called from another thread it re-posts itself with the
		/// same arguments and returns. Only added beacons, ROVs, structures, towfish and AUVs are
		/// passed on to AddMobileObject.
		/// </summary>
		public void ReferenceFrameAddedHandler(Object sender, IList<System.EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
				}
				else
				{
					foreach (EventArgs e in eaList)
					{
						ReferenceFrameAddedEventArgs rfae = e as ReferenceFrameAddedEventArgs;
						if (rfae != null)
						{
							if (IsMobileBeaconOrSubSea(rfae.UID))
							{
								AddMobileObject(rfae.UID);
							}
						}
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Marshalled like the add handler. When a deleted mobile's parent is a beacon UID, the
		/// parent's row and tab are removed instead of the deleted frame's own. A delete-all event
		/// clears every beacon row.
		/// </summary>
		public void ReferenceFrameDeletedHandler(Object sender, IList<System.EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
				}
				else
				{
					foreach (EventArgs e in eaList)
					{
						ReferenceFrameDeletedEventArgs rfde = e as ReferenceFrameDeletedEventArgs;
						ReferenceFrameDeletedAllEventArgs rfdea = e as ReferenceFrameDeletedAllEventArgs;
						if (rfde != null)
						{
							foreach (ReferenceFrameUID uid in rfde.UIDs)
							{
								if (IsMobileBeaconOrSubSea(uid))
								{
									ReferenceFrameUID parentUID = uid;
									IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
									if (iRF != null)
									{
										ReferenceFrameUID potentialParentUID = iRF.GetParentUID();
										if (potentialParentUID != null && potentialParentUID is BeaconDeviceUID)
										{
											parentUID = potentialParentUID;
										}
									}
									RemoveMobileObject(parentUID);
									RemoveNavTabPage(parentUID);
								}
							}
						}
						else if (rfdea != null)
						{
							RemoveAllBeacons();
						}
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Marshalled to the UI thread; each change event is passed to
		/// UpdateUIAfterReferenceFrameChanged.
		/// </summary>
		public void ReferenceFrameChangedHandler(Object sender, IList<System.EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
				}
				else
				{
					foreach (EventArgs e in eaList)
					{
						ReferenceFrameChangedEventArgs rfce = e as ReferenceFrameChangedEventArgs;
						if (rfce != null)
						{
							UpdateUIAfterReferenceFrameChanged(rfce);
						}
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		#endregion

		#region Position Change handler
		/// <summary>
		/// Collects live fixes while recording. An update is kept when its parent is a mobile, it
		/// comes from the least-squares filter, it carries a grid position and its parent UID
		/// matches a selected beacon row; it is then stored under the live leg ID, plotted and
		/// counted in the NumberOfFixes cell.
		/// </summary>
		private void BufferedReferenceFramePositionChanged(Object sender, IList<System.EventArgs> eaList)
		{
			if (FormHelper.InvokeRequired(this))
			{
				FormHelper.BeginInvoke(this, new BaseSuperDelegate(BufferedReferenceFramePositionChanged), sender, eaList);
				return;
			}

			try
			{
				// Nothing is stored when not recording, so updates arriving between legs are
				// dropped.
				if (m_bRecording)
				{
					List <DataRowState> selected = m_BeaconsTable.Table.GetSelectedRows();
					for (int k = 0; k < eaList.Count; k++)
					{
						BufferedReferenceFramePositionChangedEventArgs rfpc = eaList[k] as BufferedReferenceFramePositionChangedEventArgs;
						if (rfpc != null)
						{
							for (int i = 0; i < rfpc.PositionUpdates.Count; i++)
							{
								IDataItem posUpdate = rfpc.PositionUpdates[i];
								GridPositionObs gridPositionObs = posUpdate as GridPositionObs;
								if (posUpdate.ParentUID != null && IsMobileBeaconOrSubSea(posUpdate.ParentUID))
								{
									long id = posUpdate.ParentUID.Value;
									// The least-squares filter UID is fetched per update and
									// compared with the update's filter, so fixes from other
									// filters are ignored.
									DataObjectUID filterUID = m_FilterManager.GetLeastSquaresID();
									if (gridPositionObs != null && posUpdate.FilterUID == filterUID)
									{
										for (int dataRowState = 0; dataRowState < selected.Count; dataRowState++)
										{
											DataRowState drs = selected[dataRowState];
											if (drs.ID == id)
											{
												CommonTime ct = m_TimeProvider.ConvertToCommonTime(posUpdate.TimeStamp);
												FixPoint fp = AddPositionToDictionary(id, LegData.LiveDataLegID, ct, gridPositionObs.X, gridPositionObs.Y, gridPositionObs.Z, true);
												ScatterPlotUserControl scatterPlotUserControl = GetScatterPlotUserControl(drs.ID);
												if (scatterPlotUserControl != null)
												{
													scatterPlotUserControl.AddFixPoint(fp);
													DataCellState cell = m_BeaconsTable.Table.GetCell(drs.ID, "NumberOfFixes");
													// The cell holds the running count for the live leg;
													// ClearAllMeasuredPositionCounts resets it to 0 when
													// live data is discarded.
													int nFixes = ((int)cell.DataCellData.Data) + 1;
													cell.SetData(nFixes, ModificationState.External, null);
													// After the fifth fix the plot is zoomed once to fit
													// the early spread.
													if (nFixes == 5)
													{
														scatterPlotUserControl.ZoomToFit();
													}
													// If auto stop enabled, check now.
													if (m_AutoStopCheckBox.Checked)
													{
														if (nFixes >= m_AutoStopCountNumericBox.Value)
														{
															m_StopRecordingButton_Click(null, null);
														}
													}
													else if (nFixes >= m_AutoStopCountNumericBox.MaxValue)
													{
														m_StopRecordingButton_Click(null, null);
													}
												}
											}
										}
									}
								}
							}
						}
					}
					// Statistics are refreshed once per batch for each selected tab rather than
					// once per fix.
					for (int dataRowState = 0; dataRowState < selected.Count; dataRowState++)
					{
						DataRowState drs = selected[dataRowState];
						ScatterPlotUserControl scatterPlotUserControl = GetScatterPlotUserControl(drs.ID);
						scatterPlotUserControl?.UpdateStatistics();
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}
		#endregion

		#region GetScatterPlotUserControl

		/// <summary>
		/// Finds the tab whose Tag UID value equals id and returns its first control as a scatter
		/// plot; null when no tab matches, the tab has no controls or an exception is logged.
		/// </summary>
		private ScatterPlotUserControl GetScatterPlotUserControl(long id)
		{
			ScatterPlotUserControl scatterPlotUserControl = null;
			try
			{
				foreach (NavTabPage tabPage in m_TabControl.TabPages)
				{
					ReferenceFrameUID uid = tabPage.Tag as ReferenceFrameUID;
					if (uid != null && uid.Value == id && tabPage.Controls.Count > 0)
					{
						scatterPlotUserControl = tabPage.Controls[0] as ScatterPlotUserControl;
						break;
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return scatterPlotUserControl;
		}
		#endregion

		#region NavDeviceStatusPanel event handler

		/// <summary>
		/// Rebuilds the reasons recording cannot start from the device LED flags and the
		/// tracked-object check, shows them joined by commas, such as "No GNSS input, No Heading
		/// input", and updates the Start button. A GNSS not tracking is reported only when it is
		/// neither inactive nor disconnected.
		/// </summary>
		private void NavDeviceStatusPanelChangeHandler(Object sender, NavDeviceStatusPanelEventArgs args)
		{
			m_bCanStartRecording = true;
			m_ErrorReasonsTextBox.Text = string.Empty;

			List<string> errors = new List<string>();
			List<string> warnings = new List<string>();

			// Each device fails when either its INACTIVE or its DISCONNECTED bit is set in the
			// flag value.
			if ((m_NavDeviceStatusPanel.Transceiver.DeviceState & ImageProvider.LedState.INACTIVE) == ImageProvider.LedState.INACTIVE
				|| (m_NavDeviceStatusPanel.Transceiver.DeviceState & ImageProvider.LedState.DISCONNECTED) == ImageProvider.LedState.DISCONNECTED)
			{
				errors.Add("No working USBL Transceiver");
			}
			if ((m_NavDeviceStatusPanel.GPS.DeviceState & ImageProvider.LedState.INACTIVE) == ImageProvider.LedState.INACTIVE
				|| (m_NavDeviceStatusPanel.GPS.DeviceState & ImageProvider.LedState.DISCONNECTED) == ImageProvider.LedState.DISCONNECTED)
			{
				errors.Add("No GNSS input");
			}
			else if ((m_NavDeviceStatusPanel.GPS.DeviceState & ImageProvider.LedState.NOT_TRACKED) == ImageProvider.LedState.NOT_TRACKED)
			{
				errors.Add("No GNSS are available for use in tracking.");
			}
			if ((m_NavDeviceStatusPanel.Heading.DeviceState & ImageProvider.LedState.INACTIVE) == ImageProvider.LedState.INACTIVE
				|| (m_NavDeviceStatusPanel.Heading.DeviceState & ImageProvider.LedState.DISCONNECTED) == ImageProvider.LedState.DISCONNECTED)
			{
				errors.Add("No Heading input");
			}
			if ((m_NavDeviceStatusPanel.Attitude.DeviceState & ImageProvider.LedState.INACTIVE) == ImageProvider.LedState.INACTIVE
				|| (m_NavDeviceStatusPanel.Attitude.DeviceState & ImageProvider.LedState.DISCONNECTED) == ImageProvider.LedState.DISCONNECTED)
			{
				errors.Add("No Attitude input");
			}
			// An error when no selected row's frame, or its mobile parent, is active.
			if (!AtLeastOneItemIsTracked())
			{
				errors.Add("No Beacons");
			}

			if (errors.Count > 0)
			{
				m_ErrorLabel.Text = "Cannot collect data because:";
				m_bCanStartRecording = false;
				m_ErrorLabel.ForeColor = System.Drawing.Color.Orange;
				for (int i=0; i < errors.Count; i++)
				{
					var error = errors[i];
					m_ErrorReasonsTextBox.Text += error;
					if (i < errors.Count - 1)
					{
						m_ErrorReasonsTextBox.Text += ", ";
					}
				}
				m_ErrorReasonsTextBox.ForeColor = System.Drawing.Color.Orange;
				m_ErrorReasonsTextBox.BackColor = System.Drawing.Color.Black;
				m_ErrorReasonsTextBox.Visible = true;
			}
			else
			{
				m_ErrorReasonsTextBox.Visible = false;
				// With no errors the label shows whether a recording is running.
				if (m_bRecording)
				{
					m_ErrorLabel.Text = "Recording...";
				}
				else
				{
					m_ErrorLabel.Text = "Ready to Record";
				}
				if (warnings.Count > 0)
				{
					m_ErrorReasonsTextBox.Lines = warnings.ToArray();
					m_ErrorReasonsTextBox.ForeColor = System.Drawing.Color.Orange;
					m_ErrorReasonsTextBox.BackColor = System.Drawing.Color.Black;
					m_ErrorReasonsTextBox.Visible = true;
				}
				m_ErrorLabel.ForeColor = System.Drawing.Color.SteelBlue;
			}
			UpdateRecordingButtonStates();
		}

		/// <summary>
		/// Only name changes update the table cell, tab text and sort order; any change to a
		/// mobile's frame re-runs the status check, since frame state decides whether an item
		/// counts as tracked.
		/// </summary>
		private void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
		{
			try
			{
				if (args != null)
				{
					if (IsMobileBeaconOrSubSea(args.UID))
					{
						IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(args.UID);
						if (iRF != null)
						{
							if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
							{
								DataCellState dataCell = m_BeaconsTable.Table.GetCell(iRF.GetUID().Value, "Beacon");
								if (dataCell != null && dataCell.DataCellData != null)
								{
									dataCell.DataCellData.Data = iRF.GetName();
									m_BeaconsTable.Table.ReFrameAndReSortData();
									UpdateNavTabPage(iRF.GetUID());
									m_TabControl.Sort();
								}
							}
							NavDeviceStatusPanelChangeHandler(null, null);
						}
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}
		#endregion

		#region ReferenceFrameParentChangedHandler
		/// <summary>
		/// Keeps rows in step when a beacon moves: with no new parent the old vehicle's row is
		/// removed and the beacon gets its own row; with a new parent the beacon's row is removed
		/// and the new mobile parent's row added. Each event is wrapped separately so one failure
		/// does not stop the rest, and this handler is not marshalled to the UI thread.
		/// </summary>
		private void ReferenceFrameParentChangedHandler(Object sender, IList<System.EventArgs> eaList)
		{
			try
			{
				foreach (EventArgs e in eaList)
				{
					try
					{
						ReferenceFrameParentChangedEventArgs rfpc = e as ReferenceFrameParentChangedEventArgs;
						if (rfpc != null)
						{
							BeaconDeviceUID childUID = rfpc.ChildUID as BeaconDeviceUID;
							ReferenceFrameUID oldParentUID = rfpc.OldParentUID;
							ReferenceFrameUID newParentUID = rfpc.NewParentUID;
							if (childUID != null)
							{
								if (newParentUID == null)
								{
									if (IsMobileBeaconOrSubSea(oldParentUID))
									{
										RemoveMobileObject(oldParentUID);
									}
									AddBeaconToTable(childUID);
								}
								else
								{
									RemoveMobileObject(childUID);
									if (IsMobileBeaconOrSubSea(newParentUID))
									{
										AddSubSeaVehicleToTable(newParentUID);
									}
									if (oldParentUID != null)
									{
										if (IsMobileBeaconOrSubSea(oldParentUID))
										{
											RemoveMobileObject(oldParentUID);
										}
										if (IsMobileBeaconOrSubSea(newParentUID))
										{
											AddSubSeaVehicleToTable(newParentUID);
										}
									}
								}
							}
						}
					}
					catch (Exception excep)
					{
						Ixmebex.Helpers.WindowsEvent.Log(excep);
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		#endregion

		#region Form Closing
		/// <summary>
		/// Closing is cancelled while the base form disallows it, which its message ties to running
		/// data collection, and also when the user declines to discard an unsaved leg. The session
		/// stop event is logged only when the close goes ahead.
		/// </summary>
		private void VerificationFormClosing(Object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			try
			{
				if (AllowedToClose)
				{
					if (CanThrowAwayLastLeg("You have not saved the previous Leg Data.\r\nClose Anyway?"))
					{
						LogStopVerification();
						e.Cancel = false;
					}
					else
					{
						e.Cancel = true;
					}
				}
				else
				{
					e.Cancel = true;
					MessageForm.ShowDialog("You must stop data collection before closing this tool.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
				}

			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		#endregion

		#region Logger Helpers
		/// <summary>
		/// Treats the logger as usable when the interface is set and reading ComponentUID does not
		/// throw. Log failures elsewhere set the interface to null, so later checks return false.
		/// </summary>
		private bool LoggerAvailable()
		{
			bool bAvailable = false;
			if (m_LoggerInterface != null)
			{
				try
				{
					var componentUID = m_LoggerInterface.ComponentUID;
					bAvailable = true;
				}
				catch (Exception excep) 
				{
					Ixmebex.Helpers.WindowsEvent.Log(excep.ToString());
					bAvailable = false;
				}
			}
			return bAvailable;
		}
		#endregion

		#region CanThrowAwayLastLeg

		/// <summary>
		/// The Save button's enabled state stands for unsaved live data. When it is enabled the
		/// user is asked and Yes allows discarding; otherwise true is returned without asking.
		/// </summary>
		private bool CanThrowAwayLastLeg(string msg)
		{
			if (m_SaveToDatabaseButton.Enabled)
			{
				// current leg not saved.
				DialogResult res = MessageForm.ShowDialog(msg, MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen);
				if (res == DialogResult.Yes)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			return true;
		}
		#endregion

		#region Beacon/nav tab pages

		/// <summary>
		/// Adds a row for every beacon frame via AddMobileObject, so a beacon on a vehicle yields
		/// the vehicle's row, then starts the timer that selects rows one per tick if any exist.
		/// </summary>
		private void PopulateBeaconTable()
		{
			try
			{
				List<ReferenceFrameUID> beaconReferenceFrames = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID));

				foreach (ReferenceFrameUID uid in beaconReferenceFrames)
				{
					AddMobileObject(uid);
				}

				m_BeaconsTable.Table.SortOnField("Beacon");
				m_nPopulateIndex = 0;
				if (m_BeaconsTable.Table.GetDataRows().Count > 0)
				{
					m_populationTimer.Start();
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// With 3 rows, ticks 1 to 3 select them in sorted order and tick 4 stops the timer and
		/// detaches this handler.
		/// </summary>
		private void M_populationTimer_Tick(object sender, EventArgs e)
		{
			List<DataRowState> drs = m_BeaconsTable.Table.GetDataRows();
			if (m_nPopulateIndex < drs.Count)
			{
				drs[m_nPopulateIndex].Selected = true;
				m_nPopulateIndex++;
			}
			else
			{
				m_populationTimer.Stop();
				m_populationTimer.Tick -= new EventHandler(M_populationTimer_Tick);
			}
		}

		/// <summary>
		/// A beacon with no parent gets its own row; a beacon under a mobile parent is shown
		/// through the parent's row; a beacon under any other parent gets no row.
		/// </summary>
		private void AddMobileObject(ReferenceFrameUID beaconUID)
		{
			try
			{
				IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
				if (iRF != null)
				{
					ReferenceFrameUID parentUID = iRF.GetParentUID();
					if (parentUID == null)
					{
						AddBeaconToTable(beaconUID);
					}
					else if (IsMobileBeaconOrSubSea(parentUID))
					{
						AddSubSeaVehicleToTable(parentUID);
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Adds one row per vehicle; the lookup by UID skips vehicles already listed, so several
		/// beacons on one vehicle give a single row. The row tag is the frame name, the same string
		/// GetMobileObjectName returns for non-beacon UIDs.
		/// </summary>
		private void AddSubSeaVehicleToTable(ReferenceFrameUID uid)
		{
			IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
			if (iRF != null)
			{
				DataCellState beaconCell = m_BeaconsTable.Table.GetCell(uid.Value, "Beacon");
				if (beaconCell?.DataCellData == null)
				{ 
					// Add new row.
					List<DataCellData> rowCells = new List<DataCellData>();
					// Cells are selection flag, Beacon name and NumberOfFixes, starting at 0.
					rowCells.AddRange(new List<DataCellData> { new DataCellData(false), new DataCellData(iRF.GetName()), new DataCellData(0)});
					m_BeaconsTable.Table.AddDataRow(uid.Value, rowCells, iRF.GetName());
				}
			}
		}

		/// <summary>
		/// Standalone beacon row whose tag is the address label, the same string
		/// GetMobileObjectName returns for beacon UIDs and the name logged in a leg's beacon list.
		/// A frame that is not a device frame gets no row.
		/// </summary>
		private void AddBeaconToTable(ReferenceFrameUID uid)
		{
			IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
			if (iRF != null)
			{
				DataCellState beaconCell = m_BeaconsTable.Table.GetCell(iRF.GetUID().Value, "Beacon");
				if (beaconCell?.DataCellData == null)
				{ 
					// Add new row.
					List<DataCellData> rowCells = new List<DataCellData>();
					rowCells.AddRange(new List<DataCellData> { new DataCellData(false), new DataCellData(iRF.GetName()), new DataCellData(0)});
					IDeviceReferenceFrame idRF = iRF as IDeviceReferenceFrame;
					if (idRF != null)
					{
						string name = idRF.GetAddressLabel();
						m_BeaconsTable.Table.AddDataRow(uid.Value, rowCells, name);
					}
				}
			}
		}

		/// <summary>
		/// Removes the row and tab; RemoveNavTabPage detaches and disposes the tab's plot.
		/// </summary>
		private void RemoveMobileObject(ReferenceFrameUID uid)
		{
			try
			{
				m_BeaconsTable.Table.RemoveDataRow(uid.Value);
				RemoveNavTabPage(uid);
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}
		private void RemoveAllBeacons()
		{
			try
			{
				m_BeaconsTable.Table.RemoveAllDataRows();
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Builds a tab for a mobile: the Tag holds the frame UID every lookup by ID matches, and
		/// the page's only control is a new scatter plot whose waypoint event is forwarded. The
		/// proximity threshold is parsed as an integer, so a missing or non-numeric setting lands
		/// in the catch before the page is added.
		/// </summary>
		private void AddNavTabPage(ReferenceFrameUID beaconUID)
		{
			try
			{
				IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
			
				m_TabControl.SuspendLayout();
				NavTabPage scatterTabPage = new NavTabPage();
				scatterTabPage.SuspendLayout();
				scatterTabPage.Dock = DockStyle.Fill;
				scatterTabPage.Text = iRF.GetName();
				scatterTabPage.Tag = iRF.GetUID();
				scatterTabPage.Size = new System.Drawing.Size(728, 707);
				ScatterPlotUserControl scatterPlotUserControl = new ScatterPlotUserControl();
				scatterPlotUserControl.AddWaypointEvent += new ScatterPlotUserControl.AddWaypointDelegate(AddWaypointEventHandler);
				scatterPlotUserControl.PercentOutsideProximityThreshold = int.Parse(m_appSerializer.GetSettingsData("System", "PercentOutsideProximityThreshold"));

				scatterTabPage.Controls.Add(scatterPlotUserControl);
				scatterPlotUserControl.Location = new System.Drawing.Point(0, 0);
				scatterPlotUserControl.Margin = new Padding(0);
				scatterPlotUserControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)| System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
				scatterPlotUserControl.Size = new System.Drawing.Size(728, 704);

				m_TabControl.AddPage(scatterTabPage);
				scatterTabPage.ResumeLayout(false);
				m_TabControl.ResumeLayout(false);
				// The tab list is re-sorted and the new tab selected.
				m_TabControl.Sort();
				m_TabControl.SelectedTab = scatterTabPage;
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Compares each Tag with the given UID, detaches and disposes the plot of the matching
		/// tab, removes the page, then re-sorts and selects the first remaining tab.
		/// </summary>
		private void RemoveNavTabPage(ReferenceFrameUID beaconUID)
		{
			try
			{
				foreach (NavTabPage tabPage in m_TabControl.TabPages)
				{
					if (beaconUID == (tabPage.Tag as ReferenceFrameUID))
					{
						ScatterPlotUserControl scatterPlotUserControl = tabPage.Controls[0] as ScatterPlotUserControl;
						if (scatterPlotUserControl != null)
						{
							scatterPlotUserControl.AddWaypointEvent -= new ScatterPlotUserControl.AddWaypointDelegate(AddWaypointEventHandler);
							scatterPlotUserControl.UnSubscribe();
							scatterPlotUserControl.Dispose();
						}
						m_TabControl.RemovePage(tabPage);
						break;
					}
				}
				m_TabControl.Sort();
				if (m_TabControl.TabPages.Count > 0)
				{
					m_TabControl.SelectedTab = m_TabControl.TabPages[0];
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Renames the mobile's tab after a frame name change, re-sorts, and selects the first tab.
		/// </summary>
		private void UpdateNavTabPage(ReferenceFrameUID mobileObject)
		{
			try
			{
				IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(mobileObject);
				if (iRF != null)
				{
					foreach (NavTabPage tabPage in m_TabControl.TabPages)
					{
						if (mobileObject == (tabPage.Tag as ReferenceFrameUID))
						{
							tabPage.Text = iRF.GetName();
							break;
						}
					}
					m_TabControl.Sort();
					if (m_TabControl.TabPages.Count > 0)
					{
						m_TabControl.SelectedTab = m_TabControl.TabPages[0];
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Used by UnSubscribe to detach and dispose the plots on the tabs and remove the pages.
		/// </summary>
		private void RemoveNavTabPages()
		{
			try
			{
				foreach (NavTabPage tabPage in m_TabControl.TabPages)
				{
					ScatterPlotUserControl scatterPlotUserControl = tabPage.Controls[0] as ScatterPlotUserControl;
					if (scatterPlotUserControl != null)
					{
						scatterPlotUserControl.AddWaypointEvent -= new ScatterPlotUserControl.AddWaypointDelegate(AddWaypointEventHandler);
						scatterPlotUserControl.UnSubscribe();
						scatterPlotUserControl.Dispose();
					}
					m_TabControl.RemovePage(tabPage);
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		#endregion

		#region PopulateLegsTable
		/// <summary>
		/// Replaces the snapshot with each leg row's ID and current selection.
		/// </summary>
		private void UpdateLegsImageFromTable()
		{
			List<DataRowState> dataRows = m_LegsTable.Table.GetDataRows();
			lock (m_LegsImage)
			{
				m_LegsImage.Clear();
				foreach (DataRowState drs in dataRows)
				{
					m_LegsImage.Add(new LegState(drs.ID, drs.Selected));
				}
			}
		}

		/// <summary>
		/// Clears the legs table and rebuilds it from the logger; each bracket's Info is parsed as
		/// the minimum fix count, empty meaning 0, and every row starts unselected. The snapshot is
		/// then refreshed so no leg counts as changed.
		/// </summary>
		private void PopulateFromToDateTimeRows()
		{
			try
			{		
				m_LegsTable.Table.RemoveAllDataRows();

				RetrieveAllFromToDateTimePairs();

				foreach (IFromToDateTime ftd in m_FromToDateTimePairs)
				{
					int nMinFixes = 0;
					if (!string.IsNullOrEmpty(ftd.Info))
					{
						nMinFixes = int.Parse(ftd.Info);
					}
					AddFromToDateTimeRow(ftd as FromToDateTime, nMinFixes, false);
				}
				UpdateLegsImageFromTable();
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Cells are selection flag, From and To (value plus formatted text) and minimum fixes.
		/// Each row gets a fresh random 64-bit ID, so a rebuild gives legs new IDs and positions
		/// cached under earlier IDs are not matched for the new rows.
		/// </summary>
		private void AddFromToDateTimeRow(FromToDateTime ftd, int nMinFixes, bool bIsUsed)
		{
			try
			{
				List<DataCellData> rowCells = new List<DataCellData>();
				rowCells.AddRange(new List<DataCellData> { new DataCellData(false), 
																	new DataCellData(ftd.From.DateTime , ftd.From.DateTime.ToString(m_DateTimeFormat), true), 
																	new DataCellData(ftd.To.DateTime, ftd.To.DateTime.ToString(m_DateTimeFormat), true), 
																	new DataCellData(nMinFixes)});
				long id = RandomNumberSingleton.NewInt64;
				m_LegsTable.Table.AddDataRow(id, rowCells);
				m_LegsTable.Table.SelectRow(id, bIsUsed);
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}
		#endregion

		#region User Button Clicks

		private void TellUserLoggerNotAvailable()
		{
			MessageForm.ShowDialog("The Logger component is not currently running.\r\nAverage Fix Tool functionality not available.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
		}

		/// <summary>
		/// Starts a live leg: confirms an unsaved leg may be discarded, records the start time,
		/// deselects saved legs, clears earlier live fixes and locks both tables. Without a time
		/// provider m_bRecording stays false and nothing is locked.
		/// </summary>
		private void m_StartRecordingButton_Click(object sender, EventArgs e)
		{
			try
			{
				UpdateButtonStates();   // Ensure consistent button state.
				if (!LoggerAvailable())
				{
					TellUserLoggerNotAvailable();
					return;
				}
				if (CanThrowAwayLastLeg("You have not saved the previous Leg Data.\r\nStart anyway?"))
				{
					if (!m_bRecording)
					{
						m_UserTransactionLog.LogUserTransaction("Average Fix Tool Start");
						if (m_TimeProvider != null)
						{
							m_StartDateTime = m_TimeProvider.GetApproximateCommonTime();
							DeselectAllSavedLegs();
							RemoveAllLiveData();
							m_bRecording = true;
						}
						if (m_bRecording)
						{
							// Tables are locked so selections cannot change which mobiles receive
							// fixes during the leg.
							m_BeaconsTable.Table.LockTable();
							m_LegsTable.Table.LockTable();
							m_ErrorReasonsTextBox.Visible = false;
							m_ErrorLabel.Text = "Recording...";
							m_ErrorLabel.ForeColor = System.Drawing.Color.SteelBlue;
						}
					}
					UpdateRecordingButtonStates();
					UpdateButtonStates();
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Ends the live leg: unlocks the tables and records the end time, after which Save becomes
		/// available if any mobile has fixes. If the logger has gone, recording is turned off
		/// without logging a stop.
		/// </summary>
		private void m_StopRecordingButton_Click(object sender, EventArgs e)
		{
			try
			{
				UpdateButtonStates();   // Ensure consistent button state.

				if (!LoggerAvailable())
				{
					TellUserLoggerNotAvailable();
					m_bRecording = false;
					UpdateRecordingButtonStates();
					UpdateButtonStates();
					return;
				}

				if (m_bRecording)
				{
					m_UserTransactionLog.LogUserTransaction("Average Fix Tool Stop");
					m_BeaconsTable.Table.UnLockTable();
					m_LegsTable.Table.UnLockTable();

					if (m_TimeProvider != null)
					{
						// The end time is the bracket's stop time later written by LogTimeBracket.
						m_EndDateTime = m_TimeProvider.GetApproximateCommonTime();
						m_bRecording = false;
					}
					if (!m_bRecording)
					{
						m_ErrorReasonsTextBox.Visible = false;
						m_ErrorLabel.Text = "Ready to start recording";
						m_ErrorLabel.ForeColor = System.Drawing.Color.SteelBlue;
					}

				}
				UpdateRecordingButtonStates();
				UpdateButtonStates();   // Ensure consistent button state.

			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Logs the leg bracket with the minimum fix count, discards the live fixes, and rebuilds
		/// the legs table so the new leg appears as a saved row read back from the logger.
		/// </summary>
		private void m_SaveToDatabaseButton_Click(object sender, EventArgs e)
		{
			try
			{
				UpdateButtonStates();   // Ensure consistent button state.

				if (!LoggerAvailable())
				{
					TellUserLoggerNotAvailable();
					return;
				}

				// Chosen minimum number of fixes is the least non-zero fix count of all beacon rows.
				List<DataRowState> beaconRows = m_BeaconsTable.Table.GetDataRows();
				// Counts of 0, 37 and 12 give 12; if every count is 0 the value stays int.MaxValue
				// and is stored as 0.
				int nLowestRecorded = int.MaxValue;
				foreach (DataRowState beaconRow in beaconRows)
				{
					DataCellState dataDataCellState = m_BeaconsTable.Table.GetCell(beaconRow.ID, "NumberOfFixes");
					if (dataDataCellState != null)
					{
						int nRecorded = (int)(dataDataCellState.DataCellData.Data);
						if (nRecorded > 0 && nRecorded < nLowestRecorded)
							nLowestRecorded = nRecorded;
					}
				}
				if (nLowestRecorded == int.MaxValue)
					nLowestRecorded = 0;

				m_UserTransactionLog.LogUserTransaction("Verication Tool Save to DB");
				LogTimeBracket(nLowestRecorded);
				RemoveAllLiveData();
				PopulateFromToDateTimeRows();
				// Turning Save off here marks the leg as saved for CanThrowAwayLastLeg.
				m_SaveToDatabaseButton.Enabled = false;
				UpdateButtonStates();   // Ensure consistent button state.

				UpdateLegsImageFromTable();

			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		#endregion

		#region LogVerification
		/// <summary>
		/// Logs one start event per form session; the flag is set even when the Log call fails, in
		/// which case the logger interface is set to null and LoggerAvailable returns false
		/// afterwards.
		/// </summary>
		private void LogStartVerification()
		{
			try
			{
				if (LoggerAvailable())
				{
					if (!m_bCalibrationSessionActive)
					{
						m_AFT_UID = new AssociationUID(UIDType.UID_INVALID);
						List<ILoggerDataItem> data = new List<ILoggerDataItem>();

						PCInstrumentTime PCInstrumentationTime = PCInstrumentTime.MinValue;
						if (m_TimeProvider != null)
						{
							PCInstrumentationTime = PCInstrumentTime.Now;

							CalibrationEvent iEvent = new CalibrationEvent(m_VerificationSourceUID, null, m_AFT_UID, PCInstrumentationTime, eCalibrationType.Verification_Start, "");
							data.Add(new LoggerDataItem(iEvent, m_TimeProvider.ConvertToCommonTime(iEvent.TimeStamp)));
						}

						try
						{
							m_LoggerInterface.Log(data);
						}
						catch (Exception excep)
						{
							Ixmebex.Helpers.WindowsEvent.Log(excep);
							m_LoggerInterface = null;
						}
						m_bCalibrationSessionActive = true;
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Logs the stop event only if a session start was logged.
		/// </summary>
		private void LogStopVerification()
		{
			try
			{
				if (LoggerAvailable() && m_bCalibrationSessionActive)
				{
					List<ILoggerDataItem> data = new List<ILoggerDataItem>();

					PCInstrumentTime PCInstrumentationTime = PCInstrumentTime.MinValue;
					if (m_TimeProvider != null)
					{
						PCInstrumentationTime = PCInstrumentTime.Now;

						CalibrationEvent iEvent = new CalibrationEvent(m_VerificationSourceUID, null, m_AFT_UID,
																		PCInstrumentationTime,
																		eCalibrationType.Verification_Stop, "");
						data.Add(new LoggerDataItem(iEvent, m_TimeProvider.ConvertToCommonTime(iEvent.TimeStamp)));
					}

					try
					{
						m_LoggerInterface.Log(data);
					}
					catch (Exception excep)
					{
						Ixmebex.Helpers.WindowsEvent.Log(excep);
						m_LoggerInterface = null;
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Beacon frames are named by address label and other mobiles by frame name; this must
		/// agree with the tags set by AddBeaconToTable and AddSubSeaVehicleToTable and the names
		/// written by LogTimeBracket, or later lookups find nothing. An empty string is returned
		/// for null or non-device beacon frames.
		/// </summary>
		private string GetMobileObjectName(IReferenceFrame iRF)
		{
			string name = string.Empty;
			try
			{
				if (iRF != null)
				{
					if (iRF.GetUID() is BeaconDeviceUID)
					{
						IDeviceReferenceFrame idRef = iRF as IDeviceReferenceFrame;
						if (idRef != null)
						{
							name = idRef.GetAddressLabel();
						}
					}
					else
					{
						name = iRF.GetName();
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return name;
		}

		/// <summary>
		/// Writes the leg as a start event at m_StartDateTime carrying the selected mobiles and a
		/// stop event at m_EndDateTime carrying the minimum fix count; ProcessLoggerRead later
		/// pairs them back into a leg.
		/// </summary>
		private void LogTimeBracket(int nMinFixes)
		{
			try
			{
				if (LoggerAvailable())
				{
					if (m_bCalibrationSessionActive)
					{
						List<DataRowState> selectedBeaconRows = m_BeaconsTable.Table.GetSelectedRows();

						string sBeaconList = "";
						for (int i=0; i<selectedBeaconRows.Count; i++)
						{
							ReferenceFrameUID uid = new ReferenceFrameUID(selectedBeaconRows[i].ID);
							IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
							if (iRF != null)
							{
								string mobileObjectName = GetMobileObjectName(iRF);
								// Two rows give, for example, "[B1:42];[B2:57]": name and UID
								// value in brackets, separated by semicolons, the form
								// ProcessLoggerRead splits again. A frame that cannot be found is
								// skipped.
								string beaconString = "[" + mobileObjectName + ":" + uid.Value + "]";
								if (i < selectedBeaconRows.Count - 1)
								{
									beaconString += ";";
								}
								sBeaconList += beaconString;
							}
						}

						List<ILoggerDataItem> data = new List<ILoggerDataItem>();
						
						CalibrationEvent iStartEvent = new CalibrationEvent(m_VerificationSourceUID, null, m_AFT_UID,
																		m_TimeProvider.ConvertToPCInstrumentTime(m_StartDateTime),
																		eCalibrationType.Verification_Start_Legtable_Data, sBeaconList);
	
						data.Add(new LoggerDataItem(iStartEvent, m_StartDateTime));

						CalibrationEvent iEndEvent = new CalibrationEvent(m_VerificationSourceUID, null, m_AFT_UID,
																		m_TimeProvider.ConvertToPCInstrumentTime(m_EndDateTime),
																		eCalibrationType.Verification_Stop_Legtable_Data, nMinFixes.ToString());
						data.Add(new LoggerDataItem(iEndEvent, m_EndDateTime));

						try
						{
							m_LoggerInterface.Log(data);
						}
						catch (Exception excep)
						{
							Ixmebex.Helpers.WindowsEvent.Log(excep);
							m_LoggerInterface = null;
						}
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Two blocking reads on the calling thread: first the logged time range, waiting up to 2
		/// s, then all calibration events within it, waiting up to 10 s. If a wait times out the
		/// code carries on with whatever the callbacks filled in, and the range keeps the widest
		/// values set just below.
		/// </summary>
		private void RetrieveAllFromToDateTimePairs()
		{
			if (LoggerAvailable())
			{
				try
				{
					m_FromToDateTimePairs.Clear();

					m_LoggedDataDateTimeRange.From = CommonTime.MinValue;		m_LoggedDataDateTimeRange.To = CommonTime.MaxValue;
					m_AftDataRetrievalCompleteEvent.Reset();
					m_LoggerInterface.ReadDateTimeRange(null, null, new BaseSuperDelegate(ProcessLoggerDateTimeRange));	// No datatypes => take all
					m_AftDataRetrievalCompleteEvent.WaitOne(2000, false);

					m_AftDataRetrievalCompleteEvent.Reset();
					m_LoggerInterface.Read(DataItemType.CalibrationEvent, null, null, null, new ReadDataLimits(m_LoggedDataDateTimeRange.From, m_LoggedDataDateTimeRange.To,
																		eDirection.Ascending, eLogType.eAllLogs, 0), eDataRetrievalMethod.Full, 0, new BaseSuperDelegate(ProcessLoggerRead));
					m_AftDataRetrievalCompleteEvent.WaitOne(10000, false);

					m_AftDataRetrievalCompleteEvent.Reset();
				}
				catch (Exception e)
				{
					Ixmebex.Helpers.WindowsEvent.Log(e);
					m_LoggerInterface = null;
				}
			}
		}

		private TimeSpan RecordingTime()
		{
			return m_EndDateTime - m_StartDateTime;
		}

		/// <summary>
		/// Keeps only leg start and stop events, sorts them by time and pairs each stop with the
		/// latest preceding start. Start events' beacon lists fill m_LegToBeaconMap keyed by start
		/// time, and the wait event is set after every argument.
		/// </summary>
		public void ProcessLoggerRead(Object sender, IList<System.EventArgs> eaList)
		{
			foreach (EventArgs e in eaList)
			{
				try
				{
					ReceivedLoggerDataEventArgs loggerDataEvents = e as ReceivedLoggerDataEventArgs;
					if (loggerDataEvents != null)
					{
						if (loggerDataEvents.Data != null)
						{
							List<ILoggerDataItem> data = new List<ILoggerDataItem>();
							foreach (ILoggerDataItem ldi in loggerDataEvents.Data)
							{
								CalibrationEvent calEvent = ldi.DataItem as CalibrationEvent;
								if (calEvent.CalibrationType == eCalibrationType.Verification_Start_Legtable_Data ||
									calEvent.CalibrationType == eCalibrationType.Verification_Stop_Legtable_Data)
								{
									data.Add(ldi);
								}
							}
							// The pairing below relies on each stop following its start in time,
							// which the sort provides.
							data.Sort(CompareCalibrationEvents);
							CommonTime startTime = CommonTime.MinValue;
							foreach (ILoggerDataItem ldi in data)
							{
								CalibrationEvent calEvent = ldi.DataItem as CalibrationEvent;
								if (calEvent.CalibrationType == eCalibrationType.Verification_Start_Legtable_Data)
								{
									startTime = ldi.CommonTime;
									string sDateTimeTransformerd = startTime.ToString(m_DateTimeFormat);
									if (!string.IsNullOrEmpty(calEvent.Info))
									{
										if (!m_LegToBeaconMap.ContainsKey(startTime.DateTime))
										{
											m_LegToBeaconMap.Add(startTime.DateTime, new Dictionary<string, long>());
										}
										Dictionary<string, long> beacons = m_LegToBeaconMap[startTime.DateTime];
										string[] beaconStrings = calEvent.Info.Split(';');
										foreach (string beaconString in beaconStrings)
										{
											// "[B1:42]" becomes "B1:42" and splits into "B1" and
											// "42"; entries without a colon, names already present
											// or non-numeric UIDs are ignored.
											string[] reflessBeaconString = beaconString.Replace("[", "").Replace("]", "").Split(':');
											if (reflessBeaconString.Length > 1)
											{
												if (!beacons.ContainsKey(reflessBeaconString[0]))
												{
													long nOriginalBeaconUID = -1;
													if (long.TryParse(reflessBeaconString[1], out nOriginalBeaconUID))
													{
														beacons.Add(reflessBeaconString[0], nOriginalBeaconUID);
													}
												}
											}
										}
									}
								}
								else if (calEvent.CalibrationType == eCalibrationType.Verification_Stop_Legtable_Data)
								{
									// A stop with no open start is dropped, and a second start
									// before a stop replaces the first; each completed pair resets
									// the start.
									if (startTime != CommonTime.MinValue)
									{
										// Record time bracket
										string n = (calEvent.Info);
										m_FromToDateTimePairs.Add(new FromToDateTime(startTime, ldi.CommonTime, n));
										startTime = CommonTime.MinValue;
									}
								}
							}
						}
					}
				}
				catch (Exception excep)
				{
					Ixmebex.Helpers.WindowsEvent.Log(excep);
				}
				m_AftDataRetrievalCompleteEvent.Set();
			}
		}
		/// <summary>
		/// Stores the logger's first and last times for the calibration read and releases the wait.
		/// </summary>
		public void ProcessLoggerDateTimeRange(Object sender, IList<System.EventArgs> eaList)
		{
			foreach (EventArgs e in eaList)
			{
				try
				{
					ReceivedFromToDateTimeEventArgs fromToDateTimes = e as ReceivedFromToDateTimeEventArgs;
					if (fromToDateTimes != null)
					{
						m_LoggedDataDateTimeRange.From = fromToDateTimes.From;
						m_LoggedDataDateTimeRange.To = fromToDateTimes.To;
					}
				}
				catch (Exception excep)
				{
					Ixmebex.Helpers.WindowsEvent.Log(excep);
				}
				m_AftDataRetrievalCompleteEvent.Set();
			}
		}

		/// <summary>
		/// Orders by CommonTime ascending; a null item compares equal to anything.
		/// </summary>
		private int CompareCalibrationEvents(ILoggerDataItem x, ILoggerDataItem y)
		{
			if (x != null && y != null)
			{
				// See if x goes after y.
				if (x.CommonTime > y.CommonTime)
				{
					return 1;
				}
				else if (x.CommonTime < y.CommonTime)
				{
					return -1;
				}
				else
				{
					return 0;
				}
			}
			return 0;
		}
		#endregion

		#region Button enabled/disabled.
		/// <summary>
		/// The warning shows when both tables have rows but no leg or no beacon is checked; Report
		/// and Export are enabled only when not recording and at least one of each is checked.
		/// </summary>
		private void UpdateButtonStates()
		{
			if (m_BeaconsTable.Table.GetDataRows().Count > 0 && m_LegsTable.Table.GetDataRows().Count > 0)
			{
				if (GetNumberOfCheckedLegs() < 1 || GetNumberOfCheckedBeacons() < 1)
				{
					m_exportWarningLabel.ForeColor = System.Drawing.Color.Orange;
					m_exportWarningLabel.Visible = true;
				}
				else
				{
					m_exportWarningLabel.Visible = false;
				}
			}
			else
			{
				m_exportWarningLabel.Visible = false;
			}

			if(! m_bRecording && GetNumberOfCheckedLegs() > 0 && GetNumberOfCheckedBeacons() > 0)
			{
				m_CreateReportButton.Enabled = true;
				m_ExportToCSVButton.Enabled = true;
				m_exportWarningLabel.Visible = false;
			}
			else
			{
				m_CreateReportButton.Enabled = false;
				m_ExportToCSVButton.Enabled = false;
			}
		}

		/// <summary>
		/// Skipped entirely while a leg read is running so the locked state set by
		/// UpdateUIWithSelectedData is kept. While recording only Stop is enabled; otherwise Start
		/// needs no device errors and a tracked item, and Save needs a non-zero fix count on any
		/// row.
		/// </summary>
		private void UpdateRecordingButtonStates()
		{
			if (m_AnimatedWaitImage.Running)
				return;

			if (m_bRecording)
			{
				m_AutoStopCheckBox.Enabled = false;
				m_AutoStopCountNumericBox.Enabled = false;
				if (m_StartRecordingButton.Enabled)
				{
					m_StartRecordingButton.Enabled = false;
				}
				if (!m_StopRecordingButton.Enabled)
				{
					m_StopRecordingButton.Enabled = true;
				}
				if (m_SaveToDatabaseButton.Enabled)
				{
					m_SaveToDatabaseButton.Enabled = false;
				}
			}
			else
			{
				if (m_StopRecordingButton.Enabled)
				{
					m_StopRecordingButton.Enabled = false;
				}
				m_AutoStopCheckBox.Enabled = true;
				m_AutoStopCountNumericBox.Enabled = true;
				bool bStartButtonEnabledValue = m_bCanStartRecording && AtLeastOneItemIsTracked();
				if (m_StartRecordingButton.Enabled != bStartButtonEnabledValue)
				{
					m_StartRecordingButton.Enabled = bStartButtonEnabledValue;
				}

				bool bSaveButtonEnabledValue = AtLeastOneBeaconHasNonZeroRangeCount();
				if (m_SaveToDatabaseButton.Enabled != bSaveButtonEnabledValue)
				{
					m_SaveToDatabaseButton.Enabled = bSaveButtonEnabledValue;
				}
			}
		}

		/// <summary>
		/// Looks at selected rows only: a row's frame with no parent must itself be active, and a
		/// frame with a mobile parent counts when that parent is active.
		/// </summary>
		private bool AtLeastOneItemIsTracked()
		{
			bool bAtLeastOneItemIsTracked = false;
			try
			{
				List<DataRowState> selectedBeaconRows = m_BeaconsTable.Table.GetSelectedRows();
				foreach (DataRowState beaconRow in selectedBeaconRows)
				{
					IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(new ReferenceFrameUID(beaconRow.ID));
					if (iRF != null)
					{
						ReferenceFrameUID parentUID = iRF.GetParentUID();
						if (parentUID == null)
						{
							if (iRF.GetState() == State.Active)
							{
								bAtLeastOneItemIsTracked = true;
							}
						}
						else if (IsMobileBeaconOrSubSea(parentUID))
						{
							iRF = m_ReferenceFrameManager.GetReferenceFrame(parentUID);
							if (iRF != null && iRF.GetState() == State.Active)
							{
								bAtLeastOneItemIsTracked = true;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return bAtLeastOneItemIsTracked;
		}

		/// <summary>
		/// The mobile kinds this tool tracks: beacon devices, ROVs, structures, towfish and AUVs;
		/// null is never one of them.
		/// </summary>
		private bool IsMobileBeaconOrSubSea(ReferenceFrameUID uid)
		{
			return (uid != null && ((uid is BeaconDeviceUID) || (uid is ROVReferenceFrameUID) || (uid is StructureReferenceFrameUID) || (uid is TowfishReferenceFrameUID) || (uid is AUVReferenceFrameUID)));
		}
		/// <summary>
		/// True when any row's NumberOfFixes is above 0; an exception is logged and the result
		/// found so far is returned.
		/// </summary>
		private bool AtLeastOneBeaconHasNonZeroRangeCount()
		{
			bool bAtLeastOneIsNonZero = false;
			try
			{
				List<DataRowState> allBeaconRows = m_BeaconsTable.Table.GetDataRows();
				foreach (DataRowState beaconRow in allBeaconRows)
				{
					DataCellState cell = m_BeaconsTable.Table.GetCell(beaconRow.ID, "NumberOfFixes");
					if (cell.DataCellData.Data != null && (int)(cell.DataCellData.Data) > 0)
					{
						bAtLeastOneIsNonZero = true;
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return bAtLeastOneIsNonZero;
		}

		private int GetNumberOfCheckedLegs()
		{
			int nTimeBrackets = 0;
			List<DataRowState> allLegRows = m_LegsTable.Table.GetDataRows();
			foreach (DataRowState legRow in allLegRows)
			{
				nTimeBrackets += legRow.Selected ? 1 : 0;
			}
			return nTimeBrackets;
		}

		private int GetNumberOfCheckedBeacons()
		{
			int nBeacons = 0;
			List<DataRowState> allBeaconRows = m_BeaconsTable.Table.GetDataRows();
			foreach (DataRowState beaconRow in allBeaconRows)
			{
				nBeacons += beaconRow.Selected ? 1 : 0;
			}
			return nBeacons;
		}
		#endregion





		/// <summary>
		/// Write-only; wraps the value as a physical-object UID used as the source of every logged
		/// event, so events logged before it is set carry a null source.
		/// </summary>
		public DataObjectUID ComponentSrcUID
		{
			set { m_VerificationSourceUID = new PhysicalObjectUID(value.Value); }
		}

		#region Animated Image Running - Only 1 per form.

		/// <summary>
		/// Counts outstanding leg reads so the wait image shows while any is active and hides when
		/// the last completes; the count is clamped at 0 if stops outnumber starts.
		/// </summary>
		private int m_nRunningCount = 0;
		private void StartAnimatedWaitImage()
		{
			lock (m_AnimatedWaitImage)
			{
				m_nRunningCount++;
				if (!m_AnimatedWaitImage.Running)
				{
					m_AnimatedWaitImage.Visible = true;
					m_AnimatedWaitImage.Start();
					m_ReadingDataLabel.Visible = true;
				}
			}
		}

		private void StopAnimatedWaitImage()
		{
			lock (m_AnimatedWaitImage)
			{
				m_nRunningCount--;
				if (m_nRunningCount <= 0)
				{
					m_nRunningCount = 0;
					m_AnimatedWaitImage.Visible = false;
					m_AnimatedWaitImage.Stop();
					m_ReadingDataLabel.Visible = false;
				}
			}
		}
		#endregion

		#region Leg is in dictionary
		/// <summary>
		/// True when positions for this object and leg are already cached, so no logger read is
		/// needed.
		/// </summary>
		private bool LegExistsInDictionary(long id, long legID)
		{
			bool bExists = false;
			lock (m_Positions)
			{
				if (m_Positions.ContainsKey(id) && m_Positions[id].ContainsKey(legID))
				{
					bExists = true;
				}
			}
			return bExists;
		}
		#endregion

		#region AddPositionToDictionary
		/// <summary>
		/// Creates the object and leg entries on demand, marks the leg with bInUse, and appends a
		/// fix carrying a fresh random ID. Returns null if an exception was logged.
		/// </summary>
		private FixPoint AddPositionToDictionary(long beaconID, long legID, CommonTime ct, double x, double y, double z, bool bInUse)
		{
			FixPoint fp = null;
			lock (m_Positions)
			{
				try
				{
					if (!m_Positions.ContainsKey(beaconID))
					{
						m_Positions.Add(beaconID, new Dictionary<long, LegData>(100));
					}
					Dictionary<long, LegData> legs = m_Positions[beaconID];
					if (!legs.ContainsKey(legID))
					{
						legs.Add(legID, new LegData(legID, new List<FixPoint>(100)));
					}
					LegData leg = legs[legID];
					leg.IsUsed = bInUse;
					fp = new FixPoint(ct, x, y, z, legID, RandomNumberSingleton.NewInt64);
					leg.Positions.Add(fp);
				}
				catch (Exception excep)
				{
					Ixmebex.Helpers.WindowsEvent.Log(excep);
				}
			}
			return fp;
		}

		#endregion

		#region ExportCSV

		/// <summary>
		/// Discards live fixes first, then writes one line per fix of every used, saved leg of
		/// every tab's object. Leg numbers start at 1 again for each object and follow the order
		/// the cached legs are enumerated.
		/// </summary>
		private void m_ExportToCSVButton_Click(object sender, EventArgs e)
		{
			try
			{
				RemoveAllLiveData();

				List<string> csvFormattedData = new List<string>(20000);
				foreach (NavTabPage page in m_TabControl.TabPages)
				{
					ReferenceFrameUID uid = page.Tag as ReferenceFrameUID;
					if (uid != null)
					{
						string name = m_ReferenceFrameManager.GetReferenceFrame(uid).GetName();
						lock (m_Positions)
						{
							Dictionary<long, LegData> legs = null;
							if (m_Positions.TryGetValue(uid.Value, out legs))
							{
								int legNumber = 1;
								foreach (LegData legData in legs.Values)
								{
									if (legData.IsUsed && legData.ID != LegData.LiveDataLegID)
									{
										foreach (FixPoint fp in legData.Positions)
										{
											// Values go through the display-unit conversion with
											// three decimals; the depth column uses the fix's
											// Depth rather than Z.
											string sX = UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, fp.X).ToString("F3");
											string sY = UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, fp.Y).ToString("F3");
											string sZ = UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, fp.Depth).ToString("F3");
											
											// A line reads leg number, object name, time as
											// yyyy-MM-dd HH:mm:ss.fff, Accepted or Rejected, then
											// easting, northing and depth.
											string line = legNumber + "," + name + "," + fp.Timestamp.ToString("yyyy-MM-dd HH:mm:ss.fff") + "," + (fp.IsRejected ? "Rejected" : "Accepted") + "," + sX + "," + sY + "," + sZ;
											csvFormattedData.Add(line);
										}
										++legNumber;
									}
								}
							}
						}
					}
				}

				if (csvFormattedData.Count > 0)
				{
					string sDisplayUnits = UIControls.DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Distance);
					string sHeader = "Leg, Beacon, Time, Status, Easting (" + sDisplayUnits + "), Northing (" + sDisplayUnits + "), Depth (" + sDisplayUnits + ")";
					csvFormattedData.Insert(0, sHeader);

					SaveFileDialog saveFileDialog = new SaveFileDialog();
					saveFileDialog.InitialDirectory = FolderHelper.GetPublicFolderPath() + ApplicationSerializer.DefaultArchivesFolder;

					// The UTC time with slashes and colons removed and the space turned into an
					// underscore gives a name of the form AverageFixExport_yyyyMMdd_HHmmss.csv.
					DateTime dateTime = DateTime.UtcNow;
					string utc = dateTime.ToString("yyyy/MM/dd HH:mm:ss");
					string sDefaultFileName = "AverageFixExport_" + utc;
					sDefaultFileName = sDefaultFileName.Replace("/", "");
					sDefaultFileName = sDefaultFileName.Replace(":", "");
					sDefaultFileName = sDefaultFileName.Replace(" ", "_");
					saveFileDialog.FileName = sDefaultFileName + ".csv";
					saveFileDialog.Filter = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";
					saveFileDialog.FilterIndex = 1;
					saveFileDialog.RestoreDirectory = true;
					if (saveFileDialog.ShowDialog() == DialogResult.OK)
					{
						try
						{
							System.IO.File.WriteAllLines(saveFileDialog.FileName, csvFormattedData.ToArray());
						}
						catch (Exception excep)
						{
							MessageForm.ShowDialog(excep.Message, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
						}
					}
				}
				else
				{
					MessageForm.ShowDialog("No data available for export in selected legs.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		#endregion

		#region Report
		
		/// <summary>
		/// Returns tab UIDs whose plot has a numeric average X, meaning objects with plotted data;
		/// tabs exist only for selected mobiles.
		/// </summary>
		private List<ReferenceFrameUID> GetSelectedMobilesWithData()
		{
			List<ReferenceFrameUID> mobiles = new List<ReferenceFrameUID>();

			try
			{
				foreach (NavTabPage page in m_TabControl.TabPages)
				{
					ReferenceFrameUID uid = page.Tag as ReferenceFrameUID;
					if (uid != null)
					{
						if (!double.IsNaN(GetScatterPlotUserControl(uid.Value).AveragePosition.X))
						{
							mobiles.Add(uid);
						}
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return mobiles;
		}
		

		/// <summary>
		/// Builds the PDF: title, logo and header, device and sound-speed tables, results and RMS
		/// tables, the selected legs table, then a page per object with its chart and depth
		/// histogram, and finally a footer on every page before saving.
		/// </summary>
		private void m_CreateReportButton_Click(object sender, EventArgs e)
		{
			try
			{
				List<DataRowState> legRows = m_LegsTable.Table.GetSelectedRows();
				List<DataRowState> beaconRows = m_BeaconsTable.Table.GetSelectedRows();

				if (legRows.Count == 0)
				{
					MessageForm.ShowDialog("At least one leg must be selected to create a report", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					return;
				}
				if (beaconRows.Count == 0)
				{
					MessageForm.ShowDialog("At least one beacon must be selected to create a report", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					return;
				}

				RemoveAllLiveData();

				// Live fixes were removed just above, so the report covers saved legs only.
				m_pdf = new PdfDocument(PdfDocumentFormat.A4);
				m_pdf.SetScaleFactor(m_dScale);
				m_pages.Clear();
				m_dCurrentY = 0;
				// ThrowPage(297) always starts a page, since any Y of 0 or more plus 297 exceeds
				// 277.
				ThrowPage(297);

				PdfArea area = new PdfArea(m_pdf, 20, 22, 120, 10);
				PdfTextArea text = new PdfTextArea(m_fontTitle, Color.Black, area, System.Drawing.ContentAlignment.MiddleCenter, "Average Fix Report");
				m_currentPage.Add(text);

				// The logo is an embedded resource; when it is missing the report goes on without
				// it.
				var imageStream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("Ixmebex.UITools.ixmebex.png");
				if (imageStream != null)
				{
					var bmp = new Bitmap(imageStream);
					var pdfImg = m_pdf.NewImage(bmp);
					m_currentPage.Add(pdfImg, 140, 20, 650);
				}

				// Every surface vessel frame is named in the header, separated by two spaces.
				List<ReferenceFrameUID> surfaceVessels = m_ReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
				if (surfaceVessels.Count > 0)
				{
					string surfaceVesselNames = "";
					foreach (ReferenceFrameUID uid in surfaceVessels)
					{
						surfaceVesselNames += (m_ReferenceFrameManager.GetReferenceFrameName(uid) + "  ");
					}
					area = new PdfArea(m_pdf, 20, 40, 30, 20);
					m_currentPage.Add(new PdfTextArea(m_fontBold, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, "Vessel(s):"));
					area = new PdfArea(m_pdf, 43, 40, 100, 20);
					m_currentPage.Add(new PdfTextArea(m_fontRegular, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, surfaceVesselNames));
				}

				area = new PdfArea(m_pdf, 112, 40, 40, 20);
				m_currentPage.Add(new PdfTextArea(m_fontBold, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, "Date/Time (UTC):"));
				area = new PdfArea(m_pdf, 150, 40, 42, 20);

				DateTime dateTime = DateTime.UtcNow;
				string utc = dateTime.ToString("yyyy-MM-dd HH:mm:ss");

				m_currentPage.Add(new PdfTextArea(m_fontRegular, Color.Black, area, System.Drawing.ContentAlignment.TopLeft, utc));

				// 51 mm clears the header lines written at 40 mm.
				m_dCurrentY = 51;

				List<ReferenceFrameUID> mobiles = GetSelectedMobilesWithData();

				#region System Data

				AddTransceiverSettings();
				m_dCurrentY += 3;

				AddGNSSSettings();
				m_dCurrentY += 3;

				AddAHRSSettings();
				m_dCurrentY += 3;

				AddBeaconSettings(mobiles);
				m_dCurrentY += 3;

				AddSoundSpeedSettings(mobiles);
				m_dCurrentY += 5;

				#endregion


				#region 3D Lines

				area = new PdfArea(m_pdf, 20, m_dCurrentY, 170, 10);
				m_currentPage.Add(new PdfTextArea(m_fontBold, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "Results:"));
				m_dCurrentY += 10;

				string sDisplayUnits = UIControls.DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Distance);

				if (mobiles != null && mobiles.Count > 0)
				{
					// One row per object with data; rows stay empty for an object whose plot
					// cannot be found.
					PdfTable summaryResultsTable = CreateTable(mobiles.Count, 6, m_fontSmall);
					summaryResultsTable.HeadersRow[0].SetContent("Name");
					summaryResultsTable.HeadersRow[1].SetContent("Latitude");
					summaryResultsTable.HeadersRow[2].SetContent("Longitude");
					summaryResultsTable.HeadersRow[3].SetContent("Depth");
					summaryResultsTable.HeadersRow[4].SetContent("Eastings");
					summaryResultsTable.HeadersRow[5].SetContent("Northings");

					int nMobileIndex = 0;
					foreach (ReferenceFrameUID uid in mobiles)
					{
						bool bHaveLatLon = false;
						double latitude = 0, longitude = 0;

						var scatterPlotUserControl = GetScatterPlotUserControl(uid.Value);
						if (scatterPlotUserControl != null)
						{
							if (m_GeodesyManager != null)
							{
								// The average is converted with northing (Y) first and easting (X)
								// second; without a geodesy manager the latitude and longitude
								// cells show a dash.
								m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(scatterPlotUserControl.AveragePosition.Y,
																							scatterPlotUserControl.AveragePosition.X,
																							out latitude, out longitude);
								bHaveLatLon = true;
							}

							string sName = m_ReferenceFrameManager.GetReferenceFrameName(uid);
							summaryResultsTable.Cell(nMobileIndex, 0).SetContent(sName);
							summaryResultsTable.Cell(nMobileIndex, 1).SetContent(bHaveLatLon ? 
																				UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.LatLong, latitude).ToString("F8") + "°" : "-");
							summaryResultsTable.Cell(nMobileIndex, 2).SetContent(bHaveLatLon ? 
																				 UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.LatLong, longitude).ToString("F8") + "°" : "-");
							// Depth is the negated average Z, so a Z of -120 shows as 120.
							summaryResultsTable.Cell(nMobileIndex, 3).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, -1 * (double)(scatterPlotUserControl.AveragePosition.Z)).ToString("F3") + sDisplayUnits);
							summaryResultsTable.Cell(nMobileIndex, 4).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, (double)(scatterPlotUserControl.AveragePosition.X)).ToString("F3") + sDisplayUnits);
							summaryResultsTable.Cell(nMobileIndex, 5).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, (double)(scatterPlotUserControl.AveragePosition.Y)).ToString("F3") + sDisplayUnits);
							++nMobileIndex;
						}
					}
					WriteTable(summaryResultsTable);
					m_dCurrentY += 3; 

					#region RMS's
					{
						PdfTable summaryRMSTable = CreateTable(mobiles.Count, 4, m_fontSmall);
						summaryRMSTable.HeadersRow[0].SetContent("Name");
						summaryRMSTable.HeadersRow[1].SetContent("Use / Reject");
						summaryRMSTable.HeadersRow[2].SetContent("1DRMS\r\n(" + sDisplayUnits + " / % Depth)");
						summaryRMSTable.HeadersRow[3].SetContent("2DRMS\r\n(" + sDisplayUnits + " / % Depth)");

						nMobileIndex = 0;
						foreach (ReferenceFrameUID uid in mobiles)
						{
							var scatterPlotUserControl = GetScatterPlotUserControl(uid.Value);
							if (scatterPlotUserControl != null)
							{
								string name = m_ReferenceFrameManager.GetReferenceFrameName(uid);
								summaryRMSTable.Cell(nMobileIndex, 0).SetContent(name);
								// Used and rejected fix counts, then 1DRMS and 2DRMS, each in
								// distance units and as a percentage of depth.
								summaryRMSTable.Cell(nMobileIndex, 1).SetContent((scatterPlotUserControl.Used.ToString() + " / " + scatterPlotUserControl.Rejected.ToString()));
								summaryRMSTable.Cell(nMobileIndex, 2).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, scatterPlotUserControl.OneDRMS_Units).ToString("F2") + sDisplayUnits + " / " + scatterPlotUserControl.OneDRMS_PercentOfDepth.ToString("F2"));
								summaryRMSTable.Cell(nMobileIndex, 3).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, scatterPlotUserControl.TwoDRMS_Units).ToString("F2") + sDisplayUnits + " / " + scatterPlotUserControl.TwoDRMS_PercentOfDepth.ToString("F2"));
								++nMobileIndex;
							}
						}
						WriteTable(summaryRMSTable);
						m_dCurrentY += 10;
					}

					#endregion
				} 
				#endregion

				m_dCurrentY += 1;
				area = new PdfArea(m_pdf, 20, m_dCurrentY, 170, 10);
				m_currentPage.Add(new PdfTextArea(m_fontBold, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "Selected Fix Point Legs:"));
				m_dCurrentY += 10;

				// From, To and MinFixes are read back from the cell data set in
				// AddFromToDateTimeRow.
				const int nLegTableColumns = 3;
				PdfTable legTable = CreateTable(legRows.Count, nLegTableColumns, m_fontSmall);
				legTable.HeadersRow[0].SetContent("From");
				legTable.HeadersRow[1].SetContent("To");
				legTable.HeadersRow[2].SetContent("Minimum Fixes");

				for (int i=0; i<legRows.Count; i++)
				{
					DataRowState legRow = legRows[i];
					DateTime fromTime = (DateTime)(legRow.GetCell("From").DataCellData.Data);
					DateTime toTime = (DateTime)(legRow.GetCell("To").DataCellData.Data);
					legTable.Cell(i, 0).SetContent(fromTime.ToString("yyyy-MM-dd HH:mm:ss"));
					legTable.Cell(i, 1).SetContent(toTime.ToString("yyyy-MM-dd HH:mm:ss"));
					legTable.Cell(i, 2).SetContent((int)(legRow.GetCell("MinFixes").DataCellData.Data));
				}
				
				WriteTable(legTable);

				#region Plots

				// Each tab with data gets its own page.
				foreach (NavTabPage ntp in m_TabControl.TabPages)
				{
					m_TabControl.SelectedTab = ntp;

					ReferenceFrameUID uid = ntp.Tag as ReferenceFrameUID;
					if (uid != null)
					{
						ScatterPlotUserControl scatterPlotUserControl = GetScatterPlotUserControl(uid.Value);
						if (!Double.IsNaN(scatterPlotUserControl.AveragePosition.X))
						{
							ThrowPage(297);

							Bitmap bmp = scatterPlotUserControl.TakeSnapshotOfChart();
							Bitmap bmp2 = scatterPlotUserControl.TakeSnapshotOfHistogram();
							Gios.Pdf.PdfImage pdfImg = m_pdf.NewImage(bmp);
							Gios.Pdf.PdfImage pdfImg2 = m_pdf.NewImage(bmp2);

							IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
							area = new PdfArea(m_pdf, 20, m_dCurrentY, 170, 10);
							m_currentPage.Add(new PdfTextArea(m_fontSection, Color.Black, area, System.Drawing.ContentAlignment.MiddleCenter, iRF.GetName() + ":  Fix Point X-Y Chart"));
							m_dCurrentY += 10;

							double dOriginalHeight = bmp.Height;
							double dOriginalWidth = bmp.Width;
							// The chart scale is the larger of height / 4.3307... and width / (170
							// / 25.4); a 700 by 600 bitmap gives 600 / 4.33 ≈ 138.5 and 700 / 6.69
							// ≈ 104.6, so 138.5 is passed to Add.
							double dActualHeightOfPage = (dOriginalHeight / 4.330708661417323);
							double dActualWidthOfPage = (dOriginalWidth / (m_dWidthOfPage / 25.4));
							double dScaleForH = dActualHeightOfPage;
							double dScaleForW = dActualWidthOfPage;

							double dFinalScale = (dScaleForW) > (dScaleForH) ? dScaleForW : dScaleForH;

							m_currentPage.Add(pdfImg, 20, m_dCurrentY, dFinalScale);


							// 115 mm is left for the chart before the histogram heading.
							m_dCurrentY += 115;
							area = new PdfArea(m_pdf, 20, m_dCurrentY, 70, 10);
							m_currentPage.Add(new PdfTextArea(m_fontBold, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, "Depth Histogram"));
							m_dCurrentY += 10;

							dOriginalHeight = bmp2.Height;
							dOriginalWidth = bmp2.Width;
							// The histogram uses the same divisors multiplied by 4.8 and 2, and
							// takes the height value divided by 1.7 when that is the larger.
							dActualHeightOfPage = (dOriginalHeight / 4.330708661417323 * 4.8);
							dActualWidthOfPage = (dOriginalWidth / (m_dWidthOfPage / 25.4) * 2);
							dScaleForH = dActualHeightOfPage;
							dScaleForW = dActualWidthOfPage;

							dFinalScale = (dScaleForW) > (dScaleForH) ? dScaleForW : dScaleForH/1.7;

							m_currentPage.Add(pdfImg2, 20, m_dCurrentY, dFinalScale);
						}
					}
				}
				#endregion


				// Footers are added after all content so the page total is known: time, "n of
				// total" and the assembly version at 280 mm, then each page is written to the
				// document.
				int nPage = 1;
				dateTime = DateTime.UtcNow;
				utc = dateTime.ToString("yyyy-MM-dd HH:mm:ss");
		
				foreach (PdfPage page in m_pages)
				{
					area = new PdfArea(m_pdf, 20, 280, 70, 10);
					page.Add(new PdfTextArea(m_fontRegular, Color.Black, area, System.Drawing.ContentAlignment.MiddleLeft, utc));
					area = new PdfArea(m_pdf, 90, 280, 30, 10);
					page.Add(new PdfTextArea(m_fontRegular, Color.Black, area, System.Drawing.ContentAlignment.MiddleCenter, nPage.ToString() + " of " + m_pages.Count.ToString()));
					area = new PdfArea(m_pdf, 120, 280, 70, 10);

					string sVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

					page.Add(new PdfTextArea(m_fontRegular, Color.Black, area, System.Drawing.ContentAlignment.MiddleRight, "Version " + sVersion));
					page.SaveToDocument();
					++nPage;
				}


				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.InitialDirectory = FolderHelper.GetPublicFolderPath() + ApplicationSerializer.DefaultArchivesFolder;
				// Uses the footer time, whose dashes stay, so the name has the form
				// AverageFixReport_yyyy-MM-dd_HHmmss.pdf.
				string sDefaultFileName = "AverageFixReport_" + utc;
				sDefaultFileName = sDefaultFileName.Replace("/", "");
				sDefaultFileName = sDefaultFileName.Replace(":", "");
				sDefaultFileName = sDefaultFileName.Replace(" ", "_");
				saveFileDialog.FileName = sDefaultFileName + ".pdf";
				saveFileDialog.Filter = "PDF files (*.pdf)|*.pdf|All files (*.*)|*.*";
				saveFileDialog.FilterIndex = 1;
				saveFileDialog.RestoreDirectory = true;
				if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					try
					{
						m_pdf.SaveToFile(saveFileDialog.FileName);
					}
					catch (Exception excep)
					{
						MessageForm.ShowDialog(excep.Message, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// One row per transceiver with its offset from the vessel reference point and the rotation
		/// of its transformation to the top-most frame. Offsets that cannot be computed stay NaN.
		/// </summary>
		private void AddTransceiverSettings()
		{
			try
			{
				List<IDevice> transceiverDevices = m_DeviceProvider.GetDevicesByType(typeof(TransceiverDeviceUID));

				int nColumns = 7;
				int nRows = transceiverDevices.Count;
				PdfTable transceiverTable = CreateTable(nRows, nColumns, m_fontSmall);
				transceiverTable.HeadersRow[0].SetContent("Name");
				transceiverTable.HeadersRow[1].SetContent("Transceiver\n Starboard\n Offset");
				transceiverTable.HeadersRow[2].SetContent("Transceiver\n Forward\n Offset");
				transceiverTable.HeadersRow[3].SetContent("Transceiver\n Depth\n Offset");
				transceiverTable.HeadersRow[4].SetContent("Transceiver\n Pitch\n Offset");
				transceiverTable.HeadersRow[5].SetContent("Transceiver\n Roll\n Offset");
				transceiverTable.HeadersRow[6].SetContent("Transceiver\n Heading\n Offset");

				nRows = 0;
				foreach (IDevice iDevice in transceiverDevices)
				{
					double fwdOffset = double.NaN, starboardOffset = double.NaN, depthOffset = double.NaN, pitchOffset = double.NaN, rollOffset = double.NaN, headingOffset = double.NaN;

					try
					{
						ReferenceFrameUID transceiverUID = iDevice.UID;
						ReferenceFrameUID vesselUID = m_ReferenceFrameManager.GetTopMostReferenceFrameFromDevice(iDevice.UID);
						if (transceiverUID != null && vesselUID != null)
						{
							IReferenceFrame transceiverIRF = m_ReferenceFrameManager.GetReferenceFrame(transceiverUID);
							IReferenceFrame bodyIRF = m_ReferenceFrameManager.GetReferenceFrame(vesselUID);
							IPositionXYZ offsetFromCRP = transceiverIRF.GetDistanceFromCRP();
							starboardOffset = offsetFromCRP.X;
							fwdOffset = offsetFromCRP.Y;
							// The depth offset is the negated Z of the offset vector.
							depthOffset = -offsetFromCRP.Z;
							TransformationHomogeneous transform = null;
							m_ReferenceFrameManager.GetTransformation(transceiverUID, vesselUID, out transform);
							if (transform != null)
							{
								double xTrans = 0, yTrans = 0, zTrans = 0;
								double pitchRight = 0, rollRight = 0, headingRight = 0;
								transform.GetXYZOffset(out xTrans, out yTrans, out zTrans);
								transform.UnPitchRollHeading(out pitchRight, out rollRight, out headingRight);

								// The pitch column takes the negated roll angle and the roll
								// column the negated pitch angle from UnPitchRollHeading.
								pitchOffset = -rollRight;
								rollOffset = -pitchRight;
								headingOffset = -headingRight;
								// Heading is wrapped into 0 to 360: a heading of 10 gives -10,
								// shown as 350.
								if (headingOffset < 0) headingOffset += 360;
							}
						}
					}
					catch (Exception excep)
					{
						Ixmebex.Helpers.WindowsEvent.Log(excep, "Avg Fix Report - Add Tcvr Settings - Calculate offsets Exception", 89106);
					}
					transceiverTable.Cell(nRows, 0).SetContent(iDevice.Name);
					string sDistanceUnits = UIControls.DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Distance);
					transceiverTable.Cell(nRows, 1).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, starboardOffset).ToString("F3") + sDistanceUnits);
					transceiverTable.Cell(nRows, 2).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, fwdOffset).ToString("F3") + sDistanceUnits);
					transceiverTable.Cell(nRows, 3).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, depthOffset).ToString("F3") + sDistanceUnits);
					transceiverTable.Cell(nRows, 4).SetContent(pitchOffset.ToString("F2") + "°");
					transceiverTable.Cell(nRows, 5).SetContent(rollOffset.ToString("F2") + "°");
					transceiverTable.Cell(nRows, 6).SetContent(headingOffset.ToString("F2") + "°");
					++nRows;
				}
				WriteTable(transceiverTable, "Transceiver Settings:");
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep, "Avg Fix Report - Add Tcvr Settings Exception", 89106);
			}
		}
		
		/// <summary>
		/// Lists position devices that implement IGPS with their offset vector; rows for other
		/// devices are left blank at the end of the table.
		/// </summary>
		private void AddGNSSSettings()
		{
			try
			{
				List<IDevice> positionDevices = m_DeviceProvider.GetDevicesByType(typeof(PositionDeviceUID));

				int nColumns = 4;
				int nRows = positionDevices.Count;
				PdfTable positionTable = CreateTable(nRows, nColumns, m_fontSmall);
				positionTable.HeadersRow[0].SetContent("Name");
				positionTable.HeadersRow[1].SetContent("Forward Offset");
				positionTable.HeadersRow[2].SetContent("Starboard Offset");
				positionTable.HeadersRow[3].SetContent("Height Offset");

				nRows = 0;
				foreach (IDevice iDevice in positionDevices)
				{
					IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(iDevice.UID);
					if (m_DeviceProvider.GetDevice(iDevice.UID) is IGPS)
					{
						IPositionXYZ vectorToCRP = iRF.GetDistanceFromCRP();
						string distUnits = UIControls.DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Distance);
						positionTable.Cell(nRows, 0).SetContent(iDevice.Name);
						positionTable.Cell(nRows, 1).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, vectorToCRP.X).ToString("F3") + distUnits);
						positionTable.Cell(nRows, 2).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, vectorToCRP.Y).ToString("F3") + distUnits);
						positionTable.Cell(nRows, 3).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, vectorToCRP.Z).ToString("F3") + distUnits);
						++nRows;
					}
				}
				WriteTable(positionTable, "GNSS Settings:");
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep, "Avg Fix Report - Add GNSS Settings Exception", 89106);
			}
		}
		
		/// <summary>
		/// Merges pitch and roll, heading and INS devices, skipping UIDs already listed, then shows
		/// each attitude or heading device's usage and frame orientation.
		/// </summary>
		private void AddAHRSSettings()
		{
			try
			{
				List<IDevice> pitchRollDevices = m_DeviceProvider.GetDevicesByType(typeof(PitchRollDeviceUID));
				List<IDevice> headingDevices = m_DeviceProvider.GetDevicesByType(typeof(HeadingDeviceUID));
				List<IDevice> aRSDevices = m_DeviceProvider.GetDevicesByType(typeof(INSDeviceUID));
				List<IDevice> devices = new List<IDevice>();
				foreach (IDevice device in pitchRollDevices)
				{
					devices.Add(device);
				}
				foreach (IDevice device in headingDevices)
				{
					if (devices.Find(x => x.UID == device.UID) == null)
					{
						devices.Add(device);
					}
				}
				foreach (IDevice ins in aRSDevices)
				{
					if (devices.Find(x => x.UID == ins.UID) == null)
					{
						devices.Add(ins);
					}
				}
				int nColumns = 5;
				int nRows = devices.Count;
				PdfTable positionTable = CreateTable(nRows, nColumns, m_fontSmall);
				positionTable.HeadersRow[0].SetContent("Name");
				positionTable.HeadersRow[1].SetContent("Usage");
				positionTable.HeadersRow[2].SetContent("Pitch Offset");
				positionTable.HeadersRow[3].SetContent("Roll Offset");
				positionTable.HeadersRow[4].SetContent("Heading Offset");

				nRows = 0;
				foreach (IDevice device in devices)
				{
					IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(device.UID);
					IDevice iDevice = m_DeviceProvider.GetDevice(device.UID);
					IAttitude iPitchRoll = iDevice as IAttitude;
					IHeading iHeading = iDevice as IHeading;
					if (iPitchRoll != null || iHeading != null)
					{
						positionTable.Cell(nRows, 0).SetContent(iDevice.Name);
						if (iPitchRoll != null)
						{
							if (iPitchRoll.HasHeading)
							{
								positionTable.Cell(nRows, 1).SetContent("Pitch, Roll & Heading");
							}
							else
							{
								positionTable.Cell(nRows, 1).SetContent("Pitch, Roll");
							}
						}
						else if (iHeading != null)
						{
							positionTable.Cell(nRows, 1).SetContent("Heading");
						}
						else
						{
							positionTable.Cell(nRows, 1).SetContent("-");
						}

						Ixmebex.Generic.DataTypes.Primitives.IPitchRollHeading pr = iRF.GetOrientation();
						if (pr != null)
						{
							positionTable.Cell(nRows, 2).SetContent(pr.Pitch.ToString("F1") + "°");
							positionTable.Cell(nRows, 3).SetContent(pr.Roll.ToString("F2") + "°");
							positionTable.Cell(nRows, 4).SetContent(pr.Heading.ToString("F2") + "°");
						}
						++nRows;
					}
				}
				WriteTable(positionTable, "Pitch, Roll & Heading Settings:");
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep, "Avg Fix Report - Add AHRS Settings Exception", 89105);
			}
		}

		/// <summary>
		/// Collects the beacon devices among the frame's children; an empty list on null or error.
		/// </summary>
		private List<IBeacon> GetAttachedBeacons(IReferenceFrame iRF)
		{
			List<IBeacon> beacons = new List<IBeacon>();
			try
			{
				if (iRF?.GetChildren() != null && iRF.GetChildren().Count > 0)
				{
					foreach (ReferenceFrameUID childUID in iRF.GetChildren())
					{
						if (childUID is BeaconDeviceUID)
						{
							IBeacon iBeacon = m_DeviceProvider.GetDevice(new DeviceUID(childUID.Value)) as IBeacon;
							if (iBeacon != null)
							{
								beacons.Add(iBeacon);
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return beacons;
		}

		/// <summary>
		/// Standalone beacons show their frame name, attached ones "parent - beacon"; an empty
		/// string when the frame or parent is missing.
		/// </summary>
		private string GetBeaconFullName(IBeacon iBeacon)
		{
			string name = string.Empty;
			try
			{
				if (iBeacon != null)
				{
					IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(new ReferenceFrameUID(iBeacon.GetDeviceInstanceUID().Value));
					if (iRF != null)
					{
						if (iRF.GetParentUID() == null)
						{
							name = iRF.GetName();
						}
						else
						{
							IReferenceFrame parent = m_ReferenceFrameManager.GetReferenceFrame(iRF.GetParentUID());
							if (parent != null)
							{
								name = parent.GetName() + " - " + iRF.GetName();
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e, "Avg Fix Report - Add Beacon Settings Exception");
			}
			return name;
		}

		/// <summary>
		/// Beacon objects contribute their own device and other mobiles their attached beacons; the
		/// table is left out when none are found.
		/// </summary>
		private void AddBeaconSettings(List<ReferenceFrameUID> selectedMobilesWithData)
		{
			try
			{
				if (selectedMobilesWithData != null && selectedMobilesWithData.Count > 0)
				{
					List<IBeacon> beacons = new List<IBeacon>();
					foreach (ReferenceFrameUID mobileUID in selectedMobilesWithData)
					{
						IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(mobileUID);
						if (iRF != null)
						{
							if (iRF.GetUID() is BeaconDeviceUID)
							{
								IBeacon iBeacon = m_DeviceProvider.GetDevice(new DeviceUID(iRF.GetUID().Value)) as IBeacon;
								if (iBeacon != null)
								{
									beacons.Add(iBeacon);
								}
							}
							else
							{
								List<IBeacon> subSeaVehicleBeacons = GetAttachedBeacons(iRF);
								if (subSeaVehicleBeacons.Count > 0)
								{
									beacons.AddRange(subSeaVehicleBeacons);
								}
							}
						}
					}
					if (beacons.Count > 0)
					{
						int nColumns = 2;
						int nRows = beacons.Count;
						PdfTable beaconTable = CreateTable(nRows, nColumns, m_fontSmall);
						beaconTable.HeadersRow[0].SetContent("Name");
						beaconTable.HeadersRow[1].SetContent("Received Signal");

						nRows = 0;
						foreach (IBeacon iBeacon in beacons)
						{
							beaconTable.Cell(nRows, 0).SetContent(GetBeaconFullName(iBeacon));
							beaconTable.Cell(nRows, 1).SetContent(iBeacon?.ReplyChannel?.ToString());
							++nRows;
						}
						WriteTable(beaconTable, "Beacon Settings:");
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep, "Avg Fix Report - Add Beacon Settings Exception",89104);
			}
		}

		/// <summary>
		/// With transceivers and mobiles found, surface sound speed is taken at the mean
		/// transceiver depth and average speed over the range down to the mean mobile depth;
		/// otherwise the environment's surface and mean values are used. Two transceivers at Z -3
		/// and -5 give a mean depth of 4.
		/// </summary>
		private void AddSoundSpeedSettings(List<ReferenceFrameUID> mobiles)
		{
			try
			{
				if (mobiles != null && mobiles.Count > 0)
				{
					double surfaceSV = double.NaN;
					double averageSV = double.NaN;
					IEnvironmentalManager environmentalManagerInterface = m_TrackerInterface.EnvironmentalManagerInterface;
					if (environmentalManagerInterface != null)
					{
						List<DeviceUID> transceivers = GetAllDevicesOfType(typeof(TransceiverDeviceUID));
						int nTransceivers = 0;
						double depthToAllTransceivers = 0;
						foreach (DeviceUID deviceUID in transceivers)
						{
							IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(deviceUID);
							if (iRF != null)
							{
								IPositionXYZ iXYZ = iRF.GetDistanceFromCRP();
								if (iXYZ != null)
								{
									++nTransceivers;
									depthToAllTransceivers += -iXYZ.Z;
								}
							}
						}

						int nMobile = 0;
						double depthToAllMobiles = 0;
						foreach (ReferenceFrameUID mobileUID in mobiles)
						{
							ScatterPlotUserControl scatterPlotUserControl = GetScatterPlotUserControl(mobileUID.Value);
							if (scatterPlotUserControl != null && !double.IsNaN(scatterPlotUserControl.AveragePosition.X))
							{
								ReferenceFrameUID topLevelParentUID = m_ReferenceFrameManager.GetTopLevelParent(mobileUID);
								if (topLevelParentUID != null && m_ReferenceFrameManager.GetReferenceFrame(mobileUID) != null)
								{
									double x = 0, y = 0, z = 0;
									WorldReferenceFrameUID world = WorldReferenceFrameUID.WorldUID;
									// Mobiles whose top frame is the world frame use the depth of
									// their world transformation; others use the negated average Z
									// from their plot.
									if (topLevelParentUID == world)
									{
										TransformationHomogeneous transform = null;
										if (m_ReferenceFrameManager.GetTransformation(mobileUID, world, out transform))
										{
											transform.GetXYZOffset(out x, out y, out z);
											++nMobile;
											depthToAllMobiles += -z;
										}
									}
									else
									{
										++nMobile;
										depthToAllMobiles += -scatterPlotUserControl.AveragePosition.Z;
									}
								}
							}
						}

						surfaceSV = environmentalManagerInterface.SurfaceSoundSpeed;
						averageSV = environmentalManagerInterface.MeanSoundSpeed;
						if (nTransceivers > 0 && nMobile > 0)
						{
							surfaceSV = environmentalManagerInterface.GetSV(depthToAllTransceivers / nTransceivers);
							averageSV = environmentalManagerInterface.GetAverageSVForRange(depthToAllTransceivers / nTransceivers, depthToAllMobiles / nMobile);
						}
					}

					int nColumns = 3;
					int nRows = 1;
					PdfTable sv = CreateTable(nRows, nColumns, m_fontSmall);
					sv.Columns[0].SetColors(Color.Black, Color.Gainsboro);
					sv.HeadersRow[1].SetContent("Surface");
					sv.HeadersRow[2].SetContent("Average (Initial)");

					sv.Cell(0,0).SetContent("Sound Speed");
					string sDistanceUnits = UIControls.DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.SoundSpeed);
					sv.Cell(0, 1).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.SoundSpeed, surfaceSV).ToString("F1") + sDistanceUnits);
					sv.Cell(0, 2).SetContent(UIControls.DisplayUnits.ConvertInternalToDisplayValue(UnitType.SoundSpeed, averageSV).ToString("F1") + sDistanceUnits);
				
				
					WriteTable(sv, "Sound Speed:");
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Matches the UID's exact runtime type, so subclasses of the given type are not included.
		/// </summary>
		private List<DeviceUID> GetAllDevicesOfType(Type type)
		{
			List<DeviceUID> rfUIDs = new List<DeviceUID>();
			try
			{
				foreach (ReferenceFrameUID uid in m_ReferenceFrameManager.GetAllReferenceFrames())
				{
					if (uid.GetType() == type)
					{
						DeviceUID deviceUID = uid as DeviceUID;
						if (deviceUID != null)
						{
							rfUIDs.Add((deviceUID));
						}
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
			return rfUIDs;
		}
		
		/// <summary>
		/// Starts a page when no space is given or when the space would run past 277 mm, the bottom
		/// of the printable area.
		/// </summary>
		private void ThrowPage(double dRequiredSpace = double.NaN)
		{
			if (double.IsNaN(dRequiredSpace) || (m_dCurrentY + dRequiredSpace > 277))  //Current page full?  
			{
				m_currentPage = m_pdf.NewPage();
				m_pages.Add(m_currentPage);
				m_dCurrentY = 20;
			}
		}

		private PdfTable CreateTable(int nRows, int nColumns, Font defaultFont)
		{
			double dCellPadding = 2;
			PdfTable table = m_pdf.NewTable(ContentAlignment.MiddleCenter, defaultFont, Color.Black, nRows, nColumns, dCellPadding);
			table.HeadersRow.SetColors(Color.Black, Color.Gainsboro);
			table.HeadersRow.SetFont(m_fontBold);
			table.SetColors(Color.Black, Color.White);
			table.SetBorders(Color.Black, 1, BorderType.CompleteGrid);
			return table;
		}

		/// <summary>
		/// Lays the table across as many pages as needed. Space left is 257 + 20 - Y, so at Y = 200
		/// there are 77 mm; when the table does not finish on a page a new one starts at 20 mm, and
		/// after the last part Y moves to the bottom of the last row.
		/// </summary>
		private void WriteTable(PdfTable table, double dWidth = double.NaN)
		{
			try
			{
				if (double.IsNaN(dWidth))
				{
					dWidth = m_dWidthOfPage;
				}
				while (!table.AllTablePagesCreated)
				{
					if ((m_dHeightOfPage + m_dTopOfPage - m_dCurrentY) <= 0)
					{
						m_currentPage = m_pdf.NewPage();
						m_pages.Add(m_currentPage);
						m_dCurrentY = m_dTopOfPage;
					}
					PdfTablePage firstPage = table.CreateTablePage(new PdfArea(m_pdf, m_dLeftOfPage, m_dCurrentY, dWidth, m_dHeightOfPage + m_dTopOfPage - m_dCurrentY, true));
					m_currentPage.Add(firstPage);
					if (table.AllTablePagesCreated)
					{
						PdfArea area = firstPage.CellArea(firstPage.LastRow, 0);
						if (area != null)
						{
							m_dCurrentY = (area.PosY + area.Height) / m_dScale;	// scaled points to mm
						}
					}
					else
					{
						m_currentPage = m_pdf.NewPage();
						m_pages.Add(m_currentPage);
						m_dCurrentY = m_dTopOfPage;
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Like WriteTable but reserves 7 mm above the table for a section header, drawn only on
		/// the page that holds row 0; after that the offset drops to 0.
		/// </summary>
		private void WriteTable(PdfTable table, string sHeader, double dWidth = double.NaN)
		{
			try
			{
				if (double.IsNaN(dWidth))
				{
					dWidth = m_dWidthOfPage;
				}
				double dSectionWriteOfffsetY = 0;
				if (!string.IsNullOrEmpty(sHeader))
				{
					dSectionWriteOfffsetY = 7;
				}

				while (!table.AllTablePagesCreated)
				{
					if ((m_dHeightOfPage + m_dTopOfPage - (m_dCurrentY + dSectionWriteOfffsetY)) <= 0)
					{
						m_currentPage = m_pdf.NewPage();
						m_pages.Add(m_currentPage);
						m_dCurrentY = m_dTopOfPage;
					}

					PdfTablePage firstPage = table.CreateTablePage(new PdfArea(m_pdf, m_dLeftOfPage, m_dCurrentY + dSectionWriteOfffsetY, dWidth, m_dHeightOfPage + m_dTopOfPage - (m_dCurrentY + dSectionWriteOfffsetY), true));
					m_currentPage.Add(firstPage);

					if (firstPage != null && firstPage.ContainsRow(0) && !string.IsNullOrEmpty(sHeader))
					{
						PdfArea areaFor = new PdfArea(m_pdf, 20, m_dCurrentY, 120, 10);
						m_currentPage.Add(new PdfTextArea(m_fontSection, Color.Black, areaFor, System.Drawing.ContentAlignment.MiddleLeft, sHeader));
						dSectionWriteOfffsetY = 0;
					}

					if (table.AllTablePagesCreated)
					{
						PdfArea area = firstPage.CellArea(firstPage.LastRow, 0);
						if (area != null)
						{
							m_dCurrentY = (area.PosY + area.Height) / m_dScale;	// scaled points to mm
						}
					}
					else
					{
						m_currentPage = m_pdf.NewPage();
						m_pages.Add(m_currentPage);
						m_dCurrentY = m_dTopOfPage;
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}
		#endregion

		#region Remove data
		/// <summary>
		/// Removes live fixes for one object from its plot, the cache and its fix count.
		/// </summary>
		private void RemoveLiveData(long beaconID)
		{
			try
			{
				foreach (NavTabPage tabPage in m_TabControl.TabPages)
				{
					m_TabControl.SelectedTab = tabPage;
					ReferenceFrameUID uid = tabPage.Tag as ReferenceFrameUID;
					if (uid != null && uid.Value== beaconID)
					{
						// Remove new leg.
						GetScatterPlotUserControl(beaconID).RemoveAllFixPointsForLeg(LegData.LiveDataLegID);
						break;
					}
				}
				// Cache removal and count reset run even when no tab matched.
				RemoveLegFromDictionary(beaconID, LegData.LiveDataLegID);
				ClearMeasuredPositionCounts(beaconID);
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Removes the live leg from every plot and from the cache and zeroes every fix count, so
		/// the next button update finds no non-zero count and leaves Save off.
		/// </summary>
		private void RemoveAllLiveData()
		{
			try
			{
				foreach (NavTabPage tabPage in m_TabControl.TabPages)
				{
					m_TabControl.SelectedTab = tabPage;
					ReferenceFrameUID uid = tabPage.Tag as ReferenceFrameUID;
					if (uid != null)
					{
						// Remove new leg.
						GetScatterPlotUserControl(uid.Value).RemoveAllFixPointsForLeg(LegData.LiveDataLegID);
					}
				}
				RemoveAllLegsFromDictionary(LegData.LiveDataLegID);
				ClearAllMeasuredPositionCounts();
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		private void RemoveLegFromDictionary(long beaconID, long legID)
		{
			lock (m_Positions)
			{
				Dictionary<long, LegData> legs = null;
				if (m_Positions.TryGetValue(beaconID, out legs))
				{
					if (legs.ContainsKey(legID))
					{
						legs.Remove(legID);
					}
				}
			}
		}
		private void RemoveAllLegsFromDictionary(long legID)
		{
			lock (m_Positions)
			{
				foreach (Dictionary<long, LegData> legs in m_Positions.Values)
				{
					if (legs.ContainsKey(legID))
					{
						legs.Remove(legID);
					}
				}
			}
		}
		private void ClearMeasuredPositionCounts(long beaconID)
		{
			try
			{
				foreach (DataRowState dataRow in m_BeaconsTable.Table.GetDataRows())
				{
					if (dataRow.ID == beaconID)
					{
						m_BeaconsTable.Table.GetCell(dataRow.ID, "NumberOfFixes").DataCellData.Data = 0;
						break;
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		private void ClearAllMeasuredPositionCounts()
		{
			try
			{
				foreach (DataRowState dataRow in m_BeaconsTable.Table.GetDataRows())
				{
					m_BeaconsTable.Table.GetCell(dataRow.ID, "NumberOfFixes").DataCellData.Data = 0;
				}
				// Re-sorts after the counts change.
				m_BeaconsTable.Table.ReFrameAndReSortData();
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Marks a cached leg in use or not; does nothing when it is not cached.
		/// </summary>
		private void SetLegUsedStateInDictionary(long beaconID, long legID, bool bIsUsed)
		{
			lock (m_Positions)
			{
				try
				{
					Dictionary<long, LegData> legs = null;
					if (m_Positions.TryGetValue(beaconID, out legs))
					{
						LegData legData = null;
						if (legs.TryGetValue(legID, out legData))
						{
							legData.IsUsed = bIsUsed;
						}
					}
				}
				catch (Exception e)
				{
					Ixmebex.Helpers.WindowsEvent.Log(e);
				}
			}
		}

		private void DeselectAllSavedLegs()
		{
			List<DataRowState> dataRows = m_LegsTable.Table.GetSelectedRows();

			foreach (DataRowState drs in dataRows)
			{
				drs.Selected = false;
			}
		}

		/// <summary>
		/// Clears rejection and proximity counts on every cached fix of the object, so it starts
		/// fresh when selected again.
		/// </summary>
		private void SetAllFixPointsAccepted(long beaconID)
		{
			lock (m_Positions)
			{
				try
				{
					Dictionary<long, LegData> legs = null;
					if (m_Positions.TryGetValue(beaconID, out legs))
					{
						foreach (LegData legData in legs.Values)
						{
							foreach (FixPoint fp in legData.Positions)
							{
								fp.IsRejected = false;
								fp.NotWithinProximityCount = 0;
							}
						}
					}
				}
				catch (Exception e)
				{
					Ixmebex.Helpers.WindowsEvent.Log(e);
				}
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Forwards a plot's waypoint to the form's subscribers, if any.
		/// </summary>
		private void AddWaypointEventHandler(FixPoint fp)
		{
			if (AddWaypointEvent != null)
			{
				AddWaypointEvent(fp);
			}
		}

		/// <summary>
		/// Selecting a mobile opens its tab and plots cached positions for each selected leg, then
		/// UpdateUIWithSelectedData reads any not yet cached. Deselecting closes the tab and resets
		/// rejections.
		/// </summary>
		private void BeaconsDataRowStateSelectionChangedHandler(DataRowState beaconRow)
		{
			try
			{
				ReferenceFrameUID uid = new ReferenceFrameUID(beaconRow.ID);
				if (beaconRow.Selected)
				{
					AddNavTabPage(uid);
					List<DataRowState> selectedLegs = m_LegsTable.Table.GetSelectedRows();
					foreach (DataRowState legRow in selectedLegs)
					{
						AddRemovePositions(beaconRow, legRow);
					}
				}
				else
				{
					RemoveNavTabPage(uid);
					SetAllFixPointsAccepted(beaconRow.ID);
				}
				UpdateUIWithSelectedData();
				UpdateButtonStates();
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// A newly selected leg first asks whether unsaved live data may be discarded; declining
		/// unselects the row again and nothing is reloaded. A deselected leg always reloads.
		/// </summary>
		private void LegsDataRowStateSelectionChangedHandler(DataRowState legRow)
		{
			try
			{
				bool bLegExpanded = false;
				if (legRow.Selected)	// Newly selected leg
				{
					if (CanThrowAwayLastLeg("You have not saved the previous Leg Data.\r\nDiscard?"))
					{
						RemoveAllLiveData();	
						bLegExpanded = true;
					}
					else
					{
						legRow.Selected = false;	// Can't throw away, so ignore click.
						bLegExpanded = false;
					}
				}
				else
				{
					bLegExpanded = true;	// The leg has been deselected
				}
				if (bLegExpanded)
				{
					UpdateUIWithSelectedData();
					UpdateButtonStates();
				}
			}
			catch (Exception e)
			{      
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Returns the snapshot selection for a leg ID, or null when the leg is not in it.
		/// </summary>
		private bool? GetLegImageState(long id)
		{
			lock (m_LegsImage)
			{
				foreach (LegState ls in m_LegsImage)
				{
					if (ls.ID == id)
					{
						return ls.SelectionState;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Legs whose selection differs from the snapshot; legs missing from the snapshot are not
		/// counted.
		/// </summary>
		private List<DataRowState> GetLegsDifferentToImage()
		{
			List<DataRowState> changed = new List<DataRowState>();
			lock (m_LegsImage)
			{
				List<DataRowState> dataRows = m_LegsTable.Table.GetDataRows();
				foreach (DataRowState drs in dataRows)
				{
					bool? bState = GetLegImageState(drs.ID);
					if (bState.HasValue)
					{
						if (bState != drs.Selected)
						{
							changed.Add(drs);
						}
					}
				}
			}
			return changed;
		}

		/// <summary>
		/// Locks the tables and disables the controls, then handles changed legs, or all legs if
		/// none changed: selected legs start a read, unselected ones are marked not in use and
		/// cleared from each plot. With no selected leg everything is unlocked at once; otherwise
		/// AddRemoveAllSelectedBeaconAndLegPositions unlocks.
		/// </summary>
		private void UpdateUIWithSelectedData()
		{
			m_StartRecordingButton.Enabled = false;
			m_StopRecordingButton.Enabled = false;
			m_SaveToDatabaseButton.Enabled = false;
			m_BeaconsTable.Table.LockTable();
			m_LegsTable.Table.LockTable();
			m_AutoStopCheckBox.Enabled = false;
			m_AutoStopCountNumericBox.Enabled = false;

			bool bAtleastOneLegIsActive = false;
			List<DataRowState> changedLegs = GetLegsDifferentToImage();
			if (changedLegs.Count == 0)
			{
				changedLegs = m_LegsTable.Table.GetDataRows();
			}
			foreach (DataRowState legRow in changedLegs)
			{
				if (legRow.Selected)
				{
					bAtleastOneLegIsActive = true;
					RetrieveBeaconPositionsForSelectedLeg(legRow);
				}
				else
				{
					// The wait cursor covers the per-object removal for a deselected leg.
					System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

					List<DataRowState> selectedBeaconRows = m_BeaconsTable.Table.GetSelectedRows();
					foreach (DataRowState beaconRow in selectedBeaconRows)
					{
						SetLegUsedStateInDictionary(beaconRow.ID, legRow.ID, legRow.Selected);
						ScatterPlotUserControl scatterPlotUserControl = GetScatterPlotUserControl(beaconRow.ID);
						if (scatterPlotUserControl != null)
						{
							lock (m_Positions)
							{
								Dictionary<long, LegData> legData = null;
								if (m_Positions.TryGetValue(beaconRow.ID, out legData))
								{
									LegData beaconLegData = null;
									if (legData.TryGetValue(legRow.ID, out beaconLegData))
									{
										scatterPlotUserControl.RemoveAllFixPointsForLeg(beaconLegData.ID);
									}
								}
							}
							scatterPlotUserControl.UpdateStatistics();
						}
						System.Windows.Forms.Cursor.Current = Cursors.Default;
					}
				}
			}
			UpdateLegsImageFromTable();
			if (!bAtleastOneLegIsActive)
			{
				m_StartRecordingButton.Enabled = true;
				m_StopRecordingButton.Enabled = false;
				m_SaveToDatabaseButton.Enabled = false;
				m_AutoStopCheckBox.Enabled = true;
				m_AutoStopCountNumericBox.Enabled = true;
				m_BeaconsTable.Table.UnLockTable();
				m_LegsTable.Table.UnLockTable();
			}
		}

		/// <summary>
		/// Requests from the logger the positions of selected objects with no cached data for this
		/// leg. When the leg's beacon list names the object, the UID logged then is requested
		/// instead of the current one. If everything is cached, plots are refreshed directly.
		/// </summary>
		private void RetrieveBeaconPositionsForSelectedLeg(DataRowState legRow)
		{
			try
			{
				DateTime from = (DateTime)legRow.GetCell("From").GetData();
				DateTime to = (DateTime)legRow.GetCell("To").GetData();
				// A DateTime.MinValue From or To is treated as unreadable and the leg is skipped.
				if (from == DateTime.MinValue || to == DateTime.MinValue)
				{
					WindowsEvent.Log("VerificationToolForm.RetrieveBeaconPositionsForSelectedLeg: Cannot parse DateTime");
				}
				else
				{
					eDataRetrievalMethod method = eDataRetrievalMethod.Full;
					int nTimeOut = 200;
					Dictionary<string, long> beaconRFUIDMap = null;
					if (m_LegToBeaconMap.ContainsKey(from))
					{
						beaconRFUIDMap = m_LegToBeaconMap[from];
					}
					List<DataRowState> selectedBeaconRows = m_BeaconsTable.Table.GetSelectedRows();
					List<PhysicalObjectUID> rfuids = new List<PhysicalObjectUID>(20);
					List<DataItemType> dataItemTypes = new List<DataItemType>() { DataItemType.GridPositionObs };
					foreach (DataRowState beaconRow in selectedBeaconRows)
					{
						long beaconID = beaconRow.ID;
						ReferenceFrameUID rfUID = new ReferenceFrameUID(beaconID);
						long originalOrNewBeaconID = -1;
						if (beaconRFUIDMap != null)
						{
							IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(rfUID);
							if (iRF != null)
							{
								string name = GetMobileObjectName(iRF);
								if (beaconRFUIDMap.ContainsKey(name))
								{
									originalOrNewBeaconID = beaconRFUIDMap[name] ;
								}
							}
						}
						// Objects already cached for this leg are left out of the request.
						if (!LegExistsInDictionary(beaconID, legRow.ID))
						{
							if (originalOrNewBeaconID == -1)
							{
								rfuids.Add(rfUID);
							}
							else
							{
								ReferenceFrameUID rfUIDOriginal = new ReferenceFrameUID(originalOrNewBeaconID);
								rfuids.Add(rfUIDOriginal);
							}
						}
					}
					if (rfuids.Count > 0)
					{
						long legID = legRow.ID;
						// The read is asynchronous with a 200 ms timeout argument; the wait image
						// stays up until the completion callback stops it.
						m_LoggerInterface.Read(dataItemTypes, rfuids, null, null, new ReadDataLimits(new CommonTime(from), new CommonTime(to), eDataTypeRetrieval.Estimates, 1, 1), method, nTimeOut, new BaseSuperDelegate((sender, eaList) => ProcessGridPositionData(sender, eaList, legID)));
						StartAnimatedWaitImage();
					}
					else
					{
						AddRemoveAllSelectedBeaconAndLegPositions();
					}
				}
			}
			catch (Exception excep)
			{
				Ixmebex.Helpers.WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Each logged grid position is mapped back to a current row via GetCurrentBeaconID and
		/// cached under legID, the leg whose read asked for it; when the logger reports completion the
		/// plots are refreshed.
		/// </summary>
		public void ProcessGridPositionData(Object sender, IList<System.EventArgs> eaList, long legID)
		{
			foreach (EventArgs e in eaList)
			{
				try
				{
					ReceivedLoggerDataEventArgs loggerDataEvents = (ReceivedLoggerDataEventArgs)e;
					if (loggerDataEvents.Data != null)
					{
						try
						{
							foreach (ILoggerDataItem ldi in loggerDataEvents.Data)
							{
								IGridPositionObs gridPositionObs = ldi.DataItem as IGridPositionObs;
								if (gridPositionObs != null && (gridPositionObs.FilterUID.Value == 1))
								{
									ReferenceFrameUID uid = gridPositionObs.SourceUID as ReferenceFrameUID;
									if (uid != null)
									{
										long currentID = GetCurrentBeaconID(uid.Value);
										CommonTime ct = ldi.CommonTime;
										AddPositionToDictionary(currentID, legID, ct, gridPositionObs.X, gridPositionObs.Y, gridPositionObs.Z, true);
									}
								}
							}
						}
						catch (Exception excep)
						{
							Ixmebex.Helpers.WindowsEvent.Log(excep);
						}
					}
					if (loggerDataEvents.RetrievalComplete)
					{
						AddRemoveAllSelectedBeaconAndLegPositions();
					}
				}
				catch (Exception excep)
				{
					Ixmebex.Helpers.WindowsEvent.Log(excep);
				}
			}
		}

		/// <summary>
		/// Finds the name any leg's beacon list gave the logged UID, then the row whose tag equals
		/// that name; returns -1 when no row matches, such as for an empty name.
		/// </summary>
		private long GetCurrentBeaconID(long originalBeaconID)
		{
			string name = "";
			foreach (Dictionary<string, long> beaconOfLeg in m_LegToBeaconMap.Values)
			{
				if (beaconOfLeg.ContainsValue(originalBeaconID))
				{
					foreach (KeyValuePair<string, long> nameUID in beaconOfLeg)
					{
						if (nameUID.Value == originalBeaconID)
						{
							name = nameUID.Key;
							break;
						}
					}
				}
				if (!string.IsNullOrEmpty(name))
				{
					break;
				}
			}

			long id = -1;
			foreach (DataRowState dataRowState in m_BeaconsTable.Table.GetDataRows())
			{
				if (dataRowState.Tag != null)
				{
					if (dataRowState.Tag as string == name)
					{
						id = dataRowState.ID;
						break;
					}
				}
			}
			return id;
		}

		/// <summary>
		/// Runs on the UI thread. Stops one wait-image count, replays every selected leg into every
		/// selected object's plot, refreshes the snapshot, unlocks the tables and re-enables Start
		/// and auto stop.
		/// </summary>
		private void AddRemoveAllSelectedBeaconAndLegPositions()
		{
			if (FormHelper.InvokeRequired(this))
			{
				FormHelper.BeginInvoke(this, new System.Action(AddRemoveAllSelectedBeaconAndLegPositions));
				return;
			}
			StopAnimatedWaitImage();
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			List<DataRowState> selectedLegRows = m_LegsTable.Table.GetSelectedRows();
			List<DataRowState> selectedBeaconRows = m_BeaconsTable.Table.GetSelectedRows();
			foreach (DataRowState legRow in selectedLegRows)
			{
				foreach (DataRowState beaconRow in selectedBeaconRows)
				{
					AddRemovePositions(beaconRow, legRow);
				}
			}
			UpdateLegsImageFromTable();
			m_BeaconsTable.Table.UnLockTable();
			m_LegsTable.Table.UnLockTable();
			m_StartRecordingButton.Enabled = true;
			m_StopRecordingButton.Enabled = false;
			m_SaveToDatabaseButton.Enabled = false;
			m_AutoStopCheckBox.Enabled = true;
			m_AutoStopCountNumericBox.Enabled = true;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// For a selected object row, marks the cached leg as in use according to the leg row's
		/// selection and either redraws that leg's fixes or clears them, then refreshes statistics
		/// and zooms. Removing before re-adding keeps a leg from being plotted twice.
		/// </summary>
		private void AddRemovePositions(DataRowState beaconRow, DataRowState legRow)
		{
			try
			{
				if (beaconRow.Selected)
				{
					SetLegUsedStateInDictionary(beaconRow.ID, legRow.ID, legRow.Selected);
					ScatterPlotUserControl scatterPlotUserControl = GetScatterPlotUserControl(beaconRow.ID);
					if (scatterPlotUserControl != null)
					{
						lock (m_Positions)
						{
							Dictionary<long, LegData> legData = null;
							if (m_Positions.TryGetValue(beaconRow.ID, out legData))
							{
								LegData beaconLegData = null;
								if (legData.TryGetValue(legRow.ID, out beaconLegData))
								{
									if (beaconLegData.IsUsed)
									{
										scatterPlotUserControl.RemoveAllFixPointsForLeg(beaconLegData.ID);
										foreach (FixPoint fp in beaconLegData.Positions)
										{
											scatterPlotUserControl.AddFixPoint(fp);
										}
									}
									else
									{
										scatterPlotUserControl.RemoveAllFixPointsForLeg(beaconLegData.ID);
									}
								}
							}
						}
						scatterPlotUserControl.UpdateStatistics();
						scatterPlotUserControl.ZoomToFit();
					}
				}
			}
			catch (Exception e)
			{
				Ixmebex.Helpers.WindowsEvent.Log(e);
			}
		}

		#endregion

		private void m_AutoStopCheckBox_CheckedChanged(object sender, EventArgs e)
		{
		
		}

		#region Designer

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Designer layout; the tab page and scatter plot created here are removed again by the
		/// constructor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VerificationToolForm));
			this.m_StopRecordingButton = new Ixmebex.UIControls.StandardButton();
			this.m_StartRecordingButton = new Ixmebex.UIControls.StandardButton();
			this.m_SaveToDatabaseButton = new Ixmebex.UIControls.StandardButton();
			this.m_CollectedLegsGroupBox = new Ixmebex.UIControls.StandardGroupBox();
			this.m_ReadingDataLabel = new System.Windows.Forms.Label();
			this.m_AnimatedWaitImage = new Ixmebex.UIControls.AnimatedImage();
			this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
			this.standardGroupBox2 = new Ixmebex.UIControls.StandardGroupBox();
			this.m_AutoStopCountNumericBox = new Ixmebex.UIControls.NumericBox();
			this.m_ErrorReasonsTextBox = new Ixmebex.UIControls.StandardTextBox();
			this.m_AutoStopCheckBox = new Ixmebex.UIControls.StandardCheckBox();
			this.m_ErrorLabel = new System.Windows.Forms.Label();
			this.m_BeaconsGroupBox = new Ixmebex.UIControls.StandardGroupBox();
			this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
			this.m_CreateReportButton = new Ixmebex.UIControls.StandardButton();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.m_ExportToCSVButton = new Ixmebex.UIControls.StandardButton();
			this.scatterPlotUserControl1 = new ScatterPlotUserControl();
			this.roundedTabDrawer1 = new Ixmebex.UIControls.RoundedTabDrawer();
			this.tabPage1 = new Ixmebex.UIControls.NavTabPage();
			this.m_TabControl = new Ixmebex.UIControls.NavTabControl();
			this.m_exportWarningLabel = new Ixmebex.UIControls.StandardLabel();
			this.m_CollectedLegsGroupBox.SuspendLayout();
			this.standardGroupBox2.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.m_TabControl.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_StopRecordingButton
			// 
			this.m_StopRecordingButton.BackColor = System.Drawing.Color.Transparent;
			this.m_StopRecordingButton.BorderWidth = 2;
			this.m_StopRecordingButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_StopRecordingButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_StopRecordingButton.Checked = false;
			this.m_StopRecordingButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_StopRecordingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_StopRecordingButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_StopRecordingButton.HideImageWhenDisabled = false;
			this.m_StopRecordingButton.HorizontalImageOverlapWithText = 0;
			this.m_StopRecordingButton.Image = ((System.Drawing.Image)(resources.GetObject("m_StopRecordingButton.Image")));
			this.m_StopRecordingButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StopRecordingButton.InsideBorderMargin = 2;
			this.m_StopRecordingButton.Label = "Stop";
			this.m_StopRecordingButton.Location = new System.Drawing.Point(104, 18);
			this.m_StopRecordingButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_StopRecordingButton.Name = "m_StopRecordingButton";
			this.m_StopRecordingButton.OrangeLook = false;
			this.m_StopRecordingButton.PressShift = 2;
			this.m_StopRecordingButton.Size = new System.Drawing.Size(80, 40);
			this.m_StopRecordingButton.TabIndex = 31;
			this.m_StopRecordingButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StopRecordingButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_StopRecordingButton.Toggle = false;
			this.m_StopRecordingButton.UseButtonPressedBorderColour = true;
			this.m_StopRecordingButton.VerticalTextShift = 0;
			// 
			// m_StartRecordingButton
			// 
			this.m_StartRecordingButton.BackColor = System.Drawing.Color.Transparent;
			this.m_StartRecordingButton.BorderWidth = 2;
			this.m_StartRecordingButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_StartRecordingButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_StartRecordingButton.Checked = false;
			this.m_StartRecordingButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_StartRecordingButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_StartRecordingButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_StartRecordingButton.HideImageWhenDisabled = false;
			this.m_StartRecordingButton.HorizontalImageOverlapWithText = 0;
			this.m_StartRecordingButton.Image = ((System.Drawing.Image)(resources.GetObject("m_StartRecordingButton.Image")));
			this.m_StartRecordingButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StartRecordingButton.InsideBorderMargin = 2;
			this.m_StartRecordingButton.Label = "Start";
			this.m_StartRecordingButton.Location = new System.Drawing.Point(13, 19);
			this.m_StartRecordingButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_StartRecordingButton.Name = "m_StartRecordingButton";
			this.m_StartRecordingButton.OrangeLook = false;
			this.m_StartRecordingButton.PressShift = 2;
			this.m_StartRecordingButton.Size = new System.Drawing.Size(80, 40);
			this.m_StartRecordingButton.TabIndex = 32;
			this.m_StartRecordingButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_StartRecordingButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_StartRecordingButton.Toggle = false;
			this.m_StartRecordingButton.UseButtonPressedBorderColour = true;
			this.m_StartRecordingButton.VerticalTextShift = 0;
			// 
			// m_SaveToDatabaseButton
			// 
			this.m_SaveToDatabaseButton.BackColor = System.Drawing.Color.Transparent;
			this.m_SaveToDatabaseButton.BorderWidth = 2;
			this.m_SaveToDatabaseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_SaveToDatabaseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_SaveToDatabaseButton.Checked = false;
			this.m_SaveToDatabaseButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_SaveToDatabaseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_SaveToDatabaseButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_SaveToDatabaseButton.HideImageWhenDisabled = false;
			this.m_SaveToDatabaseButton.HorizontalImageOverlapWithText = 0;
			this.m_SaveToDatabaseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_SaveToDatabaseButton.Image")));
			this.m_SaveToDatabaseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SaveToDatabaseButton.InsideBorderMargin = 2;
			this.m_SaveToDatabaseButton.Label = "Save";
			this.m_SaveToDatabaseButton.Location = new System.Drawing.Point(195, 18);
			this.m_SaveToDatabaseButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_SaveToDatabaseButton.Name = "m_SaveToDatabaseButton";
			this.m_SaveToDatabaseButton.OrangeLook = false;
			this.m_SaveToDatabaseButton.PressShift = 2;
			this.m_SaveToDatabaseButton.Size = new System.Drawing.Size(80, 40);
			this.m_SaveToDatabaseButton.TabIndex = 33;
			this.m_SaveToDatabaseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_SaveToDatabaseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_SaveToDatabaseButton.Toggle = false;
			this.m_SaveToDatabaseButton.UseButtonPressedBorderColour = true;
			this.m_SaveToDatabaseButton.VerticalTextShift = 0;
			// 
			// m_CollectedLegsGroupBox
			// 
			this.m_CollectedLegsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.m_CollectedLegsGroupBox.BackColor = System.Drawing.Color.Black;
			this.m_CollectedLegsGroupBox.Controls.Add(this.m_ReadingDataLabel);
			this.m_CollectedLegsGroupBox.Controls.Add(this.m_AnimatedWaitImage);
			this.m_CollectedLegsGroupBox.Controls.Add(this.elementHost1);
			this.m_CollectedLegsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CollectedLegsGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CollectedLegsGroupBox.Location = new System.Drawing.Point(12, 384);
			this.m_CollectedLegsGroupBox.Name = "m_CollectedLegsGroupBox";
			this.m_CollectedLegsGroupBox.Size = new System.Drawing.Size(487, 371);
			this.m_CollectedLegsGroupBox.TabIndex = 39;
			this.m_CollectedLegsGroupBox.TabStop = false;
			this.m_CollectedLegsGroupBox.Text = "Collected Legs";
			// 
			// m_ReadingDataLabel
			// 
			this.m_ReadingDataLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_ReadingDataLabel.BackColor = System.Drawing.Color.Black;
			this.m_ReadingDataLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ReadingDataLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ReadingDataLabel.Location = new System.Drawing.Point(76, 310);
			this.m_ReadingDataLabel.Name = "m_ReadingDataLabel";
			this.m_ReadingDataLabel.Size = new System.Drawing.Size(132, 52);
			this.m_ReadingDataLabel.TabIndex = 20;
			this.m_ReadingDataLabel.Text = "Reading Leg Data...";
			// 
			// m_AnimatedWaitImage
			// 
			this.m_AnimatedWaitImage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_AnimatedWaitImage.BackColor = System.Drawing.Color.Transparent;
			this.m_AnimatedWaitImage.ImageList = null;
			this.m_AnimatedWaitImage.Location = new System.Drawing.Point(6, 302);
			this.m_AnimatedWaitImage.Looping = true;
			this.m_AnimatedWaitImage.Name = "m_AnimatedWaitImage";
			this.m_AnimatedWaitImage.Size = new System.Drawing.Size(64, 63);
			this.m_AnimatedWaitImage.TabIndex = 21;
			this.m_AnimatedWaitImage.TimerInterval = 200;
			// 
			// elementHost1
			// 
			this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
			this.elementHost1.Location = new System.Drawing.Point(6, 20);
			this.elementHost1.Name = "elementHost1";
			this.elementHost1.Size = new System.Drawing.Size(475, 276);
			this.elementHost1.TabIndex = 0;
			this.elementHost1.Text = "elementHost1";
			this.elementHost1.Child = null;
			// 
			// standardGroupBox2
			// 
			this.standardGroupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.standardGroupBox2.BackColor = System.Drawing.Color.Black;
			this.standardGroupBox2.Controls.Add(this.m_AutoStopCountNumericBox);
			this.standardGroupBox2.Controls.Add(this.m_ErrorReasonsTextBox);
			this.standardGroupBox2.Controls.Add(this.m_StartRecordingButton);
			this.standardGroupBox2.Controls.Add(this.m_AutoStopCheckBox);
			this.standardGroupBox2.Controls.Add(this.m_ErrorLabel);
			this.standardGroupBox2.Controls.Add(this.m_SaveToDatabaseButton);
			this.standardGroupBox2.Controls.Add(this.m_StopRecordingButton);
			this.standardGroupBox2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.standardGroupBox2.ForeColor = System.Drawing.Color.SteelBlue;
			this.standardGroupBox2.Location = new System.Drawing.Point(12, 761);
			this.standardGroupBox2.Name = "standardGroupBox2";
			this.standardGroupBox2.Size = new System.Drawing.Size(977, 95);
			this.standardGroupBox2.TabIndex = 40;
			this.standardGroupBox2.TabStop = false;
			this.standardGroupBox2.Text = "Data Collection";
			// 
			// m_AutoStopCountNumericBox
			// 
			this.m_AutoStopCountNumericBox.AllowNegative = true;
			this.m_AutoStopCountNumericBox.BackColor = System.Drawing.Color.Black;
			this.m_AutoStopCountNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_AutoStopCountNumericBox.DecimalPlaces = 0u;
			this.m_AutoStopCountNumericBox.FireUACChangeEventOnUpdate = false;
			this.m_AutoStopCountNumericBox.Font = new System.Drawing.Font("Arial", 12F);
			this.m_AutoStopCountNumericBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_AutoStopCountNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
			this.m_AutoStopCountNumericBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_AutoStopCountNumericBox.HighlightOnUserModify = false;
			this.m_AutoStopCountNumericBox.Increment = 1D;
			this.m_AutoStopCountNumericBox.InvalidValue = "";
			this.m_AutoStopCountNumericBox.Location = new System.Drawing.Point(201, 65);
			this.m_AutoStopCountNumericBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_AutoStopCountNumericBox.MaxValue = 10000D;
			this.m_AutoStopCountNumericBox.MinValue = 1D;
			this.m_AutoStopCountNumericBox.Name = "m_AutoStopCountNumericBox";
			this.m_AutoStopCountNumericBox.Size = new System.Drawing.Size(74, 26);
			this.m_AutoStopCountNumericBox.TabIndex = 44;
			this.m_AutoStopCountNumericBox.TabStop = false;
			this.m_AutoStopCountNumericBox.Text = "200";
			this.m_AutoStopCountNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.m_AutoStopCountNumericBox.UnitType = Ixmebex.UIControls.UnitType.None;
			this.m_AutoStopCountNumericBox.UnitValue = Ixmebex.UIControls.UnitValue.None;
			this.m_AutoStopCountNumericBox.UserModified = false;
			this.m_AutoStopCountNumericBox.Valid = true;
			this.m_AutoStopCountNumericBox.Value = 200D;
			this.m_AutoStopCountNumericBox.WordWrap = false;
			// 
			// m_ErrorReasonsTextBox
			// 
			this.m_ErrorReasonsTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ErrorReasonsTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.m_ErrorReasonsTextBox.BackColor = System.Drawing.Color.Black;
			this.m_ErrorReasonsTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_ErrorReasonsTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ErrorReasonsTextBox.ForeColor = System.Drawing.Color.LightBlue;
			this.m_ErrorReasonsTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
			this.m_ErrorReasonsTextBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_ErrorReasonsTextBox.HighlightOnUserModify = false;
			this.m_ErrorReasonsTextBox.Location = new System.Drawing.Point(497, 19);
			this.m_ErrorReasonsTextBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_ErrorReasonsTextBox.Multiline = true;
			this.m_ErrorReasonsTextBox.MultilineSupportsEnter = false;
			this.m_ErrorReasonsTextBox.Name = "m_ErrorReasonsTextBox";
			this.m_ErrorReasonsTextBox.ReadOnly = true;
			this.m_ErrorReasonsTextBox.Size = new System.Drawing.Size(472, 68);
			this.m_ErrorReasonsTextBox.TabIndex = 22;
			this.m_ErrorReasonsTextBox.Text = "Reasons go here";
			this.m_ErrorReasonsTextBox.UserModified = false;
			// 
			// m_AutoStopCheckBox
			// 
			this.m_AutoStopCheckBox.AutoSize = true;
			this.m_AutoStopCheckBox.BackColor = System.Drawing.Color.Black;
			this.m_AutoStopCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_AutoStopCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_AutoStopCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
			this.m_AutoStopCheckBox.HighlightForeColor = System.Drawing.Color.Black;
			this.m_AutoStopCheckBox.HighlightOnUserModify = false;
			this.m_AutoStopCheckBox.Location = new System.Drawing.Point(13, 67);
			this.m_AutoStopCheckBox.Margin = new System.Windows.Forms.Padding(5);
			this.m_AutoStopCheckBox.Name = "m_AutoStopCheckBox";
			this.m_AutoStopCheckBox.Size = new System.Drawing.Size(184, 20);
			this.m_AutoStopCheckBox.TabIndex = 42;
			this.m_AutoStopCheckBox.Text = "Stop when fix count reaches:";
			this.m_AutoStopCheckBox.UserModified = false;
			this.m_AutoStopCheckBox.UseVisualStyleBackColor = false;
			this.m_AutoStopCheckBox.CheckedChanged += new System.EventHandler(this.m_AutoStopCheckBox_CheckedChanged);
			// 
			// m_ErrorLabel
			// 
			this.m_ErrorLabel.BackColor = System.Drawing.Color.Black;
			this.m_ErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ErrorLabel.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ErrorLabel.Location = new System.Drawing.Point(324, 21);
			this.m_ErrorLabel.Name = "m_ErrorLabel";
			this.m_ErrorLabel.Size = new System.Drawing.Size(165, 35);
			this.m_ErrorLabel.TabIndex = 20;
			this.m_ErrorLabel.Text = "Cannot collect data because:";
			// 
			// m_BeaconsGroupBox
			// 
			this.m_BeaconsGroupBox.BackColor = System.Drawing.Color.Black;
			this.m_BeaconsGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_BeaconsGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_BeaconsGroupBox.Location = new System.Drawing.Point(12, 12);
			this.m_BeaconsGroupBox.Name = "m_BeaconsGroupBox";
			this.m_BeaconsGroupBox.Size = new System.Drawing.Size(487, 366);
			this.m_BeaconsGroupBox.TabIndex = 39;
			this.m_BeaconsGroupBox.TabStop = false;
			this.m_BeaconsGroupBox.Text = "Mobiles";
			// 
			// m_CloseButton
			// 
			this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CloseButton.BorderWidth = 2;
			this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_CloseButton.Checked = false;
			this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CloseButton.HideImageWhenDisabled = false;
			this.m_CloseButton.HorizontalImageOverlapWithText = 0;
			this.m_CloseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CloseButton.Image")));
			this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CloseButton.InsideBorderMargin = 2;
			this.m_CloseButton.Label = "Close";
			this.m_CloseButton.Location = new System.Drawing.Point(1174, 794);
			this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CloseButton.Name = "m_CloseButton";
			this.m_CloseButton.OrangeLook = false;
			this.m_CloseButton.PressShift = 2;
			this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
			this.m_CloseButton.TabIndex = 2;
			this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CloseButton.Toggle = false;
			this.m_CloseButton.UseButtonPressedBorderColour = true;
			this.m_CloseButton.VerticalTextShift = 0;
			this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
			// 
			// m_CreateReportButton
			// 
			this.m_CreateReportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CreateReportButton.BackColor = System.Drawing.Color.Transparent;
			this.m_CreateReportButton.BorderWidth = 2;
			this.m_CreateReportButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_CreateReportButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_CreateReportButton.Checked = false;
			this.m_CreateReportButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_CreateReportButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_CreateReportButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_CreateReportButton.HideImageWhenDisabled = false;
			this.m_CreateReportButton.HorizontalImageOverlapWithText = 0;
			this.m_CreateReportButton.Image = null;
			this.m_CreateReportButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CreateReportButton.InsideBorderMargin = 2;
			this.m_CreateReportButton.Label = "Create Report";
			this.m_CreateReportButton.Location = new System.Drawing.Point(1092, 794);
			this.m_CreateReportButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_CreateReportButton.Name = "m_CreateReportButton";
			this.m_CreateReportButton.OrangeLook = false;
			this.m_CreateReportButton.PressShift = 2;
			this.m_CreateReportButton.Size = new System.Drawing.Size(80, 60);
			this.m_CreateReportButton.TabIndex = 27;
			this.m_CreateReportButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_CreateReportButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_CreateReportButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_CreateReportButton, "Create report for selected beacons/legs");
			this.m_CreateReportButton.UseButtonPressedBorderColour = true;
			this.m_CreateReportButton.VerticalTextShift = 0;
			// 
			// m_ExportToCSVButton
			// 
			this.m_ExportToCSVButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ExportToCSVButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ExportToCSVButton.BorderWidth = 2;
			this.m_ExportToCSVButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
			this.m_ExportToCSVButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
			this.m_ExportToCSVButton.Checked = false;
			this.m_ExportToCSVButton.DialogResult = System.Windows.Forms.DialogResult.None;
			this.m_ExportToCSVButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_ExportToCSVButton.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_ExportToCSVButton.HideImageWhenDisabled = false;
			this.m_ExportToCSVButton.HorizontalImageOverlapWithText = 0;
			this.m_ExportToCSVButton.Image = null;
			this.m_ExportToCSVButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ExportToCSVButton.InsideBorderMargin = 2;
			this.m_ExportToCSVButton.Label = "Export to CSV";
			this.m_ExportToCSVButton.Location = new System.Drawing.Point(1010, 794);
			this.m_ExportToCSVButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_ExportToCSVButton.Name = "m_ExportToCSVButton";
			this.m_ExportToCSVButton.OrangeLook = false;
			this.m_ExportToCSVButton.PressShift = 2;
			this.m_ExportToCSVButton.Size = new System.Drawing.Size(80, 60);
			this.m_ExportToCSVButton.TabIndex = 27;
			this.m_ExportToCSVButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ExportToCSVButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ExportToCSVButton.Toggle = false;
			this.toolTip1.SetToolTip(this.m_ExportToCSVButton, "Export selected beacons/legs data to CSV file");
			this.m_ExportToCSVButton.UseButtonPressedBorderColour = true;
			this.m_ExportToCSVButton.VerticalTextShift = 0;
			this.m_ExportToCSVButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_ExportToCSVButton_Click);
			// 
			// scatterPlotUserControl1
			// 
			this.scatterPlotUserControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.scatterPlotUserControl1.AveragePosition = null;
			this.scatterPlotUserControl1.BackColor = System.Drawing.Color.Black;
			this.scatterPlotUserControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.scatterPlotUserControl1.Location = new System.Drawing.Point(0, 0);
			this.scatterPlotUserControl1.Margin = new System.Windows.Forms.Padding(0);
			this.scatterPlotUserControl1.MinimumSize = new System.Drawing.Size(560, 650);
			this.scatterPlotUserControl1.Name = "scatterPlotUserControl1";
			this.scatterPlotUserControl1.OneDRMS_PercentOfDepth = 0D;
			this.scatterPlotUserControl1.OneDRMS_Units = 0D;
			this.scatterPlotUserControl1.PercentOutsideProximityThreshold = 50;
			this.scatterPlotUserControl1.Rejected = 0;
			this.scatterPlotUserControl1.Size = new System.Drawing.Size(1478, 1409);
			this.scatterPlotUserControl1.TabIndex = 0;
			this.scatterPlotUserControl1.TwoDRMS_PercentOfDepth = 0D;
			this.scatterPlotUserControl1.TwoDRMS_Units = 0D;
			this.scatterPlotUserControl1.Used = 0;
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.scatterPlotUserControl1);
			this.tabPage1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabPage1.ImageIndex = -1;
			this.tabPage1.Location = new System.Drawing.Point(4, 33);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(739, 706);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "tabPage1";
			// 
			// m_TabControl
			// 
			this.m_TabControl.ActiveColor = System.Drawing.Color.Black;
			this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.m_TabControl.BackColor = System.Drawing.Color.Black;
			this.m_TabControl.BorderColor = System.Drawing.Color.Black;
			this.m_TabControl.Controls.Add(this.tabPage1);
			this.m_TabControl.ForeColor = System.Drawing.Color.SteelBlue;
			this.m_TabControl.HighlightColor = System.Drawing.Color.DarkGray;
			this.m_TabControl.ImageIndex = -1;
			this.m_TabControl.ImageList = null;
			this.m_TabControl.InactiveColor = System.Drawing.Color.Black;
			this.m_TabControl.Location = new System.Drawing.Point(505, 12);
			this.m_TabControl.Name = "m_TabControl";
			this.m_TabControl.ScrollButtonStyle = Ixmebex.UIControls.NavScrollButtonStyle.Auto;
			this.m_TabControl.SelectedIndex = 0;
			this.m_TabControl.SelectedTab = this.tabPage1;
			this.m_TabControl.ShadowColor = System.Drawing.Color.FromArgb(62, 62, 62);
			this.m_TabControl.Size = new System.Drawing.Size(747, 743);
			this.m_TabControl.TabDock = System.Windows.Forms.DockStyle.Top;
			this.m_TabControl.TabDrawer = this.roundedTabDrawer1;
			this.m_TabControl.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_TabControl.TabIndex = 41;
			this.m_TabControl.Text = "VerificationTabControl";
			// 
			// m_exportWarningLabel
			// 
			this.m_exportWarningLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_exportWarningLabel.AutoSize = true;
			this.m_exportWarningLabel.BackColor = System.Drawing.Color.Black;
			this.m_exportWarningLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
			this.m_exportWarningLabel.ForeColor = System.Drawing.Color.Orange;
			this.m_exportWarningLabel.Location = new System.Drawing.Point(1007, 758);
			this.m_exportWarningLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 3);
			this.m_exportWarningLabel.Name = "m_exportWarningLabel";
			this.m_exportWarningLabel.Size = new System.Drawing.Size(238, 30);
			this.m_exportWarningLabel.TabIndex = 42;
			this.m_exportWarningLabel.Text = "Select at least one beacon and data leg to \r\nexport to CSV or to create a report";
			this.m_exportWarningLabel.Visible = false;
			// 
			// VerificationToolForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(1264, 864);
			this.Controls.Add(this.m_exportWarningLabel);
			this.Controls.Add(this.standardGroupBox2);
			this.Controls.Add(this.m_TabControl);
			this.Controls.Add(this.m_CollectedLegsGroupBox);
			this.Controls.Add(this.m_CloseButton);
			this.Controls.Add(this.m_BeaconsGroupBox);
			this.Controls.Add(this.m_ExportToCSVButton);
			this.Controls.Add(this.m_CreateReportButton);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(1280, 870);
			this.Name = "VerificationToolForm";
			this.Text = "Average Fix Tool";
			this.m_CollectedLegsGroupBox.ResumeLayout(false);
			this.standardGroupBox2.ResumeLayout(false);
			this.standardGroupBox2.PerformLayout();
			this.tabPage1.ResumeLayout(false);
			this.m_TabControl.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
	}
}
