/*
 * Base class of every drawing entity read from a drawing-exchange file. It carries the entity's
 * attributes (layer, colour number, width and line type). Each entity moves itself by Offset; an
 * entity that cannot measure itself keeps the default CalculateExtent, which leaves the caller's
 * bounds untouched.
 */
using System;

namespace Ixmebex.Dxf
{
    [Serializable]
    public abstract class DL_Entity
    {
        public DL_Attributes Attributes { get; set; } = new DL_Attributes();

        public abstract void Offset(double ox, double oy, double oz);

        public virtual void CalculateExtent(ref double dMinX, ref double dMinY, ref double dMinZ,
            ref double dMaxX, ref double dMaxY, ref double dMaxZ)
        {
        }
    }
}
