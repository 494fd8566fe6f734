/*
 * Screens range and direction measurements through per-link observation filters. Each cycle's
 * surviving observations then go to a least-squares filter and a Kalman filter, and their latest
 * states are published. Predictions are routed by range-gate mode to the observation filters, a
 * range-history lookup or the Kalman filter, and subscriptions are forwarded to the Kalman,
 * least-squares, INS passthrough and sprint filters. Report devices register trackable items, and
 * reference counts decide when a shared queue subscribes to a filter; a background thread turns
 * that queue into report updates, and a timer pushes attitude values to every report. The
 * reference frame manager and device provider must be assigned before observations, predictions or
 * device events arrive.
 */
namespace Ixmebex.FilterMgr
{
    using Ixmebex;
    using Ixmebex.ApplicationSettings;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.ReportsInterface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Filters;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Geodesy;
    using Ixmebex.Helpers;
    using Ixmebex.NLogger;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.NTracker;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.Tracking;
    using Ixmebex.TrackerObservations;
    using Ixmebex.UID;
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading;
    using System.Timers;
    using System.Xml;

    /// <summary>
    /// Holds the shared filter instances and the per-link observation filters. One instance serves
    /// cycle processing, prediction requests, subscriptions, device events and the report thread at
    /// once, and the report bookkeeping is the only state guarded by a lock.
    /// </summary>
    [Serializable]
    public class FilterManager : EverlastingMarshalByRefObject, IFilterManager, IArchive
    {
        /// <summary>
        /// Loaded from settings in the constructor. AUTO is not a final mode: it is resolved for
        /// each range observation in Predict, while SIMPLE and OBSFILTER pick the other two
        /// prediction paths directly.
        /// </summary>
        private RangeGateMode m_RangeGateMode = RangeGateMode.AUTO;          // use: Auto = generic, Range1 = troll style, Simple = cog!
        /// <summary>
        /// When true, the report thread keeps delivering positions while the system is not tracking
        /// acoustically; when false, those positions are dropped.
        /// </summary>
        private bool m_OverrideNoAcousticsNoReports = false;
        /// <summary>
        /// Upper bound on consecutive no-replies for which the range-history prediction is still
        /// used, reloaded from the job archive with 3 as default. Example: 3 no-replies still
        /// predicts, 4 gives no prediction.
        /// </summary>
        private int m_nMaxNumberOfNoReplies = 3;

        /// <summary>
        /// Each report device's current trackable-item entries. Every property update replaces a
        /// list whole, and the report thread and the watchdog timer read a copied snapshot.
        /// </summary>
        private Dictionary<DeviceUID, List<ReportTrackableItemProperties>> m_Reports = new Dictionary<DeviceUID, List<ReportTrackableItemProperties>>();
        /// <summary>
        /// Guards m_Reports and m_ReportReferenceCount together. The device handlers write under
        /// it, and readers only copy m_Reports and release it before any slow work.
        /// </summary>
        private LevelledReaderWriterLockSlim m_ReportsLock = new LevelledReaderWriterLockSlim(0, "ReportsLock");
        /// <summary>
        /// Counts how many reports want each entry, keyed by the entry's own equality. The shared
        /// queue subscribes when a count first appears and unsubscribes when it drops to zero;
        /// entries with Index -1 are never counted.
        /// </summary>
        private Dictionary<ReportTrackableItemProperties, int> m_ReportReferenceCount = new Dictionary<ReportTrackableItemProperties, int>();
        /// <summary>
        /// Single queue shared by every report subscription, so positions from all filters arrive
        /// mixed and the report thread tells them apart by filter UID.
        /// </summary>
        private BlockingCollection<ReferenceFramePositionChangedEventArgs> m_ReportPositionUpdateQueue = new BlockingCollection<ReferenceFramePositionChangedEventArgs>(new ConcurrentQueue<ReferenceFramePositionChangedEventArgs>());

        private ITracker m_tracker;

        [NonSerialized]
        private NonReEntrantTimer m_WatchdogUpdateTimer = new NonReEntrantTimer();

        private FilterBase m_IPrimaryFilter;
        private FilterBase m_ISecondaryFilter;
        private Ixmebex.Filters.INSPassthrough m_IINSPassthrough;
        private SprintFilter m_ISprintFiler;
        private IDeviceProvider m_IDeviceProvider;
        private PositionBuffering m_PositionBuffering;
        private IReferenceFrameManager m_IReferenceFrameManager;
        /// <summary>
        /// Set while a watchdog tick runs so that an overlapping tick returns at once; the tick's
        /// finally block always clears it.
        /// </summary>
        private bool m_bWatchdogUpdateActive = false;
        /// <summary>
        /// Created only when the reference frame manager is assigned; until then the members that
        /// use it fail with a null reference.
        /// </summary>
        private ObservationStore m_observationStore;
        private ITimeProvider m_TimeProvider;
        /// <summary>
        /// Time-of-flight filters per ordered transceiver pair, keyed by the first ID XOR the
        /// second ID shifted left one bit. Example: IDs 5 then 3 give 5 ^ 6 = 3, while 3 then 5
        /// give 3 ^ 10 = 9, so each direction of a link gets its own filter.
        /// </summary>
        private Dictionary<long, RangeFilter> m_RangeFilters = new Dictionary<long, RangeFilter>();
        /// <summary>
        /// Direction filters under the same pair key as m_RangeFilters. The value is an LMFilter or
        /// an LMNFilter, depending on the array type of the receiving transceiver.
        /// </summary>
        private Dictionary<long, BaseObsFilter> m_LMFilters = new Dictionary<long, BaseObsFilter>();
        /// <summary>
        /// Mode handed to each new RangeFilter when it is created, so a different value would only
        /// reach filters built afterwards.
        /// </summary>
        private FilterMode m_RangeFilterMode = FilterMode.WITHOUT_VELOCITY;
        private FilterMode m_LMFilterMode = FilterMode.WITHOUT_VELOCITY;
        /// <summary>
        /// When false, range or direction checks still run but never mark an observation rejected.
        /// </summary>
        private bool m_bRangeFilterCanReject = true;
        private bool m_bLMFilterCanReject = true;

