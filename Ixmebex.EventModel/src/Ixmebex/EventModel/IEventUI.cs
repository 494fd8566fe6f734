/*
 * The event manager as screens see it: read logged events and their count (blocking), and
 * subscribe to live events by kind or to those meant for the mini viewer.
 */
using System.Collections.Generic;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.EventModel
{
    public interface IEventUI
    {
        List<ILoggerDataItem> GetEvents(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits limits);

        int GetEventsCount(List<PhysicalObjectUID> Sources, List<ReferenceFrameUID> Parents, List<AssociationUID> Associations, IReadDataLimits limits);

        void SubscribeTo_RxEvents(List<eEventType> types, BaseSuperDelegate handler);

        void UnSubscribeTo_RxEvents(List<eEventType> types, BaseSuperDelegate handler);

        void SubscribeTo_MiniViewEvents(BaseSuperDelegate handler);

        void UnSubscribeTo_MiniViewEvents(BaseSuperDelegate handler);
    }
}
