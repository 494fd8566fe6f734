/*
 * Packs files into archives and unpacks them again: a single file to or from a GZip stream, and
 * folder trees or file lists to or from Zip archives. Folder and list zipping both gather paths,
 * strip a leading root prefix from each one to form the entry name, and write the entries through
 * AddFile. The Zip archive comment stores that root, so UnZipFilesList can restore files to their
 * old location when no target folder is given. Missing inputs and overwrite questions go to the
 * user through message boxes. Failures are logged through WindowsEvent.Log instead of being
 * thrown, so callers learn the outcome only from the returned file count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Diagnostics;
using System.Security.Principal;

using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

namespace Ixmebex.Helpers
{
    /// <summary>
    /// Every member is static and no state is shared between calls, so each public method opens and
    /// closes its own streams.
    /// </summary>
    public class ZipTool
    {
        /// <summary>
        /// Compresses one file into a GZip stream, which holds no entry name. The output therefore
        /// keeps only the file's bytes, and UnZipFile needs the target name passed in again.
        /// </summary>
        public static void ZipFile(string sZipFileName, string sFileName, bool bOverwrite = false)
        {
            if (!System.IO.File.Exists(sFileName))
            {
                MessageBox.Show(string.Format("Cannot find selected file to be zipped, file: \n\n{0}", sFileName), "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (File.Exists(sZipFileName))
            {
                string sMessage = string.Format("Zip file {0} already exists.\n\nDo you want to replace it?.", Path.GetFileName(sZipFileName));
                // With bOverwrite set, an existing archive is deleted without asking; otherwise a
                // No answer returns before anything is created.
                if (bOverwrite || MessageBox.Show(sMessage, "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    File.Delete(sZipFileName);
                }
                else return;
            }

            GZipOutputStream s = null;
            try
            {
                // File.Create truncates or creates the target. The gzip stream wraps that file
                // stream for the rest of the method.
                s = new GZipOutputStream(File.Create(sZipFileName));
                byte[] buffer = new byte[4096];

                using (System.IO.FileStream streamWriter = System.IO.File.OpenRead(sFileName))
                {
                    // Copies the source in 4096-byte chunks through the buffer above, so large
                    // files are never held in memory whole.
                    StreamUtils.Copy(streamWriter, s, buffer);
                }

                // Finish writes the gzip trailer; it must run before Close for the archive to be
                // complete.
                s.Finish();
            }
            catch (Exception ex)
            {
                // Exceptions are only logged; a partly written archive may remain on disk after a
                // failure.
                WindowsEvent.Log(ex, "ZipTool's ZipFile method thrown an exception.");
            }
            finally
            {
                if (s != null)
                {
                    // Runs on success and failure alike; closing the gzip stream also closes the
                    // file stream it was built over.
                    s.Close();
                }
            }
        }

        /// <summary>
        /// Expands a GZip file into sFileName. Unlike the gzip zipping method there is no overwrite
        /// flag, so an existing target always prompts the user.
        /// </summary>
        public static void UnZipFile(string sZipFileName, string sFileName)
        {
            if (!File.Exists(sZipFileName))
            {
                MessageBox.Show(string.Format("Cannot find selected zip file: \n\n{0}", sZipFileName), "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

            if (File.Exists(sFileName))
            {
                string sMessage = string.Format("File {0} already exists.\n\nDo you want to replace it?.", Path.GetFileName(sFileName));
                if (MessageBox.Show(sMessage, "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    File.Delete(sFileName);
                }
                else return;
            }

            GZipInputStream s = null;
            try
            {
                s = new GZipInputStream(File.OpenRead(sZipFileName));
                byte[] buffer = new byte[4096];

                if (File.Exists(sFileName))
                {
                    string sMessage = string.Format("File {0} already exists.\n\nDo you want to replace it?.", Path.GetFileName(sFileName));
                    if (MessageBox.Show(sMessage, "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        File.Delete(sFileName);
                    }
                    else return;
                }

                // The output file is created only after the gzip stream has opened the source, so
                // a source that cannot be opened leaves no empty output file behind.
                using (System.IO.FileStream streamWriter = System.IO.File.Create(sFileName))
                {
                    StreamUtils.Copy(s, streamWriter, buffer);
                }
            }
            catch (Exception m)
            {
                WindowsEvent.Log(m, "ZipTool's UnZipFile method thrown an exception.");
            }
            finally
            {
                if (s != null)
                {
                    s.Close();
                }
            }

        }

        /// <summary>
        /// Zip up all files in source folder to a zip file using ICSharpCode.SharpZipLib.Zip
        /// </summary>
        /// <param name="sZipFileName"></param>
        /// <param name="sFilesToZipRootFolder"></param>
        /// <param name="searchPattern"></param>
        /// <param name="searchOption"></param>
        /// <returns>number of files zipped</returns>
        public static int ZipFiles(string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption)
        {
            // The three folder wrappers differ only in compression level: 4 as a middle setting, 0
            // to store without compression, and 9 for maximum compression. None of them overwrites
            // without asking.
            return ZipFiles(sZipFileName, sFilesToZipRootFolder, searchPattern, searchOption, 4, false);
        }

        public static int ZipFilesNoCompression(string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption)
        {
            return ZipFiles(sZipFileName, sFilesToZipRootFolder, searchPattern, searchOption, 0, false);
        }

        public static int ZipFilesMaxCompression(string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption)
        {
            return ZipFiles(sZipFileName, sFilesToZipRootFolder, searchPattern, searchOption, 9, false);
        }

        /// <summary>
        /// Zip up all files in source folder to a zip file at the given compression level
        /// </summary>
        /// <param name="sZipFileName"></param>
        /// <param name="sFilesToZipRootFolder"></param>
        /// <param name="searchPattern"></param>
        /// <param name="searchOption"></param>
        /// <param name="nCompressionLevel">0 means no compression. 9 means max level</param>
        /// <param name="bOverwrite">should default to false</param>
        /// <returns>number of files zipped</returns>
        public static int ZipFiles(string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption, int nCompressionLevel, bool bOverwrite = false)
        {
            // Counts only the files AddFile reports as written; folder marker paths from
            // GenerateFileList are never counted.
            int nZippedFileCount = 0;

            if (File.Exists(sZipFileName))
            {
                string sMessage = String.Format("Zip file {0} already exists.\n\nDo you want to replace it?.", Path.GetFileName(sZipFileName));
                // Answering No returns 0 without touching the existing archive, which callers
                // cannot tell apart from an empty folder.
                if (bOverwrite || MessageBox.Show(sMessage, "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                {
                    File.Delete(sZipFileName);
                }
                else return 0;
            }

            try
            {
                // Built before the archive is created, so a file list that cannot be read still
                // produces an archive holding no entries.
                List<string> filesToZip = GenerateFileList(sFilesToZipRootFolder, searchPattern, searchOption);

                // we will trim all zip entry path relative to this 
                // folder length
                int folderLength = sFilesToZipRootFolder.Length;
                // Adds one for the separator after the root. For root C:\data (length 7) the trim
                // becomes 8, so C:\data\sub\a.txt is stored as sub\a.txt. C:\data\ already has
                // length 8 and is left alone.
                if (!sFilesToZipRootFolder.Trim().EndsWith("\\"))
                {
                    folderLength++;
                }

                ZipOutputStream sZipStream = null;
                //create our empty zip file and add our file items to it
                using (sZipStream = new ZipOutputStream(File.Create(sZipFileName)))
                {
                    // SetLevel accepts 0 to 9. The root folder is then stored as the archive
                    // comment, which UnZipFilesList can read back as its default target.
                    sZipStream.SetLevel(nCompressionLevel);

                    //actually add files/directories/folders to the zip file
                    sZipStream.SetComment(sFilesToZipRootFolder);

                    foreach (string sFile in filesToZip)
                    {
                        try
                        {
                            // Each file gets its own try, so one unreadable file is logged and
                            // skipped while the rest are still written.
                            if (AddFile(sZipStream, sFile, folderLength))
                                nZippedFileCount++;
                        }
                        catch (Exception ex)
                        {
                            WindowsEvent.Log(ex, "Exception raised in ZipTools ZipFiles() whilst adding a file.");
                        }
                    }
                    // Finish writes the central directory; without it the archive cannot be read
                    // back as a Zip file.
                    sZipStream.Finish();
                    sZipStream.Close();
                }
            }
            catch (Exception ex)
            {
                // Catches failures to create the archive or to list files. The count returned then
                // covers only entries written before the failure.
                WindowsEvent.Log(ex, "Exception raised in ZipTools ZipFiles().");
            }

            return nZippedFileCount;
        }

        /// <summary>
        /// This is a general purpose UnZip function...it unzips every file in the zip
        /// to the given folder, keeping the folder structure stored in the zip
        /// </summary>
        /// <param name="sZipFileName"></param>
        /// <param name="sUnZipToFolder"></param>
        /// <returns>number of files unzipped</returns>
        public static int UnZipFiles(string sZipFileName, string sUnZipToFolder)
        {
            // Extracts every file entry under sUnZipToFolder, keeping the folder names stored in
            // the entries. An empty target leaves paths relative to the root of the current drive.
            // Existing files are replaced without a prompt.
            int nUnzippedFileCount = 0;

            if (!System.IO.File.Exists(sZipFileName))
            {
                MessageBox.Show(String.Format("Cannot find selected zip file: \n\n{0}", sZipFileName), "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 0;
            }

            try
            {
                //this shows the comment...e.g. what we entered as the root directory
                ZipFile z = new ZipFile(File.OpenRead(sZipFileName));
                // The archive is opened once only to read its comment and is closed before a
                // second, streaming pass reads the entries.
                string sZipRoot = z.ZipFileComment;
                z.Close();

                using (ZipInputStream s = new ZipInputStream(File.OpenRead(sZipFileName)))
                {
                    ZipEntry dirEntry;
                    // GetNextEntry positions the stream at the start of each entry's data in turn
                    // and returns null after the last one.
                    while ((dirEntry = s.GetNextEntry()) != null)
                    {
                        string sUnZipRoot = sUnZipToFolder;
                        // Directory entries end in a slash, so their file name is empty; they are
                        // skipped, and directories are created from the paths of the files in
                        // them.
                        string sFileName = Path.GetFileName(dirEntry.Name);

                        // create directory
                        if (sUnZipRoot.Length > 0)
                        {
                            // The target folder is created again for every entry with the security
                            // object built by SystemSecurity.SetUserDirectorySecurity.
                            // CreateDirectory does nothing when the folder already exists.
                            DirectorySecurity dirSecurity = new DirectorySecurity();
                            SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                            Directory.CreateDirectory(sUnZipRoot, dirSecurity);
                        }

                        if (sFileName != String.Empty)
                        {
                            // The entry name is appended after a backslash, so a name that already
                            // starts with one gives a doubled separator, which the next lines
                            // remove.
                            string sFileOut = sUnZipRoot + @"\" + dirEntry.Name;
                            sFileOut = sFileOut.Replace(@"\ ", @"\");
                            // Doubled backslashes are collapsed only when the path does not begin
                            // with a backslash. A \\server\share prefix therefore keeps its
                            // leading pair, while C:\out\\a.txt becomes C:\out\a.txt.
                            if (sFileOut[0] != '\\') sFileOut = sFileOut.Replace(@"\\", @"\");
                            // Entries whose resolved path climbs out of the target, for example
                            // through .. segments, are logged as warnings and skipped without
                            // being counted.
                            if (!IsWithinFolder(sUnZipRoot, sFileOut))
                            {
                                WindowsEvent.Log("ZipTools UnZipFiles() skipped entry (" + dirEntry.Name + ") that resolves outside the unzip folder.", EventLogEntryType.Warning);
                                continue;
                            }
                            string FileOutDir = Path.GetDirectoryName(sFileOut);

                            if (!Directory.Exists(FileOutDir))
                            {
                                DirectorySecurity dirSecurity = new DirectorySecurity();
                                SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                                Directory.CreateDirectory(FileOutDir, dirSecurity);
                            }

                            // File.Create replaces any existing file of the same name without
                            // asking.
                            using (System.IO.FileStream streamWriter = System.IO.File.Create(sFileOut))
                            {
                                // Counted as soon as the output file opens. If reading the entry
                                // then fails, the file is still counted and the outer catch ends
                                // the whole extraction.
                                nUnzippedFileCount++;

                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    // Read returns 0 at the end of the current entry's data, not
                                    // at the end of the archive, which is what ends this loop for
                                    // each entry.
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops the loop. Files already written stay on disk and are included
                // in the returned count.
                WindowsEvent.Log(ex, "Exception raised by ZipTools UnZipFiles().");
            }

            return nUnzippedFileCount;
        }

        /// <summary>
        /// Zip up all individully specified files to the directory originall specified by the first file
        /// using SharpZipLib.Zip;
        /// </summary>
        /// <param name="sZipFileName"></param>
        /// <param name="FilesToZip"></param>
        /// <param name="sRoot"></param>
        /// <returns>number of files zipped</returns>
        public static int ZipFilesList(string sZipFileName, List<string> FilesToZip, string sRoot)
        {
            // These list wrappers pick the same levels as the folder wrappers: 4, 0 for storing
            // only and 9 for maximum, always asking before overwriting.
            return ZipFilesList(sZipFileName, FilesToZip, sRoot, 4, false);
        }

        public static int ZipFilesListNoCompression(string sZipFileName, List<string> FilesToZip, string sRoot)
        {
            return ZipFilesList(sZipFileName, FilesToZip, sRoot, 0, false);
        }

        public static int ZipFilesListMaxCompression(string sZipFileName, List<string> FilesToZip, string sRoot)
        {
            return ZipFilesList(sZipFileName, FilesToZip, sRoot, 9, false);
        }

        /// <summary>
        /// Zip up all individully specified files to the directory originall specified by the first file
        /// using SharpZipLib.Zip;
        /// </summary>
        /// <param name="sZipFileName"></param>
        /// <param name="FilesToZip"></param>
        /// <param name="sRoot"></param>
        /// <param name="nCompressionLevel">0 means no compression. 9 means max level</param>
        /// <param name="bOverwrite">should default to false</param>
        /// <returns>number of files zipped</returns>
        public static int ZipFilesList(string sZipFileName, List<string> FilesToZip, string sRoot, int nCompressionLevel, bool bOverwrite = false)
        {
            // Zips an explicit list of paths. Each item is either a plain file or a folder path
            // ending in a wildcard pattern, and entry names are trimmed against sRoot or, when
            // sRoot is empty, against each file's drive root.
            int nZippedFileCount = 0;

            try
            {
                // If deleting the old archive fails, the failure is only logged and execution goes
                // on to File.Create below, whose own failure is caught by the next try.
                if (File.Exists(sZipFileName))
                {
                    string sMessage = String.Format("Zip file {0} already exists.\n\nDo you want to replace it?.", Path.GetFileName(sZipFileName));
                    if (bOverwrite || MessageBox.Show(sMessage, "File Exists", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.Yes)
                    {
                        File.Delete(sZipFileName);
                    }
                    else return 0;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Exception raised by ZipTools ZipFiles() when checking zip file existed.");
            }


            try
            {
                ZipOutputStream sZipStream = null;
                //create our empty zip file and add our file items to it
                using (sZipStream = new ZipOutputStream(File.Create(sZipFileName)))
                {
                    sZipStream.SetLevel(nCompressionLevel);

                    int folderLength = 0;
                    bool bSetComment = false;

                    // With a root given, the trim is sRoot.Length with no separator added. Root
                    // C:\data with file C:\data\a.txt therefore gives entry \a.txt, whose leading
                    // backslash the unzip path cleanup collapses.
                    if (!string.IsNullOrEmpty(sRoot))   //main case
                    {
                        //actually add files/directories/folders to the zip file
                        sZipStream.SetComment(sRoot);

                        // we will trim all zip entry path relative to this 
                        // folder length
                        folderLength = sRoot.Length;
                        bSetComment = true;
                    }

                    foreach (string sFile in FilesToZip)
                    {
                        // Any asterisk makes the item a pattern. Only that folder's own files are
                        // listed, never its subfolders.
                        if (sFile.IndexOf('*') >= 0)
                        {
                            //wildcard case...list the matching files in that folder only
                            //split into folder path and filter parts
                            try
                            {
                                // For C:\logs\*.txt the folder is C:\logs and the filter is *.txt.
                                string sFolderOutputTree = System.IO.Path.GetDirectoryName(sFile);
                                string sFilters = System.IO.Path.GetFileName(sFile);

                                List<string> filesToZip = GenerateFileList(sFolderOutputTree, sFilters, SearchOption.TopDirectoryOnly);

                                foreach (string sEachToZip in filesToZip)
                                {
                                    try
                                    {
                                        if (string.IsNullOrEmpty(sRoot))                    //default case
                                        {
                                            try
                                            {
                                                // Without a root, each file is trimmed by its own
                                                // drive root, so F:\logs\a.txt (root F:\, length 3)
                                                // is stored as logs\a.txt.
                                                folderLength = System.IO.Path.GetPathRoot(sEachToZip).ToString().Length;  //This is the drive root e.g. F:\

                                                // Only the first file sets the comment, here the
                                                // drive root F:\. Files from other drives in the
                                                // same list still get their own trim but share that
                                                // one comment.
                                                if (!bSetComment)
                                                {
                                                    string sCommentTrimmed = sEachToZip;

                                                    if (folderLength > 0)
                                                    {
                                                        sCommentTrimmed = sEachToZip.Substring(0, folderLength);  //keep only the drive root
                                                    }

                                                    sZipStream.SetComment(sCommentTrimmed);
                                                    bSetComment = true;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                WindowsEvent.Log("Exception raised by ZipTools ZipFiles() when trying to add comment for file (" + sFile + ") .  Info: " + ex.ToString(), EventLogEntryType.Warning);
                                            }
                                        }

                                        // A failure on one matched file is logged as a warning and
                                        // the loop continues with the next match.
                                        if (AddFile(sZipStream, sEachToZip, folderLength))
                                            nZippedFileCount++;
                                    }
                                    catch (Exception ex)
                                    {
                                        WindowsEvent.Log("Exception raised by ZipTools ZipFiles() when trying to add file (" + sFile + ") to the zip file.  Info: " + ex.ToString(), EventLogEntryType.Warning);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "Exception raised by ZipTools ZipFiles() when trying to add multiple files (" + sFile + ") to the zip file.");
                            }

                        }
                        else
                        {
                            //normal case...just plain files
                            try
                            {
                                // Plain files take the same drive-root trim and first-file comment
                                // as wildcard matches.
                                if (string.IsNullOrEmpty(sRoot))                    //default case
                                {
                                    try
                                    {
                                        folderLength = System.IO.Path.GetPathRoot(sFile).ToString().Length;  //This is the drive root e.g. F:\

                                        if (!bSetComment)
                                        {
                                            string sCommentTrimmed = sFile;

                                            if (folderLength > 0)
                                            {
                                                sCommentTrimmed = sFile.Substring(0, folderLength);  //keep only the drive root
                                            }

                                            sZipStream.SetComment(sCommentTrimmed);
                                            bSetComment = true;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        WindowsEvent.Log("Exception raised by ZipTools ZipFiles() when trying to add comment for non wildcard file (" + sFile + ") .  Info: " + ex.ToString(), EventLogEntryType.Warning);
                                    }
                                }

                                // Listed paths that do not exist are skipped silently and are not
                                // counted.
                                if (System.IO.File.Exists(sFile))
                                {
                                    if (AddFile(sZipStream, sFile, folderLength))
                                        nZippedFileCount++;
                                }
                            }
                            catch (Exception ex)
                            {
                                WindowsEvent.Log(ex, "Exception raised by ZipTools ZipFiles() when trying to add a single file (" + sFile + ") to the zip file.");
                            }
                        }
                    }
                    // Finish writes the Zip central directory, and Flush pushes the buffered bytes
                    // to the file before Close.
                    sZipStream.Finish();
                    sZipStream.Flush();
                    sZipStream.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Exception raised by ZipTools ZipFiles().");
            }

            return nZippedFileCount;
        }

        /// <summary>
        /// This is a general purpose UnZip function...if no unzip root is given it unzips
        /// to the location stored in the comment field inside the zip
        /// </summary>
        /// <param name="sZipFileName"></param>
        /// <param name="sUnZipRoot"></param>
        /// <returns>number of files unzipped</returns>
        public static int UnZipFilesList(string sZipFileName, string sUnZipRoot)
        {
            // Extracts like UnZipFiles, but an empty sUnZipRoot falls back to the root stored in
            // the archive comment. An archive zipped from F:\logs\a.txt with no root therefore
            // unpacks back to F:\logs\a.txt.
            int nUnzippedFileCount = 0;

            if (!System.IO.File.Exists(sZipFileName))
            {
                MessageBox.Show(String.Format("Cannot find selected zip file: \n\n{0}", sZipFileName), "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return 0;
            }

            try
            {
                //this shows the comment...e.g. what we entered as the root directory
                ZipFile z = new ZipFile(File.OpenRead(sZipFileName));
                string sZipRoot = z.ZipFileComment;
                z.Close();

                using (ZipInputStream s = new ZipInputStream(File.OpenRead(sZipFileName)))
                {
                    ZipEntry dirEntry;
                    while ((dirEntry = s.GetNextEntry()) != null)
                    {

                        // Chosen again for every entry, but the result is always the same for the
                        // whole archive.
                        string sUnZipRootFinal = "";
                        if (!string.IsNullOrEmpty(sUnZipRoot))
                        {
                            sUnZipRootFinal = sUnZipRoot;
                        }
                        else
                        {
                            sUnZipRootFinal = sZipRoot;
                        }

                        string sFileName = Path.GetFileName(dirEntry.Name);

                        // create directory
                        if (sUnZipRootFinal.Length > 0)
                        {
                            DirectorySecurity dirSecurity = new DirectorySecurity();
                            SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                            Directory.CreateDirectory(sUnZipRootFinal, dirSecurity);
                        }

                        if (sFileName != String.Empty)
                        {
                            // Example: root F:\ and entry logs\a.txt give F:\\logs\a.txt, which
                            // the cleanup below reduces to F:\logs\a.txt.
                            string sFileOut = sUnZipRootFinal + @"\" + dirEntry.Name;
                            sFileOut = sFileOut.Replace(@"\ ", @"\");
                            if (sFileOut[0] != '\\') sFileOut = sFileOut.Replace(@"\\", @"\");
                            // Entries that would land outside the chosen root are logged and
                            // skipped, so they are neither written nor counted.
                            if (!IsWithinFolder(sUnZipRootFinal, sFileOut))
                            {
                                WindowsEvent.Log("ZipTools UnZipFilesList() skipped entry (" + dirEntry.Name + ") that resolves outside the unzip folder.", EventLogEntryType.Warning);
                                continue;
                            }
                            string FileOutDir = Path.GetDirectoryName(sFileOut);

                            if (!Directory.Exists(FileOutDir))
                            {
                                DirectorySecurity dirSecurity = new DirectorySecurity();
                                SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                                Directory.CreateDirectory(FileOutDir, dirSecurity);
                            }

                            // As in UnZipFiles, existing files are replaced without a prompt, and
                            // the count rises as soon as the file is opened.
                            using (System.IO.FileStream streamWriter = System.IO.File.Create(sFileOut))
                            {
                                nUnzippedFileCount++;

                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Exception raised by ZipTools UnZipFilesList().");
            }

            return nUnzippedFileCount;
        }




        /// <summary>
        /// Generates a list of files...also brings any child directories at the same time.
        /// 
        /// Recursive function
        /// </summary>
        /// <param name="sFolder"></param>
        /// <param name="searchPattern"></param>
        /// <param name="searchOption"></param>
        /// <returns></returns>
        private static List<string> GenerateFileList(string sFolder, string searchPattern, SearchOption searchOption)
        {
            // Returns full file paths from sFolder, plus a path ending in a slash for each folder
            // with no matching files. Because AddFile finds no file at such a path, these markers
            // are skipped when zipping.
            List<string> fileList = new List<string>();

            try
            {
                // TrimEnd removes every trailing backslash, not just one, so C:\data\\ becomes
                // C:\data.
                if (sFolder.Trim().EndsWith(@"\"))
                {
                    sFolder = sFolder.TrimEnd(new char[] { '\\' });
                }
                if (Directory.Exists(sFolder))
                {
                    string[] files = null;
                    try
                    {
                        // The pattern applies to this folder's files only; subfolders are reached
                        // by the recursion below.
                        files = Directory.GetFiles(sFolder, searchPattern);
                        foreach (string listItem in files)
                        {
                            fileList.Add(listItem);
                        }
                    }
                    catch (Exception excep)
                    {
                        WindowsEvent.Log(excep, "Exception raised by ZipTools GenerateFileList() GetFiles call.");
                    }

                    // The marker is also added when GetFiles failed and left files null.
                    if (files == null || files.Length == 0)
                    {
                        fileList.Add(sFolder + @"/");
                    }

                    if (searchOption == SearchOption.AllDirectories)
                    {
                        // Every subfolder is searched with the same pattern whether or not it
                        // matches. A failure listing subfolders drops into the outer catch, which
                        // returns the paths gathered so far.
                        foreach (string subDir in Directory.GetDirectories(sFolder))
                        {
                            List<string> subList = GenerateFileList(subDir, searchPattern, searchOption);
                            foreach (string listItem in subList)
                            {
                                fileList.Add(listItem);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and the partial list is returned, never null.
                WindowsEvent.Log(ex, "Exception raised by ZipTools GenerateFileList().");
            }

            return fileList;
        }

        /// <summary>
        /// Using LINQ.  Lists the entries created within the given age, newest first; an empty folder is listed as the folder itself.
        /// 
        /// The age is checked as
        /// 
        /// DateTime.UtcNow - f.CreationTimeUtc <= timespan
        /// </summary>
        /// <param name="sFolder"></param>
        /// <param name="searchPattern"></param>
        /// <param name="searchOption"></param>
        /// <param name="tsAge">age of file...if zero then return a list of only the most recent</param>
        /// <returns></returns>
        public static List<string> GenerateRecentFileList(string sFolder, string searchPattern, SearchOption searchOption, TimeSpan tsAge)
        {
            // Unlike GenerateFileList, this method does not catch exceptions, so errors from
            // reading the folder reach the caller.
            List<string> fileList = new List<string>();

            if (sFolder.Trim().EndsWith(@"\"))
            {
                sFolder = sFolder.TrimEnd(new char[] { '\\' });
            }

            if (Directory.Exists(sFolder))
            {
                //http://stackoverflow.com/questions/13182003/System.IO.FileInfo-vs-filestream
                DirectoryInfo di = new DirectoryInfo(sFolder);

                // GetFileSystemInfos returns both files and folders that match, so the ordering by
                // creation time can place a subfolder first.
                List<FileSystemInfo> sortedFileSystemList = di
                                        .GetFileSystemInfos(searchPattern)
                                        .OrderByDescending(f => f.CreationTime)
                                        .ToList();

                foreach (FileSystemInfo file in sortedFileSystemList)
                {
                    // A zero age returns only the newest match, which may be a folder, and skips
                    // the recursion below.
                    if (tsAge == TimeSpan.Zero)
                    {
                        fileList.Add(file.FullName);
                        break;
                    }

                    // Example: with an age of one hour, a file created 30 minutes ago is kept and
                    // one created two hours ago is dropped. The File.Exists test removes matching
                    // folders.
                    if ((DateTime.UtcNow - file.CreationTimeUtc <= tsAge) && System.IO.File.Exists(file.FullName))
                    {
                        fileList.Add(file.FullName);
                    }
                }


                // The marker is added only when nothing matched the pattern at all. A folder whose
                // files are all too old produces no entry.
                if (sortedFileSystemList.Count == 0)
                {
                    fileList.Add(sFolder + @"/");
                }

                //include sub directories of the folder we opted for
                //this does cause a problem of upzip to folder with slightly different structure
                if (tsAge != TimeSpan.Zero && searchOption == SearchOption.AllDirectories)
                {
                    // Each subfolder is searched with the same age and pattern, and its results
                    // are appended after this folder's own.
                    foreach (string subDir in Directory.GetDirectories(sFolder))
                    {

                        List<string> subList = GenerateRecentFileList(subDir, searchPattern, searchOption, tsAge);
                        foreach (string listItem in subList)
                        {
                            fileList.Add(listItem);
                        }
                    }
                }
            }
            return fileList;
        }

        /// <summary>
        /// checks that a path resolves to a location inside the given folder
        /// </summary>
        private static bool IsWithinFolder(string sFolder, string sPath)
        {
            // Both paths are resolved with GetFullPath, so .. segments are applied before the
            // comparison. An empty folder is taken as the root of the current drive.
            string sBase = Path.GetFullPath(sFolder.Length > 0 ? sFolder : @"\");
            // The trailing backslash stops a sibling such as C:\output\a.txt from matching the
            // base C:\out.
            if (!sBase.EndsWith(@"\")) sBase += @"\";
            // The comparison ignores case, as Windows paths do.
            return Path.GetFullPath(sPath).StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// add an individual file to the zip
        /// </summary>
        /// <param name="zipstream"></param>
        /// <param name="sFileName"></param>
        /// <param name="nTrim"></param>
        /// <returns>whether the file was added</returns>
        private static bool AddFile(ZipOutputStream zipstream, String sFileName, int nTrim)
        {
            // Returns false for paths that are not existing files, which is how folder markers and
            // missing list items avoid being counted.
            bool bAdded = false;
            if (File.Exists(sFileName))
            {
                byte[] buffer = new byte[4096];

                // set the trimmed file path string                     
                string nTrimmedFilePath = sFileName;
                if (nTrim > 0)
                {
                    // Remove throws when nTrim exceeds the path length. It sits outside the try
                    // below, so that exception reaches the caller's handler instead of being
                    // logged here.
                    nTrimmedFilePath = sFileName.Remove(0, nTrim);
                }

                try
                {
                    // get the new zip entry for the file
                    ZipEntry zipEntry = new ZipEntry(nTrimmedFilePath);

                    FileInfo finfo = new FileInfo(sFileName);
                    zipEntry.DateTime = finfo.LastWriteTime;
                    // Stores the Windows attribute bits as an int so they can be cast back to
                    // FileAttributes on reading. The size is set from the file length before its
                    // data is written.
                    zipEntry.ExternalFileAttributes = (int)finfo.Attributes;  //allow reverse cast int to FileAttributes
                    zipEntry.Size = finfo.Length;

                    // add the file entry
                    using (FileStream fs = File.Open(sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        //it has find the file
                        zipstream.PutNextEntry(zipEntry);

                        // Copies only the length recorded in the entry, so data appended while the
                        // file is read does not make the entry larger than its stated size.
                        long nRemaining = zipEntry.Size;
                        int nRead;
                        while (nRemaining > 0 && (nRead = fs.Read(buffer, 0, (int)Math.Min(buffer.Length, nRemaining))) > 0)
                        {
                            zipstream.Write(buffer, 0, nRead);
                            nRemaining -= nRead;
                        }
                    }

                    bAdded = true;
                }
                catch (Exception zEx)
                {
                    WindowsEvent.Log(zEx, "Exception raised by ZipTools AddFile().");
                    bAdded = false;
                }
                finally
                {
                    // CloseEntry runs after success and failure alike, so the next PutNextEntry
                    // starts from a closed entry.
                    zipstream.CloseEntry();
                }
            }
            return bAdded;
        }




    }
}
