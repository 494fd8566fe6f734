/*
 * Three-axis acceleration, readable as components or as one AccelerationXYZ vector, with a
 * settable validity flag per axis.
 */
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Observations
{    
    ///<summary>
    ///Acceleration data base class
    ///</summary>
    public interface IAccelerationObs : IDataItem
    {
        double X { get; set; }

        double Y { get; set; }

        double Z { get; set; }

        AccelerationXYZ Vector { get; set; }

        /// <summary>
        /// Read-only, so validity is set through the per-axis flags.
        /// </summary>
        bool Valid { get; }

        bool XValid { get; set; }

        bool YValid { get; set; }

        bool ZValid { get; set; }
    }
}
