/*
 * A time window (From, To) with a use flag and a free text, e.g. one leg of a calibration.
 */
using Ixmebex.Helpers;

namespace Ixmebex.NLogger.Helper
{
    public interface IFromToDateTime
    {
        bool Use { get; set; }

        CommonTime From { get; set; }

        CommonTime To { get; set; }

        string Info { get; set; }
    }
}
