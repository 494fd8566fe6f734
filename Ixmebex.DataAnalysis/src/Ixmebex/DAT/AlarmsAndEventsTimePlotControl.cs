/*
 * Shows logged events and alarms on a time plot by wrapping an AlarmsAndEventsView. Initialise
 * resets the view to a loading state, gathers repositories from the database manager and, when not
 * yet initialised, starts a background thread that reads events and then alarms at the current
 * decimation order. That thread marshals ReadAndPlot onto the UI thread to filter, sort and plot
 * the records, then runs ProgessUpdater to update the load text, cursor, Initialised flag and the
 * earliest/latest data times. A cancel from the view zeroes the decimation orders and sets a flag
 * that the thread checks between its steps. m_lock keeps ReadAndPlot and UpdateDataTextBox from
 * touching the record lists at the same time.
 */
using System;
using System.Windows.Forms;
using Ixmebex.NTracker;
using Ixmebex.UID;
using Ixmebex.NReferenceFrame;
using Ixmebex.AlarmModel;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using System.Collections.Generic;
using Ixmebex.EventModel;
using Ixmebex.DAT.DatabaseManager;
using Ixmebex.Time;
using Ixmebex.Observations;
using System.Threading;
using Ixmebex.Devices;
using System.Linq;

namespace Ixmebex.DAT
{
    public partial class AlarmsAndEventsTimePlotControl : UserControl
    {
        public delegate void DateTimeChangedHandler(object sender, EventArgs e);

        private IReferenceFrameManager m_RFM;
        /// <summary>
        /// Raised from the view's DataRePlotted only once all data has loaded.
        /// </summary>
        public event DateTimeChangedHandler DateTimeChanged;

        private IDBManager m_DBManager;
        private List<IRepositoryDetails> m_Repositories;
        /// <summary>
        /// Set in Initialise to the earliest DTOpened across all repositories; m_JobEnded is set to
        /// the current UTC time at the same point.
        /// </summary>
        private CommonTime m_JobCreated;
        private CommonTime m_JobEnded;
        private ITimeProvider m_TimeProvider;

        private List<IEvent> m_EventRecords = new List<IEvent>();
        private List<IAlarm> m_AlarmRecords = new List<IAlarm>();

        /// <summary>
        /// Summed in Initialise from each repository's statistics, with each count cast to int.
        /// </summary>
        int m_EventDataCount;
        int m_AlarmDataCount;

        /// <summary>
        /// Passed to ReadEvents and ReadAlarms; both start at 1 and the cancel handler sets them to
        /// 0, which makes the worker thread skip reading and plotting.
        /// </summary>
        int m_EventOrderOfDecimation = 1;
        int m_AlarmOrderOfDecimation = 1;

        /// <summary>
        /// Set by the cancel handler or by a failed read, and read by the worker and ProgessUpdater;
        /// once true, the cancelled state takes precedence in ProgessUpdater.
        /// </summary>
        private bool m_bThreadCancelled;

        //Get data from the alarms and events viewer
        public DateTime EarliestTime
        {
            get
            {
                return m_AlarmsAndEventsViewUserControl.EarliestTime;
            }
        }
        public DateTime LatestTime
        {
            get
            {
                return m_AlarmsAndEventsViewUserControl.LatestTime;
            }
        }
        /// <summary>
        /// Set true by ProgessUpdater when all data has loaded and false on cancel; Initialise only
        /// starts a new load while it is false.
        /// </summary>
        public bool Initialised
        {
            get;
            set;
        }

        private delegate void ProgressUpdaterCallback();
        private delegate void ReadPlotCallback();

        /// <summary>
        /// Guards the record lists while ReadAndPlot plots them and while UpdateDataTextBox takes
        /// their minimum and maximum times.
        /// </summary>
        private readonly object m_lock = new object();

