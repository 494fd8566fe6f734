/*
 * Gives, as enum values, the channels of a reply's second and third pulses.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IHPR300ReplyChannel
    {
        ChannelEnumerate SecondPulse { get; }
        ChannelEnumerate ThirdPulse { get;  }
    }
}
