/*
 * Lists beacon groups in a WpfTable held inside a ScrollViewer, with one row per group keyed by
 * the group's ID. Each row has a name cell and a shared-range-gate cell. Most public methods pass
 * straight through to the table, and that same ID identifies the row for removal, selection, cell
 * lookup and scrolling. Loaded subscribes a fixed set of handlers to the table and Unloaded
 * removes the same set. Of these handlers, only the cell-state one does anything outward: it
 * relays changes through CellStateChangedEvent. Mouse-wheel input on the table scrolls the viewer
 * directly.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using Ixmebex.UI;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for ManageBeaconGroupsTable.xaml
    /// </summary>
    public partial class ManageBeaconGroupsTable : UserControl
    {
        public delegate void CellStateChangedDelegate(List<DataCellState> listOfChangedCells);
        /// <summary>
        /// Raised with the table's own list of changed cells, only while at least one subscriber is
        /// attached.
        /// </summary>
        public event CellStateChangedDelegate CellStateChangedEvent;


        public ManageBeaconGroupsTable()
        {
            // A failure here is logged rather than thrown, so the control can still be constructed
            // even if its XAML content failed to load.
            try
            {
                InitializeComponent();

                // Aliased edges and nearest-neighbour bitmap scaling keep cell borders and images
                // pixel-sharp instead of smoothed.
                this.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                this.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        public bool IsAtLeastOneRowSelected()
        {
            return m_WpfTable.IsAtLeastOneRowSelected();
        }

        public List<DataRowState> GetSelectedRows()
        {
            return m_WpfTable.GetSelectedRows();
        }

        public List<DataRowState> GetDataRows()
        {
            return m_WpfTable.GetDataRows();
        }

        public List<DataCellState> GetModifiedCells()
        {
            return m_WpfTable.GetModifiedCells();
        }

        public void DeselectAllRows()
        {
            m_WpfTable.DeselectAllRows();
        }
        /// <summary>
        /// Adds groups into the UI
        /// </summary>
        /// <param name="groups"></param>
        public void AddGroups(List<UIGroupCategoryTuple> groups)
        {
            // A null list throws here, outside any try. A failing group is logged inside AddGroup
            // and the loop goes on. The sort runs once after all rows are added, so an empty list
            // only re-sorts the rows already present.
            foreach (UIGroupCategoryTuple tuple in groups)
            {
                AddGroup(tuple);
            }

            // Default sort
            SortOnField("UserDefinedMobileGroups");
        }
        public void AddGroup(UIGroupCategoryTuple groupTuple)
        {
            try
            {
                List<DataCellData> dataCells = new List<DataCellData>();
                // Cell order follows the table's column order: the group name first, then the
                // shared-range-gate value with its tooltip.
                dataCells.AddRange(new[]
                {
                    new DataCellData(groupTuple.Name),
                    new DataCellData(groupTuple.SharedRangeGate,"", "Ticking this box will ensure that all beacons within\r\nthis group use approximately the same Range Gate during tracking.")
                });

                // The group ID becomes the row key that RemoveGroup, SelectGroup, GetCell and
                // ScrollToItem later use.
                m_WpfTable.AddDataRow(groupTuple.ID, dataCells);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        public void RemoveGroup(long nGroupID)
        {
            m_WpfTable.RemoveDataRow(nGroupID);
        }

        /// <summary>
        /// Select a specified group
        /// </summary>
        /// <param name="nGroupId"></param>
        /// <param name="bSelected"></param>
        public void SelectGroup(long nGroupId, bool bSelected)
        {
            // Passing false deselects the row instead of selecting it.
            m_WpfTable.SelectRow(nGroupId, bSelected);
        }

        /// <summary>
        /// The uid is the group ID given when the row was added. The column identifier picks the
        /// cell within that row.
        /// </summary>
        public DataCellState GetCell(long uid, string columnIdentifier)
        {
            return m_WpfTable.GetCell(uid, columnIdentifier);
        }

        /// <summary>
        /// Sort the contents of the table based on specified column
        /// </summary>
        /// <param name="columnIdentifier"></param>
        public void SortOnField(string columnIdentifier)
        {
            try
            {
                m_WpfTable.SortOnField(columnIdentifier);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        } //SortOnField()

        public void ScrollToItem(long wantedRowID)
        {
            m_WpfTable.ScrollToItem(wantedRowID);
        }

        #region EventHandlers

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // The handlers are passed by position, so their order must match what Subscribe
            // expects. After subscribing, change events from editable cells are limited to
            // validate or undo.
            m_WpfTable.Subscribe(IsStateDependentReadOnlyHandler, IsUILockedHandler, SelectorComboBoxEnumerationHandler, GeneralComboBoxEnumerationHandler, GeneralMenuEnumerationHandler, CustomSelectionHandler, ColumnSortChangedHandler, DataRowStateSelectionChangedHandler, CellStateChangedHandler, NumericBoxChangedHandler, DegreesMinutesSecondsBoxChangedHandler, TextBoxChangedHandler, ButtonPressedHandler);
            m_WpfTable.OnlyFireUACChangeEventOnValidateOrUndo = true;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // The list must match the one in UserControl_Loaded, so the table keeps no references
            // to this control after unload. A later Loaded subscribes again.
            m_WpfTable.UnSubscribe(IsStateDependentReadOnlyHandler, IsUILockedHandler, SelectorComboBoxEnumerationHandler, GeneralComboBoxEnumerationHandler, GeneralMenuEnumerationHandler, CustomSelectionHandler, ColumnSortChangedHandler, DataRowStateSelectionChangedHandler, CellStateChangedHandler, NumericBoxChangedHandler, DegreesMinutesSecondsBoxChangedHandler, TextBoxChangedHandler, ButtonPressedHandler);
        }

        private void DegreesMinutesSecondsBoxChangedHandler(UIControls.IUACDegreesMinutesSeconds nb, DataCellState cell)
        {
        }

        private bool IsStateDependentReadOnlyHandler(string columnIdentifier, long id)
        {
            // Answers false for every column and row.
            return false;
        }

        private bool IsUILockedHandler(string columnIdentifier, long id)
        {
            return false;
        }

        private List<string> SelectorComboBoxEnumerationHandler()
        {
            // Returns an empty list, so there are no selector choices to offer.
            List<string> strings = new List<string>();

            return strings;
        }

        private List<object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
        {
            List<object> possibleItems = new List<object>();

            return possibleItems;
        }

        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
        {
            MenuItem returnValue = new MenuItem();

            return returnValue;
        }

        private void CustomSelectionHandler(string customSelectionType, List<DataRowState> candidateRowsForSelection)
        {


        }

        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
        {

        }

        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
        }

        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {
            // The check avoids invoking an event that has no subscribers.
            if (CellStateChangedEvent != null)
            {
                CellStateChangedEvent(listOfChangedCells);
            }
        }

        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {
            if (nb != null)
            {

            }
        }

        private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell)
        {
            if (tb != null)
            {

            }
        }
        private void ButtonPressedHandler(DataCellState cell)
        {
        }

        #endregion

        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true means the handler also runs when controls inside the table have already
            // marked the wheel event handled.
            m_WpfTable.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }

        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // A wheel notch of 120 gives 24 units. A positive delta (wheel up) lowers the offset,
            // which scrolls the view up.
            double zoomValue = ((System.Windows.Input.MouseWheelEventArgs)e).Delta / 5.0;
            double toScrollTo = m_ScrollViewer.VerticalOffset;
            m_ScrollViewer.ScrollToVerticalOffset(toScrollTo - zoomValue);
        }
    }
}
