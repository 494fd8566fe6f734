/*
 * Renders a preview bitmap of one chart Y axis, with a grid, zigzag sample traces for the
 * observations on that axis, the axis name running vertically and a drag prompt. GetImageForYAxis
 * fills the background and then calls the private helpers in a fixed order: grid and axis lines,
 * then traces, then text last so it sits on top. All the helpers draw through one shared Graphics,
 * whose transform is reset after the rotated text.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Drawing.Imaging;
using Ixmebex.UIControls;
using Ixmebex.Colours;

namespace Ixmebex.UITools
{
	/// <summary>
	/// Creates small preview images of a chart Y axis.
	/// </summary>
	public class MiniChartImage
	{
		/// <summary>
		/// Width of the left strip that holds the axis name; also the vertical step of each zigzag
		/// segment.
		/// </summary>
		private const int Y_AXIS_MARGIN			= 15;
		/// <summary>
		/// Number of zigzag segments per trace, and also the pixel spacing between grid lines.
		/// </summary>
		private const int NUMBER_CHANNEL_SEGMENTS = 10;

		public MiniChartImage()
		{
		}

		/// <summary>
		/// Method to draw the axis and grid lines on the given graphic
		/// </summary>
		/// <param name="g">Graphics that will draw the image</param>
		/// <param name="width">Width of image in pixels</param>
		/// <param name="height">Height of image in pixels</param>
		private void DrawAxisLines(Graphics g, int width, int height)
		{
			int xPos	= Y_AXIS_MARGIN;
			int yPos	= 0;

			using (Pen drawboldPen = new Pen(ApplicationColours.Scheme.ForeColor, 2.0f))
			using (Pen drawthinPen = new Pen(Color.FromArgb(128, ApplicationColours.Scheme.GridColor), 1.0f))
			{
				// Vertical grid lines run every 10 px from the axis; e.g. width 60 gives lines at
				// x = 15, 25, 35, 45 and 55.
				for (; xPos < width; xPos += NUMBER_CHANNEL_SEGMENTS)
					g.DrawLine(drawthinPen, xPos, yPos, xPos, height - 2);

				xPos	= Y_AXIS_MARGIN;
				yPos	= height - 20;	// leave a line for time scale text
				for (; yPos > 0; yPos -= NUMBER_CHANNEL_SEGMENTS)
					g.DrawLine(drawthinPen, xPos, yPos, width, yPos);

				// The bold axes are drawn after the grid so grid lines don't cross them; the
				// bottom axis sits 2 px up so the 2 px pen stays inside the bitmap.
				g.DrawLine(drawboldPen, Y_AXIS_MARGIN, 0, Y_AXIS_MARGIN, height - 2);
				g.DrawLine(drawboldPen, Y_AXIS_MARGIN, height - 2, width, height - 2);
			}
		}

		/// <summary>
		/// Method to draw the lines in described colours for sample channels on the given graphic
		/// </summary>
		/// <param name="g">Graphics that will draw the image</param>
		/// <param name="width">Width of image in pixels</param>
		/// <param name="height">Height of image in pixels</param>
		/// <param name="yAxisIndex">Y Axis index we are drawing</param>
		/// <param name="textY">Y height where text is drawn that will need to be overwritten</param>
		/// <param name="axisObs">List of plotted observation to draw</param>
		private void DrawSampleChannels(Graphics g, int width, int height, int yAxisIndex, int textY, List<PlottedObservationType> axisObs)
		{
			int xPos			= Y_AXIS_MARGIN;
			int yPos			= 0;
			// e.g. width 215 gives 20 px per segment.
			int xSegmentSize	= (width - Y_AXIS_MARGIN)/NUMBER_CHANNEL_SEGMENTS;	// account for margin
			int gapSize = 0;
			if (axisObs.Count > 0)
			{
				// Counted over every observation in the list, not just those on this axis; e.g.
				// textY 80 with 4 observations gives 20 px. An empty list leaves it at 0 and
				// avoids dividing by zero.
				gapSize = (textY / axisObs.Count);
			}

			for (int i = 0; i < axisObs.Count; i++)
			{
				xPos = Y_AXIS_MARGIN;
				// Observations on other axes are skipped without moving yPos.
				if (axisObs[i].YAxisIndex == yAxisIndex)
				{
					using (Pen drawLinePen = new Pen(axisObs[i].Color, 1.0f))
					using (Brush drawPointBrush = new SolidBrush(axisObs[i].Color))
					{
						bool ascending = true;
						// Ten segments alternate down and up by 15 px, so yPos ends where it
						// started and each trace is a zigzag.
						for (int l = 0; l < NUMBER_CHANNEL_SEGMENTS; l++)
						{
							if (ascending)
							{
								g.DrawLine(drawLinePen, new Point(xPos, yPos), new Point(xPos + xSegmentSize, yPos + Y_AXIS_MARGIN));
								xPos += xSegmentSize;
								yPos += Y_AXIS_MARGIN;
								ascending = false;
							}
							else
							{
								g.DrawLine(drawLinePen, new Point(xPos, yPos), new Point(xPos + xSegmentSize, yPos - Y_AXIS_MARGIN));
								xPos += xSegmentSize;
								yPos -= Y_AXIS_MARGIN;
								ascending = true;
							}
							g.FillRectangle(drawPointBrush, xPos - 1, yPos - 1, 3 , 3);
						}
					}
					// Each later trace on this axis starts gapSize lower than the previous one.
					yPos += gapSize;
				}
			}
		}

		/// <summary>
		/// Draw the axis type vertical text on the given graphic
		/// </summary>
		/// <param name="g">Graphics to change</param>
		/// <param name="width">Width of image</param>
		/// <param name="height">Height of image</param>
		/// <param name="axisDescription">Name of the axis type to display</param>
		/// <param name="font">Font we are drawing in</param>
		/// <param name="brushText">Colour brush we are drawing text in</param>
		private void DrawAxisTypeText(Graphics g, int width, int height, string axisDescription, Font font, SolidBrush brushText)
		{
			// Draw vertical text into image.
			RectangleF rectText = new RectangleF(0, 0, Y_AXIS_MARGIN, height);
			StringFormat stringFormat = new StringFormat(StringFormatFlags.DirectionVertical);
			SizeF size = g.MeasureString(axisDescription, font, new PointF(0, 0), stringFormat);
			// Shifting the origin by the measured size and turning 180 degrees flips the vertical
			// text so it reads upwards inside the left strip.
			g.TranslateTransform(size.Width, size.Height);
			g.RotateTransform(180);
			g.DrawString(axisDescription, font, brushText, rectText, stringFormat);
			stringFormat.Dispose();
			// Needed because the drag prompt is drawn next with the same Graphics and would
			// otherwise be rotated too.
			g.ResetTransform();
		}

		/// <summary>
		/// Draw the drag text prompt on the graphic
		/// </summary>
		/// <param name="g">Graphics to change</param>
		/// <param name="width">Width of image</param>
		/// <param name="height">Height of image</param>
		/// <param name="textY">Y position of text</param>
		/// <param name="font">Font we are drawing in</param>
		/// <param name="brushText">Colour brush we are drawing text in</param>
		private void DrawDragPromptText(Graphics g, int width, int height, int textY, Font font, SolidBrush brushText)
		{
			string dropText = "Drag a data item here to add it to this Y Axis";
			SizeF size = g.MeasureString(dropText, font);
			Rectangle dropTextRect = new Rectangle(20, textY, (int)size.Width - NUMBER_CHANNEL_SEGMENTS, (int)size.Height);
			// The box is grown by a pixel and filled with the background colour to blank the grid
			// and traces behind the text, then shrunk back to place the text.
			dropTextRect.Inflate(1, 1);
			using (SolidBrush backBrush = new SolidBrush(ApplicationColours.Scheme.MainBackColor))
				g.FillRectangle(backBrush, dropTextRect);
			dropTextRect.Inflate(-1, -1);
			g.DrawString(dropText, font, brushText, dropTextRect.Location.X, dropTextRect.Location.Y);
		}

		/// <summary>
		/// Returns an Image of the given axis, which shows sample points and vertical direction parts.
		/// </summary>
		/// <param name="width">Width of image in pixels</param>
		/// <param name="height">Height of image in pixels</param>
		/// <param name="yAxisIndex">Index into the panel Y Axis Collection that will be draw</param>
		/// <param name="axisObs">List of plotted observation to draw</param>
		/// <param name="axisType">Type of axis we are drawing</param>
		/// <returns></returns>
		public Image GetImageForYAxis(int width, int height, int yAxisIndex, List<PlottedObservationType> axisObs, AxisType axisType)
		{
			Image axisImage						= new Bitmap(width, height, PixelFormat.Format32bppArgb);
			Graphics g							= Graphics.FromImage(axisImage);
			using (SolidBrush backBrush = new SolidBrush(ApplicationColours.Scheme.MainBackColor))
				g.FillRectangle(backBrush, 0, 0, width, height);

			// Draw Axis
			DrawAxisLines(g, width, height);

			// Smoothing is turned on only after the grid, so grid lines stay crisp while traces
			// and text are anti-aliased.
			g.SmoothingMode						= SmoothingMode.AntiAlias;
			g.TextRenderingHint					= TextRenderingHint.AntiAliasGridFit;
			// Same height as the first horizontal grid line; traces are spaced within it and the
			// prompt is drawn at it.
			int textY							= height - 20;
			DrawSampleChannels(g, width, height, yAxisIndex, textY, axisObs);

			using (Font drawFont = new Font(FontFamily.GenericSansSerif, 8.0f))
			using (SolidBrush brushText = new SolidBrush(ApplicationColours.Scheme.ForeColor))
			{
				DrawAxisTypeText(g, width, height, axisType.Description, drawFont, brushText);
				DrawDragPromptText(g, width, height, textY, drawFont, brushText);
			}
			g.Dispose();
			return axisImage;
		}
	}
}
