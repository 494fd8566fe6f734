/*
 * Supplies one image in the sizes it supports.
 */
using System.Drawing;

namespace Ixmebex.UIControls
{
    public interface IImageProvider
    {
        bool IsImageSupported(ImageSize size);
        Image GetImage(ImageSize size);
    }
}
