/*
 * Shared body of the Kalman and least-squares tracking filters. Every top-level reference frame is
 * put through the derived TestForPrimaryFilter whenever the frame tree changes: frames it calls
 * primary keep their states in the primary single filter "1", other frames with states get a
 * single filter of their own, and states move between filters with their covariance. Each cycle's
 * observations go to the single filters holding the top-level frames they touch; the filters then
 * update and publish their latest states per frame. Positions are answered by chaining a frame's
 * offset in its top-level frame through the estimated frame positions (each relative to the frame
 * its states are measured against) until a frame with no estimated position is reached; results
 * relative to another frame are north-aligned differences. After a cycle the frames it updated,
 * and the tracked beacons positioned with them, go to their subscribers. Subscribers are
 * called on the cycle thread, so a cycle's positions have been delivered when
 * FireLatestStatesPhase returns.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Xml;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.Tracking;
using Ixmebex.UID;

namespace Ixmebex.Filters
{
    public abstract class FilterBase : IFilters, IForceSynchronizeInvoke
    {
        protected DataObjectUID m_filterID;
        protected ITracker m_tracker;
        protected ITimeProvider m_timeProvider;
        protected IReferenceFrameManager m_iReferenceFrameManager;
        protected bool m_bCanUpdateCalibration;
        protected bool m_bAllowSubseaToSubseaVehicleTracking;
        protected LevelledReaderWriterLockSlim m_filterChangeLock = new LevelledReaderWriterLockSlim(50, "FilterChangeLock");
        protected SuperDelegate m_filterStatesChangeFire = new SuperDelegate("FilterStatesChange");

        private readonly SuperDelegate m_velocityUpdateFire = new SuperDelegate("VelocityUpdate");
        private readonly SuperDelegate m_trackerDiagnosticsFire = new SuperDelegate("TrackerDiagnostics");
        private readonly SuperDelegate m_matrixChangeFire = new SuperDelegate("FilterMatrixChange");
        private readonly SuperDelegate m_positioningTreeFire = new SuperDelegate("PositioningTreeUpdate");
        private readonly ObservationEquationTemplates m_observationEquationTemplates = new ObservationEquationTemplates();
        private SingleFilterBase m_primaryFilter;
        /// <summary>
        /// Single filters of the frames that have states but are not primary, one per frame.
        /// </summary>
        private readonly Dictionary<ReferenceFrameUID, SingleFilterBase> m_frameFilters = new Dictionary<ReferenceFrameUID, SingleFilterBase>();
        private ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates> m_latestStates = new ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameStates>();
        /// <summary>
        /// The frame each top-level frame's position states are measured against, as
        /// TestForPrimaryFilter chose it.
        /// </summary>
        private ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID> m_parentUIDList = new ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID>();
        /// <summary>
        /// Position and attitude subscribers in the order they subscribed, each with the frame
        /// whose position it wants; a null frame stands for every frame.
        /// </summary>
        private readonly List<KeyValuePair<ReferenceFrameUID, PositionUpdateBaseInfo>> m_subscriptions = new List<KeyValuePair<ReferenceFrameUID, PositionUpdateBaseInfo>>();
        private readonly Dictionary<PositionUpdateBaseInfo, long> m_lastSendMs = new Dictionary<PositionUpdateBaseInfo, long>();
        private static readonly Stopwatch s_clock = Stopwatch.StartNew();
        private PositioningTreeChangedEventArgs m_positioningTree = new PositioningTreeChangedEventArgs(new List<HashSet<ReferenceFrameUID>>(), new List<List<ReferenceFrameUID>>());
        private ILogger m_logger;
        private bool m_bPredictTrace;

        protected FilterBase(ITracker tracker, bool bCanUpdateCalibration, ITimeProvider timeProvider)
        {
            m_tracker = tracker;
            m_bCanUpdateCalibration = bCanUpdateCalibration;
            m_timeProvider = timeProvider;
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            if (settings != null)
            {
                bool.TryParse(settings.GetSettingsData("Filters", "AllowSubseaToSubseaVehicleTracking"), out m_bAllowSubseaToSubseaVehicleTracking);
            }
        }

        protected abstract SingleFilterBase NewSingleFilter(IReferenceFrameManager irfm, ITracker itracker, string sName, ObservationEquationTemplates observationEquationTemplates);

        protected abstract bool TestForPrimaryFilter(ReferenceFrameUID refFrameUID, out bool bPrimaryFilter, out HashSet<StateInfo> states, ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID> newParentUIDList, out bool bCanRejectHeading, Dictionary<ReferenceFrameUID, ReferenceBeaconCounter> ReferenceBeaconCount);

        /// <summary>
        /// Wraps an angle in radians into [0, 2π). Example: -π/2 gives 3π/2.
        /// </summary>
        public static double HeadingMod2PI(double dHeading)
        {
            double d = dHeading % (2.0 * Math.PI);
            return d < 0 ? d + 2.0 * Math.PI : d;
        }

        /// <summary>
        /// Builds the primary single filter; the derived constructor calls it once m_filterID is set.
        /// </summary>
        protected void CreatePrimaryFilter()
        {
            m_primaryFilter = NewSingleFilter(m_iReferenceFrameManager, m_tracker, "1", m_observationEquationTemplates);
        }

        /// <summary>
        /// A beacon whose device runs in covert mode is not used as a reference.
        /// </summary>
        protected bool CovertMode(ReferenceFrameUID rfuid)
        {
            IBeacon beacon = (rfuid is DeviceUID deviceUID) ? m_iReferenceFrameManager.GetDevice(deviceUID) as IBeacon : null;
            return beacon != null && beacon.CovertMode;
        }

        /// <summary>
        /// The covariance handed over by the dual-redundant master, read and cleared by the Kalman
        /// single filters.
        /// </summary>
        internal CovarianceMatrix StateCovariances
        {
            get { return (this as Kalman)?.m_covarianceMatrix; }
            set
            {
                if (this is Kalman kalman)
                {
                    kalman.m_covarianceMatrix = value;
                }
            }
        }

        public DataObjectUID ID
        {
            get { return m_filterID; }
        }

        public IReferenceFrameManager ReferenceFrameManagerInterface
        {
            set
            {
                m_iReferenceFrameManager = value;
                foreach (SingleFilterBase filter in AllFilters())
                {
                    filter.ReferenceFrameManager = value;
                }
                UpdateStates();
            }
        }

        public ILogger Logger
        {
            set { m_logger = value; }
        }

        #region State sets

        /// <summary>
        /// Tests every uncloaked top-level frame and brings the single filters' state sets to the
        /// result; frames that have gone or lost their states are taken out.
        /// </summary>
        protected virtual void UpdateStates()
        {
            IReferenceFrameManager rfm = m_iReferenceFrameManager;
            if (rfm == null)
            {
                return;
            }
            using (m_filterChangeLock.EnterWrite())
            {
                Dictionary<ReferenceFrameUID, ReferenceBeaconCounter> beaconCount = rfm.CountReferenceBeaconsPerTopParent();
                ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID> parents = new ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID>(m_parentUIDList);
                HashSet<ReferenceFrameUID> tested = new HashSet<ReferenceFrameUID>();
                foreach (ReferenceFrameUID rfuid in rfm.GetUncloakedTopLevelReferenceFrames())
                {
                    if (rfm.GetReferenceFrame(rfuid) == null)
                    {
                        continue;
                    }
                    tested.Add(rfuid);
                    TestForPrimaryFilter(rfuid, out bool bPrimary, out HashSet<StateInfo> states, ref parents, out bool bCanRejectHeading, beaconCount);
                    PlaceFrame(rfuid, bPrimary, states, bCanRejectHeading);
                }
                foreach (ReferenceFrameUID rfuid in m_latestStates.Keys.ToList())
                {
                    if (!tested.Contains(rfuid))
                    {
                        RemoveFrame(rfuid);
                        parents.TryRemove(rfuid, out _);
                    }
                }
                m_parentUIDList = parents;
            }
            UpdatePositioningTree();
        }

        /// <summary>
        /// Frame changes are often fired under the frame tree's ParentChildLock, which ranks below
        /// the filter lock: there the tree is tested again on a pool thread, so the filter lock is
        /// always taken before the tree's.
        /// </summary>
        private void UpdateStatesInLockOrder()
        {
            if (m_filterChangeLock.WouldConflict)
            {
                ThreadPool.QueueUserWorkItem(state => UpdateStates());
                return;
            }
            UpdateStates();
        }

        private void PlaceFrame(ReferenceFrameUID rfuid, bool bPrimary, HashSet<StateInfo> states, bool bCanRejectHeading)
        {
            SingleFilterBase current = FilterHolding(rfuid);
            if (states.Count == 0)
            {
                RemoveFrame(rfuid);
                return;
            }
            SingleFilterBase target = m_primaryFilter;
            if (!bPrimary && !m_frameFilters.TryGetValue(rfuid, out target))
            {
                target = NewSingleFilter(m_iReferenceFrameManager, m_tracker, m_iReferenceFrameManager.GetReferenceFrameName(rfuid), m_observationEquationTemplates);
                m_frameFilters[rfuid] = target;
            }
            ReferenceFrameStates latest = m_latestStates.GetOrAdd(rfuid, uid => new ReferenceFrameStates());
            if (current == null)
            {
                target.SetReferenceFrame(rfuid, states);
            }
            else
            {
                if (current != target)
                {
                    target.TransferStateFromExistingFilter(current, rfuid);
                    if (current != m_primaryFilter)
                    {
                        m_frameFilters.Remove(rfuid);
                    }
                }
                target.UpdateReferenceFrameStateSet(rfuid, states, latest);
            }
            target.SetCanRejectHeading(rfuid, bCanRejectHeading);
        }

        private void RemoveFrame(ReferenceFrameUID rfuid)
        {
            SingleFilterBase current = FilterHolding(rfuid);
            m_latestStates.TryRemove(rfuid, out ReferenceFrameStates latest);
            if (current != null)
            {
                current.CloakReferenceFrame(rfuid, latest);
            }
            m_frameFilters.Remove(rfuid);
        }

        private SingleFilterBase FilterHolding(ReferenceFrameUID rfuid)
        {
            if (rfuid == null)
            {
                return null;
            }
            if (m_primaryFilter != null && m_primaryFilter.DoesReferenceFrameExist(rfuid))
            {
                return m_primaryFilter;
            }
            return m_frameFilters.TryGetValue(rfuid, out SingleFilterBase filter) && filter.DoesReferenceFrameExist(rfuid) ? filter : null;
        }

        /// <summary>
        /// The primary filter first, so the others integrate the velocities it has just published.
        /// </summary>
        private List<SingleFilterBase> AllFilters()
        {
            List<SingleFilterBase> filters = new List<SingleFilterBase>();
            if (m_primaryFilter != null)
            {
                filters.Add(m_primaryFilter);
            }
            filters.AddRange(m_frameFilters.Values);
            return filters;
        }

        public void ReferenceFrameAddedEventHandler(object sender, IList<EventArgs> eaList)
        {
            UpdateStatesInLockOrder();
        }

        public void ReferenceFrameBulkAddedEventHandler(object sender, IList<EventArgs> eaList)
        {
            UpdateStatesInLockOrder();
        }

        public void ReferenceFrameDeletedEventHandler(object sender, IList<EventArgs> eaList)
        {
            UpdateStatesInLockOrder();
        }

        /// <summary>
        /// Every frame is dropped before the (now empty) tree is tested again.
        /// </summary>
        public void ReferenceFrameDeletedAllEventHandler(object sender, IList<EventArgs> eaList)
        {
            using (m_filterChangeLock.EnterWrite())
            {
                foreach (ReferenceFrameUID rfuid in m_latestStates.Keys.ToList())
                {
                    RemoveFrame(rfuid);
                }
                m_parentUIDList = new ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID>();
            }
            UpdateStates();
        }

        public void ReferenceFrameParentChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            UpdateStatesInLockOrder();
        }

        /// <summary>
        /// Only changes that alter which states a frame gets (tracking, calibration, cloak,
        /// observables, selected attitude or depth devices, manual depth or heading) test the tree
        /// again.
        /// </summary>
        public void ReferenceFramePropertyChangedEventHandler(object sender, IList<EventArgs> eaList)
        {
            const ReferenceFramePropertyField relevant = ReferenceFramePropertyField.TrackingState | ReferenceFramePropertyField.BeaconCalibrationState |
                ReferenceFramePropertyField.Cloak | ReferenceFramePropertyField.Observables | ReferenceFramePropertyField.PitchRollHeadingSelection |
                ReferenceFramePropertyField.DepthSelection | ReferenceFramePropertyField.ManualDepth | ReferenceFramePropertyField.ManualHeading;
            foreach (EventArgs ea in eaList)
            {
                if (ea is ReferenceFrameChangedEventArgs changed && (changed.ModifiedField & relevant) != 0)
                {
                    UpdateStatesInLockOrder();
                    return;
                }
            }
        }

        public void ReferenceFrameObservablesChangedHandler()
        {
            UpdateStatesInLockOrder();
        }

        public void ResetWorldStates()
        {
            using (m_filterChangeLock.EnterWrite())
            {
                foreach (SingleFilterBase filter in AllFilters())
                {
                    filter.ResetWorldStates();
                }
            }
        }

        public void ApplyHeadingAdjustment(double dAdjustment)
        {
            using (m_filterChangeLock.EnterWrite())
            {
                foreach (SingleFilterBase filter in AllFilters())
                {
                    filter.OverrideHeading(dAdjustment);
                }
            }
        }

        #endregion State sets

        #region Cycle

        /// <summary>
        /// Hands each observation to the single filters holding the top-level frames it touches,
        /// then lets every filter build its equations, update and publish, and drop the batch.
        /// </summary>
        public void CycleComplete(List<ITrackerObservation> observationStoreRead, ITimeConverter timeConverter)
        {
            if (m_iReferenceFrameManager == null)
            {
                return;
            }
            using (m_filterChangeLock.EnterWrite())
            {
                foreach (ITrackerObservation trackerObs in observationStoreRead)
                {
                    AddObservation(trackerObs);
                }
                foreach (SingleFilterBase filter in AllFilters())
                {
                    filter.ProcessObservations(timeConverter);
                    filter.ProcessData(ref m_latestStates);
                    filter.RemoveStalePositions(timeConverter);
                }
            }
        }

        /// <summary>
        /// A range goes to each filter holding a node's top-level frame whose other nodes are
        /// placed in that filter: held by it, or the frame the node's states are measured against
        /// (which is the origin there).
        /// </summary>
        private void AddObservation(ITrackerObservation trackerObs)
        {
            IDataItem item = trackerObs.Observation;
            TrackerObservation attitudeObs = trackerObs as TrackerObservation;
            if (item is IRangeObs rangeObs && trackerObs is TrackerRangeObservation trackerRangeObs)
            {
                List<ReferenceFrameUID> tops = rangeObs.Nodes.Select(node => TopLevel(node.NodeID)).ToList();
                HashSet<SingleFilterBase> added = new HashSet<SingleFilterBase>();
                foreach (ReferenceFrameUID top in tops)
                {
                    SingleFilterBase filter = FilterHolding(top);
                    if (filter == null || added.Contains(filter))
                    {
                        continue;
                    }
                    List<ReferenceFrameUID> parents = PositioningParents(top);
                    if (tops.All(other => other == top || filter.DoesReferenceFrameExist(other) || parents.Contains(other)))
                    {
                        added.Add(filter);
                        filter.AddRangeObservationToFilter(rangeObs, top, trackerRangeObs);
                    }
                }
            }
            else if (item is IGridPositionObs gridObs)
            {
                ReferenceFrameUID top = TopLevel(gridObs.SourceUID as ReferenceFrameUID);
                FilterHolding(top)?.AddGridPositionObservationToFilter(gridObs, top, attitudeObs?.PitchRollObs, attitudeObs?.HeadingObs);
            }
            else if (item is IDepthObs depthObs)
            {
                ReferenceFrameUID top = TopLevel(depthObs.SourceUID as ReferenceFrameUID);
                FilterHolding(top)?.AddDepthObservation(depthObs, top);
            }
            IHeadingObs headingObs = item as IHeadingObs ?? attitudeObs?.HeadingObs;
            if (headingObs != null)
            {
                ReferenceFrameUID top = TopLevel(headingObs.SourceUID as ReferenceFrameUID);
                FilterHolding(top)?.AddHeadingObservationToFilter(headingObs, top, true);
            }
        }

        private ReferenceFrameUID TopLevel(ReferenceFrameUID rfuid)
        {
            return rfuid == null ? null : m_iReferenceFrameManager.GetTopLevelParent(rfuid);
        }

        /// <summary>
        /// Delivers the frames whose position or heading the last cycle updated, logs them, and
        /// marks them delivered.
        /// </summary>
        public void FireLatestStatesPhase(ITimeConverter timeConverter)
        {
            List<ReferenceFrameUID> updated = new List<ReferenceFrameUID>();
            foreach (KeyValuePair<ReferenceFrameUID, ReferenceFrameStates> kvp in m_latestStates)
            {
                if (kvp.Value.PositionUpdated || kvp.Value.HeadingUpdated)
                {
                    updated.Add(kvp.Key);
                }
            }
            LogStates(updated, timeConverter);
            Deliver(updated, timeConverter, false);
            foreach (ReferenceFrameUID rfuid in updated)
            {
                ReferenceFrameStates states = m_latestStates[rfuid];
                states.PositionUpdated = false;
                states.HeadingUpdated = false;
                states.VelocityUpdated = false;
                states.SwapReadWrite();
            }
        }

        public void FireLatestStates(ITimeConverter itc)
        {
            FireLatestStates(false, itc);
        }

        /// <summary>
        /// Delivers every frame's latest states whether or not the last cycle changed them; with
        /// bDebug each delivered frame is traced to the event log.
        /// </summary>
        public void FireLatestStates(bool bDebug, ITimeConverter itc)
        {
            Deliver(m_latestStates.Keys.ToList(), itc, bDebug);
        }

        private void LogStates(List<ReferenceFrameUID> frames, ITimeConverter timeConverter)
        {
            ILogger logger = m_logger;
            if (logger == null || frames.Count == 0)
            {
                return;
            }
            List<ILoggerDataItem> items = new List<ILoggerDataItem>();
            foreach (ReferenceFrameUID rfuid in frames)
            {
                ReferenceFrameStates states = m_latestStates[rfuid];
                IDataItem position = states.PositionUpdated ? states.GetPosition() : null;
                IDataItem heading = states.HeadingUpdated ? states.Heading : null;
                foreach (IDataItem item in new[] { position, heading })
                {
                    if (item != null)
                    {
                        items.Add(new LoggerDataItem(item, timeConverter.ConvertToCommonTime(item.TimeStamp)));
                    }
                }
            }
            logger.Log(items);
        }

        /// <summary>
        /// Frame by frame (the given frames, the tracked beacons positioned with them, then any
        /// other subscribed frame placed through a given frame, or measured by its subscriber
        /// against a frame placed through one), each subscriber in the order it subscribed gets
        /// the frames it asked for: its own frame, or every given or tracked one when it named
        /// none. Positions that rest on set offsets alone take the time of the newest given
        /// position.
        /// </summary>
        private void Deliver(List<ReferenceFrameUID> frames, ITimeConverter timeConverter, bool bTrace)
        {
            KeyValuePair<ReferenceFrameUID, PositionUpdateBaseInfo>[] subscriptions;
            lock (m_subscriptions)
            {
                subscriptions = m_subscriptions.ToArray();
            }
            List<ReferenceFrameUID> general = new List<ReferenceFrameUID>(frames);
            foreach (HashSet<ReferenceFrameUID> set in m_positioningTree.PositioningTree.Where(set => frames.Any(set.Contains)))
            {
                general.AddRange(set.Where(rfuid => !general.Contains(rfuid) && rfuid is BeaconDeviceUID && m_iReferenceFrameManager.GetReferenceFrame(rfuid)?.GetState() == State.Tracking));
            }
            InstrumentTime cycleTime = null;
            foreach (ReferenceFrameUID rfuid in frames)
            {
                IGridPositionObs position = m_latestStates.TryGetValue(rfuid, out ReferenceFrameStates states) ? states.GetPosition() : null;
                if (position != null && (cycleTime == null || position.TimeStamp > cycleTime))
                {
                    cycleTime = position.TimeStamp;
                }
            }
            List<ReferenceFrameUID> targets = new List<ReferenceFrameUID>(general);
            foreach (KeyValuePair<ReferenceFrameUID, PositionUpdateBaseInfo> subscription in subscriptions)
            {
                if (subscription.Key != null && !targets.Contains(subscription.Key) && ChainRoots(subscription.Key).Concat(ChainRoots(subscription.Value.WrtReferenceFrame)).Any(frames.Contains))
                {
                    targets.Add(subscription.Key);
                }
            }
            foreach (ReferenceFrameUID target in targets)
            {
                foreach (KeyValuePair<ReferenceFrameUID, PositionUpdateBaseInfo> subscription in subscriptions)
                {
                    if (subscription.Key == null ? !general.Contains(target) : subscription.Key != target)
                    {
                        continue;
                    }
                    PositionUpdateBaseInfo info = subscription.Value;
                    ReferenceFramePositionChangedEventArgs ea = BuildEvent(target, info, cycleTime, timeConverter);
                    if (ea != null)
                    {
                        if (bTrace)
                        {
                            WindowsEvent.Log(m_filterID + " fires " + m_iReferenceFrameManager.GetReferenceFrameName(target) + " for " + info.HandlerName, EventLogEntryType.Information);
                        }
                        Send(info, ea);
                    }
                }
            }
        }

        /// <summary>
        /// A subscription without a frame of reference gets the frame's attitude; any other gets
        /// the frame's position relative to its frame of reference, with the heading when asked.
        /// </summary>
        private ReferenceFramePositionChangedEventArgs BuildEvent(ReferenceFrameUID rfuid, PositionUpdateBaseInfo info, InstrumentTime cycleTime, ITimeConverter timeConverter)
        {
            IHeadingObs heading = LatestHeading(TopLevel(rfuid) ?? rfuid);
            if (heading != null)
            {
                heading.ParentUID = rfuid;
                heading.FilterUID = m_filterID;
            }
            if (info.WrtReferenceFrame == null)
            {
                return heading == null ? null : new ReferenceFramePositionChangedEventArgs(heading, null, null, timeConverter);
            }
            IGridPositionObs position = RelativePosition(rfuid, info.WrtReferenceFrame, false, out bool bEditable);
            if (position == null)
            {
                return null;
            }
            if (bEditable && cycleTime != null)
            {
                position.TimeStamp = cycleTime;
            }
            return info.WithHeading
                ? new ReferenceFramePositionChangedEventArgs(position, info.WrtReferenceFrame, heading, bEditable, info.BowsUp, timeConverter)
                : new ReferenceFramePositionChangedEventArgs(position, info.WrtReferenceFrame, bEditable, info.BowsUp, timeConverter);
        }

        /// <summary>
        /// Calls the subscriber on this thread, no sooner after its last call than its notify rate
        /// allows (events inside that time are skipped); a failing subscriber is logged.
        /// </summary>
        private void Send(PositionUpdateBaseInfo info, ReferenceFramePositionChangedEventArgs ea)
        {
            long now = s_clock.ElapsedMilliseconds;
            lock (m_lastSendMs)
            {
                if (m_lastSendMs.TryGetValue(info, out long last) && now - last < info.MaxNotifyRateMs)
                {
                    return;
                }
                m_lastSendMs[info] = now;
            }
            try
            {
                if (info is PositionUpdateDelegateInfo delegateInfo)
                {
                    delegateInfo.Del(this, new List<EventArgs> { ea });
                }
                else
                {
                    info.Send(ea);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        #endregion Cycle

        #region Positions

        private IHeadingObs LatestHeading(ReferenceFrameUID rfuid)
        {
            if (rfuid != null && m_latestStates.TryGetValue(rfuid, out ReferenceFrameStates states))
            {
                IHeadingObs heading = states.Heading;
                if (heading != null && heading.HeadingValid)
                {
                    return ((IDataItem)heading).Clone() as IHeadingObs;
                }
            }
            return null;
        }

        /// <summary>
        /// The top-level frames whose estimated positions place rfuid, its own top-level frame
        /// first.
        /// </summary>
        private List<ReferenceFrameUID> ChainRoots(ReferenceFrameUID rfuid)
        {
            List<ReferenceFrameUID> roots = new List<ReferenceFrameUID>();
            ReferenceFrameUID root = TopLevel(rfuid) ?? rfuid;
            while (root != null && !roots.Contains(root))
            {
                roots.Add(root);
                IGridPositionObs position = m_latestStates.TryGetValue(root, out ReferenceFrameStates states) ? states.GetPosition() : null;
                root = position == null ? null : TopLevel(position.ParentUID) ?? position.ParentUID;
            }
            return roots;
        }

        /// <summary>
        /// Places rfuid, north-aligned, relative to the last frame its chain reaches. Its offset in
        /// its top-level frame is turned by that frame's heading, then each estimated position on
        /// the way up is added, with the offset of the frame it is measured against. The first
        /// estimate decides which axes are known; an axis a frame further up does not estimate
        /// counts as zero there, as the filters' equations take it. A surface vessel is given no
        /// height state: it rides at the surface, height zero, so its height counts as known.
        /// Fails when a frame is unknown, or when an estimate is not good for prediction and
        /// bWhenBad is false.
        /// </summary>
        private bool TryChain(ReferenceFrameUID rfuid, bool bWhenBad, out ReferenceFrameUID root, out double[] xyz, out bool[] valid, out IGridPositionObs firstEstimate)
        {
            xyz = new double[3];
            valid = new[] { true, true, true };
            firstEstimate = null;
            root = TopLevel(rfuid);
            if (root == null || !AddOffset(rfuid, root, xyz))
            {
                return false;
            }
            HashSet<ReferenceFrameUID> visited = new HashSet<ReferenceFrameUID> { root };
            while (m_latestStates.TryGetValue(root, out ReferenceFrameStates states))
            {
                IGridPositionObs position = states.GetPosition();
                if (position == null || position.ParentUID == null)
                {
                    break;
                }
                if (!states.OKForPrediction && !bWhenBad)
                {
                    return false;
                }
                if (firstEstimate == null)
                {
                    firstEstimate = position;
                    valid = new[] { position.XValid, position.YValid, position.ZValid || root is SurfaceVesselReferenceFrameUID };
                }
                xyz[0] += position.XValid ? position.X : 0;
                xyz[1] += position.YValid ? position.Y : 0;
                xyz[2] += position.ZValid ? position.Z : 0;
                ReferenceFrameUID parentRoot = TopLevel(position.ParentUID);
                if (parentRoot == null || !visited.Add(parentRoot) || !AddOffset(position.ParentUID, parentRoot, xyz))
                {
                    return false;
                }
                root = parentRoot;
            }
            return true;
        }

        /// <summary>
        /// Adds the offset of rfuid in its top-level frame, turned by that frame's heading (none
        /// when it has no heading estimate). State headings are negated radians, so a heading of
        /// 90° takes an offset of (0, 1) to (1, 0).
        /// </summary>
        private bool AddOffset(ReferenceFrameUID rfuid, ReferenceFrameUID top, double[] xyz)
        {
            if (!m_iReferenceFrameManager.GetTransformation(rfuid, top, out TransformationHomogeneous transform))
            {
                return false;
            }
            transform.GetXYZOffset(out double x, out double y, out double z);
            IHeadingObs heading = LatestHeading(top);
            double h = heading == null ? 0 : -heading.Heading * Math.PI / 180.0;
            xyz[0] += x * Math.Cos(h) - y * Math.Sin(h);
            xyz[1] += x * Math.Sin(h) + y * Math.Cos(h);
            xyz[2] += z;
            return true;
        }

        /// <summary>
        /// The position of rfuid relative to wrtUID (north-aligned difference), with rfuid as parent
        /// and wrtUID as source, or null when the two cannot be related. bEditable is true when
        /// neither depends on an estimate, so the result is a set offset.
        /// </summary>
        private IGridPositionObs RelativePosition(ReferenceFrameUID rfuid, ReferenceFrameUID wrtUID, bool bWhenBad, out bool bEditable)
        {
            bEditable = false;
            if (rfuid == null || wrtUID == null ||
                !TryChain(rfuid, bWhenBad, out ReferenceFrameUID root, out double[] xyz, out bool[] valid, out IGridPositionObs estimate) ||
                !TryChain(wrtUID, bWhenBad, out ReferenceFrameUID wrtRoot, out double[] wrtXyz, out bool[] wrtValid, out IGridPositionObs wrtEstimate) ||
                root != wrtRoot)
            {
                return null;
            }
            bEditable = estimate == null && wrtEstimate == null;
            IGridPositionObs stamp = estimate ?? wrtEstimate;
            GridPositionObs result = new GridPositionObs
            {
                SourceUID = wrtUID,
                ParentUID = rfuid,
                FilterUID = m_filterID,
                X = xyz[0] - wrtXyz[0],
                Y = xyz[1] - wrtXyz[1],
                Z = xyz[2] - wrtXyz[2],
                XValid = valid[0] && wrtValid[0],
                YValid = valid[1] && wrtValid[1],
                ZValid = valid[2] && wrtValid[2],
                TimeStamp = stamp == null ? PCInstrumentTime.Now : stamp.TimeStamp,
                HorizontalPositionSD = Math.Sqrt(Math.Pow(estimate?.HorizontalPositionSD ?? 0, 2) + Math.Pow(wrtEstimate?.HorizontalPositionSD ?? 0, 2)),
                VerticalPositionSD = Math.Sqrt(Math.Pow(estimate?.VerticalPositionSD ?? 0, 2) + Math.Pow(wrtEstimate?.VerticalPositionSD ?? 0, 2))
            };
            if (estimate != null)
            {
                result.DepthAidingMode = estimate.DepthAidingMode;
                result.PositionAided = estimate.PositionAided;
                result.Tag = estimate.Tag;
            }
            return result;
        }

        public IGridPositionObs Predict(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame, out bool bEditable, bool bPredictWhenBad, bool bPredictTrace)
        {
            IGridPositionObs position = RelativePosition(referenceFrame, WRTReferenceFrame, bPredictWhenBad, out bEditable);
            if (bPredictTrace || m_bPredictTrace)
            {
                WindowsEvent.Log(m_filterID + " predicts " + referenceFrame + " wrt " + WRTReferenceFrame + ": " + (position == null ? "none" : position.X + ", " + position.Y + ", " + position.Z), EventLogEntryType.Information);
            }
            return position;
        }

        public IGridPositionObs Predict(ReferenceFrameUID referenceFrame)
        {
            return Predict(referenceFrame, WorldReferenceFrameUID.WorldUID, out bool bEditable, false, false);
        }

        public IDataItem Predict(IDataItem Observation)
        {
            return Predict(Observation, false);
        }

        /// <summary>
        /// A heading request (its source a frame) gets that frame's latest heading, stamped with the
        /// requested time. A range gets its travel time from the predicted node positions at the
        /// mean sound speed for ranging plus every node's turnaround, set in place. Anything else,
        /// or a request that cannot be answered, comes back unchanged.
        /// </summary>
        public IDataItem Predict(IDataItem Observation, bool bDebugTrace)
        {
            if (Observation is IHeadingObs request && request.SourceUID is ReferenceFrameUID rfuid)
            {
                IHeadingObs heading = LatestHeading(TopLevel(rfuid) ?? rfuid);
                if (heading == null)
                {
                    return Observation;
                }
                heading.SourceUID = rfuid;
                heading.TimeStamp = request.TimeStamp;
                return heading;
            }
            if (Observation is IRangeObs range && range.Nodes.Count >= 2)
            {
                double distance = 0;
                TimeSpan turnaround = TimeSpan.Zero;
                for (int i = 0; i < range.Nodes.Count; i++)
                {
                    turnaround += range.Nodes[i].TurnAroundTime;
                    if (i > 0)
                    {
                        double leg = PredictRange(range.Nodes[i].NodeID, range.Nodes[i - 1].NodeID);
                        if (double.IsNaN(leg))
                        {
                            return Observation;
                        }
                        distance += leg;
                    }
                }
                double soundSpeed = m_tracker.EnvironmentalManagerInterface.GetAverageSVForRange();
                range.TravelTime = TimeSpan.FromSeconds(distance / soundSpeed) + turnaround;
                range.TravelTimeValid = true;
                if (bDebugTrace || m_bPredictTrace)
                {
                    WindowsEvent.Log(m_filterID + " predicts travel time " + range.TravelTime, EventLogEntryType.Information);
                }
            }
            return Observation;
        }

        /// <summary>
        /// Distance over the axes known for both frames, or NaN.
        /// </summary>
        public double PredictRange(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame)
        {
            IGridPositionObs position = RelativePosition(referenceFrame, WRTReferenceFrame, false, out bool bEditable);
            if (position == null || !(position.XValid || position.YValid || position.ZValid))
            {
                return double.NaN;
            }
            double sum = (position.XValid ? position.X * position.X : 0) + (position.YValid ? position.Y * position.Y : 0) + (position.ZValid ? position.Z * position.Z : 0);
            return Math.Sqrt(sum);
        }

        /// <summary>
        /// Height relative to the world frame, or NaN.
        /// </summary>
        public double PredictHeight(ReferenceFrameUID referenceFrame)
        {
            IGridPositionObs position = RelativePosition(referenceFrame, WorldReferenceFrameUID.WorldUID, false, out bool bEditable);
            return position != null && position.ZValid ? position.Z : double.NaN;
        }

        /// <summary>
        /// One-way times of the legs rf0 to rf1 and rf1 to rf2 at the given sound speeds;
        /// TimeSpan.MinValue for a leg that cannot be predicted.
        /// </summary>
        public void PredictDt1Dt2(ReferenceFrameUID rf0, ReferenceFrameUID rf1, ReferenceFrameUID rf2, double sv1, double sv2, InstrumentTime time, TimeSpan tat, out TimeSpan dt1, out TimeSpan dt2)
        {
            double leg1 = PredictRange(rf1, rf0);
            double leg2 = PredictRange(rf2, rf1);
            dt1 = double.IsNaN(leg1) ? TimeSpan.MinValue : TimeSpan.FromSeconds(leg1 / sv1);
            dt2 = double.IsNaN(leg2) ? TimeSpan.MinValue : TimeSpan.FromSeconds(leg2 / sv2);
        }

        public void PredictTrace(bool trace)
        {
            m_bPredictTrace = trace;
        }

        /// <summary>
        /// The single filter holding rfuid's top-level frame predicts that frame at the given time;
        /// rfuid's offset and the frame the prediction is measured against are then chained as for
        /// the latest positions. Null when no filter can predict.
        /// </summary>
        public IGridPositionObs ForwardPredictPosition(PCInstrumentTime qpcPredictionTime, ReferenceFrameUID rfuid, ReferenceFrameUID wrtRefFrameUID)
        {
            ReferenceFrameUID top = TopLevel(rfuid);
            IGridPositionObs predicted = FilterHolding(top)?.PredictPosition(qpcPredictionTime, top, wrtRefFrameUID);
            if (predicted == null || predicted.ParentUID == null)
            {
                return null;
            }
            double[] offset = new double[3];
            IGridPositionObs parent = RelativePosition(predicted.ParentUID, wrtRefFrameUID, false, out bool bEditable);
            if (parent == null || !AddOffset(rfuid, top, offset))
            {
                return null;
            }
            predicted.X += offset[0] + parent.X;
            predicted.Y += offset[1] + parent.Y;
            predicted.Z += offset[2] + parent.Z;
            predicted.ZValid &= parent.ZValid;
            predicted.SourceUID = wrtRefFrameUID;
            predicted.ParentUID = rfuid;
            predicted.FilterUID = m_filterID;
            return predicted;
        }

        /// <summary>
        /// Latest published position and velocity of each frame in the primary filter.
        /// </summary>
        public Dictionary<ReferenceFrameUID, PosVel> GetPrimaryVelocitiesAndPositions()
        {
            return m_primaryFilter == null ? new Dictionary<ReferenceFrameUID, PosVel>() : m_primaryFilter.GetPosVels(ref m_latestStates);
        }

        /// <summary>
        /// This filter's current solution for the frame's position states, or null.
        /// </summary>
        internal IPositionXYZ GetReferenceFrameCurrentPosition(ReferenceFrameUID rfuid)
        {
            return FilterHolding(rfuid)?.GetParentOffsetFromState(rfuid);
        }

        /// <summary>
        /// The frame's last published position and its time, or null with time MinValue.
        /// </summary>
        internal IPositionXYZ GetStoredReferenceFramePosition(ReferenceFrameUID rfuid, out PCInstrumentTime time)
        {
            time = PCInstrumentTime.MinValue;
            SingleFilterBase filter = FilterHolding(rfuid);
            return filter?.PredictPosition(rfuid, ref m_latestStates, out time);
        }

        internal double GetStateValue(StateInfo info, out double stateSD)
        {
            stateSD = double.NaN;
            SingleFilterBase filter = FilterHolding(info.referenceFrameUID);
            return filter == null ? double.NaN : filter.GetStateValue(info, out stateSD);
        }

        #endregion Positions

        #region Positioning tree

        public PositioningTreeChangedEventArgs GetPositioningTree()
        {
            return m_positioningTree;
        }

        /// <summary>
        /// The frames at the top of rfuid's positioning chains: following the frames its top-level
        /// frame's states are measured against until one has none. A non-mobile top-level frame
        /// with no states is placed in the world frame.
        /// </summary>
        public HashSet<ReferenceFrameUID> GetTopMostPositioningTreeNode(ReferenceFrameUID rf)
        {
            HashSet<ReferenceFrameUID> result = new HashSet<ReferenceFrameUID>();
            HashSet<ReferenceFrameUID> visited = new HashSet<ReferenceFrameUID>();
            Stack<ReferenceFrameUID> pending = new Stack<ReferenceFrameUID>();
            pending.Push(TopLevel(rf) ?? rf);
            while (pending.Count > 0)
            {
                ReferenceFrameUID root = pending.Pop();
                if (!visited.Add(root))
                {
                    continue;
                }
                List<ReferenceFrameUID> parents = PositioningParents(root);
                if (parents.Count == 0)
                {
                    result.Add(root);
                }
                foreach (ReferenceFrameUID parent in parents)
                {
                    pending.Push(parent);
                }
            }
            return result;
        }

        private List<ReferenceFrameUID> PositioningParents(ReferenceFrameUID root)
        {
            List<ReferenceFrameUID> parents = new List<ReferenceFrameUID>();
            SingleFilterBase filter = FilterHolding(root);
            if (filter != null)
            {
                foreach (StateInfo state in filter.GetReferenceFrameStateSet(root))
                {
                    ReferenceFrameUID parent = TopLevel(state.WRTReferenceFrameUID);
                    if (parent != null && parent != root && !parents.Contains(parent))
                    {
                        parents.Add(parent);
                    }
                }
            }
            IReferenceFrame frame = m_iReferenceFrameManager.GetReferenceFrame(root);
            if (parents.Count == 0 && frame != null && !frame.IsMobile() && !(root is WorldReferenceFrameUID))
            {
                parents.Add(WorldReferenceFrameUID.WorldUID);
            }
            return parents;
        }

        /// <summary>
        /// Groups the top-level frames joined by positioning (a frame with the frames it is
        /// measured against) and lists every uncloaked frame under each group; the filtered tree is
        /// the frame manager's selection of those groups for display. Subscribers hear of a change.
        /// </summary>
        private void UpdatePositioningTree()
        {
            IReferenceFrameManager rfm = m_iReferenceFrameManager;
            Dictionary<ReferenceFrameUID, ReferenceFrameUID> group = new Dictionary<ReferenceFrameUID, ReferenceFrameUID>();
            Func<ReferenceFrameUID, ReferenceFrameUID> find = null;
            find = uid => group.TryGetValue(uid, out ReferenceFrameUID up) && up != uid ? find(up) : uid;
            List<ReferenceFrameUID> roots = rfm.GetUncloakedTopLevelReferenceFrames();
            foreach (ReferenceFrameUID root in roots)
            {
                group[root] = root;
            }
            foreach (ReferenceFrameUID root in roots)
            {
                foreach (ReferenceFrameUID parent in PositioningParents(root))
                {
                    if (group.ContainsKey(parent))
                    {
                        group[find(root)] = find(parent);
                    }
                }
            }
            Dictionary<ReferenceFrameUID, HashSet<ReferenceFrameUID>> sets = new Dictionary<ReferenceFrameUID, HashSet<ReferenceFrameUID>>();
            foreach (ReferenceFrameUID rfuid in rfm.GetAllUncloakedReferenceFrames())
            {
                ReferenceFrameUID top = rfm.GetTopLevelParent(rfuid);
                if (top == null || !group.ContainsKey(top))
                {
                    continue;
                }
                ReferenceFrameUID key = find(top);
                if (!sets.TryGetValue(key, out HashSet<ReferenceFrameUID> set))
                {
                    set = new HashSet<ReferenceFrameUID>();
                    sets[key] = set;
                }
                set.Add(rfuid);
            }
            List<HashSet<ReferenceFrameUID>> tree = sets.Values.ToList();
            List<HashSet<ReferenceFrameUID>> old = m_positioningTree.PositioningTree;
            bool bChanged = tree.Count != old.Count || tree.Any(set => !old.Any(o => o.SetEquals(set)));
            if (bChanged)
            {
                m_positioningTree = new PositioningTreeChangedEventArgs(tree, rfm.FilterFramesOfReferenceForUI(tree));
                m_positioningTreeFire.Fire(this, m_positioningTree);
            }
        }

        #endregion Positioning tree

        #region Subscriptions and events

        public bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID withRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading, string sHandlerName)
        {
            return AddSubscriber(referenceFrameUID, new PositionUpdateDelegateInfo(del, withRespectToReferenceFrameUID, nMaxNotifyRateMs, bBowsUp, bWithHeading, sHandlerName));
        }

        public bool SubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID withRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading, string sHandlerName)
        {
            return AddSubscriber(referenceFrameUID, new PositionUpdateQueueInfo(queue, withRespectToReferenceFrameUID, nMaxNotifyRateMs, bBowsUp, bWithHeading, sHandlerName));
        }

        public bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID withRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading)
        {
            return RemoveSubscriber(referenceFrameUID, new PositionUpdateDelegateInfo(del, withRespectToReferenceFrameUID, 0, bBowsUp, bWithHeading, ""));
        }

        public bool UnSubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID withRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading)
        {
            return RemoveSubscriber(referenceFrameUID, new PositionUpdateQueueInfo(queue, withRespectToReferenceFrameUID, 0, bBowsUp, bWithHeading, ""));
        }

        private bool AddSubscriber(ReferenceFrameUID referenceFrameUID, PositionUpdateBaseInfo info)
        {
            lock (m_subscriptions)
            {
                m_subscriptions.Add(new KeyValuePair<ReferenceFrameUID, PositionUpdateBaseInfo>(referenceFrameUID, info));
            }
            return true;
        }

        /// <summary>
        /// Removes every equal subscription to the frame; false when the frame has none.
        /// </summary>
        private bool RemoveSubscriber(ReferenceFrameUID referenceFrameUID, PositionUpdateBaseInfo probe)
        {
            int nRemoved;
            lock (m_subscriptions)
            {
                nRemoved = m_subscriptions.RemoveAll(subscription => subscription.Key == referenceFrameUID && subscription.Value == probe);
            }
            lock (m_lastSendMs)
            {
                m_lastSendMs.Remove(probe);
            }
            return nRemoved > 0;
        }

        public bool SubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del)
        {
            m_positioningTreeFire.SubscribeTo(del);
            return true;
        }

        public bool UnSubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del)
        {
            m_positioningTreeFire.UnSubscribeTo(del);
            return true;
        }

        public bool SubscribeTo_FilterStateChanges(BaseSuperDelegate del)
        {
            m_filterStatesChangeFire.SubscribeTo(del);
            return true;
        }

        public bool UnSubscribeTo_FilterStateChanges(BaseSuperDelegate del)
        {
            m_filterStatesChangeFire.UnSubscribeTo(del);
            return true;
        }

        public bool SubscribeTo_VelocityUpdates(BaseSuperDelegate del)
        {
            m_velocityUpdateFire.SubscribeTo(del);
            return true;
        }

        public bool UnSubscribeTo_VelocityUpdates(BaseSuperDelegate del)
        {
            m_velocityUpdateFire.UnSubscribeTo(del);
            return true;
        }

        public bool SubscribeTo_TrackerDiagnostics(BaseSuperDelegate del)
        {
            m_trackerDiagnosticsFire.SubscribeTo(del);
            return true;
        }

        public bool UnSubscribeTo_TrackerDiagnostics(BaseSuperDelegate del)
        {
            m_trackerDiagnosticsFire.UnSubscribeTo(del);
            return true;
        }

        public bool SubscribeTo_FilterMatrixChanges(BaseSuperDelegate del)
        {
            m_matrixChangeFire.SubscribeTo(del);
            return true;
        }

        public bool UnSubscribeTo_FilterMatrixChanges(BaseSuperDelegate del)
        {
            m_matrixChangeFire.UnSubscribeTo(del);
            return true;
        }

        public void FireVelocityUpdate(VelocityUpdateEventArgs velocityEventArgs)
        {
            m_velocityUpdateFire.Fire(this, velocityEventArgs);
        }

        public void FireTrackerDiagnostics(EventArgs velocityEventArgs)
        {
            m_trackerDiagnosticsFire.Fire(this, velocityEventArgs);
        }

        public void Fire_MatrixChanged(FilterMatrixChangeEventArgs e)
        {
            m_matrixChangeFire.Fire(this, e);
        }

        /// <summary>
        /// Sends the states of every single filter, the primary first.
        /// </summary>
        public void FireFilterState()
        {
            List<FilterState> states;
            using (m_filterChangeLock.EnterRead())
            {
                states = AllFilters().Select(filter => filter.GetState()).ToList();
            }
            m_filterStatesChangeFire.Fire(this, new FilterStateChangeEventArgs(states));
        }

        #endregion Subscriptions and events

        /// <summary>
        /// Writes the primary filter's settings as attributes of the given element.
        /// </summary>
        public void SaveToXML(ref XmlDocument xmlDoc, ref XmlElement xmlElement)
        {
            m_primaryFilter?.SaveSettings(ref xmlDoc, ref xmlElement);
        }
    }
}
