/*
 * Copies an outside DXF drawing into the job's backdrop store: the file is read as text and
 * handed, under the destination name (or its own name), to the reference frame manager.
 */
using System.IO;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.UIControls
{
    public class BackdropFileTransfer : IFileTransfer
    {
        private readonly IReferenceFrameManager m_ReferenceFrameManager;

        public BackdropFileTransfer(IReferenceFrameManager referenceFrameManager)
        {
            m_ReferenceFrameManager = referenceFrameManager;
        }

        /// <summary>
        /// A missing source returns null rather than throwing.
        /// </summary>
        public string SendFile(string sSourceFileName, string sDestinationFileName = null)
        {
            if (!File.Exists(sSourceFileName))
            {
                return null;
            }
            return m_ReferenceFrameManager.SaveBackdropFile(sDestinationFileName ?? Path.GetFileName(sSourceFileName), File.ReadAllText(sSourceFileName));
        }
    }
}
