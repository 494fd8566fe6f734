/*
 * Computes the gamma function and the natural logarithm of its absolute value from fixed rational
 * and asymptotic approximations. Both use the recurrence gamma(x+1) = x·gamma(x) to move the
 * argument into a narrow band where a ratio of polynomials is accurate. Large magnitudes go to
 * GammaStirling in Gamma and to an asymptotic series in LnGamma, and large negative arguments go
 * through the reflection formula. LnGamma reports the sign through its ref parameter, and
 * IncompleteGamma uses it for the log prefactor.
 */
namespace Ixmebex.Filters.SpecialFunctions {
    using System;

    /// <summary>
    /// Implementation of the gamma function and its natural logarithm.
    /// </summary>
    internal class GammaFunction
    {
        public GammaFunction()
        {
        }

        /// <summary>
        /// Gamma function
        /// </summary>
        public static double Gamma(double x)
        {
            double p = 0;
            double pp = 0;
            double q = 0;
            double qq = 0;
            double z = 0;
            double sgnGam = 0;

            sgnGam = 1;
            q = Math.Abs(x);
            // Magnitudes above 33 go to GammaStirling. A negative argument uses reflection,
            // |gamma(x)| = pi / |q·sin(pi·z)·gamma(q)| with q = |x|, and the sign comes from the
            // parity of floor(q).
            if (q > 33)
            {
                if (x < 0)
                {
                    p = (int)Math.Floor(q);
                    if ((int)Math.Round(p) % 2 == 0)
                    {
                        sgnGam = -1;
                    }
                    // z is brought within 0.5 of an integer so that the sine argument stays small;
                    // the Abs below drops its sign.
                    z = q - p;
                    if (z > 0.5)
                    {
                        p = p + 1;
                        z = q - p;
                    }
                    z = q * Math.Sin(Math.PI * z);
                    z = Math.Abs(z);
                    z = Math.PI / (z * GammaStirling(q));
                }
                else
                {
                    z = GammaStirling(x);
                }
                return sgnGam * z;
            }

            // Otherwise z collects the factors of the recurrence while x moves down into [2,3).
            // Example: 4.5 steps to 3.5 and then 2.5 with z = 3.5·2.5 = 8.75, so gamma(4.5) =
            // 8.75·gamma(2.5).
            z = 1;
            while (x >= 3)
            {
                x = x - 1;
                z = z * x;
            }
            // Negative x is raised by dividing z by each x passed; once x is within 1E-09 below
            // zero, the small-argument formula gives the result.
            while (x < 0)
            {
                if (x > -1E-09)
                {
                    return z / ((1 + 0.5772156649015329 * x) * x);
                }
                z = z / x;
                x = x + 1;
            }
            // Arguments between 0 and 2 are raised the same way; for example, 0.5 gives z =
            // 1/(0.5·1.5) and x = 2.5.
            while (x < 2)
            {
                if (x < 1E-09)
                {
                    return z / ((1 + 0.5772156649015329 * x) * x);
                }
                z = z / x;
                x = x + 1;
            }
            // gamma(2) is 1, so z alone is the answer here; for example, x = 3 leaves z = 2.
            if (x == 2)
            {
                return z;
            }

            // After subtracting 2, x lies in [0,1), and the ratio of the two Horner-evaluated
            // polynomials approximates gamma(2 + x), which is then scaled by z.
            x = x - 2;
            pp = 0.00016011952247675185;
            pp = 0.0011913514700658638 + x * pp;
            pp = 0.010421379756176158 + x * pp;
            pp = 0.04763678004571372 + x * pp;
            pp = 0.20744822764843598 + x * pp;
            pp = 0.4942148268014971 + x * pp;
            pp = 1 + x * pp;
            qq = -2.3158187332412014E-05;
            qq = 0.0005396055804933034 + x * qq;
            qq = -0.004456419138517973 + x * qq;
            qq = 0.011813978522206043 + x * qq;
            qq = 0.035823639860549865 + x * qq;
            qq = -0.23459179571824335 + x * qq;
            qq = 0.0714304917030273 + x * qq;
            qq = 1 + x * qq;
            return z * pp / qq;
        }

