/*
 * Gives a remote graphing client access to job, reference-frame, device and filter services, and
 * turns upstream change notifications into callbacks that each carry one value. A client registers
 * an ObservationDataDelegate for an ObservationSubscriptionSource. SubscribeTo_Observation files
 * it in m_ObservationsSubscribedTo under a key made of the source and its reference frame, and the
 * first subscription of each hook kind on a key also hooks the filter manager or the device. Upstream batches then
 * reach the vehicle, waypoint, beacon and device handlers, which take the read lock and pass each
 * observation to a handler for its kind. Those handlers drop observations with invalid timestamps,
 * convert the time to common time, match subscriptions by source, observation type and subtype,
 * and invoke the matching delegates. Initialize must run before any other call, because it creates
 * the dictionary and sets every collaborator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Generic.DataTypes;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Filters;
using Ixmebex.Time;
using Ixmebex.DeviceManager.Interface;

namespace Ixmebex.UIControls
{
	/// <summary>
	/// Derives from MarshalByRefObject, so a remote client calls it through a proxy and callbacks
	/// run on this side; every upstream handler below is a public method so that it can be passed
	/// as a delegate to the managers and devices.
	/// </summary>
	public class LiveGraphToolSubscriptionProxy : MarshalByRefObject, IUISubscriptionProxy
	{
		/// <summary>
		/// Named switches checked through NotAllowed at the start of each batch item; a refused
		/// switch ends the rest of that batch for the job, tree, positioning, vehicle and device
		/// handlers.
		/// </summary>
		private SubscriptionControlDictionary m_SubscriptionControl;
		private IReferenceFrameManager m_ReferenceFrameManager = null;
		private IFilterManager m_FilterManager = null;
		private IJobFileManager m_JobFileManager = null;
		private IDeviceProvider m_DeviceProvider = null;
		private IUserTransactionLog m_UserTransactionLog = null;
		/// <summary>
		/// Converts each observation's own timestamp into CommonTime before delivery, so every
		/// value the client receives shares one time base.
		/// </summary>
		private ITimeProvider m_TimeProvider;

		/// <summary>
		/// Filter identities cached in Initialize; PositionHandler compares an observation's
		/// FilterUID with them, so a Kalman, least-squares or INS position goes only to
		/// subscriptions of the matching observation type.
		/// </summary>
		private DataObjectUID m_KalmanFilterID;
		private DataObjectUID m_LSQFilterID;
		private DataObjectUID m_INSFilterID;
		
		/// <summary>
		/// Static, so they are shared by every proxy instance; PositionHandler overwrites both
		/// after each delivered position without taking a lock.
		/// </summary>
		static private CommonTime m_LastAdded = CommonTime.MinValue;
		static private BaseUID m_LastFilterUID = new DataObjectUID(0);

		/// <summary>
		/// Guards m_ObservationsSubscribedTo: subscribe and unsubscribe take it for write, and the
		/// upstream handlers take it for read while they walk the subscription lists and invoke
		/// client delegates, so the dictionary cannot change during a delivery.
		/// </summary>
		private LevelledReaderWriterLockSlim m_ObservationsSubscribedToLock = new LevelledReaderWriterLockSlim(1.0f, "m_ObservationsSubscribedToLock");
		/// <summary>
		/// Maps a source plus WithRespectTo frame to every client subscription on that pair; each
		/// list item holds one ObservationSubscriptionSource with a multicast delegate, and an
		/// empty list is removed together with its key.
		/// </summary>
		private Dictionary<ObservationSubscriptionKey, List<ObservationSubscriptionSourceAndItsDelegate>> m_ObservationsSubscribedTo;
		/// <summary>
		/// Maps each observation interface to every observation-type enum it can satisfy; an
		/// interface may appear several times, e.g. IGridPositionObs serves XPosition,
		/// KalmanZPosition and InsZPosition, and the lookups below scan the array in this order.
		/// </summary>
		private ObservationTypeEnumToTypeAssociation[] m_ObservationTypeToEnumAssociations = new ObservationTypeEnumToTypeAssociation[] 
		{
			new ObservationTypeEnumToTypeAssociation(typeof(IGridPositionObs), EObservationType.XPosition),
			new ObservationTypeEnumToTypeAssociation(typeof(IGridPositionObs), EObservationType.KalmanZPosition),
			new ObservationTypeEnumToTypeAssociation(typeof(IGridPositionObs), EObservationType.InsZPosition),

			new ObservationTypeEnumToTypeAssociation(typeof(IHeadingObs), EObservationType.LSQThetaHeading),
			new ObservationTypeEnumToTypeAssociation(typeof(IHeadingObs), EObservationType.INSThetaHeading),

			new ObservationTypeEnumToTypeAssociation(typeof(IDepthObs), EObservationType.DepthObservable),

			new ObservationTypeEnumToTypeAssociation(typeof(IPitchRollObs), EObservationType.PhiPitch),
			new ObservationTypeEnumToTypeAssociation(typeof(IPitchRollObs), EObservationType.PsiRoll),

			new ObservationTypeEnumToTypeAssociation(typeof(IPitchRollHeadingObs), EObservationType.PsiRollPhiPitch),
			new ObservationTypeEnumToTypeAssociation(typeof(IPitchRollHeadingObs), EObservationType.PsiRollPhiPitchLSQTheta),

			new ObservationTypeEnumToTypeAssociation(typeof(ILatLongObs), EObservationType.Latitude),
			new ObservationTypeEnumToTypeAssociation(typeof(IGPSLatLongObs), EObservationType.LatLongAlt),

			new ObservationTypeEnumToTypeAssociation(typeof(INoiseMeasurmentObs), EObservationType.WidebandGaindB),
			new ObservationTypeEnumToTypeAssociation(typeof(ITemperatureObs), EObservationType.Temperature),

			new ObservationTypeEnumToTypeAssociation(typeof(IWaterCurrentObs), EObservationType.WaterCurrent),
		};

		/// <summary>
		/// Client-facing events fed by the three tree and job handlers; each raises with a null
		/// sender.
		/// </summary>
		public event JobStateChangedDelegate JobStateChangedForwardingEvent;
		public event JobUIDTreeChangedDelegate JobUIDTreeChangedForwardingEvent;
		public event PositioningTreeChangedDelegate PositioningTreeChangedForwardingEvent;

		/// <summary>
		/// A single row of the interface-to-enum table; the properties are set only in the
		/// constructor.
		/// </summary>
		private class ObservationTypeEnumToTypeAssociation
		{
			public ObservationTypeEnumToTypeAssociation(Type obsType, EObservationType obsTypeEnum)
			{
				ObservationType = obsType;
				ObservationTypeEnum = obsTypeEnum;
			}

			public Type ObservationType { get; set; }
			public EObservationType ObservationTypeEnum { get; set; }
		}

		/// <summary>
		/// Pairs one client ObservationSubscriptionSource with the multicast delegate of everyone
		/// subscribed to it; several delegates for the same source share one instance through +=.
		/// </summary>
		private class ObservationSubscriptionSourceAndItsDelegate
		{
			public ObservationDataDelegate ObservationDataEvent;

			public ObservationSubscriptionSource ObservationSubscriptionSource { get; set; }

			public ObservationSubscriptionSourceAndItsDelegate()
			{
				ObservationSubscriptionSource = null;
                ObservationDataEvent = null;
			}

			/// <summary>
			/// True only when both the source and at least one delegate are set; subscribe and
			/// unsubscribe reuse an existing entry only when this holds.
			/// </summary>
			public bool IsValid()
			{
				if (ObservationSubscriptionSource != null &&
                    ObservationDataEvent != null)
				{
					return true;
				}

				return false;
			}


			/// <summary>
			/// Equality looks only at the source, using ==, so two entries for one source count as
			/// equal whatever delegates they carry; List.Remove in UnSubscribeTo_Observation relies
			/// on this.
			/// </summary>
			public override bool Equals(object obj)
			{
				bool bRes = false;

				if (obj != null && obj is ObservationSubscriptionSourceAndItsDelegate)
				{
					ObservationSubscriptionSourceAndItsDelegate ossD = obj as ObservationSubscriptionSourceAndItsDelegate;
					bRes = ObservationSubscriptionSource == ossD.ObservationSubscriptionSource;
				}

				return bRes;
			}

			public override int GetHashCode()
			{
				int res = 0;
				if (ObservationSubscriptionSource != null)
				{
					res = ObservationSubscriptionSource.GetHashCode();
				}
				if (ObservationDataEvent != null)
				{
                    res ^= ObservationDataEvent.GetHashCode();
				}

				return res;
			}
		}

		/// <summary>
		/// Dictionary key that ignores observation type and subtype: the base is built with zero
		/// for the two middle arguments, and Equals and GetHashCode use only the source and
		/// WithRespectTo UIDs, so e.g. an X and a Y subscription on vehicle A relative to frame B
		/// land in one list.
		/// </summary>
		private class ObservationSubscriptionKey : ObservationSubscriptionSource
		{
			/// <summary>
			/// Key used by position lookups, where the reference frame the position is relative to
			/// takes part in matching.
			/// </summary>
			public ObservationSubscriptionKey(ReferenceFrameUID sourceUID, ReferenceFrameUID withRespectToUID)
				: base(sourceUID, 0, 0, withRespectToUID)
			{
			}

			/// <summary>
			/// Key with a null WithRespectTo frame, used by the attitude, depth, temperature,
			/// water-current, lat/long and noise handlers; those lookups only find subscriptions
			/// that were registered with a null WithRespectToUID.
			/// </summary>
			public ObservationSubscriptionKey(ReferenceFrameUID sourceUID)
				: base(sourceUID, 0, 0, null)
			{
			}

			/// <summary>
			/// Two keys are equal when both UIDs compare equal with ==; a null WithRespectTo on
			/// both sides counts as a match.
			/// </summary>
			public override bool Equals(object obj)
			{
				bool bRes = false;

				if (obj != null && obj is ObservationSubscriptionKey)
				{
					ObservationSubscriptionKey ossK = obj as ObservationSubscriptionKey;
					bRes = ObservationSourceUID == ossK.ObservationSourceUID && WithRespectToUID == ossK.WithRespectToUID;
				}

				return bRes;
			}

			/// <summary>
			/// XOR of the two UID hashes with 0 standing in for a null UID; a key with swapped
			/// source and frame hashes the same, but Equals still tells them apart.
			/// </summary>
			public override int GetHashCode()
			{
				int res = 0;
				if (ObservationSourceUID != null)
				{
					res = ObservationSourceUID.GetHashCode();
				}
				if (WithRespectToUID != null)
				{
					res ^= WithRespectToUID.GetHashCode();
				}

				return res;
			}
		}

		public LiveGraphToolSubscriptionProxy()
		{
		}

		/// <summary>
		/// Must run before any other member: it creates the subscription dictionary and stores
		/// every collaborator; calling it again replaces the dictionary and drops all earlier
		/// client subscriptions without unhooking them upstream.
		/// </summary>
		public void Initialize(IReferenceFrameManager iRFM, IFilterManager iFM, IJobFileManager iJFM, IDeviceProvider iDP, ITimeProvider itp, IUserTransactionLog log, SubscriptionControlDictionary subscriptionControl)
		{
			m_TimeProvider = itp;
			m_ObservationsSubscribedTo = new Dictionary<ObservationSubscriptionKey, List<ObservationSubscriptionSourceAndItsDelegate>>();
			m_ReferenceFrameManager = iRFM;
			m_FilterManager = iFM;
			m_JobFileManager = iJFM;
			m_DeviceProvider = iDP;
			m_UserTransactionLog = log;
			m_SubscriptionControl = subscriptionControl;

			// Cached here instead of being queried per observation; PositionHandler compares by ==
			// against these values.
			m_KalmanFilterID = m_FilterManager.GetKalmanID();
			m_LSQFilterID = m_FilterManager.GetLeastSquaresID();
			m_INSFilterID = m_FilterManager.GetINSPassthroughID();
		}

		public override object InitializeLifetimeService()
		{
			// return null to never expire
			return null;
		}

		/// <summary>
		/// Returns null when no job file manager has been supplied.
		/// </summary>
		public DataObjectUID GetJobUID()
		{
			if (m_JobFileManager != null)
			{
				return m_JobFileManager.GetJobUID();
			}

			return null;
		}

		/// <summary>
		/// Returns an empty string, not null, when the UID is null, the manager is missing or the
		/// frame is unknown.
		/// </summary>
		public string GetReferenceFrameName(ReferenceFrameUID uid)
		{
			string res = string.Empty;
			if (uid == null)
			{
				return res;
			}
			if (m_ReferenceFrameManager != null)
			{
				IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
				if (refFrame != null)
				{
					res = refFrame.GetName();
				}
			}

			return res;
		}

		/// <summary>
		/// Two lookups, first the frame and then its parent; any missing link along the way yields
		/// an empty string.
		/// </summary>
		public string GetReferenceFrameParentName(ReferenceFrameUID uid)
		{
			string res = string.Empty;
			if (uid == null)
			{
				return res;
			}
			if (m_ReferenceFrameManager != null)
			{
				IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
				if (refFrame != null)
				{
					ReferenceFrameUID parentUID = refFrame.GetParentUID();
					if (parentUID != null)
					{
						IReferenceFrame refFrameParent = m_ReferenceFrameManager.GetReferenceFrame(parentUID);
						if (refFrameParent != null)
						{
							res = refFrameParent.GetName();
						}
					}
				}
			}

			return res;
		}

		/// <summary>
		/// Returns null for a null UID, an unknown frame or a frame without a parent.
		/// </summary>
		public ReferenceFrameUID GetReferenceFrameParentUID(ReferenceFrameUID uid)
		{
			ReferenceFrameUID res = null;
			if (uid == null)
			{
				return res;
			}
			if (m_ReferenceFrameManager != null)
			{
				IReferenceFrame refFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
				if (refFrame != null)
				{
					res = refFrame.GetParentUID();
				}
			}

			return res;
		}

		/// <summary>
		/// Needs Initialize to have run first, since the manager is used directly with no null
		/// check.
		/// </summary>
		public List<ReferenceFrameUID> GetReferenceFramesByType(Type rfType)
		{
			return m_ReferenceFrameManager.GetReferenceFramesByType(rfType);
		}

		/// <summary>
		/// Hands back only the FilteredPositioningTree of the filter manager's result, or null
		/// before Initialize.
		/// </summary>
		public List<List<ReferenceFrameUID>> GetPositioningTree()
		{
			List<List<ReferenceFrameUID>> posTree = null;

			if (m_FilterManager != null)
			{
				posTree = m_FilterManager.GetPositioningTree().FilteredPositioningTree;
			}

			return posTree;
		}

		/// <summary>
		/// The tree comes from GetJobUIDTreeWithObservables, so it includes observable nodes as
		/// well as frames.
		/// </summary>
		public BaseUIDTree GetJobUIDTree()
		{
			BaseUIDTree uidTree = null;
			if (m_ReferenceFrameManager != null)
			{
				uidTree = m_ReferenceFrameManager.GetJobUIDTreeWithObservables();
			}

			return uidTree;
		}

		/// <summary>
		/// True only when the job state is exactly JobState.Loaded; with no job manager it reports
		/// false.
		/// </summary>
		public bool IsJobLoaded()
		{
			bool isLoaded = false;
			if (m_JobFileManager != null)
			{
                isLoaded = m_JobFileManager.JobState == JobState.Loaded;
			}

			return isLoaded;
		}

		/// <summary>
		/// sError is passed through by ref so the manager can report why the device is refused;
		/// without a manager the result is false and sError is left as it was.
		/// </summary>
		public bool CanAddDeviceToVehicle(ReferenceFrameUID parentRefFrame, Type deviceType, ref string sError)
		{
			bool bRes = false;

			if (m_ReferenceFrameManager != null)
			{
				bRes = m_ReferenceFrameManager.CanAddDeviceToVehicle(parentRefFrame, deviceType, ref sError);
			}

			return bRes;
		}

		/// <summary>
		/// Returns the new frame's UID from the manager, or null when no manager is set.
		/// </summary>
		public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType)
		{
			ReferenceFrameUID res = null;
			if (m_ReferenceFrameManager != null)
			{
				res = m_ReferenceFrameManager.Create(parentUID, refFrameType);
			}

			return res;
		}

		/// <summary>
		/// As above, passing the new device's creation details to the manager.
		/// </summary>
		public ReferenceFrameUID CreateReferenceFrame(ReferenceFrameUID parentUID, Type refFrameType, CreateNewDeviceInformation cndi)
		{
			ReferenceFrameUID res = null;
			if (m_ReferenceFrameManager != null)
			{
				res = m_ReferenceFrameManager.Create(parentUID, refFrameType, cndi);
			}

			return res;
		}

		/// <summary>
		/// Deletes through DeleteRecursive, so the frame's children are removed with it.
		/// </summary>
		public void DeleteReferenceFrame(ReferenceFrameUID uid)
		{
			if (m_ReferenceFrameManager != null)
			{
				m_ReferenceFrameManager.DeleteRecursive(uid);
			}
		}

		/// <summary>
		/// Wraps the single UID in a list because the manager only offers a batch call.
		/// </summary>
		public void DisableAndDeleteBeacon(ReferenceFrameUID uid)
		{
			if (m_ReferenceFrameManager != null)
			{
				m_ReferenceFrameManager.DisableAndDeleteBeacons(new List<ReferenceFrameUID>() { uid });
			}
		}

		/// <summary>
		/// Silently skipped when no transaction log was supplied.
		/// </summary>
		public void LogUserTransaction(string cmd, string target)
		{
			if (m_UserTransactionLog != null)
			{
				m_UserTransactionLog.LogUserTransaction(cmd, target);
			}
		}

		/// <summary>
		/// Adds the client delegate to the forwarding event and registers JobStateChangedHandler
		/// with the job file manager on every call; JobStateChangedHandler then converts each state
		/// into a loaded or not-loaded flag for the client.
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
		/// Removes the client delegate and unregisters the proxy's handler upstream on every call,
		/// even when other client delegates are still attached to the forwarding event.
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
		/// Same pattern as the job-state subscription, forwarding BaseUIDTree updates from the
		/// reference frame manager.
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
		/// Same pattern again, forwarding FilteredPositioningTree updates from the filter manager.
		/// </summary>
		public void SubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
		{
			if (m_FilterManager != null)
			{
				PositioningTreeChangedForwardingEvent += del;
				m_FilterManager.SubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
			}
		}

		public void UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangedDelegate del)
		{
			if (m_FilterManager != null)
			{
				PositioningTreeChangedForwardingEvent -= del;
				m_FilterManager.UnSubscribeTo_PositioningTreeUpdate(PositioningTreeChangesHandler);
			}
		}

		// Special handling of vehicles. Vehicle delegates: ReferenceFramePositionChangedEventArgs
		// Handler split into: Observations of Vehicle position, Observations of WayPoint position, Observations of beacon position and Observations of device on beacon
		// Beacon extraction function: PositionHandler(IGridPositionObs gridPositionObs, ReferenceFrameUID observationSourceUID, ReferenceFrameUID withRespectToRfUID);
		// vehicle handling function: VehicleObservationsHandler (note calls PositionHandler!)
		// device on beacon handling: DeviceObservationsHandler.
		public void SubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oss, double dMaxDataRateHertz)
		{
			// Converts the requested rate into a minimum interval in whole milliseconds, truncated
			// by the cast: 4 Hz gives 250 ms and 3 Hz gives 333 ms; a rate of 0 keeps the interval
			// at 0.
			long iMaxDataRateMs = 0;
			if (dMaxDataRateHertz != 0)
			{
				iMaxDataRateMs = (long)(1000.0 / dMaxDataRateHertz);
			}

			// The write lock waits for any handler that is walking the dictionary, so a new
			// subscription never appears halfway through a delivery.
			using (m_ObservationsSubscribedToLock.EnterWrite(33000))
			{
				// The key ignores type and subtype, so every subscription on the same source and
				// frame shares one list, and each kind of upstream hook is installed once per key.
				ObservationSubscriptionKey key = new ObservationSubscriptionKey(oss.ObservationSourceUID, oss.WithRespectToUID);
				bool keyExisted = m_ObservationsSubscribedTo.ContainsKey(key);
				int hookKind = GetUpstreamHookKind(oss);
				bool needsHook = !keyExisted ||
				                 (m_ObservationsSubscribedTo[key] != null && m_ObservationsSubscribedTo[key].Count > 0 &&
				                  !m_ObservationsSubscribedTo[key].Exists(o => GetUpstreamHookKind(o.ObservationSubscriptionSource) == hookKind));
				if (m_ObservationsSubscribedTo.ContainsKey(key))
				{
					List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
					if (listOfSubscriptionSources != null && listOfSubscriptionSources.Count > 0)
					{
						// Looks for an entry with the same source object, compared with ==, so
						// repeat subscriptions to one source add delegates to a single entry.
						ObservationSubscriptionSourceAndItsDelegate existingOssD = listOfSubscriptionSources.Find(delegate(ObservationSubscriptionSourceAndItsDelegate o)
						{
							return (o.ObservationSubscriptionSource == oss);
						});
						// An entry that is missing or no longer valid is not reused; a fresh entry
						// for this source is appended instead.
						if (existingOssD != null && existingOssD.IsValid())
						{
							existingOssD.ObservationDataEvent += del;
						}
						else
						{
							ObservationSubscriptionSourceAndItsDelegate ossD = new ObservationSubscriptionSourceAndItsDelegate();
                            ossD.ObservationSubscriptionSource = oss;
                            ossD.ObservationDataEvent += del;

							m_ObservationsSubscribedTo[key].Add(ossD);
						}
					}
					else
					{
						// Only reached if a key is left with an empty list; the client delegate is
						// not registered in this case.
						WindowsEvent.Log("SubscribeTo_Observation (1): m_ObservationsSubscribedTo.ContainsKey(key) == true, but listOfSubscriptionSources is empty");
					}
				}
				if (needsHook)
				{
					// First subscription of its hook kind on this key: hook the upstream source
					// once, choosing by the kind of source UID and the requested observation type.
					// Later subscriptions on the same key reuse this hook when they need the same
					// kind of hook.
					if (oss.ObservationSourceUID is VehicleReferenceFrameUID)
					{
                        if (oss.ObservationType == EObservationType.XPosition ||
                            oss.ObservationType == EObservationType.KalmanZPosition ||
                            oss.ObservationType == EObservationType.InsZPosition)
						{
							// Position changes relative to WithRespectToUID, throttled to
							// iMaxDataRateMs, arrive in VehicleObservationsHandler.
							m_FilterManager.SubscribeTo_ReferenceFramePositionChanged(VehicleObservationsHandler, iMaxDataRateMs, oss.ObservationSourceUID, oss.WithRespectToUID, true, "LiveGraphToolSubscriptonProxy.VehicleObservationsHandler(1)");
						}
						else if (oss.ObservationType == EObservationType.INSThetaHeading ||
						         oss.ObservationType == EObservationType.PsiRoll ||
						         oss.ObservationType == EObservationType.PsiRollPhiPitchLSQTheta)
						{
							// Attitude hooks take no WithRespectTo frame, and the attitude
							// handlers look up keys with a null frame, so vehicle attitude
							// subscriptions are only found when registered with a null
							// WithRespectToUID.
							m_FilterManager.SubscribeTo_ReferenceFrameAttitudeChanged(VehicleObservationsHandler, iMaxDataRateMs, oss.ObservationSourceUID, "LiveGraphToolSubscriptionProxy.VehicleObservationsHandler(2)");
						}
					}
					else if (oss.ObservationSourceUID is WayPointReferenceFrameUID)
					{
                        if (oss.ObservationType == EObservationType.XPosition ||
                            oss.ObservationType == EObservationType.KalmanZPosition ||
                            oss.ObservationType == EObservationType.InsZPosition)
						{
							// Waypoints only support the three position types; other types get no
							// upstream hook but are still stored below.
							m_FilterManager.SubscribeTo_ReferenceFramePositionChanged(WayPointObservationsHandler, iMaxDataRateMs, oss.ObservationSourceUID, oss.WithRespectToUID, true, "LiveGraphToolSubscriptonProxy.WayPointObservationsHandler(1)");
						}
					 }
					else if (oss.ObservationSourceUID is BeaconDeviceUID)
					{
                        if (oss.ObservationType == EObservationType.XPosition ||
                            oss.ObservationType == EObservationType.KalmanZPosition ||
                            oss.ObservationType == EObservationType.InsZPosition)
						{
							// BeaconDeviceUID is tested before the generic DeviceUID branch, so
							// beacon positions come from the filter manager while the listed
							// sensor types come from the device itself.
							m_FilterManager.SubscribeTo_ReferenceFramePositionChanged(BeaconObservationsHandler, iMaxDataRateMs, oss.ObservationSourceUID, oss.WithRespectToUID, true, "LiveGraphToolSubscriptonProxy.BeaconObservationsHandler(3)");
						}
						else if (oss.ObservationType == EObservationType.LSQThetaHeading ||
						         oss.ObservationType == EObservationType.PhiPitch ||
						         oss.ObservationType == EObservationType.PsiRollPhiPitch ||
						         oss.ObservationType == EObservationType.DepthObservable ||
						         oss.ObservationType == EObservationType.Temperature ||
						         oss.ObservationType == EObservationType.WaterCurrent)
						{
							// An unknown device leaves no upstream hook, yet the subscription is
							// still stored, so the client simply receives nothing.
							IDevice dev = m_DeviceProvider.GetDevice(oss.ObservationSourceUID as DeviceUID);
							if (dev != null)
							{
								dev.SubscribeTo_DeviceObservations(DeviceObservationsHandler, iMaxDataRateMs);
							}
						}
					 }
					 else if (oss.ObservationSourceUID is DeviceUID)
					 {
						 // Any other device is hooked for all of its observations;
						 // DeviceObservationsHandler sorts them by interface type later.
						 IDevice dev = m_DeviceProvider.GetDevice(oss.ObservationSourceUID as DeviceUID);
						 if (dev != null)
						 {
							 dev.SubscribeTo_DeviceObservations(DeviceObservationsHandler, iMaxDataRateMs);
						 }
					 }

				}
				if (!keyExisted)
				{
					// The new key always starts with a one-item list, which keeps the rule that a
					// stored key never has an empty list.
					ObservationSubscriptionSourceAndItsDelegate ossD = new ObservationSubscriptionSourceAndItsDelegate();
                    ossD.ObservationSubscriptionSource = oss;
                    ossD.ObservationDataEvent += del;

					List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = new List<ObservationSubscriptionSourceAndItsDelegate>();
					listOfSubscriptionSources.Add(ossD);

					m_ObservationsSubscribedTo.Add(key, listOfSubscriptionSources);
				}
			}
		}


		/// <summary>
		/// Reverses SubscribeTo_Observation: removes the delegate, drops the entry once no delegate
		/// is left, releases each upstream hook that no remaining entry needs, and removes the key
		/// once its list empties.
		/// </summary>
		public void UnSubscribeTo_Observation(ObservationDataDelegate del, ObservationSubscriptionSource oss)
		{
			using (m_ObservationsSubscribedToLock.EnterWrite(33000))
			{
				// Built the same way as in subscribe, so the two methods find the same list.
				ObservationSubscriptionKey key = new ObservationSubscriptionKey(oss.ObservationSourceUID, oss.WithRespectToUID);
				if (m_ObservationsSubscribedTo.ContainsKey(key))
				{
					List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
					if (listOfSubscriptionSources != null && listOfSubscriptionSources.Count > 0)
					{
						ObservationSubscriptionSourceAndItsDelegate existingOssD = listOfSubscriptionSources.Find(delegate(ObservationSubscriptionSourceAndItsDelegate o)
						{
							return (o.ObservationSubscriptionSource == oss);
						});
						if (existingOssD != null && existingOssD.IsValid())
						{
							// Removing the last delegate from a multicast field leaves it null,
							// which the next check treats as empty.
							existingOssD.ObservationDataEvent -= del;
							// Only an entry with no delegate left is removed; other clients on the
							// same source keep receiving data.
							if (existingOssD.ObservationDataEvent == null || existingOssD.ObservationDataEvent.GetInvocationList().Count() == 0)
							{
								m_ObservationsSubscribedTo[key].Remove(existingOssD);
								// Each kind of upstream hook is released only when no entry on
								// this source and frame still needs that kind; the branch is
								// chosen from the oss of this removal.
								if (!m_ObservationsSubscribedTo[key].Exists(o => GetUpstreamHookKind(o.ObservationSubscriptionSource) == GetUpstreamHookKind(oss)))
								{
									// unsubscribe from RF position changes
									if (oss.ObservationSourceUID is VehicleReferenceFrameUID)
									{
								        if (oss.ObservationType == EObservationType.XPosition ||
								            oss.ObservationType == EObservationType.KalmanZPosition ||
								            oss.ObservationType == EObservationType.InsZPosition)
										{
											m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(VehicleObservationsHandler, oss.ObservationSourceUID, oss.WithRespectToUID, true);
										}
										else if (oss.ObservationType == EObservationType.INSThetaHeading ||
										         oss.ObservationType == EObservationType.PsiRoll ||
										         oss.ObservationType == EObservationType.PsiRollPhiPitchLSQTheta)
										{
											m_FilterManager.UnSubscribeTo_ReferenceFrameAttitudeChanged(VehicleObservationsHandler, oss.ObservationSourceUID);
										}
									}
									else if (oss.ObservationSourceUID is WayPointReferenceFrameUID)
									{
								        if (oss.ObservationType == EObservationType.XPosition ||
								            oss.ObservationType == EObservationType.KalmanZPosition ||
								            oss.ObservationType == EObservationType.InsZPosition)
										{
											m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(WayPointObservationsHandler, oss.ObservationSourceUID, oss.WithRespectToUID, true);
										}
									}
									else if (oss.ObservationSourceUID is BeaconDeviceUID)
									{
								        if (oss.ObservationType == EObservationType.XPosition ||
								            oss.ObservationType == EObservationType.KalmanZPosition ||
								            oss.ObservationType == EObservationType.InsZPosition)
										{
											m_FilterManager.UnSubscribeTo_ReferenceFramePositionChanged(BeaconObservationsHandler, oss.ObservationSourceUID, oss.WithRespectToUID, true);
										}
										else if (oss.ObservationType == EObservationType.LSQThetaHeading ||
										         oss.ObservationType == EObservationType.PhiPitch ||
										         oss.ObservationType == EObservationType.PsiRollPhiPitch ||
										         oss.ObservationType == EObservationType.DepthObservable ||
										         oss.ObservationType == EObservationType.Temperature ||
										         oss.ObservationType == EObservationType.WaterCurrent)
										{
											IDevice dev = m_DeviceProvider.GetDevice(oss.ObservationSourceUID as DeviceUID);
											if (dev != null)
											{
												dev.UnSubscribeTo_DeviceObservations(DeviceObservationsHandler);
											}
										}
									}
									else if (oss.ObservationSourceUID is DeviceUID)
									{
                                        IDevice dev = m_DeviceProvider.GetDevice(oss.ObservationSourceUID as DeviceUID);
										if (dev != null)
										{
											dev.UnSubscribeTo_DeviceObservations(DeviceObservationsHandler);
										}
									}

									// Removing the key keeps the rule that every stored key has a
									// non-empty list, which the handlers rely on when they index
									// the dictionary.
									if (m_ObservationsSubscribedTo[key].Count == 0)
										m_ObservationsSubscribedTo.Remove(key);
								}
							}
						}
						else
						{
							// An unknown source or a duplicate unsubscribe lands here; nothing
							// changes apart from the log entry.
							WindowsEvent.Log("UnSubscribeTo_Observation (4): m_ObservationsSubscribedTo.ContainsKey(key) == true, but existingOssD was not found");
						}
					}
					else
					{
						WindowsEvent.Log("UnSubscribeTo_Observation (2): m_ObservationsSubscribedTo.ContainsKey(key) == true, but listOfSubscriptionSources is empty");
					}
				}
				else
				{
					// The key is missing, for example when the delegate was already removed; this
					// is logged and otherwise ignored.
					WindowsEvent.Log("UnSubscribeTo_Observation (3): m_ObservationsSubscribedTo.ContainsKey(key) == false");
				}
			}
		}

		/// <summary>
		/// Names the upstream hook a subscription needs: 0 none, 1 vehicle position, 2 vehicle
		/// attitude, 3 waypoint position, 4 beacon position, 5 device observations.
		/// </summary>
		private static int GetUpstreamHookKind(ObservationSubscriptionSource oss)
		{
			bool isPosition = oss.ObservationType == EObservationType.XPosition ||
			                  oss.ObservationType == EObservationType.KalmanZPosition ||
			                  oss.ObservationType == EObservationType.InsZPosition;
			if (oss.ObservationSourceUID is VehicleReferenceFrameUID)
			{
				if (isPosition)
					return 1;
				if (oss.ObservationType == EObservationType.INSThetaHeading ||
				    oss.ObservationType == EObservationType.PsiRoll ||
				    oss.ObservationType == EObservationType.PsiRollPhiPitchLSQTheta)
					return 2;
			}
			else if (oss.ObservationSourceUID is WayPointReferenceFrameUID)
			{
				if (isPosition)
					return 3;
			}
			else if (oss.ObservationSourceUID is BeaconDeviceUID)
			{
				if (isPosition)
					return 4;
				if (oss.ObservationType == EObservationType.LSQThetaHeading ||
				    oss.ObservationType == EObservationType.PhiPitch ||
				    oss.ObservationType == EObservationType.PsiRollPhiPitch ||
				    oss.ObservationType == EObservationType.DepthObservable ||
				    oss.ObservationType == EObservationType.Temperature ||
				    oss.ObservationType == EObservationType.WaterCurrent)
					return 5;
			}
			else if (oss.ObservationSourceUID is DeviceUID)
			{
				return 5;
			}
			return 0;
		}

		/// <summary>
		/// Pass-through to the device provider; needs Initialize first.
		/// </summary>
		public List<IDevice> GetDeviceList()
		{
			return m_DeviceProvider.GetDeviceList();
		}

		/// <summary>
		/// Pass-through; the flag's meaning is decided by the device provider.
		/// </summary>
		public bool CheckMaxNbOfBeacons(bool bStricltySuperior)
		{
			return m_DeviceProvider.CheckMaxNbOfBeacons(bStricltySuperior);
		}

		/// <summary>
		/// Upstream handlers receive batches; each item is checked against the subscription switch,
		/// and a refusal returns at once, so the rest of the batch is dropped too.
		/// </summary>
		public void JobStateChangedHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				// if not allowed, abort
				if (m_SubscriptionControl.NotAllowed("Allow_LG_JobStateChangedHandler"))
					return;

				try
				{
					// Each item is cast with as; an item of another type gives null, the access
					// below throws, and the catch logs it and moves on to the next item.
					JobStateChangedEventArgs e = ea as JobStateChangedEventArgs;

					if (JobStateChangedForwardingEvent != null)
					{
                        // Reduces the upstream state to a bool: true only for JobState.Loaded.
                        JobStateChangedForwardingEvent(null, e.State == JobState.Loaded);
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Same batching, switch and per-item exception handling as the job-state handler,
		/// forwarding the whole UID tree of each item.
		/// </summary>
		public void JobUIDTreeChangedHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				// if not allowed, abort
				if (m_SubscriptionControl.NotAllowed("Allow_LG_JobUIDTreeChangedHandler"))
					return;

				try
				{
					JobUIDTreeChangedEventArgs e = ea as JobUIDTreeChangedEventArgs;

					if (JobUIDTreeChangedForwardingEvent != null)
					{
						// The tree object from the event args is passed to the client as it is.
						JobUIDTreeChangedForwardingEvent(null, e.BaseUIDTree);
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		/// <summary>
		/// Same pattern, forwarding FilteredPositioningTree from each item.
		/// </summary>
		public void PositioningTreeChangesHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				// if not allowed, abort
				if (m_SubscriptionControl.NotAllowed("Allow_LG_PositioningTreeChangesHandler"))
					return;

				try
				{
					PositioningTreeChangedEventArgs e = ea as PositioningTreeChangedEventArgs;

					if (PositioningTreeChangedForwardingEvent != null)
					{
                        PositioningTreeChangedForwardingEvent(null, e.FilteredPositioningTree);
					}
				}
				catch (Exception ex)
				{
					WindowsEvent.Log(ex);
				}
			}
		}

		// Vehicle reference frame observations.
		//   * Vehicle position observations are passed on to PositionHandler().
		//   * Vehicle heading and pitch/roll observations are passed on to HeadingHandler() and PitchRollHandler().
		public void VehicleObservationsHandler(object sender, IList<EventArgs> eaList)
		{
			// Receives position and attitude notifications for vehicles; each non-null Position,
			// Heading and PitchRoll part with a ParentUID is sent on, using that ParentUID as the
			// source UID for matching.
			foreach (EventArgs ea in eaList)
			{
				// if not allowed, abort
				if (m_SubscriptionControl.NotAllowed("Allow_LG_VehicleObservationsHandler"))
					return;

				try
				{
					// Both the position and the attitude hooks deliver this args type; any other
					// item type returns and ends processing of the whole batch.
					ReferenceFramePositionChangedEventArgs e = ea as ReferenceFramePositionChangedEventArgs;
					if (e == null)
					{
						return;
					}

					// Lock for read on the subscribed-to dictionary, so it won't be changed 
					// while we're querying it
					using (m_ObservationsSubscribedToLock.EnterRead())
					{
						// A vehicle position with an invalid timestamp is dropped later in
						// PositionHandler, unlike waypoint and beacon positions, which are stamped
						// with the current time here.
						if (e.Position != null &&
                            e.Position.ParentUID != null)
						{
							// RelativeTo becomes the WithRespectTo part of the lookup key, so it
							// must match the frame the client subscribed with.
							PositionHandler(e.Position, e.Position.ParentUID, e.RelativeTo);
						}
						if (e.Heading != null &&
                            e.Heading.ParentUID != null)
						{
							// Heading and pitch/roll are looked up with a null frame, since
							// attitude subscriptions carry none.
							HeadingHandler(e.Heading, e.Heading.ParentUID);
						}
						if (e.PitchRoll != null &&
                            e.PitchRoll.ParentUID != null)
						{
							PitchRollHandler(e.PitchRoll, e.PitchRoll.ParentUID);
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
		/// Waypoint position notifications; unlike the vehicle and device handlers, no subscription
		/// switch is checked here.
		/// </summary>
		public void WayPointObservationsHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				try
				{
					ReferenceFramePositionChangedEventArgs e = ea as ReferenceFramePositionChangedEventArgs;
					if (e == null)
					{
						return;
					}

					// Lock for read on the subscribed-to dictionary, so it won't be changed 
					// while we're querying it
					using (m_ObservationsSubscribedToLock.EnterRead())
					{
                        if (e.Position != null &&
                            e.Position.ParentUID != null)
						{
							// Positions without a valid time are stamped with PCInstrumentTime.Now
							// before forwarding, so they pass PositionHandler's timestamp check
							// instead of being dropped.
							if (!e.Position.TimeStamp.IsValid)
							{
								e.Position.TimeStamp = PCInstrumentTime.Now;
							}
							// The observation's own ParentUID and the event's RelativeTo form the
							// key, as in the vehicle case.
							PositionHandler(e.Position, e.Position.ParentUID, e.RelativeTo);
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
		/// Beacon position notifications, handled the same way as waypoints, including the missing
		/// switch check.
		/// </summary>
		public void BeaconObservationsHandler(object sender, IList<EventArgs> eaList)
		{
			foreach (EventArgs ea in eaList)
			{
				try
				{
					ReferenceFramePositionChangedEventArgs e = ea as ReferenceFramePositionChangedEventArgs;
					if (e == null)
					{
						return;
					}

					// Lock for read on the subscribed-to dictionary, so it won't be changed 
					// while we're querying it
					using (m_ObservationsSubscribedToLock.EnterRead())
					{
                        if (e.Position != null &&
                            e.Position.ParentUID != null)
						{
							// Same fallback to the current instrument time as for waypoints.
							if (!e.Position.TimeStamp.IsValid)
							{
								e.Position.TimeStamp = PCInstrumentTime.Now;
							}
							PositionHandler(e.Position, e.Position.ParentUID, e.RelativeTo);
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
		/// Event handler for device observations. Note that the value for the 'time' of the observation
		/// will be provided through this event as a 'system time', not as a 'common time'.
		/// </summary>
		/// <param name="sender">The device raising the event</param>
		/// <param name="eaList">the arguments including time and new value</param>
		public void DeviceObservationsHandler(object sender, IList<EventArgs> eaList)
		{
			// Unpacks one device batch; each observation is routed by the interface it implements,
			// so one observation implementing several interfaces is offered to several handlers,
			// in the order pitch/roll, heading, lat/long, depth, temperature, water current,
			// noise.
			foreach (EventArgs ea in eaList)
			{
				// if not allowed, abort
				if (m_SubscriptionControl.NotAllowed("Allow_LG_DeviceObservationsHandler"))
					return;

				try
				{
                    // The fully qualified type picks the DeviceManager.Interface args; items of
                    // any other type are skipped without ending the batch.
                    DeviceManager.Interface.DeviceObservationEventArgs e = ea as DeviceManager.Interface.DeviceObservationEventArgs;

					if (e != null)
					{
						// Lock for read on the subscribed-to dictionary, so it won't be changed 
						// while we're querying it
						using (m_ObservationsSubscribedToLock.EnterRead())
						{
                            // The read lock is held for the whole batch item, so every subscriber
                            // callback runs before a subscribe or unsubscribe can proceed.
                            var deviceObs = e.DeviceObservations;

						        // PITCH/ROLL
				                IEnumerable<IPitchRollObs> prObs = deviceObs.OfType<IPitchRollObs>();
				                // SourceUID is cast with as; a source that is not a
				                // ReferenceFrameUID becomes null and then matches only keys with a
				                // null source.
				                foreach (IPitchRollObs prObService in prObs)
				                {
				                    PitchRollHandler(prObService, prObService.SourceUID as ReferenceFrameUID);
				                }

				                // HEADING
				                IEnumerable<IHeadingObs> headObs = deviceObs.OfType<IHeadingObs>();
				                // Heading observations from devices go through the same handler as
				                // vehicle headings.
				                foreach (IHeadingObs headObService in headObs)
				                {
				                    HeadingHandler(headObService, headObService.SourceUID as ReferenceFrameUID);
				                }

				                // POSITION
				                IEnumerable<ILatLongObs> latLongObs = deviceObs.OfType<ILatLongObs>();
				                // GPS observations arrive here too; LatLongHandler tells them
				                // apart to also deliver HDOP.
				                foreach (ILatLongObs latLongObsService in latLongObs)
				                {
				                    LatLongHandler(latLongObsService, latLongObsService.SourceUID as ReferenceFrameUID);
				                }

				                // DEPTH
				                IEnumerable<IDepthObs> depthObs = deviceObs.OfType<IDepthObs>();
				                // Depth values are forwarded as reported, with no sign change,
				                // unlike the Z coordinate in PositionHandler.
				                foreach (IDepthObs depthObservation in depthObs)
				                {
				                    DepthHandler(depthObservation, depthObservation.SourceUID as ReferenceFrameUID);
				                }

				                // TEMPERATURE
				                IEnumerable<ITemperatureObs> temperatureObs = deviceObs.OfType<ITemperatureObs>();
				                // Temperature readings are forwarded to matching subscriptions
				                // with their converted timestamp.
				                foreach (ITemperatureObs temperatureObsService in temperatureObs)
				                {
				                    TemperatureHandler(temperatureObsService, temperatureObsService.SourceUID as ReferenceFrameUID);
				                }

				                // WATER CURRENT
				                IEnumerable<IWaterCurrentObs> wcObs = deviceObs.OfType<IWaterCurrentObs>();
				                // Water-current observations go through an extra computation step
				                // before delivery.
				                foreach (IWaterCurrentObs wcObsService in wcObs)
				                {
				                    WaterCurrentHandler(wcObsService, wcObsService.SourceUID as ReferenceFrameUID);
				                }

				                // BEACON NOISE MEASURMENT
				                IEnumerable<INoiseMeasurmentObs> noiseObs = deviceObs.OfType<INoiseMeasurmentObs>();
				                // Noise observations feed three subtypes: gain, level and noise.
				                foreach (INoiseMeasurmentObs noiseSensorObs in noiseObs)
				                {
				                    NoiseMeasurementHandler(noiseSensorObs, noiseSensorObs.SourceUID as ReferenceFrameUID);
                                }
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
		/// Sends one grid position to every matching subscription. Callers hold the read lock. A
		/// subscription receives a value only if its observation type matches the filter that
		/// produced the position and its subtype picks one coordinate or standard deviation.
		/// </summary>
		private void PositionHandler(IGridPositionObs gridPositionObs, ReferenceFrameUID observationSourceUID, ReferenceFrameUID withRespectToRfUID)
		{
			// Observations without a valid time are dropped; waypoint and beacon callers have
			// already stamped such positions, while vehicle positions are dropped here.
			if (!gridPositionObs.TimeStamp.IsValid)
			{
				return;
			}

			// Unlike the attitude handlers, this lookup uses ContainsKey and returns quietly
			// instead of relying on a caught exception.
			ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID, withRespectToRfUID);
			if (!m_ObservationsSubscribedTo.ContainsKey(key))
			{
				return;
			}
			List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
			
			// Converted once and shared by every delivery in this call.
			CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(gridPositionObs.TimeStamp);

			foreach(ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
			{
				if (ossD.ObservationDataEvent != null)
				{
					ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
					// The key already matched on these two UIDs; the check repeats it per entry.
					if (oss.ObservationSourceUID == observationSourceUID && oss.WithRespectToUID == withRespectToRfUID)
					{
						// Pairs each position type with its filter: e.g. a position whose
						// FilterUID equals m_LSQFilterID only reaches XPosition subscriptions,
						// never KalmanZPosition ones.
						if ((oss.ObservationType == EObservationType.KalmanZPosition && gridPositionObs.FilterUID == m_KalmanFilterID) ||
						    (oss.ObservationType == EObservationType.XPosition && gridPositionObs.FilterUID == m_LSQFilterID) ||
						    (oss.ObservationType == EObservationType.InsZPosition && gridPositionObs.FilterUID == m_INSFilterID))
						{
							// The subtype picks one value; a coordinate goes out only if its valid
							// flag is set, so a subscription for X gets nothing when XValid is
							// false.
							if (gridPositionObs.XValid && oss.ObservationSubType == EObservationSubType.XPosition)
							{
								ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, gridPositionObs.X);
								ossD.ObservationDataEvent(this, ea);
							}
							else if (gridPositionObs.YValid && oss.ObservationSubType == EObservationSubType.YPosition)
							{
								ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, gridPositionObs.Y);
								ossD.ObservationDataEvent(this, ea);
							}
							else if (gridPositionObs.ZValid && oss.ObservationSubType == EObservationSubType.ZPosition)
							{
								// Z is sent with its sign flipped: a Z of 12.5 reaches the client
								// as -12.5.
								ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, -1 * gridPositionObs.Z);
								ossD.ObservationDataEvent(this, ea);
							}
							else if (oss.ObservationSubType == EObservationSubType.HorizontalPositionSD)
							{
								// Standard deviations are sent without any validity check.
								ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, gridPositionObs.HorizontalPositionSD);
								ossD.ObservationDataEvent(this, ea);
							}
							else if (oss.ObservationSubType == EObservationSubType.VerticalPositionSD)
							{
								ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, gridPositionObs.VerticalPositionSD);
								ossD.ObservationDataEvent(this, ea);
							}
						}
					}
				}
			}

			// Updated after every call that gets past the early returns, even if no subscription
			// received a value.
			m_LastAdded = timestamp;
			m_LastFilterUID = gridPositionObs.FilterUID;
		}

		/// <summary>
		/// Sends pitch or roll to subscriptions keyed on the source with a null frame whose
		/// observation type the concrete observation can satisfy, e.g. PhiPitch or PsiRoll for any
		/// IPitchRollObs.
		/// </summary>
		private void PitchRollHandler(IPitchRollObs pitchRollObs, ReferenceFrameUID observationSourceUID)
		{
			if (!pitchRollObs.TimeStamp.IsValid)
			{
				return;
			}
			// Converted before the lookup, so the conversion also runs when no one is subscribed.
			CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(pitchRollObs.TimeStamp);
			// The key has a null frame, so only subscriptions registered without WithRespectToUID
			// are found.
			ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID);

			List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = null;
			try
			{
				// The indexer throws KeyNotFoundException when no such key exists; the catch logs
				// it and drops the observation.
				listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
			}
			catch (Exception ex)
			{
                WindowsEvent.Log("PitchRollHandler Key doesnt exist");
				return;
			}

			foreach(ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
			{
				if (ossD.ObservationDataEvent != null)
				{
					ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
					// The type filter comes from the interfaces the runtime type implements, so an
					// object that also implements IPitchRollHeadingObs matches PsiRollPhiPitch
					// subscriptions as well.
					if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(pitchRollObs.GetType()).Contains(oss.ObservationType))
					{
						// Pitch and roll each need their own valid flag; a subscriber for the
						// other subtype receives nothing.
						if (pitchRollObs.PitchValid && oss.ObservationSubType == EObservationSubType.Pitch)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, pitchRollObs.Pitch);
							ossD.ObservationDataEvent(this, ea);
						}
						else if (pitchRollObs.RollValid && oss.ObservationSubType == EObservationSubType.Roll)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, pitchRollObs.Roll);
							ossD.ObservationDataEvent(this, ea);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Same lookup and type matching as PitchRollHandler, delivering only the Heading subtype
		/// and only when HeadingValid is set.
		/// </summary>
		private void HeadingHandler(IHeadingObs headingObs, ReferenceFrameUID observationSourceUID)
		{
			if (!headingObs.TimeStamp.IsValid)
			{
				return;
			}
			CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(headingObs.TimeStamp);
			ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID);
			List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = null;
			try
			{
				listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
			}
			catch(Exception ex)
			{
                WindowsEvent.Log("HeadingHandler Key doesnt exist");
				return;
			}

			foreach(ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
			{
				if (ossD.ObservationDataEvent != null)
				{
					ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
					// Any IHeadingObs satisfies both LSQThetaHeading and INSThetaHeading
					// subscriptions through the association table.
					if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(headingObs.GetType()).Contains(oss.ObservationType))
					{
						if (headingObs.HeadingValid && oss.ObservationSubType == EObservationSubType.Heading)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, headingObs.Heading);
							ossD.ObservationDataEvent(this, ea);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern for depth, delivered under the DepthObservable subtype when the
		/// observation's Valid flag is set.
		/// </summary>
		private void DepthHandler(IDepthObs depthObs, ReferenceFrameUID observationSourceUID)
		{
			if (!depthObs.TimeStamp.IsValid)
			{
				return;
			}
			CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(depthObs.TimeStamp);
			ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID);
			List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = null;
			try
			{
				listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
			}
			catch(Exception ex)
			{
                WindowsEvent.Log("DepthHandler Key doesnt exist");
				return;
			}

			foreach(ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
			{
				if (ossD.ObservationDataEvent != null)
				{
					ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
					if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(depthObs.GetType()).Contains(oss.ObservationType))
					{
						// Depth goes out unchanged, unlike the sign-flipped Z in PositionHandler.
						if (depthObs.Valid && oss.ObservationSubType == EObservationSubType.DepthObservable)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, depthObs.Depth);
							ossD.ObservationDataEvent(this, ea);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Same pattern for temperature, delivered under the Temperature subtype when Valid is set.
		/// </summary>
		private void TemperatureHandler(ITemperatureObs temperatureObs, ReferenceFrameUID observationSourceUID)
		{
			if (!temperatureObs.TimeStamp.IsValid)
			{
				return;
			}
			CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(temperatureObs.TimeStamp);
			ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID);
			List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = null;
			try
			{
				listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
			}
			catch(Exception ex)
			{
				WindowsEvent.Log("Temperature Handler Key doesnt exist");
				return;
			}

			foreach (ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
			{
				if (ossD.ObservationDataEvent != null)
				{
					ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
					if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(temperatureObs.GetType()).Contains(oss.ObservationType))
					{
						// Both the observation's Valid flag and the subtype must match before the
						// value is sent.
						if (temperatureObs.Valid && oss.ObservationSubType == EObservationSubType.Temperature)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, temperatureObs.Temperature);
							ossD.ObservationDataEvent(this, ea);
						}
					}
				}
			}
		}

        /// <summary>
        /// Turns raw sensor beam data into a current speed and heading, rotates the heading by the
        /// configured offsets, and delivers speed or heading depending on the subtype.
        /// </summary>
        private void WaterCurrentHandler(IWaterCurrentObs wcObs, ReferenceFrameUID observationSourceUID)
        {
            if (!wcObs.TimeStamp.IsValid)
            {
                return;
            }
            CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(wcObs.TimeStamp);
            ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID);
            List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = null;
            try
            {
                listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
            }
            catch (Exception ex)
            {
                WindowsEvent.Log("Temperature Handler Key doesnt exist");
                return;
            }

            foreach (ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
            {
                if (ossD.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
                    if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(wcObs.GetType()).Contains(oss.ObservationType))
                    {
                        // Data must be both Available and Valid; otherwise nothing is sent for
                        // this entry.
                        if (wcObs.WaterCurrentSensorDataCollection.Available &&
                            wcObs.WaterCurrentSensorDataCollection.Valid)
                        {
                            double currentSpeed = 0;
                            double heading = 0;
                            double verticalCurrent = 0;

                            // Calculating the current speed and heading for a certain time
                            double magneticDeviation = 0d;
                            // Computed separately for each matching subscription, with magnetic
                            // deviation fixed at 0; the vertical component is computed but never
                            // delivered.
                            Aquadopp.AquadoppResolver.CalculateWaterCurrentFromBeamData(wcObs.WaterCurrentSensorDataCollection, magneticDeviation, out currentSpeed, out heading, out verticalCurrent);

                            double fullRotation = 360.0;
                            // The rotation is the sum of three offsets: the device frame's
                            // riser-profiling offset, the physical riser-to-BOP offset and the BOP
                            // heading; the source frame is cast to IDeviceReferenceFrame for the
                            // first one.
                            double riserToVehicleHeading = (m_ReferenceFrameManager.GetReferenceFrame(oss.ObservationSourceUID) as IDeviceReferenceFrame).GetRiserProfilingHeadingOffsetToRiser() +
                            m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset() +
                            m_ReferenceFrameManager.GetPhysicalBOPHeading();
                            // Wraps the rotated heading into degrees by adding one full turn
                            // before the modulo: a heading of 350 with an offset of 20 gives 730 %
                            // 360 = 10, and 10 with an offset of -30 gives 340. The result stays
                            // in 0 to 360 while heading plus offset is above -360.
                            heading = (heading + riserToVehicleHeading + fullRotation) % fullRotation;

                            //Final check which observation is subscribed and will get the calculated value
                            if (oss.ObservationSubType == EObservationSubType.WaterCurrentSpeeds)
                            {
                                // Speed is sent as computed; only the heading is rotated.
                                ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, currentSpeed);
                                ossD.ObservationDataEvent(this, ea);
                            }
                            else if (oss.ObservationSubType == EObservationSubType.WaterCurrentHeadings)
                            {
                                ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, heading);
                                ossD.ObservationDataEvent(this, ea);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sends latitude, longitude, altitude or the horizontal SD from a lat/long observation;
        /// for GPS observations it also sends HDOP.
        /// </summary>
        private void LatLongHandler(ILatLongObs latLongObs, ReferenceFrameUID observationSourceUID)
		{
			if (!latLongObs.TimeStamp.IsValid)
			{
				return;
			}
			CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(latLongObs.TimeStamp);
			ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID);
			List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = null;
			try
			{
				listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
			}
			catch(Exception ex)
			{
                WindowsEvent.Log("PositionHandler Key doesnt exist");
				return;
			}

			foreach(ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
			{
				if (ossD.ObservationDataEvent != null)
				{
					ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
					// Lat, long and altitude each need their own valid flag; the horizontal SD is
					// sent with no check.
					if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(latLongObs.GetType()).Contains(oss.ObservationType))
					{
						if (latLongObs.LatitudeValid && oss.ObservationSubType == EObservationSubType.Latitude)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, latLongObs.Latitude);
							ossD.ObservationDataEvent(this, ea);
						}
						else if (latLongObs.LongitudeValid && oss.ObservationSubType == EObservationSubType.Longitude)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, latLongObs.Longitude);
							ossD.ObservationDataEvent(this, ea);
						}
						else if (latLongObs.AltitudeValid && oss.ObservationSubType == EObservationSubType.Altitude)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, latLongObs.Altitude);
							ossD.ObservationDataEvent(this, ea);
						}
						else if (oss.ObservationSubType == EObservationSubType.HorizontalPositionSD)
						{
							ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, latLongObs.HorizontalPositionSD);
							ossD.ObservationDataEvent(this, ea);
						}
					}

                    // Runs for every entry with a delegate, outside the block above, so a GPS
                    // observation can also satisfy a LatLongAlt HDOP subscription that the first
                    // block skips.
                    if (latLongObs is IGPSLatLongObs)
                    {
                        IGPSLatLongObs gpsLatLongObs = latLongObs as IGPSLatLongObs;
                        // Same source and type checks, repeated on the GPS interface.
                        if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(gpsLatLongObs.GetType()).Contains(oss.ObservationType))
                        {
                            // HDOP is sent without any validity check.
                            if (oss.ObservationSubType == EObservationSubType.GPSHDOP)
                            {
                                ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, gpsLatLongObs.HDOP);
                                ossD.ObservationDataEvent(this, ea);
                            }
                        }
                    }
                }
            }
		}

        /// <summary>
        /// Sends one of three wideband noise figures, chosen by subtype, with no validity flag
        /// checked.
        /// </summary>
        private void NoiseMeasurementHandler(INoiseMeasurmentObs noiseObs, ReferenceFrameUID observationSourceUID)
        {
            if (!noiseObs.TimeStamp.IsValid)
            {
                return;
            }
            CommonTime timestamp = m_TimeProvider.ConvertToCommonTime(noiseObs.TimeStamp);
            ObservationSubscriptionKey key = new ObservationSubscriptionKey(observationSourceUID);
            List<ObservationSubscriptionSourceAndItsDelegate> listOfSubscriptionSources = null;
            try
            {
                listOfSubscriptionSources = m_ObservationsSubscribedTo[key];
            }
            catch (Exception ex)
            {
                WindowsEvent.Log("PositionHandler Key doesnt exist");
                return;
            }

            foreach (ObservationSubscriptionSourceAndItsDelegate ossD in listOfSubscriptionSources)
            {
                if (ossD.ObservationDataEvent != null)
                {
                    ObservationSubscriptionSource oss = ossD.ObservationSubscriptionSource;
                    // Only WidebandGaindB is linked to INoiseMeasurmentObs in the table, so only
                    // subscriptions of that observation type get any of the three values.
                    if (oss.ObservationSourceUID == observationSourceUID && GetObservationTypeEnumsFromInterfaceType(noiseObs.GetType()).Contains(oss.ObservationType))
                    {
                        // Gain, level and noise each go to the subscription whose subtype asks for
                        // that figure.
                        if (oss.ObservationSubType == EObservationSubType.NoiseWideBandGain)
                        {
                            ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, noiseObs.WidebandGaindB);
                            ossD.ObservationDataEvent(this, ea);
                        }
                        else if (oss.ObservationSubType == EObservationSubType.NoiseWideBandLevel)
                        {
                            ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, noiseObs.WidebandLeveldB);
                            ossD.ObservationDataEvent(this, ea);
                        }
                        else if (oss.ObservationSubType == EObservationSubType.NoiseWideBandNoise)
                        {
                            ObservationDataEventArgs ea = new ObservationDataEventArgs(oss, timestamp, noiseObs.WidebandNoisedB);
                            ossD.ObservationDataEvent(this, ea);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Scans the whole table and collects every enum whose interface the given runtime type
        /// implements, e.g. an IGridPositionObs gives XPosition, KalmanZPosition and InsZPosition.
        /// A type matching nothing returns an empty list, so no subscription matches.
        /// </summary>
        private List<EObservationType> GetObservationTypeEnumsFromInterfaceType(Type type)
		{
			var enums = new List<EObservationType>();

			foreach (ObservationTypeEnumToTypeAssociation association in m_ObservationTypeToEnumAssociations)
			{
				// IsAssignableFrom accepts the concrete observation class, so one object
				// implementing several observation interfaces collects the enums for all of them.
				if (association.ObservationType.IsAssignableFrom(type))
				{
					enums.Add(association.ObservationTypeEnum);
				}
			}

			return enums;
		}

		/// <summary>
		/// Reverse lookup that returns the first table row for the enum, or null when the enum is
		/// not listed; since each enum appears once, the result is unique.
		/// </summary>
		private Type GetObservationInterfaceTypeFromEnumType(EObservationType eType)
		{
			Type matchType = null;

			foreach (ObservationTypeEnumToTypeAssociation association in m_ObservationTypeToEnumAssociations)
			{
				if (association.ObservationTypeEnum == eType)
				{
					matchType = association.ObservationType;
					break;
				}
			}

			return matchType;
		}



		/// <summary>
		/// Returns null for every device type, so callers must handle a null list.
		/// </summary>
		public List<DeviceTypeInformation> GetAvailableDevices(Type deviceType)
		{
			return null;
		}

		/// <summary>
		/// Also returns null whatever type is asked for.
		/// </summary>
		public List<IDevice> GetDevicesByType(Type deviceType)
		{
			return null;
		}

		/// <summary>
		/// Has an empty body, so calls have no effect.
		/// </summary>
		public void InvokeBeaconTableWithAddBeaconWizard(ReferenceFrameUID parentUID)
		{
		}

		/// <summary>
		/// Opens the add-device window modally over formOwner, on the proxy's device provider,
		/// frame manager and transaction log.
		/// </summary>
		public void InvokeAddDeviceWindow(Form formOwner, ReferenceFrameUID parentUID, Type suggestedDeviceType)
		{
			Ixmebex.CommsPortUI.AddDeviceWindow adw = new Ixmebex.CommsPortUI.AddDeviceWindow();
			new System.Windows.Interop.WindowInteropHelper(adw).Owner = formOwner.Handle;
			adw.Initialize(m_DeviceProvider, m_ReferenceFrameManager, m_UserTransactionLog, parentUID, suggestedDeviceType);
			adw.ShowDialog();
		}

		/// <summary>
		/// Returns null when the UID is null, no manager is set, or the frame is unknown to the
		/// manager.
		/// </summary>
		public IReferenceFrame GetReferenceFrame(ReferenceFrameUID uid)
		{
			IReferenceFrame refFrame = null;
			if (uid != null && m_ReferenceFrameManager != null)
			{
				refFrame = m_ReferenceFrameManager.GetReferenceFrame(uid);
			}

			return refFrame;
		}
	}
}
