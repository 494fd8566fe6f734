/*
 * Which ends of an arrow line carry an arrowhead.
 */
using System;

namespace Ixmebex.Arrows
{
    [Flags]
    public enum ArrowEnds
    {
        None = 0,
        Start = 1,
        End = 2,
        Both = 3
    }
}
