/*
 * Wraps a GridElement in a scrollable canvas and gives callers one control through which to add,
 * remove, sort, select, lock and edit rows and read back their state. Nearly every public member
 * passes straight through to the grid element, so the grid element holds all row, cell and header
 * state. The constructor links the grid back to this control and re-raises the grid's sort-change
 * event with this table as its source. Subscribe and UnSubscribe attach or detach thirteen
 * handlers in one call. While the control is loaded, any display-unit change makes the grid redraw
 * its data cells.
 */
namespace Ixmebex.WpfControls
{
  using Ixmebex.Helpers;
  using Ixmebex.UIControls;
  using System;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;

  /// <summary>
  /// Interaction logic for WpfTable.xaml
  /// </summary>
  public partial class WpfTable : UserControl
  {
    #region Construction

    public WpfTable()
    {
      // InitializeComponent must run before the following lines, because it is what creates
      // m_GridElement from the XAML; the field is null until then.
      InitializeComponent();

      // Store the WpfTable - for use when raising events
      m_GridElement.WpfTable = this;
      // The property has no storage of its own, so this sets the flag on the grid element that
      // InitializeComponent has just created.
      OnlyFireUACChangeEventOnValidateOrUndo = false;

      // Setup handlers
      PreviewKeyDown += new System.Windows.Input.KeyEventHandler(BeaconTable_PreviewKeyDown);
      // The grid's sort event carries no source table, so this handler re-raises it as
      // ColumnSortChangedEvent with this table added.
      m_GridElement.ColumnSortChangedEvent += new GridElement.ColumnSortChangedDelegate(m_GridElement_ColumnSortChangedEvent);
    }

    #endregion Construction


    #region Public

    /// <summary>
    /// Static, so one setting covers every table: while true, the Update methods of
    /// BackgroundVisual and FrameVisual return without redrawing.
    /// </summary>
    public static bool SuspendVisualUpdates;

    public bool OnlyFireUACChangeEventOnValidateOrUndo
    {
      get { return m_GridElement.OnlyFireUACChangeEventOnValidateOrUndo; }
      set { m_GridElement.OnlyFireUACChangeEventOnValidateOrUndo = value; }
    }

    /// <summary>
    /// The header definition
    /// </summary>
    public HeaderDefinition HeaderDefinition
    {
      get { return m_GridElement.HeaderDefinition; }
    }

    #region Identifying properties

    // Category - allows the user to store and retrieve which "category" the table represents (should all invoker to investigate which table invoked an event). Could have also used an enum.
    public Ixmebex.Helpers.NameIDPair Category
    {
      get { return m_Category; }
      set { m_Category = value; }
    }
    /// <summary>
    /// Only stored here; nothing in this control reads Category.
    /// </summary>
    private Ixmebex.Helpers.NameIDPair m_Category;

    // TabID - used for Tabbed tables, to identify which tab the table is in.
    public int TabID
    {
      get { return m_TabID; }
      set { m_TabID = value; }
    }

    #endregion Identifying properties

    /// <summary>
    /// Exposes the canvas that hosts the grid element inside the scroll viewer.
    /// </summary>
    public ScrollableCanvas ScrollableCanvas
    {
      get { return m_Canvas; }
    }

    /// <summary>
    /// The definition is stored in a dll (WpfTable.dll), this file exists under the root directory of the project - not under the XAML content node because it's a reference to a file stored in a dependent dll.
    /// </summary>
    public string HeaderUri
    {
      get { return m_UriPath; }
      // Every assignment reloads the header definition. new Uri(string) accepts only an absolute
      // URI, so a relative path throws here before anything is loaded.
      set 
      {
        // Remember the UriPath
        m_UriPath = value;

        // Obtain the resource stream
        System.IO.Stream definitionStream = System.Windows.Application.GetResourceStream(new Uri(m_UriPath)).Stream;

        // Load the header definition
        m_GridElement.LoadHeaderDefinition(definitionStream);
      }
    }

    /// <summary>
    /// Passing false for bReSortAndFrame during a batch of adds and then calling
    /// ReFrameAndReSortData once avoids a re-sort and reframe after every row.
    /// </summary>
    public void AddDataRow(long id, List<DataCellData> dataList, object tag = null, bool bReSortAndFrame = true)
    {
      m_GridElement.AddDataRow(id, dataList, tag, bReSortAndFrame);
    }

