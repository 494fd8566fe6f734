/*
 * Where an alarm is in its life: Inactive (cleared), Active (raised) or Acknowledged. The alarm
 * manager names the cleared state Set and the acknowledged one Ack. Purged is a cleared alarm
 * that has been taken out of the manager; the manager itself reports a purge through the state
 * change's AlarmPurged flag. The value is carried in alarm event messages as the digit after "St".
 */
using System;

namespace Ixmebex.AlarmModel
{
    [Serializable]
    public enum eState
    {
        Inactive = 0,
        Active = 1,
        Acknowledged = 2,
        Purged = 3,
        eIsNew = 4,
        Set = Inactive,
        Ack = Acknowledged
    }
}
