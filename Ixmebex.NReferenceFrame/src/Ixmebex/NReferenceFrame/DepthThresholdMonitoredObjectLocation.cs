namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// A location inferred from position.
    /// </summary>
    public enum DepthThresholdMonitoredObjectLocation
    {
        /// <summary>
        /// Location undetermined.
        /// </summary>
        Unknown,
        /// <summary>
        /// Deeper than some reference depth.
        /// </summary>
        Below,
        /// <summary>
        /// More shallow than some reference depth.
        /// </summary>
        Above,
    }
}
