/*
 * Converts between water depth and pressure in three ways: a linear depth-to-kPa estimate with
 * atmospheric pressure added, an iterative depth-to-bar solver for a given latitude, and a
 * polynomial pressure-to-depth conversion that routes several units through decibars. The static
 * AtmosphericPressureInKPa is read by both depth-to-pressure and pressure-to-depth conversion. The
 * static Latitude is read only by ConvertPressureToDepth. Setting either one changes later results
 * for every caller.
 */
using System;
using System.ComponentModel;

namespace Ixmebex.Environmental
{
    public class Converters
    {
        #region Public Enumerated Types

        public enum PressureUnit
        {
            [Description("Depth")]
            Depth,
            [Description("kPa")]
            kPa,
            [Description("DBar")]
            DBar,
            [Description("Bar")]
            Bar,
            /// <summary>
            ///  PSI =  pounds per square inch
            /// </summary>
            [Description("PSI")]
            PSI,
            [Description("Kg/m²")]
            KgPerM2,
            [Description("Unknown")]
            Unknown,
            /// <summary>
            ///  fsw = feet of sea water
            /// </summary>
            [Description("fsw")]
            Fsw,
            [Description("Pa")]
            Pascals
        }

        #endregion

        #region Public properties

        /// <summary>
        /// ConvertDepthToPressure adds this value and ConvertPressureToDepth subtracts it on
        /// request; it defaults to 100 kPa.
        /// </summary>
        public static double AtmosphericPressureInKPa
        {
            get { return s_atmosphericPressureInKPa; }
            set { s_atmosphericPressureInKPa = value; }
        }

        #endregion

        #region Public Static Methods

        /// <summary>
        /// Computes depth × 1.025653 × 9.81 plus the atmospheric pressure, in kPa. For 10 m this
        /// gives about 100.62 + 100 = 200.62 kPa. The factor 1.025653 equals _WATERDENSITY / 1000.
        /// </summary>
        public static double ConvertDepthToPressure(double dDepth)
        {
            // The pressure from the atmosphere is also needed. So Add to the computed pressure from depth, 
            // the atmospheric pressure.

            return (dDepth * 1.025653 * _ACCELERATION_GRAVITY) + s_atmosphericPressureInKPa;
        }

        /// <summary>
        /// Searches for the pressure H, in bar, whose depth from the pressure-to-depth polynomial
        /// equals dDepth. H starts from a latitude-corrected estimate. Each pass converts H to
        /// decibars, evaluates the depth, and moves H by the depth error divided by
        /// _ATMOSPHERIC_PRESSURE_KPA, stopping once the error is within 0.0001 m. Each pass closes
        /// only about a tenth of the gap, so the loop runs many times. For example, 100 m at
        /// latitude 0 settles near 10.06 bar.
        /// </summary>
        public static double DepthToBar(double dDepth, double dLatitudeDecimalDegs)
        {
            // XX is the squared sine of the latitude; both the start value H and the gravity term
            // G depend on it.
            double XX = Math.Sin(s__DegsToRads * dLatitudeDecimalDegs);
            XX *= XX;

            double H = (((1.0052405 * (1.0 + (0.00528 * XX))) * dDepth) + (0.00000236 * dDepth * dDepth));
            double G = 9.780318 * (1.0 + (0.0052788 * XX) + (0.000023600 * Math.Pow(XX, 2.0)));
            double Depth = 0.0D;

            // pressure = (g /10) * depth - (k/ 2) * depth^2 + (h/3)*depth^3 - (m/4)*depth^4

            do
            {
                Depth = (((9.72659 * H * m_barPerDecibar) - 0.000022512 * Math.Pow((H * m_barPerDecibar), 2.0) + 
                         (0.00000000022790 * Math.Pow((H * m_barPerDecibar), 3.0)) - 
                         (0.0000000000000018200 * Math.Pow((H * m_barPerDecibar), 4.0))) / 
                         (G + (0.5 * H * 0.00002184)));

                if (Math.Abs(Depth - dDepth) >= 0.0001)
                {
                    H = H + ((dDepth - Depth) / _ATMOSPHERIC_PRESSURE_KPA);
                }
            }
            while (Math.Abs(Depth - dDepth) > 0.0001);

            return H;
        }

