/*
 * The sizes an image provider can be asked for.
 */
namespace Ixmebex.UIControls
{
    public enum ImageSize
    {
        Small,
        Large
    }
}
