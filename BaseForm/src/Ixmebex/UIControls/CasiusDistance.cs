/*
 * The distance box of the CASIUS calibration pages: a UACDistance holding metres and showing them
 * in the user's distance unit.
 */
namespace Ixmebex.UIControls
{
    public class CasiusDistance : UACDistance
    {
    }
}
