/*
 * Feeds graph views with logged observations of a positioning system for one time span, and passes
 * reference-frame, job and positioning-tree queries and change events through to the managers it
 * wraps. SubscribeTo_Observation stores each view's delegate under an ObservationSubscriptionKey
 * and, on the first subscription to a key, queues a matching retrieval on an ObsStateExport and
 * starts it. The exporter calls back ProcessObsStateData, which picks a typed handler from each
 * entry's runtime type name and key. The handlers look up the subscribers and invoke their
 * delegates with one time and value. Per-kind last-sent times keep each series strictly increasing
 * and are reset when a retrieval completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Diagnostics;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Ixmebex.DataExport;
using Ixmebex.UIControls;
using Ixmebex.Observations;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.SystemManager;
using Ixmebex.NReferenceFrame;
using Ixmebex.Filters;
using Ixmebex.FilterMgr;
using Ixmebex.NLogger;

using Ixmebex.NLogger.Repository;

using Ixmebex.Time;
using Ixmebex.Helpers;
namespace Ixmebex.DAT
{
	/// <summary>
	/// Deriving from MarshalByRefObject makes remoting callers hold a reference to this one
	/// instance rather than a copy. The subscriber table, the forwarding events and the last-sent
	/// times therefore all live here and are shared by every caller.
	/// </summary>
	[Serializable]
	public class AnalysisGraphToolSubscriptionProxy : MarshalByRefObject, IUISubscriptionProxy
	{
        /// <summary>
        /// Static, so every proxy in the process shares it. Each typed handler overwrites it after
        /// its loop with the converted time of the observation it just processed, whether or not
        /// any value was forwarded.
        /// </summary>
        private static CommonTime m_LastAdded = CommonTime.MinValue;
        /// <summary>
        /// Also static and shared. Each typed handler overwrites it after its loop with the
        /// FilterUID of the observation it processed.
        /// </summary>
        private static BaseUID m_LastFilterUID = new DataObjectUID(0);


        /// <summary>
        /// Taken by VehicleObservationsHandler and DeviceObservationsHandler around their per-event
        /// work.
        /// </summary>
        object m_Lock = new object();
        
        /// <summary>
        /// Either passed in or built by the constructor when null is given. Nothing else assigns
        /// it, so it is never null after construction, and GetReferenceFramesByType relies on that.
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;
		/// <summary>
		/// May be null. Most members test it first, but GetPositioningTree and
		/// PositioningTreeChangesHandler call it directly and so need one to be present.
		/// </summary>
		IFilterManager m_FilterManager;
		IJobFileManager m_JobFileManager;
		ILogger m_Logger;

        /// <summary>
        /// Filled from the filter manager at construction and left null when there is none.
        /// PositionHandler forwards a filtered position only when the observation's FilterUID
        /// equals this ID or m_LSQFilterID.
        /// </summary>
        private DataObjectUID m_KalmanFilterID;
        private DataObjectUID m_LSQFilterID;

        /// <summary>
        /// Maps each source, frame, type and subtype key to its subscription entries.
        /// SubscribeTo_Observation adds to it. Every typed handler reads it with the indexer, which
        /// throws KeyNotFoundException for a key never subscribed. ProcessObsStateData logs that
        /// exception for the entry, and the remaining entries still run.
        /// </summary>
        private Dictionary<ObservationSubscriptionKey, List<ObservationSubscriptionSourceAndItsDelegate>> m_ObservationsSubscribedTo;	

		/// <summary>
		/// Holds one export UID for each subscription that queued a retrieval, taken from
		/// ExportData. CancelDataRetrieval walks the whole list, and entries are never removed.
		/// </summary>
		List<DataObjectUID> m_ActiveObservationSubscriptions = new List<DataObjectUID>();

		/// <summary>
		/// The exporter that started each export, at the same index as its UID in
		/// m_ActiveObservationSubscriptions.
		/// </summary>
		List<ObsStateExport> m_ActiveObservationExporters = new List<ObsStateExport>();

        /// <summary>
        /// Converts the raw timestamps of logged observations into CommonTime in every typed
        /// handler.
        /// </summary>
        ITimeProvider m_TimeProvider;

        /// <summary>
        /// Copied as EstimateFilterUID into filtered X, Y and Z requests only. It is read when a
        /// request is built, so set it through FilterID before subscribing.
        /// </summary>
        int m_FilterID = 2;
        /// <summary>
        /// Copied into OrderOfDecimation of the requests built in SubscribeTo_Observation, at the
        /// moment each request is made.
        /// </summary>
        int m_OrderOfDecimation = 1;

        /// <summary>
        /// These are the last-sent times, one per kind of value. A handler forwards a value only
        /// when its time is strictly later than the matching field, and then stores that time.
        /// Example: with m_LastHdgTime at t=5 s, headings stamped 5 s or 4 s are dropped and one at
        /// 6 s is sent. The fields are kept per kind, not per source or subscriber.
        /// ProcessObsStateData returns all of them to MinValue when a retrieval reports completion.
        /// </summary>
        private CommonTime m_LastHdgTime = CommonTime.MinValue;
        private CommonTime m_LastPitchTime = CommonTime.MinValue;
        private CommonTime m_LastRollTime = CommonTime.MinValue;
        private CommonTime m_LastHorizPosSDTime = CommonTime.MinValue;
        private CommonTime m_LastLatTime = CommonTime.MinValue;
        private CommonTime m_LastLongTime = CommonTime.MinValue;
        private CommonTime m_LastAltTime = CommonTime.MinValue;
        private CommonTime m_LastHDOPTime = CommonTime.MinValue;
        private CommonTime m_LastDepthTime = CommonTime.MinValue;
        private CommonTime m_LastTempTime = CommonTime.MinValue;
        private CommonTime m_LastGridPosXTime = CommonTime.MinValue;
        private CommonTime m_LastGridPosYTime = CommonTime.MinValue;
        private CommonTime m_LastGridPosZTime = CommonTime.MinValue;
        private CommonTime m_LastGridHorizPosSDTime = CommonTime.MinValue;
        private CommonTime m_LastGridVertPosSDTime = CommonTime.MinValue;

        /// <summary>
        /// The exporter that runs retrievals and delivers batches to ProcessObsStateData. It is
        /// built here and replaced by a fresh, rewired instance on every SubscribeTo_Observation
        /// call, so later requests always go through the instance created last. CancelDataRetrieval
        /// reaches each export through the exporter that started it.
        /// </summary>
        ObsStateExport m_OSE;

        /// <summary>
        /// Bounds of the retrieval span, converted to CommonTime for From and To in each request.
        /// Only the second constructor and the TimeFrom/TimeTo setters assign them; otherwise they
        /// stay default(DateTime).
        /// </summary>
        private DateTime m_EarliestTime;
        private DateTime m_LatestTime;

        /// <summary>
        /// Builds a proxy without a time span. The span stays default(DateTime) until TimeFrom and
        /// TimeTo are set, which must happen before SubscribeTo_Observation because requests copy
        /// the span when they are built.
        /// </summary>
        public AnalysisGraphToolSubscriptionProxy(IFilterManager iFM, IJobFileManager iJFM, IReferenceFrameManager rfm, ILogger iLgr, ITimeProvider itp)
		{
            m_TimeProvider = itp;

            // Created before any subscription can arrive, so SubscribeTo_Observation and the
            // handlers can use it without a null check.
            m_ObservationsSubscribedTo = new Dictionary<ObservationSubscriptionKey, List<ObservationSubscriptionSourceAndItsDelegate>>();

			m_FilterManager = iFM;
			m_JobFileManager = iJFM;
			m_Logger = iLgr;

            // Without a filter manager both filter IDs stay null.
            if (m_FilterManager != null)
            {
                m_KalmanFilterID = m_FilterManager.GetKalmanID();
                m_LSQFilterID = m_FilterManager.GetLeastSquaresID();

            }

            // Wires the exporter's results to ProcessObsStateData. SubscribeTo_Observation repeats
            // exactly this wiring whenever it replaces the exporter.
            m_OSE = new Ixmebex.DataExport.ObsStateExport(m_Logger);
            if (m_OSE != null)
            {
                m_OSE.SetDataHandler(ProcessObsStateData);
                m_OSE.Logger = m_Logger;
            }

            // A null manager is replaced by a local one. Its lock is created at level 0 with a
            // name that differs from the one used by the second constructor, and it gets the same
            // time provider.
            if (rfm != null)
                m_ReferenceFrameManager = rfm;
            else
                m_ReferenceFrameManager = new ReferenceFrameManager(new Ixmebex.Helpers.LevelledReaderWriterLockSlim(0, "RFMLockForDAT"), itp);
        }

        /// <summary>
        /// Performs the same setup as the first constructor and also stores the span that every
        /// later retrieval request uses for From and To.
        /// </summary>
        public AnalysisGraphToolSubscriptionProxy(IFilterManager iFM, IJobFileManager iJFM, IReferenceFrameManager rfm, ILogger iLgr, ITimeProvider itp, DateTime earliesttime, DateTime latesttime)
        {
            m_TimeProvider = itp;

            m_ObservationsSubscribedTo = new Dictionary<ObservationSubscriptionKey, List<ObservationSubscriptionSourceAndItsDelegate>>();

            m_FilterManager = iFM;
            m_JobFileManager = iJFM;
            m_Logger = iLgr;

            m_EarliestTime = earliesttime;
            m_LatestTime = latesttime;

            if (m_FilterManager != null)
            {
                m_KalmanFilterID = m_FilterManager.GetKalmanID();
                m_LSQFilterID = m_FilterManager.GetLeastSquaresID();

            }

            m_OSE = new Ixmebex.DataExport.ObsStateExport(m_Logger);
            if (m_OSE != null)
            {
                m_OSE.SetDataHandler(ProcessObsStateData);
                m_OSE.Logger = m_Logger;
            }

            if (rfm != null)
                m_ReferenceFrameManager = rfm;
            else
                m_ReferenceFrameManager = new ReferenceFrameManager(new Ixmebex.Helpers.LevelledReaderWriterLockSlim(0, "RFMLockForDAT2"), itp);
        }


        #region IUISubscriptionProxy Members
        /// <summary>
        /// Returning null gives this remoted object an infinite lease, so remoting never
        /// disconnects it while clients still hold a proxy to it.
        /// </summary>
        public override object InitializeLifetimeService()
		{
			return null;
		}

        /// <summary>
        /// Cancels every export started so far through the exporter that started it. The list is
        /// not cleared, so a second call passes the same UIDs again.
        /// </summary>
        public void CancelDataRetrieval()
        {
            if (m_ActiveObservationSubscriptions != null)
            {
                for (int i = 0; i < m_ActiveObservationSubscriptions.Count; i++)
                    m_ActiveObservationExporters[i].CancelExport(m_ActiveObservationSubscriptions[i]);
            }
            
         
        }

        /// <summary>
        /// Replaces the reference-frame manager's contents from an XML string through its archive.
        /// Nothing happens when the manager returns no archive.
        /// </summary>
        public void LoadCurrentRFM(string sXML)
        {
            if (m_ReferenceFrameManager != null)
            {
                IArchive ar = m_ReferenceFrameManager.GetArchive();
                if (ar != null)
                {
                    ar.LoadFromXML(sXML);
                }
            }
        }

        /// <summary>
        /// Returns null when there is no job file manager.
        /// </summary>
        public DataObjectUID GetJobUID()
		{
            if (m_JobFileManager != null)
            {
                return (m_JobFileManager.GetJobUID());
            }

            return null;
		}

        /// <summary>
        /// Returns string.Empty for a null UID or when the manager finds no frame for it.
        /// </summary>
        public string GetReferenceFrameName(ReferenceFrameUID uid)
        {
            string sRet = string.Empty;

            if (uid == null)
                return sRet;

            if (m_ReferenceFrameManager != null)
            {
                IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                if (frame != null)
                    sRet = frame.GetName();
            }

            return sRet;
        }

        /// <summary>
        /// Resolves the frame, then its parent UID, then the parent frame. Any missing link yields
        /// string.Empty, so a root frame whose parent UID is null gives an empty name.
        /// </summary>
        public string GetReferenceFrameParentName(ReferenceFrameUID uid)
        {
            string sRet = string.Empty;

            if (uid == null)
                return sRet;

            if (m_ReferenceFrameManager != null)
            {
                IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                if (frame != null)
                {
                    ReferenceFrameUID parentUID = frame.GetParentUID();
                    if (parentUID != null)
                    {
                        IReferenceFrame parentFrame = m_ReferenceFrameManager.GetReferenceFrame(parentUID);

                        if (parentFrame != null)
                            sRet = parentFrame.GetName();
                    }
                }
            }

            return sRet;
        }

        /// <summary>
        /// Returns null for a null UID, for an unknown frame, or when the frame itself reports no
        /// parent.
        /// </summary>
        public ReferenceFrameUID GetReferenceFrameParentUID(ReferenceFrameUID uid)
        {
            ReferenceFrameUID refret = null;

            if (uid == null)
                return refret;


            if (m_ReferenceFrameManager != null)
            {
                IReferenceFrame frame = m_ReferenceFrameManager.GetReferenceFrame(uid);
                if (frame != null)
                    refret = frame.GetParentUID();

            }

            return refret;
        }

        /// <summary>
        /// Calls the manager directly, which works because the constructors never leave it null.
        /// </summary>
        public List<ReferenceFrameUID> GetReferenceFramesByType(Type rfType)
        {
            return m_ReferenceFrameManager.GetReferenceFramesByType(rfType);
        }

        /// <summary>
        /// Flattens the filter manager's positioning tree into a list of one-element lists and
        /// drops device and array UIDs. Example: sets {V1, H1, B1} and {V2}, where H1 is a
        /// HeadingDeviceUID, give [[V1], [B1], [V2]]. The order follows how each HashSet
        /// enumerates, which is not sorted.
        /// </summary>
        public List<List<ReferenceFrameUID>> GetPositioningTree()
        {
            List<List<ReferenceFrameUID>> refret = new List<List<ReferenceFrameUID>>();

            List<HashSet<ReferenceFrameUID>> refl = new List<HashSet<ReferenceFrameUID>>();
            foreach (HashSet<ReferenceFrameUID> vehReffFrames in m_FilterManager.GetPositioningTree().PositioningTree)
            {
                foreach (ReferenceFrameUID refb in vehReffFrames)
                {
                    // A fresh list is made for every UID, and only kept UIDs add theirs to the
                    // result, so each entry holds exactly one frame.
                    List<ReferenceFrameUID> reg = new List<ReferenceFrameUID>();
                    // A UID is kept only when it is none of these ten types. Any other
                    // ReferenceFrameUID subtype passes, so a new device UID type appears in the
                    // result unless it is added here and in PositioningTreeChangesHandler.
                    if ((!(refb is HeadingDeviceUID)) && (!(refb is PositionDeviceUID)) && (!(refb is NavControllerDeviceUID)) &&
                        (!(refb is PANDeviceUID)) && (!(refb is PitchRollDeviceUID)) && (!(refb is TransceiverDeviceUID)) &&
                        (!(refb is TODDeviceUID)) && (!(refb is ERA_DeviceUID)) && (!(refb is INSDeviceUID)) && (!(refb is ArrayReferenceFrameUID)))
                    {
                        reg.Add(refb);
                        refret.Add(reg);
                    }
                }
            }

            return refret;
        }

        /// <summary>
        /// Returns null only when there is no reference-frame manager, which the constructors rule
        /// out.
        /// </summary>
        public BaseUIDTree GetJobUIDTree()
        {
            BaseUIDTree uidTreRet = null;

            if (m_ReferenceFrameManager != null)
            {
                uidTreRet = m_ReferenceFrameManager.GetJobUIDTreeWithObservables();
            }

            return uidTreRet;
        }


        public bool IsJobLoaded()
        {
            if (m_JobFileManager != null)
            {
                switch (m_JobFileManager.JobState)
                {
                }
            }

            return true;
        }

        /// <summary>
        /// Delegates the check to the manager. sError is passed by reference so the manager can set
        /// a reason. Without a manager the result is false and this code leaves sError unchanged.
        /// </summary>
        public bool CanAddDeviceToVehicle(ReferenceFrameUID parentRefFrame, Type deviceType, ref string sError)
        {
            bool refret = false;

            if (m_ReferenceFrameManager != null)
                refret = m_ReferenceFrameManager.CanAddDeviceToVehicle(parentRefFrame, deviceType, ref sError);

            return refret;
        }

        /// <summary>
        /// Returns null when there is no manager; otherwise it returns whatever UID the manager's
        /// Create gives back.
        /// </summary>
        public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType)
        {
            ReferenceFrameUID refret = null;

            if (m_ReferenceFrameManager != null)
                refret = m_ReferenceFrameManager.Create(parentUID, refFrameType);

            return refret;
        }

        /// <summary>
        /// As above, passing the new device's creation details to the manager.
        /// </summary>
        public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType, global::DeviceManager.Interface.CreateNewDeviceInformation cndi)
        {
            ReferenceFrameUID refret = null;

            if (m_ReferenceFrameManager != null)
                refret = m_ReferenceFrameManager.Create(parentUID, refFrameType, cndi);

            return refret;
        }

        public void DeleteReferenceFrame(ReferenceFrameUID uid)
        {
            if (m_ReferenceFrameManager != null)
                m_ReferenceFrameManager.DeleteRecursive(uid);
        }

        /// <summary>
        /// Wraps the single UID in a one-item list because the manager's method takes a list.
        /// </summary>
        public void DisableAndDeleteBeacon(ReferenceFrameUID uid)
        {
            if (m_ReferenceFrameManager != null)
                m_ReferenceFrameManager.DisableAndDeleteBeacons(new List<ReferenceFrameUID>() { uid });
        }

        public void LogUserTransaction(string cmd, string target)
        {
        }

        /// <summary>
        /// Adds the caller's delegate to the forwarding event, then registers
        /// JobStateChangedHandler with the job file manager. That handler raises the event for each
        /// change. Nothing is added at all when there is no job file manager.
        /// </summary>
        public void SubscribeTo_JobStateChanged(JobStateChangedDelegate del)
        {
            if (m_JobFileManager != null)
            {
                JobStateChangedForwardingEvent += del;
                m_JobFileManager.SubscribeTo_JobStateChanged(JobStateChangedHandler);
            }
        }

        /// <summary>
        /// Removes the caller's delegate and also unregisters the handler from the job file
        /// manager, even if other delegates remain on the forwarding event.
        /// </summary>
        public void UnSubscribeTo_JobStateChanged(JobStateChangedDelegate del)
        {
            if (m_JobFileManager != null)
            {
                JobStateChangedForwardingEvent -= del;
                m_JobFileManager.UnSubscribeTo_JobStateChanged(JobStateChangedHandler);
            }
        }

        /// <summary>
        /// Uses the same forwarding pattern for job UID tree changes. The 0 is handed to the
        /// manager's subscribe call as it stands.
        /// </summary>
        public void SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del)
        {
            if (m_ReferenceFrameManager != null)
            {
                JobUIDTreeChangedForwardingEvent += del;
                m_ReferenceFrameManager.SubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedHandler, 0);
            }
        }

        public void UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedDelegate del)
        {
            if (m_ReferenceFrameManager != null)
            {
                JobUIDTreeChangedForwardingEvent -= del;
                m_ReferenceFrameManager.UnSubscribeTo_JobUIDTreeChanged(JobUIDTreeChangedHandler);
            }
        }

        /// <summary>
        /// Uses the same forwarding pattern for positioning tree updates.
        /// PositioningTreeChangesHandler rebuilds the flattened tree before raising the forwarding
        /// event.
        /// </summary>
        public void SubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
        {
            if (m_FilterManager != null)
            {
                PositioningTreeChangedForwardingEvent += del;
                m_FilterManager.SubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            }
        }

        /// <summary>
        /// Removes the delegate and unregisters the handler in the same order as the other
        /// UnSubscribeTo_ methods.
        /// </summary>
        public void UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
        {
            if (m_FilterManager != null)
            {
                PositioningTreeChangedForwardingEvent -= del;
                m_FilterManager.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
            }
        }

        /// <summary>
        /// Registers del for one source, frame, type and subtype. A first subscription to a key
        /// queues the matching logged-data request on a fresh exporter and starts it. Later
        /// subscriptions to the same key only attach del, so no second retrieval runs for it.
        /// Combinations that no branch below covers still get a table entry but no request.
        /// </summary>
        public void SubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oss, double dMaxDataRateHertz)
		{
            // A new exporter is made on every call, including calls that only attach a delegate to
            // an existing key. Each first-time subscription therefore exports through its own
            // instance.
            m_OSE = new Ixmebex.DataExport.ObsStateExport(m_Logger);
            if (m_OSE != null)
            {
                m_OSE.SetDataHandler(ProcessObsStateData);
                m_OSE.Logger = m_Logger;
            }

            // Turns the rate limit into a period for the filter manager subscriptions. 4 Hz gives
            // 250 ms, and 3 Hz gives 333 ms after the cast truncates 333.3. 0 Hz stays 0, which
            // also avoids dividing by zero.
            long lMaxDataRateMs = 0;
            if (dMaxDataRateHertz != 0)
                lMaxDataRateMs = (long)(1000 / dMaxDataRateHertz);

            // -------------------
            // Is this destined for an event that already exists?
            ObservationSubscriptionKey key = new ObservationSubscriptionKey(oss.ObservationSourceUID, oss.WithRespectToUID, oss.ObservationType, oss.ObservationSubType);
            // For an existing key, del joins the entry whose source equals oss under ==. If there
            // is no such entry, or it has no source or delegate, a new entry for oss is appended
            // to the same list.
            if (m_ObservationsSubscribedTo.ContainsKey(key))
            {
                List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
                if (listOfSubscriptionSources != null && listOfSubscriptionSources.Count > 0)
                {
                    ObservationSubscriptionSourceAndItsDelegate ossdel =
                        listOfSubscriptionSources.Find(o => o.ObservationSubscriptionSource == oss);

                    if (ossdel != null && ossdel.IsValid())
                    {
                        // Combining delegates lets one entry invoke every graph view subscribed to
                        // the same source in a single call.
                        ossdel.ObservationDataEvent += del;
                    }
                    else
                    {

                        ObservationSubscriptionSourceAndItsDelegate ossModel = new ObservationSubscriptionSourceAndItsDelegate();
                        ossModel.ObservationSubscriptionSource = oss;
                        ossModel.ObservationDataEvent += del;
                        m_ObservationsSubscribedTo[key].Add(ossModel);
                    }
                }
                else
                {
                    // A key that maps to a null or empty list is only logged here. del is not
                    // attached in that case.
                    WindowsEvent.Log("SubscribeTo_Observation (1): m_ObservationsSubscribedTo.ContainsKey(key) == true, but listOfSubscriptionSources is empty");
                }
            }
            else
            {
                // Vehicle frames and beacon devices take this branch, whose requests carry
                // oss.WithRespectToUID. It is tested before the DeviceUID branch, so a beacon is
                // handled here even if its UID type is also a DeviceUID.
                if ((oss.ObservationSourceUID is VehicleReferenceFrameUID) || (oss.ObservationSourceUID is BeaconDeviceUID))
                {
                    if (oss.ObservationType == EObservationType.EObservationType_PositionEstimated || oss.ObservationType == EObservationType.EObservationType_PositionFiltered)
                    {
                        // Set only when a subtype matched and a request was queued, so ExportData
                        // runs only when something is waiting to be exported.
                        bool isvalid = false;

                        if (m_FilterManager != null)
                        {
                            // The live position subscription is made before any subtype is tested,
                            // and whatever the subtype. Without a filter manager, no position
                            // request is queued at all in this branch.
                            m_FilterManager.SubscribeTo_ReferenceFramePositionChanged(VehicleObservationsHandler, lMaxDataRateMs, oss.ObservationSourceUID, oss.WithRespectToUID, true, "AnalysisGraphToolSubscriptonProxy.VehicleObservationsHandler(0)");

                            if (oss.ObservationType == EObservationType.EObservationType_PositionEstimated)
                            {
                                if (oss.ObservationSubType == EObservationSubType.EObservationSubType_PositionX)
                                {
                                    // Raw positions come from the raw data owner table. Only the
                                    // requested axis is read, together with its validity flag and
                                    // the source and parent columns that PositionHandler uses to
                                    // build its key.
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                    rnl.DataTypeRetrieval = eDataTypeRetrieval.Raw;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);
                                    rnl.OrderOfDecimation = m_OrderOfDecimation;

                                    // The validity column travels with the value so that
                                    // PositionHandler can test XValid before forwarding it.
                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "X", "XValid" };
                                    rnl.Fields = lFields;

                                    // ProcessObsStateData tests this same name as an entry key, so
                                    // the two strings must change together. The cast to
                                    // PhysicalObjectUID throws InvalidCastException for a source
                                    // UID of another kind.
                                    Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("RawGridPositionX", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;


                                    // Only queues the request. Nothing is read until ExportData is
                                    // called after the subtype tests.
                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                                else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_PositionY)
                                {
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                    rnl.DataTypeRetrieval = eDataTypeRetrieval.Raw;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);
                                    rnl.OrderOfDecimation = m_OrderOfDecimation;

                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "Y", "YValid" };
                                    rnl.Fields = lFields;

                                    Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("RawGridPositionY", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;

                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                                else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_PositionZ)
                                {
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                    rnl.DataTypeRetrieval = eDataTypeRetrieval.Raw;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);
                                    rnl.OrderOfDecimation = m_OrderOfDecimation;

                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "Z", "ZValid" };
                                    rnl.Fields = lFields;

                                    Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("RawGridPositionZ", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;

                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                            }
                            else if (oss.ObservationType == EObservationType.EObservationType_PositionFiltered)
                            {
                                if (oss.ObservationSubType == EObservationSubType.EObservationSubType_PositionX)
                                {
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new Ixmebex.NLogger.Repository.ReadDataLimits();
                                    // Filtered positions are read from the derived data owner
                                    // table and carry m_FilterID as EstimateFilterUID, plus a
                                    // FilterUID column. PositionHandler compares that column with
                                    // the Kalman and least-squares IDs.
                                    rnl.DataTypeRetrieval = Ixmebex.NLogger.Repository.eDataTypeRetrieval.Estimates;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);
                                    rnl.OrderOfDecimation = m_OrderOfDecimation;
                                    rnl.EstimateFilterUID = m_FilterID;

                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "FilterUID", "X", "XValid" };
                                    rnl.Fields = lFields;

                                    // Keyed "FilteredGridPositionX", which ProcessObsStateData
                                    // maps back to PositionFiltered with subtype PositionX.
                                    Ixmebex.DataExport.RetrieveDataParams rdp = new Ixmebex.DataExport.RetrieveDataParams("FilteredGridPositionX", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;

                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                                else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_PositionY)
                                {
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new Ixmebex.NLogger.Repository.ReadDataLimits();
                                    rnl.DataTypeRetrieval = Ixmebex.NLogger.Repository.eDataTypeRetrieval.Estimates;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);

                                    rnl.OrderOfDecimation = m_OrderOfDecimation;
                                    rnl.EstimateFilterUID = m_FilterID;

                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "FilterUID", "Y", "YValid" };
                                    rnl.Fields = lFields;

                                    Ixmebex.DataExport.RetrieveDataParams rdp = new Ixmebex.DataExport.RetrieveDataParams("FilteredGridPositionY", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;

                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                                else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_PositionZ)
                                {
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new Ixmebex.NLogger.Repository.ReadDataLimits();
                                    rnl.DataTypeRetrieval = Ixmebex.NLogger.Repository.eDataTypeRetrieval.Estimates;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);
                                    rnl.OrderOfDecimation = m_OrderOfDecimation;
                                    rnl.EstimateFilterUID = m_FilterID;

                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "FilterUID", "Z", "ZValid" };
                                    rnl.Fields = lFields;

                                    Ixmebex.DataExport.RetrieveDataParams rdp = new Ixmebex.DataExport.RetrieveDataParams("FilteredGridPositionZ", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;

                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                                else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_HorizontalPosSD)
                                {
                                    // The two standard deviation requests read the same table but,
                                    // unlike X, Y and Z, set no EstimateFilterUID.
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new Ixmebex.NLogger.Repository.ReadDataLimits();
                                    rnl.DataTypeRetrieval = Ixmebex.NLogger.Repository.eDataTypeRetrieval.Estimates;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);
                                    rnl.OrderOfDecimation = m_OrderOfDecimation;

                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "FilterUID","HoriPosSD" };
                                    rnl.Fields = lFields;

                                    Ixmebex.DataExport.RetrieveDataParams rdp = new Ixmebex.DataExport.RetrieveDataParams("FilteredHorizontalPositionSD", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;

                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                                else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_VerticalPosSD)
                                {
                                    Ixmebex.NLogger.Repository.ReadDataLimits rnl = new Ixmebex.NLogger.Repository.ReadDataLimits();
                                    rnl.DataTypeRetrieval = Ixmebex.NLogger.Repository.eDataTypeRetrieval.Estimates;
                                    rnl.From = new CommonTime(m_EarliestTime);
                                    rnl.To = new CommonTime(m_LatestTime);
                                    rnl.OrderOfDecimation = m_OrderOfDecimation;

                                    List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "ParentUID", "ParentUIDType", "FilterUID", "VertPosSD" };
                                    rnl.Fields = lFields;

                                    Ixmebex.DataExport.RetrieveDataParams rdp = new Ixmebex.DataExport.RetrieveDataParams("FilteredVerticalPositionSD", Ixmebex.NLogger.Repository.DataItemType.GridPositionObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                    rdp.UseAsReferenceBuffer = true;

                                    m_OSE.AddDataToRetrieve(rdp);
                                    isvalid = true;
                                }
                            }
                        }

                        // Starts the export and keeps its UID so that CancelDataRetrieval can
                        // reach it.
                        if (isvalid)
                        {
                            m_ActiveObservationSubscriptions.Add(m_OSE.ExportData(null));
                            m_ActiveObservationExporters.Add(m_OSE);
                        }
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_Heading || oss.ObservationType == EObservationType.EObservationType_Attitude || 
                        oss.ObservationType == EObservationType.EObservationType_Heading_Pitch_Roll || oss.ObservationType == EObservationType.EObservationType_Depth ||
                        oss.ObservationType == EObservationType.EObservationType_Temperature || oss.ObservationType == EObservationType.EObservationType_WaterCurrent)
                    {
                        bool isvalid = false;

                        if (oss.ObservationType == EObservationType.EObservationType_Heading)
                        {
                            // Only the estimated heading subtype queues a request; any other
                            // heading subtype leaves isvalid false and exports nothing.
                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);

                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Heading", "HeadingValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Heading", Ixmebex.NLogger.Repository.DataItemType.HeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                        }
                        else if (oss.ObservationType == EObservationType.EObservationType_Attitude)
                        {
                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedPitch)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                // Vehicle attitude requests list no SourceUIDType column, unlike
                                // the device attitude requests further down.
                                List<string> lFields = new List<string> { "SourceUID", "Pitch", "PitchValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Pitch", Ixmebex.NLogger.Repository.DataItemType.PitchRollObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                            else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedRoll)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "Roll", "RollValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Roll", Ixmebex.NLogger.Repository.DataItemType.PitchRollObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                        }
                        else if (oss.ObservationType == EObservationType.EObservationType_Heading_Pitch_Roll)
                        {
                            // For the combined type, pitch and roll are chained with else-if but
                            // heading uses a separate if. A subscription has only one subtype, so
                            // at most one request is queued either way.
                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedPitch)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "Pitch", "PitchValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Pitch", Ixmebex.NLogger.Repository.DataItemType.PitchRollObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                            else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedRoll)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "Roll", "RollValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Roll", Ixmebex.NLogger.Repository.DataItemType.PitchRollObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }

                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);

                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Heading", "HeadingValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Heading", Ixmebex.NLogger.Repository.DataItemType.HeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                        }
                        else if (oss.ObservationType == EObservationType.EObservationType_Depth)
                        {
                            // Depth and temperature each have exactly one subtype that queues a
                            // request.
                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_Depth)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Depth", "DepthValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Depth", Ixmebex.NLogger.Repository.DataItemType.DepthObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                        }
                        else if (oss.ObservationType == EObservationType.EObservationType_Temperature)
                        {
                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_Temperature)
                            {


                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Temperature", "TemperatureValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Temperature", Ixmebex.NLogger.Repository.DataItemType.TemperatureObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                        }
                        else if (oss.ObservationType == EObservationType.EObservationType_WaterCurrent)
                        {
                            // Water current heading and speed are separate subtypes, and each has
                            // its own request name.
                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_WaterCurrentHeading)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Temperature", "TemperatureValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("WaterCurrentHeading", Ixmebex.NLogger.Repository.DataItemType.WaterCurrentObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }

                            if (oss.ObservationSubType == EObservationSubType.EObservationSubType_WaterCurrentSpeed)
                            {
                                Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                                rnl.From = new CommonTime(m_EarliestTime);
                                rnl.To = new CommonTime(m_LatestTime);
                                rnl.OrderOfDecimation = m_OrderOfDecimation;

                                List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Temperature", "TemperatureValid" };
                                rnl.Fields = lFields;

                                Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("WaterCurrentSpeed", Ixmebex.NLogger.Repository.DataItemType.WaterCurrentObs, (PhysicalObjectUID)oss.ObservationSourceUID, oss.WithRespectToUID, null, rnl);
                                rdp.UseAsReferenceBuffer = true;


                                m_OSE.AddDataToRetrieve(rdp);
                                isvalid = true;
                            }
                        }


                        // The export starts only when a request was queued. The attitude
                        // subscription below is made whenever a filter manager exists, even when
                        // nothing was queued.
                        if (isvalid)
                        {
                            m_ActiveObservationSubscriptions.Add(m_OSE.ExportData(null));
                            m_ActiveObservationExporters.Add(m_OSE);
                        }

                        if (m_FilterManager != null)
                            m_FilterManager.SubscribeTo_ReferenceFrameAttitudeChanged(VehicleObservationsHandler, lMaxDataRateMs, oss.ObservationSourceUID, "LiveGraphToolSubscriptionProxy.VehicleObservationsHandler(2)");
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_CorrectedHeading || oss.ObservationType == EObservationType.EObservationType_HeaveRate) // heave rate, support for observation state will have to come at a later stage.
                    {
                        if (m_FilterManager != null)
                            m_FilterManager.SubscribeTo_ReferenceFrameAttitudeChanged(VehicleObservationsHandler, lMaxDataRateMs, oss.ObservationSourceUID, "LiveGraphToolSubscriptionProxy.VehicleObservationsHandler(2)");
                    }
                }
                else if (oss.ObservationSourceUID is DeviceUID)
                {
                    bool isvalid = false;

                    if (oss.ObservationType == EObservationType.EObservationType_Heading)
                    {
                        if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Heading", "HeadingValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Heading", Ixmebex.NLogger.Repository.DataItemType.HeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_Attitude)
                    {
                        if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedPitch)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Pitch", "PitchValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Pitch", Ixmebex.NLogger.Repository.DataItemType.PitchRollObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedRoll)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Roll", "RollValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Roll", Ixmebex.NLogger.Repository.DataItemType.PitchRollObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_Heading_Pitch_Roll)
                    {
                        if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedPitch)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Pitch", "PitchValid" };
                            rnl.Fields = lFields;

                            // Combined device pitch, roll and heading use the
                            // PitchRollHeadingDevice item type, whereas the plain device Attitude
                            // branch above uses Attitude.
                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Pitch", Ixmebex.NLogger.Repository.DataItemType.PitchRollHeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedRoll)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Roll", "RollValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Roll", Ixmebex.NLogger.Repository.DataItemType.PitchRollHeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Heading", "HeadingValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Heading", Ixmebex.NLogger.Repository.DataItemType.PitchRollHeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_Position)
                    {
                        // Latitude and longitude use the PositionDevice item type; altitude and
                        // horizontal SD use NMEADevice. The field names are listed exactly as the
                        // repository expects them.
                        if (oss.ObservationSubType == EObservationSubType.EObservationSubType_Latitude)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Latitude", "LatitudeValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Latitude", Ixmebex.NLogger.Repository.DataItemType.LatLongObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_Longitude)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Longitude", "LongitudeValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Longitude", Ixmebex.NLogger.Repository.DataItemType.LatLongObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_Altitude)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "l.SourceUID", "l.SourceUIDType", "l.Altitude", "l.AltitudeValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("Altitude", Ixmebex.NLogger.Repository.DataItemType.GPSLatLongObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_HorizontalPosSD)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "l.SourceUID", "l.SourceUIDType", "l.HorizontalPosSD" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("HorizontalPosSD", Ixmebex.NLogger.Repository.DataItemType.GPSLatLongObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_GPS)
                    {
                        // HDOP is the only GPS subtype that queues a request.
                        if (oss.ObservationSubType == EObservationSubType.EObservationSubType_HDOP)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "l.SourceUID", "l.SourceUIDType", "g.HDOP" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("HDOP", Ixmebex.NLogger.Repository.DataItemType.GPSLatLongObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_CorrectedHeading)
                    {
                        // Corrected heading and attitude requests are named CorrectedHeading,
                        // CorrectedPitch and CorrectedRoll and read device data without a frame.
                        if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Heading", "HeadingValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("CorrectedHeading", Ixmebex.NLogger.Repository.DataItemType.HeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                    }
                    else if (oss.ObservationType == EObservationType.EObservationType_CorrectedAttitude)
                    {
                        if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedPitch)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Pitch", "PitchValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("CorrectedPitch", Ixmebex.NLogger.Repository.DataItemType.PitchRollHeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedRoll)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Roll", "RollValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("CorrectedRoll", Ixmebex.NLogger.Repository.DataItemType.PitchRollHeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                        else if (oss.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading)
                        {
                            Ixmebex.NLogger.Repository.ReadDataLimits rnl = new ReadDataLimits();
                            rnl.From = new CommonTime(m_EarliestTime);
                            rnl.To = new CommonTime(m_LatestTime);
                            rnl.OrderOfDecimation = m_OrderOfDecimation;

                            List<string> lFields = new List<string> { "SourceUID", "SourceUIDType", "Heading", "HeadingValid" };
                            rnl.Fields = lFields;

                            Ixmebex.DataExport.RetrieveDataParams rdp = new RetrieveDataParams("CorrectedHeading", Ixmebex.NLogger.Repository.DataItemType.PitchRollHeadingObs, (PhysicalObjectUID)oss.ObservationSourceUID, null, null, rnl);
                            rdp.UseAsReferenceBuffer = true;


                            m_OSE.AddDataToRetrieve(rdp);
                            isvalid = true;
                        }
                    }

                    // Device subscriptions start their export here, under the same rule as the
                    // other branches: only when a request was queued.
                    if (isvalid)
                    {
                        m_ActiveObservationSubscriptions.Add(m_OSE.ExportData(null));
                        m_ActiveObservationExporters.Add(m_OSE);
                    }
                }

                // Every first subscription to a key ends here, whether or not a request was
                // queued. The key is then present for later subscriptions and for the handlers'
                // indexer lookups.
                ObservationSubscriptionSourceAndItsDelegate ossModel = new ObservationSubscriptionSourceAndItsDelegate();
				ossModel.ObservationSubscriptionSource = oss;
				ossModel.ObservationDataEvent += del;
				List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = new List<ObservationSubscriptionSourceAndItsDelegate>();
				listOfSubscriptionSources.Add(ossModel);
				m_ObservationsSubscribedTo.Add(key, listOfSubscriptionSources);

			}
		}

        /// <summary>
        /// Reverses SubscribeTo_Observation: removes del from the entry for oss, drops the entry
        /// once no delegate is left, and when the key has no entry left releases the filter
        /// manager hook its first subscription made and removes the key. A retrieval already
        /// started runs on; its data then finds no key and is dropped.
        /// </summary>
        public void UnSubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oss)
        {
            ObservationSubscriptionKey key = new ObservationSubscriptionKey(oss.ObservationSourceUID, oss.WithRespectToUID, oss.ObservationType, oss.ObservationSubType);
            if (!m_ObservationsSubscribedTo.ContainsKey(key))
            {
                WindowsEvent.Log("UnSubscribeTo_Observation: m_ObservationsSubscribedTo.ContainsKey(key) == false");
                return;
            }

            List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
            ObservationSubscriptionSourceAndItsDelegate ossdel = listOfSubscriptionSources.Find(o => o.ObservationSubscriptionSource == oss);
            if (ossdel == null || !ossdel.IsValid())
            {
                WindowsEvent.Log("UnSubscribeTo_Observation: m_ObservationsSubscribedTo.ContainsKey(key) == true, but the subscription was not found");
                return;
            }

            ossdel.ObservationDataEvent -= del;
            if (ossdel.ObservationDataEvent != null)
                return;

            listOfSubscriptionSources.Remove(ossdel);
            if (listOfSubscriptionSources.Count > 0)
                return;

            if (m_FilterManager != null && ((oss.ObservationSourceUID is VehicleReferenceFrameUID) || (oss.ObservationSourceUID is BeaconDeviceUID)))
            {
                if (oss.ObservationType == EObservationType.EObservationType_PositionEstimated || oss.ObservationType == EObservationType.EObservationType_PositionFiltered)
                {
                    m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(VehicleObservationsHandler, oss.ObservationSourceUID, oss.WithRespectToUID, true);
                }
                else if (oss.ObservationType == EObservationType.EObservationType_Heading || oss.ObservationType == EObservationType.EObservationType_Attitude ||
                    oss.ObservationType == EObservationType.EObservationType_Heading_Pitch_Roll || oss.ObservationType == EObservationType.EObservationType_Depth ||
                    oss.ObservationType == EObservationType.EObservationType_Temperature || oss.ObservationType == EObservationType.EObservationType_WaterCurrent ||
                    oss.ObservationType == EObservationType.EObservationType_CorrectedHeading || oss.ObservationType == EObservationType.EObservationType_HeaveRate)
                {
                    m_FilterManager.UnSubscribeTo_ReferenceFrameAttitudeChanged(VehicleObservationsHandler, oss.ObservationSourceUID);
                }
            }

            m_ObservationsSubscribedTo.Remove(key);
        }

        public List<IDevice> GetDeviceList()
        {
            return null;
        }


        //
        // Event Handlers ---------------------
        //

        public void JobStateChangedHandler(object sender, IList<EventArgs> eaList)
        {
            // Raises the forwarding event once for each event in the batch, with a null sender. It
            // passes true only for JobState_Opened and false for every other state.
            foreach (EventArgs ea in eaList)
            {
                JobStateChangedEventArgs jnfc = ea as JobStateChangedEventArgs;

                if (JobStateChangedForwardingEvent != null)
                    JobStateChangedForwardingEvent(null, jnfc.State == JobState.Loaded);


            }
        }

        /// <summary>
        /// Passes each event's BaseUIDTree on unchanged, with a null sender, once for each event in
        /// the batch.
        /// </summary>
        public void JobUIDTreeChangedHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                JobUIDTreeChangedEventArgs jnfc = ea as JobUIDTreeChangedEventArgs;

                if (JobUIDTreeChangedForwardingEvent != null)
                    JobUIDTreeChangedForwardingEvent(null, jnfc.BaseUIDTree);

            }
        }

        /// <summary>
        /// Rebuilds the flattened tree from the filter manager's current tree, the same way
        /// GetPositioningTree does, and ignores the event's own contents. The forwarding event is
        /// raised once for each event in the batch.
        /// </summary>
        public void PositioningTreeChangesHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                List<List<ReferenceFrameUID>> refret = new List<List<ReferenceFrameUID>>();

                List<HashSet<ReferenceFrameUID>> refl = new List<HashSet<ReferenceFrameUID>>();
                foreach (HashSet<ReferenceFrameUID> vehReffFrames in m_FilterManager.GetPositioningTree().PositioningTree)
                {
                    foreach (ReferenceFrameUID refb in vehReffFrames)
                    {
                        List<ReferenceFrameUID> reg = new List<ReferenceFrameUID>();
                        if ((!(refb is HeadingDeviceUID)) && (!(refb is PositionDeviceUID)) && (!(refb is NavControllerDeviceUID)) &&
                            (!(refb is PANDeviceUID)) && (!(refb is PitchRollDeviceUID)) && (!(refb is TransceiverDeviceUID)) &&
                            (!(refb is TODDeviceUID)) && (!(refb is ERA_DeviceUID)) && (!(refb is INSDeviceUID)) && (!(refb is ArrayReferenceFrameUID)))
                        {
                            reg.Add(refb);
                            refret.Add(reg);
                        }
                    }
                }

                if (PositioningTreeChangedForwardingEvent != null)
                    PositioningTreeChangedForwardingEvent(null, refret);
            }
        }

        public void VehicleObservationsHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                ReferenceFramePositionChangedEventArgs rfpcea = ea as ReferenceFramePositionChangedEventArgs;

                // The method returns instead of continuing, so the first event that is not a
                // position change ends processing of the rest of the batch.
                if (rfpcea == null)
                    return; // if not position changed, then we don't care about it
                
                lock (m_Lock)
                {
                }
            }
        }

        public void DeviceObservationsHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                DeviceObservationEventArgs doea = ea as DeviceObservationEventArgs;

                if (doea != null)
                {
                    lock (m_Lock)
                    {
                        var deviceObservations = doea.DeviceObservations;
                    }
                }
            }
        }


        /// <summary>
        /// Forwards one component of a grid position to the subscribers under the exact source,
        /// frame, type and subtype key. Filtered positions pass only from the Kalman or
        /// least-squares filter, while estimated positions always pass. Each subtype then goes
        /// through its own last-sent time. Z is sent negated, so a Z of 12.5 reaches the graph as
        /// -12.5.
        /// </summary>
        void PositionHandler(IGridPositionObs gridPositionObs, ReferenceFrameUID observationSourceUID, ReferenceFrameUID withRespectToRfUID, EObservationType observationType, EObservationSubType observationSubType)
        {
            ObservationSubscriptionKey helperkey = new ObservationSubscriptionKey(observationSourceUID, withRespectToRfUID, observationType, observationSubType);
            Trace.WriteLine("***-DMR- PositionHandler");

            // Throws KeyNotFoundException when nothing subscribed to this key. The exception
            // propagates to ProcessObsStateData's catch.
            List<ObservationSubscriptionSourceAndItsDelegate> subscribersToThisObs = m_ObservationsSubscribedTo[helperkey];

            // The timestamp is converted once and used both for the ordering test and as the time
            // sent to the graph.
            CommonTime ct = m_TimeProvider.ConvertToCommonTime(gridPositionObs.TimeStamp);

            long lastadded = m_LastAdded.Ticks;
            long current = ct.Ticks;
            

            foreach (ObservationSubscriptionSourceAndItsDelegate subscriber in subscribersToThisObs)
            {
                if (subscriber.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource subscriptionSource = subscriber.ObservationSubscriptionSource;
                    if (subscriptionSource.ObservationSourceUID == observationSourceUID && subscriptionSource.WithRespectToUID == withRespectToRfUID)
                    {
                        // The FilterUID comparisons apply only to filtered subscriptions; an
                        // estimated subscription skips them.
                        if ((subscriptionSource.ObservationType == EObservationType.EObservationType_PositionFiltered && (gridPositionObs.FilterUID == m_KalmanFilterID)) ||
                            (subscriptionSource.ObservationType == EObservationType.EObservationType_PositionFiltered && gridPositionObs.FilterUID == m_LSQFilterID) ||
                            subscriptionSource.ObservationType == EObservationType.EObservationType_PositionEstimated)
                        {
                            // Only the branch that matches the subscriber's subtype can run. X, Y
                            // and Z also need their own valid flag and a time later than the last
                            // one sent for that axis.
                            if (gridPositionObs.XValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_PositionX && m_LastGridPosXTime < ct)
                            {
                                m_LastGridPosXTime = ct;
                                ObservationDataEventArgs args = new ObservationDataEventArgs(subscriptionSource, ct, gridPositionObs.X);
                                subscriber.ObservationDataEvent(this, args);
                            }
                            else if (gridPositionObs.YValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_PositionY && m_LastGridPosYTime < ct)
                            {
                                m_LastGridPosYTime = ct;
                                ObservationDataEventArgs args = new ObservationDataEventArgs(subscriptionSource, ct, gridPositionObs.Y);
                                subscriber.ObservationDataEvent(this, args);
                            }
                            else if (gridPositionObs.ZValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_PositionZ && m_LastGridPosZTime < ct)
                            {
                                m_LastGridPosZTime = ct;
                                ObservationDataEventArgs args = new ObservationDataEventArgs(subscriptionSource, ct, -gridPositionObs.Z);
                                subscriber.ObservationDataEvent(this, args);
                            }
                            else if (subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_HorizontalPosSD && m_LastGridHorizPosSDTime < ct)
                            {
                                m_LastGridHorizPosSDTime = ct;
                                ObservationDataEventArgs args = new ObservationDataEventArgs(subscriptionSource, ct, gridPositionObs.HorizontalPositionSD);
                                subscriber.ObservationDataEvent(this, args);
                            }
                            else if (subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_VerticalPosSD && m_LastGridVertPosSDTime < ct)
                            {
                                m_LastGridVertPosSDTime = ct;
                                ObservationDataEventArgs args = new ObservationDataEventArgs(subscriptionSource, ct, gridPositionObs.VerticalPositionSD);
                                subscriber.ObservationDataEvent(this, args);
                            }
                        }
                    }
                }
            }

            // Updated after the loop, whether or not anything was forwarded.
            m_LastAdded = ct;
            m_LastFilterUID = gridPositionObs.FilterUID;
        }

        /// <summary>
        /// Looks up subscribers under a key with a null frame and forwards pitch or roll. The type
        /// test maps the observation's runtime type to every EObservationType whose interface it
        /// implements, so an Attitude subscriber accepts any IPitchRollObs.
        /// </summary>
        void PitchRollHandler(IPitchRollObs pitchRollObs, ReferenceFrameUID observationSourceUID, EObservationType observationType, EObservationSubType observationSubType)
        {
            Trace.WriteLine("***-DMR- PitchRollHandler");

            CommonTime ct = m_TimeProvider.ConvertToCommonTime(pitchRollObs.TimeStamp);

            ObservationSubscriptionKey helperkey = new ObservationSubscriptionKey(observationSourceUID, null, observationType, observationSubType);
            List<ObservationSubscriptionSourceAndItsDelegate> subscribersToThisObs = m_ObservationsSubscribedTo[helperkey];
            foreach (ObservationSubscriptionSourceAndItsDelegate subscriber in subscribersToThisObs)
            {
                if (subscriber.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource subscriptionSource = subscriber.ObservationSubscriptionSource;
                    if (subscriptionSource.ObservationSourceUID == observationSourceUID)
                    {
                        // GetObservationTypeEnumsFromInterfaceType builds a new list on every
                        // call, once per subscriber.
                        if (GetObservationTypeEnumsFromInterfaceType(pitchRollObs.GetType()).Contains(subscriptionSource.ObservationType))
                        {
                            if (pitchRollObs.PitchValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedPitch && m_LastPitchTime < ct)
                            {
                                m_LastPitchTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, pitchRollObs.Pitch));
                            }
                            else if (pitchRollObs.RollValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedRoll && m_LastRollTime < ct)
                            {
                                m_LastRollTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, pitchRollObs.Roll));
                            }
                        }
                    }
                }
            }

            m_LastAdded = ct;
            m_LastFilterUID = pitchRollObs.FilterUID;
        }

        /// <summary>
        /// Follows the same lookup and type test as PitchRollHandler. The HorizontalPosSD branch
        /// sends HeadingSD and needs HeadingValid as well as a later time than
        /// m_LastHorizPosSDTime.
        /// </summary>
        void HeadingHandler(IHeadingObs headingObs, ReferenceFrameUID observationSourceUID, EObservationType observationType, EObservationSubType observationSubType)
        {
            Trace.WriteLine("***-DMR- HeadingHandler");

            CommonTime ct = m_TimeProvider.ConvertToCommonTime(headingObs.TimeStamp);

            ObservationSubscriptionKey helperkey = new ObservationSubscriptionKey(observationSourceUID, null, observationType, observationSubType);
            List<ObservationSubscriptionSourceAndItsDelegate> subscribersToThisObs = m_ObservationsSubscribedTo[helperkey];

            foreach (ObservationSubscriptionSourceAndItsDelegate subscriber in subscribersToThisObs)
            {
                if (subscriber.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource subscriptionSource = subscriber.ObservationSubscriptionSource;
                    if (subscriptionSource.ObservationSourceUID == observationSourceUID)
                    {
                        if (GetObservationTypeEnumsFromInterfaceType(headingObs.GetType()).Contains(subscriptionSource.ObservationType))
                        {
                            if (headingObs.HeadingValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading && m_LastHdgTime < ct)
                            {
                                m_LastHdgTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, headingObs.Heading));
                            }
                            else if (headingObs.HeadingValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_HorizontalPosSD && m_LastHorizPosSDTime < ct)
                            {
                                m_LastHorizPosSDTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, headingObs.HeadingSD));
                            }
                        }
                    }
                }
            }

            m_LastAdded = ct;
            m_LastFilterUID = headingObs.FilterUID;
        }

        /// <summary>
        /// Follows the same scheme for combined observations. Pitch, roll and heading share their
        /// last-sent times with PitchRollHandler and HeadingHandler. A sample sent by one of these
        /// handlers therefore blocks an equal or earlier sample of the same kind from the others
        /// until the times are reset.
        /// </summary>
        void PitchRollHeadingHandler(IPitchRollHeadingObs pitchRollHeadingObs, ReferenceFrameUID observationSourceUID, EObservationType observationType, EObservationSubType observationSubType)
        {
            Trace.WriteLine("***-DMR- PitchRollHeadingHandler");

            CommonTime ct = m_TimeProvider.ConvertToCommonTime(pitchRollHeadingObs.TimeStamp);

            ObservationSubscriptionKey helperkey = new ObservationSubscriptionKey(observationSourceUID, null, observationType, observationSubType);
            List<ObservationSubscriptionSourceAndItsDelegate> subscribersToThisObs = m_ObservationsSubscribedTo[helperkey];
            foreach (ObservationSubscriptionSourceAndItsDelegate subscriber in subscribersToThisObs)
            {
                if (subscriber.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource subscriptionSource = subscriber.ObservationSubscriptionSource;
                    if (subscriptionSource.ObservationSourceUID == observationSourceUID)
                    {
                        if (GetObservationTypeEnumsFromInterfaceType(pitchRollHeadingObs.GetType()).Contains(subscriptionSource.ObservationType))
                        {
                            if (pitchRollHeadingObs.PitchValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedPitch && m_LastPitchTime < ct)
                            {
                                m_LastPitchTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, pitchRollHeadingObs.Pitch));
                            }
                            else if (pitchRollHeadingObs.RollValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedRoll && m_LastRollTime < ct)
                            {
                                m_LastRollTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, pitchRollHeadingObs.Roll));
                            }
                            else if (pitchRollHeadingObs.HeadingValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_EstimatedHeading && m_LastHdgTime < ct)
                            {
                                m_LastHdgTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, pitchRollHeadingObs.Heading));
                            }
                        }
                    }
                }
            }
            m_LastAdded = ct;
            m_LastFilterUID = pitchRollHeadingObs.FilterUID;
        }

        /// <summary>
        /// Forwards latitude, longitude, altitude or horizontal SD through the usual valid flag and
        /// last-sent time tests. For GPS observations it can also send HDOP.
        /// </summary>
        void LatLongHandler(ILatLongObs latLongObs, ReferenceFrameUID observationSourceUID, EObservationType observationType, EObservationSubType observationSubType)
        {
            Trace.WriteLine("***-DMR- LatLongHandler");

            CommonTime ct = m_TimeProvider.ConvertToCommonTime(latLongObs.TimeStamp);

            ObservationSubscriptionKey helperkey = new ObservationSubscriptionKey(observationSourceUID, null, observationType, observationSubType);
            List<ObservationSubscriptionSourceAndItsDelegate> subscribersToThisObs = m_ObservationsSubscribedTo[helperkey];
            foreach (ObservationSubscriptionSourceAndItsDelegate subscriber in subscribersToThisObs)
            {
                if (subscriber.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource subscriptionSource = subscriber.ObservationSubscriptionSource;
                    if (subscriptionSource.ObservationSourceUID == observationSourceUID)
                    {
                        if (GetObservationTypeEnumsFromInterfaceType(latLongObs.GetType()).Contains(subscriptionSource.ObservationType))
                        {
                            if (latLongObs.LatitudeValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_Latitude && m_LastLatTime < ct)
                            {
                                m_LastLatTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, latLongObs.Latitude));
                            }
                            else if (latLongObs.LongitudeValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_Longitude && m_LastLongTime < ct)
                            {
                                m_LastLongTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, latLongObs.Longitude));
                            }
                            else if (latLongObs.AltitudeValid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_Altitude && m_LastAltTime < ct)
                            {
                                m_LastAltTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, latLongObs.Altitude));
                            }
                            else if (subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_HorizontalPosSD && m_LastHorizPosSDTime < ct)
                            {
                                m_LastHorizPosSDTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, latLongObs.HorizontalPositionSD));
                            }
                        }
                    }

                    // Runs for each subscriber separately from the branch above. The HDOP path is
                    // not gated by a last-sent time, only by source, type and subtype.
                    if (latLongObs is IGPSLatLongObs)
                    {
                        IGPSLatLongObs gps = latLongObs as IGPSLatLongObs;
                        if (subscriptionSource.ObservationSourceUID == observationSourceUID)
                        {
                            if (GetObservationTypeEnumsFromInterfaceType(gps.GetType()).Contains(subscriptionSource.ObservationType))
                            {
                                if (subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_HDOP)
                                {
                                    subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, gps.HDOP));
                                }
                            }
                        }
                    }
                }
            }

            m_LastAdded = ct;
            m_LastFilterUID = latLongObs.FilterUID;
        }

        /// <summary>
        /// Forwards depth exactly as logged, without the sign change that PositionHandler applies
        /// to grid Z. It is gated by the observation's Valid flag and m_LastDepthTime.
        /// </summary>
        void DepthHandler(IDepthObs depthObs, ReferenceFrameUID observationSourceUID, EObservationType observationType, EObservationSubType observationSubType)
        {
            Trace.WriteLine("***-DMR- DepthHandler");

            CommonTime ct = m_TimeProvider.ConvertToCommonTime(depthObs.TimeStamp);

            ObservationSubscriptionKey helperkey = new ObservationSubscriptionKey(observationSourceUID, null, observationType, observationSubType);
            List<ObservationSubscriptionSourceAndItsDelegate> subscribersToThisObs = m_ObservationsSubscribedTo[helperkey];
            foreach (ObservationSubscriptionSourceAndItsDelegate subscriber in subscribersToThisObs)
            {
                if (subscriber.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource subscriptionSource = subscriber.ObservationSubscriptionSource;
                    if (subscriptionSource.ObservationSourceUID == observationSourceUID)
                    {
                        if (GetObservationTypeEnumsFromInterfaceType(depthObs.GetType()).Contains(subscriptionSource.ObservationType))
                        {
                            if (depthObs.Valid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_Depth && m_LastDepthTime < ct)
                            {
                                m_LastDepthTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, depthObs.Depth));
                            }
                        }
                    }
                }
            }

            m_LastAdded = ct;
            m_LastFilterUID = depthObs.FilterUID;
        }

        /// <summary>
        /// Follows the same pattern as DepthHandler, using the temperature value, its Valid flag
        /// and m_LastTempTime.
        /// </summary>
        void TemperatureHandler(ITemperatureObs tempObs, ReferenceFrameUID observationSourceUID, EObservationType observationType, EObservationSubType observationSubType)
        {
            Trace.WriteLine("***-DMR- TemperatureHandler");

            CommonTime ct = m_TimeProvider.ConvertToCommonTime(tempObs.TimeStamp);

            ObservationSubscriptionKey helperkey = new ObservationSubscriptionKey(observationSourceUID, null, observationType, observationSubType);
            List<ObservationSubscriptionSourceAndItsDelegate> subscribersToThisObs = m_ObservationsSubscribedTo[helperkey];
            foreach (ObservationSubscriptionSourceAndItsDelegate subscriber in subscribersToThisObs)
            {
                if (subscriber.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource subscriptionSource = subscriber.ObservationSubscriptionSource;
                    if (subscriptionSource.ObservationSourceUID == observationSourceUID)
                    {
                        if (GetObservationTypeEnumsFromInterfaceType(tempObs.GetType()).Contains(subscriptionSource.ObservationType))
                        {
                            if (tempObs.Valid && subscriptionSource.ObservationSubType == EObservationSubType.EObservationSubType_Temperature && m_LastTempTime < ct)
                            {
                                m_LastTempTime = ct;
                                subscriber.ObservationDataEvent(this, new ObservationDataEventArgs(subscriptionSource, ct, tempObs.Temperature));
                            }
                        }
                    }
                }
            }

            m_LastAdded = ct;
            m_LastFilterUID = tempObs.FilterUID;
        }

        /// <summary>
        /// Receives batches from the exporter. The runtime type name of each entry's data item
        /// picks the interface to cast to, and the entry key picks the type and subtype for the
        /// handler. Example: an entry keyed "FilteredGridPositionY" that holds a GridPositionObs
        /// goes to PositionHandler as PositionFiltered with subtype PositionY. An exception in one
        /// event is logged, and the next event still runs.
        /// </summary>
        public void ProcessObsStateData(object sender, IList<EventArgs> eaList)
        {
            foreach (EventArgs ea in eaList)
            {
                Trace.WriteLine("***-DMR- ProcessObsStateData");
                try
                {
                    // A direct cast, so an event of another type throws InvalidCastException,
                    // which the catch logs.
                    ReceivedStateDataEventArgs e = (ReceivedStateDataEventArgs)ea;

                    if (e != null && e.Data != null && e != null && e.Data != null)
                    {
                            foreach (KeyValuePair<string, ILoggerDataItem> kvp in e.Data)
                            {
                                try
                                {
                                IDataItem data = kvp.Value.DataItem;
                                // Matching uses the simple class name, so a class with another
                                // name that implements the same interface is not routed.
                                if (data.GetType().Name == "HeadingObs")
                                {
                                    IHeadingObs hobs = (IHeadingObs)data;
                                    // Heading entries are routed as estimated heading whatever
                                    // their key is.
                                    HeadingHandler(hobs, hobs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Heading, EObservationSubType.EObservationSubType_EstimatedHeading);
                                }
                                else if (data.GetType().Name == "PitchRollObs")
                                {
                                    IPitchRollObs probs = (IPitchRollObs)data;

                                    // Pitch/roll entries need the key "Pitch" or "Roll"; an entry
                                    // under any other key is ignored.
                                    if (kvp.Key == "Pitch")
                                        PitchRollHandler(probs, probs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Attitude, EObservationSubType.EObservationSubType_EstimatedPitch);
                                    else if (kvp.Key == "Roll")
                                        PitchRollHandler(probs, probs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Attitude, EObservationSubType.EObservationSubType_EstimatedRoll);

                                }
                                else if (data.GetType().Name == "PitchRollHeadingObs")
                                {
                                    IPitchRollHeadingObs prhobs = (IPitchRollHeadingObs)data;

                                    if (kvp.Key == "Pitch")
                                        PitchRollHeadingHandler(prhobs, prhobs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Heading_Pitch_Roll, EObservationSubType.EObservationSubType_EstimatedPitch);
                                    else if (kvp.Key == "Roll")
                                        PitchRollHeadingHandler(prhobs, prhobs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Heading_Pitch_Roll, EObservationSubType.EObservationSubType_EstimatedRoll);
                                    else if (kvp.Key == "Heading")
                                        PitchRollHeadingHandler(prhobs, prhobs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Heading_Pitch_Roll, EObservationSubType.EObservationSubType_EstimatedHeading);

                                }
                                else if (data.GetType().Name == "GridPositionObs")
                                {
                                    IGridPositionObs gpo = (IGridPositionObs)data;
                                    // The eight keys here match the request names that
                                    // SubscribeTo_Observation gives the position and standard
                                    // deviation requests.
                                    if (kvp.Key == "RawGridPositionX")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionEstimated, EObservationSubType.EObservationSubType_PositionX);
                                    else if (kvp.Key == "RawGridPositionY")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionEstimated, EObservationSubType.EObservationSubType_PositionY);
                                    else if (kvp.Key == "RawGridPositionZ")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionEstimated, EObservationSubType.EObservationSubType_PositionZ);
                                    else if (kvp.Key == "FilteredGridPositionX")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionFiltered, EObservationSubType.EObservationSubType_PositionX);
                                    else if (kvp.Key == "FilteredGridPositionY")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionFiltered, EObservationSubType.EObservationSubType_PositionY);
                                    else if (kvp.Key == "FilteredGridPositionZ")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionFiltered, EObservationSubType.EObservationSubType_PositionZ);
                                    else if (kvp.Key == "FilteredHorizontalPositionSD")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionFiltered, EObservationSubType.EObservationSubType_HorizontalPosSD);
                                    else if (kvp.Key == "FilteredVerticalPositionSD")
                                        PositionHandler(gpo, gpo.SourceUID as ReferenceFrameUID, gpo.ParentUID, EObservationType.EObservationType_PositionFiltered, EObservationSubType.EObservationSubType_VerticalPosSD);
                                }
                                else if (data.GetType().Name == "GPSLatLongObs")
                                {
                                    IGPSLatLongObs gla = (IGPSLatLongObs)data;

                                    // GPS entries keyed "HDOP" go in as the GPS type, and all
                                    // other keys go in as the Position type, because subscriptions
                                    // hold them under those types.
                                    if (kvp.Key == "HDOP")
                                        LatLongHandler(gla, gla.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_GPS, EObservationSubType.EObservationSubType_HDOP);
                                    else if (kvp.Key == "Latitude")
                                        LatLongHandler(gla, gla.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_Latitude);
                                    else if (kvp.Key == "Longitude")
                                        LatLongHandler(gla, gla.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_Longitude);
                                    else if (kvp.Key == "Altitude")
                                        LatLongHandler(gla, gla.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_Altitude);
                                    else if (kvp.Key == "HorizontalPosSD")
                                        LatLongHandler(gla, gla.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_HorizontalPosSD);

                                }
                                else if (data.GetType().Name == "LatLongObs")
                                {
                                    ILatLongObs llo = (ILatLongObs)data;

                                    if(kvp.Key == "Latitude")
                                         LatLongHandler(llo, llo.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_Latitude);
                                    else if (kvp.Key == "Longitude")
                                        LatLongHandler(llo, llo.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_Longitude);
                                    else if (kvp.Key == "Altitude")
                                        LatLongHandler(llo, llo.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_Altitude);
                                    else if (kvp.Key == "HorizontalPosSD")
                                        LatLongHandler(llo, llo.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Position, EObservationSubType.EObservationSubType_HorizontalPosSD);

                                }
                                else if(data.GetType().Name == "DepthObs")
                                {
                                    IDepthObs dobs = (IDepthObs)data;
                                    if (kvp.Key == "Depth")
                                        DepthHandler(dobs, dobs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Depth, EObservationSubType.EObservationSubType_Depth);
                                }
                                else if (data.GetType().Name == "TemperatureObs")
                                {
                                    ITemperatureObs tobs = (ITemperatureObs)data;
                                    if (kvp.Key == "Temperature")
                                        TemperatureHandler(tobs, tobs.SourceUID as ReferenceFrameUID, EObservationType.EObservationType_Temperature, EObservationSubType.EObservationSubType_Temperature);

                                }
                                }
                                catch (Exception entryEx)
                                {
                                    // An entry that fails is logged, and the next entry still runs.
                                    Ixmebex.Helpers.WindowsEvent.Log(entryEx, "[AGTSP]:ProcessObsStateData thrown an exception.", 51652);
                                }
                            }
                    }
                                        
                    // On completion, every last-sent time goes back to MinValue, so a later
                    // retrieval, even of an earlier span, is forwarded from its first sample.
                    // Completion is checked after routing, so the data in the completing event is
                    // still compared against the old times.
                    if (e != null)
                    {
                        if (e.RetrievalComplete)
                        {
                            m_LastHdgTime = CommonTime.MinValue;
                            m_LastPitchTime = CommonTime.MinValue;
                            m_LastRollTime = CommonTime.MinValue;
                            m_LastHorizPosSDTime = CommonTime.MinValue;
                            m_LastLatTime = CommonTime.MinValue;
                            m_LastLongTime = CommonTime.MinValue;
                            m_LastAltTime = CommonTime.MinValue;
                            m_LastHDOPTime = CommonTime.MinValue;
                            m_LastDepthTime = CommonTime.MinValue;
                            m_LastTempTime = CommonTime.MinValue;
                            m_LastGridPosXTime = CommonTime.MinValue;
                            m_LastGridPosYTime = CommonTime.MinValue;
                            m_LastGridPosZTime = CommonTime.MinValue;
                            m_LastGridHorizPosSDTime = CommonTime.MinValue;
                            m_LastGridVertPosSDTime = CommonTime.MinValue;
                        }

                    }
                }
                catch(Exception ex)
                {

                    // Logs with this message and event number, then continues with the next event
                    // in the batch.
                    Ixmebex.Helpers.WindowsEvent.Log(ex, "[AGTSP]:ProcessObsStateData thrown an exception.", 51652);
                }
            }


        }

        

        /// <summary>
        /// Pairs an observation interface with an EObservationType.
        /// m_ObservationTypeToEnumAssociations is the table that both lookup methods scan.
        /// </summary>
        private class ObservationTypeEnumToTypeAssociation
        {
            public ObservationTypeEnumToTypeAssociation(Type obsType, EObservationType obsTypeEnum)
            {
                ObservationType = obsType;
                ObservationTypeEnum = obsTypeEnum;
            }

            public Type ObservationType
            {
                get;
                set;
            }

            public EObservationType ObservationTypeEnum
            {
                get;
                set;
            }

        }

        /// <summary>
        /// One subscription entry: the source a view asked for and the combined delegate of every
        /// view attached to that source.
        /// </summary>
        private class ObservationSubscriptionSourceAndItsDelegate
        {
            public ObservationSubscriptionSource ObservationSubscriptionSource
            {
                get;
                set;
            }

            public ObservationDataDelegate ObservationDataEvent = null; // this is where the XXX is actually invoked from

            public ObservationSubscriptionSourceAndItsDelegate()
            {
                ObservationSubscriptionSource = null;
                ObservationDataEvent = null;
            }

            /// <summary>
            /// True only when both the source and at least one delegate are set.
            /// SubscribeTo_Observation adds a delegate only to a valid entry.
            /// </summary>
            public bool IsValid()
            {
                if (ObservationSubscriptionSource != null && ObservationDataEvent != null)
                    return true;

                return false;
            }


            /// <summary>
            /// Two entries are equal when their sources compare equal under ==; the delegates are
            /// not compared.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool bRet = false;

                if (obj != null)
                {
                    if (obj is ObservationSubscriptionSourceAndItsDelegate)
                    {
                        ObservationSubscriptionSourceAndItsDelegate compareObj = obj as ObservationSubscriptionSourceAndItsDelegate;
                        bRet = ObservationSubscriptionSource == compareObj.ObservationSubscriptionSource ? true : false;
                    }
                }

                return bRet;
            }

            public override int GetHashCode()
            {
                int iret = 0;

                if (ObservationSubscriptionSource != null)
                    iret = ObservationSubscriptionSource.GetHashCode();

                if (ObservationDataEvent != null)
                    iret ^= ObservationDataEvent.GetHashCode();

                return iret;
            }
        }

        /// <summary>
        /// A subscription source used as the key of m_ObservationsSubscribedTo. Equals and
        /// GetHashCode are overridden so that keys built separately, as the handlers build them,
        /// find the entry made at subscription time.
        /// </summary>
        private class ObservationSubscriptionKey : ObservationSubscriptionSource
        {
            public ObservationSubscriptionKey(ReferenceFrameUID sourceUID, ReferenceFrameUID withRespectToUID, EObservationType ObsType, EObservationSubType ObsSubType)
                :
                base(sourceUID, ObsType, ObsSubType, withRespectToUID)
            {
            }

            /// <summary>
            /// The shorter constructors fill a missing type or subtype with Unknown and a missing
            /// frame with null.
            /// </summary>
            public ObservationSubscriptionKey(ReferenceFrameUID sourceUID, ReferenceFrameUID withRespectToUID, EObservationType ObsType)
                :
                base(sourceUID, ObsType, EObservationSubType.EObservationSubType_Unknown, withRespectToUID)
            {
            }

            public ObservationSubscriptionKey(ReferenceFrameUID sourceUID, ReferenceFrameUID withRespectToUID)
                :
                base(sourceUID, EObservationType.EObservationType_Unknown, EObservationSubType.EObservationSubType_Unknown, withRespectToUID)
            {
            }

            public ObservationSubscriptionKey(ReferenceFrameUID sourceUID)
                :
                base(sourceUID, EObservationType.EObservationType_Unknown, EObservationSubType.EObservationSubType_Unknown, null)
            {
            }

            /// <summary>
            /// All four fields must match under ==. An object of the base
            /// ObservationSubscriptionSource type is never equal to a key.
            /// </summary>
            public override bool Equals(object obj)
            {
                bool bRet = false;

                if (obj != null)
                {
                    if (obj is ObservationSubscriptionKey)
                    {
                        ObservationSubscriptionKey compareObj = obj as ObservationSubscriptionKey;
                        bRet = (base.ObservationSourceUID == compareObj.ObservationSourceUID &&
                         base.WithRespectToUID == compareObj.WithRespectToUID &&
                         base.ObservationType == compareObj.ObservationType &&
                         base.ObservationSubType == compareObj.ObservationSubType);
                    }
                }

                return bRet;
            }

            /// <summary>
            /// Uses only the two UIDs, so keys that differ only in type or subtype share a hash and
            /// Equals tells them apart. With both UIDs null the hash is 0. XOR also gives the same
            /// hash when source and frame are swapped.
            /// </summary>
            public override int GetHashCode()
            {
                int iret = 0;

                if (base.ObservationSourceUID != null)
                    iret = base.ObservationSourceUID.GetHashCode();

                if (base.WithRespectToUID != null)
                    iret ^= base.WithRespectToUID.GetHashCode();

                return iret;
            }
        }

         

        /// <summary>
        /// Returns every enum whose interface the given runtime type implements. A GridPositionObs
        /// gives both PositionEstimated and PositionFiltered. A GPS lat/long observation, accepted
        /// where ILatLongObs is expected, gives Position and GPS. A type that matches nothing gives
        /// an empty list.
        /// </summary>
        private List<EObservationType> GetObservationTypeEnumsFromInterfaceType(Type type)
        {
            List<EObservationType> lotRet = new List<EObservationType>();

            foreach (ObservationTypeEnumToTypeAssociation ottatoObj in m_ObservationTypeToEnumAssociations)
            {
                if (ottatoObj.ObservationType.IsAssignableFrom(type))
                    lotRet.Add(ottatoObj.ObservationTypeEnum);
            }

            return lotRet;
        }

        /// <summary>
        /// Returns the interface of the first row that matches, so both position enums give
        /// IGridPositionObs. An enum that is not in the table gives null.
        /// </summary>
        private Type GetObservationInterfaceTypeFromEnumType(EObservationType eType)
        {
            Type tRet = null;

            foreach (ObservationTypeEnumToTypeAssociation ottatoObj in m_ObservationTypeToEnumAssociations)
            {
                if (ottatoObj.ObservationTypeEnum == eType)
                {
                    tRet = ottatoObj.ObservationType;
                    break;
                }
            }

            return (tRet);
        }

        /// <summary>
        /// Read only when a request is built in SubscribeTo_Observation. A change applies to later
        /// subscriptions, not to exports that are already queued or running.
        /// </summary>
        public DateTime TimeFrom { get { return m_EarliestTime; } set { m_EarliestTime = value; } }
        public DateTime TimeTo { get { return m_LatestTime; } set { m_LatestTime = value; } }
        /// <summary>
        /// Feeds EstimateFilterUID of later filtered X, Y and Z requests.
        /// </summary>
        public int FilterID { get { return m_FilterID; } set { m_FilterID = value; } }
        /// <summary>
        /// Feeds OrderOfDecimation of later requests.
        /// </summary>
        public int OrderofDecimation { get {return m_OrderOfDecimation;} set { m_OrderOfDecimation = value; } }


        /// <summary>
        /// Row order matters only to GetObservationInterfaceTypeFromEnumType, which stops at the
        /// first match. Several enums may share one interface, as the two position rows do.
        /// </summary>
        private ObservationTypeEnumToTypeAssociation[] m_ObservationTypeToEnumAssociations =
        {
            new ObservationTypeEnumToTypeAssociation(typeof(IGridPositionObs),			EObservationType.EObservationType_PositionEstimated),
            new ObservationTypeEnumToTypeAssociation(typeof(IGridPositionObs),			EObservationType.EObservationType_PositionFiltered),
            new ObservationTypeEnumToTypeAssociation(typeof(IHeadingObs),				EObservationType.EObservationType_Heading),
            new ObservationTypeEnumToTypeAssociation(typeof(IPitchRollObs),				EObservationType.EObservationType_Attitude),
            new ObservationTypeEnumToTypeAssociation(typeof(IPitchRollHeadingObs),		EObservationType.EObservationType_Heading_Pitch_Roll),
            new ObservationTypeEnumToTypeAssociation(typeof(ILatLongObs),				EObservationType.EObservationType_Position),
            new ObservationTypeEnumToTypeAssociation(typeof(IGPSLatLongObs),			EObservationType.EObservationType_GPS),
            new ObservationTypeEnumToTypeAssociation(typeof(INoiseMeasurmentObs),		EObservationType.EObservationType_NoiseMeasmnt),
            new ObservationTypeEnumToTypeAssociation(typeof(IDepthObs),					EObservationType.EObservationType_Depth),
            new ObservationTypeEnumToTypeAssociation(typeof(ITemperatureObs),			EObservationType.EObservationType_Temperature),
            new ObservationTypeEnumToTypeAssociation(typeof(IWaterCurrentObs),			EObservationType.EObservationType_WaterCurrent)
        };

        public List<global::DeviceManager.Interface.DeviceTypeInformation> GetAvailableDevices(Type deviceType)
        {
            return null;
        }

        public List<IDevice> GetDevicesByType(Type deviceType)
        {
            return null;
        }

        public bool CheckMaxNbOfBeacons(bool bStricltySuperior)
        {
            return false;
        }
        public void InvokeBeaconTableWithAddBeaconWizard(ReferenceFrameUID parentUID)
        {
        }

        /// <summary>
        /// Logged data has no device provider to add a device through, so, like the beacon
        /// wizard above, no window opens.
        /// </summary>
        public void InvokeAddDeviceWindow(System.Windows.Forms.Form formOwner, ReferenceFrameUID parentUID, Type suggestedDeviceType)
        {
        }


        /// <summary>
        /// Returns null for a null UID or when there is no manager; otherwise it returns the
        /// manager's result.
        /// </summary>
        public IReferenceFrame GetReferenceFrame(ReferenceFrameUID uid)
        {
            IReferenceFrame refRet = null;

            if (uid !=  null)
            {
                if (m_ReferenceFrameManager != null)
                {
                    refRet = m_ReferenceFrameManager.GetReferenceFrame(uid);
                }
            }

            return refRet;
        }


        #endregion

        #region IUISubscriptionProxy Events

        /// <summary>
        /// Raised by the forwarding handlers with a null sender. Delegates are added through the
        /// SubscribeTo_ methods, which also register those handlers with the managers.
        /// </summary>
        public event JobStateChangedDelegate JobStateChangedForwardingEvent;
        public event JobUIDTreeChangedDelegate JobUIDTreeChangedForwardingEvent;
        public event PositioningTreeChangedDelegate PositioningTreeChangedForwardingEvent;



        #endregion

    }
}
