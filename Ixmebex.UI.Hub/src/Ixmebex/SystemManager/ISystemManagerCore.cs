/*
 * The system manager core as the screens and the subscription hub reach it: the job file manager,
 * the details of the job in use, and the one alarm manager and one event manager of the running
 * system, each handed out through the interface the caller needs (raise and clear, watch and
 * acknowledge, history, event queries and subscriptions).
 */
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;

namespace Ixmebex.SystemManager
{
    public interface ISystemManagerCore
    {
        IJobFileManager GetJobFileManager();

        IJobFileDetails GetJobDetails();

        IEventUI GetEventManagerUI();

        IAlarmManager GetAlarmManager();

        IAlarmManagerClientUI GetAlarmManagerUI();

        IAlarmManagerHistory GetAlarmManagerHistory();
    }
}
