/*
 * The tracker's geodesy: UTM (transverse Mercator, scale 0.9996, false easting 500 km, false
 * northing 10 000 km south of the equator) on the WGS84 ellipsoid, worked with Krüger's series.
 * Zones are named by number and latitude band letter ("31U"); bands N and above are northern.
 * It keeps the current zone, the grid convergence (degrees, grid north east of true north is
 * positive) and the heading mode, and tells subscribers whenever the zone or convergence changes.
 */
using System;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;

namespace Ixmebex.Geodesy
{
    [Serializable]
    public class GeodesyManager : EverlastingMarshalByRefObject, IGeodesyManager
    {
        private const double kSemiMajorAxis = 6378137.0;
        private const double kFlattening = 1.0 / 298.257223563;
        private const double kScale = 0.9996;
        private const double kFalseEasting = 500000.0;
        private const double kFalseNorthingSouth = 10000000.0;
        private const string kBandLetters = "CDEFGHJKLMNPQRSTUVWXX";

        private static readonly double n = kFlattening / (2.0 - kFlattening);
        private static readonly double A = kSemiMajorAxis / (1.0 + n) * (1.0 + n * n / 4.0 + n * n * n * n / 64.0);
        private static readonly double[] alpha = { n / 2.0 - 2.0 * n * n / 3.0 + 5.0 * n * n * n / 16.0, 13.0 * n * n / 48.0 - 3.0 * n * n * n / 5.0, 61.0 * n * n * n / 240.0 };
        private static readonly double[] beta = { n / 2.0 - 2.0 * n * n / 3.0 + 37.0 * n * n * n / 96.0, n * n / 48.0 + n * n * n / 15.0, 17.0 * n * n * n / 480.0 };
        private static readonly double[] delta = { 2.0 * n - 2.0 * n * n / 3.0 - 2.0 * n * n * n, 7.0 * n * n / 3.0 - 8.0 * n * n * n / 5.0, 56.0 * n * n * n / 15.0 };
        private static readonly double e2n = 2.0 * Math.Sqrt(n) / (1.0 + n);

        private string m_sCurrentUTMZone;
        private double m_dConvergence = double.NaN;
        private HeadingType m_HeadingMode = HeadingType.True;
        private readonly SuperDelegate m_ZoneAndConvergenceDelegate = new SuperDelegate("ZoneAndConvergenceDelegate");

        /// <summary>
        /// Built by the tracker, which passes itself; the conversions need nothing from it.
        /// </summary>
        public GeodesyManager(IEventAndAlarm tracker)
        {
        }

        public string CurrentUTMZone
        {
            get { return m_sCurrentUTMZone; }
            set { SetUTMZoneAndConvergence(value, m_dConvergence); }
        }

        public double Convergence
        {
            get { return m_dConvergence; }
            set { SetUTMZoneAndConvergence(m_sCurrentUTMZone, value); }
        }

        public HeadingType HeadingMode
        {
            get { return m_HeadingMode; }
            set { m_HeadingMode = value; }
        }

        public void SubscribeTo_ZoneAndConvergence(BaseSuperDelegate del)
        {
            m_ZoneAndConvergenceDelegate.SubscribeTo(del);
        }

        public void UnSubscribeTo_ZoneAndConvergence(BaseSuperDelegate del)
        {
            m_ZoneAndConvergenceDelegate.UnSubscribeTo(del);
        }

        /// <summary>
        /// Tells every subscriber the geodesy now in force, so tracker parts that joined late agree.
        /// </summary>
        public void SetTrackerGeodesy()
        {
            m_ZoneAndConvergenceDelegate.Fire(this, new ZoneAndConvergenceEventArgs(m_sCurrentUTMZone, m_dConvergence));
        }

        public void SetUTMZoneAndConvergence(string sUTMZone, double dConvergence)
        {
            bool bChanged = sUTMZone != m_sCurrentUTMZone || !dConvergence.Equals(m_dConvergence);
            m_sCurrentUTMZone = sUTMZone;
            m_dConvergence = dConvergence;
            if (bChanged)
            {
                SetTrackerGeodesy();
            }
        }

