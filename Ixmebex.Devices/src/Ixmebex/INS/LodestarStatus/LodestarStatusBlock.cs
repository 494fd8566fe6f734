/*
 * Base for the status blocks. It holds the byte range a block reads, the source UID, the
 * publisher, the block's alarm list and its last integrity. Subclasses set their range in the
 * constructor, cut their bytes out with GetStatusBlockFromBytes and call UpdateLodestarAlarms once
 * per bit. That method creates or updates the alarm for the type and publishes the whole alarm
 * list whenever anything changed.
 */
using System;
using System.Collections.Generic;

using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using Ixmebex.INS.Interface;

namespace Ixmebex.INS.LodestarStatus
{
    public abstract class LodestarStatusBlock
    {
        /// <summary>
        /// Inclusive byte indexes into the state message; both stay 0 unless SetBlockIndexes is
        /// called.
        /// </summary>
        int m_nBlockStartIndex;
        int m_nBlockEndIndex;
        DeviceUID m_SourceUID;

        IDeviceAlarmsAndEventsPublisher m_iAlarmsAndEventPublisher;
        /// <summary>
        /// Holds one entry per alarm type, added on its first report and then updated in place.
        /// </summary>
        protected List<IAlarm> m_LodestarAlarms = new List<IAlarm>();

        protected LodestarIntegrity m_Integrity = LodestarIntegrity.OK;

        public LodestarStatusBlock(DeviceUID uidSource, IDeviceAlarmsAndEventsPublisher iDeviceAlarmsEventsPublisher)
        {
            m_SourceUID = uidSource;
            m_iAlarmsAndEventPublisher = iDeviceAlarmsEventsPublisher;
        }

        public virtual void CheckLodestarState(byte[] stateMessage)
        {
        }
       
        public LodestarIntegrity Integrity
        {
            get { return m_Integrity; }
        }

        protected byte[] GetStatusBlockFromBytes(byte[] stateMessage)
        {
            // The range is inclusive, so indexes 8 and 15 give an 8-byte block copied from message
            // bytes 8 through 15.
            byte[] messageBlock= new byte[BlockEndIndex + 1 - BlockStartIndex];
            if (messageBlock != null)
            {
                Array.Copy(stateMessage, BlockStartIndex, messageBlock, 0, BlockEndIndex + 1 - BlockStartIndex);
            }
            return messageBlock;
        }

        protected void SetBlockIndexes(int nStartIndex, int nEndIndex)
        {
            m_nBlockStartIndex = nStartIndex;
            m_nBlockEndIndex = nEndIndex;
        }

        protected void UpdateLodestarAlarms(INSDeviceAlarms eINSDeviceAlarms, bool bRaiseAlarm)
        {
            // The integrity is computed into a local and discarded, so blocks using this overload
            // never change their own Integrity.
            LodestarIntegrity lsi = LodestarIntegrity.OK;
            UpdateLodestarAlarms(eINSDeviceAlarms, bRaiseAlarm, ref lsi);
        }

        protected void UpdateLodestarAlarms(INSDeviceAlarms eINSDeviceAlarms, bool bRaiseAlarm, ref LodestarIntegrity lsi)
        {
            bool bAlarmsChanged = false;

            // Alarms are matched by numeric type ID, so each type appears at most once in the
            // list.
            IAlarm foundIAlarm = m_LodestarAlarms.Find(delegate(IAlarm alarm) { return alarm.AlarmTypeID == (int)eINSDeviceAlarms; });

            // Integrity only moves from Good to Suspect and is never reset here; callers start
            // from Good for each message and pass the same variable for every bit.
            if (bRaiseAlarm && lsi == LodestarIntegrity.OK)
            {
                lsi = LodestarIntegrity.DEGRADED;
            }

            // The first report of a type always adds an alarm and publishes it, even when the
            // alarm is not raised.
            if (foundIAlarm == null)
            {
                // Make an alarm
                m_LodestarAlarms.Add(new Alarm(m_SourceUID, (int)eINSDeviceAlarms, ConvertBoolToAlarmState(bRaiseAlarm)));
                bAlarmsChanged = true;
            }
            else if (foundIAlarm.State != ConvertBoolToAlarmState(bRaiseAlarm))  // is there a change
            {
                // set the alarm state in the alarm list 
                foundIAlarm.SetAlarmState(ConvertBoolToAlarmState(bRaiseAlarm));
                bAlarmsChanged = true;
            }

            // if we have changes, send an update to the GUI
            if (bAlarmsChanged && (m_iAlarmsAndEventPublisher != null))
            {
                // The whole list is published, not only the changed alarm; with no publisher the
                // list is still updated but nothing is sent.
                m_iAlarmsAndEventPublisher.PublishAlarm(m_LodestarAlarms, null);
            }

        }

        static Ixmebex.AlarmModel.eState ConvertBoolToAlarmState(bool bState)
        {
            // An inactive bit maps to Suspect; only true gives Raised.
            Ixmebex.AlarmModel.eState AlarmState = Ixmebex.AlarmModel.eState.Inactive;

            // active Alarm
            if (bState == true)
            {
                AlarmState = Ixmebex.AlarmModel.eState.Active;
            }

            return AlarmState;
        }


        protected IDeviceAlarmsAndEventsPublisher AlarmsAndEventPublisher
        {
            get { return m_iAlarmsAndEventPublisher; }
        }

        protected int BlockStartIndex
        {
            get
            {
                return m_nBlockStartIndex;
            }
        }

        protected int BlockEndIndex
        {
            get
            {
                return m_nBlockEndIndex;
            }
        }

        protected DeviceUID SourceUID
        {
            get { return m_SourceUID; }
        }

    }
}
