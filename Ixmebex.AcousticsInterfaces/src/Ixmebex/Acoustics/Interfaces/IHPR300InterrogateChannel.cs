/*
 * Lets an interrogate channel name, by enum value, the channel its reply uses.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IHPR300InterrogateChannel
    {
        ChannelEnumerate HPRReplyChannel { get; }
    }
}
