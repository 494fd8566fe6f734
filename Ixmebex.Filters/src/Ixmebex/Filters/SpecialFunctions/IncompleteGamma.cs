/*
 * Computes the regularized incomplete gamma integrals and the inverse of the upper one, which the
 * chi-square functions use. IncompleteGammaIntegral sums a power series and
 * ComplementedIncompleteGammaIntegral evaluates a continued fraction. Each passes arguments
 * outside its own region to the other and returns 1 minus that result, so every call ends in
 * exactly one of the two expansions. Both get the prefactor x^a·e^-x/gamma(a) in log form from
 * GammaFunction.LnGamma. The inverse starts from a guess that uses
 * ErrorFunction.InvNormalDistribution, refines it with Newton steps and finishes with a guarded
 * bracket search.
 */
namespace Ixmebex.Filters.SpecialFunctions {
    using System;
    
    /// <summary>
    /// Implementation of special mathematical functions.
    /// </summary>
    internal class IncompleteGamma
    {
        public IncompleteGamma()
        {
        }
        /// <summary>
        /// Incomplete gamma integral
        /// </summary>
        /// <description>
        /// The function is defined by:
        /// igam(a,x) = 1/Gamma(x) * Integral from 0 to x of exp(-t) t^(a-1) dt
        /// 
        /// In this implementation both arguments must be positive.
        /// The integral is evaluated by either a power series or
        /// continued fraction expansion, depending on the relative
        /// values of a and x.
        /// </description>
        /// <accuracy>
        /// 9 significant digits (excluding underflow near zero)
        /// </accuracy>
        public static double IncompleteGammaIntegral(double a, double x)
        {
            double epsilon = 0;
            double ans = 0;
            double ax = 0;
            double c = 0;
            double r = 0;
            double sign = 0;

            epsilon = 1E-15;

            // Special cases
            if ((x <= 0) | (a <= 0))
            {
                // Non-positive arguments return 0, so ChiSquare with x ≤ 0 also returns 0.
                return 0;
            }
            // When x is above both 1 and a, the continued fraction is used instead. It does not
            // pass the call back, because its own handoff needs x < 1 or x < a.
            if ((x > 1) & (x > a))
            {
                return 1 - ComplementedIncompleteGammaIntegral(a, x);
            }

            // Logarithm of the prefactor. LnGamma's signature needs the sign argument, but it is
            // not read, since a > 0 here.
            ax = a * Math.Log(x) - x - GammaFunction.LnGamma(a, ref sign);
            // If the logarithm is below this threshold, the result is taken as 0 and no series is
            // summed.
            if (ax < -709.782712893384)
            {
                return 0;
            }
            ax = Math.Exp(ax);
            // The series sums x^k / ((a+1)…(a+k)): each term is the previous one times x/r with r
            // = a + k, and the loop ends when a term is at most epsilon relative to the sum.
            // Example: a = 1 and x = 0.5 give terms 1, 0.25, 0.0417, … summing to (e^0.5 - 1)/0.5
            // ≈ 1.2974, and the result 1.2974·0.5·e^-0.5 ≈ 0.3935 equals 1 - e^-0.5.
            r = a;
            c = 1;
            ans = 1;
            do
            {
                r = r + 1;
                c = c * x / r;
                ans = ans + c;
            }
            while (c / ans > epsilon);
            return ans * ax / a;
        }
        /// <summary>
        /// Complemented incomplete gamma integral
        /// </summary>
        /// <description>
        /// <para>
        /// The function is defined by:
        /// igamc(a,x)   =   1 - igam(a,x)
        /// 
        /// inf.
        /// 
        /// = 1/Gamma(a) * Integral   exp(-t) t^(a-1) dt
        /// 
        /// x
        /// 
        /// In this implementation both arguments must be positive.
        /// The integral is evaluated by either a power series or
        /// continued fraction expansion, depending on the relative
        /// values of a and x.
        /// </para>
        /// </description>
        /// <accuracy>
        /// 9 significant digits (excluding underflow near zero)
        /// </accuracy>
        public static double ComplementedIncompleteGammaIntegral(double a, double x)
        {
            double epsilon = 0;
            double big = 0;
            double bigInv = 0;
            double ans = 0;
            double ax = 0;
            double c = 0;
            double yc = 0;
            double r = 0;
            double t = 0;
            double y = 0;
            double z = 0;
            double pk = 0;
            double pkm1 = 0;
            double pkm2 = 0;
            double qk = 0;
            double qkm1 = 0;
            double qkm2 = 0;
            double sign = 0;

            epsilon = 1E-15;

            // big = 2^52
            big = 4.503599627370496E+15;
            bigInv = 2.220446049250313E-16;

            if ((x <= 0) | (a <= 0))
            {
                // Non-positive arguments return 1, the complement of IncompleteGammaIntegral's 0.
                return 1;
            }
            // Small x, or x below a, uses the series instead; with x ≥ 1 and x ≥ a the series
            // routine does not pass the call back.
            if ((x < 1) | (x < a))
            {
                return 1 - IncompleteGammaIntegral(a, x);
            }
            ax = a * Math.Log(x) - x - GammaFunction.LnGamma(a, ref sign);
            // Below the same threshold the upper tail is taken as 0.
            if (ax < -709.782712893384)
            {
                return 0;
            }

            // Compute  x**a * exp(-x) / gamma(a)
            ax = Math.Exp(ax);

            // Continued fraction
            y = 1 - a;
            // The convergents pk/qk start from p values 1 and x + 1 and q values x and (x + 2 -
            // a)·x. Each step applies the three-term recurrence, with z rising by 2 and y·c as the
            // partial numerator.
            z = x + y + 1;
            c = 0;
            pkm2 = 1;
            qkm2 = x;
            pkm1 = x + 1;
            qkm1 = z * x;
            ans = pkm1 / qkm1;
            do
            {
                c = c + 1;
                y = y + 1;
                z = z + 2;
                yc = y * c;
                pk = pkm1 * z - pkm2 * yc;
                qk = qkm1 * z - qkm2 * yc;
                // A zero denominator skips the update and forces another pass by setting t to 1.
                if (qk != 0)
                {
                    r = pk / qk;
                    // t is the relative change between successive convergents; iteration stops
                    // once it is at most epsilon.
                    t = Math.Abs((ans - r) / r);
                    ans = r;
                }
                else
                {
                    t = 1;
                }

                // shift
                pkm2 = pkm1;
                pkm1 = pk;
                qkm2 = qkm1;
                qkm1 = qk;
                // When pk grows past big, all four recurrence terms are multiplied by bigInv.
                // Numerator and denominator are scaled alike, so later ratios pk/qk are unchanged
                // while the values stay in range.
                if (Math.Abs(pk) > big)
                {

                    // magnify
                    pkm2 = pkm2 * bigInv;
                    pkm1 = pkm1 * bigInv;
                    qkm2 = qkm2 * bigInv;
                    qkm1 = qkm1 * bigInv;
                }
            }
            while (t > epsilon);
            // Example: for a = 1 the first convergent is already 1/x and the next one repeats it,
            // so t = 0 and the loop stops, giving x·e^-x·(1/x) = e^-x.
            return ans * ax;
        }