        public AlarmsAndEventsTimePlotControl()
        {
            InitializeComponent();
            // Cancel requests and replots from the inner view are routed to this control's
            // handlers.
            m_AlarmsAndEventsViewUserControl.CancelDataRetrieve += new AlarmsAndEventsView.CancelDataRetrieveEventHandler(m_AlarmsAndEventsViewUserControl_CancelDataRetrieve);
            m_AlarmsAndEventsViewUserControl.DataRePlotted += new AlarmsAndEventsView.DataRePlottedEventHandler(m_AlarmsAndEventsViewUserControl_DataRePlotted);
        }

        #region Setup

        /// <summary>
        /// Returns Initialised as it stands when the thread is started, not after loading, because
        /// loading finishes on another thread; on a first call this is false even when a load has
        /// just begun.
        /// </summary>
        public bool Initialise(IDBManager dbmanager, IReferenceFrameManager rfm, ITimeProvider iTimeProvider)
        {
            m_TimeProvider = iTimeProvider;

            // The wait cursor and cancel button stay in effect until ProgessUpdater reports either
            // completion or cancellation.
            Cursor.Current = Cursors.WaitCursor;
            m_bThreadCancelled = false;
            m_AlarmsAndEventsViewUserControl.EnableCancelDataRetrievalButton = true;
            m_AlarmsAndEventsViewUserControl.LoadTextBox = "Loading data...";
            m_AlarmsAndEventsViewUserControl.AllDataLoaded = false;

            m_RFM = rfm;

            m_AlarmsAndEventsViewUserControl.ReferenceFrameManager = rfm;
            m_AlarmsAndEventsViewUserControl.Initialise(iTimeProvider);

            // Fresh lists, so records from an earlier load are not plotted again before the new
            // read replaces them.
            m_EventRecords = new List<IEvent>();
            m_AlarmRecords = new List<IAlarm>();

            m_DBManager = dbmanager;
            if (m_DBManager != null)
                m_Repositories = m_DBManager.DataRepositoriesList;

            // A load only starts when not already initialised and at least one repository is
            // known; otherwise the view is reset but no thread runs.
            if (Initialised == false && m_Repositories != null && m_Repositories.Count > 0)
            {
                try
                {
                    m_JobCreated = m_Repositories.Min( p => p.DTOpened );
                    m_JobEnded = new CommonTime( DateTime.UtcNow );

                    // Setup Progress Bar here
                    foreach (var repository in m_Repositories)
                    {
                        if (repository.Statistics != null)
                        {
                            m_EventDataCount += (int)repository.Statistics.EventsCount;
                            m_AlarmDataCount += (int)repository.Statistics.AlarmsCount;
                        }
                    }

                    m_EventOrderOfDecimation = 1;
                    m_AlarmOrderOfDecimation = 1;

                    // Thread.Start is called without an argument, so the worker's object parameter
                    // receives null.
                    ParameterizedThreadStart threadStart = new ParameterizedThreadStart(ReadDecimatedDataFromLoggerThread);
                    Thread thread = new Thread(threadStart);
                    thread.Name = "ReadDecimatedDataFromLoggerThread";
                    thread.Priority = ThreadPriority.Highest;
                    thread.Start();
                }
                catch (Exception)
                {
                }
            }
            return Initialised;
        }
        #endregion

        #region Read and Plot
        /// <summary>
        /// Runs on the UI thread, either directly or through Invoke from the worker. Records whose
        /// TimeStamp has zero ticks (the default DateTime) are dropped; the remaining events and
        /// alarms are each sorted ascending by TimeStamp before plotting. For example, events
        /// stamped 10:05, 0 ticks and 10:01 are plotted as 10:01 then 10:05.
        /// </summary>
        private void ReadAndPlot()
        {
            List<IEvent> eventsList = new List<IEvent>();
            List<IAlarm> alarmsList = new List<IAlarm>();

            lock (m_lock)
            {
                try
                {
                    // Marks the view as holding new decimated event data before it is handed the
                    // lists.
                    m_AlarmsAndEventsViewUserControl.NewDecimatedEventData = true;

                    for (int i = 0; i < m_EventRecords.Count; i++)
                    {
                        if (m_EventRecords[i].TimeStamp.Ticks > 0)
                        {
                            CommonTime inTime = m_TimeProvider.ConvertToCommonTime(m_EventRecords[i].TimeStamp);
                            eventsList.Add(m_EventRecords[i]);
                        }
                    }

                    for (int i = 0; i < m_AlarmRecords.Count; i++)
                    {
                        if (m_AlarmRecords[i].TimeStamp.Ticks > 0)
                        {
                            CommonTime inTime = m_TimeProvider.ConvertToCommonTime(m_AlarmRecords[i].TimeStamp);
                            alarmsList.Add(m_AlarmRecords[i]);
                        }
                    }

                    eventsList = eventsList.OrderBy(e => e.TimeStamp).ToList();
                    alarmsList = alarmsList.OrderBy(e => e.TimeStamp).ToList();
                    // The scale is updated only after both lists are plotted, so it covers alarms
                    // as well as events.
                    m_AlarmsAndEventsViewUserControl.PlotEventsAndAlarmsViewer(eventsList, alarmsList);
                    m_AlarmsAndEventsViewUserControl.UpdateScale();
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }
            }
        }

