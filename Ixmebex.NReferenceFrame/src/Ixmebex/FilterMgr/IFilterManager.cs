/*
 * The filter manager as the tracker's parts drive it: frame tree changes handed on as they
 * happen, each cycle's observations and their completion, the primary and secondary tracking
 * filters, predictions of observations, positions, heights and sprint fixes, the filters' IDs,
 * and subscriptions to a frame's position or attitude (direct, buffered per cycle or from the INS
 * pass-through) and to the positioning tree.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Filters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;

namespace Ixmebex.FilterMgr
{
    public interface IFilterManager
    {
        void ReferenceFrameAddedEventHandler(object sender, IList<EventArgs> eaList);

        void ReferenceFrameBulkAddedEventHandler(object sender, IList<EventArgs> eaList);

        void ReferenceFrameDeletedEventHandler(object sender, IList<EventArgs> eaList);

        void ReferenceFrameDeletedAllEventHandler(object sender, IList<EventArgs> eaList);

        void ReferenceFrameParentChangedEventHandler(object sender, IList<EventArgs> eaList);

        void ReferenceFramePropertyChangedEventHandler(object sender, IList<EventArgs> eaList);

        void ReferenceFrameObservablesChangedHandler();

        IFilters SecondaryFilterInterface { get; }

        ITimeConverter TimeConverterForStoragePhase { get; }

        void AddTrackerObservation(ITrackerObservation iTrackerObs);

        void ReportInvalidRange(ITrackerObservation obs);

        FilterUpdateInfo GetObservations(List<ReferenceFrameUID> referenceFrameUIDs);

        void CycleComplete(FilterUpdateInfo filterUpdateInfo);

        void FilterUpdatesComplete();

        void ForceBufferedUpdate();

        void ApplyHeadingAdjustment(double dAdjustment);

        DataObjectUID GetKalmanID();

        DataObjectUID GetLeastSquaresID();

        DataObjectUID GetINSPassthroughID();

        PositioningTreeChangedEventArgs GetPositioningTree();

        bool SubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del);

        bool UnSubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del);

        IDataItem Predict(IDataItem Observation);

        List<IDataItem> Predict(List<IDataItem> Observations);

        IGridPositionObs Predict(ReferenceFrameUID referenceFrame);

        IGridPositionObs Predict(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame);

        IGridPositionObs Predict(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame, out bool bEditable, bool bPredictWhenBad = false, bool bPredictTrace = false);

        double PredictHeight(ReferenceFrameUID referenceFrame);

        ILatLongObs PredictUsingSprintFilter(ReferenceFrameUID referenceFrame);

        bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, string sHandlerName);

        bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquares, string sHandlerName);

        bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquaresAndINS, bool bBowsUp, bool bWithHeading, string sHandlerName);

        bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID);

        bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquares);

        bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquaresAndINS, bool bBowsUp, bool bWithHeading);

        bool SubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, bool bWithLeastSquares, string sHandlerName);

        bool SubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, string sHandlerName);

        bool UnSubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, bool bWithLeastSquares);

        bool UnSubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID);

        bool SubscribeTo_BufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID);

        bool UnSubscribeTo_BufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID);

        bool SubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID);

        bool SubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID, long nMaxNotifyRateMs);

        bool UnSubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID);
    }
}
