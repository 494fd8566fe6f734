/*
 * Which scheduler settings a change notice concerns, as bits: a notice may name several.
 * SyncAll names every time-synchronisation setting at once.
 */
using System;

namespace Ixmebex.Scheduler
{
    [Flags]
    [Serializable]
    public enum SchedulerConfigPropertyField
    {
        TimeSyncWindowSeconds = 0x0001,
        TimeSyncOffsetSeconds = 0x0002,
        IsTimeSynchronised = 0x0004,
        SyncAll = TimeSyncWindowSeconds | TimeSyncOffsetSeconds | IsTimeSynchronised,
        AcousticSuspend = 0x0008,
        Simulate = 0x0010,
        VehicleUpdate = 0x0020,
        Beacon = 0x0040,
        AutoCycle = 0x0080,
        SourceGps1SpeedOfSound = 0x0100
    }
}
