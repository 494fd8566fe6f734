/*
 * Shows a modal-style dialog that measures and frees disk space used by the product. The
 * constructor sets initial button states and wires the checkbox and table selection events. The
 * caller must call Initialize before any button is pressed, because every handler writes to the
 * transaction log. Once the window has rendered, PopulateIxmebexTable fills the table with five
 * folders under the public product root and their recursive sizes. It also shows the temporary
 * file size and puts the job folder size on the job removal button. Cleaning deletes temporary
 * files and/or the files inside the selected folders, keeping the default profiles, and then
 * repopulates so the shown sizes match the disk.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;

using Ixmebex.ApplicationSettings;
using Ixmebex.DiskCleanup;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.UI.Properties;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

using Size = System.Drawing.Size;
using Point = System.Drawing.Point;
using ColumnIdentifiers = Ixmebex.DiskCleanup.ColumnIdentifiers;

namespace Ixmebex.UI
{
  public partial class WpfDiskCleanupWindow : BaseWindow
  {
    /// <summary>
    /// Set only by Initialize and used without a null check by every click handler, so Initialize
    /// must run first.
    /// </summary>
    IUserTransactionLog m_Log;
    IJobFileManager m_JobFileManager;

    /// <summary>
    /// Bytes per megabyte (1024 × 1024); a 5,242,880-byte file adds 5.0.
    /// </summary>
    private const double OneMegaByte = 1048576.0;
    /// <summary>
    /// Appended to the public folder path to form the data root. It is also removed from settings
    /// paths so that they become relative to that root.
    /// </summary>
    private string m_sIxmebex = @"\Ixmebex";

    /// <summary>
    /// Static, so every window instance reads paths from the same serializer, opened once when the
    /// class is first used.
    /// </summary>
    private static ApplicationSerializer s_AppSerializer = ApplicationSerializer.Open(false);

    /// <summary>
    /// Any file whose full path contains one of these strings, compared case-sensitively, is kept
    /// when the selected folders are emptied. The check applies in every selected folder.
    /// </summary>
    private string[] m_defaultSSProfilePartialFileNames = new string[]
    {
      @"\DefaultProfile.pro",
      @"\DemoA.pro",
      @"\DemoB.pro"
    };

    public WpfDiskCleanupWindow()
    {
      InitializeComponent();
      ProductType = ProductSettings.GetProductName();
      HideMaximizeButton = true;
      HideMinimizeButton = true;
      
      // Starts disabled; it is enabled only while a row is selected or the temp-files checkbox is
      // checked.
      m_CleanDirectoriesButton.IsEnabled = false;

      m_IxmebexFolderTable.DataRowStateSelectionChangedEvent += new WpfDiskCleanupTable.DataRowStateSelectionChangedDelegate(m_IxmebexFolderTable_DataRowStateSelectionChangedEvent);
      m_CleanWindowsTempFilesCheckBox.CheckChangedEvent += new UACCheckBox.CheckChangedDelegate(m_CleanWindowsTempFilesCheckBox_CheckChangedEvent);

      // Hidden keeps the button's layout space, so the button column does not shift when it is
      // hidden.
      if (ProductSettings.SupportsMultipleJobs())      
        m_DeleteJobsButton.Visibility = Visibility.Visible;      
      else      
        m_DeleteJobsButton.Visibility = Visibility.Hidden;

      m_TemporaryFileSizeTextBlock.Text = "";
    }
    
    private void m_CleanWindowsTempFilesCheckBox_CheckChangedEvent(object sender, bool bNewState)
    {
      // The selection handler ignores its argument and re-evaluates both conditions, so it is
      // reused here with null.
      m_IxmebexFolderTable_DataRowStateSelectionChangedEvent(null);
    } 

    private void m_IxmebexFolderTable_DataRowStateSelectionChangedEvent(DataRowState drs)
    {
      // For example, with no rows selected but the checkbox checked, the button is enabled.
      if (m_IxmebexFolderTable.IsAtLeastOneRowSelected() || m_CleanWindowsTempFilesCheckBox.IsChecked == true)      
        m_CleanDirectoriesButton.IsEnabled = true;      
      else            
        m_CleanDirectoriesButton.IsEnabled = false;      
    }

    public void Initialize(IJobFileManager iJFM, IUserTransactionLog iLog)
    {
      m_JobFileManager = iJFM;
      m_Log = iLog;      
    }

    private void BaseWindow_ContentRendered(object sender, EventArgs e)
    {
      // Runs after the window's first render, so the window has real position and size values for
      // centring the spinner.
      PopulateIxmebexTable();
    }

    private void PopulateIxmebexTable()
    {
      // Rows are cleared first because this method runs again after every cleanup and after job
      // removal; without the clear, the rows would be added a second time.
      m_IxmebexFolderTable.RemoveAllRows();
      
      Size szSpinner = WaitForCompletionForm.GetSizeThreaded();      
       Window owner = Window.GetWindow(this);
      // Centres the spinner on the window. For example, Left 100, Width 800 and a spinner 200 wide
      // give x = 100 + (800 - 200) / 2 = 400.
      Point pntSpinner = new Point((int)(owner.Left + ((owner.Width - szSpinner.Width) / 2.0)), (int)(owner.Top + ((owner.Height - szSpinner.Height) / 2.0)));

      WaitForCompletionForm.ShowWaitForCompletionFormThreaded(System.Windows.Forms.FormStartPosition.Manual, pntSpinner);      
      WaitForCompletionForm.UpdateStatusStringThreaded("Please wait...");

      string sPublicPath = FolderHelper.GetPublicFolderPath();
      string sClassPath = sPublicPath + m_sIxmebex;
      m_IxmebexFolderTable.SetTopLevelHeader("Folders under: " + sClassPath);

      string sArchivePath = s_AppSerializer.GetSettingsData("Paths", "ArchiveFolder");
      // Replace removes every occurrence of the segment, so the row stores a path relative to
      // sClassPath. The clean handler appends that stored path to the same root, so both places
      // must build the root identically.
      sArchivePath = sArchivePath.Replace(m_sIxmebex, "");
      m_IxmebexFolderTable.AddJobRow("Archived *.CEF/*.ZIP", sArchivePath, GetDirectorySizeInMegaBytesRecursive(sClassPath + sArchivePath));

      string sCASIUSPath = s_AppSerializer.GetSettingsData("Paths", "CasiusDataFilesPath");
      sCASIUSPath = sCASIUSPath.Replace(m_sIxmebex, "");
      m_IxmebexFolderTable.AddJobRow("CASIUS *.CAS/*.CRS files", sCASIUSPath, GetDirectorySizeInMegaBytesRecursive(sClassPath + sCASIUSPath));

      string sSSProfilePath = s_AppSerializer.GetSettingsData("Paths", "SoundSpeedProfiles");
      sSSProfilePath = sSSProfilePath.Replace(m_sIxmebex, "");
      m_IxmebexFolderTable.AddJobRow("Sound Speed Profiles *.PRO files", sSSProfilePath, GetDirectorySizeInMegaBytesRecursive(sClassPath + sSSProfilePath));

      // The snapshot and comms log folders use fixed names instead of settings values.
      string sShotPath = "\\Snapshots";
      m_IxmebexFolderTable.AddJobRow("Print Button Snapshots *.PNG files", sShotPath, GetDirectorySizeInMegaBytesRecursive(sClassPath + sShotPath));
      
      string sUserCommsLogPath = "\\UserCommsLogs";
      m_IxmebexFolderTable.AddJobRow("User Comms Logs *.txt files", sUserCommsLogPath, GetDirectorySizeInMegaBytesRecursive(sClassPath + sUserCommsLogPath));      

      double nTempSizeInMBytes = GetTemporaryFilesSizeMB();
      // Totals over 1000 MB are shown in GB by dividing by 1000 with one decimal; for example,
      // 2500 MB gives "(2.5 GB)".
      if (nTempSizeInMBytes > 1000.0)
      {
        nTempSizeInMBytes = nTempSizeInMBytes / 1000.0;
        m_TemporaryFileSizeTextBlock.Text = "(" + nTempSizeInMBytes.ToString("F1") + " GB)";
      }
      else
      {
        m_TemporaryFileSizeTextBlock.Text = "(" + GetTemporaryFilesSizeMB().ToString("F1") + " MB)";
      }

      string sJobPath = s_AppSerializer.GetSettingsData("Paths", "JobFolder");
      
      // The job folder setting is appended to the public path unchanged, without the product
      // segment being removed or added.
      double nFolderSizeInMBytes = GetDirectorySizeInMegaBytesRecursive(sPublicPath + sJobPath);
      if (nFolderSizeInMBytes > 1000.0)
      {
        nFolderSizeInMBytes = nFolderSizeInMBytes / 1000.0;
        m_DeleteJobsButton.Text = "Remove Unwanted Jobs\r\n(" + nFolderSizeInMBytes.ToString("F1") + " GB) ...";
      }
      else
      {
        m_DeleteJobsButton.Text = "Remove Unwanted Jobs\r\n(" + nFolderSizeInMBytes.ToString("F1") + " MB) ...";
      }
      // Closes the spinner only after every size has been measured and displayed.
      WaitForCompletionForm.CloseSplashScreenThreaded();
    }

    /// <summary>
    /// Sums the user temp folder and the system temp folder; a folder that is missing or cannot be
    /// read adds 0.
    /// </summary>
    private double GetTemporaryFilesSizeMB()
    {
      double d = 0.0;
      
      string sTempPath = System.IO.Path.GetTempPath();
      string sWindowsTempPath = @"C:\Windows\Temp";
      d += GetDirectorySizeInMegaBytesRecursive(sTempPath);
      d += GetDirectorySizeInMegaBytesRecursive(sWindowsTempPath);
      return d;
    }

    private double GetSizeOfAllFilesInThisDirectoryOnly(string sPath)
    {
      double nMegaBytes = 0.0;
      try
      {
        System.IO.DirectoryInfo di = new System.IO.DirectoryInfo(sPath);
        // Only files directly in sPath are counted; if listing fails, the catch returns the sum so
        // far, which is 0.
        System.IO.FileInfo[] fileArray = di.GetFiles("*.*",System.IO.SearchOption.TopDirectoryOnly);
        foreach (System.IO.FileInfo fi in fileArray)
        {
          nMegaBytes += fi.Length / OneMegaByte;
        }
      }
      catch (Exception)
      {
      }
      return nMegaBytes;
    }

    /// <summary>
    /// Depth-first: subfolder totals are added first, then the folder's own files. A missing path
    /// gives 0. Each recursive call catches its own errors, so an unreadable subfolder counts as 0
    /// without affecting its siblings.
    /// </summary>
    private double GetDirectorySizeInMegaBytesRecursive(string sPath)
    {
      double nMegaBytes = 0.0;
      try
      {
        if (System.IO.Directory.Exists(sPath))
        {
          string[] subDirectories = System.IO.Directory.GetDirectories(sPath);
          foreach (string sSubDir in subDirectories)
          {
            nMegaBytes += GetDirectorySizeInMegaBytesRecursive(sSubDir);
          }
          nMegaBytes += GetSizeOfAllFilesInThisDirectoryOnly(sPath);
        }        
      }
      catch (Exception)
      {
      }
      return nMegaBytes;
    }
    
    private void m_CloseButton_Click(object sender, EventArgs e)
    {
      // Logged before Close so the entry is written while the window still exists.
      m_Log.LogUserTransaction("Disk Cleanup : User Closed Window");
      Close();
    }

    private void m_DeleteJobsButton_Click(object sender, EventArgs e)
    {      
      m_Log.LogUserTransaction("Delete Job window opened from Disk Cleanup");
      WpfDeleteJobWindow wdjw = new WpfDeleteJobWindow();      
      wdjw.Initialize(m_JobFileManager, m_Log);
      // ShowDialog blocks until the job window closes. The table is then rebuilt so the job folder
      // size on the button reflects any removed jobs.
      wdjw.ShowDialog();
      PopulateIxmebexTable();
      m_Log.LogUserTransaction("Delete Job window closed from Disk Cleanup");
    }
    
    private void m_CleanDirectoriesButton_Click(object sender, EventArgs e)
    {
      m_Log.LogUserTransaction("Disk Cleanup : Clean Selected Folders button pressed");
      // Nothing is deleted unless the user confirms; declining leaves only the button-press log
      // entry.
      if (WpfMessage.ShowDialog("Are you sure you want to cleanup the selected items?", WpfMessageBoxStyle.OKCancel, this, true))
      {
        m_Log.LogUserTransaction("Disk Cleanup : User confirmed delete");
        // Set whenever a single temp file or folder delete throws; it controls the warning shown
        // at the end.
        bool bWarningInUse = false;

        if (m_CleanWindowsTempFilesCheckBox.IsChecked == true)
        {
          m_Log.LogUserTransaction("Disk Cleanup : Cleaning Temp Files (User and Windows)");
          string sTempPath = System.IO.Path.GetTempPath();

          Size szSpinner = WaitForCompletionForm.GetSizeThreaded();
          Window owner = Window.GetWindow(this);
          Point pntSpinner = new Point((int)(owner.Left + ((owner.Width - szSpinner.Width) / 2.0)), (int)(owner.Top + ((owner.Height - szSpinner.Height) / 2.0)));

          WaitForCompletionForm.ShowWaitForCompletionFormThreaded(System.Windows.Forms.FormStartPosition.Manual, pntSpinner);          
          WaitForCompletionForm.UpdateStatusStringThreaded("Cleaning Windows Temp Files");

          try
          {
            // Both lists are taken before anything is deleted. Files are removed first, then each
            // listed folder is removed recursively.
            string[] tempFileArray = System.IO.Directory.GetFiles(sTempPath, "*.*", System.IO.SearchOption.AllDirectories);
            string[] tempDirectoryArray = System.IO.Directory.GetDirectories(sTempPath, "*.*", System.IO.SearchOption.AllDirectories);


            foreach (string s in tempFileArray)
            {
              try
              {
                System.IO.File.Delete(s);
              }
              catch (Exception)
              {
                bWarningInUse = true;
              }
            }
            foreach (string s in tempDirectoryArray)
            {
              try
              {
                if (System.IO.Directory.Exists(s))
                  System.IO.Directory.Delete(s, true);
              }
              catch (Exception)
              {
                bWarningInUse = true;
              }
            }

            // The same steps are repeated for the system temp folder. If listing either folder
            // throws, the outer catch logs the error and skips the remaining temp steps.
            string sWindowsTempPath = @"C:\Windows\Temp";
            string[] winTempFileArray = System.IO.Directory.GetFiles(sWindowsTempPath, "*.*", System.IO.SearchOption.AllDirectories);
            string[] winTempDirectoryArray = System.IO.Directory.GetDirectories(sWindowsTempPath, "*.*", System.IO.SearchOption.AllDirectories);


            foreach (string s in winTempFileArray)
            {
              try
              {
                System.IO.File.Delete(s);
              }
              catch (Exception)
              {
                bWarningInUse = true;
              }
            }

            foreach (string s in winTempDirectoryArray)
            {
              try
              {
                if (System.IO.Directory.Exists(s))
                  System.IO.Directory.Delete(s, true);
              }
              catch (Exception)
              {
                bWarningInUse = true;
              }
            }
          }
          catch (Exception err)
          {
            WindowsEvent.Log(err);
          }
          finally
          {
            // The checkbox is cleared whether or not the deletion succeeded, so a second click
            // does not clean temp files again unless the box is rechecked.
            m_CleanWindowsTempFilesCheckBox.IsChecked = false;
          }

          WaitForCompletionForm.CloseSplashScreenThreaded();
        }

        // Independent of the temp cleaning above; one confirmed click can run both.
        if (m_IxmebexFolderTable.IsAtLeastOneRowSelected())
        {
          m_Log.LogUserTransaction("Disk Cleanup : Cleaning Ixmebex folder locations");          

          string sPublicPath = FolderHelper.GetPublicFolderPath();
          string sClassPath = sPublicPath + m_sIxmebex;
          List<DataRowState> listOfSelectedJobs = m_IxmebexFolderTable.GetSelectedRows();
          
          Size szSpinner = WaitForCompletionForm.GetSizeThreaded();
          Window owner = Window.GetWindow(this);
          Point pntSpinner = new Point((int)(owner.Left + ((owner.Width - szSpinner.Width) / 2.0)), (int)(owner.Top + ((owner.Height - szSpinner.Height) / 2.0)));

          WaitForCompletionForm.ShowWaitForCompletionFormThreaded(System.Windows.Forms.FormStartPosition.Manual, pntSpinner);          
          WaitForCompletionForm.UpdateStatusStringThreaded("Cleaning Ixmebex Files");

          try
          {
            foreach (DataRowState drs in listOfSelectedJobs)
            {
              // The cell holds the relative path stored by AddJobRow, rebuilt against the same
              // root as in PopulateIxmebexTable.
              string sFolderPath = drs.GetCell(ColumnIdentifiers.FolderPath).GetData() as string;

              string sFolder = sClassPath + sFolderPath;

              try
              {
                // Lists files in every subfolder. Only files are deleted; the folder tree itself
                // is left in place.
                string[] fileArray = System.IO.Directory.GetFiles(sFolder, "*.*", System.IO.SearchOption.AllDirectories);

                foreach (string sFile in fileArray)
                {
                  bool bFileToPreserve = false;
                  try
                  {
                    foreach (string sFileExt in m_defaultSSProfilePartialFileNames)
                    {
                      if (sFile.Contains(sFileExt))
                      {
                        bFileToPreserve = true;
                        break;
                      }
                    }

                    if (bFileToPreserve)
                      continue;

                    // Delete failures here are ignored and do not set bWarningInUse.
                    System.IO.File.Delete(sFile);                    
                  }
                  catch
                  {
                  }
                }
              }
              catch
              {
              }

              // The row is deselected after its folder is processed, even if some deletions
              // failed.
              drs.Selected = false;
            }
          }
          catch (Exception err)
          {
            WindowsEvent.Log(err);
          }

          WaitForCompletionForm.CloseSplashScreenThreaded();
        }
        
        // The warning reflects only failures from temp file cleaning.
        if (bWarningInUse)
        {
          WpfMessage.ShowDialog("At least one temporary file could not be\r\ndeleted because it is currently in use.", WpfMessageBoxStyle.OK, this, true);
        }        
        // Rebuilds the table so every size reflects what was actually deleted.
        PopulateIxmebexTable();
      }      
    }
  }

  namespace Properties
  {
    [global::System.CodeDom.Compiler.GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "16.5.0.0")]
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
      /// <summary>
      /// One synchronized instance is created when the type is initialised and returned by Default
      /// on every call.
      /// </summary>
      private static Settings defaultInstance = ((Settings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new Settings())));
      
      public static Settings Default
      {
        get
        {
          return defaultInstance;
        }
      }
    }

    [global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCode]
    internal class Resources
    {
      private static global::System.Resources.ResourceManager resourceMan;
      private static global::System.Globalization.CultureInfo resourceCulture;

      internal Resources() { }

      // Summary:
      //     get the resource manager
      [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Resources.ResourceManager ResourceManager
      {
        get
        {
          // The resource manager is created on first access for this assembly's resources and
          // cached in resourceMan for later calls.
          if (object.ReferenceEquals(resourceMan, null))
          {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Ixmebex.UI.Properties.Resources", typeof(Resources).Assembly);
            resourceMan = temp;
          }
          return resourceMan;
        }
      }

      [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Advanced)]
      internal static global::System.Globalization.CultureInfo Culture
      {
        get
        {
          return resourceCulture;
        }
        set
        {
          resourceCulture = value;
        }
      }
    }
  }
}
