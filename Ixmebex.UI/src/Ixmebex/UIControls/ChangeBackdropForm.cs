/*
 * Shows the backdrop drawings held on the device as a one-column table of names without
 * extensions, previews whichever row is selected, imports new drawings and writes the chosen name
 * and east/north offset back through the reference frame manager. The caller sets
 * ReferenceFrameManager, FileTransferInterface, ExtensionsOfInterest and FileDetailsList before
 * the form loads; Load then selects the device's current backdrop row and fills the offset box. A
 * selection change loads the drawing text into the preview and compares the row's name with
 * m_OriginalBackdropFileName. That result, together with the user-modified flags of the unit-aware
 * controls, decides whether Apply is enabled. Apply sends only what changed and then takes the
 * applied name as the new baseline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Ixmebex.NReferenceFrame;
using XPTable.Models;
using XPTable.Events;
using System.Drawing;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.Colours;
using Ixmebex.Dxf;







namespace Ixmebex.UIControls
{
    public partial class ChangeBackdropForm : BaseForm
    {
        /// <summary>
        /// Interface to a system manager for transferring files
        /// between the host and device
        /// </summary>
        public IFileTransfer FileTransferInterface
        {
            get;
            set;
        }
        /// <summary>
        /// Use whilst browsing the file system for the required
        /// file to display
        /// </summary>
        public List<string> ExtensionsOfInterest
        {
            get;
            set;
        }
        /// <summary>
        /// Reference frame manager interface
        /// </summary>
        public IReferenceFrameManager ReferenceFrameManager
        {
            get;
            set;
        }
        /// <summary>
        /// List of FileDetails (structure) corresponding to the
        /// supporting file
        /// Sets the file names contained in the dialogue
        /// </summary>
        public List<IFileDetails> FileDetailsList
        {
            set
            {
                // Rows are appended to whatever the table already holds, one row per detail, using
                // only the name.
                foreach (IFileDetails detail in value)
                {
                    AddRowToTable(detail.Name);
                }
                // Sorting is skipped when the table holds zero or one row.
                if (m_FileTableModel.Rows.Count > 1)
                {
                    m_FileTable.Sort(1, SortOrder.Descending, true);
                }
            }
        }
        /// <summary>
        /// A row with this text has no drawing behind it: selecting it clears the preview instead
        /// of fetching a drawing, and Apply sends it without the .dxf suffix.
        /// </summary>
        const string NoFile = "«None»";
        /// <summary>
        /// Represents the currently selected file (without mentioning its path)
        /// </summary>
        public string FileName
        {
            get
            {
                return m_FileName;
            }
            set
            {
                // Setting the name here neither selects a table row nor changes
                // m_bSelectionChanged, so Apply sends it only if that flag is already true.
                m_FileName = value;
            }
        }
        /// <summary>
        /// FileName uses this to retrieve data
        /// </summary>
        private string m_FileName = string.Empty;
        /// <summary>
        /// A flag that signals a selection change - the default has been changed
        /// </summary>
        private bool m_bSelectionChanged;
        /// <summary>
        /// Remember this in order to determine whether or not the dialog has been
        /// modified
        /// </summary>
        private string m_OriginalBackdropFileName = string.Empty;
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ChangeBackdropForm()
        {
            InitializeComponent();
            ApplicationColours.SetContainerControlColours(this);
            LayoutControl();

            // Default settings
            ReferenceFrameManager = null;
            FileTransferInterface = null;
            ExtensionsOfInterest = null;


            // Ensure hidden buttons aren't enabled
            m_ApplyButton.HideImageWhenDisabled = true;
            m_HiddenAcceptButton.Enabled = false;
            // Apply stays disabled until SetApplyButtonState finds a modified control or a changed
            // selection.
            m_ApplyButton.Enabled = false;
            m_ApplyButton.Visible = true;

            m_CloseButton.Image = ImageProvider.GetCloseImage();
            m_ApplyButton.Image = ImageProvider.GetTickImage();

            // Content and unit changes in any unit-aware child control, such as the offset box,
            // come back through UnitAwareControlChangeEventHandler and re-evaluate Apply.
            Helpers.SubscribeToUnitAwareControlChanges(this.Controls, UnitAwareControlChangeEventHandler);

            m_FileTable.ImageList = new ImageList();
            m_FileTable.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_FileTable.ImageList.ImageSize = new System.Drawing.Size(32, 32);
            m_FileTable.ImageList.TransparentColor = Color.Transparent;

            m_FileTable.SortedColumnBackColor = Color.FromArgb(20, 255, 255, 255);
        }
        #endregion
        /// <summary>
        /// Tracks changes in the unit aware controls
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="args">args</param>
        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            // Only content and unit changes re-evaluate Apply; every other change type is ignored.
            switch (args.ChangeType)
            {
                case ChangeType.ContentChanged:
                case ChangeType.UnitChanged:
                    SetApplyButtonState();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Sets the enabled state of the apply button
        /// </summary>
        private void SetApplyButtonState()
        {
            bool anyChanged = Helpers.HasAtLeastOneUnitAwareControlChanged(this.Controls);
            // For example, if the user edits the eastings while keeping the original row,
            // anyChanged is true and Apply is enabled. Reselecting the original row with no edits
            // disables it again.
            m_ApplyButton.Enabled = anyChanged || m_bSelectionChanged;
        }
        /// <summary>
        /// Layout the control 
        /// This method exists because VS disappears when you try to 
        /// resize the controls in the designer window!
        /// </summary>
        protected void LayoutControl()
        {
            m_FileTable.ImageList = new ImageList();
            m_FileTable.ImageList.ColorDepth = ColorDepth.Depth32Bit;
            m_FileTable.ImageList.ImageSize = new System.Drawing.Size(32, 32);
            m_FileTable.ImageList.TransparentColor = Color.Transparent;


            // Taller than the designer's 20 so each row fits a 32-pixel image.
            m_FileTableModel.RowHeight = 37;
            m_FileTable.Font = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
            m_FileTable.HeaderFont = new System.Drawing.Font("Microsoft Sans Serif", 12.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);

            m_FileColumnModel.HeaderHeight = 30;
            m_FileNameColumn.Width = 200;

        }
        /// <summary>
        /// Add a row an entry, from a string
        /// </summary>
        /// <param name="name">File name</param>
        /// <returns>A Row object</returns>
        private Row AddRowToTable(string name)
        {
            Row row = new Row();

            Cell nameCell = new Cell();
            Cell modifiedDateCell = new Cell();
            Cell sizeCell = new Cell();

            // The cell text is the bare name that Find matches and that the selection and apply
            // handlers extend with ".dxf".
            nameCell.Text = name;

            nameCell.Editable = false;
            row.Cells.AddRange(new Cell[] { nameCell });
            m_FileTableModel.Rows.Add(row);

            return row;
        }
        /// <summary>
        /// Browse button clicked
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event</param>
        private void m_BrowseButton_Click(object sender, EventArgs e)
        {
            ShapeFileBrowseForm ff = new ShapeFileBrowseForm();
            ff.Mode = BrowseMode.Load;
            ff.ShowAcceptButton = true;
            ff.CancelButtonLook = CancelButtonLook.Close;
            ff.ExtensionsOfInterest = this.ExtensionsOfInterest;
            ff.WindowState = FormWindowState.Maximized;
            ff.AllowMultiSelect = false;
            try
            {
            // Continues only on OK with at least one file; since multi-select is off, only the
            // first selected file is used.
            if (ff.ShowDialog() == DialogResult.OK && ff.SelectedFiles != null && ff.SelectedFiles.Count > 0)
            {
                // Without a transfer interface the browse dialog still runs, but nothing is
                // imported.
                if (this.FileTransferInterface != null)
                {
                    string shapeNameUnits = System.IO.Path.GetFileNameWithoutExtension(new System.IO.FileInfo(ff.SelectedFiles[0]).Name);
                    UnitValue shapeUnits = ff.ShapeFileUnits;
                    string ext = System.IO.Path.GetExtension(ff.SelectedFiles[0]);
                    string sourceFilePath = System.IO.Path.GetDirectoryName(ff.SelectedFiles[0]);
                    if (string.Compare(ext, ".sdm", true) == 0)
                    {
                        shapeUnits = UnitValue.Meters; //SDM files are always in meters
                    }
                    // The stored name joins the file name and the unit text, so
                    // "C:\charts\harbour.sdm" becomes "harbour_" followed by the meters text, and
                    // it is later sent with ".sdm" appended.
                    shapeNameUnits = shapeNameUnits + "_" + DisplayUnits.ConvertUnitValueToString(shapeUnits);
                    // If a row with the same name already exists, compared ignoring case, the
                    // import is skipped without a message.
                    if (Find(shapeNameUnits) == null)
                    {
                        string txt = System.IO.File.ReadAllText(ff.SelectedFiles[0]);
                        // Parsing the whole file in the preview checks that it can be read. The
                        // preview is cleared afterwards either way, so it no longer shows the
                        // selected row's drawing.
                        bool bSuccessfulDXFImport = m_DxfPreview.LoadShapeFromString(txt);
                        m_DxfPreview.Clear();
                        if (bSuccessfulDXFImport)
                        {
                            // The file keeps its own extension on the device, and the new row is
                            // added at the end without re-sorting.
                            FileTransferInterface.SendFile(ff.SelectedFiles[0], shapeNameUnits + ext);
                            AddRowToTable(shapeNameUnits);
                        }
                        else
                        {
                            string err = "";
                            err += "The file cannot be imported.";
                            err += "\r\n";
                            err += "\r\n";
                            err += "This DXF file is not compatible with this application.";
                            MessageForm.ShowDialog(err, MessageBoxButtons.OK);
                        }
                    }
                }
            }
            }
            finally
            {
            try
            {
                // The browse form is disposed whatever the outcome of the import, and any
                // exception from disposing is ignored.
                ff.Dispose();
            }
            catch { }
            }
        }

        private void ChangeBackdropForm_Load(object sender, EventArgs e)
        {
            ApplicationColours.SetContainerControlColours(this);
            LayoutControl();
            // Sort out which is the selected file
            if (ReferenceFrameManager != null)
            {
                // Set the default combo selection from info sent by the device
                string ff = ReferenceFrameManager.GetEditorDataBackdropFileName();
                // The device name carries an extension, and table rows do not, so the extension is
                // stripped before matching.
                m_OriginalBackdropFileName = System.IO.Path.GetFileNameWithoutExtension(ff);

                Row backdropFile = Find(m_OriginalBackdropFileName);
                if (backdropFile != null)
                {
                    // The baseline is set first so that the SelectionChanged raised here sees the
                    // same name and leaves m_bSelectionChanged false while loading the preview.
                    m_FileTableModel.Selections.SelectCells(backdropFile.Index, 0, backdropFile.Index, 0);
                }
                // Now get the offset info
                System.Drawing.PointF ff2 = ReferenceFrameManager.GetEditorDataBackdropOffset();
                // The offset point holds eastings in X and northings in Y, matching the order
                // Apply writes back.
                m_OffsetBox.Eastings = ff2.X;
                m_OffsetBox.Northings = ff2.Y;

                // Filling the offset box marks it modified, so the flags are cleared here to keep
                // Apply disabled until the user makes a real change.
                Helpers.ClearUserModified(this.Controls);
                SetApplyButtonState();
            }
        }

        private void m_ApplyButton_Click(object sender, EventArgs e)
        {
            if (ReferenceFrameManager != null)
            {
                if (m_bSelectionChanged)
                {
                    string ff = m_FileName;
                    if (ff != NoFile)
                    {
                        // For example, "harbour_m" is sent as "harbour_m.dxf", while the none
                        // entry is sent unchanged.
                        ff += ".dxf";
                    }
                    ReferenceFrameManager.SetEditorDataBackdropFileName(ff);
                    // The applied name becomes the new baseline, so reselecting it later counts as
                    // no change.
                    m_OriginalBackdropFileName = m_FileName;
                    m_bSelectionChanged = false;
                }
                if (m_OffsetBox.UserModified)
                {
                    // The offset is sent only when the user edited it, narrowed from double to
                    // float.
                    ReferenceFrameManager.SetEditorDataBackdropOffset(new PointF((float)(m_OffsetBox.Eastings), (float)(m_OffsetBox.Northings)));
                }
                Helpers.ClearUserModified(this.Controls);
                SetApplyButtonState();
                // Setting DialogResult on a form shown with ShowDialog also closes it.
                this.DialogResult = DialogResult.OK;
            }
        }

        private void m_CloseButton_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void m_HiddenAcceptButton_Click(object sender, EventArgs e)
        {
            // Enter reaches this hidden button as the form's AcceptButton and applies only when
            // Apply itself is enabled.
            if (m_ApplyButton.Enabled)
            {
                m_ApplyButton_Click(null, null);
            }
        }

        private void m_HiddenCancelButton_Click(object sender, EventArgs e)
        {
            // Escape reaches this hidden button as the form's CancelButton.
            if (m_CloseButton.Enabled)
            {
                m_CloseButton_Click(null, null);
            }
        }
        /// <summary>
        /// Invokes the file to be shown in the dxfPreview
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Args</param>
        private void m_FileTableModel_SelectionChanged(object sender, SelectionEventArgs e)
        {
            try
            {
                // Get the selection information
                int[] newSelectedIndicies = e.NewSelectedIndicies;

                if (newSelectedIndicies.Length > 0)
                {
                    this.Cursor = Cursors.WaitCursor;

                    // Only the first selected index is used, because each row holds a single cell.
                    int selectionTableIndex = newSelectedIndicies[0];

                    Row selectedRow = m_FileTableModel.Rows[selectionTableIndex];
                    // Reselecting the same name skips re-evaluating the flag, but the preview is
                    // still reloaded below.
                    if (m_FileName != selectedRow.Cells[0].Text)
                    {
                        m_FileName = selectedRow.Cells[0].Text;
                        // The comparison is exact, so a name that differs from the baseline only
                        // by case counts as a change.
                        m_bSelectionChanged = (m_FileName != m_OriginalBackdropFileName);
                        SetApplyButtonState();
                    }

                    if (ReferenceFrameManager != null)
                    {
                        if (m_FileName == NoFile)
                        {
                            m_DxfPreview.Clear();
                        }
                        else
                        {
                            // The drawing is fetched from the device as text by its bare name plus
                            // ".dxf".
                            string shapeString = ReferenceFrameManager.GetEditorDataBackdropAsString(m_FileName + ".dxf");
                            m_DxfPreview.LoadShapeFromString(shapeString);
                        }
                    }

                    this.Cursor = Cursors.Arrow;
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching or parsing leaves the preview empty and is logged
                // rather than shown.
                m_DxfPreview.Clear();
                this.Cursor = Cursors.Arrow;
                WindowsEvent.Log(ex);
            }
        }

        private void m_FileTable_CellDoubleClick(object sender, XPTable.Events.CellMouseEventArgs e)
        {
        }

        private bool IsNameInFileDetailsList()
        {
            return IsNameInFileDetailsList(m_FileName);
        }

        private bool IsNameInFileDetailsList(string name)
        {
            bool isNameInList = false;

            foreach (Row row in m_FileTableModel.Rows)
            {
                // Matching uses the current culture and ignores case; a null or empty name never
                // matches any row.
                if (!String.IsNullOrEmpty(name) && (name.Equals(row.Cells[0].Text, StringComparison.CurrentCultureIgnoreCase)))
                {
                    isNameInList = true;
                    break;
                }
            }

            return (isNameInList);
        }

        /// <summary>
        /// Returns the first row whose name matches under the same case-insensitive rule, or null.
        /// Load uses it to find the current backdrop, and import uses it to skip duplicate names.
        /// </summary>
        private Row Find(string name)
        {
            Row resRow = null;

            foreach (Row row in m_FileTableModel.Rows)
            {
                if (!String.IsNullOrEmpty(name) && (name.Equals(row.Cells[0].Text, StringComparison.CurrentCultureIgnoreCase)))
                {
                    resRow = row;
                    break;
                }
            }

            return (resRow);
        }
    }
}
