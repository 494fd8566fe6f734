using System;

namespace Ixmebex.BeaconSetup
{
    /// <summary>
    /// This enum contains flags that provide hints to the WPF dialogs as to what sort of operation has happened that
    /// has forced the need to update the dialog. This allows the DGVUpdater to perform optimal actions to
    /// update the DataGridView.
    /// </summary>
    [Flags]
    public enum UpdateKind : uint
    {
        /// <summary>
        /// No changes made, just a general update of data. A re-sort followed by a full row for row repaint
        /// will be performed.
        /// </summary>
        None                    = 0,
        /// <summary>
        /// A column has been re-sorted and a full row for row repainting is required. 
        /// </summary>
        ResortAndFrame          = 0x1,
        /// <summary>
        /// There are changes to a particular row that include appearance attributes (such as button hide or reveal).
        /// </summary>
        PerformVisualUpdates    = 0x2,
        /// <summary>
        /// All actions including re-sort, a full row for row repaint and visual updates should be carried out.
        /// </summary>
        All                     = ResortAndFrame + PerformVisualUpdates
    }
}
