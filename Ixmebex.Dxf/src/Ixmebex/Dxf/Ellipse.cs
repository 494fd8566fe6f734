/*
 * Draws an elliptical arc and computes the pixel area it covers. Both methods build the same
 * geometry: the scaled major axis vector gives the major radius and the tilt, and the ratio gives
 * the minor radius. An axis-aligned rectangle is built around the centre in pixels, and the start
 * and end parameters become GDI+ arc angles and a sweep. Draw rotates the surface by the tilt
 * about the rectangle centre before drawing. CalculateExtent applies the tilt and then
 * angleDegrees to a path and merges its flattened points into an Extent.
 */
using System;
using System.Drawing;

using System.Drawing.Drawing2D;

namespace Ixmebex.Dxf
{
    public class Ellipse
    {
        #region Methods
        
		public Extent CalculateExtent(double pixelsPerUnit, DL_EllipseData data, double xOffset, double yOffset, double xScale, double yScale, double angleDegrees)
        {
			var region = new Extent ();
			if (string.Compare (data.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) {
				return region;
			}
			var path=new GraphicsPath();

			// A major axis of (3, 4) at scale 1 gives a tilt of atan2(4, 3) ≈ 53.13°, a major
			// radius of 5 and, at ratio 0.5, a minor radius of 2.5. Unequal x and y scales change
			// both the length and the tilt.
			var pt=new PointF((float)(data.MajorAxisVectorX * xScale), (float)(data.MajorAxisVectorY * yScale));
			var m_AngleDegrees=(Math.Atan2(pt.Y, pt.X)*180.0/Math.PI);

			var radLarge=Math.Sqrt(pt.X*pt.X+pt.Y*pt.Y);
			var radSmall=data.MinorToMajorRatio * radLarge;
			var m_XCenter = data.CentreX * xScale;
			var m_YCenter = data.CentreY * yScale;

			// The rectangle is the bounding box of the untilted ellipse: centre plus offset, minus
			// each radius, all times pixels per unit. The tilt is applied later.
			RectangleF rect = new RectangleF((float)((xOffset + m_XCenter - radLarge) * pixelsPerUnit), (float)((yOffset + m_YCenter - radSmall) * pixelsPerUnit), (float)((radLarge * 2) * pixelsPerUnit), (float)(radSmall * 2 * pixelsPerUnit));
			Dxf.Normalize (ref rect);

			// Adding π and then negating both cos and sin cancel out, so startPoint is
			// (radLarge·cos t, radSmall·sin t), the point at parameter t on the untilted ellipse.
			var OCSangleOffset = Math.PI;
			var startAngle=data.StartRadians+OCSangleOffset;
			var endAngle=data.EndRadians+OCSangleOffset;
			var startPoint=new PointF((float)(-radLarge*Math.Cos(startAngle)), (float)(-radSmall*Math.Sin(startAngle)));
			var endPoint=new PointF((float)(-radLarge*Math.Cos(endAngle)), (float)(-radSmall*Math.Sin(endAngle)));

			// Atan2 turns that point into its actual angle from the centre. For radii 5 and 2.5, t
			// = 45° gives the point (3.54, 1.77) and an angle of about 26.57°, while t = 90° stays
			// 90°.
			var startAngle2=(float)(Math.Atan2(startPoint.Y, startPoint.X)*180.0/Math.PI);
			var endAngle2=(float)(Math.Atan2(endPoint.Y, endPoint.X)*180.0/Math.PI);
			// This keeps the sweep positive: a start of 270° and an end of 90° become 270° and
			// 450°, a sweep of 180° that passes through 0°.
			if (endAngle2 < startAngle2)
				endAngle2 += 360.0f;
			var sweepAngle = endAngle2 - startAngle2;
	

			float centerX = rect.X + rect.Width / 2;
			float centerY = rect.Y + rect.Height / 2;
			path.AddArc (rect, startAngle2, sweepAngle);

			var matrix0 = new Matrix();
			// The tilt pivots on the rectangle centre, which is the ellipse centre, so the centre
			// does not move.
			matrix0.RotateAt((float)m_AngleDegrees, new PointF(centerX, centerY));
			path.Transform(matrix0);

			var matrix2 = new Matrix();
			// The extra rotation pivots on the offset point in pixels, as in Line and Polyline, so
			// this ellipse turns with the rest of the drawing.
			matrix2.RotateAt((float)angleDegrees, new PointF((float)(xOffset*pixelsPerUnit), (float)(yOffset*pixelsPerUnit)));
			path.Transform(matrix2);


			// Mirroring y here and negating it when merging cancel out. Flatten replaces the arc's
			// curves with short segments, so the merged points follow the arc.
			var matrix = new Matrix (1.0F, 0.0f, 0.0f, -1.0f, 0.0f, 0.0f);
			path.Transform(matrix);
			path.Flatten ();

			var data2 = path.PathData;

			for (int j = 0; j < data2.Points.Length; j++) {
				double x = data2.Points [j].X;
				double y = -data2.Points [j].Y;

				region.Merge (x, y);
			}
			matrix.Dispose();
			matrix2.Dispose();
			matrix0.Dispose();
			path.Dispose();
			return region;
		}


        public void Draw(Graphics graphics, double pixelsPerUnit, DL_EllipseData data, double xOffset, double yOffset, double xScale, double yScale, System.Collections.Generic.Dictionary<UInt32, Color> converter, Color color)
        {
            Color linecolor = color;
            if (converter != null)
                linecolor = converter[data.Attributes.Color];
            using (var pen=new Pen(linecolor, 1)) {
			
                var pt=new PointF((float)(data.MajorAxisVectorX * xScale), (float)(data.MajorAxisVectorY * yScale));
                var m_AngleDegrees=(Math.Atan2(pt.Y, pt.X)*180.0/Math.PI);

                var radLarge=Math.Sqrt(pt.X*pt.X+pt.Y*pt.Y);
                var radSmall=data.MinorToMajorRatio * radLarge;
                var m_XCenter = data.CentreX * xScale;
                var m_YCenter = data.CentreY * yScale;

                RectangleF rect = new RectangleF((float)((xOffset + m_XCenter - radLarge) * pixelsPerUnit), (float)((yOffset + m_YCenter - radSmall) * pixelsPerUnit), (float)((radLarge * 2) * pixelsPerUnit), (float)(radSmall * 2 * pixelsPerUnit));
                Dxf.Normalize (ref rect);

                var OCSangleOffset = Math.PI;
                var startAngle=data.StartRadians+OCSangleOffset;
                var endAngle=data.EndRadians+OCSangleOffset;
                var startPoint=new PointF((float)(-radLarge*Math.Cos(startAngle)), (float)(-radSmall*Math.Sin(startAngle)));
                var endPoint=new PointF((float)(-radLarge*Math.Cos(endAngle)), (float)(-radSmall*Math.Sin(endAngle)));

                var startAngle2=(float)(Math.Atan2(startPoint.Y, startPoint.X)*180.0/Math.PI);
                var endAngle2=(float)(Math.Atan2(endPoint.Y, endPoint.X)*180.0/Math.PI);
                if (endAngle2 < startAngle2)
                    endAngle2 += 360.0f;
                var sweepAngle = endAngle2 - startAngle2;


                // The container keeps the tilt local to this arc, and EndContainer restores the
                // caller's transform.
                var state = graphics.BeginContainer();

                float centerX = rect.X + rect.Width / 2;
                float centerY = rect.Y + rect.Height / 2;
                graphics.TranslateTransform(centerX, centerY);
                graphics.RotateTransform((float)m_AngleDegrees);
                graphics.TranslateTransform(-centerX, -centerY);

                graphics.DrawArc (pen, rect, startAngle2, sweepAngle);
                graphics.EndContainer (state);

            }
        }
        #endregion
    }
}
