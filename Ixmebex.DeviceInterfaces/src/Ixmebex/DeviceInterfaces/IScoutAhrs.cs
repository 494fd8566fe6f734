namespace Ixmebex.DeviceInterfaces
{
    /// <summary>
    /// Represents the methods and properties of an AHRS device that is compatible with the 
    /// Ixmebex Scout.
    /// </summary>
    public interface IScoutAhrs
    {
        /// <summary>
        /// Determines whether the AHRS is in calibration mode or not. If true then the AHRS
        /// data from the serial channel is looped back to the DM via TCP.
        /// </summary>
        bool Calibrating { get; set; }
    }
}