    public List<HeaderRowState> GetHeaderRows()
    {
      return m_GridElement.GetHeaderRows();
    }

    public List<DataRowState> GetDataRows()
    {
      return m_GridElement.GetDataRows();
    }

    public DataCellState GetCell(long id, string columnIdentifier)
    {
      return m_GridElement.GetCell(id, columnIdentifier);
    }

    public bool UndoChanges()
    {
      return m_GridElement.UndoChanges();
    }

    public void SortOnField(string columnIdentifier)
    {
      m_GridElement.SortOnField(columnIdentifier);
    }


    /// <summary>
    /// Remove a row
    /// </summary>
    /// <param name="id">The id used to add the row</param>
    /// <param name="bReSortAndFrame">Whether to resort (when removing multiple data rows it's best to do it just once and at the end rather than after every removal</param>
    /// <returns>True if the id was found, false if not</returns>
    public bool RemoveDataRow(long id, bool bReSortAndFrame = true)
    {
      return m_GridElement.RemoveDataRow(id, bReSortAndFrame);
    }

    public int RowCount
    {
      get { return m_GridElement.RowCount; }
    }

    /// <summary>
    /// Intended to follow a batch of AddDataRow or RemoveDataRow calls made with bReSortAndFrame
    /// set to false.
    /// </summary>
    public void ReFrameAndReSortData()
    {
      m_GridElement.ReFrameAndReSortData();
    }

    public string GetCurrentSortColumnIdentifier()
    {
      return m_GridElement.GetCurrentSortColumnIdentifier();
    }

    public void RemoveAllDataRows()
    {
      m_GridElement.RemoveAllDataRows();
    }

    public void DeselectAllRows()
    {
      m_GridElement.DeselectAllRows();
    }

    public void SelectRow(long id, bool bSelectionState, bool bNotifySelectionChanged = true)
    {
      m_GridElement.SelectRow(id, bSelectionState, bNotifySelectionChanged);
    }

    /// <summary>
    /// Passes false for notification, so locking a table of many rows raises no per-row
    /// selection-change event.
    /// </summary>
    public void LockTable()
    {
      List<DataRowState> dataRows = GetDataRows();
      foreach (DataRowState row in dataRows)
      {
        SetRowState(row.ID, RowState.Locked, false);
      }
    }

    /// <summary>
    /// Mirrors LockTable: every row is set to Unlocked without selection notifications.
    /// </summary>
    public void UnLockTable()
    {
      List<DataRowState> dataRows = GetDataRows();
      foreach (DataRowState row in dataRows)
      {
        SetRowState(row.ID, RowState.Unlocked, false);
      }
    }

    public void SetRowState(long id, RowState rowState, bool bNotifySelectionChanged = true)
    {
      m_GridElement.SetRowState(id, rowState, bNotifySelectionChanged);
    }

    public List<DataRowState> GetSelectedRows()
    {
      return m_GridElement.GetSelectedRows();
    }

    public bool IsAtLeastOneRowSelected()
    {
      return m_GridElement.IsAtLeastOneRowSelected();
    }

