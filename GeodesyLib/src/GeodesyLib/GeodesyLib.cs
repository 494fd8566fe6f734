/*
 * The geodesy library that the calibration tool, the scheduler and the filter tests call: the UTM
 * zone of a position and the transverse Mercator conversions between latitude/longitude (degrees) and UTM northing and
 * easting (metres) on the WGS84 ellipsoid, by Krüger's series to sixth order. Zones are written as number and
 * latitude band, e.g. "30U"; bands N to X are north of the equator. Norway and Svalbard zones
 * follow the standard exceptions.
 */
using System;

namespace GeodesyLib
{
    public static class GeodesyLib
    {
        private const string kBands = "CDEFGHJKLMNPQRSTUVWXX";
        private const double kA = 6378137.0, kF = 1.0 / 298.257223563, kK0 = 0.9996;
        private const double kFalseEasting = 500000.0, kFalseNorthingSouth = 10000000.0;

        private static readonly double n = kF / (2.0 - kF);
        private static readonly double e = Math.Sqrt(kF * (2.0 - kF));
        private static readonly double n2 = n * n, n3 = n2 * n, n4 = n3 * n, n5 = n4 * n, n6 = n5 * n;
        private static readonly double A = kA / (1.0 + n) * (1.0 + n2 / 4.0 + n4 / 64.0 + n6 / 256.0);
        private static readonly double[] alpha =
        {
            n / 2 - 2 * n2 / 3 + 5 * n3 / 16 + 41 * n4 / 180 - 127 * n5 / 288 + 7891 * n6 / 37800,
            13 * n2 / 48 - 3 * n3 / 5 + 557 * n4 / 1440 + 281 * n5 / 630 - 1983433 * n6 / 1935360,
            61 * n3 / 240 - 103 * n4 / 140 + 15061 * n5 / 26880 + 167603 * n6 / 181440,
            49561 * n4 / 161280 - 179 * n5 / 168 + 6601661 * n6 / 7257600,
            34729 * n5 / 80640 - 3418889 * n6 / 1995840,
            212378941 * n6 / 319334400
        };
        private static readonly double[] beta =
        {
            n / 2 - 2 * n2 / 3 + 37 * n3 / 96 - n4 / 360 - 81 * n5 / 512 + 96199 * n6 / 604800,
            n2 / 48 + n3 / 15 - 437 * n4 / 1440 + 46 * n5 / 105 - 1118711 * n6 / 3870720,
            17 * n3 / 480 - 37 * n4 / 840 - 209 * n5 / 4480 + 5569 * n6 / 90720,
            4397 * n4 / 161280 - 11 * n5 / 504 - 830251 * n6 / 7257600,
            4583 * n5 / 161280 - 108847 * n6 / 3991680,
            20648693 * n6 / 638668800
        };

        /// <summary>
        /// The zone of a position, e.g. "31U"; null outside 80°S to 84°N.
        /// </summary>
        public static string GetUTMZone(double dLatitude, double dLongitude)
        {
            if (double.IsNaN(dLatitude) || double.IsNaN(dLongitude) || dLatitude < -80.0 || dLatitude > 84.0)
                return null;

            double dLong = dLongitude - 360.0 * Math.Floor((dLongitude + 180.0) / 360.0);
            int nZone = Math.Min(60, (int)Math.Floor((dLong + 180.0) / 6.0) + 1);
            char cBand = kBands[(int)Math.Floor((dLatitude + 80.0) / 8.0)];
            if (cBand == 'V' && nZone == 31 && dLong >= 3.0)
                nZone = 32;
            else if (cBand == 'X' && dLong >= 0.0 && dLong < 42.0)
                nZone = dLong < 9.0 ? 31 : dLong < 21.0 ? 33 : dLong < 33.0 ? 35 : 37;
            return nZone.ToString() + cBand;
        }

