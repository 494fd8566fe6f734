/*
 * A sprint test case built from a known truth. A subclass places the vessel (reference point,
 * straight-line velocity), its GPS antenna and USBL transceiver lever arms, the transceiver
 * mounting angles, the attitude table and the target, and Generate turns that into what the
 * sensors would give: GPS fixes of the antenna once a second, and the travel time and Jx/Jy of
 * one three-node round trip received at usbl_toa. Surface cases fix a beacon from the vessel's
 * transceiver; subsea cases fix a transceiver on a vehicle from a beacon at the vessel's
 * reference point. The expected result is the target's own latitude, longitude and height and
 * the instant the sprint filter stamps such a fix with. Vessel positions between fixes are taken
 * the way the filter takes them (antenna plus turned lever arm, linear between the two fixes
 * around the time), so the observations are exactly those of the placed target.
 */
using System;
using CenterSpace.NMath.Core;
using Ixmebex;
using Ixmebex.Filters;

namespace SprintFilterTest
{
    public abstract class BaseTestData : ITestCaseData
    {
        /// <summary>
        /// Expected latitude and longitude (degrees) and height (metres).
        /// </summary>
        public double[] result = new double[3];
        public double result_validTime;
        public bool discardGnssHeight;
        /// <summary>
        /// Lever arms forward, starboard and down (metres) from the vessel reference point.
        /// </summary>
        public double[] lev_fsd_gps = new double[3];
        public double[] lev_fsd_usbl = new double[3];
        /// <summary>
        /// Transceiver mounting angles (degrees).
        /// </summary>
        public double beta_pitch_mm;
        public double alpha_roll_mm;
        public double gamma_heading_mm;
        /// <summary>
        /// Rows of time (s), latitude, longitude (degrees) and altitude (m) of the GPS antenna.
        /// </summary>
        public double[,] GPS_Matrix;
        public double usbl_Jx;
        public double usbl_Jy;
        public double usbl_twt;
        public double usbl_toa;
        public double Beacon_Tat;
        /// <summary>
        /// Sound velocity everywhere in the water (m/s).
        /// </summary>
        public double SoundVelocity = 1500.0;

        /// <summary>
        /// Rows of time (s), pitch, roll and heading (degrees): the vessel's attitude in surface
        /// cases, the vehicle's in subsea cases.
        /// </summary>
        public double[,] AHRS_Matrix { get; protected set; }

        private bool m_bSubsea;
        private DoubleVector m_vesselStart;
        private DoubleVector m_vesselVelocity;
        private double m_dStartTime;

