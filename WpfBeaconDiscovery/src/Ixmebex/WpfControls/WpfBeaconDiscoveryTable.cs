/*
 * The table of discovered beacons in the discovery tool: a generic WPF table in a scroll viewer,
 * one row per beacon keyed by its handle, with a selection box and the beacon's type, address,
 * channels, turnaround time, UID, discovery state and support. Beacons the system does not
 * support are added locked. Selection changes are raised again as DataRowStateSelectionChangedEvent;
 * the table's other callbacks answer that nothing is read-only or offered. The mouse wheel
 * scrolls the viewer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    public class WpfBeaconDiscoveryTable : UserControl
    {
        public delegate void DataRowStateSelectionChangedDelegate(DataRowState drs);
        public event DataRowStateSelectionChangedDelegate DataRowStateSelectionChangedEvent;

        private readonly ScrollViewer m_ScrollViewer = new ScrollViewer();
        private readonly WpfTable m_WpfTable = new WpfTable();

        public WpfBeaconDiscoveryTable()
        {
            m_ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
            m_ScrollViewer.Content = m_WpfTable;
            Content = m_ScrollViewer;

            m_WpfTable.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
            Loaded += (s, e) => m_WpfTable.Subscribe(IsReadOnlyHandler, IsReadOnlyHandler, SelectorComboBoxEnumerationHandler,
                GeneralComboBoxEnumerationHandler, GeneralMenuEnumerationHandler, CustomSelectionHandler, ColumnSortChangedHandler,
                DataRowStateSelectionChangedHandler, CellStateChangedHandler, NumericBoxChangedHandler,
                DegreesMinutesSecondsBoxChangedHandler, TextBoxChangedHandler, ButtonPressedHandler);
            Unloaded += (s, e) => m_WpfTable.UnSubscribe(IsReadOnlyHandler, IsReadOnlyHandler, SelectorComboBoxEnumerationHandler,
                GeneralComboBoxEnumerationHandler, GeneralMenuEnumerationHandler, CustomSelectionHandler, ColumnSortChangedHandler,
                DataRowStateSelectionChangedHandler, CellStateChangedHandler, NumericBoxChangedHandler,
                DegreesMinutesSecondsBoxChangedHandler, TextBoxChangedHandler, ButtonPressedHandler);
        }

        /// <summary>
        /// Adds one beacon as an unselected row keyed by its handle; a failure is logged and the
        /// beacon skipped.
        /// </summary>
        public void AddBeacon(DiscoveredBeacon beacon)
        {
            try
            {
                List<DataCellData> cells = new List<DataCellData>
                {
                    new DataCellData(false),
                    new DataCellData(beacon.BeaconType ?? String.Empty),
                    new DataCellData(beacon.Address.ToString("0000")),
                    new DataCellData(beacon.InterrogateChannel == null ? String.Empty : beacon.InterrogateChannel.ToString()),
                    new DataCellData(beacon.ReplyChannel == null ? String.Empty : beacon.ReplyChannel.ToString()),
                    new DataCellData(beacon.TurnAroundTimeMS.ToString("F1")),
                    new DataCellData(beacon.UID ?? String.Empty),
                    new DataCellData(EnumSupport.GetDescriptionAttributeFromEnumValue(beacon.State)),
                    new DataCellData(EnumSupport.GetDescriptionAttributeFromEnumValue(beacon.Supported))
                };

                m_WpfTable.AddDataRow(beacon.Handle, cells, beacon);
                if (beacon.Supported != DiscoveredBeaconSupported.Supported)
                {
                    m_WpfTable.SetRowState(beacon.Handle, RowState.Locked, false);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public List<DataRowState> GetDataRows()
        {
            return m_WpfTable.GetDataRows();
        }

        public List<DataRowState> GetSelectedRows()
        {
            return m_WpfTable.GetSelectedRows();
        }

        public bool IsAtLeastOneRowSelected()
        {
            return m_WpfTable.IsAtLeastOneRowSelected();
        }

        public void DeselectAllRows()
        {
            m_WpfTable.DeselectAllRows();
        }

        public void Clear()
        {
            try
            {
                m_WpfTable.RemoveAllDataRows();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private bool IsReadOnlyHandler(string columnIdentifier, long id)
        {
            return false;
        }

        private List<string> SelectorComboBoxEnumerationHandler()
        {
            return new List<string>();
        }

        private List<object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
        {
            return new List<object>();
        }

        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
        {
            return new MenuItem();
        }

        private void CustomSelectionHandler(string customSelectionType, List<DataRowState> candidateRowsForSelection)
        {
        }

        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
        {
        }

        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
            try
            {
                DataRowStateSelectionChangedEvent?.Invoke(drs);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {
        }

        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {
        }

        private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
        {
        }

        private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell)
        {
        }

        private void ButtonPressedHandler(DataCellState cell)
        {
        }

        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // 120 is one wheel click; a fifth of it scrolls 24 units.
            MouseWheelEventArgs args = (MouseWheelEventArgs)e;
            m_ScrollViewer.ScrollToVerticalOffset(m_ScrollViewer.VerticalOffset - args.Delta / 5.0);
        }
    }
}
