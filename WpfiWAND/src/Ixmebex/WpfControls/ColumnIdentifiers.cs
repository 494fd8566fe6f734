/*
 * Holds string constants naming the beacon table's columns, so that lookups such as reading a
 * row's Address cell or sorting on LastUpdated share one spelling instead of repeated literals.
 */
namespace Ixmebex.WpfControls
{
    public class ColumnIdentifiers
    {
        public const string Invalid = "Invalid";
        public const string Select = "Select";
        public const string BeaconType = "BeaconType";
        public const string Address = "Address";
        public const string InterrogateChannel = "InterrogateChannel";
        public const string ReplyChannel = "ReplyChannel";
        public const string TATms = "TATms";
        public const string UID = "UID";
        public const string LastUpdated = "LastUpdated";
        public const string Frequency = "Frequency";
        public const string Action = "Action";
    }
}
