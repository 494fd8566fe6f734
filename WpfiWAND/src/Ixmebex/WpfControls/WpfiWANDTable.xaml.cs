/*
 * Wraps a generic table control to show beacon records. AddBeacon turns each beacon's error states
 * into cell colours, a tooltip, a row state and an initial selection. Thin wrappers pass
 * selection, sorting and row removal straight to the inner table. While loaded, the control
 * registers thirteen callbacks with the inner table; most return empty or fixed answers, while
 * selection changes and numeric or text edits are raised again as this control's own events. Mouse
 * wheel events on the table are caught so they scroll the surrounding ScrollViewer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Jalderen.DeviceInterfaces.IWand.Data;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfiWANDTable.xaml
    /// </summary>
    public partial class WpfiWANDTable
        : UserControl
    {
        /// <summary>
        /// These are the tooltip lines ExtractErrorStates adds, one for each error state it
        /// recognises.
        /// </summary>
        private static readonly string s__AddressExists      = "Address conflict";
        private static readonly string s__TATConflict        = "TAT conflict may cause tracking problems";
        private static readonly string s__NotSupported       = "Beacon type is not supported";
        private static readonly string s__NotEnabled         = "Beacon type not enabled on security key";
        private static readonly string s__InvalidConfig      = "Invalid acoustic configuration";
        private static readonly string s__InvalidFreqBand    = "Beacon frequency band is not MF";

        public WpfiWANDTable()
            : base()
        {
            try
            {
                InitializeComponent();

                SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            }
            catch (System.Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        public bool IsAtLeastOneRowSelected()
        {
            return m_WpfTable.IsAtLeastOneRowSelected();
        }

        /// <summary>
        /// Each returned row's ID is the beacon Handle that AddBeacon passed to AddDataRow.
        /// </summary>
        public List<DataRowState> GetSelectedRows()
        {
            return m_WpfTable.GetSelectedRows();
        }

        public List<DataRowState> GetDataRows()
        {
            return m_WpfTable.GetDataRows();
        }

        public void DeselectAllRows()
        {
            m_WpfTable.DeselectAllRows();
        }

        /// <summary>
        /// Adds one beacon as a row keyed by its Handle. Error states are resolved first so their
        /// colours and tooltip go into the cells; the row state and selection are set once the row
        /// exists. Any failure is logged and that beacon skipped, so a caller adding a list carries
        /// on with the rest.
        /// </summary>
        public void AddBeacon(iWandBeaconPropertyContainer db)
        {
            try
            {
                // Create a list of data cell data.
                List<DataCellData> oListOfDataCellDatas = new List<DataCellData>();

                // Due to the way the delegate interface with WriteBackValue we
                // have to provide valid DataCellData each time and set
                // IsImage = false to get the WriteBackValue called.

                Color colorAddress;
                Color colorTAT;
                bool selectRow;
                bool lockRow;
                string sToolTip;
                ExtractErrorStates(db.ErrorStates, out colorAddress, out colorTAT, out selectRow, out lockRow, out sToolTip);

                // Cells are given in a fixed order: unchecked selection flag, address coloured by
                // conflicts, interrogate and reply channels, TAT coloured by conflicts, type with
                // null shown as empty, unique ID, formatted update time, frequency band and import
                // type. Every cell carries the same tooltip, so hovering anywhere on the row shows
                // the problems.
                oListOfDataCellDatas.AddRange(new DataCellData[] {
                    new DataCellData(false),
                    new DataCellData(db.BeaconAddress, colorAddress, sToolTip),
                    new DataCellData(db.InterrogateChannel, sToolTip),
                    new DataCellData(db.ReplyChannel, sToolTip),
                    new DataCellData(db.TurnAroundTime, colorTAT, sToolTip),
                    new DataCellData(db.Type == null ? "" : db.Type, sToolTip),
                    new DataCellData(db.UniqueID, sToolTip),
                    new DataCellData(db.LastUpdateTime.ToString("yyyy/MM/dd HH:mm:ss"), sToolTip),
                    new DataCellData(db.FrequencyBand, sToolTip),
                    new DataCellData(db.ImportType, sToolTip) });

                m_WpfTable.AddDataRow(db.Handle, oListOfDataCellDatas, null);
                // Rows with no locking error are strongly flagged; a locking error from
                // ExtractErrorStates disables the row instead.
                m_WpfTable.SetRowState(db.Handle, lockRow == false ? RowState.eStronglyFlag : RowState.eDisabled, false);
                
                // Selection comes last and follows selectRow, so a beacon with no errors starts
                // selected while one with an address conflict or a locking error starts
                // unselected.
                m_WpfTable.SelectRow(db.Handle, selectRow, true);
            }
            catch (System.Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        /// <summary>
        /// Raised whenever the inner table reports a selection change; WpfiWAND subscribes to it to
        /// enable or disable Import.
        /// </summary>
        public delegate void DataRowStateSelectionChangedDelegate(DataRowState drs);
        public event DataRowStateSelectionChangedDelegate DataRowStateSelectionChangedEvent;

        /// <summary>
        /// Starts from a result with no problems: steel blue colours, row selected, not locked and
        /// no tooltip. Each error state then overrides parts of it. An address conflict only
        /// colours the address red and clears the preselection, and a TAT conflict only colours TAT
        /// orange. The unsupported, not enabled, frequency band and configuration errors lock and
        /// deselect the row. Messages are keyed by Severity in a SortedList, so they appear in key
        /// order, not in arrival order. The frequency band and configuration errors share the
        /// Critical key, so when both are present the later one's message is shown.
        /// </summary>
        private void ExtractErrorStates(List<ErrorStates> errorStates, out System.Windows.Media.Color cAddressColor,
            out System.Windows.Media.Color cTATColor, out bool bSelectRow, out bool bLockRow, out string sToolTipText)
        {
            SortedList<Severity, string> toolTipList = new SortedList<Severity, string>();
            cAddressColor = System.Windows.Media.Colors.SteelBlue;
            cTATColor = System.Windows.Media.Colors.SteelBlue;
            bSelectRow = true;
            bLockRow = false;
            sToolTipText = string.Empty;
            foreach (ErrorStates errorState in errorStates)
            {
                switch (errorState)
                {
                    case ErrorStates.AddressConflict:
                        toolTipList.Add(Severity.Med, s__AddressExists);
                        cAddressColor = System.Windows.Media.Colors.Red;
                        bSelectRow = false; // Don't select a duplicate address
                        break;
                    case ErrorStates.TATConflict:
                        toolTipList.Add(Severity.High, s__TATConflict);
                        cTATColor = System.Windows.Media.Colors.Orange;
                        break;
                    case ErrorStates.NotSupported:
                        toolTipList.Add(Severity.Low, s__NotSupported);
                        bLockRow = true;
                        bSelectRow = false;
                        break;
                    case ErrorStates.NotEnabledOnDongle:
                        toolTipList.Add(Severity.None, s__NotEnabled);
                        bLockRow = true;
                        bSelectRow = false;
                        break;
                    case ErrorStates.UnsupportedFrequencyBand:
                        toolTipList[Severity.Critical] = s__InvalidFreqBand;
                        bLockRow = true;
                        bSelectRow = false;
                        break;
                    case ErrorStates.InvalidConfiguration:
                        toolTipList[Severity.Critical] = s__InvalidConfig;
                        bLockRow = true;
                        bSelectRow = false;
                        break;
                    default:
                        // Nothing to do.
                        break;
                }
            }
            // For example, the states {eTATConflict, eAddressConflict} give a red address and
            // orange TAT, and leave the row unlocked but unselected. The tooltip is this header
            // followed by two bullet lines.
            if (toolTipList.Count > 0)
            {
                sToolTipText = "Import Problems:\r\n";
            }

            foreach (var item in toolTipList)
            {
                // Each message becomes its own bullet line ending in CRLF, so a non-empty tooltip
                // always ends with a line break.
                sToolTipText += string.Format(" ● {0}\r\n", item.Value);
            }
        }

        /// <summary>
        /// Looks up a cell by row ID, which is the beacon Handle, and by column identifier, such as
        /// the ColumnIdentifiers constants.
        /// </summary>
        public DataCellState GetCell(long uid, string columnIdentifier)
        {
            return m_WpfTable.GetCell(uid, columnIdentifier);
        }

        /// <summary>
        /// Raised by NumericBoxChangedHandler with the edited row's ID, column identifier and new
        /// value, leaving the actual edit to subscribers.
        /// </summary>
        public event NumericFieldChangedDelegate NumericFieldChangedEvent;

        /// <summary>
        /// Raised by TextBoxChangedHandler in the same way, carrying the text box's contents.
        /// </summary>
        public event TextFieldChangedDelegate TextFieldChangedEvent;

        public delegate void NumericFieldChangedDelegate(long nUID, string sColumnID, double dValue);

        public delegate void TextFieldChangedDelegate(long nUID, string sColumnID, string sValue);

        /// <summary>
        /// Removes the row with the given ID; failures are logged, not thrown.
        /// </summary>
        public void RemoveWaypoint(long uid)
        {
            try
            {
                m_WpfTable.RemoveDataRow(uid, true);
            }
            catch (Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        public void RemoveAllWaypoints()
        {
            try
            {
                m_WpfTable.RemoveAllDataRows();
            }
            catch (Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        /// <summary>
        /// Empties the table through RemoveAllWaypoints, which already logs its own failures.
        /// </summary>
        public void Clear()
        {
            try
            {
                RemoveAllWaypoints();
            }
            catch (Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        /// <summary>
        /// WpfiWAND calls this twice on LastUpdated after each repopulation; failures are logged
        /// and the table keeps its current order.
        /// </summary>
        public void SortOnField(string columnIdentifier)
        {
            try
            {
                m_WpfTable.SortOnField(columnIdentifier);
            }
            catch (Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        /// <summary>
        /// Registers all thirteen callbacks positionally each time the control loads.
        /// UserControl_Unloaded passes the identical set, so each load is paired with one unload.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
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
        /// Unregisters the same set, so the inner table stops calling into this control once it
        /// leaves the visual tree.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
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

#pragma warning disable CC0057 // Unused parameters
        private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
#pragma warning restore CC0057 // Unused parameters
        {
            // Do nothing.
        }

#pragma warning disable CC0057 // Unused parameters
        /// <summary>
        /// Returning false for every cell means no cell is made read-only by its row's state.
        /// </summary>
        private bool IsStateDependentReadOnlyHandler(string columnIdentifier, long id)
#pragma warning restore CC0057 // Unused parameters
        {
            return false;
        }

#pragma warning disable CC0057 // Unused parameters
        /// <summary>
        /// Never reports the UI as locked, for any column or row.
        /// </summary>
        private bool IsUILockedHandler(string columnIdentifier, long id)
#pragma warning restore CC0057 // Unused parameters
        {
            return false;
        }

        private List<string> SelectorComboBoxEnumerationHandler()
        {
            // We do not use this table for selecting device types anymore.
            return new List<string>();
        }

#pragma warning disable CC0057 // Unused parameters
        /// <summary>
        /// Returns an empty list, so any combo box cell the table opens has no entries.
        /// </summary>
        private List<object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
#pragma warning restore CC0057 // Unused parameters
        {
            // Create a list of items for the combo box.
            List<object> oComboList = new List<object>();

            // Return the combo list to be displayed as the contents of the target combo box.
            return oComboList;
        }

#pragma warning disable CC0057 // Unused parameters
        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, string columnIdentifier, long id)
#pragma warning restore CC0057 // Unused parameters
        {
            // Return an empty menu so that no context menus appear on the table.
            MenuItem oMenuItem = new MenuItem();
            return oMenuItem;
        }

#pragma warning disable CC0057 // Unused parameters
        private void CustomSelectionHandler(string customSelectionType, List<DataRowState> candidateRowsForSelection)
#pragma warning restore CC0057 // Unused parameters
        {
            // Do nothing. We are not using custom selections.
        }

        /// <summary>
        /// The sort data handler.
        /// </summary>
#pragma warning disable CC0057 // Unused parameters
        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
#pragma warning restore CC0057 // Unused parameters
        {
            // Do nothing.
        }

        /// <summary>
        /// Raises the inner table's selection change again as this control's event. An exception
        /// from a subscriber is logged here rather than reaching the inner table.
        /// </summary>
        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
            try
            {
                // If some clients subscribed.
                if (DataRowStateSelectionChangedEvent != null)
                {
                    // Call it with our state.
                    DataRowStateSelectionChangedEvent(drs);
                }
            }
            catch (System.Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

#pragma warning disable CC0057 // Unused parameters
        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
#pragma warning restore CC0057 // Unused parameters
        {
            // Do nothing.
        }

        /// <summary>
        /// Ignores calls without a box or cell. Otherwise it reads the new value and pairs it with
        /// the cell's row ID and column identifier before raising NumericFieldChangedEvent.
        /// </summary>
        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {
            if (nb == null || cell == null)
                return;

            try
            {
                // Read the numeric box.
                double dValue = nb.Value;

                // Work out a few keypoints.
                long nUID = cell.DataRowState.ID;
                string sColumnID = cell.GetColumnIdentifier();

                // If some clients subscribed.
                if (NumericFieldChangedEvent != null)
                {
                    // Allows the client to do the actual field editing.
                    NumericFieldChangedEvent(nUID, sColumnID, dValue);
                }
            }
            catch (System.Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        /// <summary>
        /// Works like NumericBoxChangedHandler but for text cells, raising TextFieldChangedEvent
        /// with the box's text.
        /// </summary>
        private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell)
        {
            if (tb == null || cell == null)
                return;

            try
            {
                // Read the text box.
                string sValue = tb.Text;

                // Work out a few keypoints.
                long nUID = cell.DataRowState.ID;
                string sColumnID = cell.GetColumnIdentifier();

                // If some clients subscribed.
                if (TextFieldChangedEvent != null)
                {
                    // Allows the client to do the actual field editing.
                    TextFieldChangedEvent(nUID, sColumnID, sValue);
                }
            }
            catch (System.Exception oE)
            {
                WindowsEvent.Log(oE);
            }
        }

        /// <summary>
        /// The event handler that fires when a button is pressed.
        /// </summary>
#pragma warning disable CC0057 // Unused parameters
        private void ButtonPressedHandler(DataCellState cell)
#pragma warning restore CC0057 // Unused parameters
        {
            // We have no buttons yet.
        }

        /// <summary>
        /// Registered with handledEventsToo set to true, so wheel events already handled by
        /// controls inside the table still reach LocalMouseWheelHandler and scroll the outer
        /// ScrollViewer.
        /// </summary>
        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Trap the mouse scroll wheel.
            m_WpfTable.RemoveHandler(UserControl.MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(UserControl.MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }

        /// <summary>
        /// The cast holds because this handler is only added for MouseWheelEvent. One notch of 120
        /// moves 24 units, and a positive delta, from turning the wheel away from the user, lowers
        /// the offset and scrolls up.
        /// </summary>
        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // 120 = 1 scroll wheel click, as defined by the spec.
            MouseWheelEventArgs args = (MouseWheelEventArgs)e;
            double nScrollAmount = (double)args.Delta / 5.0;

            double nOldOffset = m_ScrollViewer.VerticalOffset;
            m_ScrollViewer.ScrollToVerticalOffset(nOldOffset - nScrollAmount);
        }
    }
}
