/*
 * Orders SignalCells by their numeric signal, ascending, so a sorted list comes out in channel
 * order rather than string order (9 before 36).
 */
using System;
using System.Collections.Generic;

namespace WpfControlGrid
{
    public class CellComparer : IComparer<SignalCell>
    {
        public int Compare(SignalCell a, SignalCell b)
        {
            // Nulls are rejected rather than sorted first.
            if ((a == null) || (b == null))
            {
                throw new ArgumentException();
            }

            // convert to an integer and compare
            int ta = a.SignalAsNumber();
            int tb = b.SignalAsNumber();
            if (ta < tb)
            {
                return -1;
            }
            else if (ta > tb)
            {
                return 1;
            }

            return 0;
        }
    }
}
