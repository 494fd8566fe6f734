/*
 * Picks, for one reference frame at a time, which estimator states a Kalman filter should carry,
 * whether the frame needs a primary filter, and which top-level frame its positions are measured
 * against. It also keeps the latest covariance matrix pushed by the tracker. TestForPrimaryFilter
 * first counts the uncloaked devices under the frame by observation type. It then runs a fixed
 * sequence of rules: position devices, USBL and LBL beacon sets, calibrating sub-frames, heading,
 * range aiding, a fallback parent search, and depth. Each rule can add StateInfo entries and
 * propose a parent, and the first parent proposed is kept. Covariance updates arrive as Base64
 * text and are deserialized through a binder that admits only a fixed set of types.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;

using Ixmebex.NReferenceFrame;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Ixmebex.Time;
using Ixmebex.Tracking;


namespace Ixmebex.Filters
{
    /// <summary>
    /// Supplies the Kalman-specific overrides of FilterBase: the factory for single filters, the
    /// state-selection rules, and the forwarding of state-change events. It also receives
    /// covariance broadcasts from the tracker.
    /// </summary>
    public class Kalman : FilterBase
    {
        /// <summary>
        /// Holds the matrix decoded by the most recent successful covariance update, replacing the
        /// previous one wholesale. It becomes null if a payload decodes to an object that is not a
        /// CovarianceMatrix.
        /// </summary>
        internal CovarianceMatrix m_covarianceMatrix;

        /// <summary>
        /// Subscribes to covariance updates before the filter id is set and the primary filter is
        /// created, so the handler is already registered by the time CreatePrimaryFilter runs.
        /// </summary>
        public Kalman(ITracker tracker, bool bCanUpdateCalibration, ITimeProvider timeProvider) : base(tracker, bCanUpdateCalibration, timeProvider)
        {
            tracker.SubscribeTo_CoVarianceMatrixUpdate(CovarianceMatrixUpdateHandler);
            m_filterID = new DataObjectUID(2);
            CreatePrimaryFilter();
        }

        protected override SingleFilterBase NewSingleFilter(IReferenceFrameManager irfm,
                ITracker itracker,
                string sName,
                ObservationEquationTemplates observationEquationTemplates)
        {
            // Every single filter gets OnFilterStatesChanged as its callback and the shared
            // m_filterChangeLock, so state changes from all filters are re-fired through this one
            // object.
            return new SingleKalmanFilter(irfm, itracker, this, sName, observationEquationTemplates, OnFilterStatesChanged, m_bCanUpdateCalibration, m_filterChangeLock);
        }

        /// <summary>
        /// Fills states with the quantities to estimate for refFrameUID and decides bPrimaryFilter
        /// and bCanRejectHeading. It records the chosen parent in newParentUIDList.
        /// ReferenceBeaconCount holds one beacon tally per candidate frame. The method always
        /// returns true.
        /// </summary>
        protected override bool TestForPrimaryFilter(ReferenceFrameUID refFrameUID, out bool bPrimaryFilter, out HashSet<StateInfo> states, ref ConcurrentDictionary<ReferenceFrameUID, ReferenceFrameUID> newParentUIDList, out bool bCanRejectHeading, Dictionary<ReferenceFrameUID, ReferenceBeaconCounter> ReferenceBeaconCount)
        {
            // All out values start at "no": not primary, heading not rejectable, empty state set.
            // Any rule below that does not match leaves them unchanged.
            bCanRejectHeading = false;
            bPrimaryFilter = false;
            states = new HashSet<StateInfo>();

            var worldUID = WorldReferenceFrameUID.WorldUID;

            // The world frame starts as primary, but the acoustic-device check at the end can
            // still reset this to false.
            if (refFrameUID == worldUID)
            {
                bPrimaryFilter = true;
            }

            var p_refframe = m_iReferenceFrameManager.GetReferenceFrame(refFrameUID);

            // The non-short-circuit & evaluates CovertMode even when the frame is not tracking.
            // Tracking requires both the TRACKING state and covert mode being off.
            bool bTracking = (p_refframe.GetState() == State.Tracking) & (!CovertMode(refFrameUID));

            // These are the uncloaked devices under the frame that supply position observations.
            var nonSalinityAwareINS = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IPositionObs));
            int insCount = nonSalinityAwareINS.Count;

            // insCount ends up as the number of position-observing devices that are not
            // INSDeviceUID. For example, three position devices of which one is an INSDeviceUID
            // leaves insCount at 2.
            foreach (var n in nonSalinityAwareINS)
            {
                if (n is INSDeviceUID)
                {
                    insCount--;
                }
            }

            var usblListCount = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IUSBLRangeObs)).Count;
            var lblListCount = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(ILBLRangeObs)).Count;
            // The heading count is taken below, after the frame's own UID is removed.
            var headingList = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IHeadingObs));

            if (refFrameUID is DeviceUID)
            {
                // When the frame is itself a device, it is dropped from its own heading list, so a
                // heading device never counts as a heading source for itself.
                headingList.Remove(refFrameUID as DeviceUID);
            }
            int headingCount = headingList.Count;
            var depthCount = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID, typeof(IDepthObs)).Count;

            // Counts of referencing device below the frame
            int acousticDeviceCount = 0;
            int uncalibratedacousticDeviceCount = 0;

            bool bHasFixedRef = false;
            ReferenceFrameUID parentRef = null;

            // Counts every acoustic device directly under the frame, and separately those whose
            // beacon calibration state is anything other than Calibrated. Both counts feed the
            // range-aiding and fallback rules.
            foreach (var subdeviceUID in m_iReferenceFrameManager.GetUncloakedDeviceUIDs(refFrameUID))
            {
                var acousticID = subdeviceUID as AcousticDeviceUID;

                if (acousticID != null)
                {
                    acousticDeviceCount++;

                    ReferenceFrameUID subUID = acousticID;

                    if (m_iReferenceFrameManager.GetReferenceFrame(subUID).GetBeaconCalibrationState() != BeaconCalibrationState.Calibrated)
                    {
                        uncalibratedacousticDeviceCount++;
                    }
                }
            }

            // Position devices give world-relative easting, northing and their velocities. Height
            // and vertical velocity are added only for vehicles that are not surface vessels. The
            // world frame becomes the parent, and later rules never override it.
            if (insCount > 0)
            {
                bPrimaryFilter = true;
                states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, worldUID));
                states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, worldUID));
                states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.VELOCITY, null, worldUID));
                states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.VELOCITY, null, worldUID));

                if (refFrameUID is VehicleReferenceFrameUID && !(refFrameUID is SurfaceVesselReferenceFrameUID))
                {
                    states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, worldUID));
                    states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY, null, worldUID));
                }

                parentRef = worldUID;
            }

            // To be a primary filter later we have to decide if we need to use our own bulitin Vessel
            // or use a someone elses vessel. It depends which beacons the former and other reference frame knows.

            if (bTracking == true) // only if tracking
            {
                // First beacon pass. With any USBL device, any candidate frame holding at least
                // one reference beacon yields horizontal states relative to that frame's top-level
                // parent.
                foreach (var rbc in ReferenceBeaconCount)
                {
                    // We have to look at ourself and the others with selected frames to see ho has
                    // the most suitable beacon sets
                    // Loop them
                    var kvp = rbc;
                    var rbc_ = kvp.Value;

                    if (usblListCount > 0 && headingCount >= 0)
                    {
                        if (rbc_.ReferenceBeacons >= 1)
                        {
                            bPrimaryFilter = true;
                            // States are referenced to the top-level parent of the candidate
                            // frame, not to the candidate itself. Two candidates that share a
                            // top-level parent therefore agree on the parent and log no warning.
                            var keyParent = m_iReferenceFrameManager.GetTopLevelParent(kvp.Key);
                            states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.VELOCITY, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.VELOCITY, null, keyParent));

                            // Height is only estimated when the candidate has at least one fixed
                            // beacon. Reaching this branch also marks the frame as having a fixed
                            // reference, which later suppresses the depth-derived height states.
                            if (rbc_.FixedReferenceBeacons >= 1)
                            {
                                bHasFixedRef = true;
                                states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, keyParent));
                                states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY, null, keyParent));
                            }

                            // The heading state carries no parent frame: heading is estimated in
                            // the frame's own terms whichever beacon set supplied the position.
                            states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));

                            // The first parent chosen wins. Any later, different parent only
                            // raises a warning event, and the states already added for it remain
                            // in the set.
                            if (parentRef == null)
                            {
                                parentRef = keyParent;
                            }
                            else if (parentRef != keyParent)
                            {
                                // This should not happen as we have a dual max here.
                                WindowsEvent.Log(parentRef.ToString() + " " + keyParent.ToString(), 41078, EventLogEntryType.Warning);
                                // Let the first win.
                            }
                        }
                    }
                }

                // Test if there can be fixed reference beacons
                // This bypasses the need of having to have two range devices.
                // also bypasses the need of having the heading from two or more.
                // We can get heading probelly from the range and click methods.

                

                foreach (var rbc in ReferenceBeaconCount)
                {
                    // We have to look at ourself and the others with selected frames to see ho has
                    // the most suitable beacon sets
                    // Loop them
                    var kvp = rbc;
                    var rbc_ = kvp.Value;

                    // Second pass. Two or more fixed beacons with a USBL device are enough for
                    // full 3D position and heading, without needing a second range device or
                    // separate heading sources.
                    if (usblListCount > 0)
                    {
                        if (rbc_.FixedReferenceBeacons >= 2)
                        {
                            bPrimaryFilter = true;
                            bHasFixedRef = true;
                            var keyParent = m_iReferenceFrameManager.GetTopLevelParent(kvp.Key);
                            states.Add(new StateInfo(refFrameUID,   StateTypes.EASTING,   StateTimeDependency.SCALAR,   null, keyParent));
                            states.Add(new StateInfo(refFrameUID,   StateTypes.NORTHING,  StateTimeDependency.SCALAR,   null, keyParent));
                            states.Add(new StateInfo(refFrameUID,   StateTypes.HEIGHT,    StateTimeDependency.SCALAR,   null, keyParent));
                            states.Add(new StateInfo(refFrameUID,   StateTypes.EASTING,   StateTimeDependency.VELOCITY, null, keyParent));
                            states.Add(new StateInfo(refFrameUID,   StateTypes.NORTHING,  StateTimeDependency.VELOCITY, null, keyParent));
                            states.Add(new StateInfo(refFrameUID,   StateTypes.HEIGHT,    StateTimeDependency.VELOCITY, null, keyParent));
                            states.Add(new StateInfo(refFrameUID,   StateTypes.HEADING,   StateTimeDependency.SCALAR));
                            
                            // Heading here is observable from the fixed beacons, so it may be
                            // rejected when it disagrees.
                            bCanRejectHeading = true;

                            if (parentRef == null)
                            {
                                parentRef = keyParent;
                            }
                            else if (parentRef != keyParent)
                            {
                                // This should not happen as we have a dual max here.
                                WindowsEvent.Log(parentRef.ToString() + " " + keyParent.ToString(), 41079, EventLogEntryType.Warning);
                                // Let the first win.
                            }
                        }
                    }
                }
                

                // First Sv and other way around,Below type tests have to test projected more than one fixed beacons, to be primary and if SV and reference split
                // but not otherwise. If it all goes down the primary can be below type test.
                foreach (var rbc in ReferenceBeaconCount)
                {
                    // We have to look at ourself and the others with selected frames to see ho has
                    // the most suitable beacon sets
                    // Loop them
                    var kvp = rbc;
                    var rbc_ = kvp.Value;

                    // Third pass, for LBL: it needs at least three reference beacons of which at
                    // least two are fixed.
                    if (lblListCount > 0)
                    {
                        // Example: lblListCount 1, insCount 0, ReferenceBeacons 3,
                        // FixedReferenceBeacons 2. Position, height and their velocities are
                        // added, but no heading, and bCanRejectHeading keeps whatever an earlier
                        // pass set.
                        if (rbc_.ReferenceBeacons >= 3 && rbc_.FixedReferenceBeacons >= 2)
                        {
                            bPrimaryFilter = true;
                            bHasFixedRef = true;
                            var keyParent = m_iReferenceFrameManager.GetTopLevelParent(kvp.Key);
                            states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.VELOCITY, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.VELOCITY, null, keyParent));
                            states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY, null, keyParent));

                            // Try to get heading if we have two or more LBLs or any INS
                            if (lblListCount >= 2 || insCount > 0)
                            {
                                // Heading is added only with two or more LBL devices or at least
                                // one non-INS position device, as the condition above requires.
                                states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
                                bCanRejectHeading = true;
                            }

                            if (parentRef == null)
                            {
                                parentRef = keyParent;
                            }
                            else if (parentRef != keyParent)
                            {
                                // This should not happen as we have a dual max here.
                                WindowsEvent.Log(parentRef.ToString() + " " + keyParent.ToString(), 41080, EventLogEntryType.Warning);
                                // Let the first win.
                            }
                        }
                    }
                }

                // Any uncloaked sub-frame still calibrating makes this frame primary. Each
                // requested offset becomes a state whose reference is that sub-frame, so offsets
                // of different sub-frames stay distinct.
                foreach (var subUID in m_iReferenceFrameManager.GetUncloakedSubReferenceFrames(refFrameUID))
                {
                    ReferenceFrameUID subReferenceFrameUID = subUID;
                    var subFrame = m_iReferenceFrameManager.GetReferenceFrame(subReferenceFrameUID);
                    if (subFrame.CalibratingStates.Count > 0)
                    {
                        bPrimaryFilter = true;
                        if (subFrame.CalibratingStates.Contains(CalibratingState.X_OFFSET))
                        {
                            states.Add(new StateInfo(refFrameUID, StateTypes.X_OFFSET, StateTimeDependency.SCALAR, subReferenceFrameUID));
                        }
                        if (subFrame.CalibratingStates.Contains(CalibratingState.Y_OFFSET))
                        {
                            states.Add(new StateInfo(refFrameUID, StateTypes.Y_OFFSET, StateTimeDependency.SCALAR, subReferenceFrameUID));
                        }
                        if (subFrame.CalibratingStates.Contains(CalibratingState.Z_OFFSET))
                        {
                            states.Add(new StateInfo(refFrameUID, StateTypes.Z_OFFSET, StateTimeDependency.SCALAR, subReferenceFrameUID));
                        }
                        if (subFrame.CalibratingStates.Contains(CalibratingState.HEADING_OFFSET))
                        {
                            // A heading-offset calibration is carried as a HEADING state tied to
                            // the sub-frame, unlike the frame-level heading states above that
                            // carry no sub-frame.
                            states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR, subReferenceFrameUID));
                        }
                    }
                }
            }

            // Now lets consider heading;
            var selectedHeadingDeviceUID = p_refframe.GetSelectedHeadingDeviceUID();

            // A heading state needs either a heading device other than the frame itself, or a
            // manual heading that is not NaN. This rule applies whether or not the frame is
            // tracking.
            if (headingCount > 0 || !double.IsNaN(p_refframe.GetManualHeading()))
            {
                // Surveyor do not need the heading. then the computed can be used.
                if (refFrameUID is VehicleReferenceFrameUID)
                {
                    // Vehicles whose selected heading device is Computed get no heading state from
                    // this rule, although the beacon passes above may already have added one.
                    if (selectedHeadingDeviceUID != HeadingDeviceUID.Computed)
                    {
                        states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
                    }
                }
            }

            // Range aiding.
            if (bTracking)
            {
                // Two or more uncalibrated acoustic devices on a vehicle give ranges from which
                // heading can be estimated, so heading is added and may be rejected.
                if (uncalibratedacousticDeviceCount >= 2)
                {
                    if (refFrameUID is VehicleReferenceFrameUID)
                    {
                        states.Add(new StateInfo(refFrameUID, StateTypes.HEADING, StateTimeDependency.SCALAR));
                        bCanRejectHeading = true;
                    }
                }

                // The fallback runs only when the frame has acoustic devices and no earlier rule
                // made it primary or chose a parent.
                if (acousticDeviceCount > 0 && bPrimaryFilter == false && parentRef == null)
                {
                    // A surface vessel in this situation becomes primary without adding any states
                    // or a parent.
                    if (refFrameUID is SurfaceVesselReferenceFrameUID)
                    {
                        bPrimaryFilter = true;
                    }
                    else
                    {
                        TransceiverDeviceUID transceiverUtilised = null;

                        // Takes the first uncloaked transceiver, across all devices returned by
                        // the parameterless overload, that has at least one USBL range device
                        // under it. The loop stops at the first match, so iteration order decides
                        // which transceiver is used.
                        foreach (var p_deviceUID in m_iReferenceFrameManager.GetUncloakedDeviceUIDs())
                        {
                            TransceiverDeviceUID transceiverUID = p_deviceUID as TransceiverDeviceUID;

                            if (transceiverUID != null)
                            {
                                if (m_iReferenceFrameManager.GetUncloakedDeviceUIDs(transceiverUID, typeof(IUSBLRangeObs)).Count > 0)
                                {
                                    transceiverUtilised = transceiverUID;
                                    break;
                                }
                            }
                        }

                        // Can we use parent reference frame?
                        if (transceiverUtilised != null)
                        {
                            // Only mobile frames look for a parent here. A frame that is not
                            // mobile leaves the fallback with no states and no parent.
                            if (p_refframe.IsMobile())
                            {
                                // Frame can be subsea vehicle, but if all else fails
                                // we will test this vehicle as well. Not in a second
                                ReferenceFrameUID ReferenceCommonTopMostFrameUID = m_iReferenceFrameManager.GetTopMostReferenceFrameFromDevice(transceiverUtilised);
                                // If the transceiver's topmost frame is some other frame, that
                                // frame is used directly as the parent. If it is this frame, the
                                // frame would reference itself, so a different tracking frame is
                                // searched for instead.
                                if (ReferenceCommonTopMostFrameUID == refFrameUID)
                                {
                                    ReferenceCommonTopMostFrameUID = null;
                                    // Preference order: first a tracking surface vessel other than
                                    // this frame that has an acoustic device; only then, if
                                    // allowed, any other tracking vehicle. In both searches the
                                    // first match ends the loop.
                                    var vesselRefFrames = m_iReferenceFrameManager.GetReferenceFramesByType(typeof(VehicleReferenceFrameUID));
                                    // We can be above normal surface vehicle, if yes latch to vehicle as parent.
                                    // not the one we can under.
                                    foreach (var vesselRefFramesUID in vesselRefFrames)
                                    {
                                        var vesselRefFrame = m_iReferenceFrameManager.GetReferenceFrame(vesselRefFramesUID);
                                        if (vesselRefFramesUID is SurfaceVesselReferenceFrameUID && vesselRefFrame != null)
                                        {
                                            if (vesselRefFrame.GetUID() != refFrameUID)
                                            {
                                                if (vesselRefFrame.GetState() == State.Tracking)
                                                {
                                                    var referableBeacons = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(vesselRefFramesUID);

                                                    foreach (var subsea in referableBeacons)
                                                    {
                                                        if (subsea as AcousticDeviceUID != null)
                                                        {
                                                            ReferenceCommonTopMostFrameUID = vesselRefFramesUID;
                                                            break;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (ReferenceCommonTopMostFrameUID != null) break;
                                    }
                                    // Vehicle-to-vehicle referencing is used only when the
                                    // m_bAllowSubseaToSubseaVehicleTracking flag is set and no
                                    // surface vessel qualified.
                                    if (ReferenceCommonTopMostFrameUID == null && m_bAllowSubseaToSubseaVehicleTracking)
                                    {
                                        // Last Switch, We can latch directly to the vehicle, yes this is only used if project is really odd.
                                        // Or, you just have vehicle vehicle tracklines but no vessel for reference.
                                        foreach (var vesselRefFramesUID in vesselRefFrames)
                                        {
                                            var vesselRefFrame = m_iReferenceFrameManager.GetReferenceFrame(vesselRefFramesUID);
                                            if (!(vesselRefFramesUID is SurfaceVesselReferenceFrameUID) && vesselRefFrame != null)
                                            {
                                                if (vesselRefFrame.GetUID() != refFrameUID)
                                                {
                                                    if (vesselRefFrame.GetState() == State.Tracking)
                                                    {
                                                        var referableBeacons = m_iReferenceFrameManager.GetUncloakedDeviceUIDs(vesselRefFramesUID);

                                                        foreach (var subsea in referableBeacons)
                                                        {
                                                            if (subsea as AcousticDeviceUID != null)
                                                            {
                                                                ReferenceCommonTopMostFrameUID = vesselRefFramesUID;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            if (ReferenceCommonTopMostFrameUID != null) break;
                                        }
                                    }
                                }
                                // Once a reference frame is found, full 3D position and velocity
                                // are estimated against it, and it counts as a fixed reference,
                                // which blocks the depth-derived height states below.
                                if (ReferenceCommonTopMostFrameUID != null)
                                {
                                    // This is EG. Subsea Vehicle, with USBL, pinging to vehicle. ( The Vehicle is top most frame, not the USBL )
                                    bHasFixedRef = true;
                                    states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.SCALAR, null, ReferenceCommonTopMostFrameUID));
                                    states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.SCALAR, null, ReferenceCommonTopMostFrameUID));
                                    states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, ReferenceCommonTopMostFrameUID));
                                    states.Add(new StateInfo(refFrameUID, StateTypes.EASTING, StateTimeDependency.VELOCITY, null, ReferenceCommonTopMostFrameUID));
                                    states.Add(new StateInfo(refFrameUID, StateTypes.NORTHING, StateTimeDependency.VELOCITY, null, ReferenceCommonTopMostFrameUID));
                                    states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY, null, ReferenceCommonTopMostFrameUID));
                                    if (parentRef == null)
                                    {
                                        parentRef = ReferenceCommonTopMostFrameUID;
                                    }
                                    else if (parentRef != ReferenceCommonTopMostFrameUID)
                                    {
                                        // This should not happen as we have a dual max here.
                                        WindowsEvent.Log(parentRef.ToString() + " " + ReferenceCommonTopMostFrameUID.ToString(), 41081, EventLogEntryType.Warning);
                                        // Let the first win.
                                    }

                                }
                            }
                        }
                    }
                }

                // If still not found....no ant known below, is this a primary filter...
                // Sadly we cannot use any computer below TOP MOST, because it is not time
                // Synchronised......yet, We still can make a safety switch of them
                // Going over LAN.
            }

            // If it is a vehicle with depth sensor, add depth into state estimation

            var selectedDepthDeviceUID = p_refframe.GetSelectedDepthDeviceUID();

            // Depth-derived height is added only for vehicles with a real (non-Computed) depth
            // device and no fixed beacon reference. It is tied to parentRef, which may still be
            // null at this point.
            if (selectedDepthDeviceUID != null)
            {
                // Example: a subsea vehicle tracked only through the first USBL pass with
                // ReferenceBeacons 1 and FixedReferenceBeacons 0 gets its height states from this
                // rule. With one fixed beacon, the first pass has already set bHasFixedRef and
                // this rule is skipped.
                if (selectedDepthDeviceUID != DepthDeviceUID.Computed && bHasFixedRef == false && refFrameUID is VehicleReferenceFrameUID)
                {
                    states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.SCALAR, null, parentRef));
                    states.Add(new StateInfo(refFrameUID, StateTypes.HEIGHT, StateTimeDependency.VELOCITY, null, parentRef));
                }
            }

            // This list of states can be changed later by filters, Based on other reference frames.
            newParentUIDList.TryRemove(refFrameUID, out _);

            // The existing entry is always removed first, so a call that finds no parent clears
            // any parent an earlier call recorded for this frame.
            if (parentRef != null)
            {
                newParentUIDList.TryAdd(refFrameUID, parentRef);
            }

            // A frame with no acoustic devices is never primary, whatever earlier rules decided,
            // including the world frame, position devices and calibrating sub-frames. Its states
            // and parent are still returned.
            if (acousticDeviceCount == 0)
            {
                bPrimaryFilter = false;
            }

            // The result is always true; every decision is returned through the out and ref
            // parameters.
            return true;
        }

        /// <summary>
        /// Re-fires KalmanFilter state changes to this object's listeners. Exceptions from
        /// listeners are logged here rather than propagated back into the filter that raised them.
        /// </summary>
        private void OnFilterStatesChanged(object sender, IList<EventArgs> eaList)
        {
            try
            {
                m_filterStatesChangeFire.Fire(this, eaList);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        
        /// <summary>
        /// Listeners are notified only after the base class has finished updating the states, so
        /// they see the new set.
        /// </summary>
        protected override void UpdateStates()
        {
            base.UpdateStates();
            FireFilterState();
        }
        
        /// <summary>
        /// Each event in the batch is decoded independently: a failing item is logged and skipped,
        /// and a later successful item overwrites an earlier one. Events of other types are
        /// ignored.
        /// </summary>
        public void CovarianceMatrixUpdateHandler(object sender, IList<EventArgs> eaList)
        {
            foreach (var itemEventArgs in eaList)
            {
                try
                {
                    CovarianceMatrixDataChangedEventArgs ea = itemEventArgs as CovarianceMatrixDataChangedEventArgs;
                    if (ea != null)
                    {
                        // The matrix arrives as Base64 text. Invalid Base64 throws here and falls
                        // to the per-item catch, leaving the stored matrix unchanged.
                        MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(ea.CovarianceMatrixData));
                        BinaryFormatter binaryFormatter = new BinaryFormatter();
                        // The binder must be set before Deserialize, because every type named in
                        // the stream is resolved through it, and a rejected type aborts the whole
                        // item.
                        binaryFormatter.Binder = new CovarianceMatrixBinder();
                        // The as-cast yields null when the stream holds some other allowed type,
                        // and that null is then stored as the current matrix.
                        CovarianceMatrix matrix = binaryFormatter.Deserialize(memoryStream) as CovarianceMatrix;
                        memoryStream.Close();
                        m_covarianceMatrix = matrix;
                    }
                }
                catch (Exception e)
                {
                    // Logging covers decoding, binding and cast failures alike, so one bad update
                    // never stops the rest of the batch.
                    WindowsEvent.Log(e);
                }
            }
        }

        /// <summary>
        /// Restricts the types BinaryFormatter may create while reading a covariance payload to
        /// those accepted by IsAllowed.
        /// </summary>
        private sealed class CovarianceMatrixBinder : SerializationBinder
        {
            /// <summary>
            /// The name is resolved with throwOnError false, so unknown types come back as null.
            /// Both unknown and disallowed types end in a SerializationException, which the handler
            /// logs.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName, false);
                if (type == null || !IsAllowed(type))
                {
                    throw new SerializationException("Type not allowed: " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Walks composite types recursively: array element types and every generic argument
            /// must pass, and then the open generic definition itself is checked.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                if (type.IsArray)
                {
                    // Nested arrays unwrap one level per call. For example, double[][] goes to
                    // double[], then to double, which is primitive and therefore allowed.
                    return IsAllowed(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    foreach (var argument in type.GetGenericArguments())
                    {
                        if (!IsAllowed(argument))
                        {
                            return false;
                        }
                    }
                    // For example, List<double> passes because double is primitive and List<> is
                    // in System.Collections.Generic of the core assembly. A Dictionary whose value
                    // type comes from an unrelated assembly fails on that argument.
                    type = type.GetGenericTypeDefinition();
                }
                // Primitives, enums from any assembly, string, decimal, DateTime and TimeSpan are
                // always accepted.
                if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime) || type == typeof(TimeSpan))
                {
                    return true;
                }
                // Only generic collections defined in the core library assembly pass this test. On
                // .NET Framework, HashSet<T> lives in System.Core, so it is admitted only if it
                // meets the final rule.
                if (type.Assembly == typeof(object).Assembly && type.Namespace == "System.Collections.Generic")
                {
                    return true;
                }
                // Anything else must come from the assembly that defines CovarianceMatrix, or from
                // a namespace beginning with the same root prefix as this code's own namespaces.
                return type.Assembly == typeof(CovarianceMatrix).Assembly
                    || (type.Namespace != null && type.Namespace.StartsWith("Ixmebex", StringComparison.Ordinal));
            }
        }
    }
}
