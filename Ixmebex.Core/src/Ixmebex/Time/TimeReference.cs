/*
 * The running system's time reference for code that is handed no time provider: the time
 * converter the system's time provider published last (every change of its clock relationships
 * publishes a new one), or null while no time provider exists.
 */
namespace Ixmebex.Time
{
    public static class TimeReference
    {
        private static volatile ITimeConverter s_Converter;

        internal static void Publish(ITimeConverter converter)
        {
            s_Converter = converter;
        }

        public static ITimeConverter GetTimeConverterSnapshot()
        {
            return s_Converter;
        }
    }
}
