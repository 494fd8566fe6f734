/*
 * The state a device gives with an alarm it publishes. An alarm is either raised (eActive) or
 * cleared (eClear); the drivers name these two states in their own words, so each of those words
 * is the same value as the state it means, and the alarm proxy only has to tell the two apart.
 */
namespace Ixmebex.Communication
{
    public enum DeviceAlarmState
    {
        eClear = 0,
        eActive = 1,

        ALARM_NONE = eClear,
        AlarmReset = eClear,
        AllClear = eClear,
        Cancel = eClear,
        CANCELLED = eClear,
        Clear = eClear,
        CleardDown = eClear,
        Cleared = eClear,
        CLEARED = eClear,
        DAS_Reset = eClear,
        DeviceAlarmState_Off = eClear,
        Dormant = eClear,
        Inactive = eClear,
        Normal = eClear,
        Off = eClear,
        OK = eClear,
        Remove = eClear,
        Resolved = eClear,

        Active = eActive,
        ACTIVE = eActive,
        ALARM = eActive,
        ALARM_RED = eActive,
        Alarmed = eActive,
        AlarmSet = eActive,
        AlarmState = eActive,
        Asserted = eActive,
        DAS_Set = eActive,
        DeviceAlarmState_On = eActive,
        Flashing = eActive,
        NOTACCEPTABLE = eActive,
        On = eActive,
        OnHighPriority = eActive,
        OutOfRange = eActive,
        Published = eActive,
        Raise = eActive,
        RaiseAlarm = eActive,
        Raised = eActive,
        RAISED = eActive,
        Set = eActive,
        SET = eActive,
        UnInitialised = eActive
    }
}
