using System;


namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface to expose information about a position relative to a certain
    /// datum from a GPS receiver
    /// </summary>
    public interface IGPSLatLongObs : ILatLongObs
    {
        /// <summary>
        /// GPS position calculation mode (FixQuality)
        /// </summary>
        GPSFixQuality Quality { get; set; }

        /// <summary>
        /// Horizontal dilution of position (dimensionless)
        /// </summary>
        double HDOP { get; set; }

        /// <summary>
        /// Geoidal separation of the downrange vertical datum (metres)
        /// </summary>
        double GeoidalSeparation { get; set; }

        /// <summary>
        /// Number of satellites used to calculate the position
        /// </summary>
        ushort Satellites { get; set; }

        /// <summary>
        /// UTC time
        /// </summary>
        DateTime UTCTime { get; set; }

        /// <summary>
        /// Age of corrections in seconds
        /// </summary>
        double Age { get; set; }

        /// <summary>
        /// DGPS station id, 3 digit number
        /// </summary>
        int StationID { get; set; }

        /// <summary>
        /// True if position valid (based on underlying ILatLongObs and GPSFixQuality
        /// </summary>
        bool GPSValid { get; }

    }
}
