/*
 * Keeps the positioning-frame tree in m_AllReferenceFrames, keyed by UID, where each frame knows
 * its parent UID and its children, and answers queries by walking that tree. The walks find
 * top-level parents, collect sub-trees that can skip cloaked branches, and decide whether GPS or a
 * USBL transceiver may be enabled. FireDeviceListChangedEvent rebuilds one device list per visible
 * root frame and recomputes m_bDoingAcoustics, which IsSystemTrackingAcoustically and the UI lock
 * then read. User display categories live in m_UICategoryDictionary, keyed by a long ID. Almost
 * every change ends by firing a typed event and then FireJobSave, which raises the save request
 * only when this unit is active.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Filters;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Tracking;
using Ixmebex.UID;
using Ixmebex.NTracker;

namespace Ixmebex.NReferenceFrame
{
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        #region API

        /// <summary>
        /// True only when the last device-list rebuild found an acoustic setup and tracking is not
        /// suspended. Here m_bDoingAcoustics changes only in FireDeviceListChangedEvent, so after a
        /// tree change this answer stays stale until that method runs again.
        /// </summary>
        public virtual bool IsSystemTrackingAcoustically()
        {
            return m_bDoingAcoustics && !m_bSuspendAcousticTracking;
        }

        public void SetSuspendAcousticTracking(bool bSuspended)
        {
            // Setting the same value again does nothing, so the manager-changed event and the job
            // save after it fire only on a real change.
            if (m_bSuspendAcousticTracking != bSuspended)
            {
                m_bSuspendAcousticTracking = bSuspended;

                FireReferenceFrameManagerChanged(new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.SuspendAcousticTracking), true);
            }
        }

        /// <summary>
        /// GPS is refused as soon as one beacon frame resolves to a top-level array or beacon
        /// group. A beacon whose root is a vessel, or that is a root itself, does not block it, and
        /// with no beacons at all the answer is true. Example: beacon B under array A has top-level
        /// A, so the result is false.
        /// </summary>
        public bool IsItPermissableToEnableGPS()
        {
            bool bIsItPermissableToEnableGPS = true;
            List<ReferenceFrameUID> arrayandgroupbeaconreferenceframes = GetReferenceFramesByType(typeof(BeaconDeviceUID));
            foreach (var referenceframeuid in arrayandgroupbeaconreferenceframes)
            {
                // Walks up through any depth of nesting, so a beacon under a sub-frame of an array
                // still resolves to the array.
                ReferenceFrameUID topmostreferenceframe = GetTopLevelParent(referenceframeuid);
                if (topmostreferenceframe is ArrayReferenceFrameUID ||
                    topmostreferenceframe is BeaconGroupReferenceFrameUID)
                {
                    bIsItPermissableToEnableGPS = false;
                    break;
                }
            }
            return bIsItPermissableToEnableGPS;
        }

        /// <summary>
        /// A transceiver in implied responder mode is always allowed. Otherwise USBL is allowed
        /// only if every visible transceiver that is not in that mode has the same top-level parent
        /// as the given frame. Example: T1 on vessel V and T2 on vessel W; asking for T1 gives V
        /// while T2 gives W, so the result is false.
        /// </summary>
        public bool IsItPermissableToEnableUSBLTransceiver(ReferenceFrameUID transceiverOrVehicleUID)
        {
            IDevice device = GetDevice(transceiverOrVehicleUID as DeviceUID);
            if (device != null)
            {
                DeviceProperties properties = device.GetPropertiesCopy();
                // Only TransceiverProperties carry the responder-mode flag, so any other property
                // type falls through to the tree comparison below.
                if (properties is TransceiverProperties)
                {
                    if (((TransceiverProperties)properties).ImpliedResponderMode)
                    {
                        return true;
                    }
                }
            }

            bool bIsItPermissableToEnableUSBL = true;
            // Computed once, outside the loop. If the given UID is not in the tree this is null,
            // and then any non-responder transceiver that is in the tree makes the answer false.
            ReferenceFrameUID topmostreferenceframeToConsider = GetTopLevelParent(transceiverOrVehicleUID);
            List<ReferenceFrameUID> referenceframes = GetAllReferenceFrames(true); // just the visible reference-frames
            foreach (var referenceframe in referenceframes)
            {
                if (referenceframe is TransceiverDeviceUID)
                {
                    IDevice transceiver = GetDevice(referenceframe as DeviceUID);
                    if (transceiver != null)
                    {
                        DeviceProperties properties = transceiver.GetPropertiesCopy();
                        if (properties is TransceiverProperties)
                        {
                            if (((TransceiverProperties)properties).ImpliedResponderMode)
                            {
                                continue; // ignore everything in implied responder-mode; i.e. dummy surface transceiver, or fixed transceiver
                            }
                        }
                    }
                    // The transceiver being asked about resolves to its own top-level parent, so
                    // it never blocks its own enabling.
                    ReferenceFrameUID topmostreferenceframeToCompareTo = GetTopLevelParent(referenceframe);
                    if (topmostreferenceframeToCompareTo != topmostreferenceframeToConsider)
                    {
                        bIsItPermissableToEnableUSBL = false; // cannot be permissible, as the reference-frame found is not within the same (possibly downstream) tree as the beaconUID considered
                        break;
                    }
                }
            }
            return bIsItPermissableToEnableUSBL;
        }

        /// <summary>
        /// A null UID and an unknown UID both give null rather than throwing, because TryGetValue
        /// leaves reference null on a miss.
        /// </summary>
        public virtual IReferenceFrame GetReferenceFrame(ReferenceFrameUID uid)
        {
            IReferenceFrame reference = null;
            if (uid != null)
            {
                m_AllReferenceFrames.TryGetValue(uid, out reference);
            }
            return reference;
        }

        /// <summary>
        /// The list starts with UID itself and then gives every descendant depth first, whether
        /// cloaked or not.
        /// </summary>
        public virtual List<ReferenceFrameUID> GetSubReferenceFrames(ReferenceFrameUID UID)
        {
            return GetSubReferenceFrames(UID, false);
        }

        /// <summary>
        /// Same walk, but a frame whose combined cloak is set is dropped together with its whole
        /// sub-tree.
        /// </summary>
        public virtual List<ReferenceFrameUID> GetUncloakedSubReferenceFrames(ReferenceFrameUID UID)
        {
            return GetSubReferenceFrames(UID, true);
        }

        /// <summary>
        /// Recurses up the parent chain until it reaches a frame with no parent, then returns that
        /// frame's UID. It returns null when uid is null or not in the tree, and also when a parent
        /// named along the chain is missing. Example: beacon B under array A, where A has no
        /// parent, gives A; a parentless frame gives itself.
        /// </summary>
        public virtual ReferenceFrameUID GetTopLevelParent(ReferenceFrameUID uid)
        {
            ReferenceFrameUID parentUID = null;
            IReferenceFrame referenceFrame = GetReferenceFrame(uid);
            if (referenceFrame != null)
            {
                if (referenceFrame.GetParentUID() != null)
                {
                    parentUID = GetTopLevelParent(referenceFrame.GetParentUID());
                }
                else
                {
                    parentUID = uid; // this is the top-level
                }
            }
            return parentUID;
        }

        public virtual ReferenceFrameUID GetTopMostReferenceFrameFromDevice(DeviceUID DeviceUID)
        {
            ReferenceFrameUID topmostReferenceFrameUID = null;
            // A DeviceUID is also a ReferenceFrameUID, so the device's own frame is where the
            // upward walk starts.
            ReferenceFrameUID referenceFrameUID = DeviceUID;
            if (referenceFrameUID != null)
            {
                topmostReferenceFrameUID = GetTopLevelParent(referenceFrameUID);
            }
            return topmostReferenceFrameUID;
        }

        /// <summary>
        /// An exception from the type query is logged, and the answer then falls back to false.
        /// </summary>
        public bool WorldReferenceFrameExists()
        {
            bool bWorldReferenceFrameExists = false;
            try
            {
                List<ReferenceFrameUID> lstWorldUIDReferenceFrames = GetReferenceFramesByType(typeof(WorldReferenceFrameUID));
                if (lstWorldUIDReferenceFrames != null && lstWorldUIDReferenceFrames.Count > 0)
                {
                    bWorldReferenceFrameExists = true;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 41035);
            }
            return bWorldReferenceFrameExists;
        }

        /// <summary>
        /// When several DP reference waypoint frames exist, the first in the type query's list is
        /// taken. The result is null when there are none or when the query throws.
        /// </summary>
        public virtual DPRefWayPointReferenceFrameUID GetDPRefWayPointUID()
        {
            DPRefWayPointReferenceFrameUID dpRefWayPointReferenceFrameUID = null;
            try
            {
                List<ReferenceFrameUID> lstDPRefWayPointUIDReferenceFrames = GetReferenceFramesByType(typeof(DPRefWayPointReferenceFrameUID));
                if (lstDPRefWayPointUIDReferenceFrames != null && lstDPRefWayPointUIDReferenceFrames.Count > 0)
                {
                    dpRefWayPointReferenceFrameUID = lstDPRefWayPointUIDReferenceFrames[0] as DPRefWayPointReferenceFrameUID;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 41094);
            }
            return dpRefWayPointReferenceFrameUID;
        }

        /// <summary>
        /// Collects the parent vehicle of every INS device that offers a lat/long observable. An
        /// INS with no such observable, or whose parent is not a vehicle frame, is skipped. A
        /// vehicle carrying two such units appears twice. If an exception occurs it is logged, and
        /// the vehicles gathered up to that point are returned.
        /// </summary>
        public virtual List<VehicleReferenceFrameUID> GetAllINSParentVehicles()
        {
            List<VehicleReferenceFrameUID> insVehicleUIDsWithLatLongObservables = new List<VehicleReferenceFrameUID>();
            try
            {
                List<ReferenceFrameUID> lstINSUIDReferenceFrames = GetReferenceFramesByType(typeof(INSDeviceUID));
                if (lstINSUIDReferenceFrames != null)
                {
                    foreach (ReferenceFrameUID referenceFrameUID in lstINSUIDReferenceFrames)
                    {
                        IDevice device = GetDevice(referenceFrameUID as INSDeviceUID);
                        if (device != null &&
                            device.GetDeviceObservables().Contains(typeof(ILatLongObs)))
                        {
                            // The parent is only kept when it is a vehicle frame, because the
                            // as-cast gives null for any other parent type.
                            VehicleReferenceFrameUID vehicleReferenceFrameUID = GetReferenceFrame(referenceFrameUID).GetParentUID() as VehicleReferenceFrameUID;
                            if (vehicleReferenceFrameUID != null)
                            {
                                insVehicleUIDsWithLatLongObservables.Add(vehicleReferenceFrameUID);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return insVehicleUIDsWithLatLongObservables;
        }

        /// <summary>
        /// A beacon may be set to calibrating when the caller says it can be positioned in the
        /// world, or when it sits in an array next to another beacon that is already FIXED. The
        /// array check runs first and short-circuits the flag.
        /// </summary>
        public bool CanSetBeaconToCalibrating(BeaconDeviceUID uid, bool bWorldPositionable)
        {
            return IsThisBeaconInAnArrayWithAnotherFixedBeacon(GetReferenceFrame(uid)) ||
                   bWorldPositionable;
        }

        /// <summary>
        /// A null or unknown UID yields an empty string.
        /// </summary>
        public virtual string GetReferenceFrameName(ReferenceFrameUID uid)
        {
            string strReferenceFrameName = string.Empty;
            IReferenceFrame referenceFrame = GetReferenceFrame(uid);
            if (referenceFrame != null)
            {
                strReferenceFrameName = referenceFrame.GetName();
            }
            return strReferenceFrameName;
        }

        #endregion API

        #region Protected Virtual Methods

        /// <summary>
        /// Roots are frames with no parent. With bRequireUncloaked, only roots whose own cloak flag
        /// is clear are kept. The order follows the dictionary's enumeration.
        /// </summary>
        protected List<ReferenceFrameUID> GetTopLevelReferenceFrames(bool bRequireUncloaked)
        {
            List<ReferenceFrameUID> parentUIDs = new List<ReferenceFrameUID>();
            foreach (var iRefPair in m_AllReferenceFrames)
            {
                if (iRefPair.Value.GetParentUID() == null)
                {
                    if (!bRequireUncloaked || !iRefPair.Value.GetCloak())
                    {
                        parentUIDs.Add(iRefPair.Key);
                    }
                }
            }
            return parentUIDs;
        }

        /// <summary>
        /// Pre-order depth-first walk, so the frame is added before its children and index 0 is UID
        /// whenever the frame exists. With bRequireUncloaked, a frame whose combined cloak is set
        /// stops the recursion and leaves out its whole sub-tree. A child UID missing from the tree
        /// adds nothing.
        /// </summary>
        protected List<ReferenceFrameUID> GetSubReferenceFrames(ReferenceFrameUID UID, bool bRequireUncloaked)
        {
            List<ReferenceFrameUID> lstReferenceFrameUIDs = new List<ReferenceFrameUID>();
            if (UID != null)
            {
                IReferenceFrame referenceFrame = GetReferenceFrame(UID);
                if (referenceFrame != null)
                {
                    if (!bRequireUncloaked ||
                        !referenceFrame.GetCombinedCloak())
                    {
                        lstReferenceFrameUIDs.Add(UID);
                        foreach (ReferenceFrameUID iChildID in referenceFrame.GetChildren())
                        {
                            lstReferenceFrameUIDs.AddRange(GetSubReferenceFrames(iChildID, bRequireUncloaked));
                        }
                    }
                }
            }
            return lstReferenceFrameUIDs;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// True only when the given frame is a beacon directly under an array and another beacon
        /// child of that same array is in the FIXED state. Example: array A holds B1, the beacon
        /// being checked, and B2, which is FIXED, so the result is true. If B2 were still
        /// calibrating the result would be false.
        /// </summary>
        protected bool IsThisBeaconInAnArrayWithAnotherFixedBeacon(IReferenceFrame iBeaconRFToExclude)
        {
            bool bIsThisBeaconInAnArrayWithAnotherFixedBeacon = false;

            // Only a fixed or calibrating beacon in an array can engender the tracker entering acoustic mode, so exclude mobile beacons (or beacons not in an array)
            if (iBeaconRFToExclude != null &&
                iBeaconRFToExclude.GetParentUID() != null &&
                iBeaconRFToExclude.GetUID() is BeaconDeviceUID &&
                iBeaconRFToExclude.GetParentUID() is ArrayReferenceFrameUID)
            {
                IReferenceFrame parentArray = GetReferenceFrame(iBeaconRFToExclude.GetParentUID());
                if (parentArray != null)
                {
                    foreach (ReferenceFrameUID childUID in parentArray.GetChildren())
                    {
                        // The UID comparison keeps the beacon under test from counting as its own
                        // fixed partner.
                        if (childUID != null && childUID is BeaconDeviceUID && iBeaconRFToExclude.GetUID() != childUID)
                        {
                            // The pattern match also skips a child UID that has no frame in the
                            // tree.
                            if (GetReferenceFrame(childUID) is IReferenceFrame iBeaconRF && iBeaconRF.GetBeaconCalibrationState() == BeaconCalibrationState.FIXED)
                            {
                                bIsThisBeaconInAnArrayWithAnotherFixedBeacon = true;
                                break;
                            }
                        }
                    }
                }
            }
            return bIsThisBeaconInAnArrayWithAnotherFixedBeacon;
        }

        #endregion

        #region Subscriptions

        public void SubscribeTo_ReferenceFrameAvailability(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameAvailabilityDelegate.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameAvailability(BaseSuperDelegate del)
        {
            m_ReferenceFrameAvailabilityDelegate.UnSubscribeTo(del);
        }

        public void SubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            // Job-save subscribers are registered with a rate of 0, while the other events take a
            // rate from the caller.
            m_JobUpdateEvent.SubscribeTo(JobSaveRequestDelegate, 0);
        }

        public void UnSubscribeToJobUpdateSaveRequest(BaseSuperDelegate JobSaveRequestDelegate)
        {
            m_JobUpdateEvent.UnSubscribeTo(JobSaveRequestDelegate);
        }

        public void SubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            // The job UID tree owns this event, so the subscription is passed on to it rather than
            // held here.
            m_JobUIDTree.SubscribeTo_JobUIDTreeChanged(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_JobUIDTreeChanged(BaseSuperDelegate del)
        {
            m_JobUIDTree.UnSubscribeTo_JobUIDTreeChanged(del);
        }

        public void SubscribeTo_DeviceListChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_DeviceListChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
            // Fires straight after subscribing, so every subscriber, the new one included, gets a
            // freshly built device list. The acoustic flag is also recomputed at this point.
            FireDeviceListChangedEvent();
        }

        public void UnSubscribeTo_DeviceListChanged(BaseSuperDelegate del)
        {
            m_DeviceListChangedEvent.UnSubscribeTo(del);
        }

        public void SubscribeTo_ReferenceFrameBulkAdded(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameBulkAddedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameBulkAdded(BaseSuperDelegate del)
        {
            m_ReferenceFrameBulkAddedEvent.UnSubscribeTo(del);
        }

        public void SubscribeTo_ReferenceFrameAdded(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameAddedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameAdded(BaseSuperDelegate del)
        {
            m_ReferenceFrameAddedEvent.UnSubscribeTo(del);
        }

        public void SubscribeTo_ReferenceFrameDeleted(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameDeletedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameDeleted(BaseSuperDelegate del)
        {
            m_ReferenceFrameDeletedEvent.UnSubscribeTo(del);
        }

        public void SubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_PotentialProblemsWithSettingsEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_PotentialProblemsWithSettings(BaseSuperDelegate del)
        {
            m_PotentialProblemsWithSettingsEvent.UnSubscribeTo(del);
        }

        public void SubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del)
        {
            m_ReferenceFrameChangedEvent.UnSubscribeTo(del);
        }

        /// <summary>
        /// Only BeaconDeviceUID is handled. Any other type is ignored without an error, so that
        /// caller never receives events.
        /// </summary>
        public void SubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, Type type)
        {
            if (type == typeof(BeaconDeviceUID))
            {
                m_BeaconReferenceFrameChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
            }
        }

        public void UnSubscribeTo_ReferenceFrameChanged(BaseSuperDelegate del, Type type)
        {
            if (type == typeof(BeaconDeviceUID))
            {
                m_BeaconReferenceFrameChangedEvent.UnSubscribeTo(del);
            }
        }

        public void SubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameParentChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameParentChanged(BaseSuperDelegate del)
        {
            m_ReferenceFrameParentChangedEvent.UnSubscribeTo(del);
        }

        public void SubscribeTo_ReferenceFrameManagerChanged(BaseSuperDelegate del, long nMaxNotifyRateMs)
        {
            m_ReferenceFrameManagerChangedEvent.SubscribeTo(del, nMaxNotifyRateMs);
        }

        public void UnSubscribeTo_ReferenceFrameManagerChanged(BaseSuperDelegate del)
        {
            m_ReferenceFrameManagerChangedEvent.UnSubscribeTo(del);
        }

        #endregion

        #region Invokes

        /// <summary>
        /// Hands a batch of change args straight to the tracker's filter manager first and then to
        /// the job UID tree, by direct call rather than through a subscription. A null list does
        /// nothing, and either receiver may be absent.
        /// </summary>
        internal void Invoke_Tracker_JobUIDTree_ReferenceFrameChanged(IList<EventArgs> eaList)//BUG16238
        {
            if (eaList != null)
            {
                if (m_Tracker != null)
                {
                    m_Tracker.FilterManagerInterface.ReferenceFramePropertyChangedEventHandler(this, eaList);
                }
                if (m_JobUIDTree != null)
                {
                    m_JobUIDTree.ReferenceFrameChangedHandler(this, eaList);
                }
            }
        }

        /// <summary>
        /// The save request is raised only on the active unit. On a dual-redundant product that
        /// means one of the two active redundancy states; on any other product the unit always
        /// counts as active.
        /// </summary>
        public void FireJobSave(bool bLogSavedJob = true, string sReason = "")
        {
            bool unitIsActive = true;
            if (ProductSettings.SupportsDualRedundancy())
            {
                unitIsActive = SystemManager.Redundancy.State == DualRedundantState.HAP_ACTIVE_NORESPONSEFROMPASSIVE || SystemManager.Redundancy.State == DualRedundantState.HAP_ACTIVE_RESPONSEFROMPASSIVE;
            }

            if (unitIsActive)
            {
                m_JobUpdateEvent.Fire(this, new FireJobSaveEventArgs(PCInstrumentTime.Now, bLogSavedJob)); // time-tag with the PC clock to allow immediate response, even though may seem a bit of a hack
            }
        }

        /// <summary>
        /// Each add and each delete also requests a logged job save, so the saved job keeps up with
        /// changes to the tree.
        /// </summary>
        private void FireReferenceFrameAdded(ReferenceFrameAddedEventArgs ea)
        {
            m_ReferenceFrameAddedEvent.Fire(this, ea);

            FireJobSave(true);
        }

        /// <summary>
        /// A bulk add fires its event but no job save from here.
        /// </summary>
        private void FireReferenceFrameBulkAdded(ReferenceFrameBulkAddedEventArgs ea)
        {
            m_ReferenceFrameBulkAddedEvent.Fire(this, ea);
        }

        private void FireReferenceFrameDeleted(EventArgs ea)
        {
            m_ReferenceFrameDeletedEvent.Fire(this, ea);

            FireJobSave(true);
        }

        private void FirePotentialProblemsWithSettings(PotentialProblemsWithSettingsEventArgs ea)
        {
            m_PotentialProblemsWithSettingsEvent.Fire(this, ea);
        }

        /// <summary>
        /// Fires the general change event with the whole list, then a second event carrying only
        /// the args whose UID's runtime type is exactly BeaconDeviceUID. Because the check compares
        /// GetType, subclasses of BeaconDeviceUID are not included. The beacon event is skipped
        /// when nothing matches, and the job save runs last in every case.
        /// </summary>
        private void FireReferenceFrameChanged(IList<EventArgs> eaList, bool bLogSavedJob = true)
        {
            m_ReferenceFrameChangedEvent.Fire(this, eaList);

            //also call specific typed event if appropriate, e.g. for filtering
            IList<EventArgs> beaconReferenceFrameEaList = new List<EventArgs>();
            foreach (var ea in eaList)
            {
                if (ea is ReferenceFrameChangedEventArgs rfc && rfc.UID != null && ((BaseUID)rfc.UID).GetType() == typeof(BeaconDeviceUID))
                {
                    beaconReferenceFrameEaList.Add(ea);
                }
            }
            if (beaconReferenceFrameEaList.Count > 0)
            {
                m_BeaconReferenceFrameChangedEvent.Fire(this, beaconReferenceFrameEaList);
            }

            FireJobSave(bLogSavedJob);
        }

        internal void FireReferenceFrameParentChanged(ReferenceFrameParentChangedEventArgs ea)
        {
            m_ReferenceFrameParentChangedEvent.Fire(this, ea);

            FireJobSave(true);
        }

        /// <summary>
        /// The manager-changed event always comes before the job save, so listeners see the new
        /// state before the save request is raised.
        /// </summary>
        private void FireReferenceFrameManagerChanged(ReferenceFrameManagerChangedEventArgs ea, bool bLogJob = true)
        {
            m_ReferenceFrameManagerChangedEvent.Fire(this, ea);
            FireJobSave(bLogJob);
        }

        /// <summary>
        /// Rebuilds one IDeviceList from scratch for each uncloaked root, recomputes whether the
        /// system is doing acoustics, sets the UI lock and fires the device-list event. In this
        /// code it is where m_bDoingAcoustics changes, so it has to run after any change to frame
        /// states, cloaks or tree shape before IsSystemTrackingAcoustically is current.
        /// </summary>
        internal void FireDeviceListChangedEvent()
        {
            SortedSet<IDeviceList> deviceListSet = new SortedSet<IDeviceList>();
            Dictionary<ReferenceFrameUID, bool> referenceFrameEnabledDictionary = new Dictionary<ReferenceFrameUID, bool>();

            //We collect the reference frames here (i.e. Add all the vehicles but not their children)
            foreach (var iRefPair in m_AllReferenceFrames)
            {
                // A root counts as enabled only if its state is ENABLED and it is not an
                // auto-created nodal beacon. Disabled roots still get a device list, just marked
                // as not enabled for tracking.
                if ((iRefPair.Value.GetParentUID() == null) && (!iRefPair.Value.GetCloak()))
                {
                    referenceFrameEnabledDictionary.Add(iRefPair.Key, iRefPair.Value.GetState() == State.ENABLED && !iRefPair.Value.GetIsAutoCreatedNodalBeacon());
                }
            }

            int numberOfEnabledTransceivers = 0;
            bool hasEnabledFixedBeacon = false;

            foreach (var referenceAndEnabled in referenceFrameEnabledDictionary)
            {
                bool hasBeacon = false;
                bool hasTransceiver = false;
                IDeviceList dl = new DeviceList();
                // Arrays, beacon groups and the world frame are fixed. Every other root, such as a
                // vessel or a mobile beacon, is marked mobile.
                dl.Mobile = !(referenceAndEnabled.Key is BeaconGroupReferenceFrameUID) && !(referenceAndEnabled.Key is ArrayReferenceFrameUID) && !(referenceAndEnabled.Key is WorldReferenceFrameUID);
                dl.ReferenceFrameUID = referenceAndEnabled.Key;

                IReferenceFrame referenceFrame = GetReferenceFrame(referenceAndEnabled.Key);
                if (referenceFrame != null)
                {
                    dl.VehicleUpdateRateSeconds = referenceFrame.GetUpdateRateSeconds();
                }

                //Then add all the contained devices
                foreach (var deviceUid in GetUncloakedDeviceUIDs(referenceAndEnabled.Key))
                {
                    // Each device UID is looked up in the tree, and devices without a frame are
                    // left out of the list.
                    var uidByVal = deviceUid;
                    IReferenceFrame referenceFrameChild = GetReferenceFrame(uidByVal);
                    if (referenceFrameChild != null)
                    {
                        // Only a beacon with at least one calibrating-state entry is flagged as
                        // calibrating.
                        bool calibrating = referenceFrameChild.CalibratingStates.Count > 0 && uidByVal is BeaconDeviceUID;
                        // In effect only disabled beacons directly under an array are dropped, and
                        // those then do not count toward hasBeacon.
                        if (!(uidByVal is BeaconDeviceUID) || // if this device isn't a beacon, OR
                            referenceFrameChild.GetState() == State.ENABLED || // it is an enabled beacon, OR
                            !(referenceFrameChild.GetParentUID() is ArrayReferenceFrameUID)) // it is a beacon that is not in an array
                        {
                            dl.Devices.Add(new DeviceListDevice(deviceUid, referenceFrameChild.GetUpdateRateSeconds(), calibrating));
                            if (uidByVal is BeaconDeviceUID)
                            {
                                hasBeacon = true;
                            }
                            else if (uidByVal is TransceiverDeviceUID)
                            {
                                hasTransceiver = true;
                            }
                        }
                    }
                }

                if (referenceAndEnabled.Key is BeaconDeviceUID) //For the case of a mobile beacon reference frame
                {
                    hasBeacon = true;
                }

                dl.EnabledForTracking = referenceAndEnabled.Value;

                // An enabled root that holds a transceiver counts only as a transceiver, even if
                // it also holds beacons. An enabled root with no transceiver but with a beacon
                // sets hasEnabledFixedBeacon, and a mobile beacon root counts here as well.
                if (referenceAndEnabled.Value) //if enabled
                {
                    if (hasTransceiver)
                    {
                        numberOfEnabledTransceivers++;
                    }
                    else
                    {
                        if (hasBeacon)
                        {
                            hasEnabledFixedBeacon = true;
                        }
                    }
                }

                // The sorted set orders lists by IDeviceList's own comparison, and a list that
                // compares equal to one already present is not added.
                deviceListSet.Add(dl);
            }

            IList<VirtualBeaconDeviceUID> groupInterrogates = GetGroupInterrogates();
            // Acoustics needs one enabled transceiver root plus either an enabled beacon root or a
            // group interrogate, or else two enabled transceiver roots. Example: a vessel with a
            // transceiver and an enabled array of beacons gives true. A lone vessel with a
            // transceiver gives false, and two such vessels give true.
            bool doingAcoustics = ((hasEnabledFixedBeacon || groupInterrogates.Count > 0) && numberOfEnabledTransceivers > 0) || numberOfEnabledTransceivers >= 2;
            if (doingAcoustics != m_bDoingAcoustics)
            {
                m_bDoingAcoustics = doingAcoustics;
                // Reported under the SuspendAcousticTracking field, the same one
                // SetSuspendAcousticTracking uses, so a single field signals a change in either
                // input of IsSystemTrackingAcoustically.
                FireReferenceFrameManagerChanged(new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.SuspendAcousticTracking), true);
            }

            // Set on every rebuild, not only when the flag flips, so it also picks up the current
            // suspend state.
            UILockState.LockUiForTracking = IsSystemTrackingAcoustically();

            m_DeviceListChangedEvent.Fire(this, new DeviceListChangedEventArgs(deviceListSet));
        }

        /// <summary>
        /// GPS may be turned off only if the world frame has at least one fixed reference beacon
        /// and all of its reference beacons are fixed. Example: 3 reference beacons with 3 fixed
        /// gives true, while 3 with 2 fixed, or 0 with 0, gives false. The answer is also false
        /// when the world frame has no entry in the count.
        /// </summary>
        internal bool CanDisableGPS()
        {
            bool bCanDisableGPS = false;
            if (CountReferenceBeaconsPerTopParent().TryGetValue(WorldReferenceFrameUID.WorldUID, out ReferenceBeaconCounter referenceBeaconCounter) &&
                referenceBeaconCounter.FixedReferenceBeacons > 0 &&
                referenceBeaconCounter.ReferenceBeacons == referenceBeaconCounter.FixedReferenceBeacons)
            {
                bCanDisableGPS = true;
            }
            return bCanDisableGPS;
        }

        /// <summary>
        /// Cloaks, rather than deletes, every uncloaked position device with a lat/long observable
        /// on uncloaked root surface vessels, and raises one user message for each device it
        /// cloaks. Devices that are already cloaked are skipped, so calling this again raises no
        /// extra messages. Devices under other roots are left alone.
        /// </summary>
        internal void DisableAllGPSDevices()
        {
            foreach (var referenceframe in GetTopLevelReferenceFrames(true)) // ignore cloaked things
            {
                if (referenceframe is SurfaceVesselReferenceFrameUID &&
                    GetUncloakedDeviceUIDs(referenceframe, typeof(IRangeObs)).Count > 0) // ignore surface vessels that don't have range-observations (e.g. dummy ones) because if we disable dynamic GPS data, we lose the Model centre as well
                {
                    foreach (var iDevUID in GetUncloakedDeviceUIDs(referenceframe, typeof(ILatLongObs)))
                    {
                        if (iDevUID is PositionDeviceUID)
                        {
                            IReferenceFrame rf = GetReferenceFrame(iDevUID);
                            if (rf != null && !rf.GetCloak())
                            {
                                rf.SetCloak(true);
                                m_Tracker.RaiseEvent(40017, new string[] { rf.GetName() }); // Informing user that "At least one GPS device was disabled. Go to the device tree to re-enable if required"
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// An unknown category gives false. An error from the dictionary is logged, not thrown.
        /// </summary>
        public bool GetUICategorySharedRangeGate(long nUICategory)
        {
            bool bChecked = false;
            try
            {
                if (m_UICategoryDictionary.ContainsKey(nUICategory))
                {
                    bChecked = m_UICategoryDictionary[nUICategory].SharedRangeGate;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return bChecked;
        }

        /// <summary>
        /// An unknown ID or an unchanged value is ignored with no event. Otherwise the flag is
        /// stored, and a manager-changed event and a logged job save follow. Any exception raised
        /// here reaches the caller.
        /// </summary>
        public void SetUICategorySharedRangeGate(long nUICategory, bool bChecked)
        {
            bool changeMade = false;
            if (m_UICategoryDictionary.ContainsKey(nUICategory) &&
                m_UICategoryDictionary[nUICategory].SharedRangeGate != bChecked)
            {
                m_UICategoryDictionary[nUICategory].SharedRangeGate = bChecked;
                changeMade = true;
            }

            if (changeMade)
            {
                ReferenceFrameManagerChangedEventArgs ea = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.UICategorySharedRangeGate);
                FireReferenceFrameManagerChanged(ea);
            }
        }

        /// <summary>
        /// An unknown category gives an empty string.
        /// </summary>
        public string GetUICategoryName(long nUICategory)
        {
            string sName = string.Empty;
            try
            {
                if (m_UICategoryDictionary.ContainsKey(nUICategory))
                {
                    sName = m_UICategoryDictionary[nUICategory].Name;
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return sName;
        }

        /// <summary>
        /// The C# string comparison is ordinal, so a change in letter case alone still counts as a
        /// change and fires the event.
        /// </summary>
        public void SetUICategoryName(long nUICategory, string sName)
        {
            try
            {
                bool changeMade = false;
                if (m_UICategoryDictionary.ContainsKey(nUICategory) &&
                    m_UICategoryDictionary[nUICategory].Name != sName)
                {
                    m_UICategoryDictionary[nUICategory].Name = sName;
                    changeMade = true;
                }


                if (changeMade)
                {
                    ReferenceFrameManagerChangedEventArgs ea = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.UICategoryName);
                    FireReferenceFrameManagerChanged(ea);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// An ID that is already present keeps its old entry and name, and no event fires.
        /// </summary>
        public void AddUICategory(long nUICategory, string sName)
        {
            try
            {
                bool changeMade = false;
                if (!m_UICategoryDictionary.ContainsKey(nUICategory))
                {
                    m_UICategoryDictionary.Add(nUICategory, new UIGroupCategoryData(sName, false));
                    changeMade = true;
                }

                if (changeMade)
                {
                    ReferenceFrameManagerChangedEventArgs ea = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.UICategoryAdd);
                    FireReferenceFrameManagerChanged(ea);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Removes every category with a positive ID, each with its own event and job save. The ID
        /// list is a separate new list, so the dictionary can change while the loop runs.
        /// </summary>
        private void RemoveAllUserDefinedUICategories()
        {
            IEnumerable<long> uiCategories = GetAllUserDefinedUICategories();

            foreach (long catID in uiCategories)
            {
                RemoveUICategory(catID);
            }
        }

        /// <summary>
        /// Every frame that used the removed category is moved back to
        /// ReferenceFrameData.UICategoryDefinedByDeployment, so no frame still points at a missing
        /// ID. Removing an unknown ID does nothing and fires no event.
        /// </summary>
        public void RemoveUICategory(long nUICategory)
        {
            try
            {
                bool changeMade = false;
                if (m_UICategoryDictionary.ContainsKey(nUICategory))
                {
                    m_UICategoryDictionary.Remove(nUICategory);

                    List<ReferenceFrameUID> uids = GetAllReferenceFrames();
                    foreach (var rfuid in uids)
                    {
                        IReferenceFrame rf = GetReferenceFrame(rfuid);
                        if (rf.GetUICategory() == nUICategory)
                        {
                            rf.SetUICategory(ReferenceFrameData.UICategoryDefinedByDeployment);
                        }
                    }

                    changeMade = true;
                }
                if (changeMade)
                {
                    ReferenceFrameManagerChangedEventArgs ea = new ReferenceFrameManagerChangedEventArgs(ReferenceFrameManagerPropertyField.UICategoryRemove);
                    FireReferenceFrameManagerChanged(ea);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Returns a new list copied from the keys, so callers can iterate it while categories are
        /// added or removed.
        /// </summary>
        public IEnumerable<long> GetAllUICategories()
        {
            List<long> categoryIDs = new List<long>();
            try
            {
                foreach (long cat in m_UICategoryDictionary.Keys)
                {
                    categoryIDs.Add(cat);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
            return categoryIDs;
        }

        /// <summary>
        /// Only IDs above zero count as user-defined. Zero and negative IDs are left out here, and
        /// so they survive RemoveAllUserDefinedUICategories.
        /// </summary>
        public IEnumerable<long> GetAllUserDefinedUICategories()
        {
            IEnumerable<long> uiCategories = GetAllUICategories();
            List<long> userCategories = new List<long>();
            foreach (long cat in uiCategories)
            {
                if (cat > 0)
                {
                    userCategories.Add(cat);
                }
            }

            return userCategories;
        }

        /// <summary>
        /// Counts the same positive IDs that GetAllUserDefinedUICategories returns, without
        /// building that list. Example: IDs -1, 0, 3 and 7 give 2.
        /// </summary>
        public int GetNumberOfUserDefinedUICategories()
        {
            int numberOfUserDefinedUICategories = 0;

            IEnumerable<long> uiCategories = GetAllUICategories();

            foreach (long cat in uiCategories)
            {
                if (cat > 0)
                {
                    numberOfUserDefinedUICategories++;
                }
            }

            return numberOfUserDefinedUICategories;
        }

        #endregion

    }
}
