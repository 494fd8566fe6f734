/*
 * Draws a polyline entity as connected segments and computes the pixel area it covers. Vertices
 * are mapped in list order by scaling, offsetting and converting to pixels, and when bit 1 of
 * Flags is set the first vertex is appended again to close the shape. CalculateExtent then rotates
 * the points by angleDegrees about the offset point and merges them into an Extent. Draw strokes
 * them unrotated with a 1 px pen.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using System.Drawing.Drawing2D;

namespace Ixmebex.Dxf
{
    public class Polyline  {

		public Extent CalculateExtent(float pixelsPerUnit, DL_PolylineData data, double xOffset, double yOffset, double xScale, double yScale, double angleDegrees)
        {
			var region = new Extent ();
			// HIDDEN polylines, matched without regard to case, contribute nothing: the new Extent
			// is returned as it is.
			if (string.Compare (data.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) {
				return region;
			}

			var path = new GraphicsPath();

			var points = new List<PointF> ();
			foreach (var item in data.Vertices) {
				var pt=new PointF((float)((item.X * xScale + xOffset) * pixelsPerUnit), (float)((item.Y * yScale + yOffset) * pixelsPerUnit));
				points.Add (pt);
			}
			// With Flags 1 (closed) and vertices A, B, C the list becomes A, B, C, A, so the last
			// segment returns to the start. In that case the vertex list must hold at least one
			// entry.
			if ((data.Flags & 1) != 0) {
				var data2 = data.Vertices [0];
				var pt=new PointF((float)((data2.X * xScale + xOffset) * pixelsPerUnit), (float)((data2.Y * yScale + yOffset) * pixelsPerUnit));
				points.Add (pt);
			}
			path.AddLines (points.ToArray ());


			var matrix2 = new Matrix();
			// The pivot is the same as in Line, the offset point in pixels, so all entities turn
			// together.
			matrix2.RotateAt((float)angleDegrees, new PointF((float)(xOffset*pixelsPerUnit), (float)(yOffset*pixelsPerUnit)));
			path.Transform(matrix2);
			matrix2.Dispose();
			var matrix = new Matrix (1.0F, 0.0f, 0.0f, -1.0f, 0.0f, 0.0f);
			// Mirroring y here and negating it again at merge cancel out, and Flatten leaves
			// straight segments unchanged.
			path.Transform(matrix);
			matrix.Dispose();
			path.Flatten ();

			var data3 = path.PathData;
			path.Dispose();
			for (int j = 0; j < data3.Points.Length; j++) {
				double x = data3.Points [j].X;
				double y = -data3.Points [j].Y;

				region.Merge (x, y);
			}
			return region;

		}

        public void Draw(Graphics graphics, float pixelsPerUnit, DL_PolylineData data, double xOffset, double yOffset, double xScale, double yScale, System.Collections.Generic.Dictionary<UInt32, Color> converter, Color color)
        {
            Color linecolor = color;
            if (converter != null)
                linecolor = converter[data.Attributes.Color];
            using (var pen=new Pen(linecolor, 1)) {
			
                var points = new List<PointF> ();
                foreach (var item in data.Vertices) {
                    var pt=new PointF((float)((item.X * xScale + xOffset) * pixelsPerUnit), (float)((item.Y * yScale + yOffset) * pixelsPerUnit));
                    points.Add (pt);
                }
                if ((data.Flags & 1) != 0) {
                    var data2 = data.Vertices [0];
                    var pt=new PointF((float)((data2.X * xScale + xOffset) * pixelsPerUnit), (float)((data2.Y * yScale + yOffset) * pixelsPerUnit));
                    points.Add (pt);
                }
			
                // DrawLines needs at least two points.
                graphics.DrawLines (pen, points.ToArray ());

            }
        }
    }
}
