/*
 * Draws the grid lines of the host TableElement: one horizontal line per row boundary and one
 * vertical line per column boundary, reaching to the edges of GridRect. The outer border lines use
 * the full SteelBlue pen and the inner lines a half-opacity copy. Update reads RowCount,
 * ColumnCount, RowHeight and ColumnWidth from the host, so it must run again after any of these
 * change.
 */
using System.Windows.Media;
using System.Windows;

namespace WpfControlGrid
{
    // this visual handles the cell lines
    public class GridDrawingVisual : DrawingVisual, IVisual
    {
        private static Brush m_ThickBrush = Brushes.SteelBlue;

        private TableElement m_VisualHost;

        public GridDrawingVisual(TableElement visualHost)
        {
            m_VisualHost = visualHost;
        }

        public void Update()
        {
            try
            {
                // Returning before RenderOpen keeps whatever was drawn last, so a host with no
                // size leaves the old lines on screen.
                if ((m_VisualHost.ColumnWidth <= 0) || (m_VisualHost.RowHeight <= 0))
                {
                    return;
                }

                DrawingContext dc = this.RenderOpen();
                double norm_thickness = 1.0;
                double thin_thickness = 1.0;
                // Clone gives a copy that can be changed; the shared Brushes.SteelBlue is frozen,
                // and setting Opacity on it would throw.
                Brush thin_brush = m_ThickBrush.Clone();
                thin_brush.Opacity = 0.5;
                Pen norm_pen = new Pen(m_ThickBrush, norm_thickness);
                Pen thin_pen = new Pen(thin_brush, thin_thickness);
                // pen offset to allow the 1 pixel
                // appear full thickness 
                double halfPenOffset = (0.0 + 0.5);
                double round_value = 0.0;
                Rect boundaryBox = m_VisualHost.GridRect;

                // row lines
                for (int xx = 0; xx <= m_VisualHost.RowCount; xx++)
                {
                    int YY = xx * m_VisualHost.RowHeight;
                    Point ptLeft = new Point(0.0 + round_value, YY + halfPenOffset);
                    Point ptRight = new Point(boundaryBox.Right + round_value, YY + halfPenOffset);

                    // get the border lines to be solid
                    Pen pen = (xx == 0) || (xx == m_VisualHost.RowCount) ? norm_pen : thin_pen;
                    dc.DrawLine(pen, ptLeft, ptRight);
                }

                // column lines
                for (int xx = 0; xx <= m_VisualHost.ColumnCount; xx++)
                {
                    // The loop runs to ColumnCount inclusive, so 8 columns draw 9 lines.
                    int XX = xx * m_VisualHost.ColumnWidth;
                    Point ptTop = new Point(XX + halfPenOffset, 0.0 + round_value);
                    Point ptBot = new Point(XX + halfPenOffset, boundaryBox.Bottom + round_value);
                    // get the border lines to be solid
                    Pen pen = (xx == 0) || (xx == m_VisualHost.ColumnCount) ? norm_pen : thin_pen;
                    dc.DrawLine(pen, ptTop, ptBot);
                }

                dc.Close();
            }
            catch
            {
            }
        }
    };
}