        /// <summary>
        /// Forgets the zone and convergence, so the next position fix chooses the zone again.
        /// </summary>
        public bool ResetZone()
        {
            SetUTMZoneAndConvergence(null, double.NaN);
            return true;
        }

        /// <summary>
        /// Zones match when their numbers and hemispheres match; the band letter may differ.
        /// </summary>
        public bool CompareZones(string sZone1, string sZone2)
        {
            int nZone1, nZone2;
            bool bNorth1, bNorth2;
            if (!ParseZone(sZone1, out nZone1, out bNorth1) || !ParseZone(sZone2, out nZone2, out bNorth2))
            {
                return false;
            }
            return nZone1 == nZone2 && bNorth1 == bNorth2;
        }

        public string GetUTMZone(ILatLongObs LatLongPosition)
        {
            return GetUTMZone(LatLongPosition.Latitude, LatLongPosition.Longitude);
        }

        public double CalculateConvergence(ILatLongObs LatLongPosition, string sUTMZone)
        {
            double dNorthing, dEasting, dConvergence;
            LatLongToUTM(LatLongPosition.Latitude, LatLongPosition.Longitude, sUTMZone, out dNorthing, out dEasting, out dConvergence);
            return dConvergence;
        }

        public bool ConvertLatLongToUTMUsingCurrentUTMZone(double dLatitude, double dLongitude, out double Northings, out double Eastings)
        {
            double dConvergence;
            return LatLongToUTM(dLatitude, dLongitude, m_sCurrentUTMZone, out Northings, out Eastings, out dConvergence);
        }

        public void ConvertLatLongToUTM(double dLatitude, double dLongitude, out double Northings, out double Eastings, string sUTMZone)
        {
            double dConvergence;
            LatLongToUTM(dLatitude, dLongitude, sUTMZone, out Northings, out Eastings, out dConvergence);
            SetUTMZoneAndConvergence(sUTMZone, dConvergence);
        }

        public bool ConvertUTMtoLatLongUsingCurrentUTMZone(double Northings, double Eastings, out double dLatitude, out double dLongitude)
        {
            double dConvergence;
            return UTMToLatLong(Northings, Eastings, m_sCurrentUTMZone, out dLatitude, out dLongitude, out dConvergence);
        }

        public void ConvertUTMtoLatLong(double Northings, double Eastings, string sUTMZone, out double dLatitude, out double dLongitude)
        {
            double dConvergence;
            UTMToLatLong(Northings, Eastings, sUTMZone, out dLatitude, out dLongitude, out dConvergence);
            SetUTMZoneAndConvergence(sUTMZone, dConvergence);
        }

        public IGridPositionObs ConvertToTrackerGeodesy(ILatLongObs LatLongPosition, string sUTMZone)
        {
            double dConvergence = double.NaN;
            return ConvertToTrackerGeodesy(LatLongPosition, sUTMZone, ref dConvergence);
        }

        /// <summary>
        /// Projects a fix into the given zone, copying its source, time, validity and accuracy.
        /// </summary>
        public IGridPositionObs ConvertToTrackerGeodesy(ILatLongObs LatLongPosition, string sUTMZone, ref double dConvergence)
        {
            double dNorthing, dEasting;
            LatLongToUTM(LatLongPosition.Latitude, LatLongPosition.Longitude, sUTMZone, out dNorthing, out dEasting, out dConvergence);

            GridPositionObs gridPosition = new GridPositionObs();
            gridPosition.SourceUID = LatLongPosition.SourceUID;
            gridPosition.X = dEasting;
            gridPosition.Y = dNorthing;
            gridPosition.XValid = LatLongPosition.LatLongOnlyValid;
            gridPosition.YValid = LatLongPosition.LatLongOnlyValid;
            gridPosition.Z = LatLongPosition.Altitude;
            gridPosition.ZValid = LatLongPosition.AltitudeValid;
            gridPosition.HorizontalPositionSD = LatLongPosition.HorizontalPositionSD;
            gridPosition.VerticalPositionSD = LatLongPosition.VerticalPositionSD;
            gridPosition.TimeStamp = LatLongPosition.TimeStamp;
            gridPosition.UTMZone = sUTMZone;
            gridPosition.FilterUID = LatLongPosition.FilterUID;
            gridPosition.ParentUID = LatLongPosition.ParentUID;
            gridPosition.DepthAidingMode = LatLongPosition.DepthAidingMode;
            gridPosition.PositionAided = LatLongPosition.PositionAided;
            gridPosition.FixNumber = LatLongPosition.FixNumber;
            return gridPosition;
        }

