/*
 * A channel interrogated on three frequencies with two gaps, where the normal form uses two
 * frequencies and one gap.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public interface IVLCTEnhancedChannel : IChannel
    {
        int InterrogateFrequencyOne     { get; }
        int InterrogateFrequencyTwo     { get; }
        int InterrogateFrequencyThree   { get; }
        int InterFrequencyGapOne        { get; }
        int InterFrequencyGapTwo        { get; } 
    }
}
