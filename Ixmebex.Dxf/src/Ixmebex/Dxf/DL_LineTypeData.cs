/*
 * Plain record of a line type's name and integer flags, both set by the constructor; it is not an
 * entity, so it has no offset or extent logic.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_LineTypeData
    {
        /// <summary>
        /// The constructor which sets the line type's name and flags
        /// </summary>
        /// <param name="lName">Line type name</param>
        /// <param name="lFlags">Line type type flags</param>
        public DL_LineTypeData(string lName, int lFlags)
        {
            // The name is stored as given, with no check for null or empty.
            this.Name = lName;
            this.Flags = lFlags;
        }

        // Line type name
        public string Name { get; set; }
        // Line type flags
        public int Flags { get; set; }
    }
}
