/*
 * Counts of raised and of acknowledged alarms at critical, high and low severity.
 */
namespace Ixmebex.AlarmModel
{
    public interface IAlarmManagerStatus
    {
        int SetCritical { get; set; }
        int SetHigh { get; set; }
        int SetLow { get; set; }
        int AckCritical { get; set; }
        int AckHigh { get; set; }
        int AckLow { get; set; }
    }
}
