/*
 * Runs as a tray-only application context that keeps a single instance alive, loads resource
 * limits and restart details from XML files in a shared config folder, and polls a Monitor on a
 * Windows Forms timer. The constructor fixes the order of setup: first clear out other copies,
 * then build the tray icon and menu, then start monitoring. The tray must exist before monitoring
 * starts because every failure report goes through ShowBalloonText. Each tick either runs
 * Monitor.Check or, once the auto-restart period has passed, relaunches this program through an
 * external restarter. Trip events open a single ApplicationRestarterForm, and every exit route
 * ends in ShutdownCleanly, which kills the process.
 */
using Ixmebex.SystemManager;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.Helpers;

namespace Ixmebex
{
    /// <summary>
    /// Provides an ApplicationContext for a system tray application.
    /// </summary>
    public class SystemMonitorTray : ApplicationContext
    {
        /// <summary>
        /// Initializes a new instance of the SystemMonitorTray class.
        /// </summary>
        public SystemMonitorTray()
        {
            // The event log source is set up first so that every later step, including failures
            // inside the try block below, can log.
            WindowsEvent.Initialise("ResourceMonitor");
            Process.GetCurrentProcess().PriorityClass = ProcessPriorityClass.AboveNormal;
            // The name comes from this assembly's file name without its extension and is used only
            // as a prefix in log messages and prompts.
            string s = Assembly.GetExecutingAssembly().Location;
            m_ThisProcessName = Path.GetFileNameWithoutExtension(s);


            // The three config paths are built outside the try so they are set even if a later
            // step throws; all of them sit in one folder under CommonApplicationData, which is
            // shared by every user.
            string commonPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            commonPath += "\\Ixmebex\\Common\\Config\\"; 
            m_ProcessResourceLimitsFile = commonPath + "ProcessResourceLimits.xml";
            m_ProcessRestartInfoFile = commonPath + "ProcessRestartInfo.xml";
            m_ResourceMonitorControlFile = commonPath + "ResourceMonitorControl.xml";

            try
            {
                WindowsEvent.Log( $"{m_ThisProcessName}: Starting.", EventLogEntryType.Information );

                // This must run before the tray icon is created, so that only the surviving
                // instance ever shows one; a copy that cannot be killed is logged and skipped, so
                // tray and monitor setup still run.
                CheckAndKillOldInstancesOfThisProcess();

                InitializeSystemTray();

                // This step depends on m_TrayIcon from the previous step, because its error paths
                // call ShowBalloonText.
                InitializeSystemMonitor();
            }
            catch ( Exception e )
            {
                // Any exception here is only logged, and the context stays alive with whatever was
                // set up before the failure.
                WindowsEvent.Log( e, $"{m_ThisProcessName}SystemMonitorTray exception on construction " );
            }
        }

        private void CheckAndKillOldInstancesOfThisProcess()
        {
            /* only ever allow one instance of this process */
            Process current = Process.GetCurrentProcess();
            // Under the debugger host the name ends in ".vshost", which
            // GetFileNameWithoutExtension treats as an extension and strips, so pn is the base
            // name in both cases and the next lines search for both forms.
            string pn = current.ProcessName;
            pn = Path.GetFileNameWithoutExtension( pn );

            /* if we're running in debug mode, Visual Studio adds ".vshost" to the end of the process name!  we'll assume if any
             * old instaces of this process are running, they're exactly the same */
            var plist = new System.Collections.Generic.List<Process>( Process.GetProcessesByName( pn ) );
            plist.AddRange( Process.GetProcessesByName( pn + ".vshost" ) );

            // The current process is itself in the list, so a count of 1 means no other copy is
            // running.
            if ( plist.Count > 1 )
            {
                foreach ( Process p in plist )
                {
                    if ( p.Id != current.Id )
                    {
                        // Every other match is killed whatever its start time, so the copy
                        // launched last, this one, is the survivor; WaitForExit makes it carry on
                        // only once each old copy is gone.
                        try
                        {
                            p.Kill();
                            p.WaitForExit();
                        }
                        catch ( Exception ex )
                        {
                            WindowsEvent.Log( ex, m_ThisProcessName + " : could not end an older instance of " + m_FriendlyName );
                        }
                    }
                }

                WindowsEvent.Log( m_ThisProcessName + " : More than one instance of " + m_FriendlyName +
                    " running, so killing the oldest ones.", EventLogEntryType.Warning );
            }
        }

