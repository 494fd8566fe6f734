/*
 * Keeps a read-only grid of riser beacons up to date: a header row of unit-aware labels, then one
 * row per beacon. Subscribe must run first. It stores the hub and the providers, registers four
 * reference-frame handlers, builds the grid with PopulateGrid and starts a one-second timer that
 * rewrites the age column. Added and deleted frames rebuild the whole grid. A changed frame
 * rewrites only the cells its change flags name, in the row whose beacon cell carries that frame's
 * ReferenceFrameUID in Tag. Every handler first moves onto the UI thread and logs exceptions
 * rather than letting them escape.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;

using Ixmebex.Aquadopp;
using Ixmebex.Colours;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex
{
    namespace UIControls
    {
        public partial class DiagnosticsDataTable : BaseUserControl
        {
            /// <summary>
            /// Sets up the designer controls, the timer period and the colours, and listens for
            /// display unit changes. No grid rows exist until Subscribe calls PopulateGrid.
            /// </summary>
            public DiagnosticsDataTable()
            {
                InitializeComponent();

                // One second, in milliseconds. The timer is only started in Subscribe, because
                // each tick needs m_ReferenceFrameManager and m_TimeProvider to be set.
                m_AgeTimer.Interval = 1000.0;

                // InitializeComponent gives the label placeholder text. Clearing it keeps the
                // status line blank until a cell gains focus and xxxCell_GotFocus writes the
                // beacon status.
                m_StatusLabel.Text = string.Empty;

                // Runs the base colour update and repaints, so the control starts in the current
                // day or night scheme.
                SettingDayTimeColorsChanged();

                // DisplayUnits.ChangedEvent is static, so it keeps this control reachable until
                // Dispose removes the handler.
                DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
            }


            #region Dispose

            /// <summary>
            /// Removes the static unit-change handler before disposing the designer components, so
            /// a disposed control no longer receives unit changes.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                {
                    // A new delegate instance can remove the handler because delegate equality
                    // compares the target object and the method, not the instance.
                    DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
                    m_AgeTimer.Stop();
                }

                if (disposing && (components != null))
                {
                    components.Dispose();
                }

                base.Dispose(disposing);
            }

            #endregion


            #region Column positions

            /// <summary>
            /// Column indexes shared by every lookup through GetControlFromPosition. They must
            /// match the column order in which PopulateGrid adds header labels and cells, which is
            /// 0 to 13, and the fourteen ColumnStyles.
            /// </summary>
            readonly int BeaconColumn = 0;
            readonly int DepthColumn = 1;
            readonly int Vel1Column = 2;
            readonly int SD1Column = 3;
            readonly int Amp1Column = 4;
            readonly int Vel2Column = 5;
            readonly int SD2Column = 6;
            readonly int Amp2Column = 7;
            readonly int Vel3Column = 8;
            readonly int SD3Column = 9;
            readonly int Amp3Column = 10;
            readonly int WaterCurrentVelocityColumn = 11;
            readonly int WaterCurrentHeadingColumn = 12;
            readonly int AgeColumn = 13;

            #endregion


            #region Cells to update

            // update these cells on a timer since it can take a while to change, i.e. ~5 mins, 1 hr
            NonReEntrantTimer m_AgeTimer = new NonReEntrantTimer();

            #endregion


            #region Units

            /// <summary>
            /// Any unit change, whatever its type, rewrites every unit-bearing header label.
            /// </summary>
            void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
            {
                UpdateLabelsWithCurrentUnits();
            }

            /// <summary>
            /// Rewrites header texts for the current display units. It reads the labels from row 0
            /// of m_Table, so it has an effect only after PopulateGrid has placed them. Amplitude,
            /// heading and age headers keep their fixed text.
            /// </summary>
            private void UpdateLabelsWithCurrentUnits()
            {
                try
                {
                    // Row 0 is the header row. Each prefix ends in a line break so the unit text,
                    // added by DisplayUnits, appears on a second line, as in "Depth\r\nm".
                    Label label = m_Table.GetControlFromPosition(DepthColumn, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Depth\r\n", label, UnitType.Meters);

                    label = m_Table.GetControlFromPosition(Vel1Column, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Vel1\r\n", label, UnitType.Velocity);

                    label = m_Table.GetControlFromPosition(Vel2Column, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Vel2\r\n", label, UnitType.Velocity);

                    label = m_Table.GetControlFromPosition(Vel3Column, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Vel3\r\n", label, UnitType.Velocity);

                    // The standard deviation columns use the velocity unit type because
                    // PopulateGrid fills them with spreads in m/s, the same scale as the beam
                    // velocities.
                    label = m_Table.GetControlFromPosition(SD1Column, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("SD1\r\n", label, UnitType.Velocity);

                    label = m_Table.GetControlFromPosition(SD2Column, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("SD2\r\n", label, UnitType.Velocity);

                    label = m_Table.GetControlFromPosition(SD3Column, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("SD3\r\n", label, UnitType.Velocity);

                    // The current speed column uses the velocity unit type, while the heading
                    // column next to it has no unit text here.
                    label = m_Table.GetControlFromPosition(WaterCurrentVelocityColumn, 0) as Label;
                    DisplayUnits.UpdateUnitTextLabelFromCurrentUnits("Current\r\n", label, UnitType.Velocity);
                }
                catch (Exception ex)
                {
                    // Failures are written to the Windows event log and the remaining labels keep
                    // their previous text.
                    WindowsEvent.Log(ex);
                }
            }

            #endregion


            #region Subscriptions to the controller

            /// <summary>
            /// Set only by Subscribe. PopulateGrid, the handlers, the timer and GotFocus all read
            /// these, so none of them may run before Subscribe.
            /// </summary>
            private UISubscriptionHub m_UISubscriptionHub;
            private IReferenceFrameManager m_ReferenceFrameManager;
            private IDeviceProvider m_DeviceProvider;
            private ITimeProvider m_TimeProvider;

            /// <summary>
            /// Must be called once, after construction, before anything else uses the grid. The
            /// fields are stored first because PopulateGrid reads the manager and the age strings
            /// read the time provider.
            /// </summary>
            public void Subscribe(UISubscriptionHub uiHub,
                                    IReferenceFrameManager iRFM,
                                    IDeviceProvider iDP,
                                    ITimeProvider itp)
            {
                m_UISubscriptionHub = uiHub;
                m_ReferenceFrameManager = iRFM;
                m_DeviceProvider = iDP;
                m_TimeProvider = itp;

                // Each handler may be called on another thread and marshals itself onto the UI
                // thread before touching controls.
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);

                // Builds the grid before the timer starts, so the first tick finds age cells to
                // update.
                PopulateGrid();

                // Ticks run UpdateAllRowAges through m_AgeTimer_Elapsed, so ages advance between
                // beacon updates.
                m_AgeTimer.Elapsed += new ElapsedEventHandler(m_AgeTimer_Elapsed);
                m_AgeTimer.Start();
            }

            /// <summary>
            /// Mirrors Subscribe. It needs m_UISubscriptionHub to have been set, then detaches the
            /// four frame handlers and the timer handler.
            /// </summary>
            public override void UnSubscribe()
            {
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);

                base.UnSubscribe();

                m_AgeTimer.Elapsed -= new ElapsedEventHandler(m_AgeTimer_Elapsed);
                m_AgeTimer.Stop();
            }

            /// <summary>
            /// Repaints after the base applies the new day or night colours.
            /// </summary>
            protected override void SettingDayTimeColorsChanged()
            {
                base.SettingDayTimeColorsChanged();
                Invalidate();
            }

            #endregion


            #region Handlers

            /// <summary>
            /// A new beacon can change both the row count and the depth order, so the whole grid is
            /// rebuilt rather than a row inserted.
            /// </summary>
            public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
            {
                try
                {
                    if (FormHelper.InvokeRequired(this))
                    {
                        // Posts the same call with the same arguments to the UI thread and
                        // returns. The posted call then takes the else branch.
                        FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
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
            /// Deleting a beacon removes its row and can shift the rows below it, so the whole grid
            /// is rebuilt.
            /// </summary>
            public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
            {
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
            /// Updates only the cells that the change flags name, without rebuilding the grid. Each
            /// ReferenceFrameChangedEventArgs in the batch is handled in order, and other event
            /// types are ignored.
            /// </summary>
            public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
            {
                try
                {
                    if (FormHelper.InvokeRequired(this))
                    {
                        FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                    }
                    else
                    {
                        // One notification can carry several changes, possibly for different
                        // beacons.
                        foreach (EventArgs ea in eaList)
                        {
                            if (ea is ReferenceFrameChangedEventArgs)
                            {
                                ReferenceFrameChangedEventArgs rfcea = ea as ReferenceFrameChangedEventArgs;

                                // Finds the row whose beacon cell Tag matches the changed frame.
                                // If no row matches, the handler moves on to the next change.
                                int iRow = GetRowFromBeaconUID(rfcea.UID);
                                if (iRow == -1)
                                {
                                    // row for uid not found
                                    continue;
                                }

                                // The frame is fetched fresh from the manager, so cells show its
                                // current values rather than anything carried in the event args.
                                IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(rfcea.UID) as IDeviceReferenceFrame;

                                // beacon name
                                if ((rfcea.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                                {
                                    // ModifiedField is a bit set, so one change can set several
                                    // flags, and each set flag refreshes its own group of cells.
                                    UpdateBeaconNameCells(iRow, iDRF);
                                }

                                // depth
                                if ((rfcea.ModifiedField & ReferenceFramePropertyField.RiserProfilingDepth) != 0)
                                {
                                    // A new depth reading also refreshes this row's age, because
                                    // the age uses the later of the depth and water current update
                                    // times.
                                    UpdateDepthCells(iRow, iDRF);
                                }

                                // water current
                                if ((rfcea.ModifiedField & ReferenceFramePropertyField.RiserProfilingWaterCurrent) != 0)
                                {
                                    // The water current data is refreshed when its last-update
                                    // time changes. That refresh covers all nine beam cells, the
                                    // current speed and heading cells, and the age.
                                    UpdateWaterCurrentCells(iRow, iDRF);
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
            /// Scans rows from the top and returns the first row whose beacon column control has a
            /// Tag equal to beaconUID, or -1 when none does.
            /// </summary>
            public int GetRowFromBeaconUID(ReferenceFrameUID beaconUID)
            {
                int iRow = -1;
                for (int row = 0; row < m_Table.RowCount; row++)
                {
                    Control control = m_Table.GetControlFromPosition(BeaconColumn, row);
                    // The header label in row 0 has no Tag, so it is skipped. The comparison uses
                    // ReferenceFrameUID's == operator on the Tag cast back to that type.
                    if ((control != null) && (control.Tag != null) && ((control.Tag as ReferenceFrameUID) == beaconUID))
                    {
                        iRow = row;
                        break;
                    }
                }
                return iRow;
            }


            /// <summary>
            /// Rewrites the beacon name cell in place. Nothing changes if the cell is missing or is
            /// not a StandardTextBox.
            /// </summary>
            private void UpdateBeaconNameCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
            {
                try
                {
                    Control control = m_Table.GetControlFromPosition(BeaconColumn, rowOfInterest);
                    if (control != null)
                    {
                        StandardTextBox tb = control as StandardTextBox;
                        if (tb != null)
                        {
                            tb.Text = iDRF.GetName();
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }


            /// <summary>
            /// Writes the depth in meters to the depth cell, then refreshes the age, since a new
            /// depth reading moves the age back toward zero.
            /// </summary>
            private void UpdateDepthCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
            {
                try
                {
                    Control control = m_Table.GetControlFromPosition(DepthColumn, rowOfInterest);
                    if (control != null)
                    {
                        NumericBox nb = control as NumericBox;
                        if (nb != null)
                        {
                            // The manual depth wins whenever manual depth is enabled. Otherwise
                            // the last sensor depth is used, the same choice PopulateGrid makes.
                            double dValue = iDRF.GetRiserProfilingManuaDepthEnabled() ?
                                iDRF.GetRiserProfilingManuaDepth() : iDRF.GetBeaconLastSensorReadingDepth();
                            nb.Value = dValue;

                            // The age is only refreshed when the depth cell exists as a
                            // NumericBox.
                            UpdateAgeCells(rowOfInterest, iDRF);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            /// <summary>
            /// Refreshes the three beams' velocity, spread and amplitude, plus the current speed
            /// and heading relative to the riser, then the age. Values arrive in mm/s and are shown
            /// in m/s.
            /// </summary>
            private void UpdateWaterCurrentCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
            {
                try
                {
                    Control controlVel1 = m_Table.GetControlFromPosition(Vel1Column, rowOfInterest);
                    Control controlSD1 = m_Table.GetControlFromPosition(SD1Column, rowOfInterest);
                    Control controlAmp1 = m_Table.GetControlFromPosition(Amp1Column, rowOfInterest);
                    Control controlVel2 = m_Table.GetControlFromPosition(Vel2Column, rowOfInterest);
                    Control controlSD2 = m_Table.GetControlFromPosition(SD2Column, rowOfInterest);
                    Control controlAmp2 = m_Table.GetControlFromPosition(Amp2Column, rowOfInterest);
                    Control controlVel3 = m_Table.GetControlFromPosition(Vel3Column, rowOfInterest);
                    Control controlSD3 = m_Table.GetControlFromPosition(SD3Column, rowOfInterest);
                    Control controlAmp3 = m_Table.GetControlFromPosition(Amp3Column, rowOfInterest);

                    Control controlVelocity = m_Table.GetControlFromPosition(WaterCurrentVelocityColumn, rowOfInterest);
                    Control controlHeading = m_Table.GetControlFromPosition(WaterCurrentHeadingColumn, rowOfInterest);

                    // All eleven cells must exist before anything is written, so a row is either
                    // fully updated or left unchanged.
                    if ((controlVelocity != null) && (controlHeading != null) &&
                        (controlVel1 != null) && (controlSD1 != null) && (controlAmp1 != null) &&
                        (controlVel2 != null) && (controlSD2 != null) && (controlAmp2 != null) &&
                        (controlVel3 != null) && (controlSD3 != null) && (controlAmp3 != null))
                    {
                        NumericBox nbVel1 = controlVel1 as NumericBox;
                        NumericBox nbSD1 = controlSD1 as NumericBox;
                        NumericBox nbAmp1 = controlAmp1 as NumericBox;
                        NumericBox nbVel2 = controlVel2 as NumericBox;
                        NumericBox nbSD2 = controlSD2 as NumericBox;
                        NumericBox nbAmp2 = controlAmp2 as NumericBox;
                        NumericBox nbVel3 = controlVel3 as NumericBox;
                        NumericBox nbSD3 = controlSD3 as NumericBox;
                        NumericBox nbAmp3 = controlAmp3 as NumericBox;

                        NumericBox nbVelocity = controlVelocity as NumericBox;
                        NumericBox nbHeading = controlHeading as NumericBox;
                        // Only the speed and heading casts are checked. The nine beam cells are
                        // assumed to be NumericBox controls, as PopulateGrid creates them.
                        if ((nbVelocity != null) && (nbHeading != null))
                        {
                            double velocitymms = double.NaN;
                            double directiondeg = double.NaN;
                            double twistdeg = double.NaN;
                            AquadoppResolver.Status status = AquadoppResolver.Status.Invalid;
                            WaterCurrentSensorDataCollection current = null;
                            // The NaN and BAD_INPUT starting values stay in place for any value
                            // the call does not fill.
                            iDRF.GetRiserProfilingWaterCurrent(out velocitymms, out directiondeg, out twistdeg, out status, out current);

                            // Without a current collection the cells keep their previous values,
                            // but the age below is still refreshed.
                            if ((current != null) && (current.Current != null))
                            {
                                // Current must hold at least three entries, one per beam.
                                // Velocities and spreads go from mm/s to m/s, for example 250 mm/s
                                // becomes 0.25 m/s. Amplitudes are written unscaled.
                                nbVel1.Value = current.Current[0].Velocity / 1000.0;
                                nbSD1.Value = current.Current[0].StdDev / 1000.0;
                                nbAmp1.Value = current.Current[0].Amplitude;
                                nbVel2.Value = current.Current[1].Velocity / 1000.0;
                                nbSD2.Value = current.Current[1].StdDev / 1000.0;
                                nbAmp2.Value = current.Current[1].Amplitude;
                                nbVel3.Value = current.Current[2].Velocity / 1000.0;
                                nbSD3.Value = current.Current[2].StdDev / 1000.0;
                                nbAmp3.Value = current.Current[2].Amplitude;

                                // Heading relative to the riser is the beacon-to-riser offset plus
                                // the riser-to-BOP offset minus twist, wrapped into 0 to 360. For
                                // example, 30 + 10 - 60 + 360 = 340, and 340 % 360 = 340. For 200
                                // + 100 - 10 + 360 = 650, the result is 290. C# % keeps the sign
                                // of the left side, so the +360 keeps the result non-negative only
                                // while the sum before it is at least -360.
                                double directionInRiser = (iDRF.GetRiserProfilingHeadingOffsetToRiser() + m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset() - twistdeg + 360) % 360;
                                nbVelocity.Value = velocitymms / 1000.0;
                                nbHeading.Value = directionInRiser;
                            }

                            // Runs even when there was no current collection, because the age also
                            // depends on the depth update time.
                            UpdateAgeCells(rowOfInterest, iDRF);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            /// <summary>
            /// Rewrites one row's age text from the later of its depth and water current update
            /// times. The timer path uses UpdateAllRowAges instead.
            /// </summary>
            private void UpdateAgeCells(int rowOfInterest, IDeviceReferenceFrame iDRF)
            {
                try
                {
                    Control control = m_Table.GetControlFromPosition(AgeColumn, rowOfInterest);
                    if (control != null)
                    {
                        StandardTextBox tb = control as StandardTextBox;
                        if (tb != null)
                        {
                            tb.Text = GetAgeString(iDRF);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            /// <summary>
            /// Moves itself onto the UI thread like the other handlers. Once there, it makes no
            /// change to the grid.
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

            #endregion


            #region Grid

            /// <summary>
            /// Rebuilds the grid. It removes every control and style, adds a header row of fourteen
            /// labels, then adds one row of fourteen read-only cells per beacon in the order the
            /// manager returns them. Every cell carries the beacon's ReferenceFrameUID in Tag so
            /// later updates can find their row. It must run on the UI thread with
            /// m_ReferenceFrameManager and m_TimeProvider set.
            /// </summary>
            public void PopulateGrid()
            {
                // Layout is suspended while hundreds of controls are added and restyled, and runs
                // once at ResumeLayout.
                m_Table.SuspendLayout();

                m_Table.AutoScroll = true;
                // Clears the designer's and any earlier rows, columns and styles, so repeated
                // calls never accumulate rows. The old controls and their fonts are disposed.
                BSMBeaconDataTable.ClearAndDisposeControls(m_Table);

                m_Table.RowCount = 0;
                m_Table.RowStyles.Clear();

                m_Table.ColumnCount = 0;
                m_Table.ColumnStyles.Clear();

                // Header labels for row 0. Their texts are later overwritten with unit-aware text
                // by UpdateLabelsWithCurrentUnits.
                StandardLabel lblBeacon = new StandardLabel();
                StandardLabel lblDepth = new StandardLabel();
                StandardLabel lblAvgVel1 = new StandardLabel();
                StandardLabel lblStd1 = new StandardLabel();
                StandardLabel lblAmp1 = new StandardLabel();
                StandardLabel lblAvgVel2 = new StandardLabel();
                StandardLabel lblStd2 = new StandardLabel();
                StandardLabel lblAmp2 = new StandardLabel();
                StandardLabel lblAvgVel3 = new StandardLabel();
                StandardLabel lblStd3 = new StandardLabel();
                StandardLabel lblAmp3 = new StandardLabel();
                StandardLabel lblWCVel = new StandardLabel();
                StandardLabel lblWCHdg = new StandardLabel();
                StandardLabel lblAge = new StandardLabel();

                lblBeacon.BackColor = Color.Black;
                lblBeacon.Dock = DockStyle.Fill;
                lblBeacon.Font = new Font("Microsoft Sans Serif", 12F);
                lblBeacon.ForeColor = Color.SteelBlue;
                // With Dock set to Fill inside a table cell, the cell layout decides the final
                // position and size, so Location and Size here have no lasting effect.
                lblBeacon.Location = new Point(3, 3);
                lblBeacon.Margin = new Padding(3);
                lblBeacon.Name = "m_BeaconLabel";
                lblBeacon.Size = new Size(94, 49);
                lblBeacon.TabIndex = 1;
                lblBeacon.Text = "Beacon";
                lblBeacon.TextAlign = ContentAlignment.MiddleCenter;

                lblDepth.BackColor = Color.Black;
                lblDepth.Dock = DockStyle.Fill;
                lblDepth.Font = new Font("Microsoft Sans Serif", 12F);
                lblDepth.ForeColor = Color.SteelBlue;
                lblDepth.Location = new Point(103, 3);
                lblDepth.Margin = new Padding(3);
                lblDepth.Name = "m_DepthLabel";
                lblDepth.Size = new Size(94, 49);
                lblDepth.TabIndex = 1;
                // Starting text only. UpdateLabelsWithCurrentUnits at the end of PopulateGrid
                // replaces it with the current depth unit.
                lblDepth.Text = "Depth\r\nm";
                lblDepth.TextAlign = ContentAlignment.MiddleCenter;

                lblAvgVel1.BackColor = Color.Black;
                lblAvgVel1.Dock = DockStyle.Fill;
                lblAvgVel1.Font = new Font("Microsoft Sans Serif", 12F);
                lblAvgVel1.ForeColor = Color.SteelBlue;
                lblAvgVel1.Location = new Point(203, 3);
                lblAvgVel1.Margin = new Padding(3);
                lblAvgVel1.Name = "xxxAvgVel1Label";
                lblAvgVel1.Size = new Size(84, 49);
                lblAvgVel1.TabIndex = 1;
                lblAvgVel1.Text = "Vel1";
                lblAvgVel1.TextAlign = ContentAlignment.MiddleCenter;

                lblStd1.BackColor = Color.Black;
                lblStd1.Dock = DockStyle.Fill;
                lblStd1.Font = new Font("Microsoft Sans Serif", 12F);
                lblStd1.ForeColor = Color.SteelBlue;
                lblStd1.Location = new Point(293, 3);
                lblStd1.Margin = new Padding(3);
                lblStd1.Name = "xxxStd1Label";
                lblStd1.Size = new Size(84, 49);
                lblStd1.TabIndex = 1;
                lblStd1.Text = "SD1";
                lblStd1.TextAlign = ContentAlignment.MiddleCenter;

                lblAmp1.BackColor = Color.Black;
                lblAmp1.Dock = DockStyle.Fill;
                lblAmp1.Font = new Font("Microsoft Sans Serif", 12F);
                lblAmp1.ForeColor = Color.SteelBlue;
                lblAmp1.Location = new Point(383, 3);
                lblAmp1.Margin = new Padding(3);
                lblAmp1.Name = "xxxAmp1Label";
                lblAmp1.Size = new Size(84, 49);
                lblAmp1.TabIndex = 1;
                lblAmp1.Text = "Amp1";
                lblAmp1.TextAlign = ContentAlignment.MiddleCenter;

                lblAvgVel2.BackColor = Color.Black;
                lblAvgVel2.Dock = DockStyle.Fill;
                lblAvgVel2.Font = new Font("Microsoft Sans Serif", 12F);
                lblAvgVel2.ForeColor = Color.SteelBlue;
                lblAvgVel2.Location = new Point(203, 3);
                lblAvgVel2.Margin = new Padding(3);
                lblAvgVel2.Name = "xxxAvgVel2Label";
                lblAvgVel2.Size = new Size(84, 49);
                lblAvgVel2.TabIndex = 1;
                lblAvgVel2.Text = "Vel2";
                lblAvgVel2.TextAlign = ContentAlignment.MiddleCenter;

                lblStd2.BackColor = Color.Black;
                lblStd2.Dock = DockStyle.Fill;
                lblStd2.Font = new Font("Microsoft Sans Serif", 12F);
                lblStd2.ForeColor = Color.SteelBlue;
                lblStd2.Location = new Point(293, 3);
                lblStd2.Margin = new Padding(3);
                lblStd2.Name = "xxxStd2Label";
                lblStd2.Size = new Size(84, 49);
                lblStd2.TabIndex = 1;
                lblStd2.Text = "SD2";
                lblStd2.TextAlign = ContentAlignment.MiddleCenter;

                lblAmp2.BackColor = Color.Black;
                lblAmp2.Dock = DockStyle.Fill;
                lblAmp2.Font = new Font("Microsoft Sans Serif", 12F);
                lblAmp2.ForeColor = Color.SteelBlue;
                lblAmp2.Location = new Point(383, 3);
                lblAmp2.Margin = new Padding(3);
                lblAmp2.Name = "xxxAmp2Label";
                lblAmp2.Size = new Size(84, 49);
                lblAmp2.TabIndex = 1;
                lblAmp2.Text = "Amp2";
                lblAmp2.TextAlign = ContentAlignment.MiddleCenter;

                lblAvgVel3.BackColor = Color.Black;
                lblAvgVel3.Dock = DockStyle.Fill;
                lblAvgVel3.Font = new Font("Microsoft Sans Serif", 12F);
                lblAvgVel3.ForeColor = Color.SteelBlue;
                lblAvgVel3.Location = new Point(203, 3);
                lblAvgVel3.Margin = new Padding(3);
                lblAvgVel3.Name = "xxxAvgVel3Label";
                lblAvgVel3.Size = new Size(84, 49);
                lblAvgVel3.TabIndex = 1;
                lblAvgVel3.Text = "Vel3";
                lblAvgVel3.TextAlign = ContentAlignment.MiddleCenter;

                lblStd3.BackColor = Color.Black;
                lblStd3.Dock = DockStyle.Fill;
                lblStd3.Font = new Font("Microsoft Sans Serif", 12F);
                lblStd3.ForeColor = Color.SteelBlue;
                lblStd3.Location = new Point(293, 3);
                lblStd3.Margin = new Padding(3);
                lblStd3.Name = "xxxStd3Label";
                lblStd3.Size = new Size(84, 49);
                lblStd3.TabIndex = 1;
                lblStd3.Text = "SD3";
                lblStd3.TextAlign = ContentAlignment.MiddleCenter;

                lblAmp3.BackColor = Color.Black;
                lblAmp3.Dock = DockStyle.Fill;
                lblAmp3.Font = new Font("Microsoft Sans Serif", 12F);
                lblAmp3.ForeColor = Color.SteelBlue;
                lblAmp3.Location = new Point(383, 3);
                lblAmp3.Margin = new Padding(3);
                lblAmp3.Name = "xxxAmp3Label";
                lblAmp3.Size = new Size(84, 49);
                lblAmp3.TabIndex = 1;
                lblAmp3.Text = "Amp3";
                lblAmp3.TextAlign = ContentAlignment.MiddleCenter;

                lblWCVel.BackColor = Color.Black;
                lblWCVel.Dock = DockStyle.Fill;
                lblWCVel.Font = new Font("Microsoft Sans Serif", 12F);
                lblWCVel.ForeColor = Color.SteelBlue;
                lblWCVel.Location = new Point(643, 3);
                lblWCVel.Margin = new Padding(3);
                lblWCVel.Name = "m_WaterCurrentVelocityLabel";
                lblWCVel.Size = new Size(84, 49);
                lblWCVel.TabIndex = 1;
                // Starting text only. The unit line is replaced with the current velocity unit,
                // matching the m/s values the cells hold.
                lblWCVel.Text = "Current\r\nmm/s";
                lblWCVel.TextAlign = ContentAlignment.MiddleCenter;

                lblWCHdg.BackColor = Color.Black;
                lblWCHdg.Dock = DockStyle.Fill;
                lblWCHdg.Font = new Font("Microsoft Sans Serif", 12F);
                lblWCHdg.ForeColor = Color.SteelBlue;
                lblWCHdg.Location = new Point(733, 3);
                lblWCHdg.Margin = new Padding(3);
                lblWCHdg.Name = "m_WaterCurrentHeadingLabel";
                lblWCHdg.Size = new Size(84, 49);
                lblWCHdg.TabIndex = 1;
                lblWCHdg.Text = "Current\r\nHdg\x00B0";
                lblWCHdg.TextAlign = ContentAlignment.MiddleCenter;

                lblAge.BackColor = Color.Black;
                lblAge.Dock = DockStyle.Fill;
                lblAge.Font = new Font("Microsoft Sans Serif", 12F);
                lblAge.ForeColor = Color.SteelBlue;
                lblAge.Location = new Point(823, 3);
                lblAge.Margin = new Padding(3);
                lblAge.Name = "m_AgeLabel";
                lblAge.Size = new Size(99, 49);
                lblAge.TabIndex = 1;
                // Shows the d:hh:mm:ss layout that GetAgeString produces, with days unpadded.
                lblAge.Text = "Age\r\nd:hh:mm:ss";
                lblAge.TextAlign = ContentAlignment.MiddleCenter;

                // The thirteen fixed columns add up to 1110 px, wider than the designer's table
                // width. AutoScroll set above lets the grid scroll sideways.
                m_Table.ColumnCount = 14;
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F)); // beacon
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 110F)); // depth
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F)); // avgvel1
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // std1
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // amp1
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F)); // avgvel2
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // std2
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // amp2
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F)); // avgvel3
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // std3
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F)); // amp3
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 100F)); // velocity
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 80F)); // heading
                // The age column takes whatever width is left after the fixed columns.
                m_Table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F)); // remaining size

                // The order of this list sets the row order, with the first entry in row 1 just
                // under the header.
                List<IReferenceFrame> iRFList = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);
                int numBeacons = iRFList.Count;

                m_Table.RowCount = numBeacons + 2;
                // A 55 px header row tall enough for two-line labels, then one 30 px row per
                // beacon.
                m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 55F)); // name cells
                for (int i = 0; i < iRFList.Count; i++)
                {
                    m_Table.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F)); // value cells
                }


                // Header labels go into row 0 at the same indexes as the column constants, which
                // GetControlFromPosition relies on.
                m_Table.Controls.Add(lblBeacon, 0, 0);
                m_Table.Controls.Add(lblDepth, 1, 0);
                m_Table.Controls.Add(lblAvgVel1, 2, 0);
                m_Table.Controls.Add(lblStd1, 3, 0);
                m_Table.Controls.Add(lblAmp1, 4, 0);
                m_Table.Controls.Add(lblAvgVel2, 5, 0);
                m_Table.Controls.Add(lblStd2, 6, 0);
                m_Table.Controls.Add(lblAmp2, 7, 0);
                m_Table.Controls.Add(lblAvgVel3, 8, 0);
                m_Table.Controls.Add(lblStd3, 9, 0);
                m_Table.Controls.Add(lblAmp3, 10, 0);
                m_Table.Controls.Add(lblWCVel, 11, 0);
                m_Table.Controls.Add(lblWCHdg, 12, 0);
                m_Table.Controls.Add(lblAge, 13, 0);

                // Beacon rows start at 1 because row 0 holds the headers.
                int iRow = 1;
                foreach (IReferenceFrame iRF in iRFList)
                {
                    string name = iRF.GetName();
                    // Every beacon in the list is used as an IDeviceReferenceFrame below without a
                    // null check.
                    IDeviceReferenceFrame iDRF = iRF as IDeviceReferenceFrame;
                    ReferenceFrameUID uid = iRF.GetUID();

                    // NaN defaults stay in the cells when the beacon has no water current
                    // collection yet.
                    double velocitymms = double.NaN;
                    double directiondeg = double.NaN;
                    double twistdeg = double.NaN;
                    double vel1mms = double.NaN;
                    double vel2mms = double.NaN;
                    double vel3mms = double.NaN;
                    double sd1mms = double.NaN;
                    double sd2mms = double.NaN;
                    double sd3mms = double.NaN;
                    double amp1dB = double.NaN;
                    double amp2dB = double.NaN;
                    double amp3dB = double.NaN;

                    AquadoppResolver.Status status = AquadoppResolver.Status.Invalid;
                    WaterCurrentSensorDataCollection current = null;
                    // Gets the resolved speed in mm/s, twist in degrees, resolver status and the
                    // raw per-beam collection in one call, as UpdateWaterCurrentCells does.
                    iDRF.GetRiserProfilingWaterCurrent(out velocitymms, out directiondeg, out twistdeg, out status, out current);

                    // Same riser-relative heading as in UpdateWaterCurrentCells, for example (30 +
                    // 10 - 60 + 360) % 360 = 340. A NaN twist makes the heading NaN.
                    double directionInRiser = (iDRF.GetRiserProfilingHeadingOffsetToRiser() + m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset() - twistdeg + 360.0) % 360.0;
                    // Per-beam values are read only when the collection exists, and its first
                    // three entries are expected to be beams 1 to 3.
                    if ((current != null) && (current.Current != null))
                    {
                        vel1mms = current.Current[0].Velocity;
                        sd1mms = current.Current[0].StdDev;
                        amp1dB = current.Current[0].Amplitude;
                        vel2mms = current.Current[1].Velocity;
                        sd2mms = current.Current[1].StdDev;
                        amp2dB = current.Current[1].Amplitude;
                        vel3mms = current.Current[2].Velocity;
                        sd3mms = current.Current[2].StdDev;
                        amp3dB = current.Current[2].Amplitude;
                    }


                    // Beacon name cell. Its Tag is what GetRowFromBeaconUID matches, so the row
                    // can be found after the name changes.
                    StandardTextBox lblBeaconBox = new StandardTextBox();
                    lblBeaconBox.BackColor = Color.Black;
                    lblBeaconBox.BorderStyle = BorderStyle.None;
                    lblBeaconBox.Dock = DockStyle.Fill;
                    lblBeaconBox.Font = new Font("Microsoft Sans Serif", 14F);
                    lblBeaconBox.ForeColor = Color.SteelBlue;
                    lblBeaconBox.HighlightOnUserModify = false;
                    lblBeaconBox.Location = new Point(4, 60);
                    lblBeaconBox.Margin = new Padding(2);
                    lblBeaconBox.Multiline = true;
                    lblBeaconBox.MultilineSupportsEnter = false;
                    lblBeaconBox.Name = "xxxBeaconTextBox" + name;
                    lblBeaconBox.Size = new Size(92, 22);
                    // TabIndex is the row times 100 plus the column, so row 2 column 5 gets 205
                    // and tabbing moves along a row before going down.
                    lblBeaconBox.TabIndex = (iRow * 100);
                    lblBeaconBox.Text = name;
                    lblBeaconBox.TextAlign = HorizontalAlignment.Right;
                    lblBeaconBox.UserModified = false;
                    // Every cell in the row carries the same UID, used by the row search, the age
                    // refresh and the focus handler.
                    lblBeaconBox.Tag = uid;
                    // Cells are read-only displays. Focusing one shows its beacon status through
                    // xxxCell_GotFocus.
                    lblBeaconBox.ReadOnly = true;
                    lblBeaconBox.GotFocus += new EventHandler(xxxCell_GotFocus);

                    // Same manual-over-sensor choice as UpdateDepthCells, so a rebuild and an
                    // update show the same depth.
                    double beaconDepth = iDRF.GetRiserProfilingManuaDepthEnabled() ?
                        iDRF.GetRiserProfilingManuaDepth() : iDRF.GetBeaconLastSensorReadingDepth();
                    NumericBox lblDepthBox = new NumericBox();
                    lblDepthBox.AllowNegative = true;
                    lblDepthBox.BackColor = Color.Black;
                    lblDepthBox.BorderStyle = BorderStyle.None;
                    lblDepthBox.DecimalPlaces = 1;
                    lblDepthBox.Dock = DockStyle.Fill;
                    lblDepthBox.Font = new Font("Arial", 14F);
                    lblDepthBox.ForeColor = Color.SteelBlue;
                    lblDepthBox.HighlightOnUserModify = false;
                    lblDepthBox.Location = new Point(104, 60);
                    lblDepthBox.Margin = new Padding(2);
                    // Depth limits run from -100 m to 13000 m, with negative values allowed for
                    // readings above the reference level.
                    lblDepthBox.MaxValue = 13000.0;
                    lblDepthBox.MinValue = -100.0;
                    lblDepthBox.Multiline = true;
                    lblDepthBox.Name = "xxxDepthNumericBox" + name;
                    lblDepthBox.Size = new Size(92, 22);
                    lblDepthBox.TabIndex = (iRow * 100) + 1;
                    lblDepthBox.TextAlign = HorizontalAlignment.Right;
                    lblDepthBox.UserModified = false;
                    lblDepthBox.Value = beaconDepth;
                    lblDepthBox.WordWrap = false;
                    lblDepthBox.Tag = uid;
                    lblDepthBox.ReadOnly = true;
                    lblDepthBox.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblDepthBox.UnitType = UnitType.Meters;
                    lblDepthBox.UnitValue = UnitValue.Meters100;

                    NumericBox lblAvgVel1Box = new NumericBox();
                    lblAvgVel1Box.AllowNegative = true;
                    lblAvgVel1Box.BackColor = Color.Black;
                    lblAvgVel1Box.BorderStyle = BorderStyle.None;
                    lblAvgVel1Box.DecimalPlaces = 4;
                    lblAvgVel1Box.Dock = DockStyle.Fill;
                    lblAvgVel1Box.Font = new Font("Arial", 14F);
                    lblAvgVel1Box.ForeColor = Color.SteelBlue;
                    lblAvgVel1Box.HighlightOnUserModify = false;
                    lblAvgVel1Box.Location = new Point(104, 60);
                    lblAvgVel1Box.Margin = new Padding(2);
                    lblAvgVel1Box.MaxValue = 10000.0;
                    lblAvgVel1Box.MinValue = -10000.0;
                    lblAvgVel1Box.Multiline = true;
                    lblAvgVel1Box.Name = "xxxAvgVel1NumericBox" + name;
                    lblAvgVel1Box.Size = new Size(92, 22);
                    lblAvgVel1Box.TabIndex = (iRow * 100) + 2;
                    lblAvgVel1Box.TextAlign = HorizontalAlignment.Right;
                    lblAvgVel1Box.UserModified = false;
                    // mm/s from the collection becomes m/s, matching
                    // UnitValue.VelocityMetersPerSecond. For example, -125 mm/s is shown as
                    // -0.1250 with four decimals.
                    lblAvgVel1Box.Value = vel1mms / 1000.0;
                    lblAvgVel1Box.WordWrap = false;
                    lblAvgVel1Box.Tag = uid;
                    lblAvgVel1Box.ReadOnly = true;
                    lblAvgVel1Box.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblAvgVel1Box.UnitType = UnitType.Velocity;
                    lblAvgVel1Box.UnitValue = UnitValue.VelocityMetersPerSecond;

                    NumericBox lblStd1Box = new NumericBox();
                    lblStd1Box.AllowNegative = true;
                    lblStd1Box.BackColor = Color.Black;
                    lblStd1Box.BorderStyle = BorderStyle.None;
                    lblStd1Box.DecimalPlaces = 4;
                    lblStd1Box.Dock = DockStyle.Fill;
                    lblStd1Box.Font = new Font("Arial", 14F);
                    lblStd1Box.ForeColor = Color.SteelBlue;
                    lblStd1Box.HighlightOnUserModify = false;
                    lblStd1Box.Location = new Point(104, 60);
                    lblStd1Box.Margin = new Padding(2);
                    lblStd1Box.MaxValue = 10000.0;
                    lblStd1Box.MinValue = 0;
                    lblStd1Box.Multiline = true;
                    lblStd1Box.Name = "xxxStd1NumericBox" + name;
                    lblStd1Box.Size = new Size(92, 22);
                    lblStd1Box.TabIndex = (iRow * 100) + 3;
                    lblStd1Box.TextAlign = HorizontalAlignment.Right;
                    lblStd1Box.UserModified = false;
                    lblStd1Box.Value = sd1mms / 1000.0;
                    lblStd1Box.WordWrap = false;
                    lblStd1Box.Tag = uid;
                    lblStd1Box.ReadOnly = true;
                    lblStd1Box.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblStd1Box.UnitType = UnitType.Velocity;
                    lblStd1Box.UnitValue = UnitValue.VelocityMetersPerSecond;

                    NumericBox lblVPAmp1Box = new NumericBox();
                    lblVPAmp1Box.AllowNegative = true;
                    lblVPAmp1Box.BackColor = Color.Black;
                    lblVPAmp1Box.BorderStyle = BorderStyle.None;
                    lblVPAmp1Box.DecimalPlaces = 0;
                    lblVPAmp1Box.Dock = DockStyle.Fill;
                    lblVPAmp1Box.Font = new Font("Arial", 14F);
                    lblVPAmp1Box.ForeColor = Color.SteelBlue;
                    lblVPAmp1Box.HighlightOnUserModify = false;
                    lblVPAmp1Box.Location = new Point(104, 60);
                    lblVPAmp1Box.Margin = new Padding(2);
                    lblVPAmp1Box.MaxValue = 10000.0;
                    lblVPAmp1Box.MinValue = 0;
                    lblVPAmp1Box.Multiline = true;
                    lblVPAmp1Box.Name = "xxxAmp1NumericBox" + name;
                    lblVPAmp1Box.Size = new Size(92, 22);
                    lblVPAmp1Box.TabIndex = (iRow * 100) + 4;
                    lblVPAmp1Box.TextAlign = HorizontalAlignment.Right;
                    lblVPAmp1Box.UserModified = false;
                    // Amplitude is shown as delivered, with no scaling or unit type, and zero
                    // decimals.
                    lblVPAmp1Box.Value = amp1dB;
                    lblVPAmp1Box.WordWrap = false;
                    lblVPAmp1Box.Tag = uid;
                    lblVPAmp1Box.ReadOnly = true;
                    lblVPAmp1Box.GotFocus += new EventHandler(xxxCell_GotFocus);

                    NumericBox lblAvgVel2Box = new NumericBox();
                    lblAvgVel2Box.AllowNegative = true;
                    lblAvgVel2Box.BackColor = Color.Black;
                    lblAvgVel2Box.BorderStyle = BorderStyle.None;
                    lblAvgVel2Box.DecimalPlaces = 4;
                    lblAvgVel2Box.Dock = DockStyle.Fill;
                    lblAvgVel2Box.Font = new Font("Arial", 14F);
                    lblAvgVel2Box.ForeColor = Color.SteelBlue;
                    lblAvgVel2Box.HighlightOnUserModify = false;
                    lblAvgVel2Box.Location = new Point(104, 60);
                    lblAvgVel2Box.Margin = new Padding(2);
                    lblAvgVel2Box.MaxValue = 10000.0;
                    lblAvgVel2Box.MinValue = -10000.0;
                    lblAvgVel2Box.Multiline = true;
                    lblAvgVel2Box.Name = "xxxAvgVel2NumericBox" + name;
                    lblAvgVel2Box.Size = new Size(92, 22);
                    lblAvgVel2Box.TabIndex = (iRow * 100) + 5;
                    lblAvgVel2Box.TextAlign = HorizontalAlignment.Right;
                    lblAvgVel2Box.UserModified = false;
                    lblAvgVel2Box.Value = vel2mms / 1000.0;
                    lblAvgVel2Box.WordWrap = false;
                    lblAvgVel2Box.Tag = uid;
                    lblAvgVel2Box.ReadOnly = true;
                    lblAvgVel2Box.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblAvgVel2Box.UnitType = UnitType.Velocity;
                    lblAvgVel2Box.UnitValue = UnitValue.VelocityMetersPerSecond;

                    NumericBox lblStd2Box = new NumericBox();
                    lblStd2Box.AllowNegative = true;
                    lblStd2Box.BackColor = Color.Black;
                    lblStd2Box.BorderStyle = BorderStyle.None;
                    lblStd2Box.DecimalPlaces = 4;
                    lblStd2Box.Dock = DockStyle.Fill;
                    lblStd2Box.Font = new Font("Arial", 14F);
                    lblStd2Box.ForeColor = Color.SteelBlue;
                    lblStd2Box.HighlightOnUserModify = false;
                    lblStd2Box.Location = new Point(104, 60);
                    lblStd2Box.Margin = new Padding(2);
                    lblStd2Box.MaxValue = 10000.0;
                    lblStd2Box.MinValue = 0;
                    lblStd2Box.Multiline = true;
                    lblStd2Box.Name = "xxxStd2NumericBox" + name;
                    lblStd2Box.Size = new Size(92, 22);
                    lblStd2Box.TabIndex = (iRow * 100) + 6;
                    lblStd2Box.TextAlign = HorizontalAlignment.Right;
                    lblStd2Box.UserModified = false;
                    lblStd2Box.Value = sd2mms / 1000.0;
                    lblStd2Box.WordWrap = false;
                    lblStd2Box.Tag = uid;
                    lblStd2Box.ReadOnly = true;
                    lblStd2Box.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblStd2Box.UnitType = UnitType.Velocity;
                    lblStd2Box.UnitValue = UnitValue.VelocityMetersPerSecond;

                    NumericBox lblVPAmp2Box = new NumericBox();
                    lblVPAmp2Box.AllowNegative = true;
                    lblVPAmp2Box.BackColor = Color.Black;
                    lblVPAmp2Box.BorderStyle = BorderStyle.None;
                    lblVPAmp2Box.DecimalPlaces = 0;
                    lblVPAmp2Box.Dock = DockStyle.Fill;
                    lblVPAmp2Box.Font = new Font("Arial", 14F);
                    lblVPAmp2Box.ForeColor = Color.SteelBlue;
                    lblVPAmp2Box.HighlightOnUserModify = false;
                    lblVPAmp2Box.Location = new Point(104, 60);
                    lblVPAmp2Box.Margin = new Padding(2);
                    lblVPAmp2Box.MaxValue = 10000.0;
                    lblVPAmp2Box.MinValue = 0;
                    lblVPAmp2Box.Multiline = true;
                    lblVPAmp2Box.Name = "xxxAmp2NumericBox" + name;
                    lblVPAmp2Box.Size = new Size(92, 22);
                    lblVPAmp2Box.TabIndex = (iRow * 100) + 7;
                    lblVPAmp2Box.TextAlign = HorizontalAlignment.Right;
                    lblVPAmp2Box.UserModified = false;
                    lblVPAmp2Box.Value = amp2dB;
                    lblVPAmp2Box.WordWrap = false;
                    lblVPAmp2Box.Tag = uid;
                    lblVPAmp2Box.ReadOnly = true;
                    lblVPAmp2Box.GotFocus += new EventHandler(xxxCell_GotFocus);

                    NumericBox lblAvgVel3Box = new NumericBox();
                    lblAvgVel3Box.AllowNegative = true;
                    lblAvgVel3Box.BackColor = Color.Black;
                    lblAvgVel3Box.BorderStyle = BorderStyle.None;
                    lblAvgVel3Box.DecimalPlaces = 4;
                    lblAvgVel3Box.Dock = DockStyle.Fill;
                    lblAvgVel3Box.Font = new Font("Arial", 14F);
                    lblAvgVel3Box.ForeColor = Color.SteelBlue;
                    lblAvgVel3Box.HighlightOnUserModify = false;
                    lblAvgVel3Box.Location = new Point(104, 60);
                    lblAvgVel3Box.Margin = new Padding(2);
                    lblAvgVel3Box.MaxValue = 10000.0;
                    lblAvgVel3Box.MinValue = -10000.0;
                    lblAvgVel3Box.Multiline = true;
                    lblAvgVel3Box.Name = "xxxAvgVel3NumericBox" + name;
                    lblAvgVel3Box.Size = new Size(92, 22);
                    lblAvgVel3Box.TabIndex = (iRow * 100) + 8;
                    lblAvgVel3Box.TextAlign = HorizontalAlignment.Right;
                    lblAvgVel3Box.UserModified = false;
                    lblAvgVel3Box.Value = vel3mms / 1000.0;
                    lblAvgVel3Box.WordWrap = false;
                    lblAvgVel3Box.Tag = uid;
                    lblAvgVel3Box.ReadOnly = true;
                    lblAvgVel3Box.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblAvgVel3Box.UnitType = UnitType.Velocity;
                    lblAvgVel3Box.UnitValue = UnitValue.VelocityMetersPerSecond;

                    NumericBox lblStd3Box = new NumericBox();
                    lblStd3Box.AllowNegative = true;
                    lblStd3Box.BackColor = Color.Black;
                    lblStd3Box.BorderStyle = BorderStyle.None;
                    lblStd3Box.DecimalPlaces = 4;
                    lblStd3Box.Dock = DockStyle.Fill;
                    lblStd3Box.Font = new Font("Arial", 14F);
                    lblStd3Box.ForeColor = Color.SteelBlue;
                    lblStd3Box.HighlightOnUserModify = false;
                    lblStd3Box.Location = new Point(104, 60);
                    lblStd3Box.Margin = new Padding(2);
                    lblStd3Box.MaxValue = 10000.0;
                    lblStd3Box.MinValue = 0;
                    lblStd3Box.Multiline = true;
                    lblStd3Box.Name = "xxxStd3NumericBox" + name;
                    lblStd3Box.Size = new Size(92, 22);
                    lblStd3Box.TabIndex = (iRow * 100) + 9;
                    lblStd3Box.TextAlign = HorizontalAlignment.Right;
                    lblStd3Box.UserModified = false;
                    lblStd3Box.Value = sd3mms / 1000.0;
                    lblStd3Box.WordWrap = false;
                    lblStd3Box.Tag = uid;
                    lblStd3Box.ReadOnly = true;
                    lblStd3Box.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblStd3Box.UnitType = UnitType.Velocity;
                    lblStd3Box.UnitValue = UnitValue.VelocityMetersPerSecond;

                    NumericBox lblVPAmp3Box = new NumericBox();
                    lblVPAmp3Box.AllowNegative = true;
                    lblVPAmp3Box.BackColor = Color.Black;
                    lblVPAmp3Box.BorderStyle = BorderStyle.None;
                    lblVPAmp3Box.DecimalPlaces = 0;
                    lblVPAmp3Box.Dock = DockStyle.Fill;
                    lblVPAmp3Box.Font = new Font("Arial", 14F);
                    lblVPAmp3Box.ForeColor = Color.SteelBlue;
                    lblVPAmp3Box.HighlightOnUserModify = false;
                    lblVPAmp3Box.Location = new Point(104, 60);
                    lblVPAmp3Box.Margin = new Padding(2);
                    lblVPAmp3Box.MaxValue = 10000.0;
                    lblVPAmp3Box.MinValue = 0;
                    lblVPAmp3Box.Multiline = true;
                    lblVPAmp3Box.Name = "xxxAmp3NumericBox" + name;
                    lblVPAmp3Box.Size = new Size(92, 22);
                    lblVPAmp3Box.TabIndex = (iRow * 100) + 10;
                    lblVPAmp3Box.TextAlign = HorizontalAlignment.Right;
                    lblVPAmp3Box.UserModified = false;
                    lblVPAmp3Box.Value = amp3dB;
                    lblVPAmp3Box.WordWrap = false;
                    lblVPAmp3Box.Tag = uid;
                    lblVPAmp3Box.ReadOnly = true;
                    lblVPAmp3Box.GotFocus += new EventHandler(xxxCell_GotFocus);

                    NumericBox lblCurrentVelBox = new NumericBox();
                    lblCurrentVelBox.AllowNegative = true;
                    lblCurrentVelBox.BackColor = Color.Black;
                    lblCurrentVelBox.BorderStyle = BorderStyle.None;
                    lblCurrentVelBox.DecimalPlaces = 4;
                    lblCurrentVelBox.Dock = DockStyle.Fill;
                    lblCurrentVelBox.Font = new Font("Arial", 14F);
                    lblCurrentVelBox.ForeColor = Color.SteelBlue;
                    lblCurrentVelBox.HighlightOnUserModify = false;
                    lblCurrentVelBox.Location = new Point(104, 60);
                    lblCurrentVelBox.Margin = new Padding(2);
                    lblCurrentVelBox.MaxValue = 10000.0;
                    lblCurrentVelBox.MinValue = 0;
                    lblCurrentVelBox.Multiline = true;
                    lblCurrentVelBox.Name = "xxxCurrentVelNumericBox" + name;
                    lblCurrentVelBox.Size = new Size(92, 22);
                    lblCurrentVelBox.TabIndex = (iRow * 100) + 11;
                    lblCurrentVelBox.TextAlign = HorizontalAlignment.Right;
                    lblCurrentVelBox.UserModified = false;
                    // Resolved current speed, from mm/s to m/s. The 0 minimum applies to speed,
                    // while the single beam velocities allow -10000.
                    lblCurrentVelBox.Value = velocitymms / 1000.0;
                    lblCurrentVelBox.WordWrap = false;
                    lblCurrentVelBox.Tag = uid;
                    lblCurrentVelBox.ReadOnly = true;
                    lblCurrentVelBox.GotFocus += new EventHandler(xxxCell_GotFocus);
                    lblCurrentVelBox.UnitType = UnitType.Velocity;
                    lblCurrentVelBox.UnitValue = UnitValue.VelocityMetersPerSecond;

                    NumericBox lblCurrentDirBox = new NumericBox();
                    lblCurrentDirBox.AllowNegative = true;
                    lblCurrentDirBox.BackColor = Color.Black;
                    lblCurrentDirBox.BorderStyle = BorderStyle.None;
                    lblCurrentDirBox.DecimalPlaces = 1;
                    lblCurrentDirBox.Dock = DockStyle.Fill;
                    lblCurrentDirBox.Font = new Font("Arial", 14F);
                    lblCurrentDirBox.ForeColor = Color.SteelBlue;
                    lblCurrentDirBox.HighlightOnUserModify = false;
                    lblCurrentDirBox.Location = new Point(104, 60);
                    lblCurrentDirBox.Margin = new Padding(2);
                    // The wrapped heading always falls in 0 to just under 360, which is this box's
                    // allowed range.
                    lblCurrentDirBox.MaxValue = 359.999999;
                    lblCurrentDirBox.MinValue = 0;
                    lblCurrentDirBox.Multiline = true;
                    lblCurrentDirBox.Name = "xxxCurrentDirNumericBox" + name;
                    lblCurrentDirBox.Size = new Size(92, 22);
                    lblCurrentDirBox.TabIndex = (iRow * 100) + 12;
                    lblCurrentDirBox.TextAlign = HorizontalAlignment.Right;
                    lblCurrentDirBox.UserModified = false;
                    lblCurrentDirBox.Value = directionInRiser;
                    lblCurrentDirBox.WordWrap = false;
                    lblCurrentDirBox.Tag = uid;
                    lblCurrentDirBox.ReadOnly = true;
                    lblCurrentDirBox.GotFocus += new EventHandler(xxxCell_GotFocus);

                    StandardTextBox lblAgeBox = new StandardTextBox();
                    lblAgeBox.BackColor = Color.Black;
                    lblAgeBox.BorderStyle = BorderStyle.None;
                    lblAgeBox.Dock = DockStyle.Fill;
                    lblAgeBox.Font = new Font("Microsoft Sans Serif", 14F);
                    lblAgeBox.ForeColor = Color.SteelBlue;
                    lblAgeBox.HighlightOnUserModify = false;
                    lblAgeBox.Location = new Point(4, 4);
                    lblAgeBox.Margin = new Padding(2);
                    lblAgeBox.Multiline = true;
                    lblAgeBox.MultilineSupportsEnter = false;
                    lblAgeBox.Name = "xxxAgeTextBox" + name;
                    lblAgeBox.Size = new Size(120, 22);
                    lblAgeBox.TabIndex = (iRow * 100) + 13;
                    // Initial age text. From here on the one-second timer and the row updates keep
                    // it current.
                    lblAgeBox.Text = GetAgeString(iDRF);
                    lblAgeBox.TextAlign = HorizontalAlignment.Center;
                    lblAgeBox.UserModified = false;
                    lblAgeBox.Tag = uid;
                    lblAgeBox.ReadOnly = true;
                    lblAgeBox.GotFocus += new EventHandler(xxxCell_GotFocus);

                    // Column indexes here must stay in step with the column constants, since every
                    // later update looks cells up by those constants.
                    m_Table.Controls.Add(lblBeaconBox, 0, iRow);
                    m_Table.Controls.Add(lblDepthBox, 1, iRow);
                    m_Table.Controls.Add(lblAvgVel1Box, 2, iRow);
                    m_Table.Controls.Add(lblStd1Box, 3, iRow);
                    m_Table.Controls.Add(lblVPAmp1Box, 4, iRow);
                    m_Table.Controls.Add(lblAvgVel2Box, 5, iRow);
                    m_Table.Controls.Add(lblStd2Box, 6, iRow);
                    m_Table.Controls.Add(lblVPAmp2Box, 7, iRow);
                    m_Table.Controls.Add(lblAvgVel3Box, 8, iRow);
                    m_Table.Controls.Add(lblStd3Box, 9, iRow);
                    m_Table.Controls.Add(lblVPAmp3Box, 10, iRow);
                    m_Table.Controls.Add(lblCurrentVelBox, 11, iRow);
                    m_Table.Controls.Add(lblCurrentDirBox, 12, iRow);
                    m_Table.Controls.Add(lblAgeBox, 13, iRow);

                    // Each cell is handed to ApplicationColours after being placed in the table.
                    ApplicationColours.AssignColoursToTextBox(lblBeaconBox);
                    ApplicationColours.AssignColoursToTextBox(lblDepthBox);
                    ApplicationColours.AssignColoursToTextBox(lblAvgVel1Box);
                    ApplicationColours.AssignColoursToTextBox(lblStd1Box);
                    ApplicationColours.AssignColoursToTextBox(lblVPAmp1Box);
                    ApplicationColours.AssignColoursToTextBox(lblAvgVel2Box);
                    ApplicationColours.AssignColoursToTextBox(lblStd2Box);
                    ApplicationColours.AssignColoursToTextBox(lblVPAmp2Box);
                    ApplicationColours.AssignColoursToTextBox(lblAvgVel3Box);
                    ApplicationColours.AssignColoursToTextBox(lblStd3Box);
                    ApplicationColours.AssignColoursToTextBox(lblVPAmp3Box);
                    ApplicationColours.AssignColoursToTextBox(lblCurrentVelBox);
                    ApplicationColours.AssignColoursToTextBox(lblCurrentDirBox);
                    ApplicationColours.AssignColoursToTextBox(lblAgeBox);

                    // Advances to the next row so the next beacon's cells go below this one.
                    iRow++;
                }

                // Applies all queued layout at once, then retitles the headers for the current
                // units.
                m_Table.ResumeLayout();

                // make sure we display the units correctly in the heading labels
                UpdateLabelsWithCurrentUnits();
            }

            /// <summary>
            /// Shows "name: status" for the focused cell's beacon. The status is the resolver
            /// status returned with its water current. This relies on the sender being a TextBox
            /// whose Tag holds a ReferenceFrameUID, as every cell built by PopulateGrid does.
            /// </summary>
            private void xxxCell_GotFocus(object sender, EventArgs e)
            {
                // Any cell in a row works, because each cell carries the same UID.
                ReferenceFrameUID uid = (sender as TextBox).Tag as ReferenceFrameUID;
                IReferenceFrame iRF = m_ReferenceFrameManager.GetReferenceFrame(uid);
                string name = iRF.GetName();

                double velocitymms = double.NaN;
                double directiondeg = double.NaN;
                double twistdeg = double.NaN;
                AquadoppResolver.Status status = AquadoppResolver.Status.Invalid;
                WaterCurrentSensorDataCollection current = null;
                (iRF as IDeviceReferenceFrame).GetRiserProfilingWaterCurrent(out velocitymms, out directiondeg, out twistdeg, out status, out current);
                // The status enum's name is shown as text, starting from BAD_INPUT if the call
                // leaves it unchanged.
                m_StatusLabel.Text = name + ": " + status.ToString();
            }

            /// <summary>
            /// Age of the newest data for a beacon: now minus the later of the depth update time
            /// and the water current update time. It is kept at zero or more, and anything beyond 7
            /// days 23:59:59 becomes TimeSpan.MaxValue as an "old" marker.
            /// </summary>
            TimeSpan GetObsAge(IDeviceReferenceFrame iDRF)
            {
                CommonTime obsTime = iDRF.GetBeaconLastSensorReadingDepthUpdateTime();
                CommonTime wcTime = iDRF.GetRiserProfilingWaterCurrentLastUpdateTime();
                CommonTime latestTime = obsTime;
                // Takes the more recent of the two times, so fresh water current data can make a
                // beacon with an older depth reading look fresh.
                if (latestTime < wcTime)
                {
                    latestTime = wcTime;
                }

                // Uses the time provider's approximate common time as "now", so both sides are in
                // the same time base.
                TimeSpan age = m_TimeProvider.GetApproximateCommonTime() - latestTime;
                // A timestamp slightly ahead of the approximate clock would give a negative age,
                // so it is shown as zero.
                if (age < new TimeSpan(0))
                {
                    age = new TimeSpan(0);
                }

                // For example, 8 days 0:00:00 exceeds the limit and becomes MaxValue, which
                // GetAgeString shows as "OLD".
                if (age > new TimeSpan(7, 23, 59, 59))
                {
                    age = TimeSpan.MaxValue;
                }
                return age;
            }

            /// <summary>
            /// Turns GetObsAge into display text, for example 1 day 2 h 3 min 4 s gives
            /// "1:02:03:04" and 0 gives "0:00:00:00". Only the MaxValue marker becomes "OLD".
            /// </summary>
            string GetAgeString(IDeviceReferenceFrame iDRF)
            {
                TimeSpan age = GetObsAge(iDRF);
                string strAge = string.Empty;

                if (age < TimeSpan.MaxValue)
                {
                    // d is unpadded days, which the cap keeps to one digit. Hours, minutes and
                    // seconds are zero-padded to two digits, and the escaped colons are literal.
                    strAge = age.ToString(@"d\:hh\:mm\:ss");
                }
                else
                {
                    // Covers anything past the cap, including readings that never arrived if their
                    // times are far enough in the past.
                    strAge = "OLD";
                }
                return strAge;
            }


            /// <summary>
            /// Timer tick. It may arrive on a non-UI thread, so it posts itself to the UI thread
            /// before touching any controls.
            /// </summary>
            void m_AgeTimer_Elapsed(object sender, ElapsedEventArgs e)
            {
                try
                {
                    if (FormHelper.InvokeRequired(this))
                    {
                        // Posts the tick with its original arguments. The posted call then takes
                        // the else branch and refreshes the ages.
                        FormHelper.BeginInvoke(this, new ElapsedEventHandler(m_AgeTimer_Elapsed), new object[] { sender, e });
                    }
                    else
                    {
                        UpdateAllRowAges();
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            /// <summary>
            /// Recomputes the age text for every row from each cell's Tag UID, so ages keep
            /// counting between beacon updates.
            /// </summary>
            private void UpdateAllRowAges()
            {
                for (int row = 0; row < m_Table.RowCount; row++)
                {
                    Control control = m_Table.GetControlFromPosition(AgeColumn, row);
                    // Row 0's age header has no Tag, so only beacon rows are updated.
                    if ((control != null) && (control.Tag != null))
                    {
                        StandardTextBox tb = control as StandardTextBox;
                        if (tb != null)
                        {
                            ReferenceFrameUID uid = tb.Tag as ReferenceFrameUID;
                            if (uid != null)
                            {
                                // Looks up the frame fresh on each tick, so the age reflects its
                                // latest update times.
                                IDeviceReferenceFrame iDRF = m_ReferenceFrameManager.GetReferenceFrame(uid) as IDeviceReferenceFrame;
                                tb.Text = GetAgeString(iDRF);
                            }
                        }
                    }
                }
            }
            #endregion
        }
    }
}
