/*
 * Converts times between the clocks of the system: common (UTC) time, the PC's instrument time and
 * each device's instrument time, identified by its originator UID. A time that cannot be converted
 * (no offset known for its originator, or an invalid input) comes back as the MinValue marker of
 * the result type.
 */
namespace Ixmebex.Time
{
    using Ixmebex.Helpers;

    public interface ITimeConverter
    {
        CommonTime ConvertToCommonTime(InstrumentTime time);

        PCInstrumentTime ConvertToPCInstrumentTime(InstrumentTime time);

        PCInstrumentTime ConvertToPCInstrumentTime(CommonTime time);

        InstrumentTime ConvertToInstrumentTime(InstrumentTime time, long nOriginatorUID);

        InstrumentTime ConvertToInstrumentTime(CommonTime time, long nOriginatorUID);

        /// <summary>
        /// The common time of PCInstrumentTime.Now.
        /// </summary>
        CommonTime GetApproximateCommonTime();
    }
}
