/*
 * Block reference entity that places a named block at an insertion point with per-axis scale, a
 * rotation in degrees, and column and row counts with their spacing. Offset moves only the
 * insertion point; the referred block keeps its own coordinates. CalculateExtent asks the block
 * held in Block for its extent and turns that box into a rectangle. It then rotates, scales,
 * mirrors and translates the rectangle with GDI+ matrices and reports the box around the four
 * transformed corners. The column and row settings are only stored and do not enlarge the extent.
 * Nothing is written when the line type is HIDDEN or Block is null.
 */
using System;
using System.Linq;

namespace Ixmebex.Dxf
{
    // Major Revisions.
    // 04.08.21 Allow rotation about Angle

    [Serializable]
    public class DL_InsertData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the insert's data
        /// </summary>
        /// <param name="iName">Name of the block being referred to</param>
        /// <param name="iipx">X insertion point coordinates</param>
        /// <param name="iipy">Y insertion point coordinates</param>
        /// <param name="iipz">Z insertion point coordinates</param>
        /// <param name="isx">X scale factor</param>
        /// <param name="isy">Y scale factor</param>
        /// <param name="isz">Z scale factor</param>
        /// <param name="iAngle">Rotation angle in degrees</param>
        /// <param name="iCols">Number of output columns</param>
        /// <param name="iRows">Number of output rows</param>
        /// <param name="iColSp">Column spacing</param>
        /// <param name="iRowSp">Row spacing</param>
        public DL_InsertData(string iName,
			double iipx, double iipy, double iipz,
			double isx, double isy, double isz,
			double iAngle,
			int iCols, int iRows, double iColSp, double iRowSp)
        {
            this.ReferredBlockName = iName;
            this.InsertLocationX = iipx;
            this.InsertLocationY = iipy;
            this.InsertLocationZ = iipz;
            this.ScaleX = isx;
            this.ScaleY = isy;
            this.ScaleZ = isz;
            this.AngleDegrees = iAngle;
            this.NumberOfColumns = iCols;
            this.NumberOfRows = iRows;
            this.ColumnSpacing = iColSp;
            this.RowSpacing = iRowSp;
        }

        // Name of the block being referred to
        public string ReferredBlockName;
        // Insertion point coordinates
        public double InsertLocationX;
        /// <summary>
        /// These are public fields, so callers can change them directly without going through the
        /// constructor.
        /// </summary>
        public double InsertLocationY;
        public double InsertLocationZ;
        // Distortion factors
        public double ScaleX;
        public double ScaleY;
        public double ScaleZ;
        // Rotation angle in degrees
        public double AngleDegrees;
        // Output array dimensions and spacing
        public int NumberOfColumns;
        public int NumberOfRows;
        public double ColumnSpacing;
        public double RowSpacing;
        public DL_BlockData Block;

        public override void Offset(double ox, double oy, double oz)
        {
            this.InsertLocationX += ox;
            this.InsertLocationY += oy;
            this.InsertLocationZ += oz;
        }

        /// <summary>
        /// Calculates the 2-D extent of the insert from the extent of the referred block
        /// </summary>
        /// <param name="dMinX">Left </param>
        /// <param name="dMinY">Bottom</param>
        /// <param name="dMinZ">Minimum Z of the referred block</param>
        /// <param name="dMaxX">Right</param>
        /// <param name="dMaxY">Top</param>
        /// <param name="dMaxZ">Maximum Z of the referred block</param>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            // When Block is null, all six outputs keep the caller's values, so an unresolved
            // reference contributes nothing.
            if (this.Block != null)
            {
                // calculate the extent (2-D only) of the referred block
                double minX = 0.0, minY = 0.0, minZ = 0.0, maxX = 0.0, maxY = 0.0, maxZ = 0.0;
                // The block writes into fresh locals that start at 0 and not into the caller's
                // values, so any output the block leaves unwritten counts as 0.
                this.Block.CalculateExtent(ref minX, ref minY, ref minZ, ref maxX, ref maxY, ref maxZ);

                // the referred block is mapped to a rectangle
                System.Drawing.RectangleF r1 = new System.Drawing.RectangleF((float)minX, (float)minY, (float)(maxX - minX), (float)(maxY - minY));
                System.Drawing.Drawing2D.GraphicsPath pth = new System.Drawing.Drawing2D.GraphicsPath();
                pth.AddRectangle(r1);
                // the rectangle is rotated
                System.Drawing.Drawing2D.Matrix mr = new System.Drawing.Drawing2D.Matrix();
                // The rotation is about the block's origin and not the rectangle's centre, and it
                // happens before scaling.
                mr.Rotate((float)-this.AngleDegrees);
                pth.Transform(mr);
                // the rectangle is scaled
                System.Drawing.Drawing2D.Matrix ms = new System.Drawing.Drawing2D.Matrix();
                // Only ScaleX and ScaleY are applied; ScaleZ is not used, and a negative factor
                // flips the corners across that axis.
                ms.Scale((float)this.ScaleX, (float)this.ScaleY);
                pth.Transform(ms);
                // the rectangle is vertically reflected, because the dxf axis is from bottom to top. 
                System.Drawing.Drawing2D.Matrix mty = new System.Drawing.Drawing2D.Matrix(1, 0, 0, -1, 0, 0);
                // Example with angle 0, scale 2 and insertion (10,10): the rectangle from (1,2) to
                // (4,6) scales to X 2..8 and Y 4..12. The mirror turns Y into −12..−4, and the
                // translation gives X 12..18 and Y −2..6.
                pth.Transform(mty);
                // the rectangle is translated at the insert location
                System.Drawing.Drawing2D.Matrix mtrans = new System.Drawing.Drawing2D.Matrix();
                mtrans.Translate((float)this.InsertLocationX, (float)this.InsertLocationY);
                pth.Transform(mtrans);
                // A rectangle has no curves, so Flatten leaves it unchanged and the loop bounds
                // its four corners.
                pth.Flatten();
                System.Drawing.Drawing2D.PathData pthd = pth.PathData;
                dMinX = System.Double.MaxValue;
                dMinY = System.Double.MaxValue;
                dMaxX = System.Double.MinValue;
                dMaxY = System.Double.MinValue;
                for (int i = 0; i < pthd.Points.Length; i++)
                {
                    double dx = pthd.Points[i].X;
                    double dy = pthd.Points[i].Y;
                    dMinX = Math.Min(dx, dMinX);
                    dMaxX = Math.Max(dx, dMaxX);
                    dMinY = Math.Min(dy, dMinY);
                    dMaxY = Math.Max(dy, dMaxY);
                }
                pth.Dispose();
                mr.Dispose(); ms.Dispose(); mty.Dispose(); mtrans.Dispose();
                // Z is copied from the block's range as it is, with no ScaleZ and no
                // InsertLocationZ added.
                dMaxZ = maxZ;
                dMinZ = minZ;
            }
        }
    }
}
