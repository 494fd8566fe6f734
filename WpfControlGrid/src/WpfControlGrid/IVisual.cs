/*
 * A visual of the navigation grid that redraws itself from its host's current layout on Update.
 */
namespace WpfControlGrid
{
    public interface IVisual
    {
        void Update();
    }
}
