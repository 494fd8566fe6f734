/*
 * Computes the error function, its complement, the standard normal cumulative distribution and
 * their inverses from fixed rational approximations evaluated in Horner form. Erf and Erfc call
 * each other across the 0.5 boundary. Erf uses its own polynomial below 0.5 and 1 - Erfc above it,
 * while Erfc uses 1 - Erf below 0.5 and its own ratio above it, so the recursion goes at most one
 * level deep besides Erfc's sign reflection. NormalDistribution is built on Erf and InvErf on
 * InvNormalDistribution, which IncompleteGamma also uses for its starting guess.
 */
namespace Ixmebex.Filters.SpecialFunctions {
    using System;
    
    /// <summary>
    /// Implementation of special mathematical functions.
    /// </summary>
    internal class ErrorFunction
    {
        public ErrorFunction()
        {
        }

        /// Error function
        /// 
        ///
        /// The integral is
        ///
        ///                           x 
        ///                            -
        ///                 2         | |          2
        ///   erf(x)  =  --------     |    exp( - t  ) dt.
        ///            sqrt(pi)      | |
        ///                           -
        ///                            0
        ///
        /// For 0 &lt;= |x| &lt; 1, erf(x) = x * P4(x**2)/Q5(x**2); otherwise
        /// erf(x) = 1 - erfc(x).
        ///
        /// ACCURACY:
        ///
        ///                      Relative error:
        /// arithmetic   domain     # trials      peak         rms
        ///    IEEE      0,1         30000       3.7e-16     1.0e-16
        public static double Erf(double x)
        {
            double xsq = 0;
            double s = 0;
            double p = 0;
            double q = 0;
            // The sign is stripped here and put back on the result, so Erf(-x) = -Erf(x).
            // Math.Sign returns 0 for 0, so Erf(0) is 0, and it throws ArithmeticException for
            // NaN.
            s = System.Math.Sign(x);
            x = System.Math.Abs(x);
            // Below 0.5 the value is a fixed factor times x·P(x²)/Q(x²).
            if (x < 0.5)
            {
                xsq = x * x;
                p = 0.007547728033418632;
                p = 0.2888051372075941 + xsq * p;
                p = 14.33838421917482 + xsq * p;
                p = 38.0140318123903 + xsq * p;
                p = 3017.827885365076 + xsq * p;
                p = 7404.071427101515 + xsq * p;
                p = 80437.36309608402 + xsq * p;
                q = 0;
                q = 1 + xsq * q;
                q = 38.01907139519394 + xsq * q;
                q = 658.0701554592405 + xsq * q;
                q = 6379.600173244283 + xsq * q;
                q = 34216.52579246285 + xsq * q;
                q = 80437.36309608402 + xsq * q;
                return s * 1.1283791670955126 * x * p / q;
            }
            // From 10 upward the result is taken as exactly ±1.
            if (x >= 10)
            {
                return s;
            }
            // Between 0.5 and 10, Erf defers to Erfc, which does not call back for x ≥ 0.5.
            return s * (1 - Erfc(x));
        }