        #endregion

        #region ReadDecimatedDataFromLoggerThread
        /// <summary>
        /// Reads events, then alarms, from the database manager, skipping each read if a cancel has
        /// arrived, then plots and reports progress. A read already under way is not interrupted;
        /// the cancel flag is only checked between steps.
        /// </summary>
        private void ReadDecimatedDataFromLoggerThread(object o)
        {
            // After a cancel both orders are 0, so reading and plotting are skipped and control
            // falls through to the final progress report, where ProgessUpdater still shows the
            // cancelled state because it tests the cancel flag first.
            if (((m_EventOrderOfDecimation >= 1) || (m_AlarmOrderOfDecimation >= 1)))
            {
                try
                {
                    if (m_EventOrderOfDecimation != 0 && m_bThreadCancelled == false)
                    {
                        m_EventRecords = new List<IEvent>();
                        // The list returned by the database manager replaces the empty list just
                        // created.
                        m_EventRecords = m_DBManager.ReadEvents(m_EventOrderOfDecimation);
                    }

                    if (m_AlarmOrderOfDecimation != 0 && m_bThreadCancelled == false)
                    {
                        m_AlarmRecords = new List<IAlarm>();
                        m_AlarmRecords = m_DBManager.ReadAlarms(m_AlarmOrderOfDecimation);
                    }
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                    m_bThreadCancelled = true;
                }

                #region Plot Data

                try
                {
                    // create the delegate for updating the display with data
                    if (m_bThreadCancelled == false)
                    {
                        // SF50: If the viewer needs to invoke the alarms and events control
                        if (m_AlarmsAndEventsViewUserControl.InvokeRequired)
                        {
                            ReadPlotCallback updaterCallback = new ReadPlotCallback(ReadAndPlot);
                            Invoke(updaterCallback);
                        }
                        else
                        {
                            ReadAndPlot();
                        }
                    }
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }

                //create the delegate for updating the progress bar
                try
                {
                    // A cancel that arrived during plotting is reported here and the method
                    // returns without marking all data as loaded.
                    if (m_bThreadCancelled == true)
                    {
                        //SF50: If the viewer needs to call the progess updater
                        if (m_AlarmsAndEventsViewUserControl.InvokeRequired)
                        {
                            ProgressUpdaterCallback updaterCallback = new ProgressUpdaterCallback(ProgessUpdater);

                            Invoke(updaterCallback);
                        }
                        else
                        {
                            ProgessUpdater();
                        }
                        return;
                    }
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }

                #endregion
            }

            // Marks loading complete so that ProgessUpdater shows the finished state and
            // DataRePlotted starts being forwarded as DateTimeChanged.
            m_AlarmsAndEventsViewUserControl.AllDataLoaded = true;

            try
            {
                //SF50: If the viewer needs to call the progess updater
                if (m_AlarmsAndEventsViewUserControl.InvokeRequired)
                {
                    ProgressUpdaterCallback updaterCallback = new ProgressUpdaterCallback(ProgessUpdater);

                    Invoke(updaterCallback);
                }
                else
                {
                    ProgessUpdater();
                }
            }
            catch (Exception exception)
            {
                WindowsEvent.Log(exception);
            }

        }
        #endregion

