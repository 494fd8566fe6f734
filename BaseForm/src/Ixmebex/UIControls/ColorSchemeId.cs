/*
 * The colour schemes a base window can be drawn in: the standard dark night scheme (steel blue on
 * black), the light Earth scheme (black on white smoke) or the Orange scheme (orange on black).
 */
namespace Ixmebex.UIControls
{
    public enum ColorSchemeId
    {
        Standard,
        Earth,
        Orange
    }
}
