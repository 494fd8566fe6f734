/*
 * Stand-in for the table library's display enumerations (XPTable.Models).
 */
namespace XPTable.Models
{
    public enum GridLines { None, Columns, Rows, Both }

    public enum GridLineStyle { Solid, Dot, Dash }

    public enum SelectionStyle { ListView, Grid }
}
