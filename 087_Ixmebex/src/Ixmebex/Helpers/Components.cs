/*
 * Shared names of the suite's components, such as the names given to their locks.
 */
namespace Ixmebex.Helpers
{
    public static class Components
    {
        public static class Strings
        {
            public const string LevelNamePositionSubscriptions = "PositionSubscriptions";
        }
    }
}
