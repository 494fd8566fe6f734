using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface for handling pressure observations
    /// </summary>
    public interface IPressureObs : IDataItem
    {
        /// <summary>
        /// Pressure in dBar (1dBar = 1Bar = 100kPa = 0.1MPa)
        /// </summary>
        double Pressure { get; set; }

        /// <summary>
        /// Whether or not the Pressure field contains valid information
        /// </summary>
        bool Valid { get; set; }
    }
}
