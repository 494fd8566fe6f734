/*
 * Raises and clears five fixed alarms for one component through a shared alarm manager. AlarmMgr
 * and CompUID must both be set first: without a manager, raises do nothing, and without a
 * component UID the raise fails silently in its catch. Each alarm keeps the UID returned by its
 * first raise. Later raises re-activate that same alarm if it was cleared, and clears mark it
 * cleared but keep the UID for reuse. Errors are swallowed, and state changes are written to
 * Trace.
 */
using System;
using System.Diagnostics;
using Ixmebex.AlarmModel;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    /// Collection of Alarms. 
    /// Manages a group of Alarms, exposing public methods to
    /// raise/clear each alarm
    internal static class Alarms
    {
        /// <summary>
        /// Used as the owner of every alarm and, through its Value, as the physical object each
        /// alarm is raised against.
        /// </summary>
        private static DataObjectUID m_ComponentUID;
        private static IAlarmManager m_AlarmMgr;

        // Member Alarms
        private static DataObjectUID m_MasterFailedAlarm;
        /// <summary>
        /// Each alarm field starts null, meaning the alarm has never been raised; it later holds
        /// the UID issued by the alarm manager.
        /// </summary>
        private static DataObjectUID m_SlaveFailedAlarm;
        private static DataObjectUID m_NSHFailedAlarm;
        private static DataObjectUID m_TcvrCrossLinkFailedAlarm;
        private static DataObjectUID m_LostEthernetConnectionToRemoteMarksmanAlarm;


        public static IAlarmManager AlarmMgr
        {
            set { m_AlarmMgr = value; }
        }

        public static DataObjectUID CompUID
        {
            set { m_ComponentUID = value; }
        }

        public static void RaiseMasterFailedAlarm()
        {
            RaiseAlarm(ref m_MasterFailedAlarm, 1005);
        }

        public static void ClearMasterFailedAlarm()
        {
            ClearAlarm(ref m_MasterFailedAlarm);
        }

        public static void RaiseSlaveFailedAlarm()
        {
            RaiseAlarm(ref m_SlaveFailedAlarm, 1004);
        }

        public static void ClearSlaveFailedAlarm()
        {
            ClearAlarm(ref m_SlaveFailedAlarm);
        }

        public static void RaiseNSHFailedAlarm()
        {
            RaiseAlarm(ref m_NSHFailedAlarm, 1010);
        }

        public static void ClearNSHFailedAlarm()
        {
            ClearAlarm(ref m_NSHFailedAlarm);
        }

        public static void RaiseTcvrCrossLinkFailedAlarm()
        {
            RaiseAlarm(ref m_TcvrCrossLinkFailedAlarm, 1009);
        }

        public static void ClearTcvrCrossLinkFailedAlarm()
        {
            ClearAlarm(ref m_TcvrCrossLinkFailedAlarm);
        }

        public static void RaiseLostEthernetConnectionToRemoteMarksmanAlarm()
        {
            RaiseAlarm(ref m_LostEthernetConnectionToRemoteMarksmanAlarm, 1011);
        }

        public static void ClearLostEthernetConnectionToRemoteMarksmanAlarm()
        {
            ClearAlarm(ref m_LostEthernetConnectionToRemoteMarksmanAlarm);
        }

        /// <summary>
        /// The UID is passed by ref so that a first raise can store the new alarm's UID into the
        /// caller's field.
        /// </summary>
        private static void RaiseAlarm(ref DataObjectUID AlarmUID, int alarmTypeID)
        {
            try
            {
                if (m_AlarmMgr != null)
                {
                    IAlarm alarm = GetAlarm(AlarmUID);
                    if (alarm != null)
                    {
                        // A raise of an alarm that is already active does nothing. Trace output
                        // follows only when the re-activation succeeds.
                        if ((alarm.State == eState.Inactive) &&
                            (m_AlarmMgr.ReActivateAlarm(m_ComponentUID, null, new PhysicalObjectUID(m_ComponentUID.Value), alarmTypeID, new System.Collections.Generic.List<string>())))
                            AlarmTrace("Re-Activate Alarm", alarm.Summary);
                    }
                    else
                    {
                        // The alarm is raised as Critical and the returned UID is stored, so the
                        // next raise takes the re-activate path above.
                        AlarmUID = m_AlarmMgr.RaiseAlarm(m_ComponentUID, new PhysicalObjectUID(m_ComponentUID.Value), null, null, eSeverity.Critical, alarmTypeID, null);
                        AlarmTrace("Raise Alarm", AlarmUID);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private static IAlarm GetAlarm(DataObjectUID AlarmUID)
        {
            IAlarm Alarm = null;

            // A null UID or a missing manager gives null, which callers read as never raised.
            if ((m_AlarmMgr != null) && (AlarmUID != (DataObjectUID)null))
            {
                Alarm = m_AlarmMgr.GetAlarm(AlarmUID);
            }
            return Alarm;
        }

        private static void ClearAlarm(ref DataObjectUID AlarmUID)
        {
            try
            {
                IAlarm Alarm = GetAlarm(AlarmUID);
                if (Alarm != null)
                {
                    // Clearing an alarm that is already cleared, or has never been raised, changes
                    // nothing. Its UID is kept, so a later raise re-activates the same alarm.
                    if (Alarm.State != eState.Inactive)
                    {
                        m_AlarmMgr.ClearAlarm(m_ComponentUID, AlarmUID, null, 0);
                        AlarmTrace("Clear Alarm", Alarm.Summary);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clear all known/used alarms. Typically when stopping manager. 
        /// </summary>
        public static void ClearAll()
        {
            // Each clear swallows its own errors, so one failure does not stop the rest from being
            // cleared.
            ClearAlarm(ref m_NSHFailedAlarm);
            ClearAlarm(ref m_MasterFailedAlarm);
            ClearAlarm(ref m_SlaveFailedAlarm);
            ClearAlarm(ref m_TcvrCrossLinkFailedAlarm);

            ClearAlarm(ref m_LostEthernetConnectionToRemoteMarksmanAlarm);
        }

        private static void AlarmTrace(string sAction, DataObjectUID AlarmUID)
        {
            // Looks up the alarm by UID to trace its summary; nothing is written if the lookup
            // finds no alarm.
            IAlarm Alarm = GetAlarm(AlarmUID);

            if (Alarm != null)
                AlarmTrace(sAction, Alarm.Summary);
        }

        private static void AlarmTrace(string sAction, string sSummary)
        {
            Trace.WriteLine("DR_Event: " + sAction + ": " + sSummary);
        }

    }
}
