/*
 * Wraps a shared table control as the folder list for the disk cleanup window. Each row holds a
 * selection checkbox, a description, a folder path and a size in megabytes. Rows are added through
 * AddJobRow, and the window reads them back through the selection and cell accessors. While the
 * control is loaded it gives the table a fixed set of callbacks. These answer true to the
 * state-dependent read-only query, never lock the UI, return empty combo and menu lists, undo
 * numeric edits and forward row selection changes through DataRowStateSelectionChangedEvent. Mouse
 * wheel input on the table is turned into a scaled vertical scroll.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using Ixmebex;
using Ixmebex.Helpers;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
  public partial class WpfDiskCleanupTable : UserControl
  {
    /// <summary>
    /// Signature of the notification raised when the user changes a row's selection; the argument
    /// is the row whose state changed.
    /// </summary>
    public delegate void DataRowStateSelectionChangedDelegate(DataRowState drs);
    /// <summary>
    /// Raised from DataRowStateSelectionChangedHandler; the cleanup window uses it to re-evaluate
    /// whether its clean button is enabled.
    /// </summary>
    public event DataRowStateSelectionChangedDelegate DataRowStateSelectionChangedEvent;

    public WpfDiskCleanupTable()
    {
      try
      {
        InitializeComponent();
        // Aliased edges and nearest-neighbour bitmap scaling are set on this control. Any
        // exception here is logged rather than thrown, so window construction continues with a
        // possibly incomplete table.
        SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        SetValue(RenderOptions.BitmapScalingModeProperty, BitmapScalingMode.NearestNeighbor);                       
      } 
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }      
    }

    public void SetTopLevelHeader(string sHeader)
    {
      try
      {
        // Writes the text into the second cell of the first header row. If the table has fewer
        // header rows or cells, the indexing throws and the error is logged, and the header stays
        // as it was.
        HeaderCellState hcs = m_WpfTable.GetHeaderRows()[0].HeaderCells[1];
        hcs.Text = sHeader;
        // The new text is only shown after Update is called on the header cell state.
        hcs.Update();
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

    public void DeselectAllRows()
    {
      m_WpfTable.DeselectAllRows();
    }

    /// <summary>
    /// Adds one folder row with cells in column order: checkbox (false, so the row starts
    /// unselected), description, folder and size. The window later reads the folder cell back by
    /// ColumnIdentifiers.FolderPath, so sFolder must be the path relative to the root it is rebuilt
    /// against.
    /// </summary>
    public void AddJobRow(string sContent, string sFolder, double nMegaBytes)
    {
      try
      {
        List<DataCellData> listDataCellData = new List<DataCellData>();
        listDataCellData.AddRange(new DataCellData[]
        {
          new DataCellData(false),
          new DataCellData(sContent),
          new DataCellData(sFolder),
          new DataCellData(nMegaBytes)
        });

        // The row id is derived from the folder string (an int widened to long), so two rows with
        // the same folder string get the same id.
        long id = sFolder.GetHashCode();
        
        // The row must exist before SetRowState can address it by the same id.
        m_WpfTable.AddDataRow(id, listDataCellData, null, true);        
        m_WpfTable.SetRowState(id, RowState.Valid, false);
      } 
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }
    }    

    public DataCellState GetCell(long uid, string columnIdentifier)
    {      
      return m_WpfTable.GetCell(uid, columnIdentifier);      
    }

    public void RemoveAllRows()
    {
      try
      {
        m_WpfTable.RemoveAllDataRows();
      } 
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }
    }

    public void Clear()
    {
      try
      {
        RemoveAllRows();
      } 
      catch (Exception e)
      {
        WindowsEvent.Log(e);
      }
    }
    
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
    }

    /// <summary>
    /// The table calls these handlers while this control is in the visual tree. The argument order
    /// must match the table's Subscribe parameter order.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {            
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
        ButtonPressedHandler
      );
    }
    
    private void UserControl_Unloaded(object sender, RoutedEventArgs e)
    {
      // Detaches exactly the handlers attached in UserControl_Loaded, so a control that is
      // unloaded and loaded again is subscribed only once.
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
        ButtonPressedHandler
      );
    }

    private void DegreesMinutesSecondsBoxChangedHandler(IUACDegreesMinutesSeconds nb, DataCellState cell)
    {
    }

    private bool IsStateDependentReadOnlyHandler(string columnIdentifier, long id)
    {
      // Returns true for every column and row.
      return true;
    }

    private bool IsUILockedHandler(string columnIdentifier, long id)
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
      MenuItem rootMenu = new MenuItem();
      return rootMenu;
    }

    private void CustomSelectionHandler(string customSelectionType, List<DataRowState> candidateRowsForSelection)
    {      
    }

    private void ColumnSortChangedHandler(WpfTable sourceTable, 
                                          Dictionary<long, int> rowIDtoRowIndexDictionary,
                                          string sortColumnIdentifier,
                                          SortDirection sortDirection)
    {      
    }
    
    private void DataRowStateSelectionChangedHandler(DataRowState drs)
    {      
      // The null check means selection changes are simply dropped when nothing has subscribed.
      if (DataRowStateSelectionChangedEvent != null)
        DataRowStateSelectionChangedEvent(drs);
    }

    private void CellStateChangedHandler(List<DataCellState> listOfChangedCells) { }
    /// <summary>
    /// Any edit made in a numeric box is reverted at once, so the user cannot change numeric cell
    /// values.
    /// </summary>
    private void NumericBoxChangedHandler(UACNumericBox nb, DataCellState cell) { nb.UndoModification(); }
    private void TextBoxChangedHandler(UACTextBox tb, DataCellState cell) { }
    private void ButtonPressedHandler(DataCellState cell) { }

    private void m_ScrollViewer_Loaded(object sender, RoutedEventArgs e)
    {      
      // Passing true for handledEventsToo makes the handler run even when an element inside the
      // table has already marked the wheel event handled.
      m_WpfTable.RemoveHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler));
      m_WpfTable.AddHandler(UIElement.MouseWheelEvent, new RoutedEventHandler(LocalMouseWheelHandler), true);            
    }
    
    private void LocalMouseWheelHandler(object sender, RoutedEventArgs e)
    {      
      // Each wheel step moves a fifth of the wheel delta. For example, at offset 100 a downward
      // notch with delta -120 gives -24, and the target offset is 100 - (-24) = 124.
      double delta = ((System.Windows.Input.MouseWheelEventArgs)e).Delta / 5.0;

      double targetPosition = m_ScrollViewer.VerticalOffset;      
      m_ScrollViewer.ScrollToVerticalOffset(targetPosition - delta);
    }
  }
}
