/*
 * One layer record of the drawing's layer table: its name, its state flags (frozen, locked, ...)
 * and the colour number and line type that entities drawn BYLAYER take from it.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public class DL_LayerData
    {
        public DL_LayerData(string lName, int lFlags, DL_Attributes attributes)
        {
            this.Name = lName;
            this.Flags = lFlags;
            this.Attributes = attributes;
        }

        public string Name { get; set; }
        public int Flags { get; set; }
        public DL_Attributes Attributes { get; set; }
    }
}