        private void InitializeSystemTray()
        {
            try
            {
                // Each icon comes from an embedded resource; a missing resource leaves its field
                // null instead of throwing.
                using ( var iconStream = typeof( SystemMonitorTray ).Assembly.GetManifestResourceStream( "Ixmebex.TrayIconBlue.ico" ) )
                {
                    m_IconBlue = ( iconStream != null ) ? new Icon( iconStream ) : null;
                }
                using ( var iconStream = typeof( SystemMonitorTray ).Assembly.GetManifestResourceStream( "Ixmebex.TrayIconRed.ico" ) )
                {
                    m_IconRed = ( iconStream != null ) ? new Icon( iconStream ) : null;
                }
                using ( var iconStream = typeof( SystemMonitorTray ).Assembly.GetManifestResourceStream( "Ixmebex.TrayIconGreen.ico" ) )
                {
                    m_IconGreen = ( iconStream != null ) ? new Icon( iconStream ) : null;
                }
                using ( var iconStream = typeof( SystemMonitorTray ).Assembly.GetManifestResourceStream( "Ixmebex.TrayIconOrange.ico" ) )
                {
                    m_IconOrange = ( iconStream != null ) ? new Icon( iconStream ) : null;
                }

                /* Create a simple tray menu with initial options: */
                m_ContextMenu.MenuItems.AddRange( new MenuItem[] { m_AboutMenuItem,
                                                           m_EditResourceLimitsItem,
                                                           m_RestartMenuItem,
                                                           m_ExitResourceLimitsItem } );

                /* Create a tray icon, initially green */
                m_TrayIcon = new NotifyIcon( m_Components )
                {
                    ContextMenu = m_ContextMenu,
                    Icon = m_IconGreen,
                    Text = "Ixmebex Resource Monitor",
                    Visible = true
                };

                /* Add menus to the context menu */
                m_AboutMenuItem.Index = 0;
                // Text and handlers are attached after the NotifyIcon is already visible; the
                // Index values keep the items in the order About, Limits, Restart, Exit.
                m_AboutMenuItem.Text = "About...";
                m_AboutMenuItem.Click += new EventHandler( m_AboutMenuItem_Click );
                m_EditResourceLimitsItem.Index = 1;
                m_EditResourceLimitsItem.Text = "Limits...";
                m_EditResourceLimitsItem.Click += new EventHandler( m_EditResourceLimitsItem_Click );
                m_RestartMenuItem.Index = 2;
                m_RestartMenuItem.Text = "Restart";
                m_RestartMenuItem.Click += new EventHandler( m_RestartMenuItem_Click );
                m_ExitResourceLimitsItem.Index = 3;
                m_ExitResourceLimitsItem.Text = "Exit";
                m_ExitResourceLimitsItem.Click += new EventHandler( m_ExitResourceLimitsItem_Click );
                // Double-clicking the icon opens the same About dialog as the first menu item.
                m_TrayIcon.DoubleClick += new EventHandler( TrayIcon_DoubleClick );
                // The two balloon handlers are wired up but have empty bodies.
                m_TrayIcon.BalloonTipClosed += new EventHandler( m_TrayIcon_BalloonTipClosed );
                m_TrayIcon.BalloonTipClicked += new EventHandler( m_TrayIcon_BalloonTipClicked );
            }
            catch ( Exception e )
            {
                // A failure here is only logged, so monitoring setup still runs next.
                WindowsEvent.Log( e, $"{ m_ThisProcessName } : SystemMonitorTray : InitializeSystemTray() " );
            }
        }

