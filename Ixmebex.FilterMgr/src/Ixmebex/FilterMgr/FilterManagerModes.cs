namespace Ixmebex.FilterMgr
{
    /// <summary>
    /// Supported Range gating modes
    /// </summary>
    public enum RangeGateMode : int
    {
        /// <summary>
        /// Use obs.Filter
        /// </summary>
        OBSFILTER = 0,

        /// <summary>
        /// Use simple first order tracker
        /// </summary>
        SIMPLE = 1,

        /// <summary>
        /// Use a Kalman filter to estimate position and velocity from acoustic ranges
        /// </summary>
        XYZKALMAN = 2,

        /// <summary>
        /// AUTO mode selects XYZKALMAN where possible, and SIMPLE when velocity not available
        /// </summary>
        AUTO = 3
    }

    /// <summary>
    /// Filter mode for tracking a transponder's position and/or velocity
    /// </summary>
    internal enum FilterMode : int
    {
        /// <summary>
        /// no filter for this transponder
        /// </summary>
        NO_FILTER = 0,

        /// <summary>
        /// The filter is used to track a transponder's position.
        /// </summary>
        WITHOUT_VELOCITY = 1,

        /// <summary>
        /// The filter is used to track a transponder's position and velocity.
        /// </summary>
        WITH_VELOCITY = 2
    };
}