        /// <summary>
        /// Start the thread which publishes deferred post cycle results
        /// </summary>
        public FilterManager(ITracker tracker, ITimeProvider itp)
        {
            // The outer try keeps a construction failure from escaping; the exception is only
            // logged, so later members can meet null filters, which most of them check for.
            try
            {
                this.m_tracker = tracker;
                this.m_TimeProvider = itp;

                try
                {
                    // Settings are read inside their own try, so a missing or malformed value is
                    // logged, the remaining fields keep their field defaults, and construction
                    // continues.
                    ApplicationSerializer serializer = ApplicationSerializer.Open(false);
                    if (serializer != null)
                    {
                        // Enum.TryParse writes the enum's default into the out field on failure,
                        // so each mode is reset explicitly to its intended fallback.
                        if (!Enum.TryParse<RangeGateMode>(serializer.GetSettingsData("Tracker", "FilterManager:RangeGateMode_2"), out this.m_RangeGateMode))
                            this.m_RangeGateMode = RangeGateMode.AUTO;

                        if (!Enum.TryParse<FilterMode>(serializer.GetSettingsData("Tracker", "ObsFilter:RangeMode"), out this.m_RangeFilterMode))
                            this.m_RangeFilterMode = FilterMode.WITHOUT_VELOCITY;

                        if (!Enum.TryParse<FilterMode>(serializer.GetSettingsData("Tracker", "ObsFilter:LMMode"), out this.m_LMFilterMode))
                            this.m_LMFilterMode = FilterMode.WITHOUT_VELOCITY;

                        // bool.Parse throws on a missing or invalid value, which skips the rest of
                        // this block. Example: if this setting is absent, both CanReject flags
                        // keep true.
                        m_OverrideNoAcousticsNoReports = bool.Parse(serializer.GetSettingsData("Tracker", "FilterManager:OverrideNoAcousticsNoReports"));
                        this.m_bRangeFilterCanReject = Boolean.Parse(serializer.GetSettingsData("Tracker", "ObsFilter:RangeCanReject"));
                        this.m_bLMFilterCanReject = Boolean.Parse(serializer.GetSettingsData("Tracker", "ObsFilter:LMCanReject"));                    
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }

                // The filters are built after the settings are read. The reference frame manager
                // and logger reach them later through the setter properties.
                this.m_PositionBuffering = new PositionBuffering(this);
                this.m_ISecondaryFilter = new LeastSquares(tracker, false, itp);
                this.m_IPrimaryFilter = new Kalman(tracker, true, itp);
                this.m_IINSPassthrough = new INSPassthrough(tracker);
                this.m_ISprintFiler = new SprintFilter(tracker);

                m_WatchdogUpdateTimer.Elapsed += new ElapsedEventHandler(m_WatchdogUpdateTimer_Elapsed);
                m_WatchdogUpdateTimer.Interval = 1000;
                m_WatchdogUpdateTimer.Start();

                // Starts the consumer of m_ReportPositionUpdateQueue; it loops for the life of the
                // process and blocks on Take while no positions are queued.
                SimpleThread.Start(new ParameterizedThreadStart(ReportPositionUpdateThread), null, ThreadPriority.Normal, true, "Report Position Update Thread");
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public ITimeProvider TimeProvider
        {
            get { return this.m_TimeProvider; }
        }

        /// <summary>
        /// Must be assigned before observations flow. It wires the frame manager into the three
        /// filters that take it and replaces the observation store, discarding anything stored
        /// before.
        /// </summary>
        public IReferenceFrameManager ReferenceFrameManagerInterface
        {
            set
            {
                m_IReferenceFrameManager = value;
                m_ISecondaryFilter.ReferenceFrameManagerInterface = value;
                m_IPrimaryFilter.ReferenceFrameManagerInterface = value;
                m_ISprintFiler.ReferenceFrameManagerInterface = value;
                m_observationStore = new Ixmebex.Filters.ObservationStore(value, this.m_TimeProvider);
            }
        }

        /// <summary>
        /// The INS passthrough filter is not given the logger.
        /// </summary>
        public ILogger LoggerInterface
        {
            set
            {
                m_ISecondaryFilter.Logger = value;
                m_IPrimaryFilter.Logger = value;
                m_ISprintFiler.Logger = value;
            }
        }

        /// <summary>
        /// Both filter accessors expose the instances this manager drives, not copies of them.
        /// </summary>
        public IFilters SecondaryFilterInterface
        {
            get
            {
                return m_ISecondaryFilter;
            }
        }

        public IFilters PrimaryFilterInterface
        {
            get { return m_IPrimaryFilter; }
        }

        #region Observation store and Cycle complete generation

        /// <summary>
        /// Delegates to the store without a try, so an unset frame manager surfaces to the caller
        /// as an exception.
        /// </summary>
        public FilterUpdateInfo GetObservations(List<ReferenceFrameUID> referenceFrameUIDs)
        {
            return this.m_observationStore.GetObservations(referenceFrameUIDs);
        }

        /// <summary>
        /// Feeds one observation to the INS passthrough, then the observation store, then the
        /// sprint filter, each filter with its own time-converter snapshot. A failure in the
        /// passthrough or the store skips the later steps, while a sprint failure is logged on its
        /// own.
        /// </summary>
        public void AddTrackerObservation(ITrackerObservation iTrackerObs)
        {
            try
            {
                if (m_IINSPassthrough != null)
                {
                    ITimeConverter Tc = this.m_TimeProvider.GetTimeConverterSnapshot();
                    m_IINSPassthrough.AddTrackerObservation(iTrackerObs, Tc);
                }

                // The store keeps the observation for GetObservations, which returns the cycle's
                // FilterUpdateInfo.
                this.m_observationStore.StoreTrackerObservation(iTrackerObs);

                if (m_ISprintFiler != null)
                {
                    try
                    {
                        ITimeConverter Tc = this.m_TimeProvider.GetTimeConverterSnapshot();
                        m_ISprintFiler.AddTrackerObservation(iTrackerObs, Tc);
                    }
                    catch (Exception ex)
                    {
                        WindowsEvent.Log(ex);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Tells the link filters for the last two nodes that an expected measurement did not
        /// arrive, using the same pair key as FilterRanges. Observations without range data or with
        /// fewer than two nodes are ignored, and a pair with no filter yet is skipped.
        /// </summary>
        public void ReportInvalidRange(ITrackerObservation obs)
        {
            try
            {
                IRangeObs range = obs.Observation as IRangeObs;
                if (range != null && range.Nodes.Count >= 2)
                {
                    // last transceiver receives range and LM - first does LM only, middle does neither
                    int c = range.Nodes.Count;
                    // Example: nodes [7, 2] give key 7 ^ (2 << 1) = 7 ^ 4 = 3, the key
                    // FilterRanges used when it built this pair's filters.
                    long key = (long)range.Nodes[c - 2].NodeID.Value ^ ((long)range.Nodes[c - 1].NodeID.Value << 1);

                    RangeFilter r = null;
                    if (m_RangeFilters.TryGetValue(key, out r))
                        r.InvalidRange();

                    BaseObsFilter l = null;
                    if (m_LMFilters.TryGetValue(key, out l))
                    {
                        // The stored direction filter is one of two types, and each has its own
                        // invalidation call.
                        LMFilter lm = l as LMFilter;
                        LMNFilter lmn = l as LMNFilter;
                        if (lm != null)
                            lm.InvalidLM();
                        else if (lmn != null)
                            lmn.InvalidLMN();
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Runs one cycle in a fixed order: screen and prune the observations, update the
        /// least-squares filter and then the Kalman filter, and only then fire their latest states.
        /// Screening must come first because it sets the reject flags and removes unusable entries
        /// from the list that both filters read.
        /// </summary>
        public void CycleComplete(FilterUpdateInfo filterUpdateInfo)
        {
            this.FilterRanges(filterUpdateInfo.Observations);

            if (m_ISecondaryFilter != null)
            {
                try
                {
                    // Each filter call has its own try and its own event ID, so a failing
                    // least-squares update still lets the Kalman filter run.
                    m_ISecondaryFilter.CycleComplete(filterUpdateInfo.Observations, filterUpdateInfo.TimeConverter);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41101);
                }
            }

            if (m_IPrimaryFilter != null)
            {
                try
                {
                    m_IPrimaryFilter.CycleComplete(filterUpdateInfo.Observations, filterUpdateInfo.TimeConverter);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41102);
                }
            }

            //Now we've done the (time-consuming) filtering, deliver any updates that need delivering.

            if (m_ISecondaryFilter != null)
            {
                try
                {
                    m_ISecondaryFilter.FireLatestStatesPhase(filterUpdateInfo.TimeConverter);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41101);
                }
            }

            if (m_IPrimaryFilter != null)
            {
                try
                {
                    m_IPrimaryFilter.FireLatestStatesPhase(filterUpdateInfo.TimeConverter);
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41102);
                }
            }
        }

        /// <summary>
        /// Drops observation filters for links whose devices are no longer usable, so a later
        /// measurement on the same pair starts a fresh filter instead of continuing old history.
        /// </summary>
        private void TidyObservationFilters()
        {
            try
            {
                List<ReferenceFrameUID> terminals = m_IReferenceFrameManager.GetAllUncloakedReferenceFrames();
                // Walks backwards so that RemoveAt does not skip the next entry. A transceiver
                // stays only if its top-level parent frame is tracking acoustically, and a beacon
                // stays only if its own frame is; any other frame type is removed, and a frame
                // lookup that returns null keeps the entry.
                for (int t = terminals.Count-1; t >= 0; t--)
                {
                    var rf = terminals[t] as TransceiverDeviceUID;
                    if (rf != null)
                    {
                        var pp = m_IReferenceFrameManager.GetTopLevelParent(rf);
                        var r = m_IReferenceFrameManager.GetReferenceFrame(pp);
                        if (r != null && r.GetState() != State.Tracking)
                            terminals.RemoveAt(t);
                        continue;
                    }
                    var b = terminals[t] as BeaconDeviceUID;
                    if (b != null)
                    {
                        var r = m_IReferenceFrameManager.GetReferenceFrame(b);
                        if (r != null && r.GetState() != State.Tracking)
                            terminals.RemoveAt(t);
                    }
                    else
                        terminals.RemoveAt(t);
                }

                // Keys are collected first because a Dictionary cannot be changed while it is
                // enumerated; one device missing from the kept list is enough to drop a filter.
                List<long> rem = new List<long>();
                foreach (var i in m_LMFilters)
                {
                    foreach (var dev in i.Value.GetDevices())
                    {
                        if (!terminals.Contains(dev))
                        {
                            rem.Add(i.Key);
                            break;
                        }
                    }
                }
                // Removal runs only after the enumeration has finished.
                for (int r = 0; r < rem.Count; r++)
                    m_LMFilters.Remove(rem[r]);

                rem.Clear();
                foreach (var i in m_RangeFilters)
                {
                    foreach (var dev in i.Value.GetDevices())
                    {
                        if (!terminals.Contains(dev))
                        {
                            rem.Add(i.Key);
                            break;
                        }
                    }
                }
                for (int r = 0; r < rem.Count; r++)
                    m_RangeFilters.Remove(rem[r]);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Screens a cycle's observations in two backward passes. The first pass updates range
        /// filters for direct links and direction filters for USBL fixes, marking failures
        /// rejected. The second derives the far leg of three-node chains from the predicted near
        /// leg, then removes entries with neither a usable range nor a usable direction. Any
        /// exception abandons the rest of both passes for this cycle.
        /// </summary>
        private void FilterRanges(List<ITrackerObservation> Observations)
        {
            try
            {
                // first filter all 2-xcvr ranges (or 3 without LM)
                for (int o = Observations.Count - 1; o >= 0; o--)
                {
                    ITrackerObservation tobs = Observations[o];
                    // An entry is screened only if it is a tracker range wrapper and also carries
                    // range data inside it.
                    TrackerRangeObservation range = tobs as TrackerRangeObservation;
                    IRangeObs iRangeObs = tobs.Observation as IRangeObs;
                    if (iRangeObs != null && range != null)
                    {
                        // last transceiver receives range and LM - first does LM only, middle does neither
                        int c = iRangeObs.Nodes.Count;
                        // && binds tighter than ||, so a two-node link, or a three-node loop that
                        // returns to its start, is filtered directly here; a chain with three
                        // distinct nodes waits for the second pass.
                        if (c == 2 || c == 3 && iRangeObs.Nodes[0].NodeID == iRangeObs.Nodes[2].NodeID)
                        {
                            if (iRangeObs.TravelTimeValid)
                            {
                                // The key is built from the last two nodes in order, the same way
                                // ReportInvalidRange and PredictFromObsFilter build it.
                                long key = (long)iRangeObs.Nodes[c - 2].NodeID.Value ^ ((long)iRangeObs.Nodes[c - 1].NodeID.Value << 1);

                                RangeFilter r = null;
                                if (!m_RangeFilters.TryGetValue(key, out r))
                                {
                                    r = new RangeFilter(m_tracker, m_RangeFilterMode, iRangeObs.Nodes[c - 2].NodeID, iRangeObs.Nodes[c - 1].NodeID);
                                    m_RangeFilters[key] = r;
                                }
                                // The filtered value is time of flight with turnaround removed,
                                // halved for a loop because the loop covers the leg twice.
                                // Example: Range_s 2.4 and TotalTat_s 0.4 give 2.0 s, or 1.0 s for
                                // a loop; 10,000,000 ticks per second then turn it into a
                                // TimeSpan.
                                double dt = range.Range_s - range.TotalTat_s;
                                if (c == 3)
                                    dt /= 2;

                                // A false result from the filter marks the range rejected only
                                // when range rejection is enabled.
                                if (!r.Filter(iRangeObs.TimeStamp, TimeSpan.FromTicks((long)(dt * 10000000)), iRangeObs.RangeSD) && this.m_bRangeFilterCanReject)
                                    range.RejectRange = true;
                            }
                        }

                        // Direction screening runs for any USBL fix with valid Jx/Jy, whether or
                        // not its range was used or rejected above.
                        TrackerUSBLRangeObservation usbl = range as TrackerUSBLRangeObservation;
                        IUSBLRangeObs iUsblObs = iRangeObs as IUSBLRangeObs;
                        // c >= 2 guards the indexing of the last two nodes.
                        if (c >= 2 && usbl != null && iUsblObs != null && iUsblObs.JxJyValid)
                        {
                            bool isNCNode = false;
                            DeviceUID n = iRangeObs.Nodes[c - 1].NodeID;
                            // The receiving transceiver decides the filter type: an NC transducer
                            // array gets an LMN filter with three components, any other array an
                            // LM filter with two. The device lookup needs the device provider to
                            // be assigned.
                            var cn = m_IDeviceProvider.GetDevice(n).GetPropertiesCopy() as TransceiverProperties;
                            if (cn != null && cn.ArrayType == TransducerType.Volumetric)
                                isNCNode = true;

                            long key = (long)iRangeObs.Nodes[c - 2].NodeID.Value ^ ((long)iRangeObs.Nodes[c - 1].NodeID.Value << 1);

                            BaseObsFilter l = null;
                            if (!m_LMFilters.TryGetValue(key, out l))
                            {
                                if (isNCNode)
                                {
                                    l = new LMNFilter(m_tracker, m_LMFilterMode, iRangeObs.Nodes[c - 2].NodeID, iRangeObs.Nodes[c - 1].NodeID);
                                    m_LMFilters[key] = l;
                                }
                                else
                                {
                                    l = new LMFilter(m_tracker, m_LMFilterMode, iRangeObs.Nodes[c - 2].NodeID, iRangeObs.Nodes[c - 1].NodeID);
                                    m_LMFilters[key] = l;
                                }
                            }

                            // Direction failures set RejectDirection, which is separate from
                            // RejectRange, so a fix can keep one part and lose the other.
                            LMFilter lm = l as LMFilter;
                            LMNFilter lmn = l as LMNFilter;
                            if (lm != null)
                            {
                                // Both filter types take the fix's direction SD, with two or three
                                // LMN components respectively.
                                if (!lm.Filter(iRangeObs.TimeStamp, usbl.LMN[0], usbl.LMN[1], iUsblObs.DirectionSD) && this.m_bLMFilterCanReject)
                                    usbl.RejectDirection = true;
                            }
                            else if (lmn != null)
                            {
                                if (!lmn.Filter(iRangeObs.TimeStamp, usbl.LMN[0], usbl.LMN[1], usbl.LMN[2], iUsblObs.DirectionSD) && this.m_bLMFilterCanReject)
                                    usbl.RejectDirection = true;
                            }
                        }
                    }
                }

                // now correct all 2-tx ranges
                for (int o = Observations.Count - 1; o >= 0; o--)
                {
                    ITrackerObservation tobs = Observations[o];
                    TrackerRangeObservation range = tobs as TrackerRangeObservation;
                    IRangeObs iRangeObs = tobs.Observation as IRangeObs;
                    if (iRangeObs != null && range != null)
                    {
                        // last transceiver receives range and LM - first does LM only, middle does neither
                        int c = iRangeObs.Nodes.Count;
                        // Only chains A-B-C with distinct ends and a valid time reach here. The
                        // near leg's filter is looked up under B then A, the key that a direct
                        // two-node range from B to A would have created.
                        if (c == 3 && iRangeObs.Nodes[0].NodeID != iRangeObs.Nodes[2].NodeID && iRangeObs.TravelTimeValid)
                        {
                            long key = (long)iRangeObs.Nodes[c - 2].NodeID.Value ^ ((long)iRangeObs.Nodes[c - 3].NodeID.Value << 1);

                            RangeFilter r = null;
                            TimeSpan predicted;
                            InstrumentTime time;
                            // With no filter or no prediction for the near leg, the far leg is not
                            // screened, though the entry may still be kept below.
                            if (m_RangeFilters.TryGetValue(key, out r) && r.Predict(iRangeObs.TimeStamp, out predicted, out time))
                            {
                                // The far leg's filter uses the B-then-C key and is created on
                                // first use, like the direct ones.
                                key = (long)iRangeObs.Nodes[c - 2].NodeID.Value ^ ((long)iRangeObs.Nodes[c - 1].NodeID.Value << 1);
                                RangeFilter rb = null;
                                if (!m_RangeFilters.TryGetValue(key, out rb))
                                {
                                    rb = new RangeFilter(m_tracker, m_RangeFilterMode, iRangeObs.Nodes[c - 2].NodeID, iRangeObs.Nodes[c - 1].NodeID);
                                    m_RangeFilters[key] = rb;
                                }

                                // The far leg is the total time of flight minus the predicted near
                                // leg, screened with the range SD doubled. Example: 3.0 s total
                                // after turnaround with 1.2 s predicted gives 1.8 s for B to C.
                                TimeSpan dtb = TimeSpan.FromTicks((long)((range.Range_s - range.TotalTat_s) * 10000000)) - predicted;
                                if (!rb.Filter(iRangeObs.TimeStamp, dtb, iRangeObs.RangeSD + iRangeObs.RangeSD) && this.m_bRangeFilterCanReject)
                                    range.RejectRange = true;
                            }
                        }
                        // rebuild them into history
                        bool add = false;
                        // An entry survives when either part is usable: a valid, unrejected range
                        // or valid, unrejected Jx/Jy. Example: a USBL fix with a rejected range
                        // but an accepted direction is kept.
                        if (iRangeObs.TravelTimeValid && !range.RejectRange)
                            add = true;

                        TrackerUSBLRangeObservation usbl = range as TrackerUSBLRangeObservation;
                        IUSBLRangeObs iUsblObs = iRangeObs as IUSBLRangeObs;
                        if (iUsblObs != null && usbl != null && iUsblObs.JxJyValid && !usbl.RejectDirection)
                            add = true;

                        // remove unusable bits!
                        if (!add)
                            Observations.RemoveAt(o);
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void PredictTrace(bool trace)
        {
            try
            {
                // The trace switch is forwarded to the Kalman filter only.
                m_IPrimaryFilter.PredictTrace(trace);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public ITimeConverter TimeConverterForStoragePhase
        {
            get { return m_observationStore.TimeConverterForStoragePhase; }
        }

        /// <summary>
        /// Requests prediction of the tof of a range/LM combo at a given point in time
        /// </summary>
        public IDataItem Predict(IDataItem Observation)
        {
            // Defaults to no debug tracing.
            return Predict(Observation, false);
        }

        /// <summary>
        /// Fills in the predicted time of flight for a range observation according to the
        /// range-gate mode; items without range data go straight to the Kalman filter. On the
        /// observation-filter and range-history paths the returned object is the input, changed in
        /// place, and on any exception the input comes back as it stood when the failure happened.
        /// </summary>
        public IDataItem Predict(IDataItem Observation, bool bDebugTrace)
        {
            IDataItem rtn = Observation;
            try
            {
                IRangeObs iRangeObs = Observation as IRangeObs;
                if (iRangeObs != null)
                {
                    RangeGateMode mode = m_RangeGateMode;
                    // AUTO chooses per observation: a NaN minimum range from the frame manager
                    // selects the observation filters, and any number selects the Kalman filter.
                    if (mode == RangeGateMode.AUTO)
                    {
                        if (Double.IsNaN(m_IReferenceFrameManager.GetMinRange_m(iRangeObs)))
                            mode = RangeGateMode.OBSFILTER;
                        else
                            mode = RangeGateMode.XYZKALMAN;
                    }
                    switch (mode)
                    {
                        case RangeGateMode.OBSFILTER:
                            rtn = PredictFromObsFilter(Observation);
                            break;

                        case RangeGateMode.SIMPLE:
                            rtn = PredictRanger1Style(Observation);
                            break;

                        // XYZKALMAN, and any mode not named above, falls to the Kalman filter.
                        default:
                            if (m_IPrimaryFilter != null)
                                rtn = m_IPrimaryFilter.Predict(Observation, bDebugTrace);
                            break;
                    }
                }
                else if (m_IPrimaryFilter != null)
                    rtn = m_IPrimaryFilter.Predict(Observation, bDebugTrace);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return rtn;
        }

        /// <summary>
        /// Predicts from the link filters alone. It takes the last pair's filter and, for three
        /// nodes, adds the filter from the middle node back to the first, then completes the result
        /// with every node's turnaround. If a needed filter is missing or cannot predict, the
        /// observation is returned untouched; fewer than two nodes makes the indexing throw, and
        /// the exception is logged.
        /// </summary>
        public IDataItem PredictFromObsFilter(IDataItem Observation)
        {
            IDataItem rtn = Observation;
            try
            {
                IRangeObs iRangeObs = Observation as IRangeObs;
                if (iRangeObs != null)
                {
                    int c = iRangeObs.Nodes.Count;
                    long key = (long)iRangeObs.Nodes[c - 2].NodeID.Value ^ ((long)iRangeObs.Nodes[c - 1].NodeID.Value << 1);
                    TimeSpan predictedTat;
                    InstrumentTime time;
                    RangeFilter r = null;
                    if (m_RangeFilters.TryGetValue(key, out r))
                    {
                        // InstrumentTime.MinValue is passed as the request time, and the time
                        // output becomes the observation's timestamp below.
                        if (!r.Predict(InstrumentTime.MinValue, out predictedTat, out time))
                            return rtn;
                    }
                    else
                        return rtn;

                    // For a loop A-B-A both keys name the same filter, which stored half the loop
                    // time, so adding it twice restores the whole. Example: a stored 1.0 s gives
                    // 2.0 s.
                    if (c == 3)
                    {
                        key = (long)iRangeObs.Nodes[c - 2].NodeID.Value ^ ((long)iRangeObs.Nodes[c - 3].NodeID.Value << 1);
                        RangeFilter r2 = null;
                        if (m_RangeFilters.TryGetValue(key, out r2))
                        {
                            TimeSpan predictedTat2;
                            InstrumentTime time2;
                            if (!r2.Predict(InstrumentTime.MinValue, out predictedTat2, out time2))
                                return rtn;
                            predictedTat += predictedTat2;
                            // The earlier of the two prediction times is kept as the timestamp.
                            time = InstrumentTime.Min(time, time2);
                        }
                        else
                            return rtn;
                    }

                    // A MinValue prediction leaves the observation untouched.
                    if (predictedTat != TimeSpan.MinValue)
                    {
                        // Turnaround is added back for every node, the first and last included.
                        // Example: 1.8 s predicted plus turnarounds of 0.2, 0.1 and 0.2 s gives a
                        // travel time of 2.3 s.
                        TimeSpan ttt = TimeSpan.Zero;
                        foreach (var n in iRangeObs.Nodes)
                            ttt += n.TurnAroundTime;

                        iRangeObs.TimeStamp = time;
                        iRangeObs.TravelTime = predictedTat + ttt;
                        iRangeObs.TravelTimeValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return rtn;
        }

        /// <summary>
        /// Predicts from the tracker's range history for this node list. The history gives a time
        /// of flight and a timestamp, and the observation's own total turnaround is added to the
        /// time of flight. With no valid history, or with more consecutive no-replies than the
        /// limit, the observation is left unchanged.
        /// </summary>
        public IDataItem PredictRanger1Style(IDataItem Observation)
        {
            IDataItem rtn = Observation;
            try
            {
                IRangeObs iRangeObs = Observation as IRangeObs;
                if (iRangeObs != null)
                {
                    TimeSpan tof;
                    PCInstrumentTime predictedTime;
                    int consecNoReplies;
                    // The history is looked up by the full node list of the observation.
                    m_tracker.ObservationManagerInterface.GetRangeHistory(iRangeObs.Nodes, out tof, out predictedTime, out consecNoReplies);
                    if (tof != TimeSpan.MinValue && consecNoReplies <= this.m_nMaxNumberOfNoReplies)
                    {
                        // Turnaround comes from the observation itself, not from the history.
                        TimeSpan predictedTAT = iRangeObs.GetTotalTaT();
                        iRangeObs.TimeStamp = predictedTime;
                        iRangeObs.TravelTime = tof + predictedTAT;
                        iRangeObs.TravelTimeValid = true;
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return rtn;
        }

        /// <summary>
        /// Requests prediction of the tof of a number of range/LM combos.
        /// </summary>
        public List<IDataItem> Predict(List<IDataItem> Observations)
        {
            // Keeps the order and count of the input, because each single Predict catches its own
            // failures and returns its input; a null list is logged and yields an empty list.
            List<IDataItem> predictedObservations = new List<IDataItem>();
            try
            {
                foreach (IDataItem observation in Observations)
                {
                    predictedObservations.Add(this.Predict(observation));
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return predictedObservations;
        }

        /// <summary>
        /// Requests the position of a reference frame WRT a given reference frame
        /// NULL returned if referenceFrame is not defined WRT WRTReference frame.  
        /// </summary>
        public IGridPositionObs Predict(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame)
        {
            // Asks without predicting from bad states and without tracing.
            bool bEditable;
            return this.Predict(referenceFrame, WRTReferenceFrame, out bEditable, false, false);
        }

        /// <summary>
        /// Returns null when the sprint filter was not created.
        /// </summary>
        public ILatLongObs PredictUsingSprintFilter(ReferenceFrameUID referenceFrame)
        {
            ILatLongObs ret = null;
            if (this.m_ISprintFiler != null)
                ret = this.m_ISprintFiler.Predict(referenceFrame);
            return ret;
        }

        /// <summary>
        /// Requests the position of a reference frame WRT a given reference frame
        /// NULL returned if referenceFrame is not defined WRT WRTReference frame.  
        /// </summary>
        public IGridPositionObs Predict(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame, out bool bEditable, bool bPredictWhenBad = false, bool bPredictTrace = false)
        {
            IGridPositionObs position = null;
            // bEditable is set before the call, so it is false whenever the Kalman filter is
            // missing or throws; position likewise stays null.
            bEditable = false;
            try
            {
                if (this.m_IPrimaryFilter != null)
                    position = this.m_IPrimaryFilter.Predict(referenceFrame, WRTReferenceFrame, out bEditable, bPredictWhenBad, bPredictTrace);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return position;
        }

        /// <summary>
        /// Predicts position of a reference frame WRT the World
        /// </summary>
        public IGridPositionObs Predict(ReferenceFrameUID referenceFrame)
        {
            // World-relative position, or null when the Kalman filter is missing or throws.
            IGridPositionObs position = null;
            try
            {
                if (m_IPrimaryFilter != null)
                    position = m_IPrimaryFilter.Predict(referenceFrame);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }

            return position;
        }

        public double PredictRange(ReferenceFrameUID referenceFrame, ReferenceFrameUID WRTReferenceFrame)
        {
            // NaN means no prediction: either the Kalman filter is missing or it threw.
            double range = double.NaN;
            try
            {
                if (this.m_IPrimaryFilter != null)
                    range = this.m_IPrimaryFilter.PredictRange(referenceFrame, WRTReferenceFrame);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return range;
        }

        public double PredictHeight(ReferenceFrameUID referenceFrame)
        {
            // NaN unless the Kalman filter answers.
            double height = double.NaN;
            try
            {
                if (this.m_IPrimaryFilter != null)
                    height = this.m_IPrimaryFilter.PredictHeight(referenceFrame);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);

            }
            return height;
        }

        public void PredictDt1Dt2(ReferenceFrameUID rf0, ReferenceFrameUID rf1, ReferenceFrameUID rf2, double sv1, double sv2, InstrumentTime time, TimeSpan tat, out TimeSpan dt1, out TimeSpan dt2)
        {
            // Both outputs start at TimeSpan.MinValue, which is still the result when the Kalman
            // filter is missing or throws, so callers should test for it.
            dt1 = TimeSpan.MinValue;
            dt2 = TimeSpan.MinValue;

            try
            {
                if (this.m_IPrimaryFilter != null)
                    this.m_IPrimaryFilter.PredictDt1Dt2(rf0, rf1, rf2, sv1, sv2, time, tat, out dt1, out dt2);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ResetWorldStates()
        {
            try
            {
                // Only the Kalman filter's world states are reset.
                if (this.m_IPrimaryFilter != null)
                {
                    this.m_IPrimaryFilter.ResetWorldStates();
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public bool UnSubscribeTo_BufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID)
        {
            return m_PositionBuffering.UnSubscribeTo_BufferedReferenceFramePositionChanged(del, WithRespectToReferenceFrameUID);
        }

        public bool SubscribeTo_BufferedReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID)
        {
            return m_PositionBuffering.SubscribeTo_BufferedReferenceFramePositionChanged(del, WithRespectToReferenceFrameUID);
        }

        public bool UnSubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID)
        {
            return m_IINSPassthrough.UnSubscribeTo_BufferedReferenceFramePositionChanged(del, WithRespectToReferenceFrameUID);
        }

        public bool SubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID)
        {
            return m_IINSPassthrough.SubscribeTo_BufferedReferenceFramePositionChanged(del, WithRespectToReferenceFrameUID, 0);
        }
        
        public bool SubscribeTo_INSPassthroughReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID WithRespectToReferenceFrameUID, long nMaxNotifyRateMs)
        {
            return m_IINSPassthrough.SubscribeTo_BufferedReferenceFramePositionChanged(del, WithRespectToReferenceFrameUID, nMaxNotifyRateMs);
        }

        /// <summary>
        /// Velocity updates come from the Kalman filter alone, with no null check.
        /// </summary>
        public bool SubscribeTo_VelocityUpdates(BaseSuperDelegate del)
        {
            return this.m_IPrimaryFilter.SubscribeTo_VelocityUpdates(del);
        }
        public bool UnSubscribeTo_VelocityUpdates(BaseSuperDelegate del)
        {
            return this.m_IPrimaryFilter.UnSubscribeTo_VelocityUpdates(del);
        }

        /// <summary>
        /// Subscribes the delegate to the diagnostics of both the Kalman and the least-squares
        /// filter, and returns true whatever either call did.
        /// </summary>
        public bool SubscribeTo_TrackerDiagnostics(BaseSuperDelegate del)
        {
            this.m_IPrimaryFilter.SubscribeTo_TrackerDiagnostics(del);
            this.m_ISecondaryFilter.SubscribeTo_TrackerDiagnostics(del);
            return true;
        }

        public bool UnSubscribeTo_TrackerDiagnostics(BaseSuperDelegate del)
        {
            this.m_IPrimaryFilter.UnSubscribeTo_TrackerDiagnostics(del);
            this.m_ISecondaryFilter.UnSubscribeTo_TrackerDiagnostics(del);
            return true;
        }

        public void FilterUpdatesComplete()
        {
            m_PositionBuffering.FilterUpdatesComplete();
        }

        /// <summary>
        /// The Kalman filter fires its latest states first, passing true, and the position
        /// buffering is flushed afterwards.
        /// </summary>
        public void ForceBufferedUpdate()
        {
            m_IPrimaryFilter.FireLatestStates(true, m_TimeProvider.GetTimeConverterSnapshot());
            m_PositionBuffering.FilterUpdatesComplete();
        }

        /// <summary>
        /// Convenience overload: Kalman only, not bows-up, no heading.
        /// </summary>
        public bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, string sHandlerName)
        {
            bool bWithLeastSquares = false, bBowsUp = false, bWithHeading = false;
            return SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading, sHandlerName);
        }

        public bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquares, string sHandlerName)
        {
            bool bBowsUp = false, bWithHeading = false;
            return SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading, sHandlerName);
        }

        /// <summary>
        /// The attitude overloads pass a null frame of reference. This one leaves heading off,
        /// while the overload without bWithLeastSquares turns it on.
        /// </summary>
        public bool SubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, bool bWithLeastSquares, string sHandlerName)
        {
            bool bBowsUp = false;
            ReferenceFrameUID whtReferenceFrameUID = null;
            bool bWithHeading = false;

            return SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, whtReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading, sHandlerName);
        }

        public bool SubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, string sHandlerName)
        {
            bool bWithLeastSquares = false, bBowsUp = false;
            ReferenceFrameUID whtReferenceFrameUID = null;
            bool bWithHeading = true;

            return SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, whtReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading, sHandlerName);
        }

        /// <summary>
        /// The Kalman subscription happens whenever that filter exists, and it alone decides the
        /// result. When the flag is set, the same delegate is also added to the least-squares, INS
        /// passthrough and sprint filters, and their results are ignored.
        /// </summary>
        public bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquaresAndINS, bool bBowsUp, bool bWithHeading, string sHandlerName)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }

            if (m_ISecondaryFilter != null & bWithLeastSquaresAndINS)
            {
                m_ISecondaryFilter.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }

            if (m_IINSPassthrough != null & bWithLeastSquaresAndINS)
            {
                m_IINSPassthrough.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }

            if (m_ISprintFiler != null & bWithLeastSquaresAndINS)
            {
                m_ISprintFiler.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }

            return bSuccess;
        }

        /// <summary>
        /// Routes to exactly one filter by source. Only the Kalman branch sets the return value, so
        /// other sources return false whatever their filter did; an absent filter or an unlisted
        /// source does nothing.
        /// </summary>
        public bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, ReportSource eReportSource, bool bBowsUp,
                                                              bool bWithHeading, string sHandlerName)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null && eReportSource == ReportSource.Kalman)
            {
                bSuccess = m_IPrimaryFilter.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            else if (m_ISecondaryFilter != null && eReportSource == ReportSource.LeastSquares)
            {
                m_ISecondaryFilter.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            else if (m_IINSPassthrough != null && eReportSource == ReportSource.INS)
            {
                m_IINSPassthrough.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            else if (m_ISprintFiler != null && eReportSource == ReportSource.SprintFilter)
            {
                m_ISprintFiler.SubscribeTo_ReferenceFramePositionChanged(del, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            return bSuccess;
        }

        /// <summary>
        /// Queue variant used by the report bookkeeping: positions land in the given queue instead
        /// of calling a delegate, routed by source in the same way.
        /// </summary>
        public bool SubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue, long nMaxNotifyRateMs,
            ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, ReportSource eReportSource, bool bBowsUp, bool bWithHeading, string sHandlerName)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null && eReportSource == ReportSource.Kalman)
            {
                bSuccess = m_IPrimaryFilter.SubscribeTo_ReferenceFramePositionChanged(queue, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            else if (m_ISecondaryFilter != null && eReportSource == ReportSource.LeastSquares)
            {
                m_ISecondaryFilter.SubscribeTo_ReferenceFramePositionChanged(queue, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            else if (m_IINSPassthrough != null && eReportSource == ReportSource.INS)
            {
                m_IINSPassthrough.SubscribeTo_ReferenceFramePositionChanged(queue, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            else if (m_ISprintFiler != null && eReportSource == ReportSource.SprintFilter)
            {
                m_ISprintFiler.SubscribeTo_ReferenceFramePositionChanged(queue, nMaxNotifyRateMs, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading, sHandlerName);
            }
            return bSuccess;
        }

        /// <summary>
        /// Maps a report source to the matching filter's ID, or to null for any other source; the
        /// report thread compares the result with each position's FilterUID.
        /// </summary>
        private DataObjectUID GetFilterUID(ReportSource rs)
        {
            DataObjectUID filterUid = null;

            if (rs == ReportSource.Kalman)
                filterUid = this.m_IPrimaryFilter.ID;
            else if (rs == ReportSource.LeastSquares)
                filterUid = this.m_ISecondaryFilter.ID;
            else if (rs == ReportSource.INS)
                filterUid = this.m_IINSPassthrough.ID;
            else if (rs == ReportSource.SprintFilter)
                filterUid = this.m_ISprintFiler.ID;

            return filterUid;
        }

        /// <summary>Returns the DataObjectUid for the Kalman filter object</summary>
        public DataObjectUID GetKalmanID()
        {
            return this.m_IPrimaryFilter.ID;
        }
        /// <summary>Returns the DataObjectUid for the LeastSqaures filter object</summary>
        public DataObjectUID GetLeastSquaresID()
        {
            return this.m_ISecondaryFilter.ID;
        }
        /// <summary>Returns the DataObjectUid for the INSPassthroughFilter filter object</summary>
        public DataObjectUID GetINSPassthroughID()
        {
            return this.m_IINSPassthrough.ID;
        }
        /// <summary>Returns the DataObjectUid for the SprintFilter filter object</summary>
        public DataObjectUID GetSprintFilterID()
        {
            return this.m_ISprintFiler.ID;
        }

        public bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID)
        {
            bool bWithLeastSquares = false, bBowsUp = false, bWithHeading = false;
            return UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading);
        }

        public bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquares)
        {
            bool bBowsUp = false, bWithHeading = false;
            return UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading);
        }

        public bool UnSubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, bool bWithLeastSquares)
        {
            bool bBowsUp = false, bWithHeading = false;
            ReferenceFrameUID WithRespectToReferenceFrameUID = null;
            return UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading);
        }

        public bool UnSubscribeTo_ReferenceFrameAttitudeChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID)
        {
            bool bWithLeastSquares = false, bBowsUp = false;
            ReferenceFrameUID WithRespectToReferenceFrameUID = null;
            bool bWithHeading = true;

            return UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bWithLeastSquares, bBowsUp, bWithHeading);
        }

        /// <summary>
        /// Mirrors the combined subscribe overload: the Kalman filter always, the other three only
        /// when the flag is set, and only the Kalman result returned.
        /// </summary>
        public bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bWithLeastSquaresAndINS, bool bBowsUp,
                                                                bool bWithHeading)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }

            if (m_ISecondaryFilter != null & bWithLeastSquaresAndINS)
            {
                m_ISecondaryFilter.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }

            if (m_IINSPassthrough != null & bWithLeastSquaresAndINS)
            {
                m_IINSPassthrough.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }

            if (m_ISprintFiler != null & bWithLeastSquaresAndINS)
            {
                m_ISprintFiler.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }

            return bSuccess;
        }

        public bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, ReportSource eReportSource, bool bBowsUp, bool bWithHeading)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null && eReportSource == ReportSource.Kalman)
            {
                bSuccess = m_IPrimaryFilter.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            else if (m_ISecondaryFilter != null && eReportSource == ReportSource.LeastSquares)
            {
                m_ISecondaryFilter.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            else if (m_IINSPassthrough != null && eReportSource == ReportSource.INS)
            {
                m_IINSPassthrough.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            else if (m_ISprintFiler != null && eReportSource == ReportSource.SprintFilter)
            {
                m_ISprintFiler.UnSubscribeTo_ReferenceFramePositionChanged(del, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            return bSuccess;
        }

        public bool UnSubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue, 
            ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, ReportSource eReportSource, bool bBowsUp, bool bWithHeading)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null && eReportSource == ReportSource.Kalman)
            {
                bSuccess = m_IPrimaryFilter.UnSubscribeTo_ReferenceFramePositionChanged(queue, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            else if (m_ISecondaryFilter != null && eReportSource == ReportSource.LeastSquares)
            {
                m_ISecondaryFilter.UnSubscribeTo_ReferenceFramePositionChanged(queue, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            else if (m_IINSPassthrough != null && eReportSource == ReportSource.INS)
            {
                m_IINSPassthrough.UnSubscribeTo_ReferenceFramePositionChanged(queue, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            else if (m_ISprintFiler != null && eReportSource == ReportSource.SprintFilter)
            {
                m_ISprintFiler.UnSubscribeTo_ReferenceFramePositionChanged(queue, referenceFrameUID, WithRespectToReferenceFrameUID, bBowsUp, bWithHeading);
            }
            return bSuccess;
        }

        /// <summary>
        /// Logs an error under event ID 41099 and returns false when there is no Kalman filter.
        /// </summary>
        public bool SubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.SubscribeTo_PositioningTreeUpdate(del);
            }
            else
            {
                WindowsEvent.Log("Tried to subscribe to PositioningTreeUpdate - but PrimaryFilter is null", 41099, EventLogEntryType.Error);
            }
            return bSuccess;
        }

        public bool UnSubscribeTo_PositioningTreeUpdate(BaseSuperDelegate del)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.UnSubscribeTo_PositioningTreeUpdate(del);
            }
            return bSuccess;
        }

        /// <summary>
        /// Null when there is no Kalman filter.
        /// </summary>
        public PositioningTreeChangedEventArgs GetPositioningTree()
        {
            if (m_IPrimaryFilter != null)
                return m_IPrimaryFilter.GetPositioningTree();
            else
                return null;
        }

        /// <summary>
        /// No null check here, so a missing Kalman filter throws to the caller.
        /// </summary>
        public HashSet<ReferenceFrameUID> GetTopMostPositioningTreeNode(ReferenceFrameUID rf)
        {
            return m_IPrimaryFilter.GetTopMostPositioningTreeNode(rf);
        }

        /// <summary>
        /// When both filters exist, the least-squares result overwrites the Kalman one, so the
        /// return reflects only the last call.
        /// </summary>
        public bool SubscribeTo_FilterStateChanges(BaseSuperDelegate del)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.SubscribeTo_FilterStateChanges(del);
            }

            if (m_ISecondaryFilter != null)
            {
                bSuccess = m_ISecondaryFilter.SubscribeTo_FilterStateChanges(del);
            }

            return bSuccess;
        }

        public bool UnSubscribeTo_FilterStateChanges(BaseSuperDelegate del)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.UnSubscribeTo_FilterStateChanges(del);
            }

            if (m_ISecondaryFilter != null)
            {
                bSuccess = m_ISecondaryFilter.UnSubscribeTo_FilterStateChanges(del);
            }

            return bSuccess;
        }

        /// <summary>
        /// Subscribe to Kalman filter <see cref="Ixmebex.Generic.DataTypes.Filters.FilterMatrixChangedEventArgs"/> events
        /// Only supports the PrimaryFilter at present
        /// </summary>
        /// <see cref="Ixmebex.Generic.DataTypes.Filters.FilterMatrixChangedEventArgs"/> for more info
        public bool SubscribeTo_FilterMatrixChanges(BaseSuperDelegate del)
        {
            // Only the Kalman filter takes matrix subscriptions; the result is false when it is
            // absent.
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.SubscribeTo_FilterMatrixChanges(del);
            }

            return bSuccess;
        }

        public bool UnSubscribeTo_FilterMatrixChanges(BaseSuperDelegate del)
        {
            bool bSuccess = false;
            if (m_IPrimaryFilter != null)
            {
                bSuccess = m_IPrimaryFilter.UnSubscribeTo_FilterMatrixChanges(del);
            }

            return bSuccess;
        }

        public void FireFilterState()
        {
            if (m_IPrimaryFilter != null)
                m_IPrimaryFilter.FireFilterState();
        }
        #endregion

        #region Device Handling
        /// <summary>
        /// Swapping providers moves the three device handlers: the old provider is unsubscribed
        /// before the new one is subscribed, and assigning the same instance again does nothing, so
        /// a handler is never attached twice.
        /// </summary>
        public IDeviceProvider DeviceProviderInterface
        {
            set
            {
                if (m_IDeviceProvider != value)
                {
                    if (m_IDeviceProvider != null)
                    {
                        m_IDeviceProvider.UnSubscribeTo_DeviceInstanceAdded(DeviceInstanceAddedEventHandler);
                        m_IDeviceProvider.UnSubscribeTo_DevicePropertyChanged(DevicePropertyChangedEventHandler);
                        m_IDeviceProvider.UnSubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedEventHandler);
                    }

                    m_IDeviceProvider = value;
                    if (m_IDeviceProvider != null)
                    {
                        m_IDeviceProvider.SubscribeTo_DeviceInstanceAdded(DeviceInstanceAddedEventHandler, 0);
                        m_IDeviceProvider.SubscribeTo_DevicePropertyChanged(DevicePropertyChangedEventHandler, 0);
                        m_IDeviceProvider.SubscribeTo_DeviceInstanceRemoved(DeviceInstanceRemovedEventHandler, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Takes no action on additions; report entries are only registered through property
        /// changes.
        /// </summary>
        public void DeviceInstanceAddedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
            }
        }

        /// <summary>
        /// For each removed device, clears a sensor report's subscriptions, drops the device's
        /// entries from the reference counts, and unsubscribes the shared queue from entries that
        /// no other report still uses. Each event has its own try, so one failure does not stop the
        /// rest.
        /// </summary>
        public void DeviceInstanceRemovedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DeviceInstanceRemovedEventArgs ea2 = ea as DeviceInstanceRemovedEventArgs;
                    if (ea2 != null)
                    {

                        DeviceUID duid = ea2.UID;
                        IReport iReport = m_IReferenceFrameManager.GetDevice(duid) as IReport;
                        if (iReport != null && iReport.IsSensorReport())
                            iReport.UpdateSensorSubscriptions(new List<IDevice>());

                        List<ReportTrackableItemProperties> dereferenced = new List<ReportTrackableItemProperties>();
                        using (m_ReportsLock.EnterWrite(33000))
                        {
                            if (m_Reports.ContainsKey(ea2.UID))
                            {
                                foreach (var propert in m_Reports[ea2.UID])
                                {
                                    // Index -1 entries were never counted, so they are skipped.
                                    // Example: two reports share an entry, so its count is 2;
                                    // removing one leaves 1 and keeps the subscription, and
                                    // removing the second reaches 0 and queues the entry for
                                    // unsubscribing.
                                    if (propert.Index != -1 && m_ReportReferenceCount.ContainsKey(propert))
                                    {
                                        m_ReportReferenceCount[propert] = m_ReportReferenceCount[propert] - 1;
                                        if (m_ReportReferenceCount[propert] == 0)
                                        {
                                            m_ReportReferenceCount.Remove(propert);
                                            dereferenced.Add(propert);
                                        }
                                    }
                                }
                                m_Reports.Remove(ea2.UID);
                            }
                        }

                        // Unsubscribing happens after the write lock is released, so filter calls
                        // never run while the report lock is held. The orientation flag and the
                        // heading value true match the arguments used when the entry was
                        // subscribed.
                        foreach (ReportTrackableItemProperties p in dereferenced)
                        {
                            UnSubscribeTo_ReferenceFramePositionChanged(m_ReportPositionUpdateQueue, p.TrackableItemUID, p.FrameOfReferenceUID, p.Source, p.Orientation == ReportOrientation.BowUp, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
        }

        /// <summary>
        /// Routes report property changes: sensor reports rebuild their device subscriptions, and
        /// other reports update the position bookkeeping. Properties that are not report
        /// properties, and events without an updated UID, are ignored.
        /// </summary>
        public void DevicePropertyChangedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    DevicePropertyUpdateEventArgs ea2 = ea as DevicePropertyUpdateEventArgs;
                    if (ea2 != null)
                    {
                        // The device is found through the properties' own DeviceUID, while the
                        // event's UpdatedDeviceUID keys the bookkeeping.
                        ReportProperties rp = ea2.UpdatedDeviceProperties as ReportProperties;
                        if (rp != null && ea2.UpdatedDeviceUID != null)
                        {
                            var uid = rp.DeviceUID;
                            var iReport = m_IReferenceFrameManager.GetDevice(uid) as IReport;
                            if (iReport != null)
                            {
                                if (iReport.IsSensorReport())
                                {
                                    this.SensorReportUpdate(rp, iReport);
                                }
                                else
                                {
                                    TrackingReportUpdate(rp, ea2);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41039);
                }
            }
        }

        /// <summary>
        /// Index -2 marks a sensor item: every uncloaked device under that trackable item is
        /// collected, and the report receives the combined list. This runs both on property changes
        /// and after a job has loaded.
        /// </summary>
        private void SensorReportUpdate(ReportProperties rp, IReport iReport)
        {
            try
            {
                List<ReportTrackableItemProperties> props = rp.GetAllReportTrackableItemProperties();
                List<DeviceUID> sensorUids = new List<DeviceUID>();
                foreach (ReportTrackableItemProperties p in props)
                {
                    if (p.Index == -2)
                    {
                        List<DeviceUID> uids = this.m_IReferenceFrameManager.GetUncloakedDeviceUIDs(p.TrackableItemUID);
                        sensorUids.AddRange(uids);
                    }
                }

                List<IDevice> devices = new List<IDevice>();
                foreach (DeviceUID suid in sensorUids)
                {
                    // Each UID is resolved through the device provider, in the order the entries
                    // were listed.
                    devices.Add(m_IDeviceProvider.GetDevice(suid));
                }

                iReport.UpdateSensorSubscriptions(devices);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Compares the report's old entries with the new ones: removed entries lose a reference,
        /// added entries gain one, and the stored list is replaced. Only changes to and from a
        /// count of zero alter subscriptions, and those calls run after the lock is released.
        /// </summary>
        private void TrackingReportUpdate(ReportProperties rp, DevicePropertyUpdateEventArgs ea2)
        {
            try
            {
                List<ReportTrackableItemProperties> unreferenced = new List<ReportTrackableItemProperties>();
                List<ReportTrackableItemProperties> referenced = new List<ReportTrackableItemProperties>();

                List<ReportTrackableItemProperties> props = rp.GetAllReportTrackableItemProperties();
                using (m_ReportsLock.EnterWrite(33000))
                {
                    List<ReportTrackableItemProperties> toOperate;
                    if (m_Reports.ContainsKey(ea2.UpdatedDeviceUID))
                    {
                        var old = m_Reports[ea2.UpdatedDeviceUID];
                        // Except compares by the entries' own equality and returns distinct items,
                        // so an entry present in both lists is neither counted again nor released.
                        var removed = old.Except(props).ToList();
                        toOperate = props.Except(old).ToList();
                        foreach (var propert in removed)
                        {
                            if (m_ReportReferenceCount.ContainsKey(propert) && propert.Index != -1)
                            {
                                m_ReportReferenceCount[propert] = m_ReportReferenceCount[propert] - 1;
                                if (m_ReportReferenceCount[propert] == 0)
                                {
                                    m_ReportReferenceCount.Remove(propert);
                                    unreferenced.Add(propert);
                                }
                            }
                        }
                    }
                    else
                        toOperate = props;

                    // For a report seen for the first time every entry is new, and each entry's
                    // first reference adds it to the subscribe list.
                    foreach (var propert in toOperate)
                    {
                        if (propert.Index != -1)
                        {
                            if (m_ReportReferenceCount.ContainsKey(propert))
                                m_ReportReferenceCount[propert] = m_ReportReferenceCount[propert] + 1;
                            else
                            {
                                m_ReportReferenceCount.Add(propert, 1);
                                referenced.Add(propert);
                            }
                        }
                    }
                    
                    // The whole list is replaced rather than edited, so readers can iterate a
                    // copied snapshot without holding the lock.
                    m_Reports[ea2.UpdatedDeviceUID] = props;
                }

                foreach (ReportTrackableItemProperties p in unreferenced)
                {
                    UnSubscribeTo_ReferenceFramePositionChanged(m_ReportPositionUpdateQueue, p.TrackableItemUID, p.FrameOfReferenceUID, p.Source, p.Orientation == ReportOrientation.BowUp, true);
                }

                foreach (ReportTrackableItemProperties p in referenced)
                {
                    // Subscribes with rate 0 and heading on; the unsubscribe calls pass the same
                    // orientation and heading so that both sides agree.
                    SubscribeTo_ReferenceFramePositionChanged(m_ReportPositionUpdateQueue, 0, p.TrackableItemUID, p.FrameOfReferenceUID, p.Source, p.Orientation == ReportOrientation.BowUp, true, "FilterManager.ReportPositionUpdateHander");
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion Device Handling

        #region Report Handling
        /// <summary>
        /// True when any position device whose top-level parent is this vehicle is uncloaked; a
        /// failure during the lookups is logged and counts as false.
        /// </summary>
        private bool IsGpsInUse(ReferenceFrameUID parentVehicleUid)
        {
            bool isGpsInUse = false;
            try
            {
                var gpsUids = m_IReferenceFrameManager.GetReferenceFramesByType(typeof(PositionDeviceUID));
                foreach (ReferenceFrameUID gpsUid in gpsUids)
                {
                    ReferenceFrameUID tlp = m_IReferenceFrameManager.GetTopLevelParent(gpsUid);
                    if (tlp == parentVehicleUid)
                    {
                        IReferenceFrame iRfId = m_IReferenceFrameManager.GetReferenceFrame(gpsUid);
                        if (iRfId != null && iRfId.GetCloak() == false)
                        {
                            isGpsInUse = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return isGpsInUse;
        }

        /// <summary>
        /// Drains the report queue forever. A valid, timestamped position is dropped unless the
        /// system tracks acoustically or the override is on. Otherwise it is matched against every
        /// report entry by trackable item, frame, orientation and source filter, and each match
        /// gets a ReportPosition with vessel and platform attitude, lat/long, riser-joint values
        /// and tracking context. Any exception is logged and the loop moves on to the next item.
        /// </summary>
        public void ReportPositionUpdateThread(object o)
        {
            while (true)
            {
                try
                {
                    // Take blocks until a filter queues a position, so the thread waits without
                    // polling.
                    ReferenceFramePositionChangedEventArgs ea = m_ReportPositionUpdateQueue.Take();
                    IObservationManager tom = this.m_tracker.ObservationManagerInterface;

                    // Missing or invalid positions, and positions without a valid timestamp, are
                    // skipped without logging.
                    if (ea != null && ea.Position != null && ea.Position.Valid)
                    {
                        if (ea.Position.TimeStamp.IsValid)
                        {
                            IGridPositionObs gridPositionObs = ea.Position.Clone() as IGridPositionObs;
                            IReferenceFrameManager iMgr = this.m_tracker.ReferenceFrameManagerInterface;
                            // continue goes back to Take, discarding this position.
                            if (!iMgr.IsSystemTrackingAcoustically() && !m_OverrideNoAcousticsNoReports)
                                continue;

                            // The platform frame is looked up by the position's parent UID; its
                            // name and mobility go into every report built from this position.
                            IReferenceFrame iRfPos = iMgr.GetReferenceFrame(ea.Position.ParentUID);
                            string parentPlatformRfName = iRfPos.GetName();
                            bool isMobile = iRfPos.IsMobile();

                            // Stays true unless some surface vessel reports NoHeadingAlarmRaised,
                            // which flips it to false.
                            bool bNoHeadingAlarm = true;

                            List<ReferenceFrameUID> vessels = m_IReferenceFrameManager.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
                            foreach (ReferenceFrameUID vessel in vessels)
                            {
                                IReferenceFrame rf = m_IReferenceFrameManager.GetReferenceFrame(vessel);
                                if (rf != null)
                                {
                                    if (rf.NoHeadingAlarmRaised())
                                        bNoHeadingAlarm = false;
                                }
                            }

                            Dictionary<DeviceUID, List<ReportTrackableItemProperties>> reports;
                            using (m_ReportsLock.EnterRead())
                            {
                                // The copy is taken under the read lock, and the lock is released
                                // before the slow per-report work; the lists are shared with
                                // m_Reports but never edited in place.
                                reports = new Dictionary<DeviceUID, List<ReportTrackableItemProperties>>(m_Reports);
                            }

                            foreach (var v in reports)
                            {
                                foreach (ReportTrackableItemProperties p in v.Value)
                                {
                                    DataObjectUID fuid = GetFilterUID(p.Source);

                                    // == is left-associative, so the orientation test compares
                                    // whether the entry is BowsUp with ea.BowsUp. The filter UID
                                    // test stops a report from receiving another filter's
                                    // positions, since every source feeds the same queue.
                                    if (p.Index != -1
                                        && p.TrackableItemUID == gridPositionObs.ParentUID
                                        && p.FrameOfReferenceUID == ea.RelativeTo
                                        && p.Orientation == ReportOrientation.BowUp == ea.BowsUp
                                        && gridPositionObs.FilterUID == fuid)
                                    {
                                        //Work out our pitch/roll/heading
                                        IHeadingObs hdg;
                                        IPitchRollObs pr;
                                        // Vessel attitude comes from the first surface vessel at
                                        // the position's timestamp, and the platform's own pitch,
                                        // roll and heading follow.
                                        ReferenceFrameUID whichSVFrameOfRef = GetSurfaceVesselPitchRollHeading(ea.Position.TimeStamp, out hdg, out pr, ea.TimeConverter);

                                        double dPitch, dRoll, dHeading;
                                        this.GetPitchRollHeading(iRfPos, ea.Position.TimeStamp, out dPitch, out dRoll, out dHeading, ea.TimeConverter);

                                        ILatLongObs latLong = null;

                                        // Lat/long is produced only for world-referenced
                                        // positions. It is converted from the grid position when a
                                        // UTM zone is set, and replaced by the event's own
                                        // lat/long when the event has one; both need the geodesy
                                        // manager.
                                        if (ea.RelativeTo is WorldReferenceFrameUID)
                                        {
                                            IGeodesyManager iGeodesy = this.m_tracker.GeodesyManagerInterface;
                                            if (iGeodesy != null)
                                            {
                                                // The tracker's current UTM zone is set on
                                                // gridPositionObs before the conversion.
                                                gridPositionObs.UTMZone = this.m_tracker.ObservationManagerInterface.UTMZone;
                                                try
                                                {
                                                    if (gridPositionObs.UTMZone != null && gridPositionObs.UTMZone != "")
                                                    {
                                                        latLong = iGeodesy.ConvertFromTrackerGeodesy(gridPositionObs);
                                                    }
                                                }
                                                catch (Exception ex2)
                                                {
                                                    WindowsEvent.Log(ex2, "", 41091);
                                                }

                                                if (ea.LatLong != null)
                                                {
                                                    latLong = ea.LatLong;
                                                }
                                            }
                                        }

                                        double dTilt, dCourse, dLFJDiffPitch, dLFJDiffRoll;
                                        bool bIsLFJBeacon, bMRAMSValid;
                                        // The returned flag says whether monitoring is enabled;
                                        // the out flags say whether this platform is the LFJ
                                        // beacon and whether its values were computed.
                                        bool bIsMRAMSData = GetMRAMSValues(iRfPos, out dTilt, out dCourse, out dLFJDiffPitch, out dLFJDiffRoll, out bIsLFJBeacon, out bMRAMSValid);

                                        //Add details of platforms using heading info to the reports
                                        List<ReferenceFrameUID> useHeading = new List<ReferenceFrameUID>();
                                        // Collects vehicles and beacons whose combined cloak is
                                        // off and which are tracking acoustically; every report
                                        // receives this list as the platforms using heading.
                                        List<ReferenceFrameUID> vrfs = m_IReferenceFrameManager.GetReferenceFramesByType(typeof(VehicleReferenceFrameUID));
                                        vrfs.AddRange(m_IReferenceFrameManager.GetReferenceFramesByType(typeof(BeaconDeviceUID)));
                                        foreach (ReferenceFrameUID vrFran in vrfs)
                                        {
                                            IReferenceFrame rf = m_IReferenceFrameManager.GetReferenceFrame(vrFran);
                                            if (!rf.GetCombinedCloak() && rf.GetState() == State.Tracking)
                                                useHeading.Add(vrFran);
                                        }

                                        IReferenceFrame iRf = m_IReferenceFrameManager.GetReferenceFrame(gridPositionObs.ParentUID);
                                        // The allowed age is the tracked item's update rate in
                                        // seconds, or TimeSpan.MaxValue when its frame is unknown.
                                        // Example: an update rate of 2 gives 2 s.
                                        TimeSpan allowedAge = TimeSpan.MaxValue;
                                        if (iRf != null)
                                            allowedAge = TimeSpan.FromSeconds(iRf.GetUpdateRateSeconds());
                                        // Convergence is read from the observation manager each
                                        // time a report position is built.
                                        double convergence = tom.Convergence;
                                        bool isGpsInUse = IsGpsInUse(gridPositionObs.ParentUID);

                                        ReportPosition rp = new ReportPosition(v.Key, ea.Position.ParentUID, ea.RelativeTo, p.Orientation, gridPositionObs, pr, hdg, whichSVFrameOfRef, isMobile, latLong, bIsLFJBeacon, dTilt, dCourse, dLFJDiffPitch, dLFJDiffRoll,
                                                                               parentPlatformRfName, useHeading, bMRAMSValid, bIsMRAMSData, bNoHeadingAlarm, allowedAge, convergence, dPitch, dRoll, dHeading, isGpsInUse);
                                        // The report device is fetched from the device provider,
                                        // and a device that is not a report is skipped.
                                        IReport iReport = this.m_IDeviceProvider.GetDevice(v.Key) as IReport;
                                        if (iReport != null)
                                        {
                                            iReport.NewUpdateHandler(rp);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex, "", 41040);
                }
            }
        }

        /// <summary>
        /// Sets NaN for anything unavailable. Beacons use their last sensor readings only while
        /// those are fresh, within 1.5 riser profiling repeat periods; vehicles query their in-use
        /// devices; other frame types leave all three values NaN.
        /// </summary>
        private void GetPitchRollHeading(IReferenceFrame rf, InstrumentTime time, out double dPitch, out double dRoll, out double dHeading, ITimeConverter itc)
        {
            IReferenceFrameManager iMgr = m_tracker.ReferenceFrameManagerInterface;
            dPitch = double.NaN;
            dRoll = double.NaN;
            dHeading = double.NaN;

            if (rf.GetUID() is BeaconDeviceUID)
            {
                IDeviceReferenceFrame deviceRf = rf as IDeviceReferenceFrame;
                if (deviceRf != null)
                {
                    CommonTime lastRFPrUpdateTime = deviceRf.GetBeaconLastSensorReadingPitchRollUpdateTime();
                    CommonTime lastRFHgUpdateTime = deviceRf.GetBeaconLastSensorReadingHeadingUpdateTime();
                    double repeatPeriodSec = iMgr.GetRiserProfilingAutomaticRepeatPeriodSeconds();
                    CommonTime nowTime = TimeProvider.GetApproximateCommonTime();
                    // Example: a repeat period of 10 s accepts readings newer than 15 s.
                    // Pitch/roll and heading are aged separately, so one can be NaN while the
                    // other is set.
                    if (lastRFPrUpdateTime > nowTime - TimeSpan.FromSeconds(repeatPeriodSec * 1.5))
                    {
                        dPitch = deviceRf.GetBeaconLastSensorReadingPitch();
                        dRoll = deviceRf.GetBeaconLastSensorReadingRoll();
                    }
                    if (lastRFHgUpdateTime > nowTime - TimeSpan.FromSeconds(repeatPeriodSec * 1.5))
                    {
                        dHeading = deviceRf.GetBeaconLastSensorReadingHeading();
                    }
                }
            }
            else if (rf.GetUID() is VehicleReferenceFrameUID)
            {
                IHeadingObs hdg;
                IPitchRollObs pr;
                this.GetPitchRollHeadingForVehicle(rf, time, out hdg, out pr, itc);
                if (hdg != null && hdg.HeadingValid)
                    dHeading = hdg.Heading;
                if (pr != null && pr.PitchRollValid)
                {
                    dPitch = pr.Pitch;
                    dRoll = pr.Roll;
                }
            }
        }

        /// <summary>
        /// Computes riser-joint tilt values only when the given frame is the LFJ beacon, monitoring
        /// is enabled, a BOP beacon exists, and both beacons' pitch/roll readings are within their
        /// own timeouts. Otherwise the numbers stay NaN and the data-valid flag stays false. The
        /// return value is just the monitoring switch.
        /// </summary>
        private bool GetMRAMSValues(IReferenceFrame rf, out double dLFJ_BOPTilt, out double dLFJ_BOPCourseToSteer, out double dLFJ_BOPDiffPitch, out double dLFJ_BOPDiffRoll, out bool bIsLFJBeacon, out bool bLFJDataValid)
        {
            IReferenceFrameManager iMgr = m_tracker.ReferenceFrameManagerInterface;
            IDeviceReferenceFrame bopRf = iMgr.GetBOPBeacon();
            IDeviceReferenceFrame lfjRf = iMgr.GetLFJBeacon();
            // Ages start at MaxValue and timeouts at 0, so a missing beacon fails the freshness
            // test below.
            double durBOPAge = double.MaxValue;
            double durLFJAge = double.MaxValue;
            // One current time serves both ages, so they are measured against the same instant.
            CommonTime nowTime = TimeProvider.GetApproximateCommonTime();
            double durBOPTimeOut = 0;
            double durLFJTimeOut = 0;

            if (bopRf != null)
            {
                CommonTime lastBOPRFPrUpdateTime = bopRf.GetBeaconLastSensorReadingPitchRollUpdateTime();
                durBOPTimeOut = bopRf.GetMRAMSTimeOutThresholdSeconds();
                TimeSpan durBOPAgeTS = nowTime - lastBOPRFPrUpdateTime;
                durBOPAge = durBOPAgeTS.TotalSeconds;
            }
            if (lfjRf != null)
            {
                CommonTime lastLFJRFPrUpdateTime = lfjRf.GetBeaconLastSensorReadingPitchRollUpdateTime();
                durLFJTimeOut = lfjRf.GetMRAMSTimeOutThresholdSeconds();
                durLFJAge = (nowTime - lastLFJRFPrUpdateTime).TotalSeconds;
            }

            dLFJ_BOPTilt = double.NaN;
            dLFJ_BOPCourseToSteer = double.NaN;
            dLFJ_BOPDiffPitch = double.NaN;
            dLFJ_BOPDiffRoll = double.NaN;
            // Monitoring switch from the frame manager, which is also the method's return value.
            Boolean bMRAMSValid = iMgr.GetBOPToLFJMonitoringEnabled();
            bIsLFJBeacon = false;
            bLFJDataValid = false;

            if (lfjRf != null && (BaseUID)lfjRf.GetUID() == (BaseUID)rf.GetUID())
            {
                bIsLFJBeacon = true;
            }

            //Only calc. these parameters for the LFJ

            if (bMRAMSValid && bIsLFJBeacon && bopRf != null && durBOPAge <= durBOPTimeOut && durLFJAge <= durLFJTimeOut)
            {
                // Heading of the physical BOP, used below to split the tilt into pitch and roll.
                double dCurrentBOPHeading = iMgr.GetPhysicalBOPHeading();
                dLFJ_BOPTilt = iMgr.GetBOPToLFJDifferentialTilt();
                // The course to steer is (azimuth + 180) % 360. Example: 270 gives 90 and 30 gives
                // 210; a NaN azimuth gives NaN.
                double dLFJ_BOPAbsoluteAzimuth = iMgr.GetAbsoluteBOPToLFJAzimuth();
                //This has to be the course to steer the BOP (or rather the remote end of the RCD) to get to the LFJ
                //i.e. the opposite direction
                dLFJ_BOPCourseToSteer = (dLFJ_BOPAbsoluteAzimuth + 180) % 360;

                // The tilt is split relative to the BOP heading: with angle = azimuth minus BOP
                // heading, pitch is -tilt times cos(angle) and roll is tilt times sin(angle).
                // Example: tilt 2, azimuth 90 and heading 0 give pitch 0 and roll 2, while azimuth
                // 0 gives pitch -2 and roll 0. The data counts as valid only when tilt and azimuth
                // are both numbers.
                if (!double.IsNaN(dLFJ_BOPTilt) && !double.IsNaN(dLFJ_BOPAbsoluteAzimuth))
                {
                    dLFJ_BOPDiffPitch = -(dLFJ_BOPTilt) * Math.Cos((dLFJ_BOPAbsoluteAzimuth - dCurrentBOPHeading) * Math.PI / 180.0);
                    dLFJ_BOPDiffRoll = (dLFJ_BOPTilt) * Math.Sin((dLFJ_BOPAbsoluteAzimuth - dCurrentBOPHeading) * Math.PI / 180.0);
                    bLFJDataValid = true;
                }
            }

            return (bMRAMSValid);
        }

        /// <summary>
        /// Only the first surface vessel listed is used; with none, the UID and both outputs are
        /// null.
        /// </summary>
        private ReferenceFrameUID GetSurfaceVesselPitchRollHeading(InstrumentTime timestamp, out IHeadingObs heading, out IPitchRollObs pitchroll, ITimeConverter itc)
        {
            IReferenceFrameManager iMgr = m_tracker.ReferenceFrameManagerInterface;
            List<ReferenceFrameUID> vessels = iMgr.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));

            pitchroll = null;
            heading = null;
            ReferenceFrameUID whichSVFrameOfRef = null;

            // Look for a SV in the database
            if (vessels.Count > 0)
            {
                whichSVFrameOfRef = vessels[0];
                IReferenceFrame svRf = iMgr.GetReferenceFrame(whichSVFrameOfRef);
                GetPitchRollHeadingForVehicle(svRf, timestamp, out heading, out pitchroll, itc);
            }

            return whichSVFrameOfRef;
        }

        /// <summary>
        /// Reads the vehicle's in-use heading and pitch/roll devices, if they are uncloaked. It
        /// sends the device provider a template observation stamped with the requested time and
        /// transforms the first reply. Heading is then converted to true north, while pitch/roll is
        /// not converted; outputs stay null when no reply comes back.
        /// </summary>
        private void GetPitchRollHeadingForVehicle(IReferenceFrame vehicle, InstrumentTime timestamp, out IHeadingObs heading, out IPitchRollObs pitchRoll, ITimeConverter itc)
        {
            pitchRoll = null;
            heading = null;

            IReferenceFrameManager iMgr = m_tracker.ReferenceFrameManagerInterface;
            IObservationManager iTom = m_tracker.ObservationManagerInterface;

            List<DeviceUID> hdgDeviceUids = iMgr.GetUncloakedDeviceUIDs(vehicle.GetUID(), typeof(IHeadingObs));
            List<DeviceUID> prDeviceUids = iMgr.GetUncloakedDeviceUIDs(vehicle.GetUID(), typeof(IPitchRollObs));

            List<IDataItem> observations = new List<IDataItem>();
            foreach (DeviceUID hdg in hdgDeviceUids)
            {
                if ((BaseUID)hdg == (BaseUID)vehicle.GetHeadingDeviceUIDInUse())
                {
                    // Only the device in use is requested, and the loop stops once it is found.
                    HeadingObs hObs = new HeadingObs();
                    hObs.SourceUID = hdg;
                    hObs.TimeStamp = timestamp;
                    IDataItem h = hObs;
                    observations.Add(h);
                    break;
                }
            }
            // The request is sent even when it is empty; only a non-empty reply sets the heading.
            List<IDataItem> resp = m_IDeviceProvider.GetObservation(observations, itc);
            if (resp.Count > 0)
            {
                heading = m_tracker.ObservationManagerInterface.TransformPitchRollHeading(resp[0]) as IHeadingObs;
                heading = iTom.ConvertHeading(heading, HeadingType.True);
            }

            observations.Clear();
            foreach (DeviceUID pr in prDeviceUids)
            {
                if ((BaseUID)pr == (BaseUID)vehicle.GetPitchRollDeviceUIDInUse())
                {
                    IPitchRollObs pitchRollObs = new PitchRollObs();
                    // Combined attitude is requested.
                    pitchRollObs.AttitudeType = AttitudeType.Combined;
                    pitchRollObs.SourceUID = pr;
                    pitchRollObs.TimeStamp = timestamp;
                    IDataItem h = pitchRollObs;
                    observations.Add(h);
                    break;
                }
            }

            List<IDataItem> resp2 = m_IDeviceProvider.GetObservation(observations, itc);

            if (resp2.Count > 0)
            {
                pitchRoll = m_tracker.ObservationManagerInterface.TransformPitchRollHeading(resp2[0]) as IPitchRollObs;
            }
        }

        /// <summary>
        /// Applies the same adjustment to the Kalman filter and then the least-squares filter
        /// inside one try, so a Kalman failure also skips the least-squares call.
        /// </summary>
        public void ApplyHeadingAdjustment(double dAdjustment)
        {
            try
            {
                m_IPrimaryFilter.ApplyHeadingAdjustment(dAdjustment);
                m_ISecondaryFilter.ApplyHeadingAdjustment(dAdjustment);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Takes an object so it fits a thread or callback signature; an argument that is not a
        /// ReportPosition leads to a null reference, which is logged.
        /// </summary>
        private void UpdateReportAsync(object reportInfo)
        {
            try
            {
                ReportPosition rp = reportInfo as ReportPosition;
                IReport iReport = this.m_IDeviceProvider.GetDevice(rp.DeviceUID) as IReport;
                if (iReport != null)
                {
                    iReport.NewUpdateHandler(rp);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
        #endregion Report Handling

        #region ReferenceFrame update handling

        /// <summary>
        /// Frame events are forwarded to the Kalman filter first and then to the least-squares
        /// filter, inside one try.
        /// </summary>
        public void ReferenceFrameAddedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                m_IPrimaryFilter.ReferenceFrameAddedEventHandler(sender, eaList);
                m_ISecondaryFilter.ReferenceFrameAddedEventHandler(sender, eaList);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameBulkAddedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                m_IPrimaryFilter.ReferenceFrameBulkAddedEventHandler(sender, eaList);
                m_ISecondaryFilter.ReferenceFrameBulkAddedEventHandler(sender, eaList);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// There is no try here, so a failing filter's exception reaches the caller and the
        /// least-squares call is skipped if the Kalman call throws.
        /// </summary>
        public void ReferenceFrameObservablesChangedHandler()
        {
            m_IPrimaryFilter.ReferenceFrameObservablesChangedHandler();
            m_ISecondaryFilter.ReferenceFrameObservablesChangedHandler();
        }

        /// <summary>
        /// The link filters are tidied after both filters have processed the deletion.
        /// </summary>
        public void ReferenceFrameDeletedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                m_IPrimaryFilter.ReferenceFrameDeletedEventHandler(sender, eaList);
                m_ISecondaryFilter.ReferenceFrameDeletedEventHandler(sender, eaList);
                this.TidyObservationFilters();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Here the tidying runs before the filters see the event.
        /// </summary>
        public void ReferenceFrameDeletedAllEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                this.TidyObservationFilters();
                m_IPrimaryFilter.ReferenceFrameDeletedAllEventHandler(sender, eaList);
                m_ISecondaryFilter.ReferenceFrameDeletedAllEventHandler(sender, eaList);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        public void ReferenceFrameParentChangedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            try
            {
                m_IPrimaryFilter.ReferenceFrameParentChangedEventHandler(sender, eaList);
                m_ISecondaryFilter.ReferenceFrameParentChangedEventHandler(sender, eaList);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Only Position or Antenna changes trigger a tidy, which runs once after all events have
        /// been checked; the filters then receive the full event list. Their calls are outside any
        /// try, so exceptions reach the caller.
        /// </summary>
        public void ReferenceFramePropertyChangedEventHandler(object sender, IList<System.EventArgs> eaList)
        {
            // flush these observations out of these filters if the GPS is moving or hit by an antenna change
            bool tidy = false;
            foreach (EventArgs ea in eaList)
            {
                try
                {
                    ReferenceFrameChangedEventArgs rca = ea as ReferenceFrameChangedEventArgs;
                    if (rca != null)
                    {
                        // The mask test is true if either flag is set in ModifiedField.
                        if ((rca.ModifiedField & (ReferenceFramePropertyField.DistanceFromParent | ReferenceFramePropertyField.Orientation)) != 0)
                            tidy = true;
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }
            if (tidy)
                this.TidyObservationFilters();
            m_IPrimaryFilter.ReferenceFramePropertyChangedEventHandler(sender, eaList);
            m_ISecondaryFilter.ReferenceFramePropertyChangedEventHandler(sender, eaList);
        }
        #endregion ReferenceFrame Update Handling

        #region IArchive Members

        /// <summary>
        /// The manager serves as its own archive.
        /// </summary>
        public IArchive GetArchive()
        {
            return this;
        }

        public string ArchiveName
        {
            get { return ComponentNames.FilterManagerName; }
        }

        // Current Job Methods
        public string SaveToXML()
        {
            // Builds one root element named after the archive, with version, mode and
            // no-reply-limit attributes and a Kalman child filled by the primary filter, and
            // returns it as an XML string.
            XmlDocument xmldoc = new XmlDocument();

            XmlElement xmlelFilterManager = xmldoc.CreateElement(ArchiveName);
            xmldoc.AppendChild(xmlelFilterManager);

            // Version is written as an empty value.
            XMLHelper.SaveAttribute(ref xmldoc, ref xmlelFilterManager, "Version", "");

            // range gate mode (Auto, Troll, or Cog)
            XMLHelper.SaveAttribute(ref xmldoc, ref xmlelFilterManager, "RangeGateMode", this.m_RangeFilterMode.ToString());

            // MaxNumberOfNoReplies
            XMLHelper.SaveAttribute(ref xmldoc, ref xmlelFilterManager, "MaxNumberOfNoReplies", this.m_nMaxNumberOfNoReplies);

            // Kalman filter configuration
            XmlElement xmlelKalman = xmldoc.CreateElement("Kalman");
            // The Kalman filter must exist here; there is no null check.
            m_IPrimaryFilter.SaveToXML(ref xmldoc, ref xmlelKalman);
            xmlelFilterManager.AppendChild(xmlelKalman);

            return xmldoc.InnerXml;
        }

        /// <summary>
        /// Reads only MaxNumberOfNoReplies, defaulting to 3 when the attribute is absent. A root
        /// element with another name is ignored, and malformed XML throws from LoadXml to the
        /// caller.
        /// </summary>
        public void LoadFromXML(string XmlStr)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.LoadXml(XmlStr);

            if (xmldoc.DocumentElement != null && xmldoc.DocumentElement.Name == ArchiveName)
            {
                XmlElement xmlelFilterManager = xmldoc.DocumentElement;

                // MaxNumberOfNoReplies
                m_nMaxNumberOfNoReplies = XMLHelper.LoadAttribute(xmlelFilterManager, "MaxNumberOfNoReplies", 3);
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Not relevant for this archive.")]
        public void UpdateFromXML(string XmlStr)
        {
            // Do nothing - not required
        }

        public void Close()
        {
        }

        /// <summary>
        /// Close does nothing, so this amounts to loading the installation data.
        /// </summary>
        public void New(string sXMLInstallationData)
        {
            Close();

            LoadFromXML(sXMLInstallationData);
        }

        /// <summary>
        /// Without data, the current settings are kept, since Close does nothing.
        /// </summary>
        public void New()
        {
            Close();
        }

        public string GetTemplateData()
        {
            return string.Empty;
        }

        public bool ContainsTemplateData()
        {
            return false;
        }

        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "0", Justification = "Not required for this archive.")]
        public void SetAsTemplate(bool bTemplate)
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "0", Justification = "Not required for this archive.")]
        public void JobStartLoading(string sJobName)
        {
            //do nothing

        }

        /// <summary>
        /// After a job loads, every report device has its sensor subscriptions rebuilt from its
        /// current properties; the device provider must already be assigned.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "0", Justification = "Not required for this archive.")]
        public void JobFinishLoading(string sJobName)
        {
            foreach (var device in this.m_IDeviceProvider.GetDeviceListByType<IReport>())
            {
                IDevice idevice = device as IDevice;
                if (idevice != null && device != null)
                {
                    ReportProperties rp = idevice.GetPropertiesCopy() as ReportProperties;                    
                    this.SensorReportUpdate(rp, device);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "0", Justification = "Not required for this archive.")]
        public void NewJobStartLoading(string sJobName)
        {
            //do nothing
        }

        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "0", Justification = "Not required for this archive.")]
        public void NewJobFinishLoading(string sJobName)
        {
        }

        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "0", Justification = "Not required for this archive.")]
        public void JobSaveAsStart(string sJobName)
        {
            //do nothing
        }

        [SuppressMessage("Microsoft.Design", "CA1801:ReviewUnusedParameters", MessageId = "0", Justification = "Not required for this archive.")]
        public void JobSaveAsFinish(string sJobName)
        {
            //do nothing
        }

        public void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
        }

        public void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
        }
        #endregion

        #region timer updates
        /// <summary>
        /// Pushes the first surface vessel's attitude to every registered report. The flag makes a
        /// tick that overlaps a running one return at once, and the finally block clears it even
        /// after the early returns.
        /// </summary>
        private void m_WatchdogUpdateTimer_Elapsed(object sender, ElapsedEventArgs eea)
        {
            if (m_bWatchdogUpdateActive)
                return;

            m_bWatchdogUpdateActive = true;

            try
            {
                IReferenceFrameManager iMgr = m_tracker.ReferenceFrameManagerInterface;
                // Nothing is sent when the frame manager is unavailable or no surface vessel
                // exists.
                if (iMgr == null)
                    return;

                List<ReferenceFrameUID> vessels = iMgr.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID));
                if (vessels.Count == 0)
                    return;

                // Look for a SV in the database
                ReferenceFrameUID whichSVFrameOfRef = vessels[0];                
                // The first surface vessel is the one used, as in the report thread.
                IReferenceFrame svRf = iMgr.GetReferenceFrame(whichSVFrameOfRef);

                List<DeviceUID> hdgDeviceUids = iMgr.GetUncloakedDeviceUIDs(whichSVFrameOfRef, typeof(IHeadingObs));
                List<DeviceUID> prDeviceUids = iMgr.GetUncloakedDeviceUIDs(whichSVFrameOfRef, typeof(IPitchRollObs));

                IHeadingObs heading = null;
                List<IDataItem> headingObservations = new List<IDataItem>();
                // Only the vessel's in-use heading device is matched, stamped with the current PC
                // time.
                foreach (DeviceUID hdg in hdgDeviceUids)
                {
                    if ((BaseUID)hdg == (BaseUID)svRf.GetHeadingDeviceUIDInUse())
                    {
                        HeadingObs hObs = new HeadingObs();
                        hObs.SourceUID = hdg;
                        hObs.TimeStamp = PCInstrumentTime.Now;
                        IDataItem h = hObs;
                        headingObservations.Add(h);
                        break;
                    }
                }

                ITimeConverter itc = m_TimeProvider.GetTimeConverterSnapshot();
                List<IDataItem> headingResult = m_IDeviceProvider.GetObservation(headingObservations, itc);
                if (headingResult.Count > 0)
                {
                    heading = m_tracker.ObservationManagerInterface.TransformPitchRollHeading(headingResult[0]) as IHeadingObs;
                }

                List<IDataItem> observations = new List<IDataItem>();
                IPitchRollObs pitchRollObs = null;
                {
                    foreach (DeviceUID pr in prDeviceUids)
                    {
                        // The pitch/roll request uses combined attitude and the current PC time,
                        // like the heading request.
                        if ((BaseUID)pr == (BaseUID)svRf.GetPitchRollDeviceUIDInUse())
                        {
                            IPitchRollObs prObs = new PitchRollObs();
                            prObs.AttitudeType = AttitudeType.Combined;
                            prObs.SourceUID = pr;
                            prObs.TimeStamp = PCInstrumentTime.Now;
                            IDataItem h = prObs;
                            observations.Add(h);
                            break;
                        }
                    }

                    List<IDataItem> result = m_IDeviceProvider.GetObservation(observations, itc);
                    if (result.Count > 0)
                    {
                        pitchRollObs = m_tracker.ObservationManagerInterface.TransformPitchRollHeading(result[0]) as IPitchRollObs;
                    }
                }

                // NaN stands for any value with no reading.
                double pch = pitchRollObs == null ? double.NaN : pitchRollObs.Pitch;
                double rll = pitchRollObs == null ? double.NaN : pitchRollObs.Roll;
                double hdg1 = heading == null ? double.NaN : heading.Heading;

                Dictionary<DeviceUID, List<ReportTrackableItemProperties>> reports;
                using (m_ReportsLock.EnterRead())
                {
                    // A copy of the registered reports is taken under the read lock. Only the
                    // device keys are used, so each report gets one watchdog update however many
                    // entries it has.
                    reports = new Dictionary<DeviceUID, List<ReportTrackableItemProperties>>(m_Reports);
                }

                foreach (var report in reports.Keys)
                {
                    IDevice iDevice;
                    // Devices that no longer exist, or are not reports, are skipped.
                    iDevice = m_IDeviceProvider.GetDevice(report);
                    if (iDevice != null)
                    {
                        IReport iReport = iDevice as IReport;
                        if (iReport != null)
                            iReport.ReportWatchdogUpdate(pch, rll, hdg1);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under the same event ID as the report thread.
                WindowsEvent.Log(ex, "", 41040);
            }
            finally
            {
                m_bWatchdogUpdateActive = false;
            }
        }
        #endregion
    }
}
