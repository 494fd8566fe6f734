/*
 * Draws the black background of an address grid over the whole element.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.UIControls
{
    public class BackgroundDrawingVisual : DrawingVisual, IVisual
    {
        private readonly FastAddressGridElement m_VisualHost;

        public BackgroundDrawingVisual(FastAddressGridElement visualHost)
        {
            m_VisualHost = visualHost;
        }

        public void Update()
        {
            DrawingContext dc = RenderOpen();
            dc.DrawRectangle(Brushes.Black, null, new Rect(0, 0, m_VisualHost.ActualWidth, m_VisualHost.ActualHeight));
            dc.Close();
        }
    }
}