        /// <summary>
        /// Builds the GPS fixes from gpsStart to gpsEnd (s) and the round trip, then the result.
        /// In subsea cases the GPS fixes carry no attitude, as the test feeds them.
        /// </summary>
        protected void Generate(bool bSubsea, double[] vesselLatLongHeight, double[] vesselVelocityNED, double gpsStart, double gpsEnd, double[] targetLatLongHeight)
        {
            m_bSubsea = bSubsea;
            m_dStartTime = gpsStart;
            m_vesselStart = GeodesyECEF.TransformLatLongHeightToECEF(vesselLatLongHeight[0], vesselLatLongHeight[1], vesselLatLongHeight[2]);
            m_vesselVelocity = NMathFunctions.Product(GeodesyECEF.GetTransformationNEDToECEF(vesselLatLongHeight[0], vesselLatLongHeight[1]), new DoubleVector(vesselVelocityNED));

            int nFixes = (int)Math.Round(gpsEnd - gpsStart) + 1;
            GPS_Matrix = new double[nFixes, 4];
            for (int i = 0; i < nFixes; i++)
            {
                double t = gpsStart + i;
                DoubleVector reference = m_vesselStart + m_vesselVelocity * (t - gpsStart);
                DoubleVector antenna = reference;
                for (int pass = 0; pass < 3; pass++)
                {
                    DoubleVector llh = GeodesyECEF.TransformECEFToLatLongHeight(antenna);
                    antenna = reference - NMathFunctions.Product(GeodesyECEF.GetTransformationNEDToECEF(llh[0], llh[1]), ShipFromGps(s2t(t)));
                }
                DoubleVector fix = GeodesyECEF.TransformECEFToLatLongHeight(antenna);
                GPS_Matrix[i, 0] = t;
                GPS_Matrix[i, 1] = fix[0];
                GPS_Matrix[i, 2] = fix[1];
                GPS_Matrix[i, 3] = fix[2];
            }

            DoubleVector target = GeodesyECEF.TransformLatLongHeightToECEF(targetLatLongHeight[0], targetLatLongHeight[1], targetLatLongHeight[2]);
            long rx = s2t(usbl_toa);
            double S = SoundVelocity;
            DoubleVector rangeNED;
            long fixTicks;
            if (!bSubsea)
            {
                // The transceiver on the vessel: the target from the transceiver at reception.
                DoubleVector vessel = VesselPosition(rx, out DoubleMatrix cbn);
                double[] att = Attitude(rx);
                DoubleVector offset = Swap(Rotate(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(att[0], att[1], att[2]), lev_fsd_usbl[1], lev_fsd_usbl[0], -lev_fsd_usbl[2]));
                rangeNED = NMathFunctions.Product(NMathFunctions.Transpose(cbn), target - vessel - NMathFunctions.Product(cbn, offset));
            }
            else
            {
                // The beacon at the vessel's reference point: the vessel when the reply left it,
                // seen from the vehicle's transceiver at reception.
                rangeNED = new DoubleVector(3);
                for (int pass = 0; pass < 10; pass++)
                {
                    DoubleVector vessel = VesselPosition(rx - (long)(1E7 * rangeNED.TwoNorm() / S), out DoubleMatrix cbn);
                    DoubleVector firstEstimate = GeodesyECEF.TransformECEFToLatLongHeight(vessel - NMathFunctions.Product(cbn, rangeNED));
                    rangeNED = NMathFunctions.Product(NMathFunctions.Transpose(GeodesyECEF.GetTransformationNEDToECEF(firstEstimate[0], firstEstimate[1])), vessel - target);
                }
            }
            double range = rangeNED.TwoNorm();
            DoubleVector direction = rangeNED / range;

            // Jx/Jy are the direction in the transceiver's own axes over the sound velocity; the
            // filter takes the third component as negative.
            double[] usblAtt = Attitude(rx);
            TransformationHomogeneous toWater = TransformationHomogeneous.Product(
                TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(usblAtt[0], usblAtt[1], usblAtt[2]),
                new TransformationHomogeneous(beta_pitch_mm, alpha_roll_mm, gamma_heading_mm, 0, 0, 0));
            DoubleVector inTransceiver = NMathFunctions.Product(NMathFunctions.Transpose(Rotation(toWater)), Swap(direction));
            if (inTransceiver[2] >= 0)
            {
                throw new InvalidOperationException("The target is not below the transceiver's face");
            }
            usbl_Jx = inTransceiver[0] / S;
            usbl_Jy = inTransceiver[1] / S;

            // The travel time whose range the filter solves back to the target's range.
            usbl_twt = 2 * range / S + Beacon_Tat;
            for (int pass = 0; pass < 50; pass++)
            {
                long tx = rx - s2t(usbl_twt);
                DoubleVector shift = -1 * Displacement(tx, rx);
                if (!bSubsea)
                {
                    shift = shift - Beacon_Tat / usbl_twt * new DoubleVector(shift[0], shift[1], 0);
                }
                else
                {
                    shift[2] = 0;
                    shift = shift + Displacement(tx + (long)(1E7 * (usbl_twt - Beacon_Tat) / 2), tx + (long)(1E7 * (usbl_twt + Beacon_Tat) / 2));
                }
                usbl_twt = (range + (range * direction - shift).TwoNorm()) / S + Beacon_Tat;
            }
            fixTicks = bSubsea ? rx : rx - (long)(1E7 * range / S);

            DoubleVector expected = GeodesyECEF.TransformECEFToLatLongHeight(target);
            result[0] = expected[0];
            result[1] = expected[1];
            result[2] = expected[2];
            result_validTime = fixTicks / 10000000.0;
        }

        /// <summary>
        /// The vessel reference point as the filter finds it from the two GPS fixes around the
        /// time, with the north-east-down to ECEF rotation at the later fix.
        /// </summary>
        private DoubleVector VesselPosition(long ticks, out DoubleMatrix cbn)
        {
            int later = 1;
            while (s2t(GPS_Matrix[later - 1, 0]) <= ticks && later < GPS_Matrix.GetLength(0) - 1 && s2t(GPS_Matrix[later, 0]) <= ticks)
            {
                later++;
            }
            cbn = GeodesyECEF.GetTransformationNEDToECEF(GPS_Matrix[later, 1], GPS_Matrix[later, 2]);
            DoubleVector before = FixToReference(later - 1, cbn);
            DoubleVector after = FixToReference(later, cbn);
            long t0 = s2t(GPS_Matrix[later - 1, 0]);
            double fraction = (ticks - t0) / Convert.ToDouble(s2t(GPS_Matrix[later, 0]) - t0);
            DoubleVector position = before + (after - before) * fraction;
            if (discardGnssHeight)
            {
                DoubleVector llh = GeodesyECEF.TransformECEFToLatLongHeight(position);
                position = GeodesyECEF.TransformLatLongHeightToECEF(llh[0], llh[1], 0);
            }
            return position;
        }

