/*
 * Lists the entries of a CEF zip archive in a tree and in a flat list, and extracts the selected
 * entries, all entries, or a whole job from it. Opening an archive fills both views through
 * ListCEFFileContents and enables the extract buttons. Every later action reopens the archive path
 * held in CEFFile and reads it from the start with a forward-only zip stream, so CEFFile must be
 * set before any extraction. Database restores and job exports share the server, login, password
 * and log-size fields that InitialiseAppSettings reads once, at construction, from the saved
 * Logger settings. A job export extracts the job file, its sibling files and the log files to
 * separate places, restores any .bak backups through the repository admin layer, and then rewrites
 * the job XML so its server, folder and repository entries point at the extracted copies.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Ixmebex.ApplicationSettings;
using Ixmebex.Helpers;
using Ixmebex.NLogger.Repository;
using Ixmebex.UIControls;
using System.Security.AccessControl;
using System.Xml;

namespace CEFViewer
{
    public partial class CEFViewerForm : Ixmebex.UIControls.BaseForm
    {
        /// <summary>
        /// Full path of the open archive. It is empty until OpenPB_Click sets it, and every
        /// extract, export and launch reads the archive from this path.
        /// </summary>
        private string                  m_sCEFFile;
        /// <summary>
        /// Only ntMicrosoftSQL makes RestoreDatabase do any work. InitialiseAppSettings overwrites
        /// this default from the saved settings.
        /// </summary>
        private eRepositoryType         m_RepositoryType = eRepositoryType.SQLServer;
        /// <summary>
        /// Bare instance name, such as "INST". It is used to look up the default sysadmin password.
        /// </summary>
        private string                  m_InstanceName;
        /// <summary>
        /// Server in "host\instance" form, with local aliases turned into ".", such as ".\INST". It
        /// is used for restore connections and is written into the job XML.
        /// </summary>
        private string                  m_Server;
        /// <summary>
        /// SQL login name and password used both for the restore ServerConnection and for the
        /// RepositoryDetails passed to DetachRepository.
        /// </summary>
        private string                  m_User;
        private string                  m_Password;
        /// <summary>
        /// Sysadmin password handed to RepositoryDetails. When it comes from the cached settings,
        /// it also forces a user-login connection type.
        /// </summary>
        private string                  m_SysAdminPwd;
        /// <summary>
        /// Connection type copied into RepositoryDetails before a detach. Each branch of
        /// InitialiseAppSettings sets it.
        /// </summary>
        private eConnectionStringType   m_eConnectionType;
        /// <summary>
        /// Log size and maximum log size, in bytes, that RestoreRepository receives. They stay 0 if
        /// the settings store cannot be opened.
        /// </summary>
        private long                    m_LogSizeDefault    = 0L;
        private long                    m_LogMaxSizeDefault = 0L;

        /// <summary>
        /// Plain wrapper over m_sCEFFile with no checks. OpenPB_Click assigns it, and the extract
        /// handlers pass it straight to the unzip methods.
        /// </summary>
        public string CEFFile
        {
            get { return m_sCEFFile; }
            set { m_sCEFFile = value; }
        }

        /// <summary>
        /// The settings value is cast to this enum without a range check, so any stored number is
        /// accepted here.
        /// </summary>
        public eRepositoryType RepositoryType
        {
            get { return m_RepositoryType; }
            set { m_RepositoryType = value; }
        }

        /// <summary>
        /// InitializeComponent must run first because both initialisers touch the designer
        /// controls. InitialiseUISettings also clears the archive path before the settings are
        /// read.
        /// </summary>
        public CEFViewerForm()
        {
            InitializeComponent();
            InitialiseUISettings();
            InitialiseAppSettings();
        }

        /// <summary>
        /// Puts the form in its "nothing opened" state: tree shown, list hidden, and every action
        /// button disabled until an archive has been listed.
        /// </summary>
        private void InitialiseUISettings()
        {
            try
            {
                // Set the image lists for the Browser tree(s)
                //
                CEFContentsTV.ImageList     = ImageProvider.GetBrowserImageList(ImageProvider.ImageSize.History);

                // On initialisation still need to hide the second file browser
                //
                CEFContentsTV.Visible       = true;
                // Hiding the list here matches the unchecked state of CollaspedChk, which
                // CollaspedChk_CheckedChanged and the extract handlers rely on to know which view
                // holds the selection.
                CEFContentsLB.Visible       = false;

                // OpenPB_Click re-enables Extract, Export Job and Extract All after a successful
                // listing. Restore DB is enabled only by the two selection handlers.
                ExtractPB.Enabled           = false;
                ExtractAllPB.Enabled        = false;
                ExportJobPB.Enabled         = false;
                ExportDatabasePB.Enabled    = false;

                m_sCEFFile                  = string.Empty;
            }
            catch (Exception e)
            {
                Trace.WriteLine("InitialiseUISettings() exception.  Info: " + e.ToString());
            }
        }

        /// <summary>
        /// Reads each Logger setting in turn and falls back to a built-in value when a setting is
        /// empty or its own try block fails. A failure outside those inner blocks, such as a bad
        /// size number, jumps to the outer catch, which resets every field and not only the one
        /// that failed. If ApplicationSerializer.Open returns null, nothing is assigned: server,
        /// user and password stay null and both log sizes stay 0.
        /// </summary>
        private void InitialiseAppSettings()
        {
            // 1,048,576 bytes. 10 * lOneMB gives 10,485,760 bytes, and (100 + 10) * lOneMB gives
            // 115,343,360 bytes.
            long lOneMB = 1024*1024;
            RepositoryAdmin repAdmin = null;

            try
            {
                ApplicationSerializer appSerializer = ApplicationSerializer.Open(false);
                if (appSerializer != null)
                {
                    try
                    {
                        // Retrieve the assumed repository type.  Default to Microsoft SQL.
                        //
                        string sType = appSerializer.GetSettingsData("Logger", "RepositoryType");
                        if (!string.IsNullOrEmpty(sType))
                        {
                            // The stored text is parsed as an Int16 and cast. Non-numeric text
                            // throws into the catch below, which falls back to Microsoft SQL.
                            RepositoryType = (eRepositoryType)Convert.ToInt16(sType);
                        }
                        else
                        {
                            RepositoryType = eRepositoryType.SQLServer;
                        }
                    }
                    catch (Exception e)
                    {
                        RepositoryType = eRepositoryType.SQLServer;
                    }

                    // Try to find a suitable instance name/location with which to work
                    //
                    string sLastSelectedServer  = appSerializer.GetSettingsData("Logger", "Server");

                    // If no last selected server has been cached then default to the local (.) IXMEBEX instance
                    //
                    if (string.IsNullOrEmpty(sLastSelectedServer))
                    {
                        // With no cached server, the local default instance is used, in both the
                        // dotted server form and the bare instance form.
                        m_Server            = ".\\IXMEBEX";
                        m_InstanceName      = "IXMEBEX";
                        
                    }
                    // Else determine instance based off of the cached server value
                    //
                    else
                    {
                        // If the last selected server has an instance in it then extract and use.
                        //
                        if (sLastSelectedServer.Contains("\\"))
                        {
                            // Local aliases are normalised to ".". For example, "localhost\INST"
                            // becomes ".\INST", and "PC01\INST" on a machine named PC01 also
                            // becomes ".\INST". Contains is case-sensitive, so "LOCALHOST\INST" is
                            // kept unchanged.
                            if (sLastSelectedServer.Contains("localhost"))
                            {
                                m_Server = sLastSelectedServer.Replace("localhost", ".");
                            }
                            else if (sLastSelectedServer.StartsWith(Environment.MachineName.ToString() + "\\", StringComparison.Ordinal))
                            {
                                m_Server = "." + sLastSelectedServer.Substring(Environment.MachineName.ToString().Length);
                            }
                            else
                            {
                                m_Server = sLastSelectedServer;
                            }
                            // The instance is the text after the first backslash, so "srv\INST"
                            // gives "INST" whatever happened to the host part above.
                            m_InstanceName  = sLastSelectedServer.Substring(sLastSelectedServer.IndexOf("\\") + 1);
                        }
                        // Else use an instance on the same machine that matches the cached last selected server
                        //
                        else
                        {
                            // A value without a backslash is treated as an instance on this
                            // machine: "INST" gives server ".\INST" and instance "INST".
                            m_Server        = ".\\" + sLastSelectedServer;
                            m_InstanceName  = sLastSelectedServer;
                        }
                    }

                    // Retrieve the assumed connection string as defined in the cached data.
                    //
                    try
                    {
                        string sConnVal = appSerializer.GetSettingsData("Logger", "ConnectionStringType");
                        if (!string.IsNullOrEmpty(sConnVal))
                        {
                            // Parsed the same way as RepositoryType. A value that cannot be parsed
                            // falls back to Windows authentication.
                            m_eConnectionType = (eConnectionStringType)Convert.ToInt16(sConnVal);
                        }
                        else
                        {
                            m_eConnectionType = eConnectionStringType.eTrustedConnection;
                        }
                    }
                    catch (Exception e)
                    {
                        m_eConnectionType = eConnectionStringType.eTrustedConnection;
                    }

                    // Retrieve the User/Password
                    try
                    {
                        string sUser    = appSerializer.GetSettingsData("Logger", "User");
                        if (!string.IsNullOrEmpty(sUser))
                        {
                            // Any non-empty cached user is taken as is. Otherwise the built-in
                            // login name is used.
                            m_User = sUser;
                        }
                        else
                        {
                            m_User = "mm_user";
                        }


                        string sPassword    = appSerializer.GetSettingsData("Logger", "Password");
                        if (!string.IsNullOrEmpty(sPassword))
                        {
                            // The cached password is used when present. Otherwise the built-in
                            // default password string is used.
                            m_Password = sPassword;
                        }
                        else
                        {
                            m_Password = "<default-user-password>";
                        }
                    }
                    catch (Exception e)
                    {
                        // Both credentials are reset together, so a failure while reading either
                        // one never leaves a cached user paired with a default password.
                        m_User     = "mm_user";
                        m_Password = "<default-user-password>";
                    }

                    // Created before the sysadmin lookup because the default SA password is read
                    // through it. The outer catch also uses it only when this line was reached.
                    repAdmin = new RepositoryAdmin(RepositoryType);

                    // Retrieve the SysAdminPassword
                    // First check if it's been cached and if not then read default pwd from instance.
                    //
                    try
                    {
                        string sSAPwd = appSerializer.GetSettingsData("Logger", "SysAdminPwd");
                        if (!string.IsNullOrEmpty(sSAPwd))
                        {
                            m_SysAdminPwd = sSAPwd;
                            // This overrides the ConnectionStringType read above, so it must stay
                            // after that block. Any cached SA password means user-login
                            // connections.
                            m_eConnectionType = eConnectionStringType.eUserConnection;
                        }
                        else if (repAdmin != null)
                        {
                            // With no cached SA password, the instance's registry location is
                            // looked up first and then passed in to read that instance's default
                            // SA password.
                            int theLocation = repAdmin.GetInstanceRegistryLocation(m_InstanceName);
                            m_SysAdminPwd = repAdmin.GetDefaultSAPassword(m_InstanceName, theLocation);
                        }
                    }
                    catch (Exception e)
                    {
                        // Reached when the registry lookups throw. A fixed built-in SA password is
                        // used instead.
                        m_SysAdminPwd = "<default-sa-password>";
                    }

                    // Retrieve the database size and growth data
                    string sSize = appSerializer.GetSettingsData("Logger", "LogMonitor:Size");
                    // Convert.ToInt64 is not guarded locally. Text that is not a number here sends
                    // control to the outer catch, which rebuilds every default.
                    if (!string.IsNullOrEmpty(sSize))
                    {
                        m_LogSizeDefault = Convert.ToInt64(sSize);
                    }
                    else
                    {
                        // Default to 10MB
                        m_LogSizeDefault = 10 * lOneMB;
                    }

                    // Same handling as the size setting. The default maximum is 110 MB, as
                    // computed below.
                    string sMaxSize = appSerializer.GetSettingsData("Logger", "LogMonitor:MaxSize");
                    if (!string.IsNullOrEmpty(sMaxSize))
                    {
                        m_LogMaxSizeDefault = Convert.ToInt64(sMaxSize);
                    }
                    else
                    {
                        // Default to 110MB
                        m_LogMaxSizeDefault = (100 + 10) * lOneMB;
                    }
                }
            }
            catch (Exception e)
            {
                // Logs the failure, then rebuilds a complete local configuration. If repAdmin was
                // never created, m_InstanceName keeps whatever value it had, and null concatenates
                // as empty, giving ".\".
                WindowsEvent.Log(e, "InitialiseAppSettings() Unexpected exception thrown initialising defaults.");

                // Default the instance
                //
                if (repAdmin != null)
                {
                    int theLocation = 0;
                    // GetDefaultInstance fills theLocation through ref, and that location then
                    // selects which default SA password is read.
                    m_InstanceName = repAdmin.GetDefaultInstance(out theLocation);
                    m_SysAdminPwd = repAdmin.GetDefaultSAPassword(m_InstanceName, theLocation);
                }
                m_Server            = ".\\" + m_InstanceName;
                m_User              = "mm_user";
                m_Password          = "<default-user-password>";
                // The fallback always uses a user login, whatever was read before the failure.
                m_eConnectionType   = eConnectionStringType.eUserConnection;

                // Set database size defaults
                //
                m_LogSizeDefault    = 10 * lOneMB;
                m_LogMaxSizeDefault = (100 + 10) * lOneMB;   // 110MB
            }
        }

        /// <summary>
        /// Empties both views as the form closes. Any exception is ignored because closing goes
        /// ahead regardless.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                CEFContentsTV.Nodes.Clear();
                CEFContentsLB.Items.Clear();
            }
            catch (Exception)
            {
                // No action required as we're just cleaning up.
            }
        }

        /// <summary>
        /// Checked ("Expand All Paths") shows the flat list of full entry names, and unchecked
        /// shows the tree. ExtractPB_Click and ExportDatabasePB_Click read this same flag to decide
        /// which control holds the selection.
        /// </summary>
        private void CollaspedChk_CheckedChanged(object sender, EventArgs e)
        {
            if (CollaspedChk.Checked)
            {
                CEFContentsTV.Visible = false;
                CEFContentsLB.Visible = true;
            }
            else
            {
                CEFContentsTV.Visible = true;
                CEFContentsLB.Visible = false;
            }
        }

        /// <summary>
        /// Enables Restore DB when the selected entry name contains ".bak" anywhere. The test is
        /// case-sensitive, so ".BAK" does not enable it. With multi-select, SelectedItem is the
        /// first selected item only.
        /// </summary>
        private void CEFContentsLB_SelectedValueChanged(object sender, EventArgs e)
        {
            try
            {
                // If the selected item is a database file then allow db export to be selected
                //
                if ((CEFContentsLB != null) && (CEFContentsLB.SelectedItem != null))
                {
                    // Contains matches anywhere in the name, so "a.bak.txt" would also enable the
                    // button.
                    if (CEFContentsLB.SelectedItem.ToString().Contains(".bak"))
                    {
                        ExportDatabasePB.Enabled = true;
                    }
                    else
                    {
                        ExportDatabasePB.Enabled = false;
                    }
                }
                else
                {
                    ExportDatabasePB.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                string sMessage = "Unexpected exception experienced in CEFContentsLB_SelectedValueChanged.";
                MessageBox.Show(sMessage);
                Trace.WriteLine(sMessage + " Details: " + ex.ToString());
            }
        }

        /// <summary>
        /// Same rule as the list handler, applied to the tree selection. TreeNode.ToString returns
        /// "TreeNode: " followed by the node text, so the ".bak" test still sees the node's name.
        /// </summary>
        private void CEFContentsTV_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                // If the selected item is a database file then allow db export to be selected
                //
                if ((CEFContentsTV != null) && (CEFContentsTV.SelectedNode != null))
                {
                    if (CEFContentsTV.SelectedNode.ToString().Contains(".bak"))
                    {
                        ExportDatabasePB.Enabled = true;
                    }
                    else
                    {
                        ExportDatabasePB.Enabled = false;
                    }
                }
                else
                {
                    ExportDatabasePB.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                string sMessage = "Unexpected exception experienced in CEFContentsTV_AfterSelect.";
                MessageBox.Show(sMessage);
                Trace.WriteLine(sMessage + " Details: " + ex.ToString());
            }
        }

        /// <summary>
        /// Starts the file browser in the first of two application Archives folders under the
        /// public folder that exists, otherwise in c:\. After a confirmed pick it lists the archive
        /// and enables the extract buttons.
        /// </summary>
        private void OpenPB_Click(object sender, EventArgs e)
        {
            string sPath = "c:\\";
            string sMMArchive = FolderHelper.GetPublicFolderPath() + '\\' + "Ixmebex\\Marksman\\Archives";
            if (Directory.Exists(sMMArchive))
            {
                sPath = sMMArchive;
            }
            else
            {
                string sRArchive = FolderHelper.GetPublicFolderPath() + '\\' + "Ixmebex\\Ranger2\\Archives";
                if (Directory.Exists(sRArchive))
                {
                    sPath = sRArchive;
                }
            }

            // Instantiate the file browser to create a list of CEF files that can be imported/exported
            //
            FileBrowseForm fileBrowser        = new FileBrowseForm();
            fileBrowser.Mode                  = BrowseMode.OpenFile;
            fileBrowser.ShowAcceptButton      = true;
            fileBrowser.CancelButtonLook      = CancelButtonLook.CancelOnly;
            fileBrowser.ShowCopyPasteButtons  = false;    // Only Acceptable for directory targeting
            // Only .cef files are offered, and multi-select is off, so at most one path comes
            // back.
            fileBrowser.ExtensionsOfInterest  = new List<string>() { "cef" };
            fileBrowser.WindowState           = FormWindowState.Maximized;
            fileBrowser.AllowMultiSelect      = false;
            fileBrowser.MinimumSize           = new System.Drawing.Size(500, 400);
            fileBrowser.Size                  = new System.Drawing.Size(900, 400);

            // The browser should start in this location
            //
            fileBrowser.InitialPath = sPath;
            // Nothing changes unless the dialog returns OK with at least one file, so a cancel
            // keeps the current archive and views.
            if (fileBrowser.ShowDialog() == DialogResult.OK)
            {
                if ((fileBrowser.SelectedFiles != null) && (fileBrowser.SelectedFiles.Count > 0))
                {
                    // ListCEFFileContents catches all its own exceptions, so the cursor is always
                    // reset below.
                    Cursor.Current = Cursors.WaitCursor;

                    // There is only ever one file(entry) in the list
                    //
                    CEFFile = fileBrowser.SelectedFiles[0];
                    CEFFileNameTB.Text = CEFFile;
                
                    // List the contents of the selected CEF file in the tree view
                    //
                    if (ListCEFFileContents(CEFFile) == true)
                    {
                        ExtractPB.Enabled = true;
                        ExportJobPB.Enabled = true;
                        ExtractAllPB.Enabled = true;
                    }

                    Cursor.Current = Cursors.Default;
                }
            }

            // Disposal failure is ignored because the dialog is no longer used.
            try
            {
                fileBrowser.Dispose();
            }
            catch
            {
                // Ok not to dispose as already being garbage collected.
            }
        }

        /// <summary>
        /// Builds the selection from whichever view is visible and passes it to UnZipFiles with the
        /// user's target folder. Nothing happens when nothing is selected.
        /// </summary>
        private void ExtractPB_Click(object sender, EventArgs e)
        {
            List<string> FilesSelected = new List<string> ();

            // Extract and save the selected file(s) from the CEF file
            //
            if (!CollaspedChk.Checked)
            {
                // TreeView view selection.
                //
                if (CEFContentsTV.SelectedNode != null)
                {
                    // FullPath joins node texts with the tree's PathSeparator, "\" by default.
                    // That is the same character AddFileToTreeView splits on, so it rebuilds the
                    // archive entry name. A folder node gives a prefix that IsFileSelected expands
                    // to every entry under it.
                    FilesSelected.Add(CEFContentsTV.SelectedNode.FullPath);
                }
            }
            else
            {
                // ListBox view selection - expanded.
                //
                foreach (Object o in CEFContentsLB.SelectedItems)
                {
                    // List items are the full entry names added by AddFileToListBox, so they match
                    // entry names exactly.
                    FilesSelected.Add(o.ToString());
                }
            }

            if (FilesSelected.Count > 0)
            {
                ExtractToForm extractForm = new ExtractToForm();
                // Only the suggested start folder; the user may change it in the dialog.
                extractForm.ExtractPath = "c:\\temp";
                if (extractForm.ShowDialog() == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    string sExportPath = extractForm.ExtractPath;
                    // True keeps each entry's folders under the target, and false writes every
                    // file straight into the target folder.
                    bool bUseFolderStructure = extractForm.IncludeFolderPath;

                    UnZipFiles(CEFFile, sExportPath, bUseFolderStructure, FilesSelected);

                    Cursor.Current = Cursors.Default;
                }

                try
                {
                    extractForm.Dispose();
                }
                catch
                {
                    // Ok not to dispose as already being garbage collected.
                }
            }
        }

        /// <summary>
        /// Extracts every entry in the archive, whatever is selected. The button is enabled only
        /// after an archive has been listed.
        /// </summary>
        private void ExtractAllPB_Click(object sender, EventArgs e)
        {
            ExtractToForm extractForm = new ExtractToForm();
            extractForm.ExtractPath = "c:\\temp";
            if (extractForm.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;

                string sExportPath = extractForm.ExtractPath;
                bool bUseFolderStructure = extractForm.IncludeFolderPath;

                UnZipAllFiles(CEFFile, sExportPath, bUseFolderStructure);

                Cursor.Current = Cursors.Default;
            }

            try
            {
                extractForm.Dispose();
            }
            catch
            {
                // Ok not to dispose as already being garbage collected.
            }
        }

        /// <summary>
        /// Works out the application and job name from the first entry under "\jobs\" and picks
        /// that application's Jobs folder, falling back to two known application Jobs folders and
        /// then c:\temp. It proposes a job folder inside it. If that folder already exists, a
        /// "ddMMyy HHmm" timestamp is appended to the name and a warning is shown in the dialog, so
        /// an existing job is not extracted over.
        /// </summary>
        private void ExportJobPB_Click(object sender, EventArgs e)
        {
            // Determine if the job containing directory exists
            // If it does then append the contained exported job folder with the data and time, else create the job export with given folder name
            //
            string sWarningMessage  = string.Empty;
            string sExportPath      = "c:\\temp";

            string sAppName         = string.Empty;
            string sJobName         = string.Empty;
            // Both names stay empty when no listed entry contains "\jobs\". The paths below are
            // then built with empty segments.
            DetermineAppTypeAndJobNameFromJobPath(out sAppName, out sJobName);

            string sJobPath = FolderHelper.GetPublicFolderPath() + '\\' + "Ixmebex\\" + sAppName + "\\Jobs";
            if (Directory.Exists(sJobPath))
            {
                sExportPath = sJobPath;
            }
            else
            {
                // Try for the usual job paths for Marksman/Ranger2
                //
                string sMMJobPath = FolderHelper.GetPublicFolderPath() + '\\' + "Ixmebex\\Marksman\\Jobs";
                string sRJobPath = FolderHelper.GetPublicFolderPath() + '\\' + "Ixmebex\\Ranger2\\Jobs";
                if (Directory.Exists(sMMJobPath))
                {
                    sExportPath = sMMJobPath;
                }
                else if (Directory.Exists(sRJobPath))
                {
                    sExportPath = sRJobPath;
                }
            }

            string sExportFolder = string.Empty;
            string sCEFJobFolder = sExportPath + '\\' + sJobName;
            if (Directory.Exists(sCEFJobFolder))
            {
                // For example, an existing "Site1" becomes "Site1 " followed by the current time
                // in ddMMyy HHmm form.
                string sNewCEFJobFolder = sJobName + " " + DateTime.Now.ToString("ddMMyy HHmm");
                sExportFolder = sExportPath + '\\' + sNewCEFJobFolder;
                sWarningMessage = "'" + sJobName + "' job folder already exists, therefore will create job folder '" + sNewCEFJobFolder + "'";
            }
            else
            {
                sExportFolder = sCEFJobFolder;
                sWarningMessage = string.Empty;
            }

            ExtractToForm extractToForm = new ExtractToForm();
            extractToForm.ExtractPath = sExportFolder;
            // Job export always flattens the job files into the chosen folder, so the
            // folder-structure option is turned off.
            extractToForm.IncludeFolderPathEnabled = false;
            extractToForm.Status = sWarningMessage;

            if (extractToForm.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;

                string sNewExportPath = extractToForm.ExtractPath;
                // The user may have edited the proposed folder, so the dialog's path is used, not
                // sExportFolder.
                UnZipJobFiles(CEFFile, sNewExportPath);

                Cursor.Current = Cursors.Default;
            }

            try
            {
                extractToForm.Dispose();
            }
            catch
            {
                // Ok not to dispose as already being garbage collected.
            }
        }

        /// <summary>
        /// Extracts the selected entries as ExtractPB_Click does, then restores each extracted
        /// "_backup.bak" file to SQL Server. FindDatabaseBackupFiles must get the same export path
        /// and structure flag as UnZipFiles so it rebuilds the paths where the files were actually
        /// written.
        /// </summary>
        private void ExportDatabasePB_Click(object sender, EventArgs e)
        {
            List<string> FilesSelected = new List<string> ();

            // Extract and save the selected file(s) from the CEF file
            //
            if (!CollaspedChk.Checked)
            {
                // TreeView view selection.
                //
                if (CEFContentsTV.SelectedNode != null)
                {
                    FilesSelected.Add(CEFContentsTV.SelectedNode.FullPath);
                }
            }
            else
            {
                // ListBox view selection - expanded.
                //
                foreach (Object o in CEFContentsLB.SelectedItems)
                {
                    FilesSelected.Add(o.ToString());
                }
            }

            if (FilesSelected.Count > 0)
            {
                ExtractToForm extractForm = new ExtractToForm();
                extractForm.ExtractPath = "c:\\temp";
                if (extractForm.ShowDialog() == DialogResult.OK)
                {
                    Cursor.Current = Cursors.WaitCursor;

                    string sExportPath = extractForm.ExtractPath;
                    bool bUseFolderStructure = extractForm.IncludeFolderPath;

                    UnZipFiles(CEFFile, sExportPath, bUseFolderStructure, FilesSelected);

                    // Identify if any database backups have been selected for export
                    List<string> DatabaseBackupFiles = FindDatabaseBackupFiles(sExportPath, FilesSelected, bUseFolderStructure);
                    // Only backups that exist on disk after extraction are passed on. The overall
                    // restore result is not shown to the user.
                    RestoreDatabases(DatabaseBackupFiles);

                    Cursor.Current = Cursors.Default;
                }

                try
                {
                    extractForm.Dispose();
                }
                catch
                {
                    // Ok not to dispose as already being garbage collected.
                }
            }
        }

        /// <summary>
        /// Only names with an extension are launched, so folder entries and extension-less names
        /// are ignored.
        /// </summary>
        private void CEFContentsLB_DoubleClick(object sender, EventArgs e)
        {
            string selectedFile = string.Empty;
            if ((CEFContentsLB != null) && (CEFContentsLB.SelectedItem != null))
            {
                selectedFile    = CEFContentsLB.SelectedItem.ToString();
                if (!string.IsNullOrEmpty(selectedFile))
                {
                    if (!string.IsNullOrEmpty(Path.GetExtension(selectedFile)))
                    {
                        // Need to extract the selected file and then launch the required viewer
                        ExtractAndLaunch(selectedFile);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the node's FullPath so the rebuilt entry name matches the archive. Folder nodes
        /// have no extension and are skipped.
        /// </summary>
        private void CEFContentsTV_DoubleClick(object sender, EventArgs e)
        {
            string selectedFile = string.Empty;
            if ((CEFContentsTV != null) && (CEFContentsTV.SelectedNode != null))
            {
                selectedFile    = CEFContentsTV.SelectedNode.FullPath;
                if (!string.IsNullOrEmpty(selectedFile))
                {
                    if (!string.IsNullOrEmpty(Path.GetExtension(selectedFile)))
                    {
                        // Need to extract the selected file and then launch the required viewer
                        ExtractAndLaunch(selectedFile);
                    }
                }
            }
        }

        private void ClosePB_Click(object sender, EventArgs e)
        {
            // Exits the whole application; the FormClosing handler still runs and empties the
            // views.
            Application.Exit();
        }

        /// <summary>
        /// Clears both views, then walks the archive's local entry headers in order and adds each
        /// name to the tree and the list. Returns false on any exception, in which case the views
        /// may hold only the entries read before the failure.
        /// </summary>
        private bool ListCEFFileContents(String sZipFile)
        {
            bool bReturnResult  = true;
            ZipInputStream    zipInputStream  = null;

            try
            {
                // Clear previous files out of the tree and list view views
                //
                CEFContentsTV.Nodes.Clear();
                CEFContentsLB.Items.Clear();

                zipInputStream  = new ZipInputStream(File.OpenRead(sZipFile));
                ZipEntry          zipEntry;
                // GetNextEntry skips any unread data of the previous entry, so only names are read
                // here and no file content is decompressed.
                while ((zipEntry  = zipInputStream.GetNextEntry()) != null)
                {
                    // Add the file name to the tree view and list box
                    //
                    String    sZipEntryName   = zipEntry.Name;

                    // Add the archived file to the tree view
                    //
                    AddFileToTreeView(sZipEntryName);
                    
                    // Add the archived file to a straight-forward list box
                    //
                    AddFileToListBox(sZipEntryName);
                }

                zipInputStream.Close();
                zipInputStream = null;
            }
            catch (Exception e)
            {
                bReturnResult = false;
                if (zipInputStream != null)
                {
                    zipInputStream.Close();
                }
            }

            return bReturnResult;
        }

        /// <summary>
        /// Splits an entry name on "\" and walks down the tree, reusing existing nodes and creating
        /// missing ones. The first segment is matched against root nodes by Text, and deeper
        /// segments are matched among direct children by Name. For example, "Jobs\Site1\a.djf"
        /// gives root "Jobs", child "Site1" and leaf "a.djf". A later "Jobs\Site1\b.djf" reuses
        /// "Jobs" and "Site1" and adds only "b.djf".
        /// </summary>
        private void AddFileToTreeView(string sFile)
        {
            TreeNode      supernode   = null;
            TreeNode      currentnode = null;
            string[]      sSubPaths   = sFile.Split('\\');
            int           iSubPath    = 0;
            bool          bAddNode    = false;

            foreach (String subPath in sSubPaths)
            {
                if (iSubPath == 0)
                {
                    supernode = null;
                    foreach (TreeNode node in CEFContentsTV.Nodes)
                    {
                        if (node.Text == subPath)
                        {
                            currentnode = node;
                            break;
                        }
                    }
                    
                    if (currentnode == null)
                    {
                        // A new root always gets image index 5, even when the entry name has a
                        // single segment.
                        supernode = new TreeNode(subPath, 5, 5);
                        supernode.Name = subPath;

                        currentnode = supernode;
                        bAddNode = true;
                    }
                }
                else if (iSubPath != sSubPaths.Length)
                {
                    // Find with false searches only the direct children, by key. Every node's Name
                    // is set to its text, so the key lookup finds it.
                    TreeNode[] keys = currentnode.Nodes.Find(subPath, false);
                    if ((keys != null) && (keys.Length == 0))
                    {
                        int iImageIndex = 5;
                        // Only the last segment of a multi-segment name gets image index 6;
                        // intermediate segments get 5.
                        if ((iSubPath + 1) == sSubPaths.Length)
                        {
                            iImageIndex = 6;
                        }
                        TreeNode treenode = new TreeNode(subPath, iImageIndex, iImageIndex);
                        treenode.Name = subPath;
                        currentnode.Nodes.Add(treenode);

                        currentnode = treenode;
                    }
                    else if ((keys != null) && (keys.Length >= 1))
                    {
                        // There should only in fact be one as the keys are unique
                        //
                        currentnode = keys[0];
                    }
                }

                // A newly created root is attached during the same pass, so it is in the tree
                // before the next root-level lookup.
                if (bAddNode)
                {
                    CEFContentsTV.Nodes.Add(supernode);
                    bAddNode = false;
                }

                iSubPath++;
            }
        }

        private void AddFileToListBox(string sFile)
        {
            // The full entry name is stored unchanged because UnZipFiles and UnZipJobFiles compare
            // these strings against archive entry names.
            CEFContentsLB.Items.Add(sFile);
        }

        /// <summary>
        /// Streams every file entry of the archive to disk under sUnZipToFolder, either keeping
        /// entry folders or flattening them. Returns how many files were created. A missing archive
        /// shows a warning and returns 0. Any exception is logged, and the count written so far is
        /// returned.
        /// </summary>
        private int UnZipAllFiles(string sZipFileName, string sUnZipToFolder, bool bUseFolderStructure)
        {
            int iEntriesUnZipped = 0;
            string sZipEntryName;

            if (!File.Exists(sZipFileName))
            {
                MessageBox.Show(string.Format("Cannot find selected CEF file: \n\n{0}", sZipFileName), "File Not Found",
                                                                                    MessageBoxButtons.OK,
                                                                                    MessageBoxIcon.Warning);
                return 0;
            }

            try
            {
                // The archive is opened here only to read its comment and is closed at once, so
                // just the stream below holds the file afterwards.
                ZipFile zipFile = new ZipFile(File.OpenRead(sZipFileName));
                string zipFileComment = zipFile.ZipFileComment;
                zipFile.Close();    // Ensure file handle is released

                using (ZipInputStream s = new ZipInputStream(File.OpenRead(sZipFileName)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // Directory entries such as "Jobs\" have an empty file name and are
                        // skipped below.
                        sZipEntryName = Path.GetFileName(theEntry.Name);
                        // Creates the target folder on the first entry, applying the directory
                        // security that SystemSecurity sets up.
                        if (sUnZipToFolder.Length > 0 && !Directory.Exists(sUnZipToFolder))
                        {
                            DirectorySecurity di        = new DirectorySecurity();
                            SystemSecurity.SetUserDirectorySecurity(di);
                            Directory.CreateDirectory(sUnZipToFolder, di);
                        }

                        if (sZipEntryName != string.Empty)
                        {
                            String sFullZipToPath = "";

                            // Option to use the root path defined by the entries directory structure
                            // By default this is set to off since erroneous nurmbers of folders being created in Linux case
                            if (bUseFolderStructure)
                            {
                                // For example, target "c:\temp" and entry "Jobs\Site1\a.djf" give
                                // "c:\temp\Jobs\Site1\a.djf". The flattened branch gives
                                // "c:\temp\a.djf".
                                sFullZipToPath = sUnZipToFolder + "\\" + theEntry.Name;
                            }
                            else
                            {
                                // Default to use all files extracted to a single directory
                                sFullZipToPath = sUnZipToFolder + "\\" + sZipEntryName;
                            }

                            // Dealing with above may have introduced a '\ ' - test for and remove any awkward instances
                            //
                            if (sFullZipToPath.Contains("\\ "))
                            {
                                // For example, "c:\temp\ Site1\a.djf" becomes
                                // "c:\temp\Site1\a.djf".
                                sFullZipToPath = sFullZipToPath.Replace(@"\ ", @"\");
                            }
                            if (sFullZipToPath[0] != '\\')
                            {
                                // This also covers a target given with a trailing backslash:
                                // "c:\temp\" plus "\a.txt" yields "c:\temp\\a.txt", which is
                                // reduced to one separator.
                                if (sFullZipToPath.Contains(@"\\"))
                                {
                                    // Leave out a double back-slash at the beginning of a path, e.g.
                                    // c:\\blah.txt => c:\blah.txt, but \\machine_name\locationA => \\machine_name\locationA
                                    sFullZipToPath  = sFullZipToPath.Replace(@"\\", @"\");
                                }
                            }

                            // Only extract entries that resolve to a location within the extraction folder
                            if (!IsPathInsideFolder(sFullZipToPath, sUnZipToFolder))
                            {
                                // Entries whose names climb out of the target through ".."
                                // segments are logged and skipped, and they are not counted.
                                Trace.WriteLine("Skipped archive entry '" + theEntry.Name + "' as it resolves outside '" + sUnZipToFolder + "'.");
                                continue;
                            }

                            // If the file path doesn't exist then create
                            string sEntryDirectoryPathName = Path.GetDirectoryName(sFullZipToPath);
                            // With folder structure kept, nested entries need their own parent
                            // folders, created with the same security as the target.
                            if (!Directory.Exists(sEntryDirectoryPathName))
                            {
                                DirectorySecurity di        = new DirectorySecurity();
                                SystemSecurity.SetUserDirectorySecurity(di);
                                Directory.CreateDirectory(sEntryDirectoryPathName, di);
                            }

                            // Unzip the file
                            //
                            using (FileStream streamWriter = File.Create(sFullZipToPath))
                            {
                                // The count rises as soon as the file is created, before any
                                // content is copied.
                                iEntriesUnZipped++;

                                // Copies in 2048-byte chunks. Read returns 0 at the end of the
                                // current entry, not at the end of the archive, which ends this
                                // inner loop only.
                                int size    = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    s.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Exception raised by CEFViewer's UnZipAllFiles().");
            }

            return iEntriesUnZipped;
        }

        /// <summary>
        /// Same streaming extraction as UnZipAllFiles, but it writes only entries that
        /// IsFileSelected accepts. It warns and returns 0 when the selection is null or empty, or
        /// when the archive file is missing.
        /// </summary>
        private int UnZipFiles(string sZipFileName, string sUnZipToFolder, bool bUseFolderStructure, List<string> FilesSelected)
        {
            if ((FilesSelected == null) || (FilesSelected.Count == 0))
            {
                MessageBox.Show(string.Format("No files selected to be exported from CEF file: \n\n{0}", sZipFileName), "File(s) Not Selected",
                                                                                    MessageBoxButtons.OK,
                                                                                    MessageBoxIcon.Warning);
                return 0;
            }

            int iEntriesUnZipped        = 0;
            
            if (!File.Exists(sZipFileName))
            {
                MessageBox.Show(string.Format("Cannot find selected CEF file: \n\n{0}", sZipFileName), "File Not Found",
                                                                                    MessageBoxButtons.OK,
                                                                                    MessageBoxIcon.Warning);
                return 0;
            }

            try
            {
                ZipFile zFile           = new ZipFile(File.OpenRead(sZipFileName));
                string zFileComment     = zFile.ZipFileComment;
                zFile.Close();    // Ensure file handle is released

                using (ZipInputStream s = new ZipInputStream(File.OpenRead(sZipFileName)))
                {
                    ZipEntry theEntry;
                    while ((theEntry = s.GetNextEntry()) != null)
                    {
                        // The file name decides whether this is a file entry, but selection is
                        // checked against the full entry name below.
                        string sZipEntryName = Path.GetFileName(theEntry.Name);
                        if (sUnZipToFolder.Length > 0 && !Directory.Exists(sUnZipToFolder))
                        {
                            DirectorySecurity di        = new DirectorySecurity();
                            SystemSecurity.SetUserDirectorySecurity(di);
                            Directory.CreateDirectory(sUnZipToFolder, di);
                        }

                        // Determine if the selected ZipEntry is on the list of files to unzip
                        //
                        if ((sZipEntryName != string.Empty) && IsFileSelected(FilesSelected, theEntry.Name))
                        {
                            String sFullZipToPath = "";

                            // Option to use the root path defined by the entries directory structure
                            // By default this is set to off since erroneous nurmbers of folders being created in Linux case
                            if (bUseFolderStructure)
                            {
                                // Keeps the entry's archive folders beneath the target folder.
                                sFullZipToPath = sUnZipToFolder + "\\" + theEntry.Name;
                            }
                            else
                            {
                                // Default to use all files extracted to a single directory
                                sFullZipToPath = sUnZipToFolder + "\\" + sZipEntryName;
                            }

                            // Dealing with above may have introduced a '\ ' - test for and remove any awkward instances
                            //
                            if (sFullZipToPath.Contains("\\ "))
                            {
                                sFullZipToPath = sFullZipToPath.Replace(@"\ ", @"\");
                            }
                            if (sFullZipToPath[0] != '\\')
                            {
                                if (sFullZipToPath.Contains(@"\\"))
                                {
                                    // Leave out a double back-slash at the beginning of a path, e.g.
                                    // c:\\blah.txt => c:\blah.txt, but \\machine_name\locationA => \\machine_name\locationA
                                    sFullZipToPath  = sFullZipToPath.Replace(@"\\", @"\");
                                }
                            }

                            // Only extract entries that resolve to a location within the extraction folder
                            if (!IsPathInsideFolder(sFullZipToPath, sUnZipToFolder))
                            {
                                // Selected entries that resolve outside the target are logged and
                                // left out of the returned count.
                                Trace.WriteLine("Skipped archive entry '" + theEntry.Name + "' as it resolves outside '" + sUnZipToFolder + "'.");
                                continue;
                            }

                            // If the file path doesn't exist then create
                            string sEntryDirectoryPathName = Path.GetDirectoryName(sFullZipToPath);
                            if (!Directory.Exists(sEntryDirectoryPathName))
                            {
                                DirectorySecurity di        = new DirectorySecurity();
                                SystemSecurity.SetUserDirectorySecurity(di);
                                Directory.CreateDirectory(sEntryDirectoryPathName, di);
                            }

                            // Unzip the file
                            //
                            using (FileStream streamWriter = File.Create(sFullZipToPath))
                            {
                                // Counted on file creation, matching UnZipAllFiles.
                                iEntriesUnZipped++;
                                
                                int size = 2048;
                                byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = s.Read(data, 0, data.Length);
                                    if (size > 0)
                                    {
                                        streamWriter.Write(data, 0, size);
                                    }
                                    else 
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }

                    s.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Exception raised by CEFViewers UnZipFiles().");
            }

            return iEntriesUnZipped;
        }

        /// <summary>
        /// Resolves both paths with GetFullPath, which collapses "." and ".." segments, then checks
        /// that the path starts with the folder plus a trailing "\". For example,
        /// "c:\temp\..\x.txt" resolves to "c:\x.txt" and is rejected. "c:\temp2\a" is also rejected
        /// for folder "c:\temp" because of that trailing separator. Paths that GetFullPath cannot
        /// handle return false.
        /// </summary>
        private static bool IsPathInsideFolder(string sPath, string sFolder)
        {
            try
            {
                string sFullFolder = Path.GetFullPath(sFolder + "\\");
                string sFullPath   = Path.GetFullPath(sPath);
                // The comparison ignores case, as Windows paths do.
                return sFullPath.StartsWith(sFullFolder, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts an entry when its name equals a selected string, or when it lies inside one as a
        /// folder. For example, a selected tree folder "Jobs\Site1" accepts "Jobs\Site1\a.djf" but
        /// not "Jobs\Site10\a.djf". Both tests are case-sensitive. Null or empty input returns false.
        /// </summary>
        private bool IsFileSelected(List<string> FilesSelected, string sFileName)
        {
            bool bIsFileSelected = false;
            if ((FilesSelected != null) && (FilesSelected.Count > 0) && (!string.IsNullOrEmpty(sFileName)))
            {
                // Do a simple test if the specific name matches
                //
                bIsFileSelected = FilesSelected.Contains(sFileName);

                // No match found
                // Mind you - we should have been passed a file path which might match a directory entry.
                // Adjust filter accordingly.
                //
                if (!bIsFileSelected)
                {
                    foreach (string theFilesSelected in FilesSelected)
                    {
                        if ((sFileName.IndexOf(theFilesSelected) == 0) && (theFilesSelected.EndsWith("\\") || sFileName.StartsWith(theFilesSelected + "\\")))
                        {
                            bIsFileSelected = true;
                            break;
                        }
                    }
                }
            }

            return bIsFileSelected;
        }

        /// <summary>
        /// Sorts every name in the flat list into job files, sibling files under "\jobs\", and log
        /// files under "\logfiles\", recording database, event and calibration-event names from the
        /// log files. It then extracts the three groups and restores the backups, and finally
        /// rewrites the job file to point at the extracted copies. Returns the total number of
        /// files written.
        /// </summary>
        private int UnZipJobFiles(string sZipFileName, string sUnZipToFolder)
        {
            List<string> FilesSelectedForDJF            = new List<string>();
            List<string> FilesSelectedForDJB            = new List<string>();
            List<string> FilesSelectedForDJLog          = new List<string>();
            List<string> DatabaseFiles                  = new List<string>();
            List<string> EventFiles                     = new List<string>();
            List<string> CalEventFiles                  = new List<string>();

            // Pick up the list of files to unzip
            //
            foreach (Object o in CEFContentsLB.Items)
            {
                string sFile                            = o.ToString();
                // Matching is done on the lowercased copy, but the original name is kept for
                // extraction because UnZipFiles compares names exactly.
                string sFileToTest                      = sFile.ToLower();
                // IndexOf must be greater than 0, so the folder marker has to appear after at
                // least one leading character of the name.
                if (sFileToTest.IndexOf("\\logfiles\\") > 0)
                {
                    // This is a file in the log files path
                    FilesSelectedForDJLog.Add(sFile);

                    if (sFileToTest.IndexOf(".bak") > 0)
                    {
                        // For example, "X\LogFiles\Site1_backup.bak" gives "Site1". The "_backup."
                        // search runs on the original casing.
                        int iIndexOf    = sFile.LastIndexOf("\\") + 1;
                        int iLength     = sFile.LastIndexOf("_backup.") - iIndexOf;
                        if (iLength >= 0)
                        {
                            DatabaseFiles.Add(sFile.Substring(iIndexOf, iLength));
                        }
                    }
                    else if (sFileToTest.IndexOf(".mdf") > 0)
                    {
                        int iIndexOf    = sFile.LastIndexOf("\\") + 1;
                        // For example, "X\LogFiles\Site1_Data.mdf" gives "Site1". A backup and a
                        // data file for the same database both add the name, so it can appear
                        // twice.
                        int iLength     = sFile.LastIndexOf("_Data.") - iIndexOf;
                        if (iLength >= 0)
                        {
                            DatabaseFiles.Add(sFile.Substring(iIndexOf, iLength));
                        }
                    }
                    else if (sFileToTest.IndexOf("calibrationevents") > 0 && sFileToTest.IndexOf(".csv") > 0)
                    {
                        int iIndexOf    = sFile.LastIndexOf("\\") + 1;
                        int iLength     = sFile.LastIndexOf(".") - iIndexOf;
                        // Stores the file name without its extension, e.g.
                        // "CalibrationEvents1.csv" gives "CalibrationEvents1".
                        CalEventFiles.Add(sFile.Substring(iIndexOf, iLength));
                    }
                    else if (sFileToTest.IndexOf("events") > 0 && sFileToTest.IndexOf(".csv") > 0)
                    {
                        int iIndexOf    = sFile.LastIndexOf("\\") + 1;
                        int iLength     = sFile.LastIndexOf(".") - iIndexOf;
                        // Event CSV names are stored the same way, for matching against
                        // EventRepositories in the job XML.
                        EventFiles.Add(sFile.Substring(iIndexOf, iLength));
                    }
                    else
                    {
                        // Just log the file, don't retain any detail about it at this point.
                        //
                    }
                }
                else if ((sFileToTest.IndexOf("\\jobs\\") > 0) && (sFileToTest.IndexOf(".djf") > 0))
                {
                    // This is the job file
                    FilesSelectedForDJF.Add(sFile);
                }
                else if (sFileToTest.IndexOf("\\jobs\\") > 0)
                {
                    // This is the file in similar path to the job files
                    FilesSelectedForDJB.Add(sFile);
                }
                else
                {
                    // This is a file that is either a job or a file associated with a job but will 
                    // not be extracted as part of the JobFiles .cef extraction process.
                }
            }

            // Assumptions:
            // 1. Log file path:    ...\Logfiles\\.
            string sFilesSelectedForDJLogPath  = sUnZipToFolder + "\\LogFiles";

            // Remember to also save (unzip) the files in path ...\Jobs...
            int iTotalFilesUnzipped     = UnZipFiles(sZipFileName, sUnZipToFolder, false, FilesSelectedForDJF);
            // Job-folder siblings are flattened into the same folder as the job file.
            iTotalFilesUnzipped         += (FilesSelectedForDJB.Count > 0) ? UnZipFiles(sZipFileName, sUnZipToFolder, false, FilesSelectedForDJB) : 0;
            // Log files are flattened into a LogFiles subfolder, which UnZipFiles creates when it
            // is missing.
            iTotalFilesUnzipped         += (FilesSelectedForDJLog.Count > 0) ? UnZipFiles(sZipFileName, sFilesSelectedForDJLogPath, false, FilesSelectedForDJLog) : 0;

            // Restore and job rewrite run only when at least one file was written.
            if (iTotalFilesUnzipped > 0)
            {
                // Identify if any database backups have been selected for export, 
                // and any csv files otherwise, ultimately, creation of a DJ Viewer repository is not going to be able to occur as
                // event / calibration event section of file will refer to out of date historical paths.
                //
                List<string> DatabaseBackupFiles        = FindDatabaseBackupFiles(sFilesSelectedForDJLogPath, FilesSelectedForDJLog, false);
                // Passes false because the log files were flattened, so each backup sits directly
                // in the LogFiles folder.
                RestoreDatabases(DatabaseBackupFiles);

                // Update the djf XML (or the initial extracted file) so it is referring
                // to the correct db and event backup files in the newly extracted directory
                // Note: At this stage we assume there's just one DJF file
                //
                try
                {
            	    // Only the first job file is used. An archive with no .djf entry makes this
            	    // index throw, which the catch below logs, and the job file is not updated.
            	    string sJobFile = sUnZipToFolder + "\\" + Path.GetFileName(FilesSelectedForDJF[0]);
                    // Keeps an unmodified copy beside the job, e.g. "Site1.DJF" or "Site1.djf"
                    // becomes "Site1.DJOrigF".
                    string sOriginalJobFile = sJobFile.Replace(".DJF", ".DJOrigF");
                    if (sOriginalJobFile.Contains(".djf"))
                    {
                        sOriginalJobFile = sJobFile.Replace(".djf", ".DJOrigF");
                    }

                    try
                    {
                        // File.Copy does not overwrite, so an existing copy makes it throw. That
                        // is only logged, and the rewrite goes ahead.
                        File.Copy(sJobFile, sOriginalJobFile);
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("Failed copying: " + System.Environment.NewLine + sJobFile  + System.Environment.NewLine + "To" + System.Environment.NewLine + sOriginalJobFile + System.Environment.NewLine + "Exception: " + e.ToString());
                    }

                    // The rewrite uses the names collected while sorting the list, so only
                    // repositories that came with the archive are kept.
                    UpdateJobFile(sJobFile, ref DatabaseFiles, ref EventFiles, ref CalEventFiles);
                }
                catch (Exception e)
                {
                    Trace.WriteLine("Exception experienced updating djf.  Exception: " + e.ToString());
                }
            }

            return iTotalFilesUnzipped;
        }

        /// <summary>
        /// Loads the job XML, points the logger admin element at m_Server and the job's own folder,
        /// filters and repoints the three repository groups, then saves over the same file. A
        /// missing file does nothing, and every failure is traced, not thrown.
        /// </summary>
        private void UpdateJobFile(string sJobFile, ref List<string> DatabaseFiles, ref List<string> EventFiles, ref List<string> CalEventFiles)
        {
            try
            {
                XmlDocument XMLDoc  = new XmlDocument();
                if ((XMLDoc != null) && (File.Exists(sJobFile)))
                {
                    string sJobFileFolder   = Path.GetDirectoryName(sJobFile);
                    XMLDoc.Load(sJobFile);
                    
                    // The "//" XPath finds the first element with this name anywhere in the
                    // document.
                    XmlNode LANode      = XMLDoc.DocumentElement.SelectSingleNode("//Ixmebex.NLogger.Admin.LoggerAdmin");
                    if (LANode != null)
                    {
                        try
                        {
                            // May need altering of attributes e.g. Server and JobFolder
                            XmlElement LAEl = LANode as XmlElement;
                            // The attributes are overwritten with the restore server and the
                            // folder the job was extracted to.
                            XMLHelper.SaveAttribute(ref XMLDoc, ref LAEl, "Server", m_Server);
                            XMLHelper.SaveAttribute(ref XMLDoc, ref LAEl, "JobFolder", sJobFileFolder);
                        }
                        catch (Exception e)
                        {
                            Trace.WriteLine("UpdateJobFile LA Exception: " + e.ToString());
                        }
                    }

                    // Database repositories are matched against names taken from the .bak and .mdf
                    // files, and the two event groups against the CSV names.
                    UpdateJobFilesRepositories(ref XMLDoc, "Repositories", ref DatabaseFiles, sJobFileFolder);

                    UpdateJobFilesRepositories(ref XMLDoc, "EventRepositories", ref EventFiles, sJobFileFolder);

                    UpdateJobFilesRepositories(ref XMLDoc, "CalibrationEventRepositories", ref CalEventFiles, sJobFileFolder);

                    // Now save the file
                    try
                    {
                        if (XMLDoc != null)
                        {
                            // Overwrites the extracted job file. The untouched version is the
                            // .DJOrigF copy made before this call.
                            XMLDoc.Save(sJobFile);
                        }
                    }
                    catch (Exception e)
                    {
                        Trace.WriteLine("UpdateJobFile Save Exception: " + e.ToString());
                    }
                }

            }
            catch (Exception e)
            {
                Trace.WriteLine("UpdateJobFile Exception: " + e.ToString());
            }
        }

        /// <summary>
        /// Takes the first element named RepType and walks its RepositoryDetails children. Each
        /// child whose Name is in repositories gets its Path set to the job folder, and children
        /// with other names are removed. Only the main "Repositories" group also gets its Server
        /// replaced.
        /// </summary>
        private void UpdateJobFilesRepositories(ref XmlDocument job, string RepType, ref List<string> repositories, string sJobFolder)
        {
            try
            {
                XmlElement Repositories = job.DocumentElement.GetElementsByTagName(RepType)[0] as XmlElement;
                if (Repositories != null)
                {
                    XmlNodeList ReposXNL = Repositories.ChildNodes;
                    if (ReposXNL != null)
                    {
                        // Remember to iterate in reversed order so that removing nodes not affect iterating through them
                        //
                        for (int i = ReposXNL.Count - 1; i >= 0; i--)
                        {
                            XmlElement repositoryDetails = (XmlElement) ReposXNL[i];
                            if ((repositoryDetails != null) && (repositoryDetails.Name == "Ixmebex.NLogger.Repository.RepositoryDetails"))
                            {
                                try
                                {
                                    // Only retain entries that match the extracted repositories
                                    string sRepName = XMLHelper.LoadAttribute(repositoryDetails, "Name", "!");
                                    // The comparison is exact and case-sensitive against the names
                                    // collected in UnZipJobFiles.
                                    if (repositories.Contains(sRepName))
                                    {
                                        // May need altering of attributes e.g. Server and Path
                                        XmlElement repositoryDetailsElmt = repositoryDetails;
                                        XMLHelper.SaveAttribute(ref job, ref repositoryDetailsElmt, "Path", sJobFolder);
                                        // Only the main database group has its server changed,
                                        // because only those databases are restored to m_Server.
                                        if (RepType == "Repositories")
                                        {
                                            // Only update the main job database (since only the main restores db's)
                                            XMLHelper.SaveAttribute(ref job, ref repositoryDetailsElmt, "Server", m_Server);
                                        }
                                    }
                                    else
                                    {
                                        // Remove the entry since it doesn't exist in the extracted list
                                        Repositories.RemoveChild(repositoryDetails);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Trace.WriteLine("Unexpected Exception updating repositories.  Exception: " + e.ToString());
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("UpdateJobFilesRepositories() exception updating " + RepType + ". Info : " + e.ToString());
            }
        }

        /// <summary>
        /// Takes the first flat-list name containing "\jobs\" (any case) and splits it on the
        /// sPathSign and sJobsSign markers. For example, "...\&lt;marker&gt;\App\Jobs\Site1\a.djf"
        /// gives app "App" and job "Site1". The two markers are searched ignoring case, and a name
        /// with no folder below "\Jobs\" is passed over. Both outputs stay empty when no name
        /// contains "\jobs\" with a folder below it.
        /// </summary>
        private void DetermineAppTypeAndJobNameFromJobPath(out string sAppName, out string sJobName)
        {
            sAppName    = string.Empty;
            sJobName    = string.Empty;
            foreach (Object o in CEFContentsLB.Items)
            {
                string sFileToTest                      = o.ToString();
                string sFile                            = sFileToTest.ToLower();
                if (sFile.IndexOf("\\jobs\\") > 0)
                {
                    string sPathSign                    = "\\Ixmebex\\";
                    string sJobsSign                    = "\\Jobs\\";

                    // Break string by '\Ixmebex\' and '\Jobs\'
                    //
                    int    iIndexOfFirstPath            = sFileToTest.IndexOf(sPathSign, StringComparison.OrdinalIgnoreCase) + sPathSign.Length;
                    int    iIndexOfSecondPath           = sFileToTest.IndexOf(sJobsSign, StringComparison.OrdinalIgnoreCase);
                    int    iIndexOfEndPath              = iIndexOfSecondPath + sJobsSign.Length;
                    
                    // The app part is the text between the end of the first marker and the start
                    // of "\Jobs\".
                    int    iLengthOfAppPart             = iIndexOfSecondPath - iIndexOfFirstPath;
                    
                    // If there is another back slash the the file name ends there
                    //
                    int    iEndPath                     = sFileToTest.IndexOf('\\', iIndexOfEndPath);
                    if (iEndPath < 0)
                    {
                        continue;
                    }

                    sAppName                            = sFileToTest.Substring(iIndexOfFirstPath, iLengthOfAppPart);
                    sJobName                            = sFileToTest.Substring(iIndexOfEndPath, (iEndPath - iIndexOfEndPath));
                    break;
                }
            }
        }

        /// <summary>
        /// Rebuilds where each selected "_backup.bak" entry was written, using the same structure
        /// flag given to UnZipFiles. It keeps only paths that exist, so entries skipped during
        /// extraction drop out here.
        /// </summary>
        private List<string> FindDatabaseBackupFiles(string sExportPath, List<string> FilesSelected, bool bUseFolderStructure)
        {
            List<string> DatabaseBackupFiles = new List<string>();

            foreach (string file in FilesSelected)
            {
                // Find database backup files
                // i.e. use of reference "_backup.bak"
                //
                if (file.Contains("_backup.bak"))
                {
                    string sPath = "";
                    // Adds a separator only when the export path lacks one, e.g. "c:\temp" plus
                    // "a_backup.bak" gives "c:\temp\a_backup.bak".
                    if (!sExportPath.EndsWith("\\"))
                    {
                        sPath = @"\";
                    }

                    string file_path = string.Empty;
                    if (bUseFolderStructure)
                    {
                        file_path = sExportPath + @sPath + file;
                    }
                    else
                    {
                        string file_name    = Path.GetFileName(file);
                        file_path           = sExportPath + @sPath + file_name;
                    }

                    // Only add backup file if it exists
                    //
                    if (File.Exists(file_path))
                    {
                        DatabaseBackupFiles.Add(file_path);
                    }
                }
            }

            return DatabaseBackupFiles;
        }

        /// <summary>
        /// Restores every backup, even after one fails. Returns false if any single restore
        /// returned false, and true for an empty list.
        /// </summary>
        private bool RestoreDatabases(List<string> DatabaseBackupFiles)
        {
            bool bDBRestored            = true;

            foreach (string bakFile in DatabaseBackupFiles)
            {
                bool bResult            = RestoreDatabase(bakFile);
                if (bResult == false)
                {
                    bDBRestored         = bResult;
                }
            }

            return bDBRestored;
        }

        /// <summary>
        /// Restores one "Name_backup.bak" file as database "Name" into the backup's own folder on
        /// m_Server. It first detaches any existing database of that name. For any repository type
        /// other than Microsoft SQL, nothing happens.
        /// </summary>
        private bool RestoreDatabase(string sDatabaseBackupFile)
        {
            bool bDBRestored            = true;

            if (RepositoryType == eRepositoryType.SQLServer)
            {
                RepositoryAdmin repAdmin    = new RepositoryAdmin(RepositoryType);
                if (repAdmin != null)
                {
                    // SQL login with m_User and m_Password, with a 30-second connect timeout.
                    Microsoft.SqlServer.Management.Common.ServerConnection serverCon = new Microsoft.SqlServer.Management.Common.ServerConnection(m_Server, m_User, m_Password);
                    ConnectionDetails serverConnection = new ConnectionDetails(serverCon);
                    serverConnection.SvrCon.ConnectTimeout = 30;

                    // Extract database name from the backup file name (assumed to reflect database name)
                    // Format: 'DatabaseName_backup.bak' 
                    //
                    string sDatabaseName        = sDatabaseBackupFile.Substring(sDatabaseBackupFile.LastIndexOf("\\") + 1).Replace("_backup.bak", "");
                    // For example, "c:\temp\LogFiles\Site1_backup.bak" gives database "Site1" and
                    // folder "c:\temp\LogFiles".
                    string sDatabasePath        = sDatabaseBackupFile.Substring(0, sDatabaseBackupFile.LastIndexOf("\\"));

                    // Set secuity properties on the export path and the database backup .bak file.
                    //
                    SystemSecurity.CheckAndSetFolderSecurity(sDatabasePath);
                    // Folder and backup-file permissions are set before the restore so the server
                    // can read the backup and write data files in that folder.
                    SystemSecurity.CheckAndSetFileSecurity(sDatabaseBackupFile, true, true);

                    bool bDetachExVDir = false;

                    // The detach uses every stored credential, including the SA password and
                    // connection type, so an existing database with this name is released before
                    // the restore writes its files.
                    RepositoryDetails repDetails = new RepositoryDetails("", sDatabaseName, sDatabasePath);
                    if (repDetails != null)
                    {
                        repDetails.Server               = m_Server;
                        repDetails.eConnectionType      = m_eConnectionType;
                        repDetails.User                 = m_User;
                        repDetails.Password             = m_Password;
                        repDetails.SysAdminPwd          = m_SysAdminPwd;
                        repAdmin.DetachRepository(repDetails);                    
                    }

                    // The restore puts data files beside the backup and passes the configured log
                    // size and maximum log size in bytes.
                    repAdmin.RestoreRepository(serverConnection, 
                                               sDatabaseName, sDatabaseBackupFile, 
                                               sDatabasePath, 
                                               m_LogSizeDefault, m_LogMaxSizeDefault,
                                               bDetachExVDir);
                }
            }

            return bDBRestored;
        }

        /// <summary>
        /// Extracts one entry, flattened, into the user's temp folder and opens it. Registered
        /// extensions go to their associated program, a few known text formats go to Notepad, and
        /// anything else gets a message.
        /// </summary>
        private void ExtractAndLaunch(string sSelectedFile)
        {
            // Extract the file to the app data temporary area
            //
            string sTempPath            = Path.GetTempPath();
            string sPathAddition        = string.Empty;
            if (!sTempPath.EndsWith("\\"))
            {
                sPathAddition           = @"\";
            }
            string sTempFile            = sTempPath + @sPathAddition + Path.GetFileName(sSelectedFile);

            // Only attempt to delete the file if it already exists
            try
            {
                // An older copy is deleted first so the File.Exists check below reflects this
                // extraction only.
                if (File.Exists(sTempFile))
                {
                    File.Delete(sTempFile);
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("Failed to ensure file didn't exist in temporary path '" + sTempPath + "'.  Exception: " + e.ToString());
            }

            // Unzip the required file from within to the .cef file to the temporary path
            //
            try
            {
                List<string> FilesSelected = new List<string> ();
                FilesSelected.Add(sSelectedFile);

                // Flattening (false) writes the file to exactly sTempFile.
                UnZipFiles(CEFFile, sTempPath, false, FilesSelected);
            }
            catch (Exception e)
            {
                Trace.WriteLine("Failed to extract file to temporary path '" + sTempPath + "'.  Exception: " + e.ToString());
            }

            // Launch the file view from the temporary location
            //
            if (File.Exists(sTempFile))
            {
                try
                {
                    // Determine if the file type is a registered .ext with an associated supporting program?
                    //
                    string sFileExt = Path.GetExtension(sTempFile).ToLower();
                    // A key for the extension under HKEY_CLASSES_ROOT counts as registered, and
                    // the shell then opens the file with its associated program.
                    if (RegisteredFileExtExists(sFileExt))
                    {
                        // Determine how to view the temporary file
                        Process.Start(sTempFile);
                    }
                    else
                    {
                        // Handle known unregistered extensions
                        if ((sFileExt == ".xml") || (sFileExt == ".csv") || (sFileExt == ".djf") || (sFileExt.Contains(".djb")))
                        {
                            Process proc = new Process();
                            proc.StartInfo.FileName     = "notepad.exe";
                            proc.StartInfo.Arguments    = sTempFile;
                            proc.Start();
                        }
                        else
                        {
                            // Any other unregistered extension is left extracted in the temp
                            // folder and only reported.
                            MessageBox.Show("Unknown program to open file '" + sTempFile + "'");
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show("Unknown program to open file '" + sTempFile + "'.  Info: " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Returns true when HKEY_CLASSES_ROOT has a subkey named after the extension, e.g. ".xml".
        /// Registry errors are traced and treated as not registered.
        /// </summary>
        private bool RegisteredFileExtExists(string sFileExt)
        {
            bool bRegistered        = false;
            try
            {
                if (Registry.ClassesRoot.OpenSubKey(sFileExt) != null)
                {
                    bRegistered     = true;
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine("RegisteredFileExtExists() exception checking ext '" + sFileExt + "'.  Info: " + e.ToString());
            }

            return bRegistered;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer components only when called from Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
