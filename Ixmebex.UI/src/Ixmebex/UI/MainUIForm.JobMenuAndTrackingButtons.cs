/*
 * Main form handlers that turn user actions into calls on the reference frame manager, the job
 * file manager and the tracker, and record each action through LogUserTransaction. The beacon and
 * tracking handlers use the frame selected on the chart or a tracking button's UID to read or
 * change that frame's state, parent and calibration. The job handlers share one order before any
 * job is replaced or shut down: save settings locally, close child forms, clear the UI, then start
 * the asynchronous job operation. Only the guided setup entry point is public; it acts only while
 * the guide window is open.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Microsoft.Win32;

using Ixmebex.UIControls;
using Ixmebex.NReferenceFrame;
using Ixmebex.Tracking;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using System.Windows.Interop;

namespace Ixmebex.UI
{
	public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog
	{
		#region Construction & destruction

		/// <summary>
		/// Context menu handler for a beacon selected on the chart. The menu item's Tag decides the
		/// action: a BeaconCalibrationState value sets calibration, and any other Tag, including
		/// null, is taken as a new parent frame UID. Nothing happens when no chart object is
		/// selected.
		/// </summary>
		private void BeaconContextMenuHandler(object sender, EventArgs e)
		{
			ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
			if (menuItem != null)
			{
				if (m_SelectedChartObject != null)
				{
					IReferenceFrameManager referenceFrameManager = m_MainUICore.ReferenceFrameManager;

					// Defaults apply to whichever branch is not taken, so only one of calibState
					// or parentUID is used per click.
					BeaconCalibrationState calibState = BeaconCalibrationState.NotInUse;
					ReferenceFrameUID parentUID = null;
					bool parentUID_valid = false;

					//Check to see what the menu item tag type is

					if (menuItem.Tag is BeaconCalibrationState)
					{
						calibState = (BeaconCalibrationState)menuItem.Tag;
					}
					else
					{
						parentUID_valid = true;
					}

					if (parentUID_valid)
					{
						// A null Tag, or a Tag that is not a ReferenceFrameUID, leaves parentUID
						// null, and the beacon is then given no parent.
						parentUID = menuItem.Tag != null ? menuItem.Tag as ReferenceFrameUID : null;
						IReferenceFrame selectedChartObjRefFrame = referenceFrameManager.GetReferenceFrame(m_SelectedChartObject);
						// The current parent is looked up only to name it in the transaction log;
						// a frame with no parent is logged as "null".
						ReferenceFrameUID selectedChartOblRefFrameUID = selectedChartObjRefFrame.GetParentUID();

						IReferenceFrame ChartObjRefFrameParent = null;
						if (selectedChartOblRefFrameUID != null)
						{
							ChartObjRefFrameParent = referenceFrameManager.GetReferenceFrame(selectedChartOblRefFrameUID);

						}

						IReferenceFrame parentRefFrame = null;

						if (parentUID != null)
						{
							parentRefFrame = referenceFrameManager.GetReferenceFrame(parentUID);
						}
						string prevParent = ChartObjRefFrameParent == null ? "null" : ChartObjRefFrameParent.GetName();
						string newParent = parentRefFrame == null ? "null" : parentRefFrame.GetName();
						// The change still goes ahead when the beacon is not tracked; the dialog
						// only tells the user about it.
						if (selectedChartObjRefFrame.GetState() != State.Tracking)
						{
							MessageForm.ShowDialog("Please note that " + selectedChartObjRefFrame.GetName() + " is not being tracked", MessageBoxButtons.OK, false);
						}
						// The log records the old and new parent names before SetParent runs, so
						// the old name is still available.
						LogUserTransaction("Change Beacon " + selectedChartObjRefFrame.GetName(), "Parent", prevParent, newParent);

						referenceFrameManager.SetParent(true, m_SelectedChartObject, parentUID);

						return;

					}
					else
					{
						IReferenceFrame selectedChartObjRefFrame = referenceFrameManager.GetReferenceFrame(m_SelectedChartObject);
						if (selectedChartObjRefFrame.GetState() != State.Tracking)
						{
							MessageForm.ShowDialog("Please note that " + selectedChartObjRefFrame.GetName() + " is not being tracked", MessageBoxButtons.OK, false);
						}
						// The old calibration state is read and logged before it is overwritten on
						// the next line.
						LogUserTransaction("Change Beacon Calibration State", selectedChartObjRefFrame.GetName(), selectedChartObjRefFrame.GetBeaconCalibrationState().ToString(), calibState.ToString());
						selectedChartObjRefFrame.SetBeaconCalibrationState(calibState);
					}
				}
			}
		}

		private void ClearPositionHistoryMenuItem_Click(object sender, EventArgs e)
		{
			LogUserTransaction("NavChart Snail Trails cleared");
			Chart_ClearHistory();
		}

		/// <summary>
		/// Runs when the user confirms the popup shown by TrackingButton_ButtonClick. The frame to
		/// stop is found from the tracking button the popup was opened from.
		/// </summary>
		private void m_PopupHelper_PopupClosed(object sender, PopupClosedEventArgs e)
		{
			PopupConfirmForm form = e.Popup as PopupConfirmForm;
			TrackingButton trackingButton = form.OriginatingButton as TrackingButton;
			IReferenceFrame referenceFrame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(trackingButton.UID);

			LogUserTransaction("Change Tracking", referenceFrame.GetName(), "OFF (confirmed)");
			referenceFrame.StopTracking();
		}

		/// <summary>
		/// Cancelling the popup leaves tracking running, so there is nothing to do.
		/// </summary>
		private void m_PopupHelper_PopupCancel(object sender, PopupCancelEventArgs e)
		{

		}


		/// <summary>
		/// Toggles tracking for the frame behind a tracking button. Only the master of a redundant
		/// pair may change tracking; any other instance just shows the not-master warning. Frames
		/// in any state other than TRACKING or NOT_TRACKING are left alone.
		/// </summary>
		private void TrackingButton_ButtonClick(object sender, TrackingButtonEventArgs args)
		{
			if (Ixmebex.SystemManager.Redundancy.IsMaster)
			{
				TrackingButton trackingButton = args.TrackingButton;
				IReferenceFrame referenceFrame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(trackingButton.UID);

				if (referenceFrame != null)
				{
					State state = referenceFrame.GetState();

					if (state == State.Tracking)
					{
						// Stopping needs confirmation when the product setting asks for it, and
						// always for the surface vessel itself. Without confirmation tracking
						// stops at once.
						if (Ixmebex.ProductSettings.RequireConfirmButtonForMobileTrackingOFF || trackingButton.UID is SurfaceVesselReferenceFrameUID)
						{
							PopupConfirmForm popup = new PopupConfirmForm();
							popup.OriginatingButton = trackingButton;

							System.Drawing.Size size = popup.ClientSize;
							// The popup is placed just under the button, using screen coordinates
							// of the button's top-left corner.
							Point p = trackingButton.PointToScreen(new Point(0, 0));
							p.Y += trackingButton.Height;

							//attempt to stop popup being drawn off screen
							foreach (Screen scr in Screen.AllScreens)
							{
								if (scr.Bounds.Contains(p))
								{
									// If the popup would reach within 10 pixels of the bottom of
									// the working area of the screen that holds the point, it is
									// moved up to sit above the button. For example, with a 30
									// pixel button and a 100 pixel popup, p.Y goes down by 130, so
									// the popup ends just above the button's top edge.
									if (p.Y + size.Height + 10 > scr.WorkingArea.Bottom)
									{
										p.Y -= trackingButton.Height;
										p.Y -= size.Height;
									}
									break;
								}
							}

							m_PopupHelper.ShowPopup(this, popup, p);
						}
						else
						{
							LogUserTransaction("Change Tracking", referenceFrame.GetName(), "OFF (no confirmation)");
							referenceFrame.StopTracking();
						}
					}
					else if (state == State.NotTracking)
					{
						bool bStartTracking = true;

						// With no Transceiver the Beacon cannot be tracked.
						bool bTrackingReceiverPresent = false;

						// A transceiver counts only if it reports USBL range observables and its
						// reference frame exists and is not cloaked. One such transceiver is
						// enough.
						foreach (ITransceiver transceiver in m_MainUICore.DeviceProviderCore.GetDeviceListByType<ITransceiver>())
						{
							if (transceiver.GetDeviceObservables().Contains(typeof(IUSBLRangeObs)))
							{
								// Found transceiver that is reporting USBL observables...
								IReferenceFrame transceiverReferenceFrame = m_MainUICore.ReferenceFrameManager.GetReferenceFrame(transceiver.GetTransceiverUID());
								if (transceiverReferenceFrame != null && !transceiverReferenceFrame.GetCloak())
								{
									//if we have at least 1 uncloaked transceiver then we can start tracking
									bTrackingReceiverPresent = true;
								}
							}
						}

						if (bTrackingReceiverPresent == false)
						{
							MessageForm.ShowDialog("Beacon cannot be tracked without a USBL Transceiver.", MessageBoxButtons.OK, false);
							if (referenceFrame.GetUID() is BeaconDeviceUID)
							{
								bStartTracking = false;
							}
						}

						// Cannot start a beacon tracking if a NAVtool is using a transceiver acoustic device
						if (ToolPreventsTracking() && referenceFrame.GetUID().GetType().IsSubclassOf(typeof(AcousticDeviceUID)))
						{
							MessageForm.ShowDialog("Cannot start tracking acoustically.\r\n\r\nClose all advanced tools first and try again", MessageBoxButtons.OK, false);
							bStartTracking = false;
						}

						if (bStartTracking)
						{
							LogUserTransaction("Change Tracking", referenceFrame.GetName(), "ON");
							// Tracking starts only after the checks above, and the transaction is
							// logged first.
							referenceFrame.StartTracking(true);
						}
					}
				}
			}
			else
			{
				MessageForm.ShowDialog(Ixmebex.SystemManager.Redundancy.NotMasterWarningMessage, MessageBoxButtons.OK, false);
			}
		}
		#endregion

		#region Button stuff

		/// <summary>
		/// Moves to the next colour scheme and wraps to zero at MaxSchemes. For example, with
		/// MaxSchemes = 3, scheme 2 becomes 3 and then 0. The setting is saved before the chart is
		/// redrawn, so the choice is kept even if the redraw fails.
		/// </summary>
		private void m_DayNightButton_ButtonClick(object sender, EventArgs e)
		{
			int newScheme = Ixmebex.UIControls.Properties.Settings.Default.ColourScheme;

			newScheme++;

			if (newScheme >= Ixmebex.Colours.ApplicationColours.MaxSchemes)
				newScheme = 0;

			Ixmebex.UIControls.Properties.Settings.Default.ColourScheme = newScheme;
			Ixmebex.UIControls.Properties.Settings.Default.Save();

			Chart_DayNight(newScheme, Ixmebex.Colours.ApplicationColours.MaxSchemes);
			LogUserTransaction("Day/Night button clicked");
		}

		/// <summary>
		/// Each toolbar button calls the matching menu handler with null sender and arguments, so
		/// those handlers must not depend on either.
		/// </summary>
		private void m_JobEditButton_Click(object sender, EventArgs e)
		{
			editJobMenuItem_Click(null, null);
		}

		private void m_ViewBeaconsButton_Click(object sender, EventArgs e)
		{
			viewBeaconsMenuItem_Click(null, null);
		}

		private void m_ViewReportsButton_Click(object sender, EventArgs e)
		{
			reportsMenuItem_Click(null, null);
		}

		private void m_ViewCommsButton_Click(object sender, EventArgs e)
		{
			commsMenuItem_Click(null, null);
		}

		private void m_ViewEventsButton_Click(object sender, EventArgs e)
		{
			eventsHistoryViewerMenuItem_Click(null, null);
		}

		private void m_ViewCommsTableButton_Click(object sender, EventArgs e)
		{
			viewCommsTableMenuItem_Click(null, null);
		}

		private void m_EnvironmentalButton_Click(object sender, EventArgs e)
		{
			environmentalMenuItem_Click(null, null);
		}
		private void m_PrintButton_Click(object sender, EventArgs e)
		{
			printScreenMenuItem_Click(null, null);
		}
		#endregion

		#region Guided Wizards
		/// <summary>
		/// Returns the open guide window, or null when GetChildWpfWindow gives back nothing of that
		/// type.
		/// </summary>
		private BeaconSetup.GuideWindow GetGuideWindow()
		{
			var wnd = GetChildWpfWindow(typeof(BeaconSetup.GuideWindow));
			return wnd as BeaconSetup.GuideWindow;
		}

		/// <summary>
		/// Takes the first surface vessel frame the manager lists. Returns null when the job has no
		/// surface vessel.
		/// </summary>
		private ReferenceFrameUID GetMainVesselUID()
		{
			List<ReferenceFrameUID> vesselUIDs = this.m_MainUICore.ReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
			if (vesselUIDs.Count > 0)
			{
				return vesselUIDs[0];
			}
			return (null);
		}


		/// <summary>
		/// Opens the modal add-device window for the main vessel with a suggested device type. The
		/// window's dialog result tells the caller whether a device was added.
		/// </summary>
		private bool InvokeAddDeviceDialogForSurfaceVessel(Type suggestedDeviceType)
		{
			var referenceFrameUID = GetMainVesselUID();
			var wnd = new CommsPortUI.AddDeviceWindow();
			SetOwner(this, wnd);
			wnd.Initialize(m_MainUICore.DeviceProviderCore, m_MainUICore.ReferenceFrameManager, this, referenceFrameUID, suggestedDeviceType);

			return wnd.ShowDialog().Value;
		}

		/// <summary>
		/// Runs one step of guided setup on behalf of the guide window. Without an open guide
		/// window the command is ignored, because the result has nowhere to be reported.
		/// </summary>
		public void StartGuidedCommand(GuidedCommand gc)
		{
            var wnd = GetGuideWindow();
			if (wnd is null)
			{
				return;
			}

			switch (gc)
			{
				case GuidedCommand.AddTransceiver:
                    // The three add-device cases work the same way: a confirmed dialog finishes
                    // the guided step, and a cancelled one tells the guide window to cancel it.
                    if (InvokeAddDeviceDialogForSurfaceVessel(typeof(TransceiverDeviceUID)))
                    {
                        wnd.FinishGuidedCommand(gc);
                    }
					else
					{
						wnd.CancelGuidedCommand(gc);
                    }
					break;

				case GuidedCommand.AddAttitude:
                    if (InvokeAddDeviceDialogForSurfaceVessel(typeof(PitchRollDeviceUID)))
                    {
                        wnd.FinishGuidedCommand(gc);
                    }
                    else
                    {
                        wnd.CancelGuidedCommand(gc);
                    }
                    break;

				case GuidedCommand.AddGNSS:
                    if (InvokeAddDeviceDialogForSurfaceVessel(typeof(PositionDeviceUID)))
                    {
                        wnd.FinishGuidedCommand(gc);
                    }
                    else
                    {
                        wnd.CancelGuidedCommand(gc);
                    }
                    break;

				case GuidedCommand.AddBeacons:
					// Adding a beacon goes to the beacon table wizard, and this method reports
					// neither finish nor cancel to the guide window for it.
					InvokeBeaconTableWithAddBeaconWizard(null);
					break;
			}
		}

		#endregion Guided Wizards

		#region Menu Handlers

		/// <summary>
		/// Creates a new job from the New Job dialog. The operating depth shown starts at the
		/// product's maximum range, is replaced by the saved default depth when application
		/// settings can be read, and is never below the product minimum. On OK, the current job's
		/// settings are saved and the UI is cleared before the asynchronous create call.
		/// </summary>
		private void newJobMenuItem_Click(object sender, EventArgs e)
		{
			LogUserTransaction("New Job form opened");
			m_ReferenceFrameForPitchRollHeadingBoxes = null;
            double maxJobRange = ProductSettings.GetMaximumOperatingRangePossible();

            // we need to read in the ApplicationSettings folder as its not created at this point.
            var appSettings = Ixmebex.ApplicationSettings.ApplicationSerializer.Open(false);
			if (appSettings != null)
			{
				// Max range of current SVS
				maxJobRange = Double.Parse(appSettings.GetSettingsData("Job", "DefaultOperatingDepthMetres"));
                if (maxJobRange < ProductSettings.GetMinimumOperatingRangePossible())
                {
                    maxJobRange = ProductSettings.GetMinimumOperatingRangePossible();
                }
            }

            IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();

            BeaconSetup.NewJobWindow dialog = new BeaconSetup.NewJobWindow();
            SetOwner(this, dialog);
            dialog.OperatingDepth = maxJobRange;
			// The template option is shown only when a job installation data file already exists
			// to build from.
			dialog.CreateFromTemplateCheckBox.Visibility = jobFileManager.JobInstallationDataFileExists() ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden;

            List<IJobFileDetails> availableJobs = jobFileManager.GetAvailableJobs();
            List<string> names = new List<string>();
			foreach (IJobFileDetails jfd in availableJobs)
			{
                try
                {
                    // Names are lowercased before the dialog uses them to check for existing job
                    // names. A job whose details throw is logged and left out of the list.
                    names.Add(jfd.Name.ToLower());
                }
                catch (Exception ex)
                {
					// possible NullReferenceException if IJobFileDetails is badly populated
					// just log the exception, we just want know what is in the Job folder
					WindowsEvent.Log(ex);
                }
            }
			dialog.ExistingJobNames = names;

            if (dialog.ShowDialog() == true)
            {
                if (dialog.OperatingDepth < ProductSettings.GetMinimumOperatingRangePossible())
                    dialog.OperatingDepth = ProductSettings.GetMinimumOperatingRangePossible();

                // we need to save this immediately as a new job needs the value for planning mode
                appSettings?.SaveSettingsData("Job", "DefaultOperatingDepthMetres", dialog.OperatingDepth.ToString("F0"));

                LogUserTransaction("New Job form Closed (OK)");

                try
                {
                    // The cast to uint truncates, so 1234.6 becomes 1234. A failure here is
                    // logged, and job creation still goes on.
                    m_MainUICore.TrackerCore.TrackerInterface.EnvironmentalManagerInterface.MaximumRange = (uint)dialog.OperatingDepth;
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                SaveNonJobSpecificSettings();
                SaveJobSpecificMainFormSettingsToLocalDOM();
                SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();

                CloseChildFormsBeforeClosingJob(false);    // necessary to clear tables

                // UI needs clearing before DAN calls occur to avoid thrown exceptions.
                ClearUI();

                // Set before the asynchronous create call so that later code can tell a new job is
                // being built.
                m_bNewJobBeingCreated = true;

				var shipTypeName = dialog.SurfaceVesselComboBox.SelectedItem as string;
				// The vessel type must be set before NewJobAsync so the new job's first vessel
				// uses it. "USV" and "RIG" match in any letter case. Anything else, including no
				// selection, gives a ship.
				if (String.Compare(shipTypeName, "USV", StringComparison.OrdinalIgnoreCase) == 0)
				{
					m_MainUICore.ReferenceFrameManager.InitialSurfaceVesselType = typeof(USVReferenceFrameUID);
				}
				else if (String.Compare(shipTypeName, "RIG", StringComparison.OrdinalIgnoreCase) == 0)
				{
					m_MainUICore.ReferenceFrameManager.InitialSurfaceVesselType = typeof(RigReferenceFrameUID);
				}
				else
				{
					m_MainUICore.ReferenceFrameManager.InitialSurfaceVesselType = typeof(ShipReferenceFrameUID);
				}

				// Leading and trailing spaces are trimmed so that " Survey " and "Survey" name the
				// same job.
				string jobName = dialog.JobNameTextBox.Text;
                jobName = jobName.Trim();

                if (dialog.CreateFromTemplateCheckBox.IsChecked == true)
                {
                    LogUserTransaction("New Job from Template", jobName);
                    jobFileManager.NewJobFromTemplateAsync(jobName, dialog.JobSummaryTextBox.Text);
                }
                else
                {
                    LogUserTransaction("New Job", jobName);
                    jobFileManager.NewJobAsync(jobName, dialog.JobSummaryTextBox.Text);
                }
            }
            else
            {
                LogUserTransaction("New Job form Closed (CANCEL)");
            }
        }

		/// <summary>
		/// Opens a job chosen from the job list, with the last job name filled in. If the job was
		/// built from a template that differs from the current one, the user can reload it against
		/// the latest template. Otherwise it loads as it is.
		/// </summary>
		private void openJobMenuItem_Click(object sender, System.EventArgs e)
		{
			LogUserTransaction("Open Job form opened");
			IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();

			FileOpenBrowseForm dialog = new FileOpenBrowseForm();
			dialog.FileTransferInterface = new JobFileTransfer(jobFileManager);
			dialog.ExtensionsOfInterest = new List<string> { "djf" };

			dialog.NameText = jobFileManager.LastJobName;

			List<IJobFileDetails> availableJobs = jobFileManager.GetAvailableJobs();
			List<FileOpenSaveDetails> fileDetailsList = new List<FileOpenSaveDetails>();
			foreach (IJobFileDetails jfd in availableJobs)
			{
				fileDetailsList.Add(new FileOpenSaveDetails(jfd.Name, jfd.LastModified, jfd.Description));
			}
			dialog.FileDetailsList = fileDetailsList;

			dialog.FileLargeImage = ImageProvider.GetFileIconALargeImage();
			dialog.FileSmallImage = ImageProvider.GetFileIconASmallImage();

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				LogUserTransaction("Open Job form closed (OK)");

				// Stays true when the job is not template based, when its template is current, or
				// when the user declines the update. Exactly one of the two load calls runs.
				bool doNormalLoad = true;
				if (jobFileManager.IsJobBasedOnTemplateAndDifferentFromCurrentTemplate(dialog.NameText))
				{
					if (MessageForm.ShowDialog("The job you are loading used an old template.\r\n\r\nDo you want to update the job with the latest settings?", MessageBoxButtons.YesNo, false) == DialogResult.Yes)
					{
						// Both load paths run the same save, close and clear sequence first, so
						// the current job's settings are stored before it is replaced.
						doNormalLoad = false;
						SaveNonJobSpecificSettings();
						SaveJobSpecificMainFormSettingsToLocalDOM();
						SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();

						CloseChildFormsBeforeClosingJob(false);    // necessary to clear tables

						// UI needs clearing before DAN calls occur to avoid thrown exceptions.
						ClearUI();

						LogUserTransaction("Open Job using latest template", dialog.NameText);
						jobFileManager.LoadJobSyncWithTemplateAsync(dialog.NameText);
					}
				}

				if (doNormalLoad)
				{
					SaveNonJobSpecificSettings();
					SaveJobSpecificMainFormSettingsToLocalDOM();
					SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();

					CloseChildFormsBeforeClosingJob(false);    // necessary to clear tables

					// UI needs clearing before DAN calls occur to avoid thrown exceptions.
					ClearUI();

					LogUserTransaction("Open Job", dialog.NameText);

					jobFileManager.LoadJobAsync(dialog.NameText);
				}
			}
			else
			{
				LogUserTransaction("Open Job form closed (CANCEL)");
			}

			// Disposal errors are ignored, because the dialog's result has already been used.
			try
			{
				dialog.Dispose();
			}
			catch { }
		}

		/// <summary>
		/// Saves the current job. Settings are first written locally, then the user is asked about
		/// updating the template only when template data changed and the template is not locked.
		/// The asynchronous save is chosen by that answer.
		/// </summary>
		private void saveJobMenuItem_Click(object sender, System.EventArgs e)
		{
			LogUserTransaction("Save Job clicked");
			IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();
			if (jobFileManager != null)
			{
				// These updates are all local and ready so that if the SVS has to close if the save over Wi-Fi fails the settings are still stored on the file system.
				SaveNonJobSpecificSettings();
				SaveJobSpecificMainFormSettingsToLocalDOM();
				SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();


				bool updateTemplate = false;

				if (jobFileManager.IsTemplateDataModified() && !jobFileManager.TemplateLock)
				{
					if (MessageForm.ShowDialog("The job you are saving contains modified template items.\r\n\r\nDo you want to update the template?", MessageBoxButtons.YesNo, false) == DialogResult.Yes)
					{
						updateTemplate = true;
					}
				}

				if (updateTemplate)
				{
					LogUserTransaction("Save Job and update template");
					jobFileManager.SaveJobAndTemplateAsync();
				}
				else
				{
					LogUserTransaction("Save Job");
					jobFileManager.SaveJobAsync();
				}
			}
		}

		/// <summary>
		/// Saves the current job under a new name. The name field starts as the last job name plus
		/// "-Copy", so "Survey1" is offered as "Survey1-Copy".
		/// </summary>
		private void saveAsJobMenuItem_Click(object sender, System.EventArgs e)
		{
			IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();
			FileOpenSaveForm dialog = new FileOpenSaveForm();
			dialog.SaveMode = true;

			dialog.NameText = jobFileManager.LastJobName + "-Copy";

			List<IJobFileDetails> availableJobs = jobFileManager.GetAvailableJobs();
			List<FileOpenSaveDetails> fileDetailsList = new List<FileOpenSaveDetails>();
			foreach (IJobFileDetails jfd in availableJobs)
			{
				fileDetailsList.Add(new FileOpenSaveDetails(jfd.Name, jfd.LastModified, jfd.Description));
			}
			dialog.FileDetailsList = fileDetailsList;

			dialog.FileLargeImage = ImageProvider.GetFileIconALargeImage();
			dialog.FileSmallImage = ImageProvider.GetFileIconASmallImage();

			dialog.Owner = this;
			LogUserTransaction("Save As Job form Opened");

			if (dialog.ShowDialog() == DialogResult.OK)
			{
				LogUserTransaction("Save As Job form Closed (OK)");
				string newJobName = dialog.NameText;

				// Surrounding spaces are trimmed before the name is logged and used.
				newJobName = newJobName.Trim();
				LogUserTransaction("Save Job as new file", newJobName);
				jobFileManager.SaveJobAsAsync(newJobName, dialog.SummaryText);

				// Runs right after the asynchronous save has been started, not after it has
				// finished.
				UpdateJobNameOnUI();
			}
			else
			{
				LogUserTransaction("Save As Job form Closed (CANCEL)");
			}

			try
			{
				dialog.Dispose();
			}
			catch { }
		}

		/// <summary>
		/// Replaces the job template with the current job. A locked template stops this with a
		/// message, and an existing template is only overwritten after the user confirms.
		/// </summary>
		private void saveAsTemplateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			LogUserTransaction("Save As Template Job clicked");
			IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();
			if (jobFileManager.TemplateLock)
			{
				MessageForm.ShowDialog("The job template is currently locked.\r\n\r\nUse Tools/Options to unlock.", MessageBoxButtons.OK, false);
				return;
			}

			bool save = false;
			// If the job installation data file already exists then double check if the user really means save as.
			if (jobFileManager.JobInstallationDataFileExists())
			{
				if (MessageForm.ShowDialog("Are you sure you want to replace the existing job template?", MessageBoxButtons.YesNo, false) == DialogResult.Yes)
				{
					save = true;
				}
			}
			else
			{
				save = true;
			}


			if (save)
			{
				LogUserTransaction("Save Job as Template");
				jobFileManager.SaveJobAsTemplate();
			}
		}

		/// <summary>
		/// Opens the dialog for overriding the UI lock. The form gets this window as its
		/// transaction log so its own actions are logged in the same place.
		/// </summary>
		private void temporaryUnlockToolStripMenuItem_Click(object sender, EventArgs e)
		{
			LogUserTransaction("Override UI Lock clicked");
			TemporaryUIUnlockForm temporaryUIUnlockForm = new TemporaryUIUnlockForm();
			temporaryUIUnlockForm.UserTransactionLog = this;
			temporaryUIUnlockForm.Owner = this;
			temporaryUIUnlockForm.ShowDialog();
		}

		/// <summary>
		/// Asks the user whether to extend a temporary UI unlock. When called from another thread
		/// it posts itself to the UI thread and returns at once. On the UI thread, Yes restarts the
		/// override timer with the minutes the user chose, and any other answer ends the override.
		/// Exceptions are logged and not passed on.
		/// </summary>
		private void ShowTemporaryUIUnlockResumeForm()
		{
			try
			{
				if (FormHelper.InvokeRequired(this))
				{
					FormHelper.BeginInvoke(this, new ShowTemporaryUIUnlockResumeFormDelegate(ShowTemporaryUIUnlockResumeForm), Array.Empty<object>());
				}
				else
				{
					LogUserTransaction("Temporary UI Unlock Resume Form displayed");

					TemporaryUIUnlockResumeForm form = new TemporaryUIUnlockResumeForm();
					form.UserTransactionLog = this;
					form.Owner = this;
					form.ShowDialog();

					if (form.DialogResult == DialogResult.Yes)
					{
						UILockState.StartTemporaryLockOverrideTimer(form.Minutes);
					}
					else
					{
						UILockState.StopTemporaryLockOverride();
					}
				}
			}
			catch (Exception e)
			{
				WindowsEvent.Log(e);
			}
		}

		/// <summary>
		/// Imports a single job file from a browsed location and then loads it. Only the first
		/// selected file is used, and multi-select is off. An OK with no files selected is logged
		/// the same as a cancel.
		/// </summary>
		private void importToolStripMenuItem_Click(object sender, System.EventArgs e)
		{
			FileBrowseForm dialog = new FileBrowseForm();
			dialog.Mode = BrowseMode.FileOpen;
			dialog.ShowAcceptButton = true;
			dialog.CancelButtonLook = CancelButtonLook.Close;
			dialog.ShowCopyPasteButtons = false;

			dialog.ExtensionsOfInterest = new List<string> { "djf" };
			dialog.WindowState = FormWindowState.Maximized;

			dialog.AllowMultiSelect = false;

			LogUserTransaction("Import Job form Opened");

			if (dialog.ShowDialog(this) == DialogResult.OK && dialog.SelectedFiles != null && dialog.SelectedFiles.Count > 0)
			{
				LogUserTransaction("Import Job form Closed (OK)");
				FileInfo source = new FileInfo(dialog.SelectedFiles[0]);
				var jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();

				if (jobFileManager != null)
				{
					string nameOfJob = string.Empty;
					// A non-null result means the copy was made, and nameOfJob then holds the
					// stored file name. Loading uses that name without its extension, so
					// "Dive.djf" loads as "Dive".
					if(jobFileManager.CreateJobFileFromExternalCopy(source.Name, dialog.SelectedPath, out nameOfJob) != null)
					{
						jobFileManager.LoadJobAsync(Path.GetFileNameWithoutExtension(nameOfJob));
						LogUserTransaction("Imported Job", nameOfJob);
					}
				}
			}
			else
			{
				LogUserTransaction("Import Job form Closed (CANCEL)");
			}

			try
			{
				dialog.Dispose();
			}
			catch { }
		}

		/// <summary>
		/// Exports the current job, by its current name, to a folder the user browses to. Any
		/// exception in the process, including from the dialog, is logged and not passed on.
		/// </summary>
		private void exportToolStripMenuItem_Click(object sender, EventArgs e)
		{
			try
			{
				var jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();
				if (jobFileManager != null)
				{
					LogUserTransaction("Export Job form Opened");
					string jobName = jobFileManager.GetCurrentJobDetails().Name;

					FileBrowseForm dialog = new FileBrowseForm();
					dialog.AllowMultiSelect = false;
					dialog.Mode = BrowseMode.FileSave;
					dialog.ShowAcceptButton = true;
					// The Delete look is used because it shows a "Cancel" caption on the button.
					dialog.CancelButtonLook = CancelButtonLook.Delete;      //to display "Cancel"
					dialog.ShowCopyPasteButtons = false;
					dialog.ExtensionsOfInterest = new List<string> { "djf" };

					dialog.Owner = this;

					if (dialog.ShowDialog() == DialogResult.OK)
					{
						LogUserTransaction("Export Job form Closed (OK)");
						jobFileManager.ExportJob(jobName, dialog.SelectedPath);
						LogUserTransaction("Export Job", jobName);
					}
					else
					{
						LogUserTransaction("Export Job form Closed (CANCEL)");
					}

					try
					{
						dialog.Dispose();
					}
					catch { }
				}
			}
			catch (Exception ex)
			{
				WindowsEvent.Log(ex);
			}
		}

		/// <summary>
		/// Asks the user to confirm closing the application. Only a Yes result shuts the system
		/// down; Cancel clears the shutdown and job closing flags, and any other result does
		/// nothing.
		/// </summary>
		private void exitMenuItem_Click(object sender, System.EventArgs e)
		{
			LogUserTransaction("Exit menu item clicked");
			// always show when exiting

			if (WindowState == FormWindowState.Minimized)
			{
				// A minimized main window is restored so the close dialog can be seen.
				WindowState = FormWindowState.Normal;
			}

			DialogResult result = DialogResult.Cancel;
			CloseAppForm form = new CloseAppForm();
			form.Owner = this;
			result = form.ShowDialog();
			try
			{
				form.Dispose();
			}
			catch { }
			form = null;


			if (result != DialogResult.Cancel)
			{
				if (result == DialogResult.Yes)
				{
					// Child forms are closed before settings are saved, so their state is stored
					// with the job settings.
					ShowShutdownMessage();
					CloseChildFormsBeforeClosingJob(true);

					SaveNonJobSpecificSettings();
					SaveJobSpecificMainFormSettingsToLocalDOM();
					SaveJobSpecificUISettingsDOMtoSystemManagerXMLString();

					// A local copy of the core is kept for the Shutdown call made after the UI has
					// been unsubscribed.
					MainUICore mainUICore = m_MainUICore;
					WindowsEvent.Log("System shutdown via MainUIHost", EventLogEntryType.Information);

					LogUserTransaction("System Shutdown");

					Ixmebex.UsageCounters.UsageCounterManager.IncrementCounter(Ixmebex.UsageCounters.Category.SvsShutdown, 1, true);

					// Both flags are set before unsubscribing and shutting down, so handlers that
					// still run can see the system is closing.
					m_bSystemShuttingDown = true;
					m_bClosingJob = true;

					UnSubscribeOnUIClosing();

					mainUICore.Shutdown();

					CloseUIBeforeShutdown();

					// Pending lock conflict logs are flushed first, because Kill ends the process
					// at once and nothing else gets to run.
					Ixmebex.Helpers.LevelledReaderWriterLockSlim.FlushPendingLockConflictLogs();       // Ensure remaining logs are sent.

					Process.GetCurrentProcess().Kill();
				}
			}
			else
			{
				m_bSystemShuttingDown = false;
				m_bClosingJob = false;
			}
		}

		/// <summary>
		/// Opens the output telegram editor as a modal dialog. It is subscribed to the shared UI
		/// hub, frames, devices and job file manager, and this window acts as its transaction log.
		/// The form is disposed once it closes.
		/// </summary>
		private void reportsMenuItem_Click(object sender, EventArgs e)
		{
			LogUserTransaction("Telegrams Editor opened");
			OutputTelegramEditorForm form = new OutputTelegramEditorForm();
			IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();
			form.Owner = this;
			form.Subscribe(m_UISubscriptionHub, m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, jobFileManager, this);
			form.ShowDialog();
			LogUserTransaction("Telegrams Editor Closed");

			try
			{
				form.Dispose();
			}
			catch { }
		}

			#endregion



		}
}
