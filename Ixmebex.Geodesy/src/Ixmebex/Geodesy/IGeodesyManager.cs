/*
 * Declares the contract for converting between latitude/longitude and UTM northings/eastings,
 * either against a current zone kept by the implementer or against a zone passed in by the caller.
 * The current zone is read through CurrentUTMZone. Per the member summaries, the conversions that
 * take a zone also set the zone and convergence. Calls that use the current zone therefore depend
 * on a zone having been set first, either by those conversions or by SetUTMZoneAndConvergence.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;

// used for geodesy manager
namespace Ixmebex.Geodesy
{
    /// <summary>
    /// The zone argument sits in different places in the two explicit-zone conversions. It comes
    /// after the out parameters in ConvertLatLongToUTM and before them in ConvertUTMtoLatLong, so
    /// check argument order when calling either one.
    /// </summary>
    public interface IGeodesyManager
    {
        /// <summary>
        /// Sets geodesy on the tracker (through the tracker object)
        /// </summary>
        void SetTrackerGeodesy();

        /// <summary>
        /// Convert a latitude and longitude into Northings and Eastings based on the current zone
        /// </summary>
        /// <param name="dLatitude">the latitude</param>
        /// <param name="dLongitude">the longitude</param>
        /// <param name="Northings">the UTM Northings</param>
        /// <param name="Eastings">the UTM Eastings</param>
        bool ConvertLatLongToUTMUsingCurrentUTMZone(double dLatitude, double dLongitude, out double Northings, out double Eastings);

        /// <summary>
        /// Convert a latitude and longitude into Northings and Eastings, this sets the UTM Zone and convergence as well as X and Y
        /// </summary>
        /// <param name="dLatitude">the latitude</param>
        /// <param name="dLongitude">the longitude</param>
        /// <param name="Northings">the UTM Northings</param>
        /// <param name="Eastings">the UTM Eastings</param>
        void ConvertLatLongToUTM(double dLatitude, double dLongitude, out double Northings, out double Eastings, string sUTMZone);

        /// <summary>
        /// Convert UTM Northings and Eastings to a latitude and longitude, this depends on the current UTM Zone
        /// </summary>
        /// <param name="Northings">the UTM Northings</param>
        /// <param name="Eastings">the UTM Eastings</param>
        /// <param name="dLatitude">the latitude</param>
        /// <param name="dLongitude">the longitude</param>
        bool ConvertUTMtoLatLongUsingCurrentUTMZone(double Northings, double Eastings, out double dLatitude, out double dLongitude);

        /// <summary>
        /// Convert UTM Northings and Eastings to a latitude and longitude, this sets the UTM Zone and convergence as well as X and Y
        /// </summary>
        /// <param name="Northings">the UTM Northings</param>
        /// <param name="Eastings">the UTM Eastings</param>
        /// <param name="dLatitude">the latitude</param>
        /// <param name="dLongitude">the longitude</param>
        void ConvertUTMtoLatLong(double Northings, double Eastings, string sUTMZone, out double dLatitude, out double dLongitude);

        /// <summary>
        /// The current UTM Zone
        /// </summary>
        string CurrentUTMZone { get; set; }

        /// <summary>
        /// Returns whether two zone names count as the same zone. The matching rule is left to the
        /// implementer.
        /// </summary>
        bool CompareZones(string sZone1, string sZone2);

        /// <summary>
        /// Takes the same zone-and-convergence pair that ZoneAndConvergenceEventArgs carries.
        /// </summary>
        void SetUTMZoneAndConvergence(string sUTMZone, double dConvergence);

        /// <summary>
        /// Returns a bool so that callers can tell whether the current zone was actually reset.
        /// </summary>
        bool ResetZone();

        double Convergence { get; set; }

        HeadingType HeadingMode { get; set; }

        string GetUTMZone(ILatLongObs LatLongPosition);

        double CalculateConvergence(ILatLongObs LatLongPosition, string sUTMZone);

        IGridPositionObs ConvertToTrackerGeodesy(ILatLongObs LatLongPosition, string sUTMZone);

        IGridPositionObs ConvertToTrackerGeodesy(ILatLongObs LatLongPosition, string sUTMZone, ref double dConvergence);

        ILatLongObs ConvertFromTrackerGeodesy(IGridPositionObs GridPosition);

        void SubscribeTo_ZoneAndConvergence(BaseSuperDelegate del);

        void UnSubscribeTo_ZoneAndConvergence(BaseSuperDelegate del);


    }

}
