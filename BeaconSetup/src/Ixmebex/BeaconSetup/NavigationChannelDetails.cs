/*
 * Plain data holder that pairs a navigation signal name with a beacon address and its grid Status,
 * all set by the constructor.
 */
namespace Ixmebex.BeaconSetup
{
    public class NavigationChannelDetails
    {
        public string NavigationSignal;
        public string BeaconAddress;
        public WpfControlGrid.Status Status;

        public NavigationChannelDetails(string signal, string addr, WpfControlGrid.Status status)
        {
            NavigationSignal = signal;
            BeaconAddress = addr;
            Status = status;
        }
    }
}
