/*
 * The dual-redundancy state of one system of a master/standby pair. Peers exchange it by name in
 * their state messages, so every member keeps its own name and value. Unknown is the default. The
 * eDRState_ members are the states the redundancy state machine steps through; the e-prefixed
 * members without it are the link states shown on the status bar; the rest are the roles and
 * conditions that the device, filter, reference-frame and job code test.
 */
namespace Ixmebex.SystemManager
{
    public enum DualRedundantState
    {
        Unknown = 0,
        Uninitialised,
        Initialising,
        UnSupported,
        NotDualRedundant,
        Standalone,
        Disabled,
        DisabledUnprompted,
        Shutdown,
        Aborted,

        Master,
        LocalMaster,
        RemoteMaster,
        Slave,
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
        eForcedMaster
    }
}
