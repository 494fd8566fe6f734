namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// Option values describing the depth status.
    /// </summary>
	public enum DifferentialDepthStatus
    {
        /// <summary>
        /// Depth status is unknown.
        /// </summary>
        Unknown,
		/// <summary>
		/// This value indictaes that the depth status is correct.
		/// </summary>
        Inside,
		/// <summary>
		/// This value indictaes that the depth status is incorrect.
		/// </summary>
        Outside,
        eDifferentialDepthNoStatus = Unknown,
        eDifferentialDepthWarning = Inside,
        eDifferentialDepthError = Outside
    }
}