        private bool InitializeSystemMonitor()
        {
            // retVal becomes true only when Monitor.Start succeeds; every other path ends in the
            // shutdown block at the bottom.
            bool retVal = false;
            try
            {
                /* ProductName and perflog suggestion must be passed into us as the command line arguments */
                var args = Environment.GetCommandLineArgs();
                // GetCommandLineArgs puts the executable path at index 0, so a length of 3 means
                // exactly two user arguments, e.g. "<exe> ProductX CreateNewPerflog".
                if ( args.Length == 3 )
                {
                    m_ProductName = args[ 1 ];
                    string perfLogSuggestion = args[ 2 ];
                    bool createNewPerfLog = false;
                    // This is a case-insensitive exact match: "createnewperflog" sets the flag,
                    // and any other second argument, such as "KeepPerflog", leaves it false.
                    if ( string.Compare( perfLogSuggestion, "CreateNewPerflog", true ) == 0 )
                    {
                        createNewPerfLog = true;
                    }


                    // The handlers are hooked before Monitor.Start so that no trip or shutdown
                    // raised during start-up is missed.
                    m_SM.TripEvent += new Monitor.TripDelegate( m_SM_SystemTripEvent );
                    m_SM.ShutdownEvent += new Monitor.ShutdownDelegate( m_SM_ShutdownEvent );
                    /* trip alarm will be controlled by a timer, which will be started independently of the monitor */
                    m_SystemMonitorTimer.Tick += new EventHandler( m_SystemMonitorTimer_Tick );
                    /* make sure we have some limits */
                    if ( File.Exists( m_ProcessResourceLimitsFile ) )
                    {
                        WindowsEvent.Log( m_ThisProcessName + ": Loading " + m_ProcessResourceLimitsFile, EventLogEntryType.Information );
                        // A null result is handled further down as a parse failure.
                        m_ProfileSet = ProfileSet.Load( m_ProcessResourceLimitsFile );
                        if ( File.Exists( m_ProcessRestartInfoFile ) )
                        {
                            WindowsEvent.Log( m_ThisProcessName + ": Loading " + m_ProcessRestartInfoFile, EventLogEntryType.Information );
                            // The restart info is optional: without it monitoring still runs, but
                            // a trip can only show an error balloon.
                            m_ProcessRestartInfo = ProcessRestartInfo.Load( m_ProcessRestartInfoFile );
                        }
                        else
                        {
                            WindowsEvent.Log( m_ThisProcessName + ": " + m_ProcessRestartInfoFile + "\r\n" +
                                " Does not exist.\r\n" +
                                "It will not be possible to restart " + m_ProductName + " if a resource trip event occurs.\r\n\r\n" +
                                "Most likely reason for this is that " + m_ProductName + " was started without using the SolnoRen",
                                EventLogEntryType.Error );
                            // This balloon is shown with a 300-second timeout; ShowBalloonText
                            // also turns the tray icon red, and nothing on this path sets it back.
                            ShowBalloonText( "ProcessRestartInfo.xml not found. " +
                                "It will not be possible to restart " + m_ProductName + " if a resource trip event occurs.\r\n" +
                                "See Event Log for details", ToolTipIcon.Error, 300 );
                        }
                        if ( m_ProfileSet != null )
                        {
                            // The timer interval is TripCheckPeriodSeconds in milliseconds, e.g.
                            // 10 s gives 10000 ms; a value of 0 or less makes the Interval setter
                            // throw, which lands in the catch below and leads to shutdown.
                            WindowsEvent.Log( m_ThisProcessName + " : Initializing", EventLogEntryType.Information );
                            /* set interval as per profile set */
                            m_SystemMonitorTimer.Interval = m_ProfileSet.TripCheckPeriodSeconds * 1000;
                            /* start the system monitor now */
                            retVal = m_SM.Start( m_ProductName, m_ResourceMonitorControlFile, m_ProfileSet, createNewPerfLog );
                            // The timer starts only after a successful Start, and Tick checks
                            // IsStarted as well.
                            if ( retVal == true )
                            {
                                m_SystemMonitorTimer.Start();
                                WindowsEvent.Log( m_ThisProcessName + " : Running", EventLogEntryType.Information );
                            }
                        }
                        else
                        {
                            // Reached when the file exists but ProfileSet.Load gave null; retVal
                            // stays false, so the shutdown block below still runs.
                            WindowsEvent.Log( m_ThisProcessName + ": " + m_ProcessResourceLimitsFile + " exists, but it failed to parse as an XML file.\r\n" +
                                " System resource monitoring will be disabled.", EventLogEntryType.Error );
                        }
                    }
                    else
                    {
                        WindowsEvent.Log( m_ThisProcessName + ": " + m_ProcessResourceLimitsFile + "\r\n Does not exist. " +
                        "System resource monitoring will be disabled.", EventLogEntryType.Error );
                    }
                }
                else
                {
                    // With the wrong argument count nothing is loaded and retVal stays false.
                    WindowsEvent.Log( m_ThisProcessName + ": must be started up with the ProductName and PerflogfileSuggestion as command line arguments", EventLogEntryType.Error );
                }
            }
            catch ( Exception e )
            {
                WindowsEvent.Log( e, m_ThisProcessName + ": InitializeSystemMonitor.  System resource monitoring may be disabled." );
            }
            // All failure paths meet here. Thread.Sleep(300000) is 300 s, matching the balloon
            // timeout, and it blocks the constructor's thread. ShutdownCleanly then kills the
            // process, so the return below runs only when retVal is true.
            if ( retVal == false )
            {
                /* something went wrong, so end */
                ShowBalloonText( "There were problems starting the " + m_FriendlyName + "\r\n" +
                    "See Ixmebex Event Log for details",
                    ToolTipIcon.Error, 300 );
                /* sleep for a long time here, to allow balloon text to be read */
                System.Threading.Thread.Sleep( 300000 );
                ShutdownCleanly();
            }
            return ( retVal );
        }

