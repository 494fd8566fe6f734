/*
 * Represents one peer instance on the other side of the dual-redundant link and holds what is
 * known about it. An owner creates it from an address and later assigns InstanceInfo. Only after
 * that can Connect, WriteData and the link test reach the peer, because every send resolves its
 * endpoint from that info. Each status report goes through UpdateHealthAndState, which restarts a
 * ten-second one-shot timer; if no report arrives in time, the cached role drops to
 * NotDualRedundant. Changes are announced through static events shared by every instance, so
 * subscribers tell peers apart by the object passed in, and Uninitialise stops the timer and drops
 * the connection.
 */
using System;
using System.Text;
using System.Net;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    public class RemoteMarksman : EverlastingMarshalByRefObject
    {
        //-------------------------------------------------------------------------------------------------------------------
        private NonReEntrantTimer m_HealthUpdateOverdueTimer = null;
        private IPAddress m_RemoteIPAddress = null;
        private InstanceInfo m_InstanceInfo = null;
        /// <summary>
        /// Serialises sends to this peer, so two callers cannot interleave their bytes on the
        /// client connection.
        /// </summary>
        private LevelledReaderWriterLockSlim m_WriteDataLock = new LevelledReaderWriterLockSlim(3, "m_WriteDataLock");
        /// <summary>
        /// The peer's last reported role. It is NotDualRedundant until the first update and again
        /// after the watchdog expires, and WriteData refuses to send while it is Aborted.
        /// </summary>
        private DualRedundantState m_RemoteDRState = DualRedundantState.NotDualRedundant;
        private SystemHealthCheckState m_HealthCheckState;
        /// <summary>
        /// Set by HandleLinkTestReply and awaited by LinkTestRequest. Being auto-reset, one reply
        /// releases exactly one wait.
        /// </summary>
        private System.Threading.AutoResetEvent m_TestLinkEvent = new System.Threading.AutoResetEvent(false);
        protected TCPIPClientManager m_ClientManager = new TCPIPClientManager();
        /// <summary>
        /// Duration as reported by the peer, stored and returned unchanged; its unit is whatever
        /// the sender used.
        /// </summary>
        private long m_nDurationInState = 0;
        private JobState m_JobState;
        private string m_sJobUID = null;
        private readonly object m_StateLock = new object();
        private DateTime m_LastUpdateTime = DateTime.MinValue;

        //-------------------------------------------------------------------------------------------------------------------
        public RemoteMarksman(IPAddress address)
        {
            m_RemoteIPAddress = address;

            // A 10000 ms interval means the peer must report within ten seconds of construction or
            // of its last update.
            m_HealthUpdateOverdueTimer = new NonReEntrantTimer(10000);

            if (null != m_HealthUpdateOverdueTimer)
            {
                m_HealthUpdateOverdueTimer.Elapsed += new System.Timers.ElapsedEventHandler(HealthUpdateOverdueTimerElapsed);
                m_HealthUpdateOverdueTimer.AutoReset = false; // set up for one shot operation only
                m_HealthUpdateOverdueTimer.Start(); // start the timer
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public IPAddress RemoteIPAddress { get { return m_RemoteIPAddress; } }
        //-------------------------------------------------------------------------------------------------------------------
        public long HagglerID
        {
            // Returns -1 while no InstanceInfo has been assigned, so callers can recognise a peer
            // that has not identified itself yet.
            get 
            {
                long HID = -1;
                if (null != m_InstanceInfo)
                {
                    HID = m_InstanceInfo.HagglerID;
                }
                return HID;
            }

        }

        public string MachineName
        {
            // Returns an empty string rather than null until InstanceInfo is set, so log text
            // built from it never contains a null.
            get
            {
                string msn = string.Empty;
                if (null != m_InstanceInfo)
                {
                    msn = m_InstanceInfo.Name;
                }
                return msn;
            }
        }

        private IPEndPoint RemoteDualRedundantEndPoint
        {
            // Null until InstanceInfo arrives. Connect, Disconnect and WriteData all check for
            // this and touch the network only when an endpoint exists.
            get
            {
                IPEndPoint drep = null;
                if (null != m_InstanceInfo)
                {
                    drep = m_InstanceInfo.DualRedundantProtocolEndPoint;
                }
                return drep;
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public InstanceInfo InstanceInfo { get { return m_InstanceInfo; } set { m_InstanceInfo = value; } }

        //-------------------------------------------------------------------------------------------------------------------
        private void RestartHealthStateOverDueTimer()
        {
            // Stop followed by Start re-arms the one-shot timer from zero, so expiry moves a full
            // interval past this update.
            if (null != m_HealthUpdateOverdueTimer)
            {
                m_HealthUpdateOverdueTimer.Stop();
                m_HealthUpdateOverdueTimer.Start();
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void UpdateHealthAndState(SystemHealthCheckState NewHealth, DualRedundantState NewState, long nDurationInState, JobState jobState, string sJobUID)
        {
            // Called for each status message from the peer. The watchdog is restarted first, so an
            // update that later throws still counts as proof that the peer is alive.
            try
            {
                DualRedundantState PreviousState;
                lock (m_StateLock)
                {
                RestartHealthStateOverDueTimer();
                m_LastUpdateTime = DateTime.Now;

                // The old role is captured before it is overwritten, so a transition such as Slave
                // to Master raises the state-changed event once; repeated identical reports raise
                // nothing there.
                PreviousState = m_RemoteDRState;
                m_RemoteDRState = NewState;
                }
                m_nDurationInState = nDurationInState;

                m_HealthCheckState = NewHealth;
                m_JobState = jobState;
                m_sJobUID = sJobUID;

                if (PreviousState != NewState)
                {
                    Events.RaiseRemoteStateChangedEvent(MachineName, PreviousState, NewState);
                }

                // Unlike the state-changed event, these two static events fire on every update,
                // whether anything changed or not.
                if (null != HealthAndStateUpdate)
                {
                    HealthAndStateUpdate.Invoke(this);
                }

                if (null != RemoteJobStateUpdate)
                {
                    RemoteJobStateUpdate.Invoke(this);
                }
            }
            catch (Exception ex)
            {
                DualRedundantManager.LogDataToDisk("DR_Exception: UpdateHealthAndState: " + ex.ToString());
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        private void HealthUpdateOverdueTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Runs on a timer thread when no update arrived within the interval. Only the role is
            // reset; health, job state and duration keep their last reported values.
            try
            {
                lock (m_StateLock)
                {
                    if (m_LastUpdateTime >= e.SignalTime)
                    {
                        return;
                    }
                    DualRedundantManager.LogDataToDisk("DR_Event:- health expired");
                    m_RemoteDRState = DualRedundantState.NotDualRedundant;
                }

                // Subscribers are told so they see the reset role without waiting for the next
                // report.
                if (null != HealthAndStateUpdate)
                {
                    HealthAndStateUpdate.Invoke(this);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public DualRedundantState DRState { get { return m_RemoteDRState; } }
        //-------------------------------------------------------------------------------------------------------------------
        public SystemHealthCheckState HealthCheckState { get { return m_HealthCheckState; } }

        //-------------------------------------------------------------------------------------------------------------------
        public bool Connect()
        {
            bool connect_ok = false;

            // Without InstanceInfo there is no endpoint, and false is returned without any attempt
            // to connect.
            IPEndPoint drep = RemoteDualRedundantEndPoint;

            if (null != drep)
            {
                connect_ok = m_ClientManager.Connect(drep, 2000, OnNotifyConnectionClosed);
            }

            return connect_ok;
        }

        private void Disconnect()
        {
            IPEndPoint drep = RemoteDualRedundantEndPoint;

            if (null != drep)
            {
                m_ClientManager.Disconnect(drep);
            }
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void Uninitialise()
        {
            if (null != m_HealthUpdateOverdueTimer)
            {
                m_HealthUpdateOverdueTimer.Stop();
                // Removing a freshly built handler works because delegate equality compares target
                // and method.
                m_HealthUpdateOverdueTimer.Elapsed -= new System.Timers.ElapsedEventHandler(HealthUpdateOverdueTimerElapsed);
                m_HealthUpdateOverdueTimer = null;
            }

            // The disconnect happens after the timer is gone, so no expiry can follow teardown.
            Disconnect();
        }

        //-------------------------------------------------------------------------------------------------------------------
        public void WriteData(string sMsg)
        {
            // While the peer reports Aborted, nothing is sent and nothing is logged.
            if (DRState != DualRedundantState.Aborted)
            {
                IPEndPoint drep = RemoteDualRedundantEndPoint;

                if (null != drep)
                {
                    bool send_ok = false;

                    // The encode and send both happen inside the write lock, so each message goes
                    // out whole. ASCIIEncoding replaces characters outside its range with question
                    // marks.
                    using (m_WriteDataLock.EnterWrite(33000))
                    {
                        ASCIIEncoding enc = new ASCIIEncoding();
                        byte[] buffer = enc.GetBytes(sMsg);

                        send_ok = m_ClientManager.Send(drep, buffer);
                    }

                    // A successful send clears the lost-connection alarm and a failed one raises
                    // it, so the alarm follows the latest send to this peer.
                    if (true == send_ok)
                    {
                        DualRedundantManager.LogDataToDisk("OUT: " + sMsg);
                        Alarms.ClearLostEthernetConnectionToRemoteMarksmanAlarm();
                    }
                    else
                    {
                        DualRedundantManager.LogDataToDisk("DR_ERROR **** Sent Data FAILED ****:" + sMsg);
                        Alarms.RaiseLostEthernetConnectionToRemoteMarksmanAlarm();
                    }
                }
                else
                {
                    DualRedundantManager.LogDataToDisk("Can't send data to remote Marksman because RemoteDualRedundantEndPoint RemoteDualRedundantEndPoint is null");
                }

            }
        }
    

        //-------------------------------------------------------------------------------------------------------------------
        public delegate void HealthAndStateUpdateDelegate(RemoteMarksman obj);

        /// <summary>
        /// These events are static, so one subscription receives updates from every peer.
        /// </summary>
        public static event HealthAndStateUpdateDelegate HealthAndStateUpdate;
        public static event HealthAndStateUpdateDelegate RemoteJobStateUpdate;

        //-------------------------------------------------------------------------------------------------------------------

        public bool LinkTestRequest()
        {
            bool bConnectedOK = false;
            DualRedundantManager.LogDataToDisk("DR_Event: Send Test Link request");
            // The event is reset before sending, so a leftover reply from an earlier test cannot
            // satisfy this wait.
            m_TestLinkEvent.Reset();
            string sMsg = String.Empty;
            DRMsgUtils.CreateLinkTestRequestMessage(out sMsg);
            WriteData(sMsg);
            // Blocks the calling thread for up to 1000 ms until HandleLinkTestReply is called. The
            // result is true only if the reply lands in that window.
            if (m_TestLinkEvent.WaitOne(1000))
            {
                DualRedundantManager.LogDataToDisk("DR_Event: Received Test Link reply");
                bConnectedOK = true;
            }
            else // timed out
            {
                bConnectedOK = false;
                DualRedundantManager.LogDataToDisk("DR_Event: Timed-out waiting for Test Link reply");
            }

            return bConnectedOK;
        }

        //-------------------------------------------------------------------------------------------------------------------

        public void RespondToLinkTestRequest()
        {
            string sMsg = String.Empty;
            DRMsgUtils.CreateLinkTestReplyMessage(out sMsg);
            WriteData(sMsg);
        }

        //-------------------------------------------------------------------------------------------------------------------

        public void HandleLinkTestReply()
        {
            DualRedundantManager.LogDataToDisk("DR_Event: Set Test Link event");
            // Releases a LinkTestRequest waiting on this peer. If nothing is waiting, the event
            // stays set until the next test resets it.
            m_TestLinkEvent.Set();
        }

        //-------------------------------------------------------------------------------------------------------------------

        public virtual void OnNotifyConnectionClosed(IPEndPoint foreignEndPoint, string reason)
        {
            // Only logs the closure; the peer's entry, role and watchdog are left unchanged.
            string sDetails = "Address: " + foreignEndPoint.Address.ToString() + ", Reason: " + reason;
            DualRedundantManager.LogDataToDisk("DR_Event: RemoteMarksMan: OnNotifyConnectionClosed: " + sDetails);
        }

        //-------------------------------------------------------------------------------------------------------------------

        public long GetDurationInState()
        {
            return m_nDurationInState;
        }

        //-------------------------------------------------------------------------------------------------------------------
        public JobState RemoteJobState { get { return m_JobState; } }
        //-------------------------------------------------------------------------------------------------------------------
        public string RemoteJobUID { get { return m_sJobUID; } }

    }


}
