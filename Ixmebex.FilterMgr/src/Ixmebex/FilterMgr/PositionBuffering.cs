/*
 * Collects position-changed events per reference frame and hands them to that frame's subscribers
 * as one batch when FilterUpdatesComplete is called. Each frame holds one upstream subscription to
 * the filter manager, added with its first subscriber and removed with its last. The handler
 * appends matching position, heading, pitch-roll and lat-long items to the frame's buffer under
 * its lock. FilterUpdatesComplete copies and clears the buffer, then fires subscribers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Ixmebex.Filters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.UID;

namespace Ixmebex.FilterMgr {
    class PositionBuffering : IForceSynchronizeInvoke {
        /// <summary>
        /// One entry per reference frame that has subscribers. Its buffer is filled by the handler
        /// and drained by FilterUpdatesComplete.
        /// </summary>
        private ConcurrentDictionary<ReferenceFrameUID, PositionSubscription> m_SubscriptionDictionary = new ConcurrentDictionary<ReferenceFrameUID, PositionSubscription>();
        private IFilterManager m_iFM;
        
        internal PositionBuffering(IFilterManager iFM) {
            m_iFM = iFM;
        }

        /// <summary>
        /// Returns false for a null frame or a frame with no entry, and true otherwise. Removing
        /// the last subscriber also drops the entry and the upstream subscription, so later events
        /// for that frame are not buffered.
        /// </summary>
        internal virtual bool UnSubscribeTo_BufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID) {
            bool retVal = false;
            PositionSubscription posSub;
            if (WithRespectToReferenceFrameUID != null && m_SubscriptionDictionary.TryGetValue(WithRespectToReferenceFrameUID, out posSub)) {
                posSub.Subscription.UnSubscribeTo(del);
                if (posSub.Subscription.SubscriberCount == 0) {
                    m_SubscriptionDictionary.TryRemove(WithRespectToReferenceFrameUID, out posSub);
                    m_iFM.UnSubscribeTo_ReferenceFramePositionChanged(BufferedReferenceFramePositionChangedEventHandler, null, WithRespectToReferenceFrameUID, true, false, true);
                }
                retVal = true;
            }
            return retVal;
        }

        /// <summary>
        /// Always returns true. The first subscriber for a frame creates the entry and registers
        /// the handler upstream; later subscribers only join the existing subscription.
        /// </summary>
        internal virtual bool SubscribeTo_BufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID) {
            PositionSubscription posSub;
            if (!m_SubscriptionDictionary.TryGetValue(WithRespectToReferenceFrameUID, out posSub)) {
                posSub = new PositionSubscription();
                m_SubscriptionDictionary.TryAdd(WithRespectToReferenceFrameUID, posSub);
                m_iFM.SubscribeTo_ReferenceFramePositionChanged(BufferedReferenceFramePositionChangedEventHandler, 0, null, WithRespectToReferenceFrameUID, true, false, true, "PositionBuffering.BufferedReferenceFramePositionChangedEventHandler");
            }
            posSub.Subscription.SubscribeTo(del);
            return true;
        }

        /// <summary>
        /// Fire is called for every frame, even when its buffer is empty.
        /// </summary>
        internal void FilterUpdatesComplete() {
            foreach (KeyValuePair<ReferenceFrameUID, PositionSubscription> positionSub in m_SubscriptionDictionary) {
                BufferedReferenceFramePositionChangedEventArgs newEventArgs = new BufferedReferenceFramePositionChangedEventArgs(positionSub.Key);
                List<IDataItem> toSend = newEventArgs.PositionUpdates;
                // The copy and clear are made under the lock and subscribers are fired outside it, so the
                // handler is not blocked while they run.
                using (positionSub.Value.PositionBufferLock.EnterWrite()) {
                    toSend.AddRange(positionSub.Value.PositionBuffer);
                    positionSub.Value.PositionBuffer.Clear();
                }
                positionSub.Value.Subscription.Fire(this, newEventArgs);
            }
        }

        /// <summary>
        /// Each item is matched against the frame keys by RelativeTo. An exception is logged, and
        /// processing moves on to the next item.
        /// </summary>
        void BufferedReferenceFramePositionChangedEventHandler(object sender, IList<EventArgs> eaList) {
            foreach (EventArgs ea in eaList) {
                try {
                    ReferenceFramePositionChangedEventArgs args = ea as ReferenceFramePositionChangedEventArgs;
                    if (args == null) {
                        continue;
                    }
                    foreach (KeyValuePair<ReferenceFrameUID, PositionSubscription> positionSub in m_SubscriptionDictionary) {
                        if (positionSub.Key == args.RelativeTo) {
                            using (positionSub.Value.PositionBufferLock.EnterWrite()) {
                                // A position is kept only if its SourceUID equals the frame key;
                                // heading, pitch-roll and lat-long are kept whenever present.
                                if (args.Position != null && args.Position.SourceUID == positionSub.Key) {
                                    positionSub.Value.PositionBuffer.Add(args.Position);
                                }
                                if (args.Heading != null) {
                                    positionSub.Value.PositionBuffer.Add(args.Heading);
                                }
                                if (args.PitchRoll != null) {
                                    positionSub.Value.PositionBuffer.Add(args.PitchRoll);
                                }
                                if (args.LatLong != null) {
                                    positionSub.Value.PositionBuffer.Add(args.LatLong);
                                }
                                // Caps the buffer: once it passes 20000 items, the oldest 10000
                                // are dropped, leaving just over 10000.
                                if (positionSub.Value.PositionBuffer.Count > 20000) {
                                    positionSub.Value.PositionBuffer.RemoveRange(0, 10000);
                                }
                            }
                        }
                    }
                } catch (Exception ex) {
                    WindowsEvent.Log(ex);
                }
            }
        }
    }
}
