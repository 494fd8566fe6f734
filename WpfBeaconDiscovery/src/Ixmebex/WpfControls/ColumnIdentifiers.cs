/*
 * String keys for the columns of the beacon discovery table; the discovery view reads a row's
 * Address and BeaconType cells by passing these constants to GetCell.
 */
namespace Ixmebex.WpfControls
{
	public class ColumnIdentifiers
	{
		public const  string Invalid				 = "Invalid";
		public const  string Select					 = "Select";
		public const  string BeaconType              = "BeaconType";
		public const  string Address                 = "Address";
		public const  string InterrogateChannel      = "InterrogateChannel";
		public const  string ReplyChannel            = "ReplyChannel";
		public const  string TATms                   = "TATms";
		public const  string UID                     = "UID";
		public const  string State                   = "State";
		public const  string Supported               = "Supported";
    }
}
