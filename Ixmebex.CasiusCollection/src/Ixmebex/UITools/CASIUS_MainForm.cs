/*
 * Runs the main window of the calibration tool. At construction it picks an output folder and a
 * processing version, and it reacts to reference-frame, range and device-status events. It allows
 * recording only when the device-status checks pass, and it drives a multi-phase export. Events
 * that arrive off the UI thread are re-posted to it through FormHelper.BeginInvoke before any
 * control is touched. The processing version stays 5 unless settings prefer 6, the OS is Windows 7
 * or later and the native licence query reports the needed product flag. Export runs as a chain of
 * phases advanced by ExportPhaseCompleteEventHandler, alternating between the UI thread and
 * background threads.
 */
namespace Ixmebex.UITools
{
	using Ixmebex.Casius;
	using Ixmebex.DeviceManager.Interface;
	using Ixmebex.DeviceManager.TransceiverInterface;
	using Ixmebex.EventModel;
	using Ixmebex.Generic.DataTypes.Primitives;
	using Ixmebex.Helpers;
	using Ixmebex.INS.Interface;
	using Ixmebex.NLogger;
	using Ixmebex.NLogger.Helper;
	using Ixmebex.NReferenceFrame;
	using Ixmebex.NTracker;
	using Ixmebex.SystemManager;
	using Ixmebex.Time;
	using Ixmebex.TrackerObservations;
	using Ixmebex.UI;
	using Ixmebex.UI.Helpers;
	using Ixmebex.UID;
	using Ixmebex.UIControls;
	using Ixmebex.UIControls.Properties;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Runtime.InteropServices;
	using System.Threading;
	using System.Windows.Forms;

	public partial class CASIUS_MainForm : BaseForm
	{

		#region DLL IMPORTS
		/// <summary>
		/// The method to create a handle to the class
		/// </summary>
		/// <returns>IntPtr handle </returns>
		[DllImport("DDS", CharSet = CharSet.Ansi, EntryPoint = "CreateDDSClass")]
		public static extern IntPtr CreateDDSClass();

		/// <summary>
		/// The method to dispose the handle to the class
		/// </summary>
		[DllImport("DDS", CharSet = CharSet.Ansi, EntryPoint = "DisposeDDSClass")]
		public static extern void DisposeDDSClass(IntPtr pObject);

		/// <summary>
		/// The method to call to make the class query the dongle
		/// </summary>
		/// <param name="pObject">The handle to the class</param>
		/// <param name="pt">The map type to get</param>
		/// <param name="nInstance">The instance of this map to get</param>
		/// <param name="bCheckUpdate">Looks for an update that needs 
		/// to be applied</param>
		/// <param name="bForceUpdate">Forces an update of the dongle.</param>
		/// <returns> returns an IntPtr to a struct called ProductInfo
		/// which has a structure within it called SimpleProduct. 
		/// If the return value is IntPtr.Zero then there was an error 
		/// querying the
		/// dongle or there is no such map.</returns>
		[DllImport("DDS", CharSet = CharSet.Ansi, EntryPoint = "CallGetProduct")]
		public static extern IntPtr CallGetProduct(IntPtr pObject,
			eProductMapType pt, int nInstance, bool bCheckUpdate, bool bForceUpdate);

		#endregion

		#region Private fields

		
		/// <summary>
		/// Captured once, when the form is built, from the display units current at that moment;
		/// later unit changes do not update it.
		/// </summary>
		private UnitValue m_DistanceUnitsUsedDuringCASIUSExport = DisplayUnits.CurrentDistanceUnits;
		/// <summary>
		/// Native handle from CreateDDSClass; it stays IntPtr.Zero unless the constructor takes the
		/// version-6 path, and Dispose releases it only when it is non-zero.
		/// </summary>
		private IntPtr m_IntPtrDongleV2;

		/// <summary>
		/// Set in the constructor, either from the settings file or from a fixed folder under the
		/// public folder when no settings are available.
		/// </summary>
		private string OUTPUT_PATH = String.Empty;
		

		private string m_DateTimeFormat = "dd MMM, HH:mm:ss";

		private bool m_bCanStartRecording = true;
		private bool m_bCalibrationSessionActive = false;

		/// <summary>
		/// Starts unsignalled; any wait on it blocks until it is set.
		/// </summary>
		private ManualResetEvent m_CasiusDataRetrievalCompleteEvent = new ManualResetEvent(false);

