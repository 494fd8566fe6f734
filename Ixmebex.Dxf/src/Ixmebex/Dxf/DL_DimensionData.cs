/*
 * Common dimension record: a definition point, a middle text point, a dimension type code, an
 * attachment point, line spacing style and factor, the text, a style name and an angle in degrees.
 * Offset has an empty body, so shifting entities leaves these points where they are. This class
 * declares no CalculateExtent of its own.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_DimensionData : DL_Entity
    {
        /// <summary>
        /// The constructor which sets the dimension's data
        /// </summary>
        /// <param name="ddpx">Definition point x ordinate</param>
        /// <param name="ddpy">Definition point y ordinate</param>
        /// <param name="ddpz">Definition point z ordinate</param>
        /// <param name="dmpx">Middle text point x ordinate</param>
        /// <param name="dmpy">Middle text point y ordinate</param>
        /// <param name="dmpz">Middle text point z ordinate</param>
        /// <param name="dType">Type of dimension</param>
        /// <param name="dAttachmentPoint">Attachment point</param>
        /// <param name="dLineSpacingStyle">Line spacing style per block of text</param>
        /// <param name="dLineSpacingFactor">Line spacing factor per block of text</param>
        /// <param name="dText">Text string</param>
        /// <param name="dStyle">Text style</param>
        /// <param name="dAngle">Angle in degrees</param>
        public DL_DimensionData(double ddpx, double ddpy, double ddpz,
            double dmpx, double dmpy, double dmpz,
			int dType, int dAttachmentPoint, int dLineSpacingStyle,
			double dLineSpacingFactor, string dText, string dStyle, double dAngle)
        {
            // The values are stored as given, in parameter order, with no checks.
            this.DefinitionPointX = ddpx;
            this.DefinitionPointY = ddpy;
            this.DefinitionPointZ = ddpz;
            this.MiddleTextPointX = dmpx;
            this.MiddleTextPointY = dmpy;
            this.MiddleTextPointZ = dmpz;
            this.DimensionType = dType;
            this.AttachmentPoint = dAttachmentPoint;
            this.LineSpacingStyle = dLineSpacingStyle;
            this.LineSpacingFactor = dLineSpacingFactor;
            this.Text = dText;
            this.Style = dStyle;
            // The angle is kept in degrees, while the text entities keep theirs in radians.
            this.AngleDegrees = dAngle;
        }

        public double DefinitionPointX { get; set; }
        public double DefinitionPointY { get; set; }
        public double DefinitionPointZ { get; set; }
        public double MiddleTextPointX { get; set; }
        public double MiddleTextPointY { get; set; }
        public double MiddleTextPointZ { get; set; }
        /// <summary>
        /// The type code is kept as a raw integer; nothing here decodes it.
        /// </summary>
        public int DimensionType { get; set; }
        public int AttachmentPoint { get; set; }
        public int LineSpacingStyle { get; set; }
        public double LineSpacingFactor { get; set; }
        /// <summary>
        /// Text is a public field, unlike the properties around it; here it is set only by the
        /// constructor.
        /// </summary>
        public string Text;
        public string Style { get; set; }
        public double AngleDegrees { get; set; }

        /// <summary>
        /// The empty body means neither the definition point nor the text point moves with an
        /// offset.
        /// </summary>
        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
