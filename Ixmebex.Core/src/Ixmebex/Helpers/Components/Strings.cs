/*
 * Shared names used by the suite's components, such as the names given to their locks.
 */
namespace Ixmebex.Helpers.Components
{
    public static class Strings
    {
        public const string LevelName = "ObservationStore";
        public const string LevelNamePositionSubscriptions = "PositionSubscriptions";
    }
}
