/*
 * Shows alarms in a table with the newest at the top. Each alarm row can be unfolded to list the
 * cached warnings and information events that fall after the alarm below it and before it. Each
 * warning can then be unfolded to list the information events that led up to it. Subscribe must
 * run first: it stores the alarm, time and reference-frame services and registers the two update
 * handlers, which add alarm rows or restyle and remove them as states change. RePopulate clears
 * the table and event cache and reloads current alarms for a set of severities. Every row's second
 * cell carries its alarm or event in Tag and its unfolded flag in Data, and all expand, collapse,
 * selection and export logic reads those two fields.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using XPTable.Models;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;
using Ixmebex.Colours;

using Ixmebex.UI;
using Ixmebex.SystemManager;
using Ixmebex.UIControls;


namespace Ixmebex.UITools
{
    public partial class AlarmsTableControl : UserControl
    {
        #region UI Constants

        private const int MAX_BATCH_SIZE = 1000;
        private const int NUM_PRECEDING_EVENTS_FOR_FIRST_ALARM = 50;
        /// <summary>
        /// A TimeSpan cannot be a const, so this is an instance field. BringCacheUpToDate subtracts
        /// it from the oldest alarm's time stamp to decide how far back to look.
        /// </summary>
        private TimeSpan PRECEDING_SPAN_FOR_FIRST_ALARM = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Indices into imageListTableLarge, which the constructor fills in the order the image
        /// provider returns them.
        /// </summary>
        private const int IMAGE_CRITICAL = 0;
        private const int IMAGE_HIGH = 1;
        private const int IMAGE_LOW = 2;
        private const int IMAGE_EXPAND = 3;
        private const int IMAGE_COLLAPSE = 4;
        private const int IMAGE_SYSTEM_WARNING = 5;
        private const int IMAGE_SYSTEM_INFO = 6;
        private const int IMAGE_ACKNOWLEDGED_MASK = 7;

        private bool m_TouchScreenMode = true;

        #endregion

        #region Member variables
        private UISubscriptionHub m_UISubscriptionHub = null;
        private IReferenceFrameManager m_ReferenceFrameManager = null;

        /// <summary>
        /// Warning and information events, each read as IEvent. IsEventAlreadyInCache, ExpandAlarm
        /// and GetPrecedingInfoEventsForWarning all assume the list is sorted by ascending time
        /// stamp, so index 0 is the earliest event and the last index is the latest.
        /// </summary>
        private List<IDataItem> m_EventsCache;
        /// <summary>
        /// Event types the control handles. Only eWarning and eInfo rows get an indent and an icon
        /// in AddEvent.
        /// </summary>
        private List<eEventType> m_InterestedEventTypes;
        /// <summary>
        /// Alarm severities to show. AddAlarm drops any alarm whose severity is not in this list,
        /// and RePopulate replaces it with the caller's list.
        /// </summary>
        private List<eSeverity> m_InterestedAlarmSeverities;

        /// <summary>
        /// Set by Subscribe. While it is null, RequestLiveAlarms and AcknowledgeSelectedAlarm do
        /// nothing.
        /// </summary>
        private IAlarmManagerClientUI m_AlarmUI = null;
        /// <summary>
        /// MakeCallToGetAlarmHistory does nothing while this is null, although the history it
        /// publishes is read from the alarm object itself.
        /// </summary>
        private IAlarmManagerHistory m_AlarmHistory = null;

        private IEventUI m_EventUI = null;

        /// <summary>
        /// Scratch list that DisposeControls fills and empties within a single call.
        /// </summary>
        private List<Control> m_ToBeDisposed = new List<Control>();

        #endregion

        /// <summary>
        /// Setting either value stores it and then runs ImplementTouchScreenSupport, which resets
        /// the image list, row height, font and column widths and reassigns every row's icons.
        /// </summary>
        public bool TouchScreen
        {
            get
            {
                return m_TouchScreenMode;
            }
            set
            {
                m_TouchScreenMode = value;
                ImplementTouchScreenSupport();
            }
        }

        /// <summary>
        /// Converts alarm and event time stamps for display and export. AddAlarm, AddEvent and
        /// ExportToCSV use it without a null check, so Subscribe must run before any row is added
        /// or exported.
        /// </summary>
        private ITimeProvider m_TimeProvider = null;

        /// <summary>
        /// Creates the cache and filter lists and copies the large alarm icons into
        /// imageListTableLarge. The IMAGE_ indices used everywhere depend on the order of that
        /// copy.
        /// </summary>
        public AlarmsTableControl()
        {
            InitializeComponent();

            m_EventsCache = new List<IDataItem>();

            m_InterestedEventTypes = new List<eEventType>();
            m_InterestedEventTypes.Add(eEventType.warning);
            m_InterestedEventTypes.Add(eEventType.information);

            // Starts empty, so AddAlarm rejects every alarm until RePopulate supplies severities.
            m_InterestedAlarmSeverities = new List<eSeverity>();

            ImageProvider.GetAlarmsTableList(ImageProvider.ImageSize.Small);

            ImageList image64List = ImageProvider.GetAlarmsTableList(ImageProvider.ImageSize.High);

            // Images are appended in the provider's order, so position 0 must be the critical
            // icon, position 3 the expand icon, and so on, as the IMAGE_ constants assume.
            foreach (Image image in image64List.Images)
            {
                imageListTableLarge.Images.Add(image);
            }          
        }

        /// <summary>
        /// Fetches every current alarm from the alarm manager and adds those that pass the severity
        /// filter. Each AddAlarm call inserts at row 0, so the last alarm in the returned list ends
        /// up at the top; null entries and a null list are skipped.
        /// </summary>
        private void RequestLiveAlarms()
        {           
            if (m_AlarmUI != null)
            {
                List<IAlarm> alarms = m_AlarmUI.GetAlarms();
                if (alarms != null)
                {
                    foreach (IAlarm alarm in alarms)
                    {
                        if (alarm != null)
                        {
                            AddAlarm(alarm);
                        }
                    }

                    BringCacheUpToDate();
                }
            }
        }


        /// <summary>
        /// Scans from the newest cached event backwards and stops at the first one older than evt,
        /// relying on the cache's ascending order. Example: with cached stamps 10, 20 and 30, and
        /// evt at 25 with no matching ObsUID, it checks 30, then 20, sees that 20 &lt; 25 and
        /// returns false without reading 10.
        /// </summary>
        private bool IsEventAlreadyInCache(IDataItem evt)
        {
            for (int iCounter = m_EventsCache.Count - 1; iCounter >= 0; iCounter--)
            {
                if (m_EventsCache[iCounter].ObsUID == evt.ObsUID)
                {
                    return true;
                }

                if (m_EventsCache[iCounter].TimeStamp < evt.TimeStamp)
                {
                    //all the cached events are earlier in time. There will be no match found.
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Builds a two-cell row for an alarm whose severity is wanted: the display time, then the
        /// severity icon and summary. It inserts the row at the top. Alarms of other severities are
        /// ignored. No duplicate check is made, so the same alarm passed twice gets two rows.
        /// </summary>
        private void AddAlarm(IAlarm RxAlarm)
        {
            if (m_InterestedAlarmSeverities.Contains(RxAlarm.Severity))
            {
                Row row = new Row();

                Cell c0 = new Cell();
                Cell c1 = new Cell();

                bool acknowledged = false;

                InstrumentTime time = RxAlarm.TimeStamp;
                CommonTime cTime = m_TimeProvider.ConvertToCommonTime(time);

                // Formats the time as year, abbreviated month name from the current culture, day,
                // two spaces, then 24-hour hours, minutes and seconds.
                c0.Text = cTime.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", DateTimeFormatInfo.CurrentInfo);
                c0.Editable = false;

                // Severities other than these three leave Image2 empty, so the row shows no
                // severity icon.
                switch (RxAlarm.Severity)
                {
                    case eSeverity.Critical: { c1.Image2 = tbAlarms.ImageList.Images[IMAGE_CRITICAL]; break; }
                    case eSeverity.High: { c1.Image2 = tbAlarms.ImageList.Images[IMAGE_HIGH]; break; }
                    case eSeverity.Low: { c1.Image2 = tbAlarms.ImageList.Images[IMAGE_LOW]; break; }
                }

                // An acknowledged alarm gets the overlay mask on its severity icon. A purged alarm
                // is drawn grey further down. Other states keep the default look.
                switch (RxAlarm.State)
                {
                    case eState.Acknowledged: { c1.Image2Mask = tbAlarms.ImageList.Images[IMAGE_ACKNOWLEDGED_MASK]; break; }
                    case eState.Purged:
                        {
                            c1.Enabled = true;
                            acknowledged = true;
                            break;
                        }
                }

                c1.Text = RxAlarm.Summary;
                c1.Editable = false;
                c1.Tag = RxAlarm;
                // Data holds the unfolded flag; it starts false here and tbAlarms_CellImageClick
                // switches it. Every row built here or in AddEvent sets it, because the click
                // handler and ImplementTouchScreenSupport cast it straight to bool.
                c1.Data = false;

                row.Cells.AddRange(new Cell[] { c0, c1 });

                // Row 0 is the newest position. The table is kept newest first, so an earlier
                // alarm always sits at a higher row index than a later one.
                tableModel1.Rows.Insert(0, row);

                // The grey colour is applied after insertion by reading row 0 back, which is the
                // row just inserted.
                if (acknowledged)
                {
                    tableModel1.Rows[0].Cells[0].ForeColor = Color.FromArgb(128, 128, 128);
                    tableModel1.Rows[0].Cells[1].ForeColor = Color.FromArgb(128, 128, 128);
                }
            }
        }

        /// <summary>
        /// Builds a row for a warning or information event and inserts it at indexToInsert, which
        /// callers set to the row just below the item being unfolded. The larger indent puts
        /// information events one level deeper than warnings. Example: events at times 1 and then
        /// 2, both inserted at index 5, leave time 2 at row 5 and time 1 at row 6, keeping the
        /// newest-first order.
        /// </summary>
        private void AddEvent(IEvent evt, int indexToInsert)
        {
            Row row = new Row();

            Cell c0 = new Cell();
            Cell c1 = new Cell();

            InstrumentTime time = evt.TimeStamp;
            CommonTime cTime = m_TimeProvider.ConvertToCommonTime(time);

            c0.Text = cTime.ToString("yyyy' 'MMM' 'dd  HH':'mm':'ss", DateTimeFormatInfo.CurrentInfo);
            c0.Editable = false;


            switch (evt.EventType)
            {
                case eEventType.warning:
                    {
                        c1.Indent = 22;
                        c1.Image2 = tbAlarms.ImageList.Images[IMAGE_SYSTEM_WARNING];
                        break;
                    }
                case eEventType.information:
                    {
                        c1.Indent = 44;
                        c1.Image2 = tbAlarms.ImageList.Images[IMAGE_SYSTEM_INFO];
                        break;
                    }
            }

            c1.Text = evt.Message;
            c1.Editable = false;
            c1.Tag = evt;
            c1.Data = false;

            row.Cells.AddRange(new Cell[] { c0, c1 });

            tableModel1.Rows.Insert(indexToInsert, row);
        }
        public delegate void AlarmsEventsUIDelegate(List<IDataItem> dataset, bool bDataRetrievalComplete);

        /// <summary>
        /// Works out a start time. With an empty cache it scans up from the last row, which holds
        /// the oldest alarm, and takes that alarm's time stamp minus
        /// PRECEDING_SPAN_FOR_FIRST_ALARM; for example, an alarm at 10:00 gives 09:55. Otherwise it
        /// takes the newest cached event's stamp. With no alarm rows and no events, start and end
        /// both stay at the current time.
        /// </summary>
        private void BringCacheUpToDate()
        {
            InstrumentTime endTime = PCInstrumentTime.Now;
            InstrumentTime startTime = PCInstrumentTime.Now;

            if (m_EventsCache.Count == 0)
            {
                //no events at all. We should get any preceding events to the alarm and then get live events after that
                //get start time from alarms. We will get the preceding events
                for (int iCounter = tableModel1.Rows.Count - 1; iCounter >= 0; iCounter--)
                {
                    if (tableModel1.Rows[iCounter].Cells[1].Tag != null && tableModel1.Rows[iCounter].Cells[1].Tag is IAlarm)
                    {
                        startTime = (tableModel1.Rows[iCounter].Cells[1].Tag as IAlarm).TimeStamp - PRECEDING_SPAN_FOR_FIRST_ALARM;
                        break;
                    }
                }
            }
            else
            {
                //get start time from event. We will request all events since the time stamp
                startTime = (m_EventsCache[m_EventsCache.Count - 1] as IEvent).TimeStamp;
            }
        }

        /// <summary>
        /// Gives an expand icon to each alarm row that has no image yet, when the cache holds an
        /// event the alarm would show if unfolded. For most alarms that is an event strictly
        /// between the next earlier alarm (the nearest alarm further down) and this one; for the
        /// bottom alarm it is any event before it. Rows that already have an image keep it, so a
        /// collapse icon is not overwritten.
        /// </summary>
        private void AddExpandIconsToAlarms()
        {
            for (int i = 0; i < tableModel1.Rows.Count; i++)
            {
                if (tableModel1.Rows[i].Cells[1].Tag != null && tableModel1.Rows[i].Cells[1].Tag is IAlarm && tableModel1.Rows[i].Cells[1].Image == null)
                {
                    IAlarm iAlarm = tableModel1.Rows[i].Cells[1].Tag as IAlarm;
                    int previousAlarmRowIndex;
                    IAlarm prevAlarm = GetPreviousAlarm(i, out previousAlarmRowIndex);

                    if (prevAlarm == null)
                    {
                        //this means that there is no following event behind this alarm. Find if there are any preceding events in cache.
                        for (int iCounter = 0; iCounter < m_EventsCache.Count; iCounter++)
                        {
                            if ((m_EventsCache[iCounter] as IEvent).TimeStamp < iAlarm.TimeStamp)
                            {
                                tableModel1.Rows[i].Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_EXPAND];
                                break;
                            }
                        }
                    }
                    else
                    {
                        for (int iCounter = 0; iCounter < m_EventsCache.Count; iCounter++)
                        {
                            IEvent evt = m_EventsCache[iCounter] as IEvent;
                            if (evt.TimeStamp > prevAlarm.TimeStamp && evt.TimeStamp < iAlarm.TimeStamp)
                            {
                                tableModel1.Rows[i].Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_EXPAND];
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Inserts the child rows under an unfolded alarm. It first collects cached events in the
        /// alarm's window: for the bottom row, every event earlier than the alarm; otherwise, every
        /// event strictly between the next earlier alarm's time and this alarm's time. Warnings are
        /// kept together with their cache indices. Information events are kept apart and are listed
        /// directly only when the window holds no warning.
        /// </summary>
        private void ExpandAlarm(IAlarm alarm, int rowIndex)
        {
            List<IDataItem> alarmEvents = new List<IDataItem>();
            List<IDataItem> infoEvents = new List<IDataItem>();
            List<int> indicesOfWarnings = new List<int>();


            InstrumentTime alarmTime = alarm.TimeStamp;
            int indexOfLastEventAdded = -1;

            //ok, so the alarm is the first event displayed in the grid.
            //expand this first event to show the preceding events from cache
            if (rowIndex == tableModel1.Rows.Count - 1)
            {
                //events are ordered by time stamps. 
                InstrumentTime earliestSysTime;
                if (m_EventsCache.Count > 0)
                {
                    earliestSysTime = m_EventsCache[0].TimeStamp;
                }

                //this means that there is no following event behind this alarm. Find if there are any preceding events in cache.
                for (int iCounter = 0; iCounter < m_EventsCache.Count; iCounter++)
                {
                    // The cache is in ascending order, so the first event at or after the alarm's
                    // time ends the window.
                    if ((m_EventsCache[iCounter] as IEvent).TimeStamp >= alarm.TimeStamp)
                    {
                        break;
                    }

                    if ((m_EventsCache[iCounter] as IEvent).EventType == eEventType.warning)
                    {
                        alarmEvents.Add(m_EventsCache[iCounter]);
                        indicesOfWarnings.Add(iCounter);
                        indexOfLastEventAdded = iCounter;
                    }
                    else if ((m_EventsCache[iCounter] as IEvent).EventType == eEventType.information)
                    {
                        infoEvents.Add(m_EventsCache[iCounter]);
                    }
                }
            }
            else
            {
                int rowNumber;
                IAlarm prevAlarm = GetPreviousAlarm(rowIndex, out rowNumber);

                InstrumentTime currTime = prevAlarm.TimeStamp;

                // Skips events up to the earlier alarm, keeps those strictly inside the window and
                // stops at the first event after this alarm. Events stamped exactly at either
                // alarm's time are left out.
                for (int iCounter = 0; iCounter < m_EventsCache.Count; iCounter++)
                {
                    if ((m_EventsCache[iCounter] as IEvent).TimeStamp > prevAlarm.TimeStamp && (m_EventsCache[iCounter] as IEvent).TimeStamp < alarm.TimeStamp)
                    {
                        if ((m_EventsCache[iCounter] as IEvent).EventType == eEventType.warning)
                        {
                            alarmEvents.Add(m_EventsCache[iCounter]);
                            indicesOfWarnings.Add(iCounter);
                            indexOfLastEventAdded = iCounter;
                        }
                        else if ((m_EventsCache[iCounter] as IEvent).EventType == eEventType.information)
                        {
                            infoEvents.Add(m_EventsCache[iCounter]);
                        }
                    }
                    else if ((m_EventsCache[iCounter] as IEvent).TimeStamp > alarm.TimeStamp)
                    {
                        break;
                    }
                }
            }

            // When there are warnings, the information events after the last warning and before
            // the alarm are also listed directly under the alarm. Information events before or
            // between warnings appear only when a warning is unfolded.
            List<IDataItem> finalAlarmEvents = new List<IDataItem>();
            InstrumentTime previousTime = alarm.TimeStamp;
            if (alarmEvents.Count > 0)
            {
                previousTime = alarmEvents[0].TimeStamp;
                for (int iCounter = indexOfLastEventAdded + 1; iCounter < m_EventsCache.Count; iCounter++)
                {
                    if ((m_EventsCache[iCounter] as IEvent).TimeStamp < alarm.TimeStamp && (m_EventsCache[iCounter] as IEvent).TimeStamp > previousTime)
                    {
                        if ((m_EventsCache[iCounter] as IEvent).EventType == eEventType.information)
                        {
                            finalAlarmEvents.Add(m_EventsCache[iCounter]);
                        }
                    }
                }
            }

            // Every insert goes to rowIndex + 1, so each new row pushes the earlier ones down, and
            // events fed oldest first end up newest first. Example: warnings W1 and W2, then
            // information event I3, give the order alarm, I3, W2, W1.
            int rowInserter = rowIndex;
            if (alarmEvents.Count > 0)
            {
                for (int iCounter = 0; iCounter < alarmEvents.Count; iCounter++)
                {
                    AddEvent(alarmEvents[iCounter] as IEvent, rowInserter + 1);

                    List<IDataItem> precedingEvents = new List<IDataItem>();
                    // The preceding events are only counted here, to decide whether the warning
                    // just inserted at rowIndex + 1 gets an expand icon; ExpandWarning inserts
                    // them later. Passing the warning's cache index saves a search, and the
                    // alarm's row gives the earlier-alarm bound.
                    GetPrecedingInfoEventsForWarning(alarmEvents[iCounter] as IEvent, rowIndex, indicesOfWarnings[iCounter], precedingEvents);

                    if (precedingEvents.Count > 0)
                    {
                        tableModel1.Rows[rowInserter + 1].Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_EXPAND];
                    }
                }
            }
            else if (infoEvents.Count > 0)
            {
                for (int iCounter = 0; iCounter < infoEvents.Count; iCounter++)
                {
                    AddEvent(infoEvents[iCounter] as IEvent, rowInserter + 1);
                }
            }

            for (int iCounter = 0; iCounter < finalAlarmEvents.Count; iCounter++)
            {
                AddEvent(finalAlarmEvents[iCounter] as IEvent, rowInserter + 1);
            }
        }

        /// <summary>
        /// Inserts under a warning row the information events that led up to it.
        /// GetPrecedingInfoEventsForWarning returns them nearest first, so the list is walked
        /// backwards and each event is inserted at rowIndex + 1, which leaves the nearest one
        /// directly under the warning. Example: found I5 then I4; inserting I4 and then I5 gives
        /// warning, I5, I4.
        /// </summary>
        private void ExpandWarning(IEvent warning, int rowIndex) 
        {
            IEvent evt = tableModel1.Rows[rowIndex].Cells[1].Tag as IEvent;

            List<IDataItem> warningEvents = new List<IDataItem>();
            GetPrecedingInfoEventsForWarning(evt, rowIndex, -1, warningEvents);

            for (int iCounter = warningEvents.Count - 1; iCounter >= 0; iCounter--)
            {
                AddEvent(warningEvents[iCounter] as IEvent, rowIndex + 1);
            }
        }

        /// <summary>
        /// Returns the nearest alarm below rowStartIndex and its row through rowIndex. Because rows
        /// run newest first, that is the next earlier alarm. It returns null and -1 when no alarm
        /// lies below, as for the bottom alarm.
        /// </summary>
        private IAlarm GetPreviousAlarm(int rowStartIndex, out int rowIndex)
        {
            IAlarm iAlarm = null;
            rowIndex = -1;

            for (int iCounter = rowStartIndex + 1; iCounter < tableModel1.Rows.Count; iCounter++)
            {
                if (tableModel1.Rows[iCounter].Cells[1].Tag != null &&
                    tableModel1.Rows[iCounter].Cells[1].Tag is IAlarm)
                {
                    iAlarm = tableModel1.Rows[iCounter].Cells[1].Tag as IAlarm;
                    rowIndex = iCounter;
                    break;
                }
            }

            return iAlarm;
        }
        /// <summary>
        /// Mirror of GetPreviousAlarm: scans upwards toward row 0 and returns the nearest later
        /// alarm. It returns null when no alarm lies above, including when rowStartIndex is 0.
        /// </summary>
        private IAlarm GetFollowingAlarm(int rowStartIndex)
        {
            IAlarm iAlarm = null;

            for (int iCounter = rowStartIndex - 1; iCounter >= 0; iCounter--)
            {
                if (tableModel1.Rows[iCounter].Cells[1].Tag != null &&
                    tableModel1.Rows[iCounter].Cells[1].Tag is IAlarm)
                {
                    iAlarm = tableModel1.Rows[iCounter].Cells[1].Tag as IAlarm;
                    break;
                }
            }

            return iAlarm;
        }
        /// <summary>
        /// Adds to precedingInfoEvents, nearest first, the information events just before a warning
        /// in the cache. It goes back as far as the time of the next earlier alarm below rowIndex,
        /// or to the earliest cached event when there is no such alarm. Passing -1 as
        /// indexOfWarningInCache makes it look the warning up by ObsUID; if the warning is not
        /// cached, the list is left unchanged.
        /// </summary>
        private void GetPrecedingInfoEventsForWarning(IEvent warning, int rowIndex, int indexOfWarningInCache, List<IDataItem> precedingInfoEvents)
        {
            if (indexOfWarningInCache == -1)
            {
                for (int iCounter = 0; iCounter < m_EventsCache.Count; iCounter++)
                {
                    if ((m_EventsCache[iCounter] as IEvent).ObsUID == warning.ObsUID)
                    {
                        indexOfWarningInCache = iCounter;
                        break;
                    }
                }
            }

            if (indexOfWarningInCache <= -1)
            {
                return;
            }

            // The cache cannot be empty here, because the warning was found in it, so index 0 is
            // valid. That earliest event is the bound used when no earlier alarm exists.
            InstrumentTime prevTime = m_EventsCache[0].TimeStamp;

            int previousAlarmRowIndex;
            IAlarm previousAlarm = GetPreviousAlarm(rowIndex, out previousAlarmRowIndex);
            if (previousAlarm != null)
            {
                prevTime = previousAlarm.TimeStamp;
            }

            // Walking back from the warning, the run ends at the first older warning or the first
            // event before the bound. Events of any other type at or after the bound are skipped
            // without ending the run. Example: for W5 in the cache I1, W2, I3, I4, W5, the result
            // is I4, I3, and the walk stops at W2.
            for (int iCounter = indexOfWarningInCache - 1; iCounter >= 0; iCounter--)
            {
                if ((m_EventsCache[iCounter] as IEvent).EventType == eEventType.information && (m_EventsCache[iCounter] as IEvent).TimeStamp >= prevTime)
                {
                    precedingInfoEvents.Add(m_EventsCache[iCounter]);
                }
                else if ((m_EventsCache[iCounter] as IEvent).EventType == eEventType.warning || m_EventsCache[iCounter].TimeStamp < prevTime)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Removes the first row holding the given alarm, together with every row below it up to,
        /// but not including, the next earlier alarm, so unfolded child rows go with it. When no
        /// earlier alarm exists, it removes everything to the end of the table.
        /// </summary>
        private void RemoveAlarmFromTable(IAlarm alarm)
        {
            for (int iCounter = 0; iCounter < tableModel1.Rows.Count; iCounter++)
            {
                if (tableModel1.Rows[iCounter].Cells[1].Tag != null &&
                    tableModel1.Rows[iCounter].Cells[1].Tag is IAlarm &&
                    (tableModel1.Rows[iCounter].Cells[1].Tag as IAlarm).ObsUID == alarm.ObsUID)
                {
                    int indexOldRows = iCounter;
                    int indexNextAlarm;
                    IAlarm nextAlarm = GetPreviousAlarm(indexOldRows, out indexNextAlarm);
                    if (nextAlarm == null)
                    {
                        indexNextAlarm = -1;
                    }

                    // Deleting from the bottom up keeps the indices still to be removed valid.
                    // Example: an alarm at row 2 with the next alarm at row 5 removes rows 4, 3
                    // and 2.
                    for (int kCounter = indexNextAlarm == -1 ? tableModel1.Rows.Count - 1 : indexNextAlarm - 1; kCounter >= indexOldRows; kCounter--)
                    {
                        tableModel1.Rows.RemoveAt(kCounter);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Passes the alarm's own list of state changes to ReceivedAlarmStateChanges subscribers.
        /// Nothing is raised when the alarm has no list or nobody is subscribed.
        /// </summary>
        private void MakeCallToGetAlarmHistory(IAlarm alarm)
        {
            if (m_AlarmHistory != null && alarm != null)
            {
                List<IDataItem> stateChanges = alarm.GetAlarmStateChanges();
                if (stateChanges != null && ReceivedAlarmStateChanges != null)
                {
                    ReceivedAlarmStateChanges(stateChanges);
                }
            }
        }

        /// <summary>
        /// Reapplies the large-icon layout, then reassigns every row's images from the current
        /// image list by kind. The expand or collapse icon follows the Data flag. Alarms get their
        /// severity icon, and the acknowledged mask only where a mask is already set. Events get
        /// the icon for their type. Rows without a Tag are skipped.
        /// </summary>
        private void ImplementTouchScreenSupport()
        {
            tbAlarms.ImageList = imageListTableLarge;
            tableModel1.RowHeight = 37;
            tbAlarms.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point);
            colDateTime.Width = 180;
            // The event column takes the width left after the date column, less 30. With the
            // table's initial width of 662, that is 662 - 180 - 30 = 452.
            colEvent.Width = tbAlarms.Width - colDateTime.Width - 30;

            foreach (Row row in tableModel1.Rows)
            {
                if (row.Cells[1].Tag == null)
                {
                    continue;
                }

                if (row.Cells[1].Image != null)
                {
                    if ((bool)row.Cells[1].Data)
                    {
                        row.Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_COLLAPSE];
                    }
                    else
                    {
                        row.Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_EXPAND];
                    }
                }

                if (row.Cells[1].Tag is IAlarm)
                {
                    switch ((row.Cells[1].Tag as IAlarm).Severity)
                    {
                        case eSeverity.Critical: { row.Cells[1].Image2 = tbAlarms.ImageList.Images[IMAGE_CRITICAL]; break; }
                        case eSeverity.High: { row.Cells[1].Image2 = tbAlarms.ImageList.Images[IMAGE_HIGH]; break; }
                        case eSeverity.Low: { row.Cells[1].Image2 = tbAlarms.ImageList.Images[IMAGE_LOW]; break; }
                    }

                    if (row.Cells[1].Image2Mask != null)
                    {
                        row.Cells[1].Image2Mask = tbAlarms.ImageList.Images[IMAGE_ACKNOWLEDGED_MASK];
                    }
                }
                else if (row.Cells[1].Tag is IEvent)
                {
                    switch ((row.Cells[1].Tag as IEvent).EventType)
                    {
                        case eEventType.warning: { row.Cells[1].Image2 = tbAlarms.ImageList.Images[IMAGE_SYSTEM_WARNING]; break; }
                        case eEventType.information: { row.Cells[1].Image2 = tbAlarms.ImageList.Images[IMAGE_SYSTEM_INFO]; break; }
                    }
                }
            }
        }

        /// <summary>
        /// Clears the rows, the selection and the event cache, tells listeners the selected-alarm
        /// count, then reloads all live alarms using the given severities. The list must not be
        /// null, because AddAlarm calls Contains on it.
        /// </summary>
        public void RePopulate(List<eSeverity> severities)
        {
            tableModel1.Rows.Clear();
            tableModel1.Selections.Clear();

            m_EventsCache.Clear();
            OnNumberAlarmsSelectedChanged();

            // Clear empties the list held until now. The control then keeps a copy of the
            // caller's list, so later changes to that list do not change the filter.
            m_InterestedAlarmSeverities.Clear();
            m_InterestedAlarmSeverities = new List<eSeverity>(severities);

            RequestLiveAlarms();
        }

        /// <summary>
        /// Sends an acknowledge request when exactly one row is selected and that row is an alarm.
        /// With no row, several rows or an event row selected, it does nothing. This method does
        /// not restyle the row; restyling happens only in ProcessAlarmStateChangesHandler.
        /// </summary>
        public void AcknowledgeSelectedAlarm()
        {
            if (tbAlarms.SelectedItems.Length == 1)
            {
                Cell currCell = tbAlarms.SelectedItems[0].Cells[1];

                if (currCell.Tag != null && currCell.Tag is IAlarm)
                {
                    if (m_AlarmUI != null)
                    {
                        m_AlarmUI.AcknowledgeAlarm((currCell.Tag as IAlarm).ObsUID);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the summary, a full stop, two spaces and then the description of the single
        /// selected alarm. It returns an empty string unless exactly one alarm row is selected.
        /// </summary>
        public string GetSelectedAlarmText()
        {
            string message = string.Empty;

            if (tbAlarms.SelectedItems.Length == 1)
            {
                Cell currCell = tbAlarms.SelectedItems[0].Cells[1];

                if (currCell.Tag != null && currCell.Tag is IAlarm)
                {
                    message = string.Format("{0}.  ", (currCell.Tag as IAlarm).Summary);
                    message += string.Format("{0}", (currCell.Tag as IAlarm).Description);
                }
            }

            return message;
        }

        /// <summary>
        /// Writes a file only when the extension is .csv, in any letter case; any other extension
        /// does nothing. Failures are logged rather than thrown, so the caller gets no sign that
        /// the file was not written.
        /// </summary>
        public void Export(string filePathName)
        {
            try
            {
                string fileExtension = Path.GetExtension(filePathName);

                if (string.Compare(".CSV", fileExtension, true) == 0)
                {
                    ExportToCSV(filePathName);
                }
            }
            catch (Exception x)
            {
                WindowsEvent.Log(x);
            }
        }

        /// <summary>
        /// Returns the name of the reference frame whose UID equals sourceUID, or "Unknown" when
        /// none matches. Subscribe must have set the reference frame manager first.
        /// </summary>
        public string GetSourceName(BaseUID sourceUID)
        {
            string sourceName = "Unknown";

            foreach (ReferenceFrameUID RefUID in m_ReferenceFrameManager.GetAllReferenceFrames())
            {
                if (RefUID == sourceUID)
                {
                    IReferenceFrame RF = m_ReferenceFrameManager.GetReferenceFrame(RefUID);
                    sourceName = RF.GetName();
                    break;
                }
            }

            return sourceName;
        }

        /// <summary>
        /// Writes one line per selected alarm row, in selection order: time, severity, state, then
        /// the quoted summary and description. Selected event rows are skipped. An existing file is
        /// overwritten, and an empty selection still creates an empty file.
        /// </summary>
        private void ExportToCSV(string filePathName)
        {
            List<string> entries = new List<string>();

            for (int iCounter = 0; iCounter < tbAlarms.SelectedItems.Length; iCounter++)
            {
                if (tbAlarms.SelectedItems[iCounter].Cells[1].Tag != null && tbAlarms.SelectedItems[iCounter].Cells[1].Tag is IAlarm)
                {
                    IAlarm alarm = tbAlarms.SelectedItems[iCounter].Cells[1].Tag as IAlarm;

                    InstrumentTime time = alarm.TimeStamp;
                    CommonTime cTime = m_TimeProvider.ConvertToCommonTime(time);

                    string strEntry = string.Format
                                        (
                                        "{0},{1},{2},\"{3}\",\"{4}\""
                                        ,
                                        cTime.ToString("dd MMM yyyy HH':'mm':'ss")
                                        ,
                                        alarm.Severity.ToString()
                                        ,
                                        alarm.State.ToString()
                                        ,
                                        (alarm.Summary ?? string.Empty).Replace("\"", "\"\"")
                                        ,
                                        (alarm.Description ?? string.Empty).Replace("\"", "\"\"")
                                        );

                    entries.Add(strEntry);
                }
            }

            using (TextWriter tw = new StreamWriter(filePathName, false))
            {
                foreach (string strEntry in entries)
                {
                    tw.WriteLine(strEntry);
                }
                tw.Close();
            }
        }

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so it is not reclaimed
        /// while remote references to it remain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #region UI Events Handlers

        public delegate void AlarmSelectedHandler(IAlarm alarm);
        public delegate void EventSelectedHandler(IEvent evt);

        public delegate void ItemsCountChangedHandler(int count);
        public delegate void AlarmStateChangeHandler(eState state);

        /// <summary>
        /// Raised through the invokers below, which check for subscribers first.
        /// </summary>
        public event AlarmSelectedHandler AlarmSelected;
        public event EventSelectedHandler EventSelected;

        public event EventHandler NoItemSelected;

        /// <summary>
        /// Receives the number of alarm rows in the current selection; event rows are not counted.
        /// </summary>
        public event ItemsCountChangedHandler NumberAlarmsSelected;


        public delegate void ReceivedAlarmStateChangedHandlerDelegate(List<AlarmStateChange> alarmstatechanges);

        public delegate void IDataItemsDelegate(List<IDataItem> dataset);
        /// <summary>
        /// Receives an alarm's full list of state changes from MakeCallToGetAlarmHistory.
        /// </summary>
        public event IDataItemsDelegate ReceivedAlarmStateChanges;

        /// <summary>
        /// Receives the new state when a change affects the single selected alarm. Having a
        /// subscriber is also what causes the change to be recorded on the alarm.
        /// </summary>
        public event AlarmStateChangeHandler ReceivedSingleAlarmStateChange;

        #endregion

        #region Event Invokers

        protected void OnAlarmSelected(IAlarm alarm)
        {
            if (AlarmSelected != null)
            {
                AlarmSelected(alarm);
            }
        }

        protected void OnEventSelected(IEvent evt)
        {
            if (EventSelected != null)
            {
                EventSelected(evt);
            }
        }

        protected void OnNoItemSelected()
        {
            if (NoItemSelected != null)
            {
                NoItemSelected(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Counts only when someone is subscribed. Rows whose Tag is not an alarm are not counted.
        /// </summary>
        protected void OnNumberAlarmsSelectedChanged()
        {
            if (NumberAlarmsSelected != null)
            {
                int alarmSelected = 0;
                foreach (Row row in tbAlarms.SelectedItems)
                {
                    if (row.Cells[1].Tag != null && row.Cells[1].Tag is IAlarm)
                    {
                        alarmSelected++;
                    }
                }

                NumberAlarmsSelected(alarmSelected);
            }
        }

        #endregion 

        #region Event Handlers

        /// <summary>
        /// Keeps the event column filling the width beside the date column, using the same margin
        /// of 30 as ImplementTouchScreenSupport.
        /// </summary>
        private void tbAlarms_SizeChanged(object sender, EventArgs e)
        {
            colEvent.Width = tbAlarms.Width - colDateTime.Width - 30;
        }

        /// <summary>
        /// Toggles the selected row when a cell image is clicked: an alarm unfolds into its
        /// warnings and events, and a warning into its information events. It acts on the selected
        /// row, not on the row under the mouse, and does nothing unless exactly one row is
        /// selected. Data records whether the row is currently unfolded.
        /// </summary>
        private void tbAlarms_CellImageClick(object sender, XPTable.Events.CellMouseEventArgs e)
        {
            if (tbAlarms.SelectedItems.Length == 1)
            {
                Row currRow = tbAlarms.SelectedItems[0];

                //this needs to be an alarm
                if (currRow.Cells[1].Tag != null && currRow.Cells[1].Tag is IAlarm)
                {
                    this.Cursor = Cursors.WaitCursor;

                    //open/close this alarm
                    if (!(bool)currRow.Cells[1].Data)
                    {
                        currRow.Cells[1].Data = true;
                        currRow.Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_COLLAPSE];
                        ExpandAlarm(currRow.Cells[1].Tag as IAlarm, currRow.Index);  
                    }
                    else
                    {
                        currRow.Cells[1].Data = false;
                        currRow.Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_EXPAND];
                        // Folding removes every row between the alarm and the next earlier alarm,
                        // which also drops the information rows of any unfolded warnings. Rows are
                        // removed from the bottom up so the remaining indices stay valid.
                        int rowNumber;
                        IAlarm nextAlarm = GetPreviousAlarm(currRow.Index, out rowNumber);
                        if (nextAlarm == null)
                        {
                            rowNumber = -1;
                        }

                        for (int iCounter = rowNumber == -1 ? tableModel1.Rows.Count - 1 : rowNumber - 1; iCounter >= currRow.Index + 1; iCounter--)
                        {
                            tableModel1.Rows.RemoveAt(iCounter);
                        }
                    }

                    this.Cursor = Cursors.Default;
                }
                else if (currRow.Cells[1].Tag != null && currRow.Cells[1].Tag is IEvent &&
                        (currRow.Cells[1].Tag as IEvent).EventType == eEventType.warning)
                {
                    this.Cursor = Cursors.WaitCursor;

                    if (!(bool)currRow.Cells[1].Data)
                    {
                        currRow.Cells[1].Data = true;
                        currRow.Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_COLLAPSE];
                        ExpandWarning(currRow.Cells[1].Tag as IEvent, currRow.Index);
                    }
                    else
                    {
                        currRow.Cells[1].Data = false;
                        currRow.Cells[1].Image = tbAlarms.ImageList.Images[IMAGE_EXPAND];


                        // The number of rows to remove is recomputed from the cache rather than
                        // stored, so it matches what ExpandWarning inserted only while the cache
                        // and the alarms below are unchanged. Example: a warning at row 4 with two
                        // preceding events removes rows 6 and 5.
                        IEvent evt = tableModel1.Rows[currRow.Index].Cells[1].Tag as IEvent;

                        List<IDataItem> precedingInfoEvents = new List<IDataItem>();
                        GetPrecedingInfoEventsForWarning(evt, currRow.Index, -1, precedingInfoEvents);

                        int rowToDelete = currRow.Index;

                        for (int iCounter = rowToDelete + precedingInfoEvents.Count; iCounter >= rowToDelete + 1; iCounter--)
                        {
                            tableModel1.Rows.RemoveAt(iCounter);
                        }

                        // After the child rows are removed, puts the selection and focus back on
                        // the warning row, in the column last clicked.
                        tableModel1.Selections.SelectCell(currRow.Index, tbAlarms.LastMouseCell.Column);
                        tbAlarms.FocusedCell = new XPTable.Models.CellPos(currRow.Index, tbAlarms.LastMouseCell.Column);
                    }
                    this.Cursor = Cursors.Default;
                }
            }
        }

        #endregion 
                

        #region Receivers

        public void ProcessAlarmsUpdateHandler(object sender, IList<EventArgs> eaList)
        {
            // When FormHelper reports that another thread is calling, the handler passes itself
            // and its arguments to FormHelper.BeginInvoke and returns. Table changes happen only
            // on the path where no invoke is required.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ProcessAlarmsUpdateHandler), sender, eaList);
                return;
            }

            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // An item that is not ReceivedAlarmsEventArgs leaves args null, so reading
                    // Alarms throws. The catch logs it and the loop goes on to the next item.
                    ReceivedAlarmsEventArgs args = ea as ReceivedAlarmsEventArgs;
                    if (args.Alarms != null)
                    {
                        foreach (IAlarm alarm in args.Alarms)
                        {
                            AddAlarm(alarm);
                        }

                        BringCacheUpToDate();
                    }
                }
                catch (Exception x)
                {
                    WindowsEvent.Log(x);
                }
            }
        }

        // There should be no components accessed on another thread.
        public void ProcessAlarmStateChangesHandler(object sender, IList<EventArgs> eaList)
        {
            // Same thread hand-off as in ProcessAlarmsUpdateHandler, before any row is touched.
            if (FormHelper.InvokeRequired(this))
            {
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ProcessAlarmStateChangesHandler), sender, eaList);
                return;
            }

            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedAlarmStateChangesEventArgs args = ea as ReceivedAlarmStateChangesEventArgs;
                    if (args.AlarmStateChanges != null)
                    {
                        // For each change, only the first row whose alarm has the matching ObsUID
                        // is updated, and then the search stops. The new state is set on the alarm
                        // object stored in that row's Tag, which is then stored back.
                        foreach (AlarmStateChange ASC in args.AlarmStateChanges)
                        {
                            for (int iCounter = 0; iCounter < tableModel1.Rows.Count; iCounter++)
                            {
                                if (tableModel1.Rows[iCounter].Cells[1].Tag != null && tableModel1.Rows[iCounter].Cells[1].Tag is IAlarm && 
                                    (tableModel1.Rows[iCounter].Cells[1].Tag as IAlarm).ObsUID == ASC.alarmUID)
                                {
                                    IAlarm alarm = tableModel1.Rows[iCounter].Cells[1].Tag as IAlarm;
                                    alarm.State = ASC.NewState;

                                    tableModel1.Rows[iCounter].Cells[1].Tag = alarm;

                                    // A purge flag takes precedence over the new state: the alarm
                                    // and its unfolded child rows are removed, and the
                                    // selected-alarm count is sent again. Otherwise the row is
                                    // restyled by state. Set clears the acknowledged mask and
                                    // acknowledged adds it, and both restore the scheme colour. A
                                    // purged state without the flag greys the row.
                                    if (ASC.AlarmPurged)
                                    {
                                        RemoveAlarmFromTable(alarm);                                       

                                        OnNumberAlarmsSelectedChanged(); 
                                    }
                                    else if (ASC.NewState == eState.Set)
                                    {
                                        tableModel1.Rows[iCounter].Cells[1].Image2Mask = null;
                                        tableModel1.Rows[iCounter].Cells[1].Enabled = true;

                                        tableModel1.Rows[iCounter].Cells[0].ForeColor = ApplicationColours.Scheme.ForeColor;
                                        tableModel1.Rows[iCounter].Cells[1].ForeColor = ApplicationColours.Scheme.ForeColor;
                                    }
                                    else if (ASC.NewState == eState.Acknowledged)
                                    {
                                        tableModel1.Rows[iCounter].Cells[1].Image2Mask = tbAlarms.ImageList.Images[IMAGE_ACKNOWLEDGED_MASK];
                                        tableModel1.Rows[iCounter].Cells[1].Enabled = true;

                                        tableModel1.Rows[iCounter].Cells[0].ForeColor = ApplicationColours.Scheme.ForeColor;
                                        tableModel1.Rows[iCounter].Cells[1].ForeColor = ApplicationColours.Scheme.ForeColor;
                                    }
                                    else if (ASC.NewState == eState.Purged)
                                    {
                                        tableModel1.Rows[iCounter].Cells[0].ForeColor = Color.FromArgb(128, 128, 128);
                                        tableModel1.Rows[iCounter].Cells[1].ForeColor = Color.FromArgb(128, 128, 128);

                                        tableModel1.Rows[iCounter].Cells[1].Enabled = true;
                                    }

                                    // Only when the changed alarm is the single selected row and
                                    // someone is subscribed to ReceivedSingleAlarmStateChange is
                                    // the change appended to the alarm's own history. The full
                                    // history is then published through ReceivedAlarmStateChanges.
                                    if (tbAlarms.SelectedItems.Length == 1 &&
                                        tbAlarms.SelectedItems[0].Index == iCounter && ReceivedSingleAlarmStateChange != null)
                                    {
                                        ReceivedSingleAlarmStateChange(ASC.NewState);

                                        alarm.AddAlarmStateChange(ASC);

                                        MakeCallToGetAlarmHistory(alarm);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
                catch (Exception x)
                {
                    WindowsEvent.Log(x);
                }
            }
        }

        #endregion       

        /// <summary>
        /// Must run before RePopulate and before any update arrives. It stores the time provider,
        /// the reference frame manager and the alarm and event services taken from the system
        /// manager, then registers both update handlers with the hub.
        /// </summary>
        public void Subscribe(UISubscriptionHub hub, ISystemManagerCore SM, IReferenceFrameManager RFM, ITimeProvider itp)
        {
            m_UISubscriptionHub = hub;
            m_TimeProvider = itp;

            m_ReferenceFrameManager = RFM;

            m_AlarmUI = SM.GetAlarmManagerUI();
            m_AlarmHistory = SM.GetAlarmManagerHistory();

            m_EventUI = SM.GetEventManagerUI();

            m_UISubscriptionHub.SubscribeToAlarmsUpdate(ProcessAlarmsUpdateHandler);
            m_UISubscriptionHub.SubscribeToAlarmStateChangesUpdate(ProcessAlarmStateChangesHandler);
        }

        /// <summary>
        /// Removes the two handlers that Subscribe registered. Subscribe must have run first,
        /// because the hub field starts out null.
        /// </summary>
        public void UnSubscribe()
        {
            m_UISubscriptionHub.UnSubscribeToAlarmsUpdate(ProcessAlarmsUpdateHandler);
            m_UISubscriptionHub.UnSubscribeToAlarmStateChangesUpdate(ProcessAlarmStateChangesHandler);
        }

        private void UnSubscribeLocal()
        {
        }

        #region Dispose Controls

        /// <summary>
        /// Disposes the table, its column model and the image list, then every child control.
        /// Children are gathered into m_ToBeDisposed first and disposed afterwards, because
        /// disposing a control removes it from its parent's Controls collection and would disturb a
        /// loop over that collection. Each failure is swallowed so the remaining controls are still
        /// disposed.
        /// </summary>
        private void DisposeControls()
        {
            //dispose custom controls in main user control
            try
            {
                tbAlarms.Dispose();
                columnModel1.Dispose();
                imageListTableLarge.Dispose();
            }
            catch (Exception)
            {
            }

            m_ToBeDisposed.Clear();

            //dispose inner controls
            DisposeRecursive(this.Controls);

            foreach (Control control in m_ToBeDisposed)
            {
                try
                {
                    control.Dispose();
                }
                catch (Exception)
                {
                }
            }

            m_ToBeDisposed.Clear();
        }

        /// <summary>
        /// Adds each control after its own children, so nested controls are disposed before the
        /// controls that contain them.
        /// </summary>
        private void DisposeRecursive(Control.ControlCollection collection)
        {
            foreach (Control control in collection)
            {
                if (control.Controls != null && control.Controls.Count > 0)
                {
                    DisposeRecursive(control.Controls);
                }

                m_ToBeDisposed.Add(control);
            }
        }

        #endregion
    }
}
