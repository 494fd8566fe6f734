/*
 * The colour schemes a base window can be drawn in: the standard dark night scheme (steel blue on
 * black) or the light Earth scheme (black on white smoke).
 */
namespace Ixmebex.UIControls
{
    public enum ColorSchemeId
    {
        Standard,
        Earth
    }
}
