/*
 * Names the two directions, up or down, a counter trips.
 */
namespace Ixmebex.SystemManager
{
    /// <summary>
    /// Specifies the direction a counter tripped.
    /// </summary>
    public enum TripDirection
    {
        Up,
        Down
    }
}
