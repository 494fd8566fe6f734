/*
 * Shows one row per application with its run time and tracking time in hours, inside a scroll
 * viewer, and can export the rows as text. AddItem turns minute counts into one-decimal hour
 * strings and derives each row id from the context and both counts. RemoveAllItems and SortOnField
 * forward to the table and log any failure. GetAsString has no try block, so its exceptions reach
 * the caller. Table callbacks are attached on Loaded and detached on Unloaded, most of them as
 * no-ops that keep the cells read-only, and wheel input is redirected to the viewer.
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
    public partial class WpfRunTimeTable : UserControl
    {
        // CONSTRUCTOR --
        public WpfRunTimeTable()
        {
            // A failure during setup is only logged, and the control is still returned to the
            // caller.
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
            // Stays empty when there are no rows.
            string theString = string.Empty;

            // There is no try block here, so an exception from a row lookup reaches the caller
            // instead of being logged.
            foreach(DataRowState dRow in m_WpfTable.GetDataRows())
            {
                string context      = dRow.GetCell("Context").GetData()          as string;
                // The hour cells already hold strings formatted by AddItem, so the as casts yield
                // the shown text, such as "1.5".
                string runTime      = dRow.GetCell("RunTime").GetData()          as string;
                string trackingTime = dRow.GetCell("TrackingTime").GetData()     as string;

                // Produces one CRLF-terminated line per row, for example "App, 1.5, 0.3".
                theString += context + ", " + runTime + ", " + trackingTime + "\r\n";
            }

            return theString;
        }


        public void AddItem(string sContext, int nTotalRunTimeMinutes, int nTotalTrackingTimeMinutes)
        {
            try
            {
                // Dividing by 60.0 keeps the fraction, so 90 minutes gives 1.5 hours, while
                // integer division would give 1.
                double dRunTime     = nTotalRunTimeMinutes/60.0;
                double dTrackTime   = nTotalTrackingTimeMinutes/60.0;

                List<DataCellData> items = new List<DataCellData>();

                // With "F1" the value is rounded to one decimal and the current culture supplies
                // the decimal separator, so 100 minutes, about 1.667 hours, is shown as "1.7".
                items.AddRange(new DataCellData[] { new DataCellData(sContext),
                                                    new DataCellData(dRunTime.ToString("F1")),
                                                    new DataCellData(dTrackTime.ToString("F1")),
                                                  });


                // The XOR works on int values and is then widened, so ids only span the int range.
                // Swapping the two counts gives the same id for the same context, because 3^5 and
                // 5^3 are both 6. A null sContext throws here, the exception is logged, and no row
                // is added.
                long id = (long)(sContext.GetHashCode() ^ nTotalRunTimeMinutes ^ nTotalTrackingTimeMinutes);

                m_WpfTable.AddDataRow(id, items, null, true);
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Clears every row. A failure is logged and not reported to the caller.
        /// </summary>
        public void RemoveAllItems()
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
        /// The identifier has to match one of the table's column identifiers, such as "Context" or
        /// "RunTime".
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


        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Passes the same handler set that Loaded subscribes, so the two stay paired each time
            // the control enters and leaves the tree.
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
        /// No cell here holds that kind of box, so there is nothing to do.
        /// </summary>
        private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
        {
        }


        /// <summary>
        /// Returns true for every cell, which keeps the whole table read-only.
        /// </summary>
        private bool IsStateDependentReadOnlyHandler(string columnIdentifier, Int64 id)
        {
            return true;
        }


        /// <summary>
        /// The UI is never reported as locked.
        /// </summary>
        private bool IsUILockedHandler(string columnIdentifier, Int64 id)
        {
            return false;
        }


        /// <summary>
        /// Each call returns a new empty list, so no choices are offered.
        /// </summary>
        private List<string> SelectorComboBoxEnumerationHandler()
        {
            return new List<string>();
        }


        /// <summary>
        /// No combo box choices for any cell.
        /// </summary>
        private List<Object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, string columnIdentifier, Int64 id)
        {
            return new List<Object>();
        }


        /// <summary>
        /// Each call returns a new MenuItem with no children.
        /// </summary>
        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, string columnIdentifier, Int64 id)
        {
            return new MenuItem();
        }


        /// <summary>
        /// Custom selection requests are ignored.
        /// </summary>
        private void CustomSelectionHandler(string customSelectionType, List<DataRowState> candidateRowsForSelection)
        {
        }


        /// <summary>
        /// The table applies the sort itself, and nothing here depends on row positions.
        /// </summary>
        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<Int64, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
        {

        }


        /// <summary>
        /// Row selection is ignored.
        /// </summary>
        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {

        }


        /// <summary>
        /// Cells cannot change while they are read-only, so nothing is handled here.
        /// </summary>
        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {

        }


        /// <summary>
        /// Both confirmed and cancelled numeric edits are ignored.
        /// </summary>
        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {
            if (nb != null) // Can be null when parameter has been set false - indicating a UI action cancel
            {
            }
        }


        /// <summary>
        /// Both confirmed and cancelled text edits are ignored.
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
            // Registering with handledEventsToo set to true lets the viewer scroll even when the
            // table marks the wheel event as handled.
            m_WpfTable.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }


        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // One standard notch of 120 becomes a 24 pixel step.
            double dDelta = ((MouseWheelEventArgs)e).Delta / 5.0;


            // UserControl has intercepted a mouse scroll wheel event - send it to the ScrollViewer instead...
            double yOrigin = m_ScrollViewer.VerticalOffset;
            // Subtracting the delta makes a forward wheel roll scroll toward the top.
            m_ScrollViewer.ScrollToVerticalOffset(yOrigin - dDelta);
        }

    }
}
