/*
 * Pairs a data item with the CommonTime a logger should record it against. Both values are
 * read-only.
 */
using Ixmebex.Helpers;

namespace Ixmebex.Observations
{
    /// <summary>
    /// This interface is to hold additional items taht loggers can record in additon to the standard Data Types (usually common to all the filters)
    /// </summary>
    public interface ILoggerDataItem
    {
        IDataItem DataItem
        {
            get;
        }

        CommonTime CommonTime
        {
            get;
        }
    }
}
