/*
 * Turns salinity, depth, temperature and latitude into a sound speed in metres per second by
 * dispatching on SoundSpeedComputationFormula to one of several private polynomial evaluators. The
 * pressure-based evaluators first convert depth to bar with Converters.DepthToBar and may rescale
 * it to kg/cm². Every evaluator returns NaN for input outside its limits, so NaN means either
 * missing or out-of-range input. GetSvCalculationBoundaryValues reports the same limit fields to
 * callers, turning pressure limits into depths through Converters.ConvertPressureToDepth, which
 * reads the shared static Converters.Latitude rather than a per-call latitude.
 */
using System;

namespace EnvironmentalHelpers
{
    /// <summary>
    /// Selects the evaluator in ComputeSoundSpeed and the limit set in
    /// GetSvCalculationBoundaryValues.
    /// </summary>
    public enum SoundSpeedComputationFormula
    {
        [System.ComponentModel.Description("Chen and Millero (1977)")]
        ChenAndMillero,

        [System.ComponentModel.Description("Del Grosso (1974)")]
        DelGrosso,

        [System.ComponentModel.Description("Mackenzie (1981)")]
        Mackenzie,

        [System.ComponentModel.Description("Medwin (1975)")]
        Medwin
    }

    /// <summary>
    /// Holds only static members. The limit fields below are read both by the evaluators and by
    /// GetSvCalculationBoundaryValues, so changing one moves the accepted range and the reported
    /// range together.
    /// </summary>
    public class SoundVelocityComputations
    {
        #region Public Static Methods

        /// <summary>
        /// Returns NaN when salinity, depth or temperature is NaN, when an input lies outside the
        /// chosen formula's limits, or when eFormula matches no case. Latitude is not NaN-checked
        /// here and only the ChenAndMillero and DelGrosso evaluators use it. Example: Mackenzie
        /// with S=35, D=100 m, T=10 °C gives 1448.96 + 45.91 − 5.304 + 0.2374 + 1.63 + 0.0017 ≈
        /// 1491.44 m/s.
        /// </summary>
        public static double ComputeSoundSpeed(SoundSpeedComputationFormula eFormula, double dSalinity, double dDepth, double dTemperature, double dLatitudeDecDegs)
        {
            double dResult = Double.NaN;

            if (Double.IsNaN(dSalinity) || Double.IsNaN(dDepth) || Double.IsNaN(dTemperature))
            {
                return dResult;
            }

            // There is no default branch, so an undefined enum value leaves dResult at NaN.
            switch (eFormula)
            {
                case SoundSpeedComputationFormula.ChenAndMillero:
                    dResult = ChenMilleroComputation(dSalinity, dDepth, dTemperature, dLatitudeDecDegs);
                    break;
                case SoundSpeedComputationFormula.DelGrosso:
                    dResult = DelGrossoComputation(dSalinity, dDepth, dTemperature, dLatitudeDecDegs);
                    break;
                case SoundSpeedComputationFormula.Mackenzie:
                    dResult = MackenzieComputation(dSalinity, dDepth, dTemperature);
                    break;
                case SoundSpeedComputationFormula.Medwin:
                    dResult = MedwinComputation(dSalinity, dDepth, dTemperature);
                    break;
            }

            return dResult;
        }

