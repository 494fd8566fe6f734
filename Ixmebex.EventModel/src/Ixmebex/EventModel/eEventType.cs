/*
 * The kinds of event the event manager handles. Each kind has its own subscriber list and is
 * stored with the event. Component event definitions name the kind by its text in their Type
 * element. Informational, Debug and Error are the names some raisers use for information, trace
 * and alarm events; they are the same kinds. FilterResponsibilityChanged is a kind of its own: the
 * logger keeps it out of the event log file, and no subscriber list or viewer filter takes it.
 */
using System;

namespace Ixmebex.EventModel
{
    [Serializable]
    public enum eEventType
    {
        Unknown = -1,
        information = 0,
        warning = 1,
        alarm = 2,
        transaction = 3,
        trace = 4,
        acoustic = 5,
        FilterResponsibilityChanged = 6,
        Informational = information,
        Error = alarm,
        Debug = trace
    }
}