        public static void ConvertLLtoUTM(Ellipsoids ellipsoid, double dLatitude, double dLongitude, out double dNorthing, out double dEasting, string sUTMZone)
        {
            dNorthing = dEasting = double.NaN;
            int nZone;
            bool bNorth;
            if (!ParseZone(sUTMZone, out nZone, out bNorth))
                return;

            double phi = dLatitude * Math.PI / 180.0;
            double dLambda = dLongitude * Math.PI / 180.0 - CentralMeridian(nZone);
            dLambda = Math.Atan2(Math.Sin(dLambda), Math.Cos(dLambda));
            double sinPhi = Math.Sin(phi);
            double t = Math.Sinh(Atanh(sinPhi) - e * Atanh(e * sinPhi));
            double xiP = Math.Atan2(t, Math.Cos(dLambda));
            double etaP = Atanh(Math.Sin(dLambda) / Math.Sqrt(1.0 + t * t));
            double xi = xiP, eta = etaP;
            for (int j = 1; j <= 6; j++)
            {
                xi += alpha[j - 1] * Math.Sin(2 * j * xiP) * Math.Cosh(2 * j * etaP);
                eta += alpha[j - 1] * Math.Cos(2 * j * xiP) * Math.Sinh(2 * j * etaP);
            }
            dEasting = kFalseEasting + kK0 * A * eta;
            dNorthing = (bNorth ? 0.0 : kFalseNorthingSouth) + kK0 * A * xi;
        }

        public static void ConvertUTMtoLL(Ellipsoids ellipsoid, double dNorthing, double dEasting, string sUTMZone, ref double dLatitude, ref double dLongitude)
        {
            int nZone;
            bool bNorth;
            if (!ParseZone(sUTMZone, out nZone, out bNorth))
            {
                dLatitude = dLongitude = double.NaN;
                return;
            }

            double xi = (dNorthing - (bNorth ? 0.0 : kFalseNorthingSouth)) / (kK0 * A);
            double eta = (dEasting - kFalseEasting) / (kK0 * A);
            double xiP = xi, etaP = eta;
            for (int j = 1; j <= 6; j++)
            {
                xiP -= beta[j - 1] * Math.Sin(2 * j * xi) * Math.Cosh(2 * j * eta);
                etaP -= beta[j - 1] * Math.Cos(2 * j * xi) * Math.Sinh(2 * j * eta);
            }
            // Conformal latitude to latitude by Newton's method on its tangent.
            double tauP = Math.Sin(xiP) / Math.Sqrt(Math.Sinh(etaP) * Math.Sinh(etaP) + Math.Cos(xiP) * Math.Cos(xiP));
            double tau = tauP;
            for (int i = 0; i < 10; i++)
            {
                double sigma = Math.Sinh(e * Atanh(e * tau / Math.Sqrt(1.0 + tau * tau)));
                double tauI = tau * Math.Sqrt(1.0 + sigma * sigma) - sigma * Math.Sqrt(1.0 + tau * tau);
                double dTau = (tauP - tauI) / Math.Sqrt(1.0 + tauI * tauI)
                    * (1.0 + (1.0 - e * e) * tau * tau) / ((1.0 - e * e) * Math.Sqrt(1.0 + tau * tau));
                tau += dTau;
                if (Math.Abs(dTau) < 1e-14)
                    break;
            }
            double phi = Math.Atan(tau);
            double lambda = CentralMeridian(nZone) + Math.Atan2(Math.Sinh(etaP), Math.Cos(xiP));

            dLatitude = phi * 180.0 / Math.PI;
            dLongitude = Math.Atan2(Math.Sin(lambda), Math.Cos(lambda)) * 180.0 / Math.PI;
        }

        private static bool ParseZone(string sZone, out int nZone, out bool bNorth)
        {
            nZone = 0;
            bNorth = true;
            if (string.IsNullOrEmpty(sZone) || sZone.Length < 2)
                return false;
            char cBand = char.ToUpperInvariant(sZone[sZone.Length - 1]);
            bNorth = cBand >= 'N';
            return char.IsLetter(cBand) && int.TryParse(sZone.Substring(0, sZone.Length - 1), out nZone) && nZone >= 1 && nZone <= 60;
        }

        private static double CentralMeridian(int nZone)
        {
            return (nZone * 6.0 - 183.0) * Math.PI / 180.0;
        }

        private static double Atanh(double x)
        {
            return 0.5 * Math.Log((1.0 + x) / (1.0 - x));
        }
    }
}
