/*
 * Shows install history rows in a table control inside a scroll viewer and can export them as
 * text. Callers add rows one at a time with AddInstallHistoryItem, clear them with
 * RemoveAllInstallHistoryItems, reorder them with SortOnField and read them back with GetAsString,
 * which looks cells up by column identifier. Every public method catches any exception and logs it
 * rather than passing it on. The table's callbacks are attached on Loaded and detached on
 * Unloaded. They are mostly no-ops or fixed answers, and together they keep every cell read-only.
 * Mouse wheel input over the table is redirected to scroll the surrounding viewer.
 */
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UsageCounterViewer;

namespace UsageCounterViewer
{
    public partial class WpfInstallHistoryTable : UserControl
    {
        // CONSTRUCTOR --
        public WpfInstallHistoryTable()
        {
            // A failure here is only logged, so the control can still be created with its named
            // parts unset and later calls fail and log in turn.
            try
            {
                InitializeComponent();

                //----------------------------------------------------------
                // The following two Property changes result in much sharper
                // rendering on 1x1 display i.e. non-retina.  There has been
                // no measurable loss of image quality on retina displays.
                //----------------------------------------------------------
                this.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
                this.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        // PUBLIC METHODS --
        public string GetAsString()
        {
            // Stays empty when the table has no rows, so an empty table exports as an empty
            // string.
            string theString = string.Empty;

            try
            {
                // Rows come out in the order GetDataRows returns them, and each row becomes one
                // CRLF-terminated line of four comma-and-space separated fields.
                foreach (DataRowState dRow in m_WpfTable.GetDataRows())
                {
                    // The as casts give null for a cell holding something other than a string, and
                    // a null adds nothing to the concatenated line.
                    string action   = dRow.GetCell("Action").GetData()          as string;
                    string product  = dRow.GetCell("Product").GetData()         as string;
                    string version  = dRow.GetCell("Version").GetData()         as string;
                    // The cast requires the DateTime cell to hold a DateTime. If it does not, the
                    // exception skips the rest of the loop and the lines built so far are
                    // returned. The time is formatted as stored, without the local conversion that
                    // SoftwareInstallAction.LocalDateTime applies.
                    string date     = ((DateTime)dRow.GetCell("DateTime").GetData()).ToString("yyyy/MM/dd HH:mm:ss");
                    
                    theString += action + ", " + product + ", " + version + ", " + date + "\r\n";
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return theString;
        }


        public void AddInstallHistoryItem(SoftwareInstallAction sia)
        {
            try
            {
                // Cells are passed in the order Action, Product, Version, DateTime. The raw
                // DateTime is stored rather than its text, because GetAsString casts it back to
                // DateTime.
                List<DataCellData> items = new List<DataCellData>();

                // Simple columns can just have their data added as a DataCellData type - WpfTable will automatically provide the appropriate cell visual
                items.AddRange(new DataCellData[] {
                                                   new DataCellData(sia.Action),    
                                                   new DataCellData(sia.Product),
                                                   new DataCellData(sia.Version),
                                                   new DataCellData(sia.DateTime)
                                                  });

                // The entry's UID becomes the row id, so every entry added needs its own UID, and
                // a default-constructed entry has UID 0.
                m_WpfTable.AddDataRow((long)(sia.UID), items, null, true);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Clears every row. An exception is logged and swallowed, so callers cannot tell whether
        /// the clear succeeded.
        /// </summary>
        public void RemoveAllInstallHistoryItems()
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


        /// <summary>
        /// Passes the identifier straight to the table, so it has to be one of the table's column
        /// identifiers, such as "Product" or "DateTime".
        /// </summary>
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


        // EVENT HANDLERS --
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Locally support various types of requests - take encapsulated types as there are rather a lot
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
        /// Passes exactly the same handlers that Loaded subscribes, so the table drops its
        /// references when the control leaves the tree. WPF can raise Loaded again when the control
        /// is re-added, and that subscribes them afresh.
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


        /// <summary>
        /// Does nothing, because no cell in this table holds that kind of box.
        /// </summary>
        private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
        {
        }


        /// <summary>
        /// Answers true for every column and row id, which makes every cell read-only whatever its
        /// state.
        /// </summary>
        private bool IsStateDependentReadOnlyHandler(string columnIdentifier, Int64 id)
        {
            return true;
        }


        /// <summary>
        /// Never reports the UI as locked, for any cell.
        /// </summary>
        private bool IsUILockedHandler(string columnIdentifier, Int64 id)
        {
            return false;
        }


        /// <summary>
        /// Each call returns a new empty list, so no selector choices are offered.
        /// </summary>
        private List<string> SelectorComboBoxEnumerationHandler()
        {
            return new List<string>();
        }


        /// <summary>
        /// Returns a new empty list for every cell, so no combo box choices are offered.
        /// </summary>
        private List<Object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, string columnIdentifier, Int64 id)
        {
            return new List<Object>();
        }


        /// <summary>
        /// Returns a fresh MenuItem with no children on every call.
        /// </summary>
        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, string columnIdentifier, Int64 id)
        {
            return new MenuItem();
        }


        /// <summary>
        /// Custom selection requests leave the selection unchanged.
        /// </summary>
        private void CustomSelectionHandler(string customSelectionType, List<DataRowState> candidateRowsForSelection)
        {
        }


        /// <summary>
        /// The control keeps no sort state of its own, so the table's sort result needs no handling
        /// here.
        /// </summary>
        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<Int64, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
        {
        }


        /// <summary>
        /// Selecting a row has no effect beyond what the table shows itself.
        /// </summary>
        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
        }


        /// <summary>
        /// Cells are read-only, so there are no changes to handle.
        /// </summary>
        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {
        }


        /// <summary>
        /// Nothing to do with a numeric edit, whether it is confirmed or cancelled.
        /// </summary>
        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {
            if (nb != null) // Can be null when parameter has been set false - indicating a UI action cancel
            {
            }
        }


        /// <summary>
        /// Text edits are ignored in both the confirmed and the cancelled case.
        /// </summary>
        private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell)
        {
            if (tb != null) // Can be null when parameter has been set false - indicating a UI action cancel
            {
            }
        }


        /// <summary>
        /// Button presses are ignored.
        /// </summary>
        private void ButtonPressedHandler(DataCellState cell)
        {
        }

        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Passing true as the last argument makes the handler run even after the table has
            // marked the wheel event as handled.
            m_WpfTable.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }

        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // A standard wheel notch reports a Delta of 120, which gives 24 device-independent
            // pixels per notch.
            double dDelta = ((MouseWheelEventArgs)e).Delta / 5.0;

            // UserControl has intercepted a mouse scroll wheel event - send it to the ScrollViewer instead...
            double yOrigin = m_ScrollViewer.VerticalOffset;
            // A positive Delta, from rolling the wheel forward, lowers the offset and so scrolls
            // the content up.
            m_ScrollViewer.ScrollToVerticalOffset(yOrigin - dDelta);
        }

    }
}
