/*
 * Wraps a generic grid in a scroll viewer to show one row per saved job. It exposes only what the
 * delete tool needs: adding job rows, reading ticked rows, clearing and sorting. While the control
 * is loaded, it registers a full set of callbacks with the grid. All of them answer with neutral
 * values except the selection callback, which is re-raised as DataRowStateSelectionChangedEvent
 * for the owning tool. Mouse wheel input over the grid is turned into manual scrolling of the
 * surrounding viewer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.SystemManager;
using System.ComponentModel;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// Interaction logic for WpfDeleteJobsTable.xaml
    /// </summary>
    public partial class WpfDeleteJobsTable : UserControl
    {
        //-------------------------------------------------------------------------------------
        // D E L E G A T E S
        //-------------------------------------------------------------------------------------
        public delegate void DataRowStateSelectionChangedDelegate(DataRowState drs);
        /// <summary>
        /// Raised for every selection change the grid reports, with the row whose tick changed; a
        /// listener may untick that row again.
        /// </summary>
        public event DataRowStateSelectionChangedDelegate DataRowStateSelectionChangedEvent;


        //-------------------------------------------------------------------------------------
        // PUBLIC
        //-------------------------------------------------------------------------------------
        /// <summary>
        /// Standard init function.
        /// </summary>
        public WpfDeleteJobsTable()
        {
            try
            {
                InitializeComponent();

                //Force no antialiasing
                this.SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);

                //Force nearest neighbour scaling
                this.SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Passes straight through to the grid; the owner calls this after every selection change
        /// to enable or disable Delete.
        /// </summary>
        public bool IsAtLeastOneRowSelected()
        {
            return m_WpfTable.IsAtLeastOneRowSelected();
        }


        /// <summary>
        /// The delete tool uses this list for both the confirmation text and the deletion loop.
        /// </summary>
        public List<DataRowState> GetSelectedRows()
        {
            return m_WpfTable.GetSelectedRows();
        }


        public List<DataRowState> GetDataRows()
        {
            return m_WpfTable.GetDataRows();
        }


        /// <summary>
        /// Called before Clear when the table is repopulated, so no ticks carry over.
        /// </summary>
        public void DeselectAllRows()
        {
            m_WpfTable.DeselectAllRows();
        }


        /// <summary>
        /// All jobs in the job table must be unique
        /// </summary>
        /// <param name="job">The details of the job to add</param>
        public void AddJobRow(IJobFileDetails job)
        {
            // Errors while building or adding a row are logged and the row is skipped, so
            // population continues with the next job.
            try
            {
                List<DataCellData> dataCells = new List<DataCellData>();

                // One value per column: an unticked select box first, then the job name, the
                // last-modified time and the description.
                dataCells.AddRange(new DataCellData[] { new DataCellData(false),
                                                        new DataCellData(job.Name),
                                                        new DataCellData(job.LastModified),
                                                        new DataCellData(job.Description)});

                // The row id mixes the name and last-modified hashes, so two jobs with the same
                // name and time get the same id, which is why jobs must be unique. Both hashes are
                // widened to long before the XOR, so the result stays in int range and Math.Abs
                // cannot overflow; for example, hashes -6 and 3 give -6 ^ 3 = -7 and an id of 7.
                long uid = (Math.Abs((long)job.Name.GetHashCode() ^ (long)job.LastModified.GetHashCode()));
                m_WpfTable.AddDataRow(uid, dataCells, null, true);
                // The row is set to the Data state right after it is added, using the same id.
                m_WpfTable.SetRowState(uid, RowState.Data, false);
            }
            catch(Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Looks a cell up by the row id built in AddJobRow and a ColumnIdentifiers key.
        /// </summary>
        public DataCellState GetCell(long uid, String columnIdentifier)
        {
            return m_WpfTable.GetCell(uid, columnIdentifier);
        }


        public void RemoveAllRows()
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
        /// Clear only removes the rows; ticks are reset separately by DeselectAllRows.
        /// </summary>
        public void Clear()
        {
            try
            {
                RemoveAllRows();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }


        /// <summary>
        /// Each call hands the column to the grid; PopulateJobTable calls this twice on the same
        /// column to end in descending order.
        /// </summary>
        public void SortOnField(String columnIdentifier)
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


        //-------------------------------------------------------------------------------------
        // UI Lifecycle and Event Handling
        //-------------------------------------------------------------------------------------
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            //Subscribe to UIPrimatives events
            m_WpfTable.Subscribe(
                IsStateDependentReadOnlyHandler,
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
        /// Mirrors the subscription made on Loaded with the same handlers, so every handler
        /// registered there is handed back for removal when the control leaves the visual tree.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            //Unsubscribe UIPrimatives events
            m_WpfTable.UnSubscribe(
                IsStateDependentReadOnlyHandler,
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


        //-------------------------------------------------------------------------------------
        // S U P P O R T I N G   D A T A    P R O V I D E R
        // to populate comboboxes / custom menu / etc.
        //-------------------------------------------------------------------------------------
        private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
        {

        } // End private void DegreesMinutesSecondsBoxChangedHandler(UACDegreesMinutesSeconds nb, DataCellState cell)


        /// <summary>
        /// No cell becomes read-only because of row state.
        /// </summary>
        private bool IsStateDependentReadOnlyHandler(String columnIdentifier, long id)
        {
            return false;
        } // End private bool IsStateDependentReadOnlyHandler(String columnIdentifier, long id)


        /// <summary>
        /// The UI is never reported as locked for any cell.
        /// </summary>
        private bool IsUILockedHandler(String columnIdentifier, long id)
        {
            return false;
        } // End private bool IsUILockedHandler(String columnIdentifier, long id)


        /// <summary>
        /// No selector combo box entries are offered, and an empty list is returned rather than
        /// null.
        /// </summary>
        private List<String> SelectorComboBoxEnumerationHandler()
        {
            List<String> retList = new List<String>();

            return retList;
        } // End private List<String> SelectorComboBoxEnumerationHandler()


        /// <summary>
        /// General combo boxes also get an empty list.
        /// </summary>
        private List<Object> GeneralComboBoxEnumerationHandler(WpfTable wpfTable, String columnIdentifier, long id)
        {
            List<Object> retList = new List<Object>();

            return retList;
        } // End private List<Object> GeneralComboBoxEnumerationHandler


        /// <summary>
        /// Populate a menu depending on which cell the RMB up event happened on.
        /// This callback is only called if the clicked upon cell is configured to
        /// enable it
        /// See GridCell - AcceptRMBUpDown
        /// </summary>
        private MenuItem GeneralMenuEnumerationHandler(WpfTable wpfTable, String columnIdentifier, long id)
        {
            // Returns a new menu item with no entries.
            MenuItem mi = new MenuItem();

            return mi;
        } // End private MenuItem GeneralMenuEnumerationHandler


        /// <summary>
        /// One of the UIControl cells has indicated that the user has requested
        /// a custom selection. Respond ot this by discovering which candidates
        /// fit this custom selection, then do any filtering based upon data
        /// contained elsewhere such as current focus etc.
        /// </summary>
        private void CustomSelectionHandler(String customSelectionType, List<DataRowState> candidateRowsForSelection)
        {

        }
        

        /// <summary>
        /// Sort changes are accepted without further action.
        /// </summary>
        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<long,int> rowIDtoRowIndexDictionary, String sortColumnIdentifier, SortDirection sortDirection)
        {
            
        }


        /// <summary>
        /// The null check lets the grid report selections before any listener has attached.
        /// </summary>
        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
            if(DataRowStateSelectionChangedEvent != null)
            {
                DataRowStateSelectionChangedEvent(drs);
            }
        }


        /// <summary>
        /// Called when one of the UI primatives (GridCells) is changed as a
        /// result of user interaction
        /// </summary>
        /// <param name="listOfChangedCells">A List of one or more DataCellState</param>
        private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)
        {
        } // End private void CellStateChangedHandler(List<DataCellState> listOfChangedCells)


        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {
            //cell has changed to a numeric value.
        }


        private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell)
        {
            //cell has changed to a textual value.
        }


        /// <summary>
        /// Button presses in cells are ignored.
        /// </summary>
        private void ButtonPressedHandler(DataCellState cell)
        {
            
        }


        //-------------------------------------------------------------------------------------
        // Controlling the scroll bar with the mouse wheel
        //-------------------------------------------------------------------------------------
        private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
        {
            // Registered with handledEventsToo set to true, so wheel events that the grid has
            // already marked as handled still reach LocalMouseWheelHandler.
            m_WpfTable.RemoveHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
            m_WpfTable.AddHandler(MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);
        }


        private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
        {
            // A standard wheel notch has a Delta of 120, giving a step of 24 device-independent
            // units, so one forward notch moves the viewer up by 24.
            double scrollvalue = ((MouseWheelEventArgs)e).Delta / 5.0;
            double currentVerticalScrollValue = m_ScrollViewer.VerticalOffset;
            m_ScrollViewer.ScrollToVerticalOffset(currentVerticalScrollValue - scrollvalue); //NOTE the subtraction. If we add the mouse wheel spins the wrong way.
        }
    } // End public partial class WpfDeleteJobsTable : UserControl
} // End namespace Ixmebex.WpfControls
