/*
 * Carries alarm results from the alarm manager to event listeners as serializable EventArgs.
 * Alarms, alarm state changes and alarm data each travel as a list plus a RetrievalComplete flag,
 * which tells listeners whether this delivery ends the retrieval. Constructors that take no flag
 * set it to true, so the delivery counts as the whole retrieval. Single-item constructors wrap the
 * item in a new one-element list. Manager status events carry only the status object and have no
 * flag.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Observations;

namespace Ixmebex.AlarmModel
{
    /// <summary>
    /// Provides a data holder for received alarm events
    /// </summary>
    [Serializable]
    public partial class ReceivedAlarmsEventArgs : EventArgs
    {
        // Constructor
        public ReceivedAlarmsEventArgs(List<IAlarm> alarms)
        {
            // The caller's list is kept by reference, not copied, so later changes the caller
            // makes to it show through Alarms.
            m_Alarms = alarms;
            // With no flag given, this one delivery is treated as the complete retrieval.
            m_RetrievalComplete = true;
        }

        /// <summary>
        /// Pass false for each batch of a retrieval except the last, so listeners know more events
        /// follow.
        /// </summary>
        public ReceivedAlarmsEventArgs( List<IAlarm> alarms, bool retrievalComplete )
        {
            m_Alarms = alarms;
            m_RetrievalComplete = retrievalComplete;
        }

        public ReceivedAlarmsEventArgs(IAlarm alarm)
        {
            // A single alarm is wrapped in a fresh one-element list, so listeners always read a
            // list; a null alarm becomes one null entry, not an empty list.
            m_Alarms = new List<IAlarm>();
            m_Alarms.Add(alarm);
            m_RetrievalComplete = true;
        }

        public ReceivedAlarmsEventArgs(IAlarm alarm, bool retrievalComplete)
        {
            m_Alarms = new List<IAlarm>();
            m_Alarms.Add(alarm);
            m_RetrievalComplete = retrievalComplete;
        }

        /// <summary>
        /// Get the Alarms
        /// </summary>
        public List<IAlarm> Alarms
        {
            get { return m_Alarms; }
        }

        /// <summary>
        /// Get whether it is the end of Alarm retrieval
        /// </summary>
        public bool RetrievalComplete
        {
            get { return m_RetrievalComplete; }
        }

        /// <summary>
        /// Only the constructors set this; the property has no setter, so the value stays fixed
        /// once the event is raised.
        /// </summary>
        private bool m_RetrievalComplete;

    } //ReceivedAlarmsEventArgs


    /// <summary>
    /// Provides a data holder for received alarm state change events
    /// </summary>
    [Serializable]
    public partial class ReceivedAlarmStateChangesEventArgs : EventArgs
    {
        // Constructor
        public ReceivedAlarmStateChangesEventArgs(List<AlarmStateChange> alarmstatechanges)
        {
            // As with alarms, the list is stored by reference and the flag defaults to true.
            m_AlarmStateChanges = alarmstatechanges;
            m_RetrievalComplete = true;
        }

        public ReceivedAlarmStateChangesEventArgs( List<AlarmStateChange> alarmstatechanges, bool retrievalComplete )
        {
            m_AlarmStateChanges = alarmstatechanges;
            m_RetrievalComplete = retrievalComplete;
        }

        public ReceivedAlarmStateChangesEventArgs(AlarmStateChange alarmstatechange)
        {
            // Wrapped in a new one-element list, the same way as a single alarm.
            m_AlarmStateChanges = new List<AlarmStateChange>();
            m_AlarmStateChanges.Add(alarmstatechange);
            m_RetrievalComplete = true;
        }

        public ReceivedAlarmStateChangesEventArgs(AlarmStateChange alarmstatechange, bool retrievalComplete)
        {
            m_AlarmStateChanges = new List<AlarmStateChange>();
            m_AlarmStateChanges.Add(alarmstatechange);
            m_RetrievalComplete = retrievalComplete;
        }

        /// <summary>
        /// Get the Alarm State Changes
        /// </summary>
        public List<AlarmStateChange> AlarmStateChanges
        {
            get { return m_AlarmStateChanges; }
        }

        /// <summary>
        /// Get whether it is the end of Alarm retrieval
        /// </summary>
        public bool RetrievalComplete
        {
            get { return m_RetrievalComplete; }
        }

        private bool m_RetrievalComplete;

    } //ReceivedAlarmStateChangesEventArgs

    /// <summary>
    /// Provides a data holder for alarm manager status events
    /// </summary>
    [Serializable]
    public partial class ReceivedAlarmManagerStatusEventArgs : EventArgs
    {
        // Constructor
        public ReceivedAlarmManagerStatusEventArgs(IAlarmManagerStatus alarmmmgrstatus)
        {
            // Status events keep only the status object; there is no RetrievalComplete flag here.
            m_AlarmManagerStatus = alarmmmgrstatus;
        }

        /// <summary>
        /// Get the Alarm Manager's State
        /// </summary>
        public IAlarmManagerStatus AlarmManagerState
        {
            get { return m_AlarmManagerStatus; }
        }

    } //ReceivedAlarmManagerStatusEventArgs


    /// <summary>
    /// Provides a data holder for received alarm data events
    /// </summary>
    [Serializable]
    public partial class ReceivedAlarmDataEventArgs : EventArgs
    {
        // Constructor
        public ReceivedAlarmDataEventArgs(List<IDataItem> alarmdata)
        {
            // Stored by reference, so it is not copied, and the flag defaults to true when none is
            // passed.
            m_AlarmData = alarmdata;
            m_RetrievalComplete = true;
        }

        public ReceivedAlarmDataEventArgs(List<IDataItem> alarmdata, bool retrievalComplete)
        {
            m_AlarmData = alarmdata;
            m_RetrievalComplete = retrievalComplete;
        }

        /// <summary>
        /// Get the Alarm Data
        /// </summary>
        public List<IDataItem> AlarmData
        {
            get { return m_AlarmData; }
        }

        /// <summary>
        /// Get whether it is the end of Alarm retrieval
        /// </summary>
        public bool RetrievalComplete
        {
            get { return m_RetrievalComplete; }
        }

        private bool m_RetrievalComplete;

    } //ReceivedAlarmDataEventArgs

} //Ixmebex.AlarmModel
