/*
 * The colour schemes by the name the windows set them with (ColorScheme = ColorSchemes.Orange).
 */
namespace Ixmebex.UIControls
{
    public static class ColorSchemes
    {
        public const ColorSchemeId Orange = ColorSchemeId.Orange;
    }
}
