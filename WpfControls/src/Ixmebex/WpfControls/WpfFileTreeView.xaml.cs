/*
 * Shows local removable, fixed and optical drives as root nodes and adds folder nodes on demand,
 * so only the chain of folders that is walked to is read from disk. Navigating by path splits the
 * path at backslashes, matches the first token to a drive node and each later token to a child,
 * and fills each level from disk before the match. Every selection lands in the selection handler,
 * which fills and expands the chosen node, stores its path without a trailing backslash in
 * m_SelectedNodePath and raises SelectedItemChangedEvent. Rename, delete and silent add reuse the
 * same lookups, then put the earlier selection back by setting Path.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using Ixmebex.Helpers;
using System.IO;

namespace Ixmebex.WpfControls
{
    public partial class WpfFileTreeView : UserControl
    {
        /// <summary>
        /// Handlers receive the node's FullPath as the node holds it, unlike Path and
        /// GetSelectedItems, which give the path with trailing backslashes removed.
        /// </summary>
        public delegate void SelectedItemChangedDelegate(string path);

        public event SelectedItemChangedDelegate SelectedItemChangedEvent;

        /// <summary>
        /// The last selected path with trailing backslashes trimmed, so C:\ is stored as C:. Path
        /// and GetSelectedItems read it, and Refresh, DeleteItem and SilentlyAddDirectory remember
        /// it so they can reselect it.
        /// </summary>
        private string                          m_SelectedNodePath  = string.Empty;

        public WpfFileTreeView()
        {
            InitializeComponent();
        }

        public void Refresh()
        {
            try
            {
                // Copied before the tree is cleared, so the navigation below uses the path chosen
                // before any selection change that the rebuild and reselection cause.
                string sSelectedItemPath    =   m_SelectedNodePath;

                // Throws away every node, so folders that were expanded earlier are lost and only
                // the remembered path is rebuilt below.
                PopulateTreeRoot();

                if (sSelectedItemPath != null)
                {
                    // A folder deleted or unplugged in the meantime is not followed, and the tree
                    // is left with only its drive roots.
                    if (Directory.Exists(sSelectedItemPath) == true)
                    {
                        CreateNodesFromPath(sSelectedItemPath);
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Renames a folder node and, by default, the folder on disk. Returns true only when the
        /// node was found and updated. Example: C:\Jobs\Old with New gives the folder C:\Jobs and
        /// the new path C:\Jobs\New.
        /// </summary>
        public bool RenameItem(string originalFullyQualifiedDirectoryName, string newDirectoryName, bool bRenameDirectoryOnDisk = true)
        {
            bool                    bResult =   false;

            DirectoryInfo           directoryInfo           =   new DirectoryInfo(originalFullyQualifiedDirectoryName);

            string                  sAbsoluteDirectoryPath  =   System.IO.Path.GetDirectoryName(originalFullyQualifiedDirectoryName);

            string                  newAbsoluteDirectoryPath    =   System.IO.Path.Combine(sAbsoluteDirectoryPath, newDirectoryName);

            try
            {
                // If the move on disk throws, the catch logs it and returns false before the node
                // is touched, so the tree keeps the old name that is still on disk.
                if (bRenameDirectoryOnDisk == true)
                {
                    //  Attempt to rename directory on the actual disk
                    directoryInfo.MoveTo(newAbsoluteDirectoryPath);
                }

                //  If we successfully renamed, or we only requested to rename in the tree view
                FileTreeViewItem        foundFileTreeViewItem   =   FindNode(originalFullyQualifiedDirectoryName);

                // The lookup uses the old path, which still matches because node Text values keep
                // the old name until the lines below.
                if (foundFileTreeViewItem                   !=  null)
                {
                    // Every lookup compares against Text, so Text must take the new name for a
                    // later FindNode on the new path to succeed.
                    foundFileTreeViewItem.Text              =   newDirectoryName;
                    foundFileTreeViewItem.FullPath          =   newAbsoluteDirectoryPath;

                    if (string.Compare(m_SelectedNodePath, originalFullyQualifiedDirectoryName.TrimEnd('\\'), true) == 0)
                    {
                        m_SelectedNodePath                  =   newAbsoluteDirectoryPath.TrimEnd('\\');
                    }

                    bResult                                 =   true;
                }
                else
                {
                    //  Failed to find the item in the tree view after the rename
                    WindowsEvent.Log("Failed to find \"" + newAbsoluteDirectoryPath + "\" in tree view after renaming node");
                    bResult                                 =   false;
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
                bResult =   false;
            }

            return bResult;
        }

        /// <summary>
        /// Removes a folder node and, by default, the folder and everything under it on disk. It
        /// then reselects the earlier selection if that still exists, or else the parent folder.
        /// Returns false for a drive root or when any step throws.
        /// </summary>
        public bool DeleteItem(string originalFullyQualifiedDirectoryName, bool bDeleteDirectoryOnDisk = true)
        {
            string                      sPreviousNodePath               =   m_SelectedNodePath;
            bool                        bResult                         =   false;

            // A drive root such as C:\ has a null Parent, which the check below turns into an
            // early false.
            DirectoryInfo               directoryInfo                   =   new DirectoryInfo(originalFullyQualifiedDirectoryName);

            //  We can't delete a drive root such as C:\ or \ as its Parent is null
            if (directoryInfo.Parent                                    ==  null)
            {
                return false;
            }

            try
            {
                //  m_SelectedNodePath has been updated when we selected the item to delete
                string                  parentDirectory                 =   System.IO.Path.GetDirectoryName(originalFullyQualifiedDirectoryName);

                //  Remove the item from the tree view
                FileTreeViewItem        itemToRemove                    =   FindNode(originalFullyQualifiedDirectoryName);
                // Both lookups walk existing nodes only. If the parent has never been shown,
                // foundParent is null, reading its items throws into the catch, and nothing is
                // deleted on disk.
                FileTreeViewItem        foundParent                     =   FindNode(parentDirectory);

                ItemCollection          parentItems                     =   foundParent.Items;

                if (bDeleteDirectoryOnDisk == true)
                {
                    // Clears read-only on the top folder only. Delete(true) then removes every
                    // file and subfolder beneath it.
                    directoryInfo.Attributes                            &=  ~FileAttributes.ReadOnly;

                    directoryInfo.Delete(true);
                }

                parentItems.Remove(itemToRemove);

                //  Reset the selected node to the one that the user had selected BEFORE they deleted the previous node 
                if (sPreviousNodePath                                   !=  null &&
                    Directory.Exists(sPreviousNodePath)                 ==  true)
                {
                    // Example: deleting C:\Jobs\A while C:\Jobs\B is selected reselects C:\Jobs\B.
                    // Deleting the selected C:\Jobs\A itself falls back to C:\Jobs.
                    Path                                                =   sPreviousNodePath;
                }

                else
                {
                    Path                                                =   parentDirectory;
                }

                // Set only after reselection, so a throw anywhere above leaves the result false.
                bResult                                                 =   true;
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bResult;
        }

        /// <summary>
        /// Returns at most one path, the current selection without its trailing backslash, or an
        /// empty collection before anything has been selected.
        /// </summary>
        public StringCollection GetSelectedItems()
        {
            StringCollection        selectedItems           =   new StringCollection();

            if (string.IsNullOrEmpty(m_SelectedNodePath)    ==  false)
            {
                selectedItems.Add(m_SelectedNodePath);
            }

            return selectedItems;
        }

/************************************************************************/

        private void PopulateTreeRoot()
        {
            try
            {
                // Rebuilds the drive roots from scratch, dropping every folder node under them.
                m_TreeView.Items.Clear();

                //  We refresh the root in case the user's connection to a drive available via
                //  the network is broken by an intervening supply failure or cable disconnect.
                DriveInfo[] drives  =   DriveInfo.GetDrives();

                // Only removable, fixed and optical drives get a node. Network shares and RAM
                // disks never appear.
                foreach (DriveInfo driveInfo in drives)
                {
                    if (driveInfo.DriveType == DriveType.Removable  ||
                        driveInfo.DriveType == DriveType.Fixed      ||
                        driveInfo.DriveType == DriveType.CDRom)
                    {
                        FileTreeViewItem    driveTreeViewItem   =   new FileTreeViewItem();

                        driveTreeViewItem.CreateDrive(driveInfo.Name);

                        m_TreeView.Items.Add(driveTreeViewItem);
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Brings the drive roots up to date without clearing the tree, so expanded folders under
        /// drives that remain are kept. It adds a node for each new drive of the accepted types and
        /// removes each node whose Text matches no current drive.
        /// </summary>
        public void UpdateTreeRoot()
        {
            try
            {
                DriveInfo[]     drives                          =   DriveInfo.GetDrives();

                foreach (DriveInfo driveInfo in drives)
                {
                    if (driveInfo.DriveType == DriveType.Removable  ||
                        driveInfo.DriveType == DriveType.Fixed      ||
                        driveInfo.DriveType == DriveType.CDRom)
                    {
                        // DriveInfo.Name carries a trailing backslash, such as D:\, while root
                        // node lookups compare against D:.
                        string              driveName               =   driveInfo.Name.TrimEnd('\\');
                        FileTreeViewItem    foundDriveTreeViewItem  =   FindRootNode(driveName);

                        if (foundDriveTreeViewItem                  ==  null)
                        {
                            FileTreeViewItem    driveTreeViewItem   =   new FileTreeViewItem();

                            driveTreeViewItem.CreateDrive(driveInfo.Name);

                            m_TreeView.Items.Add(driveTreeViewItem);
                        }
                    }
                }

                // Check for removed or disconnected drives
                List<FileTreeViewItem>      itemsToRemove           =   new List<FileTreeViewItem>();

                // Nodes to drop are collected first because removing from Items while enumerating
                // it throws.
                foreach (FileTreeViewItem item in m_TreeView.Items)
                {
                    bool                    driveExists             =   false;

                    // Each node is checked against every drive, not only the accepted types, so it
                    // is dropped only when its drive has gone from the list entirely.
                    foreach (DriveInfo driveInfo in drives)
                    {
                        //  To remove drive letter trailing '\' left/right i.e. "d:\" -> "d:" or vice versa
                        string              sDrivePathName          =   PathNameWithoutTrailingSlash(driveInfo.Name);

                        // Example: a node with Text D: matches drive D:\ trimmed to D:, and case
                        // is ignored.
                        if (string.Compare(item.Text, sDrivePathName, true)  ==  0)
                        {
                            driveExists                                     =   true;
                            break;
                        }
                    }

                    if (driveExists                                 ==  false)
                    {
                        itemsToRemove.Add(item);
                    }
                }

                foreach (FileTreeViewItem itemToRemove in itemsToRemove)
                {
                    m_TreeView.Items.Remove(itemToRemove);
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        private bool ItemContainsDirectory(FileTreeViewItem parent, string directoryName)
        {
            // Compares child Text without regard to case, so a folder is never added twice when a
            // node is filled again. A throw is logged and reads as not found.
            bool                        bFound              =   false;

            try
            {
                foreach (FileTreeViewItem item in parent.Items)
                {
                    if (string.Compare(item.Text, directoryName, true)   ==  0)
                    {
                        bFound  =   true;
                        break;
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return bFound;
        }

        /// <summary>
        /// Adds a child node for each subfolder on disk that has none yet, skipping folders with
        /// the System attribute, then collapses the node's siblings and expands the node. It only
        /// adds: nodes for folders removed since stay until the tree is rebuilt.
        /// </summary>
        private void PopulateSubFolders(FileTreeViewItem parentNode)
        {
            try
            {
                DirectoryInfo               subDirInfo = new DirectoryInfo(parentNode.FullPath);

                if (subDirInfo.Exists == true)
                {
                    DirectoryInfo[]         directoriesInfo    =   subDirInfo.GetDirectories();

                    foreach (DirectoryInfo subDirectoryInfo in directoriesInfo)
                    {
                        // Each folder is guarded on its own, so one whose attributes cannot be
                        // read is skipped without stopping the rest.
                        try
                        {
                            if (ItemContainsDirectory(parentNode, subDirectoryInfo.Name) == false &&
                                subDirectoryInfo.Attributes.HasFlag(System.IO.FileAttributes.System) == false)
                            {
                                FileTreeViewItem    itemAddedViaGui     =   new FileTreeViewItem();

                                itemAddedViaGui.CreateFolder(parentNode, subDirectoryInfo.Name);

                                parentNode.Items.Add(itemAddedViaGui);
                            }
                        }
                        catch
                        {
                        }

                    }

                    //  Collapse the sibling nodes so that only the populated node is expanded
                    try
                    {
                        // With no children the expansion state is left alone, so selecting an
                        // empty folder does not collapse its siblings.
                        if (parentNode.Items.Count > 0)
                        {
                            if(parentNode.ParentItem != null)
                            {
                                foreach (FileTreeViewItem siblingNode in parentNode.ParentItem.Items)
                                {
                                    siblingNode.IsExpanded              =   false;
                                }
                            }

                            else
                            {
                                // A top-level node has no ParentItem, so its siblings are the
                                // other drive roots.
                                foreach (FileTreeViewItem topmostBracketNode in m_TreeView.Items)
                                {
                                    topmostBracketNode.IsExpanded       =   false;
                                }
                            }

                            parentNode.IsExpanded   =   true;
                        }
                    }

                    catch (Exception e)
                    {
                        WindowsEvent.Log(e);
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Every selection passes through here, whether by click, key or code setting IsSelected.
        /// It collapses a node that is expanded, or fills and shows a node that is collapsed, then
        /// records and reports the path.
        /// </summary>
        private void m_TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            try
            {
                // deselect the previous selection
                if (e.OldValue != null)
                {
                    (e.OldValue as FileTreeViewItem).IsSelected = false;
                }

                // get the newly selected item
                FileTreeViewItem        selectedNode    =   e.NewValue as FileTreeViewItem;

                if (selectedNode    !=  null)
                {
                    selectedNode.IsSelected                 =   true;

                    //  Prevent paths expanding and collapsing every time you press the arrow keys to navigate the file tree view

                    //  If the node expanded, we can presume the user is either expanding it with mouse click on the plus
                    //  sign or they are using the arrow keys to navigate to it.  Either way, collapse it!
                    if (selectedNode.IsExpanded             ==  true)
                    {
                        // Only collapses. The children are kept and are not refilled from disk on
                        // this pass.
                        selectedNode.IsExpanded             =   false;
                    }

                    else
                    {
                        // Refills from disk each time a collapsed node is selected, which also
                        // picks up folders created since the last visit.
                        PopulateSubFolders(selectedNode);

                        selectedNode.BringIntoView();

                        selectedNode.Focus();
                    }

                    //  Trim trailing \ from path as it causes problems when trying to populate sub-folders
                    m_SelectedNodePath                      =   selectedNode.FullPath.TrimEnd('\\');

                    // Example: a node with FullPath C:\ stores C: but reports C:\ to handlers. A
                    // handler that throws is logged and does not undo the stored path.
                    if (SelectedItemChangedEvent        !=  null)
                    {
                        try
                        {
                            SelectedItemChangedEvent.Invoke(selectedNode.FullPath);
                        }

                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc);
                        }
                    }
                }

                else
                {
                    // No node is selected, for example after the tree is cleared. The control then
                    // falls back to drive C, stored as C: and reported as C:\.
                    m_SelectedNodePath  =   "C:";

                    if (SelectedItemChangedEvent    !=  null)
                    {
                        try
                        {
                            SelectedItemChangedEvent.Invoke("C:\\");
                        }

                        catch (Exception exc)
                        {
                            WindowsEvent.Log(exc);
                        }
                    }
                }
            }

            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        //  Set or Get the full path to the selected item
        public string Path
        {
            get
            {
                // Returns the path last recorded by the selection handler, not a value read back
                // from the tree.
                return m_SelectedNodePath;
            }

            set
            {
                // Walks to the path, filling each level and selecting the deepest node found. A
                // null or missing folder, or a path containing kladminkit, leaves the tree as it
                // is.
                CreateNodesFromPath(value);
            }
        }

        //  Add a new directory to the tree view without disturbing the current selection
        public void SilentlyAddDirectory(string newDirectory)
        {
            // Remembered so the selection can be put back after the walk, which fills nodes
            // without selecting them.
            string                          sPreviousNodePath                   =   m_SelectedNodePath;

            if (newDirectory                                                    !=  null &&
                newDirectory.Contains("kladminkit")                             ==  true)
            {
                // Any path containing kladminkit is never added.
                return;
            }

            try
            {
                if (newDirectory                                                ==  null)
                {
                    return;
                }

                //  Can't add it if it ain't there
                if (Directory.Exists(newDirectory)                              ==  false)
                {
                    return;
                }

                //  Remove trailing `\` from input directory
                if (newDirectory[newDirectory.Length-1]                         ==  '\\')
                {
                    // Example: D:\Jobs\New\ becomes D:\Jobs\New and splits into D:, Jobs and New.
                    newDirectory                                                =   newDirectory.Remove(newDirectory.Length-1, 1);
                }

                //  Split the path into tokens such as C: Users Documents topdirectory i.e. "C:\Users\Documents\topdirectory"
                string[]                        pathTokens                      =   newDirectory.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                int                             nTokenCount                     =   pathTokens.Length;

                //  Find the root node which corresponds to a particular drive (first token)
                FileTreeViewItem                foundLevelNode                  =   FindRootNode(pathTokens[0]);

                // If the drive has no root node nothing is added, though the earlier selection is
                // still restored below.
                if (foundLevelNode                                              !=  null)
                {
                    FileTreeViewItem            currentLevelNode                =   foundLevelNode;

                    for (int nToken = 1; nToken < nTokenCount; ++nToken)
                    {
                        // Fills the level without the collapse and expand that PopulateSubFolders
                        // does, so what is visibly expanded does not change.
                        SilentlyPopulateSubFolders(currentLevelNode);

                        string                  pathToken                       =   pathTokens[nToken];

                        //  Search for the next path level
                        FileTreeViewItem        pathTokenItem                   =   FindImmediateChildNode(currentLevelNode, pathToken);

                        //  No match, so bale
                        if (pathTokenItem                                       ==  null)
                        {
                            // A missing level, such as a System folder that the fill skipped, ends
                            // the walk and also skips restoring the selection.
                            return;
                        }

                        currentLevelNode                                        =   pathTokenItem;
                    }
                }

                if (sPreviousNodePath                                           !=  null)
                {
                    if (Directory.Exists(sPreviousNodePath)                     ==  true)
                    {
                        // Navigates back to the earlier path, which collapses siblings along the
                        // way and reselects it through the selection handler.
                        Path                                                    =   sPreviousNodePath;
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Performs the same fill as PopulateSubFolders, with the same System filter and duplicate
        /// check, but never changes IsExpanded on any node.
        /// </summary>
        private void SilentlyPopulateSubFolders(FileTreeViewItem parentNode)
        {
            try
            {
                DirectoryInfo               subDirInfo = new DirectoryInfo(parentNode.FullPath);

                if (subDirInfo.Exists == true)
                {
                    DirectoryInfo[]         directoriesInfo                   =   subDirInfo.GetDirectories();

                    foreach (DirectoryInfo subDirectoryInfo in directoriesInfo)
                    {
                        try
                        {
                            if (ItemContainsDirectory(parentNode, subDirectoryInfo.Name) == false &&
                                subDirectoryInfo.Attributes.HasFlag(System.IO.FileAttributes.System) == false)
                            {
                                FileTreeViewItem    itemAddedViaMsgList =   new FileTreeViewItem();

                                itemAddedViaMsgList.CreateFolder(parentNode, subDirectoryInfo.Name);

                                parentNode.Items.Add(itemAddedViaMsgList);
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Walks the tree to dirPath, filling and expanding each level on the way, and selects the
        /// deepest node matched. Returns true only when every token matched. The selection runs the
        /// selection handler, which updates m_SelectedNodePath and raises SelectedItemChangedEvent.
        /// </summary>
        private bool CreateNodesFromPath(string dirPath)
        {
            if (dirPath != null && dirPath.Contains("kladminkit")  ==  true)
            {
                return false;
            }

            bool            bResult =   false;

            try
            {
                if (dirPath == null)
                {
                    return bResult;
                }

                //  Can't navigate to it if it ain't there
                if (Directory.Exists(dirPath) == false)
                {
                    return bResult;
                }

                //  Remove trailing `\` from input directory
                if (dirPath[dirPath.Length-1] == '\\')
                {
                    // Example: C:\ becomes C:, a single token, so the loop is skipped and the
                    // drive node itself is selected.
                    dirPath = dirPath.Remove(dirPath.Length-1, 1);
                }

                DirectoryInfo   directoryInfo   =   new DirectoryInfo(dirPath);

                if (directoryInfo.Exists == false)
                {
                    return false;
                }

                //  Split the path into tokens such as C: Users Documents topdirectory i.e. "C:\Users\Documents\topdirectory"
                string[]            pathTokens                      =   dirPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                int                 nTokenCount                     =   pathTokens.Length;

                //  Find the root node which corresponds to a particular drive (first token)
                FileTreeViewItem    foundLevelNode                  =   FindRootNode(pathTokens[0]);
                FileTreeViewItem    lastDisplayedLevelNode          =   foundLevelNode;

                if (foundLevelNode  != null)
                {
                    FileTreeViewItem    currentLevelNode            =   foundLevelNode;

                    for (int nToken = 1; nToken < nTokenCount; ++nToken)
                    {
                        // Must run before the child lookup, because a level has children only once
                        // it has been filled.
                        PopulateSubFolders(currentLevelNode);

                        string              pathToken               =   pathTokens[nToken];

                        //  Search for the next path level
                        FileTreeViewItem    pathTokenItem           =   FindImmediateChildNode(currentLevelNode, pathToken);

                        //  No match, so display what we did find and bale
                        if (pathTokenItem                           ==  null)
                        {
                            // On a partial match the deepest node reached is selected, so the user
                            // sees how far the path got, and false is returned.
                            currentLevelNode.IsSelected             =   true;

                            return false;
                        }

                        lastDisplayedLevelNode                      =   pathTokenItem;
                    
                        currentLevelNode                            =   pathTokenItem;
                    }

                    if (lastDisplayedLevelNode                      !=  null)
                    {
                        // Selecting the last node runs the selection handler, which fills and
                        // expands that node unless it is already expanded.
                        lastDisplayedLevelNode.IsSelected           =   true;
                    }
                    
                    bResult                                         =   true;
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
                bResult =   false;
            }

            return bResult;
        }

        //  A drive such as C:
        private FileTreeViewItem FindRootNode(string rootDriveName)
        {
            // Matches node Text against the drive name without regard to case, so c: finds the C:
            // root. Callers pass names without the trailing backslash. Returns null when no root
            // matches.
            FileTreeViewItem    foundDriveTreeViewItem      =   null;

            try
            {
                foreach (FileTreeViewItem driveTreeViewItem in m_TreeView.Items)
                {
                    if (string.Compare(driveTreeViewItem.Text, rootDriveName, true) == 0)
                    {
                        foundDriveTreeViewItem                          =   driveTreeViewItem;
                        break;
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return foundDriveTreeViewItem;
        }

        /// <summary>
        /// Looks only at nodes already created under the parent. Returns null when the parent is
        /// null or no child name matches without regard to case.
        /// </summary>
        private FileTreeViewItem FindImmediateChildNode(FileTreeViewItem parent, string childNodeName)
        {
            if (parent  == null)
            {
                return null;
            }

            try
            {
                foreach (FileTreeViewItem item in parent.Items)
                {
                    if (string.Compare(item.Text, childNodeName, true) == 0)
                    {
                        return  item;
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return  null;
        }

        //  For instance "C:\Users\Public\Documents\Ixmebex\Marksman\Jobs"
        public bool PathExists(string fullyQualifiedChildNodeDirectoryPath)
        {
            // Reports whether the tree already holds a node for the path. It never reads the disk,
            // so an existing folder that was never shown reads as false.
            if (FindNode(fullyQualifiedChildNodeDirectoryPath)  !=  null)
            {
                return true;
            }

            return false;
        }

        //  For instance "C:\Users\Public\Documents\Ixmebex\Marksman\Jobs"
        private FileTreeViewItem FindNode(string fullyQualifiedChildNodeDirectoryPath)
        {
            // Walks existing nodes only. For example, C:\Jobs\A matches the C: root, then Jobs,
            // then A, and any missing level gives null. An empty path has no first token, so the
            // throw is logged and null is returned.
            FileTreeViewItem    foundLevelNode          =   null;

            try
            {
                //  Split the path into tokens such as C: Users Documents topdirectory i.e. "C:\Users\Documents\topdirectory"
                string[]            pathTokens                      =   fullyQualifiedChildNodeDirectoryPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                int                 nTokenCount                     =   pathTokens.Length;

                //  Find the root node which corresponds to a particular drive (first token)
                foundLevelNode                              =   FindRootNode(pathTokens[0]);

                if (foundLevelNode                  !=  null)
                {
                    FileTreeViewItem        currentLevelNode                =   foundLevelNode;

                    for (int nToken = 1; nToken < nTokenCount; ++nToken)
                    {
                        string              pathToken                       =   pathTokens[nToken];

                        foundLevelNode                                      =   FindImmediateChildNode(currentLevelNode, pathToken);

                        currentLevelNode                                    =   foundLevelNode;

                        //  No match, so bale
                        if (foundLevelNode                          ==  null)
                        {
                            break;
                        }
                    }
                }
            }

            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            return foundLevelNode;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Builds the drive roots, then opens the first of four fixed public job folders
                // that exists, or drive C when none does.
                PopulateTreeRoot();
                
                if (Directory.Exists("C:\\Users\\Public\\Documents\\Ixmebex\\Marksman\\Jobs") == true)
                {
                    Path    =   "C:\\Users\\Public\\Documents\\Ixmebex\\Marksman\\Jobs";
                }

                else if (Directory.Exists("C:\\Users\\Public\\Documents\\Ixmebex\\Ranger2\\Jobs") == true)
                {
                    Path    =   "C:\\Users\\Public\\Documents\\Ixmebex\\Ranger2\\Jobs";
                }
                
                else if (Directory.Exists("C:\\Documents and Settings\\All Users\\Documents\\Ixmebex\\Marksman\\Jobs") == true)
                {
                    Path    =   "C:\\Documents and Settings\\All Users\\Documents\\Ixmebex\\Marksman\\Jobs";
                }
                
                else if (Directory.Exists("C:\\Documents and Settings\\All Users\\Documents\\Ixmebex\\Ranger2\\Jobs") == true)
                {
                    Path    =   "C:\\Documents and Settings\\All Users\\Documents\\Ixmebex\\Ranger2\\Jobs";
                }

                else
                {
                    Path    =   "C:\\";
                }
            }

            catch (Exception exc)
            {
                WindowsEvent.Log(exc);
            }
        }

        private string PathNameWithoutTrailingSlash(string sPathName)
        {
            // Expects a non-empty string and trims every trailing backslash, so d:\ becomes d: and
            // x\y\z\ becomes x\y\z.
            string  sResult     =   sPathName;

            //  Remove drive trailing '\' left/right i.e. `d:\` -> `d:` or vice versa and `x\y\z\` -> `x\y\z` or vice versa
            if (sPathName[sPathName.Length-1]   ==  '\\')
            {
                sResult                         =   sPathName.TrimEnd('\\');
            }

            return sResult;
        }
    }
}
