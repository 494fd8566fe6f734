/*
 * A channel interrogated on two frequencies separated by one gap.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IVLCTNormalChannel : IChannel
    {
        int InterrogateFrequencyOne { get; }
        int InterrogateFrequencyTwo { get; }
        int InterFrequencyGap { get; }
    }
}
