/*
 * A plain data record for one beacon address: its channels, band and selection state, all set by
 * the constructor and writable afterwards.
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

        public string Address { get; set; }
        public string InterrogateChannel { get; set; }
        public string ReplyChannel { get; set; }
        public BandType BandType { get; set; }
        public Status State { get; set; }

        /// <summary>
        /// Not set by the constructor, so they start as false and null.
        /// </summary>
        public bool ResponderMode { get; set; }
        public string ResponderPort { get; set; }

    }
}