    /// <summary>
    /// Takes the same three values that ColumnSortChangedEvent delivers, so a handler can pass one
    /// table's sort result straight to another table.
    /// </summary>
    public void SortRowsToMatch(Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
    {
      m_GridElement.SortRowsToMatch(rowIDtoRowIndexDictionary, sortColumnIdentifier, sortDirection);
    }

    public List<DataCellState> GetModifiedCells()
    {
      return m_GridElement.GetModifiedCells();
    }

    public bool ForceChangeFocus()
    {
      return m_GridElement.ForceChangeFocus();
    }

    public void SetCheckBoxState(DataCellState dataCellState, bool newCheckState)
    {
      m_GridElement.SetCheckBoxState(dataCellState, newCheckState);
    }

    public void UpdateHeaderCheckBoxState(string columnIdentifier)
    {
      m_GridElement.UpdateHeaderCheckBoxState(columnIdentifier);
    }

    #endregion Public

    // Delegates
    public delegate void ColumnSortChangedDelegate(WpfTable sourceTable, Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection);

    // Event
    public event WpfTable.ColumnSortChangedDelegate ColumnSortChangedEvent;

    // Subscribe / UnSubscribe
    public void Subscribe(
      GridElement.IsStateDependentReadOnlyDelegate      isStateDependentReadOnlyHandler,
      GridElement.IsUILockedDelegate                    isUILockedHandler,
      GridElement.SelectorComboBoxEnumeratorDelegate    selectorComboEnumationHandler,
      GridElement.GeneralComboBoxEnumeratorDelegate     generalComboEnumationHandler,
      GridElement.GeneralMenuEnumeratorDelegate         generalMenuEnumeratorHandler,
      GridElement.CustomSelectionMadeDelegate           customSelectionHandler,
      WpfTable.ColumnSortChangedDelegate                columnSortChangedHandler,
      DataRowState.DataRowStateSelectionChangedDelegate rowSelectionChangedHandler,
      GridElement.CellStateChangedDelegate              cellStateChangedHandler,
      GridElement.NumericBoxChangeDelegate              numericBoxChangeHandler,
      GridElement.DegreesMinutesSecondsBoxChangeDelegate degreesMinutesSecondsBoxChangeHandler,
      GridElement.TextBoxChangeDelegate                 textBoxChangeHandler,
      GridElement.ButtonPressedDelegate                 buttonPressedHandler
    )
    {
      // Subscribe
      m_GridElement.IsStateDependentReadOnlyEvent += isStateDependentReadOnlyHandler;
      m_GridElement.IsUILockedEvent += isUILockedHandler;
      m_GridElement.SelectorComboBoxEnumeratorEvent += selectorComboEnumationHandler;
      m_GridElement.GeneralComboBoxEnumeratorEvent += generalComboEnumationHandler;
      m_GridElement.GeneralMenuEnumeratorEvent += generalMenuEnumeratorHandler;
      m_GridElement.CustomSelectionMadeEvent += customSelectionHandler;
      // The only handler attached to this control's own event rather than the grid's, which is why
      // its handlers receive the table as the sender. Adding a null delegate with += leaves an
      // event unchanged.
      ColumnSortChangedEvent += columnSortChangedHandler;
      m_GridElement.DataRowStateSelectionChangedEvent += rowSelectionChangedHandler;
      m_GridElement.CellStateChangedEvent += cellStateChangedHandler;
      m_GridElement.NumericBoxChangeEvent += numericBoxChangeHandler;
      m_GridElement.DegreesMinutesSecondsBoxChangeEvent += degreesMinutesSecondsBoxChangeHandler;
      m_GridElement.TextBoxChangeEvent += textBoxChangeHandler;
      m_GridElement.ButtonPressedEvent += buttonPressedHandler;
    }

    /// <summary>
    /// Must be given the same delegates that were passed to Subscribe; removing a delegate that was
    /// never added leaves that event unchanged.
    /// </summary>
    public void UnSubscribe(
      GridElement.IsStateDependentReadOnlyDelegate      isStateDependentReadOnlyHandler,
      GridElement.IsUILockedDelegate                    isUILockedHandler,
      GridElement.SelectorComboBoxEnumeratorDelegate    selectorComboEnumationHandler,
      GridElement.GeneralComboBoxEnumeratorDelegate     generalComboEnumationHandler,
      GridElement.GeneralMenuEnumeratorDelegate         generalMenuEnumeratorHandler,
      GridElement.CustomSelectionMadeDelegate           customSelectionHandler,
      WpfTable.ColumnSortChangedDelegate                columnSortChangedHandler,
      DataRowState.DataRowStateSelectionChangedDelegate rowSelectionChangedHandler,
      GridElement.CellStateChangedDelegate              cellStateChangedHandler,
      GridElement.NumericBoxChangeDelegate              numericBoxChangeHandler,
      GridElement.DegreesMinutesSecondsBoxChangeDelegate degreesMinutesSecondsBoxChangeHandler,
      GridElement.TextBoxChangeDelegate                 textBoxChangeHandler,
      GridElement.ButtonPressedDelegate                 buttonPressedHandler
    )
    {
      // UnSubscribe
      m_GridElement.IsStateDependentReadOnlyEvent -= isStateDependentReadOnlyHandler;
      m_GridElement.IsUILockedEvent -= isUILockedHandler;
      m_GridElement.SelectorComboBoxEnumeratorEvent -= selectorComboEnumationHandler;
      m_GridElement.GeneralComboBoxEnumeratorEvent -= generalComboEnumationHandler;
      m_GridElement.GeneralMenuEnumeratorEvent -= generalMenuEnumeratorHandler;
      m_GridElement.CustomSelectionMadeEvent -= customSelectionHandler;
      ColumnSortChangedEvent -= columnSortChangedHandler;
      m_GridElement.DataRowStateSelectionChangedEvent -= rowSelectionChangedHandler;
      m_GridElement.CellStateChangedEvent -= cellStateChangedHandler;
      m_GridElement.NumericBoxChangeEvent -= numericBoxChangeHandler;
      m_GridElement.DegreesMinutesSecondsBoxChangeEvent -= degreesMinutesSecondsBoxChangeHandler;
      m_GridElement.TextBoxChangeEvent -= textBoxChangeHandler;
      m_GridElement.ButtonPressedEvent -= buttonPressedHandler;
    }

    #region Event Handlers

    /// <summary>
    /// PreviewKeyDown tunnels from the root down, so the grid element sees each key before the
    /// focused child element handles it.
    /// </summary>
    private void BeaconTable_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      // forward to grid element
      m_GridElement.PreviewKeyDown(sender, e);
    }

