/*
 * Provides the event handlers and helpers behind the beacon panel's tables and toolbar. A timer
 * animates the toolbar row between its collapsed and expanded heights. The selection, sort and
 * edit handlers fan out over every table from GetWpfTables, so a beacon keeps one selection state
 * and tables of the same category keep one row order. Edit handlers compare old and new cell text
 * and drive the Apply/Undo buttons, the tab highlight and the user transaction log. A
 * distance-unit change rewrites the Tracking positions. A set of builders turns beacon properties
 * into name/ID choices for pulse-position mode and beacon style.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.BeaconSetup.Properties;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.Sensors;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.WpfControls;
using Ixmebex.UID;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// Interaction logic for BeaconControlPanel.xaml
    /// </summary>
    public partial class BeaconControlPanel : UserControl
    {
        /// <summary>
        /// Runs once per timer interval while an expand or collapse is in progress, moving row 1 of
        /// m_TopLevelGrid one m_Delta step toward the target height. For example, with a MinHeight
        /// of 100, an m_Delta of 10 and a collapsed target of 40, six ticks give 90, 80, 70, 60, 50
        /// and then 40, where the final state is applied and the timer stops.
        /// </summary>
        private void m_ExpandCollapseTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Row 1 is the animated toolbar row, and its current height is read back from
                // MinHeight on every tick, so MinHeight is the only animation state besides
                // m_ExpandCollapseState.
                RowDefinition row = m_TopLevelGrid.RowDefinitions[1];
                if (m_ExpandCollapseState == ExpandCollapseState.Collapsing)
                {
                    double value = row.MinHeight;
                    // Overshoot is clamped below, so the row never drops under
                    // m_TargetCollapsedHeight even when m_Delta does not divide the distance
                    // evenly.
                    value -= m_Delta;
                    if (value <= m_TargetCollapsedHeight)
                    {
                        value = m_TargetCollapsedHeight;
                        // The three groups are sized 3 units shorter than the row, which leaves
                        // room for the row's own border at the final height. This is done only at
                        // the end of the animation, not on each step.
                        m_AddRemoveBeaconGroup.Height = m_TargetCollapsedHeight - 3;
                        m_SelectedItemOperationsGroup.Height = m_TargetCollapsedHeight - 3;
                        m_ApplyUndoGroup.Height = m_TargetCollapsedHeight - 3;
                        m_SelectedOperationsLine.Visibility = Visibility.Collapsed;
                        m_AddRemoveLine.Visibility = Visibility.Collapsed;
                        m_ApplyUndoLine.Visibility = Visibility.Collapsed;
                        m_ExpandCollapseState = ExpandCollapseState.Collapsed;
                        m_ExpandCollapseTimer.Stop();
                        m_CollapseImage.Visibility = Visibility.Collapsed;
                        m_ExpandImage.Visibility = Visibility.Visible;
                    }
                    // Setting MinHeight and MaxHeight to the same value pins the row to an exact
                    // height, whatever its content asks for.
                    row.MinHeight = value;
                    row.MaxHeight = value;
                }
                else if (m_ExpandCollapseState == ExpandCollapseState.Expanding)
                {
                    double value = row.MinHeight;
                    value += m_Delta;
                    // Mirrors the collapsing branch: the value is clamped at
                    // m_TargetExpandedHeight, then the separator lines and the collapse image are
                    // shown again and the timer is stopped.
                    if (value >= m_TargetExpandedHeight)
                    {
                        value = m_TargetExpandedHeight;
                        m_AddRemoveBeaconGroup.Height = m_TargetExpandedHeight - 3;
                        m_SelectedItemOperationsGroup.Height = m_TargetExpandedHeight - 3;
                        m_ApplyUndoGroup.Height = m_TargetExpandedHeight - 3;
                        m_SelectedOperationsLine.Visibility = Visibility.Visible;
                        m_AddRemoveLine.Visibility = Visibility.Visible;
                        m_ApplyUndoLine.Visibility = Visibility.Visible;
                        m_ExpandCollapseState = ExpandCollapseState.Expanded;
                        m_ExpandCollapseTimer.Stop();
                        m_CollapseImage.Visibility = Visibility.Visible;
                        m_ExpandImage.Visibility = Visibility.Collapsed;
                    }
                    row.MinHeight = value;
                    row.MaxHeight = value;
                }
                else
                {
                    // A tick that arrives after the state has settled on Collapsed or Expanded
                    // only stops the timer, so a stray tick cannot move the row.
                    m_ExpandCollapseTimer.Stop();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Runs for every SelectionChanged that reaches the tab control. The tab highlight refresh
        /// happens first, for any source, and only then is the event filtered down to real tab
        /// switches for logging.
        /// </summary>
        private void m_TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                UpdateAllTabBackgroundColors();

                // SelectionChanged is a bubbling routed event, so a ComboBox or ListBox inside a
                // tab also raises it here. Taking OriginalSource as a TabControl skips those
                // nested selectors for logging.
                TabControl tabControl = e.OriginalSource as TabControl;

                if (tabControl != null && tabControl.SelectedItem != null)
                {
                    TabItem tabItem = tabControl.SelectedItem as TabItem;

                    if (tabItem != null && tabItem.Header != null)
                    {
                        // A header that is not a plain string gives a null tabName, and the log
                        // line then ends with an empty name.
                        string tabName = tabItem.Header as string;

                        // The log is null-checked here, while the other handlers call it directly.
                        if (m_UserTransactionLog != null)
                        {
                            m_UserTransactionLog.LogUserTransaction("Beacon Table : Selected Tab Changed : " + tabName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Applied to rows offered for a custom selection. Any candidate whose RowState is Hidden
        /// is forced to not selected, so hidden beacons never stay selected. Visible rows keep
        /// whatever selection state they were given.
        /// </summary>
        private void CustomSelectionHandler(string customSelectionType, List<DataRowState> candidateRowsForSelection)
        {
            try
            {
                foreach (DataRowState drs in candidateRowsForSelection)
                {
                    if (drs.RowState == RowState.Hidden)
                    {
                        //Nothing can be selected.
                        drs.Selected = false;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Keeps sort order in step after a user sorts one table. Every other table in the same
        /// Category is reordered from the source table's row-ID-to-index map. That includes tables
        /// that are hidden at the moment, so switching to them later shows the same order.
        /// </summary>
        private void ColumnSortChangedHandler(WpfTable sourceTable, Dictionary<long, int> rowIDtoRowIndexDictionary,
                                              string sortColumnIdentifier, SortDirection sortDirection)
        {
            try
            {
                //There are three tables in the Calibration tab, each containing the same rows (but some tables may be hidden). In addition, there are other tables in the other tabs (Sensor, Deployment etc.) containing different rows.
                //In operation, the sort order should be applied to the sorted table, to the other visible tables and to the non-visible tables that contain the same set of rows.
                List<WpfTable> allTables = GetWpfTables();
                foreach (WpfTable table in allTables)
                {
                    // The source table is skipped because it is already sorted. Tables of another
                    // category hold different rows, so the ID map would not apply to them.
                    if (table != sourceTable && table.Category == sourceTable.Category)
                    {
                        table.SortRowsToMatch(rowIDtoRowIndexDictionary, sortColumnIdentifier, sortDirection);
                        // The frame is redrawn straight away, because SortRowsToMatch alone only
                        // reorders the rows.
                        table.UpdateFrameVisual();
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Logs the checkbox change, then copies the row's selection to every table. This keeps a
        /// beacon that appears in several tables in the same selection state everywhere.
        /// </summary>
        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
            try
            {
                m_UserTransactionLog.LogUserTransaction("Beacon Table : Selection CheckBox Changed : " + GetBeaconName(drs) + " " + (drs.Selected ? "Selected" : "NOT Selected"));

                ///The same pair of beacons may be in multiple tables. Ensure that a beacon has the same selection state in all tables.
                foreach (WpfTable table in GetWpfTables())
                {
                    // The loop includes the table that raised the change. Rows are matched by
                    // drs.ID, so a table without that ID has nothing to match.
                    table.SelectRow(drs.ID, drs.Selected, false);
                }
                // Runs last, so the buttons see the selection after it has been copied to every
                // table.
                EnableSelectionSpecificButtons();
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Reports whether any table has unsaved edits. It scans every table and does not stop at
        /// the first hit. An exception is logged, and the result is then whatever had been found
        /// before the throw, which is false if nothing had been found.
        /// </summary>
        private bool IsAtLeastOneCellModified()
        {
            //Check the user modifications.
            bool bAtLeastOneCellModified = false;
            try
            {
                foreach (WpfTable table in GetWpfTables())
                {
                    //Get the modified cells from the whole table.
                    List<DataCellState> modifiedCellStates = table.GetModifiedCells();

                    if (modifiedCellStates.Count > 0)
                    {
                        bAtLeastOneCellModified = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            return bAtLeastOneCellModified;
        }

        /// <summary>
        /// Maps a cell's column index to the column identifier through its row's header definition.
        /// Any failure, such as a missing row or header, is logged and returns an empty string.
        /// </summary>
        private string GetColumnIdentifier(DataCellState dcs)
        {
            string sColIdent = string.Empty;
            try
            {
                sColIdent = dcs.DataRowState.HeaderDefinition.GetColumnIdentifierFromIndex(dcs.ColumnIndex);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            return sColIdent;
        }

        /// <summary>
        /// Builds the display name from the Main tab cells of the same row ID, as Prefix followed
        /// by Address. For example, Prefix "B" and Address "12" give "B12". With no Address the
        /// name is empty, even when a Prefix exists.
        /// </summary>
        private string GetBeaconName(DataRowState drs)
        {
            string sName = string.Empty;
            try
            {
                DataCellState dcsPrefix = GetCell(BeaconTab.Main, drs.ID, "Prefix");
                DataCellState dcsBeaconAddress = GetCell(BeaconTab.Main, drs.ID, "Address");
                // If GetCell finds no cell, the dereference throws. The exception is logged and
                // the method returns the empty string.
                if (dcsBeaconAddress.DataCellData.Data != null)
                {
                    if (dcsPrefix.DataCellData.Data != null)
                        sName = (dcsPrefix.DataCellData.Data as string) + (dcsBeaconAddress.DataCellData.Data as string);
                    else
                        sName = dcsBeaconAddress.DataCellData.Data as string;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            return sName;
        }

        /// <summary>
        /// Same lookup as the row overload, but it reaches the row ID through the cell's
        /// DataRowState, so either kind of handler argument can be named in the log.
        /// </summary>
        private string GetBeaconName(DataCellState dcs)
        {
            string sName = string.Empty;
            try
            {
                DataCellState dcsPrefix = GetCell(BeaconTab.Main, dcs.DataRowState.ID, "Prefix");
                DataCellState dcsBeaconAddress = GetCell(BeaconTab.Main, dcs.DataRowState.ID, "Address");
                if (dcsBeaconAddress.DataCellData.Data != null)
                {
                    if (dcsPrefix.DataCellData.Data != null)
                        sName = (dcsPrefix.DataCellData.Data as string) + (dcsBeaconAddress.DataCellData.Data as string);
                    else
                        sName = dcsBeaconAddress.DataCellData.Data as string;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            return sName;
        }

        /// <summary>
        /// Decides the Apply/Undo state after a numeric box edit. The box text is compared with the
        /// cell's previous value as a number, so "1.50" and "1.5" count as equal. Both sides are
        /// parsed with the invariant culture, so the decimal separator is always a dot.
        /// </summary>
        private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell)
        {
            if (nb == null || cell == null)
            {
                return;
            }

            try
            {
                //A NumericBox must either have a value (in valid range) or be empty
                string PriorData = "";
                // A missing previous value, or a null value, leaves PriorData empty, and it is
                // then treated as NaN.
                if (cell.PreviousDataCellData != null && cell.PreviousDataCellData.Data != null)
                    PriorData = Convert.ToString(cell.PreviousDataCellData.Data, CultureInfo.InvariantCulture);
                string CurrentData = nb.Text;
                double PriorValue = double.NaN;
                if (PriorData != "")
                    PriorValue = Double.Parse(PriorData, CultureInfo.InvariantCulture);
                double CurrentValue = double.NaN;
                if (CurrentData != "")
                    CurrentValue = Double.Parse(CurrentData, CultureInfo.InvariantCulture);
                // NaN never equals NaN, so when both the prior value and the box are empty, the
                // comparison still counts as a change. Even when the numbers match, Apply/Undo
                // stay enabled if any other cell in any table is still modified.
                if (PriorValue != CurrentValue || IsAtLeastOneCellModified())
                {
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : NumericBox Changed : " + GetBeaconName(cell) + " " + GetColumnIdentifier(cell));
                    m_ApplyChangesButton.IsEnabled = true;
                    m_UndoChangesButton.IsEnabled = true;
                }
                else
                {
                    // Buttons are disabled only when this box matches its prior value and no table
                    // holds a modified cell.
                    m_ApplyChangesButton.IsEnabled = false;
                    m_UndoChangesButton.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// The text counterpart of the numeric handler. It uses an exact ordinal string comparison
        /// without trimming, so added or removed whitespace counts as an edit.
        /// </summary>
        private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell)
        {
            if (tb == null || cell == null)
            {
                return;
            }

            try
            {
                //A TextBox may have significant whitespaces.
                string sPriorData = "-------------------------not empty------------------------------------------";
                // With no previous value, sPriorData keeps a long non-empty default, so an empty
                // box compares as different from the missing value instead of matching it.
                if (cell.PreviousDataCellData != null && cell.PreviousDataCellData.Data != null)
                    sPriorData = cell.PreviousDataCellData.Data.ToString();
                string sCurrentData = tb.Text;
                // As in the numeric handler, a matching value still leaves the buttons enabled
                // while any other cell anywhere is modified.
                if (sPriorData != sCurrentData || IsAtLeastOneCellModified())
                {
                    m_UserTransactionLog.LogUserTransaction("Beacon Table : TextBox Changed : " + GetBeaconName(cell) + " " + GetColumnIdentifier(cell));
                    m_ApplyChangesButton.IsEnabled = true;
                    m_UndoChangesButton.IsEnabled = true;
                }
                else
                {
                    m_ApplyChangesButton.IsEnabled = false;
                    m_UndoChangesButton.IsEnabled = false;
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        private void ButtonPressedHandler(DataCellState cell)
        {
        }

        /// <summary>
        /// Fires on every change of the Apply button's IsEnabled. The outer border is thickened to
        /// 3 when enabled and returns to 1.5 when disabled, so the enabled state is visible.
        /// </summary>
        private void m_ApplyChangesButton_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            try
            {
                //Without this, enabling the Apply Button had no apparent effect.
                m_ApplyChangesButton.OuterBorderThickness = new Thickness(m_ApplyChangesButton.IsEnabled ? 3 : 1.5);
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Asks each table to rebuild its frame and reapply its sort. A failure in one table is
        /// logged and stops the loop, so the tables after it are skipped.
        /// </summary>
        private void ReFrameAndReSort()
        {
            try
            {
                foreach (WpfTable table in GetWpfTables())
                {
                    table.ReFrameAndReSortData();
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns the sort column of the first table that has one, in GetWpfTables order, or an
        /// empty string when no table is sorted. This relies on sorted tables sharing one column,
        /// which ColumnSortChangedHandler keeps within a category.
        /// </summary>
        private string GetCurrentSortColumnIdentifier()
        {
            string sCurrentColumnIdentifier = string.Empty;
            try
            {
                foreach (WpfTable table in GetWpfTables())
                {
                    string sTableCurrentColumnIdentifier = table.GetCurrentSortColumnIdentifier();
                    if (!string.IsNullOrEmpty(sTableCurrentColumnIdentifier))
                    {
                        sCurrentColumnIdentifier = sTableCurrentColumnIdentifier;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            return sCurrentColumnIdentifier;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Recomputes the modified flag on every tab from scratch. Each tab's tables are found by
        /// walking its ScrollingTreeView's tree.
        /// </summary>
        private void UpdateAllTabBackgroundColors()
        {
            try
            {
                foreach (CustomTabItem tabItem in m_TabControl.Items)
                {
                    // The flag is reset first, so a tab whose edits were applied or undone loses
                    // its highlight. Tabs whose content is not a ScrollingTreeView stay
                    // unmodified.
                    tabItem.UserModified = false; // Assume OK (unmodified).
                    ScrollingTreeView scrollingTreeView = tabItem.Content as ScrollingTreeView;
                    if (scrollingTreeView != null)
                    {
                        TreeView treeView = scrollingTreeView.TreeView;
                        List<WpfTable> tables = new List<WpfTable>();
                        tables.AddRange(WpfTableHelper.GetTablesInTree(treeView));
                        if (tables.Count > 0)
                        {
                            foreach (WpfTable table in tables)
                            {
                                // A single modified cell in any table of the tab marks the whole
                                // tab.
                                if (table.GetModifiedCells().Count > 0)
                                {
                                    tabItem.UserModified = true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Helpers.WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Forces an immediate visual refresh of every table. Unlike the other helpers it has no
        /// try/catch, so an exception from a table reaches the caller.
        /// </summary>
        public void UpdateAllTableVisuals()
        {
            //Updates the tables in the current tab. When new tab is selected, table visuals are shown straight away without any waiting.
            foreach (WpfTable table in GetWpfTables())
            {
                table.UpdateAllVisuals();
            }
        }

        /// <summary>
        /// Rebuilds all beacon rows from the reference frame manager. Visual updates are suspended
        /// for the whole rebuild, so the tables do not redraw once per added beacon.
        /// </summary>
        private void RemoveAndReAddAllBeacons()
        {
            try
            {
                // SuspendVisualUpdates is static, so it pauses every WpfTable, not just the ones
                // on this panel. The finally block always clears it again.
                WpfTable.SuspendVisualUpdates = true;
                RemoveAllBeacons();
                // Only frames whose UID is a BeaconDeviceUID become rows. Other reference frames
                // are ignored.
                List<ReferenceFrameUID> allUIDs = m_ReferenceFrameManager.GetAllReferenceFrames();
                HashSet<NameIDPair> allBeacons = new HashSet<NameIDPair>();
                foreach (ReferenceFrameUID uid in allUIDs)
                {
                    if (uid is BeaconDeviceUID)
                    {
                        // The returned pairs go into a HashSet, so any pair that compares equal to
                        // one already added is kept only once.
                        allBeacons.Add(AddBeacon(uid as BeaconDeviceUID));
                    }
                }
                SortTableAndUpdateApplyButton(allBeacons);
                // Each tab's tree view then sorts its items by the SortField property in ascending
                // order.
                m_ScrollingTreeViewMain.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", System.ComponentModel.ListSortDirection.Ascending));
                m_ScrollingTreeViewTracking.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", System.ComponentModel.ListSortDirection.Ascending));
                m_ScrollingTreeViewAdvanced.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", System.ComponentModel.ListSortDirection.Ascending));
                m_ScrollingTreeViewSensorsConfig.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", System.ComponentModel.ListSortDirection.Ascending));
                m_ScrollingTreeViewHardwareStatus.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", System.ComponentModel.ListSortDirection.Ascending));
                m_ScrollingTreeViewAdditionalStatus.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", System.ComponentModel.ListSortDirection.Ascending));
                m_ScrollingTreeViewSensorData.TreeView.Items.SortDescriptions.Add(new SortDescription("SortField", System.ComponentModel.ListSortDirection.Ascending));
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            finally
            {
                // Runs even after an exception, so visual updates are never left suspended. The
                // tables are then redrawn with one update call.
                WpfTable.SuspendVisualUpdates = false;
                //Update all table visuals with a single (rather than periodic) call to UpdateVisual.
                UpdateAllTableVisuals();
            }
        }

        /// <summary>
        /// Handles a display-unit change. Only a Distance change that crosses to or from WGS84
        /// decimal degrees rewrites the Tracking tab's Eastings and Northings cells. For every unit
        /// type, the column headers are refreshed.
        /// </summary>
        private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            try
            {
                // A Distance change between two units that are not WGS84 degrees converts no
                // cells. It only records the new format.
                if (unitType == UnitType.Distance && newUnits != m_CurrentPositionDisplayFormat)
                {

                    //Convert positions from UTM to Lat/Long. 
                    List<DataRowState> allRows = GetAllRowsInTrackingTab();
                    foreach (DataRowState row in allRows)
                    {
                        // Switching to degrees: each row's Northings value is passed as the first
                        // argument and its Eastings value as the second. The first result goes
                        // back to Northings and the second to Eastings.
                        if (newUnits == UnitValue.WGS84DecimalDegrees && m_CurrentPositionDisplayFormat != UnitValue.WGS84DecimalDegrees)
                        {

                            DataCellState eastingsCell = GetCell(BeaconTab.Tracking, row.ID, "Eastings");
                            DataCellState northingsCell = GetCell(BeaconTab.Tracking, row.ID, "Northings");

                            // The cast unboxes the cell data directly, so a null or non-double
                            // value throws. The outer catch logs it, and the rest of the rows, the
                            // stored format and the header refresh are then skipped.
                            double latDDMM = (double)eastingsCell.GetData();
                            double longDDMM = (double)northingsCell.GetData();

                            double convertedLat = 0.0;
                            double convertedLong = 0.0;

                            // If the conversion reports failure, the original numbers are written
                            // back unchanged.
                            if (m_GeodesyManager.ConvertLatLongToUTMUsingCurrentUTMZone(longDDMM, latDDMM, out convertedLong, out convertedLat))
                            {
                                latDDMM = convertedLat;
                                longDDMM = convertedLong;
                            }

                            // Written values are marked Modified whether or not the conversion
                            // succeeded, so each converted row becomes a pending edit.
                            SetCell(BeaconTab.Tracking, row.ID, "Eastings", latDDMM, ModificationState.Modified);
                            SetCell(BeaconTab.Tracking, row.ID, "Northings", longDDMM, ModificationState.Modified);
                        }
                        else if (newUnits != UnitValue.WGS84DecimalDegrees && m_CurrentPositionDisplayFormat == UnitValue.WGS84DecimalDegrees)
                        {
                            //The local world frame always corresponds to the current UTM zone. But in RCP mode, 
                            //system (utm) navigation is not running and the current utm zone is not exported from 
                            //the reference frame manager and so the following code would fail. Therefore, explicitly test for
                            //UTM to Lat/Long conversion when in RCP mode.
                            try
                            {
                                // Leaving degrees converts only when
                                // DisplayUnits.IsSystemInWorldFrame is true. Otherwise the cells
                                // keep their current numbers.
                                if (DisplayUnits.IsSystemInWorldFrame)
                                {
                                    DataCellState eastingsCell = GetCell(BeaconTab.Tracking, row.ID, "Eastings");
                                    DataCellState northingsCell = GetCell(BeaconTab.Tracking, row.ID, "Northings");

                                    // Rows whose position cells are missing or empty are skipped
                                    // instead of throwing, so rows without a position are left
                                    // alone.
                                    if (eastingsCell?.GetData() != null && northingsCell?.GetData() != null)
                                    {
                                        double latDDMM = (double)eastingsCell.GetData();
                                        double longDDMM = (double)northingsCell.GetData();

                                        double convertedLat = 0.0;
                                        double convertedLong = 0.0;

                                        // The argument and result order matches the other branch:
                                        // Northings is passed in first and receives the first
                                        // output, and Eastings is passed in second and receives
                                        // the second.
                                        if (m_GeodesyManager.ConvertUTMtoLatLongUsingCurrentUTMZone(longDDMM, latDDMM,
                                            out convertedLat, out convertedLong))
                                        {
                                            latDDMM = convertedLong;
                                            longDDMM = convertedLat;
                                        }

                                        SetCell(BeaconTab.Tracking, row.ID, "Eastings", latDDMM, ModificationState.Modified);
                                        SetCell(BeaconTab.Tracking, row.ID, "Northings", longDDMM, ModificationState.Modified);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // This inner catch is per row, so one failed row is logged and the
                                // loop carries on with the next.
                                Ixmebex.Helpers.WindowsEvent.Log(ex);
                            }
                        }
                    }

                    // Stored only after every row has been handled. The next change is then
                    // compared against the format the cells are actually in.
                    m_CurrentPositionDisplayFormat = newUnits;
                }

                //Position units require a cut formatted into the header strings. So for all units, call this function
                //to add the unit if needed.
                UpdateHeaderRowsWithCurrentUnits();
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
        }

        private IChannel GetCurrentReplyChannel(BeaconProperties beaconProperties)
        {
            return beaconProperties.ReplyChannel;
        }

        /// <summary>
        /// Returns the interrogate channel from the beacon's current channel information. It
        /// returns null when there is no such information, or when reading it throws, which is
        /// logged.
        /// </summary>
        private IChannel GetCurrentInterrogateChannel(BeaconProperties beaconProperties)
        {
            IChannel channel = null;

            try
            {
                //Can be null if not interrogating.
                ChannelInformation info = beaconProperties.GetCurrentInterrogateChannelInformation();
                if (info != null)
                    channel = info.InterrogateChannel;
            }
            catch (Exception ex)
            {
                Ixmebex.Helpers.WindowsEvent.Log(ex);
            }
            return channel;
        }

        /// <summary>
        /// Returns Name, ID tuple.
        /// </summary>
        private NameIDPair GetPulsePositionMode(BeaconProperties beaconProperties)
        {
            // Converts the beacon's DataReplyType into the single name/ID pair shown as its
            // pulse-position mode.
            NameIDPair pulsePositionMode = null;
            CompattDataReplyType dataReplyType = beaconProperties.DataReplyType;
            switch (dataReplyType)
            {
                case CompattDataReplyType.EnableTS9Depth:
                    pulsePositionMode = new NameIDPair("Depth (WB3)", (long)CompattDataReplyType.EnableTS9Depth);
                    break;
                // NON_COMPATT, COMPATT4, COMPATT5 and any unlisted value all collapse to "None"
                // with the DisablePPReplies ID. A beacon in one of those modes therefore shows as None, not as
                // its own type.
                case CompattDataReplyType.NON_COMPATT:
                case CompattDataReplyType.DisablePPReplies:
                case CompattDataReplyType.COMPATT4:
                case CompattDataReplyType.COMPATT5:
                    pulsePositionMode = new NameIDPair("None", (long)CompattDataReplyType.DisablePPReplies);
                    break;
                case CompattDataReplyType.EnablePulsePositionDepth:
                    pulsePositionMode = new NameIDPair("Depth (Pulse Pos.)", (long)CompattDataReplyType.EnablePulsePositionDepth);
                    break;
                case CompattDataReplyType.PulsedPositionalDataAngle:
                    pulsePositionMode = new NameIDPair("Angle (Pulse Pos.)", (long)CompattDataReplyType.PulsedPositionalDataAngle);
                    break;
                default:
                    pulsePositionMode = new NameIDPair("None", (long)CompattDataReplyType.DisablePPReplies);
                    break;
            }
            return pulsePositionMode;
        }

        /// <summary>
        /// Produces what the interrogate column shows: a port name string for beacons with
        /// ResponderTrigger set, otherwise an IChannel.
        /// </summary>
        private object GetInterrogateData(IDevice iDevice, BeaconProperties beaconProperties)
        {
            object vInterrogateData = null;

            //If responder trigger capable then need to display the port.
            if (beaconProperties.ResponderTrigger)
            {
                // The responder port is looked up as PHYSICAL_PORT1 of this device. On a Ranger2
                // Mini with ESH the name is shown bare, and otherwise s_ResponderPrefix is put in
                // front of it.
                ICommunicationDevice siu = m_DeviceProvider.GetDataPortSettings(iDevice.UID, PortAllocation.Primary);
                if (siu != null)
                {
                    if (ProductSettings.IsRanger2MiniWithESH())
                        vInterrogateData = siu.GetName();

                    else
                        vInterrogateData = (s_ResponderPrefix + siu.GetName());

                }
                else
                {
                    // With no port found, the cell shows s_ResponderPrefix alone, or
                    // s_sESHTriggerPortName on a Ranger2 Mini with ESH.
                    if (!ProductSettings.IsRanger2MiniWithESH())
                        vInterrogateData = s_ResponderPrefix;
                    else
                        vInterrogateData = s_sESHTriggerPortName;
                }
                return vInterrogateData;
            }

            IChannel channel = GetCurrentInterrogateChannel(beaconProperties);
            // A null channel or ChannelEnum.NONE falls back to the channel in the beacon's desired
            // settings.
            if (channel == null || channel.ChannelEnum == ChannelEnumerate.None)
            {
                //If beacon is not in live mode then the channel that we retrieve will be One, the desired state, we want to show the users 
                //configured settings based on the desired state, which is updated upon receiving a PM packet.
                BeaconProperties desiredState = (iDevice as IBeacon).GetDesiredSettings();
                channel = GetCurrentInterrogateChannel(desiredState);
            }

            vInterrogateData = channel;
            return vInterrogateData;
        }

        /// <summary>
        /// Returns Name, ID tuple.
        /// </summary>
        private List<NameIDPair> GetAllPulsePositionModes(IBeacon iBeacon, BeaconProperties beaconProperties)
        {
            // Builds the pulse-position choices, always in the order None, then at most one depth
            // entry, then at most one angle entry. depthSkip and angleSkip decide whether a depth
            // or angle entry is added.
            IDevice iDevice = iBeacon as IDevice;

            List<NameIDPair> myPulsePositionModes = new List<NameIDPair>();
            BeaconProperties currentBeaconSettings = iBeacon.GetCurrentSettings();
            // Only a type 4 beacon scans its current sensors. Any PRESSURE sensor sets
            // aidedByPressure and any TEMPERATURE sensor sets aidedByTemperature, and both can end
            // up true.
            List<SensorData> listOfCurrentSensorData = currentBeaconSettings.Sensors.ToList<SensorData>();

            bool aidedByPressure = false;
            bool aidedByTemperature = false;

            if (iBeacon.IsType4Beacon())
            {
                foreach (SensorData sensorData in listOfCurrentSensorData)
                {
                    //As soon as we find the first instance of one of the aiding devices, remember it. Can only
                    //be one at a time.
                    if (sensorData.Sensor == SensorType.Pressure)
                        aidedByPressure = true;
                    else if (sensorData.Sensor == SensorType.Temperature)
                        aidedByTemperature = true;
                }
            }


            // Both flags stay false when the device reports both capabilities as INACTIVE, unless
            // one of the type overrides below applies.
            CapabilityStatus depthCapability = iDevice.GetCapability(DeviceCapability.PulsePositionDepth);
            CapabilityStatus angleCapability = iDevice.GetCapability(DeviceCapability.PulsePositionAngle);

            LPTBeaconProperties lpbProperties = beaconProperties as LPTBeaconProperties;
            HPRProperties hprProperties = beaconProperties as HPRProperties;

            bool depthSkip = false;
            bool angleSkip = false;
            if (angleCapability != CapabilityStatus.NotApplicable || depthCapability != CapabilityStatus.NotApplicable)
            {
                //Depth and Angle are obscure. The type 4 pressure/temperature sensors can be made to aid WB3 and so may 
                //need to provide Pulse Position Mode regardless of the CAN.
                if (iBeacon.IsType4Beacon())
                {
                    // On a type 4 beacon, angle comes only from temperature aiding and depth from
                    // pressure aiding. An LPT beacon that is a WMT without telemetry also gets
                    // depth.
                    angleSkip = aidedByTemperature;
                    depthSkip = aidedByPressure;

                    //Is WMT with pressure installed, so allow depth.
                    if (lpbProperties != null && lpbProperties.IsWMT &&
                        !beaconProperties.HasTelemetry)
                        depthSkip = true;
                }
                else
                {
                    // On other beacons, angle requires an ACTIVE angle capability. Depth requires
                    // an ACTIVE depth capability or an HPR unit that is a PGT.
                    angleSkip = angleCapability == CapabilityStatus.Good;

                    if (depthCapability == CapabilityStatus.Good || (hprProperties != null && hprProperties.IsPGT))
                        depthSkip = true;
                    else
                        depthSkip = false;
                }
            }


            //If the attached PGT/WMT does not have depth transducer then the CAN is not sent back as the device cannot advertise the correct info
            if (beaconProperties.IsWMT)
            {
                // Any WMT beacon is forced to depth only, overriding everything above.
                depthSkip = true;
                angleSkip = false;
            }

            //for the Wbsm6 and Wbsm, the pmm pop-up should always allow to Depth (ts9).
            if (beaconProperties != null && (beaconProperties.GetType() == typeof(WidebandSubMini6Properties)
                || beaconProperties.GetType() == typeof(WidebandSubMiniProperties)))
            {
                // Both WidebandSubMini property types are also forced to depth only. The check is
                // on the exact type, so subclasses do not match.
                depthSkip = true;
                angleSkip = false;
            }

            // "None" is always first, so the list is never empty.
            myPulsePositionModes.Add(new NameIDPair("None", (long)CompattDataReplyType.DisablePPReplies));

            if (depthSkip)
            {
                //TS9 (Depth) requires Ts9TransducerModelProtocol=1 (NanoBeacon), have a look at the transceiver and if not Ts9TransducerModelProtocol=1 then ignore

                bool bTS9DepthRequirement = false;
                //parse it to do a comparison greater or equal instead of (Before | Equal | Greater)To 
                //check on the telemetry transceiver
                double proto_Version = 0;
                //  no else case if version does not come back.
                if (iBeacon.TelemetryTransceiver != null && Double.TryParse(iBeacon.TelemetryTransceiver.ProtocolVersion, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out proto_Version) && proto_Version >= 2.04)
                {
                    // The transceiver's ProtocolVersion is parsed with the invariant culture and
                    // compared as a number. For example, "2.10" passes as 2.1, while "2.03" fails.
                    // A missing transceiver or a version that does not parse also fails.
                    bTS9DepthRequirement = true;
                }

                // Depth (WB3) needs both UseTS9DepthMode and the protocol requirement. If either
                // is missing, the depth entry becomes Depth (Pulse Pos.).
                if (beaconProperties.UseTS9DepthMode && bTS9DepthRequirement)
                {
                    myPulsePositionModes.Add(new NameIDPair("Depth (WB3)", (long)CompattDataReplyType.EnableTS9Depth));
                }
                else
                {
                    myPulsePositionModes.Add(new NameIDPair("Depth (Pulse Pos.)", (long)CompattDataReplyType.EnablePulsePositionDepth));
                }
            }

            if (angleSkip)
            {
                myPulsePositionModes.Add(new NameIDPair("Angle (Pulse Pos.)", (long)CompattDataReplyType.PulsedPositionalDataAngle));
            }

            return myPulsePositionModes;
        }

        /// <summary>
        /// Returns Name, ID tuple.
        /// </summary>
        private NameIDPair GetBeaconStyle(BeaconProperties beaconProperties)
        {
            // Only STANDARD_BEACON maps to "Standard". Every other style value, known or not, is
            // shown as "Manual".
            NameIDPair beaconStyle = null;
            BeaconStyle currentBeaconStyle = beaconProperties.BeaconStyle;
            switch (currentBeaconStyle)
            {
                case BeaconStyle.Standard:
                    beaconStyle = new NameIDPair("Standard", (long)BeaconStyle.Standard);
                    break;
                case BeaconStyle.CUSTOM_BEACON:
                default:
                    beaconStyle = new NameIDPair("Manual", (long)BeaconStyle.CUSTOM_BEACON);
                    break;
            }
            return beaconStyle;
        }

        /// <summary>
        /// Returns Name, ID tuple. "Standard" comes before "Manual".
        /// </summary>
        private List<NameIDPair> GetAllBeaconStyles(BeaconProperties beaconProperties)
        {
            // Builds the style choices with "Standard" before "Manual". Both start allowed, and
            // each check below can only remove one.
            List<NameIDPair> beaconStyles = new List<NameIDPair>();
            bool allowStandardBeacon = true;
            bool allowCustomBeacon = true;

            // The gyro Compatt types, and beacons for which CheckIfCompattByBeaconType(false) is
            // true, lose the Manual choice.
            if (beaconProperties is GyroCompatt6Properties || beaconProperties is GyroCompatt5Properties || beaconProperties.CheckIfCompattByBeaconType(false))
            {
                allowCustomBeacon = false;
            }
            // The listed property types, and beacons for which CheckIfCompattByBeaconType(true) is
            // false, lose the Standard choice.
            if (beaconProperties is WidebandSubMiniProperties || beaconProperties is WidebandSubMini6Properties || beaconProperties is NanoBeaconProperties
                || beaconProperties is BellerophonProperties || !beaconProperties.CheckIfCompattByBeaconType(true))
            {
                allowStandardBeacon = false;
            }

            LPTBeaconProperties lptBeacon = beaconProperties as LPTBeaconProperties;
            // LPT beacons that are WMT, RovNav, WSM6Plus, nano transponder or Dmb also lose
            // Standard.
            if (lptBeacon != null && (lptBeacon.IsWMT || lptBeacon.IsRovNav || lptBeacon.IsWSM6Plus || lptBeacon.IsNanoTransponder || lptBeacon.IsDmb))
            {
                allowStandardBeacon = false;
            }


            if (allowStandardBeacon)
            {
                beaconStyles.Add(new NameIDPair("Standard", (long)BeaconStyle.Standard));
            }
            if (allowCustomBeacon)
            {
                beaconStyles.Add(new NameIDPair("Manual", (long)BeaconStyle.CUSTOM_BEACON));
            }

            // When both checks exclude, the list is returned empty, and the caller then has no
            // style to offer.
            return beaconStyles;
        }

        /// <summary>
        /// Finds the available depth device whose UID equals the frame's selected one. With no
        /// match, it returns the Computed UID named "None".
        /// </summary>
        private NameUIDPair GetDepthAidingDevice(IReferenceFrame iRF)
        {
            NameUIDPair selectedDepthAidingDevice = new NameUIDPair(DepthDeviceUID.Computed, "None");
            // The devices are copied to an array before the loop, and the first matching UID wins.
            foreach (NameUIDPair depthAidingDevice in iRF.Data.AvailableDepthDevices.ToArray())
            {
                if (depthAidingDevice.UID == iRF.Data.SelectedDepthDeviceUID)
                {
                    selectedDepthAidingDevice = depthAidingDevice;
                    break;
                }
            }
            return selectedDepthAidingDevice;
        }

        /// <summary>
        /// Picks the status animation and tooltip for a beacon. Only when IsOperational finds no
        /// error does the Enabled flag choose between the enable and disable animations.
        /// </summary>
        private void GetOperationalStatus(IReferenceFrame iBeaconRF, IDevice iDevice, BeaconProperties beaconProperties
                                         , out BitmapImage[] animation, out string sTooltip)
        {
            string sBeaconName = iBeaconRF.GetName();
            string sErrorMsg = string.Empty;

            if (IsOperational(iBeaconRF, iDevice, out sErrorMsg))
            {
                //Beacon can be enabled or disabled.
                animation = (beaconProperties.Enabled ? s_EnableAnimation : s_DisableAnimation);
                sTooltip = "Beacon " + sBeaconName + " " + (beaconProperties.Enabled ? "is Enabled" : "is Disabled");
            }
            else
            {
                //there was an error, show the warning symbol that represents an error.
                animation = s_WarningAnimation;
                // On error, the tooltip is the message built by IsOperational instead of the
                // enabled/disabled text.
                sTooltip = sErrorMsg;
            }
        }

        /// <summary>
        /// Scans every capability in the device's operational status. Any capability whose status
        /// is ERROR makes the beacon non-operational.
        /// </summary>
        private bool IsOperational(IReferenceFrame iRF, IDevice iDevice, out string sToolTip)
        {
            bool bOperational = true;
            sToolTip = string.Empty;
            foreach (KeyValuePair<DeviceCapability, DeviceCapabilityStatus> deviceCapability in iDevice.GetDeviceOperationalStatus())
            {
                CapabilityStatus cs = deviceCapability.Value.CurrentStatus;
                switch (cs)
                {
                    // UNKNOWN, INACTIVE and ACTIVE count as operational, and any status not listed
                    // is also ignored.
                    case CapabilityStatus.Unknown:
                    case CapabilityStatus.NotApplicable:
                    case CapabilityStatus.Good:
                        continue;
                    case CapabilityStatus.Bad:
                        bOperational = false;
                        // Only the first ERROR writes the message, so several failing capabilities
                        // still produce a single sentence naming the beacon.
                        if (sToolTip == string.Empty)
                            sToolTip = sToolTip + "Beacon " + iRF.GetName() + " is not operating correctly.";
                        continue;
                }
            }
            return bOperational;
        }
    }
}
