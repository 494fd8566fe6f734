/*
 * Lists the files of one folder as rows of name, modified time, size in kilobytes and upper-case
 * type, and maps selected rows back to full paths. Update is the single refresh point: it clears
 * the rows, sets CurrentPath and applies the hidden, system and extension filters again.
 * RenameItem and DeleteItem call Update after changing the disk when the affected folder is the
 * one shown. GetSelectedItems joins CurrentPath with each selected row's file name, so the rows
 * and CurrentPath must come from the same Update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using System.Collections.Specialized;
using Ixmebex.Helpers;
using System.Diagnostics;

namespace Ixmebex.WpfControls
{
    public partial class WpfListView : UserControl
    {
        /// <summary>
        /// Raised with no arguments on every selection change. Handlers read the selection through
        /// GetSelectedItems.
        /// </summary>
        public delegate void                        SelectionChangedDelegate();
        public event SelectionChangedDelegate       SelectionChangedEvent;

        /// <summary>
        /// The folder shown by the last successful Update. It is left unchanged when Update is
        /// given a missing folder, even though the rows are cleared.
        /// </summary>
        public string                               CurrentPath                 =   string.Empty;
        /// <summary>
        /// Extensions without the dot, matched without regard to case. A single entry of * lists
        /// every file. A change takes effect on the next Update.
        /// </summary>
        public string[]                             ExtensionsOfInterest        =   { "*" };

        public WpfListView()
        {
            InitializeComponent();
            m_ListView.Items.Clear();
        }

        public void Update(string directoryPath)
        {
            try
            {
                m_ListView.Items.Clear();

                var             directoryInfo   =   new DirectoryInfo(directoryPath);

                if (directoryInfo.Exists        ==  true)
                {
                    CurrentPath                 =   directoryPath;

                    FileInfo[]  files           =   directoryInfo.GetFiles();

                    foreach (var file in files)
                    {
                        // Size rounded up to whole kilobytes: 0 bytes gives 0, 1 byte gives 1, and
                        // 2049 bytes gives 3.
                        long        nTotal7Kilobytes    =   (long)Math.Ceiling(file.Length / 1024.0);
                        string      fileSize            =   nTotal7Kilobytes.ToString();

                        // _GhostImageVersion.txt is always listed, even when hidden or system and
                        // whatever the extension filter holds.
                        if(file.Name    ==  "_GhostImageVersion.txt")
                        {
                            string      sLastModified   =   file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                            string      sFileExtension  =   file.Extension.Replace(".", "").ToUpper();

                            AddItem(file.Name, sLastModified, fileSize, sFileExtension);
                        }

                        else if (file.Attributes.HasFlag(FileAttributes.Hidden) == false &&
                                 file.Attributes.HasFlag(FileAttributes.System) == false)
                        {
                            string          extension   =   System.IO.Path.GetExtension(file.Name);

                            if (extension                               !=  string.Empty &&
                                extension.Contains('.')                 ==  true)
                            {
                                // Drops the leading dot, so .TXT becomes TXT for the filter
                                // compare. A file with no extension has an empty string and
                                // matches only an empty filter entry.
                                extension               =   extension.Remove(0, 1);
                            }

                            string          sLastModified   =   file.LastWriteTime.ToString("yyyy-MM-dd HH:mm:ss");
                            string          sFileExtension  =   file.Extension.Replace(".", "").ToUpper();

                            // Only a list holding exactly one * means all files. A * alongside
                            // other entries is compared literally.
                            if (ExtensionsOfInterest.Length                   ==  1 &&
                                ExtensionsOfInterest.ElementAt(0)             ==  "*")
                            {
                                AddItem(file.Name, sLastModified, fileSize, sFileExtension);
                            }

                            else
                            {
                                //  Capture extensions of interest
                                foreach (string extensionOfInterest in ExtensionsOfInterest)
                                {
                                    // There is no break after a match, so a list holding both txt
                                    // and TXT adds the file twice.
                                    if (string.Compare(extension, extensionOfInterest, true)    ==  0)
                                    {
                                        AddItem(file.Name, sLastModified, fileSize, sFileExtension);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        private void AddItem(string fileName, string modified, string size, string type)
        {
            try
            {
                ListViewItem        item    =   new ListViewItem();

                item.Content                =   new ListViewItemData(fileName, modified, size, type);
                // If the resource is missing or is not a Style, the cast gives null and the row
                // keeps the default item style.
                item.Style                  =   Resources["ListViewItemStyle_GXM"] as Style;

                m_ListView.Items.Add(item);
            }

            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        private void m_ListView_SelectionChanged(object sender, SelectionChangedEventArgs ea)
        {
            try
            {
                // Forwarded as is. An exception from a handler is logged rather than raised back
                // into the list's event dispatch.
                if( SelectionChangedEvent   !=  null)
                {
                    SelectionChangedEvent.Invoke();
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public StringCollection GetSelectedItems()
        {
            StringCollection        selectedItems       =   new StringCollection();

            try
            {
                if (m_ListView.SelectedItems != null &&
                    m_ListView.SelectedItems.Count   >   0)
                {
                    foreach (object selectedItem in m_ListView.SelectedItems)
                    {
                        if (selectedItem != null)
                        {
                            ListViewItem        lvItem      =   selectedItem as ListViewItem;

                            if (lvItem != null)
                            {
                                ListViewItemData    data        =   lvItem.Content as ListViewItemData;

                                if (data != null)
                                {
                                    // Example: CurrentPath C:\Jobs and row a.txt give
                                    // C:\Jobs\a.txt.
                                    string      itemPath        =   System.IO.Path.Combine(CurrentPath, data.File);

                                    selectedItems.Add(itemPath);
                                }
                            }
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return selectedItems;
        }

        /// <summary>
        /// Renames a file on disk by default, then rebuilds the rows if the file is in the folder
        /// shown. Returns false for C:\_GhostImageVersion.txt or when anything throws.
        /// </summary>
        public bool RenameItem(string originalFullyQualifiedFileName, string newFileName, bool bRenameFileOnDisk = true)
        {
            //  Don't allow renaming of special file
            if (string.Compare(originalFullyQualifiedFileName, "C:\\_GhostImageVersion.txt", true)    ==  0)
            {
                return false;
            }

            bool            bResult     =   false;

            //  Update the disk
            try
            {
                FileInfo            fileInfo            =   new FileInfo(originalFullyQualifiedFileName);
                
                string              sAbsoluteFilePath   =   System.IO.Path.GetDirectoryName(originalFullyQualifiedFileName);
                string              sNewAbsoluteFilePath    =   System.IO.Path.Combine(sAbsoluteFilePath, newFileName);

                bool                bUpdateView         =   false;

                // Folders are compared without trailing backslashes. For example, C:\a.txt has the
                // folder C:\, trimmed to C:, which matches a CurrentPath of C:. This is worked out
                // from the original name before the move.
                if (string.Compare(PathNameWithoutTrailingSlash(sAbsoluteFilePath),
                                   PathNameWithoutTrailingSlash(CurrentPath), true) == 0)
                {
                    bUpdateView     =   true;
                }

                if (bRenameFileOnDisk                               ==  true)
                {
                    // If the move throws, the catch returns false and the rows are not rebuilt.
                    fileInfo.MoveTo(sNewAbsoluteFilePath);
                }

                //  If we successfully renamed, or we only requested to rename in the list view
                bResult             =   true;

                //  Update the view if renaming the file in the currently displayed directory
                if (bUpdateView                                     ==  true)
                {
                    Update(CurrentPath);
                }
            }

            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
                bResult             =   false;
            }

            return bResult;
        }

        /// <summary>
        /// Deletes each listed file on disk by default, clearing read-only first, and keeps going
        /// after a failure. Returns false if any item was refused or failed, and true for an empty
        /// collection. The rows are rebuilt once at the end if any item was in the folder shown.
        /// </summary>
        public bool DeleteItem(StringCollection selectedItems, bool bDeleteFilesOnDisk = true)
        {
            bool            bResult     =   true;
            bool            bUpdateView =   false;

            try
            {
                //  Delete each file, then do a single update of the view afterwards
                foreach (string fullyQualifiedItemPathString in selectedItems)
                {
                    //  Do not allow deletion of this file
                    if (string.Compare(fullyQualifiedItemPathString, "C:\\_GhostImageVersion.txt", true)    ==  0)
                    {
                        // The refused file counts as a failure, but the remaining items are still
                        // processed.
                        bResult = false;
                    }

                    else
                    {
                        try
                        {
                            string              sFilePath       =   System.IO.Path.GetDirectoryName(fullyQualifiedItemPathString);

                            if (string.Compare(PathNameWithoutTrailingSlash(sFilePath),
                                               PathNameWithoutTrailingSlash(CurrentPath), true)     ==  0)
                            {
                                bUpdateView                     =   true;
                            }

                            FileInfo            fileInfo        =   new FileInfo(fullyQualifiedItemPathString);

                            if (bDeleteFilesOnDisk              ==  true)
                            {
                                fileInfo.Attributes             &=  ~FileAttributes.ReadOnly;

                                fileInfo.Delete();
                            }
                        }

                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc);
                            bResult =   false;
                        }
                    }
                }

                if (bUpdateView     ==  true)
                {
                    Update(CurrentPath);
                }
            }

            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }

            return bResult;
        }

        private void m_ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when exactly one row is selected and the file still exists. Listed
            // document and image types open in their associated program, .exe files are started,
            // and any other extension is ignored.
            StringCollection    selectedItems   =   GetSelectedItems();

            // Can only edit one file at a time
            if (selectedItems.Count   ==  1)
            {
                try
                {
                    string          sFileToOpen     =   selectedItems[0];

                    FileInfo        fileInfo        =   new FileInfo(sFileToOpen);

                    //  Can't open what isn't there
                    if (fileInfo.Exists             ==  true)
                    {
                        //  Open with the associated application
                        if (string.Compare(fileInfo.Extension, ".txt", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".xml", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".djf", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".htm", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".html", true)   ==  0    ||
                            string.Compare(fileInfo.Extension, ".rtf", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".csv", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".pdf", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".doc", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".jpg", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".bmp", true)    ==  0    ||
                            string.Compare(fileInfo.Extension, ".png", true)    ==  0)
                        {
                            // Given a bare file path, Process.Start on .NET Framework goes through
                            // the shell, which picks the program associated with the extension.
                            using (Process.Start(sFileToOpen)) { }
                        }
                        
                        else if (string.Compare(fileInfo.Extension, ".exe", true)   ==  0)
                        {
                            ProcessStartInfo        infoExecutable      =   new ProcessStartInfo();
                            Process                 appExecutable       =   new Process();

                            // Shell execute starts the executable the same way the shell would on
                            // a double-click.
                            infoExecutable.UseShellExecute              =   true;

                            infoExecutable.FileName                     =   sFileToOpen;

                            appExecutable.StartInfo                     =   infoExecutable;

                            appExecutable.Start();

                            appExecutable.Dispose();
                        }
                    }
                }

                catch (Exception exc)
                {
                    WindowsEvent.Log(exc);
                }
            }
        }

        private string PathNameWithoutTrailingSlash(string sPathName)
        {
            // Applies the same trim used for the folder comparisons above and needs a non-empty
            // string, so C:\Jobs\ becomes C:\Jobs.
            string  sResult     =   sPathName;

            //  Remove drive trailing '\' left/right i.e. `d:\` -> `d:` or vice versa and `x\y\z\` -> `x\y\z` or vice versa
            if (sPathName[sPathName.Length-1]   ==  '\\')
            {
                sResult                         =   sPathName.TrimEnd('\\');
            }

            return sResult;
        }
    }

    /// <summary>
    /// Row content for one file. File holds the bare name that GetSelectedItems joins to
    /// CurrentPath, and the other values are already formatted text.
    /// </summary>
    public class ListViewItemData
    {
        public ListViewItemData(string fileName, string modified, string size, string type)
        {
            File        = fileName;
            Modified    = modified;
            Size        = size;
            Type        = type;
        }

        public string File      { get; set; }
        public string Modified  { get; set; }
        public string Size      { get; set; }
        public string Type      { get; set; }
    }
}
