/*
 * A grid position in metres with horizontal and vertical standard deviations, UTM zone, depth
 * aiding mode and an aiding flag. Tag is typed object, so callers can attach anything and must
 * cast it back when reading.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface to expose all parameters of a position using on a grid positioning system
    /// </summary>
    public interface IGridPositionObs : IPositionObs
    {
        /// <summary>
        /// Terrain corrected coordinate metres
        /// </summary>
        PositionXYZ Vector { get; set; }
        /// <summary>
        /// The same coordinates are reachable through both Vector and X, Y, Z.
        /// </summary>
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        /// <summary>
        /// Read-only, unlike the per-axis flags that follow.
        /// </summary>
        bool Valid { get; }
        bool XValid { get; set; }
        bool YValid { get; set; }
        bool ZValid { get; set; }

        /// <summary>
        /// Standard deviation of horizontal position, metres
        /// </summary>
        double HorizontalPositionSD { get; set; }

        /// <summary>
        /// Standard deviation of vertical position, metres
        /// </summary>
        double VerticalPositionSD { get; set; }

        /// <summary>
        /// Utm Zone (where applicable)
        /// </summary>
        string UTMZone { get; set; }
        
        /// <summary>
        /// UserTag Property.
        /// </summary>
        object Tag { get; set; }

        /// <summary>
        /// Depth aiding mode applied to this position
        /// </summary>
        DepthAidingModes DepthAidingMode { get; set; }

        /// <summary>
        /// Whether this position was aided
        /// </summary>
        bool PositionAided { get; set; }

    }
}
