namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Option values describing the temperature status.
    /// </summary>
    public enum DifferentialTemperatureStatus
    {
        /// <summary>
        /// Temperature status is unknown.
        /// </summary>
        Unknown,
        /// <summary>
        /// This value indictaes that the temperature status is correct.
        /// </summary>
        Inside,
        /// <summary>
        /// This value indictaes that the temperature status is incorrect.
        /// </summary>
        Outside,
        eDifferentialTemperatureNoStatus = Unknown,
        eDifferentialTemperatureWarning = Inside,
        eDifferentialTemperatureError = Outside
    }
}
