/*
 * Chooses which data channels GetPulsePositionDataChannelsForChannel returns; None is last, so
 * Riser, being zero, is the default.
 */
namespace Ixmebex.Acoustics.Interfaces
{
    public enum PulsePositionDataType
    {
        Riser,
        Depth,
        None,
        WidebandIndividualRangeOnly,
        WidebandIndividualPositionAndTelemetry,
        SST,
        CST,
        ePulsePosition,
        ePulsePositionSecondaryEscapement,
        PPM32Data,
        PPMFastData
    }
}
