/*
 * A three-component position and the validity flag of each component, so a position can be read,
 * set or copied together with its flags; PositionXYZ implements it.
 */
namespace Ixmebex.Generic.DataTypes.Primitives
{
    public interface IPositionXYZ
    {
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        bool XValid { get; set; }
        bool YValid { get; set; }
        bool ZValid { get; set; }
    }
}
