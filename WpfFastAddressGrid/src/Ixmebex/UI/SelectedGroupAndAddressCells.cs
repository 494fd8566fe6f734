/*
 * One group of the nodal (SST 6) band with the selected address cells that belong to it, as the
 * address selector hands them over when the wizard builds group-and-cell addresses.
 */
using System.Collections.Generic;

namespace Ixmebex.UI
{
    public class SelectedGroupAndAddressCells
    {
        public SelectedGroupAndAddressCells(int group)
        {
            Group = group;
        }

        public int Group { get; }
        public List<AddressCell> Cells { get; } = new List<AddressCell>();
    }
}
