/*
 * Contract for a tracking filter. Each cycle's observations enter through CycleComplete, and the
 * filter then answers position, range, height and timing predictions per reference frame, many of
 * them relative to a second frame. Results go out through the Fire methods and to delegates
 * registered through matching SubscribeTo/UnSubscribeTo pairs. The reference frame manager and the
 * logger are write-only properties injected by the owner, so this interface never hands them back.
 */
using System;
using System.Collections.Generic;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.NReferenceFrame;
using Ixmebex.NLogger;

namespace Ixmebex.Filters
{
    public interface IFilters
    {
        /// <summary>
        /// The list is passed by reference, so the implementation works on the caller's own list,
        /// not a copy.
        /// </summary>
        void CycleComplete(List<ITrackerObservation> observationStoreRead, ITimeConverter timeConverter);

        DataObjectUID ID { get; }

        IReferenceFrameManager ReferenceFrameManagerInterface
        {
            set;
        }
        ILogger Logger
        {
            set;
        }

        IDataItem Predict(IDataItem Observation);
        /// <summary>
        /// Same as the overload above, with an added flag that turns on debug tracing for this one
        /// prediction.
        /// </summary>
        IDataItem Predict(IDataItem Observation, bool bDebugTrace);

        /// <summary>
        /// Predicts the posiion based upon the latest observations etst
        /// </summary>
        /// <param name="referenceFrame"></param>
        /// <returns>The predicted position</returns>
        IGridPositionObs Predict(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame, out bool bEditable,
            bool bPredictWhenBad, bool bPredictTrace);
        /// <summary>
        /// Shortest position overload: no second frame, no editability output and no flags.
        /// </summary>
        IGridPositionObs Predict(ReferenceFrameUID referenceFrame);

        /// <summary>
        /// Range needs two frames; height takes only one.
        /// </summary>
        double PredictRange(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame);
        double PredictHeight(ReferenceFrameUID referenceFrame);

        /// <summary>
        /// Both results come back only through the dt1 and dt2 out parameters.
        /// </summary>
        void PredictDt1Dt2(ReferenceFrameUID rf0, ReferenceFrameUID rf1, ReferenceFrameUID rf2, double sv1, double sv2,
            InstrumentTime time, TimeSpan tat, out TimeSpan dt1, out TimeSpan dt2);
        void PredictTrace(Boolean trace);

        /// <summary>
        /// Takes a PCInstrumentTime, not the InstrumentTime used by PredictDt1Dt2, so callers need
        /// the prediction time in that type.
        /// </summary>
        IGridPositionObs ForwardPredictPosition(
            PCInstrumentTime qpcPredictionTime,
            ReferenceFrameUID rfuid,
            ReferenceFrameUID wrtRefFrameUID);

        /// <summary>
        /// Applied when changes to the target headings are made.
        /// </summary>
        /// <param name="dAdjustment"></param>
        void ApplyHeadingAdjustment(double dAdjustment);

        /// <summary>
        /// Notification for reference frame position changes and velocity
        /// </summary>
        /// <param name="itc"></param>
        void FireLatestStates(ITimeConverter itc);

        /// <summary>
        /// Notification for reference frame position changes and velocity
        /// </summary>
        /// <param name="itc"></param>
        /// <param name="bDebug"></param>
        void FireLatestStates(bool bDebug, ITimeConverter itc);

        void FireVelocityUpdate(VelocityUpdateEventArgs velocityEventArgs);
        /// <summary>
        /// The parameter is plain EventArgs, not TrackerDiagnosticsEventArgs, so its type does not
        /// limit what callers pass.
        /// </summary>
        void FireTrackerDiagnostics(EventArgs velocityEventArgs);

        void Fire_MatrixChanged(FilterMatrixChangeEventArgs e);

        /// <summary>
        /// When filter has been successfully added to an element/skein as primary tracking filter
        /// </summary>
        /// <returns></returns>
        Dictionary<ReferenceFrameUID, PosVel> GetPrimaryVelocitiesAndPositions();

        #region SubscribeTo / UnSubscribeTo
        /// <summary>
        /// The matching unsubscribe takes the same delegate, frame pair and both flags, but no rate
        /// and no handler name. Those two therefore play no part in naming a subscription through
        /// this interface.
        /// </summary>
        bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del,
            long nMaxNotifyRateMs,
            ReferenceFrameUID referenceFrameUID,
            ReferenceFrameUID withRespectToReferenceFrameUID,
            bool bBowsUp, bool bWithHeading, string sHandlerName);
        bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del,
            ReferenceFrameUID referenceFrameUID,
            ReferenceFrameUID withRespectToReferenceFrameUID,
            bool bBowsUp, bool bWithHeading);

        bool SubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del);
        bool UnSubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del);

        /// <summary>
        /// Lets a caller pull the current tree on demand instead of waiting for a
        /// PositioningTreeUpdate notification.
        /// </summary>
        PositioningTreeChangedEventArgs GetPositioningTree();

        #endregion SubscribeTo / UnSubscribeTo

        /// <summary>
        /// Returns a set, so more than one top-most node can come back for a single frame.
        /// </summary>
        HashSet<ReferenceFrameUID> GetTopMostPositioningTreeNode(ReferenceFrameUID rf);


        bool SubscribeTo_FilterStateChanges(BaseSuperDelegate del);

        bool UnSubscribeTo_FilterStateChanges(BaseSuperDelegate del);


        /// <summary>
        /// Takes no argument, so the implementation supplies the state it sends to
        /// FilterStateChanges subscribers.
        /// </summary>
        void FireFilterState();
    }
}
