/*
 * Computes the pixel extent of an arc and draws it with GDI+. Both methods place the arc's
 * bounding circle in pixels the same way: offset, scale each axis, then multiply by pixelsPerUnit.
 * Both also order the angles so the sweep is positive. Only CalculateExtent rotates, flips and
 * flattens a path and merges its points. Draw takes no angle and may take its colour from the
 * converter table.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Ixmebex.Dxf
{
  public class Arc
  {
    #region CalculateExtent()

    public Extent CalculateExtent(double pixelsPerUnit,
                                    DL_ArcData data,
                                    double xOffset,
                                    double yOffset,
                                    double xScale,
                                    double yScale,
                                    double angleDegrees)
    {
      Extent result = new Extent();

      // A HIDDEN line type, matched ignoring case, returns the fresh Extent with no points merged,
      // so hidden arcs add nothing to the extent.
      if (string.Compare(data.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0)
      {
        return result;
      }

      using (GraphicsPath gp = new GraphicsPath())
      {
        // Worked example: centre X 10, radius 2, xOffset 0, xScale 1 and pixelsPerUnit 5 give left
        // (0 + 8 × 1) × 5 = 40 and width 2 × 1 × 2 × 5 = 20.
        RectangleF arcRect = new RectangleF((float)((xOffset + (data.CentreX - data.Radius) * xScale) * pixelsPerUnit),
                                            (float)((yOffset + (data.CentreY - data.Radius) * yScale) * pixelsPerUnit),
                                            (float)(data.Radius * xScale * 2.0 * pixelsPerUnit),
                                            (float)(data.Radius * yScale * 2.0 * pixelsPerUnit));

        // Normalize the rectangle
        Dxf.Normalize(ref arcRect);

        float start = (float)data.StartAngleDegrees;
        float end = (float)data.EndAngleDegrees;

        // Adding 360 until end reaches start keeps the sweep positive: start 350 and end 10 become
        // end 370, a 20 degree sweep.
        while (end < start)
        {
          end += 360F;
        }

        gp.AddArc(arcRect, start, end - start);

        //Set up a matrix that will apply the required rotation
        Matrix m1 = new Matrix();
        // Rotation pivots on the scaled offset point, not the arc centre, so a rotated arc moves
        // around that point as well as turning.
        m1.RotateAt((float)angleDegrees, new PointF((float)(xOffset * pixelsPerUnit), (float)(yOffset * pixelsPerUnit)));
        gp.Transform(m1);
        m1.Dispose();

        // Flip vertically to fix the orientation.
        Matrix m = new Matrix(1F, 0F, 0F, -1F, 0, 0);
        gp.Transform(m);
        m.Dispose();
        // Flattening replaces curves with line segments, so the points read below lie on the arc
        // rather than being Bezier control points.
        gp.Flatten();

        PathData pd = gp.PathData;
        for (int i = 0; i < pd.Points.Length; i++)
        {
          double x = pd.Points[i].X;
          // Negating Y again undoes the flip, so the merged points are in rotated but unflipped
          // pixel coordinates.
          double y = -pd.Points[i].Y;

          result.Merge(x, y);
        }
      }

      return result;
    }

    #endregion

    #region Draw()

    public void Draw(Graphics graphics,
                      double pixelsPerUnit,
                      DL_ArcData data,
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
        // The dictionary indexer throws KeyNotFoundException when the entity's colour number has
        // no entry, so the table must cover every colour used.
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

        // angles are measured clockwise from 3 o'clock;
        // to easily make the start and end fall in the correct order 
        // we need to change the start and end if they are in the wrong order
        float start = (float)data.StartAngleDegrees;
        float end = (float)data.EndAngleDegrees;

        // Only one 360 is added here: start 270 and end 90 give end 450 and a 180 degree sweep.
        if (end < start)
        {
          end += 360;
        }

        graphics.DrawArc(pen, arcRect, start, end - start);
      }
    }

    #endregion // Draw
  }
}
