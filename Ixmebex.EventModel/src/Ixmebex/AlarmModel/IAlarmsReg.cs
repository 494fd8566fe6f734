/*
 * Lets a service register with the alarm manager and be handed its client-component interface.
 */
namespace Ixmebex.AlarmModel
{
    public interface IAlarmsReg
    {
        // Method for a Service to register with the Alarm Manager
        bool RegisterWithAlarmMgr();

        IAlarmManagerClientComponent AlarmMgrClientInterface { set;  }
    }

} //Ixmebex.AlarmModel