        /// <summary>
        /// Natural logarithm of the gamma function
        /// </summary>
        /// <param name="x">Argument</param>
        /// <param name="sgnGam">Receives the sign of the gamma function</param>
        /// <returns>Logarithm of the absolute value of gamma(x)</returns>
        public static double LnGamma(double x, ref double sgnGam)
        {
            double a = 0;
            double b = 0;
            double c = 0;
            double p = 0;
            double q = 0;
            double u = 0;
            double w = 0;
            double z = 0;
            double logPi = 0;
            double ls2Pi = 0;
            double tmp = 0;

            // The sign defaults to positive; only negative arguments can change it.
            sgnGam = 1;
            logPi = 1.1447298858494002;
            ls2Pi = 0.9189385332046728;
            // Below -34 the reflection formula is applied to logarithms, with w = ln gamma(-x);
            // the sign comes from the parity of floor(-x), as in Gamma.
            if (x < -34)
            {
                q = -x;
                w = LnGamma(q, ref tmp);
                p = (int)Math.Floor(q);
                if ((int)Math.Round(p) % 2 == 0)
                {
                    sgnGam = -1;
                }
                else
                {
                    sgnGam = 1;
                }
                z = q - p;
                // The fractional part is folded to at most 0.5, keeping the sine argument small
                // and positive.
                if (z > 0.5)
                {
                    p = p + 1;
                    z = p - q;
                }
                z = q * Math.Sin(Math.PI * z);
                return logPi - Math.Log(z) - w;
            }
            // From -34 up to 13 the recurrence is used: u = x + p steps into [2,3) and z holds the
            // product of the skipped factors. Example: 5.5 gives u = 2.5, p = -3 and z =
            // 4.5·3.5·2.5 = 39.375.
            if (x < 13)
            {
                z = 1;
                p = 0;
                u = x;
                while (u >= 3)
                {
                    p = p - 1;
                    u = x + p;
                    z = z * u;
                }
                while (u < 2)
                {
                    z = z / u;
                    p = p + 1;
                    u = x + p;
                }
                // A negative product means gamma(x) is negative; the logarithm is then taken of
                // its magnitude.
                if (z < 0)
                {
                    sgnGam = -1;
                    z = -z;
                }
                else
                {
                    sgnGam = 1;
                }
                if (u == 2)
                {
                    return Math.Log(z);
                }
                // p - 2 shifts x into [0,1), for example 5.5 + (-5) = 0.5, and x·b/c approximates
                // ln gamma(2 + x).
                p = p - 2;
                x = x + p;
                b = -1378.2515256912086;
                b = -38801.631513463784 + x * b;
                b = -331612.9927388712 + x * b;
                b = -1162370.974927623 + x * b;
                b = -1721737.0082083966 + x * b;
                b = -853555.6642457654 + x * b;
                c = 1;
                c = -351.81570143652345 + x * c;
                c = -17064.210665188115 + x * c;
                c = -220528.59055385445 + x * c;
                c = -1139334.4436798252 + x * c;
                c = -2532523.0717758294 + x * c;
                c = -2018891.4143353277 + x * c;
                p = x * b / c;
                return Math.Log(z) + p;
            }

            // From 13 up the leading Stirling terms are used. Above 1E+08 no correction is added,
            // from 1000 a three-term series in 1/x² is added, and below 1000 a five-coefficient
            // polynomial is used.
            q = (x - 0.5) * Math.Log(x) - x + ls2Pi;
            if (x > 100000000)
            {
                return q;
            }
            p = 1 / (x * x);
            if (x >= 1000)
            {
                q = q + ((0.0007936507936507938 * p - 0.002777777777777778) * p + 0.08333333333333333) / x;
            }
            else
            {
                a = 0.0008116141674705084;
                a = -0.0005950619042843014 + p * a;
                a = 0.0007936503404577169 + p * a;
                a = -0.002777777777300997 + p * a;
                a = 0.0833333333333332 + p * a;
                q = q + a / x;
            }
            return q;
        }

        /// <summary>
        /// Stirling's formula for the gamma function
        /// </summary>
        private static double GammaStirling(double x)
        {
            double y = 0;
            double w = 0;
            double stir = 0;

            // Multiplies a correction polynomial in 1/x by x^(x-0.5)·e^-x and a constant factor;
            // Gamma calls it only for arguments whose magnitude is above 33.
            w = 1 / x;
            stir = 0.0007873113957930937;
            stir = -0.00022954996161337813 + w * stir;
            stir = -0.0026813261780578124 + w * stir;
            stir = 0.0034722222160545866 + w * stir;
            stir = 0.08333333333334822 + w * stir;
            w = 1 + w * stir;
            y = Math.Exp(x);
            // For large x the power is split as v·(v/e^x) with v = x^(x/2 - 0.25), since v·v =
            // x^(x-0.5); this keeps each intermediate smaller than a single Pow call would
            // produce.
            if (x > 143.01608)
            {
                double v = Math.Pow(x, 0.5 * x - 0.25);
                y = v * (v / y);
            }
            else
            {
                y = Math.Pow(x, x - 0.5) / y;
            }
            return 2.5066282746310007 * y * w;
        }
    }
}