        /// <summary>
        /// Normalises the reading to decibars, optionally removes atmospheric pressure, applies the
        /// depth polynomial and divides by a gravity term that depends on the static Latitude. At
        /// the default latitude of 60, 1000 dbar gives a polynomial of about 9704.30 and gs of
        /// about 9.8203, so about 988.2 m.
        /// </summary>
        public static double ConvertPressureToDepth(double dPressureValue, PressureUnit ePressureUnit, bool bDeductAtmosphericPressure)
        {
            double P = double.MinValue;

            // All conversions lead to decibars (dBar)
            if (ePressureUnit == PressureUnit.kPa)
            {
                P = dPressureValue * m_kPaPerDecibar;
            }
            else if (ePressureUnit == PressureUnit.DBar)
            {
                P = dPressureValue;
            }
            else if (ePressureUnit == PressureUnit.Bar)
            {
                P = dPressureValue * m_barPerDecibar;
            }
            else if (ePressureUnit == PressureUnit.PSI)
            {
                P = dPressureValue * m_psiPerDecibar;
            }
            else if (ePressureUnit == PressureUnit.KgPerM2)
            {
                P = dPressureValue * m_kgPerM2PerDecibar;
            }
            else if (ePressureUnit == PressureUnit.Pascals)
            {
                P = dPressureValue * m_PaPerDecibar;
            }
            else if (ePressureUnit == PressureUnit.Depth || ePressureUnit == PressureUnit.Fsw)
            {
                // A depth reading, in metres or in feet of sea water, goes back to decibars
                // through DepthToBar at the same latitude.
                P = DepthToBar(ePressureUnit == PressureUnit.Fsw ? dPressureValue * m_metresPerFoot : dPressureValue, Latitude) * m_barPerDecibar;
            }

            if (bDeductAtmosphericPressure)
            {
                // Converts the atmospheric kPa to decibars; the default of 100 kPa removes 10
                // dbar.
                P = P - (s_atmosphericPressureInKPa * m_kPaPerDecibar);
            }

            double dDepth = 0.0;

            double x1 = 9.72659;
            double x2 = -0.0000225120;
            double x3 = 0.000000000227900;
            double x4 = -0.0000000000000018200;

            try
            {
             
                // pressure = ( k x ) - ( l x^2 ) + ( m x^3 ) - ( n x^4 ) 
                double dPressure = (x1 * P) + (x2 * Math.Pow(P, 2.0)) + (x3 * Math.Pow(P, 3.0)) + (x4 * Math.Pow(P, 4.0));

                double k2 = Math.Sin(Latitude * (Math.PI / 180.0));

                double gs = 9.780318 * (1.0 + (0.0052788 * Math.Pow(k2, 2.0)) + 0.0000236 * Math.Pow(k2, 4.0)) + (0.000001092 * P);

                dDepth = dPressure / gs;
            }
            catch (Exception ex)
            {
                // If anything in the try block throws, the message is logged and the initial depth
                // of 0.0 is returned.
                Ixmebex.Helpers.WindowsEvent.Log(ex.Message);
            }

            return dDepth;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// This latitude, in decimal degrees, is read by ConvertPressureToDepth and defaults to 60.
        /// </summary>
        public static double Latitude
        {
            get { return s__dLatitude; }
            set { s__dLatitude = value; }
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Used in DepthToBar only as the divisor of each correction step, not as a pressure
        /// offset.
        /// </summary>
        private const double _ATMOSPHERIC_PRESSURE_KPA = 100.0;

        private const double _WATERDENSITY = 1025.65300000;
        private const double _ACCELERATION_GRAVITY = 9.81000000000000;

        // decibars = kPa * 0.1
        private const double m_kPaPerDecibar = 0.1;

        // decibars = bar * 10
        private const double m_barPerDecibar = 10.0;

        // decibars = psi * 0.689476
        private const double m_psiPerDecibar = 0.689476;

        // decibars = Kg/m² value * 0.000980665
        private const double m_kgPerM2PerDecibar = 0.000980665;

        // decibars = Pa * 0.0001
        private const double m_PaPerDecibar = 0.0001;

        // metres = feet * 0.3048
        private const double m_metresPerFoot = 0.3048;

        private static double s_atmosphericPressureInKPa = 100.0;

        #endregion

        private static double s__dLatitude = 60.0; // default
        /// <summary>
        /// This is π/180 rounded and is used by DepthToBar; ConvertPressureToDepth uses Math.PI
        /// instead.
        /// </summary>
        private static double s__DegsToRads = 0.0174533;

    }
}
