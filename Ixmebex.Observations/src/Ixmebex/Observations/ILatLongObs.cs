/*
 * Geographic position with latitude, longitude and altitude, each with a settable validity flag.
 * It also carries horizontal and vertical standard deviations and depth-aiding details.
 */
namespace Ixmebex.Observations
{
    /// <summary>
    /// Base for both the GPS and the INS lat/long observations.
    /// </summary>
    public interface ILatLongObs : IPositionObs
    {
        double Latitude { get; set; }
        double Longitude { get; set; }
        double Altitude { get; set; }
        /// <summary>
        /// Valid and LatLongOnlyValid are read-only; validity is set through the three per-field
        /// flags.
        /// </summary>
        bool Valid { get; }
        bool LatLongOnlyValid { get; }
        
        bool LatitudeValid{get;set;}
        bool LongitudeValid{get; set;}
        bool AltitudeValid{get; set;}

        /// <summary>
        /// Standard deviation of horizontal position, metres
        /// </summary>
        double HorizontalPositionSD { get; set; }

        /// <summary>
        /// Standard deviation of vertical position, metres
        /// </summary>
        double VerticalPositionSD { get; set; }

        /// <summary>
        /// Depth aiding mode applied to this position
        /// </summary>
        DepthAidingModes DepthAidingMode { get; set; }

        /// <summary>
        /// Whether this position was aided
        /// </summary>
        bool PositionAided { get; set; }
    }
}
