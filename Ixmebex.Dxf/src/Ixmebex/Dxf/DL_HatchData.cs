/*
 * Holds the header of a hatch: how many boundary loops it has, whether the fill is solid, and the
 * pattern name, scale and angle in degrees. The parameterless constructor leaves NumLoops at 0,
 * Solid false, Scale and AngleDegrees at 0 and Pattern null, so callers that use it must set every
 * property themselves. Scale and angle only matter for pattern fills, but the other constructor
 * stores them whatever Solid is.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Hatch Boundry path
    /// </para>
    [Serializable]
    public class DL_HatchData : DL_Entity
    {
        /// <summary>
        /// Default Constructor
        /// </summary>
        public DL_HatchData() : base() { }

        /// <summary>
        /// Constructor
        /// </summary>
        public DL_HatchData(int hNumLoops, bool hSolid, double hScale, double hAngle, string hPattern)
        {
            NumLoops = hNumLoops;
            Solid = hSolid;
            Scale = hScale;
            AngleDegrees = hAngle;
            Pattern = hPattern;
        }

        /// <summary>
        /// Number of boundry paths (Loops) - DXF: 91
        /// </summary>
        public int NumLoops { get; set; }
        /// <summary>
        /// Solid fill flag - DXF: 70 (0=pattern fill; 1=solid fill)
        /// </summary>
        public bool Solid { get; set; }
        /// <summary>
        /// Pattern fill only; Not present for solid fills - DXF: 41 (must be positive)
        /// </summary>
        public double Scale { get; set; }
        /// <summary>
        /// Pattern fill only; Not present for solid fills - DXF: 52
        /// </summary>
        public double AngleDegrees { get; set; }
        /// <summary>
        /// FILL_PATTERN_NAME - name of fill pattern (SolidFill==false)
        /// </summary>
        public string Pattern { get; set; }

        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
