/*
 * Reads the alarm list from an alarm manager and turns it into dashboard output: a list of dynamic
 * items, an XML element, an overall OK flag and counts by severity. Subscribe must run before any
 * getter, because every getter calls GetAlarms on the manager stored there. The manager's update
 * callback carries no data to listeners. It only raises DataUpdateEventHandler asynchronously, and
 * the listener then calls a getter to pull the current list. TimeProvider is read only by the XML
 * method, to format each alarm's time stamp.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Time;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Xml;

namespace Ixmebex.SystemManager
{
    public class AlarmsState
    {
        /// <summary>
        /// Null until Subscribe stores the manager, and every getter reads it, so the getters
        /// depend on Subscribe having run.
        /// </summary>
        private AlarmModel.IAlarmManager m_iAlarmManager = null;

        public AlarmsState()
        {
        }

        public event EventHandler DataUpdateEventHandler;
        public ITimeProvider TimeProvider { get; set; }

        public void Subscribe(AlarmModel.IAlarmManager iAlarmManager)
        {
            m_iAlarmManager = iAlarmManager;
            m_iAlarmManager.SubscribeToAlarmDataUpdate(new BaseSuperDelegate(AlarmsStateUpdateEventHandler));
        }

        private void AlarmsStateUpdateEventHandler(object sender, IList<EventArgs> eaList)
        {
            // BeginInvoke runs listeners on a thread-pool thread rather than on the alarm
            // manager's callback thread. They get a null sender and null args, so they must fetch
            // the alarms themselves.
            Utils.BeginInvokeEach(DataUpdateEventHandler, null);
        }

        public void UnSubscribe()
        {
            m_iAlarmManager?.UnSubscribeToAlarmDataUpdate(new BaseSuperDelegate(AlarmsStateUpdateEventHandler));
        }

        /// <summary>
        /// Each alarm becomes an expando object with D set to the summary, SV to the severity name
        /// and S to the state name. A null or empty alarm list gives an empty list, never null.
        /// </summary>
        public System.Object GetDynamicStatusItems()
        {
            List<ExpandoObject> items = new List<ExpandoObject>();
            List<AlarmModel.IAlarm> lList = (List<AlarmModel.IAlarm>)m_iAlarmManager.GetAlarms();

            if (lList != null && lList.Count > 0)
            {
                foreach (AlarmModel.IAlarm alarm in lList)
                {
                    dynamic status = new ExpandoObject();
                    status.D = alarm.Summary;
                    status.SV = alarm.Severity.ToString();
                    status.S = alarm.State.ToString();
                    items.Add(status);
                }
            }
            return items;
        }

        /// <summary>
        /// Any exception while building is logged and swallowed. The caller may then get a partly
        /// filled AlarmsStatus element, or null if creating that element failed.
        /// </summary>
        public XmlElement GetAlarmStatusXML(ref XmlDocument doc)
        {
            XmlElement xAlarms = null;
            try
            {
                xAlarms = doc.CreateElement("AlarmsStatus");

                List<AlarmModel.IAlarm> lList = (List<AlarmModel.IAlarm>)m_iAlarmManager.GetAlarms();
                if (lList != null && lList.Count > 0)
                {
                    foreach (AlarmModel.IAlarm alarm in lList)
                    {
                        XmlElement xAlarm = doc.CreateElement("Alarm");
                        XMLHelper.SaveAttribute(ref doc, ref xAlarm, "ID", alarm.ObsUID.ValueAsBase64String());
                        XMLHelper.SaveAttribute(ref doc, ref xAlarm, "Severity", alarm.Severity.ToString());
                        xAlarms.AppendChild(xAlarm);
                        XMLHelper.SaveAttribute(ref doc, ref xAlarm, "State", alarm.State.ToString());
                        XMLHelper.SaveAttribute(ref doc, ref xAlarm, "Summary", alarm.Summary);
                        XMLHelper.SaveAttribute(ref doc, ref xAlarm, "TimeOfValidity", Utils.FormatTimeStamp(alarm.TimeStamp, TimeProvider));
                        xAlarms.AppendChild(xAlarm);
                    }
                }
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return xAlarms;
        }
        /// <summary>
        /// Stops at the first alarm whose state is anything other than Clear and returns false. A
        /// null or empty list counts as OK.
        /// </summary>
        public bool GetOverallAlarmStatus()
        {
            bool bOverallOK = true;

            List<AlarmModel.IAlarm> lList = (List<AlarmModel.IAlarm>)m_iAlarmManager.GetAlarms();
            if (lList != null && lList.Count > 0)
            {
                foreach (AlarmModel.IAlarm alarm in lList)
                {
                    if (alarm.State != AlarmModel.eState.Inactive)
                    {
                        bOverallOK = false;
                        break;
                    }
                }
            }
            return bOverallOK;
        }
        /// <summary>
        /// Uses the same OK rule as GetOverallAlarmStatus, but scans the whole list so that every
        /// non-Clear alarm can be tallied. The three counters are zeroed first, so they are always
        /// assigned, even when the list is empty.
        /// </summary>
        public bool GetAlarmsStats(out int nNumCritical, out int nNumHigh, out int nNumLow)
        {
            bool bOverallOK = true;
            nNumCritical = 0;
            nNumHigh = 0;
            nNumLow = 0;

            List<AlarmModel.IAlarm> lList = (List<AlarmModel.IAlarm>)m_iAlarmManager.GetAlarms();

            if (lList != null && lList.Count > 0)
            {
                foreach (AlarmModel.IAlarm alarm in lList)
                {
                    if (alarm.State != AlarmModel.eState.Inactive)
                    {
                        bOverallOK = false;

                        if (alarm.Severity == AlarmModel.eSeverity.Critical)
                            nNumCritical++;
                        else if (alarm.Severity == AlarmModel.eSeverity.High)
                            nNumHigh++;
                        else if (alarm.Severity == AlarmModel.eSeverity.Low)
                            nNumLow++;
                    }
                }
            }
            return bOverallOK;
        }
    }
}
