/*
 * Sends a local file to the component that keeps files of its kind (jobs, shapes, sound-speed
 * profiles) and returns where that component stored it, or null when the source file is missing.
 */
namespace Ixmebex.UIControls
{
    public interface IFileTransfer
    {
        string SendFile(string sSourceFileName, string sDestinationFileName = null);
    }
}
