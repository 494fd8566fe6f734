/*
 * The event manager as components see it: register the component's event definitions, then raise
 * events by number with their parameters, or raise ready-made events singly or in a batch.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;

namespace Ixmebex.EventModel
{
    public interface IEventManager
    {
        void Register(DataObjectUID ComponentUID, string ComponentName, string sAbbrevName, string sEventResourceFile);

        void RaiseEvent(PhysicalObjectUID SrcUID, ReferenceFrameUID ParentUID, AssociationUID AssocUID, DataObjectUID ComponentUID, int EventID, List<String> Params);

        void RaiseEvent(Event aEvent);

        void RaiseEvent(List<Event> EventList);
    }
}
