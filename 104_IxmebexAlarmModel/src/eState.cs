/*
 * Where an alarm is in its life: Inactive (cleared), Active (raised) or Acknowledged. The alarm
 * manager names the cleared state Set and the acknowledged one Ack. The value is carried in
 * alarm event messages as the digit after "St".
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
        Set = Inactive,
        Ack = Acknowledged
    }
}
