/*
 * Draws the slider track as an outlined rounded rectangle with a thicker line down its centre. It
 * also supplies the track rectangle that the slider's hit testing and value conversions use.
 */
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
    internal class TrackVisual : DrawingVisual
    {
        private SliderElement m_SliderElement;

        public TrackVisual(SliderElement se)
        {
            m_SliderElement = se;
            Update();
        }

        public void Update()
        {
            DrawingContext dc = this.RenderOpen();

            Pen outerPen = new Pen(Brushes.LightSkyBlue, 1.0);
            Pen innerPen = new Pen(Brushes.LightSkyBlue, 3.0);

            Rect rTrack = GetTrackRect();
            dc.DrawRoundedRectangle(Brushes.Black, outerPen, rTrack, 2, 2);

            // Coordinates are truncated and offset by 0.5 to land on pixel centres. With the track
            // at x 90.5 and width 8, the line runs at x 94.5, 3 pixels in from each end.
            Point start = new Point((int)(rTrack.Left + rTrack.Width / 2) + 0.5, (int)(rTrack.Top + 3) + 0.5);
            Point finish = new Point((int)(rTrack.Left + rTrack.Width / 2) + 0.5, (int)(rTrack.Bottom - 3) + 0.5);
            dc.DrawLine(innerPen, start, finish);

            dc.Close();
        }

        public Rect GetTrackRect()
        {
            return GetTrackRect(m_SliderElement.Bounds);
        }

        /// <summary>
        /// The track is 8 wide, placed 90 from the left and inset 20 at top and bottom; bounds of
        /// 120 by 300 give (90.5, 20.5, 8, 260).
        /// </summary>
        public static Rect GetTrackRect(Rect bounds)
        {
            Rect rTrack = bounds;
            rTrack.X = (int)(rTrack.X + 90) + 0.5;
            rTrack.Y = (int)(rTrack.Y + 20) + 0.5;
            rTrack.Width = 8;
            rTrack.Height = (int)(rTrack.Height - 40);

            return rTrack;
        }
    }
}
