/*
 * Reads a local file whole and passes its bytes to the injected environmental manager for saving,
 * returning that manager's result.
 */
using System.IO;
using Ixmebex.Environmental;

namespace Ixmebex.UIControls
{
    public class SSPFileTransfer: IFileTransfer
    {
        IEnvironmentalManager m_EnvironmentalManagerInterface;

        public SSPFileTransfer(IEnvironmentalManager iem)
        {
            m_EnvironmentalManagerInterface = iem;
        }
        public string SendFile(string sSourceFileName, string sDestinationFileName = null)
        {
            FileInfo f = new FileInfo(sSourceFileName);
            // A missing source file yields null instead of an exception.
            if (!f.Exists)
                return null;
            byte[] byts = File.ReadAllBytes(sSourceFileName);
            // f.Name keeps only the file name and extension, dropping the directory.
            return m_EnvironmentalManagerInterface.SaveSSPFile(f.Name, byts);
        }
    }
}
