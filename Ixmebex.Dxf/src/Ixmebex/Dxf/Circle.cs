/*
 * Computes the pixel extent of a full circle and draws it, using the arc code's approach with a
 * fixed 0 to 360 sweep. Both methods map the bounding square of centre and radius into pixels
 * using offset, per-axis scale and pixelsPerUnit. Unequal xScale and yScale therefore turn the
 * circle into an ellipse. Only CalculateExtent rotates, flips and flattens a path and merges its
 * points into the result. Draw strokes the shape, with an optional colour lookup.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixmebex.Dxf
{
  public class Circle
  {
    public Extent CalculateExtent(double pixelsPerUnit,
                                    DL_CircleData data,
                                    double xOffset,
                                    double yOffset,
                                    double xScale,
                                    double yScale,
                                    double angleDegrees)
    {
      Extent result = new Extent();

      // HIDDEN circles, matched ignoring case, return an Extent with nothing merged.
      if (string.Compare(data.Attributes.LineType, "HIDDEN", System.StringComparison.OrdinalIgnoreCase) == 0)
      {
        return result;
      }

      using (GraphicsPath gp = new GraphicsPath())
      {
        // With centre Y 3, radius 1, yOffset 2, yScale 2 and pixelsPerUnit 10, the top is (2 + 2 ×
        // 2) × 10 = 60 and the height is 1 × 2 × 2 × 10 = 40.
        RectangleF arcRect = new RectangleF((float)((xOffset + (data.CentreX - data.Radius) * xScale) * pixelsPerUnit),
                                            (float)((yOffset + (data.CentreY - data.Radius) * yScale) * pixelsPerUnit),
                                            (float)(data.Radius * xScale * 2.0 * pixelsPerUnit),
                                            (float)(data.Radius * yScale * 2.0 * pixelsPerUnit));

        // Normalize the rectangle
        Dxf.Normalize(ref arcRect);

        gp.AddArc(arcRect, 0, 360);

        //Set up a matrix that will apply the required rotation
        Matrix m1 = new Matrix();
        // Turning about the offset point rather than the centre means a nonzero angle moves the
        // circle's centre, and so its extent.
        m1.RotateAt((float)angleDegrees, new PointF((float)(xOffset * pixelsPerUnit), (float)(yOffset * pixelsPerUnit)));
        gp.Transform(m1);
        m1.Dispose();

        // Flip vertically to fix the orientation.
        Matrix m = new Matrix(1F, 0F, 0F, -1F, 0, 0);
        gp.Transform(m);
        m.Dispose();
        gp.Flatten();

        PathData pd = gp.PathData;
        for (int i = 0; i < pd.Points.Length; i++)
        {
          double x = pd.Points[i].X;
          // The sign change reverses the vertical flip applied above, leaving rotated pixel
          // coordinates for Merge.
          double y = -pd.Points[i].Y;

          result.Merge(x, y);
        }
      }

      return result;
    }

    public void Draw(Graphics graphics,
                      double pixelsPerUnit,
                      DL_CircleData data,
                      double xOffset,
                      double yOffset,
                      double xScale,
                      double yScale,
                      Dictionary<uint, Color> converter,
                      Color color)
    {
      Color colorToDrawWith = color;

      // Convert from AutoCad Aci index colour if supplied
      if (converter != null)
      {
        // A colour number missing from the converter makes the indexer throw KeyNotFoundException.
        colorToDrawWith = converter[data.Attributes.Color];
      }

      using (Pen pen = new Pen(colorToDrawWith, 1.0F))
      {
        RectangleF arcRect = new RectangleF((float)((xOffset + (data.CentreX - data.Radius) * xScale) * pixelsPerUnit),
                                            (float)((yOffset + (data.CentreY - data.Radius) * yScale) * pixelsPerUnit),
                                            (float)(data.Radius * xScale * 2.0 * pixelsPerUnit),
                                            (float)(data.Radius * yScale * 2.0 * pixelsPerUnit));

        // Normalize the rectangle
        Dxf.Normalize(ref arcRect);

        // Draw applies no rotation, so its placement matches CalculateExtent only when the angle
        // passed there is zero.
        graphics.DrawArc(pen, arcRect, 0, 360);
      }
    }
  }
}
