/*
 * Hosts a drawn table as one WPF element. A header definition read from XML builds a grid state,
 * and each header and data cell gets its own drawing visual, held in one visual collection behind
 * a background visual and a frame visual. Mouse handlers hit-test cell bounds, then sort a column,
 * toggle checkboxes and row selection, or place one temporary editor control on the table's
 * scrollable canvas over the clicked cell. Only one editor is open at a time: ForceChangeFocus
 * closes it, and the lost-focus and selection handlers write its value into the cell, copy it to
 * other selected rows where the column allows, and raise CellStateChangedEvent. Sorting reorders
 * the grid state's row list, recomputes every cell's bounds and reports a row-ID-to-index map,
 * which SortRowsToMatch can replay on another instance. A dispatcher timer advances visual
 * animations while the element is loaded.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.Xml.Serialization;
using System.Windows.Threading;

using Ixmebex.Helpers;
using Ixmebex.UIControls;


namespace Ixmebex.WpfControls
{
    /// <summary>
    /// LoadHeaderDefinition must succeed before rows are added, queried or sorted, because most
    /// members use the grid state and header definition directly. The WpfTable property must be set
    /// before any cell can be edited, because editors are placed on that table's canvas.
    /// </summary>
    public class GridElement : FrameworkElement
    {
        #region Delegates
        /// <summary>
        /// Raised only for columns whose definition marks them as state-dependent read-only. A true
        /// result makes the clicked cell read-only; with no subscriber the answer is false.
        /// </summary>
        public delegate bool IsStateDependentReadOnlyDelegate(string columnIdentifier, long id);

        /// <summary>
        /// Consulted on every data-cell click. A true result makes the cell read-only regardless of
        /// the other checks; with no subscriber nothing is locked.
        /// </summary>
        public delegate bool IsUILockedDelegate(string columnIdentifier, long id);

        /// <summary>
        /// Supplies extra entries for the header selection combo; they are listed after the fixed
        /// None and All entries and a separator.
        /// </summary>
        public delegate List<string> SelectorComboBoxEnumeratorDelegate();

        /// <summary>
        /// Supplies the items of a data-cell combo for one row and column. The cell's current value
        /// is matched against these items by their ToString text to preselect one.
        /// </summary>
        public delegate List<object> GeneralComboBoxEnumeratorDelegate(WpfTable wpfTable, string columnIdentifier, long id);

        /// <summary>
        /// Supplies the root menu item for a menu cell. Its Header is replaced with the cell's
        /// current value before the menu opens.
        /// </summary>
        public delegate MenuItem GeneralMenuEnumeratorDelegate(WpfTable wpfTable, string columnIdentifier, long id);

        /// <summary>
        /// Receives the chosen custom selection text and the full data row list, so the subscriber
        /// decides which rows to select.
        /// </summary>
        public delegate void CustomSelectionMadeDelegate(string customSelectionType, List<DataRowState> rowsOfInterest);

        /// <summary>
        /// The dictionary maps each row ID to that row's new position after the sort, which is the
        /// shape SortRowsToMatch expects.
        /// </summary>
        public delegate void ColumnSortChangedDelegate(Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection);

        /// <summary>
        /// The list always starts with the directly edited cell, followed by any other selected
        /// rows' cells that received the same value.
        /// </summary>
        public delegate void CellStateChangedDelegate(List<DataCellState> listOfChangedCells);

        /// <summary>
        /// Forwards live change notifications from the open numeric editor, together with the cell
        /// it is editing.
        /// </summary>
        public delegate void NumericBoxChangeDelegate(UACNumericBox nb, DataCellState cellState);

        public delegate void DegreesMinutesSecondsBoxChangeDelegate(IUACDegreesMinutesSeconds nb, DataCellState cellState);

        public delegate void TextBoxChangeDelegate(UACTextBox nb, DataCellState cellState);

        /// <summary>
        /// Raised on mouse-up after an image-button cell was pressed on mouse-down; the cell is the
        /// one that was pressed.
        /// </summary>
        public delegate void ButtonPressedDelegate(DataCellState cellState);
        #endregion

        #region Fields
        /// <summary>
        /// Set by LoadHeaderDefinition. It gives column indexes, identifiers, per-column edit
        /// settings and cell bounds for every row and column position.
        /// </summary>
        private HeaderDefinition m_HeaderDefinition;
        /// <summary>
        /// Holds the header rows, the data rows and the sort and selection state that the visuals
        /// draw from.
        /// </summary>
        private GridState m_GridState;
        private ScrollableCanvas m_Canvas;
        private WpfTable m_WpfTable;
        /// <summary>
        /// Child visuals in drawing order: background first, frame second, then header cells, then
        /// data cells appended per row. Later entries are drawn on top.
        /// </summary>
        private VisualCollection m_VisualCollection;
        /// <summary>
        /// The cell being edited or pressed. Mouse-down sets it, every editor handler reads it, and
        /// it is cleared when the editor commits, closes or the button is released.
        /// </summary>
        private DataCellState m_SelectedDataCellState;
        /// <summary>
        /// The header cell last clicked. The selection combo and tristate toggles act on it.
        /// </summary>
        private HeaderCellState m_SelectedHeaderCellState;
        /// <summary>
        /// Only one of these editor fields is set at a time. ForceChangeFocus checks them in a
        /// fixed order and closes only the first one that is set.
        /// </summary>
        private WpfSkinnedCombo m_ActiveDataComboBox;
        private WpfSkinnedMenu m_ActiveDataMenu;
        private WpfSimpleSkinnedCombo m_ActiveHeaderSelectionComboBox;
        private UACTextBox m_ActiveTextBox;
        private UACNumericBox m_ActiveNumericBox;
        /// <summary>
        /// Held through the interface because it may be a degrees-minutes-seconds, degrees-minutes
        /// or decimal-degrees control, depending on the display format when it opened.
        /// </summary>
        private IUACDegreesMinutesSeconds m_ActiveDegreesMinutesSecondBox;
        #endregion

        #region Events
        public event IsStateDependentReadOnlyDelegate IsStateDependentReadOnlyEvent;

        public event IsUILockedDelegate IsUILockedEvent;

        public event SelectorComboBoxEnumeratorDelegate SelectorComboBoxEnumeratorEvent;

        public event GeneralComboBoxEnumeratorDelegate GeneralComboBoxEnumeratorEvent;
   
        public event GeneralMenuEnumeratorDelegate GeneralMenuEnumeratorEvent;

        public event CustomSelectionMadeDelegate CustomSelectionMadeEvent;

        public event DataRowState.DataRowStateSelectionChangedDelegate DataRowStateSelectionChangedEvent;

        public event ColumnSortChangedDelegate ColumnSortChangedEvent;

        public event CellStateChangedDelegate CellStateChangedEvent;
        
        public event NumericBoxChangeDelegate NumericBoxChangeEvent;

        public event DegreesMinutesSecondsBoxChangeDelegate DegreesMinutesSecondsBoxChangeEvent;

        public event TextBoxChangeDelegate TextBoxChangeEvent;

        public event ButtonPressedDelegate ButtonPressedEvent;
        #endregion

        #region Properties
        /// <summary>
        /// Copied onto each editor when the editor is created, so changing it affects only editors
        /// opened afterwards.
        /// </summary>
        public bool OnlyFireUACChangeEventOnValidateOrUndo { get; set; }

        public HeaderDefinition HeaderDefinition { get { return m_HeaderDefinition; } }

        /// <summary>
        /// The setter also caches the table's scrollable canvas. While that canvas is null, every
        /// editor branch in mouse-down is skipped, so cells cannot be edited.
        /// </summary>
        public WpfTable WpfTable { set { m_WpfTable = value; m_Canvas = m_WpfTable.ScrollableCanvas; } }

        /// <summary>
        /// Same size that MeasureOverride reports; it comes from the grid state, so it is only
        /// valid after a header definition has loaded.
        /// </summary>
        public Rect Bounds { get { return m_GridState.Bounds; } }

        private ToolTip m_Tooltip = new ToolTip();
        /// <summary>
        /// Ticks every 70 ms, which is about 14 times a second (1000 / 70 ≈ 14.3). Each tick asks
        /// every animated visual for its next frame.
        /// </summary>
        private DispatcherTimer m_DispatcherTimer = new DispatcherTimer();
        #endregion

        #region Constructors
        public GridElement()
        {
            m_Canvas = null;
            OnlyFireUACChangeEventOnValidateOrUndo = false;
            // Pixel snapping, together with the aliased edge mode and nearest-neighbour scaling
            // set below, keeps one-pixel grid lines on whole device pixels instead of blurring
            // them across two.
            SnapsToDevicePixels = true;
            // Mouse-down opens editors, sorts and toggles; mouse-up completes image-button
            // presses; move and leave drive the tooltip. Loaded and Unloaded start and stop the
            // animation timer.
            MouseLeftButtonDown += new MouseButtonEventHandler(TableVisualHost_MouseLeftButtonDown);
            MouseLeftButtonUp += new MouseButtonEventHandler(TableVisualHost_MouseLeftButtonUp);
            MouseMove += new MouseEventHandler(TableVisualHost_MouseMove);
            MouseLeave += new MouseEventHandler(TableVisualHost_MouseLeave);
            MouseEnter += new MouseEventHandler(TableVisualHost_MouseEnter);
            Loaded += new RoutedEventHandler(GridElement_Loaded);
            Unloaded += new RoutedEventHandler(GridElement_Unloaded);
            m_DispatcherTimer.Interval = new TimeSpan(0, 0, 0, 0, 70);
            SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
            SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);
        }

        void GridElement_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the element re-enters the visual tree. The IsEnabled
            // check keeps a second Tick handler from being attached while the timer already runs.
            if (!m_DispatcherTimer.IsEnabled)
            {
                m_DispatcherTimer.Tick += new EventHandler(m_DispatcherTimer_Tick);
                m_DispatcherTimer.Start();
            }
        }

        void GridElement_Unloaded(object sender, RoutedEventArgs e)
        {
            m_DispatcherTimer.Stop();
            // A new delegate for the same target and method compares equal, so this removes the
            // handler added in Loaded, and the next Loaded adds exactly one again.
            m_DispatcherTimer.Tick -= new EventHandler(m_DispatcherTimer_Tick);
        }


        private void m_DispatcherTimer_Tick(object sender, EventArgs e)
        {
            // The catch sits outside the loop, so an exception from one visual skips the remaining
            // visuals for that tick but never leaves the timer callback.
            try
            {
                if ((m_VisualCollection != null) && (m_Canvas != null))
                {
                    // Refresh any visuals animations
                    foreach (Visual visual in m_VisualCollection)
                    {
                        IVisual ivisual = visual as IVisual;
                        if (ivisual != null)
                        {
                            ivisual.ShowNextAnimationFrame();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Sorts by the column whose identifier matches, as if its header were clicked. An
        /// identifier that names no sortable column does nothing.
        /// </summary>
        public void SortOnField(string columnIdentifier)
        {
            HeaderCellState headerColumnSelected = null;
            foreach (HeaderCellState hcs in m_GridState.MainHeaderRow.HeaderCells)
            {
                if (hcs.IsSortable() && (hcs.GetColumnIdentifier() == columnIdentifier))
                {
                    headerColumnSelected = hcs;
                    break;
                }
            }

            if ((headerColumnSelected != null) && headerColumnSelected.IsSortable())
            {
                // A column that was unsorted becomes the only primary sort column and starts
                // ascending, so other columns lose their sort indicators.
                if (headerColumnSelected.SortType == SortType.Unsorted)
                {
                    m_GridState.ClearSortCriteria();
                    headerColumnSelected.SortType = SortType.Primary;
                    headerColumnSelected.SortDirection = SortDirection.Ascending;
                }
                else if (headerColumnSelected.SortType == SortType.Primary)
                {
                    headerColumnSelected.SortDirection = (headerColumnSelected.SortDirection == SortDirection.Ascending) ? SortDirection.Descending : SortDirection.Ascending;
                }
                // Runs for every sort type. A column that is neither unsorted nor primary is
                // sorted with its existing direction unchanged.
                Sort(headerColumnSelected.ColumnIndex, headerColumnSelected.SortDirection);
            }
        }

        /// <summary>
        /// Returns an empty list rather than null when nothing is subscribed, so callers can test
        /// Count directly.
        /// </summary>
        public List<string> FireSelectorComboBoxEnumeratorEvent()
        {
            List<string> customSelectionList = new List<string>();

            if (SelectorComboBoxEnumeratorEvent != null)
            {
                customSelectionList = SelectorComboBoxEnumeratorEvent();
            }

            return customSelectionList;
        }

        /// <summary>
        /// Returns an empty list with no subscriber, which leaves the editing combo with no items.
        /// </summary>
        public List<object> FireGeneralComboBoxEnumeratorEvent(WpfTable wpfTable, string columnIdentifier, long id)
        {
            List<object> dataSelectionList = new List<object>();

            if (GeneralComboBoxEnumeratorEvent != null)
            {
                dataSelectionList = GeneralComboBoxEnumeratorEvent(wpfTable, columnIdentifier, id);
            }

            return dataSelectionList;
        }

        /// <summary>
        /// Returns null when nothing is subscribed; the menu editor assigns the result directly as
        /// its root item.
        /// </summary>
        public MenuItem FireGeneralMenuEnumeratorEvent(WpfTable wpfTable, string columnIdentifier, long id)
        {
            MenuItem dataSelectionMenu = null;

            if (GeneralMenuEnumeratorEvent != null)
            {
                dataSelectionMenu = GeneralMenuEnumeratorEvent(wpfTable, columnIdentifier, id);
            }

            return dataSelectionMenu;
        }

        public bool FireIsStateDependentReadOnlyEvent(string columnIdentifier, long id)
        {
            bool boolIsROStateDependent = false;

            if (IsStateDependentReadOnlyEvent != null)
            {
                boolIsROStateDependent = IsStateDependentReadOnlyEvent(columnIdentifier, id);
            }

            return boolIsROStateDependent;
        }

        public bool FireIsUILockedEvent(string columnIdentifier, long id)
        {
            bool boolIsUILocked = false;

            if (IsUILockedEvent != null)
            {
                boolIsUILocked = IsUILockedEvent(columnIdentifier, id);
            }

            return boolIsUILocked;
        }

        /// <summary>
        /// Replaces the header definition from an XML stream and rebuilds the grid state and all
        /// visuals from it. Any exception clears both and shows a message box, leaving the control
        /// empty.
        /// </summary>
        public void LoadHeaderDefinition(Stream gridStream)
        {
            try
            {
                using (XmlTextReader sqlReader = new XmlTextReader(gridStream))
                {
                    // A null resolver stops the reader from fetching external entities or DTDs
                    // named in the XML, so only the stream's own content is read.
                    sqlReader.XmlResolver = null;

                    XmlSerializer x = new XmlSerializer(typeof(HeaderDefinition));
                    // CanDeserialize checks whether the root element matches HeaderDefinition. If
                    // it does not, m_HeaderDefinition keeps whatever it held before, and the grid
                    // state below is rebuilt from that value.
                    if (x.CanDeserialize(sqlReader))
                    {
                        m_HeaderDefinition = x.Deserialize(sqlReader) as HeaderDefinition;
                        if (m_HeaderDefinition != null)
                        {
                            // Derived table parameters must be computed before GridState is built
                            // from the definition, because the grid state is constructed from it.
                            m_HeaderDefinition.CalculateTableParameters();
                        }
                    }
                    sqlReader.Close();
                }

                if (m_HeaderDefinition != null)
                {
                    // A new grid state has no data rows, so CreateVisuals draws only the
                    // background, frame and header cells.
                    m_GridState = new GridState(m_HeaderDefinition, this);
                    CreateVisuals();
                }
            }
            catch
            {
                m_HeaderDefinition = null;
                m_GridState = null;
                MessageBox.Show("Error deserializing WpfTable Header definition");
            }
        }

        /// <summary>
        /// Adds a row and draws its cells. Passing bReSortAndFrame as false lets a caller add many
        /// rows and then call ReFrameAndReSortData once, instead of sorting after each row.
        /// </summary>
        public void AddDataRow(long id, List<DataCellData> dataCellList, object tag = null, bool bReSortAndFrame = true)
        {
            if (m_GridState != null)
            {
                // The handler passed here routes later selection changes on this row to
                // DataRowStateSelectionChangedEvent. The returned index is the row's position in
                // DataRows, which the visual creation below reads.
                int newDataRowIndex = m_GridState.AddDataRow(id, dataCellList, tag, DataRowStateSelectionChangedHandler);
                // The new visuals are appended after all existing ones, so they draw on top until
                // the next full rebuild.
                CreateVisualsForDataRow(newDataRowIndex);
                if (bReSortAndFrame)
                {
                    ReFrameAndReSortData();
                }
                // Adding a row can change the header selection checkbox from All to AtLeastOne, so
                // its state is recomputed each time.
                m_GridState.UpdateHeaderSelectionCheckBoxState();
            }
        }

        public List<HeaderRowState> GetHeaderRows()
        {
            return m_GridState.HeaderRows;
        }

        public List<DataRowState> GetDataRows()
        {
            return m_GridState.DataRows;
        }

        public DataCellState GetCell(long id, string columnIdentifier)
        {
            return m_GridState.GetCell(id, columnIdentifier);
        }

        /// <summary>
        /// Reverts modified cells through the grid state, then refreshes every data column's header
        /// checkbox, because undo may have changed any checkbox column.
        /// </summary>
        public bool UndoChanges()
        {
            bool boolUndoable = false;
            List<DataCellState> listOfChangedCells = new List<DataCellState>();

            boolUndoable = m_GridState.UndoChanges(listOfChangedCells);   
            
            for(int index=0; index < m_HeaderDefinition.DataColumnCount; index++)
            {
                m_GridState.UpdateHeaderCheckBoxState(index);
            }

            // The event fires even when nothing was undone, in which case subscribers receive an
            // empty list.
            if (CellStateChangedEvent != null)
            {
                CellStateChangedEvent(listOfChangedCells);
            }

            return boolUndoable;
        }

        /// <summary>
        /// Re-applies the current primary sort and refreshes the frame and layout. It returns false
        /// when no column is sorted or the sort failed.
        /// </summary>
        public bool ReFrameAndReSortData()
        {
            bool boolResult = SortOnCurrentColumnCriteria();
            UpdateFrameVisual();
            return boolResult;
        }    

        /// <summary>
        /// Returns false when no row has the given ID. Otherwise it removes the row's visuals and
        /// state and, if asked, re-sorts and reframes.
        /// </summary>
        public bool RemoveDataRow(long id, bool bReSortAndFrame)
        {
            bool boolRemoved = false;
            if (m_GridState != null )
            {
                int rowIndex = m_GridState.FindRow(id);
                if (rowIndex != -1)
                {
                    // Visuals must be removed first, because RemoveVisualsForDataRow finds them
                    // through the row at this index, which no longer exists after the state
                    // removal.
                    RemoveVisualsForDataRow(rowIndex);
                    m_GridState.RemoveDataRow(id, DataRowStateSelectionChangedHandler);
                    if (bReSortAndFrame)
                    {
                        ReFrameAndReSortData();
                    }
                    m_GridState.UpdateHeaderSelectionCheckBoxState();
                    boolRemoved = true;
                }
            }
            return boolRemoved;
        }

        /// <summary>
        /// Removes every row one by one, then resets the header selection state and rebuilds the
        /// visual collection from scratch.
        /// </summary>
        public void RemoveAllDataRows()
        {
            // IDs are copied first because RemoveDataRow changes DataRows, and changing a List
            // while enumerating it throws InvalidOperationException.
            List<long> rowIdList = new List<long>();
            foreach (DataRowState drs in m_GridState.DataRows)
            {
                rowIdList.Add(drs.ID);
            }

            foreach (long id in rowIdList)
            {
                // False skips a sort and reframe for each row; the frame is updated once after the
                // loop.
                RemoveDataRow(id, false);
            }
            m_GridState.MainHeaderRow.SelectionState = SelectionState.None;
            UpdateFrameVisual();
            // A full rebuild recreates the background, frame and header visuals, leaving no data
            // visuals behind.
            CreateVisuals();
        }

        public int RowCount { get { return m_GridState.RowCount; } }

        /// <summary>
        /// Clears selection on every row, locked rows included, unlike the header All toggle, which
        /// skips locked rows.
        /// </summary>
        public void DeselectAllRows()
        {
            foreach (DataRowState drs in m_GridState.DataRows)
            {
                drs.Selected = false;
            }
        }

        /// <summary>
        /// Linear scan that stops at the first row with a matching ID. An unknown ID changes
        /// nothing.
        /// </summary>
        public void SelectRow(long id, bool bSelectionState, bool bNotifySelectionChanged = true)
        {
            // Find the row, could be costly ...
            foreach (DataRowState drs in m_GridState.DataRows)
            {
                if (drs.ID == id)
                {
                    drs.Select(bSelectionState, bNotifySelectionChanged);
                    break;
                }
            }
        }   

        /// <summary>
        /// Changes the lock state of the first row with a matching ID. Locked rows are skipped by
        /// multi-row edits and by the header All/None toggles.
        /// </summary>
        public void SetRowState(long id, RowState rowState, bool bNotifySelectionChanged = true)
        {
            // Find the row, could be costly ...
            foreach (DataRowState drs in m_GridState.DataRows)
            {
                if (drs.ID == id)
                {
                    drs.RowState = rowState;
                    break;
                }
            }
        }   

        /// <summary>
        /// Addresses the row by its current display position, which changes after every sort. An
        /// out-of-range index throws ArgumentOutOfRangeException.
        /// </summary>
        public void SelectRow(int rowIndex, bool bSelectionState, bool bNotifySelectionChanged = true)
        {
            m_GridState.DataRows[rowIndex].Select(bSelectionState, bNotifySelectionChanged);
        }

        /// <summary>
        /// Returns the selected rows in their current display order.
        /// </summary>
        public List<DataRowState> GetSelectedRows()
        {
            List<DataRowState> selectedList = new List<DataRowState>();
            foreach (DataRowState rowState in m_GridState.DataRows)
            {
                if (rowState.Selected)
                {
                    selectedList.Add(rowState);
                }
            }
            return selectedList;
        }

        /// <summary>
        /// Reads the main header's aggregate selection state rather than scanning the rows. It is
        /// only as current as the last header checkbox update after a selection change.
        /// </summary>
        public bool IsAtLeastOneRowSelected()
        {
            return (m_GridState.MainHeaderRow.SelectionState == SelectionState.AtLeastOne) || (m_GridState.MainHeaderRow.SelectionState == SelectionState.All);
        }

        public List<DataCellState> GetModifiedCells()
        {
            return m_GridState.GetModifiedCells();
        }

        /// <summary>
        /// Has the signature of a key event handler so it can be attached to a PreviewKeyDown
        /// event. Escape or Return closes every open editor on the canvas, and text, numeric and
        /// angle editors commit their values on the way out.
        /// </summary>
        public void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if ((e.Key == Key.Escape) || (e.Key == Key.Return) || (e.Key == Key.Return))
            {
                // The canvas children are copied first, because the close handlers remove children
                // from the canvas while this loop runs.
                List<UIElement> removeList = new List<UIElement>();
                foreach (UIElement child in m_Canvas.Children)
                {
                    removeList.Add(child);
                }

                foreach (UIElement child in removeList)
                {
                    WpfSkinnedCombo skinnedCombo = child as WpfSkinnedCombo;
                    WpfSimpleSkinnedCombo simpleSkinnedCombo = child as WpfSimpleSkinnedCombo;
                    UACTextBox uacTextBox = child as UACTextBox;
                    UACNumericBox uacNumericBox = child as UACNumericBox;
                    UACDegreesMinutesSeconds uacDMS = child as UACDegreesMinutesSeconds;
                    // Only the combo currently recorded as active is closed here; any other combo
                    // on the canvas is left alone.
                    if ((simpleSkinnedCombo != null) && (simpleSkinnedCombo == m_ActiveHeaderSelectionComboBox))
                    {
                        m_ActiveHeaderSelectionComboBox_DropDownClosed(simpleSkinnedCombo, null);
                        m_ActiveHeaderSelectionComboBox = null;
                    }
                    else if ((skinnedCombo != null) && (skinnedCombo == m_ActiveDataComboBox))
                    {
                        // The data combo has no commit step on close, because its value is written
                        // when an item is selected, so it is simply removed.
                        ForceChangeFocus();
                    }
                    else if (uacTextBox != null)
                    {
                        // Calling the lost-focus handler directly commits the typed value, then
                        // the active reference is cleared so later calls see no open editor.
                        m_ActiveDataTextBox_LostFocus(uacTextBox, null);
                        m_ActiveTextBox = null;
                    }
                    else if (uacNumericBox != null)
                    {
                        m_ActiveDataNumericBox_LostFocus(uacNumericBox, null);
                        m_ActiveNumericBox = null;
                    }
                    else if (uacDMS != null)
                    {
                        m_ActiveDataDegreesMinutesSecondsBox_LostFocus(uacDMS, null);
                        m_ActiveDegreesMinutesSecondBox = null;
                    }
                }
            }
        }

        /// <summary>
        /// Closes at most one open editor per call and returns true if it did. Mouse-down uses the
        /// result so that a click which dismisses an editor does nothing else.
        /// </summary>
        public bool ForceChangeFocus()
        {
            bool boolForcedFocus = false;
            if (m_ActiveHeaderSelectionComboBox != null)
            {
                // Handlers are detached before removal, so that events raised while the control
                // leaves the canvas (drop-down closed, lost focus) cannot call back into this
                // method.
                m_ActiveHeaderSelectionComboBox.SelectionChangedEvent -= new SelectionChangedEventHandler(m_ActiveHeaderSelectionComboBox_SelectionChanged);
                m_ActiveHeaderSelectionComboBox.DropDownClosedEvent -= new EventHandler(m_ActiveHeaderSelectionComboBox_DropDownClosed);
                m_Canvas.Children.Remove(m_ActiveHeaderSelectionComboBox);
                m_ActiveHeaderSelectionComboBox = null;
                boolForcedFocus = true;
            }
            else if (m_ActiveDataComboBox != null)
            {
                m_ActiveDataComboBox.SelectionChangedEvent -= new SelectionChangedEventHandler(m_ActiveDataComboBox_SelectionChanged);
                m_ActiveDataComboBox.DropDownClosedEvent -= new EventHandler(m_ActiveDataComboBox_DropDownClosed);
                m_ActiveDataComboBox.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(m_ActiveDataComboBox_LostKeyboardFocus);
                m_Canvas.Children.Remove(m_ActiveDataComboBox);
                m_ActiveDataComboBox = null;
                boolForcedFocus = true;
            }
            else if (m_ActiveDataMenu != null)
            {
                m_ActiveDataMenu.MenuItemSelectedEvent -= new WpfSkinnedMenu.MenuItemSelectedDelegate(m_ActiveDataMenu_MenuItemSelected);
                m_ActiveDataMenu.MenuClosedEvent -= new WpfSkinnedMenu.MenuClosedDelegate(m_ActiveDataMenu_MenuClosed);
                m_ActiveDataMenu.LostKeyboardFocus -= new KeyboardFocusChangedEventHandler(m_ActiveDataMenu_LostKeyboardFocus);
                m_Canvas.Children.Remove(m_ActiveDataMenu);
                m_ActiveDataMenu = null;
                boolForcedFocus = true;
            }
            else if (m_ActiveTextBox != null)
            {
                m_ActiveDataTextBox_LostFocus(m_ActiveTextBox, null);   // Simulate a lost focus event to handle saving the change
                m_ActiveTextBox = null;
                boolForcedFocus = true;
            }
            else if (m_ActiveNumericBox != null)
            {
                m_ActiveDataNumericBox_LostFocus(m_ActiveNumericBox, null);   // Simulate a lost focus event to handle saving the change
                m_ActiveNumericBox = null;
                boolForcedFocus = true;
            }
            else if (m_ActiveDegreesMinutesSecondBox != null)
            {
                m_ActiveDataDegreesMinutesSecondsBox_LostFocus(m_ActiveDegreesMinutesSecondBox, null);   // Simulate a lost focus event to handle saving the change
                m_ActiveDegreesMinutesSecondBox = null;
                boolForcedFocus = true;
            }
            return boolForcedFocus;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Together with GetVisualChild, this exposes the visual collection to WPF layout and
        /// rendering; without these overrides none of the drawing visuals would appear.
        /// </summary>
        protected override int VisualChildrenCount
        {
            get
            {
                if (m_VisualCollection != null)
                {
                    return m_VisualCollection.Count;
                }
                return 0;
            }
        }

        /// <summary>
        /// Index order is drawing order, so index 0 is the background visual.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (m_VisualCollection != null)
            {
                if (index < 0 || index >= m_VisualCollection.Count)
                {
                    throw new ArgumentOutOfRangeException();
                }
                return m_VisualCollection[index];
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// The element asks for exactly the table's computed size. Before a definition is loaded it
        /// asks for zero, so it takes no space.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (m_GridState != null)
            {
                return m_GridState.Bounds.Size;
            }
            else
            {
                return new Size(0.0, 0.0);
            }
        }

        private void DataRowStateSelectionChangedHandler(DataRowState drs)
        {
            if (DataRowStateSelectionChangedEvent != null)
            {
                DataRowStateSelectionChangedEvent(drs);
            }
        }

        /// <summary>
        /// Rebuilds every visual from the current grid state. Both the definition and the grid
        /// state must exist; exceptions during the rebuild are swallowed, leaving a partly filled
        /// collection.
        /// </summary>
        private void CreateVisuals()
        {
            if (m_HeaderDefinition == null)
            {
                throw new NullReferenceException();
            }

            if (m_GridState == null)
            {
                throw new NullReferenceException();
            }

            try
            {

                // Clear current visuals if any
                if (m_VisualCollection != null)
                {
                    // Clearing the old collection detaches its visuals from this element before
                    // the new collection takes over as the child list.
                    m_VisualCollection.Clear();
                }

                // Create visual collection
                m_VisualCollection = new VisualCollection(this);

                // Create one background visual first (behind everything else)
                BackgroundVisual bgVisual = new BackgroundVisual(m_GridState);
                m_VisualCollection.Add(bgVisual);

                // Only one frame visual
                FrameVisual frame = new FrameVisual(m_GridState);
                // Added before any cell visual, so cell contents draw over the frame.
                m_VisualCollection.Add(frame);

                // First create headers
                for (int rowIndex = 0; rowIndex < m_GridState.HeaderRows.Count; rowIndex++)
                {
                    HeaderRowState rowState = m_GridState.HeaderRows[rowIndex];

                    for (int columnIndex = 0; columnIndex < rowState.HeaderCells.Count; columnIndex++)
                    {
                        HeaderCellState cs = rowState.HeaderCells[columnIndex];

                        HeaderCellVisual v = new HeaderCellVisual(m_GridState, cs);
                        // The cell state keeps a reference to its visual, so later state updates
                        // and RemoveVisualsForDataRow can reach the exact visual drawn for it.
                        cs.Visual = v;

                        m_VisualCollection.Add(v);
                    }
                }

                // Then create data
                for (int dataIndex = 0; dataIndex < m_GridState.DataRows.Count; dataIndex++)
                {
                    // Data visuals are created in the current row order, after all header visuals.
                    CreateVisualsForDataRow(dataIndex);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Creates one visual per cell in the row at the given position and appends it to the
        /// collection.
        /// </summary>
        private void CreateVisualsForDataRow(int rowIndex)
        {
            DataRowState rowState = m_GridState.DataRows[rowIndex];
            for (int columnIndex = 0; columnIndex < rowState.DataCells.Count; columnIndex++)
            {
                DataCellState cs = rowState.DataCells[columnIndex];
                DataCellVisual v = new DataCellVisual(m_GridState, cs);
                cs.Visual = v;

                m_VisualCollection.Add(v);
            }
        }

        private void RemoveVisualsForDataRow(int rowIndex)
        {
            DataRowState rowState = m_GridState.DataRows[rowIndex];
            for (int columnIndex = 0; columnIndex < rowState.DataCells.Count; columnIndex++)
            {
                DataCellState cs = rowState.DataCells[columnIndex];
                // Removes each cell's visual by reference, so the position of those visuals in the
                // collection does not matter.
                m_VisualCollection.Remove(cs.Visual as DrawingVisual);
            }
        }

        /// <summary>
        /// Redraws the frame and requests a new measure pass, so a change in the number of rows
        /// also changes the element's size.
        /// </summary>
        public void UpdateFrameVisual()
        {
            FrameVisual frameVisual = null;

            foreach (Visual visual in m_VisualCollection)
            {
                if (visual is FrameVisual)
                {
                    frameVisual = visual as FrameVisual;
                    break;
                }
            }

            frameVisual.Update();

            this.InvalidateMeasure();
        }

        /// <summary>
        /// Returns the identifier of the primary sort column, or an empty string when no column is
        /// sorted.
        /// </summary>
        public string GetCurrentSortColumnIdentifier()
        {
            string columnIdentifier = String.Empty;

            foreach (HeaderCellState hcs in m_GridState.MainHeaderRow.HeaderCells)
            {
                if (hcs.SortType == SortType.Primary)
                {
                    columnIdentifier = hcs.HeaderDefinition.GetColumnIdentifierFromIndex(hcs.ColumnIndex);
                    break;
                }
            }

            return columnIdentifier;
        }

        /// <summary>
        /// Re-runs the sort on the primary column with its stored direction. It returns false when
        /// no column is primary.
        /// </summary>
        private bool SortOnCurrentColumnCriteria()
        {
            bool boolResult = false;

            foreach (HeaderCellState hcs in m_GridState.MainHeaderRow.HeaderCells)
            {
                if (hcs.SortType == SortType.Primary)
                {
                    boolResult = Sort(hcs.ColumnIndex, hcs.SortDirection);
                    break;
                }
            }

            return boolResult;
        }

        private int GetIndex(string columnIdentifier)
        {
            return m_HeaderDefinition.GetColumnIndexFromIdentifier(columnIdentifier);
        }

        /// <summary>
        /// Reorders rows to match a sort done elsewhere, such as the map delivered by
        /// ColumnSortChangedEvent from another table. It moves the sort indicator but does not
        /// re-sort by cell content. It does not raise ColumnSortChangedEvent, so two tables can
        /// mirror each other without looping.
        /// </summary>
        internal void SortRowsToMatch(Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
        {
            //// First update the main window sort direction indicator
            m_GridState.ClearSortCriteria();
            HeaderCellState headerColumnSelected = null;
            foreach (HeaderCellState hcs in m_GridState.MainHeaderRow.HeaderCells)
            {
                if (hcs.IsSortable() && (hcs.GetColumnIdentifier() == sortColumnIdentifier))
                {
                    headerColumnSelected = hcs;
                    break;
                }
            }

            if ((headerColumnSelected != null) && headerColumnSelected.IsSortable())
            {
                headerColumnSelected.SortType = SortType.Primary;
                headerColumnSelected.SortDirection = sortDirection;
            }

            //// Then sort the data
            // Pass 1: Update the original indexes to the new temporary indexes
            for (int rowIndex = 0; rowIndex < m_GridState.DataRows.Count; rowIndex++)
            {
                DataRowState rowState = m_GridState.DataRows[rowIndex];
                // Every row ID must be in the map; a missing ID throws KeyNotFoundException, which
                // this method does not catch.
                rowState.RowIndex = rowIDtoRowIndexDictionary[rowState.ID];
            }

            // Pass 2: Sort the data rows based on temporary indexes
            RowIndexSorter rowSorter = new RowIndexSorter();
            m_GridState.DataRows.Sort(rowSorter);

            // Pass 3: Update cell data based on their new position order
            for (int rowIndex = 0; rowIndex < m_GridState.DataRows.Count; rowIndex++)
            {
                DataRowState rowState = m_GridState.DataRows[rowIndex];
                for (int dataIndex = 0; dataIndex < rowState.DataCells.Count; dataIndex++)
                {
                    DataCellState cellState = rowState.DataCells[dataIndex];
                    // A cell's bounds depend on its row position, so every cell gets new bounds
                    // and a redraw after the reorder.
                    cellState.Bounds = m_HeaderDefinition.GetDataCellBounds(rowIndex, dataIndex);
                    cellState.RowIndex = rowIndex;
                    cellState.Update();
                }
            }


            // Clears the clicked-header reference, so a later SortOnField toggles from the
            // column's own direction.
            m_SelectedHeaderCellState = null;
        }
        #endregion

        #region Private Methods (Mouse event handlers and Sorting)
        /// <summary>
        /// True only when every row's cell in the column has data whose text parses as a double.
        /// For example "9", "10" and "100" give true; one cell reading "n/a" or holding null gives
        /// false. An empty table gives true.
        /// </summary>
        private bool IsColumnNumeric(int columnIndex)
        {
            bool bIsNumeric = true;
            for (int rowIndex = 0; rowIndex < m_GridState.DataRows.Count; rowIndex++)
            {
                DataRowState rowState = m_GridState.DataRows[rowIndex];
                if (rowState != null)
                {
                    DataCellState dataCellState = rowState.DataCells[columnIndex];
                    if (dataCellState != null)
                    {
                        object dataObject = dataCellState.GetData();
                        if (dataObject != null)
                        {
                            string dataString = dataObject.ToString();
                            if (dataString != null)
                            {
                                bIsNumeric = IsNumeric(dataString);
                                if (!bIsNumeric)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                bIsNumeric = false;
                                break;
                            }
                        }
                        else
                        {
                            bIsNumeric = false;
                            break;
                        }
                    }
                    else
                    {
                        bIsNumeric = false;
                        break;
                    }
                }
            }
            return bIsNumeric;
        }

        /// <summary>
        /// Sorts the rows by one column, renumbers them, moves every cell to its new bounds and
        /// reports the new order. It returns false if anything throws.
        /// </summary>
        private bool Sort(int columnIndex, SortDirection sortDirection)
        {
            bool boolResult = false;
            // The wait cursor is restored after the catch, so it is reset even when the sort
            // fails.
            Cursor = Cursors.Wait;
            try
            {
                bool bColumnIsNumeric = IsColumnNumeric(columnIndex);

                SortContentAs sortContentAs = m_HeaderDefinition.GetSortContentAs(columnIndex);
                // A column declared alphanumeric whose values all parse as numbers is sorted as
                // NumericOnly instead. For example "9", "10", "100" are then ordered by value
                // rather than by text.
                if((sortContentAs == SortContentAs.AlphaNumeric) && bColumnIsNumeric)
                {
                    sortContentAs = SortContentAs.NumericOnly;
                }

                DataColumnSorter sorter = new DataColumnSorter(columnIndex, sortDirection, sortContentAs);
                // List.Sort is not a stable sort, so rows with equal keys may swap places between
                // sorts.
                m_GridState.DataRows.Sort(sorter);

                Dictionary<long, int> rowIDtoRowIndexDictionary = new Dictionary<long,int>();
                for (int rowIndex = 0; rowIndex < m_GridState.DataRows.Count; rowIndex++)
                {
                    DataRowState rowState = m_GridState.DataRows[rowIndex];
                    rowState.RowIndex = rowIndex;
                    // Dictionary.Add throws on a repeated row ID. The catch then logs it and
                    // returns false, with the rows already reordered but only partly renumbered.
                    rowIDtoRowIndexDictionary.Add(rowState.ID, rowIndex);
                    for (int dataIndex = 0; dataIndex < rowState.DataCells.Count; dataIndex++)
                    {
                        DataCellState cellState = rowState.DataCells[dataIndex];
                        cellState.Bounds = m_HeaderDefinition.GetDataCellBounds(rowIndex, dataIndex);
                        cellState.RowIndex = rowIndex;
                        cellState.Update();
                    }
                }

                // Subscribers receive the identifier rather than the index, so another table with
                // a different column layout can use it with SortRowsToMatch.
                if (ColumnSortChangedEvent != null)
                {
                    string columnIdentifier = m_HeaderDefinition.GetColumnIdentifierFromIndex(columnIndex);
                    ColumnSortChangedEvent(rowIDtoRowIndexDictionary, columnIdentifier, sortDirection);
                }
                boolResult = true;
            }
            catch(Exception exception)
            {
                WindowsEvent.Log(exception);
            }
            Cursor = Cursors.Arrow;
            return boolResult;
        }

        /// <summary>
        /// Parses with the current culture's number format, so whether a value such as "1,5" counts
        /// as numeric depends on that culture.
        /// </summary>
        private bool IsNumeric(string str)
        {
            double number;
            return double.TryParse(str, out number);
        }

        /// <summary>
        /// Commits the text editor if the user changed it and it validates, then detaches and
        /// removes it. It is also called directly, with null arguments, to commit before closing.
        /// </summary>
        private void m_ActiveDataTextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_ActiveTextBox != null)
            {
                // Text that was not modified, or that fails validation, is not written; the editor
                // is still removed below.
                if (m_ActiveTextBox.UserModified && m_ActiveTextBox.Validate())
                {
                    if (m_SelectedDataCellState != null)
                    {
                        // When the cell has no previous data, this fixed placeholder stands in for
                        // the old text, so any typed text other than the placeholder itself counts
                        // as a change.
                        string oldText = "-------------------------not empty------------------------------------------";
                        if ((m_SelectedDataCellState.PreviousDataCellData != null) && (m_SelectedDataCellState.PreviousDataCellData.Data != null))
                        {
                            oldText = m_SelectedDataCellState.PreviousDataCellData.Data.ToString();
                        }
                        List<DataCellState> dataCellStateList = new List<DataCellState>();
                        // A value that differs from the previously committed data is written as
                        // user-modified (when the column highlights changes) and copied to other
                        // selected rows. For example, with previous "A", typing "B" marks the cell
                        // modified, and typing "A" back writes it as Normal, which removes the
                        // highlight.
                        if (m_ActiveTextBox.Text != oldText)
                        {
                            m_SelectedDataCellState.SetData(m_ActiveTextBox.Text, m_ActiveTextBox.HighlightOnUserModify ? ModificationState.UserModified : ModificationState.Normal);
                            dataCellStateList = UpdateAllSelectedRowsWithDataChange(m_SelectedDataCellState, m_ActiveTextBox.Text);
                        }
                        else
                        {
                            // Typing the previous value back resets the cell to Normal without
                            // copying it to other rows, so the event below then carries only this
                            // cell.
                            m_SelectedDataCellState.SetData(m_ActiveTextBox.Text, ModificationState.Normal);
                            dataCellStateList.Add(m_SelectedDataCellState);
                        }

                        if (CellStateChangedEvent != null)
                        {
                            CellStateChangedEvent(dataCellStateList);
                        }
                    }
                }
                // This method leaves m_ActiveTextBox set; ForceChangeFocus and PreviewKeyDown
                // clear it after calling here.
                m_ActiveTextBox.LostInnerFocus -= new RoutedEventHandler(m_ActiveDataTextBox_LostFocus);
                m_Canvas.Children.Remove(m_ActiveTextBox);
                m_SelectedDataCellState = null;
            }
        }

        /// <summary>
        /// Commits the latitude/longitude editor in decimal degrees, using the same change rules as
        /// the text editor, then removes whichever concrete control type is open.
        /// </summary>
        private void m_ActiveDataDegreesMinutesSecondsBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_ActiveDegreesMinutesSecondBox != null)
            {
                if (m_ActiveDegreesMinutesSecondBox.UserModified && m_ActiveDegreesMinutesSecondBox.Validate())
                {
                    if (m_SelectedDataCellState != null)
                    {
                        // NaN compares unequal to every value, itself included, so a cell with no
                        // previous data always takes the change path below.
                        double oldValue = Double.NaN;
                        if ((m_SelectedDataCellState.PreviousDataCellData != null) && (m_SelectedDataCellState.PreviousDataCellData.Data != null))
                        {
                            // The previous data is cast straight to double, so an angle cell's
                            // data is expected to be stored as a double.
                            oldValue = (double)m_SelectedDataCellState.PreviousDataCellData.Data;
                        }

                        List<DataCellState> dataCellStateList = new List<DataCellState>();
                        double cNewValue = m_ActiveDegreesMinutesSecondBox.DecimalDegrees;
                        if (cNewValue != oldValue)
                        {
                            m_SelectedDataCellState.SetData(cNewValue, m_ActiveDegreesMinutesSecondBox.HighlightOnUserModify ? ModificationState.UserModified : ModificationState.Normal);
                            dataCellStateList = UpdateAllSelectedRowsWithDataChange(m_SelectedDataCellState, cNewValue);
                        }
                        else
                        {
                            m_SelectedDataCellState.SetData(cNewValue, ModificationState.Normal);
                            dataCellStateList.Add(m_SelectedDataCellState);
                        }

                        if (CellStateChangedEvent != null)
                        {
                            CellStateChangedEvent(dataCellStateList);
                        }
                    }
                }
                m_ActiveDegreesMinutesSecondBox.LostInnerFocus -= new RoutedEventHandler(m_ActiveDataDegreesMinutesSecondsBox_LostFocus);

                // The editor is held through its interface, so it is cast back to each concrete
                // control type to remove it from the canvas.
                UACDegreesMinutesSeconds uacDMS = m_ActiveDegreesMinutesSecondBox as UACDegreesMinutesSeconds;
                UACDegreesMinutes uacDM = m_ActiveDegreesMinutesSecondBox as UACDegreesMinutes;
                UACDegrees uacD = m_ActiveDegreesMinutesSecondBox as UACDegrees;
                if (uacDMS != null)
                {
                    m_Canvas.Children.Remove(uacDMS);
                }
                else if (uacDM != null)
                {
                    m_Canvas.Children.Remove(uacDM);
                }
                else if (uacD != null)
                {
                    m_Canvas.Children.Remove(uacD);
                }
                m_SelectedDataCellState = null;
            }
        }

        /// <summary>
        /// Commits the numeric editor with the same change rules as the text editor, comparing
        /// values as doubles.
        /// </summary>
        private void m_ActiveDataNumericBox_LostFocus(object sender, RoutedEventArgs e)
        {
            if (m_ActiveNumericBox != null)
            {
                if (m_ActiveNumericBox.UserModified && m_ActiveNumericBox.Validate())
                {
                    if (m_SelectedDataCellState != null)
                    {
                        // Previous data of type double, int or uint is widened to double for the
                        // comparison. For example, previous int 5 and entered 5.0 count as
                        // unchanged. Any other type leaves NaN, so the value is always treated as
                        // changed.
                        double oldValue = Double.NaN;
                        if ((m_SelectedDataCellState.PreviousDataCellData != null) && (m_SelectedDataCellState.PreviousDataCellData.Data != null))
                        {
                            if (m_SelectedDataCellState.PreviousDataCellData.Data is double)
                            {
                                oldValue = (double)m_SelectedDataCellState.PreviousDataCellData.Data;
                            }
                            else if (m_SelectedDataCellState.PreviousDataCellData.Data is int)
                            {
                                oldValue = (int)m_SelectedDataCellState.PreviousDataCellData.Data;
                            }
                            else if (m_SelectedDataCellState.PreviousDataCellData.Data is uint)
                            {
                                oldValue = (uint)m_SelectedDataCellState.PreviousDataCellData.Data;
                            }
                        }

                        List<DataCellState> dataCellStateList = new List<DataCellState>();
                        double newValue = m_ActiveNumericBox.Value;
                        if (newValue != oldValue)
                        {
                            m_SelectedDataCellState.SetData(newValue, m_ActiveNumericBox.HighlightOnUserModify ? ModificationState.UserModified : ModificationState.Normal);
                            dataCellStateList = UpdateAllSelectedRowsWithDataChange(m_SelectedDataCellState, newValue);
                        }
                        else
                        {
                            m_SelectedDataCellState.SetData(newValue, ModificationState.Normal);
                            dataCellStateList.Add(m_SelectedDataCellState);
                        }

                        if (CellStateChangedEvent != null)
                        {
                            CellStateChangedEvent(dataCellStateList);
                        }
                    }
                }
                m_ActiveNumericBox.LostInnerFocus -= new RoutedEventHandler(m_ActiveDataNumericBox_LostFocus);
                m_Canvas.Children.Remove(m_ActiveNumericBox);
                m_SelectedDataCellState = null;
            }
        }

        /// <summary>
        /// Forwards the editor's change notifications while it is open, so subscribers see edits
        /// before commit. Which edits fire depends on OnlyFireUACChangeEventOnValidateOrUndo.
        /// </summary>
        private void m_ActiveTextBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            if (TextBoxChangeEvent != null)
            {
                TextBoxChangeEvent(sender as UACTextBox,m_SelectedDataCellState);
            }
        }

        private void m_ActiveNumericBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            if (NumericBoxChangeEvent != null)
            {
                NumericBoxChangeEvent(sender as UACNumericBox, m_SelectedDataCellState);
            }
        }

        private void m_ActiveDegreesMinutesSecondsBox_UnitAwareControlChangeEvent(object sender, WpfUnitAwareControlChangeEventArgs args)
        {
            if (DegreesMinutesSecondsBoxChangeEvent != null)
            {
                DegreesMinutesSecondsBoxChangeEvent(sender as IUACDegreesMinutesSeconds, m_SelectedDataCellState);
            }
        }

        /// <summary>
        /// Writes the chosen combo item into the cell, copies it to eligible selected rows, redraws
        /// the row, raises the change event and closes the combo.
        /// </summary>
        private void m_ActiveDataComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WpfSkinnedCombo combo = sender as WpfSkinnedCombo;
            // Events from any combo other than the currently active one, or arriving after the
            // cell was cleared, are ignored.
            if ((combo != null) && (m_ActiveDataComboBox == combo) && (m_SelectedDataCellState != null))
            {
                // A null selection, such as the opening SelectedIndex of -1, writes nothing.
                if (combo.SelectedItem != null)
                {
                    // Whether a choice is highlighted as user-modified is decided per column by
                    // the header definition, not by whether the value actually changed.
                    if (m_SelectedDataCellState.HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex))
                    {
                        m_SelectedDataCellState.SetData(combo.SelectedItem, ModificationState.UserModified);
                    }
                    else
                    {
                        m_SelectedDataCellState.SetData(combo.SelectedItem, ModificationState.Normal);
                    }

                    List<DataCellState> dataCellStateList = UpdateAllSelectedRowsWithDataChange(m_SelectedDataCellState, combo.SelectedItem);

                    // The whole row is redrawn, because other cells in the row may depend on this
                    // value.
                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();

                    if (CellStateChangedEvent != null)
                    {
                        CellStateChangedEvent(dataCellStateList);
                    }

                    ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere, to remove the combo
                }
            }
        }

        /// <summary>
        /// Same commit sequence as the combo, using the clicked menu item's header as the new cell
        /// value.
        /// </summary>
        private void m_ActiveDataMenu_MenuItemSelected(object sender, object header)
        {
            WpfSkinnedMenu menu = sender as WpfSkinnedMenu;
            if ((menu != null) && (m_ActiveDataMenu == menu) && (m_SelectedDataCellState != null))
            {
                if (header != null)
                {
                    if (m_SelectedDataCellState.HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex))
                    {
                        m_SelectedDataCellState.SetData(header, ModificationState.UserModified);
                    }
                    else
                    {
                        m_SelectedDataCellState.SetData(header, ModificationState.Normal);
                    }

                    List<DataCellState> dataCellStateList = UpdateAllSelectedRowsWithDataChange(m_SelectedDataCellState, header);

                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();

                    if (CellStateChangedEvent != null)
                    {
                        CellStateChangedEvent(dataCellStateList);
                    }

                    ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere, to remove the combo
                }
            }
        }

        /// <summary>
        /// Runs when the drop-down closes without a selection being handled. It redraws the row and
        /// removes the combo.
        /// </summary>
        private void m_ActiveDataComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if ((sender is WpfSkinnedCombo) && (m_SelectedDataCellState != null))
            {
                m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere, to remove the combo
            }
        }

        /// <summary>
        /// Runs when the menu closes without an item being chosen. It redraws the row and removes
        /// the menu.
        /// </summary>
        private void m_ActiveDataMenu_MenuClosed(object sender, object header)
        {
            if ((sender is WpfSkinnedMenu) && (m_SelectedDataCellState != null))
            {
                m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere, to remove the combo
            }
        }

        /// <summary>
        /// Closes the combo when keyboard focus truly leaves it, but not when focus moves between
        /// the combo's own parts.
        /// </summary>
        private void m_ActiveDataComboBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            IInputElement newFocus = e.NewFocus;
            IInputElement oldFocus = e.OldFocus;

            // The combo stays open only when both the old and new focus are a ComboBoxItem,
            // ComboBox or Popup. For example, focus going from the combo to one of its items keeps
            // it open, while focus moving to a text box closes it.
            if ((!(newFocus is ComboBoxItem) && !(newFocus is ComboBox) && !(newFocus is Popup)) ||
                !((oldFocus is ComboBoxItem) || (oldFocus is ComboBox) || (oldFocus is Popup)))
            {
                ForceChangeFocus();
            }
        }

        private void m_ActiveDataMenu_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            IInputElement newFocus = e.NewFocus;
            IInputElement oldFocus = e.OldFocus;

            if ((newFocus is MenuItem) || (newFocus is Menu) || (newFocus is Popup))
            {
                if ((oldFocus is MenuItem) || (oldFocus is Menu))
                {
                }
            }
        }


        /// <summary>
        /// Writes one value into the same column of every selected, editable row, if the column
        /// allows multi-select changes. It returns the changed cells with the primary cell always
        /// first.
        /// </summary>
        private List<DataCellState> UpdateAllSelectedRowsWithDataChange(DataCellState primaryDataCellState, object data)
        {
            List<DataCellState> dataCellStateList = new List<DataCellState>();

            long primaryDataRowStateId = primaryDataCellState.DataRowState.ID;
            // When the column does not allow multi-select changes, no other row is touched and the
            // result holds only the primary cell.
            bool allowMultiSelectChanges = primaryDataCellState.HeaderDefinition.GetAllowMultiSelectChangesState(primaryDataCellState.ColumnIndex);
            if (allowMultiSelectChanges)
            {
                for (int rowIndex = 0; rowIndex < m_GridState.DataRows.Count; rowIndex++)
                {
                    DataRowState rowState = m_GridState.DataRows[rowIndex];
                    if (rowState.Selected)
                    {
                        bool fieldNotLockable = HeaderDefinition.GetFieldNotLockable(primaryDataCellState.ColumnIndex);
                        // A locked row is skipped unless the column is marked not lockable. For
                        // example, primary row 1 plus selected rows 2 (unlocked) and 3 (locked)
                        // give the list [1, 2] for a lockable column and [1, 2, 3] otherwise.
                        if ((rowState.RowState == RowState.Unlocked) || fieldNotLockable)  //// Updated bit that allows you to change all appropriate data in selected rows as long as they're not locked if there's no special 'fieldnotlockable tag'
                        {
                            DataCellState dataCellState = rowState.DataCells[primaryDataCellState.ColumnIndex];
                            if (dataCellState.HeaderDefinition.GetShowUserModifiedState(primaryDataCellState.ColumnIndex))
                            {
                                dataCellState.SetData(data, ModificationState.UserModified);
                            }
                            else
                            {
                                dataCellState.SetData(data, ModificationState.Normal);
                            }
                            // The primary row is written again if it is selected, but only other
                            // rows are collected, so the primary cell is never listed twice.
                            if (primaryDataRowStateId != rowState.ID)
                            {
                                dataCellStateList.Add(dataCellState);
                            }
                        }
                    }
                }
            }

            // The primary cell is inserted at the front whether or not its row is selected.
            dataCellStateList.Insert(0, primaryDataCellState);

            return dataCellStateList;
        }

        /// <summary>
        /// Checkbox version of the same propagation. Calls pass a bool, so they resolve here, and
        /// string or double values go to the object version. Here only locked rows are skipped; the
        /// column's not-lockable setting is not consulted.
        /// </summary>
        private List<DataCellState> UpdateAllSelectedRowsWithDataChange(DataCellState primaryDataCellState, bool newValue)
        {
            List<DataCellState> dataCellStateList = new List<DataCellState>();

            long primaryDataRowStateId = primaryDataCellState.DataRowState.ID;
            bool allowMultiSelectChanges = primaryDataCellState.HeaderDefinition.GetAllowMultiSelectChangesState(primaryDataCellState.ColumnIndex);
            if (allowMultiSelectChanges)
            {
                for (int rowIndex = 0; rowIndex < m_GridState.DataRows.Count; rowIndex++)
                {
                    DataRowState rowState = m_GridState.DataRows[rowIndex];
                    if ((rowState.RowState != RowState.Locked) && rowState.Selected)
                    {
                        DataCellState dataCellState = rowState.DataCells[primaryDataCellState.ColumnIndex];
                        if (dataCellState.HeaderDefinition.GetShowUserModifiedState(primaryDataCellState.ColumnIndex))
                        {
                            dataCellState.SetChecked(newValue, ModificationState.UserModified);
                        }
                        else
                        {
                            dataCellState.SetChecked(newValue, ModificationState.Normal);
                        }
                        if (primaryDataRowStateId != rowState.ID)
                        {
                            dataCellStateList.Add(dataCellState);
                        }
                    }
                }
            }

            dataCellStateList.Insert(0, primaryDataCellState);

            return dataCellStateList;
        }

        /// <summary>
        /// An empty table counts as all locked, and AreAllRowsUnLocked also returns true for it.
        /// </summary>
        private bool AreAllRowsLocked()
        {
            bool bAllRowsLocked = true;
            foreach(DataRowState rowState in m_GridState.DataRows)
            {
                if (rowState.RowState == RowState.Unlocked)
                {
                    bAllRowsLocked = false;
                    break;
                }
            }
            return bAllRowsLocked;
        }

        private bool AreAllRowsUnLocked()
        {
            bool bAllRowsUnLocked = true;
            foreach (DataRowState rowState in m_GridState.DataRows)
            {
                if (rowState.RowState == RowState.Locked)
                {
                    bAllRowsUnLocked = false;
                    break;
                }
            }
            return bAllRowsUnLocked;
        }

        /// <summary>
        /// Applies the entry chosen in the header selection combo, records the choice on the header
        /// cell, refreshes the header checkbox and closes the combo.
        /// </summary>
        private void m_ActiveHeaderSelectionComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            WpfSimpleSkinnedCombo combo = sender as WpfSimpleSkinnedCombo;
            if ((combo != null) && (m_ActiveHeaderSelectionComboBox == combo) && (m_SelectedHeaderCellState != null))
            {
                if (combo.SelectedItem != null)
                {
                    string selectedItemText = combo.SelectedItem;
                    // The fixed texts None and All are matched literally, so a custom entry with
                    // either text is treated as the built-in choice and never reaches
                    // CustomSelectionMadeEvent.
                    if (selectedItemText == "None")
                    {
                        foreach (DataRowState drs in m_GridState.DataRows)
                        {
                            drs.Selected = false;
                        }
                    }
                    else if (selectedItemText == "All")
                    {
                        // All selects only unlocked rows and deselects locked ones. For example,
                        // unlocked A and locked B end with A selected and B not selected.
                        foreach (DataRowState drs in m_GridState.DataRows)
                        {
                            if (drs.RowState == RowState.Locked)
                            {
                                drs.Selected = false;
                            }
                            else
                            {
                                drs.Selected = true;
                            }
                        }
                    }
                    else if (CustomSelectionMadeEvent != null)
                    {
                        // Custom entries are handed to the subscriber with every data row; without
                        // a subscriber, choosing one changes no selection.
                        CustomSelectionMadeEvent(selectedItemText, m_GridState.DataRows);
                    }
                    m_SelectedHeaderCellState.Text = selectedItemText;

                    m_GridState.UpdateHeaderSelectionCheckBoxState();
                    ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere, to remove the combo
                }
            }
        }

        private void m_ActiveHeaderSelectionComboBox_DropDownClosed(object sender, EventArgs e)
        {
            if ((sender is WpfSimpleSkinnedCombo) && (m_SelectedHeaderCellState != null))
            {
                ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere
            }
        }


        /// <summary>
        /// Returns the cell under the point, checking header cells before data cells. Hidden data
        /// cells are never hit, and disabled ones only when the flag is true, as tooltips request.
        /// </summary>
        private BaseCellState HitTest(Point pt, bool bAllowHitTestOfDisabledCells = false)
        {
            BaseCellState baseCellSelected = null;
            for (int rowIndex = 0; rowIndex < m_GridState.HeaderRows.Count; rowIndex++)
            {
                HeaderRowState rowState = m_GridState.HeaderRows[rowIndex];
                for (int colIndex = 0; colIndex < rowState.HeaderCells.Count; colIndex++)
                {
                    HeaderCellState cellState = rowState.HeaderCells[colIndex];
                    if (cellState.Bounds.Contains(pt))
                    {
                        baseCellSelected = cellState;
                        // The break leaves only the inner loop, so the remaining header rows are
                        // still tested.
                        break;
                    }
                }
            }

            if (baseCellSelected == null)
            {
                for (int rowIndex = 0; rowIndex < m_GridState.DataRows.Count; rowIndex++)
                {
                    DataRowState rowState = m_GridState.DataRows[rowIndex];
                    for (int colIndex = 0; colIndex < rowState.DataCells.Count; colIndex++)
                    {
                        DataCellState cellState = rowState.DataCells[colIndex];
                        // The non-short-circuit | makes no difference here; a cell qualifies when
                        // it is enabled or when disabled cells are allowed.
                        if ((cellState.IsVisible) && (cellState.IsEnabled | bAllowHitTestOfDisabledCells))
                        {
                            if (cellState.Bounds.Contains(pt))
                            {
                                baseCellSelected = cellState;
                                break;
                            }
                        }
                    }
                }
            }

            return baseCellSelected;
        }

        /// <summary>
        /// Cycles the Select column's header checkbox: None or AtLeastOne selects every eligible
        /// row, All deselects them. Rows are eligible when unlocked or when the Select column is
        /// not lockable.
        /// </summary>
        private void ToggleHeaderSelectionCheckBoxTristate()
        {
            bool boolState = false;
            Cursor = Cursors.Wait;
            if (m_SelectedHeaderCellState.SelectionState == SelectionState.None)
            {
                boolState = true;
            }
            else if (m_SelectedHeaderCellState.SelectionState == SelectionState.All)
            {
                boolState = false;
            }
            else if (m_SelectedHeaderCellState.SelectionState == SelectionState.AtLeastOne)
            {
                boolState = true;
            }

            if (m_SelectedHeaderCellState != null)
            {
                // If visual updates were already suspended by a caller, this method leaves the
                // flag alone and skips the refresh. Otherwise it suspends updates for the loop and
                // redraws everything once at the end.
                bool bOwner = false;
                if (WpfTable.SuspendVisualUpdates)
                {
                    bOwner = true;
                }
                else
                {
                    WpfTable.SuspendVisualUpdates = true;
                }
                try
                {
                    foreach (DataRowState drs in m_GridState.DataRows)
                    {
                        // The lockable setting is read for the Select column, not for the column
                        // that was clicked.
                        bool fieldNotLockable = HeaderDefinition.GetFieldNotLockable(HeaderDefinition.GetColumnIndexFromIdentifier("Select"));
                        if ((drs.RowState == RowState.Unlocked) || fieldNotLockable)
                        {
                            drs.Selected = boolState;
                        }
                    }
                    // The header is set to All or None even if locked rows were skipped.
                    m_SelectedHeaderCellState.SelectionState = boolState ? SelectionState.All : SelectionState.None;
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }
                finally
                {
                    // Runs even when the loop throws, so updates are resumed and the wait cursor
                    // cleared after a logged failure.
                    if (!bOwner)
                    {
                        WpfTable.SuspendVisualUpdates = false;
                        UpdateAllVisuals();
                    }
                    Cursor = Cursors.Arrow;
                }
                ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere
            }
        }

        /// <summary>
        /// Same tristate cycle as the Select header, but it sets a checkbox column's cells instead
        /// of row selection, using the same suspend-and-refresh ownership rule.
        /// </summary>
        private void ToggleHeaderCheckBoxTristate(string columnIdentifier)
        {
            bool boolState = false;
            Cursor = Cursors.Wait;

            if (m_SelectedHeaderCellState.SelectionState == SelectionState.None)
            {
                boolState = true;
            }
            else if (m_SelectedHeaderCellState.SelectionState == SelectionState.All)
            {
                boolState = false;
            }
            else if (m_SelectedHeaderCellState.SelectionState == SelectionState.AtLeastOne)
            {
                boolState = true;
            }

            if (m_SelectedHeaderCellState != null)
            {
                bool bOwner = false;
                if (WpfTable.SuspendVisualUpdates)
                {
                    bOwner = true;
                }
                else
                {
                    WpfTable.SuspendVisualUpdates = true;
                }
                try
                {
                    foreach (DataRowState drs in m_GridState.DataRows)
                    {
                        bool fieldNotLockable = HeaderDefinition.GetFieldNotLockable(HeaderDefinition.GetColumnIndexFromIdentifier(columnIdentifier));
                        if ((drs.RowState == RowState.Unlocked) || fieldNotLockable)
                        {
                            // SetCheckBoxState also copies the value to selected rows and raises
                            // CellStateChangedEvent, so the event fires once per eligible row.
                            DataCellState dcState = drs.GetCell(columnIdentifier);
                            SetCheckBoxState(dcState, boolState);
                        }
                    }
                    m_SelectedHeaderCellState.SelectionState = boolState ? SelectionState.All : SelectionState.None;
                }
                catch (Exception exception)
                {
                    WindowsEvent.Log(exception);
                }
                finally
                {
                    if (!bOwner)
                    {
                        WpfTable.SuspendVisualUpdates = false;
                        UpdateAllVisuals();
                    }
                    Cursor = Cursors.Arrow;
                }
                ForceChangeFocus(); // Act as though a mouse button was clicked elsewhere
            }
        }

        /// <summary>
        /// Every click goes through here. It first dismisses any open editor, then hit-tests and
        /// acts on the clicked header or data cell. Exceptions are logged, and all editor
        /// references are cleared.
        /// </summary>
        private void TableVisualHost_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // A click that closes an editor does nothing else. With a text box open, clicking
                // another cell commits the text, and a second click is needed to edit the new
                // cell.
                if (ForceChangeFocus())
                {
                    return;
                }

                Point pt = e.GetPosition((UIElement)sender);
                BaseCellState baseCellSelected = HitTest(pt);

                if (baseCellSelected != null)
                {
                    var rect = baseCellSelected.Bounds;

                    // The as-cast sorts clicks into header cells, which go to the first branch,
                    // and data cells, which go to the second.
                    m_SelectedHeaderCellState = baseCellSelected as HeaderCellState;
                    if (m_SelectedHeaderCellState != null)
                    {
                        if (m_SelectedHeaderCellState.UIControlType == UIControlType.CheckBoxTristate)    // This is for the header checkboxes
                        {
                            string columnIdentifier = m_SelectedHeaderCellState.GetColumnIdentifier();
                            // Select is the reserved identifier for the row-selection column; its
                            // header toggles row selection rather than cell checkboxes.
                            if (columnIdentifier == "Select")
                            {
                                ToggleHeaderSelectionCheckBoxTristate();
                            }
                            else
                            {
                                ToggleHeaderCheckBoxTristate(columnIdentifier);
                            }
                        }
                        else if (m_SelectedHeaderCellState.UIControlType == UIControlType.CheckBoxCombo)    
                        {
                            if (m_Canvas != null)
                            {
                                // The selection combo is 18 pixels wide and sits against the
                                // header cell's right edge. For example, a cell whose Right is 120
                                // puts the combo's left edge at 102.
                                m_ActiveHeaderSelectionComboBox = new WpfSimpleSkinnedCombo();
                                m_ActiveHeaderSelectionComboBox.Height = rect.Height - 1;
                                m_ActiveHeaderSelectionComboBox.Width = 18;
                                m_ActiveHeaderSelectionComboBox.Name = "ActiveHeaderSelectionCombo";
                                m_ActiveHeaderSelectionComboBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                m_ActiveHeaderSelectionComboBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                m_ActiveHeaderSelectionComboBox.Margin = new Thickness(rect.Right - 18, rect.Top + 1, rect.Right - 1, rect.Bottom - 1);
                                // The drop-down is flagged open before the combo is added, so it
                                // shows its list as soon as it appears.
                                m_ActiveHeaderSelectionComboBox.IsDropDownOpen = true;
                                m_ActiveHeaderSelectionComboBox.SetValue(Panel.ZIndexProperty, 100);
                                m_ActiveHeaderSelectionComboBox.Add("None");
                                m_ActiveHeaderSelectionComboBox.Add("All");
                                m_ActiveHeaderSelectionComboBox.AddSeparator();
                                List<string> customSelectionList = FireSelectorComboBoxEnumeratorEvent();
                                if (customSelectionList.Count > 0)
                                {
                                    m_ActiveHeaderSelectionComboBox.AddRange(customSelectionList.ToArray());
                                }
                                // Starting with no selection means choosing any entry, including
                                // the one shown before, raises SelectionChanged.
                                m_ActiveHeaderSelectionComboBox.SelectedIndex = -1;

                                m_ActiveHeaderSelectionComboBox.SelectionChangedEvent += new SelectionChangedEventHandler(m_ActiveHeaderSelectionComboBox_SelectionChanged);
                                m_ActiveHeaderSelectionComboBox.DropDownClosedEvent += new EventHandler(m_ActiveHeaderSelectionComboBox_DropDownClosed);
                                m_Canvas.Children.Add(m_ActiveHeaderSelectionComboBox);
                                m_ActiveHeaderSelectionComboBox.Focus();
                            }
                        }
                        else if (m_SelectedHeaderCellState.IsSortable())  // This is for the table column sorting
                        {
                            // The first click on an unsorted column makes it the only sorted
                            // column, ascending; each later click reverses the direction.
                            if (m_SelectedHeaderCellState.SortType == SortType.Unsorted)
                            {
                                m_GridState.ClearSortCriteria();
                                m_SelectedHeaderCellState.SortType = SortType.Primary;
                                m_SelectedHeaderCellState.SortDirection = SortDirection.Ascending;
                            }
                            else if (m_SelectedHeaderCellState.SortType == SortType.Primary)
                            {
                                m_SelectedHeaderCellState.SortDirection = (m_SelectedHeaderCellState.SortDirection == SortDirection.Ascending) ? SortDirection.Descending : SortDirection.Ascending;
                            }
                            Sort(m_SelectedHeaderCellState.ColumnIndex, m_SelectedHeaderCellState.SortDirection);
                            // Cleared after sorting, so a later SortOnField toggles from the
                            // column's own direction.
                            m_SelectedHeaderCellState = null;
                        }
                    }
                    else
                    {
                        m_SelectedDataCellState = baseCellSelected as DataCellState;
                        bool bReadOnly = false;

                        // Determine if there's a linked column which, if set to false, will force read-only status on this cell
                        int linkedColumn = HeaderDefinition.GetLinkedColumn(m_SelectedDataCellState.ColumnIndex);
                        if (linkedColumn != -1)
                        {
                            DataCellState cellState = m_SelectedDataCellState.DataRowState.DataCells[linkedColumn];
                            if (cellState.UIControlType == UIControlType.CheckBox)
                            {
                                bReadOnly = !cellState.GetChecked();
                            }
                        }

                        long rowId = m_SelectedDataCellState.DataRowState.ID;
                        int columnIndex = m_SelectedDataCellState.ColumnIndex;
                        string columnIdentifier = m_SelectedDataCellState.HeaderDefinition.GetColumnIdentifierFromIndex(columnIndex);

                        // Determine if the whole table is in read-only mode anyway
                        if (HeaderDefinition.GetIsStateDependentReadOnly(m_SelectedDataCellState.ColumnIndex))
                        {
                            bReadOnly = bReadOnly || FireIsStateDependentReadOnlyEvent(columnIdentifier, m_SelectedDataCellState.DataRowState.ID);
                        }

                        // Determine if the whole table is in read-only mode anyway
                        bReadOnly = bReadOnly || FireIsUILockedEvent(columnIdentifier, m_SelectedDataCellState.DataRowState.ID);

                        // Determine if whole table or selected columns or rows are in read-only mode anyway (hardcoded setting in the GridDefinition.xml for that column)
                        if (HeaderDefinition.GetIsReadOnly(m_SelectedDataCellState.ColumnIndex))
                        {
                            bReadOnly = true;
                        }

                        // Determine if whole table is in read-only mode anyway, but always allow 'selection state' changes
                        if (!bReadOnly && (m_SelectedDataCellState != null))
                        {
                            // Edits need an unlocked row unless the column is marked not lockable,
                            // which lets such a column change even in locked rows.
                            bool fieldNotLockable = HeaderDefinition.GetFieldNotLockable(m_SelectedDataCellState.ColumnIndex);
                            bool bStateAllowsEdit = ((m_SelectedDataCellState.DataRowState.RowState == RowState.Unlocked) || fieldNotLockable);

                            if (m_SelectedDataCellState.UIControlType == UIControlType.ComboBox & bStateAllowsEdit)
                            {
                                if (m_Canvas != null)
                                {
                                    m_ActiveDataComboBox = new WpfSkinnedCombo();
                                    m_ActiveDataComboBox.Height = rect.Height - 1;
                                    m_ActiveDataComboBox.Width = rect.Width - 1;
                                    m_ActiveDataComboBox.Name = "ActiveCombo";
                                    m_ActiveDataComboBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                    m_ActiveDataComboBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                    m_ActiveDataComboBox.Margin = new Thickness(rect.Left + 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 1);
                                    m_ActiveDataComboBox.IsDropDownOpen = true;
                                    m_ActiveDataComboBox.SetValue(Panel.ZIndexProperty, 100);

                                    // Items come from GeneralComboBoxEnumeratorEvent for this row
                                    // and column; with no subscriber the combo opens empty.
                                    List<object> dataSelectionList = FireGeneralComboBoxEnumeratorEvent(m_WpfTable, columnIdentifier, rowId);
                                    m_ActiveDataComboBox.AddRange(dataSelectionList.ToArray());

                                    //////	Determine the current selected item (since it's already set in the parent datacell, it picks it out from the cumulative list)
                                    object obj = m_SelectedDataCellState.GetData();
                                    int selectedIndex = -1;
                                    if (obj != null)
                                    {
                                        selectedIndex = dataSelectionList.FindIndex(delegate(object item)
                                        { return item != null ? (item.ToString() == m_SelectedDataCellState.GetData().ToString()) : false; });
                                    }
                                    m_ActiveDataComboBox.SelectedIndex = selectedIndex;

                                    // Handlers are attached after the initial SelectedIndex is
                                    // set, so preselecting the current value does not count as a
                                    // user choice.
                                    m_ActiveDataComboBox.SelectionChangedEvent += new SelectionChangedEventHandler(m_ActiveDataComboBox_SelectionChanged);
                                    m_ActiveDataComboBox.DropDownClosedEvent += new EventHandler(m_ActiveDataComboBox_DropDownClosed);
                                    m_ActiveDataComboBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(m_ActiveDataComboBox_LostKeyboardFocus);
                                    m_Canvas.Children.Add(m_ActiveDataComboBox);
                                    m_ActiveDataComboBox.Focus();

                                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                                }
                            }
                            if ((m_SelectedDataCellState.UIControlType == UIControlType.Menu) && bStateAllowsEdit)
                            {
                                if (m_Canvas != null)
                                {
                                    // The menu font comes from the column definition rather than
                                    // from the table's own font.
                                    string fontFamily = m_SelectedDataCellState.HeaderDefinition.GetMenuFontFamily(columnIndex);

                                    m_ActiveDataMenu = new WpfSkinnedMenu();
                                    m_ActiveDataMenu.FontFamily = new FontFamily(fontFamily);
                                    m_ActiveDataMenu.MenuItemSelectedEvent += new WpfSkinnedMenu.MenuItemSelectedDelegate(m_ActiveDataMenu_MenuItemSelected);
                                    m_ActiveDataMenu.MenuClosedEvent += new WpfSkinnedMenu.MenuClosedDelegate(m_ActiveDataMenu_MenuClosed);
                                    m_ActiveDataMenu.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(m_ActiveDataMenu_LostKeyboardFocus);
                                    m_ActiveDataMenu.Height = rect.Height - 1;
                                    m_ActiveDataMenu.Width = rect.Width - 1;
                                    m_ActiveDataMenu.Name = "ActiveMenu";
                                    m_ActiveDataMenu.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                    m_ActiveDataMenu.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                    m_ActiveDataMenu.Margin = new Thickness(rect.Left + 1, rect.Top + 1, rect.Right - 1, rect.Bottom - 1);
                                    m_ActiveDataMenu.SetValue(Panel.ZIndexProperty, 100);

                                    m_ActiveDataMenu.RootItem = FireGeneralMenuEnumeratorEvent(m_WpfTable, columnIdentifier, rowId);
                                    if (m_ActiveDataMenu.RootItem == null)
                                    {
                                        m_ActiveDataMenu = null;
                                        return;
                                    }
                                    // The root item's header is replaced with the cell's current
                                    // text, paired with 0, so the closed menu shows the present
                                    // value.
                                    m_ActiveDataMenu.RootItem.Header = new NameIDPair(m_SelectedDataCellState.GetData().ToString(), 0);

                                    m_Canvas.Children.Add(m_ActiveDataMenu);
                                    m_ActiveDataMenu.Focus();
                                    // The menu is added and focused before it opens, so its
                                    // lost-focus handling applies from the start.
                                    m_ActiveDataMenu.OpenMenu();

                                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                                }
                            }



                            else if ((m_SelectedDataCellState.UIControlType == UIControlType.TextBox) && bStateAllowsEdit)
                            {
                                if (m_Canvas != null)
                                {
                                    // The text editor sits one pixel inside the cell and is two
                                    // pixels smaller in each dimension. It commits through
                                    // LostInnerFocus rather than on each keystroke.
                                    m_ActiveTextBox = new UACTextBox();
                                    m_ActiveTextBox.BorderColor = System.Windows.Media.Colors.LightSkyBlue;
                                    m_ActiveTextBox.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                    m_ActiveTextBox.LostInnerFocus += new RoutedEventHandler(m_ActiveDataTextBox_LostFocus);
                                    m_ActiveTextBox.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveTextBox_UnitAwareControlChangeEvent);
                                    // The maximum length and the highlight behaviour come from the
                                    // column definition.
                                    m_ActiveTextBox.MaxLength = HeaderDefinition.GetMaxTextBoxLength(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveTextBox.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveTextBox.HorizontalTextAlignment = HorizontalAlignment.Right;
                                    m_ActiveTextBox.Height = rect.Height - 2;
                                    m_ActiveTextBox.Width = rect.Width - 2;
                                    m_ActiveTextBox.Name = "ActiveTextbox";
                                    m_ActiveTextBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                    m_ActiveTextBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                    m_ActiveTextBox.Margin = new Thickness(rect.Left + 1, rect.Top + 1, rect.Right - 2, rect.Bottom - 2);
                                    m_ActiveTextBox.SetValue(Panel.ZIndexProperty, 100);
                                    // With highlighting on, the editor starts in the user-modified
                                    // colours, matching how the cell will look once the change is
                                    // committed.
                                    if (m_ActiveTextBox.HighlightOnUserModify)
                                    {
                                        m_ActiveTextBox.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                        m_ActiveTextBox.BackColor = UACTextBox.HighlightBackBrush.Color;
                                    }
                                    // The editor is seeded with the cell data's own text, or empty
                                    // when the cell has no data object.
                                    string inboundTextEntry = "";
                                    if ((m_SelectedDataCellState != null) && (m_SelectedDataCellState.DataCellData != null))
                                    {
                                        inboundTextEntry = m_SelectedDataCellState.DataCellData.ToString();
                                    }
                                    m_ActiveTextBox.Text = inboundTextEntry;
                                    m_Canvas.Children.Add(m_ActiveTextBox);
                                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                                }
                            }
                            else if ((m_SelectedDataCellState.UIControlType == UIControlType.NumericBox) && bStateAllowsEdit)
                            {
                                if (m_Canvas != null)
                                {
                                    // The numeric editor takes its decimal places, limits and unit
                                    // settings from the column definition each time it opens.
                                    m_ActiveNumericBox = new UACNumericBox();
                                    m_ActiveNumericBox.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                    m_ActiveNumericBox.BorderColor = System.Windows.Media.Colors.LightSkyBlue;
                                    m_ActiveNumericBox.FontSize = 16;
                                    m_ActiveNumericBox.FontFamily = new FontFamily("Verdana");
                                    m_ActiveNumericBox.LostInnerFocus += new RoutedEventHandler(m_ActiveDataNumericBox_LostFocus);
                                    m_ActiveNumericBox.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveNumericBox_UnitAwareControlChangeEvent);
                                    m_ActiveNumericBox.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveNumericBox.DecimalPlaces = HeaderDefinition.GetNumericBoxDecimalPlaces(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveNumericBox.MinValue = HeaderDefinition.GetNumericBoxMinValue(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveNumericBox.MaxValue = HeaderDefinition.GetNumericBoxMaxValue(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveNumericBox.UnitType = HeaderDefinition.GetUnitType(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveNumericBox.UnitValue = HeaderDefinition.GetUnitValue(m_SelectedDataCellState.ColumnIndex);
                                    m_ActiveNumericBox.Height = rect.Height - 2;
                                    m_ActiveNumericBox.Width = rect.Width - 2;
                                    m_ActiveNumericBox.Name = "ActiveNumericBox";
                                    m_ActiveNumericBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                    m_ActiveNumericBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                    m_ActiveNumericBox.Margin = new Thickness(rect.Left + 1, rect.Top + 1, rect.Right - 2, rect.Bottom - 2);
                                    m_ActiveNumericBox.SetValue(Panel.ZIndexProperty, 100);
                                    if (m_ActiveNumericBox.HighlightOnUserModify)
                                    {
                                        m_ActiveNumericBox.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                        m_ActiveNumericBox.BackColor = UACTextBox.HighlightBackBrush.Color;
                                    }
                                    string inboundTextEntry = "";
                                    if ((m_SelectedDataCellState != null) && (m_SelectedDataCellState.DataCellData != null))
                                    {
                                        inboundTextEntry = m_SelectedDataCellState.DataCellData.ToString();
                                    }

                                    // Empty text gives NaN; anything else must parse under the
                                    // invariant culture, so "12.5" gives 12.5. A string that does
                                    // not parse throws FormatException, which the outer catch
                                    // logs.
                                    double val = Double.NaN;
                                    if (inboundTextEntry != "")
                                    {
                                        val = double.Parse(inboundTextEntry, System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    m_ActiveNumericBox.Value = val;
                                    m_Canvas.Children.Add(m_ActiveNumericBox);
                                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                                }
                            }
                            else if (((m_SelectedDataCellState.UIControlType == UIControlType.DegreesMinutesSecondsEast) || (m_SelectedDataCellState.UIControlType == UIControlType.DegreesMinutesSecondsNorth)) && bStateAllowsEdit)
                            {
                                if (m_Canvas != null)
                                {
                                    LatLongDirection direction = (m_SelectedDataCellState.UIControlType == UIControlType.DegreesMinutesSecondsNorth) ? LatLongDirection.NorthSouth : LatLongDirection.EastWest;
                                    // The editor type follows the current position display format:
                                    // metres and degrees-minutes-seconds both use the
                                    // degrees-minutes-seconds control, and the other formats have
                                    // their own controls.
                                    if ((DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.Metres) || (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.DegreesMinutesSeconds))
                                    {
                                        UACDegreesMinutesSeconds uacDegreesMinutesSeconds = new UACDegreesMinutesSeconds();
                                        uacDegreesMinutesSeconds.Direction = direction;
                                        uacDegreesMinutesSeconds.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                        uacDegreesMinutesSeconds.FontSize = 18;
                                        uacDegreesMinutesSeconds.FontFamily = new FontFamily("Consolas");
                                        uacDegreesMinutesSeconds.LostInnerFocus += new RoutedEventHandler(m_ActiveDataDegreesMinutesSecondsBox_LostFocus);
                                        uacDegreesMinutesSeconds.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveDegreesMinutesSecondsBox_UnitAwareControlChangeEvent);
                                        uacDegreesMinutesSeconds.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                        uacDegreesMinutesSeconds.Name = "ActiveDegreesMinutesSecondBox";
                                        uacDegreesMinutesSeconds.VerticalAlignment = VerticalAlignment.Top;
                                        uacDegreesMinutesSeconds.HorizontalAlignment = HorizontalAlignment.Right;
                                        // The control is right-aligned in the cell; its left
                                        // margin is the cell's right edge minus one minus the
                                        // control's own width.
                                        uacDegreesMinutesSeconds.Margin = new Thickness(rect.Right - 1 - uacDegreesMinutesSeconds.Width, rect.Top + 1, rect.Right - 1, rect.Bottom - 2);
                                        uacDegreesMinutesSeconds.SetValue(Panel.ZIndexProperty, 100);
                                        if (uacDegreesMinutesSeconds.HighlightOnUserModify)
                                        {
                                            uacDegreesMinutesSeconds.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                            uacDegreesMinutesSeconds.BackColor = UACTextBox.HighlightBackBrush.Color;
                                        }
                                        // The cell data is unboxed as a double; data of any other
                                        // type throws InvalidCastException, which the outer catch
                                        // logs.
                                        uacDegreesMinutesSeconds.DecimalDegrees = (double)m_SelectedDataCellState.DataCellData.Data;
                                        m_Canvas.Children.Add(uacDegreesMinutesSeconds);
                                        // Recorded only after the control is on the canvas, so
                                        // ForceChangeFocus and PreviewKeyDown can find and commit
                                        // it.
                                        m_ActiveDegreesMinutesSecondBox = uacDegreesMinutesSeconds;
                                    }
                                    else if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.DegreesMinutes)
                                    {
                                        UACDegreesMinutes uacDegreesMinutes = new UACDegreesMinutes();
                                        uacDegreesMinutes.Direction = direction;
                                        uacDegreesMinutes.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                        uacDegreesMinutes.FontSize = 18;
                                        uacDegreesMinutes.FontFamily = new FontFamily("Consolas");
                                        uacDegreesMinutes.LostInnerFocus += new RoutedEventHandler(m_ActiveDataDegreesMinutesSecondsBox_LostFocus);
                                        uacDegreesMinutes.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveDegreesMinutesSecondsBox_UnitAwareControlChangeEvent);
                                        uacDegreesMinutes.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                        uacDegreesMinutes.Name = "ActiveDegreesMinutesBox";
                                        uacDegreesMinutes.VerticalAlignment = VerticalAlignment.Top;
                                        uacDegreesMinutes.HorizontalAlignment = HorizontalAlignment.Right;
                                        uacDegreesMinutes.Margin = new Thickness(rect.Right - 1 - uacDegreesMinutes.Width, rect.Top + 1, rect.Right - 1, rect.Bottom - 2);
                                        uacDegreesMinutes.SetValue(Panel.ZIndexProperty, 100);
                                        if (uacDegreesMinutes.HighlightOnUserModify)
                                        {
                                            uacDegreesMinutes.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                            uacDegreesMinutes.BackColor = UACTextBox.HighlightBackBrush.Color;
                                        }
                                        uacDegreesMinutes.DecimalDegrees = (double)m_SelectedDataCellState.DataCellData.Data;
                                        m_Canvas.Children.Add(uacDegreesMinutes);
                                        m_ActiveDegreesMinutesSecondBox = uacDegreesMinutes;
                                    }
                                    else if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.DecimalDegrees)
                                    {
                                        UACDegrees uacDegrees = new UACDegrees();
                                        uacDegrees.Direction = direction;
                                        uacDegrees.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                        uacDegrees.FontSize = 18;
                                        uacDegrees.FontFamily = new FontFamily("Consolas");
                                        uacDegrees.LostInnerFocus += new RoutedEventHandler(m_ActiveDataDegreesMinutesSecondsBox_LostFocus);
                                        uacDegrees.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveDegreesMinutesSecondsBox_UnitAwareControlChangeEvent);
                                        uacDegrees.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                        uacDegrees.Name = "ActiveDegreesBox";
                                        uacDegrees.VerticalAlignment = VerticalAlignment.Top;
                                        uacDegrees.HorizontalAlignment = HorizontalAlignment.Right;
                                        uacDegrees.Margin = new Thickness(rect.Right - 1 - uacDegrees.Width, rect.Top + 1, rect.Right - 1, rect.Bottom - 2);
                                        uacDegrees.SetValue(Panel.ZIndexProperty, 100);
                                        if (uacDegrees.HighlightOnUserModify)
                                        {
                                            uacDegrees.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                            uacDegrees.BackColor = UACTextBox.HighlightBackBrush.Color;
                                        }
                                        uacDegrees.DecimalDegrees = (double)m_SelectedDataCellState.DataCellData.Data;
                                        m_Canvas.Children.Add(uacDegrees);
                                        m_ActiveDegreesMinutesSecondBox = uacDegrees;
                                    }

                                    // Redraws the row for any display format, including one
                                    // matched by no branch, in which case no editor opens.
                                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                                }
                            }
                            else if (((m_SelectedDataCellState.UIControlType == UIControlType.CurrentPositionDisplayFormat_East) || (m_SelectedDataCellState.UIControlType == UIControlType.CurrentPositionDisplayFormat_North)) && bStateAllowsEdit)
                            {
                                if (m_Canvas != null)
                                {
                                    LatLongDirection direction = (m_SelectedDataCellState.UIControlType == UIControlType.CurrentPositionDisplayFormat_North) ? LatLongDirection.NorthSouth : LatLongDirection.EastWest;
                                    // In metres mode the position cell is edited as a plain number
                                    // with the column's numeric settings, the same way as a
                                    // NumericBox cell.
                                    if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.Metres)
                                    {
                                        m_ActiveNumericBox = new UACNumericBox();
                                        m_ActiveNumericBox.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                        m_ActiveNumericBox.BorderColor = System.Windows.Media.Colors.LightSkyBlue;
                                        m_ActiveNumericBox.FontSize = 16;
                                        m_ActiveNumericBox.FontFamily = new FontFamily("Verdana");
                                        m_ActiveNumericBox.LostInnerFocus += new RoutedEventHandler(m_ActiveDataNumericBox_LostFocus);
                                        m_ActiveNumericBox.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveNumericBox_UnitAwareControlChangeEvent);
                                        m_ActiveNumericBox.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                        m_ActiveNumericBox.DecimalPlaces = HeaderDefinition.GetNumericBoxDecimalPlaces(m_SelectedDataCellState.ColumnIndex);
                                        m_ActiveNumericBox.MinValue = HeaderDefinition.GetNumericBoxMinValue(m_SelectedDataCellState.ColumnIndex);
                                        m_ActiveNumericBox.MaxValue = HeaderDefinition.GetNumericBoxMaxValue(m_SelectedDataCellState.ColumnIndex);
                                        m_ActiveNumericBox.UnitType = HeaderDefinition.GetUnitType(m_SelectedDataCellState.ColumnIndex);
                                        m_ActiveNumericBox.UnitValue = HeaderDefinition.GetUnitValue(m_SelectedDataCellState.ColumnIndex);
                                        m_ActiveNumericBox.Height = rect.Height - 2;
                                        m_ActiveNumericBox.Width = rect.Width - 2;
                                        m_ActiveNumericBox.Name = "ActiveNumericBox";
                                        m_ActiveNumericBox.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                        m_ActiveNumericBox.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                                        m_ActiveNumericBox.Margin = new Thickness(rect.Left + 1, rect.Top + 1, rect.Right - 2, rect.Bottom - 2);
                                        m_ActiveNumericBox.SetValue(Panel.ZIndexProperty, 100);
                                        if (m_ActiveNumericBox.HighlightOnUserModify)
                                        {
                                            m_ActiveNumericBox.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                            m_ActiveNumericBox.BackColor = UACTextBox.HighlightBackBrush.Color;
                                        }
                                        string inboundTextEntry = "";
                                        if ((m_SelectedDataCellState != null) && (m_SelectedDataCellState.DataCellData != null))
                                        {
                                            inboundTextEntry = m_SelectedDataCellState.DataCellData.ToString();
                                        }

                                        double val = Double.NaN;
                                        if (inboundTextEntry != "")
                                        {
                                            val = double.Parse(inboundTextEntry, System.Globalization.CultureInfo.InvariantCulture);
                                        }
                                        m_ActiveNumericBox.Value = val;
                                        m_Canvas.Children.Add(m_ActiveNumericBox);
                                        m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                                    }
                                    else if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.DegreesMinutesSeconds)
                                    {
                                        UACDegreesMinutesSeconds uacDegreesMinutesSeconds = new UACDegreesMinutesSeconds();
                                        uacDegreesMinutesSeconds.Direction = direction;
                                        uacDegreesMinutesSeconds.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                        uacDegreesMinutesSeconds.FontSize = 18;
                                        uacDegreesMinutesSeconds.FontFamily = new FontFamily("Consolas");
                                        uacDegreesMinutesSeconds.LostInnerFocus += new RoutedEventHandler(m_ActiveDataDegreesMinutesSecondsBox_LostFocus);
                                        uacDegreesMinutesSeconds.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveDegreesMinutesSecondsBox_UnitAwareControlChangeEvent);
                                        uacDegreesMinutesSeconds.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                        uacDegreesMinutesSeconds.Name = "ActiveDegreesMinutesSecondBox";
                                        uacDegreesMinutesSeconds.VerticalAlignment = VerticalAlignment.Top;
                                        uacDegreesMinutesSeconds.HorizontalAlignment = HorizontalAlignment.Right;
                                        uacDegreesMinutesSeconds.Margin = new Thickness(rect.Right - 1 - uacDegreesMinutesSeconds.Width, rect.Top + 1, rect.Right - 1, rect.Bottom - 2);
                                        uacDegreesMinutesSeconds.SetValue(Panel.ZIndexProperty, 100);
                                        if (uacDegreesMinutesSeconds.HighlightOnUserModify)
                                        {
                                            uacDegreesMinutesSeconds.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                            uacDegreesMinutesSeconds.BackColor = UACTextBox.HighlightBackBrush.Color;
                                        }
                                        uacDegreesMinutesSeconds.DecimalDegrees = (double)m_SelectedDataCellState.DataCellData.Data;
                                        m_Canvas.Children.Add(uacDegreesMinutesSeconds);
                                        m_ActiveDegreesMinutesSecondBox = uacDegreesMinutesSeconds;
                                    }
                                    else if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.DegreesMinutes)
                                    {
                                        UACDegreesMinutes uacDegreesMinutes = new UACDegreesMinutes();
                                        uacDegreesMinutes.Direction = direction;
                                        uacDegreesMinutes.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                        uacDegreesMinutes.FontSize = 18;
                                        uacDegreesMinutes.FontFamily = new FontFamily("Consolas");
                                        uacDegreesMinutes.LostInnerFocus += new RoutedEventHandler(m_ActiveDataDegreesMinutesSecondsBox_LostFocus);
                                        uacDegreesMinutes.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveDegreesMinutesSecondsBox_UnitAwareControlChangeEvent);
                                        uacDegreesMinutes.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                        uacDegreesMinutes.Name = "ActiveDegreesMinutesBox";
                                        uacDegreesMinutes.VerticalAlignment = VerticalAlignment.Top;
                                        uacDegreesMinutes.HorizontalAlignment = HorizontalAlignment.Right;
                                        uacDegreesMinutes.Margin = new Thickness(rect.Right - 1 - uacDegreesMinutes.Width, rect.Top + 1, rect.Right - 1, rect.Bottom - 2);
                                        uacDegreesMinutes.SetValue(Panel.ZIndexProperty, 100);
                                        if (uacDegreesMinutes.HighlightOnUserModify)
                                        {
                                            uacDegreesMinutes.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                            uacDegreesMinutes.BackColor = UACTextBox.HighlightBackBrush.Color;
                                        }
                                        uacDegreesMinutes.DecimalDegrees = (double)m_SelectedDataCellState.DataCellData.Data;
                                        m_Canvas.Children.Add(uacDegreesMinutes);
                                        m_ActiveDegreesMinutesSecondBox = uacDegreesMinutes;
                                    }
                                    else if (DisplayUnits.CurrentWorldFramePositionDisplayFormat == WorldFramePositionDisplayFormat.DecimalDegrees)
                                    {
                                        UACDegrees uacDegrees = new UACDegrees();
                                        uacDegrees.Direction = direction;
                                        uacDegrees.OnlyFireUACChangeEventOnValidateOrUndo = OnlyFireUACChangeEventOnValidateOrUndo;
                                        uacDegrees.FontSize = 18;
                                        uacDegrees.FontFamily = new FontFamily("Consolas");
                                        uacDegrees.LostInnerFocus += new RoutedEventHandler(m_ActiveDataDegreesMinutesSecondsBox_LostFocus);
                                        uacDegrees.UnitAwareControlChangeEvent += new WpfUnitAwareControlChangeDelegate(m_ActiveDegreesMinutesSecondsBox_UnitAwareControlChangeEvent);
                                        uacDegrees.HighlightOnUserModify = HeaderDefinition.GetShowUserModifiedState(m_SelectedDataCellState.ColumnIndex);
                                        uacDegrees.Name = "ActiveDegreesBox";
                                        uacDegrees.VerticalAlignment = VerticalAlignment.Top;
                                        uacDegrees.HorizontalAlignment = HorizontalAlignment.Right;
                                        uacDegrees.Margin = new Thickness(rect.Right - 1 - uacDegrees.Width, rect.Top + 1, rect.Right - 1, rect.Bottom - 2);
                                        uacDegrees.SetValue(Panel.ZIndexProperty, 100);
                                        if (uacDegrees.HighlightOnUserModify)
                                        {
                                            uacDegrees.ForeColor = UACTextBox.HighlightForeBrush.Color;
                                            uacDegrees.BackColor = UACTextBox.HighlightBackBrush.Color;
                                        }
                                        uacDegrees.DecimalDegrees = (double)m_SelectedDataCellState.DataCellData.Data;
                                        m_Canvas.Children.Add(uacDegrees);
                                        m_ActiveDegreesMinutesSecondBox = uacDegrees;
                                    }

                                    m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                                }
                            }
                            else if ((m_SelectedDataCellState.UIControlType == UIControlType.CheckBox) && bStateAllowsEdit)
                            {
                                // A click on the Select column's checkbox toggles the row's
                                // selection instead of a stored checkbox value.
                                if (columnIdentifier == "Select")
                                {
                                    m_SelectedDataCellState.DataRowState.Selected = !m_SelectedDataCellState.DataRowState.Selected;
                                }
                                else
                                {
                                    // Other checkboxes flip their own value, copy it to eligible
                                    // selected rows, and then refresh that column's header
                                    // tristate.
                                    bool boolOriginalState = m_SelectedDataCellState.GetChecked();
                                    SetCheckBoxState(m_SelectedDataCellState, !boolOriginalState);
                                    UpdateHeaderCheckBoxState(columnIdentifier);
                                }
                                m_SelectedDataCellState.DataRowState.UpdateWholeRow();
                            }
                            else if ((m_SelectedDataCellState.UIControlType == UIControlType.ImageButton) && bStateAllowsEdit)
                            {
                                // Capturing the mouse makes the button-up arrive here even if the
                                // pointer has moved off the element, so the press can be completed
                                // or cancelled.
                                CaptureMouse();
                                m_SelectedDataCellState.SetPressed(true);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Clears every editor reference so the next click starts with no editor recorded.
                WindowsEvent.Log(exception);

                m_SelectedDataCellState = null;
                m_SelectedHeaderCellState = null;
                m_ActiveDataComboBox = null;
                m_ActiveDataMenu = null;
                m_ActiveHeaderSelectionComboBox = null;
                m_ActiveNumericBox = null;
                m_ActiveTextBox = null;
                m_ActiveDegreesMinutesSecondBox = null;
            }
        }

        /// <summary>
        /// Completes an image-button press: it draws the button released, releases the capture,
        /// raises ButtonPressedEvent and clears the pressed cell.
        /// </summary>
        private void TableVisualHost_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (m_SelectedDataCellState != null)
            {
                if (m_SelectedDataCellState.UIControlType == UIControlType.ImageButton)
                {
                    m_SelectedDataCellState.DataCellData.Pressed = false;
                    m_SelectedDataCellState.Update();
                    ReleaseMouseCapture();
                    if (ButtonPressedEvent != null)
                    {
                        ButtonPressedEvent(m_SelectedDataCellState);
                    }
                    m_SelectedDataCellState = null;
                }
            }
        }

        /// <summary>
        /// Closes any tooltip and cancels a pending image-button press without raising
        /// ButtonPressedEvent. MouseMove also calls it, with null arguments, when the pointer is
        /// over no cell.
        /// </summary>
        private void TableVisualHost_MouseLeave(object sender, MouseEventArgs e)
        {
            m_Tooltip.IsOpen = false;
            m_ToolTippedCell = null;
            if (m_SelectedDataCellState != null)
            {
                if (m_SelectedDataCellState.UIControlType == UIControlType.ImageButton)
                {
                    m_SelectedDataCellState.DataCellData.Pressed = false;
                    m_SelectedDataCellState.Update();
                    ReleaseMouseCapture();
                    m_SelectedDataCellState = null;
                }
            }
        }

        private void TableVisualHost_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Recomputes one checkbox column's header tristate from its cells after a single cell
        /// changed.
        /// </summary>
        public void UpdateHeaderCheckBoxState(string columnIdentifier)
        {
            int columnIndex = m_HeaderDefinition.GetColumnIndexFromIdentifier(columnIdentifier);
            m_GridState.UpdateHeaderCheckBoxState(columnIndex);
        }

        /// <summary>
        /// Hidden or disabled cells are left unchanged and raise no event. Otherwise the value is
        /// copied to eligible selected rows and CellStateChangedEvent fires with the changed cells,
        /// primary first.
        /// </summary>
        public void SetCheckBoxState(DataCellState dataCellState, bool newCheckState)
        {
            if (dataCellState.IsVisible && dataCellState.IsEnabled)
            {
                if (dataCellState.HeaderDefinition.GetShowUserModifiedState(dataCellState.ColumnIndex))
                {
                    dataCellState.SetChecked(newCheckState, ModificationState.UserModified);    
                }
                else
                {
                    dataCellState.SetChecked(newCheckState, ModificationState.Normal);    
                }

                List<DataCellState> dataCellStateList = UpdateAllSelectedRowsWithDataChange(dataCellState, newCheckState);
                if (CellStateChangedEvent != null)
                {
                    CellStateChangedEvent(dataCellStateList); 
                }

            }
        }

        /// <summary>
        /// The cell whose tooltip is currently shown, or null. MouseMove compares against it so a
        /// tooltip is reopened only when the pointer reaches a different cell.
        /// </summary>
        private BaseCellState m_ToolTippedCell = null;

        /// <summary>
        /// Shows a cell's tooltip at the cell's bottom-right corner when the pointer enters it. For
        /// example, a cell spanning (100,20)-(180,40) puts the tooltip at offset (180,40). Moving
        /// within the same cell does nothing, so the tooltip does not flicker.
        /// </summary>
        private void TableVisualHost_MouseMove(object sender, MouseEventArgs e)
        {
            // Disabled cells are included so their tooltips still appear even though clicks ignore
            // them.
            BaseCellState baseCellSelected = HitTest(e.GetPosition(sender as UIElement), true);
            if (baseCellSelected is HeaderCellState)
            {
                HeaderCellState headerCellState = baseCellSelected as HeaderCellState;
                string toolTip = headerCellState.HeaderDefinition.GetHeaderToolTip(headerCellState.RowIndex, headerCellState.ColumnIndex);
                // With no tracked cell, the tooltip opens only if it is closed. If it is already
                // open, tracking is cleared instead, so the next move reopens it for this cell.
                if (m_ToolTippedCell == null)
                {
                    if (!string.IsNullOrEmpty(toolTip))
                    {
                        if (!m_Tooltip.IsOpen)
                        {
                            m_Tooltip.IsOpen = true;
                            m_Tooltip.PlacementTarget = this;
                            m_Tooltip.Placement = PlacementMode.RelativePoint;
                            m_Tooltip.HorizontalOffset = baseCellSelected.Bounds.Right;
                            m_Tooltip.VerticalOffset = baseCellSelected.Bounds.Bottom;
                            m_Tooltip.Content = toolTip;
                            m_ToolTippedCell = headerCellState;
                        }
                        else
                        {
                            m_ToolTippedCell = null;
                        }
                    }
                }
                else
                {
                    // Reaching a different cell closes the old tooltip and opens one for the new
                    // cell; a cell with no text leaves nothing tracked.
                    if (headerCellState != m_ToolTippedCell)
                    {
                        if (m_Tooltip.IsOpen)
                        {
                            m_Tooltip.IsOpen = false;
                        }
                        if (!string.IsNullOrEmpty(toolTip))
                        {
                            m_Tooltip.IsOpen = true;
                            m_Tooltip.PlacementTarget = this;
                            m_Tooltip.Placement = PlacementMode.RelativePoint;
                            m_Tooltip.HorizontalOffset = baseCellSelected.Bounds.Right;
                            m_Tooltip.VerticalOffset = baseCellSelected.Bounds.Bottom;
                            m_Tooltip.Content = toolTip;
                            m_ToolTippedCell = headerCellState;
                        }
                        else
                        {
                            m_ToolTippedCell = null;
                        }
                    }
                }
            }
            else if (baseCellSelected is DataCellState)
            {
                DataCellState dataCellState = baseCellSelected as DataCellState;
                // Data cell tooltips come from the cell's data object, while header tooltips come
                // from the header definition by row and column.
                string toolTip = dataCellState.DataCellData.ToolTipText;
                if (m_ToolTippedCell == null)
                {
                    if (!string.IsNullOrEmpty(toolTip))
                    {
                        if (!m_Tooltip.IsOpen)
                        {
                            m_Tooltip.IsOpen = true;
                            m_Tooltip.PlacementTarget = this;
                            m_Tooltip.Placement = PlacementMode.RelativePoint;
                            m_Tooltip.HorizontalOffset = baseCellSelected.Bounds.Right;
                            m_Tooltip.VerticalOffset = baseCellSelected.Bounds.Bottom;
                            m_Tooltip.Content = toolTip;
                            m_ToolTippedCell = dataCellState;
                        }
                        else
                        {
                            m_ToolTippedCell = null;
                        }
                    }
                }
                else
                {
                    if (dataCellState != m_ToolTippedCell)
                    {
                        if (m_Tooltip.IsOpen)
                        {
                            m_Tooltip.IsOpen = false;
                        }
                        if (!string.IsNullOrEmpty(toolTip))
                        {
                            m_Tooltip.IsOpen = true;
                            m_Tooltip.PlacementTarget = this;
                            m_Tooltip.Placement = PlacementMode.RelativePoint;
                            m_Tooltip.HorizontalOffset = baseCellSelected.Bounds.Right;
                            m_Tooltip.VerticalOffset = baseCellSelected.Bounds.Bottom;
                            m_Tooltip.Content = toolTip;
                            m_ToolTippedCell = dataCellState;
                        }
                        else
                        {
                            m_ToolTippedCell = null;
                        }
                    }
                }
            }
            else
            {
                // Reuses the leave handler, which also releases a pressed image button when the
                // pointer moves off every cell.
                TableVisualHost_MouseLeave(null, null);
            }
        }
        #endregion

        #region Private Methods (Visuals)
        /// <summary>
        /// Redraws the background visual, which is always in the collection after CreateVisuals has
        /// run.
        /// </summary>
        private void UpdateBackgroundVisual()
        {
            BackgroundVisual bgVisual = null;

            foreach (Visual visual in m_VisualCollection)
            {
                if (visual is BackgroundVisual)
                {
                    bgVisual = visual as BackgroundVisual;
                    break;
                }
            }

            bgVisual.Update();
        }

        /// <summary>
        /// Redraws every header cell visual, found by type in the collection.
        /// </summary>
        private void UpdateHeaderCellVisuals()
        {
            foreach (Visual visual in m_VisualCollection)
            {
                if (visual is HeaderCellVisual)
                {
                    (visual as HeaderCellVisual).Update();
                }
            }
        }

        private void UpdateDataCellVisuals()
        {
            foreach (Visual visual in m_VisualCollection)
            {
                if (visual is DataCellVisual)
                {
                    (visual as DataCellVisual).Update();
                }
            }
        }

        /// <summary>
        /// Redraws every data cell through its cell state rather than through the visual
        /// collection, in current row order.
        /// </summary>
        public void UpdateDataCells()
        {
            for (int dataIndex = 0; dataIndex < m_GridState.DataRows.Count; dataIndex++)
            {
                DataRowState drs = m_GridState.DataRows[dataIndex];
                for (int columnIndex = 0; columnIndex < drs.DataCells.Count; columnIndex++)
                {
                    DataCellState dcs = drs.DataCells[columnIndex];
                    dcs.Update();
                }
            }
        }

        /// <summary>
        /// Redraws in collection order: background, frame (which also triggers a new measure pass),
        /// headers, then data cells. The tristate toggles call this once after suspending updates.
        /// </summary>
        public void UpdateAllVisuals()
        {
            UpdateBackgroundVisual();
            UpdateFrameVisual();
            UpdateHeaderCellVisuals();
            UpdateDataCellVisuals();
        }
        #endregion
    }
}