        private void m_SystemMonitorTimer_Tick( object sender, EventArgs e )
        {
            try
            {
                // Ticks are counted only while the monitor reports that it has started.
                if ( m_SM.IsStarted == true )
                {
                    m_ElapsedTickCount++;

                    // The auto-restart period is converted to ticks and rounded to the nearest
                    // whole tick. For example, 3600 s over a 10 s check period gives 360 ticks,
                    // and 100 s over 30 s gives 3.33, so 3 ticks (90 s). A result of 0, e.g. 10 s
                    // over 30 s, restarts on the first counted tick.
                    int numTicksForRestart = (int) Math.Round( ( (double) m_ProfileSet.ResourceMonitorAutoRestartPeriodSeconds / (double) m_ProfileSet.TripCheckPeriodSeconds ) );
                    // On the restart tick Check is skipped. The counter is reset before
                    // RestartOurselves, so if the restarter cannot be launched and this instance
                    // keeps running, another full period passes before the next attempt.
                    if ( m_ElapsedTickCount >= numTicksForRestart )
                    {
                        /* resource monitor must restart itself.  it seems to eat up massive amounts of memory,
                         * (or the perfmon library that it uses) internally and never release it back to the O/S */
                        m_ElapsedTickCount = 0;
                        WindowsEvent.Log( m_ThisProcessName + ": is auto-restarting (after having run for " + m_ProfileSet.ResourceMonitorAutoRestartPeriodSeconds + " seconds)", EventLogEntryType.Information );
                        /* start a new instance of self, using restarter */
                        RestartOurselves();
                    }
                    else
                    {
                        m_SM.Check();
                    }
                }
            }
            catch ( Exception ex )
            {
                // Exceptions are logged and swallowed so the timer keeps ticking.
                WindowsEvent.Log( ex );
            }
        }

