/*
 * Builds and maintains an editable grid with one row per top-level beacon whose device type name
 * matches "compatt6". Each row shows the beacon's role, a manual depth switch, its depth, its
 * heading offset and its pitch and roll corrections. Subscribe stores the reference frame manager,
 * device provider and transaction log, registers the frame handlers with the hub and builds the
 * grid, so it must run before any handler, Sort or ApplyChanges. Every cell keeps its beacon's UID
 * in Tag, and rows are found again by the UID in column 0. Added or deleted frames rebuild the
 * whole grid, while changed frames refresh only the flagged cells. ApplyChanges validates roles
 * and headings, then writes only user-modified cells to the beacon and logs each write.
 */
using Ixmebex.Colours;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UI.Controls.Simple;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Holds the table, a Sort button and a footnote label. The table's rows are never edited
    /// structurally: any change to the set of beacons clears the table and builds it again from the
    /// manager's current state.
    /// </summary>
    public class BeaconConfigTable : BaseUserControl
    {
        /// <summary>
        /// Column indices into m_Table, shared by the builder, the refresh helpers and
        /// ApplyChanges. Row 0 holds header labels and each beacon row keeps its controls in these
        /// columns. Column 7 holds the calibrate button and has no constant here.
        /// </summary>
        private readonly int BeaconColumn = 0;
        private readonly int UseAsColumn = 1;
        private readonly int UseManualDepthColumn = 2;
        private readonly int DepthColumn = 3;
        private readonly int HeadingColumn = 4;
        private readonly int PitchOffsetColumn = 5;
        private readonly int RollOffsetColumn = 6;

        /// <summary>
        /// These four references are assigned only in Subscribe and are null until then.
        /// PopulateGrid, the handlers and ApplyChanges use them without null checks.
        /// </summary>
        private UI.UISubscriptionHub m_UISubscriptionHub = null;
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private IDeviceProvider m_DeviceProvider = null;
        private IUserTransactionLog m_UserTransactionLog = null;

        /// <summary>
        /// True only while ApplyChanges is writing to beacons. The added, deleted and changed
        /// handlers return at once while it is set, so the frame events raised by those writes
        /// neither rebuild the grid nor overwrite cells partway through the loop. It is reset in
        /// ApplyChanges' finally block.
        /// </summary>
        private bool m_bSuspendEventHandlingDuringApply = false;

        /// <summary>
        /// Designer container, disposed in Dispose together with the control.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanelWithBorder m_Table;
        private StandardButton m_ResortByDepthButton;
        private StandardLabel standardLabel1;


        /// <summary>
        /// Creates the designer controls, applies the colour scheme and starts listening for
        /// display-unit changes. The table holds only the designer's placeholder layout until
        /// Subscribe calls PopulateGrid.
        /// </summary>
        public BeaconConfigTable()
        {
            InitializeComponent();
            SettingDayTimeColorsChanged();
            // ChangedEvent is reached through the type rather than an instance. It therefore holds
            // a reference to this control until Dispose removes the handler.
            DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removes the unit handler added in the constructor, so a disposed control is no
                // longer called on unit changes.
                DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
            }

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Display Units update event handling

        /// <summary>
        /// Any unit change relabels the depth header, whatever unit type changed. The cell values
        /// themselves are not touched here.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            UpdateLabelsWithCurrentUnits();
        }

        /// <summary>
        /// Finds the header label in row 0 of the depth column and rewrites its text with the
        /// current distance unit. The "Depth (m)" text set in PopulateGrid is therefore replaced at
        /// the end of every rebuild. Any exception is logged rather than passed to the caller.
        /// </summary>
        private void UpdateLabelsWithCurrentUnits()
        {
            try
            {
                Label ctl = null;
                //find the depth label
                ctl = m_Table.GetControlFromPosition(DepthColumn, 0) as Label;
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Depth ", ctl, UnitType.Distance);
            }
            catch (System.Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion

        /// <summary>
        /// Reapplies the current day or night colours. The base call handles the ordinary controls,
        /// and SetProteusComboColours walks this.Controls to reach the hosted combo boxes.
        /// PopulateGrid calls this after every rebuild because those combos are created anew each
        /// time.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();

            //Set special ComboBox colours
            UACHelper.SetProteusComboColours(this.Controls, Properties.Settings.Default.ColourScheme);

            // Forces a repaint so the new colours appear at once.
            this.Invalidate();
        }

        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
        }

        #region Subscription to UISubscriptionHub 

        /// <summary>
        /// Stores the services that every later method relies on and then builds the grid. The
        /// fields are assigned before the hub subscriptions, so a frame event that arrives straight
        /// away already finds them set. The same priority value, 0, is passed with each of the four
        /// subscriptions.
        /// </summary>
        public void Subscribe(UISubscriptionHub uiHub, IReferenceFrameManager iRFM, IDeviceProvider iDP, IUserTransactionLog log)
        {
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_UserTransactionLog = log;

            // The hub is kept so that UnSubscribe can remove the same four handlers later.
            m_UISubscriptionHub = uiHub;
            // reference frames
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);

            // First build of the rows; until this point the table shows only the designer's
            // layout.
            PopulateGrid();
        }

        /// <summary>
        /// Removes the four handlers registered in Subscribe and then lets the base class finish.
        /// m_UISubscriptionHub is null until Subscribe runs, so Subscribe must come first.
        /// </summary>
        public override void UnSubscribe()
        {
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);
            base.UnSubscribe();
        }

        #endregion


        // reference frames
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            // Ignores events raised by this control's own writes during ApplyChanges.
            if (m_bSuspendEventHandlingDuringApply) return;
            try
            {
                // Frame events may arrive on a thread other than the UI thread. The handler then
                // posts itself back with the same arguments through BeginInvoke and returns, so
                // the rebuild runs asynchronously on the thread that owns the controls.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                }
                else
                {
                    // A frame was added, so the set of qualifying beacons may have changed. The
                    // whole grid is rebuilt, which also discards any unapplied edits.
                    PopulateGrid();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Same pattern as the added handler: it is gated by the apply flag, marshalled to the UI
        /// thread, and then rebuilds everything so the deleted beacon's row disappears.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_bSuspendEventHandlingDuringApply) return;
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                }
                else
                {
                    PopulateGrid();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Refreshes cells in place instead of rebuilding the grid, so unapplied edits in unrelated
        /// cells and rows survive. Each event in the list is handled separately and may refresh
        /// several groups of cells.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            if (m_bSuspendEventHandlingDuringApply) return;
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        // Event args of any other type are skipped silently.
                        var e = ea as ReferenceFrameChangedEventArgs;

                        if (e is not null)
                        {
                            // The row is -1 when the changed frame has no row in the grid, for
                            // example a child frame or a device of another type.
                            // UpdateBeaconNameCells returns early on -1, and the other helpers
                            // handle it inside their own try blocks.
                            var changedBeaconRow = GetRowFromBeaconUID(e.UID);
                            var changedBeacon = m_ReferenceFrameManager.GetReferenceFrame(e.UID) as IDeviceReferenceFrame;
                            // Each mask tests one flag of ModifiedField. Several flags can be set
                            // in one event, so every matching group of cells is refreshed
                            // independently and in this order.
                            if (((long)e.ModifiedField & 1L) != 0L)
                            {
                                UpdateBeaconNameCells(changedBeaconRow, changedBeacon);
                            }
                            if (((long)e.ModifiedField & 131072L) != 0L)
                            {
                                UpdateDepthCells(changedBeaconRow, changedBeacon);
                            }
                            if (((long)e.ModifiedField & 8388608L) != 0L)
                            {
                                // This flag refreshes both the checkbox and the depth value,
                                // because the checkbox decides which depth is shown.
                                UpdateUseManualDepthCells(changedBeaconRow, changedBeacon);
                            }
                            if (((long)e.ModifiedField & 262144L) != 0L)
                            {
                                UpdateHeadingCells(changedBeaconRow, changedBeacon);
                            }
                            if (((long)e.ModifiedField & 2097152L) != 0L)
                            {
                                // A single flag covers both corrections, so pitch and roll are
                                // always refreshed together.
                                UpdatePitchRollOffsetCells(changedBeaconRow, changedBeacon);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Scans column 0 from the top and compares each cell's Tag with the UID. It returns the
        /// first matching row, or -1 when none matches. Empty cells and the row 0 header, whose Tag
        /// is never set, are skipped. Callers must handle the -1 result.
        /// </summary>
        public int GetRowFromBeaconUID(ReferenceFrameUID beaconUID)
        {
            var foundAtRow = -1;
            for (var row = 0; row < m_Table.RowCount; row++)
            {
                var theControl = m_Table.GetControlFromPosition(0, row);
                if (theControl != null)
                {
                    if (theControl.Tag != null)
                    {
                        if ((theControl.Tag as ReferenceFrameUID) == beaconUID)
                        {
                            foundAtRow = row;
                            break;
                        }
                    }
                }
            }
            return foundAtRow;
        }

        /// <summary>
        /// Rewrites the read-only name box in column 0 from the frame's current name. A negative
        /// row returns before any table lookup.
        /// </summary>
        private void UpdateBeaconNameCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                if (rowOfInterest < 0) return;
                var theControl = m_Table.GetControlFromPosition(BeaconColumn, rowOfInterest);
                if (theControl is not null)
                {
                    var theTextBox = theControl as StandardTextBox;
                    if (theTextBox is not null)
                    {
                        theTextBox.Text = iDRF.GetName();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// First sets the checkbox from the beacon's stored manual-depth flag. The depth box then
        /// shows the stored manual depth when the flag is on, or the last sensor reading depth when
        /// it is off. The box is editable only in manual mode.
        /// </summary>
        private void UpdateUseManualDepthCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                var theUMDControl = m_Table.GetControlFromPosition(UseManualDepthColumn, rowOfInterest);
                var theDepthControl = m_Table.GetControlFromPosition(DepthColumn, rowOfInterest);
                if (theDepthControl is not null && theUMDControl is not null)
                {
                    var theNB = theDepthControl as NumericBox;
                    var theUMDCB = theUMDControl as StandardCheckBox;
                    if (theNB is not null && theUMDCB is not null)
                    {
                        theUMDCB.Checked = iDRF.GetRiserProfilingManuaDepthEnabled();
                        if (theUMDCB.Checked)
                        {
                            theNB.Value = iDRF.GetRiserProfilingManuaDepth();
                        }
                        else
                        {
                            theNB.Value = iDRF.GetBeaconLastSensorReadingDepth();
                        }
                        // Read-only follows the checkbox, so a sensor depth can never be typed
                        // over.
                        theNB.ReadOnly = !theUMDCB.Checked;
                        // Recolours the box after its read-only state may have changed.
                        ApplicationColours.AssignColoursToTextBox(theNB);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Refreshes the depth box like UpdateUseManualDepthCells but leaves the checkbox alone.
        /// The current checkbox state, which may hold an unapplied edit, decides whether the manual
        /// depth or the sensor depth is shown.
        /// </summary>
        private void UpdateDepthCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                var theDepthControl = m_Table.GetControlFromPosition(DepthColumn, rowOfInterest);
                var theUMDControl = m_Table.GetControlFromPosition(UseManualDepthColumn, rowOfInterest);
                if (theDepthControl is not null && theUMDControl is not null)
                {
                    var theNB = theDepthControl as NumericBox;
                    var theUMDCB = theUMDControl as StandardCheckBox;
                    if (theNB is not null && theUMDCB is not null)
                    {
                        if (theUMDCB.Checked)
                        {
                            theNB.Value = iDRF.GetRiserProfilingManuaDepth();
                        }
                        else
                        {
                            theNB.Value = iDRF.GetBeaconLastSensorReadingDepth();
                        }
                        theNB.ReadOnly = !theUMDCB.Checked;
                        ApplicationColours.AssignColoursToTextBox(theNB);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Copies the beacon's heading offset into the heading box. The UserModified flag is not
        /// changed here, so a NaN arriving by this path is not flagged the way PopulateGrid flags
        /// it.
        /// </summary>
        private void UpdateHeadingCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                var theControl = m_Table.GetControlFromPosition(HeadingColumn, rowOfInterest);
                if (theControl is not null)
                {
                    var theNB = theControl as NumericBox;
                    if (theNB is not null)
                    {
                        theNB.Value = iDRF.GetRiserProfilingHeadingOffsetToRiser();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Loads both corrections from the beacon, but only when both cells exist and are numeric
        /// boxes.
        /// </summary>
        private void UpdatePitchRollOffsetCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                var thePitchOffsetControl = m_Table.GetControlFromPosition(PitchOffsetColumn, rowOfInterest);
                var theRollOffsetControl = m_Table.GetControlFromPosition(RollOffsetColumn, rowOfInterest);
                if (thePitchOffsetControl is not null && theRollOffsetControl is not null)
                {
                    var thePitchNB = thePitchOffsetControl as NumericBox;
                    var theRollNB = theRollOffsetControl as NumericBox;
                    if (thePitchNB is not null && theRollNB is not null)
                    {
                        var theRollOffset = iDRF.GetRiserProfilingRollOffset();
                        var thePitchOffset = iDRF.GetRiserProfilingPitchOffset();

                        thePitchNB.Value = thePitchOffset;
                        theRollNB.Value = theRollOffset;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Marshals to the UI thread like the other handlers. Unlike them, it is not gated by
        /// m_bSuspendEventHandlingDuringApply.
        /// </summary>
        public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), new object[] { sender, eaList });
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        /// <summary>
        /// Discards every control and style in m_Table and builds it again. The result is a header
        /// row of labels, then one row per qualifying beacon with each cell loaded from that
        /// beacon's stored settings, so all unapplied edits are lost. Layout stays suspended until
        /// every row is added. Afterwards the heading flags, unit label and colours are reapplied,
        /// in that order.
        /// </summary>
        private void PopulateGrid()
        {
            m_Table.SuspendLayout();
            m_Table.AutoScroll = true;
            // Removes and disposes the old row controls and the fonts they own, including their
            // event hookups to this control's handlers.
            BSMBeaconDataTable.ClearAndDisposeControls(m_Table);
            m_Table.RowCount = 0;
            m_Table.RowStyles.Clear();
            m_Table.ColumnCount = 0;

            //now reset columns
            m_Table.ColumnStyles.Clear();
            {
                // Header labels are created again on every rebuild because Controls.Clear removed
                // the previous ones.
                var m_BeaconLabel = new StandardLabel();
                var m_UseAsLabel = new StandardLabel();
                var m_UseManualDepthLabel = new StandardLabel();
                var m_DepthLabel = new StandardLabel();
                var m_HeadingLabel = new StandardLabel();
                var m_PitchLabel = new StandardLabel();
                var m_RollLabel = new StandardLabel();

                m_BeaconLabel.BackColor = System.Drawing.Color.Black;
                m_BeaconLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                m_BeaconLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                m_BeaconLabel.ForeColor = System.Drawing.Color.SteelBlue;
                m_BeaconLabel.Location = new System.Drawing.Point(3, 3);
                m_BeaconLabel.Margin = new System.Windows.Forms.Padding(3);
                m_BeaconLabel.Name = "m_BeaconLabel";
                m_BeaconLabel.Size = new System.Drawing.Size(94, 49);
                m_BeaconLabel.TabIndex = 1;
                m_BeaconLabel.Text = "Beacon";
                m_BeaconLabel.TextAlign = ContentAlignment.MiddleCenter;

                m_UseAsLabel.BackColor = System.Drawing.Color.Black;
                m_UseAsLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                m_UseAsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                m_UseAsLabel.ForeColor = System.Drawing.Color.SteelBlue;
                m_UseAsLabel.Location = new System.Drawing.Point(103, 3);
                m_UseAsLabel.Margin = new System.Windows.Forms.Padding(3);
                m_UseAsLabel.Name = "m_UseAsLabel";
                m_UseAsLabel.Size = new System.Drawing.Size(94, 49);
                m_UseAsLabel.TabIndex = 1;
                m_UseAsLabel.Text = "Use As";
                m_UseAsLabel.TextAlign = ContentAlignment.MiddleCenter;

                m_UseManualDepthLabel.BackColor = System.Drawing.Color.Black;
                m_UseManualDepthLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                m_UseManualDepthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                m_UseManualDepthLabel.ForeColor = System.Drawing.Color.SteelBlue;
                m_UseManualDepthLabel.Location = new System.Drawing.Point(183, 3);
                m_UseManualDepthLabel.Margin = new System.Windows.Forms.Padding(3);
                m_UseManualDepthLabel.Name = "m_UseManualDepthLabel";
                m_UseManualDepthLabel.Size = new System.Drawing.Size(74, 49);
                m_UseManualDepthLabel.TabIndex = 1;
                m_UseManualDepthLabel.Text = "Manual Depth";
                m_UseManualDepthLabel.TextAlign = ContentAlignment.MiddleCenter;

                m_DepthLabel.BackColor = System.Drawing.Color.Black;
                m_DepthLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                m_DepthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                m_DepthLabel.ForeColor = System.Drawing.Color.SteelBlue;
                m_DepthLabel.Location = new System.Drawing.Point(103, 3);
                m_DepthLabel.Margin = new System.Windows.Forms.Padding(3);
                m_DepthLabel.Name = "m_DepthLabel";
                m_DepthLabel.Size = new System.Drawing.Size(94, 49);
                m_DepthLabel.TabIndex = 1;
                m_DepthLabel.Text = "Depth (m)";
                m_DepthLabel.TextAlign = ContentAlignment.MiddleCenter;

                m_HeadingLabel.BackColor = System.Drawing.Color.Black;
                m_HeadingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                m_HeadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                m_HeadingLabel.ForeColor = System.Drawing.Color.SteelBlue;
                m_HeadingLabel.Location = new System.Drawing.Point(203, 3);
                m_HeadingLabel.Margin = new System.Windows.Forms.Padding(3);
                m_HeadingLabel.Name = "m_HeadingLabel";
                m_HeadingLabel.Size = new System.Drawing.Size(84, 49);
                m_HeadingLabel.TabIndex = 1;
                // The leading "* " ties this header to the footnote label under the table, which
                // states what the offset is relative to.
                m_HeadingLabel.Text = "* Heading\r\nOffset°";
                m_HeadingLabel.TextAlign = ContentAlignment.MiddleCenter;

                m_PitchLabel.BackColor = System.Drawing.Color.Black;
                m_PitchLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                m_PitchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                m_PitchLabel.ForeColor = System.Drawing.Color.SteelBlue;
                m_PitchLabel.Location = new System.Drawing.Point(293, 3);
                m_PitchLabel.Margin = new System.Windows.Forms.Padding(3);
                m_PitchLabel.Name = "m_PitchLabel";
                m_PitchLabel.Size = new System.Drawing.Size(84, 49);
                m_PitchLabel.TabIndex = 1;
                m_PitchLabel.Text = "Pitch\r\nCorrect'n°";
                m_PitchLabel.TextAlign = ContentAlignment.MiddleCenter;

                m_RollLabel.BackColor = System.Drawing.Color.Black;
                m_RollLabel.Dock = System.Windows.Forms.DockStyle.Fill;
                m_RollLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
                m_RollLabel.ForeColor = System.Drawing.Color.SteelBlue;
                m_RollLabel.Location = new System.Drawing.Point(383, 3);
                m_RollLabel.Margin = new System.Windows.Forms.Padding(3);
                m_RollLabel.Name = "m_RollLabel";
                m_RollLabel.Size = new System.Drawing.Size(84, 49);
                m_RollLabel.TabIndex = 1;
                m_RollLabel.Text = "Roll\r\nCorrect'n°";
                m_RollLabel.TextAlign = ContentAlignment.MiddleCenter;

                //add style (for 8 columns)
                m_Table.ColumnCount = 8;

                // Fixed widths for columns 0 to 7: 100 + 80 + 80 + 90 × 5 = 720 pixels. The final
                // percent style takes up whatever width remains.
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F));
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F)); //flakey add so it fits even on high dpi display

                // The manager's depth order fixes the row order. The Sort button therefore sorts
                // simply by rebuilding the grid.
                var theBeaconFrames = m_ReferenceFrameManager.GetDepthOrderedBeacons(false);
                var theCompactField = new List<IReferenceFrame>();
                foreach (IReferenceFrame rf in theBeaconFrames)
                {
                    // Keeps a frame only when its device type name equals "compatt6", ignoring
                    // case, and the frame has no parent. Child frames and other device types never
                    // get a row, so their change events resolve to row -1.
                    if (String.Compare(m_DeviceProvider.GetDevice(rf.GetUID() as DeviceUID).DeviceType.ToString(), "compatt6", StringComparison.OrdinalIgnoreCase) == 0
                        && (rf.GetParentUID() == null))
                    {
                        theCompactField.Add(rf);
                    }
                }
                // The number of beacon rows; zero leaves only the header row.
                var theNumRows = theCompactField.Count;

                // RowCount is one header row, plus one row per beacon, plus one spare row. Loops
                // elsewhere run from row 1 to RowCount - 2, which is exactly the beacon rows. For
                // example, 3 beacons give RowCount 5 and beacon rows 1 to 3.
                m_Table.RowCount = theNumRows + 2;
                m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 55F)); // for heading
                // add for field
                for (int i = 0; i < theCompactField.Count; i++)
                {
                    // One fixed-height style per beacon row. The spare last row gets no style of
                    // its own.
                    m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 34F));
                }

                var rowOfItems = 0;
                // Header labels fill row 0 in the same column order as the constants at the top of
                // the class.
                m_Table.Controls.Add(m_BeaconLabel, 0, rowOfItems);
                m_Table.Controls.Add(m_UseAsLabel, 1, rowOfItems);
                m_Table.Controls.Add(m_UseManualDepthLabel, 2, rowOfItems);
                m_Table.Controls.Add(m_DepthLabel, 3, rowOfItems);
                m_Table.Controls.Add(m_HeadingLabel, 4, rowOfItems);
                m_Table.Controls.Add(m_PitchLabel, 5, rowOfItems);
                m_Table.Controls.Add(m_RollLabel, 6, rowOfItems);

                // Beacon rows start at 1, below the header.
                rowOfItems = 1;
                foreach (IReferenceFrame irf in theCompactField)
                {
                    var beaconName = irf.GetName();
                    // The cast result is used without a check, so every kept frame is expected to
                    // implement IDeviceReferenceFrame.
                    var beacon = irf as IDeviceReferenceFrame;
                    var beaconUID = irf.GetUID();

                    // The name box is read-only. Its Tag holds the UID that GetRowFromBeaconUID
                    // and ApplyChanges use to map a row back to its beacon.
                    var theBeaconTextBox = new StandardTextBox();
                    theBeaconTextBox.BackColor = System.Drawing.Color.Black;
                    theBeaconTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                    theBeaconTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                    theBeaconTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
                    theBeaconTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                    theBeaconTextBox.HighlightOnUserModify = false;
                    theBeaconTextBox.Location = new System.Drawing.Point(4, 60);
                    theBeaconTextBox.Margin = new System.Windows.Forms.Padding(2);
                    theBeaconTextBox.Multiline = true;
                    theBeaconTextBox.MultilineSupportsEnter = false;
                    theBeaconTextBox.Name = "xxxBeaconTextBox" + beaconName;
                    theBeaconTextBox.Size = new System.Drawing.Size(92, 22);
                    // TabIndex is row × 100 + column, which gives a left-to-right tab order within
                    // each row. Row 2, for example, runs from 200 to 207.
                    theBeaconTextBox.TabIndex = rowOfItems * 100;
                    theBeaconTextBox.Text = beaconName;
                    theBeaconTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                    theBeaconTextBox.UserModified = false;
                    theBeaconTextBox.Tag = beaconUID;
                    theBeaconTextBox.ReadOnly = true;

                    // The role chooser is a WPF control inside an ElementHost, so the table cell
                    // holds the host and not the combo. GetProteusCombo unwraps it.
                    var theProteusCombo = new ProteusCombo();
                    // The choices are the description texts of RiserProfilingNodeType, minus every
                    // description that contains "BOP" or "LFJ".
                    var theComboSource = new List<string>(EnumSupport.GetDescriptionAttributesFromEnumType(typeof(RiserProfilingNodeType)));
                    theComboSource.RemoveAll(n => n.Contains("BOP"));
                    theComboSource.RemoveAll(n => n.Contains("LFJ"));

                    var eh = new System.Windows.Forms.Integration.ElementHost();
                    eh.Location = new System.Drawing.Point(100, 55);
                    eh.Name = "elementHost1";
                    eh.Size = new System.Drawing.Size(80, 28);
                    eh.TabIndex = 10000;
                    eh.Text = "elementHost1";
                    eh.Child = theProteusCombo;

                    theProteusCombo.HighlightOnUserModified = true;
                    theProteusCombo.Name = "xxxProteusCombo";
                    // The selection is cleared before any items exist, so the later selection is
                    // set only after the list is filled.
                    theProteusCombo.SelectedIndex = -1;
                    theProteusCombo.SelectedItem = (null);
                    theProteusCombo.TabIndex = rowOfItems * 100 + 1;
                    theProteusCombo.UserModified = false;
                    theProteusCombo.Tag = beaconUID;

                    theProteusCombo.AddRange(theComboSource.Cast<object>().ToArray());
                    // Selects the description of the beacon's stored role, which shows the current
                    // assignment.
                    theProteusCombo.SelectedItem = EnumSupport.GetDescriptionAttributeFromEnumValue(beacon.GetRiserProfilingNodeType());

                    var theUMDCB = new StandardCheckBox();
                    theUMDCB.AutoSize = true;
                    theUMDCB.BackColor = System.Drawing.Color.Black;
                    theUMDCB.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
                    theUMDCB.ForeColor = System.Drawing.Color.SteelBlue;
                    // Orange highlight used when the box is flagged as user-modified.
                    theUMDCB.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                    theUMDCB.HighlightForeColor = System.Drawing.Color.Black;
                    theUMDCB.HighlightOnUserModify = true;
                    theUMDCB.Location = new System.Drawing.Point(0, 0);
                    theUMDCB.Margin = new System.Windows.Forms.Padding(30, 7, 28, 7);
                    theUMDCB.Name = "xxxUseManualDepthCheckBox";
                    theUMDCB.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
                    theUMDCB.Size = new System.Drawing.Size(20, 20);
                    theUMDCB.TabIndex = rowOfItems * 100 + 2;
                    theUMDCB.Text = "";
                    theUMDCB.UserModified = false;
                    theUMDCB.HighlightOnUserModify = true;
                    theUMDCB.UseVisualStyleBackColor = true;
                    theUMDCB.Tag = beaconUID;
                    // The initial state is set before CheckedChanged is hooked on the next line,
                    // so loading the beacon's value does not run the handler.
                    theUMDCB.Checked = beacon.GetRiserProfilingManuaDepthEnabled();
                    theUMDCB.CheckedChanged += new System.EventHandler(this.xxxUseManualDepthCheckBox_CheckedChanged);

                    // Depth box: one decimal place, range -100 to 13000, and unit-aware as a
                    // distance, so it follows the display unit settings.
                    var theDepthNB = new NumericBox();
                    {
                        theDepthNB.AllowNegative = true;
                        theDepthNB.BackColor = System.Drawing.Color.Black;
                        theDepthNB.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        theDepthNB.DecimalPlaces = 1;
                        theDepthNB.Dock = System.Windows.Forms.DockStyle.Fill;
                        theDepthNB.Font = new System.Drawing.Font("Arial", 14F);
                        theDepthNB.ForeColor = System.Drawing.Color.SteelBlue;
                        theDepthNB.HighlightOnUserModify = true;
                        theDepthNB.Location = new System.Drawing.Point(104, 60);
                        theDepthNB.Margin = new System.Windows.Forms.Padding(2);
                        theDepthNB.MaxValue = 13000D;
                        theDepthNB.MinValue = -100D;
                        theDepthNB.Multiline = true;
                        theDepthNB.Name = "xxxDepthNumericBox" + beaconName;
                        theDepthNB.Size = new System.Drawing.Size(92, 22);
                        theDepthNB.TabIndex = rowOfItems * 100 + 3;
                        theDepthNB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                        theDepthNB.UserModified = false;
                        theDepthNB.HighlightOnUserModify = true;
                        // Shows the stored manual depth when manual mode is on, otherwise the last
                        // sensor reading depth.
                        theDepthNB.Value = theUMDCB.Checked ? beacon.GetRiserProfilingManuaDepth() : beacon.GetBeaconLastSensorReadingDepth();
                        // Only a manual depth can be edited; the sensor depth is display only.
                        theDepthNB.ReadOnly = !theUMDCB.Checked;
                        theDepthNB.WordWrap = false;
                        theDepthNB.Tag = beaconUID;
                        theDepthNB.UnitType = UnitType.Distance;
                        theDepthNB.UnitValue = UnitValue.Length;
                        ApplicationColours.AssignColoursToTextBox(theDepthNB);

                    }

                    // Heading offset box, limited to 0 to 359.9 degrees with one decimal place.
                    var theHeadingNB = new NumericBox();
                    {
                        theHeadingNB.AllowNegative = true;
                        theHeadingNB.BackColor = System.Drawing.Color.Black;
                        theHeadingNB.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        theHeadingNB.DecimalPlaces = 1;
                        theHeadingNB.Dock = System.Windows.Forms.DockStyle.Fill;
                        theHeadingNB.Font = new System.Drawing.Font("Arial", 14F);
                        theHeadingNB.ForeColor = System.Drawing.Color.SteelBlue;
                        theHeadingNB.HighlightOnUserModify = true;
                        theHeadingNB.Location = new System.Drawing.Point(104, 60);
                        theHeadingNB.Margin = new System.Windows.Forms.Padding(2);
                        theHeadingNB.MaxValue = 359.9D;
                        theHeadingNB.MinValue = 0D;
                        theHeadingNB.Multiline = true;
                        theHeadingNB.Name = "xxxHeadingNumericBox" + beaconName;
                        theHeadingNB.Size = new System.Drawing.Size(92, 22);
                        theHeadingNB.TabIndex = rowOfItems * 100 + 4;
                        theHeadingNB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                        theHeadingNB.Value = beacon.GetRiserProfilingHeadingOffsetToRiser();
                        theHeadingNB.WordWrap = false;
                        theHeadingNB.Tag = beaconUID;
                        // A NaN heading counts as user-modified from the start. ApplyChanges and
                        // the Sort check then treat it as a pending change.
                        // SetUserModifiedOn_NAN_Headings sets the same flag again after the
                        // rebuild.
                        theHeadingNB.UserModified = double.IsNaN(theHeadingNB.Value);
                    }

                    // Pitch correction box, limited to -45 to 45 degrees.
                    var thePitchOffsetNB = new NumericBox();
                    {
                        thePitchOffsetNB.AllowNegative = true;
                        thePitchOffsetNB.BackColor = System.Drawing.Color.Black;
                        thePitchOffsetNB.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        thePitchOffsetNB.DecimalPlaces = 1;
                        thePitchOffsetNB.Dock = System.Windows.Forms.DockStyle.Fill;
                        thePitchOffsetNB.Font = new System.Drawing.Font("Arial", 14F);
                        thePitchOffsetNB.ForeColor = System.Drawing.Color.SteelBlue;
                        thePitchOffsetNB.HighlightOnUserModify = true;
                        thePitchOffsetNB.Location = new System.Drawing.Point(104, 60);
                        thePitchOffsetNB.Margin = new System.Windows.Forms.Padding(2);
                        thePitchOffsetNB.MaxValue = 45D;
                        thePitchOffsetNB.MinValue = -45D;
                        thePitchOffsetNB.Multiline = true;
                        thePitchOffsetNB.Name = "xxxPitchOffsetNumericBox" + beaconName;
                        thePitchOffsetNB.Size = new System.Drawing.Size(92, 22);
                        thePitchOffsetNB.TabIndex = rowOfItems * 100 + 5;
                        thePitchOffsetNB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                        thePitchOffsetNB.UserModified = false;
                        thePitchOffsetNB.Value = beacon.GetRiserProfilingPitchOffset();
                        thePitchOffsetNB.WordWrap = false;
                        thePitchOffsetNB.Tag = beaconUID;
                    }

                    // Roll correction box, with the same -45 to 45 degree range as pitch.
                    var theRollOffsetNB = new NumericBox();
                    {
                        theRollOffsetNB.AllowNegative = true;
                        theRollOffsetNB.BackColor = System.Drawing.Color.Black;
                        theRollOffsetNB.BorderStyle = System.Windows.Forms.BorderStyle.None;
                        theRollOffsetNB.DecimalPlaces = 1;
                        theRollOffsetNB.Dock = System.Windows.Forms.DockStyle.Fill;
                        theRollOffsetNB.Font = new System.Drawing.Font("Arial", 14F);
                        theRollOffsetNB.ForeColor = System.Drawing.Color.SteelBlue;
                        theRollOffsetNB.HighlightOnUserModify = true;
                        theRollOffsetNB.Location = new System.Drawing.Point(104, 60);
                        theRollOffsetNB.Margin = new System.Windows.Forms.Padding(2);
                        theRollOffsetNB.MaxValue = 45D;
                        theRollOffsetNB.MinValue = -45D;
                        theRollOffsetNB.Multiline = true;
                        theRollOffsetNB.Name = "xxxRollOffsetNumericBox" + beaconName;
                        theRollOffsetNB.Size = new System.Drawing.Size(92, 22);
                        theRollOffsetNB.TabIndex = rowOfItems * 100 + 6;
                        theRollOffsetNB.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                        theRollOffsetNB.UserModified = false;
                        theRollOffsetNB.Value = beacon.GetRiserProfilingRollOffset();
                        theRollOffsetNB.WordWrap = false;
                        theRollOffsetNB.Tag = beaconUID;
                    }

                    // Per-row calibrate button in column 7, tagged with the beacon UID and created
                    // hidden.
                    var theCalButton = new StandardButton();
                    theCalButton.BackColor = System.Drawing.Color.Transparent;
                    theCalButton.BorderWidth = 2;
                    theCalButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
                    theCalButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
                    theCalButton.Checked = false;
                    theCalButton.Dock = System.Windows.Forms.DockStyle.Fill;
                    theCalButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
                    theCalButton.ForeColor = System.Drawing.Color.SteelBlue;
                    theCalButton.HideImageWhenDisabled = false;
                    theCalButton.HorizontalImageOverlapWithText = 0;
                    theCalButton.Image = ImageProvider.GetCalibrate16x16();
                    theCalButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    theCalButton.InsideBorderMargin = 2;
                    theCalButton.Label = "Calibrate";
                    theCalButton.Location = new System.Drawing.Point(540, 55);
                    theCalButton.Margin = new System.Windows.Forms.Padding(1);
                    theCalButton.Name = "xxxCalibrateButton1";
                    theCalButton.PressShift = 2;
                    theCalButton.Size = new System.Drawing.Size(94, 30);
                    theCalButton.TabIndex = rowOfItems * 100 + 7;
                    theCalButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    theCalButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                    theCalButton.Toggle = false;
                    theCalButton.UseButtonPressedBorderColour = true;
                    theCalButton.VerticalTextShift = 0;
                    theCalButton.Tag = beaconUID;
                    theCalButton.Click += new StandardButton.StandardButtonDelegate(this.xxxCalibrateButton_Click);
                    theCalButton.Visible = false;
                    //
                    // end row
                    //

                    m_Table.Controls.Add(theBeaconTextBox, 0, rowOfItems);
                    // Column 1 receives the ElementHost, not the combo itself.
                    m_Table.Controls.Add(eh, 1, rowOfItems);
                    m_Table.Controls.Add(theUMDCB, 2, rowOfItems);
                    m_Table.Controls.Add(theDepthNB, 3, rowOfItems);
                    m_Table.Controls.Add(theHeadingNB, 4, rowOfItems);
                    m_Table.Controls.Add(thePitchOffsetNB, 5, rowOfItems);
                    m_Table.Controls.Add(theRollOffsetNB, 6, rowOfItems);
                    m_Table.Controls.Add(theCalButton, 7, rowOfItems);

                    // Colours for the name box are assigned only after it has been placed in the
                    // table.
                    ApplicationColours.AssignColoursToTextBox(theBeaconTextBox);

                    rowOfItems = rowOfItems + 1;
                }
            }
            // Layout resumes only after every row exists, so the table is laid out once rather
            // than once per control.
            m_Table.ResumeLayout();
            // Runs after ResumeLayout so its row loop sees the final RowCount and every heading
            // box.
            SetUserModifiedOn_NAN_Headings();
            UpdateLabelsWithCurrentUnits();
            SettingDayTimeColorsChanged(); //This is needed to set the comboboxes up correctly.
        }

        /// <summary>
        /// Returns the ProteusCombo hosted in a table cell. It returns null when the control is
        /// null, is not an ElementHost, or hosts something else.
        /// </summary>
        private ProteusCombo GetProteusCombo(Control control)
        {
            ProteusCombo theProteusCombo = null;
            var eh = control as System.Windows.Forms.Integration.ElementHost;
            if (eh != null)
            {
                theProteusCombo = eh.Child as ProteusCombo;
            }
            return theProteusCombo;
        }
        /// <summary>
        /// Runs three passes over the beacon rows: role uniqueness, heading presence, then the
        /// writes. When a check fails it shows a dialog, writes nothing and returns false.
        /// bIgnoreProblems skips only the heading check; role uniqueness is always enforced. Only
        /// cells flagged as user-modified are written, and each write is logged against
        /// "RiserProfiling " plus the beacon name.
        /// </summary>
        public bool ApplyChanges(bool bIgnoreProblems)
        {
            var bThereWasAMasterBefore = false;
            var bThereWasALastBefore = false;
            var bApplied = true;

            try
            {
                m_bSuspendEventHandlingDuringApply = true; // We're only going to update the screen at the end

                // Rows 1 to RowCount - 2 are exactly the beacon rows; the header row and the spare
                // row are excluded.
                for (var row = 1; row < m_Table.RowCount - 1; row++)
                {
                    var theControl = m_Table.GetControlFromPosition(UseAsColumn, row);
                    var theProteusCombo = GetProteusCombo(theControl);
                    // Rows with no selected role take no part in the uniqueness check.
                    if (theProteusCombo?.SelectedItem is not null)
                    {
                        // Maps the shown description back to its enum value.
                        var theNodeType = (RiserProfilingNodeType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(RiserProfilingNodeType), theProteusCombo.SelectedItem as string);
                        // At most one row may hold TopBeacon and at most one may hold LastBeacon.
                        // For example, if rows 1 and 3 both select TopBeacon, the dialog appears
                        // at row 3 and the method returns false without writing anything.
                        if (theNodeType == RiserProfilingNodeType.BOP)
                        {
                            if (bThereWasAMasterBefore)
                            {
                                MessageForm.ShowDialog("Error: Only one beacon may be used as BOP", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                                bApplied = false;
                                break;
                            }
                            else
                            {
                                bThereWasAMasterBefore = true;
                            }
                        }
                        else if (theNodeType == RiserProfilingNodeType.LFJ)
                        {
                            if (bThereWasALastBefore)
                            {
                                MessageForm.ShowDialog("Error: Only one beacon may be used as LFJ", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                                bApplied = false;
                                break;
                            }
                            else
                            {
                                bThereWasALastBefore = true;
                            }
                        }
                    }
                }
                if (bApplied)
                {
                    //check but don't change we have heading offsets
                    var bActiveBeaconsWithNANs = false;
                    // Looks for a row whose heading is NaN while its role is set. Rows with no
                    // selection count as Invalid and are allowed to have a NaN heading.
                    for (var row = 1; row < m_Table.RowCount - 1; row++)
                    {
                        var theControl = m_Table.GetControlFromPosition(HeadingColumn, row);
                        var theHeadingOffsetNB = theControl as NumericBox;
                        // Every beacon row is expected to hold a NumericBox in the heading column.
                        if (double.IsNaN(theHeadingOffsetNB.Value))
                        {
                            theControl = m_Table.GetControlFromPosition(UseAsColumn, row);
                            var theNodeType = RiserProfilingNodeType.None;
                            var theProteusCombo = GetProteusCombo(theControl);
                            if (theProteusCombo?.SelectedItem is not null)
                            {
                                theNodeType = (RiserProfilingNodeType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(RiserProfilingNodeType), theProteusCombo.SelectedItem as string);
                            }
                            if (theNodeType == RiserProfilingNodeType.None)
                            {
                                //no use as
                                // no bad offset
                                continue;
                            }
                            else
                            {
                                // One active row with a missing heading is enough to stop the
                                // scan.
                                bActiveBeaconsWithNANs = true;
                                break;
                            }
                        }
                    }

                    // The write pass runs when the headings are complete or when the caller chose
                    // to ignore problems. A missing heading is then written as NaN, because NaN
                    // headings are flagged as modified.
                    if (bIgnoreProblems || !bActiveBeaconsWithNANs)
                    {
                        for (var row = 1; row < m_Table.RowCount - 1; row++)
                        {
                            //we re-find each control as we start Apply changes (what will get affected...)
                            //get the beacon uid
                            var theControl = m_Table.GetControlFromPosition(BeaconColumn, row);
                            // The beacon is looked up again through the UID stored in column 0, so
                            // writes always go to the frame the row was built for.
                            var theBeaconUID = theControl.Tag as ReferenceFrameUID;
                            var beacon = m_ReferenceFrameManager.GetReferenceFrame(theBeaconUID) as IDeviceReferenceFrame;
                            // Subject name used for every log entry of this row.
                            var theBeaconName = "RiserProfiling " + beacon.GetName();
                            //check for combo change
                            theControl = m_Table.GetControlFromPosition(UseAsColumn, row);
                            var theProteusCombo = GetProteusCombo(theControl);
                            // The null-conditional comparison with true treats a missing combo the
                            // same as an unmodified one.
                            if (theProteusCombo?.UserModified == true)
                            {
                                if (theProteusCombo?.SelectedItem is not null)
                                {
                                    var theNodeType = (RiserProfilingNodeType)EnumSupport.GetEnumFromDescriptionAttribute(typeof(RiserProfilingNodeType), theProteusCombo.SelectedItem as string);
                                    beacon.SetRiserProfilingNodeType(theNodeType);
                                    m_UserTransactionLog.LogUserTransaction(theBeaconName, "NodeType", theProteusCombo.SelectedItem as string);
                                }
                                else
                                {
                                    // A cleared selection stores Invalid and logs "None" as the
                                    // new value.
                                    beacon.SetRiserProfilingNodeType(RiserProfilingNodeType.None);
                                    m_UserTransactionLog.LogUserTransaction(theBeaconName, "NodeType", "None");
                                }
                            }
                            theControl = m_Table.GetControlFromPosition(UseManualDepthColumn, row);
                            var theUMDCB = theControl as StandardCheckBox;
                            // The checkbox is expected to exist; its state also gates the depth
                            // write below.
                            if (theUMDCB.UserModified)
                            {
                                beacon.SetRiserProfilingManuaDepthEnabled(theUMDCB.Checked);
                                m_UserTransactionLog.LogUserTransaction(theBeaconName, "ManuaDepthEnabled", theUMDCB.Checked.ToString());
                            }

                            theControl = m_Table.GetControlFromPosition(DepthColumn, row);
                            var theDepthNB = theControl as NumericBox;
                            // A depth is written only when it was edited and the checkbox is
                            // currently ticked. A depth typed in and then left behind by unticking
                            // manual mode is not stored.
                            if (theDepthNB.UserModified && theUMDCB.Checked)
                            {
                                beacon.SetRiserProfilingManuaDepth(theDepthNB.Value);
                                m_UserTransactionLog.LogUserTransaction(theBeaconName, "ManuaDepth", theDepthNB.Value.ToString());
                            }
                            theControl = m_Table.GetControlFromPosition(HeadingColumn, row);
                            var theHeadingOffsetNB = theControl as NumericBox;
                            // Written whenever the flag is set, which includes a NaN heading
                            // flagged by PopulateGrid.
                            if (theHeadingOffsetNB.UserModified)
                            {
                                beacon.SetRiserProfilingHeadingOffsetToRiser(theHeadingOffsetNB.Value);
                                m_UserTransactionLog.LogUserTransaction(theBeaconName, "HeadingOffsetToRiser", theHeadingOffsetNB.Value.ToString());
                            }

                            theControl = m_Table.GetControlFromPosition(PitchOffsetColumn, row);
                            var thePitchOffsetNB = theControl as NumericBox;
                            if (thePitchOffsetNB.UserModified)
                            {
                                beacon.SetRiserProfilingPitchOffset(thePitchOffsetNB.Value);
                                m_UserTransactionLog.LogUserTransaction(theBeaconName, "PitchOffset", thePitchOffsetNB.Value.ToString());
                            }
                            theControl = m_Table.GetControlFromPosition(RollOffsetColumn, row);
                            var theRollOffsetNB = theControl as NumericBox;
                            if (theRollOffsetNB.UserModified)
                            {
                                beacon.SetRiserProfilingRollOffset(theRollOffsetNB.Value);
                                m_UserTransactionLog.LogUserTransaction(theBeaconName, "RollOffset", theRollOffsetNB.Value.ToString());
                            }
                        }
                        // Clears all modified flags after writing, including the NaN heading
                        // flags. Until the next rebuild, the Sort check therefore sees no pending
                        // change.
                        Helpers.ClearUserModified(this.Controls);
                        UACHelper.ClearProteusComboUserModified(this.Controls);
                        bApplied = true;
                    }
                    else
                    {
                        // Reached only when bIgnoreProblems is false and an active row lacks a
                        // heading.
                        MessageForm.ShowDialog("At least one Heading Offset field has NOT been\r\nset for an active riser beacon", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
                        bApplied = false;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                bApplied = false;
            }
            finally
            {
                // Runs on every exit path, including validation failures and exceptions, so frame
                // events are never left blocked.
                m_bSuspendEventHandlingDuringApply = false;
            }
            return bApplied;
        }

        /// <summary>
        /// Sorting is done by rebuilding the grid, which would discard unapplied edits. The user is
        /// asked first whenever either helper reports a modified control.
        /// </summary>
        private void m_ResortByDepthButton_Click(object sender, EventArgs e)
        {
            var bAnyControlChanged = Helpers.HasAtLeastOneUnitAwareControlChanged(this.Controls);
            var bAnyPCChanged = UACHelper.HasAtLeastOneProteusComboChanged(this.Controls);

            if (bAnyControlChanged || bAnyPCChanged)
            {
                // On No nothing happens: the edits stay in place and the grid is not re-sorted.
                var bresult = MessageForm.ShowDialog("You need to apply changes first. Apply now?", MessageBoxButtons.YesNo, false, FormStartPosition.CenterScreen);
                if (bresult == DialogResult.Yes)
                {
                    // Applies with bIgnoreProblems set to true, so missing headings do not block
                    // the write. The grid is then rebuilt whatever ApplyChanges returns.
                    ApplyChanges(true);
                    PopulateGrid();
                }
            }
            else
            {
                PopulateGrid();
            }
        }

        /// <summary>
        /// Swaps the depth shown in the same row when the user toggles manual mode: the beacon's
        /// stored manual depth when ticked, the last sensor depth when unticked. Nothing is written
        /// to the beacon here; ApplyChanges does that later. Any depth typed earlier in the row is
        /// replaced by the stored value.
        /// </summary>
        private void xxxUseManualDepthCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            var theUMDCB = sender as StandardCheckBox;
            var theBeaconUID = theUMDCB.Tag as ReferenceFrameUID;
            // Finds the row through the UID in the checkbox's Tag rather than through the
            // checkbox's position in the table.
            var rowOfInterest = GetRowFromBeaconUID(theBeaconUID);
            var beacon = m_ReferenceFrameManager.GetReferenceFrame(theBeaconUID) as IDeviceReferenceFrame;
            try
            {
                var theDepthControl = m_Table.GetControlFromPosition(DepthColumn, rowOfInterest);
                if (theDepthControl is not null)
                {
                    var theNB = theDepthControl as NumericBox;
                    if (theNB is not null)
                    {
                        if (theUMDCB.Checked)
                        {
                            theNB.Value = beacon.GetRiserProfilingManuaDepth();
                        }
                        else
                        {
                            theNB.Value = beacon.GetBeaconLastSensorReadingDepth();
                        }
                        theNB.ReadOnly = !theUMDCB.Checked;
                        ApplicationColours.AssignColoursToTextBox(theNB);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void xxxCalibrateButton_Click(object sender, EventArgs e)
        {
            //button was clicked to force calibration to take place
            //we will currently just show this in a simple message form.
            MessageForm.ShowDialog("Not yet implemented", MessageBoxButtons.OK, false, FormStartPosition.CenterScreen);
        }
        /// <summary>
        /// Sets each heading box's modified flag to true when its value is NaN and to false
        /// otherwise. For example, headings of NaN and 12.5 become flagged and unflagged. Called
        /// only after a rebuild, so it clears no real user edits.
        /// </summary>
        private void SetUserModifiedOn_NAN_Headings()
        {
            for (var row = 1; row < m_Table.RowCount - 1; row++)
            {
                var theControl = m_Table.GetControlFromPosition(HeadingColumn, row);
                var theHeadingOffsetNB = theControl as NumericBox;
                // Every beacon row is expected to hold a NumericBox in the heading column.
                theHeadingOffsetNB.UserModified = double.IsNaN(theHeadingOffsetNB.Value);
            }
        }

        /// <summary>
        /// Designer layout for the table, the Sort button and the footnote label. The table's
        /// single column and its placeholder row and column styles are all replaced by
        /// PopulateGrid. The Sort button's image is loaded from the control's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BeaconConfigTable));
            this.m_Table = new TableLayoutPanelWithBorder();
            this.m_ResortByDepthButton = new StandardButton();
            this.standardLabel1 = new StandardLabel();
            this.SuspendLayout();
            // 
            // m_Table
            // 
            this.m_Table.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
                | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.m_Table.ColumnCount = 1;
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.m_Table.Location = new System.Drawing.Point(0, 0);
            this.m_Table.Name = "m_Table";
            this.m_Table.RowCount = 1;
            this.m_Table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.m_Table.Size = new System.Drawing.Size(756, 355);
            this.m_Table.TabIndex = 1;
            // 
            // m_ResortByDepthButton
            // 
            this.m_ResortByDepthButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_ResortByDepthButton.BackColor = System.Drawing.Color.Transparent;
            this.m_ResortByDepthButton.BorderWidth = 2;
            this.m_ResortByDepthButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_ResortByDepthButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
            this.m_ResortByDepthButton.Checked = false;
            this.m_ResortByDepthButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_ResortByDepthButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_ResortByDepthButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ResortByDepthButton.HideImageWhenDisabled = false;
            this.m_ResortByDepthButton.HorizontalImageOverlapWithText = 1;
            this.m_ResortByDepthButton.Image = (System.Drawing.Image)resources.GetObject("m_ResortByDepthButton.Image");
            this.m_ResortByDepthButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ResortByDepthButton.InsideBorderMargin = 2;
            this.m_ResortByDepthButton.Label = "Sort";
            this.m_ResortByDepthButton.Location = new System.Drawing.Point(676, 359);
            this.m_ResortByDepthButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_ResortByDepthButton.Name = "m_ResortByDepthButton";
            this.m_ResortByDepthButton.PressShift = 2;
            this.m_ResortByDepthButton.Size = new System.Drawing.Size(80, 35);
            this.m_ResortByDepthButton.TabIndex = 2;
            this.m_ResortByDepthButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_ResortByDepthButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_ResortByDepthButton.Toggle = false;
            this.m_ResortByDepthButton.UseButtonPressedBorderColour = true;
            this.m_ResortByDepthButton.VerticalTextShift = 0;
            this.m_ResortByDepthButton.Click += new StandardButton.StandardButtonDelegate(this.m_ResortByDepthButton_Click);
            // 
            // standardLabel1
            // 
            this.standardLabel1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(13, 361);
            this.standardLabel1.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(199, 20);
            this.standardLabel1.TabIndex = 6;
            this.standardLabel1.Text = "* Relative to Riser Heading";
            this.standardLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BeaconConfigTable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_ResortByDepthButton);
            this.Controls.Add(this.m_Table);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "BeaconConfigTable";
            this.Size = new System.Drawing.Size(756, 395);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
