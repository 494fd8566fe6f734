/*
 * Supplies images by key, each in the sizes its provider supports.
 */
using System.Drawing;

namespace Ixmebex.UIControls
{
    public interface IMultipleImageProvider
    {
        int ImageProviderCount { get; }
        bool IsImageSupported(object key, ImageSize size);
        Image GetImage(object key, ImageSize size);
    }
}
