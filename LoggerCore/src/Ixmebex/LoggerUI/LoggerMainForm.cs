/*
 * Lists a logger's repositories in a file list control and offers buttons to create the next
 * repository, switch to it, delete the selected ones and start an ad hoc housekeeping session.
 * Subscribe must be called before the form loads: it stores the logger, its admin interface, the
 * repository list and the event manager, and Load then uses them to fill the list, set the button
 * states and subscribe to job updates. Logger notifications are marshalled onto the UI thread,
 * where they either rebuild the list or refresh one item. Expanding the list widens the form and
 * subscribes to live statistics, and collapsing or closing removes those subscriptions. Two flags
 * record which subscriptions are active. Each logger call is preceded by LoggerAvailable, which
 * probes the component by reading its UID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Repository;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.LoggerUI
{
    public partial class LoggerMainForm : PrintableForm
    {
        #region Private Attributes

        /// <summary>
        /// Repository list last fetched from the logger. It stays null if Subscribe finds the
        /// logger unreachable, and each job update notification replaces it with a fresh list.
        /// </summary>
        private List<IRepositoryDetails> m_Repositories;
        private ILogger m_Logger;
        private ILoggerAdmin m_LoggerAdmin;
        private IEventManager m_EventMgr;
        /// <summary>
        /// Built from the hash code of the form's Type object, so every instance of this form in a
        /// process gets the same value. It is used as the source of events raised through
        /// RaiseEvent.
        /// </summary>
        private DataObjectUID m_UIComponentUID;
        /// <summary>
        /// True while the wide layout is shown. FormClosed reads it to decide whether the
        /// statistics subscription still has to be removed.
        /// </summary>
        private bool m_bExpandedView;
        /// <summary>
        /// These flags record which logger subscriptions are active, so that each unsubscribe runs
        /// only after a matching subscribe, and only once.
        /// </summary>
        private bool m_bSubscribeToJobUpdateSaveRequest;
        private bool m_bSubscribeToActiveLogStatsRequest;
        private IUserTransactionLog m_UserTransactionLog;

        #endregion

        /// <summary>
        /// Create Next and Use Next stay disabled until Load calls CheckLogsToEnableButtons. Delete
        /// is enabled only when the list control reports a selection.
        /// </summary>
        public LoggerMainForm()
        {
            InitializeComponent();

            // Hide print button and disable for now....
            m_PrintButton.Enabled = false;
            m_PrintButton.Visible = false;

            // Disable Buttons that need a logger repository to operate on!
            CreateNewLogFilePB.Enabled = false;
            UseNextLogFilePB.Enabled = false;
            DeleteLogFilesPB.Enabled = false;

            // Generate unique ID to represent the UI Control/Form
            m_UIComponentUID = new DataObjectUID(typeof(LoggerMainForm).GetHashCode());
        }

        /// <summary>
        /// Must run before the form is shown, because Load reads Repositories and
        /// LoggerAdministrator. If the logger can't be reached, the user is told and the admin
        /// interface, repository list and event manager stay null. Load then adds no items, and
        /// RaiseEvent raises nothing.
        /// </summary>
        public void Subscribe(ILogger iLogger, IEventManager iEventManager, ITimeProvider itp, IUserTransactionLog log)
        {
            Logger = iLogger;
            // The time provider and the transaction log are stored before the availability check,
            // so they are set even when the method returns early.
            logFileControl1.Initialize(itp);
            m_UserTransactionLog = log;

            // Check inteface availability
            if (!LoggerAvailable())
            {
                TellUserLoggerNotAvailable();
                return;
            }

            LoggerAdministrator = Logger.LoggerAdminInterface;

            // Get a list of existing log files
            Repositories = Logger.LoggerRepositoryInterface.GetRepositoryDetails(eLogType.eAllLogs);

            EventMgr = iEventManager;
        }

        #region LogFileControl event handlers
        // This notification event is raised as the UI control is expanded and collapsed within the physical
        // m_LogFileControl directly from user requests.
        private void logFileControl1_ExpandedChange(bool isExpanded)
        {
            // The current height is kept, so only the width changes. The width switches between
            // 590 and 1210, while the allowed height stays between 370 and 1080.
            int iHeight = Size.Height;
            if (!isExpanded)
            {
                // Shrink form
                MinimumSize = new Size(590, 370);
                MaximumSize = new Size(590, 1080);
                Size = new Size(590, iHeight);

                m_bExpandedView = false;
                // Unsubscribe only if a subscription was actually made, because expanding while
                // the logger was down set no flag.
                if (LoggerAvailable() && m_bSubscribeToActiveLogStatsRequest)
                {
                    LoggerAdministrator.UnSubscribeToActiveLogStatsRequest(ActiveLogStatsUpdatedHandler);
                    m_bSubscribeToActiveLogStatsRequest = false;
                }
            }
            else
            {
                // Expand Form
                MinimumSize = new Size(1210, 370);
                MaximumSize = new Size(1210, 1080);
                Size = new Size(1210, iHeight);

                m_bExpandedView = true;

                // Live statistics are requested only while the wide view is shown. They arrive
                // through ActiveLogStatsUpdatedHandler.
                if (LoggerAvailable())
                {
                    LoggerAdministrator.SubscribeToActiveLogStatsRequest(ActiveLogStatsUpdatedHandler);
                    m_bSubscribeToActiveLogStatsRequest = true;
                }
            }
        }

        /// <summary>
        /// The Delete button follows the selection exactly: it is enabled while at least one item
        /// is selected and disabled otherwise.
        /// </summary>
        private void logFileControl1_ItemsSelected(bool isItemsSelected)
        {
            // A repository has been selected, toggle enabled state of right button (if not an open repository)
            if (isItemsSelected)
            {
                DeleteLogFilesPB.Enabled = true;
            }
            else
            {
                DeleteLogFilesPB.Enabled = false;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// If any repository has DTOpened equal to CommonTime.MinValue, Use Next is enabled and
        /// Create Next is disabled; otherwise it is the reverse. For example, with three
        /// repositories of which one has a MinValue open time, Create Next is disabled and Use Next
        /// is enabled. A null or empty list enables Create Next and disables Use Next.
        /// </summary>
        private void CheckLogsToEnableButtons()
        {
            // Check to see if we have an open log, this enables the Record options if not
            bool bDisable = false;
            if (m_Repositories != null)
            {
                foreach (IRepositoryDetails item in m_Repositories)
                {
                    // A single matching repository is enough to decide the result. The loop does
                    // not stop early, but visiting the remaining items cannot change the outcome.
                    if (item.DTOpened == CommonTime.MinValue)
                    {
                        bDisable = true;
                    }
                }
            }
            CreateNewLogFilePB.Enabled = !bDisable;
            UseNextLogFilePB.Enabled = bDisable;
        }


        /// <summary>
        /// Runs after Subscribe and fills the list from the repositories captured there. The job
        /// update subscription made here drives every later refresh of the list.
        /// </summary>
        private void LoggerMainForm_Load(object sender, EventArgs e)
        {
            // Initialise log files list
            if (m_Repositories != null)
            {
                logFileControl1.AddItems(m_Repositories);
            }
            CheckLogsToEnableButtons();

            // Subscribe to Logger daemon JobUpdate events
            if (LoggerAvailable())
            {
                // Recording the subscription lets FormClosed know it has to be undone.
                LoggerAdministrator.SubscribeToJobUpdateRequest(LogFilesUpdatedHandler);
                m_bSubscribeToJobUpdateSaveRequest = true;
            }
        }

        /// <summary>
        /// Subscriptions are removed only while the logger still answers. Any failure is written to
        /// the Windows event log rather than thrown, so the close goes on.
        /// </summary>
        private void LoggerMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            //Un-subscribe to logger box events
            if (LoggerAvailable())
            {
                try
                {
                    LoggerAdministrator.UnSubscribeTo_AdhocHouseKeepingSessionComplete(AdhocHouseKeepingComplete);
                    if (m_bSubscribeToJobUpdateSaveRequest)
                    {
                        LoggerAdministrator.UnSubscribeToJobUpdateRequest(LogFilesUpdatedHandler);
                        m_bSubscribeToJobUpdateSaveRequest = false;
                    }
                    // The statistics subscription can exist only in the expanded view, so both
                    // conditions are checked.
                    if (m_bExpandedView && m_bSubscribeToActiveLogStatsRequest)
                    {
                        LoggerAdministrator.UnSubscribeToActiveLogStatsRequest(ActiveLogStatsUpdatedHandler);
                        m_bSubscribeToActiveLogStatsRequest = false;
                    }
                }
                catch (System.Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        #region Event Subscriber Handlers

        /// <summary>
        /// Called from logger threads. Off the UI thread, the handler re-posts itself with the same
        /// arguments through BeginInvoke and returns, and the posted call does the work. Each event
        /// in the batch causes a full re-fetch without reading the event's content, so a batch of
        /// three events fetches the list three times.
        /// </summary>
        public void LogFilesUpdatedHandler(Object sender, IList<EventArgs> eaList)
        {
            // This forces the context onto the main UI thread
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(LogFilesUpdatedHandler), sender, eaList);
            }
            else
            {
                // Process list of pending events to determine what the status is 
                foreach (EventArgs ea in eaList)
                {
                    // Validate Logger interface is still available (i.e Logger Component may have been shut down, but 
                    // subscriptions are still active!).
                    if (!LoggerAvailable())
                    {
                        // The logger may have shut down while its subscriptions still deliver
                        // events, so events that arrive then are skipped.
                        continue;
                    }

                    // Get existing log files
                    m_Repositories = LoggerAdministrator.GetRepositoryDetails(eLogType.eAllLogs);

                    // Assign it to file list control if valid
                    if (m_Repositories != null)
                    {
                        // The whole list is replaced rather than merged. The button states are
                        // then recomputed, because a repository with a MinValue open time
                        // appearing or disappearing flips Create Next and Use Next.
                        logFileControl1.BeginListUpdate();
                        logFileControl1.ClearItems();
                        logFileControl1.AddItems(m_Repositories);
                        logFileControl1.EndListUpdate();
                        CheckLogsToEnableButtons();
                    }
                }
            }
        }
        
        /// <summary>
        /// Uses the same re-post pattern as LogFilesUpdatedHandler to reach the UI thread. Each
        /// event carries one repository's details, which update its row in place without
        /// re-fetching the list.
        /// </summary>
        public void ActiveLogStatsUpdatedHandler(Object sender, IList<EventArgs> eaList)
        {
            // This forces the context onto the main UI thread
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ActiveLogStatsUpdatedHandler), sender, eaList);
            }
            else
            {
                // Process list of pending events to determine what the status is 
                foreach (EventArgs ea in eaList)
                {
                    RepositoryDetailsEventArgs eventArgs = ea as RepositoryDetailsEventArgs;

                    if (eventArgs.Repository != null)
                    {
                        logFileControl1.BeginListUpdate();
                        logFileControl1.UpdateItem(eventArgs.Repository);
                        logFileControl1.EndListUpdate();
                    }
                }
            }
        }
        #endregion

        #endregion

        #region User Interaction

        /// <summary>
        /// The repository is created only when the logger reports eLoggerStarted. Any other status
        /// shows a message chosen by status, and statuses not matched below fall back to the
        /// unknown error text.
        /// </summary>
        private void CreateNewLogFilePB_Click(object sender, EventArgs e)
        {
            // Parse any associated text settings
            if (LoggerAvailable())
            {
                try
                {
                    if (LoggerAdministrator != null)
                    {
                        eLoggerStatus loggerStatus = LoggerAdministrator.GetLoggerStatus();
                        if (loggerStatus == eLoggerStatus.LoggerRunning)
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            LoggerAdministrator.CreateNewRepository();
                            Cursor.Current = Cursors.Default;
                            // The user transaction is recorded only after CreateNewRepository
                            // returns without throwing.
                            m_UserTransactionLog.LogUserTransaction("Logger Create Next Repository");
                        }
                        else
                        {
                            // provide a good error message here
                            String errMessage = "Unable to create a new Log file.\r\n" +
                                                "Unknown error.";
                            if (loggerStatus == eLoggerStatus.LoggerRunningReadOnly)
                            {
                                errMessage = "Unable to create a new Log file.\r\n" +
                                             "Loaded job data is read-only.";
                            }
                            else if (loggerStatus == eLoggerStatus.LoggerStopped)
                            {
                                errMessage = "Unable to create a new Log file.\r\n" +
                                             "Logger has stopped logging.";
                            }
                            else if (loggerStatus == eLoggerStatus.LoggerStoppedCriticalDiskSpace)
                            {
                                errMessage = "Unable to create a new Log file.\r\n" +
                                             "Disk space is at a critically low level.";
                            }

                            MessageForm.ShowDialog(errMessage, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Unlike Create Next, no logger status is checked here. Any failure from
        /// SwitchToNewRepository is written to the event log and nothing is shown to the user.
        /// </summary>
        private void UseNextLogFilePB_Click(object sender, EventArgs e)
        {
            // Parse any associated text settings
            if (LoggerAvailable())
            {
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    LoggerAdministrator.SwitchToNewRepository();
                    Cursor.Current = Cursors.Default;
                    m_UserTransactionLog.LogUserTransaction("Logger Switched to New Repository");
                }
                catch (System.Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Builds one confirmation listing each selected name on its own indented line. For two
        /// files A and B the message is the heading followed by "   A" and "   B". With nothing
        /// selected, an OK-only notice is shown instead.
        /// </summary>
        private void DeleteLogFilesPB_Click(object sender, EventArgs e)
        {
            List<IRepositoryDetails> LFList = logFileControl1.GetSelectedItems();

            // Ok/Cancel
            string sMessage;
            MessageBoxButtons dialogType = MessageBoxButtons.YesNo;
            if (LFList != null && LFList.Count > 0)
            {
                dialogType = MessageBoxButtons.YesNo;
                sMessage = "Delete the following log files?\r\n";
                foreach (IRepositoryDetails repo in LFList)
                {
                    sMessage += "   " + repo.Name + "\r\n";
                }
            }
            else
            {
                sMessage = "No Log files selected.";
                dialogType = MessageBoxButtons.OK;
            }

            DialogResult dialogResult = MessageForm.ShowDialog(sMessage, dialogType, false, FormStartPosition.CenterScreen);

            // Both tests are required, so the OK-only "none selected" notice can never lead to a
            // deletion.
            if (dialogResult == DialogResult.Yes && dialogType == MessageBoxButtons.YesNo)
            {
                Cursor.Current = Cursors.WaitCursor;

                // Check to see if we're still dealing with a valid Logger component
                if (LoggerAvailable())
                {
                    // Remove selected log files
                    foreach (IRepositoryDetails LF in LFList)
                    {
                        // Each deletion has its own try block, so one failed file is logged and
                        // the remaining files are still attempted. A name is logged as a user
                        // transaction only for a file whose deletion did not throw.
                        try
                        {
                            LoggerAdministrator.DeleteRepository(LF);
                            m_UserTransactionLog.LogUserTransaction("Logger Deleted Repository", LF.Name);
                        }
                        catch (System.Exception ex)
                        {
                            WindowsEvent.Log(ex);
                        }
                    }
                }
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The button is disabled so that only one session runs from this form. It is re-enabled
        /// by AdhocHouseKeepingComplete, or here if starting fails. The completion handler is
        /// subscribed before the session starts, so a completion raised straight away is not missed.
        /// </summary>
        private void AdhocHouseKeepingPB_Click(object sender, EventArgs e)
        {
            // Parse any associated text settings
            if (LoggerAvailable())
            {
                try
                {
                    m_UserTransactionLog.LogUserTransaction("Logger AdHoc HouseKeeping");
                    AdhocHouseKeepingPB.Enabled = false;

                    LoggerAdministrator.SubscribeTo_AdhocHouseKeepingSessionComplete(AdhocHouseKeepingComplete);
                    LoggerAdministrator.AdhocHouseKeepingSession();

                    // Display a message indicating house keeping has started
                    MessageForm.ShowDialog("Please note...\r\n\r\nLog file house keeping works in the background and may take several minutes.\r\n\r\nYou will be notified when it has completed.",
                                            MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                }
                catch (System.Exception ex)
                {
                    AdhocHouseKeepingPB.Enabled = true;
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Re-posts itself to the UI thread in the same way as the other handlers. There it
        /// re-enables the clean-up button so another session can be started. Failures are logged
        /// rather than thrown.
        /// </summary>
        public void AdhocHouseKeepingComplete(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // This forces the context onto the main UI thread
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(AdhocHouseKeepingComplete), sender, eaList);
                }
                else
                {
                    // Enable the Adhoc House Keeping button to enable the user to run another task if required
                    AdhocHouseKeepingPB.Enabled = true;
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The housekeeping completion subscription is removed here, and Close then raises
        /// FormClosed, which removes the job update and statistics subscriptions.
        /// </summary>
        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            if (LoggerAdministrator != null)
            {
                LoggerAdministrator.UnSubscribeTo_AdhocHouseKeepingSessionComplete(AdhocHouseKeepingComplete);
            }
            Close();
        }

        #endregion

        #region Accessors
        public List<IRepositoryDetails> Repositories
        {
            get { return m_Repositories; }
            set { m_Repositories = value; }
        }

        /// <summary>
        /// These setters only store the value. Subscribe is the only caller here, and it sets the
        /// logger first and the event manager last.
        /// </summary>
        public ILoggerAdmin LoggerAdministrator
        {
            get { return m_LoggerAdmin; }
            set { m_LoggerAdmin = value; }
        }

        public IEventManager EventMgr
        {
            get { return m_EventMgr; }
            set { m_EventMgr = value; }
        }

        public ILogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }
        #endregion

        #region Event Logging


        /// <summary>
        /// Shown modally from Subscribe when the logger can't be reached.
        /// </summary>
        private void TellUserLoggerNotAvailable()
        {
            // Notify user!
            MessageForm.ShowDialog("The Logger component is not currently running.\r\nLogger Maintenance not available.",
                                    MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
        }
        /// <summary>
        /// Returns false when Logger is null or when reading ComponentUID throws any exception. A
        /// call is made to the logger every time this runs, which is before nearly every logger
        /// operation in this form.
        /// </summary>
        private bool LoggerAvailable()
        {
            bool bLoggerComponentAvailable = false;
            if (Logger != null)
            {
                try
                {
                    // Ask for Logger's UID - This should trigger the remoteing infranstructure to determine whether 
                    // we're bombing out (interface not available)
                    object componentUID = Logger.ComponentUID;
                    bLoggerComponentAvailable = true;
                }
                catch (Exception)
                {
                    bLoggerComponentAvailable = false;
                }
            }
            return bLoggerComponentAvailable;
        }

        /// <summary>
        /// Does nothing when no event manager was given.
        /// </summary>
        public void RaiseEvent(eEventType EvtType, string sEvtMsg)
        {
            try
            {
                // Check to see if we have somewhere to raise events to!
                if (m_EventMgr != null)
                {
                    // The event source is a PhysicalObjectUID built from this form's UID value.
                    // Exceptions from building or raising the event are written to the Windows
                    // event log.
                    Event evt = new Event(new Ixmebex.UID.PhysicalObjectUID(m_UIComponentUID.Value), null, null,
                                                                            EvtType, sEvtMsg, false);
                    m_EventMgr.RaiseEvent(evt);
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion
    }
}
