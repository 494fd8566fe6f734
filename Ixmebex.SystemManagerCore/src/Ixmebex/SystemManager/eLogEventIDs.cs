/*
 * The system manager core's numbers: its alarms (security key and key carrier) as registered with
 * the alarm manager from its alarm descriptions, its events, and the IDs it writes failures to
 * the Windows event log under.
 */
namespace Ixmebex.SystemManager
{
    public enum eLogEventIDs
    {
        LOG_DONGLE_NONE_ATTACHED = 1,
        LOG_DONGLE_EXPIRED_ALARM = 2,
        LOG_DONGLE_EXPIRE_ALARM = 3,
        LOG_DONGLE_ABOUT_TO_EXPIRE_ALARM = 4,
        LOG_DONGLE_EXPIRING_IN_60_MINS_ALARM = 5,
        LOG_DONGLE_EXPIRES_WITHIN_5_DAYS_ALARM = 6,
        LOG_DONGLE_EXPIRES_TODAY_ALARM = 7,
        LOG_DONGLE_EXPIRES_TODAY_IN_60_MINS_ALARM = 8,
        LOG_DONGLE_CARRIER_UNIT_NOT_RESPONDING = 9,
        LOG_DONGLE_NO_CARRIER = 10,

        LOG_STARTUP_JOB_LOADED = 11000,
        LOG_REFRESHING_DONGLE_STATUS = 11001,
        LOG_JOB_OVERRIDDEN_BY_USER = 11002,
        LOG_NEW_JOB_LOAD_OVERRIDDEN = 11003,

        LOG_COMPONENT_LOAD_FAIL = 11010,
        LOG_COMPONENT_SHUTDOWN_FAIL = 11011,
        LOG_ALARM_REGISTRATION_FAIL = 11012,
        LOG_EVENT_REGISTRATION_FAIL = 11013,
        LOG_JOB_SAVE_FAIL = 11014,
        LOG_LAST_JOB_LOAD_FAIL = 11015,
        LOG_SECURITY_SETTINGS_UPDATE_FAIL = 11016,
        LOG_ENTRY_EXIT_METHOD = 11017
    }
}
