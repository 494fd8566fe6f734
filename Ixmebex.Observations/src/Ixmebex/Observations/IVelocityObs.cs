/*
 * Velocity on the grid, readable as a VelocityXYZ vector or as X, Y and Z, with a settable
 * validity flag for each axis.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface to expose all parameters of a velocity using on a grid positioning system
    /// </summary>
    public interface IVelocityObs : IDataItem
    {
        /// <summary>
        /// Velocities fields
        /// </summary>
        VelocityXYZ Vector { get; set; }
        double X { get; set; }
        double Y { get; set; }
        double Z { get; set; }
        /// <summary>
        /// Read-only, unlike the per-axis flags.
        /// </summary>
        bool Valid { get; }
        bool XValid { get; set; }
        bool YValid { get; set; }
        bool ZValid { get; set; }
    }
}
