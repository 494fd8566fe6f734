/*
 * Declares the contract for the component that takes in observations for the positioning framework
 * and publishes them to subscribers. Observations enter through NewObservationHandler, and a
 * processing cycle is closed with CycleCompleted for the affected reference frames. Clients
 * register BaseSuperDelegate callbacks for new ranges, for raw positions per device, for measured
 * ranges and for raw attitude, and some of these subscriptions take a maximum notification rate in
 * milliseconds. The component also holds the UTM zone, the convergence value and the heading
 * convention used when transforming attitude.
 */
using System.Collections.Generic;
using Ixmebex.Observations;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Time;

namespace Ixmebex.TrackerObservations
{
    public interface IObservationManager
    {
        //This is the ONLY place to deliver the observations to the above framework
        void CycleCompleted(List<ReferenceFrameUID> referenceFrameUID);
        void NewObservationHandler(IReadOnlyCollection<IDataItem> Observations);

        void SubscribeTo_NewRangeObservation(BaseSuperDelegate del);
        void UnSubscribeTo_NewRangeObservation(BaseSuperDelegate del);
        void SubscribeTo_RawPositionObservations(BaseSuperDelegate del, PositionDeviceUID devuid);
        void UnSubscribeTo_RawPositionObservations(BaseSuperDelegate del, PositionDeviceUID devuid);
        /// <summary>
        /// The measured-range and attitude subscriptions report success as a bool, and
        /// unsubscribing from them takes only the delegate, not the frame or the rate.
        /// </summary>
        bool SubscribeTo_MeasuredRanges(BaseSuperDelegate del, long nMaxNotifyRateMs);
        bool UnSubscribeTo_MeasuredRanges(BaseSuperDelegate del);
        bool SubscribeTo_RawPitchRollHeading(BaseSuperDelegate del, ReferenceFrameUID rfuid, long nMaxNotifyRateMs, ReferenceFrameUID wrtrfuid);
        bool UnSubscribeTo_RawPitchRollHeading(BaseSuperDelegate del);

        /// <summary>
        /// Results come back through out parameters for the listed nodes: a range as a TimeSpan,
        /// its instrument time and a count.
        /// </summary>
        void GetRangeHistory(List<INode> nodeList, out System.TimeSpan Range, out PCInstrumentTime time, out int NoRangeCount);

        IArchive GetArchive();

        string UTMZone { get; }
        double Convergence { get; }

        void SetUTMZoneAndConvergence(string sUTMZone, double dConvergence);

        /// <summary>
        /// Convert a Pitchroll and Heading to External configuration settings
        /// </summary>
        IDataItem TransformPitchRollHeading(IDataItem obsIn);

        /// <summary>
        /// Convert the heading between delta and true
        /// Used for HPR logging streams with different configuration
        /// </summary>
        /// <returns>Heading with converted heading</returns>
        IHeadingObs ConvertHeading(IHeadingObs HeadingObs, HeadingType RequiredHeadingType);

        /// <summary>
        /// Current Heading mode convention
        /// </summary>
        HeadingType HeadingMode { get; }

       
        void CollectPitchRollHeading(DeviceUID deviceUID, AssociationUID assocUID, InstrumentTime TimeStampRaw, List<IDataItem> ToLog, PitchRollAndHeading Attitude, IUSBLRangeObs usblObs, IPitchRollHeadingObs prh, ITimeConverter timeConverter);
    }
}
