/*
 * What a FileBrowseForm is opened for; it sets the dialog's title and accept-button caption.
 */
namespace Ixmebex.UIControls
{
    public enum BrowseMode
    {
        OpenFile,
        FileOpen,
        FileSave,
        ImportFile,
        Load
    }
}
