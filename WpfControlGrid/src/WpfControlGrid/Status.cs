/*
 * The state of one signal cell of the navigation interrogate/reply grid. The Existing states mark
 * signals other beacons already use, the Active states the signals chosen for the beacon being
 * edited, and the Opened states a cell whose role combo is open. The description is the text drawn
 * in the cell and offered in the role combo.
 */
using System.ComponentModel;

namespace WpfControlGrid
{
    public enum Status
    {
        [Description("Unused")]
        Unused,
        [Description("Invalid")]
        Invalid,
        [Description("Used Interrogate")]
        ExistingInterrogate,
        [Description("Used Reply")]
        ExistingReply,
        [Description("Interrogate")]
        ActiveInterrogate,
        [Description("Reply")]
        ActiveReply,
        [Description("Unused")]
        OpenedUnused,
        [Description("Used Interrogate")]
        OpenedExistingInterrogate,
        [Description("Used Reply")]
        OpenedExistingReply,
        [Description("Interrogate")]
        OpenedActiveInterrogate,
        [Description("Reply")]
        OpenedActiveReply
    }
}