        private DoubleVector FixToReference(int row, DoubleMatrix cbn)
        {
            DoubleVector antenna = GeodesyECEF.TransformLatLongHeightToECEF(GPS_Matrix[row, 1], GPS_Matrix[row, 2], GPS_Matrix[row, 3]);
            return antenna + NMathFunctions.Product(cbn, ShipFromGps(s2t(GPS_Matrix[row, 0])));
        }

        /// <summary>
        /// The reference point from the antenna, north-east-down, turned by the attitude the GPS
        /// fix carries (none in subsea cases).
        /// </summary>
        private DoubleVector ShipFromGps(long ticks)
        {
            double[] att = m_bSubsea ? new double[3] : Attitude(ticks);
            return Swap(Rotate(TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(att[0], att[1], att[2]), -lev_fsd_gps[1], -lev_fsd_gps[0], lev_fsd_gps[2]));
        }

        /// <summary>
        /// Movement of the reference point between two times, north-east-down at the later fix
        /// around the end time.
        /// </summary>
        private DoubleVector Displacement(long start, long end)
        {
            bool bDiscard = discardGnssHeight;
            discardGnssHeight = false;
            DoubleVector atEnd = VesselPosition(end, out DoubleMatrix cbn);
            DoubleVector atStart = VesselPosition(start, out DoubleMatrix unused);
            discardGnssHeight = bDiscard;
            return NMathFunctions.Product(NMathFunctions.Transpose(cbn), atEnd - atStart);
        }

        private static DoubleVector Rotate(TransformationHomogeneous rotation, double x, double y, double z)
        {
            return NMathFunctions.Product(Rotation(rotation), new DoubleVector(x, y, z));
        }

        private static DoubleMatrix Rotation(TransformationHomogeneous transformation)
        {
            DoubleMatrix rotation = new DoubleMatrix(3, 3);
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    rotation[i, j] = transformation[i, j];
                }
            }
            return rotation;
        }

        /// <summary>
        /// Between the transceiver axes and north-east-down: the first two components swap and the
        /// third changes sign.
        /// </summary>
        private static DoubleVector Swap(DoubleVector v)
        {
            return new DoubleVector(v[1], v[0], -v[2]);
        }

        /// <summary>
        /// Pitch, roll and heading interpolated in the attitude table as the test does.
        /// </summary>
        protected double[] Attitude(long ticks)
        {
            int row = 1;
            while (row < AHRS_Matrix.GetLength(0) - 1 && s2t(AHRS_Matrix[row, 0]) <= ticks)
            {
                row++;
            }
            long left = s2t(AHRS_Matrix[row - 1, 0]);
            double alpha = (double)(ticks - left) / (double)(s2t(AHRS_Matrix[row, 0]) - left);
            double[] att = new double[3];
            for (int i = 0; i < 3; i++)
            {
                att[i] = AHRS_Matrix[row - 1, i + 1] + (AHRS_Matrix[row, i + 1] - AHRS_Matrix[row - 1, i + 1]) * alpha;
            }
            return att;
        }

        /// <summary>
        /// Attitude table every 0.1 s from start to end, each angle a mean plus a sine swell.
        /// </summary>
        protected static double[,] AttitudeTable(double start, double end, double[] mean, double[] swell, double period)
        {
            int nRows = (int)Math.Round((end - start) * 10) + 1;
            double[,] table = new double[nRows, 4];
            for (int i = 0; i < nRows; i++)
            {
                double t = start + i * 0.1;
                table[i, 0] = t;
                for (int a = 0; a < 3; a++)
                {
                    table[i, a + 1] = mean[a] + swell[a] * Math.Sin(2 * Math.PI * t / period + a);
                }
            }
            return table;
        }

        /// <summary>
        /// The point north, east and down (metres) of a latitude, longitude and height.
        /// </summary>
        protected static double[] Offset(double[] latLongHeight, double north, double east, double down)
        {
            DoubleVector point = GeodesyECEF.TransformLatLongHeightToECEF(latLongHeight[0], latLongHeight[1], latLongHeight[2])
                + NMathFunctions.Product(GeodesyECEF.GetTransformationNEDToECEF(latLongHeight[0], latLongHeight[1]), new DoubleVector(north, east, down));
            DoubleVector llh = GeodesyECEF.TransformECEFToLatLongHeight(point);
            return new[] { llh[0], llh[1], llh[2] };
        }

        protected static long s2t(double dSeconds)
        {
            return (long)(10000000 * dSeconds);
        }
    }
}
