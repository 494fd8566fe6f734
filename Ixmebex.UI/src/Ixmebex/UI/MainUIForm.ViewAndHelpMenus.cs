/*
 * Handles the main window's menu commands: each logs a user transaction, then opens a tool window
 * or dialog or changes a system setting. Most tool windows are single instances kept in the child
 * form registry. A click looks one up by type, and only when none exists does it create one, hand
 * it the core services once and then show it modeless. The comms viewer and INS tool are built by
 * hand so that this form owns them, and the comms viewer also starts a close reminder timer. The
 * support capture starts a background export whose completion event is marshalled back onto the UI
 * thread, where it writes the file. Toggling simulation stops live tracking and remembers what it
 * stopped so that it can be restarted afterwards.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using ExportSysConfigCompleteDelegate = Ixmebex.Generic.DataTypes.Primitives.BaseSuperDelegate;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.TrackerSpyHost;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.UITools;
using Ixmebex.Wpf;
using Ixmebex.ApplicationSettings;
using Ixmebex.BeaconSetup;
namespace Ixmebex.UI {
    /// <summary>
    /// System Host Main UI Form.
    /// </summary>
    public partial class MainUIForm : BaseForm, IMainUIHost, IUserTransactionLog {

        #region Alarms Viewer Form


        /// <summary>
        /// Alarms Viewer Form - Classic UI Version - opens up a modeless UI.
        /// For the new WPF UI, use the right panel.
        /// </summary>
        private void alarmsHistoryViewerMenuItem_Click(object sender, EventArgs e) {
            LogUserTransaction("Alarm Viewer Opened");

            // The wait cursor stays up while the viewer is looked up, built and shown, and is
            // reset to the default at the end of the handler.
            this.Cursor = Cursors.WaitCursor;

            // Only one alarm viewer exists at a time: an open one is reused, so Subscribe and the
            // close handler are attached just once per instance.
            AlarmsViewerForm alarmsViewerForm = GetChildForm(typeof(AlarmsViewerForm)) as AlarmsViewerForm;

            if ( alarmsViewerForm == null ) {
                alarmsViewerForm = CreateChildForm(typeof(AlarmsViewerForm)) as AlarmsViewerForm;
                alarmsViewerForm.Subscribe( m_UISubscriptionHub,
                                            m_MainUICore.SystemManagerCore,
                                            m_MainUICore.ReferenceFrameManager,
                                            TimeProvider,
                                            this );
                // When the viewer goes away, the close handler works out again whether the alarm
                // indicator button must come back.
                alarmsViewerForm.FormClose +=
                    new AlarmsViewerForm.FormCloseDelegate( AlarmsHistoryViewerClose );
            }

            alarmsViewerForm.ShowModeless();

            // Opening the viewer hides the indicator button and clears its lit and flashing
            // states; AlarmsHistoryViewerClose brings them back when unacknowledged alarms remain.
            if ( AlarmButton.Visible ) {
                AlarmButton.Hide();
                AlarmButton.On = false;
                AlarmButton.Flashing = false;
            }

            this.Cursor = Cursors.Default;
        }


        /// <summary>
        /// Runs when the alarm viewer closes and reads the alarm manager's counts to decide whether
        /// the indicator button is shown again, lit and flashing. Each link from the UI core down
        /// to the status object is null-checked, and any null leaves the button as it is.
        /// </summary>
        public void AlarmsHistoryViewerClose( object sender,
            IList<EventArgs> eaList) {

            // The same check runs once for each event args item; an empty list does nothing, not
            // even the log entry.
            foreach (EventArgs ea in eaList)
            {
                LogUserTransaction( "Alarm Viewer Closed" );

                IAlarmManagerStatus alarmManagerStatus = null;
                if( m_MainUICore != null ) {
                    ISystemManagerCore sysCore = m_MainUICore.SystemManagerCore;
                    if( sysCore != null ) {
                        IAlarmManager alarmManager = sysCore.GetAlarmManager();
                        if( alarmManager != null ) {
                            alarmManagerStatus = alarmManager.GetAlarmManagerStatus();
                            
                            if( alarmManagerStatus != null ) {
                                // Worked example: set counts of 2 critical, 1 high and 3 low give
                                // 6 alarms; acknowledged counts of 1, 1 and 0 give 2, so 4 are
                                // unacknowledged.
                                int totalAlarms = alarmManagerStatus.SetCritical + alarmManagerStatus.SetHigh + alarmManagerStatus.SetLow;
                                int totalAlarmsAck = alarmManagerStatus.AckCritical + alarmManagerStatus.AckHigh + alarmManagerStatus.AckLow;
                                int totalAlarmsNotAck = totalAlarms - totalAlarmsAck;
                                // Only critical and high alarms count toward flashing: in the
                                // example above (2 + 1) - (1 + 1) = 1, so the button flashes.
                                // Unacknowledged low alarms alone give a lit, steady button.
                                int unacknwoledgedCriticalHighAlarms =
                                    alarmManagerStatus.SetCritical +
                                    alarmManagerStatus.SetHigh -
                                    (alarmManagerStatus.AckCritical +
                                    alarmManagerStatus.AckHigh);

                                // The button returns only when its display is enabled and at least
                                // one alarm is unacknowledged; otherwise it stays hidden, as the
                                // open handler left it.
                                if (m_bAlarmButtonVisible && (totalAlarmsNotAck > 0)) {
                                    if ((AlarmButton != null) && (!AlarmButton.Visible)) {
                                        AlarmButton.Show();
                                    }
                                    AlarmButton.On = true;
                                    AlarmButton.Flashing = (unacknwoledgedCriticalHighAlarms > 0);
                                    // Bounds gives the form's outer rectangle, so the button sits
                                    // 8 pixels in from its bottom-right corner. For example, a
                                    // form spanning 0..1280 by 0..1024 with a 40x40 button places
                                    // it at (1232, 976).
                                    Rectangle rect = this.Bounds;
                                    AlarmButton.Location = new Point(
                                        rect.Right - m_AlarmButton.Size.Width - 8,
                                        rect.Bottom - m_AlarmButton.Size.Height - 8);
                                }
                            }
                        }
                    }
                }

            }

        }

        #endregion

        #region Events Viewer Form

        /// <summary>
        /// Opens the events viewer and reuses the open instance when there is one, so Initialize
        /// runs only for a newly created viewer.
        /// </summary>
        private void eventsHistoryViewerMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Events Viewer Opened" );


            this.Cursor = Cursors.WaitCursor;

            // Find the already open Events Viewer if it exists
            EventsViewerForm eventsViewerForm = GetChildForm( typeof( EventsViewerForm ) ) as EventsViewerForm;

            if ( eventsViewerForm == null ) {
                eventsViewerForm = CreateChildForm( typeof( EventsViewerForm ) ) as EventsViewerForm;
                eventsViewerForm.Initialize(m_UISubscriptionHub, m_MainUICore.SystemManagerCore, TimeProvider);
            }

            eventsViewerForm.ShowModeless();


            this.Cursor = Cursors.Default;
        }

		#endregion

        #region Group Status Viewer Form

        private void groupReplyStatusViewerMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Group Reply Status Viewer Opened" );
            this.Cursor = Cursors.WaitCursor;

            // Find the already open Group Reply Status Window if it exists
            StatusScrollerForm statusWindow = GetChildForm( typeof( StatusScrollerForm ) ) as StatusScrollerForm;

            // A new status window gets the observation manager and device provider once. Every
            // click, on a new or reused window, then repositions and resizes it.
            if ( statusWindow == null ) {
                statusWindow = CreateChildForm( typeof( StatusScrollerForm ) ) as StatusScrollerForm;
                statusWindow.Initialise( m_MainUICore.ObservationManager, m_MainUICore.DeviceProviderCore );
            }

            statusWindow.ShowModeless();
            // Position and size are applied after ShowModeless on every click. A moved or resized
            // window therefore snaps back to 8 pixels right of and 93 below the main form's
            // top-left corner.
            statusWindow.Location = new Point( Location.X + 8, Location.Y + 93 ); // 378x720
            statusWindow.Size = new Size( 378, 720 );

            this.Cursor = Cursors.Default;
        }

        #endregion

        #region Job Editor Form
        private void editJobMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Job Editor Opened" );

            this.Cursor = Cursors.WaitCursor;

            // Find the already open job editor if it exists
            NavJobEditorForm jobEditor = GetChildForm( typeof( NavJobEditorForm ) ) as NavJobEditorForm;

            // The job editor is subscribed to most of the core's managers and also gets this form
            // as host and transaction log; a reused editor keeps its original subscriptions.
            if ( jobEditor == null ) {
                jobEditor = CreateChildForm( typeof( NavJobEditorForm ) ) as NavJobEditorForm;
                jobEditor.Subscribe( this,
                                     m_MainUICore.ReferenceFrameManager,
                                     m_MainUICore.GeodesyManager,
                                     m_MainUICore.FilterManager,
                                     m_MainUICore.DeviceProviderCore,
                                     m_MainUICore.SystemManagerCore,
                                     m_MainUICore.SchedulerCore,
                                     m_UISubscriptionHub,
                                     this,
                                     this,
                                     m_MainUICore.TrackerCore);
            }

            jobEditor.ShowModeless();

            this.Cursor = Cursors.Default;
        }
        #endregion

        #region Comms Viewer Form

        /// <summary>
        /// Bring up the comms viewer form.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void commsMenuItem_Click( object sender, EventArgs e ) {

            LogUserTransaction( "Comms Viewer Opened" );


            this.Cursor = Cursors.WaitCursor;

            // Find the already open NAV Comms Viewer if it exists
            CommsViewerForm commsViewerForm = GetChildForm( typeof( CommsViewerForm ) ) as CommsViewerForm;
            if ( commsViewerForm == null ) {
                // Create the form manually so that MainUIForm is the owner
                // Hence when the main window closes is will close the comms viewer window
                Type formType = typeof(CommsViewerForm);
                // The registry key is the type's full name, the same key that
                // CommsViewer_FormClosing removes, so this hand-built path stays in step with
                // CreateChildForm's bookkeeping.
                string formName = formType.ToString();
                // Dictionary.Add would also throw on a repeated key; this check reports the
                // problem with the form name instead.
                if (m_ChildForms.ContainsKey(formName)) {
                    throw new ApplicationException(string.Format("MainUIForm.CreateChildForm attempting to create a duplicate form: {0}", formName));
                }
                // Create an instance of this type with an time provider constructor
                var time = m_TimeProvider;
                // Activator.CreateInstance picks the constructor that accepts the time provider
                // argument and throws if the type has none.
                commsViewerForm = Activator.CreateInstance(formType, time) as CommsViewerForm;
                m_ChildForms.Add(formName, commsViewerForm);
                // CommsViewer_FormClosing handles this viewer's cleanup: it saves settings,
                // removes the registry entry and stops the reminder timer.
                commsViewerForm.FormClosing += CommsViewer_FormClosing;
                commsViewerForm.Owner = this;
               
                commsViewerForm.Subscribe(m_MainUICore.DeviceProviderCore, m_UISubscriptionHub, TimeProvider);

                // Saved window settings are loaded after subscribing and before the first show.
                LoadChildFormSettings( commsViewerForm );

                // The timer starts only when a viewer is created, so reopening an existing viewer
                // does not restart the 10 minute countdown.
                m_CommsViewerActiveTimer.Interval = 600000;  // 10 minutes
                m_CommsViewerActiveTimer.Start();
            }

            commsViewerForm.ShowModeless();


            this.Cursor = Cursors.Default;

        }

        /// <summary>
        /// Fires 10 minutes after the comms viewer was created and asks whether to close it.
        /// </summary>
        private void m_CommsViewerActiveTimer_Tick( object sender, EventArgs e ) {
            // Stopping the timer first makes it one-shot, so the prompt is never repeated, even
            // after a No answer.
            m_CommsViewerActiveTimer.Stop();

            // Helps when debugging to offer an opt-out
            if( m_bAllowCommsViewersToStayOpenForever ) {
                return;
            }

            try {
                // The prompt closes itself after 5 minutes. The last argument is its default
                // result, and the log line below treats a timeout like a Yes answer.
                if (MessageForm.ShowDialogWithTimeout("The Comms Viewer should be closed when not in use.\r\n\r\nClose it now?",
                                                      MessageBoxButtons.YesNo, // The dialog buttons to show
                                                      300000,                  // 300000ms == 5 mins.
                                                      DialogResult.Yes) == System.Windows.Forms.DialogResult.Yes)
                {

                    // The viewer is looked up again because it may have been closed while the
                    // prompt was up; closing it runs CommsViewer_FormClosing.
                    CommsViewerForm form = GetChildForm(typeof(CommsViewerForm)) as CommsViewerForm;
                    if (form != null)
                    {
                        LogUserTransaction("Comms Viewer is Closing either due to timeout, or user prompt");
                        form.Close();
                    }
                }
            } catch(Exception ex) { // Could be thread sync - but not really that interested.
                WindowsEvent.Log( ex );
            }
        }

		/// <summary>
		/// Comms Viewer Form close event handler.
		/// </summary>
		/// <param name="sender">Source.</param>
		/// <param name="e">Event Args.</param>
		void CommsViewer_FormClosing( object sender, FormClosingEventArgs e ) {
            // Only a BaseForm sender is handled; any other sender is ignored.
            BaseForm bf = sender as BaseForm;
            if( bf != null ) {
                // Settings are saved before anything is torn down, so the next viewer reloads the
                // same layout through LoadChildFormSettings.
                SaveChildFormSettings( bf );

                // While the system is shutting down, the viewer is left subscribed; otherwise it
                // detaches from the services passed to Subscribe when it was created.
                if( !m_bSystemShuttingDown ) {
                    bf.UnSubscribe();
                }
                // Removing the registry entry lets the next menu click build a fresh viewer;
                // without this, the duplicate check in commsMenuItem_Click would throw for the
                // same key.
                if (m_ChildForms.ContainsKey(bf.GetType().ToString()))
                {
                    m_ChildForms.Remove(bf.GetType().ToString());
                }

          
                // The reminder timer exists only for this viewer, so it is stopped here and no
                // prompt fires about a viewer that is already closed.
                m_CommsViewerActiveTimer.Stop();

                LogUserTransaction("Comms Viewer is Closing");
            }

		}
	
		/// <summary>
		/// INS Tool menu item click event handler, launches the INS Tool.
		/// </summary>
		/// <param name="sender">Source.</param>
		/// <param name="e">Event Args.</param>
		private void viewINSMenuItem_Click( object sender, EventArgs e ) {
		    LogUserTransaction( "INS Tool Opened" );
		    
		    this.Cursor = Cursors.WaitCursor;

		    // Find the already open INS Tool if it exists
		    INSForm insFrm = GetChildForm( typeof( INSForm ) ) as INSForm;

            // Built by hand like the comms viewer so that this form is its owner, but it uses the
            // parameterless constructor and the shared ChildForm_FormClosing handler, and it
            // starts no reminder timer.
            if( insFrm == null ) {
                Type formType = typeof(INSForm);
                string formName = formType.ToString();
                if (m_ChildForms.ContainsKey(formName))
                {
                    throw new ApplicationException(string.Format("MainUIForm.CreateChildForm attempting to create a duplicate form: {0}", formName));
                }
                insFrm = Activator.CreateInstance(formType) as INSForm;
                m_ChildForms.Add(formName, insFrm);
                insFrm.FormClosing += ChildForm_FormClosing;
                insFrm.Owner = this;

                // The INS tool receives the hub, the device provider, the reference frame,
                // observation and filter managers and the time provider once, when it is created.
                insFrm.Subscribe(m_UISubscriptionHub, m_MainUICore.DeviceProviderCore, m_MainUICore.ReferenceFrameManager, m_MainUICore.ObservationManager, m_MainUICore.FilterManager, TimeProvider);

                LoadChildFormSettings( insFrm );
            }

		    insFrm.ShowModeless();

		    this.Cursor = Cursors.Default;
		}
	
        /// <summary>
        /// Environmental menu item clicked event handler.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void environmentalMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Environment Dialog Opened" );
            // A fresh environmental dialog is built on every click and shown modally; ShowDialog
            // blocks until it closes, so the closing log entry directly follows it.
            EnvironmentalMainForm environmentalMainForm = new EnvironmentalMainForm();
            environmentalMainForm.EnvironmentalManagerInterface =
                m_MainUICore.TrackerCore.TrackerInterface.EnvironmentalManagerInterface;
            environmentalMainForm.DeviceProviderInterface = m_MainUICore.DeviceProviderCore;
            environmentalMainForm.UserTransactionLog = this;
            environmentalMainForm.UISubscription = m_UISubscriptionHub;
            environmentalMainForm.ShowDialog();

            LogUserTransaction( "Environment Dialog Closed" );
            // Forms shown with ShowDialog are not disposed when they close, so it is disposed
            // here; any exception from disposal is ignored.
            try {
                environmentalMainForm.Dispose();
            }
            catch {
            }
            
        }

		/// <summary>
		/// Geodesy menu item clicked event handler.
		/// </summary>
		/// <param name="sender">Source.</param>
		/// <param name="e">Event Args.</param>
		private void goedesyMenuItem_Click(object sender, EventArgs e)
		{
            LogUserTransaction( "Geodesy Dialog Opened" );

            // Uses the same modal pattern as the environmental dialog, with the geodesy manager
            // taken from the tracker interface and this form as host.
            GeodesyMainForm geodesyMainForm = new GeodesyMainForm();
            geodesyMainForm.GeodesyManagerInterface = m_MainUICore.TrackerCore.TrackerInterface.GeodesyManagerInterface;
            geodesyMainForm.MainUIHost = this;
            geodesyMainForm.ShowDialog();

            LogUserTransaction( "Geodesy Dialog Closed" );

            try {
                geodesyMainForm.Dispose();
            }
            catch {
            }
		}

		/// <summary>
		/// Show TAM/RPT/eT Hardware User Manual menu item.
		/// </summary>
		/// <param name="sender">Source.</param>
		/// <param name="e">Event Args.</param>
        private void showHardwareManualMenuItem_Click(object sender, EventArgs e)
        {	 
			// Works out the documentation folder from the Paths/Documentation setting and lets the
			// user pick one PDF there, which is then opened with its associated application.
			string     sDocumentationPath = string.Empty;

			// If the settings cannot be opened the handler does nothing; unlike the user manual
			// handler, it logs no user transaction.
			ApplicationSerializer appSerializer = ApplicationSerializer.Open( false );
			if ( appSerializer != null ) {
				string sDocumentationSetting = appSerializer.GetSettingsData( "Paths", "Documentation" );
				// A setting containing a drive separator such as C:\ or a UNC prefix \\ is used as
				// an absolute path. Anything else is appended to the private folder path, so a
				// setting of \Docs becomes the private folder path followed by \Docs.
				if (sDocumentationSetting.Contains(":\\") || sDocumentationSetting.Contains("\\\\"))
				{
					sDocumentationPath = sDocumentationSetting;
				}
				else {
					sDocumentationPath = FolderHelper.GetPrivateFolderPath();
					sDocumentationPath += sDocumentationSetting;
				}
			    // When the result is exactly the default documentation folder under the install
			    // name, the HardwareManuals subfolder is used; a custom path is used as given.
			    if( sDocumentationPath == FolderHelper.GetPrivateFolderPath() + "\\Ixmebex\\" + ProductSettings.InstallName + "\\Documentation" ) {
			        sDocumentationPath += "\\HardwareManuals";
			    }

				// A missing folder ends the handler silently, with no message.
				if( new DirectoryInfo( sDocumentationPath ).Exists ) {

					FileBrowseForm fileBrowse = new FileBrowseForm();
					fileBrowse.ExtensionsOfInterest = new List<string>() { "PDF"};
					fileBrowse.InitialPath = sDocumentationPath;
					fileBrowse.AllowMultiSelect = false;
					fileBrowse.Mode = BrowseMode.OpenFile;
					fileBrowse.ShowCopyPasteButtons = false;
					fileBrowse.ShowDialog();

					// Only the first selection is used; cancelling leaves SelectedFiles null or
					// empty, and nothing opens.
					if ( fileBrowse.SelectedFiles != null && fileBrowse.SelectedFiles.Count > 0)
					{
						// Process.Start with a file path hands it to the shell, which opens it
						// with its associated viewer.
						System.Diagnostics.Process.Start(new ProcessStartInfo(fileBrowse.SelectedFiles[0]));
					}
				}
			}
        }

        /// <summary>
        /// View Training Videos Click Event Handler.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void showTrainingVideosMenuItem_Click( object sender, EventArgs e ) {
            // Every step sits inside the try, so errors go to the Windows event log instead of
            // propagating out of the click handler.
            try {
                LogUserTransaction( "Launch Taining Videos Folder" );
                ApplicationSerializer appSerializer = ApplicationSerializer.Open( false );
                if( appSerializer != null ) {
                    // The training video setting is always appended to the private folder path,
                    // with no check for an absolute path.
                    string videoFolther = FolderHelper.GetPrivateFolderPath() + appSerializer.GetSettingsData( "Paths", "TrainingVideos" );
                    if( new DirectoryInfo( videoFolther ).Exists ) {
                        FileBrowseForm fileBrowse = new FileBrowseForm();
                        // The * entry lets any file type be picked.
                        fileBrowse.ExtensionsOfInterest = new List<string>() { "*" };
                        fileBrowse.InitialPath = videoFolther;
                        fileBrowse.AllowMultiSelect = false;
                        fileBrowse.Mode = BrowseMode.OpenFile;
                        fileBrowse.ShowCopyPasteButtons = false;
                        fileBrowse.ShowDialog();

                        if( fileBrowse.SelectedFiles != null && fileBrowse.SelectedFiles.Count > 0 ) {
                            System.Diagnostics.Process.Start( new ProcessStartInfo( fileBrowse.SelectedFiles[ 0 ] ) );
                        }
                    }
                }
            }
            catch( Exception ex ) {
                WindowsEvent.Log( ex );
            }
        }

        /// <summary>
        /// Show User Manual Click Event Handler.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void showManualMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Launch User Manual" );
            string sDocumentationPath = string.Empty;

            ApplicationSerializer appSerializer = ApplicationSerializer.Open( false );
            if( appSerializer != null ) {
                string sDocumentationSetting = appSerializer.GetSettingsData( "Paths", "Documentation" );
                if( sDocumentationSetting.Contains( ":\\" ) || sDocumentationSetting.Contains( "\\\\" ) ) {
                    sDocumentationPath = sDocumentationSetting;
                }
                else {
                    sDocumentationPath = FolderHelper.GetPrivateFolderPath();
                    sDocumentationPath += sDocumentationSetting;
                }

                // The default documentation folder gets the Manuals subfolder, mirroring the
                // hardware manual handler.
                if( sDocumentationPath == FolderHelper.GetPrivateFolderPath() + "\\Ixmebex\\" + ProductSettings.InstallName + "\\Documentation" ) {
                    sDocumentationPath += "\\Manuals";
                }

                DirectoryInfo fileDirInfo = new DirectoryInfo( sDocumentationPath );
                if( fileDirInfo.Exists ) {
                    // Only PDFs directly in the folder count, and exactly one must be found; zero
                    // or several leave the file name empty.
                    FileInfo[] foundDocFiles = fileDirInfo.GetFiles( "*.pdf", SearchOption.TopDirectoryOnly );
                    string sRequiredFileName = string.Empty;
                    if( foundDocFiles.Length == 1 ) {
                        sRequiredFileName = foundDocFiles[ 0 ].FullName;
                    }
                    // An empty name is written to the Windows event log and reported to the user;
                    // otherwise the single PDF is opened through the shell.
                    if( string.IsNullOrEmpty( sRequiredFileName ) ) {
                        WindowsEvent.Log( "No Marksman or Ranger Manual was found in the installation directory" );
                        MessageForm.ShowDialog(
                            "No Marksman or Ranger Manual was found in the installation directory)",
                            MessageBoxButtons.OK, false, FormStartPosition.CenterScreen );
                    }
                    else {
                        System.Diagnostics.Process.Start( new ProcessStartInfo( sRequiredFileName ) );
                    }
                }
            }
         }

        /// <summary>
        /// About menu item clicked event handler.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void aboutMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "About Box Opened" );
            // The splash window doubles as the about box. The field holds it only while the dialog
            // is up and is cleared afterwards.
            m_WpfSplashWindow = new WpfSplashWindow();

            string sSplashText = ProductSettings.Name;
            m_WpfSplashWindow.ProductName = sSplashText;
            m_WpfSplashWindow.MajoritySoftwareVersion = m_MainUICore.SystemManagerCore.GetMajoritySoftwareVersion();
            m_WpfSplashWindow.PatchesFilePath = m_MainUICore.SystemManagerCore.GetPatchesFilePath();

            // Centres the window on the main form using the stored splash size. A form at X 100
            // that is 1200 wide, with a 600 wide splash, gives Left = 100 + (1200 - 600) / 2 =
            // 400; Top is worked out the same way from the heights.
            m_WpfSplashWindow.Left = this.Location.X + (this.Width - m_SplashScreenSize.Width) / 2;
            m_WpfSplashWindow.Top = this.Location.Y + (this.Height - m_SplashScreenSize.Height) / 2;

            m_WpfSplashWindow.BackgroundImage = ProductSettings.WpfSplashWindowImage;
            
            // Start it in About Box mode
            m_WpfSplashWindow.StartAboutBoxMode();
            
            // Lets the WPF window receive keyboard input correctly while it runs inside this
            // Windows Forms application.
            ElementHost.EnableModelessKeyboardInterop( m_WpfSplashWindow );

            // Set the WpfSplashWindow's owner so that it will always be on top of MainUIForm
            MainUIForm.SetOwner( this, m_WpfSplashWindow );
            SetSplashScreenTickOptions();
            SetSplashExpiryDate();
            // ShowDialog blocks until the about box closes, and only then is the closing
            // transaction logged.
            m_WpfSplashWindow.ShowDialog();

            LogUserTransaction( "About Box Closed" );
            
            m_WpfSplashWindow = null;
        }

        private void configurationExportHelpMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Ixmebex Support Opened" );
            // The job file manager supplies the list of exportable configurations and also
            // performs the export itself.
            IJobFileManager jobFileManager = m_MainUICore.SystemManagerCore.GetJobFileManager();

            ConfigExportForm exportConfigForm = new ConfigExportForm();
            exportConfigForm.Subscribe( TimeProvider );
            List<IJobFileDetails> jobFileDetailsList = jobFileManager.GetAvailableCfgExportFiles();
            // ConvertAll casts each job file entry with as, so the form's list holds IFileDetails
            // references.
            exportConfigForm.FileDetailsList = jobFileDetailsList.ConvertAll( ijfd => ijfd as IFileDetails );
            // The completion handler is registered before the dialog opens;
            // ExportSysConfigComplete removes it once a completion result arrives.
            jobFileManager.SubscribeTo_ExportSysConfigComplete( ExportSysConfigComplete );

            if (exportConfigForm.ShowDialog() == DialogResult.OK)
            {
                LogUserTransaction("Ixmebex Support Closed (OK)");
                // The root of the chosen export path decides whether the removable drive warning
                // is added; for example, a path on E:\ reports the type of drive E.
                DriveInfo drive = new DriveInfo( System.IO.Path.GetPathRoot( exportConfigForm.m_sExportFileName ) );
                string removeableError = string.Empty;
                if( drive.DriveType == DriveType.Removable ) {
                    removeableError = "\r\nDo not unplug your removable drive.\r\n";
                }
                    
                MessageForm.ShowDialog( "Please note...\r\n\r\nCapture works in the background and may take a minute.\r\n" + removeableError + "\r\nYou will be notified when it has completed.", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen );
                LogUserTransaction("Export System Configuration");
				// ExportSysConfig returns while the capture continues in the background, and the
				// result comes back through ExportSysConfigComplete.
				jobFileManager.ExportSysConfig( exportConfigForm.ExportJobDateTime, exportConfigForm.m_sExportFileName);

            } 
            else 
            {
                LogUserTransaction("Ixmebex Support Closed (CANCEL)");
                jobFileManager.UnSubscribeTo_ExportSysConfigComplete( ExportSysConfigComplete );
            }

            // The modal form is disposed whether the user chose OK or Cancel, and disposal errors
            // are ignored.
            try {
                exportConfigForm.Dispose();
            }
            catch {
            }

        }

        /// <summary>
        /// Completion handler for the support capture. When called off the UI thread, it re-posts
        /// itself with the same arguments through BeginInvoke and returns, and the posted call does
        /// the work.
        /// </summary>
        public void ExportSysConfigComplete( object sender,
                                             IList<EventArgs> eaList) {
            try {
              if (FormHelper.InvokeRequired(this)) {
                  FormHelper.BeginInvoke(this,
                    new ExportSysConfigCompleteDelegate(this.ExportSysConfigComplete),
                    new object[] {sender, eaList} );
			    return;
              }
              foreach (EventArgs ea in eaList)
              {
                  // Items that are not ExportSysConfigCompleteEventArgs are skipped.
                  ExportSysConfigCompleteEventArgs eSubClass = ea as ExportSysConfigCompleteEventArgs;
                  if (eSubClass != null)
                  {
                      // Unsubscribing on the first result means each export started from the menu
                      // gives one notification.
                      m_MainUICore.SystemManagerCore.GetJobFileManager().UnSubscribeTo_ExportSysConfigComplete( ExportSysConfigComplete );

                      // The capture content arrives in memory and is written to the chosen path
                      // only on success. A write failure turns the result into a reported failure.
                      if(eSubClass.Success) {
                          try {
                              File.WriteAllBytes( eSubClass.UserExportFilePath, eSubClass.Content );
                          } catch( Exception ) {
                              eSubClass.Success = false;
                          }
                      }

                      string sAdditionalWarning = string.Empty;
                      // An incomplete export appends an extra warning to either the success or the
                      // failure message.
                      if( eSubClass.IncompleteExport ) {
                          sAdditionalWarning = Environment.NewLine + Environment.NewLine + "Not everything exported successfully.  Please retry using the Admin account.";
                      }

                      if( eSubClass.Success ) {
                          string sMsg = "Your Ixmebex Support Capture has completed";
                          if( !string.IsNullOrEmpty( sAdditionalWarning ) ) {
                              sMsg += sAdditionalWarning;
                          }
                          MessageForm.ShowDialog( sMsg, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen );
                      }
                      else {
                          string sMsg = "Ixmebex Support Capture failed";
                          if( !string.IsNullOrEmpty( sAdditionalWarning ) ) {
                              sMsg += sAdditionalWarning;
                          }

                          MessageForm.ShowDialog( sMsg, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen );
                      }
                  }
              }
            }
            catch(Exception ex) {
                // Any other error goes to the Windows event log, and the user sees no message.
                WindowsEvent.Log( ex );
            }
	    }

        /// <summary>
        /// Acoustic Synchronisation Menu Click event
        /// Bring up the Acoustic Sync form which allows the user to enter a window for
        /// Time Sync data to be pulsed out on
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void acousticSynchronisationMenuItem_Click(object sender, EventArgs e) {

            // Without a scheduler the menu item does nothing and logs nothing.
            if (m_MainUICore.SchedulerCore != null) {
                ISchedulerConfig schedConfig = m_MainUICore.SchedulerCore.GetIFSchedulerConfig();

                AcousticTimeSyncWindow syncWindow = new AcousticTimeSyncWindow();
                syncWindow.UserTransactionLog = this;
                // The dialog is seeded with the scheduler's current window length, offset and
                // synchronised flag.
                syncWindow.TimeSyncWindowSeconds = schedConfig.TimeSyncWindowSeconds;
                syncWindow.TimeSyncWindowOffsetSeconds = schedConfig.TimeSyncWindowOffsetSeconds;
                syncWindow.IsTimeSynchronised = schedConfig.IsTimeSynchronised;

                LogUserTransaction( "Acoustic Synchronisation Dialog Opened" );
                // This is a WPF window, whose ShowDialog returns a nullable bool, so only an
                // explicit true counts as OK; on cancel the scheduler settings stay untouched.
                if (syncWindow.ShowDialog() == true) {
                    LogUserTransaction( "Acoustic Synchronisation Dialog Closed (OK)" );
                    // The three values are written back to the scheduler config only after OK.
                    schedConfig.TimeSyncWindowSeconds = syncWindow.TimeSyncWindowSeconds;
                    schedConfig.TimeSyncWindowOffsetSeconds = syncWindow.TimeSyncWindowOffsetSeconds;
                    schedConfig.IsTimeSynchronised = syncWindow.IsTimeSynchronised;
                } else {
                  LogUserTransaction( "Acoustic Synchronisation Dialog Closed (CANCEL)" );
                }
            }
        }
		#endregion

		#region Tracker Spy Form

		/// <summary>
		/// Showing the Tracker Spy Form
		/// </summary>
		/// <param name="sender">Source.</param>
		/// <param name="e">Event Args.</param>
		private void trackerSpyMenuItem_Click( object sender, EventArgs e ) {
			LogUserTransaction( "Tracker Spy Tool Opened" );

			// Find the already open tracker spy if it exists
			TrackerSpyForm trackerSpy = GetChildForm( typeof( TrackerSpyForm ) ) as TrackerSpyForm;

			// The tracker spy gets the reference frame and filter managers once, on creation;
			// unlike most tool handlers here, it shows no wait cursor.
			if ( trackerSpy == null ) {
				trackerSpy = CreateChildForm( typeof( TrackerSpyForm ) ) as TrackerSpyForm;
				trackerSpy.Subscribe( m_MainUICore.ReferenceFrameManager, m_MainUICore.FilterManager );
			}

			trackerSpy.ShowModeless();
		}
		#endregion

        #region Manual Command Form

        /// <summary>
        /// Showing the Manual Command Form
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void manualCommandMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Manual Command Tool Opened" );

            // Find the already open manual command form if it exists
            ManualCommandForm manualCommand = GetChildForm( typeof( ManualCommandForm ) ) as ManualCommandForm;

            // A new manual command form is subscribed to the reference frame manager, device
            // provider, scheduler and this form once; a reused form keeps that subscription.
            if ( manualCommand == null ) {
                manualCommand = CreateChildForm( typeof( ManualCommandForm ) ) as ManualCommandForm;
                manualCommand.Subscribe( m_MainUICore.ReferenceFrameManager, m_MainUICore.DeviceProviderCore, m_MainUICore.SchedulerCore, this );
            }

            manualCommand.ShowModeless();
        }
        #endregion

        #region ToolsSimulate

        /// <summary>
        /// The simulate menu item change event handler.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event Args.</param>
        private void ToolsSimulate_CheckChanged( object sender, EventArgs e ) {
            // Without the core, the scheduler or the reference frame manager, the item is forced
            // back to unchecked and nothing else changes.
            if( m_MainUICore == null
                || m_MainUICore.SchedulerCore == null
                || m_MainUICore.ReferenceFrameManager == null ) {
                    SimulateToolStripMenuItem.Checked = false;
                    return;
            }

            IReferenceFrameManager rfManager = m_MainUICore.ReferenceFrameManager;
            ISchedulerConfig schedConfig = m_MainUICore.SchedulerCore.GetIFSchedulerConfig();
            // The global simulation flag follows the menu check at once, before any confirmation
            // below.
            DeviceSimulationMode.IsSimulating = SimulateToolStripMenuItem.Checked;
            bool bSystemTracking = false;
            // Tracking state is read before anything changes, so the user can be warned when live
            // acoustic tracking would be interrupted.
            if( rfManager != null ) {
                bSystemTracking = rfManager.IsSystemTrackingAcoustically();
            }
            if( SimulateToolStripMenuItem.Checked ) {

                if( bSystemTracking == true ) {
                    if( MessageForm.ShowDialog(
                          "Warning: Are you sure you want to stop all live tracking\nand begin simulating?",
                          MessageBoxButtons.YesNo,
                          false,
                          FormStartPosition.CenterScreen ) == DialogResult.Yes ) {
                        // StopAllTracking returns what it stopped, and that collection is kept so
                        // StartTrackingWhatWasStopped can restore it when simulation ends.
                        m_StoppedTrackingForSimulation = StopAllTracking();
                        LogUserTransaction( "Stop All Tracking" );
                        LogUserTransaction( "Start Simulation" );
                        schedConfig.Simulate = true;
                        Chart_Simulate( true );
                    }
                    else {
                        // Declining unchecks the item from code. The flag marks that uncheck, so
                        // the unchecked branch only clears the flag instead of stopping and
                        // restarting tracking.
                        m_bForcedSimulationCheckChange = true;
                        SimulateToolStripMenuItem.Checked = false;
                    }
                } else {
                    // With no acoustic tracking running, simulation starts without a prompt, and
                    // the stored collection is not replaced.
                    LogUserTransaction( "Start Simulation" );
                    schedConfig.Simulate = true;
                    Chart_Simulate( true );
                }
            } else {
                if( m_bForcedSimulationCheckChange ) {
                    m_bForcedSimulationCheckChange = false;
                } else {
                    // Leaving simulation stops all tracking, pauses, and then restarts the
                    // tracking remembered when simulation began.
                    Cursor = Cursors.WaitCursor;
                    StopAllTracking();
                    System.Threading.Thread.Sleep( 300 ); // delay a little to allow stop tracking commands to complete
                    StartTrackingWhatWasStopped( m_StoppedTrackingForSimulation );
                    LogUserTransaction( "Stop Simulation" );
                    LogUserTransaction( "Restart All Tracking" );
                    schedConfig.Simulate = false;
                    Chart_Simulate( false );
                    Cursor = Cursors.Arrow;
                    // The notice appears only when live tracking had been stopped for simulation;
                    // clearing the collection stops the same tracking from being restarted on the
                    // next cycle.
                    if( m_StoppedTrackingForSimulation.Count > 0 ) {
                        MessageForm.ShowDialog(
                          "Simulation has now stopped.\n\nPrevious live tracking will now continue",
                          MessageBoxButtons.OK,
                          false,
                          FormStartPosition.CenterScreen ); 
                        m_StoppedTrackingForSimulation.Clear();
                    }
                }
            }
        }

        #endregion

        #region Factory Calibration and Phase Calibration

        /// <summary>
        /// Shows the XPR Factory Calibration form.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event args.</param>
        private void factoryCalibrationToolMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Transceiver Factory Calibration Tool Opened" );

            this.Cursor = Cursors.WaitCursor;

            // Find the already open factory calibration form if it exists
            FactoryCalibrationForm calibrationForm = GetChildForm( typeof( FactoryCalibrationForm ) ) as FactoryCalibrationForm;
            // The factory calibration form is single-instance, and the reference frame manager,
            // device provider and this form are handed over only when it is created.
            if ( calibrationForm == null ) {
                calibrationForm = CreateChildForm( typeof( FactoryCalibrationForm ) ) as FactoryCalibrationForm;
                calibrationForm.Subscribe( m_MainUICore.ReferenceFrameManager,
                                           m_MainUICore.DeviceProviderCore,
                                           this);
            }

            calibrationForm.ShowModeless();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Shows the XPR/DPT Phase Calibration form.
        /// </summary>
        /// <param name="sender">Source.</param>
        /// <param name="e">Event args.</param>
        private void phasecalibrationToolMenuItem_Click( object sender, EventArgs e ) {
            LogUserTransaction( "Transceiver Phase Calibration Tool Opened" );

            this.Cursor = Cursors.WaitCursor;

            // Find the already open phase calibration form if it exists
            PhaseCalibrationForm calibrationForm = GetChildForm( typeof( PhaseCalibrationForm ) ) as PhaseCalibrationForm;
            // Phase calibration follows the same pattern, with its own instance keyed by its type.
            if ( calibrationForm == null ) {
                calibrationForm = CreateChildForm( typeof( PhaseCalibrationForm ) ) as PhaseCalibrationForm;
                calibrationForm.Subscribe( m_MainUICore.ReferenceFrameManager,
                                           m_MainUICore.DeviceProviderCore,
                                           this);
            }

            calibrationForm.ShowModeless();

            this.Cursor = Cursors.Default;
        }

        #endregion ToolsSimulate
    }
}
