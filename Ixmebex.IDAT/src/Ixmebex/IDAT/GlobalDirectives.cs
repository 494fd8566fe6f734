/*
 * Build-wide switches for the data-analysis plots: DEBUG_MODE is true only in a debug build, where
 * the plot channels show their point labels.
 */
namespace Ixmebex.IDAT
{
    public static class GlobalDirectives
    {
#if DEBUG
        public const bool DEBUG_MODE = true;
#else
        public const bool DEBUG_MODE = false;
#endif
    }
}
