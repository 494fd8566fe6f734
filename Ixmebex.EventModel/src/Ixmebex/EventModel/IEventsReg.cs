/*
 * Lets a service be handed the event manager and register its event definitions with it.
 */
namespace Ixmebex.EventModel
{
    public interface IEventsReg
    {
        bool RegisterWithEventMgr();

        IEventManager EventMgrInterface { set; }
    }
}
