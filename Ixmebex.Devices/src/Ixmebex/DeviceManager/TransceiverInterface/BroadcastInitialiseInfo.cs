/*
 * What a broadcast-initialise reply announces: the acoustic event about to be broadcast and the
 * cycle number it will carry, so the ranging hub can stamp that cycle on the event's transmit
 * and receive configuration.
 */
namespace Ixmebex.DeviceManager.TransceiverInterface
{
    public class BroadcastInitialiseInfo
    {
        public BroadcastInitialiseInfo(int nEventID, int nCycleIndex)
        {
            EventID = nEventID;
            CycleIndex = nCycleIndex;
        }

        public int EventID { get; }

        public int CycleIndex { get; }
    }
}
