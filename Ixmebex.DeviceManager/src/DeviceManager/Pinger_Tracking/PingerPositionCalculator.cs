/*
 * Turns a received vector and a sound speed into a PingerPosition. The vector is scaled by the
 * sound speed into L and M, and an elevation in degrees is derived from them with a formula of the
 * same form as PingerTracker.ConversioneTan; no depth is involved.
 */
using System;

namespace DeviceManager.Pinger_Tracking
{
    public static class PositionCalculator
    {
        public static PingerPosition Calculate(double dJx, double dJy, double dSpeedOfSound)
        {
            double dl = dJx * dSpeedOfSound;
            double dm = dJy * dSpeedOfSound;
            double dElevation = CalculateElevation(dl, dm, dSpeedOfSound);
            return new PingerPosition(dl,dm,dElevation);
        }

        /// <summary>
        /// Scales both values by 0.99 over the absolute value of M when M is non-zero, otherwise of
        /// L. When both are zero the scale stays 0 and the result is 0 degrees. Worked: L 0 and M 2
        /// give m 0.99 and a difference of squares of -0.9801, so the ratio is about 0.70 and the
        /// angle about 35.1 degrees.
        /// </summary>
        public static double CalculateElevation(double L, double M, double dSpeedOfSound)
        {
            var dMult = 0.0;
            
            var l = L;
            var m = M;
            if (Math.Abs(L) > 0)
            {
                dMult = 0.99 / Math.Abs(l);
            }
            if (Math.Abs(M) > 0)
            {
                dMult = 0.99 / Math.Abs(m);
            }

            l *= dMult;
            m *= dMult;

            var oldc = l * l - m * m;
            if (Math.Abs(oldc) > 1)
            {
                oldc = 0.99999d;
            }

            var dDenominator = Math.Pow(1 - oldc, 0.5d);
            var dAngle = Math.Atan(Math.Sqrt(l * l + m * m) / dDenominator);
            dAngle = dAngle * (360.0 / (2.0 * Math.PI));
            return dAngle;
        }
    }

    /// <summary>
    /// The immutable L, M and elevation triple returned by PositionCalculator.Calculate.
    /// </summary>
    public class PingerPosition
    {
        private readonly double m_dl;
        private readonly double m_dm;
        private readonly double m_dElevation;
        public PingerPosition(double L, double M, double dElevation)
        {
            m_dl = L;
            m_dm = M;
            m_dElevation = dElevation;
        }

        public double L => m_dl;
        public double M => m_dm;
        public double Elevation => m_dElevation;
    }
}
