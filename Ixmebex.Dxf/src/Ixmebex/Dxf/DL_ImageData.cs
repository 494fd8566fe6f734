/*
 * Holds an image placement: a string reference to an image definition, the insertion point, the U
 * and V vectors, the pixel size, and the brightness, contrast and fade values. The reference is
 * matched against the ImageFileReference of a DL_ImageDefData, which holds the file name. Per the
 * DXF image entity, U and V give the direction and size of one pixel along the image's width and
 * height. The placed image therefore spans Width times U by Height times V from the insertion
 * point.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Image or reference to image
    /// </para>
    [Serializable]
    public class DL_ImageData : DL_Entity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DL_ImageData(string iref,
                double iipx, double iipy, double iipz,
                double iux, double iuy, double iuz,
                double ivx, double ivy, double ivz,
                int iwidth, int iheight, int ibrightness,
                int icontrast, int ifade)
        {
            // Arguments follow the order of the properties: reference, insertion point, U vector,
            // V vector, then width, height, brightness, contrast and fade. None is range checked,
            // so brightness, contrast or fade outside 0 to 100 and non-positive sizes are stored
            // as given.
            ImageFileReference = iref;
            InsertPointX = iipx;
            InsertPointY = iipy;
            InsertPointZ = iipz;
            UVectorX = iux;
            UVectorY = iuy;
            UVectorZ = iuz;
            VVectorX = ivx;
            VVectorY = ivy;
            VVectorZ = ivz;
            Width = iwidth;
            Height = iheight;
            Brightness = ibrightness;
            Contrast = icontrast;
            Fade = ifade;
        }

        /// <summary>
        /// Image File reference (Pointer to the image definition object) - DXF: 340
        /// </summary>
        public string ImageFileReference { get; set; }
        /// <summary>
        /// Insert Point X coord - DXF: 10
        /// </summary>
        public double InsertPointX { get; set; }
        /// <summary>
        /// Insert Point Y coord - DXF: 20
        /// </summary>
        public double InsertPointY { get; set; }
        /// <summary>
        /// Insert Point Z coord - DXF: 30
        /// </summary>
        public double InsertPointZ { get; set; }
        /// <summary>
        /// "U"-Vector X coord - DXF: 11
        /// </summary>
        public double UVectorX { get; set; }
        /// <summary>
        /// "U"-Vector Y coord - DXF: 21
        /// </summary>
        public double UVectorY { get; set; }
        /// <summary>
        /// "U"-Vector Z coord - DXF: 31
        /// </summary>
        public double UVectorZ { get; set; }
        /// <summary>
        /// "V"-Vector X coord - DXF: 12
        /// </summary>
        public double VVectorX { get; set; }
        /// <summary>
        /// "V"-Vector Y coord - DXF: 22
        /// </summary>
        public double VVectorY { get; set; }
        /// <summary>
        /// "V"-Vector Z coord - DXF: 32
        /// </summary>
        public double VVectorZ { get; set; }
        /// <summary>
        /// Image Width in pixels - DXF: 13
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// Image Height in pixels - DXF: 23
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// Brightness value (0-100; default = 50) - DXF: 281
        /// </summary>
        public int Brightness { get; set; }
        /// <summary>
        /// Contrast value (0-100; default = 50) - DXF: 282
        /// </summary>
        public int Contrast { get; set; }
        /// <summary>
        /// Fade value (0-100; default = 0) - DXF: 283
        /// </summary>
        public int Fade { get; set; }


        public override void Offset(double ox, double oy, double oz)
        {
        }


    }
}