        /// <summary>
        /// Turns a grid position back into latitude and longitude in the zone it carries.
        /// </summary>
        public ILatLongObs ConvertFromTrackerGeodesy(IGridPositionObs GridPosition)
        {
            if (string.IsNullOrEmpty(GridPosition.UTMZone))
            {
                throw new ApplicationException("Tried to ConvertFromTrackerGeodesy with unknown UTMZone");
            }

            double dLatitude, dLongitude, dConvergence;
            UTMToLatLong(GridPosition.Y, GridPosition.X, GridPosition.UTMZone, out dLatitude, out dLongitude, out dConvergence);

            LatLongObs latLongPosition = new LatLongObs();
            latLongPosition.SourceUID = GridPosition.SourceUID;
            latLongPosition.Latitude = dLatitude;
            latLongPosition.Longitude = dLongitude;
            bool bValid = GridPosition.XValid && GridPosition.YValid;
            latLongPosition.LatitudeValid = bValid;
            latLongPosition.LongitudeValid = bValid;
            latLongPosition.Altitude = GridPosition.Z;
            latLongPosition.AltitudeValid = GridPosition.ZValid;
            latLongPosition.HorizontalPositionSD = GridPosition.HorizontalPositionSD;
            latLongPosition.VerticalPositionSD = GridPosition.VerticalPositionSD;
            latLongPosition.TimeStamp = GridPosition.TimeStamp;
            latLongPosition.FilterUID = GridPosition.FilterUID;
            latLongPosition.ParentUID = GridPosition.ParentUID;
            latLongPosition.DepthAidingMode = GridPosition.DepthAidingMode;
            latLongPosition.FixNumber = GridPosition.FixNumber;
            latLongPosition.PositionAided = GridPosition.PositionAided;
            return latLongPosition;
        }

        /// <summary>
        /// The standard zone of a position, with the Norway (32V) and Svalbard (31X-37X) exceptions;
        /// null outside 80°S to 84°N, where UTM is not used.
        /// </summary>
        private static string GetUTMZone(double dLatitude, double dLongitude)
        {
            if (double.IsNaN(dLatitude) || double.IsNaN(dLongitude) || dLatitude < -80.0 || dLatitude > 84.0)
            {
                return null;
            }

            double dLong = dLongitude - 360.0 * Math.Floor((dLongitude + 180.0) / 360.0);
            int nZone = Math.Min(60, (int)Math.Floor((dLong + 180.0) / 6.0) + 1);
            char cBand = kBandLetters[(int)Math.Floor((dLatitude + 80.0) / 8.0)];

            if (cBand == 'V' && nZone == 31 && dLong >= 3.0)
            {
                nZone = 32;
            }
            else if (cBand == 'X' && dLong >= 0.0 && dLong < 42.0)
            {
                nZone = dLong < 9.0 ? 31 : dLong < 21.0 ? 33 : dLong < 33.0 ? 35 : 37;
            }
            return nZone.ToString() + cBand;
        }

        private static bool ParseZone(string sZone, out int nZone, out bool bNorth)
        {
            nZone = 0;
            bNorth = true;
            if (string.IsNullOrEmpty(sZone) || sZone.Length < 2)
            {
                return false;
            }
            char cBand = char.ToUpperInvariant(sZone[sZone.Length - 1]);
            bNorth = cBand >= 'N';
            return char.IsLetter(cBand) && int.TryParse(sZone.Substring(0, sZone.Length - 1), out nZone) && nZone >= 1 && nZone <= 60;
        }

