/*
 * The open dialog of a vehicle's outline (shape) file: the shared file browse dialog titled for
 * shape files, listing the frame's stored shapes and importing new ones through ShapeFileTransfer.
 */
namespace Ixmebex.UIControls
{
    public class ShapeFileOpenBrowseForm : FileOpenBrowseForm
    {
        public ShapeFileOpenBrowseForm()
        {
            Text = "Open Shape File";
        }
    }
}
