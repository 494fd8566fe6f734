/*
 * Dialog that writes logged observation data to a file through the logger's export service,
 * letting the user choose a time window, the observation types and a target file name. After
 * construction, Subscribe must be called before the form is shown: it stores the logger,
 * reference-frame, device and time services, resolves the export folder from settings, fills the
 * format combo and the observation list, and seeds a one-hour window. Export builds an
 * ExportDataParameters object and hands it to the logger, keeping the returned UID so Cancel can
 * stop the run. Progress and completion arrive through StatusUpdated and ExportCompleted, which
 * move themselves onto the UI thread and then swap the buttons back. Preset buttons and
 * context-menu entries rewrite the ticked observations in bulk while the ItemCheck handler is
 * detached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;

using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.DataExport;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;

using static Ixmebex.Helpers.EnumSupport;
using Ixmebex.UI.Controls.Simple;

namespace Ixmebex.LoggerUI
{
    /// <summary>
    /// Modal export dialog; its state lives in the UI controls plus the resolved folder and the
    /// running export's UID.
    /// </summary>
    public class DataExportForm : BaseForm
    {
        #region Private Data

        /// <summary>
        /// Resolved export folder, set in Subscribe from the "Paths"/"ArchiveFolder" setting; both
        /// the output path and the directory-creation step read it.
        /// </summary>
        private string m_sExportPath;
        /// <summary>
        /// Logger service stored by Subscribe; ExportPB_Click starts each run with its ExportData
        /// and CancelExportPB_Click stops one with its CancelExport, using the UID that ExportData
        /// returned.
        /// </summary>
        private ILogger m_Logger;
        /// <summary>
        /// Reference-frame manager; both export formats pass it on as edp.RFM, and the Plot CSV
        /// branch also walks its frames to pick a vessel name.
        /// </summary>
        private IReferenceFrameManager m_RFM;
        /// <summary>
        /// Device provider; only the Plot CSV branch passes it on, as edp.DP, and the CSV branch
        /// never reads it.
        /// </summary>
        private IDeviceProvider m_DP;
        /// <summary>
        /// Handle returned by m_Logger.ExportData for the current run; it is non-null from a
        /// successful start until Cancel clears it, and Cancel does nothing while it is null.
        /// </summary>
        private DataObjectUID m_ExportUID = null;
        /// <summary>
        /// Built in Subscribe and attached to the observation list; its entries call the same
        /// handlers as the preset buttons.
        /// </summary>
        private ContextMenu CSVObsCLBoxContextMenu;
        /// <summary>
        /// Time provider; Subscribe reads it to seed the default window and both formats pass it on
        /// as edp.TimeProvider.
        /// </summary>
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Stored by Subscribe; nothing else in this form reads it.
        /// </summary>
        public IMainUIHost m_MainUIHost;
        /// <summary>
        /// Designer container; Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Export and Cancel share one spot in the layout: a run hides and disables Export and
        /// shows Cancel, and completion or cancel swaps them back.
        /// </summary>
        private StandardButton m_ExportButton;
        /// <summary>
        /// Disabled for the length of a run, so the dialog cannot be closed from this button until
        /// ExportCompleted or Cancel turns it back on.
        /// </summary>
        private StandardButton m_CloseButton;
        private StandardGroupBox CSVGroupBox;
        private StandardGroupBox PlotCSVGroupBox;
        private StandardLabel SelectDataExportFormatLabel;
        private StandardDateTimePicker CSVToDateTimePicker;
        private StandardDateTimePicker CSVFromDateTimePicker;
        private StandardCheckBox m_CSVFromCheckBox;
        private StandardCheckBox m_CSVToCheckBox;
        /// <summary>
        /// Holds the enum description strings that Subscribe adds; its ticked items become
        /// edp.DataItemTypes for CSV exports.
        /// </summary>
        private CheckedListBox CSVObsCheckedListBox;
        private StandardTextBox ExportFolderTB;
        private StandardLabel ExportFolderLbl;
        private StandardCheckBox PlotCSVFromCheckBox;
        private StandardDateTimePicker PlotCSVToDateTimePicker;
        private StandardDateTimePicker PlotCSVFromDateTimePicker;
        private StandardCheckBox PlotCSVToCheckBox;
        private StandardLabel PlotCSVDescLabel;
        private StandardLabel standardLabel2;
        private StandardTextBox ExportFileNameTB;
        private StandardLabel ExportFileNameLbl;
        private StandardButton m_CancelButton;
        /// <summary>
        /// Read-only record counter: it is reset to "0" at each start, overwritten by StatusUpdated
        /// and given its final value by ExportCompleted.
        /// </summary>
        private StandardTextBox RxRecordsTB;
        private StandardLabel RecordsNumLBL;
        /// <summary>
        /// Shared by both formats; its Checked state becomes edp.TimeOrdered.
        /// </summary>
        private StandardCheckBox m_TimeOrderedCheckBox;
        /// <summary>
        /// Read for CSV exports only, as edp.IncludeHeader; the selection handler shows it for CSV
        /// and hides it for Plot CSV.
        /// </summary>
        private StandardCheckBox m_IncludeHeaderCheckBox;
        private StandardButton ClearAllSelectionButton;
        private StandardButton TypicalSelectionButton;
        private StandardButton AlarmsAndEventsSelectionButton;
        private StandardButton RPSSelectionButton;
        private StandardButton SelectAllSelectionButton;
        private StandardLabel SelectLabel;
        private StandardButton MRAMSSelectionButton;
        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DataExportForm()
        {
            // Must run first, since it creates DataExportFormatCombo and the buttons that the
            // following lines use.
            InitializeComponent();

            // The format combo is a WPF control hosted in elementHost1, so its change notification
            // comes through SelectionChangedEvent rather than a Windows Forms event.
            DataExportFormatCombo.SelectionChangedEvent += DataExportFormatCombo_SelectionChangedEvent;

            // Images are set after InitializeComponent because the buttons do not exist before it
            // runs; the designer leaves every button Image null.
            m_CloseButton.Image = ImageProvider.GetCloseImage();
            m_CancelButton.Image = ImageProvider.GetCancelImage();
            m_ExportButton.Image = ImageProvider.GetExportImage();
        }

        // Initialise the data export form's interfaces.
        public void Subscribe(ILogger ilogger, IReferenceFrameManager iRFM, IDeviceProvider iDP, ITimeProvider itp, IMainUIHost imuih)
        {
            // These references are used later without null checks: m_TimeProvider below, and
            // m_Logger and m_RFM when an export starts.
            m_Logger = ilogger;
            // Stored here for the Plot CSV vessel-name lookup and for edp.RFM.
            m_RFM = iRFM;
            // Stored here and read only when a Plot CSV export is built.
            m_DP = iDP;
            // Must be assigned before the default window is seeded further down, since that step
            // calls this provider.
            m_TimeProvider = itp;
            // Public field that callers outside the form can also read.
            m_MainUIHost = imuih;

            // The combo holds only "CSV", so index 0 is CSV; the selection handler tests the index
            // and ExportPB_Click tests the text.
            DataExportFormatCombo.AddRange(new object[]
                {
                    "CSV"
                });

            // Obtain the application settings object.
            ApplicationSerializer AS = ApplicationSerializer.Open(false);
            // If the settings cannot be opened, m_sExportPath keeps its previous value, which is
            // null on the first call.
            if (AS != null)
            {
                // Raw setting text, either an absolute path or a path relative to the public
                // folder.
                string pathdata = AS.GetSettingsData("Paths", "ArchiveFolder");
                // For example, "C:\Exports" contains ":\" and "\\server\share" contains "\\", so
                // both are used as they stand; a plain "Exports" falls through to the relative
                // branch.
                if (pathdata.Contains(":\\") || pathdata.Contains(@"\\"))  // Absolute path contains a drive (eg C:\) or is a UNC path (eg \\computername\directory)
                {
                    // Taken unchanged; no check is made here that the folder exists, since
                    // ExportPB_Click creates it when needed.
                    m_sExportPath = pathdata;
                }
                else // May be relative path
                {
                    // The public folder path and the relative setting are joined by plain
                    // concatenation; no separator is added here.
                    string Publicpath = FolderHelper.GetPublicFolderPath();
                    // The result becomes m_sExportPath, which is shown in ExportFolderTB and used
                    // to build the output path.
                    m_sExportPath = Publicpath + pathdata;
                }
            }

            // Default window is the hour ending at the time provider's approximate common time;
            // for example, a To time of 12:30:00 gives a From time of 11:30:00.
            var HourToPopulate = new TimeSpan(1, 0, 0);
            // Uses the DateTime part of the provider's approximate common time as the To value;
            // the default file name is later built from this value too.
            CSVToDateTimePicker.Value = m_TimeProvider.GetApproximateCommonTime().DateTime;
            // Subtracting the TimeSpan keeps the same date and time format; a To value just after
            // midnight moves the From value back to the previous day.
            CSVFromDateTimePicker.Value = CSVToDateTimePicker.Value - HourToPopulate;

            // The Plot CSV pickers start with the same window, and the selection handler copies
            // values between the two sets so switching formats keeps the window.
            PlotCSVToDateTimePicker.Value = CSVToDateTimePicker.Value;
            // Both sets of pickers now hold the same window, so either format starts with the same
            // one-hour range.
            PlotCSVFromDateTimePicker.Value = CSVFromDateTimePicker.Value;

            // Display only: the box is read-only in the designer, and ExportPB_Click reads
            // m_sExportPath, not this text.
            ExportFolderTB.Text = m_sExportPath;
            // The default name is the To time converted to UTC in the pattern year, abbreviated
            // month, day, underscore, hours, minutes, seconds; ".csv" is appended at export.
            ExportFileNameTB.Text = $"ExportData_{CSVToDateTimePicker.Value.ToUniversalTime():yyyyMMMdd_HHmmss}";

            // The list shows enum description strings, and ExportPB_Click maps each ticked string
            // back with GetEnumFromDescriptionAttribute, so the displayed text must match a
            // description exactly.
            List<string> l_Observations = new List<string>(GetDescriptionAttributesFromEnumType(typeof(DataItemType)));

            //Remove the first entry
            l_Observations.RemoveAt(0);

            //Remove Range Observations
            l_Observations.Remove("Range Observations");

            //Remove any entry that ends with "data"
            l_Observations.RemoveAll(EndsWithData);

            //Populate the checked list box for the CSV data export
            //We want the observation display more human-readable. e.g. SoundSpeed_Profile
            CSVObsCheckedListBox.Items.AddRange(l_Observations.ToArray());

            // Setup context menu to allow the data export observations list box to be populated with typical, alarm and events etc
            CSVObsCLBoxContextMenu = new ContextMenu();
            // In menu text "&&" shows a literal ampersand instead of marking an access key.
            MenuItem mi1 = new MenuItem("Select All", CVSObsCLBSelectAll);
            // Same handler as TypicalSelectionButton.
            MenuItem mi2 = new MenuItem("Select Typical", CVSObsCLBSelectTypical);
            // Same handler as AlarmsAndEventsSelectionButton.
            MenuItem mi3 = new MenuItem("Select Alarm && Events", CVSObsCLBSelectAlarmEvents);
            // Same handler as RPSSelectionButton.
            MenuItem mi4 = new MenuItem("Select RPS Obs", CVSObsCLBSelectRPSObs);
            // Same handler as ClearAllSelectionButton, which also disables Export.
            MenuItem mi5 = new MenuItem("Clear All", CVSObsCLBClearAll);

            // Entries appear in the menu in the order they are added: All, Typical, Alarm &
            // Events, RPS, Clear All.
            CSVObsCLBoxContextMenu.MenuItems.Add(mi1);
            CSVObsCLBoxContextMenu.MenuItems.Add(mi2);
            CSVObsCLBoxContextMenu.MenuItems.Add(mi3);
            CSVObsCLBoxContextMenu.MenuItems.Add(mi4);
            CSVObsCLBoxContextMenu.MenuItems.Add(mi5);

            // Attaching the menu makes it open on a right-click over the observation list.
            CSVObsCheckedListBox.ContextMenu = CSVObsCLBoxContextMenu;
            // Selects CSV; at this point the Export button is enabled even if no observation is
            // ticked, until ItemCheck or a preset updates it.
            DataExportFormatCombo.SelectedIndex = 0;
            // Idle state for a new dialog: Export shown and enabled, Cancel hidden and disabled
            // until a run starts.
            m_ExportButton.Enabled = true;
            m_CancelButton.Enabled = false;
            m_CancelButton.Visible = false;
            // The combo stays usable until an export starts, which sets IsEnabled to false.
            DataExportFormatCombo.IsEnabled = true;

            // Sets again the Close and Cancel images that the constructor already set; the Export
            // image is left as the constructor set it.
            m_CloseButton.Image = ImageProvider.GetCloseImage();
            m_CancelButton.Image = ImageProvider.GetCancelImage();

            // Hidden at the end of Subscribe; only a later format change through the selection
            // handler shows it again for CSV.
            m_IncludeHeaderCheckBox.Visible = false;
        }

        /// <summary>
        /// Case-insensitive test for a "data" suffix; because it requires more than four
        /// characters, a string that is exactly "data" is kept, while "Sensor Data" returns true.
        /// </summary>
        private static bool EndsWithData(string s)
        {
            // Substring takes the last four characters; for example "Sensor Data" has length 11,
            // Substring(7) gives "Data", and ToLower makes it "data".
            if (s.Length > 4 && s.Substring(s.Length - 4).ToLower() == "data")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Wired to the form's Load event in InitializeComponent, so it runs once, just before the
        /// form is first shown.
        /// </summary>
        private void DataExportForm_Load(object sender, EventArgs e)
        {
            // Stops the format combo from highlighting itself as user-modified once the form
            // loads.
            DataExportFormatCombo.HighlightOnUserModified = false;
        }

        /// <summary>
        /// Index 0 (CSV) shows the CSV group and pulls the window from the Plot pickers, enabling
        /// Export only if at least one observation is ticked; any other index shows the Plot group
        /// and pushes the CSV window into it.
        /// </summary>
        private void DataExportFormatCombo_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Set again on every selection change, so the combo never highlights itself even if
            // some other code has turned this on.
            DataExportFormatCombo.HighlightOnUserModified = false;
            // Clears the modified flag so that switching formats does not leave the combo
            // highlighted.
            DataExportFormatCombo.UserModified = false;

            // The combo holds only "CSV" after Subscribe, so index 0 is the CSV branch; any other
            // index reaches the Plot branch.
            if (DataExportFormatCombo.SelectedIndex == 0)
            {
                // Copies from the Plot pickers so a window edited while Plot CSV was shown carries
                // back into the CSV pickers.
                CSVFromDateTimePicker.Value = PlotCSVFromDateTimePicker.Value;
                CSVToDateTimePicker.Value = PlotCSVToDateTimePicker.Value;
                // Only one group is visible at a time; both sit at the same location in the
                // designer and cover each other.
                CSVGroupBox.Visible = true;
                PlotCSVGroupBox.Visible = false;
                m_IncludeHeaderCheckBox.Visible = true;
                // Export needs at least one ticked observation in CSV mode, the same rule the
                // ItemCheck handler and the Clear All preset follow.
                if (CSVObsCheckedListBox.CheckedItems.Count >= 1)
                {
                    m_ExportButton.Enabled = true;
                }
                else
                {
                    m_ExportButton.Enabled = false;
                }
            }
            else
            {
                // The reverse copy, so a window edited in the CSV pickers carries into the Plot
                // pickers.
                PlotCSVFromDateTimePicker.Value = CSVFromDateTimePicker.Value;
                PlotCSVToDateTimePicker.Value = CSVToDateTimePicker.Value;
                CSVGroupBox.Visible = false;
                PlotCSVGroupBox.Visible = true;
                m_IncludeHeaderCheckBox.Visible = false;
                // Plot CSV sends no observation list, so Export is enabled whatever is ticked.
                m_ExportButton.Enabled = true;
            }
        }

        private void ClosePB_Click(object sender, EventArgs e)
        {
            // Closes the dialog; the button is disabled while an export runs, so this cannot
            // happen from here mid-run.
            Close();
        }

        /// <summary>
        /// Steps in order: check the file name, ask before overwriting, create the folder, collect
        /// the types and window, then start the export and lock the controls.
        /// </summary>
        private void ExportPB_Click(object sender, EventArgs e)
        {
            // Filled only in the CSV branch; the Plot CSV branch leaves it null and never sets
            // DataItemTypes.
            List<DataItemType> dt = null;
            // Each bound stays at CommonTime.MinValue when its checkbox is cleared, and that is
            // the value ReadDataLimits receives for an unset end.
            CommonTime fromCT = CommonTime.MinValue,
                        toCT = CommonTime.MinValue;

            // Set once the file name passes the invalid-character check; both branches pass it to
            // ExportDataParameters as the target file.
            string sPath = "";

            // Check if filename contains invalid characters
            char[] InvalidChars = Path.GetInvalidFileNameChars();
            // The same full name is used in the invalid-character check and in the overwrite
            // prompt.
            string FullFileName = ExportFileNameTB.Text + ".csv";

            // The check covers the name plus ".csv", and path separators are among the invalid
            // characters, so a name such as a\b is rejected here.
            if (FullFileName.IndexOfAny(InvalidChars) > -1)
            {
                // The message lists only printable invalid characters, because control characters
                // are filtered out with char.IsControl and would not display.
                MessageForm.ShowDialog("File name cannot contain any of the following:  " + new string(Array.FindAll(InvalidChars, c => !char.IsControl(c))),
                                   MessageBoxButtons.OK,
                                   false,
                                   FormStartPosition.CenterScreen);
                // Returns before any file or folder work, so a bad name leaves the disk untouched
                // and the controls idle.
                return;
            }

            // Joined with a backslash; for example, folder C:\Exports with name Run1 gives
            // C:\Exports\Run1.csv.
            sPath = m_sExportPath + "\\" + ExportFileNameTB.Text + ".csv";

            // Check if file name already exists
            if (File.Exists(sPath))
            {
                // Only a No answer aborts; any other result continues and reuses the existing
                // path.
                DialogResult sq = MessageForm.ShowDialog("File name \"" + FullFileName + "\" already exists.\r\nOverwrite?",
                                   MessageBoxButtons.YesNo,
                                   false,
                                   FormStartPosition.CenterScreen);
                // A Yes answer falls through and the existing path is passed on to the logger.
                if (sq == DialogResult.No)
                {
                    return;
                }
            }

            // Create directory if required
            if (!Directory.Exists(m_sExportPath))
            {
                // A missing folder is created with the access rules that
                // SystemSecurity.SetUserDirectorySecurity puts on the new DirectorySecurity; an
                // existing folder keeps its own rules.
                var security = new DirectorySecurity();
                SystemSecurity.SetUserDirectorySecurity(security);
                // Creates the folder together with the access rules placed on the new
                // DirectorySecurity.
                Directory.CreateDirectory(m_sExportPath, security);
            }

            // Branches on the combo text, not the index, so the item strings must stay exactly
            // "CSV" and "Plot CSV".
            if (DataExportFormatCombo.Text == "CSV")
            {
                // A new list is built for each export, so ticks from an earlier run are not
                // carried over.
                dt = new List<DataItemType>();
                // Each ticked display string is turned back into its DataItemType; empty strings
                // are skipped.
                foreach (var item in CSVObsCheckedListBox.CheckedItems)
                {
                    // The item text is the description string that Subscribe added.
                    string ss = item.ToString();

                    if (!string.IsNullOrEmpty(ss))
                    {
                        // The lookup returns an object that is cast to DataItemType; the text has
                        // to match a description exactly for this to succeed.
                        DataItemType item1 = (DataItemType) GetEnumFromDescriptionAttribute(typeof(DataItemType), ss);
                        // Types are added in CheckedItems order, which follows their order in the
                        // list, not the order they were ticked.
                        dt.Add(item1);
                    }
                }

                // An unticked From box leaves fromCT at CommonTime.MinValue.
                if (m_CSVFromCheckBox.Checked)
                {
                    // The picker's wall-clock value is stamped as UTC without conversion, so a
                    // picker showing 10:00:00 becomes 10:00:00 UTC.
                    DateTime dToDate = DateTime.SpecifyKind(CSVFromDateTimePicker.Value, DateTimeKind.Utc);
                    // Builds the From bound from the UTC-stamped picker value.
                    fromCT = new CommonTime(dToDate);
                }

                // An unticked To box leaves toCT at CommonTime.MinValue.
                if (m_CSVToCheckBox.Checked)
                {
                    DateTime dFromDate = DateTime.SpecifyKind(CSVToDateTimePicker.Value, DateTimeKind.Utc);
                    // Builds the To bound the same way as the From bound.
                    toCT = new CommonTime(dFromDate);
                }

                // switch them if from and to get mixed up
                if (m_CSVFromCheckBox.Checked && m_CSVToCheckBox.Checked)
                {
                    // Only when both ends are set are reversed bounds swapped; for example, From
                    // 12:00 and To 11:00 becomes 11:00 to 12:00, and a single set bound is never
                    // swapped.
                    if (fromCT > toCT)
                    {
                        // Plain three-step swap through a temporary variable, so no value is lost.
                        var tempCT = toCT;
                        toCT = fromCT;
                        fromCT = tempCT;
                    }
                }

                // The try covers building the parameters and the ExportData call; a failure here
                // is logged and the form stays idle.
                try
                {
                    // Resets the counter so StatusUpdated shows this run from zero; clearing
                    // UserModified removes the highlight that ExportCompleted set on the previous
                    // run.
                    RxRecordsTB.Text = "0";
                    RxRecordsTB.UserModified = false;
                    // Combines the two bounds, each either set or still at MinValue, into the read
                    // limits for this run.
                    ReadDataLimits lmts = new ReadDataLimits(fromCT, toCT, 0);
                    // Retrieval covers all types here, and the chosen types are passed separately
                    // through edp.DataItemTypes.
                    lmts.DataTypeRetrieval = eDataTypeRetrieval.All;

                    // Uses DataExportType.CSV with the path checked above and the limits just
                    // built.
                    ExportDataParameters edp = new ExportDataParameters(null,
                                                                      DataExportType.CSV,
                                                                      sPath, lmts);
                    // The logger invokes these handlers, possibly from another thread, which is
                    // why both of them check InvokeRequired.
                    edp.CompletionHandler = ExportCompleted;
                    // Set before ExportData is called, so the logger has both handlers from the
                    // start of the run.
                    edp.StatusHandler = StatusUpdated;
                    // The remaining properties copy form state into the parameters: time ordering,
                    // header choice, the chosen types and the shared services.
                    edp.TimeOrdered = m_TimeOrderedCheckBox.Checked;
                    edp.RFM = m_RFM;
                    edp.IncludeHeader = m_IncludeHeaderCheckBox.Checked;
                    // The list holds only the ticked types; with nothing ticked it is empty.
                    edp.DataItemTypes = dt;
                    edp.TimeProvider = m_TimeProvider;
                    // Controls are locked only after ExportData returns; if it throws, the error
                    // is logged and the dialog stays in its idle state with m_ExportUID unchanged.
                    m_ExportUID = m_Logger.ExportData(edp);
                    // Locks the UI for the run: Export is hidden, Cancel is shown, and Close, the
                    // list and the combo are disabled until completion or cancel.
                    m_ExportButton.Enabled = false;
                    m_ExportButton.Visible = false;
                    m_CancelButton.Enabled = true;
                    m_CancelButton.Visible = true;
                    m_CloseButton.Enabled = false;
                    CSVObsCheckedListBox.Enabled = false;
                    DataExportFormatCombo.IsEnabled = false;
                }
                catch (Exception error)
                {
                    // Logged only; no message is shown, and the controls stay in their idle state.
                    WindowsEvent.Log(error);
                }
            }
            else if (DataExportFormatCombo.Text == "Plot CSV")
            {
                // Plot CSV uses its own pickers and checkboxes with the same bound and swap rules,
                // and sends no observation list.
                if (PlotCSVFromCheckBox.Checked)
                {
                    // Same UTC stamping as the CSV branch, but read from the Plot pickers.
                    DateTime dToDate = DateTime.SpecifyKind(PlotCSVFromDateTimePicker.Value, DateTimeKind.Utc);
                    fromCT = new CommonTime(dToDate);
                }

                if (PlotCSVToCheckBox.Checked)
                {
                    DateTime dFromDate = DateTime.SpecifyKind(PlotCSVToDateTimePicker.Value, DateTimeKind.Utc);
                    // Builds the To bound from the Plot To picker; an unticked box leaves toCT at
                    // CommonTime.MinValue.
                    toCT = new CommonTime(dFromDate);
                }

                // The swap runs only when both Plot bounds are ticked, matching the CSV rule.
                if (PlotCSVFromCheckBox.Checked && PlotCSVToCheckBox.Checked)
                {
                    if (fromCT > toCT)
                    {
                        var tempCT = toCT;
                        toCT = fromCT;
                        fromCT = tempCT;
                    }
                }

                // Covers the reference-frame lookup as well, so an exception there is logged and
                // no export starts.
                try
                {
                    // The limits are built inline here and no DataTypeRetrieval is set, unlike the
                    // CSV branch.
                    ExportDataParameters edp = new ExportDataParameters(null,
                                                                      DataExportType.PlotCSV,
                                                                      sPath,
                                                                      new ReadDataLimits(fromCT, toCT, 0));
                    // The same two handlers as CSV, so progress and completion are shown the same
                    // way for both formats.
                    edp.CompletionHandler = ExportCompleted;
                    edp.StatusHandler = StatusUpdated;

                    edp.TimeOrdered = m_TimeOrderedCheckBox.Checked;
                    edp.RFM = m_RFM;
                    // Only the Plot CSV parameters receive the device provider.
                    edp.DP = m_DP;
                    edp.TimeProvider = m_TimeProvider;
                    // VesselName comes from the first vehicle reference frame that resolves to an
                    // object; if none does, it is left unset.
                    var rfs = m_RFM.GetAllReferenceFrames();

                    // Walks every frame that the manager returns, in the order it returns them.
                    foreach (ReferenceFrameUID rff in rfs)
                    {
                        // Frames that are not of this type are skipped without a lookup.
                        if (rff is VehicleReferenceFrameUID)
                        {
                            // A frame that does not resolve gives null and the search moves on to
                            // the next one.
                            var rf = m_RFM.GetReferenceFrame(rff);
                            if (rf != null)
                            {
                                edp.VesselName = rf.GetName();
                                // Stops at the first match, so later vehicle frames never supply
                                // the name.
                                break;
                            }
                        }
                    }

                    // Resets the counter for this run, as the CSV branch does.
                    RxRecordsTB.Text = "0";
                    RxRecordsTB.UserModified = false;
                    // From here on the steps match the CSV branch: keep the UID, then lock the
                    // controls.
                    m_ExportUID = m_Logger.ExportData(edp);
                    m_ExportButton.Enabled = false;
                    m_ExportButton.Visible = false;
                    m_CancelButton.Enabled = true;
                    m_CancelButton.Visible = true;
                    m_CloseButton.Enabled = false;
                    CSVObsCheckedListBox.Enabled = false;
                    DataExportFormatCombo.IsEnabled = false;
                }
                catch (Exception error)
                {
                    // Logged only, with the controls left in their idle state.
                    WindowsEvent.Log(error);
                }
            }
        }

        // Cancel data export
        private void CancelExportPB_Click(object sender, EventArgs e)
        {
            // Acts only while an export is running; clearing the UID makes a second click do
            // nothing.
            if (m_ExportUID != null)
            {
                // Asks the logger to stop the run that this UID identifies.
                m_Logger.CancelExport(m_ExportUID);
                m_ExportUID = null;

                // Restores the same idle control state that ExportCompleted restores, but leaves
                // the record count as it was.
                m_ExportButton.Enabled = true;
                m_ExportButton.Visible = true;
                m_CancelButton.Enabled = false;
                m_CancelButton.Visible = false;
                m_CloseButton.Enabled = true;
                CSVObsCheckedListBox.Enabled = true;
                DataExportFormatCombo.IsEnabled = true;
            }
        }

        /// <summary>
        /// Runs on any thread; when called off the UI thread it re-posts itself with BeginInvoke
        /// and returns at once. Only ReceivedLoggerDataEventArgs with RetrievalComplete set restore
        /// the idle controls, and each item's exception is logged so the rest are still processed.
        /// </summary>
        public void ExportCompleted(object sender, IList<EventArgs> eaList)
        {
            if (FormHelper.InvokeRequired(this))
            {
                // Re-posts this same method with the same sender and list, so the second call
                // finds itself on the UI thread and skips this branch.
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(ExportCompleted), sender, eaList);
                return;
            }

            // Each entry is handled by itself; a list that holds no completed entry leaves the
            // controls locked.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    // Entries of other EventArgs types give null here and are ignored.
                    ReceivedLoggerDataEventArgs rdea = ea as ReceivedLoggerDataEventArgs;
                    if (rdea != null)
                    {
                        // Only a completed retrieval unlocks the controls; other entries in the
                        // list change nothing.
                        if (rdea.RetrievalComplete)
                        {
                            // The final count replaces whatever value StatusUpdated showed last.
                            RxRecordsTB.Text = rdea.Count.ToString();
                            // Setting UserModified turns on RxRecordsTB's highlight colours to
                            // mark the final count.
                            RxRecordsTB.UserModified = true;

                            // The same idle state that Cancel restores, except that the
                            // highlighted final count stays in RxRecordsTB.
                            m_ExportButton.Enabled = true;
                            m_ExportButton.Visible = true;
                            m_CancelButton.Enabled = false;
                            m_CancelButton.Visible = false;
                            DataExportFormatCombo.IsEnabled = true;
                            m_CloseButton.Enabled = true;
                            CSVObsCheckedListBox.Enabled = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing entry is logged and the loop goes on to the next one.
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Marshals to the UI thread the same way as ExportCompleted, then shows each
        /// ReceivedLoggerDataEventArgs count in turn, so the last one in the list is what stays
        /// visible.
        /// </summary>
        public void StatusUpdated(object sender, IList<EventArgs> eaList)
        {
            if (FormHelper.InvokeRequired(this))
            {
                // Re-posts the call onto the UI thread and returns at once, without waiting for it
                // to run.
                FormHelper.BeginInvoke(this, new BaseSuperDelegate(StatusUpdated), sender, eaList);
                return;
            }

            // With several entries, each overwrites the text in turn.
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReceivedLoggerDataEventArgs rdea = ea as ReceivedLoggerDataEventArgs;
                    if (rdea != null)
                    {
                        // Progress updates set only the text and leave UserModified alone, so the
                        // box is not highlighted during a run.
                        RxRecordsTB.Text = rdea.Count.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Logged per entry so one bad entry does not stop the others.
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// ItemCheck fires before the state changes, so CheckedItems does not yet include this
        /// change and the count is adjusted by NewValue. For example, with one item ticked and
        /// being unticked the count becomes 0 and Export is disabled; with more than one ticked, at
        /// least one always remains.
        /// </summary>
        private void CSVObsCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            if (CSVObsCheckedListBox.CheckedItems.Count > 1)
            {
                m_ExportButton.Enabled = true;
                return;
            }
            // With zero or one item ticked, the count after this change is worked out here; for
            // example zero ticked plus one being ticked gives 1 and Export is enabled.
            int count = CSVObsCheckedListBox.CheckedItems.Count;

            if (e.NewValue == CheckState.Checked)
            {
                count++;
            }
            else
            {
                count--;
            }

            // For example, one ticked and the same item being unticked gives 0, which disables
            // Export.
            if (count > 0)
            {
                m_ExportButton.Enabled = true;
            }
            else
            {
                m_ExportButton.Enabled = false;
            }
        }

        #region CheckedListBox Context Menu Call Back Routines

        /// <summary>
        /// Context Menu Call back routine : Select All
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        public void CVSObsCLBSelectAll(object sender, EventArgs ea)
        {
            // Detached so the bulk SetItemChecked calls do not run the count logic per item; the
            // button state is set directly after the handler is reattached.
            CSVObsCheckedListBox.ItemCheck -= CSVObsCheckedListBox_ItemCheck;

            // Ticks each item by index; with the handler detached, none of these calls changes the
            // button.
            for (int i = 0; i < CSVObsCheckedListBox.Items.Count; i++)
            {
                CSVObsCheckedListBox.SetItemChecked(i, true);
            }

            // Reattached after the loop so that later clicks on the list update Export again.
            CSVObsCheckedListBox.ItemCheck += CSVObsCheckedListBox_ItemCheck;

            // Set directly because the detached handler did not run during the loop.
            m_ExportButton.Enabled = true;
        }

        /// <summary>
        /// Context Menu Call back routine : Select Typical
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        public void CVSObsCLBSelectTypical(object sender, EventArgs ea)
        {
            // Detached for both the untick and tick loops below, and reattached only after both
            // finish.
            CSVObsCheckedListBox.ItemCheck -= CSVObsCheckedListBox_ItemCheck;

            List<string> l_typical = new List<string>();

            // Preset list built from enum descriptions; each is located with FindString, which
            // returns the first item starting with that text, ignoring case.
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.GridPositionObs));
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.PitchRollObs));
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.GPSLatLongObs));
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.DepthObs));
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.USBLVectorObs));
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.Event));
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.Alarm));
            l_typical.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.AlarmStateChange));

            // Unticks everything first so the preset replaces the current selection instead of
            // adding to it.
            for (int i = 0; i < CSVObsCheckedListBox.Items.Count; i++)
            {
                // Clears every tick first so that only the preset's items stay ticked.
                CSVObsCheckedListBox.SetItemChecked(i, false);
            }

            foreach (string item in l_typical)
            {
                // FindString is a prefix match, so if one item's text starts with another preset's
                // text the first such item in the list is ticked.
                int find_index = CSVObsCheckedListBox.FindString(item);
                // Entries missing from the list, for example removed in Subscribe, return -1 and
                // are skipped.
                if (find_index != -1)
                {
                    CSVObsCheckedListBox.SetItemChecked(find_index, true);
                }
            }
            // Reattached only after both loops, so no ItemCheck runs for the clearing or ticking
            // above.
            CSVObsCheckedListBox.ItemCheck += CSVObsCheckedListBox_ItemCheck;

            // Export is enabled here whether or not FindString matched any item.
            m_ExportButton.Enabled = true;
        }

        /// <summary>
        /// Context Menu Call back routine : Select Alarms and Events
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        public void CVSObsCLBSelectAlarmEvents(object sender, EventArgs ea)
        {
            // Same detach, clear, tick, reattach order as the Typical preset.
            CSVObsCheckedListBox.ItemCheck -= CSVObsCheckedListBox_ItemCheck;

            List<string> l_alarmEvents = new List<string>();

            // Preset of the three system message types: events, alarms and clears.
            l_alarmEvents.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.Event));
            l_alarmEvents.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.Alarm));
            l_alarmEvents.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.AlarmStateChange));

            // Clears every tick so the three alarm and event types replace the current selection.
            for (int i = 0; i < CSVObsCheckedListBox.Items.Count; i++)
            {
                CSVObsCheckedListBox.SetItemChecked(i, false);
            }

            foreach (string item in l_alarmEvents)
            {
                // Prefix match that ignores case; a -1 result skips the entry.
                int find_index = CSVObsCheckedListBox.FindString(item);
                if (find_index != -1)
                {
                    CSVObsCheckedListBox.SetItemChecked(find_index, true);
                }
            }

            // Reattached after the bulk changes, before Export is enabled directly.
            CSVObsCheckedListBox.ItemCheck += CSVObsCheckedListBox_ItemCheck;

            // Enabled whether or not FindString matched any of the three entries.
            m_ExportButton.Enabled = true;
        }

        /// <summary>
        /// Context Menu Call back routine : Select All RPS Obs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        public void CVSObsCLBSelectRPSObs(object sender, EventArgs ea)
        {
            // Same detach, clear, tick, reattach order as the other presets.
            CSVObsCheckedListBox.ItemCheck -= CSVObsCheckedListBox_ItemCheck;

            List<string> l_rpsObs = new List<string>();

            // RPS preset of the depth and raw acoustic position observations.
            l_rpsObs.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.DepthObs));
            l_rpsObs.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.USBLVectorObs));

            // Clears every tick first so only the two RPS entries remain ticked.
            for (int i = 0; i < CSVObsCheckedListBox.Items.Count; i++)
            {
                CSVObsCheckedListBox.SetItemChecked(i, false);
            }

            foreach (string item in l_rpsObs)
            {
                // Prefix match that ignores case; entries not found are skipped.
                int find_index = CSVObsCheckedListBox.FindString(item);
                if (find_index != -1)
                {
                    CSVObsCheckedListBox.SetItemChecked(find_index, true);
                }
            }

            CSVObsCheckedListBox.ItemCheck += CSVObsCheckedListBox_ItemCheck;
            // Enabled whether or not FindString matched any of the two entries.
            m_ExportButton.Enabled = true;
        }
        #endregion

        /// <summary>
        /// MRAMS preset, reachable only from its button, with no context-menu entry; it ticks
        /// ObservationDepth alone.
        /// </summary>
        private void MRAMSSelectionButton_Click(object sender, EventArgs e)
        {
            // Same bulk pattern as the other presets, but with a single entry.
            CSVObsCheckedListBox.ItemCheck -= CSVObsCheckedListBox_ItemCheck;

            List<string> l_desObs = new List<string>();

            // The only entry in this preset list.
            l_desObs.Add(EnumSupport.GetDescriptionAttributeFromEnumValue(DataItemType.DepthObs));

            // Clears every tick so only the one entry remains ticked.
            for (int i = 0; i < CSVObsCheckedListBox.Items.Count; i++)
            {
                CSVObsCheckedListBox.SetItemChecked(i, false);
            }

            foreach (string item in l_desObs)
            {
                int find_index = CSVObsCheckedListBox.FindString(item);
                if (find_index != -1)
                {
                    CSVObsCheckedListBox.SetItemChecked(find_index, true);
                }
            }

            // Reattached after the bulk changes so later clicks on the list update Export again.
            CSVObsCheckedListBox.ItemCheck += CSVObsCheckedListBox_ItemCheck;

            // Enabled directly, even when FindString found no match.
            m_ExportButton.Enabled = true;
        }


        /// <summary>
        /// Context Menu Call back routine : Clear All
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ea"></param>
        public void CVSObsCLBClearAll(object sender, EventArgs ea)
        {
            // Detached so clearing many items does not run the count logic once per item.
            CSVObsCheckedListBox.ItemCheck -= CSVObsCheckedListBox_ItemCheck;
            // Unticks each item by index; items already unticked stay as they are.
            for (int i = 0; i < CSVObsCheckedListBox.Items.Count; i++)
            {
                CSVObsCheckedListBox.SetItemChecked(i, false);
            }
            // Reattached before Export is disabled directly below.
            CSVObsCheckedListBox.ItemCheck += CSVObsCheckedListBox_ItemCheck;

            // Nothing is ticked after clearing, so Export is disabled.
            m_ExportButton.Enabled = false;
        }

        #region Component Designer Generated Code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container's components before the base form's own cleanup.
            if (disposing && (components != null))
            {
                // Releases the designer container only on an explicit dispose and only when it is
                // non-null.
                components.Dispose();
            }
            // Base cleanup always runs, whether disposing is true or false.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
            this.m_ExportButton = new Ixmebex.UIControls.StandardButton();
            this.CSVGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.SelectLabel = new Ixmebex.UIControls.StandardLabel();
            this.MRAMSSelectionButton = new Ixmebex.UIControls.StandardButton();
            this.RPSSelectionButton = new Ixmebex.UIControls.StandardButton();
            this.SelectAllSelectionButton = new Ixmebex.UIControls.StandardButton();
            this.TypicalSelectionButton = new Ixmebex.UIControls.StandardButton();
            this.AlarmsAndEventsSelectionButton = new Ixmebex.UIControls.StandardButton();
            this.ClearAllSelectionButton = new Ixmebex.UIControls.StandardButton();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.CSVObsCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.m_CSVToCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_CSVFromCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.CSVToDateTimePicker = new Ixmebex.UIControls.StandardDateTimePicker();
            this.CSVFromDateTimePicker = new Ixmebex.UIControls.StandardDateTimePicker();
            this.SelectDataExportFormatLabel = new Ixmebex.UIControls.StandardLabel();
            this.ExportFolderTB = new Ixmebex.UIControls.StandardTextBox();
            this.ExportFolderLbl = new Ixmebex.UIControls.StandardLabel();
            this.PlotCSVGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.PlotCSVDescLabel = new Ixmebex.UIControls.StandardLabel();
            this.PlotCSVToCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.PlotCSVFromCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.PlotCSVToDateTimePicker = new Ixmebex.UIControls.StandardDateTimePicker();
            this.PlotCSVFromDateTimePicker = new Ixmebex.UIControls.StandardDateTimePicker();
            this.ExportFileNameTB = new Ixmebex.UIControls.StandardTextBox();
            this.ExportFileNameLbl = new Ixmebex.UIControls.StandardLabel();
            this.m_CancelButton = new Ixmebex.UIControls.StandardButton();
            this.RxRecordsTB = new Ixmebex.UIControls.StandardTextBox();
            this.RecordsNumLBL = new Ixmebex.UIControls.StandardLabel();
            this.m_TimeOrderedCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.m_IncludeHeaderCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.DataExportFormatCombo = new ProteusCombo();
            this.CSVGroupBox.SuspendLayout();
            this.PlotCSVGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseButton.BorderWidth = 2;
            this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CloseButton.Checked = false;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.HideImageWhenDisabled = false;
            this.m_CloseButton.HorizontalImageOverlapWithText = 0;
            this.m_CloseButton.Image = null;
            this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.InsideBorderMargin = 2;
            this.m_CloseButton.Label = "Close";
            this.m_CloseButton.Location = new System.Drawing.Point(625, 400);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.OrangeLook = false;
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
            this.m_CloseButton.TabIndex = 1;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ClosePB_Click);
            // 
            // m_ExportButton
            // 
            this.m_ExportButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ExportButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ExportButton.BorderWidth = 2;
            this.m_ExportButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ExportButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_ExportButton.Checked = false;
            this.m_ExportButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ExportButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ExportButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ExportButton.HideImageWhenDisabled = false;
            this.m_ExportButton.HorizontalImageOverlapWithText = 0;
            this.m_ExportButton.Image = null;
            this.m_ExportButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ExportButton.InsideBorderMargin = 2;
            this.m_ExportButton.Label = "Export";
            this.m_ExportButton.Location = new System.Drawing.Point(543, 400);
            this.m_ExportButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ExportButton.Name = "m_ExportButton";
            this.m_ExportButton.OrangeLook = false;
            this.m_ExportButton.PressShift = 2;
            this.m_ExportButton.Size = new System.Drawing.Size(80, 60);
            this.m_ExportButton.TabIndex = 0;
            this.m_ExportButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ExportButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ExportButton.Toggle = false;
            this.m_ExportButton.UseButtonPressedBorderColour = true;
            this.m_ExportButton.VerticalTextShift = 0;
            this.m_ExportButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.ExportPB_Click);
            // 
            // CSVGroupBox
            // 
            this.CSVGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.CSVGroupBox.BackColor = System.Drawing.Color.Black;
            this.CSVGroupBox.Controls.Add(this.SelectLabel);
            this.CSVGroupBox.Controls.Add(this.MRAMSSelectionButton);
            this.CSVGroupBox.Controls.Add(this.RPSSelectionButton);
            this.CSVGroupBox.Controls.Add(this.SelectAllSelectionButton);
            this.CSVGroupBox.Controls.Add(this.TypicalSelectionButton);
            this.CSVGroupBox.Controls.Add(this.AlarmsAndEventsSelectionButton);
            this.CSVGroupBox.Controls.Add(this.ClearAllSelectionButton);
            this.CSVGroupBox.Controls.Add(this.standardLabel2);
            this.CSVGroupBox.Controls.Add(this.CSVObsCheckedListBox);
            this.CSVGroupBox.Controls.Add(this.m_CSVToCheckBox);
            this.CSVGroupBox.Controls.Add(this.m_CSVFromCheckBox);
            this.CSVGroupBox.Controls.Add(this.CSVToDateTimePicker);
            this.CSVGroupBox.Controls.Add(this.CSVFromDateTimePicker);
            this.CSVGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.CSVGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.CSVGroupBox.Location = new System.Drawing.Point(10, 41);
            this.CSVGroupBox.Name = "CSVGroupBox";
            this.CSVGroupBox.Size = new System.Drawing.Size(693, 251);
            this.CSVGroupBox.TabIndex = 2;
            this.CSVGroupBox.TabStop = false;
            // 
            // SelectLabel
            // 
            this.SelectLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectLabel.BackColor = System.Drawing.Color.Black;
            this.SelectLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.SelectLabel.Location = new System.Drawing.Point(612, 14);
            this.SelectLabel.Name = "SelectLabel";
            this.SelectLabel.Size = new System.Drawing.Size(49, 17);
            this.SelectLabel.TabIndex = 12;
            this.SelectLabel.Text = "Select";
            // 
            // MRAMSSelectionButton
            // 
            this.MRAMSSelectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MRAMSSelectionButton.BackColor = System.Drawing.Color.Transparent;
            this.MRAMSSelectionButton.BorderWidth = 2;
            this.MRAMSSelectionButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.MRAMSSelectionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.MRAMSSelectionButton.Checked = false;
            this.MRAMSSelectionButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.MRAMSSelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.MRAMSSelectionButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.MRAMSSelectionButton.HideImageWhenDisabled = false;
            this.MRAMSSelectionButton.HorizontalImageOverlapWithText = 0;
            this.MRAMSSelectionButton.Image = null;
            this.MRAMSSelectionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.MRAMSSelectionButton.InsideBorderMargin = 2;
            this.MRAMSSelectionButton.Label = "MRAMS";
            this.MRAMSSelectionButton.Location = new System.Drawing.Point(581, 166);
            this.MRAMSSelectionButton.Margin = new System.Windows.Forms.Padding(1);
            this.MRAMSSelectionButton.Name = "MRAMSSelectionButton";
            this.MRAMSSelectionButton.OrangeLook = false;
            this.MRAMSSelectionButton.PressShift = 2;
            this.MRAMSSelectionButton.Size = new System.Drawing.Size(106, 30);
            this.MRAMSSelectionButton.TabIndex = 11;
            this.MRAMSSelectionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.MRAMSSelectionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.MRAMSSelectionButton.Toggle = false;
            this.MRAMSSelectionButton.UseButtonPressedBorderColour = true;
            this.MRAMSSelectionButton.VerticalTextShift = 0;
            this.MRAMSSelectionButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.MRAMSSelectionButton_Click);
            // 
            // RPSSelectionButton
            // 
            this.RPSSelectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RPSSelectionButton.BackColor = System.Drawing.Color.Transparent;
            this.RPSSelectionButton.BorderWidth = 2;
            this.RPSSelectionButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.RPSSelectionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.RPSSelectionButton.Checked = false;
            this.RPSSelectionButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.RPSSelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.RPSSelectionButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.RPSSelectionButton.HideImageWhenDisabled = false;
            this.RPSSelectionButton.HorizontalImageOverlapWithText = 0;
            this.RPSSelectionButton.Image = null;
            this.RPSSelectionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.RPSSelectionButton.InsideBorderMargin = 2;
            this.RPSSelectionButton.Label = "RPS";
            this.RPSSelectionButton.Location = new System.Drawing.Point(581, 134);
            this.RPSSelectionButton.Margin = new System.Windows.Forms.Padding(1);
            this.RPSSelectionButton.Name = "RPSSelectionButton";
            this.RPSSelectionButton.OrangeLook = false;
            this.RPSSelectionButton.PressShift = 2;
            this.RPSSelectionButton.Size = new System.Drawing.Size(106, 30);
            this.RPSSelectionButton.TabIndex = 11;
            this.RPSSelectionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.RPSSelectionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.RPSSelectionButton.Toggle = false;
            this.RPSSelectionButton.UseButtonPressedBorderColour = true;
            this.RPSSelectionButton.VerticalTextShift = 0;
            this.RPSSelectionButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CVSObsCLBSelectRPSObs);
            // 
            // SelectAllSelectionButton
            // 
            this.SelectAllSelectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SelectAllSelectionButton.BackColor = System.Drawing.Color.Transparent;
            this.SelectAllSelectionButton.BorderWidth = 2;
            this.SelectAllSelectionButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.SelectAllSelectionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.SelectAllSelectionButton.Checked = false;
            this.SelectAllSelectionButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.SelectAllSelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.SelectAllSelectionButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.SelectAllSelectionButton.HideImageWhenDisabled = false;
            this.SelectAllSelectionButton.HorizontalImageOverlapWithText = 0;
            this.SelectAllSelectionButton.Image = null;
            this.SelectAllSelectionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SelectAllSelectionButton.InsideBorderMargin = 2;
            this.SelectAllSelectionButton.Label = "All";
            this.SelectAllSelectionButton.Location = new System.Drawing.Point(581, 38);
            this.SelectAllSelectionButton.Margin = new System.Windows.Forms.Padding(1);
            this.SelectAllSelectionButton.Name = "SelectAllSelectionButton";
            this.SelectAllSelectionButton.OrangeLook = false;
            this.SelectAllSelectionButton.PressShift = 2;
            this.SelectAllSelectionButton.Size = new System.Drawing.Size(106, 30);
            this.SelectAllSelectionButton.TabIndex = 10;
            this.SelectAllSelectionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.SelectAllSelectionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.SelectAllSelectionButton.Toggle = false;
            this.SelectAllSelectionButton.UseButtonPressedBorderColour = true;
            this.SelectAllSelectionButton.VerticalTextShift = 0;
            this.SelectAllSelectionButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CVSObsCLBSelectAll);
            // 
            // TypicalSelectionButton
            // 
            this.TypicalSelectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TypicalSelectionButton.BackColor = System.Drawing.Color.Transparent;
            this.TypicalSelectionButton.BorderWidth = 2;
            this.TypicalSelectionButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.TypicalSelectionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.TypicalSelectionButton.Checked = false;
            this.TypicalSelectionButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.TypicalSelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.TypicalSelectionButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.TypicalSelectionButton.HideImageWhenDisabled = false;
            this.TypicalSelectionButton.HorizontalImageOverlapWithText = 0;
            this.TypicalSelectionButton.Image = null;
            this.TypicalSelectionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.TypicalSelectionButton.InsideBorderMargin = 2;
            this.TypicalSelectionButton.Label = "Typical";
            this.TypicalSelectionButton.Location = new System.Drawing.Point(581, 70);
            this.TypicalSelectionButton.Margin = new System.Windows.Forms.Padding(1);
            this.TypicalSelectionButton.Name = "TypicalSelectionButton";
            this.TypicalSelectionButton.OrangeLook = false;
            this.TypicalSelectionButton.PressShift = 2;
            this.TypicalSelectionButton.Size = new System.Drawing.Size(106, 30);
            this.TypicalSelectionButton.TabIndex = 9;
            this.TypicalSelectionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.TypicalSelectionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.TypicalSelectionButton.Toggle = false;
            this.TypicalSelectionButton.UseButtonPressedBorderColour = true;
            this.TypicalSelectionButton.VerticalTextShift = 0;
            this.TypicalSelectionButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CVSObsCLBSelectTypical);
            // 
            // AlarmsAndEventsSelectionButton
            // 
            this.AlarmsAndEventsSelectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AlarmsAndEventsSelectionButton.BackColor = System.Drawing.Color.Transparent;
            this.AlarmsAndEventsSelectionButton.BorderWidth = 2;
            this.AlarmsAndEventsSelectionButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.AlarmsAndEventsSelectionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.AlarmsAndEventsSelectionButton.Checked = false;
            this.AlarmsAndEventsSelectionButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.AlarmsAndEventsSelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.AlarmsAndEventsSelectionButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.AlarmsAndEventsSelectionButton.HideImageWhenDisabled = false;
            this.AlarmsAndEventsSelectionButton.HorizontalImageOverlapWithText = 0;
            this.AlarmsAndEventsSelectionButton.Image = null;
            this.AlarmsAndEventsSelectionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.AlarmsAndEventsSelectionButton.InsideBorderMargin = 2;
            this.AlarmsAndEventsSelectionButton.Label = "Alarms&Events";
            this.AlarmsAndEventsSelectionButton.Location = new System.Drawing.Point(581, 102);
            this.AlarmsAndEventsSelectionButton.Margin = new System.Windows.Forms.Padding(1);
            this.AlarmsAndEventsSelectionButton.Name = "AlarmsAndEventsSelectionButton";
            this.AlarmsAndEventsSelectionButton.OrangeLook = false;
            this.AlarmsAndEventsSelectionButton.PressShift = 2;
            this.AlarmsAndEventsSelectionButton.Size = new System.Drawing.Size(106, 30);
            this.AlarmsAndEventsSelectionButton.TabIndex = 8;
            this.AlarmsAndEventsSelectionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.AlarmsAndEventsSelectionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.AlarmsAndEventsSelectionButton.Toggle = false;
            this.AlarmsAndEventsSelectionButton.UseButtonPressedBorderColour = true;
            this.AlarmsAndEventsSelectionButton.VerticalTextShift = 0;
            this.AlarmsAndEventsSelectionButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CVSObsCLBSelectAlarmEvents);
            // 
            // ClearAllSelectionButton
            // 
            this.ClearAllSelectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.ClearAllSelectionButton.BackColor = System.Drawing.Color.Transparent;
            this.ClearAllSelectionButton.BorderWidth = 2;
            this.ClearAllSelectionButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.ClearAllSelectionButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.ClearAllSelectionButton.Checked = false;
            this.ClearAllSelectionButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.ClearAllSelectionButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.ClearAllSelectionButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.ClearAllSelectionButton.HideImageWhenDisabled = false;
            this.ClearAllSelectionButton.HorizontalImageOverlapWithText = 0;
            this.ClearAllSelectionButton.Image = null;
            this.ClearAllSelectionButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ClearAllSelectionButton.InsideBorderMargin = 2;
            this.ClearAllSelectionButton.Label = "Clear All";
            this.ClearAllSelectionButton.Location = new System.Drawing.Point(581, 208);
            this.ClearAllSelectionButton.Margin = new System.Windows.Forms.Padding(1);
            this.ClearAllSelectionButton.Name = "ClearAllSelectionButton";
            this.ClearAllSelectionButton.OrangeLook = false;
            this.ClearAllSelectionButton.PressShift = 2;
            this.ClearAllSelectionButton.Size = new System.Drawing.Size(106, 30);
            this.ClearAllSelectionButton.TabIndex = 7;
            this.ClearAllSelectionButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.ClearAllSelectionButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.ClearAllSelectionButton.Toggle = false;
            this.ClearAllSelectionButton.UseButtonPressedBorderColour = true;
            this.ClearAllSelectionButton.VerticalTextShift = 0;
            this.ClearAllSelectionButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CVSObsCLBClearAll);
            // 
            // standardLabel2
            // 
            this.standardLabel2.AutoSize = true;
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(20, 14);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.Size = new System.Drawing.Size(293, 18);
            this.standardLabel2.TabIndex = 0;
            this.standardLabel2.Text = "Select the observations you\'re interested in.";
            // 
            // CSVObsCheckedListBox
            // 
            this.CSVObsCheckedListBox.BackColor = System.Drawing.Color.Black;
            this.CSVObsCheckedListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.CSVObsCheckedListBox.CheckOnClick = true;
            this.CSVObsCheckedListBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.CSVObsCheckedListBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.CSVObsCheckedListBox.FormattingEnabled = true;
            this.CSVObsCheckedListBox.IntegralHeight = false;
            this.CSVObsCheckedListBox.Location = new System.Drawing.Point(303, 40);
            this.CSVObsCheckedListBox.Name = "CSVObsCheckedListBox";
            this.CSVObsCheckedListBox.Size = new System.Drawing.Size(263, 198);
            this.CSVObsCheckedListBox.TabIndex = 6;
            this.CSVObsCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CSVObsCheckedListBox_ItemCheck);
            // 
            // m_CSVToCheckBox
            // 
            this.m_CSVToCheckBox.AutoSize = true;
            this.m_CSVToCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_CSVToCheckBox.Checked = true;
            this.m_CSVToCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_CSVToCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CSVToCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CSVToCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_CSVToCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CSVToCheckBox.HighlightOnUserModify = true;
            this.m_CSVToCheckBox.Location = new System.Drawing.Point(12, 187);
            this.m_CSVToCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_CSVToCheckBox.Name = "m_CSVToCheckBox";
            this.m_CSVToCheckBox.Size = new System.Drawing.Size(40, 20);
            this.m_CSVToCheckBox.TabIndex = 5;
            this.m_CSVToCheckBox.Text = "To";
            this.m_CSVToCheckBox.UserModified = false;
            this.m_CSVToCheckBox.UseVisualStyleBackColor = false;
            // 
            // m_CSVFromCheckBox
            // 
            this.m_CSVFromCheckBox.AutoSize = true;
            this.m_CSVFromCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_CSVFromCheckBox.Checked = true;
            this.m_CSVFromCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_CSVFromCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CSVFromCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CSVFromCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_CSVFromCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_CSVFromCheckBox.HighlightOnUserModify = true;
            this.m_CSVFromCheckBox.Location = new System.Drawing.Point(12, 49);
            this.m_CSVFromCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_CSVFromCheckBox.Name = "m_CSVFromCheckBox";
            this.m_CSVFromCheckBox.Size = new System.Drawing.Size(54, 20);
            this.m_CSVFromCheckBox.TabIndex = 4;
            this.m_CSVFromCheckBox.Text = "From";
            this.m_CSVFromCheckBox.UserModified = false;
            this.m_CSVFromCheckBox.UseVisualStyleBackColor = false;
            // 
            // CSVToDateTimePicker
            // 
            this.CSVToDateTimePicker.BackColor = System.Drawing.Color.DarkBlue;
            this.CSVToDateTimePicker.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.CSVToDateTimePicker.CalendarForeColor = System.Drawing.Color.LightBlue;
            this.CSVToDateTimePicker.CalendarMonthBackground = System.Drawing.Color.Black;
            this.CSVToDateTimePicker.CalendarTitleBackColor = System.Drawing.Color.SteelBlue;
            this.CSVToDateTimePicker.CalendarTitleForeColor = System.Drawing.Color.LightBlue;
            this.CSVToDateTimePicker.CustomFormat = "yyyy MMM dd   HH\':\'mm\':\'ss";
            this.CSVToDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.CSVToDateTimePicker.ForeColor = System.Drawing.Color.Pink;
            this.CSVToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.CSVToDateTimePicker.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.CSVToDateTimePicker.HighlightForeColor = System.Drawing.Color.Black;
            this.CSVToDateTimePicker.HighlightOnUserModify = true;
            this.CSVToDateTimePicker.Location = new System.Drawing.Point(74, 185);
            this.CSVToDateTimePicker.Name = "CSVToDateTimePicker";
            this.CSVToDateTimePicker.Size = new System.Drawing.Size(214, 26);
            this.CSVToDateTimePicker.TabIndex = 2;
            this.CSVToDateTimePicker.UserModified = false;
            // 
            // CSVFromDateTimePicker
            // 
            this.CSVFromDateTimePicker.BackColor = System.Drawing.Color.DarkBlue;
            this.CSVFromDateTimePicker.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.CSVFromDateTimePicker.CalendarForeColor = System.Drawing.Color.LightBlue;
            this.CSVFromDateTimePicker.CalendarMonthBackground = System.Drawing.Color.Black;
            this.CSVFromDateTimePicker.CalendarTitleBackColor = System.Drawing.Color.SteelBlue;
            this.CSVFromDateTimePicker.CalendarTitleForeColor = System.Drawing.Color.LightBlue;
            this.CSVFromDateTimePicker.CustomFormat = "yyyy MMM dd   HH\':\'mm\':\'ss";
            this.CSVFromDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.CSVFromDateTimePicker.ForeColor = System.Drawing.Color.Pink;
            this.CSVFromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.CSVFromDateTimePicker.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.CSVFromDateTimePicker.HighlightForeColor = System.Drawing.Color.Black;
            this.CSVFromDateTimePicker.HighlightOnUserModify = true;
            this.CSVFromDateTimePicker.Location = new System.Drawing.Point(74, 46);
            this.CSVFromDateTimePicker.Name = "CSVFromDateTimePicker";
            this.CSVFromDateTimePicker.Size = new System.Drawing.Size(214, 26);
            this.CSVFromDateTimePicker.TabIndex = 1;
            this.CSVFromDateTimePicker.UserModified = false;
            // 
            // SelectDataExportFormatLabel
            // 
            this.SelectDataExportFormatLabel.AutoSize = true;
            this.SelectDataExportFormatLabel.BackColor = System.Drawing.Color.Black;
            this.SelectDataExportFormatLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectDataExportFormatLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.SelectDataExportFormatLabel.Location = new System.Drawing.Point(12, 18);
            this.SelectDataExportFormatLabel.Name = "SelectDataExportFormatLabel";
            this.SelectDataExportFormatLabel.Size = new System.Drawing.Size(91, 16);
            this.SelectDataExportFormatLabel.TabIndex = 6;
            this.SelectDataExportFormatLabel.Text = "Export Format";
            // 
            // ExportFolderTB
            // 
            this.ExportFolderTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportFolderTB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.ExportFolderTB.BackColor = System.Drawing.Color.Black;
            this.ExportFolderTB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ExportFolderTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExportFolderTB.ForeColor = System.Drawing.Color.LightBlue;
            this.ExportFolderTB.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.ExportFolderTB.HighlightForeColor = System.Drawing.Color.Black;
            this.ExportFolderTB.HighlightOnUserModify = true;
            this.ExportFolderTB.Location = new System.Drawing.Point(108, 300);
            this.ExportFolderTB.Margin = new System.Windows.Forms.Padding(5);
            this.ExportFolderTB.Multiline = true;
            this.ExportFolderTB.MultilineSupportsEnter = false;
            this.ExportFolderTB.Name = "ExportFolderTB";
            this.ExportFolderTB.ReadOnly = true;
            this.ExportFolderTB.Size = new System.Drawing.Size(593, 45);
            this.ExportFolderTB.TabIndex = 5;
            this.ExportFolderTB.UserModified = false;
            // 
            // ExportFolderLbl
            // 
            this.ExportFolderLbl.AutoSize = true;
            this.ExportFolderLbl.BackColor = System.Drawing.Color.Black;
            this.ExportFolderLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExportFolderLbl.ForeColor = System.Drawing.Color.SteelBlue;
            this.ExportFolderLbl.Location = new System.Drawing.Point(12, 302);
            this.ExportFolderLbl.Name = "ExportFolderLbl";
            this.ExportFolderLbl.Size = new System.Drawing.Size(88, 16);
            this.ExportFolderLbl.TabIndex = 13;
            this.ExportFolderLbl.Text = "Export Folder";
            // 
            // PlotCSVGroupBox
            // 
            this.PlotCSVGroupBox.BackColor = System.Drawing.Color.Black;
            this.PlotCSVGroupBox.Controls.Add(this.PlotCSVDescLabel);
            this.PlotCSVGroupBox.Controls.Add(this.PlotCSVToCheckBox);
            this.PlotCSVGroupBox.Controls.Add(this.PlotCSVFromCheckBox);
            this.PlotCSVGroupBox.Controls.Add(this.PlotCSVToDateTimePicker);
            this.PlotCSVGroupBox.Controls.Add(this.PlotCSVFromDateTimePicker);
            this.PlotCSVGroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.PlotCSVGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.PlotCSVGroupBox.Location = new System.Drawing.Point(10, 41);
            this.PlotCSVGroupBox.Name = "PlotCSVGroupBox";
            this.PlotCSVGroupBox.Size = new System.Drawing.Size(638, 251);
            this.PlotCSVGroupBox.TabIndex = 15;
            this.PlotCSVGroupBox.TabStop = false;
            // 
            // PlotCSVDescLabel
            // 
            this.PlotCSVDescLabel.BackColor = System.Drawing.Color.Black;
            this.PlotCSVDescLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.PlotCSVDescLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.PlotCSVDescLabel.Location = new System.Drawing.Point(29, 21);
            this.PlotCSVDescLabel.Name = "PlotCSVDescLabel";
            this.PlotCSVDescLabel.Size = new System.Drawing.Size(581, 109);
            this.PlotCSVDescLabel.TabIndex = 12;
            this.PlotCSVDescLabel.Text = "This is a Ixmebex file format which is used to allow easy analysis of the Job d" +
    "ata.\r\n\r\nSelect the From and To times of the information that you\'re interested in" +
    ".";
            // 
            // PlotCSVToCheckBox
            // 
            this.PlotCSVToCheckBox.AutoSize = true;
            this.PlotCSVToCheckBox.BackColor = System.Drawing.Color.Black;
            this.PlotCSVToCheckBox.Checked = true;
            this.PlotCSVToCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PlotCSVToCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.PlotCSVToCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.PlotCSVToCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.PlotCSVToCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.PlotCSVToCheckBox.HighlightOnUserModify = true;
            this.PlotCSVToCheckBox.Location = new System.Drawing.Point(390, 153);
            this.PlotCSVToCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.PlotCSVToCheckBox.Name = "PlotCSVToCheckBox";
            this.PlotCSVToCheckBox.Size = new System.Drawing.Size(43, 20);
            this.PlotCSVToCheckBox.TabIndex = 0;
            this.PlotCSVToCheckBox.Text = "To:";
            this.PlotCSVToCheckBox.UserModified = false;
            this.PlotCSVToCheckBox.UseVisualStyleBackColor = false;
            // 
            // PlotCSVFromCheckBox
            // 
            this.PlotCSVFromCheckBox.AutoSize = true;
            this.PlotCSVFromCheckBox.BackColor = System.Drawing.Color.Black;
            this.PlotCSVFromCheckBox.Checked = true;
            this.PlotCSVFromCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.PlotCSVFromCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.PlotCSVFromCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.PlotCSVFromCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.PlotCSVFromCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.PlotCSVFromCheckBox.HighlightOnUserModify = true;
            this.PlotCSVFromCheckBox.Location = new System.Drawing.Point(32, 153);
            this.PlotCSVFromCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.PlotCSVFromCheckBox.Name = "PlotCSVFromCheckBox";
            this.PlotCSVFromCheckBox.Size = new System.Drawing.Size(58, 20);
            this.PlotCSVFromCheckBox.TabIndex = 2;
            this.PlotCSVFromCheckBox.Text = "From:";
            this.PlotCSVFromCheckBox.UserModified = false;
            this.PlotCSVFromCheckBox.UseVisualStyleBackColor = false;
            // 
            // PlotCSVToDateTimePicker
            // 
            this.PlotCSVToDateTimePicker.BackColor = System.Drawing.Color.DarkBlue;
            this.PlotCSVToDateTimePicker.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.PlotCSVToDateTimePicker.CalendarForeColor = System.Drawing.Color.LightBlue;
            this.PlotCSVToDateTimePicker.CalendarMonthBackground = System.Drawing.Color.Black;
            this.PlotCSVToDateTimePicker.CalendarTitleBackColor = System.Drawing.Color.SteelBlue;
            this.PlotCSVToDateTimePicker.CalendarTitleForeColor = System.Drawing.Color.LightBlue;
            this.PlotCSVToDateTimePicker.CustomFormat = "yyyy MMM dd   HH\':\'mm\':\'ss";
            this.PlotCSVToDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.PlotCSVToDateTimePicker.ForeColor = System.Drawing.Color.Pink;
            this.PlotCSVToDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.PlotCSVToDateTimePicker.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.PlotCSVToDateTimePicker.HighlightForeColor = System.Drawing.Color.Black;
            this.PlotCSVToDateTimePicker.HighlightOnUserModify = true;
            this.PlotCSVToDateTimePicker.Location = new System.Drawing.Point(390, 186);
            this.PlotCSVToDateTimePicker.Name = "PlotCSVToDateTimePicker";
            this.PlotCSVToDateTimePicker.Size = new System.Drawing.Size(220, 26);
            this.PlotCSVToDateTimePicker.TabIndex = 1;
            this.PlotCSVToDateTimePicker.UserModified = false;
            // 
            // PlotCSVFromDateTimePicker
            // 
            this.PlotCSVFromDateTimePicker.BackColor = System.Drawing.Color.DarkBlue;
            this.PlotCSVFromDateTimePicker.CalendarFont = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.PlotCSVFromDateTimePicker.CalendarForeColor = System.Drawing.Color.LightBlue;
            this.PlotCSVFromDateTimePicker.CalendarMonthBackground = System.Drawing.Color.Black;
            this.PlotCSVFromDateTimePicker.CalendarTitleBackColor = System.Drawing.Color.SteelBlue;
            this.PlotCSVFromDateTimePicker.CalendarTitleForeColor = System.Drawing.Color.LightBlue;
            this.PlotCSVFromDateTimePicker.CustomFormat = "yyyy MMM dd   HH\':\'mm\':\'ss";
            this.PlotCSVFromDateTimePicker.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.PlotCSVFromDateTimePicker.ForeColor = System.Drawing.Color.Pink;
            this.PlotCSVFromDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.PlotCSVFromDateTimePicker.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.PlotCSVFromDateTimePicker.HighlightForeColor = System.Drawing.Color.Black;
            this.PlotCSVFromDateTimePicker.HighlightOnUserModify = true;
            this.PlotCSVFromDateTimePicker.Location = new System.Drawing.Point(32, 186);
            this.PlotCSVFromDateTimePicker.Name = "PlotCSVFromDateTimePicker";
            this.PlotCSVFromDateTimePicker.Size = new System.Drawing.Size(220, 26);
            this.PlotCSVFromDateTimePicker.TabIndex = 0;
            this.PlotCSVFromDateTimePicker.UserModified = false;
            // 
            // ExportFileNameTB
            // 
            this.ExportFileNameTB.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ExportFileNameTB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.ExportFileNameTB.BackColor = System.Drawing.Color.Black;
            this.ExportFileNameTB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ExportFileNameTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExportFileNameTB.ForeColor = System.Drawing.Color.LightBlue;
            this.ExportFileNameTB.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.ExportFileNameTB.HighlightForeColor = System.Drawing.Color.Black;
            this.ExportFileNameTB.HighlightOnUserModify = false;
            this.ExportFileNameTB.Location = new System.Drawing.Point(108, 355);
            this.ExportFileNameTB.Margin = new System.Windows.Forms.Padding(5);
            this.ExportFileNameTB.MultilineSupportsEnter = false;
            this.ExportFileNameTB.Name = "ExportFileNameTB";
            this.ExportFileNameTB.Size = new System.Drawing.Size(593, 26);
            this.ExportFileNameTB.TabIndex = 4;
            this.ExportFileNameTB.UserModified = false;
            // 
            // ExportFileNameLbl
            // 
            this.ExportFileNameLbl.AutoSize = true;
            this.ExportFileNameLbl.BackColor = System.Drawing.Color.Black;
            this.ExportFileNameLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ExportFileNameLbl.ForeColor = System.Drawing.Color.SteelBlue;
            this.ExportFileNameLbl.Location = new System.Drawing.Point(12, 361);
            this.ExportFileNameLbl.Name = "ExportFileNameLbl";
            this.ExportFileNameLbl.Size = new System.Drawing.Size(70, 16);
            this.ExportFileNameLbl.TabIndex = 17;
            this.ExportFileNameLbl.Text = "File Name";
            // 
            // m_CancelButton
            // 
            this.m_CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CancelButton.BorderWidth = 2;
            this.m_CancelButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CancelButton.Checked = false;
            this.m_CancelButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CancelButton.Enabled = false;
            this.m_CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CancelButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CancelButton.HideImageWhenDisabled = false;
            this.m_CancelButton.HorizontalImageOverlapWithText = 0;
            this.m_CancelButton.Image = null;
            this.m_CancelButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.InsideBorderMargin = 2;
            this.m_CancelButton.Label = "Cancel";
            this.m_CancelButton.Location = new System.Drawing.Point(461, 400);
            this.m_CancelButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CancelButton.Name = "m_CancelButton";
            this.m_CancelButton.OrangeLook = false;
            this.m_CancelButton.PressShift = 2;
            this.m_CancelButton.Size = new System.Drawing.Size(80, 60);
            this.m_CancelButton.TabIndex = 18;
            this.m_CancelButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CancelButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CancelButton.Toggle = false;
            this.m_CancelButton.UseButtonPressedBorderColour = true;
            this.m_CancelButton.VerticalTextShift = 0;
            this.m_CancelButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.CancelExportPB_Click);
            // 
            // RxRecordsTB
            // 
            this.RxRecordsTB.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.RxRecordsTB.BackColor = System.Drawing.Color.Black;
            this.RxRecordsTB.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.RxRecordsTB.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.RxRecordsTB.ForeColor = System.Drawing.Color.LightBlue;
            this.RxRecordsTB.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.RxRecordsTB.HighlightForeColor = System.Drawing.Color.Black;
            this.RxRecordsTB.HighlightOnUserModify = false;
            this.RxRecordsTB.Location = new System.Drawing.Point(10, 424);
            this.RxRecordsTB.Margin = new System.Windows.Forms.Padding(5);
            this.RxRecordsTB.MultilineSupportsEnter = false;
            this.RxRecordsTB.Name = "RxRecordsTB";
            this.RxRecordsTB.ReadOnly = true;
            this.RxRecordsTB.Size = new System.Drawing.Size(100, 26);
            this.RxRecordsTB.TabIndex = 2;
            this.RxRecordsTB.UserModified = false;
            // 
            // RecordsNumLBL
            // 
            this.RecordsNumLBL.AutoSize = true;
            this.RecordsNumLBL.BackColor = System.Drawing.Color.Black;
            this.RecordsNumLBL.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.RecordsNumLBL.ForeColor = System.Drawing.Color.SteelBlue;
            this.RecordsNumLBL.Location = new System.Drawing.Point(9, 404);
            this.RecordsNumLBL.Name = "RecordsNumLBL";
            this.RecordsNumLBL.Size = new System.Drawing.Size(104, 15);
            this.RecordsNumLBL.TabIndex = 20;
            this.RecordsNumLBL.Text = "Records exported";
            // 
            // m_TimeOrderedCheckBox
            // 
            this.m_TimeOrderedCheckBox.AutoSize = true;
            this.m_TimeOrderedCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_TimeOrderedCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TimeOrderedCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TimeOrderedCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_TimeOrderedCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_TimeOrderedCheckBox.HighlightOnUserModify = false;
            this.m_TimeOrderedCheckBox.Location = new System.Drawing.Point(134, 426);
            this.m_TimeOrderedCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_TimeOrderedCheckBox.Name = "m_TimeOrderedCheckBox";
            this.m_TimeOrderedCheckBox.Size = new System.Drawing.Size(131, 20);
            this.m_TimeOrderedCheckBox.TabIndex = 3;
            this.m_TimeOrderedCheckBox.Text = "Time Ordered Data";
            this.m_TimeOrderedCheckBox.UserModified = false;
            this.m_TimeOrderedCheckBox.UseVisualStyleBackColor = true;
            // 
            // m_IncludeHeaderCheckBox
            // 
            this.m_IncludeHeaderCheckBox.AutoSize = true;
            this.m_IncludeHeaderCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_IncludeHeaderCheckBox.Checked = true;
            this.m_IncludeHeaderCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.m_IncludeHeaderCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_IncludeHeaderCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_IncludeHeaderCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_IncludeHeaderCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_IncludeHeaderCheckBox.HighlightOnUserModify = false;
            this.m_IncludeHeaderCheckBox.Location = new System.Drawing.Point(313, 426);
            this.m_IncludeHeaderCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_IncludeHeaderCheckBox.Name = "m_IncludeHeaderCheckBox";
            this.m_IncludeHeaderCheckBox.Size = new System.Drawing.Size(109, 20);
            this.m_IncludeHeaderCheckBox.TabIndex = 21;
            this.m_IncludeHeaderCheckBox.Text = "Include Header";
            this.m_IncludeHeaderCheckBox.UserModified = false;
            this.m_IncludeHeaderCheckBox.UseVisualStyleBackColor = false;
            // 
            // elementHost1
            // 
            this.elementHost1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.elementHost1.Location = new System.Drawing.Point(109, 14);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(134, 26);
            this.elementHost1.TabIndex = 53;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = DataExportFormatCombo;
            // 
            // DataExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(715, 462);
            this.Controls.Add(this.m_IncludeHeaderCheckBox);
            this.Controls.Add(this.elementHost1);
            this.Controls.Add(this.m_TimeOrderedCheckBox);
            this.Controls.Add(this.RecordsNumLBL);
            this.Controls.Add(this.RxRecordsTB);
            this.Controls.Add(this.ExportFileNameLbl);
            this.Controls.Add(this.CSVGroupBox);
            this.Controls.Add(this.PlotCSVGroupBox);
            this.Controls.Add(this.ExportFileNameTB);
            this.Controls.Add(this.ExportFolderLbl);
            this.Controls.Add(this.ExportFolderTB);
            this.Controls.Add(this.SelectDataExportFormatLabel);
            this.Controls.Add(this.m_CloseButton);
            this.Controls.Add(this.m_ExportButton);
            this.Controls.Add(this.m_CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataExportForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "Data Export";
            this.Load += new System.EventHandler(this.DataExportForm_Load);
            this.CSVGroupBox.ResumeLayout(false);
            this.CSVGroupBox.PerformLayout();
            this.PlotCSVGroupBox.ResumeLayout(false);
            this.PlotCSVGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Hosts the WPF format combo inside the Windows Forms layout; InitializeComponent sets the
        /// combo as its Child.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost elementHost1;
        /// <summary>
        /// Created in InitializeComponent; Subscribe fills it with "CSV", and both the selection
        /// handler and Export read it.
        /// </summary>
        private ProteusCombo DataExportFormatCombo;
    }
}
