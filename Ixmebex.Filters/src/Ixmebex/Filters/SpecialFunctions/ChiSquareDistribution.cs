/*
 * Provides chi-square distribution functions built on IncompleteGamma. With v degrees of freedom,
 * the cumulative probability is the regularized lower incomplete gamma at (v/2, x/2), the upper
 * tail is its complement, and the inverse doubles the incomplete-gamma inverse taken at v/2.
 */
namespace Ixmebex.Filters.SpecialFunctions {
    /// <summary>
    /// Implementation of special mathematical functions.
    /// </summary>
    internal class ChiSquareDistribution
    {

        public ChiSquareDistribution()
        {
        }

        /// <summary>
        /// Chi-square distribution
        /// </summary>
        public static double ChiSquare(double v, double x)
        {
            return IncompleteGamma.IncompleteGammaIntegral(v / 2, x / 2);
        }

        /// <summary>
        /// Complemented chi-square distribution
        /// </summary>
        public static double ChiSquareComplemented(double v, double x)
        {
            return IncompleteGamma.ComplementedIncompleteGammaIntegral(v / 2, x / 2);
        }

        /// <summary>
        /// Inverse of the complemented chi-square distribution
        /// </summary>
        public static double InvChiSquare(double v, double y)
        {
            // Example: v = 2 and y = 0.05 give a = 1, where the upper tail is e^-x = 0.05, so x ≈
            // 2.996 and the result is about 5.99.
            return 2 * IncompleteGamma.InvComplementedIncompleteGammaIntegral(0.5 * v, y);
        }
    }
}
