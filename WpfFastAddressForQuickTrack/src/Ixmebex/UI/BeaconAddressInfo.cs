/*
 * A plain data record for one beacon address: its channels, band, selection state and frequency
 * band, set by the constructor and writable afterwards.
 */
namespace Ixmebex.UI
{
    public class BeaconAddressInfo
    { 
        public BeaconAddressInfo(string addr, string sInterrogateChannel, string sReplyChannel, BandType bt, Status st)
        {
            Address = addr;
            InterrogateChannel = sInterrogateChannel;
            ReplyChannel = sReplyChannel;
            BandType = bt;
            State = st;
        }

        public BeaconAddressInfo(string addr, string sInterrogateChannel, string sReplyChannel, BandType bt, Status st, UiFrequencyBand band)
            : this(addr, sInterrogateChannel, sReplyChannel, bt, st)
        {
            FrequencyBand = band;
        }

        public string Address { get; set; }
        public string InterrogateChannel { get; set; }
        public string ReplyChannel { get; set; }
        public BandType BandType { get; set; }
        public Status State { get; set; }

        /// <summary>
        /// Unknown unless given to the constructor or set.
        /// </summary>
        public UiFrequencyBand FrequencyBand { get; set; }

        /// <summary>
        /// Not set by the constructor, so they start as false and null.
        /// </summary>
        public bool ResponderMode { get; set; }
        public string ResponderPort { get; set; }

    }
}