		private global::CASIUS.MainForm m_CasiusProcessingForm = null;
		private CASIUS6.MainWindow m_Casius6ProcessingForm = null;

		/// <summary>
		/// Starts as the widest possible range, from CommonTime.MinValue to CommonTime.MaxValue.
		/// </summary>
		private IFromToDateTime m_LoggedDataDateTimeRange = new FromToDateTime(CommonTime.MinValue, CommonTime.MaxValue, "");
		private List<IFromToDateTime> m_FromToDateTimePairs = new List<IFromToDateTime>();
		/// <summary>
		/// Both start and end times begin at MinValue.
		/// </summary>
		private CommonTime m_StartDateTime = CommonTime.MinValue;
		private CommonTime m_EndDateTime = CommonTime.MinValue;

		private bool m_bRecording;
		private bool m_bCasiusDataExported;

		private PhysicalObjectUID m_CASIUS_SourceUID;
		private AssociationUID m_CASIUS_CalibrationUID;

		private string m_sErrorMsg = String.Empty;

		// NLogger internal components
		private ILogger m_LoggerInterface = null;

		private IEventManager m_EventManager = null;
		private IDeviceProvider m_DeviceProvider = null;
		private IReferenceFrameManager m_ReferenceFrameManager = null;
		private ITracker m_TrackerInterface = null;
		private IObservationManager m_ObservationManager = null;
		private ITimeProvider m_TimeProvider = null;

		private NavDeviceStatusPanel m_NavDeviceStatusPanel;

		private IJobFileManager m_JobFileManager = null;

		private IMainUIHost m_MainUIHost = null;
		private IUserTransactionLog m_UserTransactionLog = null;

		/// <summary>
		/// Current step of the export chain; ExportPhaseCompleteEventHandler moves it 1 to 5 and
		/// then to 0, and m_ProcessButton_Click resets it to 1.
		/// </summary>
		int m_ExportPhase = 1;

		// Events
		public delegate void ExportPhaseCompleteDelegate();
		private event ExportPhaseCompleteDelegate ExportPhaseCompleteEvent;

		ManualResetEvent m_CasiusArchiveCompleteEvent = new ManualResetEvent(false);
		string m_sArchiveFilename = String.Empty;
		/// <summary>
		/// Archive step counter, starting at 1 like the export counter.
		/// </summary>
		int m_ArchivePhase = 1;

		public delegate void ArchivePhaseCompleteDelegate();
		private event ArchivePhaseCompleteDelegate ArchivePhaseCompleteEvent;

		DeviceUID m_TcvrUID = null;
		DeviceUID m_BeaconUID = null;
		DeviceUID m_GpsUID = null;
		DeviceUID m_HeadingUID = null;
		DeviceUID m_AttitudeUID = null;

		List<IFromToDateTime> m_FromToPairs = new List<IFromToDateTime>();

		private CasiusExport m_Export = null;
		/// <summary>
		/// Processing version in use; it stays 5 unless the constructor confirms all the conditions
		/// for version 6.
		/// </summary>
		int m_CasiusVersion = 5;
		bool m_bAllDeviceAvailable = false;
		bool m_bExportTheCasiusData = false;
		bool m_bArchiveTheCasiusData = false;
		bool m_bArchiveCasiusDataSuccess = false;
		private bool m_bOverwriteExistingArchive = false;

		// Range count dictionary
		private Dictionary<DeviceUID, Dictionary<DeviceUID, int>> m_RangeCounts = new Dictionary<DeviceUID, Dictionary<DeviceUID, int>>();

