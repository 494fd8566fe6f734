/*
 * The event manager as a component registering its event definitions sees it: the component's
 * UID, name, short name and event definition XML (EventIDResFile). The logger that stores the
 * events is set through it too.
 */
using Ixmebex.NLogger;
using Ixmebex.UID;

namespace Ixmebex.EventModel
{
    public interface IEventRaiser
    {
        ILogger LoggerInterface { get; set; }

        void Register(DataObjectUID ComponentUID, string ComponentName, string sAbbrevName, string sEventResourceFile);
    }
}
