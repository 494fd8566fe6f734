/*
 * How a NavTabControl shows the arrow buttons that scroll its tabs when they do not all fit:
 * always, only when needed (Auto, and likewise Clamped, Detached, Small, ArrowButtonsLeft and
 * RoundedRect, which also set their look), or never. Clamped greys an arrow that can go no
 * further, Detached leaves a gap between the tabs and the arrows, Small draws smaller arrows,
 * ArrowButtonsLeft puts them before the tabs and RoundedRect draws them as rounded buttons.
 */
namespace Ixmebex.UIControls
{
    public enum NavScrollButtonStyle
    {
        Always,
        Auto,
        Never,
        Clamped,
        Detached,
        Small,
        ArrowButtonsLeft,
        RoundedRect
    }
}