        /// <summary>
        /// Inverse of complemented incomplete gamma integral
        /// </summary>
        /// <description>
        /// <para>
        /// Given p, the function finds x such that
        /// 
        /// igamc( a, x ) = p.
        /// 
        /// Starting with the approximate value
        /// 
        /// 3
        /// x = a t
        /// 
        /// where
        /// 
        /// t = 1 - d - ndtri(p) sqrt(d)
        /// 
        /// and
        /// 
        /// d = 1/9a,
        /// 
        /// the routine performs up to 10 Newton iterations to find the
        /// root of igamc(a,x) - p = 0.
        /// 
        /// In this implementation both arguments must be positive.
        /// The integral is evaluated by either a power series or
        /// continued fraction expansion, depending on the relative
        /// values of a and x.
        /// </para>
        /// </description>
        /// <param name="a">Argument 1</param>
        /// <param name="y0">Argument 2</param>
        /// <returns>Inverse of complemented incomplete gamma integral</returns>
        public static double InvComplementedIncompleteGammaIntegral(double a, double y0)
        {
            double epsilon = 0;
            double big = 0;
            double x0 = 0;
            double x1 = 0;
            double x = 0;
            double yl = 0;
            double yh = 0;
            double y = 0;
            double d = 0;
            double lgm = 0;
            double ditherThreshold = 0;
            int i = 0;
            int dir = 0;
            double sign = 0;

            epsilon = 1E-15;
            big = 4.503599627370496E+15;
            // x0 is the upper bracket, where igamc is below y0 (that value is kept in yl), and x1
            // is the lower bracket, where it is above y0 (kept in yh). x0 starts at big to mark
            // that no upper bound is known yet.
            x0 = big;
            yl = 0;
            x1 = 0;
            yh = 1;
            ditherThreshold = 5 * epsilon;

            // Approximation to the inverse
            d = 1 / (9 * a);
            y = 1 - d - ErrorFunction.InvNormalDistribution(y0) * Math.Sqrt(d);
            x = a * y * y * y;
            // lgm, ln gamma(a), is computed once and reused in every derivative below.
            lgm = GammaFunction.LnGamma(a, ref sign);

            // Newton iterations
            for (i = 0; i < 10; i++)
            {
                // Newton's method stops if x leaves the bracket, if igamc falls outside [yl, yh],
                // or if the derivative's logarithm is below the threshold; d = 0.0625 then becomes
                // the starting growth rate for the bound search.
                if ((x > x0) | (x < x1))
                {
                    d = 0.0625;
                    break;
                }

                // igamc is decreasing function of x.
                y = ComplementedIncompleteGammaIntegral(a, x);
                if ((y < yl) | (y > yh))
                {
                    d = 0.0625;
                    break;
                }
                // Because igamc decreases in x, a value below y0 means x is too large and tightens
                // the upper bracket; otherwise it tightens the lower one.
                if (y < y0)
                {
                    x0 = x;
                    yl = y;
                }
                else
                {
                    x1 = x;
                    yh = y;
                }

                // Compute the derivative of the function at this point.
                d = (a - 1) * Math.Log(x) - x - lgm;
                if (d < -709.782712893384)
                {
                    d = 0.0625;
                    break;
                }
                d = -Math.Exp(d);

                // Compute the step to the next approximation of x.
                d = (y - y0) / d;
                // Converged when the Newton step is below epsilon relative to x.
                if (Math.Abs(d / x) < epsilon)
                {

                    // Done.
                    return x;
                }
                x = x - d;
            }

            // No upper bound found yet: step upwards until one is found.
            if (x0 == big)
            {
                if (x <= 0)
                {
                    x = 1;
                }
                while (x0 == big)
                {
                    x = (1 + d) * x;
                    y = ComplementedIncompleteGammaIntegral(a, x);
                    if (y < y0)
                    {
                        x0 = x;
                        yl = y;
                        break;
                    }
                    d = d + d;
                }
            }

            // Resort to bisection search.
            d = 0.5;
            dir = 0;
            for (i = 0; i < 400; i++)
            {
                x = x1 + d * (x0 - x1);
                y = ComplementedIncompleteGammaIntegral(a, x);
                // The search stops when the bracket width relative to x0 + x1 is below
                // ditherThreshold, when y is that close to y0 relatively, or when x reaches 0;
                // after 400 passes the last x is returned.
                lgm = (x0 - x1) / (x1 + x0);
                if (Math.Abs(lgm) < ditherThreshold)
                {
                    break;
                }
                lgm = (y - y0) / y0;
                if ((Math.Abs(lgm) < ditherThreshold) || (x <= 0))
                {
                    break;
                }
                if (y >= y0)
                {
                    x1 = x;
                    yh = y;
                    if (dir < 0)
                    {
                        dir = 0;
                        d = 0.5;
                    }
                    else
                    {
                        if (dir > 1)
                        {
                            d = 0.5 * d + 0.5;
                        }
                        else
                        {
                            d = (y0 - yl) / (yh - yl);
                        }
                    }
                    dir = dir + 1;
                }
                else
                {
                    x0 = x;
                    yl = y;
                    if (dir > 0)
                    {
                        dir = 0;
                        d = 0.5;
                    }
                    else
                    {
                        if (dir < -1)
                        {
                            d = 0.5 * d;
                        }
                        else
                        {
                            d = (y0 - yl) / (yh - yl);
                        }
                    }
                    dir = dir - 1;
                }
            }
            return x;
        }
    }
}