		// Form controls
		private System.ComponentModel.IContainer components;
		private StandardButton m_StartRecordingButton;
		private StandardButton m_CloseButton;
		private PictureBox m_CASIUSLogo2;
		private Label m_ErrorLabel;
		private StandardGroupBox m_CASIUSStatusGroupBox;
		private ToolTip toolTip1;
		protected StandardTextBox m_ErrorReasonsTextBox;
		private TableLayoutPanelWithBorder m_BeaconsTable;
		private StandardLabel m_NameLabel;
		private StandardLabel m_LegCountLabel;
		private StandardButton m_SaveToDatabaseButton;
		private NavTabControl m_CASIUSTabControl;
		private NavTabPage m_CASIUSDataCollectionTabPage;
		private NavTabPage m_CollectedLegDataTabPage;
		private PictureBox m_CASIUSLogo1;
		private RoundedTabDrawer m_RoundedTabRenderer;
		private TableLayoutPanelWithBorder m_CollectedDataLegsTable;
		private StandardLabel standardLabel3;
		private StandardLabel standardLabel4;
		private StandardLabel standardLabel5;
		private StandardLabel standardLabel1;
		private StandardLabel standardLabel2;
		private NumericBox m_NumberOfLegsNumericBox;
		private StandardLabel standardLabel6;
		private StandardButton m_StopRecordingButton;
		private StandardLabel standardLabel7;
		private StandardLabel standardLabel8;
		private StandardGroupBox standardGroupBox2;
		protected StandardTextBox standardTextBox1;
		private Label label1;
		private StandardButton simpleButton1;
		private StandardButton simpleButton2;
		private StandardButton simpleButton3;
		private StandardGroupBox standardGroupBox1;
		private TransceiversComboControl m_TransceiverCombo;
		private Label m_BeaconLabel;
		private BeaconsCombo m_BeaconCombo;
		private Label m_GPSLabel;
		private GPSComboControl m_GPSCombo;
		private Label m_TransceiverLabel;
		private StandardButton m_ProcessButton;
		private StandardLabel m_OutputFileLabel;
		private StandardTextBox m_OutputDirectoryTextBox;
		private StandardButton m_SelectNoneButton;
		private StandardButton m_SelectAllButton;
		private StandardLabel standardLabel9;
		private Label label3;
		private AttitudeComboControl m_AttitudeCombo;
		private Label label2;
		private HeadingComboControl m_HeadingCombo;
		private NumericBox m_AutoStopCountNumericBox;
		private StandardLabel standardLabel10;
		private StandardCheckBox m_AutoStopCheckBox;
		private StandardButton m_ArchiveButton;
		#endregion

		#region Constructors

		/// <summary>
		/// Leaves every action button disabled; the device-status handler later calls
		/// UpdateRecordingButtonStates once the inputs have been checked.
		/// </summary>
		public CASIUS_MainForm()
			: base()
		{
			InitializeComponent();

			// Only set the beacon combo to have a blank option
			m_BeaconCombo.DontSelectDefault();

			m_StartRecordingButton.Image = ImageProvider.GetStartRecordingImage();
			m_StopRecordingButton.Image = ImageProvider.GetStopRecordingImage();
			m_SaveToDatabaseButton.Image = ImageProvider.GetSaveToDatabaseImage();
			m_ProcessButton.Image = ImageProvider.GetExportImage();
			m_CloseButton.Image = ImageProvider.GetCloseImage();

			m_CASIUSLogo1.Image = ImageProvider.GetCasiusLogoImage();
			m_CASIUSLogo2.Image = ImageProvider.GetCasiusLogoImage();

			// Starts the leg counter at zero, with recording allowed until the first status check
			// says otherwise.
			m_NumberOfLegsNumericBox.SetValue(0);
			m_bCanStartRecording = true;

			m_ErrorReasonsTextBox.Text = String.Empty;
			m_ErrorReasonsTextBox.Visible = false;
			m_ErrorLabel.Text = String.Empty;
			m_StartRecordingButton.Enabled = false;
			m_StopRecordingButton.Enabled = false;
			m_SaveToDatabaseButton.Enabled = false;
			m_ProcessButton.Enabled = false;
			m_ArchiveButton.Enabled = false;

			// Get the application components
			ApplicationSettings.ApplicationSerializer ser = ApplicationSettings.ApplicationSerializer.Open(false);
			if (ser != null)
			{
				String strOUTPUT_PATH = ser.GetSettingsData("Paths", "CasiusDataFilesPath");
				// A value containing a drive separator such as "C:\Data" or a double backslash
				// share prefix is taken as absolute; anything else is treated as relative.
				if ((strOUTPUT_PATH.Contains(":\\")) || (strOUTPUT_PATH.Contains("\\\\")))
				{
					// We have an existing absolute path
					OUTPUT_PATH = strOUTPUT_PATH;
				}
				else
				{
					// We have a relative path so we add the public documents folder
					OUTPUT_PATH = FolderHelper.GetPublicFolderPath();
					// Plain string concatenation adds no separator, so a relative setting must
					// bring its own leading backslash.
					OUTPUT_PATH += strOUTPUT_PATH;
				}

				if (ser != null)
				{
					// A missing or non-numeric setting leaves the preferred version at 5.
					int iPreferredVersion;
					if (!int.TryParse(ser.GetSettingsData("CasiusTool", "PreferredVersion"), out iPreferredVersion))
						iPreferredVersion = 5;
					if (iPreferredVersion == 6)
					{
						if (ProductSettings.Windows7orLater)
						{
							// The native licence object is created only on this path, so on any
							// other path the version test is never run and the handle stays zero.
							InitialiseDongle();
							if (TestDongleForCasius6())
							{
								// Version 6 is chosen only when the preferred version is 6, the OS
								// check passes and the licence test returns true; any failure
								// keeps version 5.
								m_CasiusVersion = 6;
							}
						}
					}
				}
			}
			else
			{
				// Without a settings file the output path is built under the public folder from
				// the install name.
				OUTPUT_PATH = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\" + ProductSettings.InstallName + "\\System\\" + "CASIUS Data Files";
			}

			// Runs after the controls exist, so the colour scheme reaches every control created by
			// InitializeComponent.
			SettingDayTimeColorsChanged();
		}
		#endregion

