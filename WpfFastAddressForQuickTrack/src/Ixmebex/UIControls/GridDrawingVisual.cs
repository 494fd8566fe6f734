/*
 * Draws the lines of an address grid: solid steel-blue borders and half-opacity lines between the
 * rows and columns, over the grid's cell area. With no cell size yet the last drawing stays.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
    public class GridDrawingVisual : DrawingVisual, IVisual
    {
        private readonly FastAddressGridElement m_VisualHost;

        public GridDrawingVisual(FastAddressGridElement visualHost)
        {
            m_VisualHost = visualHost;
        }

        public void Update()
        {
            if ((m_VisualHost.ColumnWidth <= 0) || (m_VisualHost.RowHeight <= 0))
            {
                return;
            }

            Brush thinBrush = Brushes.SteelBlue.Clone();
            thinBrush.Opacity = 0.5;
            Pen borderPen = new Pen(Brushes.SteelBlue, 1.0);
            Pen thinPen = new Pen(thinBrush, 1.0);
            Rect grid = m_VisualHost.GridRect;
            // Half a pixel puts each one-pixel line on a whole device pixel.
            const double offset = 0.5;

            DrawingContext dc = RenderOpen();
            for (int row = 0; row <= m_VisualHost.RowCount; row++)
            {
                double y = row * m_VisualHost.RowHeight + offset;
                Pen pen = (row == 0 || row == m_VisualHost.RowCount) ? borderPen : thinPen;
                dc.DrawLine(pen, new Point(offset, y), new Point(grid.Right + offset, y));
            }
            for (int column = 0; column <= m_VisualHost.ColumnCount; column++)
            {
                double x = column * m_VisualHost.ColumnWidth + offset;
                Pen pen = (column == 0 || column == m_VisualHost.ColumnCount) ? borderPen : thinPen;
                dc.DrawLine(pen, new Point(x, offset), new Point(x, grid.Bottom + offset));
            }
            dc.Close();
        }
    }
}