        private static double CentralMeridianRadians(int nZone)
        {
            return (nZone * 6.0 - 183.0) * Math.PI / 180.0;
        }

        private static bool LatLongToUTM(double dLatitude, double dLongitude, string sUTMZone, out double dNorthing, out double dEasting, out double dConvergence)
        {
            dNorthing = dEasting = dConvergence = double.NaN;
            int nZone;
            bool bNorth;
            if (!ParseZone(sUTMZone, out nZone, out bNorth) || double.IsNaN(dLatitude) || double.IsNaN(dLongitude))
            {
                return false;
            }

            double phi = dLatitude * Math.PI / 180.0;
            double dLambda = dLongitude * Math.PI / 180.0 - CentralMeridianRadians(nZone);
            dLambda = Math.Atan2(Math.Sin(dLambda), Math.Cos(dLambda));

            double sinPhi = Math.Sin(phi);
            double t = Math.Sinh(Atanh(sinPhi) - e2n * Atanh(e2n * sinPhi));
            double xiP = Math.Atan2(t, Math.Cos(dLambda));
            double etaP = Atanh(Math.Sin(dLambda) / Math.Sqrt(1.0 + t * t));

            double xi = xiP, eta = etaP, sigma = 1.0, tau = 0.0;
            for (int j = 1; j <= 3; j++)
            {
                double a = alpha[j - 1];
                xi += a * Math.Sin(2 * j * xiP) * Math.Cosh(2 * j * etaP);
                eta += a * Math.Cos(2 * j * xiP) * Math.Sinh(2 * j * etaP);
                sigma += 2 * j * a * Math.Cos(2 * j * xiP) * Math.Cosh(2 * j * etaP);
                tau += 2 * j * a * Math.Sin(2 * j * xiP) * Math.Sinh(2 * j * etaP);
            }

            dEasting = kFalseEasting + kScale * A * eta;
            dNorthing = (bNorth ? 0.0 : kFalseNorthingSouth) + kScale * A * xi;
            double tanL = Math.Tan(dLambda);
            double root = Math.Sqrt(1.0 + t * t);
            dConvergence = Math.Atan((tau * root + sigma * t * tanL) / (sigma * root - tau * t * tanL)) * 180.0 / Math.PI;
            return true;
        }

        private static bool UTMToLatLong(double dNorthing, double dEasting, string sUTMZone, out double dLatitude, out double dLongitude, out double dConvergence)
        {
            dLatitude = dLongitude = dConvergence = double.NaN;
            int nZone;
            bool bNorth;
            if (!ParseZone(sUTMZone, out nZone, out bNorth) || double.IsNaN(dNorthing) || double.IsNaN(dEasting))
            {
                return false;
            }

            double xi = (dNorthing - (bNorth ? 0.0 : kFalseNorthingSouth)) / (kScale * A);
            double eta = (dEasting - kFalseEasting) / (kScale * A);
            double xiP = xi, etaP = eta;
            for (int j = 1; j <= 3; j++)
            {
                xiP -= beta[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
                etaP -= beta[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
            }

            double chi = Math.Asin(Math.Sin(xiP) / Math.Cosh(etaP));
            double phi = chi;
            for (int j = 1; j <= 3; j++)
            {
                phi += delta[j - 1] * Math.Sin(2 * j * chi);
            }
            double lambda = CentralMeridianRadians(nZone) + Math.Atan2(Math.Sinh(etaP), Math.Cos(xiP));

            dLatitude = phi * 180.0 / Math.PI;
            dLongitude = Math.Atan2(Math.Sin(lambda), Math.Cos(lambda)) * 180.0 / Math.PI;
            double dNorthingCheck, dEastingCheck;
            LatLongToUTM(dLatitude, dLongitude, sUTMZone, out dNorthingCheck, out dEastingCheck, out dConvergence);
            return true;
        }

        private static double Atanh(double x)
        {
            return 0.5 * Math.Log((1.0 + x) / (1.0 - x));
        }
    }
}
