/*
 * Single-line text entity with an insertion point and a separate alignment point, a height, an X
 * scale factor, generation flags, horizontal and vertical justification codes, the string, a style
 * name and an angle in radians. Offset moves both points by the same amount, so their relative
 * position, and with it the justified placement, is kept. CalculateExtent writes nothing; hidden
 * or not, the six outputs keep the caller's values.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_TextData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the text's data
        /// </summary>
        /// <param name="tipx">Insertion point x ordinate</param>
        /// <param name="tipy">Insertion point y ordinate</param>
        /// <param name="tipz">Insertion point z ordinate</param>
        /// <param name="tapx">Alignment point x ordinate</param>
        /// <param name="tapy">Alignment point y ordinate</param>
        /// <param name="tapz">Alignment point z ordinate</param>
        /// <param name="tHeight">Height</param>
        /// <param name="tXScaleFactor">X scale factor</param>
        /// <param name="tTextGenerationFlags">Text generation flags</param>
        /// <param name="tHJustification">Horizontal justification</param>
        /// <param name="tVJustification">Vertical justification</param>
        /// <param name="tText">Text string</param>
        /// <param name="tStyle">Text style</param>
        /// <param name="tAngle">Angle</param>
        public DL_TextData(double tipx, double tipy, double tipz,
			double tapx, double tapy, double tapz,
			double tHeight, double tXScaleFactor, int tTextGenerationFlags,
			int tHJustification, int tVJustification, string tText, string tStyle, double tAngle)
        {
            // All fourteen values are stored as given; the flag and justification codes are kept
            // as raw integers and not decoded here.
            this.InsertLocationX = tipx;
            this.InsertLocationY = tipy;
            this.InsertLocationZ = tipz;
            this.AlignmentPointX = tapx;
            this.AlignmentPointY = tapy;
            this.AlignmentPointZ = tapz;
            this.Height = tHeight;
            this.XScaleFactor = tXScaleFactor;
            this.TextGenerationFlags = tTextGenerationFlags;
            this.HJustification = tHJustification;
            this.VJustification = tVJustification;
            this.Text = tText;
            this.Style = tStyle;
            // tAngle is stored into AngleRadians without conversion.
            this.AngleRadians = tAngle;
        }

        // Insertion point coordinates
        public double InsertLocationX { get; set; }
        public double InsertLocationY { get; set; }
        public double InsertLocationZ { get; set; }
        // Alignment point coordinates
        public double AlignmentPointX { get; set; }
        public double AlignmentPointY { get; set; }
        public double AlignmentPointZ { get; set; }
        // Height
        public double Height { get; set; }
        // X scale factor
        public double XScaleFactor { get; set; }
        // Text generation flags
        public int TextGenerationFlags { get; set; }
        // Horizontal justification
        public int HJustification { get; set; }
        // Vertical justification
        public int VJustification { get; set; }
        // Text
        public string Text { get; set; }
        // Text style
        public string Style { get; set; }
        // Angle in Radians
        public double AngleRadians { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
            this.InsertLocationX += ox;
            this.InsertLocationY += oy;
            this.InsertLocationZ += oz;
            // Both points must move, or the vector between them would change. Example: insertion
            // (0,0) and alignment (5,0) with offset (2,1) become (2,1) and (7,1), still 5 apart.
            this.AlignmentPointX += ox;
            this.AlignmentPointY += oy;
            this.AlignmentPointZ += oz;
        }

        /// <summary>
        /// The extent of the text is not calculated
        /// </summary>
        public override void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
            // The early return and the empty remainder both leave the outputs unchanged.
            if (String.Compare(this.Attributes.LineType, "HIDDEN", StringComparison.OrdinalIgnoreCase) == 0) return;

            // the extent of the text and attribute entities are not calculated.
        }
    }
}