        /// <summary>
        /// Lets callers validate inputs before calling ComputeSoundSpeed. For the pressure-based
        /// formulas the depth limits come from ConvertPressureToDepth at the static
        /// Converters.Latitude, without atmospheric deduction. The evaluators instead check
        /// pressure from DepthToBar at the caller's latitude. Because these are two different
        /// conversions, a depth right at a reported limit may land on either side of the checked
        /// pressure limit.
        /// </summary>
        public static void GetSvCalculationBoundaryValues(SoundSpeedComputationFormula eFormula, out double dMinTemp, out double dMaxTemp, out double dMinDepth, out double dMaxDepth, out double dMinSalinity, out double dMaxSalinity)
        {
            switch (eFormula)
            {
                case SoundSpeedComputationFormula.ChenAndMillero:
                    dMinTemp = SoundVelocityComputations.MINTEMPERATURE_UNESCO;
                    dMaxTemp = SoundVelocityComputations.MAXTEMPERATURE_UNESCO;
                    // These pressure limits are in bar, the unit of the DepthToBar result they are
                    // checked against.
                    dMinDepth = Ixmebex.Environmental.Converters.ConvertPressureToDepth(SoundVelocityComputations.MINPRESSURE_UNESCO, Ixmebex.Environmental.Converters.PressureUnit.Bar, false);
                    dMaxDepth = Ixmebex.Environmental.Converters.ConvertPressureToDepth(SoundVelocityComputations.MAXPRESSURE_UNESCO, Ixmebex.Environmental.Converters.PressureUnit.Bar, false);
                    dMinSalinity = SoundVelocityComputations.MINSALINITY_UNESCO;
                    dMaxSalinity = SoundVelocityComputations.MAXSALINITY_UNESCO;
                    break;
                case SoundSpeedComputationFormula.DelGrosso:
                    dMinTemp = SoundVelocityComputations.MINTEMPERATURE_DEL_GROSSO;
                    dMaxTemp = SoundVelocityComputations.MAXTEMPERATURE_DEL_GROSSO;
                    // These limits are kg/cm² values, the unit DelGrossoComputation checks after
                    // scaling by BAR_TO_KGPERCM2, so dividing by it gives them back in bar.
                    dMinDepth = Ixmebex.Environmental.Converters.ConvertPressureToDepth(SoundVelocityComputations.MINPRESSURE_DEL_GROSSO / SoundVelocityComputations.BAR_TO_KGPERCM2, Ixmebex.Environmental.Converters.PressureUnit.Bar, false);
                    dMaxDepth = Ixmebex.Environmental.Converters.ConvertPressureToDepth(SoundVelocityComputations.MAXPRESSURE_DEL_GROSSO / SoundVelocityComputations.BAR_TO_KGPERCM2, Ixmebex.Environmental.Converters.PressureUnit.Bar, false);
                    dMinSalinity = SoundVelocityComputations.MINSALINITY_DEL_GROSSO;
                    dMaxSalinity = SoundVelocityComputations.MAXSALINITY_DEL_GROSSO;
                    break;
                case SoundSpeedComputationFormula.Mackenzie:
                    dMinTemp = SoundVelocityComputations.MINTEMPERATURE_MACKENZIE;
                    dMaxTemp = SoundVelocityComputations.MAXTEMPERATURE_MACKENZIE;
                    // These limits are already in metres because the Mackenzie and Medwin
                    // evaluators take depth directly.
                    dMinDepth = SoundVelocityComputations.MINDEPTH_MACKENZIE;
                    dMaxDepth = SoundVelocityComputations.MAXDEPTH_MACKENZIE;
                    dMinSalinity = SoundVelocityComputations.MINSALINITY_MACKENZIE;
                    dMaxSalinity = SoundVelocityComputations.MAXSALINITY_MACKENZIE;
                    break;
                case SoundSpeedComputationFormula.Medwin:
                    dMinTemp = SoundVelocityComputations.MINTEMPERATURE_MEDWIN;
                    dMaxTemp = SoundVelocityComputations.MAXTEMPERATURE_MEDWIN;
                    dMinDepth = SoundVelocityComputations.MINDEPTH_MEDWIN;
                    dMaxDepth = SoundVelocityComputations.MAXDEPTH_MEDWIN;
                    dMinSalinity = SoundVelocityComputations.MINSALINITY_MEDWIN;
                    dMaxSalinity = SoundVelocityComputations.MAXSALINITY_MEDWIN;
                    break;
                // Every out parameter must be assigned on every path, so an undefined enum value
                // gets the ChenAndMillero limits, even though ComputeSoundSpeed returns NaN for
                // it.
                default:
                    dMinTemp = SoundVelocityComputations.MINTEMPERATURE_UNESCO;
                    dMaxTemp = SoundVelocityComputations.MAXTEMPERATURE_UNESCO;
                    dMinDepth = Ixmebex.Environmental.Converters.ConvertPressureToDepth(SoundVelocityComputations.MINPRESSURE_UNESCO, Ixmebex.Environmental.Converters.PressureUnit.Bar, false);
                    dMaxDepth = Ixmebex.Environmental.Converters.ConvertPressureToDepth(SoundVelocityComputations.MAXPRESSURE_UNESCO, Ixmebex.Environmental.Converters.PressureUnit.Bar, false);
                    dMinSalinity = SoundVelocityComputations.MINSALINITY_UNESCO;
                    dMaxSalinity = SoundVelocityComputations.MAXSALINITY_UNESCO;
                    break;
            }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Evaluates C(T,P) + A(T,P)·S + B(T,P)·S^1.5 + D(P)·S², with pressure in bar. The S^1.5
        /// term is built as dB·√S·S. Temperature is checked first, then pressure, then salinity,
        /// and the first failure returns NaN.
        /// </summary>
        private static double ChenMilleroComputation(double dSalinity, double dDepth, double dTemperature, double dLatitudeDecDegs)
        {
            // Latitude enters only through this conversion. For example, 100 m at the equator
            // converges to about 10.06 bar.
            double dPressure = Ixmebex.Environmental.Converters.DepthToBar(dDepth, dLatitudeDecDegs);

            if ((dTemperature < SoundVelocityComputations.MINTEMPERATURE_UNESCO) || (dTemperature > SoundVelocityComputations.MAXTEMPERATURE_UNESCO))
            {
                return Double.NaN;
            }
            // DepthToBar stops within 0.0001 m and depths are given to the millimetre, so the pressure
            // is rounded to 0.0001 bar before the check; the depth of exactly 1000 bar stays in range.
            else if ((dPressure < SoundVelocityComputations.MINPRESSURE_UNESCO) || (Math.Round(dPressure, 4) > SoundVelocityComputations.MAXPRESSURE_UNESCO))
            {
                return Double.NaN;
            }
            else if ((dSalinity < SoundVelocityComputations.MINSALINITY_UNESCO) || (dSalinity > SoundVelocityComputations.MAXSALINITY_UNESCO))
            {
                return Double.NaN;
            }

            double t2 = dTemperature * dTemperature;
            double t3 = t2 * dTemperature;
            double t4 = t2 * t2;
            double t5 = t4 * dTemperature;

            double p2 = dPressure * dPressure;
            double p3 = p2 * dPressure;

            // Abs keeps Sqrt defined, although the salinity check has already excluded values
            // below 5.
            double s2 = Math.Sqrt(Math.Abs(dSalinity));

            // These are the terms of C(T,P) grouped by pressure power: dC00 at zero pressure, then
            // the first, second and third powers of P with temperature-dependent coefficients.
            double dC00 = 1402.388 + (5.03711 * dTemperature) + (-0.0580852 * t2) + (0.0003342 * t3) + (-1.478E-6 * t4) + (3.1464E-9 * t5);
            double dCTP = (0.153563 + (0.00068982 * dTemperature) + (-0.0000081788 * t2) + (0.00000013621 * t3) + (-0.00000000061185 * t4)) * dPressure;
            double dCTP2 = (0.0000312600 + (-0.0000017107 * dTemperature) + (0.000000025974 * t2) + (-0.00000000025335 * t3) + (0.0000000000010405 * t4)) * p2;
            double dCTP3 = (-0.0000000097729 + (0.00000000038504 * dTemperature) + (-0.0000000000023643 * t2)) * p3;

            // The salinity coefficient A is expanded in the same way, in powers of P.
            double dA = 1.389 + (-0.01262 * dTemperature) + (0.00007164 * t2) + (0.000002006 * t3) + (-0.00000003210 * t4);
            double dATP = (0.000094742 + (-0.00001258 * dTemperature) + (-0.000000064885 * t2) + (0.000000010507 * t3) + (-0.00000000020122 * t4)) * dPressure;
            double dATP2 = (-0.00000039064 + (0.0000000091041 * dTemperature) + (-0.00000000016002 * t2) + (0.000000000007988 * t3)) * p2;
            double dATP3 = (0.00000000011 + (0.000000000006649 * dTemperature) + (-0.0000000000003389 * t2)) * p3;

            double dB = -0.01922 + (-0.00004420 * dTemperature) + (0.000073637 + (0.00000017945 * dTemperature)) * dPressure;
            double dD = 0.001727 + (-0.0000079836 * dPressure);

            // The bracket is multiplied by S once more, which turns A, B·√S and D·S into the S,
            // S^1.5 and S² terms.
            return dC00 + dCTP + dCTP2 + dCTP3 + (dA + dATP + dATP2 + dATP3 + (dB * s2) + (dD * dSalinity)) * dSalinity;
        }

        /// <summary>
        /// Works with pressure in kg/cm², so the bar value is scaled by BAR_TO_KGPERCM2; 100 bar
        /// becomes about 101.97 kg/cm². The result is a base speed plus separate temperature,
        /// salinity and pressure polynomials and a sum of cross terms. Limits are checked in the
        /// order temperature, pressure, salinity.
        /// </summary>
        private static double DelGrossoComputation(double dSalinity, double dDepth, double dTemperature, double dLatitudeDecDegs)
        {
            double dPressure = Ixmebex.Environmental.Converters.DepthToBar(dDepth, dLatitudeDecDegs);
            double dPressureKg = SoundVelocityComputations.BAR_TO_KGPERCM2 * dPressure;

            if ((dTemperature < SoundVelocityComputations.MINTEMPERATURE_DEL_GROSSO) || (dTemperature > SoundVelocityComputations.MAXTEMPERATURE_DEL_GROSSO))
            {
                return Double.NaN;
            }
            else if ((dPressureKg < SoundVelocityComputations.MINPRESSURE_DEL_GROSSO) || (dPressureKg > SoundVelocityComputations.MAXPRESSURE_DEL_GROSSO))
            {
                return Double.NaN;
            }
            else if ((dSalinity < SoundVelocityComputations.MINSALINITY_DEL_GROSSO) || (dSalinity > SoundVelocityComputations.MAXSALINITY_DEL_GROSSO))
            {
                return Double.NaN;
            }

            double t2 = dTemperature * dTemperature;
            double t3 = t2 * dTemperature;

            double dS2 = dSalinity * dSalinity;

            double p2 = dPressureKg * dPressureKg;
            double p3 = p2 * dPressureKg;

            double dDelC1 = (5.01109398873 * dTemperature) - (0.0550946843172 * t2) + (0.000221535969240 * t3);
            double dDelC2 = (1.32952290781 * dSalinity) + (0.000128955756844 * dS2);
            double dDelC3 = (0.156059257041 * dPressureKg) + (0.0000244998688441 * p2) - (0.00000000883392332513 * p3);

            // These are the mixed terms coupling T, S and P, built from the powers computed above.
            double dDelC4 = (-0.0127562783426 * dTemperature * dSalinity)
                          + (0.00635191613389 * dTemperature * dPressureKg)
                          + (0.0000000265484716608 * t2 * p2)
                          - (0.00000159349479045 * dTemperature * p2)
                          + (0.000000000522116437235 * dTemperature * p3)
                          - (0.000000438031096213 * t3 * dPressureKg)
                          - (0.00000000161674495909 * dS2 * p2)
                          + (0.0000968403156410 * t2 * dSalinity)
                          + (0.00000485639620015 * dTemperature * dS2 * dPressureKg)
                          - (0.000340597039004 * dTemperature * dSalinity * dPressureKg);

            return 1402.392 + dDelC1 + dDelC2 + dDelC3 + dDelC4;
        }

        /// <summary>
        /// Takes depth in metres directly, with no pressure conversion or latitude. Salinity is
        /// used as its difference from 35, so S=35 removes both salinity terms.
        /// </summary>
        private static double MackenzieComputation(double dSalinity, double dDepth, double dTemperature)
        {
            if ((dTemperature < SoundVelocityComputations.MINTEMPERATURE_MACKENZIE) || (dTemperature > SoundVelocityComputations.MAXTEMPERATURE_MACKENZIE))
            {
                return Double.NaN;
            }
            else if ((dDepth < SoundVelocityComputations.MINDEPTH_MACKENZIE) || (dDepth > SoundVelocityComputations.MAXDEPTH_MACKENZIE))
            {
                return Double.NaN;
            }
            else if ((dSalinity < SoundVelocityComputations.MINSALINITY_MACKENZIE) || (dSalinity > SoundVelocityComputations.MAXSALINITY_MACKENZIE))
            {
                return Double.NaN;
            }

            double t2 = dTemperature * dTemperature;
            double t3 = t2 * dTemperature;

            double dS = dSalinity - 35;

            double d2 = dDepth * dDepth;
            double d3 = d2 * dDepth;

            // The last term couples T with D³. At T=10 and D=100 it adds only about −7e−6 m/s, but
            // it grows with the cube of depth.
            return 1448.96 + (4.591 * dTemperature) + (-0.05304 * t2) + (0.0002374 * t3)
                + (1.34 * dS) + (0.0163 * dDepth) + (0.0000001675 * d2)
                + (-0.01025 * dTemperature * dS)
                + (-0.0000000000007139 * dTemperature * d3);
        }

        /// <summary>
        /// Cubic in temperature and linear in the salinity difference and in depth. With T=10,
        /// S=35, D=100 it gives 1449.2 + 46 − 5.5 + 0.29 + 1.6 = 1491.59 m/s.
        /// </summary>
        private static double MedwinComputation(double dSalinity, double dDepth, double dTemperature)
        {
            if ((dTemperature < SoundVelocityComputations.MINTEMPERATURE_MEDWIN) || (dTemperature > SoundVelocityComputations.MAXTEMPERATURE_MEDWIN))
            {
                return Double.NaN;
            }
            else if ((dDepth < SoundVelocityComputations.MINDEPTH_MEDWIN) || (dDepth > SoundVelocityComputations.MAXDEPTH_MEDWIN))
            {
                return Double.NaN;
            }
            else if ((dSalinity < SoundVelocityComputations.MINSALINITY_MEDWIN) || (dSalinity > SoundVelocityComputations.MAXSALINITY_MEDWIN))
            {
                return Double.NaN;
            }

            double t2 = dTemperature * dTemperature;
            double t3 = t2 * dTemperature;

            return 1449.2 + (4.6 * dTemperature) + (-0.055 * t2) + (0.00029 * t3) + ((1.34 + (-0.01 * dTemperature)) * (dSalinity - 35)) + (0.016 * dDepth);
        }

        /// <summary>
        /// Follows the same flow as DelGrossoComputation: pressure in kg/cm², limits checked
        /// temperature first, then a base speed plus temperature, pressure and salinity-difference
        /// polynomials and the cross-term sum dF. Its salinity window of 33 to 37 is narrower than
        /// Wilson2Computation's 0 to 37.
        /// </summary>
        private static double Wilson1Computation(double dSalinity, double dDepth, double dTemperature, double dLatitudeDecDegs)
        {
            double dPressure = Ixmebex.Environmental.Converters.DepthToBar(dDepth, dLatitudeDecDegs);
            double dPressureKg = SoundVelocityComputations.BAR_TO_KGPERCM2 * dPressure;

            if ((dTemperature < SoundVelocityComputations.MINTEMPERATURE_WILSON1) || (dTemperature > SoundVelocityComputations.MAXTEMPERATURE_WILSON1))
            {
                return Double.NaN;
            }
            else if ((dPressureKg < SoundVelocityComputations.MINPRESSURE_WILSON1) || (dPressureKg > SoundVelocityComputations.MAXPRESSURE_WILSON1))
            {
                return Double.NaN;
            }
            else if ((dSalinity < SoundVelocityComputations.MINSALINITY_WILSON1) || (dSalinity > SoundVelocityComputations.MAXSALINITY_WILSON1))
            {
                return Double.NaN;
            }

            double t2 = dTemperature * dTemperature;
            double t3 = t2 * dTemperature;
            double t4 = t2 * t2;

            double p2 = dPressureKg * dPressureKg;
            double p3 = p2 * dPressureKg;
            double p4 = p2 * p2;

            double dS = dSalinity - 35;

            double dC = 4.6233 * dTemperature + (-0.054585 * t2) + (0.0002822 * t3) + (-0.000000507 * t4);
            double dD = 0.160518 * dPressureKg + (0.000010279 * p2) + (0.000000003451 * p3) + (-0.0000000000035030 * p4);
            double dE = 1.391 * dS + (0.00169202 * dS * dS);

            // dF collects the cross terms: products with the salinity difference first, then
            // pressure times powers of temperature, then higher pressure powers times temperature.
            double dF = dS * (-0.011970 * dTemperature + 0.000261 * dPressureKg + -0.000000196 * p2 + -0.000002090 * dPressureKg * dTemperature)
                      + dPressureKg * (-0.0002796 * dTemperature + 0.000013302 * t2 + -0.000000066440 * t3)
                      + p2 * (-0.00000023910 * dTemperature + 0.000000000928600 * t2)
                      + -0.000000000174500 * p3 * dTemperature;

            return 1449.14 + dC + dD + dE + dF;
        }

        /// <summary>
        /// Has the same structure as Wilson1Computation with different coefficients and a wider
        /// salinity range. Any salinity below 35 makes dS negative, and fresh water gives dS = −35.
        /// </summary>
        private static double Wilson2Computation(double dSalinity, double dDepth, double dTemperature, double dLatitudeDecDegs)
        {
            double dPressure = Ixmebex.Environmental.Converters.DepthToBar(dDepth, dLatitudeDecDegs);
            double dPressureKg = SoundVelocityComputations.BAR_TO_KGPERCM2 * dPressure;

            if ((dTemperature < SoundVelocityComputations.MINTEMPERATURE_WILSON2) || (dTemperature > SoundVelocityComputations.MAXTEMPERATURE_WILSON2))
            {
                return Double.NaN;
            }
            else if ((dPressureKg < SoundVelocityComputations.MINPRESSURE_WILSON2) || (dPressureKg > SoundVelocityComputations.MAXPRESSURE_WILSON2))
            {
                return Double.NaN;
            }
            else if ((dSalinity < SoundVelocityComputations.MINSALINITY_WILSON2) || (dSalinity > SoundVelocityComputations.MAXSALINITY_WILSON2))
            {
                return Double.NaN;
            }

            double t2 = dTemperature * dTemperature;
            double t3 = t2 * dTemperature;
            double t4 = t2 * t2;

            double p2 = dPressureKg * dPressureKg;
            double p3 = p2 * dPressureKg;
            double p4 = p2 * p2;

            double dS = dSalinity - 35;

            double dC = 4.5721 * dTemperature + (-0.044532 * t2) + (-0.00026045 * t3) + (0.0000079851 * t4);
            double dD = 0.160272 * dPressureKg + (0.0000102680 * p2) + (0.0000000035216 * p3) + (-0.0000000000033603 * p4);
            double dE = 1.39799 * dS + (0.00169202 * dS * dS);

            double dF = dS * (-0.011244 * dTemperature
                            + (0.00000077711 * t2)
                            + (0.000077016 * dPressureKg)
                            + (-0.00000012943 * p2)
                            + (0.000000031580 * dPressureKg * dTemperature)
                            + (0.0000000015790 * dPressureKg * t2))
                    + dPressureKg * (-0.00018607 * dTemperature + (0.0000074812 * t2) + (0.000000045283 * t3))
                    + p2 * (-0.00000025294 * dTemperature + (0.0000000018563 * t2))
                    + (p3 * -0.00000000019646 * dTemperature);

            return 1449.14 + dC + dD + dE + dF;
        }

        #endregion

        #region Static Variables

        /// <summary>
        /// The Mackenzie limits are in °C, metres and the same salinity scale as dSalinity, and are
        /// compared directly with the raw inputs.
        /// </summary>
        static double MINTEMPERATURE_MACKENZIE = -2.0;
        static double MAXTEMPERATURE_MACKENZIE = 30.0;
        static double MINDEPTH_MACKENZIE = 0.0;
        static double MAXDEPTH_MACKENZIE = 8000.0;
        static double MINSALINITY_MACKENZIE = 30.0;
        static double MAXSALINITY_MACKENZIE = 40.0;

        /// <summary>
        /// The Medwin limits use the same units; the 1000 m cap is the tightest depth range in the
        /// class.
        /// </summary>
        static double MINTEMPERATURE_MEDWIN = 0.0;
        static double MAXTEMPERATURE_MEDWIN = 35.0;
        static double MINDEPTH_MEDWIN = 0.0;
        static double MAXDEPTH_MEDWIN = 1000.0;
        static double MINSALINITY_MEDWIN = 0.0;
        static double MAXSALINITY_MEDWIN = 45.0;

        /// <summary>
        /// These limits are used by ChenMilleroComputation, with pressure in bar, the unit of the
        /// DepthToBar result.
        /// </summary>
        static double MINTEMPERATURE_UNESCO = 0.0;
        static double MAXTEMPERATURE_UNESCO = 40.0;
        static double MINPRESSURE_UNESCO = 0.0;
        static double MAXPRESSURE_UNESCO = 1000.0;
        static double MINSALINITY_UNESCO = 5.0;
        static double MAXSALINITY_UNESCO = 40.0;

        /// <summary>
        /// These limits have pressure in kg/cm², compared only after scaling by BAR_TO_KGPERCM2.
        /// </summary>
        static double MINTEMPERATURE_DEL_GROSSO = 0.0;
        static double MAXTEMPERATURE_DEL_GROSSO = 35.0;
        static double MINPRESSURE_DEL_GROSSO = 1.033;
        static double MAXPRESSURE_DEL_GROSSO = 1000.0;
        static double MINSALINITY_DEL_GROSSO = 29.0;
        static double MAXSALINITY_DEL_GROSSO = 41.0;

        /// <summary>
        /// Multiplies a value in bar to give kg/cm².
        /// </summary>
        static double BAR_TO_KGPERCM2 = 1.0197162129779282;

        /// <summary>
        /// Both Wilson limit sets share the temperature and kg/cm² pressure ranges and differ only
        /// in salinity.
        /// </summary>
        static double MINTEMPERATURE_WILSON2 = -4.0;
        static double MAXTEMPERATURE_WILSON2 = 30.0;
        static double MINPRESSURE_WILSON2 = 1.0;
        static double MAXPRESSURE_WILSON2 = 1000.0;
        static double MINSALINITY_WILSON2 = 0.0;
        static double MAXSALINITY_WILSON2 = 37.0;

        static double MINTEMPERATURE_WILSON1 = -4.0;
        static double MAXTEMPERATURE_WILSON1 = 30.0;
        static double MINPRESSURE_WILSON1 = 1.0;
        static double MAXPRESSURE_WILSON1 = 1000.0;
        static double MINSALINITY_WILSON1 = 33.0;
        static double MAXSALINITY_WILSON1 = 37.0;

        #endregion

    }
}
