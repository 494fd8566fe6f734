/*
 * Holds the model behind a table control and a canvas that reports its content size. GridState
 * builds one HeaderRowState per header row definition and, through AddDataRow, one DataRowState
 * per data row; each row holds per-column cell states whose Update calls reach an attached
 * IVisual. Selecting a row sets the checked flag of its "Select" column cell, redraws the row,
 * recomputes the header's all/some/none state and raises the row's selection event. Undo and
 * modified-cell queries walk every row and then every cell. DataCellData carries one cell's value
 * and appearance, with value equality and cloning, and ScrollableCanvas reports the size of its
 * largest child so a scroll host sees the full extent.
 */
using System;
using System.Linq;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Ixmebex.WpfControls
{
    /// <summary>
    /// This canvas extends the standard one to provide the ability to grow to cope with scroll bars.
    /// It simply measures the external constraint as being the dimensions of the largest background element it has.
    /// This has been tested in action to ensure the desired results are achieved
    /// </summary>
    public class ScrollableCanvas : System.Windows.Controls.Canvas
    {
        /// <summary>
        /// Examine the children to find out how big the canvas should be
        /// </summary>
        /// <param name="constraint"></param>
        /// <returns></returns>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size constraint)
        {
            // Children are measured with unbounded space so each reports its natural size,
            // whatever constraint the canvas itself was given.
            Size s = new Size(Double.PositiveInfinity, Double.PositiveInfinity);

            // Width and height are maxima taken independently: children of 100x20 and 50x80 give
            // 100x80, a size no single child has.
            double height = 0;
            double width = 0;
            foreach (UIElement child in this.InternalChildren)
            {
                // Null entries in InternalChildren are skipped, so they add nothing to the size.
                if (child != null)
                {
                    child.Measure(s);
                    double thisHeight = child.DesiredSize.Height;
                    double thisWidth = child.DesiredSize.Width;
                    width = width < thisWidth ? thisWidth : width;
                    height = height < thisHeight ? thisHeight : height;
                }
            }
            // The constraint is ignored here, so a surrounding ScrollViewer sees the children's
            // full extent rather than a size clipped to the viewport.
            Size desiredSize = new System.Windows.Size { Height = height,Width = width };
            return desiredSize;
        }
    }

    /// <summary>
    /// Owns the header and data rows of one grid and keeps its overall bounds in step with the row
    /// count; every row and cell state gets this object and the shared HeaderDefinition.
    /// </summary>
    public class GridState
    {
        /// <summary>
        /// Private members
        /// </summary>
        private Rect                        m_Bounds = Rect.Empty;
        /// <summary>
        /// Stored and exposed only; nothing in this class reads it.
        /// </summary>
        private GridElement                 m_GridElement;
        private HeaderDefinition            m_HeaderDefinition;
        /// <summary>
        /// The last entry is the main header row, the one that carries sort markers and checkbox
        /// aggregates.
        /// </summary>
        private List<HeaderRowState>        m_HeaderRows        = new List<HeaderRowState>();
        private List<DataRowState>          m_DataRows          = new List<DataRowState>();

        /// <summary>
        /// Public parameters
        /// </summary>
        public HeaderRowState MainHeaderRow => m_HeaderRows[m_HeaderRows.Count - 1];
        /// <summary>
        /// The live list is returned, so callers that add or remove rows through it bypass
        /// ReCalculateBounds.
        /// </summary>
        public List<HeaderRowState> HeaderRows => m_HeaderRows;
        public List<DataRowState> DataRows => m_DataRows;
        public int RowCount => m_DataRows.Count;
        public Rect Bounds => m_Bounds;
        public HeaderDefinition HeaderDefinition => m_HeaderDefinition;
        public GridElement GridElement => m_GridElement;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="headerDefinition"></param>
        /// <param name="gridElement"></param>
        public GridState(HeaderDefinition headerDefinition, GridElement gridElement)
        {
            // Both fields must be set before CreateHeader runs, because it reads HeaderDefinition
            // through the property.
            m_HeaderDefinition = headerDefinition;
            m_GridElement = gridElement;
            CreateHeader();
        }

        /// <summary>
        /// Create a header of the specified size with meaningful values present so UI can be created
        /// </summary>
        private void CreateHeader()
        {
            // Cleared first, so a second call rebuilds the header rather than adding to it.
            m_HeaderRows.Clear();

            for (int rowIndex = 0; rowIndex < HeaderDefinition.HeaderRowDefinitions.Count; rowIndex++)
            {
                HeaderRowDefinition hrd = HeaderDefinition.HeaderRowDefinitions[rowIndex];
                // A row state is built per header row definition, and one cell state per cell
                // definition carries the row and column index of its position.
                HeaderRowState hrs = new HeaderRowState(HeaderDefinition, this);

                for (int columnIndex = 0; columnIndex < hrd.HeaderCellDefinitions.Count; columnIndex++)
                {
                    HeaderCellDefinition hcd = hrd.HeaderCellDefinitions[columnIndex];
                    HeaderCellState hcs = new HeaderCellState(HeaderDefinition, hrs, rowIndex, columnIndex);

                    // Text starts as the definition's header value; the HeaderCellState setter
                    // redraws only when the text actually changes.
                    hcs.Text = hcd.HeaderValue;
                    hrs.Add(hcs);
                }

                m_HeaderRows.Add(hrs);
            }

            // Bounds must include the header rows even while there are no data rows yet.
            ReCalculateBounds();
        }

        /// <summary>
        /// Resets the sort marker of every data column in the main header row; MainHeaderRow needs
        /// at least one header row, or the index of -1 throws.
        /// </summary>
        public void ClearSortCriteria()
        {
            for (int index = 0; index < HeaderDefinition.DataColumnCount; index++)
            {
                HeaderCellState hcs = MainHeaderRow.HeaderCells[index];
                // Setting None also puts the direction back to Ascending inside the SortType
                // setter, so a later sort starts ascending.
                hcs.SortType = SortType.None;
                // Forces a redraw even when the column was already None, since the setter only
                // redraws on a change.
                hcs.Update();
            }
        }

        /// <summary>
        /// Recomputes the header's select-all checkbox from the Selected flag of every data row;
        /// DataRowState.Select calls it after each selection change.
        /// </summary>
        public void UpdateHeaderSelectionCheckBoxState()
        {
            bool atLeastOne = false;
            bool all = true;

            foreach (DataRowState drs in DataRows)
            {
                if (drs.Selected)
                {
                    atLeastOne = true;
                }
                else
                {
                    all = false;
                }
            }

            // The row count check means an empty grid reads None, not All. With 3 rows of which 2
            // are selected, all is false and atLeastOne true, giving AtLeastOne.
            if (DataRows.Count > 0 && all)
            {
                MainHeaderRow.SelectionState = SelectionState.All;
            }
            else if (atLeastOne)
            {
                MainHeaderRow.SelectionState = SelectionState.AtLeastOne;
            }
            else
            {
                MainHeaderRow.SelectionState = SelectionState.None;
            }
        }

        /// <summary>
        /// Aggregates a checkbox-type data column into its main header cell: all checked gives All,
        /// some gives AtLeastOne, none gives None.
        /// </summary>
        public void UpdateHeaderCheckBoxState(int nColumnIndex)
        {
            bool atLeastOne = false;
            bool all = true;

            string identifier = m_HeaderDefinition.GetColumnIdentifierFromIndex(nColumnIndex);
            // The selection column is left to UpdateHeaderSelectionCheckBoxState, which works from
            // the rows' Selected flags.
            if (identifier == "Select")
            {
                return;
            }
            UIControlType uict = this.HeaderDefinition.GetDataUIControlType(nColumnIndex);
            switch(uict)
            {
                case UIControlType.CheckBox:
                case UIControlType.CheckBoxTristate:
                case UIControlType.CheckBoxCombo:
                    // Each row's cell is found by column identifier, not by position.
                    foreach (DataRowState drs in DataRows)
                    {
                        if (drs.GetCell(identifier).GetChecked())
                        {
                            atLeastOne = true;
                        }
                        else
                        {
                            all = false;
                        }
                    }

                    HeaderCellState hcs = MainHeaderRow.HeaderCells[nColumnIndex];

                    // With no data rows all stays true, so the header cell reads All.
                    if (all)
                    {
                        hcs.SelectionState = SelectionState.All;
                    }
                    else if (atLeastOne)
                    {
                        hcs.SelectionState = SelectionState.AtLeastOne;
                    }
                    else
                    {
                        hcs.SelectionState = SelectionState.None;
                    }
                    break;
                // Other control types have no checked state to aggregate, so the header cell is
                // left as it is.
                default:

                    break;
            }
        }

        /// <summary>
        /// Appends a row built from one DataCellData per data column, in column order, and returns
        /// its index, which equals the row count before the call.
        /// </summary>
        public int AddDataRow(long id, List<DataCellData> dataCellList, object tag, DataRowState.DataRowStateSelectionChangedDelegate selectionChangedDelegate)
        {
            if (m_HeaderDefinition == null)
            {
                throw new NullReferenceException();
            }

            // The cell list must match the data column count exactly; a short or long list throws
            // before anything is added.
            if (dataCellList.Count != HeaderDefinition.DataColumnCount)
            {
                throw new ArgumentOutOfRangeException();
            }

            int newIndex = DataRows.Count;

            DataRowState drs = new DataRowState(id, newIndex, HeaderDefinition, this, tag);
            // The handler is attached before cells exist; RemoveDataRow needs the same delegate
            // instance to detach it.
            drs.DataRowStateSelectionChangedEvent += selectionChangedDelegate;
            for (int i = 0; i < HeaderDefinition.DataColumnCount; i++)
            {
                DataCellState dcs = new DataCellState(HeaderDefinition, drs, newIndex, i, dataCellList[i]);
                drs.Add(dcs);
            }

            DataRows.Add(drs);

            // Each added row grows the height by one RowHeight.
            ReCalculateBounds();

            return newIndex;
        }

        /// <summary>
        /// Returns the named cell of the first row with this ID, or null when no row has the ID or
        /// the row has no column with that identifier.
        /// </summary>
        public DataCellState GetCell(long id, string columnIdentifier)
        {
            DataCellState dcs = null;

            for (int i = 0; i < DataRows.Count; i++)
            {
                DataRowState drs = DataRows[i];
                if (id == drs.ID)
                {
                    dcs = drs.GetCell(columnIdentifier);
                    break;
                }
            }

            return dcs;
        }

        /// <summary>
        /// Asks every row to undo its cell changes and gathers the cells each row reports; returns
        /// false if any cell's undo failed.
        /// </summary>
        public bool UndoChanges(List<DataCellState> listOfChangedCells)
        {
            bool bSavedOk = true;

            if (listOfChangedCells == null)
            {
                // With a null argument the cells are still gathered, but into a local list the
                // caller never sees, so only the returned flag reports the result.
                listOfChangedCells = new List<DataCellState>();
            }

            for (int row = 0; row < DataRows.Count; row++)
            {
                DataRowState drs = DataRows[row];
                List<DataCellState> rowChangedCells = new List<DataCellState>();
                // The compound &= always makes the call, so every row is undone even after an
                // earlier one fails; true, false, true gives false with all three rows processed.
                bSavedOk &= drs.UndoChanges(rowChangedCells);
                listOfChangedCells.AddRange(rowChangedCells);
            }

            return bSavedOk;
        }

        /// <summary>
        /// Collects, in row order and then column order, every cell whose state is UserModified.
        /// </summary>
        public List<DataCellState> GetModifiedCells()
        {
            List<DataCellState> returnList = new List<DataCellState>();

            for (int row = 0; row < DataRows.Count; row++)
            {
                DataRowState drs = DataRows[row];
                returnList.AddRange(drs.GetModifiedCells());
            }

            return returnList;
        }

        /// <summary>
        /// Removes the first row with this ID, detaches the given handler from it and shrinks the
        /// bounds; an unknown ID changes nothing.
        /// </summary>
        public void RemoveDataRow(long id, DataRowState.DataRowStateSelectionChangedDelegate selectionChangedDelegate)
        {
            for (int i = 0; i < DataRows.Count; i++)
            {
                DataRowState drs = DataRows[i];
                if (drs.ID == id)
                {
                    drs.DataRowStateSelectionChangedEvent -= selectionChangedDelegate;
                    // Indexing stops right after the removal, so the loop never reads past the
                    // shortened list.
                    DataRows.Remove(drs);
                    ReCalculateBounds();
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the list position of the first row with this ID, or -1 when none matches.
        /// </summary>
        public int FindRow(long id)
        {
            int index = -1;

            for (int i = 0; i < DataRows.Count; i++)
            {
                if (DataRows[i].ID == id)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// The grid is as wide as the header definition and one RowHeight tall per header and data
        /// row: 2 header rows, 10 data rows and a RowHeight of 20 give a height of 240.
        /// </summary>
        public void ReCalculateBounds()
        {
            m_Bounds = new Rect(new Size(HeaderDefinition.Bounds.Width, HeaderDefinition.RowHeight * (HeaderDefinition.HeaderRowCount + DataRows.Count)));
        }
    }

    /// <summary>
    /// One header row: an ordered list of header cell states, one per column, plus access to the
    /// selection checkbox held in the "Select" column.
    /// </summary>
    public class HeaderRowState
    {
        /// <summary>
        /// Private members
        /// </summary>
        private HeaderDefinition    m_HeaderDefinition;
        private GridState           m_GridState;
        private List<HeaderCellState> m_HeaderCells = new List<HeaderCellState>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="headerDefinition"></param>
        /// <param name="gridState"></param>
        public HeaderRowState(HeaderDefinition headerDefinition, GridState gridState)
        {
            m_HeaderDefinition = headerDefinition;
            m_GridState = gridState;
        }

        /// <summary>
        /// Public parameters
        /// </summary>
        public List<HeaderCellState> HeaderCells => m_HeaderCells;

        /// <summary>
        /// Return an aggregation of tri-state of all the cells, or None, All or Some
        /// </summary>
        public SelectionState SelectionState
        {
            get
            {
                // The "Select" column index is used directly as a position in this row's cell
                // list, so the row needs a cell for every data column up to it.
                int index = m_HeaderDefinition.GetColumnIndexFromIdentifier("Select");
                if (index >= 0)
                {
                    return m_HeaderCells[index].SelectionState;
                }
                else
                {
                    // With no selection column the read is None and a write is ignored.
                    return SelectionState.None;
                }
            }
            set
            {
                int index = m_HeaderDefinition.GetColumnIndexFromIdentifier("Select");
                if (index >= 0)
                {
                    m_HeaderCells[index].SelectionState = value;
                }
            }
        }

        public void Add(HeaderCellState hcs)
        {
            m_HeaderCells.Add(hcs);
        }

        public void Update()
        {
            foreach (HeaderCellState hcs in m_HeaderCells)
            {
                hcs.Update();
            }
        }

        /// <summary>
        /// Refreshes only the cell at that position; an index outside the list does nothing.
        /// </summary>
        public void Update(int indexToUpdate)
        {
            for (int i = 0; i < m_HeaderCells.Count; i++)
            {
                if (i == indexToUpdate)
                {
                    m_HeaderCells[i].Update();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// One data row: its cells in column order, an ID and tag from the caller, a lock state and a
    /// selection stored as the checked flag of the "Select" cell.
    /// </summary>
    public class DataRowState
    {
        public delegate void DataRowStateSelectionChangedDelegate(DataRowState drs);

        /// <summary>
        /// Private members
        /// </summary>
        private int                 m_RowIndex;
        private HeaderDefinition    m_HeaderDefinition;
        private GridState           m_GridState;
        private RowState            m_RowState;
        private object              m_Tag                   = null;
        private List<DataCellState> m_DataCells             = new List<DataCellState>();
        /// <summary>
        /// The ID is the key used by GridState's lookups; they act on the first match, so duplicate
        /// IDs hide later rows.
        /// </summary>
        private long                m_ID                    = -1;

        /// <summary>
        /// Events
        /// </summary>
        public event DataRowStateSelectionChangedDelegate DataRowStateSelectionChangedEvent;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="headerDefinition"></param>
        public DataRowState(long id, int newRowIndex, HeaderDefinition headerDefinition, GridState gridState, object tag = null)
        {
            m_ID = id;
            m_RowIndex = newRowIndex;
            m_HeaderDefinition = headerDefinition;
            m_GridState = gridState;
            m_Tag = tag;
        }

        /// <summary>
        /// Public parameters
        /// </summary>
        public long ID => m_ID;
        public int RowIndex { get => m_RowIndex; set { m_RowIndex = value; } }
        public object Tag { get => m_Tag; set { m_Tag = value; } }
        public HeaderDefinition HeaderDefinition => m_HeaderDefinition;
        /// <summary>
        /// A row is selected when its "Select" column cell is checked; with no cells or no such
        /// column it reads false.
        /// </summary>
        public bool Selected
        {
            get
            {
                if (m_DataCells != null && m_DataCells.Count > 0)
                {
                    int nSelectionIndex = m_HeaderDefinition.GetColumnIndexFromIdentifier("Select");

                    return nSelectionIndex >= 0 && m_DataCells[nSelectionIndex].GetChecked();
                }
                else
                {
                    return false;
                }
            }
            set
            {
                // The public setter always raises the selection event when the value changes.
                Select(value, true);
            }
        }
        public List<DataCellState> DataCells => m_DataCells;
        /// <summary>
        /// A row with no cells always reads Unlocked and ignores writes; a real change redraws
        /// every cell of the row.
        /// </summary>
        public RowState RowState
        {
            get
            {
                if (m_DataCells != null && m_DataCells.Count > 0)
                {
                    return m_RowState;
                }
                return RowState.Unlocked;
            }
            set
            {
                if (m_DataCells != null && m_DataCells.Count > 0)
                {
                    if (m_RowState != value)
                    {
                        m_RowState = value;

                        UpdateWholeRow();
                    }
                }
            }
        }
        /// <summary>
        /// Internal function for cross-class signalling
        /// </summary>
        internal void Select(bool bSelectionState, bool bNotifySelectionChanged)
        {
            // Rows without cells or without a selection column ignore the call.
            if (m_DataCells != null && m_DataCells.Count > 0)
            {
                int nSelectionIndex = m_HeaderDefinition.GetColumnIndexFromIdentifier("Select");
                if (nSelectionIndex < 0)
                {
                    return;
                }

                DataCellState selectedCell = m_DataCells[nSelectionIndex];

                // Nothing happens when the state is unchanged, so repeating a selection neither
                // redraws nor raises the event.
                if (selectedCell.GetChecked() != bSelectionState)
                {
                    // ModificationState.Normal is passed rather than UserModified, the state that
                    // GetModifiedCells collects.
                    selectedCell.SetChecked(bSelectionState, ModificationState.Normal);

                    UpdateWholeRow();

                    // The header aggregate is recomputed after the checked flag is set, because it
                    // reads this row's Selected value.
                    m_GridState.UpdateHeaderSelectionCheckBoxState();

                    // Internal callers can pass false to change the selection without raising the
                    // event.
                    if (bNotifySelectionChanged && DataRowStateSelectionChangedEvent != null)
                    {
                        this.DataRowStateSelectionChangedEvent(this);
                    }
                }
            }
        }

        public void Add(DataCellState dcs)
        {
            m_DataCells.Add(dcs);
        }

        /// <summary>
        /// Matches each cell's ColumnIndex against the identifier through the header definition and
        /// returns the first hit, or null.
        /// </summary>
        public DataCellState GetCell(string columnIdentifier)
        {
            DataCellState foundCell = null;

            for (int i = 0; i < DataCells.Count; i++)
            {
                DataCellState cell = DataCells[i];
                string identifier = m_HeaderDefinition.GetColumnIdentifierFromIndex(cell.ColumnIndex);
                if (identifier == columnIdentifier)
                {
                    foundCell = cell;
                    break;
                }
            }

            return foundCell;
        }

        /// <summary>
        /// Calls UndoChanges on every cell; cells that return true are appended to the list, and
        /// any false makes the row result false.
        /// </summary>
        public bool UndoChanges(List<DataCellState> listOfChangedCells)
        {
            bool bSavedOk = true;

            if (listOfChangedCells == null)
            {
                // With a null argument the results go to a local list the caller does not see.
                listOfChangedCells = new List<DataCellState>();
            }

            for (int column = 0; column < DataCells.Count; column++)
            {
                DataCellState dcs = DataCells[column];
                if (dcs.UndoChanges())
                {
                    listOfChangedCells.Add(dcs);
                }
                else
                {
                    bSavedOk = false;
                }
            }

            return bSavedOk;
        }

        /// <summary>
        /// Only cells in the UserModified state are returned, in column order.
        /// </summary>
        public List<DataCellState> GetModifiedCells()
        {
            List<DataCellState> returnList = new List<DataCellState>();

            for (int column = 0; column < DataCells.Count; column++)
            {
                DataCellState dcs = DataCells[column];
                if (dcs.CurrentState == ModificationState.UserModified)
                {
                    returnList.Add(dcs);
                }
            }

            return returnList;
        }

        public int CellCount => m_DataCells == null ? 0 : m_DataCells.Count;

        public void UpdateWholeRow()
        {
            foreach (DataCellState dcs in m_DataCells)
            {
                dcs.Update();
            }
        }

        /// <summary>
        /// An index of -1 refreshes every cell; any other index refreshes just that cell, and one
        /// out of range does nothing.
        /// </summary>
        public void Update(int indexToUpdate)
        {
            for (int i = 0; i < m_DataCells.Count; i++)
            {
                if (indexToUpdate == -1)
                {
                    m_DataCells[i].Update();
                }
                else if (i == indexToUpdate)
                {
                    m_DataCells[i].Update();
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Common position and display data for header and data cells: the grid row and column, the
    /// cell's bounds, its control type and the visual that draws it.
    /// </summary>
    public class BaseCellState
    {
        public BaseCellState(HeaderDefinition hdrDefinition, int rowIndex, int columnIndex)
        {
            HeaderDefinition = hdrDefinition;
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Bounds = Rect.Empty;
            UIControlType = UIControlType.Blank;
            Visual = null;
        }

        public HeaderDefinition HeaderDefinition { get; set; } = null;
        public int RowIndex { get; set; } = 0;
        public int ColumnIndex { get; set; } = 0;
        public Rect Bounds { get; set; } = Rect.Empty;
        public UIControlType UIControlType { get; set; }
        public IVisual Visual { get; set; } = null;

        public string GetColumnIdentifier()
        {
            return HeaderDefinition.GetColumnIdentifierFromIndex(ColumnIndex);
        }

        /// <summary>
        /// State changes made before a visual is attached are only stored; the visual picks them up
        /// when it next updates.
        /// </summary>
        public void Update()
        {
            if(Visual != null)
            {
                Visual.Update();
            }
        }
    }

    /// <summary>
    /// State of one header cell: caption, sort type and direction, and the all/some/none state of
    /// its checkbox. Each setter redraws only on a real change.
    /// </summary>
    public class HeaderCellState : BaseCellState
    {
        /// <summary>
        /// Private members
        /// </summary>
        private SortDirection   m_SortDirection                 = SortDirection.Ascending;
        private string          m_Text                          = string.Empty;
        private HeaderRowState  m_HeaderRowState;
        private SortType        m_SortType                      = SortType.None;
        private SelectionState  m_SelectionState;

        /// <summary>
        /// Public parameters
        /// </summary>
        public HeaderRowState HeaderRowState => m_HeaderRowState;

        public SortType SortType
        {
            get
            {
                return m_SortType;
            }
            set
            {
                if (m_SortType != value)
                {
                    m_SortType = value;

                    // Turning sorting off resets the direction, so the next sort on this column
                    // starts Ascending.
                    if (m_SortType == SortType.None)
                    {
                        m_SortDirection = SortDirection.Ascending;
                    }

                    Update();
                }
            }
        }

        public SortDirection SortDirection
        {
            get
            {
                return m_SortDirection;
            }
            set
            {
                if (m_SortDirection != value)
                {
                    m_SortDirection = value;
                    Update();
                }
            }
        }

        public SelectionState SelectionState
        {
            get => m_SelectionState;
            set
            {
                if (m_SelectionState != value)
                {
                    m_SelectionState = value;
                    Update();
                }
            }
        }

        public string Text
        {
            get
            {
                return m_Text;
            }
            set
            {
                if (m_Text != value)
                {
                    m_Text = value;
                    Update();
                }
            }
        }

        public HeaderCellState(HeaderDefinition hdrDefinition, HeaderRowState headerRow, int rowIndex, int columnIndex)
            : base(hdrDefinition, rowIndex, columnIndex)
        {
            m_HeaderRowState = headerRow;
            // These assignments equal the field initializers, so the setters find no change and do
            // not call Update.
            SortType = SortType.None;
            SortDirection = SortDirection.Ascending;
            Text = string.Empty;
            // Position and control type come from the header definition for this row and column.
            Bounds = HeaderDefinition.GetHeaderCellBounds(rowIndex, columnIndex);
            UIControlType = HeaderDefinition.GetHeaderUIControlType(rowIndex, columnIndex);
        }

        public bool IsSortable()
        {
            return HeaderDefinition.IsSortable(RowIndex, ColumnIndex);
        }

        public bool IsSmallFont()
        {
            return HeaderDefinition.IsSmallFont(RowIndex, ColumnIndex);
        }
    }

    /// <summary>
    /// Value and appearance of one data cell: the data object, optional left and right bitmaps,
    /// animation frames, check state, swatch and text colours, tooltip and per-context background
    /// colours.
    /// </summary>
    public class DataCellData
    {
        private object m_Data;

        /// <summary>
        /// User-drawable items
        /// </summary>
        /// 
        public BitmapImage BitmapLeft { get; set; } = null;
        public BitmapImage BitmapRight { get; set; } = null;
        public BitmapImage[] Animation { get; set; } = null;
        public bool Checked { get; set; }
        public bool Pressed { get; set; }
        public Color SwatchColor { get; set; }
        public Color SpecialTextColor { get; set; }
        public bool UseSpecialTextColor { get; set; }
        public object Data { get => m_Data; set { m_Data = value; } }
        public string ToolTipText { get; set; } = null;
        /// <summary>
        /// When non-empty, ToString returns this text instead of Data's own string, but only while
        /// Data is not null.
        /// </summary>
        public string ToStringText { get; set; } = null;

        /// <summary>
        /// Keys are context names mapped to background colours; every constructor except the copy
        /// constructor creates a new empty dictionary.
        /// </summary>
        public Dictionary<string,Color> ContextSensitiveBackgroundColorMapping { get; set; }

        /// <summary>
        /// XOR of the bitmaps, the swatch colour, the data and a low bit for Checked; it uses only
        /// fields Equals also compares, so equal instances hash equally.
        /// </summary>
        public override Int32 GetHashCode()
        {
            Int32 nRet = 0;

            if (BitmapLeft != null)
            {
                nRet ^= BitmapLeft.GetHashCode();
            }
            if (BitmapRight != null)
            {
                nRet ^= BitmapRight.GetHashCode();
            }

            // Checked flips only the lowest bit: two cells alike except for Checked have hashes
            // that differ by exactly 1 in that bit.
            nRet ^= Checked ? 0x00000001 : 0;

            nRet ^= SwatchColor.GetHashCode();

            if (Data != null)
            {
                nRet ^= Data.GetHashCode();
            }

            return nRet;
        }

        /// <summary>
        /// Both null is equal, exactly one null is unequal, otherwise Equals decides; the casts to
        /// object keep these checks from calling the operator again.
        /// </summary>
        public static bool operator ==(DataCellData lhs, DataCellData rhs)
        {
            bool bEqual = false;

            if (((object)lhs == null) && ((object)rhs == null))
            {
                bEqual = true;
            }
            else if (((object)lhs != null) && ((object)rhs != null))
            {
                if (lhs.Equals(rhs))
                {
                    bEqual = true;
                }
                else
                {
                    bEqual = false;
                }
            }
            else
            {
                bEqual = false;
            }

            return bEqual;
        }

        /// <summary>
        /// Mirror of ==, with each outcome inverted.
        /// </summary>
        public static bool operator !=(DataCellData lhs, DataCellData rhs)
        {
            bool bEqual = false;

            if (((object)lhs == null) && ((object)rhs == null))
            {
                bEqual = false;
            }
            else if (((object)lhs != null) && ((object)rhs != null))
            {
                if (lhs.Equals(rhs))
                {
                    bEqual = false;
                }
                else
                {
                    bEqual = true;
                }
            }
            else
            {
                bEqual = true;
            }

            return bEqual;
        }

        /// <summary>
        /// A null Data gives an empty string even when ToStringText is set; Data 42 with
        /// ToStringText "n/a" gives "n/a", and with no ToStringText gives "42".
        /// </summary>
        public override string ToString()
        {
            if (Data != null)
            {
                if(!string.IsNullOrEmpty(ToStringText))
                {
                    return ToStringText;
                }
                return Data.ToString();
            }

            return "";
        }

        /// <summary>
        /// Compares field by field and returns false on the first difference; ToolTipText,
        /// ToStringText and Pressed are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((object)this == obj)
            {
                return true;
            }
            
            DataCellData rhs = obj as DataCellData;
            if (rhs == null)
            {
                return false;
            }
            
            // Data is compared by value; bitmaps and frames are compared with the object operators,
            // which test reference identity.
            if(!object.Equals(this.Data, rhs.Data))
            {
                return false;
            }
                      
            if (this.BitmapLeft != rhs.BitmapLeft )
            {
                return false;
            }
                       
            if (this.BitmapRight != rhs.BitmapRight)
            {
                return false;
            }
            
            if (this.Checked != rhs.Checked)
            {
                return false;
            }
            
            if (this.SwatchColor != rhs.SwatchColor)
            {
                return false;
            }
            
            if (this.SpecialTextColor != rhs.SpecialTextColor)
            {
                return false;
            }
            
            if (this.UseSpecialTextColor != rhs.UseSpecialTextColor)
            {
                return false;
            }
            
            // Two animations match only when both are null, or both have the same length with the
            // same frame instance at each position.
            if(this.Animation!=null && rhs.Animation!=null)
            {
                if (this.Animation.Length != rhs.Animation.Length)
                {
                    return false;
                }
                
                for(int index=0; index<this.Animation.Length; index++)
                {
                    if(this.Animation[index] != rhs.Animation[index])
                    {
                        return false;
                    }
                }
            }
            else if ((this.Animation == null && rhs.Animation != null) || (this.Animation != null && rhs.Animation == null))
            {
                return false;
            }

            bool retVal = true;

            // Equal counts plus every left entry found with the same key and colour on the right
            // mean the two mappings hold the same pairs, since dictionary keys are unique.
            if(ContextSensitiveBackgroundColorMapping.Count == rhs.ContextSensitiveBackgroundColorMapping.Count)
            {
                if(ContextSensitiveBackgroundColorMapping.Count > 0)
                {
                    // Dictionary ordering cannot be relied upon, so search for each entry.
                    foreach(KeyValuePair<string, Color> lhsItem in ContextSensitiveBackgroundColorMapping)
                    {
                        bool bItemFound = false;
                        foreach (KeyValuePair<string, Color> rhsItem in rhs.ContextSensitiveBackgroundColorMapping)
                        {
                            if(lhsItem.Key == rhsItem.Key && lhsItem.Value == rhsItem.Value)
                            {
                                bItemFound = true;
                                break;
                            }
                        }
                        if(!bItemFound)
                        {
                            retVal = false;
                            break;
                        }
                    }
                }
            }
            else
            {
                retVal = false;
            }
            return retVal;
        }

        /// <summary>
        /// Builds a new instance whose bitmaps, animation frames and colour mapping are fresh
        /// copies; Data is passed on as the same object reference.
        /// </summary>
        public DataCellData Clone()
        {
            DataCellData clone = new DataCellData(Data);
            if (BitmapLeft != null)
            {
                // CloneCurrentValue gives a separate bitmap, so the clone's images do not share
                // the original's state.
                clone.BitmapLeft = BitmapLeft.CloneCurrentValue();
            }
            else
            {
                clone.BitmapLeft = null;
            }
            if (BitmapRight != null)
            {
                clone.BitmapRight = this.BitmapRight.CloneCurrentValue();
            }
            else
            {
                clone.BitmapRight = null;
            }

            if (Animation != null)
            {
                clone.Animation = new BitmapImage[this.Animation.Length];
                for (int i = 0; i < Animation.Length; i++)
                {
                    clone.Animation[i] = Animation[i].CloneCurrentValue();
                }
            }
            else
            {
                clone.Animation = null;
            }
            
            clone.Checked = this.Checked;

            clone.SwatchColor = this.SwatchColor;
            
            clone.ToolTipText = this.ToolTipText;

            clone.ToStringText = this.ToStringText;
            
            clone.SpecialTextColor = this.SpecialTextColor;
            
            clone.UseSpecialTextColor = this.UseSpecialTextColor;

            // Context Sensitive coloring.
            clone.ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            // Entries are copied into a new dictionary, so later changes to either mapping do not
            // reach the other.
            foreach (var keyValuePair in this.ContextSensitiveBackgroundColorMapping)
            {
                clone.ContextSensitiveBackgroundColorMapping.Add(keyValuePair.Key, keyValuePair.Value);
            }

            return clone;
        }
        
        /// <summary>
        /// Constructors
        /// </summary>
        /// 
        // Dummy data only
        public DataCellData(object data, string tooltipText = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = Colors.Transparent;
            ToolTipText = tooltipText;
            // Pink is only a placeholder while UseSpecialTextColor is false; the constructor
            // taking a text colour is the one that turns the flag on.
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }

        // StringOverride
        public DataCellData(object data, string toStringText, bool bOverrideToString, string tooltipText = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            ToStringText = toStringText;
            SwatchColor = Colors.Transparent;
            ToolTipText = tooltipText;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }

        // Dummy data with special text color
        public DataCellData(object data, Color specialTextColor, string tooltipText = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = Colors.Transparent;
            ToolTipText = tooltipText;

            SpecialTextColor = specialTextColor;
            UseSpecialTextColor = true;
        }

        public DataCellData(DataCellData source)
        {
            // Assigns the same dictionary, bitmap and animation array references, so changes to
            // these through either instance are seen by both.
            ContextSensitiveBackgroundColorMapping = source.ContextSensitiveBackgroundColorMapping;
            Data = source.Data;
            BitmapLeft = source.BitmapLeft;
            BitmapRight = source.BitmapRight;
            Checked = source.Checked;
            SwatchColor = source.SwatchColor;
            Animation = source.Animation;
            SpecialTextColor = source.SpecialTextColor;
            UseSpecialTextColor = source.UseSpecialTextColor;
            ToolTipText = source.ToolTipText;
        }
        
        public DataCellData(Color sw, object data = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = sw;
            ToolTipText = null;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }
        
        public DataCellData(Color sw, BitmapImage bi, object data = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = sw;
            BitmapRight = bi;
            ToolTipText = null;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }
        
        public DataCellData(Color sw, BitmapImage[] animation, object data = null, string tooltip = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = sw;
            if (animation != null)
            {
                // The array is copied into a new one while its frames are shared, so later changes
                // to the caller's array do not affect this cell.
                Animation = new BitmapImage[animation.Length];

                for (int i = 0; i < animation.Length; i++)
                {
                    Animation[i] = animation[i];
                }
            }
            ToolTipText = tooltip;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }

        // No data version
        public DataCellData(BitmapImage[] animation, string tooltip = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = null;
            SwatchColor = Colors.Transparent;
            if (animation != null)
            {
                Animation = new BitmapImage[animation.Length];

                for (int i = 0; i < animation.Length; i++)
                {
                    Animation[i] = animation[i];
                }
            }
            ToolTipText = tooltip;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }

        /// <summary>
        /// For a single bool argument C# overload resolution prefers this constructor over the one
        /// with optional parameters, so new DataCellData(true) gets Data "" rather than null.
        /// </summary>
        public DataCellData(bool bCheck)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = "";
            SwatchColor = Colors.Transparent;
            Checked = bCheck;
            ToolTipText = null;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }

        /// <summary>
        /// Reached when data or a tooltip is passed; Data is null when only the check flag and a
        /// tooltip are given by name.
        /// </summary>
        public DataCellData(bool bCheck, object data = null, string tooltipText = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = Colors.Transparent;
            Checked = bCheck;
            ToolTipText = tooltipText;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }

        public DataCellData(BitmapImage bi, object data = null, string tooltipText = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = Colors.Transparent;
            // A single bitmap goes on the left, while the colour-and-bitmap constructor places its
            // bitmap on the right.
            BitmapLeft = bi;
            ToolTipText = tooltipText;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
        }

        public DataCellData(BitmapImage biL, BitmapImage biR, object data = null, string tooltipText = null)
        {
            ContextSensitiveBackgroundColorMapping = new Dictionary<string, Color>();
            Data = data;
            SwatchColor = Colors.Transparent;
            BitmapLeft = biL;
            BitmapRight = biR;
            SpecialTextColor = Colors.Pink;
            UseSpecialTextColor = false;
            ToolTipText = tooltipText;
        }
    }
}
