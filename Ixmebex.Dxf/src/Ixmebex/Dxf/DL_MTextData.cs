/*
 * Multi-line text entity: an insertion point, the box height and width, an attachment point, a
 * drawing direction, line spacing, the text, a style name and an angle in radians. Offset shifts
 * only the insertion point, so the text moves without any change to its size, angle or layout
 * settings. No extent is calculated: CalculateExtent returns without writing any of its six
 * outputs, whether or not the entity is hidden.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_MTextData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the text's data
        /// </summary>
        /// <param name="tipx">Insertion point x ordinate</param>
        /// <param name="tipy">Insertion point y  erdinate</param>
        /// <param name="tipz">Insertion point z  erdinate</param>
        /// <param name="tHeight">Height</param>
        /// <param name="tWidth">Width</param>
        /// <param name="tAttachmentPoint">Attachment point</param>
        /// <param name="tDrawingDirection">Drawing direction</param>
        /// <param name="tLineSpacingStyle">Line spacing style per block of text</param>
        /// <param name="tLineSpacingFactor">Line spacing factor per block of text</param>
        /// <param name="tText">Block of text</param>
        /// <param name="tStyle">Text style</param>
        /// <param name="tAngle">Angle</param>
        public DL_MTextData(double tipx, double tipy, double tipz,
			double tHeight, double tWidth, int tAttachmentPoint,
			int tDrawingDirection, int tLineSpacingStyle,
			double tLineSpacingFactor, string tText, string tStyle, double tAngle)
        {
            // All values are stored as given; nothing checks the height, the width or the
            // attachment and direction codes.
            this.InsertLocationX = tipx;
            this.InsertLocationY = tipy;
            this.InsertLocationZ = tipz;
            this.Height = tHeight;
            this.Width = tWidth;
            this.AttachmentPoint = tAttachmentPoint;
            this.DrawingDirection = tDrawingDirection;
            this.LineSpacingStyle = tLineSpacingStyle;
            this.LineSpacingFactor = tLineSpacingFactor;
            this.Text = tText;
            this.Style = tStyle;
            // tAngle is stored into AngleRadians without conversion, so callers must already pass
            // radians.
            this.AngleRadians = tAngle;
        }

        // Insertion point coordinates
        public double InsertLocationX { get; set; }
        public double InsertLocationY { get; set; }
        public double InsertLocationZ { get; set; }
        // Height
        public double Height { get; set; }
        // Width
        public double Width { get; set; }
        // Attachment Point
        public int AttachmentPoint { get; set; }
        // Drawing Direction
        public int DrawingDirection { get; set; }
        // Line spacing style per block of text
        public int LineSpacingStyle { get; set; }
        // Line spacing factor per block of text
        public double LineSpacingFactor { get; set; }
        // Block of text
        public string Text { get; set; }
        // Text style
        public string Style { get; set; }
        // Angle in Radians
        public double AngleRadians { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            // Example: insertion point (2,3,0) with offset (1,1,0) becomes (3,4,0).
            this.InsertLocationX += ox;
            this.InsertLocationY += oy;
            this.InsertLocationZ += oz;
        }

        /// <summary>
        /// The extent of the text is not calculated
        /// </summary>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            // The Text and Style strings may be null; nothing here reads them.
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            // the extent of the text and attribute entities are not calculated.
        }
    }
}
