/*
 * Copies an outside file into the job store by reading its bytes whole and handing them, with the
 * bare file name, to the manager given at construction.
 */
using Ixmebex.SystemManager;
using System.IO;

namespace Ixmebex.UIControls
{
    public class JobFileTransfer : IFileTransfer
    {
        public JobFileTransfer(IJobFileManager iJFM)
        {
            m_IJobFileManager = iJFM;
        }

        public string SendFile(string sSourceFileName, string sDestinationFileName = null)
        {
            var fileInfo = new FileInfo(sSourceFileName);

            // A missing source returns null rather than throwing.
            if (!fileInfo.Exists)
            {
                return null;
            }

            var bts = File.ReadAllBytes(sSourceFileName);

            // The folder part of the path is dropped, so only the name reaches the manager.
            return m_IJobFileManager.CreateJobFileFromExternalCopy(fileInfo.Name, bts);
        }

        IJobFileManager m_IJobFileManager;
    }
}
