/*
 * Decides, for one reference frame at a time, whether it gets its own least-squares solution. It
 * also picks which easting, northing, height and heading states that solution carries, and which
 * frame those states are measured against. LeastSquares plugs into FilterBase by creating
 * SingleLeastSquaresFilter instances, by supplying the TestForPrimaryFilter decision, and by
 * forwarding its child filters' state-change events to its own listeners. TestForPrimaryFilter
 * first counts the frame's uncloaked devices by observation type. It then works through a fixed
 * order: absolute positions, reference beacons in TRACK state, heading and acoustic-device
 * constraints, a fallback that borrows another tracked vehicle, and finally depth. The first
 * reference frame chosen wins and is written to the shared parent map.
 */
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.UID;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Least-squares variant of FilterBase; its behaviour lies in the SingleLeastSquaresFilter
    /// objects it creates and in the state selection of TestForPrimaryFilter.
    /// </summary>
    public class LeastSquares : FilterBase
    {
        public LeastSquares(NTracker.ITracker tracker, bool bCanUpdateCalibration, Time.ITimeProvider timeProvider) : base(tracker, bCanUpdateCalibration, timeProvider)
        {
            // Set a constant as this is not a kalman filter so no filter switching allowed
            m_filterID = new DataObjectUID(1);
            // Called only after m_filterID is assigned, so the primary filter is built while the
            // constant ID is already in place.
            CreatePrimaryFilter();
        }


        protected override SingleFilterBase NewSingleFilter(NReferenceFrame.IReferenceFrameManager irfm, NTracker.ITracker itracker, string sName, ObservationEquationTemplates observationEquationTemplates)
        {
            // Each single filter gets PassOnSingleFilterEvent as its event callback, so its
            // state-change events surface through this object; it also shares m_filterChangeLock
            // and the calibration flag given to the constructor.
            return new SingleLeastSquaresFilter(irfm, itracker, this, sName, observationEquationTemplates, PassOnSingleFilterEvent, m_bCanUpdateCalibration, m_filterChangeLock);
        }

        /// <summary>
        /// Always returns true; the real answers are bPrimaryFilter, the states set and the entry
        /// written to newParentUIDList. ReferenceBeaconCount maps frames that hold reference
        /// beacons to their beacon counts, and each qualifying entry contributes states against
        /// that frame's top-level parent. Several branches may add the same state, and the set
        /// keeps one of each equal StateInfo.
        /// </summary>
        protected override bool TestForPrimaryFilter(ReferenceFrameUID refFrameUID, out bool bPrimaryFilter, out HashSet<StateInfo> states, ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID> newParentUIDList, out bool bCanRejectHeading, Dictionary<ReferenceFrameUID, NReferenceFrame.ReferenceBeaconCounter> ReferenceBeaconCount)
        {
            // This filter always allows heading rejection, whatever observations are present.
            bCanRejectHeading = true;
            bPrimaryFilter = false;
            // Check for any world state observations
            states = new HashSet<StateInfo>();

            var wUID = WorldReferenceFrameUID.WorldUID;
            if (refFrameUID == wUID)
            {
                // The world frame starts as primary, but the nObs check at the end still clears
                // the flag if the world frame has no acoustic devices.
                bPrimaryFilter = true;
            }

            // Test to see if the reference frame has any observations to determine position. Assume rejecting heading until a reference beacon is found.
            var refFrame = m_iReferenceFrameManager.GetReferenceFrame(refFrameUID);
            // Reference-beacon cases and the vehicle fallback are only tried when the frame is in
            // TRACK state and not in covert mode; CovertMode is always called because & does not
            // short-circuit.
            bool bTrackState = refFrame.GetState() == Tracking.State.Tracking & !CovertMode(refFrameUID);

            // Check if any deployment observations exist, the world frame becomes primary
            var positionUIDList = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IPositionObs));
            // Counts only non-INS position sources: for example, three position devices of which
            // one is an INSDeviceUID leave nAbsoluteObs at 2.
            int nAbsoluteObs = positionUIDList.Count;                                                                                                   // Need to make there are deployment observations not just INS positions
            foreach (var iUid in positionUIDList)
            {
                if (iUid is INSDeviceUID)
                {
                    --nAbsoluteObs;
                }
            }

            // ranges
            int nUSBLObs = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IUSBLRangeObs)).Count;
            int nLBLObs = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(ILBLRangeObs)).Count;

            var headingUIDList = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IHeadingObs));
            if (refFrameUID is DeviceUID)
            {
                bool bPresent = headingUIDList.Remove(refFrameUID as DeviceUID);        // Don't count self observations for a device when establishing level of heading constraint
            }
            int nHeadingObs = headingUIDList.Count;

            int nDepthObs = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IDepthObs)).Count;
            int nObs = 0;
            bool bRef = false;
            ReferenceFrameUID RefUID = null;

            // nObs counts this frame's uncloaked acoustic devices; it drives the two-device
            // heading rule, the fallback search, and the final override that makes a frame with
            // none non-primary.
            foreach (var deviceUID in m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID))
            {
                if (deviceUID as AcousticDeviceUID != null)
                {
                    ++nObs;
                }
            }

            // An absolute position ties the frame to the world frame, and RefUID is set to world
            // first, so any later reference-beacon parent that differs only logs a warning and
            // does not replace it.
            if (nAbsoluteObs > 0)
            {
                bPrimaryFilter = true;

                bool bE = states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, wUID));
                bool bN = states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, wUID));
                // Height is solved from absolute positions only for vehicles that are not surface
                // vessels.
                if (refFrameUID is VehicleReferenceFrameUID && !(refFrameUID is SurfaceVesselReferenceFrameUID))
                {
                    bool bH = states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, wUID));
                }

                RefUID = wUID;
            }

            // Only check for reference beacons in TRACK state
            if (bTrackState)
            {
                // While USBL ranges exist, every beacon entry with at least one reference beacon
                // qualifies; with several entries, states for each entry's top-level parent are
                // added, and RefUID keeps the first parent found.
                foreach (var tuple in ReferenceBeaconCount)
                {
                    var count = tuple.Value;
                    if (nUSBLObs > 0 && nHeadingObs >= 0)
                    {
                        if (count.ReferenceBeacons >= 1)                                            // Top level reference frame (Lock to filter parent?)
                        {
                            bRef = true;

                            bPrimaryFilter = true;                                                  // Set primary filter flag
                            ReferenceFrameUID RefParent = m_iReferenceFrameManager.GetTopLevelParent(tuple.Key);
                            bool bE = states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, RefParent));
                            bool bN = states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, RefParent));
                            // Height joins only when a fixed reference beacon is present; with
                            // only non-fixed beacons, this case yields easting, northing and
                            // heading.
                            if (count.FixedReferenceBeacons >= 1)
                            {
                                bool bH = states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, RefParent));
                            }
                            bool bHeading = states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));

                            // Example: if absolute observations already set RefUID to world and
                            // this entry's top-level parent is another frame P, RefUID stays world
                            // and warning 41082 is logged, though the states above still name P.
                            if (RefUID == null)
                            {
                                RefUID = RefParent;
                            }
                            else if (RefUID != RefParent)
                            {
                                WindowsEvent.Log("The filter base is changing from " + RefUID.ToString() + " to " + RefParent.ToString(), 41082, EventLogEntryType.Warning);
                            }
                        }
                    }
                }

                // Hold the depth if there is 2 or more a fixed reference beacons, regardless of number of ranges
                foreach (var keyValuePair in ReferenceBeaconCount)
                {
                    var count = keyValuePair.Value;
                    // Second pass over the same entries: two or more fixed reference beacons with
                    // any USBL range always add height and heading, which the first pass also
                    // gives whenever a fixed beacon exists.
                    if (nUSBLObs > 0)
                    {
                        if (count.FixedReferenceBeacons >= 2)                            // Weight parameters require a minimum of 2 Fixed reference beacons (else we should be using heave as opposed to depth)
                        {
                            bRef = true;

                            // Set primary filter flag
                            bPrimaryFilter = true;
                            ReferenceFrameUID RefParent = m_iReferenceFrameManager.GetTopLevelParent(keyValuePair.Key);
                            bool bE = states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, RefParent));
                            bool bN = states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, RefParent));
                            bool bH = states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, RefParent));
                            bool bHeading = states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));

                            if (RefUID == null)
                            {
                                RefUID = RefParent;
                            }
                            else if (RefUID != RefParent)
                            {
                                WindowsEvent.Log("The filter base is changing from " + RefUID.ToString() + " to " + RefParent.ToString(), 41083, EventLogEntryType.Warning);
                            }
                        }
                    }
                }

                foreach (var keyValuePair in ReferenceBeaconCount)
                {
                    var count = keyValuePair.Value;
                    // The LBL case needs at least three reference beacons, two of them fixed,
                    // within a single entry; counts from different entries are not summed.
                    if (nLBLObs > 0)
                    {
                        if (count.ReferenceBeacons >= 3 && count.FixedReferenceBeacons >= 2)                                // Weight parameters require having a minimum of 2 Fixed reference beacons (else we should be using heave as opposed to depth)
                        {
                            bRef = true;

                            // Set primary filter flag
                            bPrimaryFilter = true;
                            ReferenceFrameUID RefParent = m_iReferenceFrameManager.GetTopLevelParent(keyValuePair.Key);
                            bool bE = states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, RefParent));
                            bool bN = states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, RefParent));
                            bool bH = states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, RefParent));
                            if (nLBLObs >= 2 || nAbsoluteObs > 0)                                                           // Only add heading with 2 or more LBL ranges or an absolute position
                            {
                                bool bHeading = states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
                            }

                            if (RefUID == null)
                            {
                                RefUID = RefParent;
                            }
                            else if (RefUID != RefParent)
                            {
                                WindowsEvent.Log("The filter base is changing from " + RefUID.ToString() + " to " + RefParent.ToString(), 41084, EventLogEntryType.Warning);
                            }
                        }
                    }
                }

                // Check for sub reference frames that are being calibrated
                foreach (ReferenceFrameUID subRefFrameUID in m_iReferenceFrameManager.GetUncloakedSubReferenceFrames(refFrameUID))
                {
                    // A sub frame with any calibrating states makes this frame primary, unless
                    // this frame has no acoustic devices, in which case the final check clears the
                    // flag again.
                    if (m_iReferenceFrameManager.GetReferenceFrame(subRefFrameUID).CalibratingStates.Count > 0)
                    {
                        bPrimaryFilter = true;
                    }
                }
            }

            // Add the heading constraint in the case that one exists on a vehicle. This means we don't need a range device to hold the heading
            DeviceUID selectedHeadingUID = refFrame.GetSelectedHeadingDeviceUID();
            // Heading is constrained when another device supplies heading or a manual heading is
            // set; a NaN manual heading counts as none.
            if (nHeadingObs > 0 || !double.IsNaN(refFrame.GetManualHeading()))
            {
                if (refFrameUID is VehicleReferenceFrameUID)                                // Can only add a heading constraint if at sea
                {
                    if (selectedHeadingUID != HeadingDeviceUID.Computed)               // Reference beaconing does not count as a heading constraint
                    {
                        bool bHeading = states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
                    }
                }
            }

            if (bTrackState)                                                    // Can only search for vehicle positions in TRACK state
            {
                // Two or more acoustic devices on a vehicle are enough to solve heading, on top of
                // any heading added above; the set keeps it once.
                if (nObs >= 2 && refFrameUID is VehicleReferenceFrameUID)
                {
                    states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
                }


                // Try to find a vehicle in TRACK state with USBL observations
                if (nObs > 0 && !bPrimaryFilter && RefUID == null)
                {
                    if (refFrameUID is SurfaceVesselReferenceFrameUID)          /* Ignore as surface vessels are the only things that you shouldn't be using to position with? */
                    {
                        // A surface vessel with acoustic devices becomes primary without adding
                        // any states in this branch.
                        bPrimaryFilter = true;
                    }
                    else
                    {
                        TransceiverDeviceUID bestTransceiverUIDForHeading = null;
                        // Takes the first transceiver across all uncloaked devices that has USBL
                        // range observations; when several qualify, the order of
                        // GetUncloakedDeviceUIDs decides which one is used.
                        foreach (var uid in m_iReferenceFrameManager.GetUncloakedDeviceUIDs())
                        {
                            var transceiverUID = uid as TransceiverDeviceUID;
                            if (transceiverUID != null)
                            {
                                if (m_iReferenceFrameManager.GetUncloakedDeviceUIDs(transceiverUID, typeof(IUSBLRangeObs)).Count > 0)
                                {
                                    bestTransceiverUIDForHeading = transceiverUID;
                                    break;
                                }
                            }
                        }

                        if (bestTransceiverUIDForHeading != null)
                        {
                            // Frames that are not mobile skip the borrowing entirely and get no
                            // reference from this fallback.
                            if (refFrame.IsMobile())                    // We might have a heading reference beacon here otherwise
                            {
                                // Try to find an absoluted located reference frame that has a USBL ranging device that we can use
                                ReferenceFrameUID vehicleRefFrameUID = m_iReferenceFrameManager.GetTopMostReferenceFrameFromDevice(bestTransceiverUIDForHeading);
                                // If the transceiver's top-most frame is this very frame, it can't
                                // be its own reference. Another vehicle in TRACK state with an
                                // acoustic device is searched for instead: surface vessels first,
                                // then subsea vehicles when m_bAllowSubseaToSubseaVehicleTracking
                                // is set. The first match in GetReferenceFramesByType order wins.
                                if (vehicleRefFrameUID == refFrameUID)
                                {
                                    vehicleRefFrameUID = null;

                                    var vehicleList = m_iReferenceFrameManager.GetReferenceFramesByType(typeof(VehicleReferenceFrameUID));
                                    foreach (ReferenceFrameUID candidateUID in vehicleList)
                                    {
                                        ReferenceFrameUID testRefFrameUID = candidateUID;
                                        IReferenceFrame testRefFrame = m_iReferenceFrameManager.GetReferenceFrame(testRefFrameUID);

                                        // Candidates must be surface vessels other than this
                                        // frame, known to the manager and in TRACK state.
                                        if (testRefFrameUID is SurfaceVesselReferenceFrameUID && testRefFrame != null)
                                        {
                                            if (testRefFrame.GetUID() != refFrameUID)
                                            {
                                                if (testRefFrame.GetState() == Tracking.State.Tracking)
                                                {
                                                    foreach (var uid in m_iReferenceFrameManager.GetUncloakedDeviceUIDs(testRefFrameUID))
                                                    {
                                                        if (uid as AcousticDeviceUID != null)
                                                        {
                                                            vehicleRefFrameUID = testRefFrameUID;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (vehicleRefFrameUID != null)
                                        {
                                            break;
                                        }
                                    }

                                    if (vehicleRefFrameUID == null && m_bAllowSubseaToSubseaVehicleTracking)
                                    {
                                        foreach (ReferenceFrameUID candidateUID in vehicleList)
                                        {
                                            ReferenceFrameUID testRefFrameUID = candidateUID;
                                            IReferenceFrame testRefFrame = m_iReferenceFrameManager.GetReferenceFrame(testRefFrameUID);
                                            // Same test as the surface-vessel search, but for
                                            // vehicles that are not surface vessels.
                                            if (testRefFrameUID is SurfaceVesselReferenceFrameUID == false && testRefFrame != null)
                                            {
                                                if (testRefFrame.GetUID() != refFrameUID)
                                                {
                                                    if (testRefFrame.GetState() == Tracking.State.Tracking)
                                                    {
                                                        foreach (var uid in m_iReferenceFrameManager.GetUncloakedDeviceUIDs(testRefFrameUID))
                                                        {
                                                            if (uid as AcousticDeviceUID != null)
                                                            {
                                                                vehicleRefFrameUID = testRefFrameUID;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (vehicleRefFrameUID != null)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }

                                // The borrowed frame becomes the parent of easting, northing and
                                // height; no heading is added here, and bRef blocks the later
                                // depth-only height state.
                                if (vehicleRefFrameUID != null)
                                {
                                    bRef = true;

                                    bool bE = states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, vehicleRefFrameUID));
                                    bool bN = states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, vehicleRefFrameUID));
                                    bool bH = states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, vehicleRefFrameUID));

                                    if (RefUID == null)
                                    {
                                        RefUID = vehicleRefFrameUID;
                                    }
                                    else if (RefUID != vehicleRefFrameUID)
                                    {
                                        WindowsEvent.Log("The filter base is changing from " + RefUID.ToString() + " to " + vehicleRefFrameUID.ToString(), 41085, EventLogEntryType.Warning);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // A selected, non-computed depth device on a vehicle adds height only when no
            // reference branch set bRef. RefUID may still be null here, in which case the state is
            // built with a null parent.
            DeviceUID selectedDepthUID = refFrame.GetSelectedDepthDeviceUID();
            if (selectedDepthUID != null)
            {
                if (selectedDepthUID != DepthDeviceUID.Computed && !bRef && refFrameUID is VehicleReferenceFrameUID)
                {
                    bool bH = states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, RefUID));
                }
            }

            // The frame's old parent entry is always dropped, so a frame that no longer finds a
            // reference ends with no entry rather than a stale one.
            newParentUIDList.Remove(refFrameUID);
            if (RefUID != null)
            {
                newParentUIDList.Add(refFrameUID, RefUID);
            }

            // Without acoustic devices the frame is never primary, even for the world frame or
            // with absolute positions; the states and parent entry gathered above are still
            // returned.
            if (nObs == 0)
            {
                bPrimaryFilter = false;
            }

            return true;
        }

        /// <summary>
        /// Re-fires a child filter's events with this object as sender; an exception from the fire
        /// call is logged and does not propagate back to the caller.
        /// </summary>
        private void PassOnSingleFilterEvent(object sender, IList<EventArgs> list)
        {
            try
            {
                m_filterStatesChangeFire.Fire(this, list);
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }
    }
}
