namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Option values describing the sound speed status.
    /// </summary>
    public enum DifferentialSoundSpeedStatus
    {
        /// <summary>
        /// Sound speed status is unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// This value indictaes that the sound speed status is correct.
        /// </summary>
        Inside,
        /// <summary>
        /// This value indictaes that the sound speed status is incorrect.
        /// </summary>
        Outside,
        eDifferentialSoundSpeedNoStatus = Unknown,
        eDifferentialSoundSpeedWarning = Inside,
        eDifferentialSoundSpeedError = Outside
    }
}
