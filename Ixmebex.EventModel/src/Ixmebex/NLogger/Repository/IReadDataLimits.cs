/*
 * Lists the read limits as settable properties so the read methods accept any implementation;
 * ReadDataLimits is the shown one, and none of these members checks its range.
 */
using Ixmebex.EventModel;
using Ixmebex.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;

namespace Ixmebex.NLogger.Repository
{
    public interface IReadDataLimits
    {
        int Query { get; set; }
        CommonTime From { get; set; }
        CommonTime To { get; set; }
        eDirection Direction { get; set; }
        Int32 TopN { get; set; }
        Int32 OrderOfDecimation { get; set; }
        Int64 TotalRecordCount { get; set; }
        List<eEventType> EventTypes { get; set; }
        String Like { get; set; }
        int Index { get; set; }
        DataObjectUID InstanceUID { get; set; }
        /// <summary>
        /// Holds the log type (data log or event log), not a data item kind.
        /// </summary>
        eLogType eType { get; set; }
        List<String> Fields { get; set; }
        Boolean IncludePreviousRecord { get; set; }
        Boolean IncludePostRecord { get; set; }
        eDataTypeRetrieval DataTypeRetrieval { get; set; }
        Int64 EstimateFilterUID { get; set; }
        String SchemaVersion { get; set; }
    }
}