        #region Progress updater
        /// <summary>
        /// Chooses one of three states: cancelled takes precedence, then still loading, then all
        /// loaded; only the all-loaded state sets Initialised to true and disables the cancel
        /// button.
        /// </summary>
        private void ProgessUpdater()
        {
            if (m_bThreadCancelled == true)
            {
                //Update the display to inform the user that data retrieval has been cancelled
                m_AlarmsAndEventsViewUserControl.LoadTextBox = "Data retrieval cancelled.";

                Cursor.Current = Cursors.Default;

                Initialised = false;

                return;
            }

            if (m_AlarmsAndEventsViewUserControl.AllDataLoaded == false)
            {
                //Update the display while data is being retrieved
                m_AlarmsAndEventsViewUserControl.LoadTextBox = "Loading data...";

                // Both checks are needed because UpdateDataTextBox takes Max and Min over the
                // events, which would throw on an empty list.
                if (m_EventRecords != null)
                {
                    if (m_EventRecords.Count != 0)
                    {
                        UpdateDataTextBox();
                    }
                }
            }
            else if (m_AlarmsAndEventsViewUserControl.AllDataLoaded == true)
            {
                //Update the display when all data has been retrieved
                m_AlarmsAndEventsViewUserControl.LoadTextBox = "All data has been loaded.";
                m_AlarmsAndEventsViewUserControl.EnableCancelDataRetrievalButton = false;

                Cursor.Current = Cursors.Default;

                Initialised = true;

                if (m_EventRecords != null)
                {
                    if (m_EventRecords.Count != 0)
                    {
                        UpdateDataTextBox();
                    }
                }
            }
        }

        /// <summary>
        /// Updates the the latest and earliest time of the data loaded.
        /// </summary>
        private void UpdateDataTextBox()
        {
            // Only event timestamps are used, so alarms outside the events' range do not widen the
            // displayed times; requires at least one event.
            lock (m_lock)
            {

                //Update the display with the latest downloaded data time and the earlist downloaded data time
                CommonTime latestDataTime = m_TimeProvider.ConvertToCommonTime(m_EventRecords.Max(t => t.TimeStamp));
                CommonTime earliestDataTime = m_TimeProvider.ConvertToCommonTime(m_EventRecords.Select(t => t.TimeStamp).Where(t => t.Ticks > 0).DefaultIfEmpty().Min());
                m_AlarmsAndEventsViewUserControl.LatestDataTextBox = latestDataTime.DateTime;
                m_AlarmsAndEventsViewUserControl.EarliestDataTextBox = earliestDataTime.DateTime;
            }
        }
        #endregion

        //Respond to control events
        private void m_AlarmsAndEventsViewUserControl_CancelDataRetrieve(object sender, System.EventArgs e)
        {
            // Zeroing the orders and setting the flag makes the worker skip any read or plot it
            // has not yet reached; the current read is left to finish.
            m_EventOrderOfDecimation = 0;
            m_AlarmOrderOfDecimation = 0;
            Initialised = false;
            m_bThreadCancelled = true;
            // The view reports cancellation through ProgessUpdater on the UI thread, marshalled
            // with Invoke when needed.
            if (m_AlarmsAndEventsViewUserControl.InvokeRequired)
            {
                ProgressUpdaterCallback updaterCallback = new ProgressUpdaterCallback(ProgessUpdater);
                this.Invoke(updaterCallback);
                return;
            }
            ProgessUpdater();
        }

        private void m_AlarmsAndEventsViewUserControl_DataRePlotted(object sender, System.EventArgs e)
        {
            // Replots before loading completes are not forwarded to DateTimeChanged subscribers.
            if (m_AlarmsAndEventsViewUserControl.AllDataLoaded)
            {
                if (this.DateTimeChanged != null)
                {
                    this.DateTimeChanged(this, e);
                }
            }
        }

        private void m_AlarmsAndEventsCountUserControl_Load(object sender, System.EventArgs e)
        {
            
        }
    }
}
