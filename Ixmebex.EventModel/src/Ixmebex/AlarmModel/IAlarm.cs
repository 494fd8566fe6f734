/*
 * One alarm: a data item with its type number, severity, originating frame, category, texts and
 * state, plus the history of its state changes (newest hundred).
 */
using System.Collections.Generic;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.AlarmModel
{
    public interface IAlarm : IDataItem
    {
        int AlarmTypeID { get; set; }
        eSeverity Severity { get; set; }
        ReferenceFrameUID Originator { get; set; }
        DataObjectUID Category { get; set; }
        string Summary { get; set; }
        string Description { get; set; }
        string URL { get; set; }
        eState State { get; set; }
        PCInstrumentTime TimeStampLastChange { get; }
        List<IDataItem> AlarmStateChanges { get; set; }

        bool SetAlarmState(eState state);
        void AddAlarmStateChange(IDataItem asc);
        List<IDataItem> GetAlarmStateChanges();
    }
}
