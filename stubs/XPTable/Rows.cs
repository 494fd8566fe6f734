/*
 * Stand-in for the table library's rows and cells (XPTable.Models): a row holds its cells and
 * knows its index in its table model; a cell holds its text, value (Data), images, colours, indent
 * and tag, knows its index in its row, and has the tables showing it redraw when it changes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

namespace XPTable.Models
{
    public class Cell
    {
        private string m_Text = string.Empty;
        private object m_Data;
        private bool m_Enabled = true;
        private int m_Indent;
        private Color m_ForeColor = Color.Empty;
        private Color m_BackColor = Color.Empty;
        private Image m_Image;
        private Image m_Image2;
        private Image m_Image2Mask;

        internal Row Row { get; set; }

        public object Tag { get; set; }
        public bool Editable { get; set; } = true;
        public string Text { get { return m_Text; } set { Set(ref m_Text, value); } }
        public object Data { get { return m_Data; } set { Set(ref m_Data, value); } }
        public bool Enabled { get { return m_Enabled; } set { Set(ref m_Enabled, value); } }
        public int Indent { get { return m_Indent; } set { Set(ref m_Indent, value); } }
        public Color ForeColor { get { return m_ForeColor; } set { Set(ref m_ForeColor, value); } }
        public Color BackColor { get { return m_BackColor; } set { Set(ref m_BackColor, value); } }
        public Image Image { get { return m_Image; } set { Set(ref m_Image, value); } }
        public Image Image2 { get { return m_Image2; } set { Set(ref m_Image2, value); } }
        public Image Image2Mask { get { return m_Image2Mask; } set { Set(ref m_Image2Mask, value); } }

        /// <summary>Position in the owning row's cells, or -1.</summary>
        public int Index
        {
            get { return Row == null ? -1 : Row.Cells.IndexOf(this); }
        }

        /// <summary>The text shown: Text, else the value.</summary>
        internal string DisplayText
        {
            get { return string.IsNullOrEmpty(m_Text) && m_Data != null ? m_Data.ToString() : m_Text; }
        }

        private void Set<T>(ref T field, T value)
        {
            field = value;
            Row?.Owner?.OnChanged();
        }
    }

    public class CellCollection : IEnumerable<Cell>
    {
        private readonly List<Cell> m_Cells = new List<Cell>();
        private readonly Row m_Row;

        internal CellCollection(Row row)
        {
            m_Row = row;
        }

        public int Count
        {
            get { return m_Cells.Count; }
        }

        public Cell this[int index]
        {
            get { return m_Cells[index]; }
        }

        public int IndexOf(Cell cell)
        {
            return m_Cells.IndexOf(cell);
        }

        public void AddRange(Cell[] cells)
        {
            foreach (Cell cell in cells)
            {
                cell.Row = m_Row;
            }
            m_Cells.AddRange(cells);
            m_Row.Owner?.OnChanged();
        }

        public IEnumerator<Cell> GetEnumerator()
        {
            return m_Cells.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return m_Cells.GetEnumerator();
        }
    }

    public class Row
    {
        public Row()
        {
            Cells = new CellCollection(this);
        }

        internal TableModel Owner { get; set; }

        public CellCollection Cells { get; }

        /// <summary>Position in the owning model's rows, or -1.</summary>
        public int Index
        {
            get { return Owner == null ? -1 : Owner.Rows.IndexOf(this); }
        }
    }

    public struct CellPos
    {
        public CellPos(int row, int column)
        {
            Row = row;
            Column = column;
        }

        public int Row { get; }
        public int Column { get; }
    }
}
