/*
 * Draws the slider's thumb as a closed five-sided marker that points left. It is centred
 * vertically on the current position and horizontally on the track's left edge. Update reads the
 * slider element's dragging and hover flags, and each call replaces the previous drawing. The
 * static GetThumbRect computes the same rectangle from explicit bounds and range.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Ixmebex.WpfControls
{
	class ThumbVisual : DrawingVisual
	{
		#region Member Data
		private SliderElement m_SliderElement = null;
		static readonly double ThumbHeight = 24;
		static readonly double ThumbWidth = 40;
		#endregion Member Data

		#region Constructor
		public ThumbVisual(SliderElement se)
		{
			m_SliderElement = se;

			Update();
		}
		#endregion Constructor

		#region Member Functions
		public void Update()
		{
			DrawingContext dc = RenderOpen();
			
			Rect thumbRect = GetThumbRect();

			// A thicker outline shows that a drag is in progress.
			Pen lineGridPen = new Pen(Brushes.LightSkyBlue, m_SliderElement.Dragging ? 2.0 : 1.0);

			PathGeometry boxGeometry = new PathGeometry();
			PathFigure thumbPath = new PathFigure();

			// The path starts at the middle of the left side, which is the tip. The listed points
			// then trace a box that begins 10.5 units to the right, and the half-unit offsets put
			// its edges on pixel centres.
			thumbPath.StartPoint = new Point(thumbRect.Left, thumbRect.Top + thumbRect.Height / 2);

			Point[] points = new Point[] {
				new Point((int)thumbRect.Left + 10.5, (int)thumbRect.Top + 0.5),
				new Point((int)thumbRect.Right - 0.5, (int)thumbRect.Top + 0.5),
				new Point((int)thumbRect.Right - 0.5, (int)thumbRect.Bottom - 0.5),
				new Point((int)thumbRect.Left + 10.5, (int)thumbRect.Bottom - 0.5),
			};

			PolyLineSegment polyLineSegment = new PolyLineSegment();

			polyLineSegment.Points = new PointCollection(points);

			thumbPath.Segments.Add(polyLineSegment);
			
			thumbPath.IsClosed = true;
			boxGeometry.Figures.Add(thumbPath);

			Brush brush = Brushes.Black;
			// Hovering fills the thumb with dark blue instead of black.
			if (m_SliderElement.MouseOverThumb)
			{
				brush = new SolidColorBrush(Color.FromRgb(20, 20, 90));
			}

			dc.DrawGeometry(brush, lineGridPen, boxGeometry);
            dc.Close();
		}

		public Rect GetThumbRect()
		{
			Rect trackRect = TrackVisual.GetTrackRect(m_SliderElement.Bounds);
			return GetThumbRect(m_SliderElement, trackRect, m_SliderElement.Minimum, m_SliderElement.Maximum, m_SliderElement.Position);
		}

		public static Rect GetThumbRect(SliderElement sliderElement, Rect trackRect, double min, double max, double pos)
		{
			Rect thumbRect = trackRect;
			// Out-of-range positions are clamped, so the thumb stays at the matching end of the
			// track.
			if (pos < min)
			{
				pos = min;
			}

			if (pos > max)
			{
				pos = max;
			}

			int axisPosition = (int)Math.Round(sliderElement.ConvertPositionValueToPixels(pos));
			// Moving X left by half the width centres the 40-wide thumb on the track's left edge.
			// Y centres the 24-unit height on the rounded position, so a position at pixel 100
			// gives a rectangle from 88 to 112.
			thumbRect.X -= ThumbWidth / 2 + 0.5;
			thumbRect.Y = axisPosition - ThumbHeight / 2;
			thumbRect.Width = ThumbWidth;
			thumbRect.Height = ThumbHeight;
			return thumbRect;
		}
		#endregion Member Functions
	}
}
