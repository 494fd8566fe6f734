/*
 * The system's source of time. Besides converting between clocks it keeps the offsets used for
 * that, learnt from devices that report their own clock against common time, and reports on the
 * state of the time system: whether it is UTC-synchronised, stable, and which source it runs on.
 */
namespace Ixmebex.Time
{
    using System;
    using Ixmebex.Helpers;

    public interface ITimeProvider : ITimeConverter
    {
        /// <summary>
        /// An immutable converter holding the offsets as they are now.
        /// </summary>
        ITimeConverter GetTimeConverterSnapshot();

        bool IsUTCSynchronised();

        void SetUTCSynchronisedFlag(bool bSynchronised);

        /// <summary>
        /// False while the PC system clock disagrees with common time by more than
        /// MaximumTimeOffsetAcceptanceThresholdMs.
        /// </summary>
        bool IsTimeStable();

        bool HaveNshOrEsh { get; }

        bool IsNshOrEshTimeStable();

        ETimeSource TimeSource { get; }

        void SetTimeSource(ETimeSource timeSource);

        /// <summary>
        /// How often common time is checked against the PC system clock; 0 or less never.
        /// </summary>
        int PCSystemTimeUpdateIntervalMinutes { get; set; }

        /// <summary>
        /// Largest correction, in ms, taken from the PC system clock at a check.
        /// </summary>
        double MaximumTimeOffsetAcceptanceThresholdMs { get; set; }

        /// <summary>
        /// Makes the given time the common time now; from then on the PC system clock is no
        /// longer followed.
        /// </summary>
        void SetExternalCommonTime(TimeProvider.CommonTimeEventArgs e);

        /// <summary>
        /// The provider calls requestTimeOffset about once a second; the device answers through
        /// NewTimeOffsetHandler.
        /// </summary>
        void RegisterTimeOriginator(long nOriginatorUID, Action requestTimeOffset);

        /// <summary>
        /// Stops the requests and forgets the originator's offset.
        /// </summary>
        void DeregisterTimeOriginator(long nOriginatorUID);

        /// <summary>
        /// Learns the originator's offset from a pair of readings of the same moment. With
        /// bSteerCommonTime the pair also sets common time: commonTime is taken to hold at
        /// timeOfArrival less arrivalLatency (none when null).
        /// </summary>
        void NewTimeOffsetHandler(long nOriginatorUID, InstrumentTime instrumentTime, CommonTime commonTime, InstrumentTime timeOfArrival, bool bSteerCommonTime, TimeSpan? arrivalLatency);

        /// <summary>
        /// Gives the message that arrived at timeOfArrival its own common time and refreshes the
        /// originator's offset from the same pair.
        /// </summary>
        void OverrideCommonTime(InstrumentTime timeOfArrival, long nOriginatorUID, InstrumentTime instrumentTime, CommonTime commonTime);
    }
}
