/*
 * Relays inertial navigation positions and headings from the tracker to two kinds of subscriber.
 * AddTrackerObservation accepts only grid positions whose source is an INS device. Each accepted
 * position is sent through the update paths, and a copy attributed to the device's top-level
 * parent in the world frame is logged through the tracker. For buffered subscribers the position
 * is shifted into the subscriber's frame and rotated by grid convergence where needed. It is then
 * joined by a lat/long and a converted heading, trimmed of stale entries and fired. Two registries
 * hold subscribers: m_PositionUpdateDelegates, keyed by the device whose position is wanted, and
 * m_BufferedPositionUpdateEvents, keyed by the frame to report in.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using CenterSpace.NMath.Core;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using TrackerObservation = Ixmebex.TrackerObservations.TrackerObservation;

namespace Ixmebex.Filters
{
    public partial class INSPassthrough
    {
        /// <summary>
        /// Supplies the observation manager, the reference frame manager and the asynchronous log;
        /// every update path reads them through this field.
        /// </summary>
        private ITracker m_tracker;

        /// <summary>
        /// My UID
        /// </summary>
        protected DataObjectUID m_FilterID;

        /// <summary>
        /// Per device frame, the delegate and queue subscribers added by
        /// SubscribeTo_ReferenceFramePositionChanged. A frame's list is created with its first
        /// subscriber, and the key is removed once an unsubscribe leaves the list empty.
        /// </summary>
        protected ConcurrentDictionary<ReferenceFrameUID, List<PositionUpdateBaseInfo>> m_PositionUpdateDelegates = new ConcurrentDictionary<ReferenceFrameUID, List<PositionUpdateBaseInfo>>();

        /// <summary>
        /// Key used when a caller names no device, so all such subscriptions share one list; a
        /// fresh UID is made for each instance.
        /// </summary>
        private ReferenceFrameUID m_worldSystemUID = new ReferenceFrameUID();

        /// <summary>
        /// Buffered subscribers keyed by the frame positions are reported in.
        /// SendModernPositionUpdate walks this on every INS position, and an entry is dropped once
        /// its subscriber count reaches zero.
        /// </summary>
        private Dictionary<ReferenceFrameUID, PositionSubscription> m_BufferedPositionUpdateEvents = new Dictionary<ReferenceFrameUID, PositionSubscription>();

        public INSPassthrough(ITracker tracker)
        {
            m_tracker = tracker;
            // Every copy this class produces or logs is stamped with this ID as its FilterUID.
            m_FilterID = new DataObjectUID(3);
        }

        public DataObjectUID ID
        {
            get { return m_FilterID; }
        }

        /// <summary>
        /// Entry point for each new observation. It returns without effect unless the observation
        /// is a grid position from an INS device and the tracker has a reference frame manager.
        /// </summary>
        public void AddTrackerObservation(ITrackerObservation iTrackerObs, Time.ITimeConverter iTimeConverter)
        {
            var observationManagerInterface = m_tracker.ObservationManagerInterface;

            if (!(iTrackerObs.Observation is IGridPositionObs gridPositionObs) || !(gridPositionObs.SourceUID is INSDeviceUID))
            {
                return;
            }

            // Cannot be null here, since the check above already required an INSDeviceUID source.
            var iNSDeviceUID = gridPositionObs.SourceUID as INSDeviceUID;

            var rfManager = m_tracker.ReferenceFrameManagerInterface;
            var worldUID = WorldReferenceFrameUID.WorldUID;

            // Without a reference frame manager no frame can be resolved, so nothing is sent or
            // logged.
            if (rfManager == null) { return; }

            SendPositionUpdates(rfManager, worldUID, iNSDeviceUID, observationManagerInterface, gridPositionObs,
                iTrackerObs, iTimeConverter);

            // Works only on clones, so gridPositionObs itself is not altered by this call.
            SendModernPositionUpdate(rfManager, worldUID, iNSDeviceUID, observationManagerInterface, gridPositionObs,
                iTrackerObs, iTimeConverter);

            // We shouldn't need to wait for the observation manager to add this to the database, we can just log it our self
            var gridCopy = (IGridPositionObs)((IDataItem)gridPositionObs).Clone();
            // The logged copy is attributed to the INS device's top-level parent, with world as
            // its parent frame, rather than to the device itself.
            var referenceFrameUid = rfManager.GetTopLevelParent(gridPositionObs.SourceUID as DeviceUID);
            ((IDataItem)gridCopy).SourceUID = referenceFrameUid;
            ((IDataItem)gridCopy).ParentUID = WorldReferenceFrameUID.WorldUID;
            ((IDataItem)gridCopy).FilterUID = m_FilterID;

            // LogAsync takes a list, so the single copy is wrapped in one.
            var asyncList = new List<IDataItem> { gridCopy };
            m_tracker.LogAsync(asyncList);

        }

        /// <summary>
        /// Handles each buffered subscription whose frame is rooted in world and builds one event
        /// for it. The event holds the shifted grid position, then the unconverted lat/long for a
        /// world subscription, then a converted heading, and is fired to that frame's subscribers.
        /// The grid position is added first, and the trim step measures from PositionUpdates[0].
        /// </summary>
        private void SendModernPositionUpdate(IReferenceFrameManager referenceFrameManager, WorldReferenceFrameUID worldReferenceFrameUid, INSDeviceUID insDeviceUid, IObservationManager observationManager, IGridPositionObs gridPositionObs, ITrackerObservation iTrackerObs, Time.ITimeConverter iTimeConverter)
        {
            foreach (var subscriptionsToDelegate in m_BufferedPositionUpdateEvents)
            {
                // Subscriptions whose frame does not trace up to the world frame are skipped and
                // receive nothing for this position.
                var rUID = referenceFrameManager.GetTopLevelParent(subscriptionsToDelegate.Key);
                // The INS device's top-level parent becomes the ParentUID of every copy sent; it
                // is the same on every pass of the loop.
                var inssUID = referenceFrameManager.GetTopLevelParent(insDeviceUid);
                if (rUID != worldReferenceFrameUid)
                {
                    continue;
                }

                var newGrid = SendPositionUpdate(referenceFrameManager, observationManager, worldReferenceFrameUid,
                    subscriptionsToDelegate.Key, gridPositionObs, inssUID);

                // Only a TrackerObservation carries the lat/long and heading added below.
                var trackerobs = iTrackerObs as TrackerObservation;

                var arg = new BufferedReferenceFramePositionChangedEventArgs(subscriptionsToDelegate.Key);
                arg.PositionUpdates.Add(newGrid);

                // Starts as the grid position's time and moves later only if a converted heading
                // is newer; it is the reference point for trimming.
                var sendTime = newGrid.TimeStamp;
                if (trackerobs != null)
                {
                    // Lat/long is added only for subscriptions made in the world frame itself,
                    // because it is passed on without any conversion.
                    if (subscriptionsToDelegate.Key == worldReferenceFrameUid)
                    {
                        var newLat = trackerobs.LatLong as IINSLatLongObs;
                        if (newLat != null)
                        {
                            // Just send the latlong without conversion
                            arg.PositionUpdates.Add(CopyLatLngObs(worldReferenceFrameUid, newLat, inssUID));
                        }
                    }
                }


                if (trackerobs?.HeadingObs != null)
                {
                    // The heading is cloned and reattributed the same way as the grid position, so
                    // the tracker's own heading observation is left unchanged.
                    var newHeading = (IHeadingObs)((IDataItem)trackerobs.HeadingObs).Clone();
                    ((IDataItem)newHeading).SourceUID = subscriptionsToDelegate.Key;
                    ((IDataItem)newHeading).FilterUID = m_FilterID;
                    ((IDataItem)newHeading).ParentUID = inssUID;

                    var convHeading = newHeading;
                    // A world subscriber gets a world heading. Any other frame gets a local
                    // heading, since dictionary keys are never null.
                    if (subscriptionsToDelegate.Key == worldReferenceFrameUid)
                    {
                        convHeading = observationManager.ConvertHeading(newHeading, HeadingType.True);
                    }
                    else if (subscriptionsToDelegate.Key != null)
                    {
                        convHeading = observationManager.ConvertHeading(newHeading, HeadingType.Grid);
                    }

                    // A null conversion result leaves the heading out of the event and sendTime
                    // unchanged.
                    if (convHeading != null)
                    {
                        arg.PositionUpdates.Add(convHeading);

                        // Might as well have it output the latest time
                        var sendPCTime = iTimeConverter.ConvertToPCInstrumentTime(sendTime);
                        var conHeadPCTime = iTimeConverter.ConvertToPCInstrumentTime(convHeading.TimeStamp);


                        // If the heading is as new as or newer than the grid position, its own
                        // timestamp becomes sendTime; a grid at t and a heading at t+2 s give
                        // sendTime t+2 s.
                        if (PCInstrumentTime.Max(sendPCTime, conHeadPCTime) == conHeadPCTime)
                        {
                            sendTime = convHeading.TimeStamp;
                        }
                    }

                }

                // Trim off excess bit of history - we don't care about anything older than 5 minutes 
                // (We won't be doing anything about bow-ties here apart from storing the observations - 
                // operators will have to scroll to the appropriate reference frame to see them)
                var startStamp =
                    iTimeConverter.ConvertToInstrumentTime(arg.PositionUpdates[0].TimeStamp, sendTime.Originator);
                var diff = sendTime - startStamp;
                if (diff > new TimeSpan(0, 10, 0))
                {
                    var i = 0;
                    while (sendTime - arg.PositionUpdates[i].TimeStamp > new TimeSpan(0, 5, 0))
                    {
                        i++;
                    }
                    arg.PositionUpdates.RemoveRange(0, i);
                }

                // Fires once per subscribed frame for each INS position, whether or not anything
                // was trimmed.
                subscriptionsToDelegate.Value.Subscription.Fire(this, arg);
            }
        }

        /// <summary>
        /// Returns a clone of the grid position reattributed to referenceFrameUID and shifted by
        /// the XYZ offset of the world-to-frame transformation. For a non-world frame in world
        /// heading mode, and unless convert is true, the shifted copy is also rotated by grid
        /// convergence. SendModernPositionUpdate leaves convert at its default of false.
        /// </summary>
        private IGridPositionObs SendPositionUpdate(IReferenceFrameManager iReferenceFrameManager, IObservationManager iObservationManager, WorldReferenceFrameUID wUID, ReferenceFrameUID referenceFrameUID,
            IGridPositionObs gridPositionObs, ReferenceFrameUID insDeviceUid, bool convert = false)
        {
            iReferenceFrameManager.GetTransformation(wUID, referenceFrameUID, out var tHomo);

            // Take copy of the update
            var iGridResult = (IGridPositionObs)((IDataItem)gridPositionObs).Clone();

            // Allocate to the appropriate reference frame
            ((IDataItem)iGridResult).SourceUID = referenceFrameUID;
            ((IDataItem)iGridResult).FilterUID = m_FilterID;
            ((IDataItem)iGridResult).ParentUID = insDeviceUid;

            // Just work out the offset then rerun the update
            tHomo.GetXYZOffset(out var x, out var y, out var z);
            // Only the translation part of tHomo is applied; each coordinate gains its offset, so
            // X 100 with offset 5 becomes 105.
            iGridResult.X += x;
            iGridResult.Y += y;
            iGridResult.Z += z;

            var returnGrid = iGridResult;

            // A world subscription gets the shifted copy without rotation.
            if (referenceFrameUID != wUID)
            {
                if ((iObservationManager.HeadingMode == HeadingType.True) && (!convert))
                {
                    returnGrid = ProcessLocalGrid(iGridResult, iObservationManager.Convergence);


                }
            }


            return returnGrid;

        }
        /// <summary>
        /// Clones the lat/long and retags its source, filter and parent; the coordinates are not
        /// converted.
        /// </summary>
        private IINSLatLongObs CopyLatLngObs(ReferenceFrameUID referenceFrameUID, IINSLatLongObs InputObs, ReferenceFrameUID insDeviceUid)
        {
            // Take copy of the update
            var iGridResult = (IINSLatLongObs)((IDataItem)InputObs).Clone();

            // Allocate to the appropriate reference frame
            ((IDataItem)iGridResult).SourceUID = referenceFrameUID;
            ((IDataItem)iGridResult).FilterUID = m_FilterID;
            ((IDataItem)iGridResult).ParentUID = insDeviceUid;

            return iGridResult;

        }

        /// <summary>
        /// Rotates the horizontal position by the convergence value through a homogeneous
        /// transformation whose only nonzero argument is convergence. It works on a clone, so
        /// inGrid is not changed.
        /// </summary>
        private IGridPositionObs ProcessLocalGrid(IGridPositionObs inGrid, double convergence)
        {
            var returnObs = (IGridPositionObs)((IDataItem)inGrid).Clone();

            var xv = new TransformationHomogeneousVector(returnObs.X, returnObs.Y, 0.0);
            var convTrans = new TransformationHomogeneous(0, 0, convergence, 0, 0, 0);

            // Only components 0 and 1 are read back, so the copy keeps its original Z even though
            // the vector was built with Z zero.
            var newtrans = TransformationHomogeneous.Product(convTrans, xv);
            returnObs.X = newtrans[0];
            returnObs.Y = newtrans[1];

            return returnObs;
        }


        #region Public methods and properties

        /// <summary>
        /// Removes a delegate from the buffered subscriptions for one frame. Returns false for a
        /// null frame or one with no entry, and true otherwise. The frame's entry is dropped once
        /// no subscribers are left, which stops SendModernPositionUpdate from visiting it.
        /// </summary>
        public virtual bool UnSubscribeTo_BufferedReferenceFramePositionChanged(
            BaseSuperDelegate del,
            ReferenceFrameUID WithRespectToReferenceFrameUID
        )
        {
            if ((WithRespectToReferenceFrameUID != null) &&
                (m_BufferedPositionUpdateEvents.TryGetValue(WithRespectToReferenceFrameUID, out var posEventSubscription)))
            {
                posEventSubscription.Subscription.UnSubscribeTo(del);
                if (posEventSubscription.Subscription.SubscriberCount == 0)
                {
                    m_BufferedPositionUpdateEvents.Remove(WithRespectToReferenceFrameUID);
                }
                return true;
            }
            return false;
        }


        /// <summary>
        /// I would suspect WithRespectToReferenceFrameUID should never need to be
        /// "world" in this case (although this is not yet enforced).
        /// </summary>
        public virtual bool SubscribeTo_BufferedReferenceFramePositionChanged(
            BaseSuperDelegate del,
            ReferenceFrameUID WithRespectToReferenceFrameUID,
            long nMaxNotifyRateMs
        )
        {
            // The frame must not be null, since Dictionary.TryGetValue throws
            // ArgumentNullException on a null key. The first subscriber to a frame creates its
            // entry, and the result is always true.
            if (!m_BufferedPositionUpdateEvents.TryGetValue(WithRespectToReferenceFrameUID, out var posEventSubscription))
            {
                posEventSubscription = new PositionSubscription();
                m_BufferedPositionUpdateEvents.Add(WithRespectToReferenceFrameUID, posEventSubscription);
            }
            // nMaxNotifyRateMs is handed to the subscription alongside the delegate.
            posEventSubscription.Subscription.SubscribeTo(del, nMaxNotifyRateMs);

            return true;
        }


        /// <summary>
        /// Register for XYZ position updates for the supplied device's current position
        /// </summary>
        /// <param name="del">BaseSuperDelegate</param>
        /// <param name="nMaxNotifyRateMs">The longest notification period</param>
        /// <param name="referenceFrameUID">The device whose position is required; null to get results for tracker's reference point instrument</param>
        /// <param name="WithRespectToReferenceFrameUID">
        /// I suspect this should never be "world" in this case 
        /// Null = report in terms of the current world reference frame
        /// Sort of null = { WorldReferenceFrameUId.WorldUID } = report always in terms of world reference frame (not currently enforced :: perhaps put a convert back to world in there somewhere)
        /// Other valid ReferenceFrameUIDs = report in terms of that reference frame
        /// </param>
        /// <param name="bBowsUp">For some instruments there is a concept of their "bow points up" position; report in this system if true; if false report "normally"</param>
        /// <param name="bWithHeading"></param>
        /// <param name="sHandlerName"></param>
        /// <returns></returns>
        public bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del,
            long nMaxNotifyRateMs,
            ReferenceFrameUID referenceFrameUID,
            ReferenceFrameUID WithRespectToReferenceFrameUID,
            bool bBowsUp,
            bool bWithHeading,
            string sHandlerName)
        {
            // Always returns true, even when the same delegate is already registered.
            var bResult = true;


            if (referenceFrameUID == null)
            {
                referenceFrameUID = m_worldSystemUID;
            }


            PositionUpdateBaseInfo pud = new PositionUpdateDelegateInfo(
                    del,
                    WithRespectToReferenceFrameUID,
                    nMaxNotifyRateMs,
                    bBowsUp,
                    bWithHeading,
                    sHandlerName
            );

            List<PositionUpdateBaseInfo> l = m_PositionUpdateDelegates.GetOrAdd(referenceFrameUID, key => new List<PositionUpdateBaseInfo>());

            // No duplicate check is made, so subscribing twice adds two entries; a matching
            // unsubscribe then removes every equal entry at once through RemoveAll.
            l.Add(pud);

            //Don't complain if Update has already been added
            return bResult;
        }


        /// <summary>
        /// Register for XYZ position updates for the supplied device's current position
        /// </summary>
        /// <param name="queue">A queue</param>
        /// <param name="nMaxNotifyRateMs"></param>
        /// <param name="referenceFrameUID">The device whose position is required; null to get results for tracker's reference point instrument</param>
        /// <param name="WithRespectToReferenceFrameUID">
        /// I suspect this should never be "world" in this case (created other SubscribeTo_ReferenceFramePositionChanged() functions
        /// do not permit WithRespectToReferenceFrame World. They should.)
        /// Null = report in terms of the current world reference frame
        /// Sort of null = { WorldReferenceFrameUId.WorldUID } = report always in terms of world reference frame (not currently enforced :: perhaps put a convert back to world in there somewhere)
        /// Other valid ReferenceFrameUIDs = report in terms of that reference frame!
        /// </param>
        /// <param name="bBowsUp">For some instruments there is a concept of their "bow points up". position; report in this system if true; if false report "normally"</param>
        /// <param name="bWithHeading"></param>
        /// <param name="sHandlerName"></param>
        /// <returns></returns>

        public bool SubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue,
            long nMaxNotifyRateMs,
            ReferenceFrameUID referenceFrameUID,
            ReferenceFrameUID WithRespectToReferenceFrameUID,
            bool bBowsUp,
            bool bWithHeading,
            string sHandlerName)
        {
            // Queue counterpart of the delegate overload, with the same keying and list handling
            // and PositionUpdateQueueInfo holding the queue.
            var bResult = true;


            if (referenceFrameUID == null)
            {
                referenceFrameUID = m_worldSystemUID;
            }

            PositionUpdateBaseInfo pud = new PositionUpdateQueueInfo(
                    queue,
                    WithRespectToReferenceFrameUID,
                    nMaxNotifyRateMs,
                    bBowsUp,
                    bWithHeading,
                    sHandlerName
            );

            List<PositionUpdateBaseInfo> l = m_PositionUpdateDelegates.GetOrAdd(referenceFrameUID, key => new List<PositionUpdateBaseInfo>());

            l.Add(pud);

            //Don't complain if Update has already been added
            return bResult;
        }

        /// <summary>
        /// Register for XYZ position updates for the supplied device's current position
        /// </summary>
        /// <param name="del">BaseSuperDelegate</param>
        /// <param name="referenceFrameUID">The device whose position is required; null to get results for tracker's reference point instrument</param>
        /// <param name="WithRespectToReferenceFrameUID">
        /// I suspect this should never be "world" in this case (created other SubscribeTo_ReferenceFramePositionChanged() functions
        /// do not permit WithRespectToReferenceFrame World. They should.)
        /// Null = report in terms of the current world reference frame
        /// Sort of null = { WorldReferenceFrameUId.WorldUID } = report always in terms of world reference frame (not currently enforced :: perhaps put a convert back to world in there somewhere)
        /// Other valid ReferenceFrameUIDs = report in terms of that reference frame
        /// </param>
        /// <param name="bBowsUp">For some instruments there is a concept of their "bow points up" position; report in this system if true; if false report "normally"</param>
        /// <param name="bWithHeading"></param>
        /// <returns></returns>
        public bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del,
            ReferenceFrameUID referenceFrameUID,
            ReferenceFrameUID WithRespectToReferenceFrameUID,
            bool bBowsUp,
            bool bWithHeading)
        {

            // Returns false only when the device has no subscriber list; otherwise it returns
            // true, whether or not anything matched.
            if (referenceFrameUID == null)
            {
                referenceFrameUID = m_worldSystemUID;
            }


            // A probe built from the same arguments with rate 0 and an empty name. Entries are
            // removed when == on PositionUpdateBaseInfo reports them equal to it.
            PositionUpdateBaseInfo pud = new PositionUpdateDelegateInfo(
                    del,
                    WithRespectToReferenceFrameUID,
                    (long)0,
                    bBowsUp,
                    bWithHeading,
                    ""
            );

            List<PositionUpdateBaseInfo> l = null;

            if (!m_PositionUpdateDelegates.TryGetValue(referenceFrameUID, out l))
            {
                // There are no delegates set to receive updates for this reference frame
                // probably because this function has been previously called that point
                // and all the delegates UnSubscribeTo'd.
                return false;
            }


            var foundit = l.RemoveAll(x => x == pud);

            if (l.Count == 0)
            {
                // We've got to zero updatres for this reference frame so remove it;
                // we won't be needing it any more.
                m_PositionUpdateDelegates.TryRemove(referenceFrameUID, out _);
            }

            //Don't complain if Update cannot be removed
            return true;
        }

        /// <summary>
        /// Register for XYZ position updates for the supplied device's current position
        /// </summary>
        /// <param name="queue"></param>
        /// <param name="referenceFrameUID"></param>
        /// <param name="WithRespectToReferenceFrameUID">
        /// I suspect this should never be "world" in this case (created other SubscribeTo_ReferenceFramePositionChanged() functions
        /// do not permit WithRespectToReferenceFrame World. They should.)
        /// Null = report in terms of the current world reference frame
        /// Sort of null = { WorldReferenceFrameUId.WorldUID } = report always in terms of world reference frame (not currently enforced :: perhaps put a convert back to world in there somewhere)
        /// Other valid ReferenceFrameUIDs = report in terms of that reference frame!
        /// </param>
        /// <param name="bBowsUp">For some instruments there is a concept of their "bow points up". position; report in this system if true; if false report "normally"</param>
        /// <param name="bWithHeading"></param>
        /// <returns></returns>
        public bool UnSubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue,
            ReferenceFrameUID referenceFrameUID,
            ReferenceFrameUID WithRespectToReferenceFrameUID,
            bool bBowsUp,
            bool bWithHeading)
        {

            // Queue counterpart of the delegate unsubscribe, with the same probe matching, list
            // removal and return values.
            if (referenceFrameUID == null)
            {
                referenceFrameUID = m_worldSystemUID;
            }


            PositionUpdateBaseInfo pud = new PositionUpdateQueueInfo(
                    queue,
                    WithRespectToReferenceFrameUID,
                    (long)0,
                    bBowsUp,
                    bWithHeading,
                    ""
            );

            List<PositionUpdateBaseInfo> l = null;

            if (!m_PositionUpdateDelegates.TryGetValue(referenceFrameUID, out l))
            {
                // There are no delegates set to receive updates for this reference frame
                // probably because this function has been previously called that point
                // and all the delegates UnSubscribeTo'd.
                return false;
            }


            var foundit = l.RemoveAll(x => x == pud);

            if (l.Count == 0)
            {
                // We've got to zero updatres for this reference frame so remove it;
                // we won't be needing it any more.
                m_PositionUpdateDelegates.TryRemove(referenceFrameUID, out _);
            }

            //Don't complain if Update cannot be removed
            return true;
        }
        #endregion
    }
}
