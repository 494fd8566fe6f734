using System.Diagnostics;

namespace Ixmebex.SystemManager
{
    class DualRedundantStateMachineUtils
    {
        public static DualRedundantState DetermineNextState(DualRedundantState LocalState,
            SystemHealthCheckState LocalHealth, long nMilliSecsInLocalState, long nLocalHagglerID,
            DualRedundantState RemoteState, SystemHealthCheckState RemoteHealth, long nMilliSecsInRemoteState,
            long nRemoteHagglerID, bool btcvrCommsPresent, bool bDualRedundantEnabled, JobState LocalJobState)
        {
            DualRedundantState NewState = DualRedundantState.eDRState_Unknown;
            if (!bDualRedundantEnabled)
            {
                return DualRedundantState.eDRState_Disabled;
            }
            switch (LocalState)
            {
                case DualRedundantState.eDRState_Startup:
                    NewState = DetermineNextStateFromStartUp(LocalHealth, nLocalHagglerID,
                        RemoteState, RemoteHealth, nRemoteHagglerID);
                    break;
                case DualRedundantState.eDRState_Slave:
                    NewState = DetermineNextStateFromSlave(LocalHealth, nLocalHagglerID,
                        RemoteState, RemoteHealth, nRemoteHagglerID, btcvrCommsPresent,LocalJobState);
                    break;
                case DualRedundantState.eDRState_Master:
                    NewState = DetermineNextStateFromMaster(LocalHealth, nMilliSecsInLocalState,
                        nLocalHagglerID,
                        RemoteState, RemoteHealth, nMilliSecsInRemoteState, nRemoteHagglerID,btcvrCommsPresent);
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeSlave:
                    NewState = DetermineNextStateFromPreparingToBecomeSlave(RemoteState);
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeMaster:
                    NewState = DetermineNextStateFromWaitingToBecomeMaster(RemoteState, 
                        btcvrCommsPresent,nMilliSecsInLocalState, nMilliSecsInRemoteState);
                    break;
                case DualRedundantState.eDRState_Unknown:
                    break;
                default:
                    break;
            }
            return NewState;
        }

        private static DualRedundantState DetermineNextStateFromStartUp(SystemHealthCheckState LocalHealth,
            long nLocalHagglerID,
            DualRedundantState RemoteState, SystemHealthCheckState RemoteHealth, long nRemoteHagglerID)
        {
            DualRedundantState NewState = DualRedundantState.eDRState_Startup;
            switch (RemoteState)
            {
                case DualRedundantState.eDRState_Master:
                    NewState = DualRedundantState.eDRState_Slave;
                    break;
                case DualRedundantState.eDRState_Slave:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeSlave:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeMaster:
                    NewState = DualRedundantState.eDRState_Slave;
                    break;
                case DualRedundantState.eDRState_Startup:
                    {
                        if (nLocalHagglerID <= nRemoteHagglerID)
                        {
                            NewState = DualRedundantState.eDRState_Master;
                        }
                        else
                        {
                            NewState = DualRedundantState.eDRState_Slave;
                        }
                    }
                    break;
                case DualRedundantState.eDRState_Disabled:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_Unknown:
                    NewState = DualRedundantState.eDRState_Master;
                    break; 
                case DualRedundantState.eDRState_ProhibitedByAuthorization:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                default:
                    break;
            }
            return NewState;
        }

