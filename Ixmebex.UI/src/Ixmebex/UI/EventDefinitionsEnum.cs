/*
 * The main window's event IDs, raised under MainUICore's component UID. UserTransaction1 to 4
 * log a user's action from the four LogUserTransaction overloads, each with that overload's
 * strings (command, target and values). No part numbers them, so they count from 1. Constants,
 * because the event manager takes the ID as an int.
 */
namespace Ixmebex.UI
{
    public static class EventDefinitionsEnum
    {
        public const int UserTransaction1 = 1;
        public const int UserTransaction2 = 2;
        public const int UserTransaction3 = 3;
        public const int UserTransaction4 = 4;
    }
}
