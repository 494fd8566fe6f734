/*
 * Maintains the parent/child tree of reference frames and the devices that back them, with most
 * state held in the partial class's fields (m_AllReferenceFrames, m_Tracker, m_IDeviceProvider,
 * m_JobUIDTree). ReParent is the single point where a frame changes parent: it edits both parents'
 * child lists under the parent/child write lock, then notifies the filter manager, the job tree
 * and listeners once the lock is released. ReParentBeaconToReference and ReParentBeaconToMobile
 * wrap ReParent for beacons, seeding the beacon's offset from filter predictions and setting its
 * calibration state. The mobile path also deletes arrays and waypoints left empty. Other helpers
 * name and create devices, choose outline files, count beacons per fixed top parent and keep
 * report devices' reference lists current.
 */
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.FilterMgr;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.INS.Interface;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.UID;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Runtime.Remoting.Messaging;
using static System.Net.Mime.MediaTypeNames;
using Ixmebex.TypeInformation;
using CreateNewDeviceInformation = DeviceManager.Interface.CreateNewDeviceInformation;

namespace Ixmebex.NReferenceFrame
    {
    public partial class ReferenceFrameManager
        {
        /// <summary>
        /// Forwards to the tracker; when no tracker is attached the alarm clear is silently
        /// dropped.
        /// </summary>
        internal void ClearAlarm(PhysicalObjectUID SourceUID, eTrackerAlarms alarmTypeID)
            {
            if (m_Tracker != null)
                {
                m_Tracker.ClearAlarm(SourceUID, alarmTypeID);
                }
            }

        /// <summary>
        /// Like ClearAlarm, a no-op without a tracker, so callers need not check m_Tracker
        /// themselves.
        /// </summary>
        internal void RaiseEvent(int EventID, params string[] Params)
            {
            if (m_Tracker != null)
                {
                m_Tracker.RaiseEvent(EventID, Params);
                }
            }

        /// <summary>
        /// Hands the items to the tracker's asynchronous logger, or discards them when there is no
        /// tracker.
        /// </summary>
        internal void LogAsync(List<IDataItem> ToLog)
            {
            if (m_Tracker != null)
                {
                m_Tracker.LogAsync(ToLog);
                }
            }

        /// <summary>
        /// Builds, for every fixed (non-mobile) top-level parent that has at least one beacon under
        /// it, a count of usable reference beacons and of those already fixed. For example, three
        /// beacons under one fixed array, two tracking and one of those still calibrating, give
        /// ReferenceBeacons 2 and FixedReferenceBeacons 1.
        /// </summary>
        public Dictionary<ReferenceFrameUID, ReferenceBeaconCounter> CountReferenceBeaconsPerTopParent()
            {
            Dictionary<ReferenceFrameUID, ReferenceBeaconCounter> dict = new Dictionary<ReferenceFrameUID, ReferenceBeaconCounter>();

            // Only uncloaked frames are considered, and of those only beacons; every other frame
            // type falls through.
            foreach (ReferenceFrameUID rfUIDMain in GetAllUncloakedReferenceFrames())
                {
                BeaconDeviceUID bcon = rfUIDMain as BeaconDeviceUID;
                if (bcon != null)
                    {
                    ReferenceFrameUID topParentUID = GetTopLevelParent(bcon);
                    IReferenceFrame irfTop = GetReferenceFrame(topParentUID);

                    // Beacons whose top parent is missing or mobile are not reference beacons and
                    // get no entry at all.
                    if (irfTop == null || irfTop.IsMobile())
                        {
                        continue;
                        }

                    ReferenceBeaconCounter reference;
                    // The counter is created as soon as a beacon is seen under this top parent, so
                    // a fixed parent whose beacons are all idle still appears with zero counts.
                    dict.TryGetValue(topParentUID, out reference);
                    if (reference == null)
                        {
                        reference = new ReferenceBeaconCounter(0, 0);
                        dict.Add(topParentUID, reference);
                        }

                    IReferenceFrame referenceFrame = GetReferenceFrame(bcon);

                    // A frame that is not backed by an IBeacon device is treated as not covert.
                    IBeacon beacon = GetDevice(bcon) as IBeacon;
                    bool isCovert = false;
                    if (beacon != null)
                        {
                        isCovert = beacon.CovertMode;
                        }

                    // Only tracking, non-covert beacons count as references.
                    if (referenceFrame.GetState() == State.Tracking && !isCovert)
                        {
                        reference.ReferenceBeacons++;

                        // A tracking beacon with no outstanding calibrating states counts as fixed
                        // as well as as a reference.
                        if (
                            referenceFrame.CalibratingStates.Count == 0
                            )
                            {
                            reference.FixedReferenceBeacons++;
                            }
                        }
                    }
                }
            return dict;
            }

        /// <summary>
        /// Resolves m_BackdropFileFolder from the "Paths"/"Backdrops" setting, always ending it
        /// with a backslash so file names can be appended directly.
        /// </summary>
        private void InitializeBackdropFileFolder()
            {
            string path = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            string drive = m_AppSerializer.GetSettingsData("Paths", "Backdrops");
            // A setting containing a drive separator or a leading UNC prefix is taken as an
            // absolute path; anything else is treated as relative to the public folder, e.g.
            // "Backdrops" becomes the public folder path followed by "Backdrops\".
            if (drive.Contains(":\\") || drive.Contains("\\\\"))
                {
                path = drive;
                }
            else
                {
                path = FolderHelper.GetPublicFolderPath();
                path += drive;
                }
            // Adds the trailing separator only when it is missing, so a setting that already ends
            // in a backslash is not doubled.
            if (path[path.Length - 1] != '\\')
                {
                path += "\\";
                }
            m_BackdropFileFolder = path;
            }

        /// <summary>
        /// Maps a reference frame UID type to its outline drawing file name: .dxf files when
        /// ProductSettings reports Windows 7 or later, .sdm files otherwise. Any type not listed,
        /// including the base ReferenceFrameUID, returns an empty string.
        /// </summary>
        public static string GetShapeFileName(Type referenceFrameType)
            {
            // The assert only fires in debug builds; release builds fall through to the empty-name
            // result for non-frame types.
            System.Diagnostics.Debug.Assert(referenceFrameType.IsSubclassOf(typeof(ReferenceFrameUID)));

            string filename = "";
            if(ProductSettings.Windows7orLater)
                {
                if (referenceFrameType == typeof(RigReferenceFrameUID))
                    {
                    filename = "Rig.dxf";
                    }
                else if (referenceFrameType == typeof(ShipReferenceFrameUID))
                    {
                    filename = "Ship.dxf";
                    }
                else if (referenceFrameType == typeof(ROVReferenceFrameUID))
                    {
                    filename = "Rov.dxf";
                    }
                else if (referenceFrameType == typeof(StructureReferenceFrameUID))
                    {
                    filename = "Structure.dxf";
                    }
                else if (referenceFrameType == typeof(DiverReferenceFrameUID))
                    {
                    // In the .dxf branch a diver frame uses the structure outline, whereas the
                    // .sdm branch gives it its own Diver file.
                    filename = "Structure.dxf";
                    }
                else if (referenceFrameType == typeof(AUVReferenceFrameUID))
                    {
                    filename = "AUV.dxf";
                    }
                else if (referenceFrameType == typeof(TowfishReferenceFrameUID))
                    {
                    filename = "Towfish.dxf";
                    }
                else if (referenceFrameType == typeof(USVReferenceFrameUID))
                    {
                    filename = "USV.dxf";
                    }
                }
            else
                {
                if (referenceFrameType == typeof(RigReferenceFrameUID))
                    {
                    filename = "Rig.sdm";
                    }
                else if (referenceFrameType == typeof(ShipReferenceFrameUID))
                    {
                    filename = "Ship.sdm";
                    }
                else if (referenceFrameType == typeof(ROVReferenceFrameUID))
                    {
                    filename = "Rov.sdm";
                    }
                else if (referenceFrameType == typeof(StructureReferenceFrameUID))
                    {
                    filename = "Structure.sdm";
                    }
                else if (referenceFrameType == typeof(DiverReferenceFrameUID))
                    {
                    filename = "Diver.sdm";
                    }
                else if (referenceFrameType == typeof(AUVReferenceFrameUID))
                    {
                    filename = "AUV.sdm";
                    }
                else if (referenceFrameType == typeof(TowfishReferenceFrameUID))
                    {
                    filename = "Towfish.sdm";
                    }
                else if (referenceFrameType == typeof(USVReferenceFrameUID))
                    {
                    filename = "USV.sdm";
                    }
                }
            // Empty when no branch matched; callers get no file name rather than an exception.
            return filename;
            }

        /// <summary>
        /// Produces the display name for a newly created frame or device, starting from the
        /// user-friendly name BaseUID derives from the type.
        /// </summary>
        private string GenerateName(Type referenceFrameType)
            {
            string baseName = BaseUID.GenerateUserFriendlyReferenceFrameName(referenceFrameType);
            // On the product variants selected by this ProductSettings check, the AHRS device type
            // is shown to the user as a compass, so it gets a fixed "Compass" name without a
            // number.
            if (ProductSettings.IsRanger2MiniOrMicro() && referenceFrameType == typeof(ScoutAHRSDeviceUID))
                return "Compass"; //on Ranger 2 our newer compasses are acutally AHRSs. Since we still call it a compass to the user, we need to do the same here.
            // The world frame is unique, so it keeps the bare base name with no index suffix.
            if (referenceFrameType == typeof(WorldReferenceFrameUID))
                return baseName;
            else if (referenceFrameType == typeof(NavControllerDeviceUID))
                {
                // On the variant selected here the nav controller is numbered under a different
                // prefix than its UI name; elsewhere it follows the standard base name.
                if (ProductSettings.IsRanger2MiniWithESH())
                    return GetFirstAvailableName("ESH"); // special case as name is different to UI name.
                else
                    return GetFirstAvailableName(baseName); //standard operations , based on the Ui names.
                }
            else
                return GetFirstAvailableName(baseName);
            }

        /// <summary>
        /// Returns "&lt;prefix&gt; &lt;n&gt;" for the first n, counting from one past the number of
        /// existing devices of that type, that no reference frame already uses.
        /// </summary>
        private string GetFirstAvailableName(string sTypeName)
            {
            int deviceIndex = 0;
            string name = string.Empty;
            // If the prefix does not map back to a device type, numbering starts at 1 instead of
            // after the existing device count.
            Type deviceType = BaseUID.GenerateTypeFromUserFriendlyName(sTypeName);
            if (deviceType != null)
                {
                List<IDevice> devices = m_IDeviceProvider.GetDevicesByType(deviceType);
                if (devices != null)
                    {
                    deviceIndex = devices.Count;
                    }
                }

            // For example, with two "Beacon" devices already present the first candidate is
            // "Beacon 3"; if a frame already has that name, "Beacon 4" is tried, and so on until a
            // free one is found.
            do
                {
                deviceIndex++;
                name = string.Format("{0} {1}", sTypeName, deviceIndex.ToString());
                }
            while (!IsReferenceFrameNameUnique(name));

            return name;
            }

        /// <summary>
        /// Exact, case-sensitive comparison against every frame's current name; an O(n) scan that
        /// is repeated for each candidate in GetFirstAvailableName.
        /// </summary>
        private bool IsReferenceFrameNameUnique(string sName)
            {
            bool bResult = true;
            foreach (KeyValuePair<ReferenceFrameUID, IReferenceFrame> pair in m_AllReferenceFrames)
                {
                if (sName == pair.Value.GetName())
                    {
                    bResult = false;
                    }
                }
            return bResult;
            }

        /// <summary>
        /// Rebuilds the parents' child lists from each frame's own parent UID, so the two
        /// directions of the tree agree again after frames have been loaded.
        /// </summary>
        internal void ReAttachChildRFs()
            {
            foreach (ReferenceFrameUID rfUID in GetAllReferenceFrames())
                {
                IReferenceFrame rf = GetReferenceFrame(rfUID);
                if (rf != null)
                    {
                    ReferenceFrameUID parentUID = rf.GetParentUID();
                    if (parentUID != null)
                        {
                        IReferenceFrame parentRf = GetReferenceFrame(parentUID);
                        if (parentRf != null)
                            {
                            // Only concrete ReferenceFrame parents expose AddChild; other
                            // IReferenceFrame implementations are skipped.
                            ReferenceFrame referenceFrame = parentRf as ReferenceFrame;
                            if (referenceFrame != null)
                                {
                                referenceFrame.AddChild(rfUID);
                                }
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Detaches a beacon from its current parent so it becomes a free, mobile frame, then
        /// tidies up the array it left and resets its calibration to Unlocked.
        /// </summary>
        private void ReParentBeaconToMobile(bool bPleaseUpdateJobUIDTreeForMe, IReferenceFrame child)
            {
            // The old parent must be read before ReParent, because ReParent overwrites the child's
            // parent UID.
            ReferenceFrameUID arrayUID = child.GetParentUID();

            // A null new parent detaches the beacon; offsets are reset because the default
            // bResetOffsetsFromParent is true.
            ReParent(bPleaseUpdateJobUIDTreeForMe, child.GetUID(), null);
            // Grid zone and convergence only apply while the beacon hangs off a world-positioned
            // reference, so they are cleared here and set again by ReParentBeaconToReference.
            child.UTMZone = string.Empty;
            child.Convergence = double.NaN;

            //delete the array and waypoints if they are not needed any more
            if (arrayUID != null && arrayUID is ArrayReferenceFrameUID)
                {
                // Waypoints must go first: while they remain as children, the array is not empty
                // and would not be deleted by the next call.
                RemoveWaypointsIfTheyAreTheOnlyChildren(bPleaseUpdateJobUIDTreeForMe, arrayUID);
                //resursively delete array parents
                DeleteReferenceFrameAndAncestorsIfTheyHaveNoChildren(arrayUID);
                // The event carries the beacon's calibration state before it is reset below,
                // followed by the mobile UI name as the new state.
                if (m_Tracker != null)
                    {
                    m_Tracker.RaiseEvent((int)eTrackerEvents.ReferenceFrameBeaconCalibrationStateChanged, child.GetName(), child.GetBeaconCalibrationState().ToString(), ReferenceFrameData.UINameMobile);
                    }
                }

            //we are using Unlocked logic for beacons now, so no need for calibrating states now.
            child.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Unlocked);
            // Clearing the calibrating states also keeps the beacon out of the fixed count in
            // CountReferenceBeaconsPerTopParent.
            child.CalibratingStatesClear();
            }

        /// <summary>
        /// When every child of the given frame is a waypoint, removes those waypoints; a single
        /// non-waypoint child leaves all of them in place.
        /// </summary>
        private void RemoveWaypointsIfTheyAreTheOnlyChildren(bool bPleaseUpdateJobUIDTreeForMe, ReferenceFrameUID rfuid)
            {
            bool bWaypointsAreOnlyChildenOfParent = true;
            List<ReferenceFrameUID> waypointsToRemove = new List<ReferenceFrameUID>();

            if (rfuid != null)
                {
                IReferenceFrame parentRf = GetReferenceFrame(rfuid);
                List<ReferenceFrameUID> array = parentRf != null ? parentRf.GetChildren() : null;

                // A missing frame or an empty child list does nothing.
                if (parentRf != null && array.Count > 0)
                    {
                    foreach (ReferenceFrameUID uid in array)
                        {
                        if (uid is WayPointReferenceFrameUID)
                            {
                            waypointsToRemove.Add(uid);
                            }
                        else
                            {
                            // The first non-waypoint child settles the answer, so the scan stops
                            // there.
                            bWaypointsAreOnlyChildenOfParent = false;
                            break;
                            }
                        }

                    // The candidate list is complete only in this case, because the loop above ran
                    // to the end without breaking.
                    if (bWaypointsAreOnlyChildenOfParent)
                        {
                        foreach (ReferenceFrameUID uid in waypointsToRemove)
                            {
                            // DP reference waypoints are detached and cleared rather than deleted,
                            // so the frame object itself survives; every other waypoint is deleted
                            // along with its subtree.
                            if (uid is DPRefWayPointReferenceFrameUID)
                                {
                                ReParent(bPleaseUpdateJobUIDTreeForMe, uid, null);
                                ReferenceFrame refFrame = GetReferenceFrame(uid) as ReferenceFrame;
                                if (refFrame != null)
                                    {
                                    refFrame.Clear();
                                    }
                                }
                            else
                                {
                                DeleteRecursive(uid);
                                }
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Deletes the given frame when it has no children, then walks up, deleting each ancestor
        /// that has become childless, stopping below the world frame.
        /// </summary>
        private void DeleteReferenceFrameAndAncestorsIfTheyHaveNoChildren(ReferenceFrameUID rfuid)
            {
            if (rfuid != null)
                {
                IReferenceFrame parentRf = GetReferenceFrame(rfuid);
                if (parentRf != null)
                    {
                    List<ReferenceFrameUID> tmp = parentRf.GetChildren();
                    // A frame that still has children stops the walk, so a shared ancestor with
                    // other members stays intact.
                    if (tmp.Count == 0)
                        {
                        // The grandparent UID must be captured before DeleteRecursive removes the
                        // frame it is read from.
                        ReferenceFrameUID parentOfParentUID = parentRf.GetParentUID();

                        DeleteRecursive(rfuid);

                        // The world frame is never deleted; a null grandparent passes this test
                        // but is then ignored by the null check on entry.
                        if (!(parentOfParentUID is WorldReferenceFrameUID))
                            {
                            DeleteReferenceFrameAndAncestorsIfTheyHaveNoChildren(parentOfParentUID);
                            }

                        // Runs once for each level deleted, after any deeper deletions have
                        // completed.
                        UpdateINSParameters();
                        }
                    }
                }
            }

        /// <summary>
        /// Moves a beacon under a reference (an existing array, or a new one when newParentUID
        /// carries the new-array marker), seeding its offset from the filter's predictions so its
        /// position does not jump. It then sets its grid data and calibration state and raises the
        /// state-changed event.
        /// </summary>
        private ReferenceFrameUID ReParentBeaconToReference(bool bPleaseUpdateJobUIDTreeForMe, IReferenceFrame child, ReferenceFrameUID newParentUID, bool bDebug)
            {
            // Predictions and grid data both come from the tracker, so there is nothing to
            // reparent against without it.
            if (m_Tracker == null)
                {
                throw new Exception("Cannot ReParent Beacon To Reference without a Tracker");
                }

            ReferenceFrameUID previousParentUID = null;
            IFilterManager fm = m_Tracker.FilterManagerInterface;

            bool arrayCreated = false;

            ReferenceFrameUID parentTopLevelChild = null;
            // Decides whether the beacon already has a world position; this chooses the frame its
            // position is predicted into.
            bool isPositionableInWorldFrame = IsPositionableInWorldFrame(child.GetUID(), out parentTopLevelChild);

            // first see if we need to create a new array
            if (newParentUID.Value == ReferenceFrameData.UIidNewArray)
                {
                // newParentUID is replaced by the UID of the freshly created array, so every later
                // step works with the real array.
                newParentUID = CreateArray();
                arrayCreated = true;
                }

            ReferenceFrameUID topLevelParent = null; // this is to get the top level array for prediction.
            // For a world-positionable beacon the prediction target is the world frame; otherwise
            // it is the top-level parent of the new parent, i.e. the frame the whole array hangs
            // from.
            if (isPositionableInWorldFrame)
                {
                topLevelParent = WorldReferenceFrameUID.WorldUID;
                }
            else
                {
                topLevelParent = GetTopLevelParent(newParentUID);
                }            


            System.Diagnostics.Debug.WriteLine("ReParent Beacon to Reference for " + child.GetUID().ToString());

            IGridPositionObs posObs;
            bool initial;
            // Both predictions are taken before anything moves; the second one is used only in the
            // positionable case when no array was just created.
            IGridPositionObs posObsToTop = fm.Predict(child.GetUID(), topLevelParent, out initial, true, false);
            IGridPositionObs posObsToNewParent = fm.Predict(child.GetUID(), newParentUID, out initial, true, false);
            PositionXYZ vTemp;

            // Without a prediction to the top frame, the beacon's own prediction is used as its
            // offset, with a standard deviation of the square root of 10 on each axis.
            if (posObsToTop == null)
                {
                // probably using "Static" mode where no prediction is done between beacon and world
                posObs = fm.Predict(child.GetUID());

                if (posObs != null && posObs.Valid)
                    {
                    vTemp = posObs.Vector;
                    }
                else
                    {
                    // Used as the offset when neither prediction is valid.
                    vTemp = new PositionXYZ(0, 0, -1200); // fake position if all else fails.
                    }

                PositionXYZ vDistanceSDTemp = new PositionXYZ(Math.Sqrt(10), Math.Sqrt(10), Math.Sqrt(10));
                child.SetDistanceFromParent(vTemp, vDistanceSDTemp);
                }
            else
                {
                // vTemp is the beacon's position in the top frame chosen above.
                vTemp = posObsToTop.Vector;

                if (isPositionableInWorldFrame)
                {
                    // A new array around a world-positioned beacon has to be placed in the world
                    // itself: its top parent's offset is set so that, added to the beacon's
                    // offset, it reproduces the beacon's world position.
                    if (arrayCreated)
                        {
                        // Must have been RTK underwater, and we just created a new USBL Reference Frame to wrap it in
                        // We need to set the distance from the USBL to the mobile.

                        IGridPositionObs grid = fm.Predict(child.GetUID());

                        PositionXYZ vDelta;
                        if (grid != null && grid.Valid)
                            {
                            vDelta = grid.Vector;
                            }
                        else
                            {
                            vDelta = new PositionXYZ(0, 0, -1400);
                            }

                        // This is the top parent of the array just created, which is then moved
                        // under the world frame.
                        ReferenceFrameUID mobileParentUid = GetTopLevelParent(newParentUID);
                        IReferenceFrame referenceRf = GetReferenceFrame(mobileParentUid);

                        // For example, a world position vTemp of (100, 50, -80) and a beacon
                        // offset vDelta of (10, 5, -30) give an array offset of (90, 45, -50).
                        PositionXYZ vOffset = VectorDifference(vTemp, vDelta);
                        referenceRf.SetDistanceFromParent(vOffset); //set offsets to the offset between this virtual USBL and the new master.
                        // Offsets are not reset, so the offset just assigned survives the move.
                        ReParent(bPleaseUpdateJobUIDTreeForMe, mobileParentUid, WorldReferenceFrameUID.WorldUID, false);

                        PositionXYZ vDistanceSDTemp = new PositionXYZ(Math.Sqrt(posObsToTop.HorizontalPositionSD), Math.Sqrt(posObsToTop.HorizontalPositionSD), Math.Sqrt(posObsToTop.VerticalPositionSD));
                        // Each standard deviation is the square root of the observation's
                        // horizontal or vertical SD value.
                        child.SetDistanceFromParent(vDelta, vDistanceSDTemp);
                        }
                    else if (posObsToNewParent != null)
                        {
                        // if being tracked by the Usbl - use most recent distance from Usbl device.
                        
                        PositionXYZ vDistanceSDTemp = new PositionXYZ(Math.Sqrt(posObsToNewParent.HorizontalPositionSD), Math.Sqrt(posObsToNewParent.HorizontalPositionSD), Math.Sqrt(posObsToNewParent.VerticalPositionSD));
                        
                        // If neither branch applies (no new array and no prediction to the new
                        // parent), the beacon keeps its existing offset.
                        child.SetDistanceFromParent(posObsToNewParent.Vector, vDistanceSDTemp);
                             
                        }
                }
                else
                {
                    // For a non-positionable beacon, its position relative to the top parent of
                    // the new array becomes its offset from the new parent.
                    PositionXYZ vDistanceSDTemp = new PositionXYZ(Math.Sqrt(posObsToTop.HorizontalPositionSD), Math.Sqrt(posObsToTop.HorizontalPositionSD), Math.Sqrt(posObsToTop.VerticalPositionSD));
                    child.SetDistanceFromParent(vTemp, vDistanceSDTemp);

                }
                
                }

            ///////////////////////////
            //DO THE ACTUAL RE PARENT//
            ///////////////////////////

            previousParentUID = ReParent(bPleaseUpdateJobUIDTreeForMe, child.GetUID(), newParentUID, false);

            // The beacon takes the observation manager's current grid zone and convergence,
            // undoing the clearing done in ReParentBeaconToMobile.
            child.UTMZone = m_Tracker.ObservationManagerInterface.UTMZone;
            child.Convergence = m_Tracker.ObservationManagerInterface.Convergence;

            // The cast yields null for non-beacon frames; CanSetBeaconToCalibrating decides from
            // that and from world-positionability whether calibration can start.
            if (CanSetBeaconToCalibrating(child.GetUID() as BeaconDeviceUID, isPositionableInWorldFrame))
                {
                child.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Calibrating);
                }
            else
                {
                child.SetBeaconCalibrationState_WithoutEvent(BeaconCalibrationState.Unlocked);
                }

            // The argument order here is name, mobile UI name, then the new state, so the event
            // reports the change from mobile to the chosen state.
            m_Tracker.RaiseEvent((int)eTrackerEvents.ReferenceFrameBeaconCalibrationStateChanged, child.GetName(), ReferenceFrameData.UINameMobile, child.GetBeaconCalibrationState().ToString());

            // This holds what ReParent returned, which is the new parent's UID when the child
            // frame exists and null otherwise.
            return previousParentUID;
            }

        /// <summary>
        /// Per-axis difference A − B. X and Y are set, and marked valid, only when both inputs are
        /// valid on that axis. When only one Z is valid, that Z is copied as is: with A.Z = -80
        /// valid and B.Z invalid the result is -80, and with only B.Z = -30 valid it is -30.
        /// </summary>
        private PositionXYZ VectorDifference(PositionXYZ A, PositionXYZ B)
            {
            PositionXYZ v = new PositionXYZ();
            if (A.XValid && B.XValid)
                {
                v.XValid = true;
                v.X = A.X - B.X;
                }
            if (A.YValid && B.YValid)
                {
                v.YValid = true;
                v.Y = A.Y - B.Y;
                }
            if (A.ZValid && B.ZValid)
                {
                v.ZValid = true;
                v.Z = A.Z - B.Z;
                }
            else if (A.ZValid)
                {
                v.ZValid = true;
                v.Z = A.Z;
                }
            else if (B.ZValid)
                {
                v.ZValid = true;
                v.Z = B.Z;
                }
            return v;
            }


        /// <summary>
        /// Moves a frame to a new parent, or detaches it when newParentUID is null, then notifies
        /// dependants. Returns newParentUID when the child exists, and null when it does not, in
        /// which case nothing changes and no notification is sent.
        /// </summary>
        private ReferenceFrameUID ReParent(bool bPleaseUpdateJobUIDTreeForMe, ReferenceFrameUID childUID, ReferenceFrameUID newParentUID, bool bResetOffsetsFromParent = true)
            {
            ReferenceFrameUID previousParentUID = null;

            ReferenceFrameUID parentUIDToFireUpdates = null;

            bool bChanged = false;

            ReferenceFrame child = null;
            ReferenceFrame previousParent = null;
            ReferenceFrame newParent = null;

            // All tree edits happen under the parent/child write lock; notifications are sent
            // after it is released, so handlers that read the tree do not run while the lock is
            // held.
            using (m_ParentChildLock.EnterWrite(33000))
                {
                child = GetReferenceFrame(childUID) as ReferenceFrame;

                if (child != null)
                    {
                    previousParentUID = child.GetParentUID();

                    if (previousParentUID != null)
                        {
                        previousParent = GetReferenceFrame(previousParentUID) as ReferenceFrame;
                        }

                    newParent = GetReferenceFrame(newParentUID) as ReferenceFrame;

                    // The old parent drops any pitch/roll, heading or depth selection that pointed
                    // at the child before losing it, so it never keeps a selection of a device it
                    // no longer owns.
                    if (previousParent != null)
                        {
                        if (previousParent.GetSelectedPitchRollDeviceUID() == childUID)
                            {
                            previousParent.SetSelectedPitchRollDeviceUID(null);
                            }

                        if (previousParent.GetSelectedHeadingDeviceUID() == childUID)
                            {
                            previousParent.SetSelectedHeadingDeviceUID(null);
                            }

                        if (previousParent.GetSelectedDepthDeviceUID() == childUID)
                            {
                            previousParent.SetSelectedDepthDeviceUID(null);
                            }

                        previousParent.RemoveChild(childUID);
                        }

                    // The child is added to the new parent's list before its parent UID is set,
                    // and auto-selection runs afterwards so the moved device can be picked as the
                    // parent's sensor.
                    if (newParent != null)
                        {
                        newParent.AddChild(childUID);
                        child.SetParentUID(newParentUID, bResetOffsetsFromParent);
                        AutoSelectPitchRollHeadingDevices(newParentUID);
                        AutoSelectDepthDevices(newParentUID);

                        // Only the new parent's child-list change is announced here; the old
                        // parent's list change reaches listeners through the parent-changed event
                        // below.
                        List<EventArgs> temp = new List<EventArgs>();
                        temp.Add(new ReferenceFrameChangedEventArgs(newParent.GetUID(), ReferenceFramePropertyField.ChildReferenceFrameUIDs));
                        FireReferenceFrameChanged(temp, true);

                        }
                    else
                        {
                        // A new parent that is null or not a ReferenceFrame still sets the child's
                        // parent UID, so detaching leaves the child with no parent.
                        child.SetParentUID(newParentUID, bResetOffsetsFromParent);
                        }

                    parentUIDToFireUpdates = newParentUID;

                    bChanged = true;
                    };
                }

            // bChanged is true whenever the child was found, even when the new parent is the same
            // as the old one.
            if (bChanged)
                {
                UpdateAvailablePitchRollHeadingDepthDevices();
                FireDeviceListChangedEvent();

                // A beacon placed under a vehicle frame is taken out of the reports it was in
                // before.
                if (childUID is BeaconDeviceUID && newParentUID is VehicleReferenceFrameUID)
                    {
                    RemoveBeaconFromExistingReports(childUID);
                    }

                ReferenceFrameParentChangedEventArgs refFrameParentChangedEventArgs = new ReferenceFrameParentChangedEventArgs(childUID, previousParentUID, newParentUID);

                // The filter manager is told whenever a tracker is attached; the job tree only when
                // the caller asked for it.
                if (m_Tracker != null)
                    {
                    m_Tracker.FilterManagerInterface.ReferenceFrameParentChangedEventHandler(this, new List<EventArgs> { refFrameParentChangedEventArgs });
                    }

                if (bPleaseUpdateJobUIDTreeForMe)
                    {
                    m_JobUIDTree.ReferenceFrameParentChangedHandler(this, new List<EventArgs> { refFrameParentChangedEventArgs });
                    }

                // Listeners of this manager hear of the move last, after the filter manager and
                // job tree have been updated.
                FireReferenceFrameParentChanged(refFrameParentChangedEventArgs);
                }

            return parentUIDToFireUpdates;
            }
        /// <summary>
        /// Sends a parent-change notice to the filter manager and the job tree for a move done
        /// elsewhere, without editing the tree; this manager's own parent-changed listeners are not
        /// fired here.
        /// </summary>
        internal void NotifyReferenceFrameParentChanged(ReferenceFrameUID childUID, ReferenceFrameUID oldParentUID, ReferenceFrameUID newParentUID)
            {
            ReferenceFrameParentChangedEventArgs refFrameParentChangedEventArgs = new ReferenceFrameParentChangedEventArgs(childUID, oldParentUID, newParentUID);
            m_Tracker.FilterManagerInterface.ReferenceFrameParentChangedEventHandler(this, new List<EventArgs> {refFrameParentChangedEventArgs});

            m_JobUIDTree.ReferenceFrameParentChangedHandler(this, new List<EventArgs> { refFrameParentChangedEventArgs });
            }

        private void ReferenceFrameCalibrationStateChanged(object sender, IList<EventArgs> eaList)
            {
            foreach (EventArgs ea in eaList)
                {
                }
            }

        /// <summary>
        /// Copies each changed frame's config-data flag onto its device, when the frame is backed
        /// by one.
        /// </summary>
        private void ConfigDataItemChanged(object sender, IList<EventArgs> eaList)
            {
            foreach (EventArgs ea in eaList)
                {
                try
                    {
                    ReferenceFrameChangedEventArgs evArg = ea as ReferenceFrameChangedEventArgs;
                    // An argument of any other type ends processing of the whole list, not just
                    // that item.
                    if (evArg == null)
                        return;

                    // The flag is read from the frame after the change, so the device receives its
                    // current value.
                    bool cfd = GetReferenceFrame(evArg.UID).GetConfigDataItem();
                    DeviceUID dev = evArg.UID as DeviceUID;
                    if (dev != null)
                        {
                        IDevice xDev = GetDevice(dev);
                        if (xDev != null)
                            {
                            xDev.ConfigDataItem = cfd;
                            }
                        }
                    }
                catch (Exception ex)
                    {
                    // A failure on one item is logged and the loop carries on with the next.
                    WindowsEvent.Log(ex, "", (int)eTrackerEvents.ExceptionCaught);
                    }
                }
            }

        /// <summary>
        /// True only for strict subclasses of DeviceUID; DeviceUID itself and a null type give
        /// false.
        /// </summary>
        private static bool IsDeviceReferenceFrameType(Type refFrameType)
            {
            bool bIsDevice = false;

            if (refFrameType != null)
                {
                bIsDevice = refFrameType.IsSubclassOf(typeof(DeviceUID));
                }

            return bIsDevice;
            }

        /// <summary>
        /// Creates the device behind a new reference frame and returns its UID, or null if there is
        /// no provider or creation threw before an ID was assigned. Failures are logged, not
        /// thrown.
        /// </summary>
        private DeviceUID CreateDevice(Type refFrameType, CreateNewDeviceInformation cndi)
            {
            DeviceUID id = null;

            // The device type is derived from the frame type; nav controllers are created through
            // their own provider call.
            Type deviceUIDType = BaseUID.GetDeviceUIDTypeFromReferenceFrameUIDType(refFrameType);

            try
                {
                if (m_IDeviceProvider != null)
                    {
                    if (deviceUIDType == typeof(NavControllerDeviceUID))
                        {
                        id = m_IDeviceProvider.CreateNavigationController(deviceUIDType);
                        m_IDeviceProvider.GetNavigationController(id).SetName(GenerateName(refFrameType));
                        }
                    else
                        {
                        string tempname = string.Empty;
                        // Beacons are created unnamed and explicitly given an empty name
                        // afterwards; every other device gets a generated unique name.
                        if (deviceUIDType != typeof(BeaconDeviceUID))
                            {
                            tempname = GenerateName(refFrameType);
                            }

                        id = m_IDeviceProvider.CreateDevice(deviceUIDType, cndi, tempname);
                        IDevice device = m_IDeviceProvider.GetDevice(id);
                        if (deviceUIDType == typeof(BeaconDeviceUID))
                            {
                            device.SetName(string.Empty);
                            }
                        else if (deviceUIDType == typeof(PANDeviceUID))
                            {
                            // A new PAN is associated with the first transceiver that is
                            // initialised and has enabled settings.
                            List<ITransceiver> devices = m_IDeviceProvider.GetDeviceListByType<ITransceiver>();
                            if (devices.Count > 0)
                                {
                                for (int i=0;i<devices.Count;i++)
                                    {
                                    if (devices[i].IsInitialised && devices[i].GetCurrentSettings() != null && devices[i].GetCurrentSettings().Enabled)
                                        {
                                        device.AssociateDevice(m_IDeviceProvider.GetDevice(devices[i].GetDeviceInstanceUID()));
                                        break;
                                        }
                                    }

                                // If none qualifies, the first transceiver is used; with no
                                // transceivers at all, the PAN stays unassociated.
                                if (device.GetAssociatedDeviceUID() == null) //no USBLs so associate with the first transceiver so that pan has at least something.
                                    {
                                    device.AssociateDevice(m_IDeviceProvider.GetDevice(devices[0].GetDeviceInstanceUID()));
                                    }
                                }
                            }
                        else
                            {
                            // For a standalone INS the " USBL" part is removed from the generated
                            // name and the device is flagged standalone before it is named.
                            if (deviceUIDType == typeof(INSDeviceUID) && cndi.IsStandaloneLodestar) // Lodestar with a Ranger into a 3600
                                {
                                tempname = tempname.Replace(" USBL","");
                                ((IINS)device).IsStandalone = true;
                                }
                            device.SetName(tempname);
                            }

                        }
                    }
                }
            catch (Exception ex)
                {
                // An ID assigned before the exception is still returned, so a caller can get a UID
                // whose setup was not completed.
                WindowsEvent.Log(ex, "", (int)eTrackerEvents.DeviceCreateFailed);
                ex.ToString();
                }

            return id;
            }

        // Construct after load.

        private DeviceUID CreateDevice(Type refFrameType)
            {
            // Simpler counterpart for frames created after load, with the same naming rules as the
            // overload above but without PAN association or standalone INS handling.
            DeviceUID id = null;

            Type deviceUIDType = BaseUID.GetDeviceUIDTypeFromReferenceFrameUIDType(refFrameType);

            try
                {
                if (m_IDeviceProvider != null)
                    {
                    if (deviceUIDType == typeof(NavControllerDeviceUID))
                        {
                        id = m_IDeviceProvider.CreateNavigationController(deviceUIDType);
                        m_IDeviceProvider.GetNavigationController(id).SetName(GenerateName(refFrameType));
                        }
                    else
                        {
                        string tempname = string.Empty;
                        if (deviceUIDType != typeof(BeaconDeviceUID))
                            {
                            tempname = GenerateName(refFrameType);
                            }

                        // Uses the provider overload that takes a name and a flag instead of
                        // creation details.
                        id = m_IDeviceProvider.CreateDevice(deviceUIDType, tempname, true);
                        IDevice device = m_IDeviceProvider.GetDevice(id);
                        if (deviceUIDType == typeof(BeaconDeviceUID))
                            {
                            device.SetName(string.Empty);
                            }
                        else
                            {
                            device.SetName(tempname);
                            }

                        }
                    }
                }
            catch (Exception ex)
                {
                WindowsEvent.Log(ex, "", (int)eTrackerEvents.DeviceCreateFailed);
                ex.ToString();
                }

            return id;
            }

        /// <summary>
        /// Removes a frame's device from the provider; a null UID is ignored, and failures are
        /// logged rather than thrown.
        /// </summary>
        private void RemoveDevice(DeviceUID UID, bool bShuttingDown = false, bool bPublishStatus = true)
            {
            if (UID == null)
                {
                return;
                }
            try
                {
                if (m_IDeviceProvider != null)
                    {
                    // Nav controllers are matched by exact type and have their own removal path.
                    if (UID.GetType() == typeof(NavControllerDeviceUID))
                        {
                        m_IDeviceProvider.RemoveNavigationController(UID);
                        }
                    else
                        {
                        IDevice device = m_IDeviceProvider.GetDevice(UID);

                        if (device != null)
                            {
                            // The position observation handler is unsubscribed before removal, so
                            // the device cannot call back into this manager afterwards.
                            device.UnSubscribeTo_DeviceObservations(this.PositionObservationHandler);
                            }

                        m_IDeviceProvider.RemoveDevice(UID, bShuttingDown, bPublishStatus);

                        // Removing a transceiver also clears its transceiver-down alarm so the
                        // alarm does not outlive the device.
                        if (UID.GetType() == typeof(TransceiverDeviceUID))
                            {
                            ClearAlarm(UID, eTrackerAlarms.TransceiverDownUnit3600Down);            
                            }
                        }
                    }
                }
            catch (Exception e)
                {
                WindowsEvent.Log(e, "", (int)eTrackerEvents.DeviceRemoveFailed);
                }
            }

        #region Reports

        /// <summary>
        /// Adds a single beacon or vehicle frame as a reference to every device that is also an
        /// IReport; other frame types are ignored.
        /// </summary>
        private void AddReferenceFrameToAllReports(ReferenceFrameUID uid)
            {
            if (uid is BeaconDeviceUID || uid is VehicleReferenceFrameUID)
                {
                if (m_IDeviceProvider != null)
                    {
                    List<IDevice> devices = m_IDeviceProvider.GetDeviceList();
                    if (devices != null)
                        {
                        foreach (IDevice device in devices)
                            {
                            IReport report = device as IReport;
                            if (report != null)
                                {
                                report.AddReference(uid);
                                }
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Batch form of AddReferenceFrameToAllReports: filters the list down to beacons and
        /// vehicle frames, then passes them to each report in one call.
        /// </summary>
        private void AddReferenceFramesToAllReports(List<ReferenceFrameUID> uids)
            {
            List<ReferenceFrameUID> newUIDs = new List<ReferenceFrameUID>();
            foreach (ReferenceFrameUID uid in uids)
                {
                if (uid is BeaconDeviceUID || uid is VehicleReferenceFrameUID)
                    {
                    newUIDs.Add(uid);
                    }
                }

            if (m_IDeviceProvider != null)
                {
                List<IDevice> devices = m_IDeviceProvider.GetDeviceList();
                if (devices != null)
                    {
                    foreach (IDevice device in devices)
                        {
                        IReport report = device as IReport;
                        if (report != null)
                            {
                            // Every report gets the filtered array, even when no UIDs passed the
                            // filter and it is empty.
                            report.AddReferences(newUIDs.ToArray());
                            }
                        }
                    }
                }
            }

        /// <summary>
        /// Mirror of AddReferenceFrameToAllReports: removes a beacon or vehicle frame from every
        /// report device; returns early without a device provider.
        /// </summary>
        private void RemoveReferenceFrameFromAllReports(ReferenceFrameUID uid)
            {
            if (m_IDeviceProvider == null)
                {
                return;
                }

            // Other frame types were never added to reports, so they are skipped here too.
            if (uid is BeaconDeviceUID || uid is VehicleReferenceFrameUID)
                {
                List<IDevice> devices = m_IDeviceProvider.GetDeviceList();

                foreach (IDevice device in devices)
                    {
                    IReport report = device as IReport;
                    if (report != null)
                        {
                        report.RemoveReference(uid);
                        }
                    }
                }
            }

        #endregion
        }
    }
