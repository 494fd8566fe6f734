/*
 * One address of a band's address grid, made from the cell's row and column. Addresses are four
 * digits. The wideband grids hold family and code, "FFCC": WB1 families 01 to 15 with codes 01 to
 * 14, WB2 and WB2 LMF families 17 to 30 and WB2 Plus families 49 to 62 with codes 01 to 15 (the
 * family ranges that the grid's range restrictions test). The HPR grid holds HPR_BASE plus a
 * two-digit code whose digits are row and column, each 1 to 9. Every other grid numbers its cells
 * from 1, row by row. A cell starts Unused, or Invalid when it is an HPR300-only code and HPR300
 * addresses are not allowed.
 */
using System.Collections.Generic;

namespace Ixmebex.UI
{
    public class AddressCell
    {
        public delegate void SelectionChangedDelegate(object sender, List<AddressCell> selection);

        /// <summary>
        /// HPR addresses are numbered above this base, in the LMF WB4 block (19XX).
        /// </summary>
        public static readonly int HPR_BASE = 1900;

        /// <summary>
        /// The HPR codes (address minus HPR_BASE) that only HPR300 uses; none is known to this
        /// build, so the list is empty and AllowHPR300 changes no cell.
        /// </summary>
        public static readonly List<int> HPRSpecificAddressList = new List<int>();

        public AddressCell(int row, int column, string beaconTypeName, BandType bandType, int rowCount, int columnCount, bool allowHPR300)
        {
            Row = row;
            Column = column;
            BeaconTypeName = beaconTypeName;
            BandType = bandType;

            int number;
            switch (bandType)
            {
                case BandType.WB1:
                    number = (row + 1) * 100 + column + 1;
                    break;
                case BandType.WB2:
                case BandType.WB2LMF:
                    number = (17 + row) * 100 + column + 1;
                    break;
                case BandType.WB2_Plus:
                    number = (49 + row) * 100 + column + 1;
                    break;
                case BandType.HPR300_400:
                    number = HPR_BASE + (row + 1) * 10 + column + 1;
                    break;
                default:
                    number = row * columnCount + column + 1;
                    break;
            }
            Address = number.ToString("D4");

            State = Status.Unused;
            if (bandType == BandType.HPR300_400 && !allowHPR300 && HPRSpecificAddressList.Contains(number - HPR_BASE))
            {
                State = Status.Invalid;
            }
        }

        public int Row { get; }
        public int Column { get; }
        public string BeaconTypeName { get; }
        public BandType BandType { get; }
        public string Address { get; }
        public Status State { get; set; }

        public int AddressAsNumber()
        {
            return int.Parse(Address);
        }
    }
}
