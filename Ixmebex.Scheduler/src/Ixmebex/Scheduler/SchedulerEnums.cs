/*
 * Numeric codes for the scheduler's alarms and events. Alarm codes run from 3000 to 3012 and are
 * passed to RaiseAlarm and ClearAlarm on the system interface. Event codes run from 30000 to 30012
 * and are passed to the matching RaiseEvent overload. Each entry is identified by its number, so
 * renumbering or reusing a value changes which defined alarm or event is raised.
 */
namespace Ixmebex.Scheduler
{
    // Alarm IDs - created in SchedulerAlarms.xml
    public enum eSchedulerAlarms
    {
        UNABLE_TO_START = 3000,
        UNABLE_TO_STOP = 3001,
        NO_INTERROGATING_TCVR = 3002,
        NO_RECEIVING_TCVR = 3003,
        NO_BEACONS_SELECTED = 3004,
        BEACON_TAKEN_OFFLINE = 3005,
        NOT_A_REAL_ALARM = 3006,
        NO_TIME_SYNCHRONISATION = 3007,
        CIS_REPLIES_TOO_CLOSE = 3008,
        TELEMETRY_AND_STANDARD_RANGING = 3009,
        NO_TELEMETRY_RANGING_NO_GNSS = 3010,
        TELEMETERY_TRACKING_NOT_AVAILABLE = 3011,
        VEHICLE_TAKEN_OFFLINE = 3012
    }

    // Scheduler Events (since these are SI Events they start at 30000 exactly where SI ones finish - defined in SchedulerEvents.xml.
    public enum SysIntEventsEnum
    {
        eFailedToMeasureRange = 30000,
        eSchAbortedAcouCycle = 30001,
        eValidDirectRange = 30002,
        eInvalidDirectRange = 30003,
        eValidIndirectRange = 30004,
        eInvalidIndirectRange = 30005,
        eInvalidUnknownRange = 30006,
        eDiscardingPrediction = 30007,
        eNoReplyWarning = 30008,
        eSimulationStarted = 30009,
        eSimulationEnded = 30010,
        eAcousticCycleComplete = 30011,
        eTooManyBeaconsOnTheSameCIS = 30012

    }
}
