/*
 * Stand-in for the table library's event types (XPTable.Events): the cell mouse events (image
 * click, double click) and the selection change event with the old and new selected row indices.
 * The Renderers and Editors namespaces are named by screens' using directives only.
 */
using System;
using System.Windows.Forms;
using XPTable.Models;

namespace XPTable.Events
{
    public class CellMouseEventArgs : MouseEventArgs
    {
        public CellMouseEventArgs(Cell cell, int row, int column, MouseEventArgs mouse)
            : base(mouse.Button, mouse.Clicks, mouse.X, mouse.Y, mouse.Delta)
        {
            Cell = cell;
            Row = row;
            Column = column;
        }

        public Cell Cell { get; }
        public int Row { get; }
        public int Column { get; }
    }

    public delegate void CellMouseEventHandler(object sender, CellMouseEventArgs e);

    public class SelectionEventArgs : EventArgs
    {
        public SelectionEventArgs(int[] oldSelectedIndicies, int[] newSelectedIndicies)
        {
            OldSelectedIndicies = oldSelectedIndicies;
            NewSelectedIndicies = newSelectedIndicies;
        }

        public int[] OldSelectedIndicies { get; }
        public int[] NewSelectedIndicies { get; }
    }

    public delegate void SelectionEventHandler(object sender, SelectionEventArgs e);
}

namespace XPTable.Renderers
{
}

namespace XPTable.Editors
{
}
