/*
 * How serious an alarm is. Critical alarms count as critical in the manager status, Error as
 * high and Warning as low; High and Low name those two levels. Default asks the alarm manager
 * to take the severity from the component's alarm definition (its DefaultSeverity element, read
 * by name). The value is carried in alarm event messages as the digit after "Sv".
 */
using System;

namespace Ixmebex.AlarmModel
{
    [Serializable]
    public enum eSeverity
    {
        Default = 0,
        INFO = 1,
        Warning = 2,
        Error = 3,
        Critical = 4,
        Low = Warning,
        High = Error
    }
}
