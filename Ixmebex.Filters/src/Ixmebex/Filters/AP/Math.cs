/*
 * Small numeric helpers that sit beside Complex in the AP namespace; the special functions use
 * Sqr for the square of a value.
 */
namespace Ixmebex.Filters.AP
{
    public static class Math
    {
        public static double Sqr(double x)
        {
            return x * x;
        }
    }
}
