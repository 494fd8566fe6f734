/*
 * Builds the calibration results screen in code each time UpdateResults is called, using a
 * starting state, an estimated state and per-beacon percentile tables. UpdateResults empties the
 * root grid and calls four section builders in a fixed order: sound speed, transceiver attitude
 * and offsets, beacon tabs, then summary statistics. Each builder makes its own sub-grid and
 * appends it as a new row of m_Grid through AddToGrid, so the call order is also the on-screen
 * order. Every cell comes from AddTextCell or AddButton. The shared fields m_casiusData and
 * m_sZone are set at the start of each update, and the builders read them for names, the selected
 * GNSS and a single UTM zone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ixmebex.Casius;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;

namespace CASIUS6
{
    /// <summary>
    /// Interaction logic for ResultsView.xaml
    /// </summary>
    public partial class ResultsView
    {
        /// <summary>
        /// Set by UpdateResults before any section is built. The builders read beacon names,
        /// transceiver names and the GNSS list from it, so they must not run before it is assigned.
        /// </summary>
        private Casius2XMLFile m_casiusData;
        /// <summary>
        /// Replaced by a new button each time the transceiver section is rebuilt while a GNSS
        /// instrument is selected.
        /// </summary>
        private UACButton m_ExportButton;
        /// <summary>
        /// The export button's click handler invokes this directly with no null check, so it must
        /// be assigned before the button can be clicked.
        /// </summary>
        private Action m_exportAndExitAction;
        /// <summary>
        /// UTM zone shared by every easting/northing conversion in one update; an empty value means
        /// the next conversion chooses the zone.
        /// </summary>
        private string m_sZone;

        public ResultsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting this after UpdateResults still takes effect, because the click handler reads the
        /// field only at click time.
        /// </summary>
        public Action ExportAndExitAction
        {
            get { return m_exportAndExitAction; }
            set { m_exportAndExitAction = value; }
        }

        /// <summary>
        /// Both Xstate arguments must describe the same beacons and transceivers in the same index
        /// order, because every section indexes xsStart with indices taken from xsEst. The
        /// percentile dictionaries must hold every uid in xsEst.m_UidBea. bExternalLoad only
        /// decides whether the export button is enabled.
        /// </summary>
        public void UpdateResults(Xstate xsStart, Xstate xsEst, Casius2XMLFile casiusData, Dictionary<long, PosPercentiles> beforePercentiles, Dictionary<long, PosPercentiles> afterPercentiles, bool bExternalLoad)
        {
            // The zone is emptied before anything is drawn, so the first beacon conversion in this
            // update picks a zone instead of reusing the one from the previous data set.
            try
            {
                // Clear
                m_sZone = "";
                m_casiusData = casiusData;
                // The children and row definitions are removed here; each section appended
                // afterwards adds its own new row definition.
                m_Grid.Children.Clear();
                m_Grid.RowDefinitions.Clear();
                // Each section builder catches and logs its own exceptions, so one failing section
                // still lets the later ones be added.
                SoundVelocityResult(xsStart, xsEst);
                USBLResults(xsStart, xsEst, bExternalLoad);
                BeaconResults(xsStart, xsEst, beforePercentiles, afterPercentiles);
                SummaryStats(xsEst);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81154);
            }
        }

        /// <summary>
        /// Builds a tab control with one tab per estimated beacon, in the order of xsEst.m_UidBea.
        /// Each tab holds the position table and the percentile table stacked as two rows. Index k
        /// is also the column read from the m_BPosLLH matrices of both states.
        /// </summary>
        private void BeaconResults(Xstate xsStart, Xstate xsEst, Dictionary<long, PosPercentiles> beforePercentiles, Dictionary<long, PosPercentiles> afterPercentiles)
        {
            try
            {
                // Separate Tab For Each Beacon
                var tabControl = new TabControl();
                tabControl.Background = Brushes.Black;
                tabControl.BorderBrush = Brushes.SteelBlue;
                tabControl.BorderThickness = new Thickness(1);
                tabControl.Margin = new Thickness(0, 20, 0, 0);

                // Process Each Beacon
                for (int k = 0; k < xsEst.m_UidBea.Count(); k++)
                {
                    var tabItem = new TabItem();
                    tabItem.Background = Brushes.Black;
                    tabItem.Header = m_casiusData.GetBeaconName(xsEst.m_UidBea[k]);
                    tabControl.Items.Add(tabItem);
                    var grid = new Grid();
                    grid.Background = Brushes.Black;
                    tabItem.Content = grid;

                    // The position table is added first, so it takes row 0 of the tab grid and the
                    // percentiles take row 1.
                    BeaconResults(xsStart, xsEst, grid, k);

                    // Percentiles
                    long uid = xsEst.m_UidBea[k];
                    // Percentiles are looked up by beacon uid, not by index. A uid missing from
                    // either dictionary throws KeyNotFoundException, which ends the loop in the
                    // catch below, so later beacons get no tab and the tab control is never added.
                    // The estimated height drives the %depth rows.
                    Percentiles(beforePercentiles[uid], afterPercentiles[uid], grid, xsEst.m_BPosLLH[2, k]);
                }

                // The control is added only after every tab is built, so the beacon section
                // appears either whole or not at all.
                AddToGrid(m_Grid, tabControl);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81155);
            }
        }

        /// <summary>
        /// Shows a single row with the starting and estimated sound speed in read-only speed
        /// controls. Before sits in columns 1–2 and Calculated in columns 4–5.
        /// </summary>
        private void SoundVelocityResult(Xstate xsStart, Xstate xsEst)
        {
            try
            {
                var grid = new Grid();
                // Column 3 never receives a child, so with Auto width it takes no space and the
                // two pairs sit side by side.
                for (int i = 0; i < 6; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition());
                    grid.ColumnDefinitions[i].Width = GridLength.Auto;
                }
                // Add the first text cells.
                var label1 = new Label();
                label1.Content = "Sound Speed";
                grid.Children.Add(label1);
                Grid.SetColumn(label1, 0);
                var label2 = new Label();
                label2.Content = "Before";
                grid.Children.Add(label2);
                Grid.SetColumn(label2, 1);
                var speedControl1 = new CasiusSpeed();
                speedControl1.ReadOnly = true;
                speedControl1.Value = xsStart.m_SoS;
                grid.Children.Add(speedControl1);
                Grid.SetColumn(speedControl1, 2);

                // Add the second text cells.
                var label3 = new Label();
                label3.Content = "Calculated";
                grid.Children.Add(label3);
                Grid.SetColumn(label3, 4);
                var speedControl2 = new CasiusSpeed();
                speedControl2.ReadOnly = true;
                speedControl2.Value = xsEst.m_SoS;
                grid.Children.Add(speedControl2);
                Grid.SetColumn(speedControl2, 5);

                AddToGrid(m_Grid, grid);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81156);
            }
        }

        /// <summary>
        /// Appends a new row definition and places the element in it, using Count - 1 as the row
        /// index. For example, the third call on a grid that started with no rows puts the element
        /// in row 2. The same helper stacks the sections in m_Grid and the tables inside each
        /// beacon tab.
        /// </summary>
        private void AddToGrid(Grid grid, UIElement uie)
        {
            try
            {
                grid.RowDefinitions.Add(new RowDefinition());

                grid.Children.Add(uie);
                Grid.SetRow(uie, grid.RowDefinitions.Count - 1);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81157);
            }
        }

        /// <summary>
        /// Builds a table of 6 rows by 5 columns. AddTextCell takes the row before the column, so
        /// the percentile labels run down column 0 and four series fill columns 1–4: metres before,
        /// metres after, then the same values as a percentage of depth.
        /// </summary>
        private void Percentiles(PosPercentiles beforePercentiles, PosPercentiles afterPercentiles, Grid grid, double height)
        {
            try
            {
                // Text Grid
                var textGrid = new Grid();
                textGrid.Margin = new Thickness(5, 15, 5, 5);

                // Columns
                for (int i = 0; i < 5; i++)
                {
                    textGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    textGrid.ColumnDefinitions[i].Width = GridLength.Auto;
                }

                // Absolute Depth
                double dDepth = Math.Abs(height);

                // Rows
                for (int i = 0; i < 6; i++)
                    textGrid.RowDefinitions.Add(new RowDefinition());

                // Percentiles
                PosPercentiles pctBefore = beforePercentiles;
                PosPercentiles pctAfter = afterPercentiles;

                // Col Headings
                AddTextCell(textGrid, 0, 0, "", FontWeights.Normal);
                // Row 0 of column 0 is a blank corner, so the five percentile labels occupy rows 1
                // to 5, matching the value rows below.
                AddTextCell(textGrid, 1, 0, "39.4% Beacon Positions (1 sigma)", FontWeights.Normal);
                AddTextCell(textGrid, 2, 0, "50.0% Beacon Positions (CEP)", FontWeights.Normal);
                AddTextCell(textGrid, 3, 0, "63.2% Beacon Positions (1 Drms)", FontWeights.Normal);
                AddTextCell(textGrid, 4, 0, "86.5% Beacon Positions (2 sigma)", FontWeights.Normal);
                AddTextCell(textGrid, 5, 0, "95.0% Beacon Positions", FontWeights.Normal);

                // Before Percentiles
                AddTextCell(textGrid, 0, 1, "Before (m)", FontWeights.Normal);
                // Column 1 holds the before distances in metres and column 2 the after distances,
                // both to two decimals.
                AddTextCell(textGrid, 1, 1, pctBefore.m_pct39p4.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 1, pctBefore.m_pct50p0.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 3, 1, pctBefore.m_pct63p2.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 4, 1, pctBefore.m_pct86p5.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 5, 1, pctBefore.m_pct95p0.ToString("F2"), FontWeights.Normal);

                // After Percentiles
                AddTextCell(textGrid, 0, 2, "After (m)", FontWeights.Normal);
                AddTextCell(textGrid, 1, 2, pctAfter.m_pct39p4.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 2, pctAfter.m_pct50p0.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 3, 2, pctAfter.m_pct63p2.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 4, 2, pctAfter.m_pct86p5.ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 5, 2, pctAfter.m_pct95p0.ToString("F2"), FontWeights.Normal);

                // Before Percentiles
                AddTextCell(textGrid, 0, 3, "Before (%depth)", FontWeights.Normal);
                // Each value is 100 × distance ÷ |height|. For example, 0.50 m at a height of -250
                // m gives 0.20. A height of exactly zero produces infinity or NaN text rather than
                // an exception, because the division is done in doubles.
                AddTextCell(textGrid, 1, 3, (100 * pctBefore.m_pct39p4 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 3, (100 * pctBefore.m_pct50p0 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 3, 3, (100 * pctBefore.m_pct63p2 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 4, 3, (100 * pctBefore.m_pct86p5 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 5, 3, (100 * pctBefore.m_pct95p0 / dDepth).ToString("F2"), FontWeights.Normal);

                // After Percentiles
                AddTextCell(textGrid, 0, 4, "After (%depth)", FontWeights.Normal);
                AddTextCell(textGrid, 1, 4, (100 * pctAfter.m_pct39p4 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 4, (100 * pctAfter.m_pct50p0 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 3, 4, (100 * pctAfter.m_pct63p2 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 4, 4, (100 * pctAfter.m_pct86p5 / dDepth).ToString("F2"), FontWeights.Normal);
                AddTextCell(textGrid, 5, 4, (100 * pctAfter.m_pct95p0 / dDepth).ToString("F2"), FontWeights.Normal);

                // Appended as the next row of the tab grid, beneath the position table.
                AddToGrid(grid, textGrid);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81158);
            }
        }

        /// <summary>
        /// Shows solver statistics with one row per stage. A second stage is assumed unless
        /// m_NumIter[1] is zero. With two stages, an extra leading column holds the stage names and
        /// every data column shifts right by adjustment_offset. For example, m_NumIter {6, 4} gives
        /// 6 columns with rows Box-in and Attitude Calibration, while {6, 0} gives 5 columns and
        /// one unnamed row.
        /// </summary>
        private void SummaryStats(Xstate xsEst)
        {
            try
            {
                // Summary Statistics Grid
                var textGrid = new Grid();
                textGrid.Margin = new Thickness(0, 20, 0, 0);

                // CASIUS Results
                CasiusResult result = xsEst.m_result;

                // Convergence Success Count
                int convergenceCount = 2;
                // m_NumIter must have at least two elements, because index 1 is read even when
                // only one stage is shown. m_NumObs, m_NumExcl and m_ConvergenceFlag are read for
                // every index below convergenceCount.
                if (result.m_NumIter[1] == 0)
                    convergenceCount = 1;

                // Columns
                int numCols = 5 + (convergenceCount - 1);
                for (int i = 0; i < numCols; i++)
                {
                    textGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    textGrid.ColumnDefinitions[i].Width = GridLength.Auto;
                }

                // Leave room for the row headings when both stages are shown
                int adjustment_offset = convergenceCount - 1;

                // Headings
                textGrid.RowDefinitions.Add(new RowDefinition());
                AddTextCell(textGrid, 0, (0 + adjustment_offset), "Travel Time\nRMS", FontWeights.Normal);
                AddTextCell(textGrid, 0, (1 + adjustment_offset), "Direction Cosine\nRMS", FontWeights.Normal);
                AddTextCell(textGrid, 0, (2 + adjustment_offset), "Observations", FontWeights.Normal);
                AddTextCell(textGrid, 0, (3 + adjustment_offset), "Excluded", FontWeights.Normal);
                AddTextCell(textGrid, 0, (4 + adjustment_offset), "Iterations", FontWeights.Normal);

                // Convergence Details
                for (int i = 0; i < convergenceCount; i++)
                {
                    textGrid.RowDefinitions.Add(new RowDefinition());

                    // Row Heading
                    if (convergenceCount == 2)
                    {
                        if (i == 0)
                            AddTextCell(textGrid, i + 1, 0, "Box-in", FontWeights.Normal);
                        else
                            AddTextCell(textGrid, i + 1, 0, "Attitude\nCalibration", FontWeights.Normal);
                    }
                    // The travel time RMS appears only in the first stage row and the direction
                    // cosine RMS only in the last. With one stage both land in the same row; with
                    // two, each stage row leaves one of those cells empty.
                    if (i == 0)
                        AddTextCell(textGrid, i + 1, (0 + adjustment_offset), result.m_yTwtRms.ToString("F3"), FontWeights.Normal);
                    if (i + 1 == convergenceCount)
                        AddTextCell(textGrid, i + 1, (1 + adjustment_offset), result.m_LMRms.ToString("F4"), FontWeights.Normal);
                    AddTextCell(textGrid, i + 1, (2 + adjustment_offset), result.m_NumObs[i].ToString(), FontWeights.Normal);
                    AddTextCell(textGrid, i + 1, (3 + adjustment_offset), result.m_NumExcl[i].ToString(), FontWeights.Normal);
                    // A stage that did not converge shows text in place of its iteration count.
                    if (result.m_ConvergenceFlag[i])
                        AddTextCell(textGrid, i + 1, (4 + adjustment_offset), result.m_NumIter[i].ToString(), FontWeights.Normal);
                    else
                        AddTextCell(textGrid, i + 1, (4 + adjustment_offset), "Not Converged", FontWeights.Normal);
                }

                AddToGrid(m_Grid, textGrid);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81159);
            }
        }

        /// <summary>
        /// Shows a Before row and a Calculated row for each transceiver, with pitch, roll and
        /// heading in degrees and starboard, forward and depth offsets in metres, plus the export
        /// button in column 8. The offsets are the solver's offsets shifted by the selected GNSS
        /// instrument's own offsets. Without a selected GNSS only the heading row is shown and no
        /// button is created.
        /// </summary>
        private void USBLResults(Xstate xsStart, Xstate xsEst, bool bExternalLoad)
        {
            try
            {
                var textGrid = new Grid();
                textGrid.Margin = new Thickness(0, 20, 0, 0);

                // Columns
                for (int i = 0; i < 9; i++)
                {
                    textGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    textGrid.ColumnDefinitions[i].Width = GridLength.Auto;
                }

                // Headings
                textGrid.RowDefinitions.Add(new RowDefinition());
                AddTextCell(textGrid, 0, 0, "", FontWeights.Normal);
                AddTextCell(textGrid, 0, 1, "", FontWeights.Normal);
                AddTextCell(textGrid, 0, 2, "Pitch (d)", FontWeights.Normal);
                AddTextCell(textGrid, 0, 3, "Roll (d)", FontWeights.Normal);
                AddTextCell(textGrid, 0, 4, "Heading (d)", FontWeights.Normal);
                AddTextCell(textGrid, 0, 5, "Starboard\nOffset (m)", FontWeights.Normal);
                AddTextCell(textGrid, 0, 6, "Forward\nOffset (m)", FontWeights.Normal);
                AddTextCell(textGrid, 0, 7, "Depth\nOffset (m)", FontWeights.Normal);

                // Find selected GNSS instrument
                Casius2XMLFileGNSSs selectedGnss = null;
                // The first instrument marked Selected is used; any later selected ones are
                // ignored.
                foreach (Casius2XMLFileGNSSs casius2XmlFileGnSs in m_casiusData.GNSSs)
                {
                    if (casius2XmlFileGnSs.Selected)
                    {
                        selectedGnss = casius2XmlFileGnSs;
                        break;
                    }
                }

                if (selectedGnss != null)
                {
                    // Process Each Transceiver
                    int transceivers = xsEst.m_UidUsbl.Count();
                    for (int i = 0; i < transceivers; i++)
                    {
                        // Transceiver i takes rows 2i+1 (Before) and 2i+2 (Calculated); for
                        // example, i = 1 uses rows 3 and 4. Each pass adds exactly two row
                        // definitions to match these indices.
                        int row = i * 2 + 1;
                        // Attitude Offsets
                        textGrid.RowDefinitions.Add(new RowDefinition());
                        AddTextCell(textGrid, row, 0, m_casiusData.GetTransceiverName(xsEst.m_UidUsbl[i]), FontWeights.Normal);
                        AddTextCell(textGrid, row, 1, "Before", FontWeights.Normal);
                        // Angles are stored in radians and converted with 180/π; for example, 0.01
                        // rad shows as 0.573.
                        AddTextCell(textGrid, row, 2, (xsStart.CasiusPitchRollHeading[i][0] * 180.0 / Math.PI).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 3, (xsStart.CasiusPitchRollHeading[i][1] * 180.0 / Math.PI).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 4, (xsStart.CasiusPitchRollHeading[i][2] * 180.0 / Math.PI).ToString("F3"), FontWeights.Normal);
                        // Index 1 of the offset matrix feeds the starboard column, index 0 the
                        // forward column and index 2 the depth column. The GNSS starboard and
                        // forward offsets are added, while its HeightOffset is subtracted for the
                        // depth column.
                        AddTextCell(textGrid, row, 5, (xsStart.m_Gps2UsblOffsetFSD[1, i] + selectedGnss.StarboardOffset).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 6, (xsStart.m_Gps2UsblOffsetFSD[0, i] + selectedGnss.ForwardOffset).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 7, (xsStart.m_Gps2UsblOffsetFSD[2, i] - selectedGnss.HeightOffset).ToString("F3"), FontWeights.Normal);
                        row++;
                        textGrid.RowDefinitions.Add(new RowDefinition());
                        AddTextCell(textGrid, row, 0, "", FontWeights.Normal);
                        AddTextCell(textGrid, row, 1, "Calculated", FontWeights.Normal);
                        AddTextCell(textGrid, row, 2, (xsEst.CasiusPitchRollHeading[i][0] * 180.0 / Math.PI).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 3, (xsEst.CasiusPitchRollHeading[i][1] * 180.0 / Math.PI).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 4, (xsEst.CasiusPitchRollHeading[i][2] * 180.0 / Math.PI).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 5, (xsEst.m_Gps2UsblOffsetFSD[1, i] + selectedGnss.StarboardOffset).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 6, (xsEst.m_Gps2UsblOffsetFSD[0, i] + selectedGnss.ForwardOffset).ToString("F3"), FontWeights.Normal);
                        AddTextCell(textGrid, row, 7, (xsEst.m_Gps2UsblOffsetFSD[2, i] - selectedGnss.HeightOffset).ToString("F3"), FontWeights.Normal);                        
                    }

                    // The button sits in the last transceiver's Calculated row, for example row 4
                    // with two transceivers. With no transceivers it lands in heading row 0.
                    int exportRow = transceivers * 2;
                    var buttonBorderThickness = new Thickness(1, 0, 0, 0);
                    m_ExportButton = AddButton(textGrid, exportRow, 8, buttonBorderThickness, "Export results to USBL system", 200, 40);
                    // Enabled only when bExternalLoad is true; otherwise the button is shown but
                    // cannot be clicked.
                    m_ExportButton.IsEnabled = bExternalLoad;
                    // The handler is attached to each newly made button; earlier buttons leave the
                    // visual tree when m_Grid is cleared.
                    m_ExportButton.Click += ExportAndExitButtonOnClick;
                }

                AddToGrid(m_Grid, textGrid);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81160);
            }
        }

        /// <summary>
        /// The button is created before the try block, so a button is always returned even if
        /// styling or placement throws and it never reaches the grid. The -1 margins overlap its
        /// border with neighbouring cells, as AddTextCell does.
        /// </summary>
        private static UACButton AddButton(Grid grid, int row, int col, Thickness buttonBorderThickness, string label, double width, double height)
        {
            var button = new UACButton();
            try
            {
                button.BorderThickness = buttonBorderThickness;
                button.OuterBorderBrush = Brushes.SteelBlue;
                button.ForegroundBrush = Brushes.SteelBlue;
                button.FontSize = 12;
                button.Width = width;
                button.Height = height;
                button.Padding = new Thickness(5);
                button.Margin = new Thickness(-1, -1, 0, 0);
                button.Text = label;
                grid.Children.Add(button);
                Grid.SetRow(button, row);
                Grid.SetColumn(button, col);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81161);
            }

            return button;
        }

        /// <summary>
        /// Calls whatever action ExportAndExitAction holds at click time; a null action throws
        /// NullReferenceException here.
        /// </summary>
        private void ExportAndExitButtonOnClick(object sender, EventArgs eventArgs)
        {
            m_exportAndExitAction();
        }

        /// <summary>
        /// Builds the position table for beacon column i: a heading row, then Before and Calculated
        /// rows with latitude and longitude to eight decimals, depth, and UTM eastings and
        /// northings. Index 2 of m_BPosLLH is negated for the Depth column, so a height of -250
        /// shows as 250.000.
        /// </summary>
        private void BeaconResults(Xstate xsStart, Xstate xsEst, Grid grid, int i)
        {
            try
            {
                var textGrid = new Grid();
                textGrid.Margin = new Thickness(5, 5, 5, 5);

                // Columns
                for (int j = 0; j < 6; j++)
                {
                    textGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    textGrid.ColumnDefinitions[j].Width = GridLength.Auto;
                }

                // Rows
                textGrid.RowDefinitions.Add(new RowDefinition());

                // Headings
                AddTextCell(textGrid, 0, 0, "", FontWeights.Normal);
                AddTextCell(textGrid, 0, 1, "Latitude", FontWeights.Normal);
                AddTextCell(textGrid, 0, 2, "Longitude", FontWeights.Normal);
                AddTextCell(textGrid, 0, 3, "Depth", FontWeights.Normal);
                AddTextCell(textGrid, 0, 4, "Eastings (m)", FontWeights.Normal);
                AddTextCell(textGrid, 0, 5, "Northings (m)", FontWeights.Normal);

                // The Before position is converted first. For beacon 0 this call sets m_sZone, so
                // every later conversion, for all beacons and both states, uses that zone.
                LatLongToUTM(xsStart.m_BPosLLH[0, i], xsStart.m_BPosLLH[1, i], out var eastBefore, out var northBefore);
                LatLongToUTM(xsEst.m_BPosLLH[0, i], xsEst.m_BPosLLH[1, i], out var eastAfter, out var northAfter);

                textGrid.RowDefinitions.Add(new RowDefinition());
                AddTextCell(textGrid, 1, 0, "Before", FontWeights.Normal);
                AddTextCell(textGrid, 1, 1, xsStart.m_BPosLLH[0, i].ToString("F8"), FontWeights.Normal);
                AddTextCell(textGrid, 1, 2, xsStart.m_BPosLLH[1, i].ToString("F8"), FontWeights.Normal);
                AddTextCell(textGrid, 1, 3, (-1 * xsStart.m_BPosLLH[2, i]).ToString("F3"), FontWeights.Normal);
                AddTextCell(textGrid, 1, 4, eastBefore.ToString("F3"), FontWeights.Normal);
                AddTextCell(textGrid, 1, 5, northBefore.ToString("F3"), FontWeights.Normal);

                textGrid.RowDefinitions.Add(new RowDefinition());
                AddTextCell(textGrid, 2, 0, "Calculated", FontWeights.Normal);
                AddTextCell(textGrid, 2, 1, xsEst.m_BPosLLH[0, i].ToString("F8"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 2, xsEst.m_BPosLLH[1, i].ToString("F8"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 3, (-1 * xsEst.m_BPosLLH[2, i]).ToString("F3"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 4, eastAfter.ToString("F3"), FontWeights.Normal);
                AddTextCell(textGrid, 2, 5, northAfter.ToString("F3"), FontWeights.Normal);


                AddToGrid(grid, textGrid);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81162);
            }
        }

        /// <summary>
        /// Converts latitude and longitude to eastings and northings on WGS84 in the zone cached in
        /// m_sZone, looking the zone up from this position when the cache is empty. Keeping one
        /// zone for the whole update keeps all the displayed coordinates in the same grid.
        /// </summary>
        private void LatLongToUTM(double dLat, double dLong, out double dEasting, out double dNorthing)
        {
            // Outputs default to zero, so a conversion that throws displays 0.000.
            dEasting = 0.0;
            dNorthing = 0.0;
            try
            {
                if (string.IsNullOrEmpty(m_sZone))
                {
                    m_sZone = GeodesyLib.GeodesyLib.GetUTMZone(dLat, dLong);
                }

                // The library call takes the northing before the easting, the reverse of this
                // method's out parameters.
                GeodesyLib.GeodesyLib.ConvertLLtoUTM(GeodesyLib.Ellipsoids.WGS84, dLat, dLong, out dNorthing, out dEasting, m_sZone);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81163);
            }
        }

        /// <summary>
        /// Adds one read-only, bordered text box at the given row and column, with the row first in
        /// the argument list. Its text can be selected and copied but not edited. The -1 left and
        /// top margins pull each cell over its neighbour's 1-pixel border, so adjoining cells show
        /// a single line rather than a doubled one.
        /// </summary>
        private void AddTextCell(Grid grid, int row, int col, string text, FontWeight weight)
        {
            try
            {
                var textBox = new TextBox();
                textBox.BorderBrush = Brushes.SteelBlue;
                textBox.BorderThickness = new Thickness(1);
                textBox.IsReadOnly = true;
                textBox.Background = Brushes.Black;
                textBox.Foreground = Brushes.SteelBlue;
                textBox.FontFamily = new FontFamily("Verdana");
                textBox.FontSize = 14;
                textBox.FontWeight = weight;
                textBox.Padding = new Thickness(5);
                textBox.Margin = new Thickness(-1, -1, 0, 0);
                textBox.Text = text;
                grid.Children.Add(textBox);
                Grid.SetRow(textBox, row);
                Grid.SetColumn(textBox, col);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "CASIUS Exception", 81164);
            }
        }
    }
}
