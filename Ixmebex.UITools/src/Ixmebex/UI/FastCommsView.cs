/*
 * Shows timestamped traffic in a scrolling text core and surrounds it with a toolbar: source and
 * highlight combos, a search box, pause and clear buttons, and a log-to-file checkbox. Lines enter
 * through AddLine, which sends each one to the core for display and, while logging is on, to a
 * text writer that a lock guards. Only the combo handlers turn a selected description string back
 * into an enum, so the HighlightMode and SourceMode setters pick a combo item and then call those
 * handlers directly. The search box colours are worked out again after anything that changes the
 * highlight mode, the search text or the colour scheme. The core is initialised on Load, after the
 * constructor has filled both combos.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.UI
{
    public partial class FastCommsView : BaseUserControl
    {
        /// <summary>
        /// Used only to build the suggested log file name, with spaces removed and an underscore
        /// added, so "Port A" becomes "PortA_"; null or empty adds nothing.
        /// </summary>
        public String TabName { get; set; }

        /// <summary>
        /// Read only when suggesting a log file name; when null, the name carries no timestamp.
        /// </summary>
        public Ixmebex.Time.ITimeProvider TimeProvider { get; set; }

        /// <summary>
        /// Guards m_FileWriter so that opening, writing and closing the log file never overlap.
        /// </summary>
        private object m_FileLockObject = new object();

        /// <summary>
        /// Null whenever no log file is open; AppendItemToFile writes nothing while it is null.
        /// </summary>
        private System.IO.TextWriter m_FileWriter;

        public enum DisplayFormat
        {
            [Description("ASCII")]
            ASCII = 0,
            [Description("Hex")]
            Hex
        };
        public enum SourceFormat
        {
            /// <summary>
            /// The description strings are the combo items, and the handler maps them back to enum
            /// values, so the two must stay in step.
            /// </summary>
            [Description("Raw")]
            Raw = 0,
            [Description("Decoded")]
            Decoded,
            [Description("Observation")]
            Observation
        };

        public FastTextCore.HighlightFormat HighlightMode
        {
            get
            {
                return this.m_FastTextCore.HighlightMode;
            }
            set
            {
                // After this, the handler works out the core's mode again from whatever the combo
                // selected, so the combo item is what takes effect.
                this.m_FastTextCore.HighlightMode = value;
                // Stays -1 when no combo item maps to the value; the handler then finds no item
                // and falls back to None with the search box disabled.
                int index = -1;
                for (int i = 0; i < this.m_HighlightModeComboBox.Count; ++i)
                {
                    var item = this.m_HighlightModeComboBox[i] as string;
                    FastTextCore.HighlightFormat v = (FastTextCore.HighlightFormat)EnumSupport.GetEnumFromDescriptionAttribute(typeof(FastTextCore.HighlightFormat), item);
                    if(v == value)
                    {
                        index = i;
                        break;
                    }
                }
                this.m_HighlightModeComboBox.SelectedIndex = index;
                this.M_HighlightModeComboBox_SelectionChangedEvent(null,null);
            }
        }

        private SourceFormat m_SourceMode = SourceFormat.Decoded;
        public SourceFormat SourceMode
        {
            get
            {
                return this.m_SourceMode;
            }
            set
            {
                // The handler called below overwrites this field from the combo selection, or sets
                // Decoded when nothing is selected.
                this.m_SourceMode = value;
                int index = -1;
                for (int i = 0; i < this.m_SourceModeComboBox.Count; ++i)
                {
                    var item = this.m_SourceModeComboBox[i] as string;
                    SourceFormat v = (SourceFormat)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SourceFormat), item);
                    if (v == value)
                    {
                        index = i;
                        break;
                    }
                }
                this.m_SourceModeComboBox.SelectedIndex = index;
                // The handler call is what updates FastTextCore.CopyRaw; setting the field alone
                // does not.
                this.M_SourceModeComboBox_SelectionChangedEvent(null, null);
            }
        }

        public string SearchText
        {
            get
            {
                return this.m_FastTextCore.SearchText;
            }
            set
            {
                // The core and the box are both given the text so they agree, and the colours then
                // depend on whether the text is empty.
                this.m_SearchTextBox.Text = value;
                this.m_FastTextCore.SearchText = value;
                SetSearchTextBoxColors();
            }
        }

        /// <summary>
        /// Ends of the brightness range used by ApplyColourScheme: an input of 0 maps to the dim
        /// value and 1 to the bright value.
        /// </summary>
        private static readonly double BrightnessDim = -0.1;
        private static readonly double BrightnessBright = 0.2;

        public FastCommsView()
        {
            InitializeComponent();

            //Handle SelectionChangedEvent event
            m_SourceModeComboBox.SelectionChangedEvent += this.M_SourceModeComboBox_SelectionChangedEvent;
            m_HighlightModeComboBox.SelectionChangedEvent += this.M_HighlightModeComboBox_SelectionChangedEvent;

            this.m_StartPauseButton.Text = "Pause";
            this.m_StartPauseButton.ForeColor = Color.Red;

            this.m_SearchTextBox.ContextMenu = new ContextMenu();

            string[] items = Conversion.GetDescriptionAttributesFromEnumType(typeof(FastTextCore.HighlightFormat));
            this.m_HighlightModeComboBox.AddRange(items);
            // Index 0 is the first description that GetDescriptionAttributesFromEnumType returns
            // for HighlightFormat.
            this.m_HighlightModeComboBox.SelectedIndex = 0;

            items = Conversion.GetDescriptionAttributesFromEnumType(typeof(SourceFormat));
            this.m_SourceModeComboBox.AddRange(items);
            // Treats the enum value as a list index, so the descriptions must come back in
            // declaration order (Raw, Decoded, Observation) for index 1 to mean Decoded.
            this.m_SourceModeComboBox.SelectedIndex = (int) SourceFormat.Decoded;

            //HACK: Page up and down navigation does not work because the keypress is eaten by the main
            //old winforms textbox. This is an imperfect but painless solution. The user has to click on
            //the fast text core, but this only has to be done once, and the navigation will work. I tried
            //a million other methods, don't waste time on them!
            foreach (Control c in this.Controls)
            {
                // Only direct child controls are hooked; controls nested inside them do not get
                // this handler.
                c.PreviewKeyDown+=new PreviewKeyDownEventHandler(control_PreviewKeyDown);
            }

            this.m_FastTextCore.ImpliedPauseEvent += new FastTextCore.ImpliedPauseDelegate(m_FastTextCore_ImpliedPauseEvent);

            //Don't fire the highlighted event, we don't need it anymore because they now appear in the correct colour
            this.m_HighlightModeComboBox.HighlightOnUserModified = false;
            this.m_SourceModeComboBox.HighlightOnUserModified = false;
        }

        /// <summary>
        /// The core reports that it has paused itself, so the button switches to Start; the next
        /// click then sees IsPaused and resumes.
        /// </summary>
        void m_FastTextCore_ImpliedPauseEvent()
        {
            this.m_StartPauseButton.Text = "Start";
            this.m_StartPauseButton.ForeColor = System.Drawing.Color.Lime;
        }

        /// <summary>
        /// Only the four navigation keys are moved to the core: focus moves there first and the key
        /// is passed on. All other keys are left to the control that received them.
        /// </summary>
        void control_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if( (e.KeyCode == Keys.Up) ||
                (e.KeyCode == Keys.Down) ||
                (e.KeyCode == Keys.PageUp) ||
                (e.KeyCode == Keys.PageDown))
            {
                this.m_FastTextCore.Focus();
                this.m_FastTextCore.ForcePreviewKeyDown(e);
            }
        }

        /// <summary>
        /// The line is written to the file whether or not the display is paused, because
        /// AppendItemToFile does not check the pause state.
        /// </summary>
        public void AddLine(DateTime dt, String msg, bool bReceive=false, int sequenceIdentifier = 0 )
        {
            this.m_FastTextCore.AddLine(dt, msg, bReceive, sequenceIdentifier);

            this.AppendItemToFile(dt, msg, bReceive, sequenceIdentifier);
        }

        public void ApplyColourScheme(Color foreColor, double brightness)
        {
            // A straight-line map of brightness onto the dim-to-bright range: 0 gives -0.1, 0.5
            // gives -0.1 + 0.3 × 0.5 = 0.05, and 1 gives 0.2. Inputs outside 0 to 1 go past the
            // range without being clamped.
            double brightnessValue = BrightnessDim + (BrightnessBright - BrightnessDim) * (brightness - 0) / 1;

            this.m_FastTextCore.SetBrightness(brightnessValue);
            SetSearchTextBoxColors();
        }

        /// <summary>
        /// Passed straight to the core's buffer limit, which the designer sets to 1000.
        /// </summary>
        public int MaxListSize
        {
            get
            {
                return this.m_FastTextCore.MaxBufferSize;
            }
            set
            {
                this.m_FastTextCore.MaxBufferSize = value;
            }
        }

        private void m_ClearButton_Click(object sender, EventArgs e)
        {
            // Clears only the display; a log file that is open keeps everything already written.
            this.m_FastTextCore.ClearLines();
        }

        private void FastCommsView_Load(object sender, EventArgs e)
        {
            // Runs on Load rather than in the constructor, after InitializeComponent and the combo
            // setup have finished.
            this.m_FastTextCore.Initialize();
            this.SetSearchTextBoxColors();
        }

        private void m_SearchTextBox_TextChanged(object sender, EventArgs e)
        {
            this.m_FastTextCore.SearchText = this.m_SearchTextBox.Text;
            this.SetSearchTextBoxColors();
        }

        private void M_HighlightModeComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var item = this.m_HighlightModeComboBox.SelectedItem as string;
            // A null or empty selection turns highlighting off and locks the search box.
            if(string.IsNullOrEmpty(item))
            {
                this.m_FastTextCore.HighlightMode = FastTextCore.HighlightFormat.None;
                this.m_SearchTextBox.Enabled = false;
                this.m_SearchTextBox.BorderStyle = BorderStyle.FixedSingle;
            }
            else
            {
                this.m_FastTextCore.HighlightMode = (FastTextCore.HighlightFormat)EnumSupport.GetEnumFromDescriptionAttribute(typeof(FastTextCore.HighlightFormat), item);
                // The search box can be edited only in Search mode; the 3D border marks it as
                // active.
                if (this.m_FastTextCore.HighlightMode == FastTextCore.HighlightFormat.SearchText)
                {
                    this.m_SearchTextBox.Enabled = true;
                    this.m_SearchTextBox.BorderStyle = BorderStyle.Fixed3D;
                }
                else
                {
                    this.m_SearchTextBox.Enabled = false;
                    this.m_SearchTextBox.BorderStyle = BorderStyle.FixedSingle;
                }
            }
            SetSearchTextBoxColors();
        }

        /// <summary>
        /// Yellow on black is shown only when Search mode is on and text is present. An empty box,
        /// or any other mode, gets the idle steel-blue on black.
        /// </summary>
        public void SetSearchTextBoxColors()
        {
            if (this.m_FastTextCore.HighlightMode == FastTextCore.HighlightFormat.SearchText)
            {
                if (this.m_SearchTextBox.Text.Length > 0)
                {
                    this.m_SearchTextBox.ForeColor = Color.Black;
                    this.m_SearchTextBox.BackColor = Color.Yellow;
                }
                else
                {
                    this.m_SearchTextBox.ForeColor = Color.SteelBlue;
                    this.m_SearchTextBox.BackColor = Color.Black;
                }
            }
            else
            {
                this.m_SearchTextBox.ForeColor = Color.SteelBlue;
                this.m_SearchTextBox.BackColor = Color.Black;
            }
        }

        private void M_SourceModeComboBox_SelectionChangedEvent(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            var item = this.m_SourceModeComboBox.SelectedItem as string;
            // With no selection, the mode falls back to Decoded but CopyRaw is left as it was.
            if (string.IsNullOrEmpty(item))
            {
                this.m_SourceMode = SourceFormat.Decoded;
            }
            else
            {
                this.m_SourceMode = (SourceFormat)EnumSupport.GetEnumFromDescriptionAttribute(typeof(SourceFormat), item);

                if (this.m_SourceMode == SourceFormat.Raw)
                {
                    // CopyRaw is set through the type name, so it is static and shared by every
                    // FastTextCore, not just this view's core.
                    FastTextCore.CopyRaw = true;
                }
                else
                {
                    FastTextCore.CopyRaw = false;
                }
            }
        }

        /// <summary>
        /// Checking the box opens the file dialog. If that fails, GetNewFileToWriteTo clears the
        /// box, which runs this handler again and calls CloseFile while the writer is already null.
        /// </summary>
        private void m_LogToFileCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.m_LogToFileCheckBox.Checked)
            {
                this.GetNewFileToWriteTo();
            }
            else
            {
                this.CloseFile();
            }
        }

        private string GetPublicFolderPath()
        {
            String strPath = "";
            OperatingSystem os = System.Environment.OSVersion;
            String strPartialPath = System.Environment.SystemDirectory;
            // Keeps the drive part of the system directory, so "C:\Windows\System32" becomes "C:".
            strPartialPath = strPartialPath.Substring(0, strPartialPath.IndexOf('\\'));
            if (os.Version.Major == 6 && os.Version.Minor == 2)
            {
                //Server 2012
                strPath = strPartialPath + @"\Users\Public\Documents";
            }
            else if (os.Version.Major == 6 && os.Version.Minor == 1)
            {
                //Windows 7
                strPath = strPartialPath + @"\Users\Public\Documents";
            }
            else if (os.Version.Major == 6 && os.Version.Minor == 0)
            {
                //Vista
                strPath = strPartialPath + @"\Users\Public\Documents";
            }
            else if (os.Version.Major == 5 && os.Version.Minor >= 1)
            {
                //XP
                strPath = strPartialPath + @"\Documents and Settings\All Users\Documents";
            }
            else
            {
                // For versions not listed, the path is empty, so the caller's folder becomes a
                // path rooted at the current drive.
                strPath = "";
            }
            return strPath;
        }

        private void GetNewFileToWriteTo()
        {
            // Any log that is already open is closed first, so each file holds a single session.
            this.CloseFile();

            var path = this.GetPublicFolderPath() + @"\Ixmebex\UserCommsLogs\";
            if (!System.IO.Directory.Exists(path))
            {
                System.IO.Directory.CreateDirectory(path);
            }

            var fileBrowse = new FileBrowseSaveForm();
            fileBrowse.InitialPath = path;
            fileBrowse.ExtensionsOfInterest = new List<string>() { "txt" };
            var tabName = string.IsNullOrEmpty(this.TabName) ? "" : this.TabName.Replace(" ", "") + "_";
            var timeString = this.TimeProvider != null ? this.TimeProvider.GetApproximateCommonTime().ToString("yyyy_MM_dd_HH_mm_ss") : "";
            // Example suggestion: "CommsLog_PortA_" followed by the time in yyyy_MM_dd_HH_mm_ss
            // form and ".txt".
            fileBrowse.SelectedFileName = "CommsLog_" + tabName + timeString + ".txt";

            bool bOKtoWrite = true;

            if (fileBrowse.ShowDialog() == DialogResult.OK)
            {
                // The path and the file name are joined directly, so SelectedPath must already end
                // with a separator.
                string strFileName = fileBrowse.SelectedPath + fileBrowse.SelectedFileName;

                if ( System.IO.File.Exists(strFileName) )
                {
                    DialogResult result = Ixmebex.UIControls.MessageForm.ShowDialog("File already exists. Overwrite?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen);
                    if ( result == DialogResult.No )
                    {
                        bOKtoWrite = false;
                    }
                }

                if ( bOKtoWrite )
                {
                    lock (this.m_FileLockObject)
                    {
                        try
                        {
                            // false means an existing file is truncated, which is why the
                            // overwrite question comes first.
                            this.m_FileWriter = new System.IO.StreamWriter(strFileName, false);
                        }
                        catch (Exception)
                        {
                            // Any failure to open leaves the writer null, and the check below
                            // turns that into a message and a cleared checkbox.
                            this.m_FileWriter = null;
                        }
                    }

                    if ( this.m_FileWriter == null )
                    {
                        Ixmebex.UIControls.MessageForm.ShowDialog("Could not create file: " + strFileName, MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                        bOKtoWrite = false;
                    }
                }
            }
            else
            {
                // user cancelled
                bOKtoWrite = false;
            }

            try
            {
                fileBrowse.Dispose();
            }
            catch
            {
            }

            if ( !bOKtoWrite )
            {
                // Every path that does not end with an open writer (cancel, declined overwrite,
                // failed open) clears the checkbox, so the checkbox does not stay on with no file
                // behind it.
                this.m_LogToFileCheckBox.Checked = false;
            }
        }

        private void AppendItemToFile(DateTime dt, string msg, bool bReceive, int sequenceIdentifier)
        {
            if (this.m_LogToFileCheckBox.Checked && this.m_FileWriter != null)
            {
                // Example: sequence 42 gives "SEQ000042". D6 pads to at least six digits and never
                // truncates. In a custom date format, "/" and ":" are replaced by the current
                // culture's separators.
                string record = dt.ToString("yyyy/MM/dd HH:mm:ss.ffffff") + "   SEQ" + sequenceIdentifier.ToString("D6") + "  " + msg;

                lock (this.m_FileLockObject)
                {
                    this.m_FileWriter.WriteLine(record);
                    // Flushing after every line keeps the file complete up to the last message
                    // even if the writer is never closed.
                    this.m_FileWriter.Flush();
                }
            }
        }

        private void CloseFile()
        {
            try
            {
                // Does nothing when no file is open, so it can be called again without harm.
                lock (this.m_FileLockObject)
                {
                    if (this.m_FileWriter != null)
                    {
                        this.m_FileWriter.Close();
                        this.m_FileWriter = null;
                    }
                }
            }
            finally
            {
                this.m_FileWriter = null;
            }
        }

        private void m_StartPauseButton_Click(object sender, EventArgs e)
        {
            // The button text names the action the next click will take: Pause while running,
            // Start while paused.
            if (this.m_FastTextCore.IsPaused())
            {
                this.m_FastTextCore.UnPause();
                this.m_StartPauseButton.Text = "Pause";
                this.m_StartPauseButton.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.m_FastTextCore.Pause();
                this.m_StartPauseButton.Text = "Start";
                this.m_StartPauseButton.ForeColor = System.Drawing.Color.Lime;
            }
        }
        protected override void SettingDayTimeColorsChanged()
        {
            // The base refresh runs first, so the combo, button and search box colours set below
            // are the last ones applied.
            base.SettingDayTimeColorsChanged();
            Ixmebex.UI.Helpers.UACHelper.SetProteusComboColours(this.Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);
            if (this.m_FastTextCore.IsPaused())
            {
                this.m_StartPauseButton.ForeColor = System.Drawing.Color.Red;
            }
            else
            {
                this.m_StartPauseButton.ForeColor = System.Drawing.Color.Lime;
            }
            SetSearchTextBoxColors();
        }
    }
}
