/*
 * The caption of a FileBrowseForm's cancel button: "Cancel" for Standard, CancelOnly and Delete,
 * "Close" for Close. CancelOnly also hides the accept button, so files are chosen by
 * double-clicking.
 */
namespace Ixmebex.UIControls
{
    public enum CancelButtonLook
    {
        Standard,
        CancelOnly,
        Close,
        Delete
    }
}
