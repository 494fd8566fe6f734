/*
 * Keeps this machine's redundancy role, held in Redundancy.State, and re-evaluates it when the
 * remote system reports health and state, when the remote disappears, or when transceiver comms
 * change while this machine is Slave. Each evaluation collects the local role, health, time in
 * role and HagglerID alongside the remote's and passes them to
 * DualRedundantStateMachineUtils.DetermineNextState. The result is applied through the
 * DualRedundantState property, which restarts the time-in-state stopwatch and raises change
 * events. Initialise must run before updates are handled, and Uninitialise detaches them again.
 * BecomeMaster and BecomeSlave force a hand-over, and BecomeMaster blocks briefly until the remote
 * reports Slave.
 */
using System;
using System.Diagnostics;
using System.Threading;

namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Class to monitor the operational state of this system and where appropriate take action.
    /// </summary>
    class DualRedundantStateMachine : EverlastingMarshalByRefObject
    {
        #region PUBLIC DELEGATES

        /// <summary>
        /// Handlers receive the new state first and the previous state second.
        /// </summary>
        public delegate void StateChanged(DualRedundantState newstate, DualRedundantState oldstate);
        public event StateChanged StateChangedEvent;        

        #endregion

        #region PRIVATE MEMBER VARIABLES

        private ISystemManagerCore m_iSystemManagerCore;
        private DualRedundantManager m_DualRedundantManager;
        private RemoteTransceiverState m_remoteTransceiverState;
        private RemoteSystems m_RemoteSystems;
        /// <summary>
        /// Starts healthy and changes only when set from outside; the new value is used at the next
        /// evaluation.
        /// </summary>
        private SystemHealthCheckState m_LocalHealthState = SystemHealthCheckState.OK;
        private string m_sHostName = string.Empty;
        /// <summary>
        /// Created but not started, so GetDurationInState returns 0 until the first state change
        /// starts it.
        /// </summary>
        private Stopwatch m_DurationInStateStopWatch;
        private readonly object m_StateLock = new object();
        private AutoResetEvent m_AllComponentsRepliedEvent = new AutoResetEvent(false);
        /// <summary>
        /// Signalled by the health update handler whenever the remote reports Slave; BecomeMaster
        /// waits on it.
        /// </summary>
        private AutoResetEvent m_WaitForRemoteSystemToBecomeSlaveEvent = new AutoResetEvent(false);
        #endregion

        #region PUBLIC METHODS        

        public DualRedundantStateMachine(ISystemManagerCore iSystemManagerCore, DualRedundantManager dualRedundantManager, RemoteSystems RemoteDRSystems, RemoteTransceiverState RemoteTcvrState)
        {
            m_iSystemManagerCore = iSystemManagerCore;
            m_DualRedundantManager = dualRedundantManager;
            m_RemoteSystems = RemoteDRSystems;
            m_remoteTransceiverState = RemoteTcvrState;
            // The host name is included in local state-change events raised by the property
            // setter.
            m_sHostName = System.Net.Dns.GetHostName();
            m_DurationInStateStopWatch = new Stopwatch();            
        }

        public void Initialise()
        {
            // Detaching first means repeated calls do not subscribe the handlers twice. Removing a
            // handler that was never added has no effect, and delegates for the same instance and
            // method compare equal, so the removal matches.
            Uninitialise();
            m_RemoteSystems.RemoteMarksmanListChangedEvent += new RemoteSystems.RemoteMarksmanListChanged(RemoteMarksmanListChangedEvent);
            m_remoteTransceiverState.TcvrCommsStateChangedEvent += new RemoteTransceiverState.TcvrCommsStateChanged(TcvrCommsStateChangedEvent);
            // This is a static event, so this instance stays referenced by RemoteMarksman until
            // Uninitialise runs.
            RemoteMarksman.HealthAndStateUpdate += new RemoteMarksman.HealthAndStateUpdateDelegate(RemoteMarksman_HealthAndStateUpdate);
        }

        public void Uninitialise()
        {
            m_RemoteSystems.RemoteMarksmanListChangedEvent -= new RemoteSystems.RemoteMarksmanListChanged(RemoteMarksmanListChangedEvent);
            m_remoteTransceiverState.TcvrCommsStateChangedEvent -= new RemoteTransceiverState.TcvrCommsStateChanged(TcvrCommsStateChangedEvent);
            RemoteMarksman.HealthAndStateUpdate -= new RemoteMarksman.HealthAndStateUpdateDelegate(RemoteMarksman_HealthAndStateUpdate);
        }

        /// <summary>
        /// If evaluation throws, the exception is logged and the unchanged current state is
        /// returned.
        /// </summary>
        public DualRedundantState DetermineDualRedundantState()
        {
            try
            {
                DualRedundantState NewState = DetermineNextDRState(m_RemoteSystems.GetRemoteSystem());
                this.DualRedundantState = NewState;
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
            return this.DualRedundantState;
        }        

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// With no remote system the inputs default to Unknown state, eComponentsAllReplied health,
        /// 0 ms and ID 0. From Startup that yields Master; from Slave it yields Master only when
        /// transceiver comms are absent.
        /// </summary>
        private DualRedundantState DetermineNextDRState(RemoteMarksman RemoteMarksMan)
        {
            DualRedundantState nState = DualRedundantState.eDRState_Unknown;
            SystemHealthCheckState nHealthState = SystemHealthCheckState.Unknown;
            long nMilliSecsInState = 0;
            long nRemoteHagglerID = 0;
            if (RemoteMarksMan != null)
            {
                nState = RemoteMarksMan.DRState;
                nHealthState = RemoteMarksMan.HealthCheckState;
                nMilliSecsInState = RemoteMarksMan.GetDurationInState();
                nRemoteHagglerID = RemoteMarksMan.HagglerID;
            }
            // When dual redundancy is disabled, the result is always Disabled regardless of every
            // other input.
            DualRedundantState nNewState = DualRedundantStateMachineUtils.DetermineNextState
                (this.DualRedundantState, LocalHealthState, GetDurationInState(), m_RemoteSystems.GetLocalHagglerID(),
                nState, nHealthState, nMilliSecsInState, nRemoteHagglerID, m_remoteTransceiverState.IsTcvrCommsPresent(),
                m_RemoteSystems.DualRedundancyEnabled,m_DualRedundantManager.LocalJobState);
            return nNewState;
        }        

        #endregion

        #region PROPERTIES
        
        public DualRedundantState DualRedundantState
        {
            get
            {
                return Redundancy.State;
            }
            set
            {
                try
                {
                    // Assigning the current value does nothing, so the stopwatch keeps running and
                    // time in state builds up across evaluations that keep the same role; this is
                    // what the two-masters tie-break compares.
                    lock (m_StateLock)
                    {
                    if(Redundancy.State != value)
                    {
                        // The stopwatch is restarted before the state is stored and handlers run,
                        // so any GetDurationInState call made from a handler measures from this
                        // change.
                        m_DurationInStateStopWatch.Reset();
                        m_DurationInStateStopWatch.Start();
                        Redundancy.State = value;
                        if (StateChangedEvent != null)
                        {
                            StateChangedEvent(Redundancy.State, Redundancy.OldState);
                        }
                        if (m_RemoteSystems != null)
                        {
                             // The local change event is raised only when a remote systems list
                             // was supplied.
                             Events.RaiseLocalStateChangedEvent(Redundancy.OldState, DualRedundantState, m_sHostName); 
                        }
                    }
                    }
                }
                catch (Exception e)
                {
                    Helpers.WindowsEvent.Log(e);
                }
            }
        }

        public SystemHealthCheckState LocalHealthState
        {
            set
            {
                if (m_LocalHealthState != value)
                {
                    m_LocalHealthState = value;
                }
            }
            get
            {
                return m_LocalHealthState;
            }
        }        

        /// <summary>
        /// Every update either raises or clears each alarm. For example, a remote Master reporting
        /// eComponentsFailEvaluationTimeExpired raises the master alarm and clears the slave alarm,
        /// while a failed remote in any other role clears both.
        /// </summary>
        private void UpdateAlarms(RemoteMarksman RemoteSystem)
        {
            bool bMasterAlarmCondition = false;
            bool bSlaveAlarmCondition = false;
            if ((RemoteSystem.DRState == DualRedundantState.eDRState_Master) && (RemoteSystem.HealthCheckState == SystemHealthCheckState.Failed))
            {
                bMasterAlarmCondition = true;
            }
            else if ((RemoteSystem.DRState == DualRedundantState.eDRState_Slave) && (RemoteSystem.HealthCheckState == SystemHealthCheckState.Failed))
            {
                bSlaveAlarmCondition = true;
            }
            if (bMasterAlarmCondition)
            {
                Alarms.RaiseMasterFailedAlarm();
            }
            else
            {
                Alarms.ClearMasterFailedAlarm();
            }
            if (bSlaveAlarmCondition)
            {
                Alarms.RaiseSlaveFailedAlarm();
            }
            else
            {
                Alarms.ClearSlaveFailedAlarm();
            }                        
        }

        public void RemoteMarksman_HealthAndStateUpdate(RemoteMarksman RemoteSystem)
        {
            try
            {
                // The next state is computed from this update before the alarms and slave signal
                // are handled. A null remote, passed when the remote list empties, is treated as
                // an absent system.
                DualRedundantState NextDRState = DetermineNextDRState(RemoteSystem);
                if (RemoteSystem != null)
                {
                    UpdateAlarms(RemoteSystem);
                    if (RemoteSystem.DRState == DualRedundantState.eDRState_Slave)
                    {
                        // This releases a BecomeMaster call waiting for the remote to give up the
                        // Master role.
                        m_WaitForRemoteSystemToBecomeSlaveEvent.Set();
                    }
                }
                // Check whether the outcome of this event is to actually change the DR state.                    
                if (DualRedundantState != NextDRState)
                {
                    DualRedundantState = NextDRState;
                    // These follow-up actions run after the new state is stored, so listeners
                    // already see the new role. A move to PreparingToBecomeSlave announces the
                    // remote's request by machine name, and a move to PreparingToBecomeMaster
                    // starts the manager's take-over.
                    if (NextDRState == DualRedundantState.eDRState_PreparingToBecomeSlave)
                    {
                        Events.RaiseEvent_ReceivedRequestToBecomeMasterFromRemoteSlave(RemoteSystem.MachineName);
                    }
                    else if (NextDRState == DualRedundantState.eDRState_PreparingToBecomeMaster)
                    {
                        m_DualRedundantManager.TakeOverMasterFollowingRemoteSystemFailure();
                    }
                }
            }
            catch (Exception exc)
            {
                DualRedundantManager.LogDataToDisk("DR_Exception: RemoteMarksman_HealthAndStateUpdate: " + exc.ToString());
            }
        }

        /// <summary>
        /// The calling thread is blocked for up to 5000 ms. If the remote reports Slave in time,
        /// the handler that signalled applies the resulting state. On timeout, this method runs a
        /// full evaluation itself; from PreparingToBecomeMaster a remote Slave gives Master and a
        /// remote Startup also gives Master.
        /// </summary>
        public void BecomeMaster()
        {
            if (DualRedundantState != DualRedundantState.eDRState_Master)
            {
                DualRedundantState = DualRedundantState.eDRState_PreparingToBecomeMaster;
                // This clears any signal left from an earlier Slave report, so only a report
                // arriving after this point ends the wait early.
                m_WaitForRemoteSystemToBecomeSlaveEvent.Reset();
                if (m_WaitForRemoteSystemToBecomeSlaveEvent.WaitOne(5 * 1000, false) == false)
                {
                    DetermineDualRedundantState();
                }
            }
        }
        #endregion

        #region EVENT SUBSCRIPTIONS

        /// <summary>
        /// Only a Slave reacts, because comms presence affects the slave rules when the remote
        /// state is Unknown; the passed flag is not used, and the current comms state is read again
        /// during evaluation.
        /// </summary>
        public void TcvrCommsStateChangedEvent(bool bTcvrCommsPresent)
        {
            if (this.DualRedundantState == DualRedundantState.eDRState_Slave)
            {
                RemoteMarksman RemoteSystem = m_RemoteSystems.GetRemoteSystem();
                RemoteMarksman_HealthAndStateUpdate(RemoteSystem);
            }
        }

        /// <summary>
        /// Called from the m_RemoteDRSystems.CheckForAbsentDRSystems Timer thread. The m_RemoteSystems.CheckForAbsentDRSystems() will wait 
        /// 10secs and if it still doesn't receive any health messages from the remote Marksmans system it will call 
        /// RemoteMarksmanListChangedEvent(0) thus telling us the remote system has either been powered down or the machine network connection 
        /// has been removed.
        /// </summary>
        /// <param name="nListCount"></param>
        public void RemoteMarksmanListChangedEvent(int nListCount)
        {
            try
            {
                // Only a count of zero triggers an evaluation, and it is treated as the remote
                // having vanished; other counts are ignored.
                if (nListCount == 0)
                {
                    RemoteMarksman_HealthAndStateUpdate(null);
                }
            }
            catch (Exception e)
            {
                Helpers.WindowsEvent.Log(e);
            }
        }
        #endregion  
          
        /// <summary>
        /// From Master, the state passes through PreparingToBecomeSlave, firing change events for
        /// both steps. From any other state the request is logged, and the state is still set to
        /// Slave.
        /// </summary>
        public void BecomeSlave()
        {
            if (DualRedundantState.eDRState_Master == Redundancy.State)
            {
                this.DualRedundantState = DualRedundantState.eDRState_PreparingToBecomeSlave;
            }
            else
            {
                DualRedundantManager.LogDataToDisk("DR_Error: RemoteSystemRequestToBecomeMasterEvent. Received this request when not master. Current state = " + Redundancy.State.ToString());
            }
            this.DualRedundantState = DualRedundantState.eDRState_Slave;            
        }

        private Ixmebex.IBase.InterfaceBase GetServer(Type type)
        {
            Ixmebex.IBase.InterfaceBase iSrv = null;
            if (m_iSystemManagerCore != null)
            {
                System.Collections.Generic.List<Ixmebex.IBase.InterfaceBase> servers = m_iSystemManagerCore.GetServers();
                if (servers != null)
                {
                    foreach (Ixmebex.IBase.InterfaceBase iBase in servers)
                    {
                        try
                        {
                            if (iBase.GetType().GetInterface(type.ToString()) != null)
                            {
                                iSrv = iBase;
                                break;
                            }
                        }
                        catch (Exception exc)
                        {
                            DualRedundantManager.LogDataToDisk("DR_Exception: GetServer exception :-" + exc.ToString());
                        }
                    }
                }
            }
            return iSrv;
        }

        #region PUBLIC TEST METHODS
       
        /// <summary>
        /// Fractional milliseconds are truncated, so 1234.9 ms reads as 1234.
        /// </summary>
        public long GetDurationInState()
        {
            return (long)m_DurationInStateStopWatch.Elapsed.TotalMilliseconds;
        }

        #endregion
    }
}
