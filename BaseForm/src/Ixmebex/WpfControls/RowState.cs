/*
 * Whether a table row can be edited. An Unlocked row takes edits and multi-row changes, a Locked
 * row is drawn locked and refuses edits to its lockable columns, and a Hidden row is neither
 * editable nor selectable. The screens name these states in several ways; each name below is one
 * of the three.
 */
namespace Ixmebex.WpfControls
{
    public enum RowState
    {
        Unlocked = 0,
        Normal = Unlocked,
        Valid = Unlocked,
        Data = Unlocked,
        eStronglyFlag = Unlocked,

        Locked = 1,
        eDisabled = Locked,
        XpndrIncompat = Locked,

        Hidden = 2
    }
}
