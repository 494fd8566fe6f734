/*
 * Carries a new pressure-to-depth latitude, and the longitude when a GPS fix supplied both
 * (otherwise NaN), in decimal degrees.
 */
using System;

namespace Ixmebex.Environmental
{
    [Serializable]
    public class LatLongChangedEventArgs : EventArgs
    {
        public LatLongChangedEventArgs(double dLatitude)
            : this(dLatitude, double.NaN)
        {
        }

        public LatLongChangedEventArgs(double dLatitude, double dLongitude)
        {
            Latitude = dLatitude;
            Longitude = dLongitude;
        }

        public double Latitude { get; private set; }

        public double Longitude { get; private set; }
    }
}
