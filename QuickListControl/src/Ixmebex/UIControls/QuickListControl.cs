/*
 * Shows timestamped link messages in a newest-first list that can be fed from any thread.
 * Producers call AddItem, which drops items while paused and otherwise puts them on a
 * TimeDataQueue. A dedicated thread started in the constructor blocks on that queue and hands each
 * item to the UI thread. There the item is coloured by direction, optionally highlighted by a
 * regular expression, inserted at the top and written to the open log file, and the list is
 * trimmed to MaxListSize. TimeDataItem carries the timestamp, text and direction, and can render
 * its text as hex.
 */
namespace Ixmebex.UIControls
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.IO;
  using System.Text;
  using System.Threading;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Data;
  using System.Windows.Documents;
  using System.Windows.Media;
  using System.Text.RegularExpressions;
  using System.Collections.Generic;
  using Ixmebex.Time;
  using Ixmebex.Helpers;
  using System.Windows.Threading;
  using Ixmebex.Colours;
  using Colour = System.Drawing.Color;
  using MediaColour = System.Windows.Media.Color;

  /// <summary>
  /// Interaction logic for QuickListControl.xaml
  /// </summary>
  public partial class QuickListControl : UserControl
  {
    private delegate void UpdateUIDelegate();
    private delegate void ListViewInvoker();

    public enum DisplayFormat
    {
      [Description("ASCII")]
      ASCII,

      [Description("Hex")]
      Hex
    }

    /// <summary>
    /// The Description texts are matched against the ComboBoxItem contents in the XAML by
    /// EnumSupport, so each must equal its item's Content exactly or the lookups in SourceMode and
    /// the selection handler fail.
    /// </summary>
    public enum SourceFormat
    {
      [Description("Raw")]
      Raw,

      [Description("Decoded")]
      Decoded,

      [Description("Observation")]
      Observation
    }

    /// <summary>
    /// Only used to stamp the default log file name; when null the name has no time part.
    /// </summary>
    public Ixmebex.Time.ITimeProvider TimeProvider { get; set; }
    public string TabName { get; set; }

    public SourceFormat SourceMode
    {
      get
      {
        return m_SourceMode;
      }

      // Selects the combo item whose Content maps back to value, then runs the selection handler
      // directly so m_SourceMode is re-read from the selection.
      set
      {
        m_SourceMode = value;

        int index = -1;
        for (int i = 0; i < m_SourceModeComboBox.Items.Count; i++)
        {
          string formatString = (m_SourceModeComboBox.Items[i] as ComboBoxItem).Content as string;
          SourceFormat item = (SourceFormat)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SourceFormat), formatString);

          if (item == value)
          {
            index = i;
            break;
          }
        }

        m_SourceModeComboBox.SelectedIndex = index;

        m_SourceModeComboBox_SelectionChanged(null, null);
      }
    }

    public bool HighLight
    {
      get
      {
        return (bool)m_HIGHLIGHTCheckBox.IsChecked;
      }

      set
      {
        m_HIGHLIGHTCheckBox.IsChecked = value;
      }
    }

    public string HighLightText
    {
      get
      {
        return m_HighLightTextBox.Text;
      }

      set
      {
        m_HighLightTextBox.Text = value;
      }
    }

    /// <summary>
    /// Lowering it takes effect only when the next item is inserted, because trimming happens only
    /// in the servicer's insert step; rows already shown stay until then.
    /// </summary>
    public int MaxListSize 
    {  
      get
      {
        return m_MaxListCount;
      }

      set
      {
        m_MaxListCount = value;
      }
    }


    #region Member
    private TimeDataQueue m_Queue;

    private Thread m_Thread;
    private int m_MaxListCount = 100;

    private bool m_Paused;
    /// <summary>
    /// Checked by the servicer each time Get returns; TerminateThead sets it and then wakes the
    /// queue.
    /// </summary>
    private bool m_bAbortThread;

    private SourceFormat m_SourceMode = SourceFormat.Decoded;

    private System.Windows.Media.SolidColorBrush m_TransmitBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 255, 128, 128));
    private System.Windows.Media.SolidColorBrush m_ReceiveBrush = new SolidColorBrush(System.Windows.Media.Colors.Lime);

    /// <summary>
    /// Null whenever logging is off; created in GetNewFileToWriteTo, released in CloseFile, and
    /// every access is held under m_FileLock.
    /// </summary>
    private TextWriter m_FileWriter;
    private LevelledReaderWriterLockSlim m_FileLock = new LevelledReaderWriterLockSlim(1.0, "m_FileLock");
    #endregion

    public QuickListControl()
    {
      InitializeComponent();

      this.m_Queue = new TimeDataQueue();
      // A new Thread is a foreground thread by default, so the process cannot exit while it waits
      // on the queue until TerminateThead is called.
      this.m_Thread = new Thread(new ThreadStart(this.ThreadQueueServicer));
      this.m_Thread.Start();

      GridViewColumn timestampcolumn = new GridViewColumn();
      timestampcolumn.Width = 120;
      timestampcolumn.DisplayMemberBinding = new Binding("TimeStamp");

      GridViewColumn datacolumn = new GridViewColumn();
      datacolumn.Width = 980;
      datacolumn.DisplayMemberBinding = new Binding("Data");

      AddColumn(timestampcolumn);
      AddColumn(datacolumn);

      this.m_SourceModeComboBox.SelectionChanged += new SelectionChangedEventHandler(m_SourceModeComboBox_SelectionChanged);
      this.m_SourceModeComboBox.DropDownOpened += new EventHandler(m_DataSourceComboBox_DropDownOpened);
      this.m_SourceModeComboBox.DropDownClosed += new EventHandler(m_DataSourceComboBox_DropDownClosed);

      m_StartPauseButton.Click += new RoutedEventHandler(m_StartPauseButton_Click);
      m_ClearButton.Click += new RoutedEventHandler(m_ClearButton_Click);

      m_ListView.SizeChanged += new SizeChangedEventHandler(m_ListView_SizeChanged);
      m_ListView.ContextMenuOpening += new ContextMenuEventHandler(m_ListView_ContextMenuOpening);

      this.PreFillWithBlank();
    }

    private void PreFillWithBlank()
    {
      this.m_ListView.Items.Clear();
    }

    private void m_DataSourceComboBox_DropDownOpened(object sender, EventArgs e)
    {
      this.m_SourceModeComboBox.Foreground = new SolidColorBrush(Colors.Black);
      this.m_SourceModeComboBox.Background = new SolidColorBrush(Colors.SteelBlue);
    }

    /// <summary>
    /// Takes the foreground from the highlight check box so the closed combo follows any scheme set
    /// by SettingDayTimeColorsChanged.
    /// </summary>
    private void m_DataSourceComboBox_DropDownClosed(object sender, EventArgs e)
    {
      m_SourceModeComboBox.Foreground = m_HIGHLIGHTCheckBox.Foreground;
      m_SourceModeComboBox.Background = new SolidColorBrush(Colors.Black);
    }

    /// <summary>
    /// Also called with null arguments from the SourceMode setter, so it reads only the combo's
    /// current selection.
    /// </summary>
    private void m_SourceModeComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      string formatString = (m_SourceModeComboBox.SelectedItem as ComboBoxItem).Content as string;

      m_SourceMode = (SourceFormat)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SourceFormat), formatString);
    }

    /// <summary>
    /// Pausing only stops AddItem from queueing; items already queued are still shown, and items
    /// offered while paused are dropped.
    /// </summary>
    void m_StartPauseButton_Click(object sender, RoutedEventArgs e)
    {
      m_Paused = !m_Paused;
      if (m_Paused)
      {
        m_StartPauseButton.Foreground = System.Windows.Media.Brushes.Green;
        m_StartPauseButton.Content = "Start";
      }
      else
      {
        m_StartPauseButton.Foreground = System.Windows.Media.Brushes.Red;
        m_StartPauseButton.Content = "Pause";
      }
    }

    void m_ClearButton_Click(object sender, RoutedEventArgs e)
    {
      if (m_ListView != null)
      { 
        this.PreFillWithBlank();
      }
    }

    /// <summary>
    /// Gives the last column the width the other columns leave. For example, a 1200-wide list with
    /// the 120-wide timestamp column gives 1200 - 120 - 30 = 1050; a negative result is clamped to
    /// 0.
    /// </summary>
    void m_ListView_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (e.WidthChanged && m_ListView != null && m_ListView.View != null)
      {
        GridView gridview = m_ListView.View as GridView;
        if (gridview.Columns.Count > 0)
        {
          double lastColumnWidth = 0;
          for (int i = 0; i < gridview.Columns.Count - 1; i++)
          {
            lastColumnWidth += gridview.Columns[i].ActualWidth;
          }

          double newWidth = m_ListView.ActualWidth - lastColumnWidth - 30;
          if (newWidth < 0)
          {
            newWidth = 0;
          }
          gridview.Columns[gridview.Columns.Count - 1].Width = newWidth;
        }
      }
    }

    /// <summary>
    /// The Copy entry is added on the first opening; on every opening it is enabled only when at
    /// least one row is selected.
    /// </summary>
    void m_ListView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
      if (m_ListView.ContextMenu != null && m_ListView.ContextMenu.Items.Count == 0)
      {   
        MenuItem mnuCopy = new MenuItem();
        mnuCopy.Header= "Copy";
        m_ListView.ContextMenu.Items.Insert(0, mnuCopy);   
        mnuCopy.Click += mnuCopy_Click;
      }
      if (m_ListView.ContextMenu != null && m_ListView.ContextMenu.Items.Count == 1)
      {
        (m_ListView.ContextMenu.Items[0] as MenuItem).IsEnabled = m_ListView.SelectedItems.Count > 0;
      }
    }

    /// <summary>
    /// SelectedItems holds the ListViewItem containers inserted by the servicer, so each row's
    /// TimeDataItem comes from its Content. Rows are joined as timestamp, three spaces, data and
    /// CRLF.
    /// </summary>
    void mnuCopy_Click(object sender, RoutedEventArgs e)
    {
      string text = string.Empty;

      System.Collections.IList items = m_ListView.SelectedItems;
      foreach (ListViewItem item in items)
      {
        TimeDataItem selectedItem = item.Content as TimeDataItem;

        text += string.Format("{0}   {1}\r\n", selectedItem.TimeStamp, selectedItem.Data);
      }

      Clipboard.SetText(text);
    }

    private void ResizeColumns()
    {
    }

    private void UpdateUI()
    {
      this.ResizeColumns();
    }

    /// <summary>
    /// Get blocks until an item arrives or AbortGet wakes it; the abort flag is tested after waking
    /// so a terminate request ends the loop even when Get returns null. Any exception is logged and
    /// the loop carries on.
    /// </summary>
    private void ThreadQueueServicer()
    {

      while (true)
      {
        try
        {
          TimeDataItem itemToUI = this.m_Queue.Get();

          if (this.m_bAbortThread)
          {
            break;
          }

          if (itemToUI != null)
          {
            // Invoke is synchronous, so the next item is taken only after this one is shown and
            // logged; all list, highlight and file-writer access stays on the UI thread.
            this.m_ListView.Dispatcher.Invoke(DispatcherPriority.Normal, new ListViewInvoker(() =>
            {
              ListViewItem item = new ListViewItem();
              item.BorderBrush = Brushes.DarkGray;
              item.BorderThickness = new Thickness(0.3f);
              item.Background = Brushes.Black;
              item.Foreground = Brushes.SteelBlue;

              if (itemToUI.Receive)
              {
                item.Foreground = m_ReceiveBrush;
              }
              else
              {
                item.Foreground = m_TransmitBrush;
              }

              item.Height = 21;

              // The pattern is compiled afresh for each item, so edits to the text box apply from
              // the next line received; earlier lines keep their colours.
              if (m_HIGHLIGHTCheckBox.IsChecked && m_HighLightTextBox.Text.Trim() != string.Empty)
              {
                try
                {
                  Regex highlightregex = new Regex(m_HighLightTextBox.Text);
                  m_HighLightTextBox.Background = Brushes.Black;
                  if (highlightregex.IsMatch(itemToUI.Data))
                  {
                    item.Foreground = System.Windows.Media.Brushes.Black;
                    item.Background = System.Windows.Media.Brushes.Yellow;
                  }
                }
                catch (Exception)
                {
                  // An invalid pattern turns the text box red and leaves the line unhighlighted;
                  // the next valid pattern turns it black again.
                  m_HighLightTextBox.Background = System.Windows.Media.Brushes.Red;
                }
              }

              item.Content = itemToUI;

              this.m_ListView.Items.Insert(0, item);

              this.AppendItemToFile(itemToUI);

              // Rows are inserted at the top, so the oldest is last. With MaxListSize 100, the
              // 101st insert removes exactly that one row.
              while (m_ListView.Items.Count > m_MaxListCount)
              {
                m_ListView.Items.RemoveAt(m_ListView.Items.Count - 1);
              }
            }));
          }
        }
        catch (Exception e)
        {
          WindowsEvent.Log(e);
        }
      }
    }

    private void AddColumn(GridViewColumn column)
    {
      if (m_ListView != null)
      {
        (m_ListView.View as GridView).Columns.Add(column);
      }
    }

    /// <summary>
    /// Also empties the pending queue, so items received before the call are not shown afterwards;
    /// Clear leaves the queue alone.
    /// </summary>
    public void Reset()
    {
      m_HIGHLIGHTCheckBox.IsChecked = false;
      m_HighLightTextBox.Text = string.Empty;
      m_HighLightTextBox.Foreground = System.Windows.Media.Brushes.SteelBlue;

      m_Paused = false;
      m_StartPauseButton.Foreground = System.Windows.Media.Brushes.Red;
      m_StartPauseButton.Content = "Pause";

      m_Queue.RemoveAll();
      m_ListView.Items.Clear();
    }

    public void Clear()
    {
      m_ListView.Items.Clear();
    }

    /// <summary>
    /// Callable from any thread; the item is queued for the servicer, not shown immediately.
    /// </summary>
    public void AddItem(TimeDataItem item)
    {
      if (!m_Paused)
      {
        this.m_Queue.Put(item);
      }
    }

    public void TerminateThead()
    {
      this.m_bAbortThread = true;
      this.m_Queue.AbortGet();
    }

    /// <summary>
    /// Copies each scheme colour channel by channel from System.Drawing form into a WPF colour.
    /// </summary>
    public void SettingDayTimeColorsChanged()
    {
      System.Windows.Media.Color fgcolor = System.Windows.Media.Color.FromArgb(ApplicationColours.Scheme.ForeColor.A, ApplicationColours.Scheme.ForeColor.R, ApplicationColours.Scheme.ForeColor.G, ApplicationColours.Scheme.ForeColor.B);
      System.Windows.Media.Color bkcolor = System.Windows.Media.Color.FromArgb(ApplicationColours.Scheme.MainBackColor.A, ApplicationColours.Scheme.MainBackColor.R, ApplicationColours.Scheme.MainBackColor.G, ApplicationColours.Scheme.MainBackColor.B);

      this.m_SourceModeComboBox.Foreground = new SolidColorBrush(fgcolor);
      this.m_SourceLabel.Foreground = new SolidColorBrush(fgcolor);

      this.m_HighLightTextBox.Foreground = new SolidColorBrush(fgcolor);
      this.m_HIGHLIGHTCheckBox.Foreground = new SolidColorBrush(fgcolor);
      this.m_LOGToFileCheckBox.Foreground = new SolidColorBrush(fgcolor);

      this.m_ListView.Foreground = new SolidColorBrush(fgcolor);
      this.m_ListView.Background = new SolidColorBrush(bkcolor);
    }

    #region File Operations
    private void m_LOGToFileCheckBox_CheckChangedEvent(object sender, bool bNewState)
    {
      if (m_LOGToFileCheckBox.IsChecked)
      {
        GetNewFileToWriteTo();
      }
      else
      {
        CloseFile();
      }
    }

    /// <summary>
    /// Builds the shared documents folder on the system drive from the OS major and minor version;
    /// any other version yields an empty string.
    /// </summary>
    private string GetPublicFolderPath()
    {
      string PublicFolderPath = "";

      OperatingSystem os = Environment.OSVersion;
      string drives = Environment.SystemDirectory.Substring(0, Environment.SystemDirectory.IndexOf('\\'));
      if ((os.Version.Major == 6) && (os.Version.Minor == 2))
      {
        PublicFolderPath = drives + "\\Users\\Public\\Documents";
      }
      else if ((os.Version.Major == 6) && (os.Version.Minor == 1))
      {
        PublicFolderPath = drives + "\\Users\\Public\\Documents";
      }
      else if ((os.Version.Major == 6) && (os.Version.Minor == 0))
      {
        PublicFolderPath = drives + "\\Users\\Public\\Documents";
      }
      else if ((os.Version.Major == 5) && (os.Version.Minor >= 1))
      {
        PublicFolderPath = drives + "\\Documents and Settings\\All Users\\Documents";
      }
      else
      {
        PublicFolderPath = "";
      }

      return PublicFolderPath;
    }

    /// <summary>
    /// Any open file is closed first, so switching files never leaves two writers open. Every path
    /// that does not end with an open writer unchecks the log check box.
    /// </summary>
    private void GetNewFileToWriteTo()
    {
      this.CloseFile();

      string directory = this.GetPublicFolderPath() + "\\Ixmebex\\UserCommsLogs\\";
      if (!System.IO.Directory.Exists(directory))
      {
        System.IO.Directory.CreateDirectory(directory);
      }


      System.Collections.Generic.List<string> extensions = new List<string> { "txt" };

      // For example, TabName "Link 1" with no TimeProvider gives the default name
      // CommsLog_Link1_.txt.
      string tabname = string.IsNullOrEmpty(this.TabName) ? "" : this.TabName.Replace(" ", "") + "_";
      string timestamp = this.TimeProvider == null ? "" : this.TimeProvider.GetApproximateCommonTime().ToString("yyyy_MM_dd_HH_mm_ss");

      FileBrowseSaveForm frm = new FileBrowseSaveForm();
      frm.InitialPath = directory;
      frm.ExtensionsOfInterest = extensions;
      frm.SelectedFileName = "CommsLog_" + tabname + timestamp + ".txt";

      bool bOpenFile = true;
      if (frm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
      {
        string filename = frm.SelectedPath + frm.SelectedFileName;

        if (System.IO.File.Exists(filename))
        {
          var result = MessageForm.ShowDialog("File already exists. Overwrite?", System.Windows.Forms.MessageBoxButtons.YesNo);
          if (result == System.Windows.Forms.DialogResult.No)
          {
            bOpenFile = false;
          }
        }

        if (bOpenFile)
        {

          // The writer is swapped under the lock so AppendItemToFile never sees a half-made
          // writer.
          using (this.m_FileLock.EnterWrite(33000))
          {
            try
            {
              m_FileWriter = new StreamWriter(filename);
            }
            catch (Exception)
            {
              m_FileWriter = null;
            }
          }

          if (m_FileWriter == null)
          {
            MessageForm.ShowDialog("Could not create file: " + filename, System.Windows.Forms.MessageBoxButtons.OK);   
            bOpenFile = false;
          }
        }
      }
      else
      {
        bOpenFile = false;
      }

      try
      {
        frm.Dispose();
      }
      catch
      {
      }

      if (!bOpenFile)
      {
        m_LOGToFileCheckBox.IsChecked = false;
      }
    }

    /// <summary>
    /// Runs on the UI thread from the servicer's Invoke. Each line is flushed at once so the file
    /// stays current.
    /// </summary>
    private void AppendItemToFile(TimeDataItem item)
    {
      if (m_LOGToFileCheckBox.IsChecked && m_FileWriter != null)
      {
        string line = string.Format("{0}  {1}", item.TimeStamp, item.Data);
        using (this.m_FileLock.EnterWrite(33000))
        {
          this.m_FileWriter.WriteLine(line);
          this.m_FileWriter.Flush();
        }
      }
    }

    /// <summary>
    /// The finally clears the writer even if taking the lock or closing throws, so later appends
    /// skip writing.
    /// </summary>
    private void CloseFile()
    {
      try
      {
        using (this.m_FileLock.EnterWrite(33000))
        {
          if (m_FileWriter != null)
          {
            m_FileWriter.Close();
            m_FileWriter = null;
          }
        }
      }
      finally
      {
        m_FileWriter = null;
      }
    }

    #endregion
  }

  /// <summary>
  /// Blocking FIFO of TimeDataItems between producers and one consumer. m_NotEmptyEvent wakes a
  /// waiting Get, and m_NotFullEvent wakes a Put blocked on a full bounded queue. A size of -1
  /// means unbounded.
  /// </summary>
  public class TimeDataQueue
  {
    private int m_nQueueSize;
    private bool m_bAbortPut;
    private AutoResetEvent m_NotEmptyEvent;
    private AutoResetEvent m_NotFullEvent;
    /// <summary>
    /// Only the default constructor creates this list, so on a sized queue AddParent does nothing
    /// and GetParents returns null.
    /// </summary>
    private List<string> m_Parents;
    private Queue m_Queue;

    private LevelledReaderWriterLockSlim m_TimeDataQueueLock = new LevelledReaderWriterLockSlim(2.0, "TimeDataQueueLock");

    public TimeDataQueue()
    {
      this.m_Queue = new Queue(); 
      this.m_nQueueSize = -1;
      this.m_NotEmptyEvent = new AutoResetEvent(false);
      this.m_NotFullEvent = new AutoResetEvent(false);
      this.m_bAbortPut = false;
      this.m_Parents = new List<string>();
    }

    /// <summary>
    /// A size of 0 is raised to 1; a negative size leaves the queue unbounded, because IsFull and
    /// Put test only for positive sizes.
    /// </summary>
    public TimeDataQueue(int nQueueSize)
    {
      this.m_Queue = Queue.Synchronized(new Queue()); 
      this.m_nQueueSize = nQueueSize;
      if (this.m_nQueueSize == 0)
      {
        this.m_nQueueSize = 1;
      }
      this.m_NotEmptyEvent = new AutoResetEvent(false);
      this.m_NotFullEvent = new AutoResetEvent(false);
      this.m_bAbortPut = false;
    }

    public void RemoveAll()
    {
      using (this.m_TimeDataQueueLock.EnterWrite(33000))
      {
        this.m_Queue.Clear();
      }
    }

    public int GetSize()
    {
      return this.m_Queue.Count;
    }

    public int GetMaxSize()
    {
      return this.m_nQueueSize;
    }

    public bool IsEmpty()
    {
      bool flag = false;
      if (this.m_Queue.Count == 0)
      {
        flag = true;
      }
      return flag;
    }

    public bool IsFull()
    {
      if (this.m_nQueueSize < 0)
      {
        return false;
      }
      if (this.m_Queue.Count == this.m_nQueueSize)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Wakes a Get blocked on an empty queue, which then returns null.
    /// </summary>
    public void AbortGet()
    {
      this.m_NotEmptyEvent.Set();
    }

    public void AbortPut()
    {
      this.m_bAbortPut = true;
      this.m_NotFullEvent.Set();
    }

    public void SetMaxSize(int nNewQueueSize)
    {
      this.m_nQueueSize = nNewQueueSize;
    }

    /// <summary>
    /// Blocks only when a bounded queue is full, until a Get frees a slot. NotEmpty is signalled
    /// only on the change from empty to one item, since Get waits only when it finds the queue
    /// empty.
    /// </summary>
    public void Put(TimeDataItem item)
    {
      if ((this.m_nQueueSize > 0) && (this.m_Queue.Count == this.m_nQueueSize))
      {
        this.m_NotFullEvent.WaitOne();
      }

      using (this.m_TimeDataQueueLock.EnterWrite(33000))
      {
        int count = this.m_Queue.Count;

        if (this.m_bAbortPut)
        {
          this.m_NotFullEvent.Reset();
          this.m_bAbortPut = false;
          return;
        }

        if (this.m_nQueueSize > 0)
        {
          this.m_NotFullEvent.Reset();

        }
        this.m_Queue.Enqueue(item);
        if (count == 0)
        {
          this.m_NotEmptyEvent.Set();
        }
      }
    }

    /// <summary>
    /// When the queue already holds items no wait happens and the head item is dequeued under the
    /// lock. A null result means nothing was dequeued.
    /// </summary>
    public TimeDataItem Get(int nTimeout)
    {
      TimeDataItem time = null;
      bool flag = false;
      if (this.m_Queue.Count == 0)
      {
        flag = this.m_NotEmptyEvent.WaitOne(nTimeout, true);
      }
      if (flag || this.m_Queue.Count != 0)
      {
        using (this.m_TimeDataQueueLock.EnterWrite(33000))
        {
          if (this.m_Queue.Count != 0)
          {
            this.m_NotEmptyEvent.Reset();
          }
          if (this.m_Queue.Count > 0)
          {
            time = (TimeDataItem)this.m_Queue.Dequeue();
          }
          if (this.m_nQueueSize > 0)
          {
            this.m_NotFullEvent.Set();
          }
        }
      }
      return time;
    }

    /// <summary>
    /// Waits only when the queue is empty; a wake with nothing queued returns null. Each dequeue
    /// signals NotFull on bounded queues, letting one blocked Put continue.
    /// </summary>
    public TimeDataItem Get()
    {
      TimeDataItem time = null;
      if (this.m_Queue.Count == 0)
      {
        this.m_NotEmptyEvent.WaitOne();
      }
      using (this.m_TimeDataQueueLock.EnterWrite(33000))
      {
        if (this.m_Queue.Count != 0)
        {
          this.m_NotEmptyEvent.Reset();
        }
        if (this.m_Queue.Count > 0)
        {
          time = (TimeDataItem)this.m_Queue.Dequeue();
        }
        if (this.m_nQueueSize > 0)
        {
          this.m_NotFullEvent.Set();
        }
      }
      return time;
    }

    public void AddParent(string sParentName)
    {
      if (this.m_Parents != null)
      {
        this.m_Parents.Add(sParentName);
      }
    }

    public List<string> GetParents()
    {
      return this.m_Parents;
    }
  }

  public class TimeDataItem
  {
    /// <summary>
    /// Long time string plus milliseconds padded to three digits, so 7 ms shows as .007.
    /// </summary>
    public string TimeStamp
    {
      get
      {
        return string.Format("{0}", (m_TimeStamp.ToLongTimeString() + "." + m_TimeStamp.Millisecond.ToString("D3")));
      }
    }

    public bool Receive
    {
      get
      {
        return m_bReceive;
      }
    }

    public string Data
    {
      get
      {
        return (this.m_TextOutputMode == eTextOutputType.Ascii) ? this.m_Data : this.m_DataHex;
      }

      set
      {
        m_Data = value;
      }
    }

    public enum eTextOutputType
    {
      Ascii, 
      Hex
    }

    /// <summary>
    /// Switching to Hex builds the hex text once, using two lowercase hex digits for each character
    /// code below 256, so "AB" becomes 4142; later switches reuse it.
    /// </summary>
    public eTextOutputType TextOutputMode
    {
      get
      {
        return m_TextOutputMode;
      }

      set
      {
        m_TextOutputMode = value;
        if (m_TextOutputMode == eTextOutputType.Hex)
        {
          if (m_DataHex == null)
          {
            string data = m_Data;
            for (int i = 0; i < data.Length; i++)
            {
              int d = (int)data[i];
              UInt32 uiVal = System.Convert.ToUInt32(d.ToString());
              m_DataHex += string.Format("{0:x2}", uiVal);
            }
          }
        }
      }
    }

    private CommonTime m_TimeStamp = CommonTime.MinValue;
    private string m_Data;
    private string m_DataHex;
    private bool m_bReceive;
    private eTextOutputType m_TextOutputMode;

    public TimeDataItem(CommonTime timestamp, string data, bool bReceive)
    {
      this.m_TimeStamp = timestamp;
      this.m_Data = data;
      this.m_bReceive = bReceive;
    }
  }
}
