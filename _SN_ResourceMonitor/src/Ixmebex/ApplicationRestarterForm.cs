/*
 * Shows a topmost warning dialog for one resource trip, and on a severe process-level trip counts
 * down and restarts the monitored application. Callers should set ApplicationProductName and
 * AutomaticRestartPeriodSeconds before TripInfo, because the TripInfo setter builds its text from
 * the product name and copies the period into the countdown. Setting TripInfo picks between two
 * layouts: a system-wide one that only offers Close, and a process one with Restart Now and Later
 * buttons. The timer, the buttons and the FormClosing handler share the countdown, the close
 * permission flag and the alarm player. Restart ends the listed processes, deletes the control
 * file, relaunches the executable and then closes the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Reflection;
using Ixmebex.UIControls;
using Ixmebex.Helpers;

namespace Ixmebex
{
    public class ApplicationRestarterForm : Form
    {
        #region Constructor
        /// <summary>
        /// Clears the restart result and the countdown text and hides the icon, so nothing shows
        /// until TripInfo is set. The timer is hooked up here but only started by a severe process
        /// trip.
        /// </summary>
        public ApplicationRestarterForm()
        {
            SystemRestarted = false;

            InitializeComponent();

            // Get the name of this process (the restart tool)
            string sThisProcess = Assembly.GetExecutingAssembly().Location;
            // Holds the file name without extension of the running assembly; it is used only in
            // event log messages.
            m_ThisProcessName = Path.GetFileNameWithoutExtension(sThisProcess);

            // Hook up the timer for the auto-restart with a suitable
            // event (timer tick) to fire when it expires
            m_Timer.Tick += new EventHandler(m_Timer_Tick);
            
            //Set the amount of elapsed time before calling the Tick
            //event handler
            m_Timer.Interval = 1000;

            // The designer gives this label sample text, which is wiped here so a non-severe trip
            // shows no countdown.
            m_RestartDownCountLabel.Text = string.Empty;
            m_Icon.Visible = false;
            m_bSevereTripHasOccurred = false;
      }
        #endregion


        #region Private Methods
        /// <summary>
        /// Layout for a trip that is not tied to a process: restarting cannot help, so only Close
        /// is shown and no countdown is started.
        /// </summary>
        private void InitialiseFormControlsForNonProcessSpecificProfileError()
        {
            RestartNowButton.Visible = false;
            IgnoreButton.Visible = false;
            m_CloseButton.Visible = true;

            // Reason is tested as a set of flags, so a trip carrying either severe flag, alone or
            // with other flags, gets the stronger wording and the icon.
            if ((m_TripInfo.Reason.HasFlag(SystemManager.CounterTripReason.SevereSustainedThresholdExceeded)) ||
                (m_TripInfo.Reason.HasFlag(SystemManager.CounterTripReason.SeverePeakThresholdExceeded)))
            {
                m_RestartDownCountLabel.Visible = false;
                m_GeneralDescriptionLabel.ForeColor = System.Drawing.Color.Yellow;
                m_Icon.Visible = true;
                m_GeneralDescription = "The system is running extremely low on resources.\nThis will affect " + m_ProductName + "'s ability to function correctly.";
                m_GeneralDescription += "\n\nPlease ensure that any Anti-Virus software is disabled";
                m_GeneralDescription += "\nand close all non-essential applications.";
            }
            else
            {
                m_Icon.Visible = false;
                m_GeneralDescription = "The system is running low on resources.\nThis may affect " + m_ProductName + "'s ability to function correctly.";
                m_GeneralDescription += "\n\nPlease ensure that any Anti-Virus software is disabled";
                m_GeneralDescription += "\nand close all non-essential applications.";
            }

            m_GeneralDescriptionLabel.Text = m_GeneralDescription;
            m_GeneralReasonLabel.Text = m_GeneralReason;

            return;
        }

        /// <summary>
        /// Layout for a process trip. The first severe trip switches the form into countdown mode,
        /// and later severe or mild trips cannot switch it back.
        /// </summary>
        private void InitialiseFormControlsForProcessSpecificProfileError()
        {
            RestartNowButton.Visible = true;
            IgnoreButton.Visible = true;
            m_CloseButton.Visible = false;

            // Once a severe trip has started the countdown, later TripInfo values skip this block
            // and only refresh the reason label, so the countdown and the alarm keep running.
            if (!m_bSevereTripHasOccurred)
            {
                if ((m_TripInfo.Reason.HasFlag(SystemManager.CounterTripReason.SevereSustainedThresholdExceeded)) ||
                    (m_TripInfo.Reason.HasFlag(SystemManager.CounterTripReason.SeverePeakThresholdExceeded)))
                {
                    // Now this form needs to automatically restart us
                    m_bSevereTripHasOccurred = true;
                    m_RestartDownCountLabel.Visible = true;
                    m_GeneralDescriptionLabel.ForeColor = System.Drawing.Color.Yellow;
                    m_RestartDownCountLabel.ForeColor = System.Drawing.Color.Yellow;
                    m_Icon.Visible = true;

                    // The check keeps a running countdown from being reset to the full period.
                    if (m_Timer.Enabled == false)
                    {
                        // With the default period of 0, the first tick shows 0 secs, drops the
                        // count to -1 and restarts about one second after the trip.
                        m_nDownCountSeconds = AutomaticRestartPeriodSeconds;
                        m_Timer.Start();
                    }
                    m_RestartDownCountLabel.Text = m_ProductName + " will automatically restart in:     " + m_nDownCountSeconds.ToString() + " secs";

                    m_GeneralDescription = m_ProductName + " is very low on resources and needs to restart immediately.";

                    // Starts the looping alarm; every way out of the dialog stops it again through
                    // PlayAlarmSound(false).
                    PlayAlarmSound(true);
                }
                else
                {
                    m_RestartDownCountLabel.Visible = false;
                    m_GeneralDescription = m_ProductName + " is low on resources and should be restarted.";
                }

            }

            m_GeneralDescriptionLabel.Text = m_GeneralDescription;
            m_GeneralReasonLabel.Text = m_GeneralReason;

            return;
        }
        #endregion


        #region Public Properties
        /// <summary>
        /// Read only when a severe process trip starts the countdown, so a later change does not
        /// affect a countdown that is already running.
        /// </summary>
        public int AutomaticRestartPeriodSeconds { get; set; } = 0;

        /// <summary>
        /// The setter does all the work: it picks the reason text and then lays out the form for
        /// this trip.
        /// </summary>
        public SystemManager.TripInfo TripInfo
        {
            get
            {
                return m_TripInfo;
            }
            set
            {
                m_TripInfo = value;

                // Matches performance counter names exactly; any other name, including a case or
                // spacing difference, leaves the reason label blank.
                switch (m_TripInfo.Profile.CounterName)
                {
                    case "Private Bytes":
                        {
                            m_GeneralReason = "Reason:  Process Memory (Private Bytes)";
                        }
                        break;

                    case "% Processor Time":
                        {
                            m_GeneralReason = "Reason:  Process CPU (% Processor Time)";
                        }
                        break;

                    case "Handle Count":
                        {
                            m_GeneralReason = "Reason:  Process Handles (Handle Count)";
                        }
                        break;

                    case "Thread Count":
                        {
                            m_GeneralReason = "Reason:  Process Threads (Thread Count)";
                        }
                        break;

                    case "# Bytes in all Heaps":
                        {
                            m_GeneralReason = "Reason:  Process Memory (# Bytes in all Heaps)";
                        }
                        break;

                    case "Available KBytes":
                        {
                            m_GeneralReason = "Reason:  Available Memory (Available KBytes)";
                        }
                        break;

                    default:
                        {
                            m_GeneralReason = string.Empty;
                        }
                        break;

                }

                // System-wide trips never start the timer, so the form can only end through Close
                // on that path.
                if (m_TripInfo.IsProcessProfile)
                {
                    InitialiseFormControlsForProcessSpecificProfileError();
                }
                else
                {
                    // Can't restart on a non-process-specific profile error. This is a System-wide error
                    InitialiseFormControlsForNonProcessSpecificProfileError();
                }
            }
        }

        /// <summary>
        /// Each entry is a process name as given to Process.GetProcessesByName, without the .exe
        /// extension. Restart loops over this list, so it must not be set to null.
        /// </summary>
        public List<string> ProcessesToKill
        {
            get
            {
                return m_ProcessKillList;
            }
            set
            {
                m_ProcessKillList = value;
            }
        }

        public string ProcessToRestart
        {
            get
            {
                return m_ProcessToRestart;
            }
            set
            {
                m_ProcessToRestart = value;
            }
        }

        public string ProcessToRestartCommandLineArguments
        {
            get
            {
                return m_ProcessToRestartCommandLineArguments;
            }
            set
            {
                m_ProcessToRestartCommandLineArguments = value;
            }
        }

        /// <summary>
        /// Deleted during Restart, before the application is relaunched.
        /// </summary>
        public string ResourceMonitorControlFile
        {
            get
            {
                return m_ResourceMonitorControlFile;
            }
            set
            {
                m_ResourceMonitorControlFile = value;
            }
        }

        /// <summary>
        /// Becomes true only in Restart, so a caller can tell after the form closes whether a
        /// restart was done or the user chose Later or Close.
        /// </summary>
        public bool SystemRestarted { get; set; }
        public string ApplicationProductName
        {
            get
            {
                return m_ProductName;
            }
            set
            {
                m_ProductName = value;
            }
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Runs on the UI thread once a second while the countdown is active. With a period of 10,
        /// the ticks show 10, 9 and so on down to 0; the tick that shows 0 drops the count to -1
        /// and calls Restart, about 11 seconds after the start.
        /// </summary>
        private void m_Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                //Toggle the visibility of the Icon every tick of the timer. This
                //will make it look like a flashing icon.
                m_Icon.Visible = !m_Icon.Visible;
                // The text is updated before the decrement, so the value shown is the time left
                // including this tick.
                m_RestartDownCountLabel.Text = m_ProductName + " will automatically restart in:     " + m_nDownCountSeconds.ToString() + " secs";

                // Decrement the Down Count...if it's below zero, the time is up
                m_nDownCountSeconds--;
                // Restart stops the timer first, so it cannot be entered again by a later tick.
                if (m_nDownCountSeconds < 0)
                {
                    // We ran out of time to decide if we want to restart or not, so we automatically restart
                    WindowsEvent.Log("TIMEOUT ACTION: " + m_ThisProcessName + ":  Timer expiry for automatic restart.", EventLogEntryType.Warning);
                    PlayAlarmSound(false);
                    Restart();
                }
        }
            catch (Exception e1)
            {
                // Any failure during the restart is caught here and logged, so it does not
                // propagate out of the timer event.
                WindowsEvent.Log(e1);
            }

        }

        /// <summary>
        /// Restarts at once, without waiting for the countdown; the alarm is stopped first so it
        /// does not keep sounding during the blocking restart steps.
        /// </summary>
        private void RestartNowButton_Click(object sender, EventArgs e)
        {
            WindowsEvent.Log("USER ACTION: " + m_ThisProcessName + ":  \"" + RestartNowButton.Label + "\" button clicked", EventLogEntryType.Warning);

            PlayAlarmSound(false);
            Restart();
        }

        /// <summary>
        /// Postpones the restart: the countdown and the alarm are stopped and the form closes with
        /// SystemRestarted still false.
        /// </summary>
        private void IgnoreButton_Click(object sender, EventArgs e)
        {
            WindowsEvent.Log("USER ACTION: " + m_ThisProcessName + ":  \"" + IgnoreButton.Label + "\" button clicked", EventLogEntryType.Warning);

            m_Timer.Stop();
            m_nDownCountSeconds = 0;
            // This flag must be set before Close, or RestarterForm_FormClosing cancels the close.
            m_bAllowFormToClose = true;
            PlayAlarmSound(false);


            Close();
        }

        /// <summary>
        /// Runs on the UI thread and blocks it for just over a second while processes are ended,
        /// the control file is removed and the application is relaunched.
        /// </summary>
        private void Restart()
        {
            WindowsEvent.Log(m_ThisProcessName + " has begun restarting " + m_ProductName, EventLogEntryType.Warning);

            m_Timer.Stop();
            m_nDownCountSeconds = 0;

            // Kill all the processes in the process kill list
            foreach (string sProcess in m_ProcessKillList)
            {
                // Every running process with this name is ended, so several instances are all
                // stopped.
                Process[] processes = Process.GetProcessesByName(sProcess);

                foreach (Process process in processes)
                {
                    try
                    {
                        WindowsEvent.Log(m_ThisProcessName + " is killing " + process.ProcessName, EventLogEntryType.Information);
                        // Waiting for each process to exit makes sure it has released its files
                        // before the control file is deleted and the relaunch starts. Any failure
                        // for one process is ignored, so the remaining ones are still ended.
                        process.Kill();
                        process.WaitForExit();
                        process.Close();
                    }
                    catch
                    {
                        // Only release the process handle if this exception has occurred
                        process.Close();
                    }
                }
            }

            // Remove the control file
            try
            {
                // A missing file is skipped, and a delete failure is swallowed so the relaunch
                // still happens.
                if (File.Exists(m_ResourceMonitorControlFile) == true)
                {
                    File.Delete(m_ResourceMonitorControlFile);
                    WindowsEvent.Log(m_ThisProcessName + " is deleting " + m_ResourceMonitorControlFile, EventLogEntryType.Information);
                }
            }
            catch
            {
            }

            // Pauses one second between the cleanup steps and the relaunch.
            Thread.Sleep(1000);

            // Now restart the process
            if (File.Exists(m_ProcessToRestart))
            {
                // The relaunch only happens when the executable path exists; if it does not, no
                // process is started.
                ProcessStartInfo startInfo = new ProcessStartInfo(m_ProcessToRestart);
                startInfo.Arguments = m_ProcessToRestartCommandLineArguments;
                startInfo.WindowStyle = ProcessWindowStyle.Normal;
                Process.Start(startInfo);
                WindowsEvent.Log(m_ThisProcessName + " is starting " + m_ProcessToRestart + " with command line : " + m_ProcessToRestartCommandLineArguments, EventLogEntryType.Information);
            }

            // Wait around for a while to let the restart take place
            Thread.Sleep(100);

            // Set once the kill and relaunch steps have run, whether or not the executable was
            // found.
            SystemRestarted = true;

            // Must come before Close so the FormClosing handler lets the form close.
            m_bAllowFormToClose = true;
            WindowsEvent.Log(m_ThisProcessName + " finished restarting " + m_ProductName, EventLogEntryType.Warning);
            // Finally close this form
            Close();
        }

        /// <summary>
        /// Blocks every close, including the title bar close box, until one of the buttons or
        /// Restart has set m_bAllowFormToClose.
        /// </summary>
        private void RestarterForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !m_bAllowFormToClose;
        }

        private void ApplicationRestarterForm_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Shows the full trip details by writing TripInfo.ToString() to a new temporary file and
        /// opening it in Notepad. The form stays open and the countdown keeps running.
        /// </summary>
        private void InfoButton_Click(object sender, EventArgs e)
        {
            string sInfo = m_TripInfo.ToString();
            // GetTempFileName creates a new, uniquely named empty file on every call, so each
            // click writes to a fresh file.
            string sFileName = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(sFileName, sInfo);

            ProcessStartInfo startInfo = new ProcessStartInfo("notepad.exe", "\"" + sFileName + "\"");
            startInfo.WindowStyle = ProcessWindowStyle.Normal;
            Process.Start(startInfo);
        }

        /// <summary>
        /// Passing true starts a looping alarm from a sound file beside the executing assembly;
        /// passing false stops it. If the file is missing, no sound plays, and any error is logged
        /// rather than thrown.
        /// </summary>
        private void PlayAlarmSound(bool bAlarm)
        {

            try
            {
                if (bAlarm)
                {
                    // Play the alarm sound (as a file reference)
                    string sExePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    string sSoundFile = sExePath + "\\136.ALM";

                    // Check the file exists
                    if (File.Exists(sSoundFile))
                    {
                        // Stops any earlier player before creating a new one, so two alarms never
                        // loop at once.
                        if (m_SoundPlayer != null)
                        {
                            m_SoundPlayer.Stop();
                        }

                        m_SoundPlayer = new System.Media.SoundPlayer(sSoundFile);
                        m_SoundPlayer.Load();
                        m_SoundPlayer.PlayLooping();

                    }
                }
                else
                {
                    // Dropping the reference after Stop means a second call with false does
                    // nothing.
                    if (m_SoundPlayer != null)
                    {
                        m_SoundPlayer.Stop();
                        m_SoundPlayer = null;
                    }

                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, m_ThisProcessName + " Alarm Sound Exception");
            }
        }

        /// <summary>
        /// The only exit on the system-wide layout; it does the same as Later and clears any
        /// countdown or alarm that may be running.
        /// </summary>
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            WindowsEvent.Log("USER ACTION: " + m_ThisProcessName + ":  \"" + m_CloseButton.Label + "\" button clicked", EventLogEntryType.Warning);

            m_Timer.Stop();
            m_nDownCountSeconds = 0;
            m_bAllowFormToClose = true;
            PlayAlarmSound(false);

            Close();
        }

        #endregion


        #region * Designer


        private IContainer components = null;
        private Ixmebex.UIControls.StandardButton RestartNowButton;
        private Ixmebex.UIControls.StandardButton IgnoreButton;
        private string m_ProductName = string.Empty;
        private SystemManager.TripInfo m_TripInfo;
        private Label m_GeneralDescriptionLabel;
        private PictureBox m_Icon;
        private Label m_RestartDownCountLabel;

        // Name of the file to delete after a failure, to make sure everything is restarted
        private string m_ResourceMonitorControlFile = string.Empty;

        private string m_GeneralDescription = "Resources are low.";
        /// <summary>
        /// Seconds left in the countdown; it is copied from AutomaticRestartPeriodSeconds when the
        /// timer starts and set to 0 whenever the countdown stops.
        /// </summary>
        private int m_nDownCountSeconds;
        /// <summary>
        /// Starts false and is set to true only just before an intended Close; the FormClosing
        /// handler cancels every close while it is false.
        /// </summary>
        private bool m_bAllowFormToClose;
        private string m_GeneralReason = string.Empty;
        private List<string> m_ProcessKillList = new List<string>();
        private string m_ProcessToRestart = string.Empty;
        private string m_ProcessToRestartCommandLineArguments = string.Empty;
        private Label m_GeneralReasonLabel;
        private string m_ThisProcessName = string.Empty;
        private StandardButton InfoButton;
        private System.Windows.Forms.Timer m_Timer = new System.Windows.Forms.Timer();
        private StandardButton m_CloseButton;

        // Set to true when the system are perilously close to crashing...this will trigger an auto-restart
        private bool m_bSevereTripHasOccurred;

        // Sound player to play the alarm
        private System.Media.SoundPlayer m_SoundPlayer;
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds a fixed, topmost, black dialog with the four buttons and three labels; TripInfo
        /// later changes which buttons are visible and what text the labels show.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ApplicationRestarterForm));
            this.m_GeneralDescriptionLabel = new System.Windows.Forms.Label();
            this.m_Icon = new System.Windows.Forms.PictureBox();
            this.m_RestartDownCountLabel = new System.Windows.Forms.Label();
            this.m_GeneralReasonLabel = new System.Windows.Forms.Label();
            this.InfoButton = new Ixmebex.UIControls.StandardButton();
            this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
            this.IgnoreButton = new Ixmebex.UIControls.StandardButton();
            this.RestartNowButton = new Ixmebex.UIControls.StandardButton();
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).BeginInit();
            this.SuspendLayout();
            // 
            // m_GeneralDescriptionLabel
            // 
            this.m_GeneralDescriptionLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GeneralDescriptionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GeneralDescriptionLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_GeneralDescriptionLabel.Location = new System.Drawing.Point(114, 20);
            this.m_GeneralDescriptionLabel.Name = "m_GeneralDescriptionLabel";
            this.m_GeneralDescriptionLabel.Size = new System.Drawing.Size(640, 126);
            this.m_GeneralDescriptionLabel.TabIndex = 4;
            this.m_GeneralDescriptionLabel.Text = "Marksman is very low on resources and needs to restart immediately.";
            // 
            // m_Icon
            // 
            this.m_Icon.Image = ((System.Drawing.Image)(resources.GetObject("m_Icon.Image")));
            this.m_Icon.Location = new System.Drawing.Point(12, 16);
            this.m_Icon.Name = "m_Icon";
            this.m_Icon.Size = new System.Drawing.Size(64, 64);
            this.m_Icon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.m_Icon.TabIndex = 2;
            this.m_Icon.TabStop = false;
            // 
            // m_RestartDownCountLabel
            // 
            this.m_RestartDownCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_RestartDownCountLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_RestartDownCountLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_RestartDownCountLabel.Location = new System.Drawing.Point(12, 157);
            this.m_RestartDownCountLabel.Name = "m_RestartDownCountLabel";
            this.m_RestartDownCountLabel.Size = new System.Drawing.Size(744, 24);
            this.m_RestartDownCountLabel.TabIndex = 3;
            this.m_RestartDownCountLabel.Text = "Marksman will automatically restart in:   10 seconds";
            this.m_RestartDownCountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_GeneralReasonLabel
            // 
            this.m_GeneralReasonLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GeneralReasonLabel.AutoSize = true;
            this.m_GeneralReasonLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_GeneralReasonLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_GeneralReasonLabel.Location = new System.Drawing.Point(15, 373);
            this.m_GeneralReasonLabel.Name = "m_GeneralReasonLabel";
            this.m_GeneralReasonLabel.Size = new System.Drawing.Size(153, 15);
            this.m_GeneralReasonLabel.TabIndex = 4;
            this.m_GeneralReasonLabel.Text = "Reason: Available Memory";
            this.m_GeneralReasonLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // InfoButton
            // 
            this.InfoButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.InfoButton.BackColor = System.Drawing.Color.Transparent;
            this.InfoButton.BorderWidth = 2;
            this.InfoButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
            this.InfoButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.InfoButton.Checked = false;
            this.InfoButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.InfoButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.InfoButton.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.InfoButton.HideImageWhenDisabled = false;
            this.InfoButton.HorizontalImageOverlapWithText = 0;
            this.InfoButton.Image = null;
            this.InfoButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.InfoButton.InsideBorderMargin = 2;
            this.InfoButton.Label = "More Info...";
            this.InfoButton.Location = new System.Drawing.Point(667, 364);
            this.InfoButton.Margin = new System.Windows.Forms.Padding(1);
            this.InfoButton.Name = "InfoButton";
            this.InfoButton.PressShift = 2;
            this.InfoButton.Size = new System.Drawing.Size(89, 34);
            this.InfoButton.TabIndex = 2;
            this.InfoButton.TabStop = false;
            this.InfoButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.InfoButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.InfoButton.Toggle = false;
            this.InfoButton.UseButtonPressedBorderColour = true;
            this.InfoButton.VerticalTextShift = 0;
            this.InfoButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.InfoButton_Click);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseButton.BorderWidth = 2;
            this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
            this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CloseButton.Checked = false;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CloseButton.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_CloseButton.HideImageWhenDisabled = false;
            this.m_CloseButton.HorizontalImageOverlapWithText = 0;
            this.m_CloseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CloseButton.Image")));
            this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.InsideBorderMargin = 2;
            this.m_CloseButton.Label = "Close";
            this.m_CloseButton.Location = new System.Drawing.Point(558, 364);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(98, 34);
            this.m_CloseButton.TabIndex = 1;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
            // 
            // IgnoreButton
            // 
            this.IgnoreButton.BackColor = System.Drawing.Color.Transparent;
            this.IgnoreButton.BorderWidth = 2;
            this.IgnoreButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
            this.IgnoreButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.IgnoreButton.Checked = false;
            this.IgnoreButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.IgnoreButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.IgnoreButton.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.IgnoreButton.HideImageWhenDisabled = false;
            this.IgnoreButton.HorizontalImageOverlapWithText = 0;
            this.IgnoreButton.Image = null;
            this.IgnoreButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.IgnoreButton.InsideBorderMargin = 2;
            this.IgnoreButton.Label = "Later";
            this.IgnoreButton.Location = new System.Drawing.Point(400, 239);
            this.IgnoreButton.Margin = new System.Windows.Forms.Padding(1);
            this.IgnoreButton.Name = "IgnoreButton";
            this.IgnoreButton.PressShift = 2;
            this.IgnoreButton.Size = new System.Drawing.Size(115, 69);
            this.IgnoreButton.TabIndex = 1;
            this.IgnoreButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.IgnoreButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.IgnoreButton.Toggle = false;
            this.IgnoreButton.UseButtonPressedBorderColour = true;
            this.IgnoreButton.VerticalTextShift = 0;
            this.IgnoreButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.IgnoreButton_Click);
            // 
            // RestartNowButton
            // 
            this.RestartNowButton.BackColor = System.Drawing.Color.Transparent;
            this.RestartNowButton.BorderWidth = 2;
            this.RestartNowButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
            this.RestartNowButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.RestartNowButton.Checked = false;
            this.RestartNowButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.RestartNowButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RestartNowButton.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.RestartNowButton.HideImageWhenDisabled = false;
            this.RestartNowButton.HorizontalImageOverlapWithText = 0;
            this.RestartNowButton.Image = null;
            this.RestartNowButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.RestartNowButton.InsideBorderMargin = 2;
            this.RestartNowButton.Label = "Restart Now";
            this.RestartNowButton.Location = new System.Drawing.Point(251, 239);
            this.RestartNowButton.Margin = new System.Windows.Forms.Padding(1);
            this.RestartNowButton.Name = "RestartNowButton";
            this.RestartNowButton.PressShift = 2;
            this.RestartNowButton.Size = new System.Drawing.Size(115, 69);
            this.RestartNowButton.TabIndex = 0;
            this.RestartNowButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.RestartNowButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.RestartNowButton.Toggle = false;
            this.RestartNowButton.UseButtonPressedBorderColour = true;
            this.RestartNowButton.VerticalTextShift = 0;
            this.RestartNowButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.RestartNowButton_Click);
            // 
            // ApplicationRestarterForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(766, 408);
            this.Controls.Add(this.m_RestartDownCountLabel);
            this.Controls.Add(this.m_Icon);
            this.Controls.Add(this.m_GeneralReasonLabel);
            this.Controls.Add(this.m_GeneralDescriptionLabel);
            this.Controls.Add(this.InfoButton);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.IgnoreButton);
            this.Controls.Add(this.RestartNowButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ApplicationRestarterForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Ixmebex Resource Monitor";
            this.TopMost = true;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RestarterForm_FormClosing);
            this.Load += new System.EventHandler(this.ApplicationRestarterForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.m_Icon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
