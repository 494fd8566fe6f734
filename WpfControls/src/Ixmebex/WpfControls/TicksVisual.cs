/*
 * Draws the slider's scale: a short horizontal line for each value in a fixed set, with the value
 * as a label to its left. The constructor copies the fixed values, drops those below the slider's
 * minimum once, and draws. Update redraws everything and skips values above the maximum. Vertical
 * placement comes from the slider element's value-to-pixel conversion, and the horizontal strip is
 * placed relative to the track rectangle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Ixmebex.WpfControls
{
    class TicksVisual : DrawingVisual
    {
		#region Member Data
		private SliderElement m_SliderElement = null;
		public double[] FixedTicks = { 0, 10, 25, 50, 100, 200, 500, 1000, 2000, 4000, 8000, 16000, 32000 };
		public List<double> Ticks = new List<double>();
		#endregion Member Data

		#region Constructor
		public TicksVisual(SliderElement se)
        {
			m_SliderElement = se;

			Ticks.Clear();
			Ticks.AddRange(FixedTicks);

			// Leading values below a positive minimum are removed only here, so with a minimum of
			// 30 the list starts at 50.
			if (m_SliderElement.Minimum > 0)
			{
				while (Ticks.Count > 0 && Ticks[0] < m_SliderElement.Minimum)
				{
					Ticks.RemoveAt(0);
				}
			}

			Update();
        }
		#endregion Constructor

		#region Helpers
		public void Update()
        {
			DrawingContext dc = RenderOpen();

            Pen lineGridPen = new Pen(Brushes.LightSkyBlue, 1.0);
            Pen linebluePen = new Pen(Brushes.LightSkyBlue, 3);

			Rect ticksRect = GetTicksRect();
            foreach (double value in this.Ticks)
			{
				if (value <= m_SliderElement.Maximum)
				{
					// Truncating to a whole pixel and adding 0.5 puts the 1-unit line on a pixel
					// centre so it draws crisp; a position of 123.8 draws at 123.5.
					double axisPosition = (int)m_SliderElement.ConvertPositionValueToPixels(value) + 0.5;
					Point p1 = new Point(ticksRect.Left, axisPosition);
					Point p2 = new Point(ticksRect.Right, axisPosition);
					dc.DrawLine(lineGridPen, p1, p2);

					FormattedText txt = new FormattedText(
						value.ToString(),
						System.Globalization.CultureInfo.CurrentCulture,
                            System.Windows.FlowDirection.LeftToRight,
						new Typeface("Verdana"),
						12,
                        Brushes.LightSkyBlue,
						VisualTreeHelper.GetDpi(this).PixelsPerDip);

					Size size = new Size(txt.Width, txt.Height);
					// The label ends 5 units left of the tick line and is centred vertically on
					// it.
					Point point = new Point(p1.X - size.Width - 5, p1.Y - size.Height / 2);

					dc.DrawText(txt, point);
				}
			}

			dc.Close();
        }

        private Size ConvertDIUToPixels(Size diu)
        {
            Size pixelSize = new Size(0.0, 0.0);

            using (var graphics = System.Drawing.Graphics.FromHwnd(IntPtr.Zero))
            {
                // Scales by the screen DPI over 96 and truncates the result, so at 144 DPI a label
                // 30 units wide becomes 45.
                pixelSize.Width  = (int)((diu.Width * graphics.DpiX) / 96);
                pixelSize.Height = (int)((diu.Height * graphics.DpiY) / 96);
            }

            return pixelSize;
        }

		public Rect GetTicksRect()
		{
			return GetTicksRect(m_SliderElement.Bounds);
		}
		public static Rect GetTicksRect(Rect bounds)
		{
			Rect ticksRect = TrackVisual.GetTrackRect(bounds);

			// The tick strip sits 40 units left of the track's left edge and is 18 units wide.
			ticksRect.X -= 40;
			ticksRect.Width = 18;

			return ticksRect;
		}

		#endregion Helpers
	}
}
