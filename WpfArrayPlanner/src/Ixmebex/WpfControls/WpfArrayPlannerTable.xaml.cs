/*
 * Wraps a shared table control in a scroll viewer to list waypoints as a name, easting and
 * northing per row, each row keyed by a long ID that the host supplies. When the current distance
 * units are feet, construction rewrites the easting and northing header titles. The host adds,
 * removes, clears and sorts rows through the public calls. Edits come back through handlers
 * registered with the table on Loaded and removed on Unloaded, and these raise
 * NumericFieldChangedEvent for numeric boxes and TextFieldChangedEvent for text boxes. Wheel input
 * over the table scrolls the viewer by a fifth of the wheel delta.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using Ixmebex.Helpers;

using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfArrayPlannerTable.xaml
    /// </summary>
    public partial class WpfArrayPlannerTable : UserControl
    {
        /// <summary>
        /// Exceptions are logged, not thrown. A failure at any step skips every step after it,
        /// including the feet header titles.
        /// </summary>
        public WpfArrayPlannerTable()
        {
            try
            {
                InitializeComponent();

                // These options give anti-alias-free edges and unsmoothed bitmap scaling for the
                // whole control.
                SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);

                // HACK: Need to set the distance labels now, apparently cannot declare this in XAML.
                if (DisplayUnits.CurrentDistanceUnits == UnitValue.FEET)
                {
                    // Get the title row
                    List<HeaderRowState> lHeaderRows = m_WpfTable.GetHeaderRows();
                    // m_WpfTable exists only after InitializeComponent, so this block must stay
                    // after that call. If the table has no header rows, the titles stay as they
                    // are.
                    if (lHeaderRows.Count >= 1)
                    {
                        // Only the first header row is treated as the title row.
                        HeaderRowState headerTitleRow = lHeaderRows[0];
                        // Index of cells is the order we added them in.
                        headerTitleRow.HeaderCells[1].Text = "Eastings (ft)";
                        // Index 0 is the name column, so indices 1 and 2 are eastings and
                        // northings, matching the cell order in AddWaypoint. The units are checked
                        // only here, so a later change of units does not relabel the columns, and
                        // any unit other than feet keeps the default titles.
                        headerTitleRow.HeaderCells[2].Text = "Northings (ft)";
                        // Update is called once, after both titles have been set.
                        headerTitleRow.Update();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Add a waypoint
        public void AddWaypoint(long uid, string sName, double dEastings, double dNorthings)
        {
            try
            {
                // Convert to column data
                List<DataCellData> lColumnData = new List<DataCellData>();
                // No unit conversion happens here, so the eastings and northings appear exactly as
                // passed, whatever the header titles say.
                lColumnData.AddRange(new DataCellData[]
                {
                    new DataCellData(sName, null),
                    new DataCellData(dEastings, null),
                    new DataCellData(dNorthings, null)
                });

                // Add a row to the table for this waypoint
                m_WpfTable.AddDataRow(uid, lColumnData, null, true);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Return the requested cell
        public DataCellState GetCell(long uid, string columnIdentifier)
        {
            // This has no catch, unlike the other public calls, so a lookup failure reaches the
            // caller.
            return m_WpfTable.GetCell(uid, columnIdentifier);
        }

        // Remove a waypoint
        public void RemoveWaypoint(long uid)
        {
            // Rows are removed by the ID that was given to AddWaypoint, and any failure is logged.
            try
            {
                // Remove the row from the table onscreen
                m_WpfTable.RemoveDataRow(uid, true);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        // Remove all waypoints
        public void RemoveAllWaypoints()
        {
            try
            {
                // Remove all rows from the table onscreen
                m_WpfTable.RemoveAllDataRows();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Clear only delegates to RemoveAllWaypoints, which already logs its own errors.
        /// </summary>
        public void Clear()
        {
            try
            {
                // Remove all rows onscreen
                RemoveAllWaypoints();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Perform a sort (if it's the sort field we're already sorting by, it will perform just
        // a flip of direction - cheaper).
        public void SortOnField(string columnIdentifier)
        {
            try
            {
                m_WpfTable.SortOnField(columnIdentifier);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Numeric edits are reported with the box's value as a double, together with the row ID
        /// and column identifier.
        /// </summary>
        public delegate void NumericFieldChangedDelegate(long nUID, string sColumnID, double dValue);
        public delegate void TextFieldChangedDelegate(long nUID, string sColumnID, string sValue);

        /// <summary>
        /// Raised only from NumericBoxChangedHandler. CellStateChangedHandler does nothing here, so
        /// a change of cell state alone raises no event.
        /// </summary>
        public event NumericFieldChangedDelegate NumericFieldChangedEvent;
        /// <summary>
        /// Raised only from TextBoxChangedHandler, with the text box's current text.
        /// </summary>
        public event TextFieldChangedDelegate TextFieldChangedEvent;

        /// <summary>
        /// This handler list must match the one passed to UnSubscribe in UserControl_Unloaded, so
        /// that each callback registered here is removed again.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribe for table events
            m_WpfTable.Subscribe(IsStateDependentReadOnlyHandler,
                                 IsUILockedHandler,
                                 SelectorComboBoxEnumerationHandler,
                                 GeneralComboBoxEnumerationHandler,
                                 GeneralMenuEnumerationHandler,
                                 CustomSelectionHandler,
                                 ColumnSortChangedHandler,
                                 DataRowStateSelectionChangedHandler,
                                 CellStateChangedHandler,
                                 NumericBoxChangedHandler,
                                 DegreesMinutesSecondsBoxChangedHandler,
                                 TextBoxChangedHandler,
                                 ButtonPressedHandler);
        }

        /// <summary>
        /// Loaded and Unloaded can each fire more than once in WPF, so every Subscribe call is
        /// paired with this one.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribe from table events
            m_WpfTable.UnSubscribe(IsStateDependentReadOnlyHandler,
                                 IsUILockedHandler,
                                 SelectorComboBoxEnumerationHandler,
                                 GeneralComboBoxEnumerationHandler,
                                 GeneralMenuEnumerationHandler,
                                 CustomSelectionHandler,
                                 ColumnSortChangedHandler,
                                 DataRowStateSelectionChangedHandler,
                                 CellStateChangedHandler,
                                 NumericBoxChangedHandler,
                                 DegreesMinutesSecondsBoxChangedHandler,
                                 TextBoxChangedHandler,
                                 ButtonPressedHandler);
        }

        // Invoked when the contents of a DegreesMinutesSeconds control have changed.
        // (Not for text controls, they use the next one).
        private void DegreesMinutesSecondsBoxChangedHandler(
            UIControls.IUACDegreesMinutesSeconds nb,
            DataCellState cell)
        {
            // Not in use
        }

        // Default delegates
        private bool IsStateDependentReadOnlyHandler(
            String columnIdentifier,
            long id)
        {
            // Every column and row ID gets false, so this callback never marks a cell read-only.
            return false;
        }
        // Default delegates
        private bool IsUILockedHandler(
            String columnIdentifier,
            long id)
        {
            // This also returns false for every cell, so the table is never told the UI is locked.
            return false;
        }
        private List<String> SelectorComboBoxEnumerationHandler()
        {
            // Not in use
            return new List<String>();
        }
        private List<object> GeneralComboBoxEnumerationHandler(
            WpfTable wpfTable,
            String columnIdentifier,
            long id)
        {
            // Not in use
            return new List<object>();
        }
        /// <summary>
        /// This always returns a new, empty MenuItem rather than null.
        /// </summary>
        private MenuItem GeneralMenuEnumerationHandler(
            WpfTable wpfTable,
            String columnIdentifier,
            long id)
        {
            // Not in use
            return new MenuItem();
        }
        private void CustomSelectionHandler(
            String customSelectionType,
            List<DataRowState> candidateRowsForSelection)
        {
            // Not in use
        }
        /// <summary>
        /// Rows are reached by ID, not by position, so the row-to-index map passed in after a sort
        /// is not needed.
        /// </summary>
        private void ColumnSortChangedHandler(
            WpfTable sourceTable,
            Dictionary<long, int> rowIDtoRowIndexDictionary,
            String sortColumnIdentifier,
            SortDirection sortDirection)
        {
            // Not in use
        }
        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
            // Not in use
        }

        // Function handlers
        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {
        }
        /// <summary>
        /// The value comes from the box's current Value, not from the cell's stored data. A call
        /// with a null box or cell is ignored.
        /// </summary>
        private void NumericBoxChangedHandler(
            UACNumericBox nb,
            DataCellState cell)
        {
            // Update the internally maintained lists
            if ((nb == null) || (cell == null))
                return;
            try
            {
                double dValue = nb.Value;
                long nUID = cell.DataRowState.ID;
                String sColumnID = ((BaseCellState)cell).GetColumnIdentifier();

                // Notify the containing program
                if (NumericFieldChangedEvent != null)
                {
                    // The host's handler runs inside this try, so if it throws, the exception is
                    // logged here rather than passed back to the table.
                    NumericFieldChangedEvent(nUID, sColumnID, dValue);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// This mirrors the numeric handler, passing the text box's Text, which may be empty.
        /// </summary>
        private void TextBoxChangedHandler(
            UACTextBox tb,
            DataCellState cell)
        {
            // Update the internally maintained lists
            if ((tb == null) || (cell == null))
                return;
            try
            {
                string sValue = tb.Text;
                long nUID = cell.DataRowState.ID;
                String sColumnID = ((BaseCellState)cell).GetColumnIdentifier();

                // Notify the containing program
                if (TextFieldChangedEvent != null)
                {
                    TextFieldChangedEvent(nUID, sColumnID, sValue);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// This is empty, so button presses in cells produce no event.
        /// </summary>
        private void ButtonPressedHandler(DataCellState cell)
        {
        }

        // Scroll handling

        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Redirect intervening normal mousewheel scrolling to override and control it directly
            // (the default scroll step size is too sluggish).
            m_WpfTable.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }

        /// <summary>
        /// m_ScrollViewer_Loaded adds this to the table with handledEventsToo set to true, so it
        /// still runs when an inner element has already handled the wheel event. The cast holds
        /// because only MouseWheelEvent is routed here.
        /// </summary>
        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // Mousewheel: Scroll by 1/5 reported delta
            const double dSpeedDivisor = 5.0;
            // A standard notch reports a delta of 120, and 120 / 5 gives a step of 24. Forward
            // rolls give positive amounts and backward rolls give negative ones.
            double dScrollAmount = ((MouseWheelEventArgs)e).Delta / dSpeedDivisor;
            double dCurrentOffset = m_ScrollViewer.VerticalOffset;
            // Subtracting the amount scrolls up on a forward roll: from an offset of 200, one
            // forward notch moves to 176 and one backward notch moves to 224.
            m_ScrollViewer.ScrollToVerticalOffset(dCurrentOffset - dScrollAmount);
        }
    }
}
