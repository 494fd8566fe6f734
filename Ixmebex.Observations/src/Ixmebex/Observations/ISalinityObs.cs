namespace Ixmebex.Observations
{
    /// <summary>
    /// The Salinity Interface Description Class
    /// </summary>
    public interface ISalinityObs : IDataItem
    {
        /// <summary>
        /// Salinity in PSU
        /// </summary>
        double Salinity { get; set; }

        /// <summary>
        /// if the Observation is valid.
        /// </summary>
        bool Valid { get; set; }
    }
}
