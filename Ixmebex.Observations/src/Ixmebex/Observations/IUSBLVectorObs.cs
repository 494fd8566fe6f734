/*
 * USBL direction as Jx, Jy and Jz components, with frequency, quality sum, good sample count and
 * direction standard deviation.
 */
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;

namespace Ixmebex.Observations
{
    /// <summary>
    /// This defines a common way to define a USBL Vector (angles) in different quadrants of the hemisphere 
    /// As this does not include range, there is currently no way to derive RPY Vectors from this object - you need a beacon-like object (IUSBLBeaconObs)
    /// </summary>
    public interface IUSBLVectorObs : IDataItem
    {
        /// <summary>
        /// The components are reachable both as one ValidDoubleVector and as separate doubles.
        /// </summary>
        ValidDoubleVector JxJyJz { get; set; }

        double Jx { get; set; }

        double Jy { get; set; }

        double Jz { get; set; }

        /// <summary>
        /// One flag covers the horizontal pair, so Jx and Jy are valid or invalid together, while
        /// Jz has its own flag.
        /// </summary>
        bool JxJyValid { get; set; }

        bool JzValid { get; set; }

        ///<summary>
        /// USBL transmission frequency in Hz.
        ///</summary>
        double FrequencyHz { get; set; }

        ///<summary>
        ///Quality factor Sum of the lobes.
        ///Used to filter out under water noise to discount results.
        ///</summary>
        double QJSum { get; set; }

        ///<summary>
        ///The number of samples processed by the USBL detect algorythm to determine 
        ///the result. Higher numbers to imply a reliable result.
        ///</summary>
        int GoodSamples { get; set; }

        ///<summary>
        ///Standard Deviation
        ///</summary>
        double DirectionSD { get; set; }
    }
}
