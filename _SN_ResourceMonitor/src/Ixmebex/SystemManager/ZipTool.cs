/*
 * Packs and unpacks files with SharpZipLib. A single file goes through gzip. Folders, file lists
 * and wildcard patterns go into zip archives; each entry name is the file path with a leading root
 * trimmed off, and the archive comment records that root. The zip writers collect paths, through
 * GenerateFileList or from the caller's list, and pass each one to AddFile, which writes one
 * entry. The unzip methods read the stored comment, then stream every entry to disk under a target
 * folder, creating folders with Utilities' user security and skipping entries that resolve outside
 * that folder. Exceptions are logged to the Windows event log, never rethrown.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.Security.AccessControl;
using System.Security.Principal;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Core;
using Ixmebex.Helpers;

namespace Ixmebex.SystemManager
{
    #region Zip Tool

    /// <summary>
    /// Only static methods; each call opens and disposes its own streams, so calls share no state
    /// and need no set order.
    /// </summary>
    public class ZipTool
    {
        /// <summary>
        /// Zip a single file.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="sFileName">the single file to zip</param>
        public static void ZipFile ( string sZipFileName, string sFileName )
        {
            // does the file name passed in even exist?
            if ( File.Exists ( sFileName ) == false )
                return;

            // does the zip file exist?
            if ( File.Exists ( sZipFileName ) == true )
                File.Delete ( sZipFileName );

            // Exceptions are caught and logged, so the method returns normally whether or not the
            // gzip file was written, and the old output has already been deleted by then.
            try
            {
                // create the zip file stream
                using ( var zipFile = File.Create ( sZipFileName ) )
                {
                    // create a zip stream and pass it the zip file stream
                    using ( var zipStream = new GZipOutputStream ( zipFile ) )
                    {
                        // create a buffer
                        byte[] buffer = new byte[ 4096 ];

                        // copy the file into the zip stream
                        using ( var streamReader = File.OpenRead ( sFileName ) )
                        {
                            // Feeds the whole source through the gzip compressor in 4096-byte
                            // chunks.
                            StreamUtils.Copy ( streamReader, zipStream, buffer );
                        }

                        // Finish writes the gzip trailer, holding the CRC and uncompressed length,
                        // before the file stream is disposed; without it the output cannot be
                        // decompressed.
                        zipStream.Finish ();
                        zipStream.Close ();
                    }
                }
            }
            catch (Exception eError)
            {
                WindowsEvent.Log ( eError, "ZipTool's ZipFile method thrown an exception." );
            }

            return;
        }

        /// <summary>
        /// UnZip a single file.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to uncompress</param>
        /// <param name="sFileName">the single file to uncompress to</param>
        public static void UnZipFile ( string sZipFileName, string sFileName )
        {
            // does the zip file passed in even exist?
            if ( File.Exists ( sZipFileName ) == false )
                return;

            // does the output file exist?
            if ( File.Exists ( sFileName ) == true )
                File.Delete ( sFileName );

            // Reverses ZipFile by decompressing the gzip data of sZipFileName into a new
            // sFileName; input that is not gzip data throws here and is only logged.
            try
            {
                // create a zip stream and pass it the zip file stream
                using ( GZipInputStream zipStream = new GZipInputStream ( File.OpenRead ( sZipFileName ) ) )
                {
                    // create a buffer
                    byte[] buffer = new byte[ 4096 ];

                    // does the output file exist?
                    if ( File.Exists ( sFileName ) == true )
                        File.Delete ( sFileName );

                    // create the output file stream
                    using ( FileStream outZipFile = File.Create ( sFileName ) )
                    {
                        // copy the uncompressed data into the output file
                        StreamUtils.Copy ( zipStream, outZipFile, buffer );
                    }
                }
            }
            catch (Exception eError)
            {
                WindowsEvent.Log ( eError, "ZipTool's UnZipFile method thrown an exception." );
            }

            return;
        }


        /// <summary>
        /// Zip a folder and all the files under it.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="sFilesToZipRootFolder">the folder packed into the zip</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFiles ( string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption )
        {
            // The default folder zip uses deflate level 4, between the no-compression (0) and
            // maximum (9) variants below.
            return ZipFiles ( sZipFileName, sFilesToZipRootFolder, searchPattern, searchOption, 4 );
        }

        /// <summary>
        /// Zip a folder and all the files under it.  Uses no compression.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="sFilesToZipRootFolder">the folder packed into the zip</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFilesNoCompression ( string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption )
        {
            // Level 0 stores entries without compressing them.
            return ZipFiles ( sZipFileName, sFilesToZipRootFolder, searchPattern, searchOption, 0 );
        }

        /// <summary>
        /// Zip a folder and all the files under it.  Uses maximum compression.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="sFilesToZipRootFolder">the folder packed into the zip</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFilesMaxCompression ( string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption )
        {
            // Level 9 gives the smallest output at the highest CPU cost.
            return ZipFiles ( sZipFileName, sFilesToZipRootFolder, searchPattern, searchOption, 9 );
        }

        /// <summary>
        ///Zip a folder and all the files under it.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="sFilesToZipRootFolder">the folder packed into the zip</param>
        /// <param name="searchPattern">the pattern of the file</param>
        /// <param name="searchOption">whether to include sub folders</param>
        /// <param name="nCompressionLevel">the compression level (0 to 9)</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFiles ( string sZipFileName, string sFilesToZipRootFolder, string searchPattern, SearchOption searchOption, int nCompressionLevel )
        {
            // Counts every path handed to AddFile, including the folder marker GenerateFileList
            // adds for a folder with no matching files, even though AddFile writes nothing for it.
            int nCount = 0;

            // does the zip file exist?
            if ( File.Exists ( sZipFileName ) == true )
                File.Delete ( sZipFileName );


            try
            {
                // generate a list of files to compress
                List<string> sFiles = GenerateFileList ( sFilesToZipRootFolder, searchPattern, searchOption );
                // nTrim is how many leading characters AddFile strips to form entry names.
                // Example: root C:\Data has 7 characters and no trailing backslash, so nTrim
                // becomes 8 and C:\Data\logs\a.txt is stored as logs\a.txt.
                int nTrim = sFilesToZipRootFolder.Length;

                // The extra one covers the separator, so entry names never start with a backslash
                // whether or not the root ends with one.
                if ( sFilesToZipRootFolder.Trim ().EndsWith ( @"\" ) == false )
                    nTrim++;

                // create the zip file stream
                using ( var zipFile = File.Create ( sZipFileName ) )
                {
                    // create a zip stream and pass it the zip file stream
                    using ( var zipStream = new ZipOutputStream ( zipFile ) )
                    {
                        // set the compression level
                        zipStream.SetLevel ( nCompressionLevel );
                        // set the comment
                        zipStream.SetComment ( sFilesToZipRootFolder );

                        // loop through the files, zipping them
                        foreach ( string sFile in sFiles )
                        {
                            // AddFile ignores paths that are not existing files, so a folder
                            // marker adds no entry to the archive.
                            AddFile ( zipStream, sFile, nTrim );

                            nCount++;
                        }

                        // Finish writes the central directory, which holds the archive comment
                        // that the unzip methods later read back through ZipFile.
                        zipStream.Finish ();
                        zipStream.Close ();
                    }
                }
            }
            catch ( Exception eError )
            {
                WindowsEvent.Log ( eError, "Exception raised in ZipTools ZipFiles()." );
            }

            // Returns 0 when the root folder does not exist, and the count reached so far when an
            // exception stopped the loop.
            return nCount;
        }

        /// <summary>
        /// UnZip a zip file into specific folder.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to uncompress</param>
        /// <param name="sUnZipToFolder">the root folder to make uncompress the files to</param>
        public static int UnZipFiles ( string sZipFileName, string sUnZipToFolder )
        {
            // Counts output files created on disk; directory entries and entries skipped by the
            // folder check are not counted.
            int nCount = 0;

            // does the zip file exist?
            if ( File.Exists ( sZipFileName ) == false )
                return 0;


            try
            {
                // The archive is opened twice: ZipFile reads the comment from the central
                // directory, then a ZipInputStream walks the entries one by one.
                using ( FileStream fileStreamIn = File.OpenRead ( sZipFileName ) )
                {
                    // get the zip file info
                    ZipFile zFile = new ZipFile ( fileStreamIn );
                    string szComment = zFile.ZipFileComment;

                    // close the zip file access
                    zFile.Close ();

                    using ( FileStream fileStreamRead = File.OpenRead ( sZipFileName ) )
                    {
                        using ( ZipInputStream stream = new ZipInputStream ( fileStreamRead ) )
                        {
                            ZipEntry theEntry;
                            // GetNextEntry returns null after the last entry; between calls, Read
                            // returns only the data of the current entry.
                            while ( ( theEntry = stream.GetNextEntry () ) != null )
                            {
                                string directoryName = sUnZipToFolder;
                                // Only the last name part is tested below; entries ending in a
                                // slash are directory entries with an empty file name and are
                                // passed over, so folders appear only when a file inside them is
                                // written.
                                string fileName = Path.GetFileName ( theEntry.Name );

                                if ( directoryName.Length > 0 )
                                {
                                    // Create a security object
                                    DirectorySecurity dSecurity = new DirectorySecurity ();

                                    // Set the security
                                    Utilities.SetUserDirectorySecurity(dSecurity);

                                    // CreateDirectory applies the security only when it creates
                                    // the folder; for an existing folder it does nothing, so
                                    // repeating it for every entry is harmless.
                                    Directory.CreateDirectory ( directoryName, dSecurity );
                                }

                                if ( fileName != String.Empty )
                                {
                                    // Output path is folder, backslash, entry name. Example:
                                    // C:\Out with entry logs\a.txt gives C:\Out\logs\a.txt; a
                                    // folder of C:\Out\ gives C:\Out\\logs\a.txt, which the next
                                    // steps reduce.
                                    string szOutFile = directoryName + "\\" + theEntry.Name;
                                    // Drops a space that directly follows a backslash, so C:\Out\
                                    // a.txt becomes C:\Out\a.txt.
                                    szOutFile = szOutFile.Replace ( "\\ ", "\\" );
                                    // Doubled backslashes are collapsed only when the path does
                                    // not start with a backslash, so a UNC path keeps its leading
                                    // \\ while C:\Out\\logs\a.txt becomes C:\Out\logs\a.txt.
                                    if ( szOutFile[ 0 ] != '\\' )
                                        szOutFile = szOutFile.Replace ( "\\\\", "\\" );

                                    // skip entries that would land outside the target folder
                                    if ( IsInsideFolder ( directoryName, szOutFile ) == false )
                                        continue;

                                    // check the root directory exists in the path
                                    string szRootDirName = Path.GetDirectoryName ( szOutFile );
                                    // Entry names can hold subfolders, so the file's own folder is
                                    // created with the same user security before File.Create needs
                                    // it.
                                    if ( Directory.Exists ( szRootDirName ) == false )
                                    {
                                        // Create a security object
                                        DirectorySecurity ds = new DirectorySecurity ();

                                        // Set the security
                                        Utilities.SetUserDirectorySecurity(ds);

                                        Directory.CreateDirectory ( szRootDirName, ds );
                                    }

                                    // Create the file.
                                    using ( FileStream streamWriter = File.Create ( szOutFile ) )
                                    {
                                        // Counted as soon as the output file exists, before any
                                        // data is copied into it.
                                        nCount++;

                                        int size = 2048;
                                        byte[] data = new byte[ 2048 ];
                                        while ( true )
                                        {
                                            // Reads the current entry's decompressed bytes in
                                            // 2048-byte blocks; a return of 0 marks the end of
                                            // this entry, not of the archive.
                                            size = stream.Read ( data, 0, data.Length );

                                            if ( size > 0 )
                                                streamWriter.Write ( data, 0, size );
                                            else
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch ( Exception eError )
            {
                WindowsEvent.Log ( eError, "Exception raised by ZipTools UnZipFiles()." );
            }


            // An exception partway through leaves the files already written on disk and returns
            // how many were created.
            return nCount;
        }

        /// <summary>
        /// Zip a list of files.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="FilesToZip">a list of files to be zipped</param>
        /// <param name="sRoot">the root folder that will be reomved from the file path</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFilesList ( string sZipFileName, List<string> FilesToZip, string sRoot )
        {
            // The default list zip uses level 4, the same as ZipFiles.
            return ZipFilesList ( sZipFileName, FilesToZip, sRoot, 4 );
        }

        /// <summary>
        /// Zip a list of files.  Uses no compression.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="FilesToZip">a list of files to be zipped</param>
        /// <param name="sRoot">the root folder that will be reomved from the file path</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFilesListNoCompression ( string sZipFileName, List<string> FilesToZip, string sRoot )
        {
            return ZipFilesList ( sZipFileName, FilesToZip, sRoot, 0 );
        }

        /// <summary>
        /// Zip a list of files.  Uses maximum compression.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="FilesToZip">a list of files to be zipped</param>
        /// <param name="sRoot">the root folder that will be reomved from the file path</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFilesListMaxCompression ( string sZipFileName, List<string> FilesToZip, string sRoot )
        {
            return ZipFilesList ( sZipFileName, FilesToZip, sRoot, 9 );
        }

        /// <summary>
        /// Zip a list of files.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to create</param>
        /// <param name="FilesToZip">a list of files to be zipped</param>
        /// <param name="sRoot">the root folder that will be reomved from the file path</param>
        /// <param name="nCompressionLevel">the compression level (0 to 9)</param>
        /// <returns>number of file zipped</returns>
        public static int ZipFilesList ( string sZipFileName, List<string> FilesToZip, string sRoot, int nCompressionLevel )
        {
            // Counts only paths that reach AddFile; a missing single file is skipped without
            // counting.
            int nCount = 0;

            // does the zip file exist?
            try
            {
                // A failed delete is only logged; File.Create below still overwrites the old file
                // if it can be opened.
                if ( File.Exists ( sZipFileName ) == true )
                    File.Delete ( sZipFileName );
            }
            catch ( Exception eError )
            {
                WindowsEvent.Log ( eError, "Exception raised by ZipTools ZipFiles() when checking zip file existed." );
            }



            try
            {
                // create the zip file stream
                using ( var fsZipFile = File.Create ( sZipFileName ) )
                {
                    // create a zip stream and pass it the zip file stream
                    using ( var zsZipStream = new ZipOutputStream ( fsZipFile ) )
                    {
                        // set the compression level
                        zsZipStream.SetLevel ( nCompressionLevel );

                        // cache the length
                        int nTrim = 0;
                        // Keeps the first recorded root as the comment: sRoot when given,
                        // otherwise the drive root of the first file zipped.
                        bool bCommentSet = false;

                        // is the root set?
                        if ( String.IsNullOrEmpty ( sRoot ) == false )
                        {
                            // set the comment
                            zsZipStream.SetComment ( sRoot );

                            // With sRoot, nTrim is exactly its length and no separator is added.
                            // Example: sRoot C:\Data\ (8 characters) turns C:\Data\a.txt into
                            // entry a.txt, while sRoot C:\Data (7 characters) gives \a.txt.
                            nTrim = sRoot.Length;
                            bCommentSet = true;
                        }

                        // loop through the list of files to zip
                        foreach ( string sFileName in FilesToZip )
                        {
                            // is it a multi file name?
                            if ( sFileName.IndexOf ( '*' ) >= 0 )
                            {
                                // Each pattern has its own handler, so a folder or pattern that
                                // fails is logged and the rest of the list is still zipped.
                                try
                                {
                                    // extract the path and pattern
                                    string sPath = Path.GetDirectoryName ( sFileName );
                                    // Splits the item into folder and pattern and matches only
                                    // directly inside that folder; C:\Logs\*.log picks up the .log
                                    // files in C:\Logs but not in its subfolders.
                                    string sPattern = Path.GetFileName ( sFileName );

                                    // refine the list of files to be zipped with just the pattern
                                    List<string> listSubFiles = GenerateFileList ( sPath, sPattern, SearchOption.TopDirectoryOnly );

                                    // loop through the files to be zipped
                                    foreach ( string subFileName in listSubFiles )
                                    {
                                        // Per-file handler: a file that cannot be read is logged
                                        // as a warning, not counted, and the loop moves on.
                                        try
                                        {
                                            // was a root folder passed?
                                            if ( String.IsNullOrEmpty ( sRoot ) == true )
                                            {
                                                // set the path root
                                                nTrim = Path.GetPathRoot ( subFileName ).ToString ().Length;

                                                // set the comment
                                                if ( bCommentSet == false )
                                                {
                                                    // Without sRoot, nTrim is recomputed for each file
                                                    // from its own drive root, since list items can sit
                                                    // on different drives; C:\Data\a.txt has root C:\ (3
                                                    // characters) and is stored as Data\a.txt. Only the
                                                    // first file's root becomes the comment.
                                                    zsZipStream.SetComment ( subFileName.Substring ( 0, nTrim ) );
                                                    bCommentSet = true;
                                                }
                                            }

                                            // zip the file
                                            AddFile ( zsZipStream, subFileName, nTrim );

                                            nCount++;
                                        }
                                        catch ( Exception eError )
                                        {
                                            WindowsEvent.Log ( "Exception raised by ZipTools ZipFiles() when trying to add file (" + sFileName + ") to the zip file.  Info: " + eError.ToString (), System.Diagnostics.EventLogEntryType.Warning );
                                        }
                                    }
                                }
                                catch ( Exception eError )
                                {
                                    WindowsEvent.Log ( eError, "Exception raised by ZipTools ZipFiles() when trying to add multiple files (" + sFileName + ") to the zip file." );
                                }
                            }
                            else
                            {
                                // Same root handling as for pattern matches, applied to one named
                                // file.
                                try
                                {
                                    // was a root folder passed?
                                    if ( String.IsNullOrEmpty ( sRoot ) == true )
                                    {
                                        // set the path root
                                        nTrim = Path.GetPathRoot ( sFileName ).ToString ().Length;

                                        // set the comment
                                        if ( bCommentSet == false )
                                        {
                                            zsZipStream.SetComment ( sFileName.Substring ( 0, nTrim ) );
                                            bCommentSet = true;
                                        }
                                    }

                                    // A missing file adds no entry and is not counted; no message
                                    // is logged for it.
                                    if ( File.Exists ( sFileName ) == true )
                                    {
                                        // zip the file
                                        AddFile ( zsZipStream, sFileName, nTrim );

                                        nCount++;
                                    }
                                }
                                catch ( Exception eError )
                                {
                                    WindowsEvent.Log ( eError, "Exception raised by ZipTools ZipFiles() when trying to add a single file (" + sFileName + ") to the zip file." );
                                }
                            }
                        }

                        // Finish writes the central directory and comment; Flush pushes any
                        // buffered bytes to the file stream before Close.
                        zsZipStream.Finish ();
                        zsZipStream.Flush ();
                        zsZipStream.Close ();
                    }
                }
            }
            catch ( Exception eError )
            {
                WindowsEvent.Log ( eError, "Exception raised by ZipTools ZipFiles()." );
            }

            return nCount;
        }

        /// <summary>
        /// UnZip a zip file to a specific folder. Zip file holds the folder structure.
        /// </summary>
        /// <param name="sZipFileName">the name of the zip file to uncompress</param>
        /// <param name="sUnZipRoot">a root folder to uncompress to</param>
        public static int UnZipFilesList ( string sZipFileName, string sUnZipRoot )
        {
            int nCount = 0;

            // does the zip file exist?
            if ( File.Exists ( sZipFileName ) == false )
                return 0;


            try
            {
                // As in UnZipFiles, ZipFile reads the comment, then the file is reopened for
                // sequential entry reading.
                using ( FileStream fileStreamIn = File.OpenRead ( sZipFileName ) )
                {
                    // get the zip file info
                    ZipFile zFile = new ZipFile ( fileStreamIn );
                    // The comment holds the root recorded at zip time; it becomes the target
                    // folder when no sUnZipRoot is given.
                    string szComment = zFile.ZipFileComment;

                    // close the zip file access
                    zFile.Close ();

                    using ( FileStream fileStreamRead = File.OpenRead ( sZipFileName ) )
                    {
                        using ( ZipInputStream stream = new ZipInputStream ( fileStreamRead ) )
                        {
                            ZipEntry theEntry;
                            while ( ( theEntry = stream.GetNextEntry () ) != null )
                            {
                                // Chosen inside the loop but based only on the argument and the
                                // comment, so every entry gets the same root.
                                string szRootFolder = "";

                                // was a root passed?
                                if ( String.IsNullOrEmpty ( sUnZipRoot ) == false )
                                    szRootFolder = sUnZipRoot;
                                // no then use the one that withing the zip file
                                else
                                    szRootFolder = szComment;


                                string fileName = Path.GetFileName ( theEntry.Name );

                                // With no root argument and an empty comment, no base folder is
                                // created and output paths begin with a backslash.
                                if ( szRootFolder.Length > 0 )
                                {
                                    // Create a security object
                                    DirectorySecurity dSecurity = new DirectorySecurity ();

                                    // Set the security
                                    Utilities.SetUserDirectorySecurity(dSecurity);

                                    Directory.CreateDirectory ( szRootFolder, dSecurity );
                                }

                                if ( fileName != String.Empty )
                                {
                                    // Round-trip example: a list zipped without a root stores
                                    // comment C:\ and entry Data\a.txt; here that becomes
                                    // C:\\Data\a.txt, and the collapse below turns it back into
                                    // C:\Data\a.txt, the original path.
                                    string szOutFile = szRootFolder + "\\" + theEntry.Name;
                                    szOutFile = szOutFile.Replace ( "\\ ", "\\" );
                                    if ( szOutFile[ 0 ] != '\\' )
                                        szOutFile = szOutFile.Replace ( "\\\\", "\\" );

                                    // skip entries that would land outside the root folder
                                    if ( IsInsideFolder ( szRootFolder, szOutFile ) == false )
                                        continue;

                                    // check the root directory exists in the path
                                    string szRootDirName = Path.GetDirectoryName ( szOutFile );
                                    // Creates the entry's own subfolder with the same user
                                    // security when it is missing.
                                    if ( Directory.Exists ( szRootDirName ) == false )
                                    {
                                        // Create a security object
                                        DirectorySecurity ds = new DirectorySecurity ();

                                        // Set the security
                                        Utilities.SetUserDirectorySecurity(ds);

                                        Directory.CreateDirectory ( szRootDirName, ds );
                                    }

                                    // Create the file.
                                    using ( FileStream streamWriter = File.Create ( szOutFile ) )
                                    {
                                        nCount++;

                                        int size = 2048;
                                        byte[] data = new byte[ 2048 ];
                                        while ( true )
                                        {
                                            // Copies the current entry in 2048-byte blocks until
                                            // Read returns 0 at its end.
                                            size = stream.Read ( data, 0, data.Length );

                                            if ( size > 0 )
                                                streamWriter.Write ( data, 0, size );
                                            else
                                                break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch ( Exception eError )
            {
                WindowsEvent.Log ( eError, "Exception raised by ZipTools UnZipFilesList()." );
            }


            return nCount;
        }


        #region Private Utility Methods

        /// <summary>
        /// Resolves both paths to full form and checks, ignoring case, that the path begins with
        /// the folder plus a trailing backslash. The backslash keeps C:\Out from matching
        /// C:\Output\x.txt, and an entry ..\x.txt under C:\Out resolves to C:\x.txt and fails.
        /// </summary>
        private static bool IsInsideFolder ( string sFolder, string sPath )
        {
            string sBase = Path.GetFullPath ( sFolder + "\\" );
            if ( sBase.EndsWith ( "\\" ) == false )
                sBase += "\\";

            return Path.GetFullPath ( sPath ).StartsWith ( sBase, StringComparison.OrdinalIgnoreCase );
        }

        /// <summary>
        /// Collects files in sFolder that match searchPattern, then, for AllDirectories, repeats
        /// for each subfolder depth-first. A folder with no matches contributes its own path plus /
        /// as a marker, and a folder that does not exist gives an empty list.
        /// </summary>
        private static List<string> GenerateFileList ( string sFolder, string searchPattern, SearchOption searchOption )
        {
            List<string> colFileNames = new List<string> ();

            // remove any trailing backslash
            if ( sFolder.Trim ().EndsWith ( @"\" ) == true )
                sFolder = sFolder.TrimEnd ( '\\' );

            // is it folder?
            if ( Directory.Exists ( sFolder ) == true )
            {
                // get the files that match the search pattern
                string[] fileNames = Directory.GetFiles ( sFolder, searchPattern );

                // add the files into the list
                foreach ( string sFile in fileNames )
                {
                    colFileNames.Add ( sFile );
                }

                // files found?
                if ( fileNames.Length == 0 )
                    colFileNames.Add ( sFolder + "/" );

                // recursive?
                if ( searchOption == SearchOption.AllDirectories )
                {
                    // get the sub folders
                    string[] dirNames = Directory.GetDirectories ( sFolder );

                    // loop through each folder name
                    foreach ( string dirName in dirNames )
                    {
                        // Subfolders are searched with the same pattern; the pattern filters files
                        // only, never which folders are visited.
                        foreach ( string fileName in GenerateFileList ( dirName, searchPattern, searchOption ) )
                        {
                            colFileNames.Add ( fileName );
                        }
                    }
                }
            }

            return colFileNames;
        }

        /// <summary>
        /// Writes one entry named after sFileName minus its first nTrim characters, stamped with
        /// the file's last write time, attributes and length. Paths that are not existing files are
        /// ignored without error.
        /// </summary>
        private static void AddFile ( ZipOutputStream zipstream, string sFileName, int nTrim )
        {
            // does the file exist?
            if ( File.Exists ( sFileName ) == true )
            {
                byte[] buffer = new byte[ 4096 ];

                // create the entry name
                String strEntryName = sFileName.Remove ( 0, nTrim );
                String szFilename = Path.GetFileName ( sFileName );
                String szFilepath = Path.GetDirectoryName ( sFileName );

                ZipEntry entry = new ZipEntry ( strEntryName );

                // Setup the entry data as required.

                // Crc and size are handled by the library for seakable streams
                // so no need to do them here.

                // Use the last write time and attributes of the file.
                FileInfo f = new FileInfo ( sFileName );
                entry.DateTime = f.LastWriteTime;
                // Stores the Windows file attribute bits in the entry's external attributes.
                entry.ExternalFileAttributes = ( int ) f.Attributes;
                entry.Size = f.Length;

                // Open the file.
                using ( FileStream streamReader = File.Open ( sFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite ) )
                {
                    // The file is opened before PutNextEntry, so a file that cannot be opened
                    // throws before any entry header is written; FileShare.ReadWrite lets it be
                    // read while another process has it open for writing.
                    zipstream.PutNextEntry ( entry );

                    // Copies only the length recorded in the entry, so data appended while the
                    // file is read does not make the entry larger than its stated size.
                    long nRemaining = entry.Size;
                    int nRead;
                    while ( nRemaining > 0 && ( nRead = streamReader.Read ( buffer, 0, ( int ) Math.Min ( buffer.Length, nRemaining ) ) ) > 0 )
                    {
                        zipstream.Write ( buffer, 0, nRead );
                        nRemaining -= nRead;
                    }
                }

                // end of the zip entry to record in the zip file
                zipstream.CloseEntry ();
            }
        }



        #endregion
    }

    #endregion
}