        private void RestartOurselves()
        {
            // Location is the full path of this assembly; the restarter is looked up beside it as
            // m_RestarterProcessName plus ".exe".
            string s = Assembly.GetExecutingAssembly().Location;
            string full_path_to_restarter = Path.GetDirectoryName( s ) + "\\" + m_RestarterProcessName + ".exe";

            bool restarterLaunched = false;
            if ( File.Exists( full_path_to_restarter ) )
            {
                try
                {
                    // The restarter receives this executable's path in quotes followed by the
                    // product name, and it runs with a hidden window.
                    var restarter = Process.Start( new ProcessStartInfo( full_path_to_restarter )
                    {
                        Arguments = "\"" + s + "\" " + m_ProductName,
                        WindowStyle = ProcessWindowStyle.Hidden
                    } );
                    // Process.Start can return null without throwing, so both null and an
                    // exception count as a failed launch.
                    if ( restarter != null )
                    {
                        restarterLaunched = true;
                        WindowsEvent.Log( m_ThisProcessName + ": starting new instance of self via " + m_RestarterProcessName, EventLogEntryType.Information );
                    }
                    else
                    {
                        WindowsEvent.Log( m_ThisProcessName + ": failed to launch " + m_RestarterProcessName, EventLogEntryType.Error );
                    }
                }
                catch ( Exception e )
                {
                    WindowsEvent.Log( e, m_ThisProcessName + ": failed to launch " + m_RestarterProcessName );
                }
            }
            else
            {
                WindowsEvent.Log( m_ThisProcessName + ": could not launch restarter because " + full_path_to_restarter + " does not exist", EventLogEntryType.Error );
            }

            // Only a launched restarter leads to shutdown; otherwise this instance keeps running
            // and monitoring.
            if ( restarterLaunched == true )
            {
                WindowsEvent.Log( m_ThisProcessName + ": shutting down as part of auto-restart. ", EventLogEntryType.Information );
                ShutdownCleanly();
            }
        }

        private void ShutdownCleanly()
        {
            try
            {
                /* always end by trying to clean up the monitor file */
                m_SM.Stop();

                // Any of these steps may throw; the empty catch below still lets the kill in the
                // finally block run.
                m_SystemMonitorTimer.Stop();

                // Hiding the icon before the kill keeps it from lingering in the notification
                // area; Kill ends the process at once, so no code after any call to
                // ShutdownCleanly runs.
                m_TrayIcon.Visible = false;
            }
            catch
            {
            }
            finally
            {
                /* Hit it really hard to get it to die, it keeps hanging around */
                Process.GetCurrentProcess().Kill();
            }
        }

        private void m_SM_ShutdownEvent()
        {
            // Raised by the monitor when the host product closes; this instance exits without
            // relaunching itself.
            WindowsEvent.Log( m_ThisProcessName + " is shutting down because " + m_ProductName + " has asked us to. (" + m_ProductName + " is closing)", EventLogEntryType.Information );
            ShutdownCleanly();
        }

        private void m_SM_SystemTripEvent( TripInfo pti )
        {
            // With DisableAllTrips set, a trip is dropped before any logging or UI.
            if ( m_ProfileSet.DisableAllTrips )
            {
                return;
            }
            // Severity only changes the log wording: a committed or private delta trip is "SEVERE"
            // and any other reason is "WARNING", and both are written as Warning entries.
            bool severeTrip = pti.Reason.HasFlag( CounterTripReason.SevereSustainedThresholdExceeded ) ||
                    pti.Reason.HasFlag( CounterTripReason.SeverePeakThresholdExceeded );

            WindowsEvent.Log( m_ThisProcessName + " : " + ( severeTrip ? "SEVERE" : "WARNING" ) + " Resource Trip Event \r\n" +
                pti.ToString(), EventLogEntryType.Warning );

            // Without restart info there is nothing to restart, so only an error balloon is shown.
            if ( m_ProcessRestartInfo != null )
            {
                // At most one restarter form exists, because FormClosed clears m_RestarterForm; a
                // trip while the form is open updates that form instead of opening another.
                if ( m_RestarterForm == null )
                {
                    /* launch the restarter */
                    m_RestarterForm = new ApplicationRestarterForm();
                    // The form is configured from the profile set and the restart info before Show
                    // is called.
                    m_RestarterForm.AutomaticRestartPeriodSeconds = m_ProfileSet.RestarterAutomaticRestartPeriodSeconds;
                    m_RestarterForm.ApplicationProductName = m_ProductName;
                    m_RestarterForm.ProcessesToKill = m_ProcessRestartInfo.ProcessesToKill;
                    m_RestarterForm.ProcessToRestart = m_ProcessRestartInfo.ProcessToRestart;
                    m_RestarterForm.ProcessToRestartCommandLineArguments = m_ProcessRestartInfo.ProcessToRestartCommandLineArguments;
                    m_RestarterForm.ResourceMonitorControlFile = m_ResourceMonitorControlFile;
                    m_RestarterForm.FormClosed += new FormClosedEventHandler( m_RestarterForm_FormClosed );
                    m_RestarterForm.Show();
                }
                /* In case restarter form is already active */
                Screen primaryScreen = Screen.PrimaryScreen;
                // The form is re-centred on the primary working area on every trip: a 1920x1040
                // area and a 600x400 form give (660, 320), and integer division drops any odd
                // pixel.
                m_RestarterForm.Location = new Point( ( primaryScreen.WorkingArea.Width - m_RestarterForm.Width ) / 2, ( primaryScreen.WorkingArea.Height - m_RestarterForm.Height ) / 2 );
                m_RestarterForm.BringToFront();
                // TripInfo is assigned on every trip, so an open form always holds the latest one.
                m_RestarterForm.TripInfo = pti;
            }
            else
            {
                // This error balloon lasts 60 seconds and turns the tray icon red.
                ShowBalloonText( "Failed to restart " + m_ProductName + "\r\n" +
                    "See Event Log for details",
                    ToolTipIcon.Error, 60 );
            }

        }
        private void m_RestarterForm_FormClosed( object sender, FormClosedEventArgs e )
        {
            // Only a form that reports SystemRestarted ends this process; closing it otherwise
            // just clears the reference so the next trip builds a fresh form.
            if ( m_RestarterForm != null &&
                m_RestarterForm.SystemRestarted == true )
            {
                WindowsEvent.Log( m_ThisProcessName + " is shutting down after a resource trip event (" + m_ProductName + " restart in process).", EventLogEntryType.Information );
                ShutdownCleanly();
            }
            // Not reached after ShutdownCleanly, since that call kills the process.
            m_RestarterForm = null;
        }

