/*
 * The riser-angle table of the ERA window: a generic WPF table with one row per ERA pod, keyed by
 * the pod's type, holding the pod name and the riser and stack angles (Q and P), the riser and
 * stack tilts, the differential tilt and the time since the last update. The ERA window writes the
 * cells it gets through GetCell; new rows show "?" until then. The table offers no edits or menus.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UIControls;

namespace Ixmebex.WpfControls
{
    public class WpfERATable : UserControl
    {
        private static readonly int s_nDataColumns = 8;

        private readonly WpfTable m_WpfTable = new WpfTable();

        public WpfERATable()
        {
            m_WpfTable.HeaderUri = "pack://application:,,,/WpfERAWindows;component/Tables/ERATable.xml";
            Content = m_WpfTable;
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
        /// Adds the pod's row unless it is already there.
        /// </summary>
        public void AddERA_Pod(ERAType eType)
        {
            try
            {
                if (m_WpfTable.GetCell((long)eType, "LastUpdateTime") != null)
                {
                    return;
                }
                List<DataCellData> cells = new List<DataCellData> { new DataCellData(eType.ToString()) };
                for (int i = 0; i < s_nDataColumns; i++)
                {
                    cells.Add(new DataCellData("?"));
                }
                m_WpfTable.AddDataRow((long)eType, cells, eType);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void RemoveAllPods()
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
        /// The pod's cell in the named column, or null when the pod has no row.
        /// </summary>
        public DataCellState GetCell(ERAType eType, string columnIdentifier)
        {
            try
            {
                return m_WpfTable.GetCell((long)eType, columnIdentifier);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
                return null;
            }
        }

        private bool IsReadOnlyHandler(string columnIdentifier, long id)
        {
            return true;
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
    }
}
