/*
 * The table's drawn parts (background, frame, header and data cells): Update redraws a part from
 * its state, ShowNextAnimationFrame steps an animated cell image on and redraws it, and
 * ResetAnimation starts the animation again from its first frame.
 */
namespace Ixmebex.WpfControls
{
    public interface IVisual
    {
        void Update();

        void ShowNextAnimationFrame();

        void ResetAnimation();
    }
}
