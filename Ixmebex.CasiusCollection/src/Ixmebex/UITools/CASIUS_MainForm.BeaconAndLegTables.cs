/*
 * Keeps two table panels on the window in step with the data. One table has a row per beacon
 * reference frame, showing its name, its state images and an observation count. The other has a
 * row per collected data leg, showing a use check box and its from and to times. Each table is
 * reset to a header row plus one empty trailing row. A new row always goes into that trailing row
 * and RowCount is then raised, so the header stays at row 0 and the last row stays empty. Beacon
 * rows are found again by the ReferenceFrameUID stored in the name box's Tag, which is how the
 * added, deleted, changed and parent-changed handlers reach the controls they update.
 */
using Ixmebex.Colours;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Helper;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.TrackerObservations;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UITools
{
    public partial class CASIUS_MainForm : BaseForm
    {
        /// <summary>
        /// Detaches every handler this form attached, so event sources that outlive the form stop
        /// calling into it. Removing with a method group builds a delegate equal to the one that
        /// was added, which is what lets -= find and remove it. Only the three managers and panels
        /// are null-checked; the five combos are called without a check, so they must exist when
        /// this runs. base.UnSubscribe runs last, after this class's own handlers are gone.
        /// </summary>
        public override void UnSubscribe()
        {
            ExportPhaseCompleteEvent -= ExportPhaseCompleteEventHandler;
            ArchivePhaseCompleteEvent -= ArchivePhaseCompleteEventHandler;

            if (m_ReferenceFrameManager != null)
            {
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                m_ReferenceFrameManager.UnSubscribeTo_ReferenceFrameParentChanged(ReferenceFrameParentChangedHandler);
            }
            if (m_NavDeviceStatusPanel != null)
            {
                m_NavDeviceStatusPanel.StatusPanelChangeEvent -= NavDeviceStatusPanelChangeHandler;
            }
            if (m_ObservationManager != null)
            {
                m_ObservationManager.UnSubscribeTo_MeasuredRanges(MeasuredRangesHandler);
            }

            m_TransceiverCombo.UnSubscribe();
            m_BeaconCombo.UnSubscribe();
            m_GPSCombo.UnSubscribe();
            m_HeadingCombo.UnSubscribe();
            m_AttitudeCombo.UnSubscribe();
            base.UnSubscribe();
        }

        //..Utility methods

        private void ClearAndInitializeBeaconTable()
        {
            // Rebuilds the beacon table from nothing: three columns, header labels in row 0, and
            // RowCount 2 so that row 1 is the empty trailing row that AddBeaconRow fills next. Any
            // exception is logged and swallowed, which leaves the table however far the reset got.
            try
            {
                m_BeaconsTable.SuspendLayout();
                m_BeaconsTable.AutoScroll = true;
                // Clearing Controls drops every beacon row at once; the header labels are added
                // back below, so they survive the reset.
                List<Control> oldRowControls = new List<Control>();
                foreach (Control c in m_BeaconsTable.Controls)
                {
                    if (c != m_NameLabel && c != m_LegCountLabel)
                        oldRowControls.Add(c);
                }
                m_BeaconsTable.Controls.Clear();
                foreach (Control c in oldRowControls)
                {
                    Font rowFont = c is StandardTextBoxWithImages ? (c as StandardTextBoxWithImages).TextBox.Font : (c is NumericBox ? c.Font : null);
                    c.Dispose();
                    if (rowFont != null) rowFont.Dispose();
                }

                m_BeaconsTable.RowCount = 0;
                m_BeaconsTable.RowStyles.Clear();

                // Counts and styles are both reset, so the grid is rebuilt only from the styles
                // added below.
                m_BeaconsTable.ColumnCount = 0;
                m_BeaconsTable.ColumnStyles.Clear();

                m_BeaconsTable.ColumnCount = 3;

                // Column widths are 154 px for the name box and 120 px for the observation count,
                // and the third column takes whatever width is left. That third column never gets
                // a control in beacon rows.
                m_BeaconsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 154f));
                m_BeaconsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
                m_BeaconsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

                m_BeaconsTable.Controls.Add(m_NameLabel, 0, 0);
                m_BeaconsTable.Controls.Add(m_LegCountLabel, 1, 0);

                // There are two rows: the header at 0 and the empty trailing row at 1.
                // GetBeaconRowControls scans rows 1 to RowCount - 2, which here is no row at all,
                // so an empty table yields no match.
                m_BeaconsTable.RowCount = 2;
                m_BeaconsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));
                m_BeaconsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));

                m_BeaconsTable.ResumeLayout();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_CLEAR_BEACON_TABLE_EXCEPTION);
            }
        }

        /// <summary>
        /// Finds the row whose name box Tag matches uid and returns its row number and its two
        /// controls. It returns null when no row matches or the scan throws. Row 0 (the header) and
        /// row RowCount - 1 (the empty trailing row) are skipped. For example, after two beacons
        /// are added RowCount is 4, so rows 1 and 2 are searched.
        /// </summary>
        private CASIUSBeaconRowInfo GetBeaconRowControls(ReferenceFrameUID uid)
        {
            CASIUSBeaconRowInfo bri = null;

            try
            {
                for (int i = 1; i <= m_BeaconsTable.RowCount - 2; i++)
                {
                    StandardTextBoxWithImages tb = m_BeaconsTable.GetControlFromPosition(0, i) as StandardTextBoxWithImages;

                    // Both sides are converted to BaseUID before ==, so the match uses the ==
                    // resolved for BaseUID. A row whose controls were removed gives a null tb here
                    // and is passed over.
                    if (tb != null && tb.Tag != null &&
                        (tb.Tag as ReferenceFrameUID) as BaseUID == uid as BaseUID)
                    {
                        bri = new CASIUSBeaconRowInfo();

                        bri.RowNumber = i;
                        bri.UID = uid;
                        bri.BeaconNameAndImagesBox = m_BeaconsTable.GetControlFromPosition(0, i) as StandardTextBoxWithImages;
                        bri.CollectedObservationsNumericBox = m_BeaconsTable.GetControlFromPosition(1, i) as NumericBox;

                        // Stops at the first match, so if two rows carry the same UID only the
                        // upper one is returned.
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_GET_BEACON_ROW_CONTROLS_EXCEPTION);
            }

            return bri;
        }

        /// <summary>
        /// Adds a row for every reference frame of type BeaconDeviceUID, in the order the manager
        /// returns them. It does not clear the table first, so it relies on
        /// ClearAndInitializeBeaconTable having run. If it fails part-way, the failure is logged
        /// and the rows added so far stay.
        /// </summary>
        private void PopulateBeaconTable()
        {
            try
            {
                foreach (ReferenceFrameUID uid in m_ReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID)))
                {
                    AddBeaconRow(uid);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_POPULATE_BEACON_TABLE_EXCEPTION);
            }
        }

        /// <summary>
        /// Appends by inserting at RowCount - 1, the empty trailing row; InsertBeaconRow then
        /// raises RowCount so a new empty row follows. For example, with RowCount 3 (one beacon in
        /// row 1), the new beacon goes into row 2 and RowCount becomes 4.
        /// </summary>
        private void AddBeaconRow(ReferenceFrameUID uid)
        {
            try
            {
                int nRow = m_BeaconsTable.RowCount - 1;
                InsertBeaconRow(uid, nRow);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_ADD_BEACON_ROW_EXCEPTION);
            }
        }

        /// <summary>
        /// Builds a beacon row at nRow with a read-only name box and a read-only observation count.
        /// RowCount is raised by one on every call, whatever nRow is, so the table always grows at
        /// the bottom.
        /// </summary>
        private void InsertBeaconRow(ReferenceFrameUID uid, int nRow)
        {
            try
            {
                m_BeaconsTable.RowCount++;

                // The name box's Tag holds uid and is the key GetBeaconRowControls matches on; the
                // count box is tagged the same way.
                StandardTextBoxWithImages beaconNameAndImagesBox = new StandardTextBoxWithImages();
                NumericBox collectedObservationsNumericBox = new NumericBox();

                // Layout is suspended on both the table and the form while the controls are set
                // up, so the table lays out once at the end rather than after each change.
                m_BeaconsTable.SuspendLayout();
                SuspendLayout();

                // Row styles are rebuilt for every row, so each row, including the new trailing
                // one, has a style and the same fixed 34 px height.
                m_BeaconsTable.RowStyles.Clear();
                for (int i = 0; i < m_BeaconsTable.RowCount; i++)
                {
                    m_BeaconsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));
                }

                //..Beacon Name and Images Box
                beaconNameAndImagesBox.Tag = uid;
                beaconNameAndImagesBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
                beaconNameAndImagesBox.TextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                beaconNameAndImagesBox.TextBox.BackColor = System.Drawing.Color.Black;
                beaconNameAndImagesBox.TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                beaconNameAndImagesBox.TextBox.ForeColor = System.Drawing.Color.LightBlue;
                beaconNameAndImagesBox.TextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                beaconNameAndImagesBox.TextBox.HighlightForeColor = System.Drawing.Color.Black;
                beaconNameAndImagesBox.TextBox.HighlightOnUserModify = true;
                beaconNameAndImagesBox.TextBox.Multiline = true;
                beaconNameAndImagesBox.TextBox.MultilineSupportsEnter = false;
                // With ReadOnly set and UserModified false, the name is only written from code, as
                // UpdateUIAfterReferenceFrameChanged does when the name field changes.
                beaconNameAndImagesBox.TextBox.ReadOnly = true;
                beaconNameAndImagesBox.TextBox.UserModified = false;
                beaconNameAndImagesBox.TextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                beaconNameAndImagesBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                // Location and Size are set, but the table places the control in its cell and the
                // four-sided anchor stretches it to fill that cell.
                beaconNameAndImagesBox.Location = new System.Drawing.Point(3, 32);
                beaconNameAndImagesBox.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
                beaconNameAndImagesBox.Size = new System.Drawing.Size(114, 26);
                beaconNameAndImagesBox.Name = "xxxBeaconNameAndImagesBox";

                //..Collected Observations NumericBox
                collectedObservationsNumericBox.Tag = uid;
                collectedObservationsNumericBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
                collectedObservationsNumericBox.BackColor = System.Drawing.Color.Black;
                collectedObservationsNumericBox.DecimalPlaces = 0;
                collectedObservationsNumericBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                collectedObservationsNumericBox.ForeColor = System.Drawing.Color.LightBlue;
                collectedObservationsNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                collectedObservationsNumericBox.HighlightForeColor = System.Drawing.Color.Black;
                collectedObservationsNumericBox.HighlightOnUserModify = true;
                collectedObservationsNumericBox.Location = new System.Drawing.Point(768, 31);
                collectedObservationsNumericBox.Margin = new System.Windows.Forms.Padding(2);
                collectedObservationsNumericBox.MaxValue = 1000000000000000000;
                collectedObservationsNumericBox.MinValue = -1000000000000000000;
                collectedObservationsNumericBox.Multiline = true;
                collectedObservationsNumericBox.Name = "xxxCollectedObservationsNumericBox";
                collectedObservationsNumericBox.ReadOnly = true;
                collectedObservationsNumericBox.Size = new System.Drawing.Size(79, 28);
                collectedObservationsNumericBox.TabIndex = 2;
                collectedObservationsNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                collectedObservationsNumericBox.UserModified = false;
                // Every new row starts with a count of 0 marked valid; nothing in this method
                // reads the beacon's observations.
                collectedObservationsNumericBox.Value = 0;
                collectedObservationsNumericBox.Valid = true;
                collectedObservationsNumericBox.WordWrap = false;
                collectedObservationsNumericBox.BorderStyle = BorderStyle.None;

                // Only columns 0 and 1 get controls; column 2 stays empty in beacon rows.
                m_BeaconsTable.Controls.Add(beaconNameAndImagesBox, 0, nRow);
                m_BeaconsTable.Controls.Add(collectedObservationsNumericBox, 1, nRow);

                // Set colours appropriately for datum status
                ApplicationColours.AssignColoursToTextBox(collectedObservationsNumericBox);

                // ResumeLayout(false) followed by PerformLayout lays the table out once, now. The
                // form is then resumed without a layout pass of its own.
                m_BeaconsTable.ResumeLayout(false);
                m_BeaconsTable.PerformLayout();

                ResumeLayout(false);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_INSERT_BEACON_ROW_EXCEPTION);
            }
        }

        /// <summary>
        /// Removes the controls of the uid's row from every column. RowCount and the row styles are
        /// left as they are, so an empty 34 px row remains and later searches pass over it. New
        /// beacons still go into the trailing row below it. Any exception is logged.
        /// </summary>
        private void RemoveBeaconRow(ReferenceFrameUID uid)
        {
            try
            {
                CASIUSBeaconRowInfo bri = GetBeaconRowControls(uid);

                for (int i = 0; i < m_BeaconsTable.ColumnCount; i++)
                {
                    // A column with no control in that row gives null from GetControlFromPosition,
                    // as column 2 does for every beacon row.
                    m_BeaconsTable.Controls.Remove(m_BeaconsTable.GetControlFromPosition(i, bri.RowNumber));
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_REMOVE_BEACON_ROW_EXCEPTION);
            }
        }

        /// <summary>
        /// Applies the same reset as the beacon table, for data legs: four columns, three header
        /// labels in row 0, and row 1 as the empty trailing row that AddFromToDateTimeRow fills.
        /// </summary>
        private void ClearAndInitializeFromToDateTimeTable()
        {
            try
            {
                m_CollectedDataLegsTable.SuspendLayout();

                m_CollectedDataLegsTable.AutoScroll = true;
                m_CollectedDataLegsTable.Controls.Clear();

                m_CollectedDataLegsTable.RowCount = 0;
                m_CollectedDataLegsTable.RowStyles.Clear();

                m_CollectedDataLegsTable.ColumnCount = 0;
                m_CollectedDataLegsTable.ColumnStyles.Clear();

                m_CollectedDataLegsTable.ColumnCount = 4;

                // Widths are 50 px for the use check box and 150 px each for the from and to
                // times. The last column takes the remaining width and holds no control.
                m_CollectedDataLegsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50f));
                m_CollectedDataLegsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150f));
                m_CollectedDataLegsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150f));
                m_CollectedDataLegsTable.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));

                m_CollectedDataLegsTable.Controls.Add(standardLabel3, 0, 0);
                m_CollectedDataLegsTable.Controls.Add(standardLabel4, 1, 0);
                m_CollectedDataLegsTable.Controls.Add(standardLabel5, 2, 0);

                m_CollectedDataLegsTable.RowCount = 2;
                m_CollectedDataLegsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));
                m_CollectedDataLegsTable.RowStyles.Add(new RowStyle(SizeType.Absolute, 34f));

                m_CollectedDataLegsTable.ResumeLayout();
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_CLEAR_FROM_TO_TABLE_EXCEPTION);
            }
        }

        /// <summary>
        /// Always returns a new info object carrying the given row number, even for an empty row.
        /// Each control field is null when its cell is empty or holds another type, so callers must
        /// check them before use.
        /// </summary>
        private FromToDateTimeRowInfo GetFromToDateTimeRowControls(int nRow)
        {
            FromToDateTimeRowInfo fdtri = new FromToDateTimeRowInfo();

            try
            {
                fdtri.RowNumber = nRow;
                fdtri.UseCheckBox = m_CollectedDataLegsTable.GetControlFromPosition(0, nRow) as StandardCheckBox;
                fdtri.FromTextBox = m_CollectedDataLegsTable.GetControlFromPosition(1, nRow) as StandardTextBox;
                fdtri.ToTextBox = m_CollectedDataLegsTable.GetControlFromPosition(2, nRow) as StandardTextBox;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_GET_FROM_TO_ROW_CONTROLS_EXCEPTION);
            }

            return fdtri;
        }

        /// <summary>
        /// Rebuilds the data-leg table from scratch each time: it clears the table, fetches the
        /// pairs, then adds one row per pair in list order. RetrieveAllFromToDateTimePairs must run
        /// before the loop because the loop reads m_FromToDateTimePairs.
        /// </summary>
        private void PopulateFromToDateTimeRows()
        {
            try
            {
                ClearAndInitializeFromToDateTimeTable();

                this.RetrieveAllFromToDateTimePairs();

                foreach (IFromToDateTime ftd in m_FromToDateTimePairs)
                {
                    AddFromToDateTimeRow(ftd as FromToDateTime);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_POPULATE_FROM_TO_ROWS_EXCEPTION);
            }
        }

        /// <summary>
        /// Appends at the empty trailing row (RowCount - 1), using the same scheme as AddBeaconRow.
        /// For example, right after ClearAndInitializeFromToDateTimeTable RowCount is 2, so the
        /// first leg goes to row 1 and RowCount becomes 3.
        /// </summary>
        private void AddFromToDateTimeRow(FromToDateTime ftd)
        {
            try
            {
                int nRow = m_CollectedDataLegsTable.RowCount - 1;
                InsertFromToDateTimeRow(ftd, nRow);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_ADD_FROM_TO_ROW_EXCEPTION);
            }
        }

        /// <summary>
        /// Builds one data-leg row at nRow: the use check box in column 0, then read-only from and
        /// to boxes in columns 1 and 2. RowCount is raised before layout is suspended.
        /// </summary>
        private void InsertFromToDateTimeRow(FromToDateTime ftd, int nRow)
        {
            try
            {
                m_CollectedDataLegsTable.RowCount++;

                m_CollectedDataLegsTable.SuspendLayout();
                SuspendLayout();

                StandardCheckBox xxxUseFromToCheckBox = new StandardCheckBox();

                StandardTextBox xxxFromTextBox = new StandardTextBox();
                StandardTextBox xxxToTextBox = new StandardTextBox();

                //..UseFromToCheckBox
                xxxUseFromToCheckBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
                xxxUseFromToCheckBox.Checked = ftd.Use;
                xxxUseFromToCheckBox.CheckState = ftd.Use ? System.Windows.Forms.CheckState.Checked : System.Windows.Forms.CheckState.Unchecked;
                xxxUseFromToCheckBox.Location = new System.Drawing.Point(3, 33);
                xxxUseFromToCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
                xxxUseFromToCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                xxxUseFromToCheckBox.Name = "xxxUseFromToCheckBox";
                xxxUseFromToCheckBox.RightToLeft = RightToLeft.Yes;
                xxxUseFromToCheckBox.Size = new System.Drawing.Size(44, 24);
                xxxUseFromToCheckBox.TabIndex = 3;
                xxxUseFromToCheckBox.HighlightOnUserModify = false;
                xxxUseFromToCheckBox.UseVisualStyleBackColor = true;
                // The CheckedChanged handler is attached only after Checked and CheckState are
                // set, so building the row does not raise it.
                xxxUseFromToCheckBox.CheckedChanged += new System.EventHandler(this.xxxUseFromToCheckBox_CheckedChanged);

                //..FromTextBox
                xxxFromTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                xxxFromTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
                xxxFromTextBox.BackColor = System.Drawing.Color.Black;
                xxxFromTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                xxxFromTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                xxxFromTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                xxxFromTextBox.HighlightForeColor = System.Drawing.Color.Black;
                xxxFromTextBox.HighlightOnUserModify = true;
                xxxFromTextBox.Location = new System.Drawing.Point(53, 32);
                xxxFromTextBox.Margin = new System.Windows.Forms.Padding(2);
                xxxFromTextBox.Multiline = true;
                xxxFromTextBox.MultilineSupportsEnter = false;
                xxxFromTextBox.Name = "xxxFromTextBox";
                xxxFromTextBox.ReadOnly = true;
                xxxFromTextBox.Size = new System.Drawing.Size(138, 25);
                xxxFromTextBox.TabIndex = 4;
                xxxFromTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                xxxFromTextBox.UserModified = false;
                xxxFromTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                // The Tag holds the From value itself, while Text shows it formatted with
                // m_DateTimeFormat. Reading the Tag avoids parsing the display text, which may
                // drop detail the format leaves out.
                xxxFromTextBox.Tag = ftd.From;
                xxxFromTextBox.Text = ftd.From.ToString(m_DateTimeFormat);

                //..ToTextBox
                xxxToTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
                xxxToTextBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right);
                xxxToTextBox.BackColor = System.Drawing.Color.Black;
                xxxToTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
                xxxToTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                xxxToTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                xxxToTextBox.HighlightForeColor = System.Drawing.Color.Black;
                xxxToTextBox.HighlightOnUserModify = true;
                xxxToTextBox.Location = new System.Drawing.Point(197, 32);
                xxxToTextBox.Margin = new System.Windows.Forms.Padding(2);
                xxxToTextBox.Multiline = true;
                xxxToTextBox.MultilineSupportsEnter = false;
                xxxToTextBox.Name = "xxxToTextBox";
                xxxToTextBox.ReadOnly = true;
                xxxToTextBox.Size = new System.Drawing.Size(138, 25);
                xxxToTextBox.TabIndex = 4;
                xxxToTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                xxxToTextBox.UserModified = false;
                xxxToTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                // The To box keeps its raw value in Tag in the same way as the From box.
                xxxToTextBox.Tag = ftd.To;
                xxxToTextBox.Text = ftd.To.ToString(m_DateTimeFormat);

                // Column 3 is left empty in every data-leg row.
                m_CollectedDataLegsTable.Controls.Add(xxxUseFromToCheckBox, 0, nRow);
                m_CollectedDataLegsTable.Controls.Add(xxxFromTextBox, 1, nRow);
                m_CollectedDataLegsTable.Controls.Add(xxxToTextBox, 2, nRow);

                // Set colours appropriately for datum status
                ApplicationColours.AssignColoursToTextBox(xxxFromTextBox);
                ApplicationColours.AssignColoursToTextBox(xxxToTextBox);

                m_CollectedDataLegsTable.ResumeLayout(false);
                m_CollectedDataLegsTable.PerformLayout();

                ResumeLayout(false);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_INSERT_FROM_TO_ROW_EXCEPTION);
            }
        }

        //..Event Handling Methods

        private void UpdateUIAfterReferenceFrameAdded(ReferenceFrameAddedEventArgs args)
        {
            // Acts only on beacon frames; other added frames are ignored. AddBeaconRow runs before
            // ForceUIUpdateForBeacon, so the new row already exists when that call runs.
            try
            {
                if (args.UID is BeaconDeviceUID)
                {
                    AddBeaconRow(args.UID);

                    ForceUIUpdateForBeacon(args.UID);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_REFERENCE_FRAME_ADDED_EXCEPTION);
            }
        }

        /// <summary>
        /// Takes plain EventArgs because two kinds of event arrive here. A delete-all resets the
        /// beacon table to just its header and trailing row. A ReferenceFrameDeletedEventArgs lists
        /// UIDs: each beacon UID has its row removed and other UIDs are skipped. Any other
        /// EventArgs does nothing.
        /// </summary>
        private void UpdateUIAfterReferenceFrameDeleted(EventArgs ea)
        {
            try
            {
                ReferenceFrameDeletedEventArgs args = ea as ReferenceFrameDeletedEventArgs;

                // The delete-all test comes first, so it wins even if the same object also
                // converted to ReferenceFrameDeletedEventArgs above.
                if (ea is ReferenceFrameDeletedAllEventArgs)
                {
                    ClearAndInitializeBeaconTable();
                }
                else if (args != null)
                {
                    foreach (ReferenceFrameUID uid in args.UIDs)
                    {
                        if (uid is BeaconDeviceUID)
                        {
                            BeaconDeviceUID deviceUID = uid as BeaconDeviceUID;
                            RemoveBeaconRow(deviceUID);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_REFERENCE_FRAME_DELETED_EXCEPTION);
            }
        }

        /// <summary>
        /// Updates one beacon row from the frame's current data, choosing which parts by the
        /// ModifiedField flags. It returns early when the frame no longer exists or the table has
        /// no row for it. For example, a change carrying both ATTRIBUTE_NAME and ATTRIBUTE_STATE
        /// rewrites the name and refreshes both images, while a change with neither flag leaves the
        /// row untouched.
        /// </summary>
        private void UpdateUIAfterReferenceFrameChanged(ReferenceFrameChangedEventArgs args)
        {
            try
            {
                if (args != null && args.UID is BeaconDeviceUID)
                {
                    BeaconDeviceUID uid = args.UID as BeaconDeviceUID;

                    IReferenceFrame rf = m_ReferenceFrameManager.GetReferenceFrame(uid);

                    CASIUSBeaconRowInfo bri = GetBeaconRowControls(uid);

                    if (rf == null || bri == null) return;

                    // ModifiedField is tested as a bit mask, so one event can flag several fields.
                    if ((args.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                    {
                        bri.BeaconNameAndImagesBox.TextBox.Text = rf.GetName();
                    }

                    if ((args.ModifiedField & ReferenceFramePropertyField.BeaconCalibrationState) != 0)
                    {
                        Image stateStatusImage = null;
                        Image parentStateImage = null;

                        GetBeaconStateAndParentImages(uid, out stateStatusImage, out parentStateImage);

                        // A null image leaves the image already shown in place. Image2 carries the
                        // beacon's own state and Image1 its parent's state.
                        if (stateStatusImage != null)
                            bri.BeaconNameAndImagesBox.Image2 = stateStatusImage;

                        if (parentStateImage != null)
                            bri.BeaconNameAndImagesBox.Image1 = parentStateImage;
                    }

                    // The status panel handler runs for every beacon change that gets this far,
                    // whatever flags were set, and is passed a null sender and null arguments.
                    NavDeviceStatusPanelChangeHandler(null, null);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_REFERENCE_FRAME_CHANGED_EXCEPTION);
            }
        }

        /// <summary>
        /// Refreshes only the two state images of the child beacon's row, since a new parent can
        /// change the parent-state image. The name is not touched and the status panel handler is
        /// not called. Null images keep the images already shown.
        /// </summary>
        private void UpdateUIAfterReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs args)
        {
            try
            {
                if (args != null && args.ChildUID is BeaconDeviceUID)
                {
                    BeaconDeviceUID uid = args.ChildUID as BeaconDeviceUID;

                    CASIUSBeaconRowInfo bri = GetBeaconRowControls(uid);

                    Image stateStatusImage = null;
                    Image parentStateImage = null;

                    GetBeaconStateAndParentImages(uid, out stateStatusImage, out parentStateImage);

                    if (stateStatusImage != null)
                        bri.BeaconNameAndImagesBox.Image2 = stateStatusImage;

                    if (parentStateImage != null)
                        bri.BeaconNameAndImagesBox.Image1 = parentStateImage;
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS MainForm Exception", LOGGER_MSG_EVENT_ID.CASIUS_MAINFORM_REFERENCE_FRAME_PARENT_CHANGED_EXCEPTION);
            }
        }
    }
}