        private string GetFullPathToExe( string sProcName )
        {
            /* processes launched from systray are always assumed to live in the same directory as this process */
            string s = Assembly.GetExecutingAssembly().Location;
            // The parts are joined with a backslash and nothing is appended, so sProcName must
            // include its extension.
            return Path.GetDirectoryName( s ) + "\\" + sProcName;
        }

        private void m_AboutMenuItem_Click( Object sender, EventArgs e )
        {
            var about = new AboutForm();
            // ShowDialog blocks until the form closes, and any exception from Dispose is
            // swallowed.
            about.ShowDialog();
            try
            {
                about.Dispose();
            }
            catch
            { }
        }

        /// <summary>
        /// Invokes the notepad.exe process
        /// </summary>
        private void m_EditResourceLimitsItem_Click( Object sender, EventArgs e )
        {
            // The path is quoted so a folder name with spaces stays one argument. Limits are read
            // only at start-up in InitializeSystemMonitor, so edits take effect only after a
            // restart.
            Process.Start( new ProcessStartInfo( "notepad.exe" )
            {
                Arguments = "\"" + m_ProcessResourceLimitsFile + "\"",
                WindowStyle = ProcessWindowStyle.Normal
            } );
            WindowsEvent.Log( "USER ACTION: " + m_ThisProcessName + " launched NOTEPAD.exe to edit " + m_ProcessResourceLimitsFile, 
                EventLogEntryType.Information );
        }

        private void m_RestartMenuItem_Click( object sender, EventArgs e )
        {
            string s = string.Empty;
            // A null sender selects the prompt asking for a restart so that changes take effect; a
            // menu click passes its MenuItem and so gets the plain prompt.
            if ( sender == null )
            {
                s = "You should restart " + m_ThisProcessName + " now for\r\n" +
                            "any changes to take effect.\r\n\r\n" +
                            "Proceed?";
            }
            else
            {
                s = "About to restart " + m_ThisProcessName + ".\r\n\r\n" +
                        "Proceed?";
            }
            if ( DialogResult.Yes == UIControls.MessageForm.ShowDialog( s, MessageBoxButtons.YesNo ) )
            {
                WindowsEvent.Log( "USER ACTION: " + m_ThisProcessName + " is restarting via system tray context menu.", EventLogEntryType.Information );
                // If the restarter cannot be launched, RestartOurselves logs it and this instance
                // keeps running.
                RestartOurselves();
            }
        }

