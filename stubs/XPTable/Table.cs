/*
 * Stand-in for the table library's table control (XPTable.Models.Table): a plain WinForms grid
 * that shows its ColumnModel's headers and its TableModel's rows. It draws the header, each cell's
 * image(s) and text, the grid lines and the selected rows, scrolls vertically, selects rows on
 * click (Ctrl toggles when MultiSelect), raises CellImageClick when a click lands on a cell's
 * image and CellDoubleClick on a double click, forwards the model's SelectionChanged, and sorts
 * rows by a column's text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using XPTable.Events;

namespace XPTable.Models
{
    public class Table : Control, ISupportInitialize
    {
        private readonly VScrollBar m_ScrollBar = new VScrollBar();
        private ColumnModel m_ColumnModel;
        private TableModel m_TableModel;
        private int m_SortedColumn = -1;

        public Table()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            m_ScrollBar.Dock = DockStyle.Right;
            m_ScrollBar.Visible = false;
            m_ScrollBar.ValueChanged += (s, e) => Invalidate();
            Controls.Add(m_ScrollBar);
        }

        public event SelectionEventHandler SelectionChanged;
        public event CellMouseEventHandler CellImageClick;
        public event CellMouseEventHandler CellDoubleClick;

        public ColumnModel ColumnModel
        {
            get { return m_ColumnModel; }
            set { m_ColumnModel = value; Model_Changed(this, EventArgs.Empty); }
        }

        public TableModel TableModel
        {
            get { return m_TableModel; }
            set
            {
                if (m_TableModel != null)
                {
                    m_TableModel.Changed -= Model_Changed;
                    m_TableModel.SelectionChanged -= Model_SelectionChanged;
                }
                m_TableModel = value;
                if (m_TableModel != null)
                {
                    m_TableModel.Changed += Model_Changed;
                    m_TableModel.SelectionChanged += Model_SelectionChanged;
                }
                Model_Changed(this, EventArgs.Empty);
            }
        }

        public BorderStyle BorderStyle { get; set; } = BorderStyle.Fixed3D;
        public bool ColumnResizing { get; set; } = true;
        public bool FullRowSelect { get; set; }
        public bool MultiSelect { get; set; }
        public bool HideSelection { get; set; }
        public bool EnableToolTips { get; set; }
        public Color GridColor { get; set; } = SystemColors.Control;
        public GridLines GridLines { get; set; }
        public GridLineStyle GridLineStyle { get; set; }
        public Font HeaderFont { get; set; }
        public ColumnHeaderStyle HeaderStyle { get; set; } = ColumnHeaderStyle.Clickable;
        public ImageList ImageList { get; set; }
        public string NoItemsText { get; set; } = string.Empty;
        public SelectionStyle SelectionStyle { get; set; }
        public Color SortedColumnBackColor { get; set; } = Color.Empty;
        public CellPos LastMouseCell { get; private set; } = new CellPos(-1, -1);
        public CellPos FocusedCell { get; set; } = new CellPos(-1, -1);

        /// <summary>The selected rows, in row order.</summary>
        public Row[] SelectedItems
        {
            get { return m_TableModel == null ? new Row[0] : m_TableModel.Selections.SelectedItems; }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Model_Changed(this, EventArgs.Empty);
        }

        /// <summary>Orders the rows by the text of the cells in the column (stable when asked).</summary>
        public void Sort(int column, SortOrder sortOrder, bool stable)
        {
            if (m_TableModel == null || sortOrder == SortOrder.None)
            {
                return;
            }
            int sign = sortOrder == SortOrder.Descending ? -1 : 1;
            m_TableModel.Rows.Sort((a, b) => sign * string.Compare(TextAt(a, column), TextAt(b, column), StringComparison.CurrentCulture));
            m_SortedColumn = column;
        }

        private static string TextAt(Row row, int column)
        {
            return column >= 0 && column < row.Cells.Count ? row.Cells[column].DisplayText : string.Empty;
        }

        private int HeaderHeight
        {
            get { return m_ColumnModel == null ? 0 : m_ColumnModel.HeaderHeight; }
        }

        private int RowHeight
        {
            get { return m_TableModel == null ? 15 : Math.Max(1, m_TableModel.RowHeight); }
        }

        private void Model_Changed(object sender, EventArgs e)
        {
            int rows = m_TableModel == null ? 0 : m_TableModel.Rows.Count;
            int visible = Math.Max(1, (ClientSize.Height - HeaderHeight) / RowHeight);
            m_ScrollBar.Visible = rows > visible;
            m_ScrollBar.Maximum = Math.Max(0, rows - 1);
            m_ScrollBar.LargeChange = visible;
            if (m_ScrollBar.Value > Math.Max(0, rows - visible))
            {
                m_ScrollBar.Value = Math.Max(0, rows - visible);
            }
            if (IsHandleCreated)
            {
                Invalidate();
            }
        }

        private void Model_SelectionChanged(object sender, SelectionEventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Model_Changed(this, EventArgs.Empty);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (m_ScrollBar.Visible)
            {
                int top = m_ScrollBar.Maximum - m_ScrollBar.LargeChange + 1;
                m_ScrollBar.Value = Math.Max(0, Math.Min(top, m_ScrollBar.Value - Math.Sign(e.Delta) * 3));
            }
        }

        /// <summary>Row and column under a point in the client area, or -1 for each.</summary>
        private CellPos HitTest(Point p, out Rectangle cellBounds)
        {
            cellBounds = Rectangle.Empty;
            if (m_TableModel == null || m_ColumnModel == null || p.Y < HeaderHeight)
            {
                return new CellPos(-1, -1);
            }
            int row = (p.Y - HeaderHeight) / RowHeight + m_ScrollBar.Value;
            if (row >= m_TableModel.Rows.Count)
            {
                return new CellPos(-1, -1);
            }
            int left = 0;
            for (int c = 0; c < m_ColumnModel.Columns.Count; c++)
            {
                int width = m_ColumnModel.Columns[c].Width;
                if (p.X >= left && p.X < left + width)
                {
                    cellBounds = new Rectangle(left, HeaderHeight + (row - m_ScrollBar.Value) * RowHeight, width, RowHeight);
                    return new CellPos(row, c);
                }
                left += width;
            }
            return new CellPos(row, -1);
        }

        private Cell CellAt(CellPos pos)
        {
            if (pos.Row < 0 || pos.Column < 0)
            {
                return null;
            }
            Row row = m_TableModel.Rows[pos.Row];
            return pos.Column < row.Cells.Count ? row.Cells[pos.Column] : null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            CellPos pos = HitTest(e.Location, out Rectangle bounds);
            LastMouseCell = pos;
            if (pos.Row < 0 || e.Button != MouseButtons.Left)
            {
                return;
            }
            Row row = m_TableModel.Rows[pos.Row];
            if (MultiSelect && (ModifierKeys & Keys.Control) != 0)
            {
                m_TableModel.Selections.Toggle(row);
            }
            else
            {
                m_TableModel.Selections.SetSelection(new[] { row });
            }
            FocusedCell = pos;
            Cell cell = CellAt(pos);
            Column column = pos.Column >= 0 ? m_ColumnModel.Columns[pos.Column] : null;
            if (cell != null && IsImageColumn(column) && cell.Image != null)
            {
                Rectangle image = ImageBounds(new Rectangle(bounds.Left + cell.Indent, bounds.Top, bounds.Width, bounds.Height), cell.Image);
                if (image.Contains(e.Location))
                {
                    CellImageClick?.Invoke(this, new CellMouseEventArgs(cell, pos.Row, pos.Column, e));
                }
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            CellPos pos = HitTest(e.Location, out Rectangle bounds);
            Cell cell = CellAt(pos);
            if (cell != null)
            {
                CellDoubleClick?.Invoke(this, new CellMouseEventArgs(cell, pos.Row, pos.Column, e));
            }
        }

        private static bool IsImageColumn(Column column)
        {
            return column is ImageColumn || column is DoubleImageColumn;
        }

        private static Rectangle ImageBounds(Rectangle cell, Image image)
        {
            int size = Math.Min(cell.Height - 2, image == null ? cell.Height : Math.Max(image.Height, 1));
            return new Rectangle(cell.Left + 2, cell.Top + (cell.Height - size) / 2, size, size);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);
            int width = ClientSize.Width - (m_ScrollBar.Visible ? m_ScrollBar.Width : 0);
            Font headerFont = HeaderFont ?? Font;
            using (Pen grid = new Pen(GridColor))
            using (Brush fore = new SolidBrush(ForeColor))
            {
                grid.DashStyle = GridLineStyle == GridLineStyle.Dot ? DashStyle.Dot : GridLineStyle == GridLineStyle.Dash ? DashStyle.Dash : DashStyle.Solid;
                if (m_ColumnModel != null && HeaderHeight > 0)
                {
                    g.FillRectangle(SystemBrushes.Control, 0, 0, width, HeaderHeight);
                    int left = 0;
                    foreach (Column column in m_ColumnModel.Columns)
                    {
                        Rectangle r = new Rectangle(left, 0, column.Width, HeaderHeight);
                        g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                        TextRenderer.DrawText(g, column.Text, headerFont, r, SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left);
                        left += column.Width;
                    }
                }
                if (m_TableModel == null || m_ColumnModel == null)
                {
                    return;
                }
                if (m_TableModel.Rows.Count == 0)
                {
                    TextRenderer.DrawText(g, NoItemsText, Font, new Rectangle(0, HeaderHeight, width, RowHeight * 2), ForeColor, TextFormatFlags.HorizontalCenter);
                    return;
                }
                int rowHeight = RowHeight;
                int y = HeaderHeight;
                bool showSelection = !HideSelection || Focused;
                for (int r = m_ScrollBar.Value; r < m_TableModel.Rows.Count && y < ClientSize.Height; r++, y += rowHeight)
                {
                    Row row = m_TableModel.Rows[r];
                    bool selected = showSelection && m_TableModel.Selections.IsSelected(row);
                    int left = 0;
                    for (int c = 0; c < m_ColumnModel.Columns.Count; c++)
                    {
                        Column column = m_ColumnModel.Columns[c];
                        Rectangle bounds = new Rectangle(left, y, column.Width, rowHeight);
                        left += column.Width;
                        if (selected)
                        {
                            g.FillRectangle(SystemBrushes.Highlight, bounds);
                        }
                        else if (c == m_SortedColumn && !SortedColumnBackColor.IsEmpty)
                        {
                            using (Brush b = new SolidBrush(SortedColumnBackColor))
                            {
                                g.FillRectangle(b, bounds);
                            }
                        }
                        if (c >= row.Cells.Count)
                        {
                            continue;
                        }
                        DrawCell(g, row.Cells[c], column, bounds, selected);
                    }
                    if (GridLines == GridLines.Rows || GridLines == GridLines.Both)
                    {
                        g.DrawLine(grid, 0, y + rowHeight - 1, left, y + rowHeight - 1);
                    }
                }
                if (GridLines == GridLines.Columns || GridLines == GridLines.Both)
                {
                    int left = 0;
                    foreach (Column column in m_ColumnModel.Columns)
                    {
                        left += column.Width;
                        g.DrawLine(grid, left - 1, HeaderHeight, left - 1, y);
                    }
                }
            }
        }

        private void DrawCell(Graphics g, Cell cell, Column column, Rectangle bounds, bool selected)
        {
            if (!selected && !cell.BackColor.IsEmpty)
            {
                using (Brush back = new SolidBrush(cell.BackColor))
                {
                    g.FillRectangle(back, bounds);
                }
            }
            Rectangle text = new Rectangle(bounds.Left + cell.Indent, bounds.Top, Math.Max(0, bounds.Width - cell.Indent), bounds.Height);
            if (IsImageColumn(column))
            {
                Image[] images = column is DoubleImageColumn ? new[] { cell.Image, cell.Image2 } : new[] { cell.Image };
                foreach (Image image in images)
                {
                    Rectangle r = ImageBounds(text, image);
                    if (image != null)
                    {
                        g.DrawImage(image, r);
                        if (image == cell.Image2 && cell.Image2Mask != null)
                        {
                            g.DrawImage(cell.Image2Mask, r);
                        }
                    }
                    text = new Rectangle(r.Right + 2, text.Top, Math.Max(0, text.Right - r.Right - 2), text.Height);
                }
            }
            Color colour = selected ? SystemColors.HighlightText : !cell.Enabled ? SystemColors.GrayText : cell.ForeColor.IsEmpty ? ForeColor : cell.ForeColor;
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | (column is NumberColumn ? TextFormatFlags.Right : TextFormatFlags.Left);
            TextRenderer.DrawText(g, cell.DisplayText, Font, text, colour, flags);
        }
    }
}
