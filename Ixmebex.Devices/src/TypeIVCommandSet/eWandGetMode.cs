/*
 * Says what a GWD command asks the wand for: the list of beacon UIDs it holds, or the stored data
 * of one beacon, either as the wand recorded it or as read back from the beacon itself.
 */
namespace TypeIVCommandSet
{
    public enum eWandGetMode
    {
        UIDList,
        DataFromiWAND,
        DataFromBeacon
    }
}
