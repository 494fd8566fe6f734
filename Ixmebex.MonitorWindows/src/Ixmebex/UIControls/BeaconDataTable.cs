/*
 * Shows a table of riser beacons, one row per beacon in the depth order the reference frame
 * manager gives, with depth, pitch, roll, tilt, temperature, sensor age and water current speed,
 * heading and age. Subscribe stores the hub and the providers, hooks the reference frame events,
 * builds the grid with PopulateGrid and starts a one-second timer, and it must run before anything
 * that reads the manager. An added or deleted frame rebuilds the whole grid. A changed frame is
 * found by the UID held in each cell's Tag, and only the cell groups named by its ModifiedField
 * flags are rewritten. Every handler moves onto the UI thread before touching the table, and each
 * timer tick rewrites just the two age columns using the UID in each row's Tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using static Ixmebex.Aquadopp.AquadoppResolver;
using Ixmebex.Colours;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UI.Helpers;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// Until Subscribe runs, the table holds only the designer's empty layout and none of the
    /// providers are set, so no data rows exist.
    /// </summary>
    public class BeaconDataTable : BaseUserControl
    {
        /// <summary>
        /// These column indices are shared by PopulateGrid, the per-cell update methods and
        /// UpdateAllRowAges. Every cell is found again with GetControlFromPosition(column, row), so
        /// changing an index moves both where the cell is added and where it is read back. The
        /// indices must stay in step with the twelve ColumnStyles added in PopulateGrid.
        /// </summary>
        private readonly int BeaconColumn = 0;

        private readonly int DepthColumn = 1;
        private readonly int PitchColumn = 2;
        private readonly int RollColumn = 3;
        private readonly int TiltColumn = 4;
        private readonly int TemperatureColumn = 5;
        private readonly int SensorAgeColumn = 6;
        // Column 7 is a narrow spare column.
        private readonly int WaterCurrentVelocityColumn = 8;
        private readonly int WaterCurrentHeadingColumn = 9;
        private readonly int WaterCurrentAgeColumn = 10;

        /// <summary>
        /// Set by Subscribe and used again by UnSubscribe, so both assume Subscribe has run first.
        /// </summary>
        private UISubscriptionHub m_UISubscriptionHub = null;
        /// <summary>
        /// Supplies the depth-ordered beacon list, the rotated pitch and roll, the tilt, the
        /// riser-to-BOP offset and frame lookups by UID. It is null until Subscribe.
        /// </summary>
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        /// <summary>
        /// Used only to check whether a beacon's current settings list an IWHC sensor.
        /// </summary>
        private IDeviceProvider m_DeviceProvider;
        /// <summary>
        /// Gives the approximate common time that every age in the table is measured against.
        /// </summary>
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Created with the control but started only in Subscribe. Its ticks drive
        /// UpdateAllRowAges.
        /// </summary>
        private NonReEntrantTimer m_AgeTimer = new NonReEntrantTimer();

        /// <summary>
        /// Sets the timer period but leaves the timer stopped; Subscribe attaches the tick handler
        /// and starts it. The unit-change handler is attached here and detached in Dispose.
        /// </summary>
        public BeaconDataTable()
        {
            InitializeComponent();
            // A one-second period matches the seconds resolution of the d:hh:mm:ss age strings, so
            // each tick can change the last digit.
            m_AgeTimer.Interval = 1000; // Every second.
            // Applies the configured colour scheme to the designer controls straight away, before
            // any rows exist.
            SettingDayTimeColorsChanged();
            // Keeps the header unit text in step with the user's unit choice. The handler is
            // removed again in Dispose when disposing is true.
            DisplayUnits.ChangedEvent += DisplayUnits_ChangedEvent;
        }

        // Dispose(bool disposing) executes in two distinct scenarios.
        // If disposing equals true, the method has been called directly or indirectly by a user's code. Managed and unmanaged resources can be disposed.
        // If disposing equals false, the method has been called by the runtime from inside the finalizer and you should not reference other objects. Only unmanaged resources can be disposed.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Dispose managed resources.
                DisplayUnits.ChangedEvent -= DisplayUnits_ChangedEvent;
                m_AgeTimer.Stop();
                m_AgeTimer.Elapsed -= m_AgeTimer_Elapsed;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The base class is disposed last, after this control's own handler and designer
            // components have been released.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Ignores which unit type changed and rewrites all three unit-bearing headers together,
        /// which costs little and keeps them consistent.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            UpdateLabelsWithCurrentUnits();
        }

        /// <summary>
        /// Finds the header labels by position in row 0, so it has an effect only after
        /// PopulateGrid has placed them there. Any exception is logged instead of escaping into
        /// whoever raised the unit change.
        /// </summary>
        private void UpdateLabelsWithCurrentUnits()
        {
            try
            {
                // The as cast gives null when the cell at row 0 is not a Label, for example before
                // PopulateGrid has run.
                Label depthLabel = m_Table.GetControlFromPosition(DepthColumn, 0) as Label;
                // The prefix is the text above the unit line. Depth, current velocity and
                // temperature are the only headers whose unit follows the display settings; the
                // angle and age headers keep fixed text.
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Depth\r\n", depthLabel, UnitType.Depth);
                Label waterCurrentVelocityLabel = m_Table.GetControlFromPosition(WaterCurrentVelocityColumn, 0) as Label;
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("WCurrent\r\n", waterCurrentVelocityLabel, UnitType.Velocity);
                Label temperatureLabel = m_Table.GetControlFromPosition(TemperatureColumn, 0) as Label;
                DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Temp.\r\n", temperatureLabel, UnitType.Temperature);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Order matters here. The four fields are stored first because the handlers, PopulateGrid
        /// and the age methods all read them. The grid is built before the timer starts, so the
        /// first tick already finds rows to update. Call it once, because a second call would
        /// attach the Elapsed handler twice.
        /// </summary>
        public void Subscribe(UISubscriptionHub uiHub, IReferenceFrameManager iRFM, IDeviceProvider iDP, ITimeProvider itp)
        {
            m_UISubscriptionHub = uiHub;
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_TimeProvider = itp;

            // Added and deleted frames rebuild the grid, while changed frames update cells in
            // place. The manager-changed handler is attached alongside them.
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);

            // Builds the initial rows from the manager's current beacon list. Later changes arrive
            // through the handlers subscribed above.
            PopulateGrid();

            // Attached only after the grid exists, so the first tick finds rows whose Tag carries
            // a UID.
            m_AgeTimer.Elapsed += m_AgeTimer_Elapsed;
            m_AgeTimer.Start();
        }

        /// <summary>
        /// Detaches the four hub handlers in reverse order and lets the base class unsubscribe its
        /// own. It then detaches the tick handler, so later ticks no longer touch the table.
        /// </summary>
        public override void UnSubscribe()
        {
            // In reverse order to subscribe.
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);

            base.UnSubscribe();

            m_AgeTimer.Stop();
            m_AgeTimer.Elapsed -= m_AgeTimer_Elapsed;
        }

        /// <summary>
        /// Calls the base first, then recolours the child controls from the ColourScheme setting
        /// and invalidates so that the new colours are painted.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            UACHelper.SetProteusComboColours(Controls, Properties.Settings.Default.ColourScheme);
            Invalidate();
        }

        // Reference frame added.
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Hub events may arrive off the UI thread. The handler reposts itself with
                // BeginInvoke, which returns without waiting, and runs again on the UI thread
                // where InvokeRequired is false.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), sender, eaList);
                }
                else
                {
                    // Rebuilding the grid instead of inserting one row puts the new beacon in its
                    // depth-ordered place and keeps every row index consistent with
                    // GetRowFromBeaconUID.
                    PopulateGrid();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        // A reference frame has been deleted.
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                // Uses the same thread hop as the added handler, so the table is only ever changed
                // on the UI thread.
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), sender, eaList);
                }
                else
                {
                    // A full rebuild removes the deleted beacon's row. Every row index obtained
                    // before this point becomes stale, because the rows below it move up.
                    PopulateGrid();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Unlike add and delete, this updates cells in place. Each ReferenceFrameChangedEventArgs
        /// is matched to a row by its UID, and each flag set in ModifiedField refreshes its own
        /// group of cells. For example, a ModifiedField with DepthSensor and TemperatureSensor set
        /// rewrites the depth cell, the temperature cell and, through both, the sensor age cell,
        /// and leaves pitch, roll, tilt and water current untouched.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), sender, eaList);
                }
                else
                {
                    // For same types of changes we want to update individual cells to get faster updates.
                    foreach (EventArgs ea in eaList)
                    {
                        // Ignore other kinds of change.
                        ReferenceFrameChangedEventArgs rfcEA = ea as ReferenceFrameChangedEventArgs;
                        // Other EventArgs types in the list are passed over. One list can carry
                        // several changes, and they are handled in order.
                        if (rfcEA != null)
                        {
                            // Find the relevant row to update.
                            int rowOfInterest = GetRowFromBeaconUID(rfcEA.UID);
                            // -1 means no row carries this UID, as with a frame that is not among
                            // the depth-ordered riser beacons, so the event is skipped.
                            if (rowOfInterest != -1)
                            {
                                // Get the updated reference frame.
                                IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(rfcEA.UID) as IDeviceReferenceFrame;
                                // The flags are tested one by one rather than as an else-if chain,
                                // so one event can refresh several groups.
                                if ((rfcEA.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                                {
                                    // Update name.
                                    UpdateBeaconNameCells(rowOfInterest, iDRF);
                                }
                                // Depth, pitch-roll and temperature updates each also rewrite the
                                // sensor age cell. Several of these flags in one event therefore
                                // rewrite that cell more than once, with the same text each time.
                                if ((rfcEA.ModifiedField & ReferenceFramePropertyField.RiserProfilingDepth) != 0)
                                {
                                    UpdateDepthCells(rowOfInterest, iDRF);
                                }
                                if ((rfcEA.ModifiedField & ReferenceFramePropertyField.RiserProfilingPitchRoll) != 0)
                                {
                                    UpdatePitchRollTiltCells(rowOfInterest, iDRF);
                                }
                                if ((rfcEA.ModifiedField & ReferenceFramePropertyField.RiserProfilingTemperature) != 0)
                                {
                                    UpdateTemperatureCells(rowOfInterest, iDRF);
                                }
                                // This flag updates speed and heading and then the separate water
                                // current age cell, which has its own timestamp.
                                if ((rfcEA.ModifiedField & ReferenceFramePropertyField.RiserProfilingWaterCurrent) != 0)
                                {
                                    UpdateWaterCurrentCells(rowOfInterest, iDRF);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Scans column 0 row by row and compares each cell's Tag with the given UID. It returns
        /// the first matching row, or -1 when none matches. The cost grows with the row count on
        /// every change event. Column 0 is written literally here and has to stay equal to
        /// BeaconColumn.
        /// </summary>
        public int GetRowFromBeaconUID(ReferenceFrameUID beaconUID)
        {
            int RowToReturn = -1;
            for (int row = 0; row < m_Table.RowCount; row++)
            {
                Control c = m_Table.GetControlFromPosition(0, row);
                if (c != null)
                {
                    // The Tag null check skips untagged cells such as the header label in row 0.
                    if ((c.Tag != null) && ((c.Tag as ReferenceFrameUID) == beaconUID))
                    {
                        RowToReturn = row;
                        // The scan stops at the first match, so if two rows held the same UID only
                        // the upper one would ever be updated.
                        break;
                    }
                }
            }
            return RowToReturn;
        }

        // Reference frame manager has been changed, e.g. removing profiler.
        public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), sender, eaList);
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Tears down and rebuilds the whole table. It clears the controls and styles, adds twelve
        /// column styles, one 55-pixel header row and a 30-pixel row per beacon, then places ten
        /// header labels and ten cells per beacon. Every data cell's Tag is the beacon's UID, which
        /// is how GetRowFromBeaconUID and UpdateAllRowAges find rows later. It reads
        /// m_ReferenceFrameManager, so it must run after Subscribe.
        /// </summary>
        public void PopulateGrid()
        {
            // Layout is suspended for the whole rebuild so that the many Add calls do not each
            // trigger a relayout. ResumeLayout at the end applies them in one pass.
            m_Table.SuspendLayout();

            m_Table.AutoScroll = true;
            // Clearing the controls also drops the header labels, which is why they are recreated
            // below and their unit text is refreshed again at the end. The old controls and the
            // fonts they own are disposed.
            BSMBeaconDataTable.ClearAndDisposeControls(m_Table);
            m_Table.RowCount = 0;
            m_Table.RowStyles.Clear();
            m_Table.ColumnCount = 0;
            m_Table.ColumnStyles.Clear();

            // StandardLabels for column title.
            Ixmebex.UIControls.StandardLabel beaconLabel = new StandardLabel();
            beaconLabel.BackColor = System.Drawing.Color.Black;
            beaconLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            beaconLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            beaconLabel.ForeColor = System.Drawing.Color.SteelBlue;
            beaconLabel.Location = new System.Drawing.Point(3, 3);
            beaconLabel.Margin = new System.Windows.Forms.Padding(3);
            beaconLabel.Name = "m_BeaconLabel";
            beaconLabel.Size = new System.Drawing.Size(94, 49);
            beaconLabel.TabIndex = 1;
            beaconLabel.Text = "Beacon";
            beaconLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_DepthLabel = new StandardLabel();
            m_DepthLabel.BackColor = System.Drawing.Color.Black;
            m_DepthLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_DepthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_DepthLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_DepthLabel.Location = new System.Drawing.Point(103, 3);
            m_DepthLabel.Margin = new System.Windows.Forms.Padding(3);
            m_DepthLabel.Name = "m_DepthLabel";
            m_DepthLabel.Size = new System.Drawing.Size(94, 49);
            m_DepthLabel.TabIndex = 1;
            // The placeholder unit here, like those on the temperature and current velocity
            // headers, is replaced with the current display unit by UpdateLabelsWithCurrentUnits
            // at the end of this method.
            m_DepthLabel.Text = "Depth\r\nm";
            m_DepthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_PitchLabel = new StandardLabel();
            m_PitchLabel.BackColor = System.Drawing.Color.Black;
            m_PitchLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_PitchLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_PitchLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_PitchLabel.Location = new System.Drawing.Point(293, 3);
            m_PitchLabel.Margin = new System.Windows.Forms.Padding(3);
            m_PitchLabel.Name = "m_PitchLabel";
            m_PitchLabel.Size = new System.Drawing.Size(84, 49);
            m_PitchLabel.TabIndex = 1;
            m_PitchLabel.Text = "Pitch (P)°";
            m_PitchLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_RollLabel = new StandardLabel();
            m_RollLabel.BackColor = System.Drawing.Color.Black;
            m_RollLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_RollLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_RollLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_RollLabel.Location = new System.Drawing.Point(383, 3);
            m_RollLabel.Margin = new System.Windows.Forms.Padding(3);
            m_RollLabel.Name = "m_RollLabel";
            m_RollLabel.Size = new System.Drawing.Size(84, 49);
            m_RollLabel.TabIndex = 1;
            m_RollLabel.Text = "Roll (Q)°";
            m_RollLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_TiltLabel = new StandardLabel();
            m_TiltLabel.BackColor = System.Drawing.Color.Black;
            m_TiltLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_TiltLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_TiltLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_TiltLabel.Location = new System.Drawing.Point(473, 3);
            m_TiltLabel.Margin = new System.Windows.Forms.Padding(3);
            m_TiltLabel.Name = "m_TiltLabel";
            m_TiltLabel.Size = new System.Drawing.Size(84, 49);
            m_TiltLabel.TabIndex = 1;
            m_TiltLabel.Text = "Tilt°";
            m_TiltLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_TemperatureLabel = new StandardLabel();
            m_TemperatureLabel.BackColor = System.Drawing.Color.Black;
            m_TemperatureLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_TemperatureLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_TemperatureLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_TemperatureLabel.Location = new System.Drawing.Point(563, 3);
            m_TemperatureLabel.Margin = new System.Windows.Forms.Padding(3);
            m_TemperatureLabel.Name = "m_TemperatureLabel";
            m_TemperatureLabel.Size = new System.Drawing.Size(74, 49);
            m_TemperatureLabel.TabIndex = 1;
            m_TemperatureLabel.Text = "Temp.\r\n°C";
            m_TemperatureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_AgeLabel = new StandardLabel();
            m_AgeLabel.BackColor = System.Drawing.Color.Black;
            m_AgeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_AgeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_AgeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_AgeLabel.Location = new System.Drawing.Point(823, 3);
            m_AgeLabel.Margin = new System.Windows.Forms.Padding(3);
            m_AgeLabel.Name = "m_AgeLabel";
            m_AgeLabel.Size = new System.Drawing.Size(99, 49);
            m_AgeLabel.TabIndex = 1;
            // The format shown in this header matches the d\:hh\:mm\:ss format that
            // GetSensorAgeString and GetWaterCurrentAgeString produce.
            m_AgeLabel.Text = "Sensor Age\r\nd:hh:mm:ss";
            m_AgeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_WaterCurrentVelocityLabel = new StandardLabel();
            m_WaterCurrentVelocityLabel.BackColor = System.Drawing.Color.Black;
            m_WaterCurrentVelocityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_WaterCurrentVelocityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_WaterCurrentVelocityLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_WaterCurrentVelocityLabel.Location = new System.Drawing.Point(643, 3);
            m_WaterCurrentVelocityLabel.Margin = new System.Windows.Forms.Padding(3);
            m_WaterCurrentVelocityLabel.Name = "m_WaterCurrentVelocityLabel";
            m_WaterCurrentVelocityLabel.Size = new System.Drawing.Size(84, 49);
            m_WaterCurrentVelocityLabel.TabIndex = 1;
            m_WaterCurrentVelocityLabel.Text = "WCurrent\r\nmm/s";
            m_WaterCurrentVelocityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_WaterCurrentHeadingLabel = new StandardLabel();
            m_WaterCurrentHeadingLabel.BackColor = System.Drawing.Color.Black;
            m_WaterCurrentHeadingLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_WaterCurrentHeadingLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_WaterCurrentHeadingLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_WaterCurrentHeadingLabel.Location = new System.Drawing.Point(733, 3);
            m_WaterCurrentHeadingLabel.Margin = new System.Windows.Forms.Padding(3);
            m_WaterCurrentHeadingLabel.Name = "m_WaterCurrentHeadingLabel";
            m_WaterCurrentHeadingLabel.Size = new System.Drawing.Size(84, 49);
            m_WaterCurrentHeadingLabel.TabIndex = 1;
            m_WaterCurrentHeadingLabel.Text = "WCurrent\r\nHdg°";
            m_WaterCurrentHeadingLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            Ixmebex.UIControls.StandardLabel m_WaterCurrentAgeLabel = new StandardLabel();
            m_WaterCurrentAgeLabel.BackColor = System.Drawing.Color.Black;
            m_WaterCurrentAgeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            m_WaterCurrentAgeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            m_WaterCurrentAgeLabel.ForeColor = System.Drawing.Color.SteelBlue;
            m_WaterCurrentAgeLabel.Location = new System.Drawing.Point(823, 3);
            m_WaterCurrentAgeLabel.Margin = new System.Windows.Forms.Padding(3);
            m_WaterCurrentAgeLabel.Name = "m_WaterCurrentAgeLabel";
            m_WaterCurrentAgeLabel.Size = new System.Drawing.Size(99, 49);
            m_WaterCurrentAgeLabel.TabIndex = 1;
            m_WaterCurrentAgeLabel.Text = "WCurrent Age\r\nd:hh:mm:ss";
            m_WaterCurrentAgeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            // Indices 0 to 6 run from beacon to sensor age, 7 is a 10-pixel spare, 8 to 10 hold
            // water current, and 11 is a percent filler that takes the leftover width. Styles are
            // added in index order, so the n-th Add sizes column n. The absolute widths add up to
            // 930 pixels, inside the designer's 945-pixel table.
            m_Table.ColumnCount = 12;
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F));
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F)); // Depth
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F)); // Pitch
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F)); // Roll
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // Tilt
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // Temp
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F)); // Sensor Age
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10F)); // Spare
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F)); // Water Current Velocity
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 90F)); // Water Current Heading
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 130F)); // Water Current Age
            m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F)); // Serves no purpose but stops cell strangely moving as you add extra rows.

            // Get the depth ordered list of riser beacons.
            var iReferenceFrames = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);
            // The order of this list becomes the row order, with its first entry in row 1 under
            // the header.
            int riserProfilingBeaconsCount = iReferenceFrames.Count;

            // The count is the header plus one row per beacon plus one more, and only the header
            // and beacon rows get explicit styles below. For example, three beacons give a
            // RowCount of 5 with styles for rows 0 to 3.
            m_Table.RowCount = riserProfilingBeaconsCount + 2;
            // Row 0 is the 55-pixel header, tall enough for the two-line labels, and each beacon
            // row below it is 30 pixels.
            m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 55F));
            for (int i = 0; i < iReferenceFrames.Count; i++)
            {
                m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
            }

            // The headers must sit in row 0 at these column indices, because
            // UpdateLabelsWithCurrentUnits finds them there by position.
            m_Table.Controls.Add(beaconLabel, BeaconColumn, 0);
            m_Table.Controls.Add(m_DepthLabel, DepthColumn, 0);
            m_Table.Controls.Add(m_PitchLabel, PitchColumn, 0);
            m_Table.Controls.Add(m_RollLabel, RollColumn, 0);
            m_Table.Controls.Add(m_TiltLabel, TiltColumn, 0);
            m_Table.Controls.Add(m_TemperatureLabel, TemperatureColumn, 0);
            m_Table.Controls.Add(m_AgeLabel, SensorAgeColumn, 0);
            m_Table.Controls.Add(m_WaterCurrentVelocityLabel, WaterCurrentVelocityColumn, 0);
            m_Table.Controls.Add(m_WaterCurrentHeadingLabel, WaterCurrentHeadingColumn, 0);
            m_Table.Controls.Add(m_WaterCurrentAgeLabel, WaterCurrentAgeColumn, 0);

            // Main body row of result data, may be many rows!
            int row = 1;
            // row starts at 1 because row 0 holds the headers. It advances once per beacon, so the
            // n-th beacon in depth order lands in row n.
            foreach (IReferenceFrame iReferenceFrame in iReferenceFrames)
            {
                string iRFName = iReferenceFrame.GetName();
                // Each entry is cast and then used without a null check, so the list has to
                // contain device reference frames only.
                IDeviceReferenceFrame iDeviceReferenceFrame = iReferenceFrame as IDeviceReferenceFrame;
                iDeviceReferenceFrame.GetRiserProfilingHeadingOffsetToRiser();
                // This UID goes into the Tag of every cell in the row. It is the key that later
                // change events and timer ticks use to find the row.
                ReferenceFrameUID beaconUID = iReferenceFrame.GetUID();

                StandardTextBox beaconTextBox = new StandardTextBox();
                beaconTextBox.BackColor = System.Drawing.Color.Black;
                beaconTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                beaconTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                beaconTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
                beaconTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                beaconTextBox.HighlightOnUserModify = false;
                beaconTextBox.Location = new System.Drawing.Point(4, 60);
                beaconTextBox.Margin = new System.Windows.Forms.Padding(2);
                beaconTextBox.Multiline = true;
                beaconTextBox.MultilineSupportsEnter = false;
                // Control names end in the beacon name, so two beacons with the same name give
                // controls with the same Name. Lookups in this class go by position and Tag, never
                // by Name.
                beaconTextBox.Name = "xxxBeaconTextBox" + iRFName;
                beaconTextBox.Size = new System.Drawing.Size(92, 22);
                // Tab order is grouped by row: row r gets r*100 plus a per-column offset. For
                // example, row 2 runs 200, 201, 203, 204, 205, 206, then the current cells 207 and
                // 208 and the two age cells at 209, so tabbing stays within one beacon before
                // moving down.
                beaconTextBox.TabIndex = row * 100;
                beaconTextBox.Text = iRFName;
                beaconTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                beaconTextBox.UserModified = false;
                beaconTextBox.Tag = beaconUID;
                // Every cell is display only, and its value is written only by this class.
                beaconTextBox.ReadOnly = true;

                // Use manual depth if enabled.
                double depthToUse = iDeviceReferenceFrame.GetRiserProfilingManuaDepthEnabled() ? iDeviceReferenceFrame.GetRiserProfilingManuaDepth() : iDeviceReferenceFrame.GetBeaconLastSensorReadingDepth();

                NumericBox depthNumericBox = new NumericBox();
                depthNumericBox.AllowNegative = true;
                depthNumericBox.BackColor = System.Drawing.Color.Black;
                depthNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                depthNumericBox.DecimalPlaces = 1;
                depthNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                depthNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                depthNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
                depthNumericBox.HighlightOnUserModify = false;
                depthNumericBox.Location = new System.Drawing.Point(104, 60);
                depthNumericBox.Margin = new System.Windows.Forms.Padding(2);
                depthNumericBox.MaxValue = 13000.0;
                depthNumericBox.MinValue = -100.0;
                depthNumericBox.Multiline = true;
                depthNumericBox.Name = "xxxDepthNumericBox" + iRFName;
                depthNumericBox.Size = new System.Drawing.Size(92, 22);
                depthNumericBox.TabIndex = row * 100 + 1;
                depthNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                depthNumericBox.UserModified = false;
                // When manual depth is enabled the cell shows the manually entered value,
                // otherwise the last depth sensor reading. UpdateDepthCells makes the same choice,
                // so a change event and a rebuild agree.
                depthNumericBox.Value = depthToUse;
                depthNumericBox.WordWrap = false;
                depthNumericBox.Tag = beaconUID;
                depthNumericBox.ReadOnly = true;
                depthNumericBox.UnitType = UnitType.Depth;
                depthNumericBox.UnitValue = UnitValue.m;

                // Both values start as NaN and are passed by ref for the manager to fill with the
                // rotated and corrected readings.
                double riserRelativeFilteredPitch = Double.NaN;
                double riserRelativeFilteredRoll = Double.NaN;
                m_ReferenceFrameManager.GetRotatedAndCorrectedPitchRoll(iDeviceReferenceFrame, out riserRelativeFilteredPitch, out riserRelativeFilteredRoll);

                NumericBox pitchNumericBox = new NumericBox();
                pitchNumericBox.AllowNegative = true;
                pitchNumericBox.BackColor = System.Drawing.Color.Black;
                pitchNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                pitchNumericBox.DecimalPlaces = 2;
                pitchNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                pitchNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                pitchNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
                pitchNumericBox.HighlightOnUserModify = false;
                pitchNumericBox.Location = new System.Drawing.Point(104, 60);
                pitchNumericBox.Margin = new System.Windows.Forms.Padding(2);
                pitchNumericBox.MaxValue = 45.0;
                pitchNumericBox.MinValue = -45.0;
                pitchNumericBox.Multiline = true;
                pitchNumericBox.Name = "xxxPitchNumericBox" + iRFName;
                pitchNumericBox.Size = new System.Drawing.Size(92, 22);
                pitchNumericBox.TabIndex = row * 100 + 3;
                pitchNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                pitchNumericBox.UserModified = false;
                // The pitch column gets the manager's roll output and the roll column gets its
                // pitch output. This is the same deliberate swap made in UpdatePitchRollTiltCells,
                // and both places must change together.
                pitchNumericBox.Value = riserRelativeFilteredRoll;
                pitchNumericBox.WordWrap = false;
                pitchNumericBox.Tag = beaconUID;
                pitchNumericBox.ReadOnly = true;

                NumericBox rollNumericBox = new NumericBox();
                rollNumericBox.AllowNegative = true;
                rollNumericBox.BackColor = System.Drawing.Color.Black;
                rollNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                rollNumericBox.DecimalPlaces = 2;
                rollNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                rollNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                rollNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
                rollNumericBox.HighlightOnUserModify = false;
                rollNumericBox.Location = new System.Drawing.Point(104, 60);
                rollNumericBox.Margin = new System.Windows.Forms.Padding(2);
                rollNumericBox.MaxValue = 45.0;
                rollNumericBox.MinValue = -45.0;
                rollNumericBox.Multiline = true;
                rollNumericBox.Name = "xxxRollNumericBox" + iRFName;
                rollNumericBox.Size = new System.Drawing.Size(92, 22);
                rollNumericBox.TabIndex = row * 100 + 4;
                rollNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                rollNumericBox.UserModified = false;
                rollNumericBox.Value = riserRelativeFilteredPitch;
                rollNumericBox.WordWrap = false;
                rollNumericBox.Tag = beaconUID;
                rollNumericBox.ReadOnly = true;

                NumericBox tiltNumericBox = new NumericBox();
                tiltNumericBox.AllowNegative = true;
                tiltNumericBox.BackColor = System.Drawing.Color.Black;
                tiltNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                tiltNumericBox.DecimalPlaces = 2;
                tiltNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                tiltNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                tiltNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
                tiltNumericBox.HighlightOnUserModify = false;
                tiltNumericBox.Location = new System.Drawing.Point(104, 60);
                tiltNumericBox.Margin = new System.Windows.Forms.Padding(2);
                tiltNumericBox.MaxValue = 45.0;
                tiltNumericBox.MinValue = -45.0;
                tiltNumericBox.Multiline = true;
                tiltNumericBox.Name = "xxxTiltNumericBox" + iRFName;
                tiltNumericBox.Size = new System.Drawing.Size(92, 22);
                tiltNumericBox.TabIndex = row * 100 + 5;
                tiltNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                tiltNumericBox.UserModified = false;
                // Tilt is taken from the reference frame manager's calculation for this frame, and
                // the same call refreshes it in UpdatePitchRollTiltCells.
                tiltNumericBox.Value = m_ReferenceFrameManager.CalculateTilt(iDeviceReferenceFrame);
                tiltNumericBox.WordWrap = false;
                tiltNumericBox.Tag = beaconUID;
                tiltNumericBox.ReadOnly = true;

                NumericBox temperatureNumericBox = new NumericBox();
                temperatureNumericBox.AllowNegative = true;
                temperatureNumericBox.BackColor = System.Drawing.Color.Black;
                temperatureNumericBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                temperatureNumericBox.DecimalPlaces = 1;
                temperatureNumericBox.Dock = System.Windows.Forms.DockStyle.Fill;
                temperatureNumericBox.Font = new System.Drawing.Font("Arial", 14F);
                temperatureNumericBox.ForeColor = System.Drawing.Color.SteelBlue;
                temperatureNumericBox.HighlightOnUserModify = false;
                temperatureNumericBox.Location = new System.Drawing.Point(104, 60);
                temperatureNumericBox.Margin = new System.Windows.Forms.Padding(2);
                temperatureNumericBox.MaxValue = 100.0;
                temperatureNumericBox.MinValue = -50.0;
                temperatureNumericBox.Multiline = true;
                temperatureNumericBox.Name = "xxxTemperatureNumericBox" + iRFName;
                temperatureNumericBox.Size = new System.Drawing.Size(92, 22);
                temperatureNumericBox.TabIndex = row * 100 + 6;
                temperatureNumericBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                temperatureNumericBox.UserModified = false;
                // Shows the last temperature reading. Its update time is one of the three that the
                // sensor age is taken from.
                temperatureNumericBox.Value = iDeviceReferenceFrame.GetBeaconLastSensorReadingTemperature();
                temperatureNumericBox.WordWrap = false;
                temperatureNumericBox.Tag = beaconUID;
                temperatureNumericBox.ReadOnly = true;
                temperatureNumericBox.UnitType = UnitType.Temperature;
                temperatureNumericBox.UnitValue = UnitValue.DegC;

                StandardTextBox sensorAgeTextBox = new StandardTextBox();
                sensorAgeTextBox.BackColor = System.Drawing.Color.Black;
                sensorAgeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                sensorAgeTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                sensorAgeTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
                sensorAgeTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                sensorAgeTextBox.HighlightOnUserModify = false;
                sensorAgeTextBox.Location = new System.Drawing.Point(4, 60);
                sensorAgeTextBox.Margin = new System.Windows.Forms.Padding(2);
                sensorAgeTextBox.Multiline = true;
                sensorAgeTextBox.MultilineSupportsEnter = false;
                sensorAgeTextBox.Name = "xxxSensorAgeTextBox" + iRFName;
                sensorAgeTextBox.Size = new System.Drawing.Size(92, 22);
                sensorAgeTextBox.TabIndex = row * 100 + 9;
                // Computed now, then rewritten every second by UpdateAllRowAges and on each depth,
                // pitch-roll or temperature change.
                sensorAgeTextBox.Text = GetSensorAgeString(iDeviceReferenceFrame);
                sensorAgeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                sensorAgeTextBox.UserModified = false;
                sensorAgeTextBox.Tag = beaconUID;
                sensorAgeTextBox.ReadOnly = true;

                // Water current meter readings in devsetup coordinates.
                double waterCurrentVelocity = 0;
                // These are five outputs filled by GetRiserProfilingWaterCurrent through ref. Only
                // the velocity and the third output, the averaged direction, are used below.
                double waterCurrentDirectionInDevSetupCoords = 0;
                double averagedWaterCurrentDirectionInProjectCoords = 0;
                Status waterCurrentStatus = 0;
                WaterCurrentSensorDataCollection waterCurrentMagneticOBBData = null;

                iDeviceReferenceFrame.GetRiserProfilingWaterCurrent(out waterCurrentVelocity, out waterCurrentDirectionInDevSetupCoords, out averagedWaterCurrentDirectionInProjectCoords, out waterCurrentStatus, out waterCurrentMagneticOBBData);
                // Heading is the riser heading offset plus the riser-to-BOP offset minus the
                // averaged current direction, shifted by 360 and taken modulo 360. For example, 30
                // + 10 − 100 + 360 = 300 gives 300°, and 200 + 10 − 20 + 360 = 550 gives 190°.
                // C#'s % keeps the sign of its left side, so the result lies in 0 to 360 only
                // while the sum before adding 360 stays above −360.
                double waterCurrentDirectionInProjCoords = (iDeviceReferenceFrame.GetRiserProfilingHeadingOffsetToRiser() + m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset() - averagedWaterCurrentDirectionInProjectCoords + 360.0) % 360.0;

                NumericBox waterCurrentVelocityTextBox = new NumericBox();
                waterCurrentVelocityTextBox.AllowNegative = true;
                waterCurrentVelocityTextBox.BackColor = System.Drawing.Color.Black;
                waterCurrentVelocityTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                waterCurrentVelocityTextBox.DecimalPlaces = 4;
                waterCurrentVelocityTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                waterCurrentVelocityTextBox.Font = new System.Drawing.Font("Arial", 14F);
                waterCurrentVelocityTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                waterCurrentVelocityTextBox.HighlightOnUserModify = false;
                waterCurrentVelocityTextBox.Location = new System.Drawing.Point(104, 60);
                waterCurrentVelocityTextBox.Margin = new System.Windows.Forms.Padding(2);
                waterCurrentVelocityTextBox.MaxValue = 10000.0;
                waterCurrentVelocityTextBox.MinValue = 0.0;
                waterCurrentVelocityTextBox.Multiline = true;
                waterCurrentVelocityTextBox.Name = "xxxCurrentVelNumericBox" + iRFName;
                waterCurrentVelocityTextBox.Size = new System.Drawing.Size(92, 22);
                waterCurrentVelocityTextBox.TabIndex = row * 100 + 7;
                waterCurrentVelocityTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                waterCurrentVelocityTextBox.UserModified = false;
                // The stored value is the reading divided by 1000. For example, a reading of 250
                // becomes 0.25, shown as 0.2500 with four decimal places. UpdateWaterCurrentCells
                // uses the same division.
                waterCurrentVelocityTextBox.Value = waterCurrentVelocity / 1000.0;
                waterCurrentVelocityTextBox.WordWrap = false;
                waterCurrentVelocityTextBox.Tag = beaconUID;
                waterCurrentVelocityTextBox.ReadOnly = true;
                waterCurrentVelocityTextBox.UnitType = UnitType.Velocity;
                waterCurrentVelocityTextBox.UnitValue = UnitValue.cmPerS;

                NumericBox waterCurrentDirectionTextBox = new NumericBox();
                waterCurrentDirectionTextBox.AllowNegative = true;
                waterCurrentDirectionTextBox.BackColor = System.Drawing.Color.Black;
                waterCurrentDirectionTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                waterCurrentDirectionTextBox.DecimalPlaces = 1;
                waterCurrentDirectionTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                waterCurrentDirectionTextBox.Font = new System.Drawing.Font("Arial", 14F);
                waterCurrentDirectionTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                waterCurrentDirectionTextBox.HighlightOnUserModify = false;
                waterCurrentDirectionTextBox.Location = new System.Drawing.Point(104, 60);
                waterCurrentDirectionTextBox.Margin = new System.Windows.Forms.Padding(2);
                // The upper bound stops just short of 360, matching the 0 to 360 range the modulo
                // above produces.
                waterCurrentDirectionTextBox.MaxValue = 359.999999;
                waterCurrentDirectionTextBox.MinValue = 0.0;
                waterCurrentDirectionTextBox.Multiline = true;
                waterCurrentDirectionTextBox.Name = "xxxCurrentDirNumericBox" + iRFName;
                waterCurrentDirectionTextBox.Size = new System.Drawing.Size(92, 22);
                waterCurrentDirectionTextBox.TabIndex = row * 100 + 8;
                waterCurrentDirectionTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
                waterCurrentDirectionTextBox.UserModified = false;
                waterCurrentDirectionTextBox.Value = waterCurrentDirectionInProjCoords;
                waterCurrentDirectionTextBox.WordWrap = false;
                waterCurrentDirectionTextBox.Tag = beaconUID;
                waterCurrentDirectionTextBox.ReadOnly = true;

                StandardTextBox waterCurrentAgeTextBox = new StandardTextBox();
                waterCurrentAgeTextBox.BackColor = System.Drawing.Color.Black;
                waterCurrentAgeTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
                waterCurrentAgeTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
                waterCurrentAgeTextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F);
                waterCurrentAgeTextBox.ForeColor = System.Drawing.Color.SteelBlue;
                waterCurrentAgeTextBox.HighlightOnUserModify = false;
                waterCurrentAgeTextBox.Location = new System.Drawing.Point(4, 60);
                waterCurrentAgeTextBox.Margin = new System.Windows.Forms.Padding(2);
                waterCurrentAgeTextBox.Multiline = true;
                waterCurrentAgeTextBox.MultilineSupportsEnter = false;
                waterCurrentAgeTextBox.Name = "xxxWaterCurrentAgeTextBox" + iRFName;
                waterCurrentAgeTextBox.Size = new System.Drawing.Size(92, 22);
                waterCurrentAgeTextBox.TabIndex = row * 100 + 9;
                // The cell is empty for beacons that list no current meter; otherwise it shows an
                // age or OLD, as set out in GetWaterCurrentAgeString.
                waterCurrentAgeTextBox.Text = GetWaterCurrentAgeString(iDeviceReferenceFrame);
                waterCurrentAgeTextBox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
                waterCurrentAgeTextBox.UserModified = false;
                waterCurrentAgeTextBox.Tag = beaconUID;
                waterCurrentAgeTextBox.ReadOnly = true;

                // Cells are placed with the same column constants that the update methods and
                // UpdateAllRowAges use with GetControlFromPosition to read them back.
                m_Table.Controls.Add(beaconTextBox, BeaconColumn, row);
                m_Table.Controls.Add(depthNumericBox, DepthColumn, row);
                m_Table.Controls.Add(pitchNumericBox, PitchColumn, row);
                m_Table.Controls.Add(rollNumericBox, RollColumn, row);
                m_Table.Controls.Add(tiltNumericBox, TiltColumn, row);
                m_Table.Controls.Add(temperatureNumericBox, TemperatureColumn, row);
                m_Table.Controls.Add(sensorAgeTextBox, SensorAgeColumn, row);
                m_Table.Controls.Add(waterCurrentVelocityTextBox, WaterCurrentVelocityColumn, row);
                m_Table.Controls.Add(waterCurrentDirectionTextBox, WaterCurrentHeadingColumn, row);
                m_Table.Controls.Add(waterCurrentAgeTextBox, WaterCurrentAgeColumn, row);

                ApplicationColours.AssignColoursToTextBox(beaconTextBox);
                ApplicationColours.AssignColoursToTextBox(depthNumericBox);
                ApplicationColours.AssignColoursToTextBox(pitchNumericBox);
                ApplicationColours.AssignColoursToTextBox(rollNumericBox);
                ApplicationColours.AssignColoursToTextBox(tiltNumericBox);
                ApplicationColours.AssignColoursToTextBox(temperatureNumericBox);
                ApplicationColours.AssignColoursToTextBox(sensorAgeTextBox);
                ApplicationColours.AssignColoursToTextBox(waterCurrentVelocityTextBox);
                ApplicationColours.AssignColoursToTextBox(waterCurrentDirectionTextBox);
                ApplicationColours.AssignColoursToTextBox(waterCurrentAgeTextBox);

                row++;
            }

            // Lays out the whole new grid in one pass now that every header and cell has been
            // added.
            m_Table.ResumeLayout();

            // This must come after the headers have been added, because it finds them by position
            // and replaces their placeholder units with the current display units.
            UpdateLabelsWithCurrentUnits();
        }

        /// <summary>
        /// Rewrites only the name text box in column 0 of the row. The control Name set in
        /// PopulateGrid still ends with the old name, which nothing here reads.
        /// </summary>
        private void UpdateBeaconNameCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                Control beaconNameControl = m_Table.GetControlFromPosition(BeaconColumn, rowOfInterest);
                if (beaconNameControl != null)
                {
                    StandardTextBox textBoxBeaconName = beaconNameControl as StandardTextBox;
                    if (textBoxBeaconName != null)
                    {
                        textBoxBeaconName.Text = iDRF.GetName();
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Applies the same manual-or-sensor depth rule as PopulateGrid, then refreshes the sensor
        /// age, because a new depth reading changes the age of the oldest reading. If the cell is
        /// missing or is not a NumericBox, nothing is written, including the age.
        /// </summary>
        private void UpdateDepthCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                // Get Depth cell and update.
                Control depthControl = m_Table.GetControlFromPosition(DepthColumn, rowOfInterest);
                if (depthControl != null)
                {
                    NumericBox depthNumericBox = depthControl as NumericBox;
                    if (depthNumericBox != null)
                    {
                        // use manuaDepth if enabled
                        double depthToUse = iDRF.GetRiserProfilingManuaDepthEnabled() ? iDRF.GetRiserProfilingManuaDepth() : iDRF.GetBeaconLastSensorReadingDepth();

                        depthNumericBox.Value = depthToUse;
                        UpdateSensorAgeCells(rowOfInterest, iDRF);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reads all three cells first and writes only when all three are NumericBoxes, so pitch,
        /// roll and tilt always change together. It takes fresh rotated and corrected pitch and
        /// roll plus tilt from the manager, then refreshes the sensor age.
        /// </summary>
        private void UpdatePitchRollTiltCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                // Get pitch / roll / tilt cell and update.
                Control pitchControl = m_Table.GetControlFromPosition(PitchColumn, rowOfInterest);
                Control rollControl = m_Table.GetControlFromPosition(RollColumn, rowOfInterest);
                Control tiltControl = m_Table.GetControlFromPosition(TiltColumn, rowOfInterest);
                if ((pitchControl != null) && (rollControl != null) && (tiltControl != null))
                {
                    // Explicit swap of Pitch and Roll to make them horizontal stable for Pitch = FRONT-BACK, Roll = SIDE-SIDE.
                    NumericBox pitch = pitchControl as NumericBox;
                    NumericBox roll = rollControl as NumericBox;
                    NumericBox tilt = tiltControl as NumericBox;
                    if ((pitch != null) && (roll != null) && (tilt != null))
                    {
                        double riserRelativeFilteredPitch = Double.NaN, riserRelativeFilteredRoll = Double.NaN;
                        m_ReferenceFrameManager.GetRotatedAndCorrectedPitchRoll(iDRF, out riserRelativeFilteredPitch, out riserRelativeFilteredRoll);
                        double riserRelativeTilt = m_ReferenceFrameManager.CalculateTilt(iDRF);

                        // Roll output goes into the pitch column and pitch output into the roll
                        // column, matching PopulateGrid.
                        pitch.Value = riserRelativeFilteredRoll;
                        roll.Value = riserRelativeFilteredPitch;
                        tilt.Value = riserRelativeTilt;

                        UpdateSensorAgeCells(rowOfInterest, iDRF);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Writes the last temperature reading, then refreshes the sensor age, since the
        /// temperature update time is one of the three that the age is built from.
        /// </summary>
        private void UpdateTemperatureCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                // Get temperature cell and update
                Control temperatureControl = m_Table.GetControlFromPosition(TemperatureColumn, rowOfInterest);
                if (temperatureControl != null)
                {
                    NumericBox temperatureNumericBox = temperatureControl as NumericBox;
                    if (temperatureNumericBox != null)
                    {
                        temperatureNumericBox.Value = iDRF.GetBeaconLastSensorReadingTemperature();
                        UpdateSensorAgeCells(rowOfInterest, iDRF);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Recomputes speed and heading with the same division and modulo formula as PopulateGrid.
        /// It then refreshes the water current age cell rather than the sensor age cell, since
        /// water current has its own timestamp.
        /// </summary>
        private void UpdateWaterCurrentCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            try
            {
                // Get water current velocity and heading cells and update.
                Control waterCurrentVelocityControl = m_Table.GetControlFromPosition(WaterCurrentVelocityColumn, rowOfInterest);
                Control waterCurrentHeadingControl = m_Table.GetControlFromPosition(WaterCurrentHeadingColumn, rowOfInterest);
                if ((waterCurrentVelocityControl != null) && (waterCurrentHeadingControl != null))
                {
                    NumericBox waterCurrentVelocityNumericBox = waterCurrentVelocityControl as NumericBox;
                    NumericBox waterCurrentHeadingNumericBox = waterCurrentHeadingControl as NumericBox;
                    if ((waterCurrentVelocityNumericBox != null) && (waterCurrentHeadingNumericBox != null))
                    {
                        // In BPB coordinates.
                        double waterCurrentSpeed = 0;
                        double waterCurrentLOCHeading = 0;
                        double waterCurrentLOCAveragedHeading = 0;
                        Status waterCurrentDataStatus = 0;
                        WaterCurrentSensorDataCollection waterCurrentMagneticOBBData = null;
                        iDRF.GetRiserProfilingWaterCurrent(out waterCurrentSpeed, out waterCurrentLOCHeading, out waterCurrentLOCAveragedHeading, out waterCurrentDataStatus, out waterCurrentMagneticOBBData);

                        // Same formula as in PopulateGrid, and the two have to be kept in step.
                        double waterCurrentDirectionInProjCoords = (iDRF.GetRiserProfilingHeadingOffsetToRiser() + m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset() - waterCurrentLOCAveragedHeading + 360.0) % 360.0;

                        waterCurrentVelocityNumericBox.Value = waterCurrentSpeed / 1000.0;
                        waterCurrentHeadingNumericBox.Value = waterCurrentDirectionInProjCoords;
                        UpdateWaterCurrentAgeCells(rowOfInterest, iDRF);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        // Function for sensor age cells, does get a bit involved.
        private void UpdateSensorAgeCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            // The timer would rewrite this cell within a second anyway. Calling it here shows the
            // new age as soon as the reading arrives.
            try
            {
                // Get common time age cell
                Control assetAgeControl = m_Table.GetControlFromPosition(SensorAgeColumn, rowOfInterest);
                if (assetAgeControl != null)
                {
                    StandardTextBox assetAgeTextBox = assetAgeControl as StandardTextBox;
                    if (assetAgeTextBox != null)
                    {
                        assetAgeTextBox.Text = GetSensorAgeString(iDRF);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        // Function for water current age cells, does get a bit involved.
        private void UpdateWaterCurrentAgeCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
        {
            // Water current counterpart of UpdateSensorAgeCells. GetWaterCurrentAgeString leaves
            // the cell empty for beacons without a current meter.
            try
            {
                // Get common time age cell
                Control wcAgeControl = m_Table.GetControlFromPosition(WaterCurrentAgeColumn, rowOfInterest);
                if (wcAgeControl != null)
                {
                    StandardTextBox wcAgeTextBox = wcAgeControl as StandardTextBox;
                    if (wcAgeTextBox != null)
                    {
                        wcAgeTextBox.Text = GetWaterCurrentAgeString(iDRF);
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        // To get one age for the sensor data we should take it to be the OLDEST time we have a valid observation.
        // i.e. the least received heartbeat timestamp of any beacon sensor.
        private TimeSpan GetOldestSensorObsAge(IDeviceReferenceFrame iDRF)
        {
            // The age of each reading is the approximate common time minus that reading's last
            // update time. Negative ages are clamped to zero and the largest of the three wins.
            // For example, ages of 5 s for depth, 2 min 10 s for pitch-roll and 30 s for
            // temperature give 0:00:02:10.
            CommonTime ourTime = m_TimeProvider.GetApproximateCommonTime();
            TimeSpan depthAge = ourTime - iDRF.GetBeaconLastSensorReadingDepthUpdateTime();
            TimeSpan pitchRollAge = ourTime - iDRF.GetBeaconLastSensorReadingPitchRollUpdateTime();
            TimeSpan tempAge = ourTime - iDRF.GetBeaconLastSensorReadingTemperatureUpdateTime();
            // Clamp it in case the common time has slipped ahead of this machine.
            if (depthAge < TimeSpan.FromTicks(0)) depthAge = TimeSpan.FromTicks(0);
            if (pitchRollAge < TimeSpan.FromTicks(0)) pitchRollAge = TimeSpan.FromTicks(0);
            if (tempAge < TimeSpan.FromTicks(0)) tempAge = TimeSpan.FromTicks(0);
            // MinValue is only a starting point. After clamping, all three ages are at least zero,
            // so the result is never negative.
            TimeSpan max = TimeSpan.MinValue;
            if (depthAge > max) max = depthAge;
            if (pitchRollAge > max) max = pitchRollAge;
            if (tempAge > max) max = tempAge;
            // If the overall max is way in the past we assign max.
            if (max > new TimeSpan(7, 23, 59, 59)) max = TimeSpan.MaxValue;
            return max;
        }

        /// <summary>
        /// Applies the same clamp to zero and the same cut-off as GetOldestSensorObsAge, but to the
        /// frame's single water current update time.
        /// </summary>
        private TimeSpan GetWaterCurrentObsAge(IDeviceReferenceFrame iDRF)
        {
            CommonTime ourTime = m_TimeProvider.GetApproximateCommonTime();
            TimeSpan wcAge = ourTime - iDRF.GetRiserProfilingWaterCurrentLastUpdateTime();
            // Clamp it in case the common time has slipped ahead of this machine.
            if (wcAge < TimeSpan.FromTicks(0)) wcAge = TimeSpan.FromTicks(0);
            // If the overall max is way in the past we assign max.
            if (wcAge > new TimeSpan(7, 23, 59, 59)) wcAge = TimeSpan.MaxValue;
            return wcAge;
        }

        /// <summary>
        /// Formats the oldest-reading age as days:hours:minutes:seconds, or returns OLD when the
        /// age came back as MaxValue. For example, 1 day 3 h 4 min 5 s gives 1:03:04:05.
        /// </summary>
        private string GetSensorAgeString(IDeviceReferenceFrame iDRF)
        {
            TimeSpan maxAge = GetOldestSensorObsAge(iDRF);
            string toReturn = string.Empty;
            if (maxAge < TimeSpan.MaxValue)
            {
                // The backslashes escape the colons, which custom TimeSpan format strings need in
                // order to print them as literal characters.
                toReturn = maxAge.ToString(@"d\:hh\:mm\:ss");
            }
            else
            {
                toReturn = "OLD";
            }
            return toReturn;
        }

        // Filters out devices where the current sensor is not present.
        private bool BeaconHasCurrentMeter(IDeviceReferenceFrame iDRF)
        {
            // Looks up the device by the frame's UID cast to DeviceUID, reads its current settings
            // and scans the sensor list for an IWHC entry, stopping at the first one. It returns
            // false when none is listed. It runs for every row on every tick through
            // GetWaterCurrentAgeString.
            bool returnVal = false;

            IBeacon beacon = m_DeviceProvider.GetDevice(iDRF.GetUID() as DeviceUID) as IBeacon;
            foreach (SensorData sd in beacon.GetCurrentSettings().Sensors)
                if (sd.Sensor == SensorType.CurrentMeter)
                {
                    returnVal = true;
                    break;
                }

            return returnVal;
        }

        /// <summary>
        /// A beacon with no current meter gets an empty string, so its age cell stays blank rather
        /// than showing OLD. With a meter it gets the formatted age or OLD.
        /// </summary>
        private string GetWaterCurrentAgeString(IDeviceReferenceFrame iDRF)
        {
            string toReturn = string.Empty;

            if (BeaconHasCurrentMeter(iDRF))
            {
                TimeSpan wcAge = GetWaterCurrentObsAge(iDRF);
                // The test is != here and < in GetSensorAgeString. Both separate the MaxValue
                // marker from real ages, which the cut-off keeps below 8 days.
                if (wcAge != TimeSpan.MaxValue)
                {
                    toReturn = wcAge.ToString(@"d\:hh\:mm\:ss");
                }
                else
                {
                    toReturn = "OLD";
                }
            }
            else
            {
                toReturn = string.Empty;
            }

            return toReturn;
        }

        /// <summary>
        /// Elapsed carries System.Timers arguments and may be raised off the UI thread. The handler
        /// reposts itself with BeginInvoke and, once on the UI thread, refreshes every age cell.
        /// Exceptions are logged so that a failing tick does not escape into the timer.
        /// </summary>
        private void m_AgeTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new System.Timers.ElapsedEventHandler(m_AgeTimer_Elapsed), sender, e);
                }
                else
                {
                    UpdateAllRowAges();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Walks every row, including the header, and rewrites both age cells from the UID in their
        /// Tag. Each tick fetches the frame from the manager again, so ages keep climbing even when
        /// no change event arrives. For example, a reading shown as 0:00:00:59 shows 0:00:01:00 on
        /// the next tick.
        /// </summary>
        private void UpdateAllRowAges()
        {
            for (int row = 0; row < m_Table.RowCount; row++)
            {
                Control c1 = m_Table.GetControlFromPosition(SensorAgeColumn, row);
                // Checking Tag for null first passes over the header labels and any other untagged
                // cell.
                if ((c1 != null) && (c1.Tag != null))
                {
                    StandardTextBox tb1 = c1 as StandardTextBox;
                    if (tb1 != null)
                    {
                        ReferenceFrameUID rfUID = tb1.Tag as ReferenceFrameUID;
                        if (rfUID != null)
                        {
                            // The frame is looked up afresh each tick, so the latest update
                            // timestamps are used.
                            IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(rfUID) as IDeviceReferenceFrame;
                            tb1.Text = GetSensorAgeString(iDRF);
                        }
                    }
                }
                Control c2 = m_Table.GetControlFromPosition(WaterCurrentAgeColumn, row);
                if ((c2 != null) && (c2.Tag != null))
                {
                    StandardTextBox tb2 = c2 as StandardTextBox;
                    if (tb2 != null)
                    {
                        ReferenceFrameUID rfUID = tb2.Tag as ReferenceFrameUID;
                        if (rfUID != null)
                        {
                            // This includes the device lookup in BeaconHasCurrentMeter, so each
                            // tick queries the device provider once per tagged row.
                            IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(rfUID) as IDeviceReferenceFrame;
                            tb2.Text = GetWaterCurrentAgeString(iDRF);
                        }
                    }
                }
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;    // Required designer variable.
        /// <summary>
        /// The table that PopulateGrid clears and refills. The designer's single-column layout is
        /// replaced on the first rebuild.
        /// </summary>
        private TableLayoutPanelWithBorder m_Table;
        /// <summary>
        /// Footnote label anchored below the table. It is created only in InitializeComponent, and
        /// PopulateGrid never touches it because it is not inside m_Table.
        /// </summary>
        private StandardLabel standardLabel1;

        // Required method for Designer support - do not modify
        // the contents of this method with the code editor.
        private void InitializeComponent()
        {
            this.m_Table = new TableLayoutPanelWithBorder();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.SuspendLayout();
            // 
            // m_Table
            // 
            this.m_Table.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Table.ColumnCount = 1;
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.Location = new System.Drawing.Point(0, 0);
            this.m_Table.Name = "m_Table";
            this.m_Table.RowCount = 1;
            this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.m_Table.Size = new System.Drawing.Size(945, 521);
            this.m_Table.TabIndex = 1;
            // 
            // standardLabel1
            // 
            this.standardLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(3, 527);
            this.standardLabel1.Margin = new System.Windows.Forms.Padding(3);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(199, 20);
            this.standardLabel1.TabIndex = 7;
            this.standardLabel1.Text = "* Relative to Riser Heading";
            this.standardLabel1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BeaconDataTable
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.m_Table);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "BeaconDataTable";
            this.Size = new System.Drawing.Size(945, 553);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
