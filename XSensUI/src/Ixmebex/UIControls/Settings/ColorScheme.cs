/*
 * Named colour schemes for the ColourScheme user setting (0 is the darkest scheme). The
 * attitude-sensor tool starts in the control-room scheme, the dark one that suits its black panels.
 */
namespace Ixmebex.UIControls.Settings
{
    public static class ColorScheme
    {
        public const int ControlRoom = 0;
    }
}
