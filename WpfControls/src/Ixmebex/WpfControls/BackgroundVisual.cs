/*
 * Fills the slider's whole Bounds with black, once on construction and again on each Update.
 * RenderOpen replaces the previous drawing each time.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    internal class BackgroundVisual : DrawingVisual
    {
        private SliderElement m_SliderElement;

        public BackgroundVisual(SliderElement se)
        {
            m_SliderElement = se;
            Update();
        }

        public void Update()
        {
            DrawingContext dc = this.RenderOpen();

            dc.DrawRectangle(Brushes.Black, null, m_SliderElement.Bounds);

            dc.Close();
        }
    }
}
