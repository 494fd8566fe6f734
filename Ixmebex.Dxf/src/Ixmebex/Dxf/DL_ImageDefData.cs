/*
 * Pairs an image reference string with the name of the image file it stands for. An image entity
 * whose ImageFileReference equals this one's is tied to ImageFile. Both strings are stored as
 * given, null included.
 */
using System;

namespace Ixmebex.Dxf
{
    /// <para>
    /// Image Definition
    /// </para>
    [Serializable]
    public class DL_ImageDefData : DL_Entity
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DL_ImageDefData(string iref, string ifile)
        {
            ImageFileReference = iref;
            ImageFile = ifile;
        }

        /// <summary>
        /// Image File Reference - DXF: 340
        /// </summary>
        public string ImageFileReference { get; set; }
        /// <summary>
        /// FileName - DXF: 1
        /// </summary>
        public string ImageFile { get; set; }


        public override void Offset(double ox, double oy, double oz)
        {
        }
    }
}
