/*
 * Text file that several processes can read and rewrite without seeing a half-written file. Every
 * access holds a machine-wide mutex named after the file. A write builds the whole new content in
 * a StringBuilder through the caller's callback (starting from the current content when appending),
 * writes it to a .tmp file and then swaps it in, keeping the previous content as a .bak file. A
 * read hands the text to the caller's callback and, when asked, falls back to the .bak copy if the
 * callback rejects the main file. AsciiText stores the text as ASCII, otherwise UTF-8.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Ixmebex.Helpers
{
    public class SafeFile
    {
        [Flags]
        public enum DataType
        {
            Text = 0x01,
            TextFile = Text,
            AsciiText = 0x02
        }

        /// <summary>
        /// Fills the builder with the content to store; returning false leaves the file as it was.
        /// </summary>
        public delegate bool DataWriteCallback(StringBuilder sb);

        /// <summary>
        /// Receives the stored text; returning false marks the content as unusable.
        /// </summary>
        public delegate bool DataReadCallback(string text);

        private const int MutexTimeoutMs = 30000;

        private readonly string m_sPath;
        private readonly DataType m_DataType;

        public SafeFile(string path, DataType dataType)
        {
            m_sPath = path;
            m_DataType = dataType;
        }

        private Encoding FileEncoding
        {
            get { return (m_DataType & DataType.AsciiText) != 0 ? Encoding.ASCII : (Encoding)new UTF8Encoding(false); }
        }

        private string BackupPath
        {
            get { return m_sPath + ".bak"; }
        }

        public bool Exists()
        {
            return File.Exists(m_sPath) || File.Exists(BackupPath);
        }

        /// <summary>
        /// With bAppend the builder starts with the current content, so the callback adds to it.
        /// Returns true when new content was stored.
        /// </summary>
        public bool Write(DataWriteCallback callback, bool bAppend)
        {
            return WithFileMutex(() =>
            {
                StringBuilder sb = new StringBuilder();
                if (bAppend)
                {
                    string current = ReadText(m_sPath) ?? ReadText(BackupPath);
                    sb.Append(current);
                }
                if (!callback(sb))
                {
                    return false;
                }

                string tempPath = m_sPath + ".tmp";
                using (FileStream fs = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    byte[] bytes = FileEncoding.GetBytes(sb.ToString());
                    fs.Write(bytes, 0, bytes.Length);
                    fs.Flush(true);
                }

                if (File.Exists(m_sPath))
                {
                    File.Replace(tempPath, m_sPath, BackupPath, true);
                }
                else
                {
                    File.Move(tempPath, m_sPath);
                }
                return true;
            });
        }

        /// <summary>
        /// Returns true when the callback accepted the main file or, with bUseBackup, the backup.
        /// </summary>
        public bool Read(DataReadCallback callback, bool bUseBackup)
        {
            return WithFileMutex(() =>
            {
                string text = ReadText(m_sPath);
                if (text != null && callback(text))
                {
                    return true;
                }
                if (bUseBackup)
                {
                    text = ReadText(BackupPath);
                    return text != null && callback(text);
                }
                return false;
            });
        }

        private string ReadText(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path, FileEncoding) : null;
        }

        private bool WithFileMutex(Func<bool> action)
        {
            using (Mutex mutex = new Mutex(false, MutexName()))
            {
                bool bOwned;
                try
                {
                    bOwned = mutex.WaitOne(MutexTimeoutMs);
                }
                catch (AbandonedMutexException)
                {
                    bOwned = true;
                }
                if (!bOwned)
                {
                    throw new TimeoutException("Timed out waiting for access to " + m_sPath);
                }
                try
                {
                    return action();
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// The same for every spelling of the path, since mutex names may not contain '\'.
        /// </summary>
        private string MutexName()
        {
            string fullPath = Path.GetFullPath(m_sPath).ToUpperInvariant();
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(fullPath));
                return @"Global\SafeFile_" + BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }
    }
}
