/*
 * Tracks whether transceiver traffic from the partner keeps arriving while this node is in a role
 * that should receive it. Each notification restarts a fifteen-second one-shot timer, and the
 * first notification after an absence announces true. When the timer expires, traffic is marked
 * absent, the cross-link alarm is raised and false is announced. Whether traffic is expected
 * depends on the local redundancy role, the enable flag and a running count of attached
 * transceivers, and any change to these re-evaluates the timer through
 * ConfigureTcvrCommsOverdueTimer.
 */
using System;
using System.Collections.Generic;
using System.Timers;

using Ixmebex.Helpers;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.UID;

namespace Ixmebex.SystemManager
{
    class RemoteTransceiverState : EverlastingMarshalByRefObject
    {
        #region Public delegates and events
        public delegate void TcvrCommsStateChanged(bool bTcvrCommsPresent);
        public event TcvrCommsStateChanged TcvrCommsStateChangedEvent;
        #endregion

        #region Private
        /// <summary>
        /// Starts false, so the first notification after construction announces true.
        /// </summary>
        private bool m_bIsTcvrCommsPresent;
        /// <summary>
        /// Milliseconds. A gap in traffic longer than this counts as lost communication.
        /// </summary>
        private const int TIMEOUT_PERIOD = 15000;
        private NonReEntrantTimer m_TcvrCommsUpdateOverdueTimer = null;
        /// <summary>
        /// Raised and lowered by the device add and remove handlers; only whether it is above zero
        /// matters.
        /// </summary>
        private int m_nTransceiverCount = 0;
        private bool m_bEnabled = true;

        #endregion

        public RemoteTransceiverState()
        {
            m_TcvrCommsUpdateOverdueTimer = new NonReEntrantTimer(TIMEOUT_PERIOD);
            if (null != m_TcvrCommsUpdateOverdueTimer)
            {
                m_TcvrCommsUpdateOverdueTimer.Elapsed += new System.Timers.ElapsedEventHandler(TcvrCommsUpdateOverdueTimerElapsed);
                m_TcvrCommsUpdateOverdueTimer.AutoReset = false; // set up for one shot operation only
                m_TcvrCommsUpdateOverdueTimer.Start(); // start the timer
            }

            // Local role changes re-evaluate whether the timer should run.
            Redundancy.ChangedEvent += new EventHandler(RedundancyStateChangedEvent);
        }

        #region Public methods

        public void RemoteTcvrCommsPresentHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // The alarm is cleared for every notification, even when traffic is not
                    // expected.
                    Alarms.ClearTcvrCrossLinkFailedAlarm();

                    if (IsRemoteTransceiverCommsActivityExpected())
                    {
                        // True is announced only on the change from absent to present, not on
                        // every notification.
                        if (false == m_bIsTcvrCommsPresent)
                        {
                            m_bIsTcvrCommsPresent = true;

                            if (null != TcvrCommsStateChangedEvent)
                            {
                                TcvrCommsStateChangedEvent(true);
                            }
                        }

                        // if we are here then we have received communications data from the MASTER, so restart the overdue timer
                        m_TcvrCommsUpdateOverdueTimer.Stop();
                        m_TcvrCommsUpdateOverdueTimer.Start();
                    }
                }
                catch (Exception exp)
                {
                    DualRedundantManager.LogDataToDisk("DR_Exception: RemoteTcvrCommsPresentHandler exception :-" + exp.ToString());
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        private void TcvrCommsUpdateOverdueTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // called by the timer while on a threadpool thread.
            try
            {
                // While traffic is not expected, an expiry changes nothing and raises nothing.
                if (IsRemoteTransceiverCommsActivityExpected())
                {
                    // Timer expired so Tcvr comms health declared to be dead
                    m_bIsTcvrCommsPresent = false;
                    DualRedundantManager.LogDataToDisk("DR_Event:- Tcvr comms update overdue timer expired");
                    Ixmebex.SystemManager.Alarms.RaiseTcvrCrossLinkFailedAlarm();
                    // notify
                    if (null != TcvrCommsStateChangedEvent)
                    {
                        TcvrCommsStateChangedEvent(false);
                    }
                }
            }
            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public bool IsTcvrCommsPresent()
        {
            return m_bIsTcvrCommsPresent;
        }

        //-------------------------------------------------------------------------------------------------------------------
        public bool EnableDualRedundancy
        {
            set
            {
                // Only a real change re-evaluates the timer.
                if (value != m_bEnabled)
                {
                    m_bEnabled = value;
                    ConfigureTcvrCommsOverdueTimer();
                }
            }
        }


        //-------------------------------------------------------------------------------------------------------------------
        public void DeviceInstanceAddedEventHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Only transceiver devices change the count; other device types are ignored.
                    if ((ea as DeviceInstanceAddedEventArgs).InstanceUID is TransceiverDeviceUID)
                    {
                        DualRedundantManager.LogDataToDisk("DR_Event:- DeviceInstanceAddedEventHandler: Transceiver added");
                        m_nTransceiverCount++;
                        ConfigureTcvrCommsOverdueTimer();
                    }
                }
                catch (Exception exp)
                {
                    WindowsEvent.Log(exp.ToString());
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void DeviceInstanceRemovedEventHandler(Object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    if ((ea as DeviceInstanceRemovedEventArgs).UID is TransceiverDeviceUID)
                    {
                        DualRedundantManager.LogDataToDisk("DR_Event:- DeviceInstanceRemovedEventHandler: : Transceiver removed");
                        m_nTransceiverCount--;
                        ConfigureTcvrCommsOverdueTimer();
                    }
                }
                catch (Exception exp)
                {
                    WindowsEvent.Log(exp.ToString());
                }
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void RedundancyStateChangedEvent(object sender, EventArgs e)
        {
            try
            {
                ConfigureTcvrCommsOverdueTimer();
            }
            catch (Exception exp)
            {
                WindowsEvent.Log(exp);
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void ConfigureTcvrCommsOverdueTimer()
        {
            // Runs the timer when traffic is expected. Otherwise the timer is stopped and the
            // alarm cleared, so an alarm does not outlive the role that raised it.
            if (IsRemoteTransceiverCommsActivityExpected())
            {
                m_TcvrCommsUpdateOverdueTimer.Start();
            }
            else
            {
                m_TcvrCommsUpdateOverdueTimer.Stop();
                Alarms.ClearTcvrCrossLinkFailedAlarm();
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Example: Slave, enabled and two transceivers gives true; Master, or a count of zero,
        /// gives false.
        /// </summary>
        private bool IsRemoteTransceiverCommsActivityExpected()
        {
            // will only receive Tcvr status if dual redundant and currently standby or slave
            if ((Redundancy.State == DualRedundantState.Slave) || (Redundancy.State == DualRedundantState.Standby))
            {
                if (true == m_bEnabled)
                {
                    return m_nTransceiverCount > 0;
                }
            }

            return false;
        }

        #endregion
    }
}
