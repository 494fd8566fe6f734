/*
 * Earth-centred, earth-fixed geodesy on the WGS84 ellipsoid for the sprint filter: latitude,
 * longitude (degrees) and ellipsoidal height to ECEF metres and back, and the rotation that takes
 * a north-east-down vector at a given latitude and longitude into ECEF axes.
 */
using System;
using CenterSpace.NMath.Core;

namespace Ixmebex.Filters
{
    public static class GeodesyECEF
    {
        private const double A = 6378137.0;
        private const double F = 1.0 / 298.257223563;
        private const double E2 = F * (2.0 - F);
        private const double DegToRad = Math.PI / 180.0;

        public static DoubleVector TransformLatLongHeightToECEF(double latitude, double longitude, double height)
        {
            double lat = latitude * DegToRad;
            double lon = longitude * DegToRad;
            double sinLat = Math.Sin(lat);
            double n = A / Math.Sqrt(1.0 - E2 * sinLat * sinLat);
            double r = (n + height) * Math.Cos(lat);
            return new DoubleVector(new[] { r * Math.Cos(lon), r * Math.Sin(lon), (n * (1.0 - E2) + height) * sinLat });
        }

        public static DoubleVector TransformLatLongHeightToECEF(DoubleVector latLongHeight)
        {
            return TransformLatLongHeightToECEF(latLongHeight[0], latLongHeight[1], latLongHeight[2]);
        }

        /// <summary>
        /// Latitude is found by fixed-point iteration on the prime-vertical radius, which converges
        /// to well below a micrometre within a few steps for points near the earth's surface.
        /// </summary>
        public static DoubleVector TransformECEFToLatLongHeight(DoubleVector ecef)
        {
            double x = ecef[0], y = ecef[1], z = ecef[2];
            double p = Math.Sqrt(x * x + y * y);
            double lon = Math.Atan2(y, x);
            double lat = Math.Atan2(z, p * (1.0 - E2));
            double height = 0;
            for (int i = 0; i < 10; i++)
            {
                double sinLat = Math.Sin(lat);
                double n = A / Math.Sqrt(1.0 - E2 * sinLat * sinLat);
                double cosLat = Math.Cos(lat);
                height = Math.Abs(cosLat) > 1e-10 ? p / cosLat - n : Math.Abs(z) - n * (1.0 - E2);
                double next = Math.Atan2(z, p * (1.0 - E2 * n / (n + height)));
                if (Math.Abs(next - lat) < 1e-15)
                {
                    lat = next;
                    break;
                }
                lat = next;
            }
            return new DoubleVector(new[] { lat / DegToRad, lon / DegToRad, height });
        }

        /// <summary>
        /// Columns are the north, east and down unit vectors in ECEF, so the product with an NED
        /// vector gives the same vector in ECEF.
        /// </summary>
        public static DoubleMatrix GetTransformationNEDToECEF(double latitude, double longitude)
        {
            double lat = latitude * DegToRad;
            double lon = longitude * DegToRad;
            double sLat = Math.Sin(lat), cLat = Math.Cos(lat), sLon = Math.Sin(lon), cLon = Math.Cos(lon);
            DoubleMatrix m = new DoubleMatrix(3, 3);
            m[0, 0] = -sLat * cLon; m[0, 1] = -sLon; m[0, 2] = -cLat * cLon;
            m[1, 0] = -sLat * sLon; m[1, 1] = cLon;  m[1, 2] = -cLat * sLon;
            m[2, 0] = cLat;         m[2, 1] = 0;     m[2, 2] = -sLat;
            return m;
        }
    }
}
