/*
 * The beacon address selector: a tab of address cells per signalling band, from which the operator
 * picks beacon addresses. It is the quick-track address grid under the name the beacon setup pages
 * and the pinger locator's channel picker place: tabs are shown or hidden per band or per beacon
 * type, and SelectionMadeEvent hands over the cells chosen. Nodal (SST 6) addresses are a two-digit
 * group followed by a two-digit cell, "GGCC", on the NodalMember band; the grid holds no tab for
 * that band, so the nodal calls find and mark no cell until one is added.
 */
using System.Collections.Generic;

namespace Ixmebex.UI
{
    public class WpfAddressSelector : WpfFastAddressForQuickTrack
    {
        /// <summary>
        /// Marks the cell of one address within a nodal group, e.g. group 3 and address "12" gives
        /// "0312" on the NodalMember band.
        /// </summary>
        public void SetNodalCellState(int group, string address, Status state)
        {
            SetCellState(group.ToString("00") + address, state, BandType.NodalMember);
        }

        /// <summary>
        /// The selected cells of the NodalMember band, one entry per group in the order the groups
        /// are first met; the group is the first two digits of the four-digit address.
        /// </summary>
        public List<SelectedGroupAndAddressCells> GetSelectedGroupsAndCells()
        {
            List<SelectedGroupAndAddressCells> groups = new List<SelectedGroupAndAddressCells>();
            foreach (AddressCell cell in GetAllSelectedCells())
            {
                if (cell.BandType != BandType.NodalMember)
                {
                    continue;
                }
                int group = cell.AddressAsNumber() / 100;
                SelectedGroupAndAddressCells entry = groups.Find(g => g.Group == group);
                if (entry == null)
                {
                    entry = new SelectedGroupAndAddressCells(group);
                    groups.Add(entry);
                }
                entry.Cells.Add(cell);
            }
            return groups;
        }
    }
}