        private static DualRedundantState DetermineNextStateFromSlave(SystemHealthCheckState LocalHealth,
            long nLocalHagglerID,
            DualRedundantState RemoteState, SystemHealthCheckState RemoteHealth, long nRemoteHagglerID,
            bool btcvrCommsPresent, JobState LocalJobState)
        {
            DualRedundantState NewState = DualRedundantState.eDRState_Slave;
            switch (RemoteState)
            {
                case DualRedundantState.eDRState_Master:
                    {
                        if ((LocalHealth == SystemHealthCheckState.OK) &&
                            (RemoteHealth == SystemHealthCheckState.Failed) &&
                            (LocalJobState == JobState.Loaded))
                        {
                            NewState = DualRedundantState.eDRState_PreparingToBecomeMaster;
                        }
                    }
                    break;
                case DualRedundantState.eDRState_Slave:
                    {
                        if (LocalHealth == SystemHealthCheckState.OK)
                        {
                            if (RemoteHealth == SystemHealthCheckState.OK)
                            {
                                if (nLocalHagglerID <= nRemoteHagglerID)
                                {
                                    NewState = DualRedundantState.eDRState_Master;
                                }
                            }
                            else if (RemoteHealth == SystemHealthCheckState.Failed)
                            {
                                NewState = DualRedundantState.eDRState_Master;
                            }
                        }
                        else if (LocalHealth == SystemHealthCheckState.Failed)
                        {
                            if ((RemoteHealth != SystemHealthCheckState.OK) &&
                                (RemoteHealth == SystemHealthCheckState.Failed))
                            {
                                if (nLocalHagglerID <= nRemoteHagglerID)
                                {
                                    NewState = DualRedundantState.eDRState_Master;
                                }
                            }
                        }
                    }
                    break;
                case DualRedundantState.eDRState_Unknown:
                    if (!btcvrCommsPresent)
                    {
                        NewState = DualRedundantState.eDRState_Master;
                    }
                    break;
                case DualRedundantState.eDRState_ProhibitedByAuthorization:
                case DualRedundantState.eDRState_Disabled:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
            }
            return NewState;
        }


        private static DualRedundantState DetermineNextStateFromMaster(SystemHealthCheckState LocalHealth,
            long nMilliSecsInLocalState, long nLocalHagglerID,
            DualRedundantState RemoteState, SystemHealthCheckState RemoteHealth, long nMilliSecsInRemoteState,
            long nRemoteHagglerID, bool btcvrCommsPresent)
        {
            // Electronics health is fine, the software health is fine, we still don't know this about the 
            // other state so we dont' know
            DualRedundantState NewState = DualRedundantState.eDRState_Master;
            switch (RemoteState)
            {
                case DualRedundantState.eDRState_Master:
                    // Both marksmans think they are masters !
                    // This will either happen at system startup when they are both masters or 
                    // worst cases where there is a fault in either the software, harware or communications
                    {
                        if (LocalHealth == SystemHealthCheckState.OK)
                        {
                            if (RemoteHealth == SystemHealthCheckState.OK)
                            {
                                // Both systems are fine ! 
                                // They 'might' be confused as to which is master such as they will both enter this
                                // state simultaneously for different reasons 1) when starting and 2) when they think
                                // the other is dead. In this instance we are all fine because the local system has decided not
                                // to change its state to be slave because the remote was already a master. When the remote 
                                // then realises this it must itself have recognised the other system as master and therefore 
                                // change to slave.

                                // However, there may still be a chance both are convienced the other is dead. in this case
                                // both systems would go from master-slave and back again continuously.
                                if (nMilliSecsInLocalState < nMilliSecsInRemoteState)
                                {
                                    NewState = DualRedundantState.eDRState_Slave;
                                    Trace.WriteLine("DR_Event: 2 Masters, the remote system has " + 
                                        "been Master for longer so BecomeSlave.");
                                }
                                else
                                {
                                        Trace.WriteLine("DR_Event: 2 Masters, the local system has " +
                                            "been Master for longer so remain as Master.");
                                }
                            }
#if DEBUG
                            else if (RemoteHealth == SystemHealthCheckState.Failed)
                            {
                                // "We are healthy !" - well that's not what the remote thinks. 
                                // They Master thinks they are Master,
                                // we think we are Master, but they think we are dead.
                                // we do nothing until the remote has realised we are not dead.
                            }
#endif
                        }
                        else if (LocalHealth == SystemHealthCheckState.Failed)
                        {
                            if (RemoteHealth == SystemHealthCheckState.OK)
                            {
                                // Hmm, local and remote are both Master. Local system is dead
                                // Our system thinks it owns the ability to be a Master but this is not the case
                                // We should revert to a slave to protect against other systems working off an incorrectly
                                // decoded observation.
                                NewState = DualRedundantState.eDRState_Slave;
                            }
                            else if (RemoteHealth == SystemHealthCheckState.Failed)
                            {
                                // Both Marksmans are broken but both think they are healthy
                                // Hopefully this is a race condition that will only exist at startup time !
                                // Take a decision based on time not being healthy state.
                                if (nMilliSecsInLocalState < nMilliSecsInRemoteState)
                                {
                                    NewState = DualRedundantState.eDRState_Slave;
                                }
                            }
                        }
                    }
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeMaster:
                    NewState = DualRedundantState.eDRState_Slave;
                    break;
                case DualRedundantState.eDRState_Unknown:
                    break;
                case DualRedundantState.eDRState_Startup:
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeSlave:
                    break;
                case DualRedundantState.eDRState_Slave:
                    break;
            }
            return NewState;
        }


