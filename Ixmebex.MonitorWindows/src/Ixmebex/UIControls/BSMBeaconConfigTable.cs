/*
 * Builds and edits a table of telemetry-capable beacons, one row per beacon in depth order, whose
 * controls all carry the beacon's ReferenceFrameUID as Tag so a row can be found again by scanning
 * the Beacon column. Subscribe must run first: it stores the manager, device provider, hub and
 * user log that every other method reads, then builds the grid. Add and delete events rebuild the
 * whole table, while change events refresh only the read-only last-reading cells named by
 * ModifiedField bits. Calibrate copies a row's last readings into its calibrated boxes and flags
 * them, and ApplyChanges writes back and logs only flagged cells.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;

namespace Ixmebex.UIControls
{
    public partial class BSMBeaconConfigTable : BaseUserControl
    {
        // Declarations
        // ============
        #region Declarations

        readonly int BeaconColumn       = 0;
        /// <summary>
        /// Together with BeaconColumn above, these are the column indexes used by every
        /// GetControlFromPosition lookup. PopulateGrid places the controls with literal positions 0
        /// to 11 in this same order, so a constant changed here without changing those Add calls
        /// makes lookups read the wrong cell.
        /// </summary>
        readonly int MonitorColumn      = 1;
        readonly int CalDepthColumn     = 2;
        readonly int CalTempColumn      = 3;
        readonly int CalTiltColumn      = 4;
        readonly int CalSoundSpeedColumn= 5;
        /// <summary>
        /// The Last columns 6 to 9 hold read-only boxes fed from sensor readings. The Calibrate
        /// handler pairs them with the editable calibrated columns: 6 with 2, 7 with 3, 8 with 4
        /// and 9 with 5.
        /// </summary>
        readonly int LastDepthColumn    = 6;
        readonly int LastTempColumn     = 7;
        readonly int LastTiltColumn     = 8;
        readonly int LastSoundSpeedColumn= 9;
        /// <summary>
        /// Column 10 is editable and column 11 holds the Calibrate button, which has no header
        /// label in row 0. PopulateGrid also adds a thirteenth, percent-sized column that holds no
        /// controls.
        /// </summary>
        readonly int ManualHeadingColumn= 10;
        readonly int CalibrateButtonColumn = 11;

        /// <summary>
        /// These four references stay null until Subscribe assigns them. PopulateGrid,
        /// ApplyChanges, the Calibrate handler and UnSubscribe all dereference them without checks,
        /// so Subscribe must come first.
        /// </summary>
        UISubscriptionHub m_UISubscriptionHub;
        IReferenceFrameManager m_ReferenceFrameManager;
        /// <summary>
        /// Used only by PopulateGrid, to resolve each reference frame's device and test its
        /// telemetry capability.
        /// </summary>
        IDeviceProvider m_DeviceProvider;
        /// <summary>
        /// Receives one entry for each value that ApplyChanges writes back to a reference frame.
        /// </summary>
        IUserTransactionLog m_UserTransactionLog;
        #endregion

        // Constructor
        // ===========
        #region Constructor

        public BSMBeaconConfigTable()
        {
            // Initialize Controls
            InitializeComponent();
            // Subscribe to UnitAware Control Changes
            Helpers.SubscribeToUnitAwareControlChanges(Controls, UnitAwareControlChangeEventHandler);
            // Force update of Day/Night Colours
            this.SettingDayTimeColorsChanged();

            // Any display-unit change re-renders the unit-bearing headers. Dispose removes this
            // same handler.
            DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;
        }
        #endregion

        // Dispose
        // =======
        #region Dispose
        protected override void Dispose(bool disposing)
        {
            // Detaches the unit-change handler the constructor attached, so a disposed control no
            // longer receives unit updates. This only happens on an explicit dispose.
            if (disposing)
            {
                // UnSubscribe from Units
                DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
            }
            // For Good Practice
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Ignores which unit type changed and refreshes all unit-bearing headers, because the
        /// table mixes depth, velocity and temperature columns.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            // Update Units in all the units labels.
            UpdateLabelsWithCurrentUnits();
        }

        /// <summary>
        /// Rewrites the header text of the six columns that carry units, joining a fixed title and
        /// a line break with the current unit for that quantity. The tilt and heading headers keep
        /// the fixed degree text set in PopulateGrid. It relies on the header labels being in row
        /// 0, so it only has an effect once PopulateGrid has built the table.
        /// </summary>
        private void UpdateLabelsWithCurrentUnits()
        {
            // One try covers all six headers, so the first failure is logged and the headers after
            // it keep their previous text.
            try
            {
                // Cal. Depth Column
                Label curLabel = m_Table.GetControlFromPosition(CalDepthColumn, 0) as Label;
                // Replaces the "Cal. Depth m" text given to this label in PopulateGrid with a
                // title that ends in the current depth unit.
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Cal. Depth\r\n", curLabel, UnitType.UnitDepth);

                // Last Depth Column
                curLabel = m_Table.GetControlFromPosition(LastDepthColumn, 0) as Label;
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Last Depth\r\n", curLabel, UnitType.UnitDepth);

                // Cal. Sound Speed Column
                curLabel = m_Table.GetControlFromPosition(CalSoundSpeedColumn, 0) as Label;
                // Sound-speed headers use the velocity unit type, matching the UnitVelocity type
                // given to their boxes.
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Cal. S.S.\r\n", curLabel, UnitType.UnitVelocity);

                // Last Sound Speed Column
                curLabel = m_Table.GetControlFromPosition(LastSoundSpeedColumn, 0) as Label;
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Last S.S.\r\n", curLabel, UnitType.UnitVelocity);

                // Cal. Temperature Column
                curLabel = m_Table.GetControlFromPosition(CalTempColumn, 0) as Label;
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Cal. Temp.\r\n", curLabel, UnitType.UnitTemperature);

                // Last Temperature Column
                curLabel = m_Table.GetControlFromPosition(LastTempColumn, 0) as Label;
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Last Temp.\r\n", curLabel, UnitType.UnitTemperature);
            }
            catch (Exception ex)
            {
                // This also runs from the DisplayUnits event callback, so failures are logged here
                // and not passed back to whoever raised the event.
                WindowsEvent.Log(ex);
            }
        }
        #endregion

        // Colours
        // =======
        #region Colours
        protected override void SettingDayTimeColorsChanged()
        {
            // Applies the saved colour scheme to the combo controls under Controls before the base
            // class handles the day or night change. PopulateGrid calls this again at its end so
            // that newly built cells get the scheme too.
            UACHelper.SetProteusComboColours(Controls, Properties.Settings.Default.ColourScheme);
            base.SettingDayTimeColorsChanged();
        }
        #endregion

        // Controls' Value Change Callbacks
        // ================================
        #region Controls' Value Change Callbacks
        // This gets called when any of the UnitAwareControls on this UserControl's form have changed their value.
        private void UnitAwareControlChangeEventHandler(Object sender, UnitAwareControlChangeEventArgs args)
        {
            // All three change kinds take the same branch; any other change type falls through and
            // nothing happens.
            switch (args.ChangeType)
            {
                case ChangeType.UnitOnly:
                case ChangeType.ValueOnly:
                case ChangeType.ValueAndUnit:
                    bool hasChanged = Helpers.HasAtLeastOneUnitAwareControlChanged(Controls);
                    break;
            }
        }
        #endregion

        // Subscriptions
        // =============
        #region Subscriptions
        public void Subscribe(UISubscriptionHub uiHub, IReferenceFrameManager iRFM, IDeviceProvider iDP, IUserTransactionLog log)
        {
            // The dependencies are stored before any subscription is made, so handlers fired by
            // the hub and PopulateGrid below find them already set.
            m_UISubscriptionHub = uiHub;
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_UserTransactionLog = log;

            // Each subscription here has a matching unsubscribe with the same handler in
            // UnSubscribe.
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, (long)0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, (long)0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, (long)0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, (long)0);
            // Builds the initial rows now instead of waiting for the first reference-frame event.
            PopulateGrid();
        }

        /// <summary>
        /// Must follow Subscribe, because m_UISubscriptionHub is used without a null check. It
        /// removes the four handlers Subscribe added and then runs the base class's unsubscribe.
        /// </summary>
        public override void UnSubscribe()
        {
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);
            base.UnSubscribe();
        }

        /// <summary>
        /// A frame addition rebuilds the whole table instead of inserting one row. The rebuild also
        /// reapplies the telemetry filter and the depth ordering.
        /// </summary>
        public void ReferenceFrameAddedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Hub callbacks may arrive on another thread. When an invoke is required, the
                // handler re-posts itself with the same sender and list and returns, so
                // PopulateGrid only runs on the control's thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
                }
                else
                {
                    // A rebuild recreates every cell from the stored frame values, so edits in the
                    // table that have not been applied are discarded.
                    PopulateGrid();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Deletions also rebuild the grid. This removes the deleted beacon's row and moves the
        /// rows below it up by one index.
        /// </summary>
        public void ReferenceFrameDeletedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Uses the same thread marshalling as the add handler.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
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
        /// Refreshes only the read-only last-reading cells of changed beacons, so calibrated and
        /// heading edits in progress survive. It enables the Calibrate button whenever any reading
        /// changed.
        /// </summary>
        public void ReferenceFrameChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                }
                else
                {

                    // Each entry is expected to be a ReferenceFrameChangedEventArgs. An entry of
                    // another type leaves changeArgs null; the resulting exception is logged by
                    // the outer catch and ends processing of the remaining entries.
                    foreach (EventArgs arg in eaList)
                    {
                        ReferenceFrameChangedEventArgs changeArgs = arg as ReferenceFrameChangedEventArgs;
                        // Frames with no row, such as non-telemetry beacons that PopulateGrid
                        // filtered out, give -1 and are skipped.
                        int rowOfChanged = GetRowFromBeaconUID(changeArgs.UID);
                        if(rowOfChanged>=0)
                        {
                            // The frame is fetched fresh from the manager, so the cells show its
                            // current values rather than anything carried in the event.
                            IDeviceReferenceFrame newReferenceFrame = m_ReferenceFrameManager.GetReferenceFrame(changeArgs.UID) as IDeviceReferenceFrame;
                            bool bUpdateEnableState = false;

                            // ModifiedField is treated as a bit set. Each test below checks one
                            // bit and refreshes the cell it guards, so a single event can update
                            // several cells. The name bit does not set bUpdateEnableState.
                            if (((long)changeArgs.ModifiedField & 1L) != 0L)
                            {
                                // Only the displayed name changes; the row's Tag UID stays the
                                // same, so later lookups by UID still find this row.
                                UpdateBeaconNameCells(rowOfChanged,newReferenceFrame);
                            }
                            if (((long)changeArgs.ModifiedField & 131072L) != 0L)
                            {
                                // Each reading branch also sets bUpdateEnableState, so any new
                                // depth, temperature, tilt or sound-speed value makes the
                                // Calibrate button usable.
                                UpdateDepthCells(rowOfChanged, newReferenceFrame);
                                bUpdateEnableState = true;
                            }
                            if (((long)changeArgs.ModifiedField & 524288L) != 0L)
                            {
                                UpdateTemperatureCells(rowOfChanged, newReferenceFrame);
                                bUpdateEnableState = true;
                            }
                            if (((long)changeArgs.ModifiedField & 65536L) != 0L)
                            {
                                // The tilt cell is recomputed from both roll and pitch, so this
                                // bit refreshes the derived tilt and not a single raw value.
                                UpdateTiltCells(rowOfChanged, newReferenceFrame);
                                bUpdateEnableState = true;
                            }
                            if (((long)changeArgs.ModifiedField & 268435456L) != 0L)
                            {
                                UpdateSoundSpeedCells(rowOfChanged, newReferenceFrame);
                                bUpdateEnableState = true;
                            }
                            // The button is only ever enabled here, never disabled, so it stays
                            // enabled until the next rebuild recomputes its state from the
                            // readings.
                            if(bUpdateEnableState)
                            {
                                EnableBeaconCalibrateButton(rowOfChanged, true);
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
        /// Returns the Row that has the specifined BeaconUID
        /// </summary>
        /// <param name="beaconUID"></param>
        /// <returns></returns>
        public int GetRowFromBeaconUID(ReferenceFrameUID beaconUID)
        {
            // Scans the Beacon column from row 0 down and returns the first row whose Tag matches,
            // or -1 when none does. The header label in row 0 has no Tag and is passed over. The
            // cost grows linearly with the number of rows.
            int retVal = -1;
            for (int lp = 0; lp < m_Table.RowCount; lp++)
            {
                Control curControl = m_Table.GetControlFromPosition(BeaconColumn, lp);
                // A Tag that is not a ReferenceFrameUID becomes null after the as cast. Both sides
                // are cast to BaseUID before they are compared.
                if (curControl != null && curControl.Tag != null && ((BaseUID)(curControl.Tag as ReferenceFrameUID) == (BaseUID)beaconUID))
                {
                    // Stops at the first match, so if two rows carried equal UIDs the upper row
                    // would always be returned.
                    retVal = lp;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Sets Enabled only when the Calibrate cell of that row holds a StandardButton, so an
        /// empty cell or a row without a button is ignored silently.
        /// </summary>
        private void EnableBeaconCalibrateButton(int rowOfInterest, bool bEnable)
        {
            try
            {
                // The row comes from GetRowFromBeaconUID; its only caller checks beforehand that
                // the row is not negative.
                Control curControl = m_Table.GetControlFromPosition(CalibrateButtonColumn, rowOfInterest);
                if (curControl != null)
                {
                    StandardButton curButton = curControl as StandardButton;
                    if (curButton != null)
                    {
                        curButton.Enabled = bEnable;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Shows the frame's current name in the read-only Beacon cell. The Tag is untouched, so
        /// lookups by UID keep working after a rename.
        /// </summary>
        private void UpdateBeaconNameCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                Control curControl = m_Table.GetControlFromPosition(BeaconColumn, rowOfInterest);
                if (curControl != null)
                {
                    StandardTextBox curBeaconName = curControl as StandardTextBox;
                    if (curBeaconName != null)
                    {
                        // A null frame reaching this line throws, and the exception is logged by
                        // the catch below.
                        curBeaconName.Text = iDRF.GetName();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Writes the latest depth reading into the Last Depth cell and then reapplies the
        /// application colours to the box.
        /// </summary>
        private void UpdateDepthCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                Control curControl = m_Table.GetControlFromPosition(LastDepthColumn, rowOfInterest);
                if (curControl != null)
                {
                    NumericBox curLastDepth = curControl as NumericBox;
                    if (curLastDepth != null)
                    {
                        // The reading may be NaN. It is written as it is, and the Calibrate
                        // handler later declines to copy a NaN value.
                        curLastDepth.Value = iDRF.GetBeaconLastSensorReadingDepth();
                        ApplicationColours.AssignColoursToTextBox(curLastDepth);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Follows the same pattern as UpdateDepthCells, for the Last Temp. column.
        /// </summary>
        private void UpdateTemperatureCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                Control curControl = m_Table.GetControlFromPosition(LastTempColumn, rowOfInterest);
                if (curControl != null)
                {
                    NumericBox curLastTemp = curControl as NumericBox;
                    if (curLastTemp != null)
                    {
                        curLastTemp.Value = iDRF.GetBeaconLastSensorReadingTemperature();
                        ApplicationColours.AssignColoursToTextBox(curLastTemp);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The tilt cell shows one angle derived by CalculateTilt from the latest roll and pitch,
        /// not either reading on its own. For example, roll 3 and pitch 4 degrees give about 5.00.
        /// </summary>
        private void UpdateTiltCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                Control curControl = m_Table.GetControlFromPosition(LastTiltColumn, rowOfInterest);
                if (curControl != null)
                {
                    NumericBox curLastTilt = curControl as NumericBox;
                    if (curLastTilt != null)
                    {
                        curLastTilt.Value = CalculateTilt(iDRF.GetBeaconLastSensorReadingRoll(),iDRF.GetBeaconLastSensorReadingPitch());
                        ApplicationColours.AssignColoursToTextBox(curLastTilt);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Follows the same pattern, writing the raw sound-speed reading into the Last S.S. column.
        /// </summary>
        private void UpdateSoundSpeedCells(int rowOfInterest,IDeviceReferenceFrame iDRF)
        {
            try
            {
                Control curControl = m_Table.GetControlFromPosition(LastSoundSpeedColumn, rowOfInterest);
                if (curControl != null)
                {
                    NumericBox curLastSoundSpeed = curControl as NumericBox;
                    if (curLastSoundSpeed != null)
                    {
                        curLastSoundSpeed.Value = iDRF.GetBeaconLastSensorReadingSoundSpeed();
                        ApplicationColours.AssignColoursToTextBox(curLastSoundSpeed);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Uses the same marshal-to-UI-thread pattern as the other reference-frame handlers.
        /// </summary>
        public void ReferenceFrameManagerChangedHandler(Object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), sender, eaList);
                }
                else
                {
                    foreach (EventArgs arg in eaList)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion

        #region Populate Grid
        /// <summary>
        /// Rebuilds the table from scratch. It clears every control and style, adds eleven header
        /// labels in row 0, then adds one row per telemetry-capable beacon in the order the manager
        /// returns. Every editable cell starts with UserModified false, so ApplyChanges writes
        /// nothing until the user edits a cell or presses Calibrate.
        /// </summary>
        private void PopulateGrid()
        {
            // Prepare the layout
            m_Table.SuspendLayout();

            // Remove all the controls/styles, so that we can rebuild the table from sratch.
            BSMBeaconDataTable.ClearAndDisposeControls(m_Table);
            // Row and column counts and styles are cleared as well as the controls, so no sizes
            // are kept from the designer layout or from a previous build.
            m_Table.RowCount = 0;
            m_Table.RowStyles.Clear();
            m_Table.ColumnCount = 0;
            m_Table.ColumnStyles.Clear();
            // AutoScroll gives scroll bars when the fixed-width columns or the beacon rows exceed
            // the visible area.
            m_Table.AutoScroll = true;
            // Uses the same anchor as the designer, so the table still stretches with the control
            // after every rebuild.
            m_Table.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
            // Define the Columns
            StandardLabel columnLabel00 = new StandardLabel();
            // The header labels are created here but are only added to row 0 after the column and
            // row styles exist.
            StandardLabel columnLabel01 = new StandardLabel();
            StandardLabel columnLabel02 = new StandardLabel();
            StandardLabel columnLabel03 = new StandardLabel();
            StandardLabel columnLabel04 = new StandardLabel();
            StandardLabel columnLabel05 = new StandardLabel();
            StandardLabel columnLabel06 = new StandardLabel();
            StandardLabel columnLabel07 = new StandardLabel();
            StandardLabel columnLabel08 = new StandardLabel();
            StandardLabel columnLabel09 = new StandardLabel();
            StandardLabel columnLabel10 = new StandardLabel();

            // Location and Size on these labels are only starting values; Dock Fill makes each
            // label fill its table cell once it is added.
            columnLabel00.BackColor = Color.Black;
            columnLabel00.Dock = DockStyle.Fill;
            columnLabel00.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel00.ForeColor = Color.SteelBlue;
            columnLabel00.Location = new Point(3, 3);
            columnLabel00.Margin = new Padding(3);
            columnLabel00.Name = "m_BeaconLabel";
            columnLabel00.Size = new Size(94, 49);
            columnLabel00.TabIndex = 1;
            columnLabel00.Text = "Beacon";
            columnLabel00.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel01.BackColor = Color.Black;
            columnLabel01.Dock = DockStyle.Fill;
            columnLabel01.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel01.ForeColor = Color.SteelBlue;
            columnLabel01.Location = new Point(103, 3);
            columnLabel01.Margin = new Padding(3);
            columnLabel01.Name = "m_MonitorLabel";
            columnLabel01.Size = new Size(94, 49);
            columnLabel01.TabIndex = 1;
            columnLabel01.Text = "Monitor";
            columnLabel01.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel02.BackColor = Color.Black;
            columnLabel02.Dock = DockStyle.Fill;
            columnLabel02.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel02.ForeColor = Color.SteelBlue;
            columnLabel02.Location = new Point(183, 3);
            columnLabel02.Margin = new Padding(3);
            columnLabel02.Name = "m_CalDepthLabel";
            columnLabel02.Size = new Size(74, 49);
            columnLabel02.TabIndex = 1;
            // The unit part of this text is overwritten by UpdateLabelsWithCurrentUnits at the end
            // of the build. The temperature and sound-speed headers are treated the same way.
            columnLabel02.Text = "Cal. Depth m";
            columnLabel02.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel03.BackColor = Color.Black;
            columnLabel03.Dock = DockStyle.Fill;
            columnLabel03.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel03.ForeColor = Color.SteelBlue;
            columnLabel03.Location = new Point(263, 3);
            columnLabel03.Margin = new Padding(3);
            columnLabel03.Name = "m_CalTempLabel";
            columnLabel03.Size = new Size(94, 49);
            columnLabel03.TabIndex = 1;
            columnLabel03.Text = "Cal. Temp.°";
            columnLabel03.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel04.BackColor = Color.Black;
            columnLabel04.Dock = DockStyle.Fill;
            columnLabel04.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel04.ForeColor = Color.SteelBlue;
            columnLabel04.Location = new Point(353, 3);
            columnLabel04.Margin = new Padding(3);
            columnLabel04.Name = "m_CalTiltLabel";
            columnLabel04.Size = new Size(84, 49);
            columnLabel04.TabIndex = 1;
            // The tilt and heading headers are not touched by the unit update, so the degree sign
            // set here stays.
            columnLabel04.Text = "Cal. Tilt°";
            columnLabel04.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel05.BackColor = Color.Black;
            columnLabel05.Dock = DockStyle.Fill;
            columnLabel05.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel05.ForeColor = Color.SteelBlue;
            columnLabel05.Location = new Point(443, 3);
            columnLabel05.Margin = new Padding(3);
            columnLabel05.Name = "m_CalSoundSpeedLabel";
            columnLabel05.Size = new Size(84, 49);
            columnLabel05.TabIndex = 1;
            columnLabel05.Text = "Cal. S.S. m/s";
            columnLabel05.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel06.BackColor = Color.Black;
            columnLabel06.Dock = DockStyle.Fill;
            columnLabel06.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel06.ForeColor = Color.SteelBlue;
            columnLabel06.Location = new Point(533, 3);
            columnLabel06.Margin = new Padding(3);
            columnLabel06.Name = "m_LastDepthLabel";
            columnLabel06.Size = new Size(84, 49);
            columnLabel06.TabIndex = 1;
            columnLabel06.Text = "Last Depth m";
            columnLabel06.TextAlign = ContentAlignment.MiddleCenter;


            columnLabel07.BackColor = Color.Black;
            columnLabel07.Dock = DockStyle.Fill;
            columnLabel07.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel07.ForeColor = Color.SteelBlue;
            columnLabel07.Location = new Point(623, 3);
            columnLabel07.Margin = new Padding(3);
            columnLabel07.Name = "m_LastTempLabel";
            columnLabel07.Size = new Size(84, 49);
            columnLabel07.TabIndex = 1;
            columnLabel07.Text = "Last Temp.°";
            columnLabel07.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel08.BackColor = Color.Black;
            columnLabel08.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel08.ForeColor = Color.SteelBlue;
            columnLabel08.Location = new Point(713, 3);
            columnLabel08.Margin = new Padding(3);
            columnLabel08.Name = "m_LastTiltLabel";
            columnLabel08.Size = new Size(84, 49);
            columnLabel08.TabIndex = 1;
            columnLabel08.Text = "Last Tilt°";
            columnLabel08.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel09.BackColor = Color.Black;
            columnLabel09.Dock = DockStyle.Fill;
            columnLabel09.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel09.ForeColor = Color.SteelBlue;
            columnLabel09.Location = new Point(803, 3);
            columnLabel09.Margin = new Padding(3);
            columnLabel09.Name = "m_LastSoundSpeedLabel";
            columnLabel09.Size = new Size(84, 49);
            columnLabel09.TabIndex = 1;
            columnLabel09.Text = "Last S. S. m/s";
            columnLabel09.TextAlign = ContentAlignment.MiddleCenter;

            columnLabel10.BackColor = Color.Black;
            columnLabel10.Dock = DockStyle.Fill;
            columnLabel10.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular);
            columnLabel10.ForeColor = Color.SteelBlue;
            columnLabel10.Location = new Point(893, 3);
            columnLabel10.Margin = new Padding(3);
            columnLabel10.Name = "m_ManualHeadingLabel";
            columnLabel10.Size = new Size(81, 49);
            columnLabel10.TabIndex = 1;
            columnLabel10.Text = "Manual Heading°";
            columnLabel10.TextAlign = ContentAlignment.MiddleCenter;

            // Give the table 13 columns.
            m_Table.ColumnCount = 13;
            // Column widths are in pixels: 100 for Beacon, 80 each for Monitor and Cal. Depth,
            // then 90 each for columns 3 to 11. The fixed columns add up to 100 + 80 + 80 + 9 × 90
            // = 1070 pixels; the final percent column takes whatever width is left.
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            // Get the beacons.
            List<IReferenceFrame> beaconList = m_ReferenceFrameManager.GetDepthOrderedBeacons(true);
            // Only frames whose device is an IBeacon with the Telemetry capability flag go into
            // this list. Other devices are dropped, and the depth order of the source list is
            // kept.
            List<IReferenceFrame> tmpBeaconsList = new List<IReferenceFrame>();
            // remove all non RSTS/RCTS compatible beacons
            foreach (IReferenceFrame curBeacon in beaconList)
            {
                // The frame's UID, cast to DeviceUID, is the key for the device lookup.
                IDevice curDevice = m_DeviceProvider.GetDevice(curBeacon.GetUID() as DeviceUID);
                string curType = curDevice.DeviceType.ToString();
                IBeacon curBeaconDevice = curDevice as IBeacon;
                if (curBeaconDevice != null)
                {
                    // HasFlag passes whenever the Telemetry bit is set, whatever other capability
                    // bits are also present.
                    if (curBeaconDevice.TelemetryCapabilities.HasFlag(TelemetryCapabilities.SensorData) == true)
                    {
                        tmpBeaconsList.Add(curBeacon);
                    }
                }
            }

            int beaconCount = tmpBeaconsList.Count;
            // RowCount is the number of beacons plus 2: the header row, one row per beacon, and
            // one trailing row with no controls. ApplyChanges stops before that last row. With 3
            // beacons RowCount is 5 and the beacon rows are 1 to 3.
            m_Table.RowCount = beaconCount + 2;

            // The header row is 55 pixels high. Each beacon row gets a 34-pixel style, and the
            // trailing row gets no style.
            m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 55));

            for (int lp1 = 0; lp1 < tmpBeaconsList.Count; lp1++)
            {
                // The styles are added in row order, so the first 34-pixel style belongs to row 1.
                m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 34));
            }

            // Populate table

            m_Table.Controls.Add(columnLabel00, 0, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel01, 1, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel02, 2, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel03, 3, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel04, 4, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel05, 5, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel06, 6, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel07, 7, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel08, 8, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel09, 9, 0);      // Column Labels
            m_Table.Controls.Add(columnLabel10, 10, 0);      // Column Labels



            // Beacon rows start at 1 because row 0 holds the headers. rowCount also serves as the
            // base for each row's TabIndex values.
            int rowCount = 1;

            foreach (IReferenceFrame curIRF in tmpBeaconsList)
            {
                // The frame name is shown in column 0 and is also appended to that text box's
                // Name.
                string curBeaconNumber = curIRF.GetName();
                // Every later call on curDeviceRF in this loop assumes the frame is an
                // IDeviceReferenceFrame.
                IDeviceReferenceFrame curDeviceRF = curIRF as IDeviceReferenceFrame;
                // This UID becomes the Tag of every control in the row. GetRowFromBeaconUID, the
                // Calibrate handler and ApplyChanges all find the row or its frame through it.
                ReferenceFrameUID curRFUID = curIRF.GetUID();

                StandardTextBox newBeaconTextBox = new StandardTextBox();
                newBeaconTextBox.BackColor = System.Drawing.Color.Black;
                newBeaconTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newBeaconTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                newBeaconTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                newBeaconTextBox.ForeColor = System.Drawing.Color.LightBlue;
                newBeaconTextBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newBeaconTextBox.HighlightForeColor = System.Drawing.Color.Black;
                newBeaconTextBox.HighlightOnUserModify = true;
                newBeaconTextBox.Location = new System.Drawing.Point(6, 60);
                newBeaconTextBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newBeaconTextBox.Multiline = true;
                newBeaconTextBox.MultilineSupportsEnter = false;
                newBeaconTextBox.Name = "xxxBeaconTextBox" + curBeaconNumber;
                // The beacon name is for display only; renames reach this cell through
                // UpdateBeaconNameCells.
                newBeaconTextBox.ReadOnly = true;
                newBeaconTextBox.Size = new System.Drawing.Size(88, 22);
                // Tab order groups each row's cells: row r uses r × 100 plus a column offset. For
                // example, row 2's beacon cell is 200 and its Cal. Depth cell is 202, so tabbing
                // moves across a row before it moves to the next one.
                newBeaconTextBox.TabIndex = (rowCount) * 100;
                newBeaconTextBox.Text = curBeaconNumber;
                newBeaconTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newBeaconTextBox.UserModified = false;
                newBeaconTextBox.Tag = curRFUID;

                StandardCheckBox newMonitorCheckBox = new StandardCheckBox();
                newMonitorCheckBox.AutoSize = true;
                newMonitorCheckBox.BackColor = System.Drawing.Color.Black;
                newMonitorCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
                newMonitorCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
                newMonitorCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newMonitorCheckBox.HighlightForeColor = System.Drawing.Color.Black;
                newMonitorCheckBox.HighlightOnUserModify = true;
                newMonitorCheckBox.Location = new System.Drawing.Point(0, 0);
                newMonitorCheckBox.Margin = new System.Windows.Forms.Padding(30, 7, 28, 7);
                newMonitorCheckBox.Name = "xxxMonitorCheckBox";
                newMonitorCheckBox.RightToLeft = RightToLeft.Yes;
                newMonitorCheckBox.Size = new System.Drawing.Size(20, 20);
                newMonitorCheckBox.TabIndex = (rowCount) * 100 + 1;
                newMonitorCheckBox.UserModified = false;
                newMonitorCheckBox.UseVisualStyleBackColor = false;
                // The box starts checked for node type RiserProfilingIncludeInDepthSum,
                // RiserProfilingOOTLD, or a type whose integer value is -1, and unchecked for any
                // other type. ApplyChanges never alters the last two types, whatever the box
                // shows.
                if (curDeviceRF.GetRiserProfilingNodeType() == RiserProfilingNodeType.Riser
                    || (int)curDeviceRF.GetRiserProfilingNodeType() == -1
                    || curDeviceRF.GetRiserProfilingNodeType() == RiserProfilingNodeType.LFJ)
                {
                    newMonitorCheckBox.Checked = true;
                }
                newMonitorCheckBox.Tag = curRFUID;

                // Calibrated depth is editable with one decimal place, and the box is given bounds
                // of -100 to 1300.
                NumericBox newCalDepthNumericBox = new NumericBox();
                newCalDepthNumericBox.AllowNegative = true;
                newCalDepthNumericBox.BackColor = System.Drawing.Color.Black;
                newCalDepthNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newCalDepthNumericBox.DecimalPlaces = 1;
                newCalDepthNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                newCalDepthNumericBox.Font = new System.Drawing.Font("Arial", 14.25F);
                newCalDepthNumericBox.ForeColor = System.Drawing.Color.LightBlue;
                newCalDepthNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newCalDepthNumericBox.HighlightForeColor = System.Drawing.Color.Black;
                newCalDepthNumericBox.HighlightOnUserModify = true;
                newCalDepthNumericBox.InvalidValue = "";
                newCalDepthNumericBox.Location = new System.Drawing.Point(185, 60);
                newCalDepthNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newCalDepthNumericBox.MaxValue = 1300;
                newCalDepthNumericBox.MinValue = -100;
                newCalDepthNumericBox.Name = "xxxCalDepthNumericBox";
                newCalDepthNumericBox.Size = new System.Drawing.Size(70, 22);
                newCalDepthNumericBox.TabIndex = (rowCount) * 100 + 2;
                newCalDepthNumericBox.Text = "333.3";
                newCalDepthNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                // Starting unflagged keeps a freshly built row from being written back by
                // ApplyChanges.
                newCalDepthNumericBox.UserModified = false;
                newCalDepthNumericBox.Valid = true;
                // This assignment replaces the Text set above with the stored calibrated depth, so
                // the box shows the frame's value.
                newCalDepthNumericBox.Value = curDeviceRF.GetBeaconSensorMonitoringCalibratedDepth();
                newCalDepthNumericBox.WordWrap = false;
                // Marks the value as a depth in metres, the same unit type the depth headers
                // track.
                newCalDepthNumericBox.UnitType = UnitType.UnitDepth;
                newCalDepthNumericBox.UnitValue = UnitValue.M;
                newCalDepthNumericBox.Tag = curRFUID;
                
                // Calibrated temperature uses two decimals, bounds of -30 to 30, and Celsius as
                // the unit.
                NumericBox newCalTempNumericBox = new NumericBox();
                newCalTempNumericBox.AllowNegative = true;
                newCalTempNumericBox.BackColor = System.Drawing.Color.Black;
                newCalTempNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newCalTempNumericBox.DecimalPlaces = 2;
                newCalTempNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                newCalTempNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                newCalTempNumericBox.ForeColor = System.Drawing.Color.LightBlue;
                newCalTempNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newCalTempNumericBox.HighlightForeColor = System.Drawing.Color.Black;
                newCalTempNumericBox.HighlightOnUserModify = true;
                newCalTempNumericBox.InvalidValue = "";
                newCalTempNumericBox.Location = new System.Drawing.Point(264, 60);
                newCalTempNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newCalTempNumericBox.MaxValue = 30;
                newCalTempNumericBox.MinValue = -30;
                newCalTempNumericBox.Multiline = true;
                newCalTempNumericBox.Name = "xxxCalTempNumericBox";
                newCalTempNumericBox.ReadOnly = false;
                newCalTempNumericBox.Size = new System.Drawing.Size(82, 22);
                newCalTempNumericBox.TabIndex = (rowCount) * 100 + 3;
                newCalTempNumericBox.Text = "4.0";
                newCalTempNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newCalTempNumericBox.UserModified = false;
                newCalTempNumericBox.Valid = true;
                // The frame's stored calibrated temperature overwrites the Text set above.
                newCalTempNumericBox.Value = curDeviceRF.GetBeaconSensorMonitoringCalibratedTemperature();
                newCalTempNumericBox.WordWrap = false;
                newCalTempNumericBox.UnitType = UnitType.UnitTemperature;
                newCalTempNumericBox.UnitValue = UnitValue.C;
                newCalTempNumericBox.Tag = curRFUID;

                // Calibrated tilt uses two decimals and bounds of -180 to 180. No unit type is
                // assigned to this box.
                NumericBox newCalTiltNumericBox = new NumericBox();
                newCalTiltNumericBox.AllowNegative = true;
                newCalTiltNumericBox.BackColor = System.Drawing.Color.Black;
                newCalTiltNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newCalTiltNumericBox.DecimalPlaces = 2;
                newCalTiltNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                newCalTiltNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                newCalTiltNumericBox.ForeColor = System.Drawing.Color.LightBlue;
                newCalTiltNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newCalTiltNumericBox.HighlightForeColor = System.Drawing.Color.Black;
                newCalTiltNumericBox.HighlightOnUserModify = true;
                newCalTiltNumericBox.InvalidValue = "";
                newCalTiltNumericBox.Location = new System.Drawing.Point(354, 60);
                newCalTiltNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newCalTiltNumericBox.MaxValue = 180;
                newCalTiltNumericBox.MinValue = -180;
                newCalTiltNumericBox.Multiline = true;
                newCalTiltNumericBox.Name = "xxxCalTiltNumericBox";
                newCalTiltNumericBox.ReadOnly = false;
                newCalTiltNumericBox.Size = new System.Drawing.Size(82, 22);
                newCalTiltNumericBox.TabIndex = (rowCount) * 100 + 4;
                newCalTiltNumericBox.Text = "0.01";
                newCalTiltNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newCalTiltNumericBox.UserModified = false;
                newCalTiltNumericBox.Valid = true;
                newCalTiltNumericBox.Value = curDeviceRF.GetBeaconSensorMonitoringCalibratedTilt();
                newCalTiltNumericBox.WordWrap = false;
                newCalTiltNumericBox.Tag = curRFUID;

                // Calibrated sound speed uses one decimal, bounds of 0 to 10000, and metres per
                // second as the unit.
                NumericBox newCalSoundSpeedNumericBox = new NumericBox();
                newCalSoundSpeedNumericBox.AllowNegative = true;
                newCalSoundSpeedNumericBox.BackColor = System.Drawing.Color.Black;
                newCalSoundSpeedNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newCalSoundSpeedNumericBox.DecimalPlaces = 1;
                newCalSoundSpeedNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                newCalSoundSpeedNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                newCalSoundSpeedNumericBox.ForeColor = System.Drawing.Color.LightBlue;
                newCalSoundSpeedNumericBox.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newCalSoundSpeedNumericBox.HighlightForeColor = System.Drawing.Color.Black;
                newCalSoundSpeedNumericBox.HighlightOnUserModify = true;
                newCalSoundSpeedNumericBox.InvalidValue = "";
                newCalSoundSpeedNumericBox.Location = new System.Drawing.Point(444, 60);
                newCalSoundSpeedNumericBox.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newCalSoundSpeedNumericBox.MaxValue = 10000;
                newCalSoundSpeedNumericBox.MinValue = 0;
                newCalSoundSpeedNumericBox.Multiline = true;
                newCalSoundSpeedNumericBox.Name = "xxxCalSoundSpeedNumericBox";
                newCalSoundSpeedNumericBox.ReadOnly = false;
                newCalSoundSpeedNumericBox.Size = new System.Drawing.Size(82, 22);
                newCalSoundSpeedNumericBox.TabIndex = (rowCount) * 100 + 5;
                newCalSoundSpeedNumericBox.Text = "3.0";
                newCalSoundSpeedNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newCalSoundSpeedNumericBox.UserModified = false;
                newCalSoundSpeedNumericBox.Valid = true;
                newCalSoundSpeedNumericBox.Value = curDeviceRF.GetBeaconSensorMonitoringCalibratedSoundSpeed();
                newCalSoundSpeedNumericBox.WordWrap = false;
                newCalSoundSpeedNumericBox.Tag = curRFUID;
                newCalSoundSpeedNumericBox.UnitType = UnitType.UnitVelocity;
                newCalSoundSpeedNumericBox.UnitValue = UnitValue.MPS;

                // The Last boxes are ReadOnly. They change only through PopulateGrid and the
                // Update*Cells methods.
                NumericBox newLastDepth = new NumericBox();
                newLastDepth.AllowNegative = true;
                newLastDepth.BackColor = System.Drawing.Color.Black;
                newLastDepth.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newLastDepth.DecimalPlaces = 1;
                newLastDepth.Dock = System.Windows.Forms.DockStyle.Fill;
                newLastDepth.Font = new System.Drawing.Font("Arial", 14F);
                newLastDepth.ForeColor = System.Drawing.Color.LightBlue;
                newLastDepth.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newLastDepth.HighlightForeColor = System.Drawing.Color.Black;
                newLastDepth.HighlightOnUserModify = true;
                newLastDepth.InvalidValue = "";
                newLastDepth.Location = new System.Drawing.Point(534, 60);
                newLastDepth.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newLastDepth.MaxValue = 13000;
                newLastDepth.MinValue = -100;
                newLastDepth.Multiline = true;
                newLastDepth.Name = "xxxLastDepthNumericBox";
                newLastDepth.ReadOnly = true;
                newLastDepth.Size = new System.Drawing.Size(82, 22);
                newLastDepth.TabIndex = (rowCount) * 100 + 5;
                newLastDepth.Text = "333.3";
                newLastDepth.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newLastDepth.UserModified = false;
                newLastDepth.Valid = true;
                // This value is overwritten a few lines later by the latest depth reading, so the
                // box ends up showing the reading.
                newLastDepth.Value = 333.3;
                newLastDepth.WordWrap = false;
                newLastDepth.Tag = curRFUID;
                newLastDepth.UnitType = UnitType.UnitDepth;
                newLastDepth.UnitValue = UnitValue.M;
                // Kept in lastDepth because the Calibrate button's enable test below needs the raw
                // reading, which may be NaN.
                double lastDepth = curDeviceRF.GetBeaconLastSensorReadingDepth();
                newLastDepth.Value = lastDepth;

                NumericBox newLastTemp = new NumericBox();
                newLastTemp.AllowNegative = true;
                newLastTemp.BackColor = System.Drawing.Color.Black;
                newLastTemp.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newLastTemp.DecimalPlaces = 2;
                newLastTemp.Dock = System.Windows.Forms.DockStyle.Fill;
                newLastTemp.Font = new System.Drawing.Font("Arial", 14F);
                newLastTemp.ForeColor = System.Drawing.Color.LightBlue;
                newLastTemp.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newLastTemp.HighlightForeColor = System.Drawing.Color.Black;
                newLastTemp.HighlightOnUserModify = true;
                newLastTemp.InvalidValue = "";
                newLastTemp.Location = new System.Drawing.Point(624, 60);
                newLastTemp.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newLastTemp.MaxValue = 30;
                newLastTemp.MinValue = -30;
                newLastTemp.Multiline = true;
                newLastTemp.Name = "xxxLastTempNumericBox";
                newLastTemp.ReadOnly = true;
                newLastTemp.Size = new System.Drawing.Size(82, 22);
                newLastTemp.TabIndex = (rowCount) * 100 + 6;
                newLastTemp.Text = "4.0";
                newLastTemp.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newLastTemp.UserModified = false;
                newLastTemp.Valid = true;
                newLastTemp.Value = 4.0d;
                newLastTemp.WordWrap = false;
                newLastTemp.UnitType = UnitType.UnitTemperature;
                newLastTemp.UnitValue = UnitValue.C;
                newLastTemp.Tag = curRFUID;

                // Also kept for the Calibrate button's enable test.
                double lastTemperature = curDeviceRF.GetBeaconLastSensorReadingTemperature();
                newLastTemp.Value = lastTemperature;

                NumericBox newLastTilt = new NumericBox();
                newLastTilt.AllowNegative = true;
                newLastTilt.BackColor = System.Drawing.Color.Black;
                newLastTilt.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newLastTilt.DecimalPlaces = 2;
                newLastTilt.Dock = System.Windows.Forms.DockStyle.Fill;
                newLastTilt.Font = new System.Drawing.Font("Arial", 14F);
                newLastTilt.ForeColor = System.Drawing.Color.LightBlue;
                newLastTilt.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newLastTilt.HighlightForeColor = System.Drawing.Color.Black;
                newLastTilt.HighlightOnUserModify = true;
                newLastTilt.InvalidValue = "";
                newLastTilt.Location = new System.Drawing.Point(714, 60);
                newLastTilt.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newLastTilt.MaxValue = 30;
                newLastTilt.MinValue = -30;
                newLastTilt.Multiline = true;
                newLastTilt.Name = "xxxLastTiltNumericBox";
                newLastTilt.ReadOnly = true;
                newLastTilt.Size = new System.Drawing.Size(82, 22);
                newLastTilt.TabIndex = (rowCount) * 100 + 7;
                newLastTilt.Text = "0.01";
                newLastTilt.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newLastTilt.UserModified = false;
                newLastTilt.Valid = true;
                newLastTilt.WordWrap = false;
                newLastTilt.Tag = curRFUID;

                // Tilt is derived from roll and pitch through CalculateTilt. If either reading is
                // NaN the result is NaN, which counts as having no tilt reading in the enable
                // test.
                double lastTiltValue = CalculateTilt(curDeviceRF.GetBeaconLastSensorReadingRoll(), curDeviceRF.GetBeaconLastSensorReadingPitch());
                newLastTilt.Value = lastTiltValue;

                NumericBox newLastSoundSpeed = new NumericBox();
                newLastSoundSpeed.AllowNegative = true;
                newLastSoundSpeed.BackColor = System.Drawing.Color.Black;
                newLastSoundSpeed.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newLastSoundSpeed.DecimalPlaces = 1;
                newLastSoundSpeed.Dock = System.Windows.Forms.DockStyle.Fill;
                newLastSoundSpeed.Font = new System.Drawing.Font("Arial", 14F);
                newLastSoundSpeed.ForeColor = System.Drawing.Color.LightBlue;
                newLastSoundSpeed.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newLastSoundSpeed.HighlightForeColor = System.Drawing.Color.Black;
                newLastSoundSpeed.HighlightOnUserModify = true;
                newLastSoundSpeed.InvalidValue = "";
                newLastSoundSpeed.Location = new System.Drawing.Point(804, 60);
                newLastSoundSpeed.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newLastSoundSpeed.MaxValue = 10000;
                newLastSoundSpeed.MinValue = 0;
                newLastSoundSpeed.Multiline = true;
                newLastSoundSpeed.Name = "xxxLastSoundSpeedNumericBox";
                newLastSoundSpeed.ReadOnly = true;
                newLastSoundSpeed.Size = new System.Drawing.Size(82, 22);
                newLastSoundSpeed.TabIndex = 9;
                newLastSoundSpeed.Text = "0.01";
                newLastSoundSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newLastSoundSpeed.UserModified = false;
                newLastSoundSpeed.Valid = true;
                newLastSoundSpeed.WordWrap = false;
                newLastSoundSpeed.Tag = curRFUID;
                newLastSoundSpeed.UnitType = UnitType.UnitVelocity;
                newLastSoundSpeed.UnitValue = UnitValue.MPS;
                // Also kept for the enable test.
                double lastSoundSpeedValue = curDeviceRF.GetBeaconLastSensorReadingSoundSpeed();
                newLastSoundSpeed.Value = lastSoundSpeedValue;


                #region Manual Heading & Calibrate Button
                // The manual heading starts enabled and is disabled when the beacon's current
                // settings list a sensor of type Telemetry. If the device or its settings cannot
                // be found, it stays enabled.
                bool bEnableCheck = true;
                // This device lookup goes through the reference frame manager, while the telemetry
                // filter above used the device provider.
                IBeacon curBeacon = m_ReferenceFrameManager.GetDevice(curDeviceRF.GetUID() as DeviceUID) as IBeacon;
                if (curBeacon != null)
                {
                    BeaconProperties curProperties = curBeacon.GetCurrentSettings();
                    if (curProperties != null)
                    {
                        if (curProperties.Sensors.Exists(n=>n.Sensor==SensorType.Compass) == true)
                        {
                            bEnableCheck = false;
                        }
                    }
                }
                NumericBox newManualHeading = new NumericBox();
                // The heading uses two decimals and bounds of 0 to 360, with negatives disallowed.
                newManualHeading.AllowNegative = false;
                newManualHeading.Enabled = bEnableCheck;
                newManualHeading.BackColor = System.Drawing.Color.Black;
                newManualHeading.BorderStyle = System.Windows.Forms.BorderStyle.None;
                newManualHeading.DecimalPlaces = 2;
                newManualHeading.Dock = System.Windows.Forms.DockStyle.Fill;
                newManualHeading.Font = new System.Drawing.Font("Arial", 14F);
                newManualHeading.ForeColor = System.Drawing.Color.LightBlue;
                newManualHeading.HighlightBackColor = System.Drawing.Color.FromArgb(255, 164, 0);
                newManualHeading.HighlightForeColor = System.Drawing.Color.Black;
                newManualHeading.HighlightOnUserModify = true;
                newManualHeading.InvalidValue = "";
                newManualHeading.Location = new System.Drawing.Point(894, 60);
                newManualHeading.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newManualHeading.MaxValue = 360;
                newManualHeading.MinValue = 0;
                newManualHeading.Multiline = true;
                newManualHeading.ReadOnly = false;
                newManualHeading.Name = "xxxManualHeadingNumericBox";
                newManualHeading.Size = new System.Drawing.Size(82, 22);
                newManualHeading.TabIndex = (rowCount) * 100 + 9;
                newManualHeading.Text = "0.00";
                newManualHeading.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                newManualHeading.UserModified = false;
                newManualHeading.Valid = true;
                // A NaN heading offset is shown as 0.0. Because UserModified stays false, that 0.0
                // is only written back if the user edits the box.
                double headingOffset = curDeviceRF.GetRiserProfilingHeadingOffsetToRiser();
                if(Double.IsNaN(headingOffset))
                {
                    newManualHeading.Value = 0.0;
                }
                else
                {
                    newManualHeading.Value = headingOffset;
                }
                newManualHeading.WordWrap = false;
                newManualHeading.Tag = curRFUID;

                StandardButton newCalibrateButton = new StandardButton();
                newCalibrateButton.BackColor = System.Drawing.Color.Transparent;
                newCalibrateButton.BorderWidth = 1;
                newCalibrateButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
                newCalibrateButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(255, 170, 0);
                newCalibrateButton.Checked = false;
                newCalibrateButton.Dock = System.Windows.Forms.DockStyle.Fill;
                newCalibrateButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
                newCalibrateButton.ForeColor = System.Drawing.Color.SteelBlue;
                newCalibrateButton.HideImageWhenDisabled = false;
                newCalibrateButton.HorizontalImageOverlapWithText = 0;
                newCalibrateButton.Image = ImageProvider.GetCalibrate16x16();
                newCalibrateButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                newCalibrateButton.InsideBorderMargin = 2;
                newCalibrateButton.Label = "Calibrate";
                newCalibrateButton.Location = new System.Drawing.Point(977, 55);
                newCalibrateButton.Margin = new System.Windows.Forms.Padding(2, 2, 2, 1);
                newCalibrateButton.Name = "xxxCalibrateButton";
                newCalibrateButton.PressShift = 2;
                newCalibrateButton.Size = new System.Drawing.Size(82, 28);
                newCalibrateButton.TabIndex = (rowCount) * 100 + 8;
                newCalibrateButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                newCalibrateButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
                newCalibrateButton.Toggle = false;
                newCalibrateButton.UseButtonPressedBorderColour = true;
                newCalibrateButton.VerticalTextShift = 0;
                // The click handler reads this Tag to find its row, so every Calibrate button
                // needs it.
                newCalibrateButton.Tag = curRFUID;

                // The button is enabled when at least one of the four latest readings is a number.
                // For example, depth NaN, temperature 4.2 and the other two NaN still enables it;
                // with all four NaN it starts disabled.
                bool bButtonEnable = !Double.IsNaN(lastDepth) || !Double.IsNaN(lastTemperature) || !Double.IsNaN(lastTiltValue) || !Double.IsNaN(lastSoundSpeedValue);
                newCalibrateButton.Enabled = bButtonEnable;

                // Every button shares one handler, and the sender's Tag tells the rows apart.
                newCalibrateButton.Click += xxxCalibrateButton_Click;
                // The column positions in these Add calls are literal and must match the column
                // constants declared at the top.
                m_Table.Controls.Add(newBeaconTextBox, 0, rowCount);
                m_Table.Controls.Add(newMonitorCheckBox, 1, rowCount);
                m_Table.Controls.Add(newCalDepthNumericBox, 2, rowCount);
                m_Table.Controls.Add(newCalTempNumericBox, 3, rowCount);
                m_Table.Controls.Add(newCalTiltNumericBox, 4, rowCount);
                m_Table.Controls.Add(newCalSoundSpeedNumericBox, 5, rowCount);
                m_Table.Controls.Add(newLastDepth, 6, rowCount);
                m_Table.Controls.Add(newLastTemp, 7, rowCount);
                m_Table.Controls.Add(newLastTilt, 8, rowCount);
                m_Table.Controls.Add(newLastSoundSpeed, 9, rowCount);
                m_Table.Controls.Add(newManualHeading, 10, rowCount);
                m_Table.Controls.Add(newCalibrateButton, 11, rowCount);

                ApplicationColours.AssignColoursToTextBox(newBeaconTextBox);
                rowCount++;

                #endregion
            }

            // All done!

            m_Table.ResumeLayout();

            // Update the units
            UpdateLabelsWithCurrentUnits();

            // Reapplies the colour scheme so the controls created in this build pick it up.
            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Copies each of the row's four latest readings into the matching calibrated box and flags
        /// that box UserModified, so the next ApplyChanges stores and logs it. Nothing is saved to
        /// the frame by this handler itself.
        /// </summary>
        private void xxxCalibrateButton_Click(object sender, EventArgs e)
        {
            // The row index is not stored on the button; the UID in its Tag is mapped back to
            // whatever row currently holds it.
            ReferenceFrameUID beaconUID = ((sender as StandardButton).Tag as ReferenceFrameUID);
            int rowOfInterest = GetRowFromBeaconUID(beaconUID);
            IReferenceFrame beaconRef = m_ReferenceFrameManager.GetReferenceFrame(beaconUID);
            // Each quantity is copied inside its own try, so a failure in one is logged without
            // stopping the others.
            try
            {
                Control newControl = m_Table.GetControlFromPosition(LastDepthColumn, rowOfInterest);
                Control tmpControl = m_Table.GetControlFromPosition(CalDepthColumn, rowOfInterest);
                if (newControl != null && tmpControl != null)
                {
                    NumericBox lastDepthBox = newControl as NumericBox;
                    NumericBox calDepthBox = tmpControl as NumericBox;
                    if (lastDepthBox != null && calDepthBox != null)
                    {
                        // The inequality on its own would let NaN through, because NaN never
                        // equals anything. The IsNaN test below is what keeps a missing reading
                        // from overwriting a calibrated value. Equal values are not copied, so
                        // they stay unflagged.
                        if (lastDepthBox.Value != calDepthBox.Value)
                        {
                            if (Double.IsNaN(lastDepthBox.Value) == false)
                            {
                                calDepthBox.Value = lastDepthBox.Value;
                                // Setting UserModified is what makes ApplyChanges pick up this
                                // value; without it the copied value would only be shown, not
                                // saved.
                                calDepthBox.UserModified = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            try
            {
                Control newControl = m_Table.GetControlFromPosition(LastTiltColumn, rowOfInterest);
                Control tmpControl = m_Table.GetControlFromPosition(CalTiltColumn, rowOfInterest);
                if (newControl != null && tmpControl != null)
                {
                    NumericBox lastTiltBox = newControl as NumericBox;
                    NumericBox calTiltBox = tmpControl as NumericBox;
                    if (lastTiltBox != null && calTiltBox != null)
                    {
                        // Tilt copies the derived tilt shown in the Last Tilt box, not the raw
                        // roll or pitch.
                        if (lastTiltBox.Value != calTiltBox.Value)
                        {
                            if (Double.IsNaN(lastTiltBox.Value) == false)
                            {
                                calTiltBox.Value = lastTiltBox.Value;
                                calTiltBox.UserModified = true;
                            }

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }


            try
            {
                Control newControl = m_Table.GetControlFromPosition(LastTempColumn, rowOfInterest);
                Control tmpControl = m_Table.GetControlFromPosition(CalTempColumn, rowOfInterest);
                if (newControl != null && tmpControl != null)
                {
                    NumericBox lastTempBox = newControl as NumericBox;
                    NumericBox calTempBox = tmpControl as NumericBox;
                    if (lastTempBox != null && calTempBox != null)
                    {
                        if (lastTempBox.Value != calTempBox.Value)
                        { 
                            // Temperature follows the same equality and NaN rules as depth.
                            if (Double.IsNaN(lastTempBox.Value) == false)
                            {
                                calTempBox.Value = lastTempBox.Value;
                                calTempBox.UserModified = true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            try
            {
                Control newControl = m_Table.GetControlFromPosition(LastSoundSpeedColumn, rowOfInterest);
                Control tmpControl = m_Table.GetControlFromPosition(CalSoundSpeedColumn, rowOfInterest);
                if (newControl != null && tmpControl != null)
                {
                    NumericBox lastSoundSpeedBox = newControl as NumericBox;
                    NumericBox calSoundSpeedBox = tmpControl as NumericBox;
                    if (lastSoundSpeedBox != null && calSoundSpeedBox != null)
                    {
                        if (lastSoundSpeedBox.Value != calSoundSpeedBox.Value)
                        {
                            // Sound speed follows the same rules; a NaN reading leaves the
                            // calibrated value and its flag unchanged.
                            if (Double.IsNaN(lastSoundSpeedBox.Value) == false)
                            {
                                calSoundSpeedBox.Value = lastSoundSpeedBox.Value;
                                calSoundSpeedBox.UserModified = true;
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
        /// Combines roll and pitch into one tilt angle. It treats sin²(roll) + sin²(pitch) as sin²
        /// of the tilt, so cos(tilt) = sqrt(1 − sinSumSqd), and it returns the arccosine in
        /// degrees. With roll 30 and pitch 0, sinSumSqd is 0.25, cosTilt is about 0.866 and the
        /// tilt is 30 degrees.
        /// </summary>
        double CalculateTilt(double dRollDegrees, double dPitchDegrees)
        {
            double dRollRadians = dRollDegrees * Math.PI / 180;
            double sinRoll = Math.Sin(dRollRadians);
            double dPitchRadians = dPitchDegrees * Math.PI / 180;
            double sinPitch = Math.Sin(dPitchRadians);
            double sinSumSqd = sinRoll * sinRoll + sinPitch * sinPitch;

            double cosTilt; 
			// Large combined angles can push the sum past 1, which would give Sqrt a negative
			// argument and a NaN result. Clamping cosTilt to 0 reports 90 degrees instead; for
			// example, roll 80 and pitch 80 give a sum of about 1.94.
			if (sinSumSqd > 1.0) 
			{
               cosTilt = 0.0; 
            }
			else 
			{
                // For sums up to 1, cosTilt lies between 0 and 1, so the tilt returned is always
                // between 0 and 90 degrees. A NaN input fails the comparison above and gives NaN
                // here.
                cosTilt = Math.Sqrt(1.0 - sinSumSqd);
                
            }
            double tilt = 180.0 * Math.Acos(cosTilt) / Math.PI;

            return tilt;
        }
        #endregion

        // ApplyChanges
        // ============
        #region ApplyChanges

        public bool ApplyChanges(bool bIgnoreProblems)
        {
            // The user-modified flags are used in this function to determine if the source values changed, to avoid unnecessary
            // notification of changes
            for (int rowCount = 1; rowCount < m_Table.RowCount - 1; rowCount++)
            {
                // Beacon Name & Monitor Included

                // First grab the DeviceUID from the first column.
                ReferenceFrameUID curBeaconUID = m_Table.GetControlFromPosition(BeaconColumn, rowCount).Tag as ReferenceFrameUID;
                // Each beacon row is resolved back to its frame through the UID in column 0's Tag.
                // With 3 beacons RowCount is 5, so the loop visits rows 1, 2 and 3 and skips the
                // trailing empty row.
                IDeviceReferenceFrame curDevice = m_ReferenceFrameManager.GetReferenceFrame(curBeaconUID) as IDeviceReferenceFrame;

                // Log entries for this row are keyed by "RiserProfiling " followed by the frame's
                // current name.
                string beaconSetting = "RiserProfiling " + curDevice.GetName();
                StandardCheckBox mitCheck = m_Table.GetControlFromPosition(MonitorColumn, rowCount) as StandardCheckBox;
                // The node type changes only when the user toggled the box. An untouched box
                // leaves the stored type alone even when the box disagrees with it.
                if(mitCheck.UserModified == true)
                {
                    if(mitCheck.Checked == true)
                    {
                        // A node type that is RiserProfilingOOTLD, or whose integer value is -1,
                        // is never changed here in either direction. Checking the box sets
                        // RiserProfilingIncludeInDepthSum and unchecking it sets
                        // RiserProfilingOOTRD.
                        if(((int)curDevice.GetRiserProfilingNodeType()!=-1) && curDevice.GetRiserProfilingNodeType() != RiserProfilingNodeType.LFJ)
                        {
                            curDevice.SetRiserProfilingNodeType(RiserProfilingNodeType.Riser);
                            // The enum's ToString gives the member name, which becomes the logged
                            // value.
                            m_UserTransactionLog.LogUserTransaction(beaconSetting, "NodeType", RiserProfilingNodeType.Riser.ToString());
                        }
                    }
                    else
                    {
                        if ((int)curDevice.GetRiserProfilingNodeType() != -1 && curDevice.GetRiserProfilingNodeType() != RiserProfilingNodeType.LFJ)
                        {
                            curDevice.SetRiserProfilingNodeType(RiserProfilingNodeType.None);
                            // An unchecked box is logged with the value "None", while the stored
                            // type becomes RiserProfilingOOTRD.
                            m_UserTransactionLog.LogUserTransaction(beaconSetting, "NodeType", "None");
                        }
                    }
                }

                #region Calibrated Values
                // Get the Calibrated Depth Values
                NumericBox curCalDepth = m_Table.GetControlFromPosition(CalDepthColumn, rowCount) as NumericBox;
                // Each calibrated value is written and logged only when it is flagged, whether by
                // typing or by the Calibrate button. The logged text uses the default double
                // format of the current culture.
                if (curCalDepth.UserModified == true)
                {
                    curDevice.SetBeaconSensorMonitoringCalibratedDepth(curCalDepth.Value);
                    m_UserTransactionLog.LogUserTransaction(beaconSetting, "CalibratedDepth", curCalDepth.Value.ToString());
                }

                // Get the Calibrated Temperature Values
                NumericBox curCalTemp = m_Table.GetControlFromPosition(CalTempColumn, rowCount) as NumericBox;
                if (curCalTemp.UserModified == true)
                {
                    curDevice.SetBeaconSensorMonitoringCalibratedTemperature(curCalTemp.Value);
                    m_UserTransactionLog.LogUserTransaction(beaconSetting, "CalibratedTemperature", curCalTemp.Value.ToString());
                }

                // Get the Calibrated Tilt Values
                NumericBox curCalTilt = m_Table.GetControlFromPosition(CalTiltColumn, rowCount) as NumericBox;
                // Tilt is stored exactly as shown in the box; it is not split back into roll and
                // pitch.
                if (curCalTilt.UserModified == true)
                {
                    curDevice.SetBeaconSensorMonitoringCalibratedTilt(curCalTilt.Value);
                    m_UserTransactionLog.LogUserTransaction(beaconSetting, "CalibratedTilt", curCalTilt.Value.ToString());
                }

                // Get the Calibrated Sound Speed Values
                NumericBox curCalSoundspeed = m_Table.GetControlFromPosition(CalSoundSpeedColumn, rowCount) as NumericBox;
                if (curCalSoundspeed.UserModified == true)
                {
                    curDevice.SetBeaconSensorMonitoringCalibratedSoundSpeed(curCalSoundspeed.Value);
                    m_UserTransactionLog.LogUserTransaction(beaconSetting, "CalibratedSoundSpeed", curCalSoundspeed.Value.ToString());
                }
                #endregion

                #region Manual Heading
                // Get the Manual Heading Values
                NumericBox curManualHeading = m_Table.GetControlFromPosition(ManualHeadingColumn, rowCount) as NumericBox;
                // The heading is written through SetRiserProfilingHeadingOffsetToRiser, the same
                // value PopulateGrid reads to fill this column.
                if (curManualHeading.UserModified == true)
                {
                    curDevice.SetRiserProfilingHeadingOffsetToRiser(curManualHeading.Value);
                    m_UserTransactionLog.LogUserTransaction(beaconSetting, "ManualHeading", curManualHeading.Value.ToString());
                }
                #endregion
            }

            // Clearing the flags after writing means a second apply with no new edits writes and
            // logs nothing. No try block wraps the loop, so an exception reaches the caller with
            // earlier rows already written and the flags still set.
            Helpers.ClearUserModified(Controls);

            // The result is true whenever the loop completes.
            return true;
        }
        #endregion
    }
}
