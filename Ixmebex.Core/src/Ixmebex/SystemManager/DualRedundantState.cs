/*
 * The dual-redundancy state of one system of a master/standby pair. Peers exchange it by name in
 * their state messages (a name read back gives its value). Unknown is the default. The eDRState_
 * members are the states the redundancy state machine steps through; the e-prefixed members
 * without it are the link states shown on the status bar; the rest are the roles and conditions
 * that the device, filter, reference-frame and job code test. The last six are the names the
 * dual-redundancy manager, the peer list and the system manager give the machine's own states.
 */
namespace Ixmebex.SystemManager
{
    public enum DualRedundantState
    {
        Unknown = 0,
        Initialising,
        UnSupported,
        NotDualRedundant,
        Standalone,
        DisabledUnprompted,
        Shutdown,
        Aborted,

        NotSlave,
        Standby,
        BecomingHotStandby,
        Running,
        SlaveRunning,
        SlaveStatic,
        SlaveWaitingForConfiguration,
        ACTIVE,
        ON_WATCH,
        HAP_ACTIVE_NORESPONSEFROMPASSIVE,
        HAP_ACTIVE_RESPONSEFROMPASSIVE,
        eMY_STATE,

        eDRState_Unknown,
        eDRState_Startup,
        eDRState_Disabled,
        eDRState_ProhibitedByAuthorization,
        eDRState_PreparingToBecomeSlave,
        eDRState_Slave,
        eDRState_PreparingToBecomeMaster,
        eDRState_Master,

        eNoRedundancy,
        eNoConnection,
        eMasterDisconnected,
        eSlaveReconnecting,
        eNotPromoteable,
        eOnline,
        eMaster,
        eForcedMaster,

        Uninitialised = eDRState_Startup,
        Disabled = eDRState_Disabled,
        Master = eDRState_Master,
        LocalMaster = eDRState_Master,
        Slave = eDRState_Slave,
        RemoteMaster = eDRState_Slave
    }
}
