/*
 * Main-window handlers for the options dialog, chart backdrop chooser, comms and report shortcuts,
 * and waypoint removal, import and export. The options handler copies current main-window state
 * into the dialog, then on OK writes it back, saves display units to settings, rebuilds the chart
 * and pitch/roll/heading subscriptions, saves the job and only then raises unit-change events.
 * Waypoint import and export check the chosen extension and pass the path on. The readers and
 * writers below turn waypoint lists to and from text rows, converting between lat/long and the
 * geodesy manager's current UTM zone.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.IO;
using System.Resources;

using System.Windows.Forms;

using System.Collections.Generic;
using System.Linq;


using System.Security.Permissions;

using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.Scheduler;


using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.Geodesy;


using Ixmebex.Observations;


using Ixmebex.TrackerObservations;


using Ixmebex.FilterMgr;
using Ixmebex.ApplicationSettings;


using Ixmebex.UIControls;

using Ixmebex.UITools;
using Ixmebex.BeaconSetup;
using System.IO.Compression;


namespace Ixmebex.UI
{
	public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
	{
		/// <summary>
		/// Opens the options dialog modally, preloaded from fields and chart state, and applies its
		/// values only on OK; Cancel leaves every field unchanged and only logs the close. Any
		/// exception anywhere in the sequence is logged and the rest of the steps are skipped.
		/// </summary>
		private void 
		generalOptionsMenuItem_Click(object sender, 
									 EventArgs e)
		{
			try
			{
				IObservationManager observationManager = m_MainUICore.TrackerCore.TrackerInterface.ObservationManagerInterface;

				IJobFileManager jobFileManager = 
					m_MainUICore.SystemManagerCore.GetJobFileManager();

				OptionsForm optionsForm
					= new OptionsForm();
				
				optionsForm.m_ViewFullScreenCheckBox.Checked 
					= m_bIsFullScreen;

				optionsForm.m_AudioNotificationCheckBox.Checked
					= m_bAlarmAudioEnabled;

				optionsForm.m_ShowFlashingAlarmButtonCheckBox.Checked
					= m_bAlarmButtonVisible;

				optionsForm.m_ShowRawPositionsOnChartCheckBox.Checked
					= Chart_GetRawAcousticPositionsVisible();

				// The dialog shows the inverse of CanPingStack, so a ticked "disable fast
				// tracking" box means CanPingStack is false; the same inversion is applied on the
				// way back.
				ISchedulerConfig schedulerConfig = m_MainUICore.SchedulerCore.GetIFSchedulerConfig();
				optionsForm.m_DisableFastTrackingCheckBox.Checked = !schedulerConfig.CanPingStack;

				optionsForm.m_MaxPRHUpdateRateNumericBox.SetValue(m_nPitchRollHeadingUpdateRateHertz);
				
				optionsForm.ReferenceFrameForPitchRollHeadingBoxes = m_ReferenceFrameForPitchRollHeadingBoxes;

				bool bErrorEllipseVisible;
				double dErrorEllipseScale;
				Chart_GetErrorEllipseParameters(out bErrorEllipseVisible, out dErrorEllipseScale);

				optionsForm.m_INSErrorEllipseCheckBox.Checked					= bErrorEllipseVisible;
				optionsForm.m_INSErrorEllipseScaleFactorNumericBox.SetValue(dErrorEllipseScale);
				optionsForm.MainUICore			                = m_MainUICore;



				optionsForm.UserTransactionLog = this;

				LogUserTransaction("Tools/Options form Opened");

				
				// Captured before ShowDialog because the dialog can change DisplayUnits directly;
				// comparing this with the value read after OK is the only way the vessel-frame
				// switching below can detect a change.
				UnitValue tmpPreviouslySavedWorldFrameDisplayFormat = DisplayUnits.CurrentLocalFramePositionDisplayFormat;// needs to be relative
                        
				if (optionsForm.ShowDialog() == DialogResult.OK)
				{
					UnitValue tmpUpdatedWorldFrameDisplayFormat = DisplayUnits.CurrentLocalFramePositionDisplayFormat;

					// The six unit formats are saved as strings under the "Job" section; if the
					// serializer cannot be opened the settings are not persisted but the rest of
					// OK handling still runs.
					ApplicationSerializer applicationSerializer = ApplicationSerializer.Open(false);

					if (applicationSerializer != null)
					{
						applicationSerializer.SaveSettingsData("Job", 
							"DisplayFormat", 
							DisplayUnits.CurrentWorldFramePositionDisplayFormat.ToString());
						
						applicationSerializer.SaveSettingsData("Job", 
							"DisplayFormatRelative", 
							DisplayUnits.CurrentLocalFramePositionDisplayFormat.ToString());
						
						applicationSerializer.SaveSettingsData("Job", 
							"DistanceUnits",	    
							DisplayUnits.CurrentDistanceUnits.ToString());
						
						applicationSerializer.SaveSettingsData("Job", 
							"SpeedUnits",	    
							DisplayUnits.CurrentSpeedUnits.ToString());

						applicationSerializer.SaveSettingsData("Job",
								"TemperatureUnits", 
								DisplayUnits.CurrentTemperatureUnits.ToString());

						applicationSerializer.SaveSettingsData("Job",
								"PressureUnits",
								DisplayUnits.CurrentPressureUnits.ToString());
					}

					bool bFullScreenSettingChanged = false;

					// Full-screen is only re-applied at the end when the checkbox actually
					// differs, so an unchanged setting does not trigger SettingFullScreenChanged.
					if (m_bIsFullScreen != optionsForm.m_ViewFullScreenCheckBox.Checked)
					{
						bFullScreenSettingChanged	= true;
						m_bIsFullScreen				= optionsForm.m_ViewFullScreenCheckBox.Checked;
					}

					m_bAlarmAudioEnabled = optionsForm.m_AudioNotificationCheckBox.Checked;
					m_bAlarmButtonVisible = optionsForm.m_ShowFlashingAlarmButtonCheckBox.Checked;

					schedulerConfig.CanPingStack = !optionsForm.m_DisableFastTrackingCheckBox.Checked;

					Chart_SetErrorEllipseParameters(optionsForm.m_INSErrorEllipseCheckBox.Checked, optionsForm.m_INSErrorEllipseScaleFactorNumericBox.GetValue());
					Chart_SetRawAcousticPositionsVisible(optionsForm.m_ShowRawPositionsOnChartCheckBox.Checked);

					m_AlarmButton.NotifyPropertyChange(m_bAlarmAudioEnabled, m_bAlarmButtonVisible);

					bool bRefreshPRHSubscription = false;
					bool bRefreshPRHRate = false;

					if(m_ReferenceFrameForPitchRollHeadingBoxes != optionsForm.ReferenceFrameForPitchRollHeadingBoxes)
					{
						bRefreshPRHSubscription = true;
						m_ReferenceFrameForPitchRollHeadingBoxes = optionsForm.ReferenceFrameForPitchRollHeadingBoxes;
					}
					
					// The numeric box is truncated to int before comparing, so 4.7 Hz is stored as
					// 4 and compared as 4.
					if(m_nPitchRollHeadingUpdateRateHertz != (int)optionsForm.m_MaxPRHUpdateRateNumericBox.GetValue())
					{
						bRefreshPRHRate = true;
						m_nPitchRollHeadingUpdateRateHertz = (int)optionsForm.m_MaxPRHUpdateRateNumericBox.GetValue();
					}

					// On a switch to the VESSEL format, if either the text or the chart
					// subscription is not a surface-vessel frame, the combo is moved to the first
					// surface-vessel frame found; if none exist nothing changes.
					if(tmpPreviouslySavedWorldFrameDisplayFormat != tmpUpdatedWorldFrameDisplayFormat && 
						tmpUpdatedWorldFrameDisplayFormat == UnitValue.VESSEL)
					{
						if(!(m_TextCurrentlySubscribedToFrameOfReference as SurfaceVesselReferenceFrameUID is SurfaceVesselReferenceFrameUID) ||
							!(m_ChartCurrentlySubscribedToFrameOfReference as SurfaceVesselReferenceFrameUID is SurfaceVesselReferenceFrameUID))
						{
							List<ReferenceFrameUID> listDevices = m_MainUICore.ReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
							if(listDevices != null && listDevices.Count > 0)
							{
								m_FrameOfReferenceCombo.Model.SetSelectedFrameOfReference(listDevices[0], false);
							}
						}
					}
					else if (tmpPreviouslySavedWorldFrameDisplayFormat != tmpUpdatedWorldFrameDisplayFormat && 
						tmpPreviouslySavedWorldFrameDisplayFormat == UnitValue.VESSEL)
					{
						if(m_TextCurrentlySubscribedToFrameOfReference as SurfaceVesselReferenceFrameUID is SurfaceVesselReferenceFrameUID ||
							m_ChartCurrentlySubscribedToFrameOfReference as SurfaceVesselReferenceFrameUID is SurfaceVesselReferenceFrameUID)
						{
							m_FrameOfReferenceCombo.Model.SetSelectedFrameOfReference(m_WorldUID, false);
						}
					}



					// Subscriptions are rebuilt only when the PRH frame or rate changed; the raw
					// PRH subscription is always dropped first, so a rate of 0 or a null frame
					// leaves PRH unsubscribed.
					if(bRefreshPRHSubscription || bRefreshPRHRate)
					{
						IObservationManager observationManager2	= m_MainUICore.ObservationManager;
						IFilterManager		filterMgr		= m_MainUICore.FilterManager;

						observationManager2.UnSubscribeTo_RawPitchRollHeading(new BaseSuperDelegate(Chart_RawPitchRollHeadingChangedHandler));

						long lRateMs = 0;

						// Integer division converts hertz to a period, e.g. 5 Hz gives 200 ms and
						// 3 Hz gives 333 ms; at 0 Hz lRateMs stays 0 instead of dividing by zero.
						if(m_nPitchRollHeadingUpdateRateHertz > 0)
						{
							lRateMs = 1000 / m_nPitchRollHeadingUpdateRateHertz;
						}
						
						// The chart's INS passthrough subscription is removed and re-added on the
						// same frame so it takes the new period, including a period of 0 when the
						// rate is 0.
						if(m_ChartCurrentlySubscribedToFrameOfReference != null)
						{
							filterMgr.UnSubscribeTo_INSPassthroughReferenceFramePositionChanged(new BaseSuperDelegate(ChartINSPassthroughReferenceFramePositionChangedHandler), m_ChartCurrentlySubscribedToFrameOfReference);
							filterMgr.SubscribeTo_INSPassthroughReferenceFramePositionChanged(new BaseSuperDelegate(ChartINSPassthroughReferenceFramePositionChangedHandler), m_ChartCurrentlySubscribedToFrameOfReference, lRateMs);
						}
						
						

						if(m_ReferenceFrameForPitchRollHeadingBoxes != null && m_nPitchRollHeadingUpdateRateHertz > 0)
						{
							observationManager2.SubscribeTo_RawPitchRollHeading(new BaseSuperDelegate(Chart_RawPitchRollHeadingChangedHandler), 
								m_ReferenceFrameForPitchRollHeadingBoxes, 
								lRateMs,
								m_FrameOfReferenceCombo.Model.GetSelectedReferenceFrame());

							LogUserTransaction("Change Chart Update Rate", "Pitch/Roll/Heading","" + m_nPitchRollHeadingUpdateRateHertz);
						}
						
						Chart_ClearChartInfoFields();
					}

					

					// Menu states and non-job settings are refreshed before the job is saved, and
					// full-screen is applied after both.
					SetMenuStates();

					SaveNonJobSpecificSettings();

					if(bFullScreenSettingChanged)
					{
						SettingFullScreenChanged();
					}

					LogUserTransaction("Tools/Options form Closed (OK)");

					// The form settings go into the local DOM and then into the system manager's
					// XML string before SaveJobAsync, so the saved job holds the values just
					// accepted.
					SaveJobSpecificMainFormSettingsToLocalDOM();
					SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();

					jobFileManager.SaveJobAsync();

					LogUserTransaction("Saving Job due to Tools/Options OK");

					// Unit-change events are raised last, after saving, so listeners redraw with
					// the units already stored.
					DisplayUnits.FireChangedEvent(UnitType.DISTANCE,
						DisplayUnits.CurrentDistanceUnits);
						
					DisplayUnits.FireChangedEvent(UnitType.SPEED,	    
						DisplayUnits.CurrentSpeedUnits);

					DisplayUnits.FireChangedEvent(UnitType.TEMPERATURE,
							DisplayUnits.CurrentTemperatureUnits);

					DisplayUnits.FireChangedEvent(UnitType.PRESSURE,
								DisplayUnits.CurrentPressureUnits);
				}
				else
				{
					LogUserTransaction("Tools/Options form Closed (CANCEL)");
				}

				// Dispose failures are swallowed so they can't reach the outer catch and be logged
				// as an options error.
				try
				{
					optionsForm.Dispose();
				}
				catch {}
			}
			catch(Exception excep)
			{
				WindowsEvent.Log(excep);
			}
		}       

        
        /// <summary>
        /// Forwards to the chart, which toggles its own properties display.
        /// </summary>
        private void chartOptionsMenuItem_Click(object sender, EventArgs e)
		{
			Chart_ToggleChartProperties();
		}


		/// <summary>
		/// Keeps at most one modeless backdrop chooser; a second click only brings the open one to
		/// the front, and products without backdrop support ignore the click.
		/// </summary>
		private void backdropOptionsMenuItem_Click(object sender, EventArgs e)
		{
            if (!ProductSettings.SupportsBackdrops) return;
			if (m_ChangeBackdropForm == null)
			{
			
				IReferenceFrameManager referenceFrameManager	= m_MainUICore.ReferenceFrameManager;

				m_ChangeBackdropForm				= new ChangeBackdropForm();
				m_ChangeBackdropForm.FormClosing	+= new FormClosingEventHandler(m_ChangeBackdropForm_FormClosing);
				m_ChangeBackdropForm.StartPosition	= FormStartPosition.CenterScreen;
				// Only .dxf files are offered, and the list shown is the reference frame manager's
				// available backdrop files at the moment of opening.
				m_ChangeBackdropForm.ExtensionsOfInterest	= new List<string>(new string[] { "dxf" });
				m_ChangeBackdropForm.FileTransferInterface	= new BackdropFileTransfer(referenceFrameManager);
				m_ChangeBackdropForm.ReferenceFrameManager	= referenceFrameManager;

				List<IFileDetails> listBackdropFiles = referenceFrameManager.GetAvailableBackdropFileNames();
				m_ChangeBackdropForm.FileDetailsList	= listBackdropFiles;

				LogUserTransaction("Browse for Backdrop Opened");

				m_ChangeBackdropForm.Owner	= this;
				m_ChangeBackdropForm.Show();
			}
			else
			{
				m_ChangeBackdropForm.BringToFront();
			}
		}

		/// <summary>
		/// Clearing the field when the chooser closes lets the next menu click build a fresh
		/// chooser with a refreshed file list.
		/// </summary>
		private void m_ChangeBackdropForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			LogUserTransaction("Browse for Backdrop Closed");

			m_ChangeBackdropForm = null;
		}
      
 
        /// <summary>
        /// Both splitter handlers pass the event straight to the nav text manager, which owns the
        /// layout of these split containers.
        /// </summary>
        private void m_Chart_EverythingElse_SplitCont_SplitterMoved(object sender, SplitterEventArgs e)
        {           
			m_NavTextManager.Chart_EverythingElse_SplitCont_SplitterMoved(e);
        }

        private void m_DualNavText_MiniViewer_SplitCont_SplitterMoved(object sender, SplitterEventArgs e)
        {
			m_NavTextManager.DualNavText_MiniViewer_SplitCont_SplitterMoved(e);
        }


		#region IMainUIHost Members		
		/// <summary>
		/// Runs the comms menu handler first so the viewer exists, then looks it up by type; this
		/// relies on that handler having opened the child form.
		/// </summary>
		public void InvokeCommsViewer(DeviceUID dUID)
		{
			commsMenuItem_Click(null, null);

			CommsViewerForm commsViewer = this.GetChildForm(typeof(CommsViewerForm)) as CommsViewerForm;
			commsViewer.AddOrRevealCommsForDevice(dUID);
		}

		public void InvokeOutputTelegramTable()
		{
			reportsMenuItem_Click(null, null);
		}

		#endregion IMainUIHost Members

	
		/// <summary>
		/// Removes every waypoint frame except the first DP ref waypoint, after confirmation,
		/// closing and reopening the windows that show waypoints around the delete.
		/// </summary>
		private void removeAllUserWayPointsMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				List<ReferenceFrameUID> listWayPointUIDs = 
					m_MainUICore.ReferenceFrameManager.GetReferenceFramesByType(typeof(WayPointReferenceFrameUID));

				// Only the first DP ref entry is removed from the list, and the loop stops there,
				// so the confirmation count and the delete both cover user waypoints only.
				for(int n=0; n<listWayPointUIDs.Count; n++)
				{

					if(listWayPointUIDs[n] as DPRefWayPointReferenceFrameUID is DPRefWayPointReferenceFrameUID)
					{
						// we're only wanting to remove the user one, the DP one will get deleted otherwise
						listWayPointUIDs.RemoveAt(n);
						break;
					}
				}

				LogUserTransaction("User Clicked on Remove All User WayPoints menu item");

				// Answering No returns early; the finally block still restores the arrow cursor.
				if(MessageForm.ShowDialog("Are you sure you want to delete all " + listWayPointUIDs.Count + " WayPoints? \r\n\r\n(Note: The DP Ref waypoint will not be affected)",
					MessageBoxButtons.YesNo, 
					false, 
					FormStartPosition.CenterScreen) == DialogResult.No)
				{
					LogUserTransaction("User CANCELLED Remove All User WayPoints");
					return;
				}

				this.Cursor = Cursors.WaitCursor;

				bool bCloseJobEditor	= false;
				bool bCloseBeaconForm = false;

				// The beacon table and job editor are closed before the delete and reopened
				// through their own button handlers afterwards, so they are rebuilt from the
				// remaining frames.
				NavJobEditorForm jobEditor = GetActiveJobEditor();
				BeaconTableWindow beaconTableWindow = GetChildWpfWindow(typeof(BeaconTableWindow)) as BeaconTableWindow;

				if(beaconTableWindow != null)
				{
					bCloseBeaconForm = true;

					beaconTableWindow.Close();
					beaconTableWindow = null;
				}

				if(jobEditor != null)
				{
					bCloseJobEditor = true;

					jobEditor.Close();
					jobEditor = null;
				}

				LogUserTransaction("Deleting " + listWayPointUIDs.Count + " User WayPoints");
				// The whole list is deleted in one call; with no user waypoints the list is empty
				// and the dialog reports 0.
				m_MainUICore.ReferenceFrameManager.Delete(listWayPointUIDs);

				

				if(bCloseJobEditor)
				{
					m_JobEditButton_Click(null, null);
				}

				if(bCloseBeaconForm)
				{
					m_ViewBeaconsButton_Click(null, null);
				}
			}
			catch(Exception excep)
			{
				WindowsEvent.Log(excep);
			}
			finally
			{
				this.Cursor = Cursors.Arrow;
			}
		}


		/// <summary>
		/// Lets the user pick one file from the shared common folder and hands it to
		/// ImportWaypointsFromFile if it has a .csv or .nav extension.
		/// </summary>
		private void importWayPointsMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				LogUserTransaction("Import Waypoints clicked", "JobTree");

				FileBrowseForm fileBrowseForm	= new FileBrowseForm();
				List<string> extensionsOfInterest	= new List<string>(new string[] { "csv", "nav" });
				fileBrowseForm.ExtensionsOfInterest	= extensionsOfInterest;
				fileBrowseForm.ShowCopyPasteButtons	= false;
				fileBrowseForm.ShowAcceptButton		= true;

				// default to the Public folder
				string sDefaultPath = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\Common\\"; // CSV files default here
				fileBrowseForm.InitialPath		    = sDefaultPath;

				if(fileBrowseForm.ShowDialog() == DialogResult.OK)
				{
					// Only the first selected file is used, even if the browser returns more.
					string impPath		= fileBrowseForm.SelectedFiles[0];
					string impExtension	= Path.GetExtension(impPath);
                    
					  if(File.Exists(impPath))
					{
						// The extension test ignores case, so "POINTS.CSV" and "route.Nav" are
						// both accepted; any other extension only shows a message.
						if(String.Compare(impExtension, ".csv", true) == 0 ||
							String.Compare(impExtension, ".nav", true) == 0)
						{
							ImportWaypointsFromFile(impPath);
						}
						else
						{
							MessageForm.ShowDialog("Waypoint Import only supports file formats, Fusion 2 '.csv' or Fusion '.nav' files.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
						}
					}
					else
					{
						MessageForm.ShowDialog("Unable to find file:\r\n\r\n" + impPath, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					}
				}
			}
			catch(Exception excep)
			{
				WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Builds a default export name from the last job name and the current UTC time, lets the
		/// user choose a location, then passes the path to ExportWaypointsToFile for .csv or .nav.
		/// </summary>
		private void exportWayPointsMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				LogUserTransaction("Export Waypoints clicked", "JobTree");

				string strJobName = "_";

				if(m_MainUICore != null)
				{
					if(m_MainUICore.SystemManagerCore != null)
					{
						IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();

						if(jobFileManager != null)
						{
							// The job name is wrapped in underscores and its spaces replaced, e.g.
							// job "Site A" gives "_Site_A_"; with no job manager the name part
							// stays a single "_".
							strJobName = "_" + jobFileManager.LastJobName + "_";

							// replace spaces with underscore (spaces removed from job names in JOB dialog instead)
							strJobName = strJobName.Replace(" ", "_");

						}

					}
				}
				
				string sDefaultSaveAsPath		    = FolderHelper.GetPublicFolderPath() + "\\Ixmebex\\Common\\";
					
				// The stamp uses yyyyMMdd_HHmm in UTC, giving for job "Site A" a name of the form
				// Waypoints_Site_A_yyyyMMdd_HHmm.csv.
				string sDefaultSaveAsFileName		= "Waypoints" + strJobName + DateTime.UtcNow.ToString("yyyyMMdd_HHmm") + ".csv";

				FileBrowseSaveForm fileBrowseSaveForm	= new FileBrowseSaveForm();
				fileBrowseSaveForm.ExtensionsOfInterest	= new List<string>(new string[] { "csv", "nav" });
				fileBrowseSaveForm.InitialPath		    = sDefaultSaveAsPath;
				fileBrowseSaveForm.SelectedFileName	    = sDefaultSaveAsFileName;
				fileBrowseSaveForm.EnableShowingFileTypesCombo(true);

				if(fileBrowseSaveForm.ShowDialog() == DialogResult.OK)
				{
					// The path is joined by plain concatenation, so SelectedPath is expected to
					// end with a separator; only the file-name part of SelectedFileName is kept.
					string sExportPath		= fileBrowseSaveForm.SelectedPath + Path.GetFileName(fileBrowseSaveForm.SelectedFileName);
					string sExportFileExt	= Path.GetExtension(fileBrowseSaveForm.SelectedFileName);

					if(String.Compare(sExportFileExt, ".csv", true) == 0 ||
						    String.Compare(sExportFileExt, ".nav", true) == 0)
					{
						ExportWaypointsToFile(sExportPath);
					}
					else
					{
						MessageForm.ShowDialog("Waypoint Export only supports file formats, Fusion 2 '.csv' or Fusion '.nav' files.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					}
				}
			}
			catch(Exception excep)
			{
				WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Reads rows of the nav format written by WriteWayPointInfoToNavFile; only rows with at
		/// least five comma fields and a type field of exactly "WAYPOINT" (case-sensitive) become
		/// waypoints.
		/// </summary>
		private List<WayPointInfo> ReadWayPointInfoFromNavFile(string sImportFilePath)
		{
			List<string> fileStringList	= CSVSupport.ReadFile(sImportFilePath, true);

			List<WayPointInfo> listWayPointInfo = new List<WayPointInfo>();

			for(int nRow=0; nRow<fileStringList.Count; nRow++)
			{
				try
				{
					List<string> rowStringList = CSVSupport.DelimitedStringsToList(fileStringList[nRow], ",");

					// Preamble lines starting with "//" are skipped here because they don't split
					// into five fields with a WAYPOINT type.
					if(rowStringList.Count >= 5)
					{
						string sWayPointName	= rowStringList[0];
						string sWayPointType	= rowStringList[1];
						string sNorthings		= rowStringList[2];
						string sEastings		= rowStringList[3];
						string sDepth			= rowStringList[4];

						if(sWayPointType == "WAYPOINT")
						{
							try
							{
								double dNorthings	= 0.0;
								double dEastings	= 0.0;
								double dDepth		= 0.0;

								// A row is kept only if all three numbers parse; otherwise it is
								// dropped silently, and exceptions are logged per row so one bad
								// line doesn't stop the file.
								if(Double.TryParse(sNorthings, out dNorthings) &&
									Double.TryParse(sEastings, out dEastings) &&
									Double.TryParse(sDepth,	    out dDepth))
								{
									// IMPORTANT NOTE: .nav file uses same depth convention as within Nav, GUI and in NReferenceFrame dlg's ONLY (i.e. -ve is down)
									double dDepthNav = dDepth * -1.0;
									listWayPointInfo.Add(new WayPointInfo(sWayPointName, dNorthings, dEastings, dDepthNav)); // switch northings For Uk Grid to east/north convention
								}
							}
							catch(Exception excep)
							{
								WindowsEvent.Log(excep);
							}
						}
					}
				}
				catch(Exception excep)
				{
					WindowsEvent.Log(excep);
				}
			}

			return listWayPointInfo;
		}


		/// <summary>
		/// Reads a header-driven CSV, matching columns by name, and returns waypoints either
		/// converted from lat/long or taken directly from easting/northing when the row's EPSG code
		/// fits the current UTM zone.
		/// </summary>
		private List<WayPointInfo> ReadWayPointInfoFromCsvFile(string sImportFilePath)
		{
			List<WayPointInfo> listWayPointInfo = new List<WayPointInfo>();

			try
			{

				List<string> fileStringList = CSVSupport.ReadFile(sImportFilePath, true);

				List<string> listErrorMessages = new List<string>();

				CsvImport csvImport = new CsvImport(m_MainUICore.DeviceProviderCore,
											m_MainUICore.ReferenceFrameManager,
											m_MainUICore.GeodesyManager);


				if (fileStringList.Count > 0)
				{
					// column headers are held in first row, map these against existing Location Header fields
					Dictionary<string, int> mapHeaderNameToCsvIndex = new Dictionary<string, int>();

					bool bHaveLatLongFields = false;
					// Header names are compared with their spaces removed, e.g. "Location Name"
					// must appear in the file as "LocationName".
					List<string> listRequiredHeaderFields = new List<string>(new string[] {
													"Location Name".Replace(" ", ""),
													"EPSG Code".Replace(" ", ""),
													"Geodetic latitude".Replace(" ", ""),
													"Geodetic longitude".Replace(" ", ""),
													"Depth".Replace(" ", ""),
													"Easting".Replace(" ", ""),
													"Northing".Replace(" ", "")});

					// At least five of the seven known headers must be present; otherwise no rows
					// are read and the method returns an empty list.
					int nMinRequiredHeaderCount = 5; 
					int nFoundHeaderFields = 0;


					List<string> rowStringList0	= CSVSupport.DelimitedStringsToList(fileStringList[0], ",");

					string sCheckForLatLong = "Geodetic latitude".Replace(" ", "");

					for(int nCol=0; nCol<rowStringList0.Count; nCol++)
					{
						string sHeaderName = rowStringList0[nCol];

						// A repeated header name makes Dictionary.Add throw, which reaches the
						// outer catch and returns an empty list.
						mapHeaderNameToCsvIndex.Add(sHeaderName, nCol);
						
						if(listRequiredHeaderFields.Contains(sHeaderName))
						{
							nFoundHeaderFields++;
						}

						// The lat/long check ignores case and decides the mode for every row: if a
						// latitude column exists, easting and northing columns are never read.
						if(String.Compare(sHeaderName, sCheckForLatLong, true) == 0)
						{
							bHaveLatLongFields = true;
						}
					}

					// as long as there are the minimum number of header fields contained in the csv file we
					// will try to read the rest of its contents
					if(nFoundHeaderFields >= nMinRequiredHeaderCount)
					{	// iterate from row 1 (which is first row of location entries), because 
						// row 0 holds header field names which were already derived ahead of this loop
						for(int nRow=1; nRow<fileStringList.Count; nRow++)
						{
							try
							{
								List<string> rowStringList	= CSVSupport.DelimitedStringsToList(fileStringList[nRow], ",");

								// have to ensure the row has at least the minimum number of columns required before we read contents of it
								if(rowStringList.Count >= nMinRequiredHeaderCount)
								{
									string sWayPointName	= "";

									string sNorthingCsvStr	= "";
									string sEastingCsvStr	= "";

									string sLatitudeCsvStr	= "";
									string sLongitudeCsvStr	= "";

									string sDepthCsvStr		= "";

									string sEpsgCodeCsvStr	= "";

									sWayPointName	= rowStringList[mapHeaderNameToCsvIndex["Location Name".Replace(" ", "")]];
									sEpsgCodeCsvStr = rowStringList[mapHeaderNameToCsvIndex["EPSG Code".Replace(" ", "")]];

									if(bHaveLatLongFields)
									{
										// use latitude, longitude	
										sLatitudeCsvStr	= rowStringList[mapHeaderNameToCsvIndex["Geodetic latitude".Replace(" ", "")]];
										sLongitudeCsvStr	= rowStringList[mapHeaderNameToCsvIndex["Geodetic longitude".Replace(" ", "")]];										
									
									}
									else
									{
										// use northing/easting
										sNorthingCsvStr	= rowStringList[mapHeaderNameToCsvIndex["Easting".Replace(" ", "")]];
										sEastingCsvStr = rowStringList[mapHeaderNameToCsvIndex["Northing".Replace(" ", "")]];
										

									}

									sDepthCsvStr = rowStringList[mapHeaderNameToCsvIndex["Depth".Replace(" ", "")]];

									try
									{
										int nEpsgCode	= 0;

										// A row whose EPSG field isn't an integer is skipped
										// silently in both modes.
										if(Int32.TryParse(sEpsgCodeCsvStr, out nEpsgCode))
										{
											// check if we have lat/long and use these to update the northings and/or eastings as appropriate
											if(bHaveLatLongFields)
											{
												double dLatitude			= 0.0;
												double dLongitude			= 0.0;
												double dDepth				= 0.0;

												if(Double.TryParse(sLatitudeCsvStr, out dLatitude) &&
													Double.TryParse(sLongitudeCsvStr, out dLongitude) &&
													Double.TryParse(sDepthCsvStr, out dDepth))
												{

													// When no UTM zone is set yet, the first lat/long
													// row to parse fixes the zone and convergence, so
													// every later row is converted into that same zone.
													if(String.IsNullOrEmpty(m_MainUICore.GeodesyManager.CurrentUTMZone))
													{
														LatLongObs latLongObsInit	= new LatLongObs(new LatLongObsUID(),
															null,null,null, 
															InstrumentTime.MinValue,
															dLatitude,true,
															dLongitude,true,
															-dDepth,true);

														string sUTMZone				= m_MainUICore.GeodesyManager.GetUTMZone(latLongObsInit);

														double dConvergence			= m_MainUICore.GeodesyManager.CalculateConvergence(latLongObsInit, sUTMZone);

														m_MainUICore.GeodesyManager.SetUTMZoneAndConvergence(sUTMZone, dConvergence);

													}

													double dNorthing			= 0.0;
													double dEasting				= 0.0;

													bool bLatLongToUtmOK = m_MainUICore.GeodesyManager.ConvertLatLongToUTMUsingCurrentUTMZone(dLatitude, dLongitude,
																							out dNorthing, 
																							out dEasting);

													// Rows whose lat/long can't be converted in the
													// current zone are dropped without a message.
													if(bLatLongToUtmOK)
													{
														listWayPointInfo.Add(new WayPointInfo(sWayPointName, dEasting, dNorthing, dDepth)); // switch northings For Uk Grid to east/north convention
													}

												}

											}
											else
											{
												// use existing northing/easting
												double dNorthing	= 0.0;
												double dEasting		= 0.0;
												double dDepth		= 0.0;

												if(Double.TryParse(sEastingCsvStr, out dEasting) &&
													Double.TryParse(sNorthingCsvStr, out dNorthing) &&
													Double.TryParse(sDepthCsvStr, out dDepth))
												{

													// ADD to waypoint list if current UTM zone matches that in csv file
													bool bCurrentUtmZoneMatchesImport = csvImport.IsEpsgCodeValidForCurrentUTMzone(nEpsgCode);
													if(bCurrentUtmZoneMatchesImport)
													{
														listWayPointInfo.Add(new WayPointInfo(sWayPointName, dNorthing, dEasting, dDepth)); // switch northings For Uk Grid to east/north convention

													}
													else
													{   // unable to add waypoint due to differing epsg code/zones!
														// The explanatory heading lines are added only on
														// the first rejected row, so the summary has one
														// heading followed by one line per rejected
														// waypoint.
														if (listErrorMessages.Count == 0)
														{
															listErrorMessages.Add("Ignoring importing following Waypoints, when we're expecting epsg code for");
															listErrorMessages.Add("utm zone " + m_MainUICore.GeodesyManager.CurrentUTMZone + ".");
															listErrorMessages.Add("");
														}
														listErrorMessages.Add("    '" + sWayPointName + "' found with epsg code " + nEpsgCode + ".");
													}

												}

											}

								
										}
									}
									catch(Exception excep)
									{
										WindowsEvent.Log(excep);
									}
								}
							}
							catch(Exception excep)
							{
								WindowsEvent.Log(excep);
							}
						}
					}

					if(listErrorMessages.Count() > 0)
					{
						string sSummaryErrorMessage = String.Empty;
						string sConcat = String.Empty;

						// Joins the messages with newlines and no trailing separator, e.g. three
						// lines give "a\r\nb\r\nc" on Windows.
						foreach(string errMessage in listErrorMessages)
						{
							sSummaryErrorMessage += sConcat + errMessage;
							sConcat = Environment.NewLine;
						}

						MessageForm.ShowDialog(sSummaryErrorMessage, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
					}

				}
			}
			catch(Exception excep)
			{
				// Failures in this method only go to the console, not the event log, and the
				// waypoints gathered so far are still returned.
				Console.WriteLine(excep);
			}



			return listWayPointInfo;
		}



		/// <summary>
		/// Writes waypoints in the legacy nav layout; a null or empty list or an empty path writes
		/// nothing and does not create the file.
		/// </summary>
		private void WriteWayPointInfoToNavFile(string sExportFilePath, List<WayPointInfo> allExistingWaypoints)
		{
			try
			{
				if(allExistingWaypoints != null)
				{
					if(allExistingWaypoints.Count > 0)
					{
						if(!String.IsNullOrEmpty(sExportFilePath))
						{
							// FileMode.Create overwrites any existing file at the path.
							using(StreamWriter sw	= new StreamWriter(new FileStream(sExportFilePath, FileMode.Create, FileAccess.Write, FileShare.Write)))
							{
						
							// file preamble must look identical to legacy format
							sw.Write("// Fusion 6G Navigation File - version 1.00\r\n");
							sw.Write("// \r\n");

							for(int nIter=0; nIter<allExistingWaypoints.Count; nIter++)
							{
								WayPointInfo wayPointInfo = allExistingWaypoints[nIter];

								if(wayPointInfo != null)
								{
									// IMPORTANT NOTE: .nav file uses same depth convention as within Nav, GUI and in NReferenceFrame dlg's ONLY (i.e. -ve is down)
									double dDepthNav = wayPointInfo.Depth * -1.0;
									// Each row is name, WAYPOINT, Eastings, Northings, then the
									// negated depth, all to three decimals with eight empty fields
									// after them, e.g. Depth 50 is written as -50.000;
									// ReadWayPointInfoFromNavFile negates it back.
									string formattedWayPoint = String.Format("{0},WAYPOINT,{1:0.000},{2:0.000},{3:0.000},,,,,,,,\r\n", wayPointInfo.Name, wayPointInfo.Eastings, wayPointInfo.Northings, dDepthNav); // switch northings for uk grid to east/north convention
									
									sw.Write(formattedWayPoint);

								}
							}

							}

						}
					}
				} 
			}
			catch(Exception excep)
			{
				WindowsEvent.Log(excep);
			}
		}

		/// <summary>
		/// Writes waypoints as CSV with a header row from CsvExport, converting each one from the
		/// current UTM zone to lat/long.
		/// </summary>
		private void WriteWayPointInfoToCsvFile(string sExportFilePath, List<WayPointInfo> allExistingWaypoints)
		{
			try
			{
				if(allExistingWaypoints != null)
				{
					if(allExistingWaypoints.Count > 0)
					{
						if(!String.IsNullOrEmpty(sExportFilePath))
						{
							using(StreamWriter sw	= new StreamWriter(new FileStream(sExportFilePath, FileMode.Create, FileAccess.Write, FileShare.Write)))
							{
						
							string sHeaderFields = Ixmebex.BeaconSetup.CsvExport.CreateRowFromFields(Ixmebex.BeaconSetup.CsvExport.GenerateHeaderFields());
							sw.Write(sHeaderFields + "\r\n");

							// Every row carries the same fixed EPSG code for geographic lat/long,
							// whatever the current UTM zone.
							int nEpsgCode = 4326;

							for(int nIter=0; nIter<allExistingWaypoints.Count; nIter++)
							{
								WayPointInfo wayPointInfo = allExistingWaypoints[nIter];

								if(wayPointInfo != null)
								{
									#region LAT LONG INFO


									double dLatitude	= 0.0;
									double dLongitude	= 0.0;

									// Waypoints that fail conversion are left out of the file
									// without any message.
									if (m_MainUICore.GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(wayPointInfo.Northings, wayPointInfo.Eastings,
											out dLatitude, out dLongitude))
									{
										// Latitude and longitude are written to seven decimals and
										// depth, not negated, to three, followed by empty fields
										// for the remaining header columns.
										string formattedWayPoint = String.Format("{0},{1},{2:0.0000000},{3:0.0000000},{4:0.000},,,,,,,,,,,,,,,,,,,,,\r\n",
											wayPointInfo.Name,
											nEpsgCode,
											dLatitude,
											dLongitude,
											wayPointInfo.Depth);

										sw.Write(formattedWayPoint);

									}

									#endregion LAT LONG INFO
								}
							}

							}

						}
					}
				}
			}
			catch(Exception excep)
			{
				WindowsEvent.Log(excep);
			}
		}

	}
}
