/*
 * The non-WPF logic of the WPF assemblies, run under Mono: the address cells of the quick-track
 * address grid (093, assembly WpfFastAddressForQuickTrack). Each grid's cells are made as its
 * FastAddressGridElement makes them, row by row, and checked against the part's own band flags,
 * address records and the ranges its range restrictions test.
 */
using System.Collections.Generic;
using System.Linq;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class WpfAssembliesTests
    {
        static List<AddressCell> Grid(BandType band, int rows, int columns)
        {
            var cells = new List<AddressCell>();
            for (int row = 0; row < rows; row++)
            {
                for (int column = 0; column < columns; column++)
                {
                    cells.Add(new AddressCell(row, column, "Compatt 6", band, rows, columns, false));
                }
            }
            return cells;
        }

        [TestMethod]
        public void AddressGrid_WidebandCellsCoverTheFamiliesTheRangeChecksTest()
        {
            // WB2 is 14 rows by 15 columns; the grid's restrictions read the first two digits in 17..30.
            List<AddressCell> wb2 = Grid(BandType.WB2, 14, 15);
            Assert.AreEqual(210, wb2.Select(c => c.Address).Distinct().Count());
            Assert.IsTrue(wb2.All(c => c.Address.Length == 4 && c.State == Status.Unused && c.BandType == BandType.WB2));
            CollectionAssert.AreEqual(Enumerable.Range(17, 14).ToList(),
                wb2.Select(c => int.Parse(c.Address.Substring(0, 2))).Distinct().OrderBy(x => x).ToList());

            // WB2 Plus rows are the families 49..62 that its LMF and restriction ranges name.
            List<AddressCell> wb2Plus = Grid(BandType.WB2_Plus, 14, 15);
            Assert.AreEqual(49, wb2Plus.Min(c => int.Parse(c.Address.Substring(0, 2))));
            Assert.AreEqual(62, wb2Plus.Max(c => int.Parse(c.Address.Substring(0, 2))));

            // WB1 (15 by 14): the LMF check reads the last two digits, codes 1..14.
            List<AddressCell> wb1 = Grid(BandType.WB1, 15, 14);
            Assert.AreEqual("0101", wb1.First().Address);
            Assert.AreEqual("1514", wb1.Last().Address);
        }

        [TestMethod]
        public void AddressGrid_SortsNumericallyAndFindsCellsByNumber()
        {
            // SST numbers its 20 by 21 cells from 1, row by row, as SetSelectedRange walks them.
            List<AddressCell> sst = Grid(BandType.SST, 20, 21);
            Assert.AreEqual(1, sst[0].AddressAsNumber());
            Assert.AreEqual(420, sst[419].AddressAsNumber());
            Assert.AreEqual("0022", sst[21].Address);

            var selection = new List<AddressCell> { sst[99], sst[8], sst[35] };
            selection.Sort(new CellComparer());
            CollectionAssert.AreEqual(new[] { 9, 36, 100 }, selection.Select(c => c.AddressAsNumber()).ToArray());
        }

        [TestMethod]
        public void AddressGrid_RecordsMatchTheBandFlagsOfThePart()
        {
            // AnyMF bundles every MF band, 1021 as the part says; an address record keeps what it is given.
            Assert.AreEqual(1021, (int)BandType.AnyMF);
            AddressCell hpr = new AddressCell(0, 0, "HPR", BandType.HPR300_400, 9, 9, false);
            Assert.AreEqual(AddressCell.HPR_BASE + 11, hpr.AddressAsNumber());
            Assert.AreEqual(Status.Unused, hpr.State);

            var info = new BeaconAddressInfo(hpr.Address, "I1", "R2", hpr.BandType, Status.Used);
            Assert.AreEqual("1911", info.Address);
            Assert.AreEqual(BandType.HPR300_400, info.BandType);
            Assert.IsFalse(info.ResponderMode);
        }
    }
}
