/*
 * Orders address cells by their numeric address, ascending, so a sorted selection comes out in
 * address order.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UI;

namespace Ixmebex.UIControls
{
    public class CellComparer : IComparer<AddressCell>
    {
        public int Compare(AddressCell a, AddressCell b)
        {
            if ((a == null) || (b == null))
            {
                throw new ArgumentException();
            }
            return a.AddressAsNumber().CompareTo(b.AddressAsNumber());
        }
    }
}
