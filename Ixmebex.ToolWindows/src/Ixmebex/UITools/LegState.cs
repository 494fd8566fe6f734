/*
 * One leg's entry in the verification tool's snapshot of the legs table: the leg ID and whether
 * its row was selected when the snapshot was taken.
 */

namespace Ixmebex.UITools
{
    public class LegState
    {
        public LegState(long id, bool selectionState)
        {
            ID = id;
            SelectionState = selectionState;
        }

        public long ID { get; }

        public bool SelectionState { get; }
    }
}