        // Error function complement
        //
        //
        // SYNOPSIS:
        //
        // double x, y, erfc();
        //
        // y = erfc( x );
        //
        //
        // DESCRIPTION:
        //
        //
        //  erfc(x) = 1 - erf(x)
        //
        //                           inf. 
        //                             -
        //                  2         | |          2
        //   erfc(x)  =  --------     |    exp( - t  ) dt
        //               sqrt(pi)   | |
        //                           -
        //                            x
        //
        //
        // For small x, erfc(x) = 1 - erf(x); otherwise rational
        // approximations are computed.
        //
        //
        // ACCURACY:
        //
        //                      Relative error:
        // arithmetic   domain     # trials      peak         rms
        //    DEC       0, 9.3      10000       1.3e-16     2.4e-17
        //    IEEE      0,26.6      30000       5.0e-15     1.0e-15
        //
        public static double Erfc(double x)
        {
            double p = 0;
            double q = 0;
            // Negative x uses erfc(x) = 2 - erfc(-x); the recursive call gets a positive argument
            // and does not reflect again.
            if (x < 0)
            {
                return 2 - Erfc(-x);
            }
            // Below 0.5 the complement comes from Erf, which never calls Erfc for such x.
            if (x < 0.5)
            {
                return 1 - Erf(x);
            }
            // From 10 upward the result is taken as 0.
            if (x >= 10)
            {
                return 0;
            }
            // Between 0.5 and 10 the result is P(x)/Q(x), with degrees 7 and 8, multiplied by
            // Math.Exp of the negated AP.Math.Sqr(x).
            p = 0;
            p = 0.5641877825507398 + x * p;
            p = 9.675807882987266 + x * p;
            p = 77.08161730368428 + x * p;
            p = 368.5196154710011 + x * p;
            p = 1143.2620707038861 + x * p;
            p = 2320.4395902516353 + x * p;
            p = 2898.0293292167657 + x * p;
            p = 1826.3348842295113 + x * p;
            q = 1;
            q = 17.14980943627608 + x * q;
            q = 137.12559605006223 + x * q;
            q = 661.7361207107654 + x * q;
            q = 2094.3843677895397 + x * q;
            q = 4429.612803883682 + x * q;
            q = 6089.542423272444 + x * q;
            q = 4958.82756472114 + x * q;
            q = 1826.3348842295113 + x * q;
            return Math.Exp(-Ixmebex.Filters.AP.Math.Sqr(x)) * p / q;
        }

        // Cumulative distribution function of normal distribution
        //
        // x - argument
        //
        // ACCURACY:
        //
        // arithmetic     domain      #trials      peak         rms
        // DEC            0, 1         13000       3.1e-17     2.1e-18
        // DEC            0, 1       2000000       8.4e-17     2.2e-18
        // IEEE          -10,0        100000       1.4e-14     3.0e-16
        public static double NormalDistribution(double x)
        {
            // Cumulative probability of the standard normal: Erf of the scaled argument, shifted
            // from [-1, 1] to [0, 1]; NormalDistribution(0) is 0.5.
            return 0.5 * (Erf(x / 1.4142135623730951) + 1);
        }

        // Inverse of Error Function
        public static double InvErf(double e)
        {
            // Maps e in (-1, 1) to the probability (e + 1)/2 and rescales the normal quantile, so
            // InvErf(0) is 0. At or beyond ±1 the ±1E+300 from InvNormalDistribution is divided by
            // Math.Sqrt(2).
            return InvNormalDistribution(0.5 * (e + 1)) / Math.Sqrt(2);
        }

