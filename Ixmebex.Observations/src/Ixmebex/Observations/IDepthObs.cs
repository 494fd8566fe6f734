/*
 * Depth in metres with its standard deviation and a settable validity flag.
 */
namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface for holding depth information
    /// </summary>
    public interface IDepthObs : IDataItem
    {
        /// <summary>
        /// Depth in metres
        /// </summary>
        double Depth { get; set; }
        /// <summary>
        /// Unlike several other observations, Valid here is settable rather than read-only.
        /// </summary>
        bool Valid { get; set; }
        /// <summary>
        /// Depth standard deviation in metres
        /// </summary>
        double SD { get; set; }
    }
}
