/*
 * Manages the job's reference frame tree: it creates the world, DP ref and array frames, deletes
 * frames along with their devices and parent links, and answers queries that list frames, devices
 * and beacons. Deletion and reparenting keep the rest of the program in step by clearing report
 * indices, recomputing INS parameters, firing deleted and device-list events, notifying the
 * tracker's filter manager and rebuilding the job UID tree, in that order. New beacons get report
 * defaults that are cached on each report and reused for later beacons. Lever arms and calibrated
 * beacon positions are packed into LodestarProperties, and editor backdrop settings go to and from
 * XML. The shared state is m_AllReferenceFrames, m_ObservablesDictionary and the parent-child
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Xml;
using System.Linq;
using System.Collections.Concurrent;
using Ixmebex.Helpers;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Geodesy;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.NTracker;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Tracking;
using Filters = Ixmebex.Filters;
using Ixmebex.INS.Interface;

namespace Ixmebex.NReferenceFrame
{
    /// <summary>
    /// A class to manage all of the reference frames and devices in a Core suite job.
    /// </summary>
    public partial class ReferenceFrameManager : IArchive, IReferenceFrameManager
    {
        /// <summary>
        /// Enables the reports interface, when there is a new beacon reftrack started.
        /// </summary>
        /// <param name="uid"></param>
        private void EnableReportsForNewBeacon(ReferenceFrameUID uid)
        {
            // Only beacon UIDs are handled, and only when a device provider is present; for any
            // other frame type this method does nothing.
            if (uid is BeaconDeviceUID && m_IDeviceProvider != null)
            {
                // Every report device gets the same five defaults for the new beacon: frame of
                // reference, orientation, source, tracking status and first report index.
                List<IReport> lst = m_IDeviceProvider.GetDeviceListByType<IReport>();
                if (lst != null)
                {
                    foreach (IReport iReport in lst)
                    {
                        // defaultFrameOfReference stays null when the report has no cached default
                        // and no suitable frame exists; SetFrameOfReference is then called with null.
                        ReferenceFrameUID defaultFrameOfReference = null;
                        // A cached default on the report wins, so once one beacon has picked a
                        // frame, later beacons reuse it without searching again.
                        if (iReport.BeaconDefaultSelectedFrameOfReference != null)
                        {
                            //get the report stored value
                            defaultFrameOfReference = iReport.BeaconDefaultSelectedFrameOfReference;
                        }
                        else
                        {
                            //get all possible frames of reference (need to apply filters for modified beacons and frames)
                            List<ReferenceFrameUID> frames = GetFilteredAndSortedFramesOfReference(iReport);
                            // With an empty list nothing is cached, so the search runs again for
                            // the next new beacon.
                            if (frames.Count > 0)
                            {
                                //get the first "normal" frame, and if that's null, get the first "special" frame
                                ReferenceFrameUID nf = frames.Find(x => x is WorldReferenceFrameUID);
                                // The order of preference is the first world frame, then the first
                                // surface-vessel frame. For example, for [Vehicle, World] the
                                // world frame is picked; for [Vehicle] alone both finds are null
                                // and the default stays null.
                                ReferenceFrameUID sf = frames.Find(x => x is SurfaceVesselReferenceFrameUID);
                                if (nf == null)
                                {
                                    nf = sf; // might still be null
                                }
                                // The chosen frame is stored on the report below only when it came
                                // from this search, which includes a null result when neither kind
                                // was found.
                                defaultFrameOfReference = nf;

                                //store it on the report till next time...
                                iReport.BeaconDefaultSelectedFrameOfReference = defaultFrameOfReference;
                            }
                        }

                        // set the default frame of reference
                        iReport.SetFrameOfReference(uid, defaultFrameOfReference);

                        // A freshly constructed BeaconDeviceUID is passed only as a probe to ask
                        // what a beacon may use; the real uid is used for the Set calls.
                        BeaconDeviceUID tmp = new BeaconDeviceUID();
                        List<ReportOrientation> availOrientations = iReport.GetAvailableOrientations(tmp);

                        //get the report stored value
                        ReportOrientation defaultOrientation = iReport.BeaconDefaultOrientation;

                        // The cached orientation is kept if it is still offered. Otherwise the
                        // first available one replaces it both on the report and for this beacon.
                        // For example, a cached value X with [A, B] available becomes A. With an
                        // empty list the cached value is used unchanged.
                        if (availOrientations.Count > 0 && !availOrientations.Contains(defaultOrientation))
                        {
                            iReport.BeaconDefaultOrientation = availOrientations[0];
                            defaultOrientation = availOrientations[0];
                        }

                        // set the default Orientation
                        iReport.SetOrientation(uid, defaultOrientation);

                        // Sources follow the same rule as orientations: the cached default is kept
                        // if offered, otherwise the first available source is cached and applied.
                        List<ReportSource> availSources = iReport.GetAvailableSources(tmp);
                        ReportSource defaultSource = iReport.BeaconDefaultSource;
                        if (availSources.Count > 0 && !availSources.Contains(defaultSource))
                        {
                            iReport.BeaconDefaultSource = availSources[0];
                            defaultSource = availSources[0];
                        }

                        //set the default source
                        iReport.SetSource(uid, defaultSource);

                        //set the default tracking status, as the frame of reference has the tracking status
                        IReferenceFrame beaconRF = GetReferenceFrame(uid);
                        // The tracking status mirrors the frame state: Active maps to Active and
                        // any other state maps to NotActive. It is skipped if the frame cannot be
                        // found.
                        if (beaconRF != null)
                        {
                            ReportTrackingStatus status = beaconRF.GetState() == State.Active ? ReportTrackingStatus.Tracked : ReportTrackingStatus.NotTracked;
                            iReport.SetReportTrackingStatus(uid, status);
                        }

                        //as tracking is turned on, we need to set the 'firstStream' field in the Reports code / data...
                        IBeacon iBeacon = m_IDeviceProvider.GetDevice(uid as DeviceUID) as IBeacon;
                        // The first report index comes from the beacon's interrogate channel ID;
                        // with no current settings or no channel, no index is set.
                        if (iBeacon != null)
                        {
                            if (iBeacon.GetCurrentSettings() != null && iBeacon.GetCurrentSettings().InterrogateChannel != null)
                            {
                                int first = iBeacon.GetCurrentSettings().InterrogateChannel.ChannelID;
                                iReport.SetNextAvailableReportIndex(uid, first);
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// Returns the uncloaked vehicle, world, waypoint and beacon frames whose exact runtime
        /// type is among the types the report accepts for a beacon. If the report lists no types,
        /// the result is always empty.
        /// </summary>
        private List<ReferenceFrameUID> GetFilteredAndSortedFramesOfReference(IReport iReport)
        {
            List<Type> availableTypes = iReport.GetAvailableFrameOfReferenceTypes(new BeaconDeviceUID());
            List<ReferenceFrameUID> allfrrfuids = GetAllUncloakedReferenceFrames();

            List<ReferenceFrameUID> ret = new List<ReferenceFrameUID>();

            foreach (var item in allfrrfuids)
            {
                // Frames of any other UID type are never offered as a frame of reference, even if
                // the report lists their type.
                if (item is VehicleReferenceFrameUID || item is WorldReferenceFrameUID || item is WayPointReferenceFrameUID || item is BeaconDeviceUID)
                {
                    Type itemType = item.GetType();
                    bool addItem = false;
                    // Type matching is exact (List.Contains on Type), so a frame whose UID is a
                    // subclass of a listed type is not added.
                    if (availableTypes.Count > 0)
                    {
                        addItem = availableTypes.Contains(itemType);
                    }

                    if (addItem)
                    {
                        ret.Add(item);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Clears a beacon's or vehicle's index in every report that currently has one, and raises
        /// the tracker event once per report changed. Other frame types, a null uid or a missing
        /// device provider leave the reports untouched.
        /// </summary>
        private void DisableReferenceFrameInReports(ReferenceFrameUID rfUID)
        {
            if (m_IDeviceProvider == null || rfUID == null)
            {
                return;
            }

            if (rfUID is BeaconDeviceUID || rfUID is VehicleReferenceFrameUID)
            {
                IReferenceFrame delRF = GetReferenceFrame(rfUID);
                foreach (IDevice anIDevice in m_IDeviceProvider.GetDeviceList())
                {
                    IReport report = anIDevice as IReport;
                    if (report != null)
                    {
                        int ind = report.GetIndex(rfUID);
                        // An index of -1 means the report holds no slot for the frame; setting it
                        // back to -1 removes the frame from that report.
                        if (ind != -1)
                        {
                            report.SetIndex(rfUID, -1);
                            m_Tracker.RaiseEvent(40020, delRF.GetName()); // matches Device's event ID
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Moves a beacon to a new parent using one of three paths, chosen by the parent. A null
        /// parent sends it to the mobile side and returns null. An array parent attaches it through
        /// the reference path and then drops it from reports. Any other parent uses the general
        /// ReParent with its last argument true.
        /// </summary>
        private ReferenceFrameUID ReParentBeacon(bool bPleaseUpdateJobUIDTreeForMe, ReferenceFrameUID childUID, ReferenceFrameUID newParentUID, bool bDebug)
        {
            ReferenceFrameUID retUID = null;
            IReferenceFrame childRF = GetReferenceFrame(childUID);
            // A null child or unknown frame skips the move, yet INS parameters are still
            // recomputed below.
            if (childUID != null && childRF != null)
            {
                if (newParentUID == null)
                {
                    ReParentBeaconToMobile(bPleaseUpdateJobUIDTreeForMe, childRF);
                    retUID = null;
                }
                else if (newParentUID is ArrayReferenceFrameUID)
                {
                    // Removing the beacon from reports right after the array move keeps reports
                    // from tracking it as a separate frame once it belongs to the array.
                    retUID = ReParentBeaconToReference(bPleaseUpdateJobUIDTreeForMe, childRF, newParentUID, bDebug);
                    //remove this new parent in reports as the array's id is out to each beacon in the site
                    DisableReferenceFrameInReports(childUID);
                }
                else
                {
                    retUID = ReParent(bPleaseUpdateJobUIDTreeForMe, childUID, newParentUID, true);
                }
            }
            // Runs on every path so that INS lever arms and beacon data follow the new tree shape.
            UpdateINSParameters();
            return retUID;
        }

        /// <summary>
        /// Adds one lever arm for deviceUID, but only when the device's top-level parent is the
        /// given top frame. The pitch, roll, heading and offset refs carry a transformation shared
        /// between calls, which is recomputed from the device-to-top transformation when bUnset is
        /// true.
        /// </summary>
        private void AddLodestarLeverArm(LodestarProperties lodestarProperties, DeviceUID deviceUID, ReferenceFrameUID lodestartop, LeverArmType type, ref bool bUnset, ref double dPitch, ref double dRoll, ref double dHeading, ref double dX, ref double dY, ref double dZ)
        {
            ReferenceFrameUID top = GetTopLevelParent(deviceUID);
            if (top == lodestartop && top != null)
            {
                if (bUnset)
                {
                    TransformationHomogeneous tnew;
                    GetTransformation(deviceUID, top, out tnew);
                    tnew.UnPitchRollHeading(out dPitch, out dRoll, out dHeading);
                    tnew.GetXYZOffset(out dX, out dY, out dZ);
                    bUnset = true;
                }
                // The lever arm stores the angles and depth axis with their signs reversed. Pitch
                // and roll are negated, the heading is mirrored into [0, 360) and Z is negated,
                // while X and Y pass through. For example, a heading of 90 becomes 270, a heading
                // of 0 gives 360 % 360 = 0, and Z = 5 becomes -5.
                LodestarLeverArm lla = new LodestarLeverArm(deviceUID, type, -dPitch, -dRoll, (360.0 - dHeading) % 360.0, dX, dY, -dZ);
                lodestarProperties.AddLodestarLeverArm(lla);
            }
        }

        /// <summary>
        /// Adds a beacon's geographic position and time-of-flight statistics. This happens only for
        /// beacon UIDs whose top-level parent is WorldUID, when a geodesy manager is present, the
        /// frame has a UTM zone and its calibration state is Calibrated.
        /// </summary>
        private void AddLodestarBeacon(LodestarProperties lodestarProperties, ReferenceFrameUID BeaconUID, ReferenceFrameUID WorldUID, IGeodesyManager geodesyManager)
        {
            ReferenceFrameUID top = GetTopLevelParent(BeaconUID);
            if (top == WorldUID && geodesyManager != null && BeaconUID is BeaconDeviceUID)
            {
                TransformationHomogeneous t;
                double dMeanTof, dSigmaTof;
                PCInstrumentTime pit;
                // A single call fills the beacon-to-world transformation together with the mean
                // and sigma time of flight that are passed on to LodestarBeacon.
                GetTransformation(BeaconUID, WorldUID, out t, out pit, out dMeanTof, out dSigmaTof);
                IReferenceFrame device = GetReferenceFrame(BeaconUID);
                if (device != null && device.UTMZone != "")
                {
                    if (device.GetBeaconCalibrationState() == BeaconCalibrationState.Calibrated)
                    {
                        double x, y, z;
                        t.GetXYZOffset(out x, out y, out z);
                        // The world-frame X, Y and Z offset is wrapped as a grid position in the
                        // beacon's own UTM zone and converted to latitude, longitude and altitude.
                        IGridPositionObs gridPositionObs = new GridPositionObs();
                        gridPositionObs.X = x;
                        gridPositionObs.Y = y;
                        gridPositionObs.Z = z;
                        gridPositionObs.UTMZone = device.UTMZone;
                        ILatLongObs latLongObs = geodesyManager.ConvertFromTrackerGeodesy(gridPositionObs);
                        LodestarBeacon lb = new LodestarBeacon(BeaconUID as BeaconDeviceUID, latLongObs.Latitude, latLongObs.Longitude, latLongObs.Altitude, dMeanTof, dSigmaTof);
                        lodestarProperties.AddLodestarBeacon(lb);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes each listed frame, then tidies the arrays that lost beacons or waypoints, then
        /// notifies listeners once for the whole batch. Null or unknown uids are skipped and are
        /// left out of the deleted list passed with the events.
        /// </summary>
        public void Delete(IEnumerable<ReferenceFrameUID> uids)
        {
            bool bAtLeastOneArrayNeedsToCheckIfThereAreOnlyWaypointsInLeft = false;

            // A set, so an array that loses several children in one call is tidied only once.
            HashSet<ReferenceFrameUID> arraysLosingChildren = new HashSet<ReferenceFrameUID>();

            List<ReferenceFrameUID> uidsDeleted = new List<ReferenceFrameUID>();

            foreach (ReferenceFrameUID rfuid in uids)
            {
                if (rfuid != null)
                {
                    ReferenceFrame rf = GetReferenceFrame(rfuid) as ReferenceFrame;
                    if (rf != null)
                    {
                        // Report entries and the depth-threshold frames tied to this frame are
                        // removed first, while the frame still exists and can be looked up.
                        RemoveReferenceFrameFromAllReports(rfuid);

                        DeleteAssociatedDepthThresholdReferenceFrames(rfuid);

                        DeviceUID duid = rf.GetUID() as DeviceUID;

                        // Only device frames own a device and an observables entry; removing both
                        // keeps GetDeviceUIDs from returning a deleted device.
                        if (duid != null && rf is DeviceReferenceFrame)
                        {
                            m_ObservablesDictionary.Remove(duid);
                            RemoveDevice(duid, false, true);
                        }
                        rf.Clear();

                        // Beacons and waypoints are detached from their parent by hand under the
                        // write lock. Their array parents are recorded for the clean-up after the
                        // loop. All other frames are unhooked through SetParent with a null
                        // parent.
                        if (rfuid is BeaconDeviceUID || rfuid is WayPointReferenceFrameUID)
                        {
                            using (m_ParentChildLock.EnterWrite(33000))
                            {
                                // The parent is read after Clear(), so the code relies on Clear
                                // leaving the parent link readable.
                                ReferenceFrameUID parentUID = rf.GetParentUID();

                                if (parentUID is ArrayReferenceFrameUID)
                                {
                                    arraysLosingChildren.Add(parentUID);
                                }

                                ReferenceFrame arf = GetReferenceFrame(parentUID) as ReferenceFrame;
                                if (arf != null)
                                {
                                    arf.RemoveChild(rfuid);
                                }
                            }

                            bAtLeastOneArrayNeedsToCheckIfThereAreOnlyWaypointsInLeft = true;
                        }
                        else
                        {
                            SetParent(false, rfuid, null);
                        }

                        // The frame leaves the main dictionary only after its device, children and
                        // parent link have been handled.
                        m_AllReferenceFrames.Remove(rfuid);

                        uidsDeleted.Add(rfuid);
                    }
                }
            }  
            
            // Runs only if a beacon or waypoint was deleted. It removes arrays left holding
            // nothing but waypoints, along with any ancestors that become empty, then refreshes
            // which devices can supply pitch, roll, heading and depth.
            if (bAtLeastOneArrayNeedsToCheckIfThereAreOnlyWaypointsInLeft)
            {
                foreach (ReferenceFrameUID rfuidArray in arraysLosingChildren)
                {
                    RemoveWaypointsIfTheyAreTheOnlyChildren(false, rfuidArray);
                    DeleteReferenceFrameAndAncestorsIfTheyHaveNoChildren(rfuidArray);
                }

                // update the available devices
                UpdateAvailablePitchRollHeadingDepthDevices();
            }

            // The INS update and the device-list event run after every delete, including a call
            // where nothing matched.
            UpdateINSParameters();
            FireDeviceListChangedEvent();

            var args = new ReferenceFrameDeletedEventArgs(uidsDeleted);

            FireReferenceFrameDeleted(args);

            if (m_Tracker != null)
            {
                // The filter manager receives the same event args as the deleted event, so both
                // see the same list of uids.
                m_Tracker.FilterManagerInterface.ReferenceFrameDeletedEventHandler(this, new List<EventArgs>() { args });
            }

            // The job tree is rebuilt last, once every frame in the batch is gone and every
            // listener has run.
            m_JobUIDTree.BuildJobTree();
        }


        /// <summary>
        /// Tears down every frame, removing devices and their observables as in Delete, and passes
        /// bShuttingDown through to RemoveDevice. Unlike Delete it skips per-report and parent
        /// clean-up, fires the delete-all events, and hands the job tree the event instead of
        /// rebuilding it.
        /// </summary>
        private void DeleteAll(bool bShuttingDown = false)
        {
            foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> iRefeFrame in m_AllReferenceFrames)
            {
                if (iRefeFrame.Value != null)
                {
                    DeviceUID duid = iRefeFrame.Value.GetUID() as DeviceUID;

                    if (duid != null && iRefeFrame.Value is DeviceReferenceFrame)
                    {
                        m_ObservablesDictionary.Remove(duid);
                        RemoveDevice(duid, bShuttingDown, true);
                    }
                    (iRefeFrame.Value as ReferenceFrame).Clear();

                    m_AllReferenceFrames.Remove(iRefeFrame.Key);
                }
            }
            UpdateINSParameters();
            FireDeviceListChangedEvent();


            var args = new ReferenceFrameDeletedAllEventArgs();
            FireReferenceFrameDeleted(args);

            if (m_Tracker != null)
            {
                m_Tracker.FilterManagerInterface.ReferenceFrameDeletedAllEventHandler(this, new List<EventArgs>() { args });
            }

            m_JobUIDTree.ReferenceFrameDeletedHandler(this, new List<EventArgs>() { args });
        }

        private void CreateWorld()
        {
            // Does nothing if a world frame already exists, so it can be called repeatedly.
            if (!WorldReferenceFrameExists())
            {
                ReferenceFrameUID uid = Create(null, typeof(WorldReferenceFrameUID));
                //plus it needs to startTrackingForce, as it won't track as uncloaked...
                ReferenceFrame worldRf = GetReferenceFrame(uid) as ReferenceFrame;
                // The world is marked Calibrated without raising an event and is forced to track,
                // since it would not track as an uncloaked frame on its own.
                worldRf.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Calibrated);
                worldRf.StartTrackingForce();
            }
        }
        private void CreateDPRefWayPoint()
        {
            // Runs only when no DP ref waypoint exists; the new one is named, marked Calibrated
            // silently and forced to track, like the world frame.
            if (GetDPRefWayPointUID() == null)
            {
                ReferenceFrameUID uid = Create(null, typeof(DPRefWayPointReferenceFrameUID));
                //plus it needs to startTrackingForce, as it won't track as uncloaked...
                ReferenceFrame dpReferenceFrame = GetReferenceFrame(uid) as ReferenceFrame;
                dpReferenceFrame.SetName("DP Ref");
                dpReferenceFrame.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Calibrated);
                dpReferenceFrame.StartTrackingForce();
            }
        }
        /// <summary>
        /// Determines if any reference frame contains devices in which can produce the required observables. Primarily used by the UI to report missing observables to the user.
        /// </summary>
        /// <returns>true if any top level RF contains devices providing range or lat/long observables</returns>
        internal bool CanWeTrack()
        {
            // Stops at the first top-level frame whose subtree has an uncloaked device offering
            // range observations, or failing that lat/long observations. Devices do not need to be
            // working to count.
            bool bHasObservables = false;
            List<ReferenceFrameUID> topLevel = GetTopLevelReferenceFrames();
            foreach (ReferenceFrameUID uid in topLevel)
            {
                List<DeviceUID> devices = GetDeviceUIDs(uid, typeof(IRangeObs), false, true);
                if (devices.Count > 0)
                {
                    bHasObservables = true;
                    break;
                }
                else
                {
                    devices = GetDeviceUIDs(uid, typeof(ILatLongObs), false, true);
                    if (devices.Count > 0)
                    {
                        bHasObservables = true;
                        break;
                    }
                }
            }

            return bHasObservables;
        }

        /// <summary>
        /// Builds a beacon group at top level and an array inside it, and returns the array UID.
        /// The group is forced to track because it would not track as an uncloaked frame otherwise.
        /// </summary>
        public ReferenceFrameUID CreateArray()
        {
            //plus it needs to startTrackingForce, as it won't track as uncloaked...
            ReferenceFrameUID newBeaconGroupUID = Create(null, typeof(BeaconGroupReferenceFrameUID));
            (GetReferenceFrame(newBeaconGroupUID) as ReferenceFrame).StartTrackingForce();

            ArrayReferenceFrameUID arfUID = Create(newBeaconGroupUID, typeof(ArrayReferenceFrameUID)) as ArrayReferenceFrameUID;

            // if there is a DPRef, move it into the array
            DPRefWayPointReferenceFrameUID dpRfUid = new DPRefWayPointReferenceFrameUID();
            // The DP ref is looked up with a newly constructed DPRefWayPointReferenceFrameUID. It
            // is moved into the new array only if it exists and has no parent, so a DP ref already
            // inside another array stays there.
            IReferenceFrame dpRf = GetReferenceFrame(dpRfUid);
            if(dpRf != null && dpRf.GetParentUID()==null)
            {
                ReParent(true, dpRfUid, arfUID, true);
            }

            return arfUID;
        }
        /// <summary>
        /// Walks the subtree depth first: children's devices are added before the frame's own
        /// device. A frame passes when it is a device that meets the working and uncloaked filters
        /// and offers the observation type; a null ObsType accepts any device.
        /// </summary>
        private List<DeviceUID> GetDeviceUIDs(ReferenceFrameUID UID, Type ObsType, bool bRequireWorking, bool bRequireUncloaked)
        {
            List<DeviceUID> ret = new List<DeviceUID>();

            if (UID != null)
            {
                IReferenceFrame rf = GetReferenceFrame(UID);
                if (rf != null)
                {
                    foreach (ReferenceFrameUID childUID in rf.GetChildren())
                    {
                        ret.AddRange(GetDeviceUIDs(childUID, ObsType, bRequireWorking, bRequireUncloaked));
                    }
                    DeviceUID DUID = UID as DeviceUID;
                    if (DUID != null)
                    {
                        IDevice device = GetDevice(DUID);
                        // A device the provider cannot find counts as working, so the working
                        // filter never drops it.
                        bool workingIncludingBeacon = true;
                        if (device != null)
                        {
                            workingIncludingBeacon = device.IsWorking;
                        }
                        if (!bRequireWorking || workingIncludingBeacon)
                        {
                            if (!bRequireUncloaked || !rf.GetCombinedCloak())
                            {
                                if (ObsType == null)
                                {
                                    ret.Add(DUID);
                                }
                                else
                                {
                                    // A device with no observables entry, or a null entry, never
                                    // matches a non-null ObsType.
                                    if (m_ObservablesDictionary.TryGetValue(DUID, out ConcurrentBag<Type> bag) && bag != null)
                                    {
                                        foreach (Type observableType in bag)
                                        {
                                            // A match is a subclass of ObsType, a type
                                            // implementing an interface with ObsType's name, or
                                            // ObsType itself. For example, asking for IRangeObs
                                            // matches any registered type that implements
                                            // IRangeObs.
                                            if (observableType.IsSubclassOf(ObsType) || observableType.GetInterface(ObsType.Name) != null || observableType == ObsType)
                                            {
                                                ret.Add(DUID);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// A simple method to return all devices within the Reference Frame Tree, representing the hardware on site
        /// </summary>
        /// <param name="bRequireUncloakedAndParentTracked">if false, you get all the device uids (loaded from Csa.dat or via user interaction), if true you only get ACTIVELY tracked uids, used for the site selector...</param>
        /// <returns></returns>
        private List<DeviceUID> GetDeviceUIDs(bool bRequireUncloakedAndParentTracked)
        {
            List<DeviceUID> ret = new List<DeviceUID>();

            // When the flag is true, only uncloaked top-level frames are asked for and the frame
            // must also be Active; its subtree is then filtered to uncloaked devices. When false,
            // every device in every tree is returned.
            foreach (ReferenceFrameUID tluid in GetTopLevelReferenceFrames(bRequireUncloakedAndParentTracked))
            {
                IReferenceFrame temp = GetReferenceFrame(tluid);

                if (!bRequireUncloakedAndParentTracked || temp.GetState() == State.Active)
                {
                    ret.AddRange(GetDeviceUIDs(tluid, null, false, bRequireUncloakedAndParentTracked));
                }
            }

            return ret;
        }
        /// <summary>
        /// Applies a transformation whose only non-zero argument is dAngleDegrees to the point (x,
        /// y, 0), and writes back the first two components; any third component is dropped.
        /// </summary>
        private void RotatePosition(ref double x, ref double y, double dAngleDegrees)
        {
            TransformationHomogeneousVector vector = new TransformationHomogeneousVector(x, y, 0);
            vector = TransformationHomogeneous.Product(new TransformationHomogeneous(0, 0, dAngleDegrees, 0, 0, 0), vector);
            x = vector[0];
            y = vector[1];
        }


        /// <summary>
        /// Returns the positioning tree set that holds the given reference frame.
        /// Has a hard dependency on the filter manager.
        /// </summary>
        /// <param name="rfuid">The child/root node you'd like the parent/root of at a tree-level</param>
        /// <returns></returns>
        private HashSet<ReferenceFrameUID> GetPositionableReferenceFrames(ReferenceFrameUID rfuid)
        {
            // The positioning tree comes only from the tracker's filter manager, so calling this
            // without a tracker is an error rather than an empty result.
            if (m_Tracker == null)
            {
                throw new Exception("Cannot Get Positionable Reference Frames without a Tracker");
            }



            Filters.PositioningTreeChangedEventArgs uids = m_Tracker.FilterManagerInterface.GetPositioningTree();
            if (uids == null)
            {
                //should be non-null, but makes caller assumptions that either a tree is always returned, or we may have a nasty input
                //parameter wrapper on the caller side, using null to denote un-positionable reference frame.
                //(as opposed to a rf where the positioning tree is yet to be determined.
                return null;
            }

            // Returns the first set containing rfuid. Null means either the filter manager had no
            // tree or the frame is in none of its sets, and callers cannot tell these two apart.
            foreach (HashSet<ReferenceFrameUID> set in uids.PositioningTree)
            {
                if (set != null)
                {
                    if (set.Contains(rfuid))
                    {
                        return set;
                    }
                }
            }

            //if ordering is messed up, and tuple of version x is received after version y where y > x, then
            //we could have a problem where we don't know the tree the RF is actually in yet...
            return null;
        }

        #region Serialisation
        /// <summary>
        /// Writes one EditorData element under root, holding the backdrop file name as an attribute
        /// and the backdrop offset as a point; LoadXMLEditorData reads back the same names.
        /// </summary>
        protected void SaveXMLEditorData(ref XmlDocument doc, ref XmlElement root)
        {
            XmlElement EditorData = doc.CreateElement("EditorData");
            root.AppendChild(EditorData);

            XMLHelper.SaveAttribute(ref doc, ref EditorData, "EditorDataBackdropFileName", RFMData.EditorDataBackdropFileName);

            XMLHelper.SavePointF(ref doc, ref EditorData, "EditorDataBackdropOffset", RFMData.EditorDataBackdropOffset);
        }
        protected void LoadXMLEditorData(ref XmlDocument doc)
        {
            // Only the first EditorData element in the document is read. If there is none, the
            // current backdrop file name and offset are left unchanged.
            XmlElement editorData = doc.DocumentElement.GetElementsByTagName("EditorData")[0] as XmlElement;
            if (editorData != null)
            {
                // Each loaded value is stored in RFMData and then applied through the _NoFire
                // setter, so loading a job raises no change events. The defaults are NoFile and an
                // offset of (0, 0).
                RFMData.EditorDataBackdropFileName = XMLHelper.LoadAttribute(editorData, "EditorDataBackdropFileName", NoFile);
                SetEditorDataBackdropFileName_NoFire(RFMData.EditorDataBackdropFileName);

                RFMData.EditorDataBackdropOffset = XMLHelper.LoadPointF(editorData, "EditorDataBackdropOffset", new PointF(0, 0));
                SetEditorDataBackdropOffset_NoFire(RFMData.EditorDataBackdropOffset);
            }
        }
        /// <summary>
        /// Resets the backdrop file name to NoFile and clears the backdrop string; the backdrop
        /// offset is left as it was.
        /// </summary>
        protected void NewEditorData()
        {
            RFMData.EditorDataBackdropFileName = NoFile;
            RFMData.EditorDataBackdropAsString = string.Empty;
        }
        #endregion //Serialisation

        #region GetReferenceFrames

        /// <summary>
        /// NOTE:  For a Pipeline Tracking Site, this method includes the BOP and LFJ and other UplookProfilingNodes, etc...
        /// </summary>
        /// <param name="bIncludeBOPandLFJ"></param>
        /// <returns></returns>
        public virtual List<IReferenceFrame> GetDepthOrderedRiserBeacons(bool bIncludeBOPandLFJ)
        {
            // Gathers only riser-joint beacons, sorts them by depth and then name, and then
            // appends the LFJ and BOP beacons if requested. The appended beacons are always last,
            // in that order, and are not part of the depth sort.
            List<IReferenceFrame> beaconReferenceFrames = new List<IReferenceFrame>();

            foreach (ReferenceFrameUID rfuid in GetAllReferenceFrames())
            {
                if (rfuid is BeaconDeviceUID)
                {
                    IDeviceReferenceFrame iDeviceReferenceFrame = GetReferenceFrame(rfuid) as IDeviceReferenceFrame;
                    if (iDeviceReferenceFrame != null)
                    {
                        if (iDeviceReferenceFrame.GetRiserProfilingNodeType() == RiserProfilingNodeType.RiserJointProfilingNodeBeacon)
                        {
                            beaconReferenceFrames.Add(iDeviceReferenceFrame);
                        }
                    }
                }
            }

            beaconReferenceFrames.Sort(new ReferenceFrameDepthAndNameComparer());

            if (bIncludeBOPandLFJ)
            {
                IDeviceReferenceFrame lfjIDevice = GetLFJBeacon();
                if (lfjIDevice != null)
                {
                    beaconReferenceFrames.Add(lfjIDevice);
                }
                IDeviceReferenceFrame bopIDevice = GetBOPBeacon();
                if (bopIDevice != null)
                {
                    beaconReferenceFrames.Add(bopIDevice);
                }
            }

            return beaconReferenceFrames;
        }

        /// <summary>
        /// NOTE: This method includes the BOP and LFJ and other UplookProfilingNodes, etc...
        /// </summary>
        /// <param name="bIncludeBOPandLFJ"></param>
        /// <returns></returns>
        public virtual List<IReferenceFrame> GetDepthOrderedBeacons(bool bIncludeBOPandLFJ)
        {
            // List containing BOP, LFJ and all other riser beacons.
            List<IReferenceFrame> orderedBeaconReferenceFrames = new List<IReferenceFrame>();

            // Get all Riser beacons (excluding the BOP and Lower Flex Joints)
            foreach (ReferenceFrameUID rfuid in GetAllReferenceFrames())
            {
                if (rfuid is BeaconDeviceUID)
                {
                    IDeviceReferenceFrame iDeviceReferenceFrame = GetReferenceFrame(rfuid) as IDeviceReferenceFrame;
                    if (iDeviceReferenceFrame != null)
                    {
                        if (iDeviceReferenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.BOPProfilingNodeBeacon && iDeviceReferenceFrame.GetRiserProfilingNodeType() != RiserProfilingNodeType.LowerFlexJointProfilingNodeBeacon)
                        {
                            orderedBeaconReferenceFrames.Add(iDeviceReferenceFrame);
                        }
                    }
                }
            }

            //Sort
            orderedBeaconReferenceFrames.Sort(new ReferenceFrameDepthAndNameComparer());

            //Add BOP and LFJ
            if (bIncludeBOPandLFJ)
            {
                IDeviceReferenceFrame lfjIDevice = GetLFJBeacon();
                if (lfjIDevice != null)
                {
                    orderedBeaconReferenceFrames.Add(lfjIDevice);
                }
                IDeviceReferenceFrame bopIDevice = GetBOPBeacon();
                if (bopIDevice != null)
                {
                    orderedBeaconReferenceFrames.Add(bopIDevice);
                }
            }

            return orderedBeaconReferenceFrames;
        }

        public virtual List<IReferenceFrame> GetNameOrderedBeacons()
        {
            List<IReferenceFrame> orderedBeaconReferenceFrames = new List<IReferenceFrame>();

            // Get all beacons
            foreach (ReferenceFrameUID rfuid in GetAllReferenceFrames())
            {

                // A failure on one frame is logged and skipped, so the rest of the beacons are
                // still returned.
                try
                {
                    if (rfuid is BeaconDeviceUID)
                    {
                        IReferenceFrame iRefFrame = GetReferenceFrame(rfuid);
                        if (iRefFrame != null)
                        {
                            orderedBeaconReferenceFrames.Add(iRefFrame);
                        }
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            // The list is sorted by name only; depth plays no part here, unlike the depth-ordered
            // variants.
            orderedBeaconReferenceFrames.Sort(new ReferenceFrameNameComparer());

            return orderedBeaconReferenceFrames;
        }

        public virtual List<IReferenceFrame> GetNameOrderedReferenceFrames()
        {
            List<IReferenceFrame> orderedRfs = new List<IReferenceFrame>();

            // Includes every frame, cloaked or not, sorted by name; a frame whose lookup throws is
            // logged and left out.
            foreach (ReferenceFrameUID rfuid in GetAllReferenceFrames())
            {
                try
                {
                    IReferenceFrame iRefFrame = GetReferenceFrame(rfuid);
                    if (iRefFrame != null)
                    {
                        orderedRfs.Add(iRefFrame);
                    }
                }
                catch (Exception ex)
                {
                    WindowsEvent.Log(ex);
                }
            }

            orderedRfs.Sort(new ReferenceFrameNameComparer());

            return orderedRfs;
        }

        public virtual IDeviceReferenceFrame GetBOPBeacon()
        {
            IDeviceReferenceFrame bopBeacon = null;

            // Returns the first BOP beacon found while enumerating all frames, or null if there is
            // none; if more than one exists, which one is returned depends on enumeration order.
            foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> iREFE in m_AllReferenceFrames)
            {
                IDeviceReferenceFrame iDeviceReferenceFrame = iREFE.Value as IDeviceReferenceFrame;
                if (iDeviceReferenceFrame != null)
                {
                    if (iDeviceReferenceFrame.GetRiserProfilingNodeType() == RiserProfilingNodeType.BOPProfilingNodeBeacon)
                    {
                        // then this is the BOP
                        bopBeacon = iDeviceReferenceFrame;
                        break;
                    }
                }
            }
            return bopBeacon;
        }

        public virtual IDeviceReferenceFrame GetLFJBeacon()
        {
            IDeviceReferenceFrame lfjBeacon = null;

            // Same search as GetBOPBeacon, but for the lower flex joint beacon type.
            foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> iREFE in m_AllReferenceFrames)
            {
                IDeviceReferenceFrame iDeviceReferenceFrame = iREFE.Value as IDeviceReferenceFrame;
                if (iDeviceReferenceFrame != null)
                {
                    if (iDeviceReferenceFrame.GetRiserProfilingNodeType() == RiserProfilingNodeType.LowerFlexJointProfilingNodeBeacon)
                    {
                        // then this is the LFJ
                        lfjBeacon = iDeviceReferenceFrame;
                        break;
                    }
                }
            }
            return lfjBeacon;
        }

        public virtual List<ReferenceFrameUID> GetTopLevelReferenceFrames()
        {
            return GetTopLevelReferenceFrames(false);
        }

        /// <summary>
        /// Returns the uncloaked top level reference frames
        /// </summary>
        /// <returns>A list of the uncloaked top level reference frame UIDs known by the ReferenceFrameManager</returns>
        public virtual List<ReferenceFrameUID> GetUncloakedTopLevelReferenceFrames()
        {
            return GetTopLevelReferenceFrames(true);
        }


        /// <summary>
        /// Returns all reference frames, cloaked or not.
        /// </summary>
        /// <returns>A list of all reference frame UIDs known by the ReferenceFrameManager</returns>
        public virtual List<ReferenceFrameUID> GetAllReferenceFrames()
        {
            return GetAllReferenceFrames(false);
        }

        /// <summary>
        /// Will return only uncloaked reference frames...
        /// </summary>
        /// <returns>A list of all uncloaked reference frame UIDs known by the ReferenceFrameManager</returns>
        public virtual List<ReferenceFrameUID> GetAllUncloakedReferenceFrames()
        {
            return GetAllReferenceFrames(true);
        }

        /// <summary>
        /// Returns references frames.
        /// bRequireUncloaked if true, will return only uncloaked reference frames...
        /// </summary>
        /// <returns>A list of reference frame UIDs known by the ReferenceFrameManager</returns>
        public virtual List<ReferenceFrameUID> GetAllReferenceFrames(bool bRequireUncloaked)
        {
            // No sorting is applied here; the order follows the enumeration of
            // m_AllReferenceFrames. If the enumeration throws, the error is logged and the UIDs
            // gathered so far are returned.
            var sortedUIDs = new List<ReferenceFrameUID>();
            try
            {
                foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> iREFE in m_AllReferenceFrames)
                {
                    if (bRequireUncloaked)
                    {
                        // A frame is left out when its combined cloak is set, as returned by
                        // GetCombinedCloak.
                        if (iREFE.Value.GetCombinedCloak() == true)
                        {
                            continue;
                        }
                    }
                    sortedUIDs.Add(iREFE.Key);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex, "", 41037);
            }

            return sortedUIDs;
        }

        public virtual List<ReferenceFrameUID> GetReferenceFramesByType(Type type)
        {
            var filteredUIDs = new List<ReferenceFrameUID>();
            // A null type returns an empty list, and entries with a null key or value are skipped.
            if (type != null)
            {
                foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> iREFE in m_AllReferenceFrames)
                {
                    if (iREFE.Value != null && iREFE.Key != null)
                    {
                        Type localType = iREFE.Key.GetType();
                        if (localType != null)
                        {
                            // A frame matches when its UID type equals the requested type or
                            // derives from it, so asking for a base UID type returns all of its
                            // subtypes.
                            if (localType.IsSubclassOf(type) || localType.GetInterface(type.Name) != null || type == localType)
                            {
                                filteredUIDs.Add(iREFE.Key);
                            }
                        }
                    }
                }
            }
            return filteredUIDs;
        }

        #endregion //GetReferenceFrames

    }

}