        // Inverse of the cumulative distribution function of normal distribution
        //
        // ACCURACY:
        //
        // arithmetic    domain        # trials     peak         rms
        //    IEEE     -1, 1            50000      3.7e-15    8.4e-16
        public static double InvNormalDistribution(double y0)
        {
            double expm2 = 0;
            double s2Pi = 0;
            double x = 0;
            double y = 0;
            double z = 0;
            double y2 = 0;
            double x1 = 0;
            int code = 0;
            double p0 = 0;
            double q0 = 0;
            double p1 = 0;
            double q1 = 0;
            double p2 = 0;
            double q2 = 0;
            expm2 = 0.1353352832366127;
            s2Pi = 2.5066282746310007;
            // Probabilities at or beyond 0 and 1 return -1E+300 and 1E+300 without any
            // approximation.
            if (y0 <= 0)
            {
                return -1E+300;
            }
            if (y0 >= 1)
            {
                return 1E+300;
            }
            // code = 1 marks the lower tail. A y above 1 - expm2 is reflected to 1 - y and code is
            // cleared, and lower-tail results are negated at the end.
            code = 1;
            y = y0;
            if (y > 1 - expm2)
            {
                y = 1 - y;
                code = 0;
            }
            // In the central band, expm2 < y ≤ 1 - expm2, a rational function of (y - 0.5)² gives
            // the quantile directly; y0 = 0.5 returns 0.
            if (y > expm2)
            {
                y = y - 0.5;
                y2 = y * y;
                p0 = -59.96335010141079;
                p0 = 98.00107541859997 + y2 * p0;
                p0 = -56.67628574690703 + y2 * p0;
                p0 = 13.931260938727968 + y2 * p0;
                p0 = -1.2391658386738125 + y2 * p0;
                q0 = 1;
                q0 = 1.9544885833814176 + y2 * q0;
                q0 = 4.676279128988815 + y2 * q0;
                q0 = 86.36024213908905 + y2 * q0;
                q0 = -225.46268785411937 + y2 * q0;
                q0 = 200.26021238006066 + y2 * q0;
                q0 = -82.03722561683334 + y2 * q0;
                q0 = 15.90562251262117 + y2 * q0;
                q0 = -1.1833162112133 + y2 * q0;
                x = y + y * y2 * p0 / q0;
                x = x * s2Pi;
                return x;
            }
            // In the tails, with x = sqrt(-2 ln y), the answer is x - ln(x)/x minus a correction
            // z·P(z)/Q(z) in z = 1/x, using separate coefficient sets below and above x = 8.
            // Example: y0 = 0.975 is reflected to y = 0.025, giving x ≈ 2.716 and a result of
            // about 1.96, left positive because code is 0.
            x = Math.Sqrt(-(2 * Math.Log(y)));
            double x0 = x - (Math.Log(x) / x);
            z = 1 / x;
            if (x < 8)
            {
                p1 = 4.0554489230596245;
                p1 = 31.525109459989388 + z * p1;
                p1 = 57.16281922464213 + z * p1;
                p1 = 44.08050738932008 + z * p1;
                p1 = 14.684956192885803 + z * p1;
                p1 = 2.1866330685079025 + z * p1;
                p1 = -0.1402560791713545 + z * p1;
                p1 = -0.03504246268278482 + z * p1;
                p1 = -0.0008574567851546854 + z * p1;
                q1 = 1;
                q1 = 15.779988325646675 + z * q1;
                q1 = 45.39076351288792 + z * q1;
                q1 = 41.3172038254672 + z * q1;
                q1 = 15.04253856929075 + z * q1;
                q1 = 2.504649462083094 + z * q1;
                q1 = -0.1421829228547878 + z * q1;
                q1 = -0.038080640769157834 + z * q1;
                q1 = -0.0009332594808954575 + z * q1;
                x1 = z * p1 / q1;
            }
            else
            {
                p2 = 3.2377489177694603;
                p2 = 6.915228890689842 + z * p2;
                p2 = 3.9388102529247444 + z * p2;
                p2 = 1.3330346081580755 + z * p2;
                p2 = 0.2014853895491791 + z * p2;
                p2 = 0.012371663481782003 + z * p2;
                p2 = 0.00030158155350823543 + z * p2;
                p2 = 2.658069746867375E-06 + z * p2;
                p2 = 6.239745391849833E-09 + z * p2;
                q2 = 1;
                q2 = 6.02427039364742 + z * q2;
                q2 = 3.6798356385616087 + z * q2;
                q2 = 1.3770209948908132 + z * q2;
                q2 = 0.21623699359449666 + z * q2;
                q2 = 0.01342040060885432 + z * q2;
                q2 = 0.00032801446468212774 + z * q2;
                q2 = 2.8924786474538064E-06 + z * q2;
                q2 = 6.790194080099813E-09 + z * q2;
                x1 = z * p2 / q2;
            }
            x = x0 - x1;
            if (code != 0)
            {
                x = -x;
            }
            return x;
        }
    }
}
