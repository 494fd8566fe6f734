/*
 * Names the filter whose position estimates are a beacon's final (settled) position, as the
 * calibration export reads them back from the logger. Its value is that filter's UID value (the
 * sprint filter's), so a grid position's FilterUID.Value can be compared with it directly.
 */
namespace Ixmebex.Observations
{
    public enum eFilterPosition : long
    {
        Final = 4
    }
}
