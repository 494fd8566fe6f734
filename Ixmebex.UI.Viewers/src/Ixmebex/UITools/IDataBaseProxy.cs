/*
 * Defines the contract a viewer uses to set an event-type and text filter, count the matching
 * events, fetch them in pages, and clear cached results.
 */
using System.Collections.Generic;
using Ixmebex.EventModel;
using Ixmebex.Observations;

namespace Ixmebex.UITools
{
    public interface IDataBaseProxy
    {
        void SetCurrentQuery(List<eEventType> eventTypes, string sLike);
        void GetCurrentQuery(out List<eEventType> eventTypes, out string sLike);
        int GetEventCountForCurrentQuery();
        List<ILoggerDataItem> GetEventsForCurrentQuery(int pageBase, int pageSize);
        void ClearCachedEvents();
    }
}
