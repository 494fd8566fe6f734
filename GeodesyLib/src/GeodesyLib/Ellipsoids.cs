/*
 * The ellipsoids of the geodesy library: only the WGS84 entry, at the number
 * (22) the callers cast to, is kept, since no caller names another.
 */
namespace GeodesyLib
{
    public enum Ellipsoids
    {
        WGS84 = 22
    }
}
