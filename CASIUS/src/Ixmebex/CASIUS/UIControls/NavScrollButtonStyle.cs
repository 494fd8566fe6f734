/*
 * When a NavTabControl shows scroll buttons for tab headers that do not fit.
 */
namespace Ixmebex.CASIUS.UIControls
{
    public enum NavScrollButtonStyle
    {
        Always,
        Auto,
        Never
    }
}
