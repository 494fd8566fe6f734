/*
 * Stand-in for the PDF writer's tables (see PdfDocument): a header row above a number of body
 * rows, with column widths given as proportions. Cells hold text, font, colours, alignment, a
 * header column span and a border width. CreateTablePage lays out the header and as many of the
 * rows still to place as fit in the area, until AllTablePagesCreated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Gios.Pdf
{
    public enum BorderType
    {
        None,
        CompleteGrid,
        RowsAndColumns
    }

    public class PdfCell
    {
        internal PdfCell(Font font)
        {
            Font = font;
        }

        internal string Content { get; private set; } = "";
        internal Font Font { get; private set; }
        internal Color Foreground { get; private set; } = Color.Black;
        internal Color Background { get; private set; } = Color.White;
        internal ContentAlignment Alignment { get; private set; } = ContentAlignment.MiddleLeft;
        internal double BorderWidth { get; private set; } = -1;

        public int ColSpan { get; set; } = 1;

        public void SetContent(string sContent)
        {
            Content = sContent ?? "";
        }

        public void SetFont(Font font)
        {
            Font = font;
        }

        /// <summary>A number or other value as text, in the invariant culture.</summary>
        public void SetContent(object content)
        {
            SetContent(Convert.ToString(content, System.Globalization.CultureInfo.InvariantCulture));
        }

        public void SetForegroundColor(Color colour)
        {
            Foreground = colour;
        }

        public void SetColors(Color foreground, Color background)
        {
            Foreground = foreground;
            Background = background;
        }

        public void SetContentAlignment(ContentAlignment alignment)
        {
            Alignment = alignment;
        }

        internal void SetBorderWidth(double dWidth)
        {
            BorderWidth = dWidth;
        }
    }

    public class PdfCellRange
    {
        private readonly List<PdfCell> m_Cells;

        internal PdfCellRange(List<PdfCell> cells)
        {
            m_Cells = cells;
        }

        public PdfCell this[int index] { get { return m_Cells[index]; } }

        public void SetForegroundColor(Color colour)
        {
            m_Cells.ForEach(c => c.SetForegroundColor(colour));
        }

        public void SetColors(Color foreground, Color background)
        {
            m_Cells.ForEach(c => c.SetColors(foreground, background));
        }

        public void SetFont(Font font)
        {
            m_Cells.ForEach(c => c.SetFont(font));
        }

        public void SetContentAlignment(ContentAlignment alignment)
        {
            m_Cells.ForEach(c => c.SetContentAlignment(alignment));
        }

        /// <summary>Decimal points are not lined up here: the cells keep their content alignment.</summary>
        public void SetCellDecimalAlignment(int nPosition)
        {
        }

        /// <summary>Draws the range's cell borders dWidth wide; the second (offset) value is not used.</summary>
        public void SetCellBorderWidth(double dWidth, double dOffset)
        {
            m_Cells.ForEach(c => c.SetBorderWidth(dWidth));
        }
    }

    public class PdfTable
    {
        private readonly PdfCell[,] m_Cells;
        private double[] m_Widths;
        private int m_NextRow;

        internal PdfTable(PdfDocument document, Font font, int nRows, int nColumns, double dCellPadding)
        {
            Document = document;
            Padding = dCellPadding;
            m_Cells = new PdfCell[nRows + 1, nColumns];
            for (int r = 0; r <= nRows; r++)
                for (int c = 0; c < nColumns; c++)
                    m_Cells[r, c] = new PdfCell(font);
            m_Widths = new double[nColumns];
            for (int c = 0; c < nColumns; c++) m_Widths[c] = 1;
            HeadersRow = Range(-1, 0, -1, nColumns - 1);
            Columns = new PdfCellRange[nColumns];
            for (int c = 0; c < nColumns; c++) Columns[c] = Range(0, c, nRows - 1, c);
        }

        internal PdfDocument Document { get; }
        internal double Padding { get; }
        internal Color BorderColour { get; private set; } = Color.Black;
        internal double BorderWidth { get; private set; }
        internal int RowCount { get { return m_Cells.GetLength(0) - 1; } }
        internal int ColumnCount { get { return m_Cells.GetLength(1); } }

        public PdfCellRange HeadersRow { get; }
        public PdfCellRange[] Columns { get; }
        public bool AllTablePagesCreated { get { return m_NextRow >= RowCount; } }

        /// <summary>The body rows, each as a range of its cells.</summary>
        public PdfCellRange[] Rows
        {
            get
            {
                PdfCellRange[] rows = new PdfCellRange[RowCount];
                for (int r = 0; r < RowCount; r++) rows[r] = Range(r, 0, r, ColumnCount - 1);
                return rows;
            }
        }

        /// <summary>Body cell; row -1 is the header row.</summary>
        public PdfCell Cell(int row, int column)
        {
            return m_Cells[row + 1, column];
        }

        public PdfCellRange CellRange(int startRow, int startColumn, int endRow, int endColumn)
        {
            return Range(startRow, startColumn, endRow, endColumn);
        }

        private PdfCellRange Range(int startRow, int startColumn, int endRow, int endColumn)
        {
            List<PdfCell> cells = new List<PdfCell>();
            for (int r = startRow; r <= endRow; r++)
                for (int c = startColumn; c <= endColumn; c++)
                    cells.Add(Cell(r, c));
            return new PdfCellRange(cells);
        }

        public void SetColors(Color foreground, Color background)
        {
            for (int r = 0; r < RowCount; r++)
                for (int c = 0; c < ColumnCount; c++)
                    Cell(r, c).SetColors(foreground, background);
        }

        public void SetBorders(Color colour, double dWidth, BorderType type)
        {
            BorderColour = colour;
            BorderWidth = type == BorderType.None ? 0 : dWidth;
        }

        public void SetColumnsWidth(int[] widths)
        {
            m_Widths = Array.ConvertAll(widths, w => (double)w);
        }

        internal double RowHeight(int row)
        {
            double h = 0;
            for (int c = 0; c < ColumnCount; c++) h = Math.Max(h, PdfPage.LineHeight(Cell(row, c).Font));
            return h + 2 * Padding;
        }

        internal double ColumnWidth(int column, double dTableWidth)
        {
            double total = 0;
            foreach (double w in m_Widths) total += w;
            return dTableWidth * m_Widths[column] / total;
        }

        public PdfTablePage CreateTablePage(PdfArea area)
        {
            int first = m_NextRow;
            double y = area.PosY + RowHeight(-1);
            while (m_NextRow < RowCount && (m_NextRow == first || y + RowHeight(m_NextRow) <= area.PosY + area.Height))
            {
                y += RowHeight(m_NextRow);
                m_NextRow++;
            }
            return new PdfTablePage(this, area, first, m_NextRow - 1);
        }
    }

    public class PdfTablePage
    {
        private readonly PdfTable m_Table;
        private readonly PdfArea m_Area;
        private readonly int m_FirstRow;

        internal PdfTablePage(PdfTable table, PdfArea area, int firstRow, int lastRow)
        {
            m_Table = table;
            m_Area = area;
            m_FirstRow = firstRow;
            LastRow = lastRow;
        }

        public int LastRow { get; }

        /// <summary>Whether the body row is laid out on this page.</summary>
        public bool ContainsRow(int row)
        {
            return row >= m_FirstRow && row <= LastRow;
        }

        /// <summary>Area of a cell of this page in points; row -1 is the header row.</summary>
        public PdfArea CellArea(int row, int column)
        {
            double y = m_Area.PosY;
            if (row >= 0)
            {
                y += m_Table.RowHeight(-1);
                for (int r = m_FirstRow; r < row; r++) y += m_Table.RowHeight(r);
            }
            double x = m_Area.PosX;
            for (int c = 0; c < column; c++) x += m_Table.ColumnWidth(c, m_Area.Width);
            double w = 0;
            int span = Math.Min(m_Table.Cell(row, column).ColSpan, m_Table.ColumnCount - column);
            for (int c = column; c < column + span; c++) w += m_Table.ColumnWidth(c, m_Area.Width);
            return new PdfArea(x, y, w, m_Table.RowHeight(row));
        }

        internal void Draw(PdfPage page)
        {
            List<int> rows = new List<int> { -1 };
            for (int r = m_FirstRow; r <= LastRow; r++) rows.Add(r);
            foreach (int r in rows)
            {
                for (int c = 0; c < m_Table.ColumnCount; c += Math.Max(1, m_Table.Cell(r, c).ColSpan))
                {
                    PdfCell cell = m_Table.Cell(r, c);
                    PdfArea a = CellArea(r, c);
                    page.FillRectangle(cell.Background, a);
                    double p = m_Table.Padding;
                    page.DrawText(cell.Font, cell.Foreground, new PdfArea(a.PosX + p, a.PosY + p, a.Width - 2 * p, a.Height - 2 * p), cell.Alignment, cell.Content);
                    double border = cell.BorderWidth >= 0 ? cell.BorderWidth : m_Table.BorderWidth;
                    if (border > 0) page.StrokeRectangle(m_Table.BorderColour, border, a);
                }
            }
        }
    }
}