        private static DualRedundantState DetermineNextStateFromPreparingToBecomeSlave(DualRedundantState RemoteState)
        {
            DualRedundantState NewState = DualRedundantState.eDRState_PreparingToBecomeSlave;
            switch (RemoteState)
            {
                case DualRedundantState.eDRState_Master:
                    NewState = DualRedundantState.eDRState_Slave;
                    break;
                case DualRedundantState.eDRState_Slave:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeSlave:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_PreparingToBecomeMaster:
                    NewState = DualRedundantState.eDRState_Slave;
                    break;
                case DualRedundantState.eDRState_Startup:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_Unknown:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_ProhibitedByAuthorization:
                case DualRedundantState.eDRState_Disabled:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
            }
            return NewState;
        }


        private static DualRedundantState DetermineNextStateFromWaitingToBecomeMaster(DualRedundantState RemoteState,
            bool btcvrCommsPresent, long nMilliSecsInLocalState, long nMilliSecsInRemoteState)
        {
            DualRedundantState NewState = DualRedundantState.eDRState_PreparingToBecomeMaster;
            switch (RemoteState)
            {
                case DualRedundantState.eDRState_PreparingToBecomeMaster:
                    {
                        if (nMilliSecsInLocalState < nMilliSecsInRemoteState)
                        {
                            NewState = DualRedundantState.eDRState_PreparingToBecomeSlave;
                            System.Diagnostics.Trace.WriteLine("DR_Event: 2 systems waiting to become master. the remote " +
                                "system has been waiting for longer therefore give way by switch local system to " +
                                "PreparingToBecomeSlave.");
                        }
                        else
                        {
                            System.Diagnostics.Trace.WriteLine("DR_Event: 2 systems waiting to become master. the local " +
                                "system has been waiting for longer therefore stay in this state waiting for " +
                                "the remote Masksman to become Slave.");
                        }
                    }
                    break;
                case DualRedundantState.eDRState_Slave:
                    // In this case I will not wait until the remote becomes slave, instead I will decide to take over 
                    // the role of master which has probably gone down !
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_Startup:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
                case DualRedundantState.eDRState_Unknown:
                    {
                        if (!btcvrCommsPresent)
                        {
                            NewState = DualRedundantState.eDRState_Master;
                        }
                        else
                        {
                            NewState = DualRedundantState.eDRState_Slave;
                        }
                    }
                    break;
                case DualRedundantState.eDRState_ProhibitedByAuthorization:
                case DualRedundantState.eDRState_Disabled:
                    NewState = DualRedundantState.eDRState_Master;
                    break;
            }
            return NewState;
        }
    }//end of DualRedundantStateMachineUtils class
}//end of IxmebexSystemManager name space
