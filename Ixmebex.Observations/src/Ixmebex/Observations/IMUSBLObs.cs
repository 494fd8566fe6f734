namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface to expose information about a USBL positioning obsevation
    /// </summary>
    public interface IMUSBLObs : IDataItem
    {
        /// <summary>
        /// Beacon Address
        /// </summary>
        ushort BeaconAddr { get; set; }

        /// <summary>
        /// Reject Acoustic
        /// </summary>
        bool RejectAcoustic { get; set; }

        /// <summary>
        /// Reject Code
        /// </summary>
        ushort RejectCode { get; set; }
    }
}
