/*
 * The filter manager as the reference-frame manager drives it: frame tree changes handed on as
 * they happen, a forced update of buffered positions, the current positioning tree, predicted
 * positions, and subscriptions to a frame's position relative to another.
 */
using System;
using System.Collections.Generic;
using Ixmebex.Filters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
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

        void ForceBufferedUpdate();

        PositioningTreeChangedEventArgs GetPositioningTree();

        IGridPositionObs Predict(ReferenceFrameUID referenceFrame);

        IGridPositionObs Predict(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame, out bool bEditable, bool bPredictWhenBad = false, bool bPredictTrace = false);

        bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, string sHandlerName);

        bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID);
    }
}
