/*
 * Loads usage-counter data for one software version and shows it in three tree views, one per
 * counter file: since install, since last startup and last hour. The shared state is the log
 * folder path m_sLogPath, which is set at load from the machine-wide application data folder, from
 * a folder picker, or from a CEF archive extracted to a temp folder. Every source then runs
 * RefreshLog, which clears state and reads the install history and the per-version subfolders.
 * RefreshForm then picks a version and calls m_RefreshButton_Click, which deserializes the three
 * XML counter files and applies the text and event-ID filters. Tree selection handlers fill the
 * date panels under each tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;
using Microsoft.Win32;
using Ixmebex.UIControls;
using Ixmebex.UsageCounters;
using Ixmebex.Helpers;
using Ixmebex.WpfControls;
using System.Windows;
using System.Windows.Documents;

namespace UsageCounterViewer
{
    /// <summary>
    /// Interaction logic for UsageCounterWindow.xaml
    /// </summary>
    public partial class UsageCounterWindow : global::Ixmebex.UIControls.BaseWindow
    {
        /// <summary>
        /// The three read callbacks share this one instance. Building an XmlSerializer for a type
        /// is costly, so it is made once and reused for every file read.
        /// </summary>
        static XmlSerializer s_XmlSerializer = new XmlSerializer(typeof(UsageCounters));

        /// <summary>
        /// Holds the rows parsed from the installation history file. InstallationHistoryReader
        /// refills it, and the history dialog is given this same list.
        /// </summary>
        readonly List<SoftwareInstallAction> m_SoftwareHistory = new List<SoftwareInstallAction>();
        /// <summary>
        /// Each of the three sets is replaced with an empty UsageCounters at the start of every
        /// refresh. A set is overwritten only when its file deserializes, so a missing or
        /// unreadable file shows as an empty tree.
        /// </summary>
        UsageCounters m_UsageCountersSinceInstall;
        UsageCounters m_UsageCountersSinceLastStartup;
        UsageCounters m_UsageCountersSinceLastHour;
        /// <summary>
        /// Maps the display version, which is the folder name with underscores turned to spaces, to
        /// that folder's path ending in a backslash. For example, subfolder 2_1_0 gives key "2 1
        /// 0".
        /// </summary>
        readonly Dictionary<string, string> m_VersionToPath = new Dictionary<string, string>();
        /// <summary>
        /// Key into m_VersionToPath. Empty means nothing is chosen yet, and RefreshForm then picks
        /// the first sorted version.
        /// </summary>
        string m_SelectedVersion = string.Empty;
        /// <summary>
        /// Root of the logs being viewed. Every assignment ends it with a backslash because file
        /// and folder names are appended to it by plain concatenation.
        /// </summary>
        string m_sLogPath = string.Empty;
        /// <summary>
        /// Relative path searched for in archive entry names. It finds the log files inside a CEF
        /// archive and is used to cut the extracted path back to the logs root.
        /// </summary>
        readonly string m_LogDataPath = @"Ixmebex\Common\Logs";

        /// <summary>
        /// Wires the tree selection events and resets the three date panels to their empty caption.
        /// The apply button stays off until a filter edit enables it, and Clear starts the buttons
        /// and the version list disabled. Reading data waits for OnLoaded.
        /// </summary>
        public UsageCounterWindow()
        {
            InitializeComponent();
            // Runs before the try block, ahead of the first WindowsEvent.Log call that any catch
            // here could make.
            WindowsEvent.Initialise("UsageCounterViewer");
            try
            {
                HideMinimizeButton = true;
                this.m_TreeViewSinceFirstInstall.SelectedItemChangedEvent +=
                    new Ixmebex.WpfControls.WpfUsageCounterTreeView.SelectedItemChangedDelegate(this.m_TreeViewSinceFirstInstall_SelectedItemChangedEvent);
                this.m_TreeViewSinceLastStartup.SelectedItemChangedEvent +=
                    new Ixmebex.WpfControls.WpfUsageCounterTreeView.SelectedItemChangedDelegate(this.m_TreeViewSinceLastStartup_SelectedItemChangedEvent);
                this.m_TreeViewLastHour.SelectedItemChangedEvent +=
                    new Ixmebex.WpfControls.WpfUsageCounterTreeView.SelectedItemChangedDelegate(this.m_TreeViewLastHour_SelectedItemChangedEvent);
                m_DatesLastHour.FirstCounterOccurrence.Text = "";
                m_DatesLastHour.LastCounterOccurrence.Text = "";
                m_DatesLastHour.CounterTimeRange.Text = "Selected Counter Time Range";
                m_DatesSinceLastStartup.FirstCounterOccurrence.Text = "";
                m_DatesSinceLastStartup.LastCounterOccurrence.Text = "";
                m_DatesSinceLastStartup.CounterTimeRange.Text = "Selected Counter Time Range";
                m_DatesSinceFirstInstall.FirstCounterOccurrence.Text = "";
                m_DatesSinceFirstInstall.LastCounterOccurrence.Text = "";
                m_DatesSinceFirstInstall.CounterTimeRange.Text = "Selected Counter Time Range";
                this.m_ApplyFilterButton.IsEnabled = false;
                ColorScheme = ColorSchemes.Orange;
                Clear();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Fills the last-hour date panel from the selected counter, and a null selection resets
        /// the panel to blank times. The span is shown in the largest unit that reaches at least
        /// one. For example, 90 seconds gives TotalMinutes 1.5 and so "[1.5 mins]", 5400 seconds
        /// gives "[1.5 hours]", and 20 seconds falls through to "[20.0 secs]".
        /// </summary>
        private void m_TreeViewLastHour_SelectedItemChangedEvent(DateTimeFromTo selectedCounter)
        {
            try
            {
                if (selectedCounter == null)
                {
                    m_DatesLastHour.FirstCounterOccurrence.Text = "";
                    m_DatesLastHour.LastCounterOccurrence.Text = "";
                    m_DatesLastHour.CounterTimeRange.Text = "Selected Counter Time Range";
                    return;
                }
                m_DatesLastHour.FirstCounterOccurrence.Text = selectedCounter.FirstTime.ToString("yyyy/MM/dd HH:mm:ss");
                m_DatesLastHour.LastCounterOccurrence.Text = selectedCounter.LastTime.ToString("yyyy/MM/dd HH:mm:ss");
                TimeSpan timespan = selectedCounter.LastTime - selectedCounter.FirstTime;
                if (timespan.TotalHours >= 1)
                {
                    m_DatesLastHour.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalHours.ToString("F1") + " hours]";
                }
                else if (timespan.TotalMinutes >= 1)
                {
                    m_DatesLastHour.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalMinutes.ToString("F1") + " mins]";
                }
                else
                {
                    m_DatesLastHour.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalSeconds.ToString("F1") + " secs]";
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Same logic as the last-hour handler, applied to the since-last-startup panel. The checks
        /// go from hours down, so the first unit reaching 1 wins, and a span under a minute,
        /// including zero, is shown in seconds.
        /// </summary>
        private void m_TreeViewSinceLastStartup_SelectedItemChangedEvent(DateTimeFromTo selectedCounter)
        {
            try
            {
                if (selectedCounter == null)
                {
                    m_DatesSinceLastStartup.FirstCounterOccurrence.Text = "";
                    m_DatesSinceLastStartup.LastCounterOccurrence.Text = "";
                    m_DatesSinceLastStartup.CounterTimeRange.Text = "Selected Counter Time Range";
                    return;
                }
                m_DatesSinceLastStartup.FirstCounterOccurrence.Text = selectedCounter.FirstTime.ToString("yyyy/MM/dd HH:mm:ss");
                m_DatesSinceLastStartup.LastCounterOccurrence.Text = selectedCounter.LastTime.ToString("yyyy/MM/dd HH:mm:ss");
                TimeSpan timespan = selectedCounter.LastTime - selectedCounter.FirstTime;
                if (timespan.TotalHours >= 1)
                {
                    m_DatesSinceLastStartup.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalHours.ToString("F1") + " hours]";
                }
                else if (timespan.TotalMinutes >= 1)
                {
                    m_DatesSinceLastStartup.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalMinutes.ToString("F1") + " mins]";
                }
                else
                {
                    m_DatesSinceLastStartup.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalSeconds.ToString("F1") + " secs]";
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Same logic for the since-install panel. Like the other two, it catches and logs its own
        /// exceptions, so a failure while formatting a selection stays inside the handler.
        /// </summary>
        private void m_TreeViewSinceFirstInstall_SelectedItemChangedEvent(DateTimeFromTo selectedCounter)
        {
            try
            {
                if (selectedCounter == null)
                {
                    m_DatesSinceFirstInstall.FirstCounterOccurrence.Text = "";
                    m_DatesSinceFirstInstall.LastCounterOccurrence.Text = "";
                    m_DatesSinceFirstInstall.CounterTimeRange.Text = "Selected Counter Time Range";
                    return;
                }
                m_DatesSinceFirstInstall.FirstCounterOccurrence.Text = selectedCounter.FirstTime.ToString("yyyy/MM/dd HH:mm:ss");
                m_DatesSinceFirstInstall.LastCounterOccurrence.Text = selectedCounter.LastTime.ToString("yyyy/MM/dd HH:mm:ss");
                TimeSpan timespan = selectedCounter.LastTime - selectedCounter.FirstTime;
                if (timespan.TotalHours >= 1)
                {
                    m_DatesSinceFirstInstall.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalHours.ToString("F1") + " hours]";
                }
                else if (timespan.TotalMinutes >= 1)
                {
                    m_DatesSinceFirstInstall.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalMinutes.ToString("F1") + " mins]";
                }
                else
                {
                    m_DatesSinceFirstInstall.CounterTimeRange.Text = "Selected Counter Time Range [" + timespan.TotalSeconds.ToString("F1") + " secs]";
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Runs once the window is loaded. It points m_sLogPath at the logs folder under the
        /// machine-wide application data folder, reads it, binds the three trees and runs a refresh
        /// so the filters and date panels are applied. base.OnLoaded runs last and is skipped if
        /// anything before it throws.
        /// </summary>
        protected override void OnLoaded()
        {
            try
            {
                m_sLogPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData);
                m_sLogPath += "\\Ixmebex\\Common\\Logs\\";
                RefreshLog();
                m_TreeViewSinceFirstInstall.UsageCounters = m_UsageCountersSinceInstall;
                m_TreeViewSinceLastStartup.UsageCounters = m_UsageCountersSinceLastStartup;
                m_TreeViewLastHour.UsageCounters = m_UsageCountersSinceLastHour;
                m_RefreshButton_Click(null, null);
                base.OnLoaded();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Common entry for every data source. It clears all state, then needs both the
        /// installation history file and the UsageCounters subfolder under m_sLogPath. Each missing
        /// part gets its own message dialog. RefreshForm runs only if both were found, so a folder
        /// with just one of them leaves the form cleared with the version list disabled.
        /// </summary>
        private void RefreshLog()
        {
            try
            {
                Clear();
                if (Directory.Exists(m_sLogPath))
                {
                    bool bGood = true;
                    if (false == ReadInstallationHistory(m_sLogPath))
                    {
                        WpfMessage.ShowDialog("\"Installations.txt\" file was not found in directory:\r\n\r\n" +
                            "     " + m_sLogPath + "\r\n\r\n",
                            WpfMessageBoxStyle.OK_ONLY, Window.GetWindow(this), true);
                        bGood = false;
                    }
                    // m_sLogPath ends in a backslash, so this names the UsageCounters folder
                    // directly beneath it.
                    if (false == ReadUsageCounterPaths(m_sLogPath + "UsageCounters"))
                    {
                        WpfMessage.ShowDialog("<UsageCounters> directory was not found under the selected path:\r\n\r\n" +
                            "     " + m_sLogPath + "\r\n\r\n",
                             WpfMessageBoxStyle.OK_ONLY, Window.GetWindow(this), true);
                        bGood = false;
                    }
                    if (bGood)
                    {
                        RefreshForm();
                    }
                }
                else
                {
                    WpfMessage.ShowDialog("Directory was not found :\r\n\r\n" +
                                                     "     " + m_sLogPath + "\r\n\r\n",
                                                             WpfMessageBoxStyle.OK_ONLY,
                                                             Window.GetWindow(this), true);
                    return;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Enables the history button when rows exist. If any version folders were found, it sorts
        /// the versions with VersionComparer, keeps the current choice if still present, else falls
        /// back to the first sorted entry, then selects it in the combo box and reloads its
        /// counters. With no versions, the combo box is cleared and disabled.
        /// </summary>
        private void RefreshForm()
        {
            try
            {
                m_ViewHistoryButton.IsEnabled = m_SoftwareHistory.Count > 0;
                if (m_VersionToPath.Count > 0)
                {
                    m_VersionsComboBox.IsEnabled = true;
                    var versions = new List<string>(m_VersionToPath.Keys.ToArray());
                    versions.Sort(new VersionComparer());
                    // A null m_SelectedVersion, which comes from a non-string combo selection,
                    // also fails the Contains test and falls back to versions[0].
                    if (m_SelectedVersion == string.Empty || false == versions.Contains(m_SelectedVersion))
                    {
                        // select the top one if no selection made, else current selection remains
                        m_SelectedVersion = versions[0];
                    }
                    m_VersionsComboBox.SelectedItem = m_SelectedVersion;
                    m_RefreshButton_Click(null, null);
                    m_RefreshButton.IsEnabled = true;
                }
                else
                {
                    m_VersionsComboBox.IsEnabled = false;
                    m_VersionsComboBox.Clear();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Resets everything tied to the current log folder: history rows, version map and
        /// selection, plus the buttons and combo box that depend on them. Trees and date panels
        /// keep their content until the next refresh rebinds them.
        /// </summary>
        private void Clear()
        {
            try
            {
                m_SoftwareHistory.Clear();
                m_VersionToPath.Clear();
                m_ViewHistoryButton.IsEnabled = false;
                m_VersionsComboBox.Clear();
                m_VersionsComboBox.IsEnabled = false;
                m_SelectedVersion = string.Empty;
                m_RefreshButton.IsEnabled = false;
                Title = "Usage Counter Viewer";
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Returns true only when the history file exists directly under the given folder and the
        /// read completes without throwing. InstallationHistoryReader, passed as the callback,
        /// parses the text into m_SoftwareHistory. The folder argument must end with a separator,
        /// since the file name is appended directly.
        /// </summary>
        private bool ReadInstallationHistory(string sRootLogsDirectory)
        {
            bool result = false;
            try
            {
                if (File.Exists(sRootLogsDirectory + "Installations.txt"))
                {
                    var saveCoord = new SafeFile(sRootLogsDirectory + "Installations.txt", SafeFile.DataType.Text);
                    saveCoord.Read(InstallationHistoryReader, false);
                    result = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// Treats each immediate subfolder of the UsageCounters folder as one version. Returns
        /// false when the folder is missing or has no subfolders, leaving m_VersionToPath as it
        /// was; otherwise the map is rebuilt. Two folder names that differ only by '_' versus ' '
        /// give the same key. Add then throws, which is logged, leaves the map partly filled and
        /// returns false.
        /// </summary>
        private bool ReadUsageCounterPaths(string sRootUsageCountersDirectory)
        {
            bool result = false;
            try
            {
                if (Directory.Exists(sRootUsageCountersDirectory))
                {
                    string[] directories = Directory.GetDirectories(sRootUsageCountersDirectory, "*", SearchOption.TopDirectoryOnly);
                    if (null != directories && 0 != directories.Length)
                    {
                        m_VersionToPath.Clear();
                        foreach (string dir in directories)
                        {
                            string sVersion = Path.GetFileName(dir);
                            sVersion = sVersion.Replace('_', ' ');
                            m_VersionToPath.Add(sVersion, dir + "\\");
                        }
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// Parses the history text line by line and skips blank lines. A line is kept only if it
        /// splits into exactly four comma-separated fields and the first parses as a date. Dates
        /// are read with en-GB rules, so numeric dates are taken day first, and AssumeUniversal
        /// treats a time with no zone as UTC. The other three fields go to SoftwareInstallAction
        /// unchanged. Any line failing a check is dropped silently, and the method still returns
        /// true.
        /// </summary>
        private bool InstallationHistoryReader(string sInstallationFileText)
        {
            bool result = true;
            try
            {
                var stringReader = new StringReader(sInstallationFileText);
                string readLine;
                // Cleared here as well as in Clear, so a second read of the file replaces the rows
                // instead of appending to them.
                m_SoftwareHistory.Clear();
                while (null != (readLine = stringReader.ReadLine()))
                {
                    if (!string.IsNullOrWhiteSpace(readLine))
                    {
                        string[] tokens = readLine.Split(',');
                        if (4 == tokens.Length)
                        {
                            DateTime dateTime;
                            var enUs = new System.Globalization.CultureInfo("en-GB");
                            if (DateTime.TryParse(tokens[0], enUs, System.Globalization.DateTimeStyles.AssumeUniversal, out dateTime))
                            {
                                m_SoftwareHistory.Add(new SoftwareInstallAction(dateTime, tokens[1], tokens[2], tokens[3]));
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// Opens the history dialog modally over this window and hands it m_SoftwareHistory for
        /// display.
        /// </summary>
        private void m_ViewHistory_Click(object sender, EventArgs e)
        {
            try
            {
                var window = new InstallationHistoryWindow { Owner = this, SoftwareHistory = m_SoftwareHistory };
                window.ShowDialog();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #region InfoFileReader Methods and Callbacks
        /// <summary>
        /// Deserializes one counter file's text into the since-install set. Returns false if the
        /// XML fails to deserialize or yields null. In that case m_UsageCountersSinceInstall stays
        /// the empty set made at the start of the refresh. The inner catch covers parsing, so the
        /// failure is logged and reported through the return value.
        /// </summary>
        private bool DataReadCallbackForCountersSinceInstall(string str)
        {
            bool result = true;
            try
            {
                UsageCounters usageCounters = null;
                try
                {
                    using (var stringReader = new StringReader(str))
                    {
                        usageCounters = s_XmlSerializer.Deserialize(stringReader) as UsageCounters;
                        stringReader.Close();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                    result = false;
                }
                if (result && null != usageCounters)
                {
                    m_UsageCountersSinceInstall = usageCounters;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// Same as the since-install callback but stores into m_UsageCountersSinceLastStartup. The
        /// three callbacks differ only in the field they set.
        /// </summary>
        private bool DataReadCallbackForCountersSinceLastStartup(string str)
        {
            bool result = true;
            try
            {
                UsageCounters usageCounters = null;
                try
                {
                    using (var stringReader = new StringReader(str))
                    {
                        usageCounters = s_XmlSerializer.Deserialize(stringReader) as UsageCounters;
                        stringReader.Close();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                    result = false;
                }
                if (result && null != usageCounters)
                {
                    m_UsageCountersSinceLastStartup = usageCounters;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }
        /// <summary>
        /// Same pattern for the last-hour file, storing into m_UsageCountersSinceLastHour.
        /// </summary>
        private bool DataReadCallbackForCountersSinceLastHour(string str)
        {
            bool result = true;
            try
            {
                UsageCounters usageCounters = null;
                try
                {
                    using (var stringReader = new StringReader(str))
                    {
                        usageCounters = s_XmlSerializer.Deserialize(stringReader) as UsageCounters;
                        stringReader.Close();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                    result = false;
                }
                if (result && null != usageCounters)
                {
                    m_UsageCountersSinceLastHour = usageCounters;
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return result;
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Supplies the combo box items on demand: the version keys sorted with VersionComparer,
        /// boxed as objects. If the sort throws, the error is logged and the unsorted keys are
        /// returned, so the list still fills.
        /// </summary>
        private List<object> m_VersionsComboBox_ContentEnumerationEvent(object sender)
        {
            var versions = new List<string>(m_VersionToPath.Keys.ToArray());
            try
            {
                versions.Sort(new VersionComparer());
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return new List<object>(versions);
        }
        /// <summary>
        /// Stores the user's choice and reruns RefreshForm, which reloads that version's counters.
        /// A non-string item becomes null here, and RefreshForm then replaces it with the first
        /// sorted version.
        /// </summary>
        private void m_VersionsComboBox_SelectionChangeEvent(object sender, object newValue)
        {
            try
            {
                m_SelectedVersion = m_VersionsComboBox.SelectedItem as string;
                RefreshForm();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Reloads all three counter files for m_SelectedVersion and redraws the trees and date
        /// panels with the current filters. OnLoaded, RefreshForm, the filter check boxes and the
        /// apply button all use this single reload path, each passing null for sender and args.
        /// </summary>
        private void m_RefreshButton_Click(object sender, EventArgs e)
        {
            // The wait cursor covers the whole reload and is put back on both the early-return
            // path and the normal path.
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                // Reset first so that a version without one of the files shows an empty tree
                // instead of the previous version's data.
                m_UsageCountersSinceInstall = new UsageCounters();
                m_UsageCountersSinceLastStartup = new UsageCounters();
                m_UsageCountersSinceLastHour = new UsageCounters();
                // An unknown or empty selection leaves nothing to read, so the cursor is restored
                // and the method stops. The trees keep whatever was bound before.
                if (!m_VersionToPath.ContainsKey(m_SelectedVersion))
                {
                    Mouse.OverrideCursor = Cursors.Arrow;
                    return;
                }
                string versionPath = m_VersionToPath[m_SelectedVersion];
                string filenameSinceInstall = versionPath + "CountersSinceInstall.xml";
                string filenameSinceLastStartup = versionPath + "CountersSinceLastStartup.xml";
                string filenameLastHour = versionPath + "CountersSinceLastHour.xml";
                // Each file is read only if present, and a missing file keeps its empty set. Read
                // order does not matter because each callback writes its own field.
                var safeFileSinceLastHour = new SafeFile(filenameLastHour, SafeFile.DataType.Text | SafeFile.DataType.AsciiText);
                if (safeFileSinceLastHour.Exists())
                {
                    safeFileSinceLastHour.Read(DataReadCallbackForCountersSinceLastHour, true);
                }
                var safeFileSinceLastStartup = new SafeFile(filenameSinceLastStartup, SafeFile.DataType.Text | SafeFile.DataType.AsciiText);
                if (safeFileSinceLastStartup.Exists())
                {
                    safeFileSinceLastStartup.Read(DataReadCallbackForCountersSinceLastStartup, true);
                }
                var safeFileSinceInstall = new SafeFile(filenameSinceInstall, SafeFile.DataType.Text | SafeFile.DataType.AsciiText);
                if (safeFileSinceInstall.Exists())
                {
                    safeFileSinceInstall.Read(DataReadCallbackForCountersSinceInstall, true);
                }
                // Rebind after reading: the callbacks replace the objects, while the trees still
                // hold the empty ones set above.
                m_TreeViewSinceFirstInstall.UsageCounters = m_UsageCountersSinceInstall;
                m_TreeViewSinceLastStartup.UsageCounters = m_UsageCountersSinceLastStartup;
                m_TreeViewLastHour.UsageCounters = m_UsageCountersSinceLastHour;
                // apply filter
                int eventId = -2;
                // eventId stays -2 unless the event-ID filter is ticked and the box holds a valid
                // number. The double is cast by truncation toward zero, so 12.7 becomes 12.
                if (m_EventIDCheckBox.IsChecked &&
                    m_EventIDNumericBox.Valid &&
                    !double.IsNaN(m_EventIDNumericBox.Value))
                {
                    eventId = (int)m_EventIDNumericBox.Value;
                }
                // Each tree gets the same text flag, text, event flag and ID, so the three tabs
                // show matching filtered views.
                m_TreeViewSinceFirstInstall.Refresh(m_FilterCheckBox.IsChecked, m_FilterTextBox.Text, m_EventIDCheckBox.IsChecked, eventId);
                m_TreeViewSinceLastStartup.Refresh(m_FilterCheckBox.IsChecked, m_FilterTextBox.Text, m_EventIDCheckBox.IsChecked, eventId);
                m_TreeViewLastHour.Refresh(m_FilterCheckBox.IsChecked, m_FilterTextBox.Text, m_EventIDCheckBox.IsChecked, eventId);
                // The start time comes from the first counter in the DPUUnitTime1 category (its
                // FirstTime), and the end time from the first in DPUUnitTime2 (its LastTime). Both
                // lookups pass the text filter as off with an empty string, plus the current
                // eventId. If a category comes back empty, the matching text box keeps its earlier
                // value.
                List<Counter> countersTime1SinceInstall = m_UsageCountersSinceInstall.GetCounters(Category.DPUUnitTime1, false, "",
                    false, eventId);
                List<Counter> countersTime2SinceInstall = m_UsageCountersSinceInstall.GetCounters(Category.DPUUnitTime2, false, "",
                    false, eventId);
                if (countersTime1SinceInstall.Count > 0)
                {
                    m_DatesSinceFirstInstall.StartTime.Text =
                        countersTime1SinceInstall[0].FirstTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                if (countersTime2SinceInstall.Count > 0)
                {
                    m_DatesSinceFirstInstall.EndTime.Text =
                        countersTime2SinceInstall[0].LastTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                // Same start and end lookup for the since-last-startup set.
                List<Counter> countersTime1SinceLastStartup = m_UsageCountersSinceLastStartup.GetCounters(Category.DPUUnitTime1, false, "",
                    false, eventId);
                List<Counter> countersTime2SinceLastStartup = m_UsageCountersSinceLastStartup.GetCounters(Category.DPUUnitTime2, false, "",
                    false, eventId);
                if (countersTime1SinceLastStartup.Count > 0)
                {
                    m_DatesSinceLastStartup.StartTime.Text =
                         countersTime1SinceLastStartup[0].FirstTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                if (countersTime2SinceLastStartup.Count > 0)
                {
                    m_DatesSinceLastStartup.EndTime.Text =
                          countersTime2SinceLastStartup[0].LastTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                // And again for the last-hour set.
                List<Counter> countersTime1LastHour = m_UsageCountersSinceLastHour.GetCounters(Category.DPUUnitTime1, false, "",
                    false, eventId);
                List<Counter> countersTime2LastHour = m_UsageCountersSinceLastHour.GetCounters(Category.DPUUnitTime2, false, "",
                    false, eventId);
                if (countersTime1LastHour.Count > 0)
                {
                    m_DatesLastHour.StartTime.Text =
                         countersTime1LastHour[0].FirstTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                if (countersTime2LastHour.Count > 0)
                {
                    m_DatesLastHour.EndTime.Text =
                          countersTime2LastHour[0].LastTime.ToString("yyyy/MM/dd HH:mm:ss");
                }
                // Expands the trees only when a filter actually narrows them: a ticked text filter
                // with non-empty text, or a ticked event filter with a valid number. Unfiltered
                // trees keep their current expansion.
                if ((m_FilterCheckBox.IsChecked && !string.IsNullOrEmpty(m_FilterTextBox.Text)) ||
                    (m_EventIDCheckBox.IsChecked &&
                    m_EventIDNumericBox.Valid &&
                    !double.IsNaN(m_EventIDNumericBox.Value)))
                {
                    m_TreeViewSinceFirstInstall.ExpandAll();
                    m_TreeViewSinceLastStartup.ExpandAll();
                    m_TreeViewLastHour.ExpandAll();
                }
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Ticking or unticking the text filter only changes the view when there is text to filter
        /// on, so an empty box skips the reload.
        /// </summary>
        private void m_FilterTextCheckBox_CheckChangedEvent(object sender, bool bNewState)
        {
            try
            {
                // refresh treeview with filter based on event switch
                if (m_FilterTextBox.Text.Length > 0)
                {
                    m_RefreshButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Likewise, the event-ID tick only reloads when the numeric box holds a valid, non-NaN
        /// value.
        /// </summary>
        private void m_FilterEventIDCheckBox_CheckChangedEvent(object sender, bool bNewState)
        {
            try
            {
                // refresh treeview with filter based on event switch
                if (m_EventIDNumericBox.Valid &&
                    !double.IsNaN(m_EventIDNumericBox.Value))
                {
                    m_RefreshButton_Click(null, null);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Edits in the filter box only enable or disable the apply button, and the reload waits
        /// for the click. The button is on when at least one filter is both ticked and usable.
        /// </summary>
        private void m_FilterTextBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            try
            {
                if ((m_FilterTextBox.Text.Length > 0 && m_FilterCheckBox.IsChecked) ||
                     (m_EventIDNumericBox.Valid &&
                     !double.IsNaN(m_EventIDNumericBox.Value) &&
                     m_EventIDCheckBox.IsChecked))
                {
                    m_ApplyFilterButton.IsEnabled = true;
                }
                else
                {
                    m_ApplyFilterButton.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Same enable rule as the text box handler, run when the event ID changes, so both inputs
        /// keep the button in step.
        /// </summary>
        private void m_EventIDNumericBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            try
            {
                if ((m_FilterTextBox.Text.Length > 0 && m_FilterCheckBox.IsChecked) ||
                     (m_EventIDNumericBox.Valid &&
                      !double.IsNaN(m_EventIDNumericBox.Value) &&
                      m_EventIDCheckBox.IsChecked))
                {
                    m_ApplyFilterButton.IsEnabled = true;
                }
                else
                {
                    m_ApplyFilterButton.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Reloads with the current filters and expands every tree so matches are visible, then
        /// disables itself until the next filter edit. Nothing happens if neither filter is ticked.
        /// </summary>
        private void m_ApplyFilterButton_Click(object sender, EventArgs e)
        {
            if (m_FilterCheckBox.IsChecked || m_EventIDCheckBox.IsChecked)
            {
                // refresh treeview with filter
                m_RefreshButton_Click(null, null);
                m_TreeViewSinceFirstInstall.ExpandAll();
                m_TreeViewSinceLastStartup.ExpandAll();
                m_TreeViewLastHour.ExpandAll();
                m_ApplyFilterButton.IsEnabled = false;
            }
        }
        /// <summary>
        /// Lets the user pick a logs folder and reloads from it. A trailing backslash is added
        /// because RefreshLog and its readers append names to m_sLogPath directly. Cancelling
        /// leaves the current data untouched.
        /// </summary>
        private void m_ImportButton_Click(object sender, EventArgs e)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;
                var pathDlg = new System.Windows.Forms.FolderBrowserDialog();
                pathDlg.SelectedPath = @"C:\";
                pathDlg.Description = "Browse to the Ixmebex/Common/Logs folder of interest";
                pathDlg.ShowNewFolderButton = false;
                if (pathDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Clear();
                    m_sLogPath = pathDlg.SelectedPath + @"\";
                    RefreshLog();
                }
                Mouse.OverrideCursor = Cursors.Arrow;
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Picks one CEF file and loads it. ShowDialog returns a nullable bool, and only true
        /// proceeds, so cancelling or closing the dialog does nothing.
        /// </summary>
        private void m_ImportCEFButton_Click(object sender, EventArgs e)
        {
            var openFileDialog = new OpenFileDialog
            {
                Filter = "CEF files (*.cef)|*.cef",
                Multiselect = false,
                InitialDirectory = @"C:\"
            };

            var result = openFileDialog.ShowDialog();
            switch (result)
            {
                case true:
                    if (!string.IsNullOrEmpty(openFileDialog.FileName))
                    {
                        LoadCEF(openFileDialog.FileName);
                    }
                    break;
            }
        }
        /// <summary>
        /// Loads logs from a CEF file, read as a zip archive. A first pass over the entries
        /// collects every name containing m_LogDataPath. A second pass through UnZipFiles extracts
        /// those into a new random folder under the temp path, keeping their folder structure. The
        /// logs root is then taken from the first collected name and passed to RefreshLog. An
        /// archive with no matching entries changes nothing, and a file that cannot be read as a
        /// zip is only logged.
        /// </summary>
        private void LoadCEF(string CEFFile)
        {
            Mouse.OverrideCursor = Cursors.Wait;
            try
            {
                var m_CELZipInputStreamReader = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(CEFFile));
                ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                // collect the entries that lie within the logs folder
                var fileList = new List<string>();
                string sTempFolder = Path.GetTempPath();
                // The random name gives each load its own folder, so entries from an earlier
                // import cannot mix with this one.
                sTempFolder += (Path.GetRandomFileName() + @"\");
                if (!Directory.Exists(sTempFolder))
                {
                    Directory.CreateDirectory(sTempFolder);
                }
                try
                {
                    while ((theEntry = m_CELZipInputStreamReader.GetNextEntry()) != null)
                    {
                        if (theEntry.Name.Contains(m_LogDataPath))
                        {
                            fileList.Add(theEntry.Name);
                        }
                    }
                }
                finally
                {
                    // Closed before UnZipFiles opens the file again for its own pass.
                    m_CELZipInputStreamReader.Close();
                }
                m_CELZipInputStreamReader = null;
                if (0 < fileList.Count)
                {
                    int numFilesExtracted = UnZipFiles(CEFFile, sTempFolder, true, fileList);
                    // Cuts the extracted path right after m_LogDataPath. For a first entry x\ +
                    // m_LogDataPath + \Installations.txt, startIdx points just past m_LogDataPath
                    // and everything after it is removed. Adding a backslash then gives
                    // tempfolder\x\ + m_LogDataPath + \ as the new log root.
                    string sResult = sTempFolder + fileList[0];
                    //remove the excessive characters from the file name
                    int startIdx = sResult.IndexOf(m_LogDataPath, StringComparison.Ordinal) + m_LogDataPath.Length;
                    int removeLength = sResult.Length - startIdx;
                    string sCefPath = sResult.Remove(startIdx, removeLength);
                    sCefPath += @"\";
                    Clear();
                    m_sLogPath = sCefPath;
                    RefreshLog();
                }
            }
            catch (Exception error) //there was some error in reading the file
            {
                WindowsEvent.Log(error);

            }
            Mouse.OverrideCursor = Cursors.Arrow;
        }
        /// <summary>
        /// Extracts the selected entries of the zip file into sUnZipToFolder and returns how many
        /// files it created. Returns 0 at once for an empty selection or a missing archive. Entries
        /// are matched with IsFileSelected, so a selected name also pulls in any entry that starts
        /// with it. With bUseFolderStructure the entry's relative path is kept under the folder;
        /// otherwise only its file name is used.
        /// </summary>
        private int UnZipFiles(string sZipFileName, string sUnZipToFolder, bool bUseFolderStructure, List<string> FilesSelected)
        {
            if (null == FilesSelected || 0 == FilesSelected.Count)
            {
                return 0;
            }
            int files_count = 0;
            if (!File.Exists(sZipFileName))
            {
                return 0;
            }
            try
            {
                var zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(File.OpenRead(sZipFileName));
                string sDescription = zipFile.ZipFileComment;
                zipFile.Close(); //close zip_file so that it can be re-opened again
                using (var zipStreamReader = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(File.OpenRead(sZipFileName)))
                {
                    ICSharpCode.SharpZipLib.Zip.ZipEntry theEntry;
                    while ((theEntry = zipStreamReader.GetNextEntry()) != null)
                    {
                        // Creates the target folder, with the security settings from
                        // SystemSecurity applied, if it does not exist yet. The check runs for
                        // every entry, but only the first one creates the folder.
                        string folder = sUnZipToFolder;
                        string fileName = Path.GetFileName(theEntry.Name);
                        // create directory
                        if (0 < folder.Length)
                        {
                            if (!Directory.Exists(folder))
                            {
                                System.Security.AccessControl.DirectorySecurity dirSecurity = new System.Security.AccessControl.DirectorySecurity();
                                SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                                Directory.CreateDirectory(folder, dirSecurity);
                            }
                        }
                        // Entries with an empty file name are folder entries and are skipped.
                        // Their folders appear when a file inside them is written.
                        if (!fileName.Equals(string.Empty)
                            && IsFileSelected(FilesSelected, theEntry.Name))
                        {
                            string fullPath = "";
                            if (bUseFolderStructure)
                            {
                                fullPath = folder + @"\" + theEntry.Name;
                            }
                            else
                            {
                                fullPath = folder + @"\" + fileName;
                            }
                            // Normalises the joined path: a backslash followed by a space loses
                            // the space. Doubled backslashes, which appear when the folder already
                            // ends in one, collapse to one. A path starting with a backslash is
                            // left alone, so a leading UNC double backslash survives.
                            fullPath = fullPath.Replace(@"\ ", @"\");
                            if (fullPath[0] != '\\') fullPath = fullPath.Replace(@"\\", @"\");
                            // Entries whose resolved path lands outside the target folder, for
                            // example a name containing ..\, are skipped and not counted.
                            if (0 < folder.Length && !IsPathInsideFolder(fullPath, folder))
                            {
                                continue;
                            }
                            string directoryName = Path.GetDirectoryName(fullPath);
                            if (!Directory.Exists(directoryName))
                            {
                                System.Security.AccessControl.DirectorySecurity dirSecurity = new System.Security.AccessControl.DirectorySecurity();
                                SystemSecurity.SetUserDirectorySecurity(dirSecurity);
                                Directory.CreateDirectory(directoryName, dirSecurity);
                            }
                            // Copies the current entry's data in 2048-byte chunks until Read
                            // returns 0 or less. GetNextEntry has already positioned the reader on
                            // this entry.
                            using (FileStream streamWriter = File.Create(fullPath))
                            {
                                files_count++;
                                int size; byte[] data = new byte[2048];
                                while (true)
                                {
                                    size = zipStreamReader.Read(data, 0, data.Length);
                                    if (size <= 0) break;
                                    streamWriter.Write(data, 0, size);
                                }
                            }
                        }
                    }
                    zipStreamReader.Close();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "Exception raised by CEFViewers UnZipFiles().");
            }
            return files_count;
        }
        /// <summary>
        /// Resolves both paths with GetFullPath so .. segments are applied, then checks for a
        /// case-insensitive prefix. The separator appended to the base stops a sibling such as
        /// C:\tempX from matching C:\temp.
        /// </summary>
        private static bool IsPathInsideFolder(string sPath, string sFolder)
        {
            string sBase = Path.GetFullPath(sFolder);
            if (!sBase.EndsWith(Path.DirectorySeparatorChar.ToString(), StringComparison.Ordinal))
            {
                sBase += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(sPath).StartsWith(sBase, StringComparison.OrdinalIgnoreCase);
        }
        /// <summary>
        /// Returns true if sFileName is in the list exactly, or starts with any listed item using
        /// an ordinal, case-sensitive match, so listing a folder prefix selects every entry under
        /// it. A null or empty list or name gives false.
        /// </summary>
        private bool IsFileSelected(List<string> FilesSelected, string sFileName)
        {
            bool bIsFileSelected = false;
            if (null != FilesSelected && 0 < FilesSelected.Count
                && !string.IsNullOrEmpty(sFileName))
            {
                bIsFileSelected = FilesSelected.Contains(sFileName);
                if (false == bIsFileSelected)
                {
                    // if file within one of the folders selected for export
                    // then need to export the file
                    foreach (string item in FilesSelected)
                    {
                        if (0 == sFileName.IndexOf(item, StringComparison.Ordinal))
                        {
                            bIsFileSelected = true;
                            break;
                        }
                    }
                }
            }
            return bIsFileSelected;
        }
        #endregion
        #region Drag and Drop
        /// <summary>
        /// Shared by the drag enter, over and leave handlers. It shows the copy cursor for a single
        /// dragged file whose extension is .cef in any letter case, and the no-drop cursor for
        /// several files, another extension or non-file data. Marking the event handled keeps later
        /// handlers from replacing the chosen effect.
        /// </summary>
        private static void HandleDragEvent(DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // check only 1 file has been dragged over
                // and it is a CEF file
                bool bValidFile = true;
                string[] files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
                if (null != files)
                {
                    if (1 != files.Length)
                    {
                        bValidFile = false;
                    }
                    else
                    {
                        //Get the files's extension.
                        string ext = Path.GetExtension(files[0]);
                        if (null == ext)
                        {
                            bValidFile = false;
                        }
                        else
                        {
                            ext = ext.ToLower();
                            //Look for CEF file extension.
                            if (ext != ".cef")
                            {
                                bValidFile = false;
                            }
                        }
                    }
                }
                if (bValidFile)
                {
                    e.Effects = DragDropEffects.Copy;
                }
                else
                {
                    e.Effects = DragDropEffects.None;
                }
            }
            else
            {
                e.Effects = DragDropEffects.None;
            }
            e.Handled = true;
        }
        private void BaseWindow_DragEnter(object sender, DragEventArgs e)
        {
            HandleDragEvent(e);
        }
        private void BaseWindow_DragOver(object sender, DragEventArgs e)
        {
            HandleDragEvent(e);
        }
        private void BaseWindow_DragLeave(object sender, DragEventArgs e)
        {
            HandleDragEvent(e);
        }
        /// <summary>
        /// Loads the first dropped file as a CEF archive. A drop with no file list, or an empty
        /// one, does nothing.
        /// </summary>
        private void BaseWindow_Drop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop, false) as string[];
            if ((null != files) && (0 != files.Length))
            {
                string sCompleteFilePath = files[0];
                LoadCEF(sCompleteFilePath);
            }
        }
        #endregion Drag and Drop
    }
}