        private void m_ExitResourceLimitsItem_Click( Object sender, EventArgs e )
        {
            if ( DialogResult.Yes == UIControls.MessageForm.ShowDialog( "Are you sure you want to exit " + m_FriendlyName + "?",
                MessageBoxButtons.YesNo ) )
            {
                WindowsEvent.Log( "USER ACTION: " + m_ThisProcessName + " is exiting via system tray context menu.", EventLogEntryType.Information );
                // A confirmed exit kills the process through ShutdownCleanly, with no relaunch.
                ShutdownCleanly();
            }
        }

        private void TrayIcon_DoubleClick( Object sender, EventArgs e )
        {
            // Null arguments are fine here because the About handler uses neither.
            m_AboutMenuItem_Click( null, null );
        }

        private void m_TrayIcon_BalloonTipClosed( Object sender, EventArgs e )
        {
        }

        private void m_TrayIcon_BalloonTipClicked( Object sender, EventArgs e )
        {
        }

        private void ShowBalloonText( string message, ToolTipIcon iconType, int timeoutSecs )
        {
            // The tray icon colour follows the balloon type (Error is red, Warning is orange,
            // anything else is green) and stays until the next call.
            switch ( iconType )
            {
                case ToolTipIcon.Error:
                    m_TrayIcon.Icon = m_IconRed;
                    break;
                case ToolTipIcon.Warning:
                    m_TrayIcon.Icon = m_IconOrange;
                    break;
                default:
                    m_TrayIcon.Icon = m_IconGreen;
                    break;
            }
            // timeoutSecs is converted to milliseconds, so 300 becomes 300000.
            m_TrayIcon.ShowBalloonTip( timeoutSecs * 1000, m_FriendlyName, message, iconType );
        }

        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {
                // m_Components owns the NotifyIcon created in InitializeSystemTray, so disposing
                // it disposes the icon too.
                if ( m_Components != null )
                {
                    m_Components.Dispose();
                }
            }
        }

        private string m_ProcessResourceLimitsFile = string.Empty;
        private string m_ProcessRestartInfoFile = string.Empty;
        private string m_ResourceMonitorControlFile = string.Empty;
        private string m_ThisProcessName = string.Empty;
        /// <summary>
        /// Base name of the restarter executable, looked up in this assembly's folder with ".exe"
        /// appended.
        /// </summary>
        private string m_RestarterProcessName = "TorbeNia";
        private string m_FriendlyName = "Ixmebex Resource Monitor";
        private string m_ProductName = string.Empty;

        private NotifyIcon m_TrayIcon;
        private Icon m_IconBlue;
        private Icon m_IconRed;
        private Icon m_IconGreen;
        private Icon m_IconOrange;
        /// <summary>
        /// This is a Windows Forms timer, so Tick runs on the thread that runs the message loop.
        /// </summary>
        private readonly System.Windows.Forms.Timer m_SystemMonitorTimer = new System.Windows.Forms.Timer();
        private Monitor m_SM = new Monitor();
        private System.ComponentModel.Container m_Components = new System.ComponentModel.Container();
        private ContextMenu m_ContextMenu = new ContextMenu();
        private MenuItem m_AboutMenuItem = new MenuItem();
        private MenuItem m_RestartMenuItem = new MenuItem();
        private MenuItem m_EditResourceLimitsItem = new MenuItem();
        private MenuItem m_ExitResourceLimitsItem = new MenuItem();

        /// <summary>
        /// Stays null if the limits file is missing or fails to load, and in that case monitoring
        /// never starts.
        /// </summary>
        private ProfileSet m_ProfileSet;
        private ProcessRestartInfo m_ProcessRestartInfo;
        /// <summary>
        /// Counts the ticks since start-up or since the last auto-restart attempt.
        /// </summary>
        private int m_ElapsedTickCount = 0;
        /// <summary>
        /// Non-null only while a restarter form is open.
        /// </summary>
        private ApplicationRestarterForm m_RestarterForm;
    }
}
