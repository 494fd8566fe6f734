/*
 * Draws a line entity and computes the pixel area it covers. Both methods map an end point the
 * same way: scale it, add the offset, then multiply by pixels per unit. CalculateExtent also turns
 * the line by angleDegrees about the offset point and merges every resulting point into an Extent.
 * Draw applies no rotation.
 */
using System;
using System.Drawing;

using System.Drawing.Drawing2D;

namespace Ixmebex.Dxf
{
    /// <summary>
    /// 線分を描画するクラス
    /// </summary>
    public class Line {

		public Extent CalculateExtent(float pixelsPerUnit, DL_LineData data, double xOffset, double yOffset, double xScale, double yScale, double angleDegrees)
        {
			// A HIDDEN line type, compared without regard to case, yields the new Extent with no
			// point merged.
			var region = new Extent ();
			if (string.Compare (data.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) {
				return region;
			}

			var path = new GraphicsPath ();
			// X1 = 2, xScale 1, xOffset 3 and 10 pixels per unit give x = (2 + 3) × 10 = 50.
			var pt1=new PointF((float)((data.X1 * xScale + xOffset) * pixelsPerUnit), (float)((data.Y1 * yScale + yOffset) * pixelsPerUnit));
			var pt2=new PointF((float)((data.X2 * xScale + xOffset) * pixelsPerUnit), (float)((data.Y2 * yScale + yOffset) * pixelsPerUnit));

			path.AddLine (pt1, pt2);


			var matrix2 = new Matrix();
			// The pivot is the offset point in pixels, which is where the drawing origin lands. So
			// angleDegrees turns the whole drawing rather than each line about its own centre.
			matrix2.RotateAt((float)angleDegrees, new PointF((float)(xOffset*pixelsPerUnit), (float)(yOffset*pixelsPerUnit)));
			path.Transform(matrix2);
			matrix2.Dispose();

			// The y mirror here is undone by negating y when merging, so the merged points are the
			// rotated pixel coordinates.
			var matrix = new Matrix (1.0F, 0.0f, 0.0f, -1.0f, 0.0f, 0.0f);
			path.Transform(matrix);
			matrix.Dispose();
			path.Flatten ();

			var data2 = path.PathData;
			path.Dispose();
			for (int j = 0; j < data2.Points.Length; j++) {
				double x = data2.Points [j].X;
				double y = -data2.Points [j].Y;

				region.Merge (x, y);
			}
			return region;

		}


        public void Draw(Graphics graphics, float pixelsPerUnit, DL_LineData data, double xOffset, double yOffset, double xScale, double yScale, System.Collections.Generic.Dictionary<UInt32, Color> converter, Color color)
        {
            Color linecolor = color;
            // Without a converter, every line takes the passed colour.
            if (converter != null)
                linecolor = converter[data.Attributes.Color];
            using (var pen=new Pen(linecolor, 1)) {
                PointF pt1=new PointF((float)((data.X1 * xScale + xOffset) * pixelsPerUnit), (float)((data.Y1 * yScale + yOffset) * pixelsPerUnit));
                PointF pt2=new PointF((float)((data.X2 * xScale + xOffset) * pixelsPerUnit), (float)((data.Y2 * yScale + yOffset) * pixelsPerUnit));
                graphics.DrawLine(pen, pt1, pt2);
            }
        }
    }
}
