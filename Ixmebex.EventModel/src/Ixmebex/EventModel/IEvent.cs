/*
 * One logged event: a data item with its event kind, its message and the component's event
 * number (-1 when it has none). Screens read events back from the logger through this contract.
 */
using Ixmebex.Observations;

namespace Ixmebex.EventModel
{
    public interface IEvent : IDataItem
    {
        eEventType EventType { get; set; }
        string Message { get; set; }
        int EventID { get; set; }
    }
}