    /// <summary>
    /// Limits the size the control asks for to the grid's bounds. For example, if the base measure
    /// reports 800 by 600 and the grid bounds are 500 by 1200, the control asks for 500 by 600.
    /// </summary>
    protected override Size MeasureOverride(Size constraint)
    {
      Size size = base.MeasureOverride(constraint);
      Rect bounds = m_GridElement.Bounds;

      if (size.Width > bounds.Width)
      {
        size.Width = bounds.Width;
      }

      if (size.Height > bounds.Height)
      {
        size.Height = bounds.Height;
      }

      return size;
    }

    #endregion Event Handlers

    #region Internal

    /// <summary>
    /// m_UriPath is empty until HeaderUri is set, and m_TabID stays -1 until TabID is assigned.
    /// </summary>
    private string m_UriPath = "";
    private int m_TabID = -1;

    #endregion Internal

    /// <summary>
    /// With no subscribers the event is null, so nothing is raised.
    /// </summary>
    private void m_GridElement_ColumnSortChangedEvent(Dictionary<long, int> rowIDtoRowIndexDictionary, string sortColumnIdentifier, SortDirection sortDirection)
    {
      if (ColumnSortChangedEvent != null)
      {
        ColumnSortChangedEvent(this, rowIDtoRowIndexDictionary, sortColumnIdentifier, sortDirection);
      }
    }

    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      // DisplayUnits.ChangedEvent is static; attaching on Loaded and detaching on Unloaded stops
      // the static event from keeping an unloaded table referenced.
      DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
    }

    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
      // Removing a newly built delegate works because delegates compare equal when they have the
      // same target and method.
      DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
    }

    /// <summary>
    /// Neither argument is examined: a change of any unit type redraws all data cells.
    /// </summary>
    private void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
    {
      m_GridElement.UpdateDataCells();
    }

    /// <summary>
    /// Computes the offset from the fixed row height, assuming every row is that height. With 2
    /// header rows of height 20 and the wanted row third in the list, the offset is 40 + 2 × 20 =
    /// 80. If no row has the ID, the loop runs to the end and the offset lands just past the last
    /// row. UpdateLayout runs first so that the scroll extent includes recently added rows.
    /// </summary>
    public void ScrollToItem(long wantedRowID)
    {
      // Make sure the layout is all up to date!
      this.UpdateLayout();

      // Get the header data
      int numberHeaderRows = m_GridElement.GetHeaderRows().Count; // The number of header rows
      int rowHeight = m_GridElement.HeaderDefinition.RowHeight; // The height of each row

      // Determine height of header
      int headerHeight = numberHeaderRows * rowHeight;

      // Get the data rows
      List<DataRowState> dataRows = m_GridElement.GetDataRows();

      // Loop through the rows until we find the wantedRow's ID
      int runningHeight = 0;
      foreach (DataRowState dataRow in dataRows)
      {
        // Is it a match ? - if so break
        if (dataRow.ID == wantedRowID)
          break;

        // Increment the running height
        runningHeight += rowHeight;
      }

      // The total height
      int height = headerHeight + runningHeight;

      // Scroll to the vertical offset of the required row
      m_ScrollViewer.ScrollToVerticalOffset(height);
    }

    /// <summary>
    /// Redraws every visual in the grid element; nothing is drawn while SuspendVisualUpdates is
    /// set.
    /// </summary>
    public void UpdateAllVisuals()
    {
      m_GridElement.UpdateAllVisuals();
    }

    public void UpdateFrameVisual()
    {
      m_GridElement.UpdateFrameVisual();
    }

  }
}
