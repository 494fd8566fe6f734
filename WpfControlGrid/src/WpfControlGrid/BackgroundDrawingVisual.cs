/*
 * Paints the host's ClientRect solid black as the bottom layer. Each Update replaces this visual's
 * previous drawing, so it must be called again after the host's ClientRect changes.
 */
using System.Windows.Media;
using System.Windows;

namespace WpfControlGrid
{
    // this visual handles everyting to do with the background - the black background
    public class BackgroundDrawingVisual : DrawingVisual, IVisual
    {
        private static Brush m_BackgroundBrush = Brushes.Black;
        private TableElement m_VisualHost;

        public BackgroundDrawingVisual(TableElement visualHost)
        {
            m_VisualHost = visualHost;
        }

        public void Update()
        {
            DrawingContext dc = this.RenderOpen();
            dc.DrawRectangle(m_BackgroundBrush, null, m_VisualHost.ClientRect);
            dc.Close();
        }
    }
}
