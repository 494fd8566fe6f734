/*
 * Holds a table's header layout as XML-serializable data and works out cell positions from it.
 * HeaderCellDefinition carries one column's settings, HeaderRowDefinition lists those cells left
 * to right, and HeaderDefinition stacks the rows and adds a shared row height.
 * CalculateTableParameters must run after the rows are loaded or changed, because it fills
 * HeaderRowCount, DataColumnCount, Bounds and the cached column widths and lefts. Most getters
 * then read the last header row, whose cells define the data columns, through HeaderRowCount - 1,
 * so before that call they fail on index -1. The lock-all prompt getters read the top row instead.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using Ixmebex.UIControls;
using System.Xml;
using System.Xaml;
using System.Xml.Serialization;

namespace Ixmebex.WpfControls
{
    /// <SUMMARY>
    /// Holds one header column definition.
    /// </SUMMARY>
    [Serializable]
    public class HeaderCellDefinition
    {
        /// <SUMMARY>
        /// Defines whether the cell uses the smallest font style that we use.
        /// </SUMMARY>
        [XmlAttribute]
        public bool IsSmallFont;

        /// <SUMMARY>
        /// Width in local space, columns add to table width in local space.
        /// </SUMMARY>
        [XmlAttribute]
        public int Width = -1;

        /// <SUMMARY>
        /// Column header value.  Used to display header.
        /// </SUMMARY>
        [XmlAttribute]
        public string HeaderValue = "";

        /// <SUMMARY>
        /// The identifier for the column, used to identify the index for the column.
        /// </SUMMARY>
        [XmlAttribute]
        public string ColumnIdentifier = "Invalid";

        /// <SUMMARY>
        /// What to show when the user hovers over the header cell.
        /// </SUMMARY>
        [XmlAttribute]
        public string ToolTip = "";

        [XmlAttribute]
        public Style Right;
        [XmlAttribute]
        public Style Bottom;

        /// <SUMMARY>
        /// The max characters allowed in the textbox.  Won't apply to buttons.
        /// </SUMMARY>
        [XmlAttribute]
        public int MaxTextBoxLength = 255;

        /// <summary>
        /// Lower limit for numeric input in this column, read from the last header row; the default
        /// double.MinValue leaves it unbounded unless set.
        /// </summary>
        [XmlAttribute]
        public double NumericBoxMinValue = double.MinValue;

        /// <summary>
        /// Upper limit for numeric input; double.MaxValue leaves it unbounded unless set.
        /// </summary>
        [XmlAttribute]
        public double NumericBoxMaxValue = double.MaxValue;

        /// <summary>
        /// Control kind for this header cell itself; GetHeaderUIControlType reads it from any
        /// header row, not only the last.
        /// </summary>
        [XmlAttribute]
        public UIControlType HeaderUIControlType;

        /// <summary>
        /// Control kind for the data cells below this column; GetDataUIControlType reads it only
        /// from the last header row, so values set in upper rows are not read by it.
        /// </summary>
        [XmlAttribute]
        public UIControlType DataUIControlType;

        /// <SUMMARY>
        /// Determines whether the cell will be highlighted when the user has changed the value without, as yet, Applying
        /// the change.  Best to set to false on columns that do not have something listening to TextBoxChanged.
        /// </SUMMARY>
        [XmlAttribute]
        public bool ShowUserModifiedState = true;

        /// <summary>
        /// Per-header-cell flag that IsSortable reads with an explicit row and column; false unless
        /// set.
        /// </summary>
        [XmlAttribute]
        public bool Sortable;

        /// <summary>
        /// Digits after the decimal point for numeric input; zero unless set.
        /// </summary>
        [XmlAttribute]
        public uint NumericBoxDecimalPlaces;

        /// <SUMMARY>
        /// The context sensitive background colour.
        /// </SUMMARY>
        [XmlAttribute]
        public string ContextSensitiveBackground = "";

        [XmlAttribute]
        public UnitType UnitType;

        [XmlAttribute]
        public UnitValue UnitValue;

        /// <summary>
        /// Returned by GetSortContentAs; DataColumnSorter compares as dates any mode for which it
        /// has no specific case.
        /// </summary>
        [XmlAttribute]
        public SortContentAs SortContentAs;

        [XmlAttribute]
        public bool ReadOnly;

        [XmlAttribute]
        public bool IsStateDependentReadOnly;

        [XmlAttribute]
        public bool AllowMultiSelectChanges = true;

        [XmlAttribute]
        public bool IncludeInSelectionHighlight = true;

        [XmlAttribute]
        public bool FieldNotLockable;

        [XmlAttribute]
        public bool ShowReadOnlyCellsNotGreyedOut;

        /// <SUMMARY>
        /// The identifier of the column that this column is linked to.
        /// </SUMMARY>
        [XmlAttribute]
        public string LinkedColumn = "";

        /// <summary>
        /// Prompt text for locking this column. GetLockConfirmationMessageText reads it from the
        /// last header row and GetLockAllConfirmationMessageText from the top row, so a header with
        /// several rows can give the single-column prompt and the lock-all prompt different texts.
        /// </summary>
        [XmlAttribute]
        public string LockConfirmationMessageText = "Continue to LOCK?";
        /// <summary>
        /// Unlock counterpart, split between the last and top header rows in the same way as the
        /// lock prompt.
        /// </summary>
        [XmlAttribute]
        public string UnLockConfirmationMessageText = "Continue to UNLOCK?";

        /// <summary>
        /// Alignment of the data text, right-aligned unless set; read from the last header row.
        /// </summary>
        [XmlAttribute]
        public TextAlignment TextAlignment = TextAlignment.Right;

        /// <summary>
        /// Font family names are plain strings handed on by GetMenuFontFamily and
        /// GetFieldFontFamily; both default to Verdana.
        /// </summary>
        [XmlAttribute]
        public string MenuFontFamily = "Verdana";
        [XmlAttribute]
        public string FieldFontFamily = "Verdana";
    }

    /// <SUMMARY>
    /// Container for Header row definition
    /// </SUMMARY>
    [Serializable]
    public class HeaderRowDefinition
    {
        /// <SUMMARY>
        /// Column Headers in the row
        /// </SUMMARY>
        public List<HeaderCellDefinition> HeaderCellDefinitions =
            new List<HeaderCellDefinition>();

        /// <summary>
        /// Public parameterless constructor, which XmlSerializer needs in order to create rows
        /// while reading.
        /// </summary>
        public HeaderRowDefinition()
        {
            ;
        }
    }

    /// <SUMMARY>
    /// Container for Header
    /// </SUMMARY>
    [Serializable]
    public class HeaderDefinition
    {
        [XmlIgnore]
        public const string Select = "Select";

        /// <summary>
        /// Set only by CalculateTableParameters to the number of header rows; HeaderRowCount - 1 is
        /// the last row, which defines the data columns.
        /// </summary>
        [XmlIgnore]
        public int HeaderRowCount;

        /// <summary>
        /// Cell count of the last header row, set by CalculateTableParameters; it bounds the scan
        /// in GetColumnIndexFromIdentifier.
        /// </summary>
        [XmlIgnore]
        public int DataColumnCount;

        /// <SUMMARY>
        /// Height of Table Rows
        /// </SUMMARY>
        [XmlAttribute]
        public int RowHeight;

        /// <summary>
        /// Header area from (0, 0) to the first row's total width and RowHeight times the row
        /// count; Rect.Empty until CalculateTableParameters runs.
        /// </summary>
        [XmlIgnore]
        public Rect Bounds = Rect.Empty;

        /// <summary>
        /// Widths of the last header row's cells in column order, cached so that GetDataCellBounds
        /// needs no summing.
        /// </summary>
        [XmlIgnore]
        public List<int> DataColumnWidths = new List<int>();

        /// <summary>
        /// Left edge of each data column, kept as a running sum of the widths before it.
        /// </summary>
        [XmlIgnore]
        public List<int> DataColumnLefts = new List<int>();

        /// <SUMMARY>
        /// Header Rows in the table
        /// </SUMMARY>
        public List<HeaderRowDefinition> HeaderRowDefinitions = new List<HeaderRowDefinition>();

        /// <summary>
        /// Parameterless constructor for XmlSerializer, as with HeaderRowDefinition.
        /// </summary>
        public HeaderDefinition()
        {
            ;
        }

        /// <summary>
        /// Sums the widths of the cells to its left in the same header row, so each row can split
        /// the total width its own way. Example: RowHeight 20 and a row 1 with widths 50, 80 and 60
        /// give column 2 the rect X 130, Y 20, width 60, height 20. No prior
        /// CalculateTableParameters call is needed.
        /// </summary>
        public Rect GetHeaderCellBounds(int headerRowIndex, int headerColumnIndex)
        {
            Rect headerCellBounds = new Rect();
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[headerRowIndex];

            headerCellBounds.Width = rowDefinition.HeaderCellDefinitions[headerColumnIndex].Width;
            headerCellBounds.Height = RowHeight;
            headerCellBounds.Y = headerRowIndex * RowHeight;
            headerCellBounds.X = 0;
            for (int i = 0; i < headerColumnIndex; i++)
            {
                headerCellBounds.X += rowDefinition.HeaderCellDefinitions[i].Width;
            }
            return headerCellBounds;
        }

        /// <summary>
        /// Uses the lists cached by CalculateTableParameters and shifts Y below all header rows.
        /// With 2 header rows and RowHeight 20, data row 3 starts at Y (3 + 2) * 20 = 100.
        /// </summary>
        public Rect GetDataCellBounds(int dataRowIndex, int dataColumnIndex)
        {
            return new Rect()
            {
                Width = DataColumnWidths[dataColumnIndex],
                Height = RowHeight,
                Y = (dataRowIndex + HeaderRowCount) * RowHeight,
                X = DataColumnLefts[dataColumnIndex]
            };
        }
        /// <summary>
        /// Takes an explicit header row, so it works on any row and before
        /// CalculateTableParameters; bad indexes throw ArgumentOutOfRangeException.
        /// </summary>
        public string GetHeaderCellValue(int headerRowIndex, int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[headerRowIndex];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].HeaderValue;
        }

        public string GetHeaderToolTip(int headerRowIndex, int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[headerRowIndex];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].ToolTip;
        }

        /// <summary>
        /// Reads the last header row, as do the column getters below; HeaderRowCount must already
        /// be set by CalculateTableParameters.
        /// </summary>
        public int GetMaxTextBoxLength(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].MaxTextBoxLength;
        }

        public uint GetNumericBoxDecimalPlaces(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].NumericBoxDecimalPlaces;
        }

        public bool GetIsStateDependentReadOnly(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].IsStateDependentReadOnly;
        }

        public TextAlignment GetTextAlignment(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].TextAlignment;
        }

        public bool GetIsReadOnly(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].ReadOnly;
        }

        public bool GetShowReadOnlyCellsNotGreyedOut(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].ShowReadOnlyCellsNotGreyedOut;
        }

        /// <summary>
        /// Turns the cell's LinkedColumn identifier into a data column index. Null or empty gives
        /// -1 without a search, and an identifier that matches no column also gives -1.
        /// </summary>
        public int GetLinkedColumn(int headerColumnIndex)
        {
            int linkedIndex = -1;
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            string columnIndexEnum = rowDefinition.HeaderCellDefinitions[headerColumnIndex].LinkedColumn;
            if (!string.IsNullOrEmpty(columnIndexEnum))
            {
                linkedIndex = GetColumnIndexFromIdentifier(columnIndexEnum);
            }
            return linkedIndex;
        }
        public double GetNumericBoxMinValue(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].NumericBoxMinValue;
        }

        public double GetNumericBoxMaxValue(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].NumericBoxMaxValue;
        }

        public UnitType GetUnitType(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].UnitType;
        }

        public UnitValue GetUnitValue(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].UnitValue;
        }

        public SortContentAs GetSortContentAs(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].SortContentAs;
        }

        public bool GetShowUserModifiedState(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].ShowUserModifiedState;
        }

        public string GetFieldFontFamily(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].FieldFontFamily;
        }

        public string GetMenuFontFamily(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].MenuFontFamily;
        }

        public bool GetAllowMultiSelectChangesState(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].AllowMultiSelectChanges;
        }

        public bool GetIncludeInSelectionHighlightState(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].IncludeInSelectionHighlight;
        }

        public string GetContextSensitiveBackground(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].ContextSensitiveBackground;
        }

        /// <summary>
        /// Reads the cell at the same index in the top header row rather than the last, so the
        /// lock-all prompt can differ from the per-column prompt; with a single header row they
        /// coincide.
        /// </summary>
        public string GetLockAllConfirmationMessageText(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[0];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].LockConfirmationMessageText;
        }

        public string GetUnLockAllConfirmationMessageText(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[0];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].UnLockConfirmationMessageText;
        }

        public string GetLockConfirmationMessageText(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].LockConfirmationMessageText;
        }

        public string GetUnLockConfirmationMessageText(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].UnLockConfirmationMessageText;
        }

        public bool GetFieldNotLockable(int headerColumnIndex)
        {
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            return rowDefinition.HeaderCellDefinitions[headerColumnIndex].FieldNotLockable;
        }

        /// <summary>
        /// Takes an explicit row index, unlike GetDataUIControlType, which always uses the last
        /// header row.
        /// </summary>
        public UIControlType GetHeaderUIControlType(int rowIndex, int columnIndex)
        {
            HeaderCellDefinition cellDefinition = HeaderRowDefinitions[rowIndex].HeaderCellDefinitions[columnIndex];
            return cellDefinition.HeaderUIControlType;
        }
        public UIControlType GetDataUIControlType(int columnIndex)
        {
            HeaderCellDefinition cellDefinition = HeaderRowDefinitions[HeaderRowCount - 1].HeaderCellDefinitions[columnIndex];
            return cellDefinition.DataUIControlType;
        }

        public string GetHeaderLabelFromColumnIndex(int columnIndex)
        {
            HeaderCellDefinition cellDefinition = HeaderRowDefinitions[HeaderRowCount - 1].HeaderCellDefinitions[columnIndex];
            return cellDefinition.HeaderValue;
        }

        public string GetColumnIdentifierFromIndex(int columnIndex)
        {
            HeaderCellDefinition cellDefinition = HeaderRowDefinitions[HeaderRowCount - 1].HeaderCellDefinitions[columnIndex];
            return cellDefinition.ColumnIdentifier;
        }

        /// <summary>
        /// Linear scan of the last header row's first DataColumnCount cells using ordinal,
        /// case-sensitive equality. When identifiers repeat, the leftmost wins; no match returns
        /// -1, which callers such as GetLinkedColumn pass on.
        /// </summary>
        public int GetColumnIndexFromIdentifier(string columnIndexEnum)
        {
            int linkedColumn = -1;
            HeaderRowDefinition rowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            for (int columnIndex = 0; columnIndex < DataColumnCount; columnIndex++)
            {
                string cellColumnIndexEnum = rowDefinition.HeaderCellDefinitions[columnIndex].ColumnIdentifier;
                if (cellColumnIndexEnum == columnIndexEnum)
                {
                    linkedColumn = columnIndex;
                    break;
                }
            }
            return linkedColumn;
        }

        /// <summary>
        /// Reads any header row, not only the last.
        /// </summary>
        public bool IsSortable(int rowIndex, int columnIndex)
        {
            return HeaderRowDefinitions[rowIndex].HeaderCellDefinitions[columnIndex].Sortable;
        }

        public bool IsSmallFont(int rowIndex, int columnIndex)
        {
            return HeaderRowDefinitions[rowIndex].HeaderCellDefinitions[columnIndex].IsSmallFont;
        }

        /// <summary>
        /// Rebuilds every derived value from HeaderRowDefinitions and RowHeight. It clears the
        /// caches, checks that all header rows add up to the same width, sets Bounds, then caches
        /// the data column widths and lefts from the last row. Call it again after changing the
        /// rows, the widths or RowHeight.
        /// </summary>
        public void CalculateTableParameters()
        {
            bool success = true;
            Bounds = Rect.Empty;

            // Cleared first so that a repeated call rebuilds the lists instead of appending to
            // them.
            DataColumnWidths.Clear();
            DataColumnLefts.Clear();

            HeaderRowCount = 0;
            DataColumnCount = 0;

            HeaderRowCount = HeaderRowDefinitions.Count;

            if (HeaderRowCount == 0)
            {
                MessageBox.Show("No header rows defined in table.");
                return;
            }

            List<int> rowSizes = new List<int>();

            // Totals each header row's widths; a row of 100 and a row of 60 and 40 both give 100.
            for (int headerRowIndex = 0; headerRowIndex < HeaderRowCount; headerRowIndex++)
            {
                HeaderRowDefinition rowDefinition = HeaderRowDefinitions[headerRowIndex];
                int rowSize = 0;
                int numberColumns = rowDefinition.HeaderCellDefinitions.Count;
                for (int columnIndex = 0; columnIndex < numberColumns; columnIndex++)
                {
                    rowSize += rowDefinition.HeaderCellDefinitions[columnIndex].Width;
                }
                rowSizes.Add(rowSize);
            }

            // Checks every total against the first. A mismatch only shows a warning, and the
            // layout carries on with the first row's total as the table width.
            int size = rowSizes[0];
            foreach (int value in rowSizes)
            {
                if (value != size)
                {
                    success = false;
                    break;
                }
            }

            if (!success)
            {
                MessageBox.Show("All header row column widths must add up to be the same.");
            }

            // With totals of 190, RowHeight 20 and 2 header rows, Bounds is 190 by 40.
            Bounds = new Rect(new Point(0, 0), new Point(size, RowHeight * HeaderRowCount));

            // Only the last header row's cells become data columns, one per cell.
            HeaderRowDefinition lastRowDefinition = HeaderRowDefinitions[HeaderRowCount - 1];
            DataColumnCount = lastRowDefinition.HeaderCellDefinitions.Count; // total number of cells
            int left = 0;
            // Running sum: widths 50, 80 and 60 give lefts 0, 50 and 130.
            for (int columnIndex = 0; columnIndex < DataColumnCount; ++columnIndex)
            {
                int width = lastRowDefinition.HeaderCellDefinitions[columnIndex].Width;

                DataColumnLefts.Add(left);
                DataColumnWidths.Add(width);
                left += width;
            }
        }
    }
}
