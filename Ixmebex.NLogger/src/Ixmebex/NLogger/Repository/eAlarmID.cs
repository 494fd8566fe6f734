/*
 * The logger's own alarm types raised by the repository writer: connection lost, update, bounds
 * or invalid-data failures, table set-up failures and a failed job write.
 */
namespace Ixmebex.NLogger.Repository
{
    public enum eAlarmID
    {
        DB_CONNECTION_ALARM = 1,
        DB_CREATE_EMPTY_DATA_BUFFER_ALARM = 2,
        DB_DATATABLE_INIT_ALARM = 3,
        DB_DATATABLE_INVALID_SOURCE_UID_ALARM = 4,
        DB_LOG_JOB_FAIL_ALARM = 5,
        DB_UPDATE_ALARM = 6,
        DB_UPDATE_BOUNDS_ALARM = 7,
        DB_UPDATE_INVALID_DATA_ALARM = 8
    }
}