		#region override event handlers
		protected override void SettingDayTimeColorsChanged()
		{
			// Applies the colour scheme from settings to the combo controls in this form's control
			// tree, then lets the base class apply its own scheme.
			UACHelper.SetProteusComboColours(this.Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);
			base.SettingDayTimeColorsChanged();
		}
		#endregion


		#region NReferenceFrameManager event handlers
		public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				// If called from another thread, the same handler is re-posted with the same
				// arguments to the UI thread and this call returns at once; the UI-thread pass
				// does the work.
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
				}
				else
				{
					foreach (EventArgs ea in eaList)
					{
						// Entries of any other event type in the batch are skipped.
						ReferenceFrameAddedEventArgs ra = ea as ReferenceFrameAddedEventArgs;
						if (ra != null)
						{
							UpdateUIAfterReferenceFrameAdded(ra);
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Exceptions are only logged, with a distinct event number per handler, so one bad
				// batch does not stop the form.
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82000);
			}

		}

		public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
				}
				else
				{
					foreach (EventArgs ea in eaList)
					{
						// Unlike the other frame handlers, every entry is passed on without a type
						// filter.
						UpdateUIAfterReferenceFrameDeleted(ea);
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82001);
			}
		}

		public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
				}
				else
				{
					foreach (EventArgs ea in eaList)
					{
						ReferenceFrameChangedEventArgs ra = ea as ReferenceFrameChangedEventArgs;
						if (ra != null)
						{
							UpdateUIAfterReferenceFrameChanged(ra);
						}
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82002);
			}
		}

		public void ReferenceFrameParentChangedHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameParentChangedHandler), new object[] { sender, eaList });
				}
				else
				{
					foreach (EventArgs ea in eaList)
					{
						ReferenceFrameParentChangedEventArgs ra = ea as ReferenceFrameParentChangedEventArgs;
						if (ra != null)
						{
							UpdateUIAfterReferenceFrameParentChanged(ra);
						}
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82003);
			}
		}
		#endregion

		#region TrackerObservations event handlers
		public void MeasuredRangesHandler(object sender, IList<EventArgs> eaList)
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new BaseSuperDelegate(MeasuredRangesHandler), new object[] { sender, eaList });
				}
				else
				{
					foreach (EventArgs ea in eaList)
					{
						// Each entry must be a MeasuredRangesEventArgs; any other type throws
						// here, and the catch below logs it and drops the rest of the batch.
						foreach (RangeDisplayInfo rdi in (ea as MeasuredRangesEventArgs).RangeInfo)
						{
							UpdateUIAfterMeasuredRangeChange(rdi);
						}
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82004);
			}
		}
		#endregion

		#region NavDeviceStatusPanel Callbacks
		private void NavDeviceStatusPanelChangeHandler(Object sender, NavDeviceStatusPanelEventArgs args)
		{
			// Recording is assumed possible, and every check below that fails adds a reason and
			// revokes it.
			m_bCanStartRecording = true;

			m_ErrorReasonsTextBox.Text = String.Empty;
			List<String> vtsOutput = new List<String>();

			List<String> vtsWarningOutput = new List<String>();

			// Device states are flags, so ERROR and MISSING are tested separately; either one
			// counts as unavailable.
			if (m_NavDeviceStatusPanel.Transceiver.DeviceState.HasFlag(ImageProvider.LedState.ERROR) || m_NavDeviceStatusPanel.Transceiver.DeviceState.HasFlag(ImageProvider.LedState.MISSING))
			{
				vtsOutput.Add("No working USBL Transceiver");
			}

			if (m_NavDeviceStatusPanel.GPS.DeviceState.HasFlag(ImageProvider.LedState.ERROR) || m_NavDeviceStatusPanel.GPS.DeviceState.HasFlag(ImageProvider.LedState.MISSING))
			{
				vtsOutput.Add("No GNSS input");
			}
			else if (m_NavDeviceStatusPanel.GPS.DeviceState.HasFlag(ImageProvider.LedState.NOTUSED))
			{
				vtsOutput.Add("All the GNSS are not used in tracking.");
			}

			if (m_NavDeviceStatusPanel.Heading.DeviceState.HasFlag(ImageProvider.LedState.ERROR) || m_NavDeviceStatusPanel.Heading.DeviceState.HasFlag(ImageProvider.LedState.MISSING))
			{
				vtsOutput.Add("No Heading input");
			}

			if (m_NavDeviceStatusPanel.Attitude.DeviceState.HasFlag(ImageProvider.LedState.ERROR) || m_NavDeviceStatusPanel.Attitude.DeviceState.HasFlag(ImageProvider.LedState.MISSING))
			{
				vtsOutput.Add("No Attitude input");
			}

			if (!m_DeviceProvider.AllInsAidedTransceiverOnSchedulablePorts())
			{
				vtsOutput.Add("Lodestar not on time synchronisable connection port (e.g. NSH port)");
			}

			Dictionary<ITransceiver, IDevice> SchedulableInsAndTransceivers = m_DeviceProvider.GetLodestarAssociatedTransceivers();
			// Time-synchronisation checks apply only when at least one transceiver has an
			// associated time-schedulable device; with none, both checks are skipped.
			if (SchedulableInsAndTransceivers.Count > 0)
			{
				if (!m_TimeProvider.IsTimeStable())
				{
					vtsOutput.Add("Time system not synchronised");
				}

				bool bAllInsSynchronised = true;
				foreach (KeyValuePair<ITransceiver, IDevice> tandid in SchedulableInsAndTransceivers)
				{
					// Devices that are not IINS are ignored, and the loop stops at the first
					// unsynchronised one, since a single failure is enough.
					IINS ins = tandid.Value as IINS;
					if ((ins != null) && (!ins.CheckTimeSyncStatus()))
					{
						bAllInsSynchronised = false;
						break;
					}
				}

				if (!bAllInsSynchronised)
				{
					vtsOutput.Add("A Lodestar within the job is not time synchronised");
				}
			}

			if (!AtLeastOneBeaconIsTracked())
			{
				vtsOutput.Add("No Beacons");
			}

			// Any reason at all shows the list in orange and blocks recording; with no reasons the
			// label shows the recording state in steel blue.
			if (vtsOutput.Count > 0)
			{
				m_ErrorLabel.Text = "Cannot collect data because:";
				m_bCanStartRecording = false;
				m_ErrorLabel.ForeColor = Color.Orange;
				m_ErrorReasonsTextBox.Lines = vtsOutput.ToArray();
				m_ErrorReasonsTextBox.ForeColor = Color.Orange;
				m_ErrorReasonsTextBox.BackColor = Color.Black;
				m_ErrorReasonsTextBox.Visible = true;
			} else
			{

				m_ErrorReasonsTextBox.Visible = false;

				if (m_bRecording)
					m_ErrorLabel.Text = "Recording...";
				else
					m_ErrorLabel.Text = "Ready to Record";
				if (vtsWarningOutput.Count > 0)
				{
					m_ErrorReasonsTextBox.Lines = vtsWarningOutput.ToArray();
					m_ErrorReasonsTextBox.ForeColor = Color.Orange;
					m_ErrorReasonsTextBox.BackColor = Color.Black;
					m_ErrorReasonsTextBox.Visible = true;
				}

				m_ErrorLabel.ForeColor = Color.SteelBlue;
			}

			// Button enabling is always refreshed last, so it reflects m_bCanStartRecording as set
			// above.
			UpdateRecordingButtonStates();
		}
		#endregion

		#region Form Callbacks

		/// <summary>
		/// On closing of the form we should ask the user about any unsaved data
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void CASIUS_Main_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// When AllowedToClose is false the close is always cancelled and the user is told
				// to stop data collection first.
				if (AllowedToClose)
				{
					// The close goes ahead only if the user agrees to drop an unsaved last leg;
					// the processing windows are then closed without prompts of their own.
					if (CanThrowAwayLastLeg("You have not saved the previous Leg Data.\r\nClose Anyway?"))
					{
						LogStopCalibration();
						e.Cancel = false;
						if (m_CasiusProcessingForm != null)
						{
							m_CasiusProcessingForm.ExitSilently();
						}
						if (m_Casius6ProcessingForm != null)
						{
							m_Casius6ProcessingForm.ExitSilently();
						}
					}
					else
					{
						e.Cancel = true;
					}
					
					// This unsubscribe runs whether or not the close above was cancelled, whenever
					// no archive is pending.
					if (!m_bArchiveTheCasiusData)
					{
						m_JobFileManager?.UnSubscribeTo_CasiusDataArchiveComplete();
					}


				} else
				{
					e.Cancel = true;
					MessageForm.ShowDialog("You must stop data collection before closing this tool.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen, new Point(0, 0), new Size(0, 0));
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82005);
			}
		}

		private void m_CloseButton_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void m_SelectAllButton_Click(object sender, EventArgs e)
		{
			// Touches rows 1 to RowCount-2; with RowCount 5 that is rows 1, 2 and 3, leaving row 0
			// and the last row alone.
			for (int iRow = 1; iRow <= m_CollectedDataLegsTable.RowCount - 2; iRow++)
			{
				FromToDateTimeRowInfo RowControls = GetFromToDateTimeRowControls(iRow);
				RowControls.UseCheckBox.Checked = true;
			}
		}

		private void m_SelectNoneButton_Click(object sender, EventArgs e)
		{
			// Uses the same row range as Select All, clearing rather than setting each Use box.
			for (int iRow = 1; iRow <= m_CollectedDataLegsTable.RowCount - 2; iRow++)
			{
				FromToDateTimeRowInfo RowControls = GetFromToDateTimeRowControls(iRow);
				RowControls.UseCheckBox.Checked = false;
			}
		}


		#region Export Event Handling

		private void m_ProcessButton_Click(object sender, EventArgs e)
		{
			// Export needs the logger; without it the user is told and nothing changes state.
			if (!LoggerAvailable())
			{
				TellUserLoggerNotAvailable();
				return;
			}

			LogStopCalibration();
			// Both buttons are disabled first, so an export or archive cannot be started again
			// while the phase chain is running.
			m_ProcessButton.Enabled = false;
			m_ArchiveButton.Enabled = false;

			m_bCasiusDataExported = false;

			m_UserTransactionLog.LogUserTransaction("CASIUS Export");

			m_ExportPhase = 1;
			// Phase 1 runs synchronously on the UI thread; later phases follow from
			// ExportPhaseCompleteEventHandler.
			ExportPhase1();
		}


		/// <summary>
		/// Setup the 'Dongle' - actually a license file for the ProteusX
		/// ASV application.
		/// </summary>
		private void InitialiseDongle()
		{
			// Reset first, so a failed creation leaves the handle at zero and TestDongleForCasius6
			// then returns false.
			m_IntPtrDongleV2 = IntPtr.Zero;

			try
			{
				m_IntPtrDongleV2 = CreateDDSClass();

			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82006);
			}
		}

		#region IDisposable Support
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			// The handle is zeroed after release, so a second Dispose call does not release it
			// again.
			if (m_IntPtrDongleV2 != IntPtr.Zero)
			{
				DisposeDDSClass(m_IntPtrDongleV2);
				m_IntPtrDongleV2 = IntPtr.Zero;
			}

			// Remove all the event handlers added in the designer
			m_StartRecordingButton.Click -= m_StartRecordingButton_Click;
			m_CloseButton.Click -= m_CloseButton_Click;
			m_SaveToDatabaseButton.Click -= m_SaveToDatabaseButton_Click;
			m_ProcessButton.Click -= m_ProcessButton_Click;
			m_ArchiveButton.Click -= m_ArchiveButton_Click;
			m_StopRecordingButton.Click -= m_StopRecordingButton_Click;
			m_SelectNoneButton.Click -= m_SelectNoneButton_Click;
			m_SelectAllButton.Click -= m_SelectAllButton_Click;
			// The three simple buttons share the save, start and stop handlers of the main
			// buttons, so each is unhooked here as well.
			simpleButton1.Click -= m_SaveToDatabaseButton_Click;
			simpleButton2.Click -= m_StartRecordingButton_Click;
			simpleButton3.Click -= m_StopRecordingButton_Click;
			m_GPSCombo.SelectedIndexChanged -= m_GPSCombo_SelectedIndexChanged;
			m_AttitudeCombo.SelectedIndexChanged -= m_AttitudeCombo_SelectedIndexChanged;
			m_HeadingCombo.SelectedIndexChanged -= m_HeadingCombo_SelectedIndexChanged;
			m_TransceiverCombo.SelectedIndexChanged -= m_TransceiverCombo_SelectedIndexChanged;
			m_BeaconCombo.SelectedIndexChanged -= m_BeaconCombo_SelectedIndexChanged;

			base.Dispose(disposing);
		}

		#endregion


		/// <summary>
		/// Perform the test to check that the application is authorised to 
		/// use the CASIUS modules.
		/// Gets the product for the default mapId which is the ASV2 product
		/// </summary>
		private Boolean TestDongleForCasius6()
		{
			Boolean bReturn = false;

			// Without a native handle there is nothing to query, so the test fails at once.
			if (m_IntPtrDongleV2 == IntPtr.Zero)
			{
				return false;
			}

			try
			{
				// Get the Casius2 product using the table. As we are using a ProteusX license file
				// we need to use the ASV product.
				eProductMapType iMapId = default(eProductMapType);

				// Queries instance 0 of the enum's default map type, asking for a pending update
				// check but no forced update; a zero pointer means the query failed or the map
				// does not exist.
				IntPtr IntPtrStructA = CallGetProduct(m_IntPtrDongleV2, iMapId, 0, true, false);
				if (IntPtrStructA != IntPtr.Zero)
				{
					Ixmebex.Security.Product ProductV2_A = (Ixmebex.Security.Product)Marshal.PtrToStructure(IntPtrStructA, typeof(Ixmebex.Security.Product));
					// Passes only when the returned product is of type ASV and has the Casius2
					// flag set; any other product, or an exception during marshalling, gives
					// false.
					if (ProductV2_A.SimpleProduct.eType == Ixmebex.Security.eProductMapType.ASV)
					{
						if (ProductV2_A.SimpleProduct.Casius2)
						{
							bReturn = true;
						}
					}
				}
			}
			catch (Exception exc)
			{
				WindowsEvent.Log(exc, "CASIUS MainForm Exception", 82007);
				bReturn = false;
			}

			return bReturn;
		}

		#region Export Phase UI events
		private void ExportPhaseCompleteEventHandler()
		{
			// Completion may be signalled from a worker thread, so the handler re-posts itself to
			// the UI thread before reading or changing m_ExportPhase.
			if (FormHelper.InvokeRequired(this))
			{
				FormHelper.BeginInvoke(this, new ExportPhaseCompleteDelegate(ExportPhaseCompleteEventHandler));
				return;
			}

			// Each call runs the next step and advances the counter: 1 to 2 on a worker thread, 2
			// to 3 on the UI thread, 3 to 4 on a worker thread, 4 to 5 on the UI thread, then 5 to
			// 0, which ends the chain.
			switch (m_ExportPhase)
			{
				case 1:
					{
						m_ExportPhase = 2;
						StartExportPhaseAsThread(ExportPhase2);
						break;
					}
				case 2:
					{
						m_ExportPhase = 3;
						ExportPhase3();
						break;
					}
				case 3:
					{
						m_ExportPhase = 4;
						StartExportPhaseAsThread(ExportPhase4);
						break;
					}
				case 4:
					{
						m_ExportPhase = 5;
						ExportPhase5();
						break;
					}
				case 5:
					{
						// Phase 0 and any unexpected value fall to the default branch, so a late
						// extra completion signal does nothing.
						m_ExportPhase = 0;
						break;
					}
				default:
					{
						break;
					}
			}

		}

		private void StartExportPhaseAsThread(ThreadStart function)
		{
			// Marked as a background thread so it cannot keep the process alive after the window
			// closes; it is not joined, and its end is reported only through the completion event.
			Thread newThread = new Thread(function);
			newThread.IsBackground = true;
			newThread.Start();
		}
		#endregion
		#endregion
		#endregion
	}
}
