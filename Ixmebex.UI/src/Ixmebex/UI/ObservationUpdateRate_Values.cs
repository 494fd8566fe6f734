/*
 * The attitude read-out update rate (Hz) that switches its feed off.
 */
namespace Ixmebex.UI
{
    public enum ObservationUpdateRate_Values
    {
        ObservationUpdateRate_Off = 0
    }
}
