/*
 * Loads every *.del file in one directory, decodes each '|'-separated line, keeps the entries that
 * pass the filter box, sorts them and fills the list view, with each row holding its decoded
 * object in Tag. Selecting a row renders that object's fields into the rich text box, and the find
 * window walks the same Tag objects forward from the last hit. Reading happens while a control
 * file in the same directory is held open for read-write with only read sharing, and clearing
 * holds it with no sharing at all. m_CurrentLogFilesDirectory is the shared state: it is set by
 * the command line, import or drop, and refresh, filter and clear all read it back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Resources;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Ixmebex.UI;
using Ixmebex.UIControls;

namespace Ixmebex.Debug
{
  public partial class MainForm : Form
  {
    /// <summary>
    /// Name of the control file looked up next to the logs, both when reading and when clearing.
    /// </summary>
    private static string s_ControlFile = "log.ctl";

    /// <summary>
    /// Fonts built once from the rich text box's font family and used when rendering the details
    /// pane.
    /// </summary>
    private Font m_BoldFont;
    private Font m_TimeFont;
    private Font m_NormalFont;
    private Font m_BoldLargeFont;
    /// <summary>
    /// Search text and the summary-only choice are kept here so they survive the find window being
    /// closed and recreated.
    /// </summary>
    private string m_SearchText = string.Empty;
    /// <summary>
    /// -10000 marks that the find window has never been placed; its first opening replaces this
    /// with the screen centre.
    /// </summary>
    private Point m_FindFormLocation = new Point(-10000, -10000);
    /// <summary>
    /// May or may not end in a backslash: import adds one, while drop and command line do not, so
    /// readers normalise it.
    /// </summary>
    private string m_CurrentLogFilesDirectory;
    private bool m_bInSummaryOnly = true;
    private FindForm m_FindForm;
    /// <summary>
    /// Index of the last search hit; -1 means the next search starts from the first row.
    /// </summary>
    private int m_LastFoundListViewItemIndex = -1;

    public MainForm()
    {
      InitializeComponent();

      ImageList list = new ImageList();
      ResourceManager resource = new ResourceManager("Ixmebex.Debug.Properties.Resources", System.Reflection.Assembly.GetExecutingAssembly());

      Image infoImage = resource.GetObject("Info16x16") as Image;
      Image warningImage = resource.GetObject("Warning16x16") as Image;
      Image errorImage = resource.GetObject("Error16x16") as Image;
      Image exceptionImage = resource.GetObject("Exception16x16") as Image;

      // The order here fixes the image indices AddRow uses: 0 info, 1 warning, 2 error, 3
      // exception.
      list.Images.AddRange(new Image[] {infoImage, warningImage, errorImage, exceptionImage});
      list.ImageSize = new Size(16, 16);

      m_DELView.SmallImageList = list;

      // All sizes are in points, in the rich text box's own font family.
      m_BoldFont = new Font(m_RichTextBox.Font.FontFamily, 10, FontStyle.Bold, GraphicsUnit.Point);
      m_BoldLargeFont = new Font(m_RichTextBox.Font.FontFamily, 12, FontStyle.Bold, GraphicsUnit.Point);
      m_NormalFont = new Font(m_RichTextBox.Font.FontFamily, 10, FontStyle.Regular, GraphicsUnit.Point);
      m_TimeFont = new Font(m_RichTextBox.Font.FontFamily, 14, FontStyle.Bold, GraphicsUnit.Point);

      Text = "DebugLog Viewer";
    }

    #region Internal/Private

    /// <summary>
    /// Adds one list row whose first column is the level text and whose icon reflects the level,
    /// with the decoded object stored in Tag so selection and search can reach every field.
    /// </summary>
    private void AddRow(EventLogEntryType level, DateTime dateTime, string summary, string source, string id, DE data)
    {
      // Defaults to level 0

      int imageIndex = -1;

      switch (level)
      {
        case EventLogEntryType.Error:
        {
          // An Error with no exception text gets the plain error icon; with exception text it is
          // shown as an exception instead.
          if (string.IsNullOrWhiteSpace(data.Exception) || string.IsNullOrEmpty(data.Exception))
          {
            imageIndex = 2;
          }
          else
          {
            imageIndex = 3;
            if (string.IsNullOrWhiteSpace(summary))
            {
              // A blank summary is replaced by the exception's first line, e.g.
              // "NullReference...\r\n   at X" shows only "NullReference...".
              int lineIndex = data.Exception.IndexOf('\r');
              summary = lineIndex >= 0 ? data.Exception.Substring(0, lineIndex) : data.Exception;
            }
          }
          break;
        }

        case EventLogEntryType.Warning:
        {
          imageIndex = 1;
          break;
        }

        default:
        {
          imageIndex = 0;
          break;
        }
      }

      string tagString = "";
      // Indices 0 to 2 use the enum name such as "Warning"; index 3 is only reached by an Error
      // carrying an exception.
      if (imageIndex < 3)
      {
        tagString = level.ToString();
      }
      else
      {
        tagString = "Exception";
      }

      ListViewItem item = new ListViewItem(tagString);
      item.ImageIndex = imageIndex;
      item.Tag = data;
      // The row shows whole seconds only; the details pane shows microseconds.
      item.SubItems.Add(dateTime.ToString("yyyy/MM/dd HH:mm:ss"));
      item.SubItems.Add(summary);
      item.SubItems.Add(source);
      item.SubItems.Add(id);

      m_DELView.Items.Add(item);
    }

    /// <summary>
    /// Decodes one stored line of the form
    /// level|time|summary|source|file$line$function$id$version|stack|exception, returning null when
    /// any part fails.
    /// </summary>
    private DE DecodeLine(string line)
    {
      DE data = null;
      try
      {
        // Stray NUL characters are dropped before splitting so they cannot end up inside any
        // field.
        line = line.Replace("\0", string.Empty);

        string[] elements = line.Split(new string[] {"|"}, System.StringSplitOptions.None);

        // Enum.Parse is case sensitive here, so the level must match a member name exactly, e.g.
        // "Warning".
        EventLogEntryType entryType = (EventLogEntryType) Enum.Parse(typeof(EventLogEntryType), elements[0]);
        DateTime dateTime = DateTime.Parse(elements[1]);
        // '$' is the stored line break inside multi-line fields; it is turned back into CRLF for
        // display.
        string summary = elements[2].Replace("$", "\r\n");
        string source = elements[3];
        // File, Line, Function, ID, Version
        string[] subelements = elements[4].Split(new string[] {"$"}, System.StringSplitOptions.None);
        // Fewer than five '$' parts, or fewer than seven '|' parts above, throws an index error
        // and lands in the catch.
        string file = subelements[0];
        string line_number = subelements[1];
        string function = subelements[2];
        string id = subelements[3];
        string version = subelements[4];
        string stack_trace = elements[5].Replace("$", "\r\n");
        string exception = elements[6].Replace("$", "\r\n");
        data = new DE(entryType, dateTime, summary, source, file, line_number, function, id, version, stack_trace, exception);
      }
      catch (Exception)
      {
        // The dialog is modal and shown once per undecodable line; the caller skips the null and
        // carries on with the rest.
        data = null;
        string exceptionString = line.Replace("\0", string.Empty);
        // Fields are laid out as separate paragraphs so the raw content is readable in the dialog.
        exceptionString = exceptionString.Replace("|", "\r\n\r\n");
        exceptionString = exceptionString.Replace("$", "\r\n");
        MessageForm.Show("Failed to decode one of the events in the log files (see below for exception)." + "\r\n" +
                         "This probably because of file corruption generated on a previous uncontrolled logging application shutdown." + "\r\n" +
                         "All remaining events in the logs will be decoded after you press OK." + "\r\n" +
                         "\r\n" +
                         "Exception:" + "\r\n" +
                         exceptionString,
          this);
      }

      return data;
    }

    /// <summary>
    /// Returns the shared log directory, always ending in a backslash, creating it on first use
    /// with rules granting access to built-in users and system operators.
    /// </summary>
    private string GetLocalLoggingPath()
    {
      string logDir = GetPublicFolderPath();
      logDir += @"\Ixmebex\Common\";

      if (!Directory.Exists(logDir))
      {
        DirectorySecurity ds = new DirectorySecurity();
        SetUserDirectorySecurity(ds);
        Directory.CreateDirectory(logDir, ds);
      }

      return logDir;
    }

    /// <summary>
    /// Grants full control to the built-in System Operators and Users groups on a new directory.
    /// </summary>
    private void SetUserDirectorySecurity(DirectorySecurity ds)
    {
      AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinSystemOperatorsSid, null), FileSystemRights.FullControl,
        AccessControlType.Allow);
      AddFullControlToDirectorySecurity(ds, new SecurityIdentifier(WellKnownSidType.BuiltinUsersSid, null), FileSystemRights.FullControl,
        AccessControlType.Allow);
    }

    /// <summary>
    /// Adds three allow rules for the account, all marked inherit-only, covering no inheritance,
    /// child containers and child files respectively; a null security object is ignored.
    /// </summary>
    private void AddFullControlToDirectorySecurity(DirectorySecurity ds, SecurityIdentifier iAccount, FileSystemRights rights, AccessControlType controltype)
    {
      if (ds != null)
      {
        ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.None,
          PropagationFlags.None, controltype));
        ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ContainerInherit,
          PropagationFlags.InheritOnly, controltype));
        ds.AddAccessRule(new FileSystemAccessRule(iAccount, rights, InheritanceFlags.ObjectInherit,
          PropagationFlags.InheritOnly, controltype));
      }
    }

    /// <summary>
    /// Chooses the public documents root from the OS major and minor version, on the system drive
    /// taken from the system directory.
    /// </summary>
    private string GetPublicFolderPath()
    {
      string sCommonFiles = "";
      OperatingSystem os = Environment.OSVersion;
      // For "C:\Windows\System32" this takes everything before the first backslash, giving "C:".
      string drive = (Environment.SystemDirectory.Substring(0, Math.Max(0, Environment.SystemDirectory.IndexOf('\\'))));

      // Windows 7, Windows 8, Vista, Server 2008
      if ((os.Version.Major >= 6) && (os.Version.Minor >= 0))
      {
        // Version 6.x and above, e.g. 6.1, gives "C:\Users\Public\Documents".
        sCommonFiles = drive + @"\Users\Public\Documents";
      }

      // Windows XP, Server 2003
      else if ((os.Version.Major == 5) && (os.Version.Minor >= 1))
      {
        // Version 5.1 or 5.2 gives the older all-users documents path; other versions fall through
        // to an empty root.
        sCommonFiles = drive + @"\Documents and Settings\All Users\Documents";
      }

      else
      {
        sCommonFiles = "";
      }

      return sCommonFiles;
    }

    #endregion

    #region Events

    /// <summary>
    /// Imports by directory: every *.del next to the first chosen file is loaded, not only the
    /// selected files.
    /// </summary>
    private void importToolStripMenuItem_Click(object sender, EventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.DefaultExt = ".del";
      dlg.Filter = "Debug Event Log| *.del";
      dlg.Multiselect = true;
      DialogResult result = dlg.ShowDialog();
      if (result == DialogResult.OK)
      {
        string[] files = dlg.FileNames;

        if (files.Length > 0)
        {
          Size size = WaitForCompletionForm.GetSizeThreaded();
          // Centres the wait window over this form.
          Point loc = new Point(Location.X + ((Size.Width - size.Width) / 2), Location.Y + ((Size.Height - size.Height) / 2));
          WaitForCompletionForm.ShowWaitForCompletionFormThreaded(FormStartPosition.Manual, loc);
          WaitForCompletionForm.UpdateStatusStringThreaded("Importing...");
          // A trailing backslash is added here, unlike the drop and command-line paths.
          m_CurrentLogFilesDirectory = Path.GetDirectoryName(files[0]) + @"\";

          OpenLogFiles(m_CurrentLogFilesDirectory);
          WaitForCompletionForm.CloseSplashScreenThreaded();
        }
      }
    }

    /// <summary>
    /// Chooses the start-up source: the folder of the first command-line file, nothing when Shift
    /// and Ctrl are both held, or otherwise the local log folder.
    /// </summary>
    private void MainForm_Load(object sender, EventArgs e)
    {
      // The form stays hidden behind the splash screen until loading ends, then is shown.
      Hide();

      Screen myScreen = System.Windows.Forms.Screen.AllScreens[0];
      Size size = SplashScreenForm.GetSize();
      Point loc = new Point((myScreen.WorkingArea.Width - size.Width) / 2, (myScreen.WorkingArea.Height - size.Height) / 2);
      // The main form is centred on the first screen's working area, like the splash.
      Location = new Point((myScreen.WorkingArea.Width - this.Width) / 2, (myScreen.WorkingArea.Height - this.Height) / 2);
      SplashScreenForm.ShowSplashScreenThreaded("Debug Event Log Viewer", loc, null);
      SplashScreenForm.UpdateStatusStringThreaded("Loading Logs ...");

      string[] sArgs = Environment.GetCommandLineArgs();
      if (sArgs.Length > 1)
      {
        List<string> paths = new List<string>();
        for (int i = 1; i < sArgs.Length; i++)
        {
          string sPath = sArgs[i];
          StringBuilder sb = new StringBuilder(255);
          // Expands each argument to its long path form into a 255-character buffer before taking
          // its directory.
          GetLongPathName(sPath, sb, sb.Capacity);
          paths.Add(sb.ToString());
        }

        if (paths.Count > 0)
        {
          m_CurrentLogFilesDirectory = Path.GetDirectoryName(paths[0]);
          OpenLogFiles(m_CurrentLogFilesDirectory);
        }
      }
      else if (ShiftKeyIsDown() && CtrlKeyIsDown())
      {
        // With no directory set, refresh and filter do nothing until logs are imported or dropped.
        m_CurrentLogFilesDirectory = null;
      }
      else
      {
        string loggingDir = GetLocalLoggingPath();
        m_CurrentLogFilesDirectory = loggingDir;
        OpenLogFiles(m_CurrentLogFilesDirectory);
      }

      SplashScreenForm.CloseSplashScreenThreaded();

      Show();
    }

    /// <summary>
    /// Empties both panes and resets the search position because row indices no longer hold.
    /// </summary>
    private void ClearViews()
    {
      m_DELView.Items.Clear();
      // Update repaints at once, so the empty view shows while the UI thread is busy loading.
      m_DELView.Update();

      m_RichTextBox.Clear();
      m_RichTextBox.Update();

      m_LastFoundListViewItemIndex = -1;
    }

    [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
    public static extern int GetLongPathName(
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] string path,
      [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPTStr)] StringBuilder longPath,
      int longPathLength
    );

    /// <summary>
    /// Reads all *.del lines under logDir while holding the control file, then decodes, filters,
    /// sorts and lists them; every outcome ends with either a filled list or cleared views plus a
    /// message.
    /// </summary>
    private void OpenLogFiles(string logDir)
    {
      // The control path comes from m_CurrentLogFilesDirectory, adding a backslash only when it
      // lacks one.
      string controlPath = m_CurrentLogFilesDirectory + s_ControlFile;
      if (!string.IsNullOrEmpty(m_CurrentLogFilesDirectory) && !m_CurrentLogFilesDirectory.EndsWith(@"\"))
      {
        controlPath = m_CurrentLogFilesDirectory + @"\" + s_ControlFile;
      }

      bool success = false;
      List<string> entries = new List<string>();

      // Up to 200 attempts; any failure to create or open the control file lands in the outer
      // catch and is retried.
      for (int attempt = 0; attempt < 200 && !success; attempt++)
      {
        try
        {
          if (logDir[logDir.Length - 1] != '\\')
          {
            logDir += @"\";
          }
          this.Text = "Debug Event Log Viewer" + "  -  " + logDir + @"*.del";
          ClearViews();

          // A missing control file is created holding "1".
          if (!File.Exists(controlPath))
          {
            FileStream f2 = new FileStream(controlPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            StreamWriter file = new StreamWriter(f2);
            file.Write("1");
            file.Close();
            f2.Close();
          }

          // Holding the control file read-write with only read sharing means no other process can
          // open it for writing while the logs are read.
          using (FileStream f1 = new FileStream(controlPath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
          {
            try
            {
              foreach (string file in Directory.EnumerateFiles(logDir, @"*.del"))
              {
                // All lines from all files are merged into one list; the order between files does
                // not matter because the list is sorted later.
                entries.AddRange(File.ReadAllLines(file));
              }
              f1.Close();
              success = true;
            }
            catch (Exception e)
            {
              f1.Close();
              MessageForm.Show(
                "There was an unrecoverable error reading one of the *.del log files." + "\r\n" + "\r\n" +
                "You may want to check these files manually for corruption/access permissions" + "\r\n" + "\r\n" +
                "See exception below:" + "\r\n" + "\r\n" +
                e.ToString(),
                this);
              // A read failure is treated as final: it reports once and returns without retrying.
              return;
            }
          }
        }
        catch (Exception)
        {
          // Somebody else has the file already, wait 20ms and try again
          success = false;
          // Sleeps 20 ms only on every tenth failed attempt (10, 20 ... 190), so a full run waits
          // about 380 ms in total.
          if (attempt != 0 && ((attempt % 10) == 0))
          {
            System.Threading.Thread.Sleep(20);
          }
        }
      }

      if (success)
      {
        try
        {
          if (entries.Count > 0)
          {
            List<DE> events = new List<DE>();
            string filterString = m_FilterTextBox.Text.ToLower();
            // No text, or no box ticked, lets every entry through; otherwise an entry passes if
            // any ticked field contains the lower-cased text.
            bool bNoFilterTextOrCheckBox = (m_FilterLevelCheckBox.Checked == false && m_FilterSummaryCheckBox.Checked == false && m_FilterSourceCheckBox.Checked == false) ||
                                           (string.IsNullOrWhiteSpace(filterString));

            foreach (string entry in entries)
            {
              DE d = DecodeLine(entry);
              if (d != null)
              {
                // Filter status
                string summary = d.Summary.ToLower();
                string source = d.Source.ToLower();

                string level = "";

                // The level matched against is "exception" for an Error with exception text, so
                // filtering "exc" with Level ticked finds exceptions but "error" does not.
                if (d.Level == EventLogEntryType.Error)
                {
                  if (string.IsNullOrWhiteSpace(d.Exception))
                  {
                    level = d.Level.ToString().ToLower();
                  }
                  else
                  {
                    level = "exception";
                  }
                }
                else
                {
                  level = d.Level.ToString().ToLower();
                }

                // Example: filter "net" with Source ticked keeps an entry whose source is
                // "Network" because matching is on lower-cased text.
                if (bNoFilterTextOrCheckBox ||
                    ((m_FilterLevelCheckBox.Checked && level.Contains(filterString)) ||
                     (m_FilterSummaryCheckBox.Checked && summary.Contains(filterString)) ||
                     (m_FilterSourceCheckBox.Checked && source.Contains(filterString))))
                {
                  events.Add(d);
                }
              }
            }

            if (events.Count > 0)
            {
              DEComparer comparer = new DEComparer();

              // Order comes only from DEComparer; AddRow preserves it.
              events.Sort(comparer);

              foreach (DE d in events)
              {
                AddRow(d.Level, d.Time, d.Summary, d.Source, d.ID, d);
              }

              if (m_DELView.Items.Count > 0)
              {
                // Selecting the first row fills the details pane straight away.
                m_DELView.Items[0].Selected = true;
              }
            }
          }
        }
        catch (Exception e)
        {
          MessageForm.Show(
            "There was a problem decoding/sorting/adding the contents of one of the *.del log files." + "\r\n" + "\r\n" +
            "Check for file corruption." + "\r\n" + "\r\n" +
            e.ToString(),
            this);
          // A failure while decoding, filtering or adding leaves the view empty rather than partly
          // filled.
          ClearViews();
        }
      }
      else
      {
        MessageForm.Show(
          "There was a problem opening the *.del log files." + "\r\n" + "\r\n" +
          "This can happen if another application is writing events to the log files at a very high rate." + "\r\n" + "\r\n" +
          "Try fixing the cause of the high rate of logging, or wait until the other application has been closed.",
          this);
        ClearViews();
      }
    }

    /// <summary>
    /// Fills the details pane for the single selected row; with MultiSelect off, anything else
    /// means no selection and the pane is cleared.
    /// </summary>
    private void m_DELView_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (m_DELView.SelectedIndices.Count == 1)
      {
        DE d = m_DELView.Items[m_DELView.SelectedIndices[0]].Tag as DE;

        m_RichTextBox.Clear();

        // Add the summary at the beggining

        string summary = d.Summary.Trim();
        string file = d.File.Replace("\\", "\\\\"); // Make the Windows path viewable
        string stackTrace = d.StackTrace.Replace("\\", "\\\\"); // Make the Windows path viewable
        string exception = d.Exception.Replace("\\", "\\\\"); // Make the Windows path viewable

        // Add time

        m_RichTextBox.AppendTextAsRtf(d.Time.ToString("yyyy/MM/dd    HH:mm:ss.ffffff") + "      V" + d.Version + "\r\n", m_TimeFont, RtfColor.Black, RtfColor.White);

        if (!string.IsNullOrEmpty(summary))
        {
          m_RichTextBox.AppendTextAsRtf("\r\n" + summary + "\r\n\r\n", m_BoldFont, RtfColor.Blue, RtfColor.White);
        }

        // Add File (with line number)

        m_RichTextBox.AppendTextAsRtf(file + ", Line=" + d.LineNumber + "\r\n", m_BoldFont, RtfColor.Black, RtfColor.White);

        // Add fuction info

        m_RichTextBox.AppendTextAsRtf(d.Method + ", ID=" + d.ID + "\r\n\r\n", m_BoldFont, RtfColor.Black, RtfColor.White);

        // Add the stack trace

        m_RichTextBox.AppendTextAsRtf(stackTrace + "\r\n\r\n", m_NormalFont, RtfColor.Blue, RtfColor.White);

        // Add Exception info

        m_RichTextBox.AppendTextAsRtf(exception + "\r\n\r\n", m_NormalFont, RtfColor.Red, RtfColor.White);
      }
      else
      {
        m_RichTextBox.Clear();
      }
    }

    /// <summary>
    /// Allows a drop only when every dropped path has the exact extension ".del"; a FileDrop
    /// payload that is not a string array leaves the drop allowed.
    /// </summary>
    private void m_DELView_DragEnter(object sender, DragEventArgs e)
    {
      if (e.Data.GetDataPresent(DataFormats.FileDrop))
      {
        bool bValid = true;
        string[] files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
        if (files != null)
        {
          foreach (string file in files)
          {
            if (Path.GetExtension(file) != ".del")
            {
              bValid = false;
              break;
            }
          }
        }

        if (bValid)
        {
          e.Effect = DragDropEffects.All;
        }
        else
        {
          e.Effect = DragDropEffects.None;
        }
      }
      else
      {
        e.Effect = DragDropEffects.None;
      }
    }

    private void m_DELView_DragDrop(object sender, DragEventArgs e)
    {
      string[] files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
      if (files != null)
      {
        if (files.Length > 0)
        {
          Size size = WaitForCompletionForm.GetSizeThreaded();
          Point loc = new Point(Location.X + ((Size.Width - size.Width) / 2), Location.Y + ((Size.Height - size.Height) / 2));
          WaitForCompletionForm.ShowWaitForCompletionFormThreaded(FormStartPosition.Manual, loc);
          WaitForCompletionForm.UpdateStatusStringThreaded("Opening Log...");

          // No trailing backslash here; OpenLogFiles adds one where needed.
          m_CurrentLogFilesDirectory = Path.GetDirectoryName(files[0]);
          OpenLogFiles(m_CurrentLogFilesDirectory);

          WaitForCompletionForm.CloseSplashScreenThreaded();
        }
      }
    }

    /// <summary>
    /// Both checks read the live modifier state, so at start-up they reflect the keys held while
    /// the form loads.
    /// </summary>
    private bool ShiftKeyIsDown()
    {
      bool bIsDown = false;

      if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
      {
        bIsDown = true;
      }

      return bIsDown;
    }

    private bool CtrlKeyIsDown()
    {
      bool bIsDown = false;

      if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
      {
        bIsDown = true;
      }

      return bIsDown;
    }

    private void m_DELView_Click(object sender, EventArgs e)
    {
    }

    private void m_RichTextBox_Click(object sender, EventArgs e)
    {
    }

    #endregion

    #region Accelerators

    /// <summary>
    /// Handles F5, F3 and Ctrl+F here and returns false for every other key.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      bool bHandled = false;

      if (keyData == Keys.F5)
      {
        bHandled = true;
        refreshF5ToolStripMenuItem_Click(null, null);
      }
      else if (keyData == Keys.F3)
      {
        bHandled = true;
        FindSearchText();
      }
      else if (keyData == (Keys.F | Keys.Control))
      {
        bHandled = true;
        findToolStripMenuItem_Click(null, null);
      }

      return bHandled;
    }

    #endregion

    #region Menu

    /// <summary>
    /// Reloads the current directory from disk, which also reapplies the current filter; does
    /// nothing when no directory is set.
    /// </summary>
    private void refreshF5ToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (!string.IsNullOrEmpty(m_CurrentLogFilesDirectory))
      {
        Size size = WaitForCompletionForm.GetSizeThreaded();
        Point loc = new Point(Location.X + ((Size.Width - size.Width) / 2), Location.Y + ((Size.Height - size.Height) / 2));
        WaitForCompletionForm.ShowWaitForCompletionFormThreaded(FormStartPosition.Manual, loc);
        WaitForCompletionForm.UpdateStatusStringThreaded("Refreshing ...");

        OpenLogFiles(m_CurrentLogFilesDirectory);
        WaitForCompletionForm.CloseSplashScreenThreaded();
      }
    }

    /// <summary>
    /// Keeps at most one find window; a second request brings the existing one forward.
    /// </summary>
    private void findToolStripMenuItem_Click(object sender, EventArgs e)
    {
      if (m_FindForm == null)
      {
        m_FindForm = new FindForm();
        m_FindForm.Owner = this;

        // pre-fill out search text and pre-select its response to summary only

        m_FindForm.m_SearchTextBox.Text = m_SearchText;
        m_FindForm.m_InSummaryOnlyCheckBox.Checked = m_bInSummaryOnly;

        // Re-position it to where it last was

        if (m_FindFormLocation.X == -10000)
        {
          // First time, position it in the middle of the screen
          Screen screen = System.Windows.Forms.Screen.PrimaryScreen;
          // The window's top-left corner is placed at the screen centre, not the window's centre.
          m_FindFormLocation = new Point(screen.WorkingArea.Width / 2, screen.WorkingArea.Height / 2);
        }

        // listen for events if its closed

        m_FindForm.FormClosing += new FormClosingEventHandler(m_FindForm_FormClosing);
        // These handlers copy the window's state back into this form's fields, which outlive the
        // window.
        m_FindForm.m_SearchButton.Click += new EventHandler(m_SearchButton_Click);
        m_FindForm.m_SearchTextBox.TextChanged += new EventHandler(m_SearchTextBox_TextChanged);
        m_FindForm.Show();
        // Location is set after Show so it overrides any start position the window chose.
        m_FindForm.Location = m_FindFormLocation;
      }
      else
      {
        m_FindForm.BringToFront();
        m_FindForm.Focus();
      }
    }

    private void findNextF3ToolStripMenuItem_Click(object sender, EventArgs e)
    {
      FindSearchText();
    }

    void m_SearchTextBox_TextChanged(object sender, EventArgs e)
    {
      // New search text restarts the search from the top.
      m_LastFoundListViewItemIndex = -1;
      m_SearchText = m_FindForm.m_SearchTextBox.Text;
    }

    void m_SearchButton_Click(object sender, EventArgs e)
    {
      m_SearchText = m_FindForm.m_SearchTextBox.Text;
      m_bInSummaryOnly = m_FindForm.m_InSummaryOnlyCheckBox.Checked;
      FindSearchText();
    }

    void m_FindForm_FormClosing(object sender, FormClosingEventArgs e)
    {
      m_SearchText = m_FindForm.m_SearchTextBox.Text;
      m_bInSummaryOnly = m_FindForm.m_InSummaryOnlyCheckBox.Checked;
      m_FindFormLocation = m_FindForm.Location;
      // Dropping the reference makes the next Find create a fresh window, prefilled from the saved
      // fields.
      m_FindForm = null;
    }

    private void ClearListViewSelections()
    {
      for (int i = 0; i < m_DELView.Items.Count; i++)
      {
        m_DELView.Items[i].Selected = false;
      }
    }

    /// <summary>
    /// Selects the next row after the last hit whose summary, or with summary-only off any other
    /// detail field, contains the text, ignoring case; with hits at rows 2 and 5, repeated F3 gives
    /// 2, 5, no change, then 2 again.
    /// </summary>
    private void FindSearchText()
    {
      if (!string.IsNullOrEmpty(m_SearchText))
      {
        string searchString = m_SearchText.ToLower();
        bool bFoundMatch = false;

        foreach (ListViewItem item in m_DELView.Items)
        {
          DE data = item.Tag as DE;

          if (data.Summary.ToLower().Contains(searchString))
          {
            // Always search to the end of the file, and ignore the ones we have previously found

            if (item.Index > m_LastFoundListViewItemIndex)
            {
              bFoundMatch = true;
              ClearListViewSelections();
              m_LastFoundListViewItemIndex = item.Index;
              m_DELView.Items[m_LastFoundListViewItemIndex].Selected = true;
              m_DELView.Items[m_LastFoundListViewItemIndex].EnsureVisible();
              break;
            }
          }
          else
          {
            if (m_bInSummaryOnly)
            {
              continue;
            }

            // Search in everything

            string exception = data.Exception.ToLower();
            string file = data.File.ToLower();
            string lineNumber = data.LineNumber.ToLower();
            string method = data.Method.ToLower();
            string stack = data.StackTrace.ToLower();
            // The time is matched in the row's own format, e.g. "2019/04" or "10:15".
            string time = data.Time.ToString("yyyy/MM/dd HH:mm:ss");
            string id = data.ID.ToLower();

            if (exception.Contains(searchString) ||
                file.Contains(searchString) ||
                lineNumber.Contains(searchString) ||
                method.Contains(searchString) ||
                stack.Contains(searchString) ||
                time.Contains(searchString) ||
                id.Contains(searchString))
            {
              // Always search to the end of the file, and ignore the ones we have previously found
              if (item.Index > m_LastFoundListViewItemIndex)
              {
                bFoundMatch = true;
                ClearListViewSelections();
                m_LastFoundListViewItemIndex = item.Index;
                m_DELView.Items[m_LastFoundListViewItemIndex].Selected = true;
                m_DELView.Items[m_LastFoundListViewItemIndex].EnsureVisible();
                break;
              }
            }
          }
        }

        if (!bFoundMatch)
        {
          if (m_LastFoundListViewItemIndex != -1)
          {
            // We must have searched to the end, so lets go back to the begining and restart
            m_LastFoundListViewItemIndex = -1;
          }
        }
      }
    }

    #endregion

    private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
    {
      SplashScreenForm ss = new SplashScreenForm();
      ss.Owner = this;
      ss.StartAboutBoxMode();
      ss.ShowDialog();
    }

    /// <summary>
    /// Deletes all local *.del files while holding the control file exclusively, then rewrites it
    /// to "1"; it refuses when the viewed directory is not the local log folder.
    /// </summary>
    private void clearToolStripMenuItem_Click(object sender, EventArgs e)
    {
      string xml = m_CurrentLogFilesDirectory;
      // Normalising the trailing backslash lets the exact string comparison with the local path
      // succeed.
      if (xml[xml.Length - 1] != '\\')
      {
        xml += @"\";
      }
      string local = GetLocalLoggingPath();
      string controlPath = local + s_ControlFile;

      if (!File.Exists(controlPath))
      {
        MessageBox.Show("No local log files exist at:\r\n\r\n" + local);
        return;
      }

      if (local != xml)
      {
        MessageBox.Show("Can not clear down an imported debug log file\r\n\r\n(" + xml + @")");
        return;
      }

      if (MessageBox.Show("Are you sure?", "Confirm", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
      {
        return;
      }

      bool success = false;
      bool bad = false;
      this.Cursor = Cursors.WaitCursor;

      // Up to 50 attempts with no wait between them; failing to open the control file is retried.
      for (int attempt = 0; attempt < 50 && !success; attempt++)
      {
        try
        {
          ClearViews();
          // FileShare.None keeps every other process off the control file while the logs are
          // deleted.
          using (FileStream fs = new FileStream(controlPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
          {
            try
            {
              // Have to delete all the locals
              foreach (string file in Directory.EnumerateFiles(local, @"*.del"))
              {
                System.IO.File.Delete(file);
              }

              // Now set the control file
              byte[] bytes = Encoding.ASCII.GetBytes("1");
              fs.Seek(0, SeekOrigin.Begin);
              // The file is truncated before writing so it holds exactly "1".
              fs.SetLength(0);
              fs.Write(bytes, 0, bytes.Length);
              success = true;
              break;
            }
            catch (Exception)
            {
              // A failure after the control file is held is not retried: the message shows and the
              // loop stops.
              bad = true;
            }
            finally
            {
              fs.Close();
            }
          }
        }
        catch (Exception)
        {
          // Somebody else has the file already, wait and try again
          success = false;
        }
        if (bad)
        {
          MessageBox.Show("Log could not be deleted");
          break;
        }
      }

      this.Cursor = Cursors.Arrow;
    }

    /// <summary>
    /// The filter only takes effect through a full reload from disk; the Enter key also reaches
    /// this button as the form's accept button.
    /// </summary>
    private void m_ApplyFilterButton_Click(object sender, EventArgs e)
    {
      refreshF5ToolStripMenuItem_Click(null, null);
    }
  }
}
