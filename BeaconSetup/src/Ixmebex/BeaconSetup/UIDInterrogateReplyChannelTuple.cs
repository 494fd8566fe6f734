/*
 * Pairs a beacon UID with its reply and interrogate channels. All three start null and are filled
 * in through the public setters.
 */
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.UID;

namespace Ixmebex.BeaconSetup {
    public class UIDInterrogateReplyChannelTuple {
        public UIDInterrogateReplyChannelTuple() {
            UID = null; ReplyChannel = null; InterrogateChannel = null;
        }

        public BeaconDeviceUID UID { get; set; }
        public IChannel ReplyChannel { get; set; }
        public IChannel InterrogateChannel { get; set; }
    }
}
