/*
 * This system's role in a master/standby pair, shared by the whole program. The redundancy state
 * machine (or, on products without redundancy, the system manager) writes State; assigning a new
 * value keeps the previous one in OldState and raises ChangedEvent. IsMaster is true unless the
 * state is one in which the other system is in charge (slave, standby, on watch, waiting to be
 * promoted), so a standalone system is always its own master. Screens that refuse a change on a
 * standby system show NotMasterWarningMessage.
 */
using System;

namespace Ixmebex.SystemManager
{
    public static class Redundancy
    {
        private static readonly object s_Lock = new object();
        private static DualRedundantState s_eState = DualRedundantState.Unknown;
        private static DualRedundantState s_eOldState = DualRedundantState.Unknown;

        public const string NotMasterWarningMessage =
            "This system is not the master.\r\nChanges can only be made on the master system.";

        public static event EventHandler ChangedEvent;

        public static DualRedundantState State
        {
            get { return s_eState; }
            set
            {
                lock (s_Lock)
                {
                    if (value == s_eState)
                    {
                        return;
                    }
                    s_eOldState = s_eState;
                    s_eState = value;
                }

                EventHandler handler = ChangedEvent;
                if (handler != null)
                {
                    handler(null, EventArgs.Empty);
                }
            }
        }

        public static DualRedundantState OldState
        {
            get { return s_eOldState; }
        }

        public static bool IsMaster
        {
            get
            {
                switch (s_eState)
                {
                    case DualRedundantState.Standby:
                    case DualRedundantState.BecomingHotStandby:
                    case DualRedundantState.SlaveRunning:
                    case DualRedundantState.SlaveStatic:
                    case DualRedundantState.SlaveWaitingForConfiguration:
                    case DualRedundantState.ON_WATCH:
                    case DualRedundantState.eDRState_PreparingToBecomeSlave:
                    case DualRedundantState.eDRState_Slave:
                    case DualRedundantState.eDRState_PreparingToBecomeMaster:
                    case DualRedundantState.eSlaveReconnecting:
                    case DualRedundantState.eNotPromoteable:
                    case DualRedundantState.eOnline:
                        return false;
                    default:
                        return true;
                }
            }
        }
    }
}
