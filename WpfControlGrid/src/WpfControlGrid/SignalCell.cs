/*
 * Holds one cell of the signal grid: its row and column, the grid's size, the signal type, its
 * state, a tooltip and the beacons assigned to it. The constructor works out the signal number
 * from the cell's position and type. SignalAsNumber reads that number back as an integer for
 * sorting, and ToString builds a one-line summary of state, signal and beacons.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media.Media3D;

using Ixmebex.Helpers;

namespace WpfControlGrid
{
    public class SignalCell
    {
        #region Members

        public string Signal { get; set; }
        public int RowIndex { get; set; }             // row index in grid
        public int ColumnIndex { get; set; }          // column index in grid
        public int RowCount { get; set; }             // total row count in grid 
        public int ColumnCount { get; set; }          // total column count in grid
        public NavSignalType NavSignalType { get; set; }       // type of signal on this cell
        
        // also must be able to supply a user defined text
        public string TooltipText { get; set; }

        Status m_Status;
        public Status State { get => m_Status; set => m_Status = value; }

        // list of all beacons assigned to this signal
        List<string> m_AssignedBeacons = new List<string>();
        /// <summary>
        /// Returns the live list, so callers add and remove beacons on it directly; the list is
        /// created with the cell.
        /// </summary>
        public List<string> AssignedBeacons => m_AssignedBeacons;
        
        #endregion

        #region Definitions
        public delegate void SelectionChangedDelegate(object sender, SignalCell selection);
        #endregion

        public SignalCell(int rowIndex, int columnIndex, int rowCount, int columnCount, NavSignalType signalType)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            RowCount = rowCount;
            ColumnCount = columnCount;
            NavSignalType = signalType;
            // Every new cell starts Unused, whatever its type.
            State = Status.Unused;

            // Signals are numbered down each column first. With rowCount 16, column 2 and row 3
            // give 16*2+3+1 = 36 for NAV_WB2, and 16*2+3+129 = 164 for NAV_WB2_Plus. Any other
            // signal type keeps -1, so Signal reads "-1".
            int val = -1;
            if (NavSignalType == NavSignalType.NAV_WB2)
            {
                val = (rowCount * columnIndex + rowIndex) + 1;
            }
            else if (NavSignalType == NavSignalType.NAV_WB2_Plus)
            {
                val = (rowCount * columnIndex + rowIndex) + 129;
            }

            // populate the signal
            Signal = val.ToString();
        }

        public SignalCell(int rowIndex, int columnIndex, string toolTipText, int rowCount, int columnCount, NavSignalType signalType)
            : this(rowIndex, columnIndex, rowCount, columnCount, signalType)
        {
            TooltipText = toolTipText;
        }

        // convert to a numeric
        public int SignalAsNumber()
        {
            // For a cell built by the constructor, Signal always holds an integer string, so this
            // returns the computed number, -1 included.
            int numeric = -1;
            Int32.TryParse(Signal, out numeric);
            return numeric;
        }

        /// <summary>
        /// Returns a string representation for this object.
        /// </summary>
        ///
        /// <returns>
        /// A string representation for this object.
        /// </returns>
        public override string ToString()
        {
            // Produces text such as "Type=<state description>   NAV=36   Beacons=A  B  ", with
            // each beacon followed by two spaces; with no beacons the text ends at "Beacons=".
            string temp = "Type" + "=" + EnumSupport.GetDescriptionAttributeFromEnumValue(this.State) + "   " + "NAV" + "=" + this.Signal.ToString() + "   " + "Beacons" + "=";
            foreach (var beacon in m_AssignedBeacons)
                temp += beacon + "  ";
            
            return temp;
        }
    };
}
