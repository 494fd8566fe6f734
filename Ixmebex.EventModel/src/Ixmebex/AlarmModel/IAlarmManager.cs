/*
 * Joins the client and history manager contracts and adds logger availability notices.
 */
namespace Ixmebex.AlarmModel
{
    // IAlarmManager
    public interface IAlarmManager : IAlarmManagerClientUI, IAlarmManagerClientComponent, IAlarmManagerHistory
    {
        void LoggerAvailable();
        void LoggerUnavailable();
    }

} // Ixmebex.AlarmModel
