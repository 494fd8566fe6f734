/*
 * Integrity levels an INS position observation carries in its integer Integrity value. Zero is
 * the level a source sets when the position is not to be trusted (not initialised, no navigation
 * quality yet, stale heading), so outputs treat it as a rejected position.
 */
namespace Ixmebex.Observations
{
    public static class ObservationIntegrity
    {
        public const int BadRejected = 0;
    }
}
