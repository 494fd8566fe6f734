/*
 * Paints the solid black backdrop that sits as the first visual in MiniViewerElement's collection,
 * beneath all rows.
 */
using System;

using System.Windows;
using System.Windows.Media;

using Ixmebex.Helpers;

namespace Ixmebex.WpfControls
{
    //================================================
    // CLass BackgroundVisual
    // Simply draws the background to the MiniViewer
    //================================================
    public class BackgroundVisual : DrawingVisual, IVisual
    {
        private MiniViewerElement m_MiniViewerElement;

        public BackgroundVisual(MiniViewerElement element) : base()
        {
            m_MiniViewerElement = element;
        }
        /// <summary>
        /// Called through UpdateVisuals. RenderOpen discards the previous drawing, and the
        /// rectangle follows the element's current Bounds, which are 50 by 50 until the canvas
        /// exists.
        /// </summary>
        public void Update()
        {
            DrawingContext dc = null;
            try
            {
                // Open the Visual for drawing.  Note that use of WPF drawing in drawing visuals as below uses less
                // memory during runtime (check WPF visualiser) than using bitmap manipulation approaches with LockBits and no repaints
                   dc = this.RenderOpen();
                   dc.DrawRectangle(Brushes.Black, null, m_MiniViewerElement.Bounds);
            }
            catch (System.Exception e)
            {
                WindowsEvent.Log(e);
            }
            finally
            {
                // Close is what commits the drawing, so it runs in finally even after a failed
                // draw, with its own logging.
                try
                {
                    if (dc != null)
                        dc.Close();
                }
                catch (System.Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }
        }
    }
}
