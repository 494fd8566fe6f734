namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Option values describing the differential tilt status.
    /// </summary>
    public enum DifferentialTiltStatus
    {
        /// <summary>
        /// Tilt status is unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// This value indictaes that the tilt status is correct.
        /// </summary>
        Inside,
        /// <summary>
        /// This value indictaes that the tilt status is incorrect.
        /// </summary>
        Outside,
        eDifferentialTiltNoStatus = Unknown,
        eDifferentialTiltWarning = Inside,
        eDifferentialTiltError = Outside,
        Normal = Unknown
    }
}
