/*
 * Defines enumerations for the log replay mode, the filter identity and the real or imaginary
 * part, each tagged with Description attribute text.
 */
using System.ComponentModel;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Preferences for replaying log data.
    /// Defines whether the code retrieves the full dataset or a time slice or a multi-dimensional decimation.
    /// </summary>
    public enum eDataRetrievalMethod
    {
        Full,                   // Retrieve Full Set Between Limits
        TimeSliced,             // Retrieve Only a Time Slice
        TimeInterleaved,        // Retrieve Evenly Time Measurementd Data across Observed Time
        Buffered,               // Retrieve Full Set, handed over in batches of the buffer size
        FromStorage,            // Retrieve from the stored records only
        Cooked = Buffered       // The Casius export's name for a buffered read
    }

    /// <summary>
    /// Filter Identifier
    /// </summary>
    public enum eFilterID
    {
        /// <summary>
        /// Zero, the default, is no tracking filter: the raw USBL fix (a NULL FilterUID in the log).
        /// </summary>
        eUSBL = 0,
        [Description("L")] LeastSquares = 1,
        [Description("K")] Kalman = 2,
        [Description("I")] INSPassthrough = 3,
        [Description("S")] SprintFilter = 4,
    }

    /// <summary>
    /// The byte backing type keeps each value to one byte.
    /// </summary>
    public enum QuadType : byte
    {
        [Description("Real")]
        Real = 0,

        [Description("Imaginary")]
        Imaginary = 1
    }
}
