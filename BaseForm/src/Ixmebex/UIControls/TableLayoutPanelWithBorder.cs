/*
 * A table layout panel that draws its own cell grid in the grid colour of the current day/night
 * scheme: every cell is outlined by one-pixel lines, each line drawn once, and the panel is double
 * buffered so the grid does not flicker while rows are added.
 */
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.Colours;

namespace Ixmebex.UIControls
{
    public class TableLayoutPanelWithBorder : TableLayoutPanel
    {
        public TableLayoutPanelWithBorder()
        {
            DoubleBuffered = true;
        }

        protected override void OnCellPaint(TableLayoutCellPaintEventArgs e)
        {
            base.OnCellPaint(e);
            Rectangle cell = e.CellBounds;
            using (Pen pen = new Pen(ApplicationColours.Scheme.GridColor))
            {
                e.Graphics.DrawLine(pen, cell.Left, cell.Top, cell.Left, cell.Bottom - 1);
                e.Graphics.DrawLine(pen, cell.Left, cell.Top, cell.Right - 1, cell.Top);
                if (e.Column == ColumnCount - 1)
                {
                    e.Graphics.DrawLine(pen, cell.Right - 1, cell.Top, cell.Right - 1, cell.Bottom - 1);
                }
                if (e.Row == RowCount - 1)
                {
                    e.Graphics.DrawLine(pen, cell.Left, cell.Bottom - 1, cell.Right - 1, cell.Bottom - 1);
                }
            }
        }
    }
}
