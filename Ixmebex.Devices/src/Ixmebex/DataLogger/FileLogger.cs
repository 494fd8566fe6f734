/*
 * File-backed logger that opens its file as soon as it is constructed, creating the folder first,
 * and closes the FileStream when the logger is closed.
 */
using System.IO;
using Ixmebex.Time;

namespace Ixmebex.DataLogger
{
    class FileLogger : BaseLogger
    {
        #region Constructor

        public FileLogger(string sFileName, ITimeProvider iTimeProvider)
            : base(sFileName, iTimeProvider)
        {
            Open();
        }
        #endregion

        #region Public Methods
        internal bool Open()
        {
            bool ok = false;

            Ixmebex.Helpers.SystemSecurity.CreateFolderWithSecurity(Path.GetDirectoryName(BaseFileName));

            // FileMode.Create truncates any existing file of this name, and FileShare.ReadWrite
            // lets other processes read it while logging continues.
            BaseStream = new FileStream(BaseFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite, 256, true);
            if (BaseStream != null)
            {
                if (BaseStream.CanWrite)
                {
                    ok = true;
                }
            }

            // The constructor discards this result.
            return ok;
        }
        #endregion

        protected override void InternalClose()
        {
            FileStream fs = BaseStream as FileStream;
            if(fs != null)
            {
                fs.Close();
            }
        }
    }
}
