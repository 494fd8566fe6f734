/*
 * Reads one comma-separated event log line into a severity, a description and a UTC time, and
 * orders events by that severity. Parse fills the public fields of an existing EventData and
 * reports success, so callers create the object, call Parse and keep it only on true. The sorter
 * then groups parsed events by type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixmebex.UIControls
{
    public class EventData
    {
        // The general data format written to the event log is:
        //ObservationUID[0],SourceComponentUID[1], SourceComponentUIDType[2], ParentObservationUID[3], ParentObservationUIDType[4], AssociateSystemObservationUID[5], HighPrecisionSystemTime[Qpc][6],PTP[7], EventType[8], Description[9]

        // The indexes for the def data
        public enum EventDataField
        {
            /// <summary>
            /// Values match column positions in a split line, so ObsUID is 0 and Description is 9;
            /// a line needs at least ten fields.
            /// </summary>
            ObsUID,
            SrcUID,
            SrcUIDType,
            ParentUID, 
            ParentUIDType,
            AssocUID,
            QPCTime,
            PTPTime,
            EventType,
            Description,
        }

        // Matches the TRxN System Logger values
        public enum EventType
        {
            DebugTrace,
            SystemInformation,
            AcousticInformation,
            SystemWarning,
            SystemAlarm,
            UserTransaction
        }

        /// <summary>
        /// Written as out arguments during parsing, so a failed Parse can still leave Type and
        /// PTPTime changed, while Description changes only on success.
        /// </summary>
        public EventType Type;
        public string Description; 
        public DateTime PTPTime;


        public EventData()
        {
        }

        public bool Parse(string eventLogLine)
        {
            bool success = false;

            try
            {
                // Split the string on comma
                string[] data = eventLogLine.Split(new string[] { "," }, (int)EventDataField.Description + 1, StringSplitOptions.None);

                // A null line or one with fewer than ten fields throws here and ends in the catch,
                // so Parse returns false instead of throwing.
                string typeStr      = data[(int)EventDataField.EventType];
                string descStr      = data[(int)EventDataField.Description];
                string timeStr      = data[(int)EventDataField.PTPTime];
                string qtpTimeStr   = data[(int)EventDataField.QPCTime];

                // Parse the event type and the time
                if(Enum.TryParse(typeStr, out Type) && DateTime.TryParse(timeStr, out PTPTime))
                {
                    // Save the time as UTC
                    PTPTime         = PTPTime.ToUniversalTime(); // each run could be on a different machine with a different time zone
                    Description     = descStr;
                    success         = true;
                }
            }
            catch
            {
                success = false;
            }

            return success;
        }
    }

    public class EventDataSorter : IComparer<EventData>
    {
        public int Compare(EventData nx, EventData ny)
        {
            // Since the event file is sent in real time from differnt sources, we will sort based on severity.

            // This is the 'least' comparison
            if (nx.Type < ny.Type) return -1;
            // Ascending enum order puts DebugTrace first and UserTransaction last; equal types
            // compare as 0, so a sort can reorder events of the same type.
            if (nx.Type > ny.Type) return 1;
            
            return 0;
        }
    }
}
