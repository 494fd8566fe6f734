/*
 * Whether an angle box holds a latitude (north or south of the equator, up to 90 degrees) or a
 * longitude (east or west of Greenwich, up to 180 degrees).
 */
namespace Ixmebex.UIControls
{
    public enum LatLongDirection
    {
        NorthSouth,
        EastWest
    }
}
