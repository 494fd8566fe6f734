/*
 * Extends a latitude/longitude position with INS attitude, navigation quality and velocity
 * sub-observations. It also carries an initialised flag, the position age and an integer integrity
 * value.
 */
using Ixmebex.UID;

namespace Ixmebex.Observations
{
    /// <summary>
    /// Interface to expose information about a position relative to a certain
    /// datum from a GPS receiver, complete with all atributes
    /// of a position
    /// </summary>
    public interface IINSLatLongObs : ILatLongObs
    {
        /// <summary>
        /// Each sub-observation is a full IDataItem with its own time stamp.
        /// </summary>
        IPitchRollHeadingObs PitchRollHeading { get; set; }

        INavigationQualityObs NavigationQuality{get;set;}

        IVelocityObs Velocity{get;set;}

        bool Initialised{get;set;}

        /// <summary>
        /// Age of position, in seconds
        /// </summary>
        double Age{get;set;}

        int Integrity{get;set;}
    }
}
