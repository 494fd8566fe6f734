/*
 * Wraps a shared table control in a scroll viewer to list waypoints as a name, latitude and
 * longitude per row, each row keyed by a long ID that the host supplies and later uses to read or
 * remove it. The host drives the table through the public add, remove, clear and sort calls. Edits
 * flow the other way: the table calls handlers registered on Loaded, and those raise
 * DegreesMinutesSecondsFieldChangedEvent or TextFieldChangedEvent with the row ID, column
 * identifier and new value. Handlers are registered only between Loaded and Unloaded, so edits are
 * reported only in that window. Mouse-wheel input over the table is caught to scroll the viewer by
 * a fifth of the wheel delta.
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
    /// Interaction logic for WpfArrayPlannerLatLongTable.xaml
    /// </summary>
    public partial class WpfArrayPlannerLatLongTable : UserControl
    {
        /// <summary>
        /// Any exception here, including one from loading the XAML, is logged and not thrown, so
        /// the constructor never fails and any step after the one that failed is skipped.
        /// </summary>
        public WpfArrayPlannerLatLongTable()
        {
            try
            {
                InitializeComponent();

                // Aliased edges draw lines without anti-aliasing, and nearest-neighbour scaling
                // stops bitmaps being smoothed when resized.
                SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        // Add a waypoint
        public void AddWaypoint(long uid, string sName, double dLat, double dLong)
        {
            // A failure while building or adding the row is logged and the caller gets no error,
            // so the waypoint is simply not shown.
            try
            {
                // Convert to column data
                List<DataCellData> lColumnData = new List<DataCellData>();
                // The cells follow the table's column order, name, then latitude, then longitude,
                // and the coordinates go in as doubles, so they reach the table as numbers rather
                // than text.
                lColumnData.AddRange(new DataCellData[]
                {
                    new DataCellData(sName, null),
                    new DataCellData(dLat, null),
                    new DataCellData(dLong, null)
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
            // This call has no catch, so any exception from the table lookup reaches the caller.
            return m_WpfTable.GetCell(uid, columnIdentifier);
        }

        // Remove a waypoint
        public void RemoveWaypoint(long uid)
        {
            // Rows are found by the same ID that was passed to AddWaypoint, and errors are logged
            // rather than thrown.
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
        /// Clear only calls RemoveAllWaypoints, which already logs its own failures, so this catch
        /// covers little beyond the call itself.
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
        /// Both numeric-box edits and cell-state changes report their value as a double, and the
        /// column identifier tells the host which column changed.
        /// </summary>
        public delegate void DegreesMinutesSecondsFieldChangedDelegate(long nUID, string sColumnID, double dValue);
        public delegate void TextFieldChangedDelegate(long nUID, string sColumnID, string sValue);

        /// <summary>
        /// Raised from two places, CellStateChangedHandler and NumericBoxChangedHandler, and in
        /// both cases it carries the row ID, the column identifier and a double.
        /// </summary>
        public event DegreesMinutesSecondsFieldChangedDelegate DegreesMinutesSecondsFieldChangedEvent;
        /// <summary>
        /// Raised only by TextBoxChangedHandler, with the text box's current text.
        /// </summary>
        public event TextFieldChangedDelegate TextFieldChangedEvent;

        /// <summary>
        /// The same thirteen handlers passed here must also be passed to UnSubscribe in
        /// UserControl_Unloaded, so that each subscription is undone when the control leaves the
        /// tree.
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
        /// WPF can raise Loaded and Unloaded more than once, for example when the control is moved
        /// to a new parent, so every Subscribe call is paired with this one.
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
            // This is handled by the CellStateChanged event that fires
            // when the cell changes.
        }

        // Default delegates
        private bool IsStateDependentReadOnlyHandler(
            String columnIdentifier,
            long id)
        {
            // Every column and row ID gets false here, so no cell is made read-only through this
            // callback.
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
        /// A new empty MenuItem is returned on every request, never null.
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
        /// Rows are always addressed by ID, so this control keeps no record of row positions after
        /// a sort.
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
            // Just iterate, process external notifications
            foreach (var cell in listOfChangedCells)
            {
                // For each changed cell holding a double, the value is read with its row ID and
                // column identifier, and one event is raised per cell. Other cells, such as the
                // name, are skipped; TextBoxChangedHandler reports those. An empty list raises
                // nothing.
                if (!(cell.DataCellData.Data is double dValue)) continue;
                long nUID = cell.DataRowState.ID;
                String sColumnID = ((BaseCellState)cell).GetColumnIdentifier();

                // Notify the containing program
                if (DegreesMinutesSecondsFieldChangedEvent != null)
                {
                    // The null check skips the call when the host has not subscribed.
                    DegreesMinutesSecondsFieldChangedEvent(nUID, sColumnID, dValue);
                }
            }
        }
        /// <summary>
        /// This handler reports the box's current Value rather than the cell's stored data. It
        /// returns quietly if either argument is null.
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
                if (DegreesMinutesSecondsFieldChangedEvent != null)
                {
                    // The host's handler runs inside this try, so if it throws, the exception is
                    // logged here and does not reach the table.
                    DegreesMinutesSecondsFieldChangedEvent(nUID, sColumnID, dValue);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// This follows the numeric handler but passes the text box's Text, which may be empty, to
        /// TextFieldChangedEvent.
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

        private void ButtonPressedHandler(DataCellState cell)
        {
            // Not in use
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
        /// m_ScrollViewer_Loaded registers this on the table with handledEventsToo set to true, so
        /// it runs even after the table or a cell has marked the wheel event handled. The cast
        /// holds because only MouseWheelEvent is routed here.
        /// </summary>
        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // Mousewheel: Scroll by 1/5 reported delta
            const double dSpeedDivisor = 5.0;
            // One standard wheel notch reports a delta of 120, so 120 / 5 gives 24 units per
            // notch. Rolling forward gives a positive amount.
            double dScrollAmount = ((MouseWheelEventArgs)e).Delta / dSpeedDivisor;
            double dCurrentOffset = m_ScrollViewer.VerticalOffset;
            // Subtracting moves the view up on a forward roll: from an offset of 100, one forward
            // notch goes to 76 and one backward notch goes to 124.
            m_ScrollViewer.ScrollToVerticalOffset(dCurrentOffset - dScrollAmount);
        }
    }
}
