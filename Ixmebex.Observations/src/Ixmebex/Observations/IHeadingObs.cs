/*
 * Heading in radians with its standard deviation and north reference.
 */
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    ///   Heading Interface 
    /// </summary>
    public interface IHeadingObs : IDataItem
    {
        /// <summary>
        ///  Heading in radians
        /// </summary>
        double Heading { get; set; }

        /// <summary>
        /// HeadingValid is settable, while Valid below is read-only.
        /// </summary>
        bool HeadingValid { get; set; }

        bool Valid { get; }

        /// <summary>
        /// Says which north the heading is measured from.
        /// </summary>
        HeadingType HeadingType { get; set; }

        /// <summary>
        /// Standard deviation of heading, radians
        /// </summary>
        double HeadingSD { get; set; }

    }
}
