/*
 * Turns acoustic range-and-direction packets into geographic fixes for the far end of an acoustic
 * link, combining them with buffered surface-vessel position packets, attitude, sound-velocity
 * lookups and depth. AddTrackerObservation files each incoming observation into one of three
 * per-device caches. Whenever one is accepted and a time converter is given, it replays the
 * buffered acoustic packets against every surface-vessel frame. UseCalibrationPacket refines sound
 * velocity, direction and range over three passes, adds the rotated lever arm and the vessel
 * position interpolated at the right instant, and hands the result to GenerateObs. GenerateObs
 * stores the latest fix per target for Predict, pushes it to matching subscribers and logs it. The
 * caches are shared by all these methods and emptied by the frame-deletion handler, and the
 * reference-frame manager must be set before any observation arrives.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;

using Ixmebex.NLogger;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.UID;
using Ixmebex.Observations;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.TrackerObservations;
using Ixmebex.Helpers;
using Ixmebex.Filters;
using CenterSpace.NMath.Core;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.ApplicationSettings;
using Ixmebex.Geodesy;
using Ixmebex.Time;

namespace Ixmebex.Filters
{
    /// <summary>
    /// Each published fix comes from a single buffered acoustic packet plus the two vessel position
    /// packets that bracket its timing; only the latest fix per target is kept.
    /// </summary>
    public class SprintFilter 
    {
        /// <summary>
        /// When true, the range solvers also correct for the vessel's own horizontal motion around
        /// the turnaround interval; the constructor turns it on.
        /// </summary>
        bool m_UseSubseaVelocityCompenstation;

        public bool UseSubseaVelocityCompenstation
        {
            get { return m_UseSubseaVelocityCompenstation; }
            set { m_UseSubseaVelocityCompenstation = value; }
        }
        
        /// <summary>
        /// Stamped as FilterUID on every published fix.
        /// </summary>
        UID.DataObjectUID         m_ID;
        ITracker                  m_Tracker = null;

        public DataObjectUID ID
        {
            get { return m_ID; }
            private set { m_ID = value; }
        }


        ILogger                m_Logger = null;
        IReferenceFrameManager m_ReferenceFrameManagerInterface = null;

        /// <summary>
        /// A fresh identifier made for this instance that serves as the "whole world" subscription
        /// key: a null frame in subscribe or unsubscribe maps here, and GenerateObs notifies every
        /// list under this key whatever the fix's parent.
        /// </summary>
        ReferenceFrameUID m_World = new ReferenceFrameUID(); 

        /// <summary>
        /// Subscribers keyed by the frame they watch; each list mixes delegate and queue
        /// subscribers, and a key is dropped once an unsubscribe leaves its list empty.
        /// </summary>
        protected ConcurrentDictionary<ReferenceFrameUID, List<PositionUpdateBaseInfo>> m_PositionUpdateDelegates = new ConcurrentDictionary<ReferenceFrameUID, List<PositionUpdateBaseInfo>>();

        
        /// <summary>
        /// When true, the interpolated vessel position is forced to zero height before the fix is
        /// built, so fixes start from the surface point rather than the reported altitude.
        /// </summary>
        internal bool  m_IsReportSurfaceVesselLocation=true;// [USBR PS] Filter Setting - Report Surface Vessel Location to Provide Velocity Compensation
        /// <summary>
        /// Degrees. Between this angle and the maximum, the known target depth is blended linearly
        /// into the vertical range component; at or below it the depth is not used.
        /// </summary>
        double m_dDepthTakeMinAngle = 25; // [USBR PS] Filter Setting - Manual Depth Minimum Direction Angle
        /// <summary>
        /// Degrees. At or above this angle from the third axis of the corrected direction, the
        /// known depth fully replaces the measured vertical component.
        /// </summary>
        double m_dDepthTakeMaxAngle = 35; // [USBR PS] Filter Setting - Manual Depth Maximum Direction Angle
        /// <summary>
        /// Seconds. A depth packet older than this, measured back from the acoustic reception time,
        /// is not used.
        /// </summary>
        double m_dMaxDepthAge = 30; // [USBR PS] Filter Setting - Manual Depth Duration

        /// <summary>
        /// Latest fix per (target device, world) pair, written by GenerateObs and read by Predict.
        /// </summary>
        Dictionary<UIDPair, LatLongObs>   m_NewObsRecords = new Dictionary<UIDPair, LatLongObs>();
        /// <summary>
        /// Per position device, a time-ordered window of at most 15 s of vessel packets in a single
        /// time base, used to interpolate positions between packets.
        /// </summary>
        Dictionary<DeviceUID, LinkedList<TrackerObservation>> m_VesselPackets = new Dictionary<DeviceUID, LinkedList<TrackerObservation>>();
        /// <summary>
        /// Only the newest depth packet per depth device is kept; its age is checked when it is
        /// used, not when stored.
        /// </summary>
        Dictionary<DeviceUID, TrackerObservation> m_LatestDepthPacket = new Dictionary<DeviceUID, TrackerObservation>();
        /// <summary>
        /// Up to ten pending acoustic packets per node at index Count-2 of the packet's node list,
        /// oldest first; entries leave once a later or equal packet in the same list yields a fix.
        /// </summary>
        Dictionary<DeviceUID, List<TrackerUSBLRangeObservation>> m_LatestCalibrationPackets = new Dictionary<DeviceUID, List<TrackerUSBLRangeObservation>>();

        
        public SprintFilter(ITracker tracker)
        {
            m_Tracker = tracker;
            UseSubseaVelocityCompenstation = true;
            ID = new DataObjectUID(4);
            // Missing settings fall back to the default strings, which equal the field
            // initialisers; if the store cannot be opened the initialisers stand. bool.Parse and
            // double.Parse throw on malformed text, so a bad value makes construction fail.
            ApplicationSerializer Settings = ApplicationSerializer.Open(false);
            if (Settings != null)
            {
                m_IsReportSurfaceVesselLocation = bool.Parse(Settings.GetSettingsData("[USBR PS] Filter Settings", "[USBR PS] Filter Setting - Report Surface Vessel to Provide Velocity Compensation", "true"));
                // Parsed with the invariant culture, so a decimal point is expected whatever the
                // machine locale.
                m_dDepthTakeMinAngle = double.Parse(Settings.GetSettingsData("[USBR PS] Filter Settings", "[USBR PS] Filter Setting - Manual Depth Minimum Direction Angle", "25"), System.Globalization.CultureInfo.InvariantCulture);
                m_dDepthTakeMaxAngle = double.Parse(Settings.GetSettingsData("[USBR PS] Filter Settings", "[USBR PS] Filter Setting - Manual Depth Maximum Direction Angle", "35"), System.Globalization.CultureInfo.InvariantCulture);
                m_dMaxDepthAge = double.Parse(Settings.GetSettingsData("[USBR PS] Filter Settings", "[USBR PS] Filter Setting - Manual Depth Duration", "30"), System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        public IReferenceFrameManager ReferenceFrameManagerInterface
        {
            get { return m_ReferenceFrameManagerInterface; }
            set 
            { 
                m_ReferenceFrameManagerInterface = value;
                // Subscribes at assignment time, so the value must not be null, and frame
                // deletions are only tracked once a manager has been set.
                m_ReferenceFrameManagerInterface.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeleted, 0);
            }
        }

        /// <summary>
        /// Keeps the caches consistent with the frame tree: the all-frames event empties every
        /// cache, and a per-frame event drops the cached data of each deleted device. Subscriber
        /// lists are left untouched.
        /// </summary>
        void ReferenceFrameDeleted(object objSender, IList<EventArgs> Collection)
        {
            foreach (EventArgs ev in Collection)
            {
                // Each event has its own try, so an exception on one is written to the Windows
                // event log and the remaining events are still processed.
                try
                {
                    ReferenceFrameDeletedEventArgs args = ev as ReferenceFrameDeletedEventArgs;
                    // The all-frames type is tested first, so it takes this branch even if the
                    // cast above also succeeded.
                    if (ev is ReferenceFrameDeletedAllEventArgs)
                    {
                        m_NewObsRecords.Clear();
                        m_LatestDepthPacket.Clear();
                        m_VesselPackets.Clear();
                        m_LatestCalibrationPackets.Clear();
                    }
                    else if (args != null)
                    {
                        foreach (ReferenceFrameUID uid in args.UIDs)
                        {
                            // Only device identifiers key the caches, so other frame identifiers
                            // are skipped.
                            DeviceUID deviceUID = uid as DeviceUID;
                            if (deviceUID != null)
                            {
                                m_LatestCalibrationPackets.Remove(deviceUID);
                                m_LatestDepthPacket.Remove(deviceUID);
                                m_VesselPackets.Remove(deviceUID);
                                // Keys are collected first and removed afterwards because removing
                                // from a Dictionary while enumerating it throws on .NET Framework.
                                List<UIDPair> removalList = new List<UIDPair>();
                                foreach (KeyValuePair<UIDPair, LatLongObs> kvp in m_NewObsRecords)
                                {
                                    // GenerateObs puts the world identifier in the second half of
                                    // every key, so it is the match on the first half that removes
                                    // a deleted target's fix.
                                    if (kvp.Key.UID1 == deviceUID || kvp.Key.UID2 == deviceUID)
                                        removalList.Add(kvp.Key);
                                }
                                foreach (UIDPair uidPair in removalList)
                                    m_NewObsRecords.Remove(uidPair);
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

        public ILogger Logger
        {
            get { return m_Logger; }
            set { m_Logger = value; }
        }


        /// <summary>
        /// Entry point for all incoming data. The type tests are ordered: a USBL range packet is
        /// checked before the generic tracker observation, and a packet carrying a lat/long wins
        /// over a depth observation. Unrecognised observations are ignored.
        /// </summary>
        public void AddTrackerObservation(ITrackerObservation iTrackerObs, ITimeConverter iTimeConverter)
        {
            TrackerUSBLRangeObservation trackerUSBLRange = iTrackerObs as TrackerUSBLRangeObservation;
            TrackerObservation trackerObservation = iTrackerObs as TrackerObservation;
            bool computePosition = false;
            if (trackerUSBLRange != null && trackerUSBLRange.Observation is USBLRangeObs)
            {
                computePosition = AddTrackerCalibrationObservation(trackerUSBLRange, iTimeConverter);
            }
            else if (trackerObservation != null && trackerObservation.LatLong is LatLongObs)
            {
                computePosition = AddTrackerSurfaceVesselObservation(trackerObservation, iTimeConverter);
            }
            else if (trackerObservation != null && trackerObservation.Observation is DepthObs)
            {
                computePosition = AddTrackerDepthObservation(trackerObservation, iTimeConverter);
            }

            // Buffered acoustic packets are reprocessed after any accepted input, so a position or
            // depth packet arriving later can complete a fix for a packet that failed earlier.
            // Without a time converter nothing is computed, though the data stays cached.
            if (iTimeConverter != null && computePosition == true)
                InterpolateTrackerSurfaceVesselPositions(iTimeConverter);
        }

        /// <summary>
        /// An observation whose source is not a device is rejected and triggers no recomputation.
        /// </summary>
        bool AddTrackerDepthObservation(TrackerObservation o, ITimeConverter TimeConverter)
        {
            bool bSuccess = false;
            DeviceUID deviceUID = o.Observation.SourceUID as DeviceUID;
            if (deviceUID != null)
            {
                m_LatestDepthPacket[deviceUID] = o;
                bSuccess = true;
            }
            return bSuccess;
        }

        /// <summary>
        /// Accepts a packet only if travel time and Jx/Jy are valid and neither range nor direction
        /// was rejected; any failed test returns false, so no recomputation follows.
        /// </summary>
        bool AddTrackerCalibrationObservation(TrackerUSBLRangeObservation o, ITimeConverter TimeConverter)
        {
            bool bSuccess = false;
            int nodeCount = o.Nodes.Count;
            USBLRangeObs iUSBLObs = o.Observation as USBLRangeObs;
            if (iUSBLObs != null)
            {
                if (iUSBLObs.TravelTimeValid)
                {
                    if (iUSBLObs.JxJyValid)
                    {
                        if (o.RejectRange == false)
                        {
                            if (o.RejectDirection == false)
                            {
                                // Two nodes form a direct link; three nodes pass only when the
                                // first and last are the same node, an out-and-back trip. Example:
                                // nodes A,B,A pass and A,B,C fail.
                                if (nodeCount == 2 || (nodeCount == 3 && iUSBLObs.Nodes[0].NodeID == iUSBLObs.Nodes[2].NodeID))
                                {
                                    // The buffer key is the node just before the last one: A for
                                    // nodes A,B and B for A,B,A.
                                    DeviceUID calibratorUID = iUSBLObs.Nodes[nodeCount - 2].NodeID;
                                    List<TrackerUSBLRangeObservation> list;
                                    if (!m_LatestCalibrationPackets.TryGetValue(calibratorUID, out list))
                                    {
                                        list = new List<TrackerUSBLRangeObservation>();
                                        m_LatestCalibrationPackets[calibratorUID] = list;
                                    }
                                    list.Add(o);
                                    
                                    // Drops the oldest packet once more than ten are held, so
                                    // packets that never produce a fix cannot pile up.
                                    if (list.Count > 10)
                                        list.RemoveAt(0);

                                    bSuccess = true;
                                }
                            }
                        }
                    }
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// Returns true for every packet from a device source, including one that restarts the
        /// window.
        /// </summary>
        bool AddTrackerSurfaceVesselObservation(TrackerObservation o, ITimeConverter timeConverter)
        {
            bool bSuccess = false;
            DeviceUID deviceUID = o.LatLong.SourceUID as DeviceUID;
            if (deviceUID != null)
            {
                LinkedList<TrackerObservation> packets;
                if (!m_VesselPackets.TryGetValue(deviceUID, out packets))
                {
                    packets = new LinkedList<TrackerObservation>();
                    m_VesselPackets[deviceUID] = packets;
                }
                LinkedListNode<TrackerObservation> lastNode = packets.Last;
                if (lastNode != null)
                {
                    TrackerObservation lastPacket = lastNode.Value;
                    // A change of time originator or a timestamp earlier than the newest stored
                    // one restarts the window, keeping the list ordered in one time base so
                    // interpolation can walk it backwards.
                    if (o.LatLong.TimeStamp.Originator != lastPacket.LatLong.TimeStamp.Originator || o.LatLong.TimeStamp < lastPacket.LatLong.TimeStamp)
                        packets.Clear();
                }
                packets.AddLast(o);
                bSuccess = true;
                // Trims packets more than 15 s older than the new one. Example: new packet at 100
                // s with stored ones at 84, 86 and 99 s removes 84 and keeps 86. The loop cannot
                // empty the list, because the packet just added is never older than itself.
                while (packets.First.Value.LatLong.TimeStamp < o.LatLong.TimeStamp - TimeSpan.FromSeconds(15))
                    packets.RemoveFirst();

            }
            return bSuccess;
        }

        /// <summary>
        /// For each surface-vessel frame with a position device, tries every buffered acoustic
        /// packet whose last node (transceiver) or node before it (beacon) sits on that vessel. The
        /// transceiver test comes first, so a packet with both ends on the vessel is solved only as
        /// a transceiver fix.
        /// </summary>
        void InterpolateTrackerSurfaceVesselPositions(ITimeConverter TimeConverter)
        {
            foreach (ReferenceFrameUID calibratorUID in ReferenceFrameManagerInterface.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID)))
            {
                // Frames with no working, visible lat/long device are skipped and their packets
                // stay buffered.
                DeviceUID displayDevice = GetDefaultDisplayDevice(calibratorUID);
                if (displayDevice != null)
                {
                    foreach (KeyValuePair<DeviceUID, List<TrackerUSBLRangeObservation>> kvp in m_LatestCalibrationPackets)
                    {
                        List<TrackerUSBLRangeObservation> list = kvp.Value;
                        // Index of the last packet in this list that produced a fix; -1 means
                        // nothing is removed.
                        int removeToIndex = -1;
                        for (int i = 0; i < list.Count; i++)
                        {
                            TrackerUSBLRangeObservation calibrationObs = list[i];
                            int nodeCount = calibrationObs.Nodes.Count;
                            IUSBLRangeObs iUSBLObs = calibrationObs.Observation as IUSBLRangeObs;
                            if (iUSBLObs != null)
                            {
                                DeviceUID transceiverUID = iUSBLObs.Nodes[nodeCount - 1].NodeID;
                                DeviceUID beaconUID = iUSBLObs.Nodes[nodeCount - 2].NodeID;
                                if (ReferenceFrameManagerInterface.GetTopLevelParent(transceiverUID) == calibratorUID)
                                {
                                    if (UseCalibrationPacket(calibrationObs, displayDevice, calibratorUID, TimeConverter, PositionType.Transceiver))
                                        removeToIndex = i;
                                }
                                else if (ReferenceFrameManagerInterface.GetTopLevelParent(beaconUID) == calibratorUID)
                                {
                                    if (UseCalibrationPacket(calibrationObs, displayDevice, calibratorUID, TimeConverter, PositionType.Beacon))
                                        removeToIndex = i;
                                }
                            }
                        }
                        // Removes every packet up to and including the last successful one, older
                        // failures too, and keeps later ones for a retry. Example: five packets
                        // with fixes at indices 1 and 3 removes indices 0 to 3 and leaves one.
                        for (int i = 0; i <= removeToIndex; i++)
                            list.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Transceiver: the fix is for the node at Count-2, seen from the transceiver on the
        /// vessel. Beacon: the fix is for the transceiver at Count-1, seen from the node at Count-2
        /// on the vessel.
        /// </summary>
        private enum PositionType { Transceiver, Beacon};

        /// <summary>
        /// Range for a two-node transceiver fix: travel time less turnaround, times the range sound
        /// velocity, timed at transmission. Example: 1.2 s travel and 0.2 s turnaround at 1500 m/s
        /// give 1500 m. Only those values and the transmit time are used.
        /// </summary>
        double GetRange(double totalTravelTime, double totalTat, double sv, DoubleVector direction, InstrumentTime TransmitTime, 
            InstrumentTime observationTime, DeviceUID transceiverUID, DeviceUID beaconUID, ITimeConverter timeConverter, out InstrumentTime timestampRes)
        {
            double range = (totalTravelTime - totalTat) * sv;
            timestampRes = TransmitTime;

            return range;
        }

        /// <summary>
        /// Sound velocity in m/s used before the environmental lookups replace it, and for the
        /// first depth guess of a beacon fix.
        /// </summary>
        const double defaultCommSV = 1500.0;
        /// <summary>
        /// Range for a three-node transceiver fix, allowing for movement between transmission and
        /// reception. With S the sound velocity, c the travel time less turnaround, d the unit
        /// direction and v the displacement, it returns r = (S²c² − v·v) / (2Sc − 2d·v). This is
        /// the length for which r plus |r·d − v| equals S·c, so both legs together fill the
        /// measured time.
        /// </summary>
        double GetRangeAndTime(double totalTravelTime, double totalTat, double commSV, DoubleVector direction, InstrumentTime TransmitTime, 
            InstrumentTime observationTime, DeviceUID transceiverUID, DeviceUID beaconUID, ITimeConverter timeConverter, out InstrumentTime timestampRes)
        {
            // The displacement comes from interpolated positions of the device passed as
            // beaconUID, which UseCalibrationPacket sets to the vessel's display device. If either
            // end falls outside the buffered window the result is NaN and no fix is made.
            DoubleVector velocity = CalculateBeaconVelocity(TransmitTime, observationTime, beaconUID, timeConverter);

            if(velocity == null)
            {
                timestampRes = InstrumentTime.MinValue;
                return double.NaN;
            }

            velocity = -1 * velocity; // inverse of beacon velocity
                                      
            double c = totalTravelTime - totalTat;

            DoubleVector beaconVelocityCorrectedForSurfaceVesselMotion;
            // With compensation, the horizontal part is reduced by the share of the total time
            // spent in turnaround and the vertical part is kept. Example: 0.2 s turnaround in 1.2
            // s total scales the horizontal components by 1 − 1/6 ≈ 0.83.
            if (UseSubseaVelocityCompenstation == true)
            {
                // calculate surface vessel velocity
                DoubleVector surfaceVesselVelocity = -1 * totalTat / totalTravelTime * new DoubleVector(velocity[0], velocity[1], 0);
                // beacon velocity corrected for surface vessel velocity
                beaconVelocityCorrectedForSurfaceVesselMotion = velocity + surfaceVesselVelocity;
            }
            else
            {
                beaconVelocityCorrectedForSurfaceVesselMotion = velocity;
            }

            double quadraticConstant1 = commSV * commSV * c * c - NMathFunctions.Dot(beaconVelocityCorrectedForSurfaceVesselMotion, beaconVelocityCorrectedForSurfaceVesselMotion); 
            double quadraticConstant2 = 2 * commSV * c - 2 * NMathFunctions.Dot(direction, beaconVelocityCorrectedForSurfaceVesselMotion);
            // The quotient is the range r in metres, which the caller uses as the range.
            double timeInTicksToAdd = quadraticConstant1 / quadraticConstant2;

            // The fix is timed at the start of the return leg: reception time less r / S. Example:
            // r = 750 m at 1500 m/s puts it 0.5 s, or 5,000,000 ticks, before reception.
            timestampRes = observationTime - TimeSpan.FromTicks((long)(1E7 * timeInTicksToAdd / commSV));

            return timeInTicksToAdd;
        }

        /// <summary>
        /// Range for a three-node beacon fix, from the same formula as GetRangeAndTime but timed at
        /// reception and using only horizontal displacement.
        /// </summary>
        double GetRangeAndTimeFromEnd(double totalTravelTime, double totalTat, double commSV, DoubleVector direction, InstrumentTime TransmitTime, 
            InstrumentTime observationTime, DeviceUID transceiverUID, DeviceUID beaconUID, ITimeConverter timeConverter, out InstrumentTime timestampRes)
        {
            DoubleVector velocity = CalculateBeaconVelocity(TransmitTime, observationTime, beaconUID, timeConverter);

            if(velocity == null)
            {
                timestampRes = InstrumentTime.MinValue;
                return double.NaN;
            }

            velocity = -1 * velocity; // inverse of beacon velocity
            // Vertical motion is discarded here, unlike in GetRangeAndTime.
            velocity[2] = 0;

            double c = totalTravelTime - totalTat;

            if (UseSubseaVelocityCompenstation == true)
            {
                // calculate surface vessel velocity
                InstrumentTime txHalf = TransmitTime + TimeSpan.FromTicks((long)(1E7 * (totalTravelTime - totalTat) / 2));
                // The two instants bracket the turnaround: for 1.2 s travel and 0.2 s turnaround
                // they fall 0.5 s and 0.7 s after transmission. The displacement over that span is
                // added, and a missing one aborts the fix.
                InstrumentTime rxHalf = TransmitTime + TimeSpan.FromTicks((long)(1E7 * (totalTravelTime + totalTat) / 2));
                DoubleVector surfaceVesselVelocity = CalculateBeaconVelocity(txHalf, rxHalf, beaconUID, timeConverter);
                if (surfaceVesselVelocity == null)
                {
                    timestampRes = InstrumentTime.MinValue;
                    return double.NaN;
                }

                velocity += surfaceVesselVelocity;
            }

            double quadraticConstant1 = commSV * commSV * c * c - NMathFunctions.Dot(velocity, velocity);
            double quadraticConstant2 = 2 * commSV * c - 2 * NMathFunctions.Dot(direction, velocity);
            double timeInTicksToAdd = quadraticConstant1 / quadraticConstant2;

            timestampRes = observationTime;

            return timeInTicksToAdd;
        }

        /// <summary>
        /// Range for a two-node beacon fix: the same product as GetRange, but timed at reception.
        /// </summary>
        double GetRangeAndTimeSV(double totalTravelTime, double totalTat, double SV, DoubleVector SVdirection, InstrumentTime txTime,
            InstrumentTime observationTime, DeviceUID transceiverUID, DeviceUID beaconUID, ITimeConverter timeConverter, out InstrumentTime timestampRes)
        {
            double range = (totalTravelTime - totalTat) * SV;
            timestampRes = observationTime;

            return range;
        }

        /// <summary>
        /// Returns the device's position change between the two times, each interpolated from its
        /// buffered packets and rotated by the transpose of the end-time NED-to-ECEF matrix. The
        /// result is a displacement over the interval, not divided by its length; it is null if
        /// either time cannot be interpolated.
        /// </summary>
        DoubleVector CalculateBeaconVelocity(InstrumentTime start, InstrumentTime end, DeviceUID beaconUID, ITimeConverter timeConverter)
        {
            DoubleMatrix endCBN;
            double headingEnd;
            DoubleVector posEnd = GetInterpolatedDevicePos(end, beaconUID, timeConverter, out endCBN, out headingEnd);

            DoubleMatrix startCBN;
            double headingStart;
            DoubleVector posStart = GetInterpolatedDevicePos(start, beaconUID, timeConverter, out startCBN, out headingStart);
            if (posEnd == null || posStart == null)
            {
                return null;
            }

            DoubleVector position_Diff = posEnd - posStart;
            
            return NMathFunctions.Product(NMathFunctions.Transpose(endCBN), position_Diff); // Convert to NED m/s
        }

        // Compute a position fix from one USBL packet, either for the far end (Transceiver) or for the surface vessel (Beacon)
        bool UseCalibrationPacket(TrackerUSBLRangeObservation calibrationObs, DeviceUID displayDevice, ReferenceFrameUID calibratorUID, ITimeConverter timeConverter, PositionType positionType)
        {
            // Buffering admits only USBLRangeObs packets with two or three nodes, and this cast
            // and the node indexing below depend on that.
            USBLRangeObs usblObs = calibrationObs.Observation as USBLRangeObs;
            int nodeCount = usblObs.Nodes.Count;

            // The origin is the node whose lever arm and depth start the range vector; the target
            // is the node whose fix is published.
            DeviceUID originUID;
            DeviceUID targetUID;
            if (positionType == PositionType.Transceiver)
            {
                originUID = usblObs.Nodes[nodeCount - 1].NodeID;
                targetUID = usblObs.Nodes[nodeCount - 2].NodeID;
            }
            else
            {
                originUID = usblObs.Nodes[nodeCount - 2].NodeID;
                targetUID = usblObs.Nodes[nodeCount - 1].NodeID;
            }

            DeviceUID transceiverUID = usblObs.Nodes[nodeCount - 1].NodeID;
            TransformationHomogeneous transceiverToParent = null;
            // The transceiver's transformation supplies its mounting rotation, and the origin's
            // supplies its depth below its top-level parent.
            ReferenceFrameManagerInterface.GetTransformation(transceiverUID, ReferenceFrameManagerInterface.GetTopLevelParent(transceiverUID), out transceiverToParent);
            TransformationHomogeneous originToParent = null;
            ReferenceFrameManagerInterface.GetTransformation(originUID, ReferenceFrameManagerInterface.GetTopLevelParent(originUID), out originToParent);

            // Depth is the negated Z offset of the origin from its top-level parent and drives the
            // sound-velocity lookups.
            double originDepth = -1 * originToParent.GetXYZOffset().Z;
            double directionSV = defaultCommSV;
            double rangeSV = defaultCommSV;
            InstrumentTime txTime = usblObs.TimeOfTransmission;
            InstrumentTime rxTime = usblObs.TimeStamp;
            double range = double.NaN;
            DoubleVector rangeVector = null;
            // Each pass overwrites this through the solver's out parameter; it stays MinValue only
            // when the method returns false.
            InstrumentTime positionTime = InstrumentTime.MinValue;

            // depth of the target, either manual or from the latest depth packet
            bool haveTargetDepth = false;
            // Target depth comes from the manual setting of the target's top-level frame, or else
            // from the latest packet of its selected depth device. Without either, no depth
            // blending happens.
            double targetDepth = double.NaN;
            ReferenceFrameUID targetParent = ReferenceFrameManagerInterface.GetTopLevelParent(targetUID);
            IReferenceFrame targetFrame = ReferenceFrameManagerInterface.GetReferenceFrame(targetParent);
            if (targetFrame != null && targetFrame.IsManualDepthEnabled())
            {
                targetDepth = targetFrame.GetManualDepth();
                haveTargetDepth = true;
            }
            else
            {
                // With no target frame there is no selected depth device, so the packet cache is
                // not consulted.
                DeviceUID depthDeviceUID = targetFrame != null ? targetFrame.GetSelectedDepthDeviceUID() : null;
                TrackerObservation depthPacket;
                if (depthDeviceUID != null && m_LatestDepthPacket.TryGetValue(depthDeviceUID, out depthPacket))
                {
                    IDepthObs depthObs = depthPacket.Observation as IDepthObs;
                    InstrumentTime depthTime = timeConverter.ConvertToInstrumentTime(depthObs.TimeStamp, rxTime.Originator);
                    // The depth time is converted to the acoustic packet's time base and must be
                    // valid and newer than reception minus the maximum age. Example: with 30 s, a
                    // depth stamped 20 s before reception is used and one 40 s before is not.
                    if (depthTime.IsValid && depthTime > rxTime - TimeSpan.FromSeconds(m_dMaxDepthAge))
                    {
                        TransformationHomogeneous targetToDepthSensor = null;
                        ReferenceFrameManagerInterface.GetTransformation(targetUID, depthObs.SourceUID as ReferenceFrameUID, out targetToDepthSensor);
                        IPositionXYZ depthSensorOffset = targetToDepthSensor.GetXYZOffset();
                        // Shifts the sensor reading to the target by the Z offset between target
                        // and depth sensor.
                        targetDepth = depthObs.Depth - depthSensorOffset.Z;
                        haveTargetDepth = true;
                    }
                }
            }

            // Set in each pass and used after the loop: the time at which the vessel is
            // interpolated, the heading reported with the fix, and the origin's rotated lever arm.
            InstrumentTime offsetTime = InstrumentTime.MinValue;
            double offsetHeading = double.NaN;
            DoubleVector originOffset = null;
            // Three passes: each uses the vertical extent of the previous pass's range vector to
            // choose better sound velocities, which change the direction and range again. Values
            // from the last pass are kept.
            for (int iteration = 0; iteration < 3; iteration++)
            {
                double transceiverSV;
                if (positionType == PositionType.Transceiver)
                {
                    // A transceiver fix starts at the transceiver, so the origin depth selects the
                    // local sound velocity.
                    transceiverSV = m_Tracker.EnvironmentalManagerInterface.GetTransceiverSV(originDepth);
                }
                else if (rangeVector != null)
                {
                    // In a beacon fix the transceiver is at the far end, so its depth is estimated
                    // as origin depth plus the previous vertical range.
                    transceiverSV = m_Tracker.EnvironmentalManagerInterface.GetTransceiverSV(originDepth + Math.Abs(rangeVector[2]));
                }
                else
                {
                    // First pass with no range yet: one-way time is travel less turnaround divided
                    // by the number of legs, times 1500 m/s. Example: three nodes, 1.4 s travel
                    // and 0.4 s turnaround give 0.5 s, so 750 m below the origin.
                    double oneWayTime = (calibrationObs.Range_s - calibrationObs.TotalTat_s) / (nodeCount - 1);
                    transceiverSV = m_Tracker.EnvironmentalManagerInterface.GetTransceiverSV(originDepth + oneWayTime * defaultCommSV);
                }

                // direction cosines at the transceiver
                double jx = usblObs.Jx * transceiverSV;
                // Jx and Jy are scaled by the local sound velocity to form direction cosines.
                double jy = usblObs.Jy * transceiverSV;
                double jz;
                // A measured Jz lets all three components be normalised to unit length.
                if (usblObs.JzValid)
                {
                    jz = usblObs.Jz * transceiverSV;
                    double norm = Math.Sqrt(jx * jx + jy * jy + jz * jz);
                    jx /= norm;
                    jy /= norm;
                    jz /= norm;
                }
                else
                {
                    double horizontalSquared = jx * jx + jy * jy;
                    // Without Jz, a horizontal length of one or more is clipped to a horizontal
                    // unit vector; otherwise the vertical part is taken negative so the vector has
                    // unit length. Example: jx 0.6 and jy 0 give jz −0.8.
                    if (horizontalSquared >= 1)
                    {
                        jx /= Math.Sqrt(horizontalSquared);
                        jy /= Math.Sqrt(horizontalSquared);
                        jz = 0;
                    }
                    else
                    {
                        jz = -1 * Math.Sqrt(1 - horizontalSquared);
                    }
                }

                TransformationHomogeneousVector direction = new TransformationHomogeneousVector(jx, jy, jz);
                // Clearing the translation makes the product rotate the direction without adding
                // the mounting offset.
                transceiverToParent.ClearOffset();
                TransformationHomogeneousVector directionInParent = TransformationHomogeneous.Product(transceiverToParent, direction);

                ReferenceFrameUID transceiverParent = ReferenceFrameManagerInterface.GetTopLevelParent(transceiverUID);
                IReferenceFrame transceiverFrame = ReferenceFrameManagerInterface.GetReferenceFrame(transceiverParent);
                IHeadingObs heading = calibrationObs.USBLAttitude.HeadingObs;
                // A manual heading on the transceiver's top-level frame replaces the packet's
                // heading.
                if (transceiverFrame.IsManualHeadingEnabled())
                    heading = new HeadingObs(new HeadingObsUID(), HeadingDeviceUID.Manual, null, null, InstrumentTime.MinValue, transceiverFrame.GetManualHeading(), true, HeadingType.True); // manual heading
                // Without pitch/roll or heading the direction cannot be placed in NED, so the
                // packet yields no fix and stays buffered.
                if (calibrationObs.USBLAttitude.PitchRollObs == null || heading == null)
                    return false;

                IHeadingObs headingCorrected = m_Tracker.ObservationManagerInterface.ConvertHeading(heading, HeadingType.True);
                DoubleVector directionNED = (DoubleVector)TransformationHomogeneous.Product(
                    TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(calibrationObs.USBLAttitude.PitchRollObs.Pitch, calibrationObs.USBLAttitude.PitchRollObs.Roll, headingCorrected.Heading), directionInParent);
                // Length of the horizontal part of the unit direction, used to select a
                // direction-averaged sound velocity.
                double horizontalDirection = Math.Sqrt(Math.Pow(directionNED[0], 2) + Math.Pow(directionNED[1], 2));

                // After the first pass the averages span the depths from the origin down to the
                // previous estimate of the target; the first pass uses the lookups' defaults.
                if (rangeVector != null)
                {
                    directionSV = m_Tracker.EnvironmentalManagerInterface.GetAverageSVForDirection(originDepth, originDepth + Math.Abs(rangeVector[2]), horizontalDirection);
                    rangeSV = m_Tracker.EnvironmentalManagerInterface.GetAverageSVForRange(originDepth, originDepth + Math.Abs(rangeVector[2]));
                }
                else
                {
                    directionSV = m_Tracker.EnvironmentalManagerInterface.GetAverageSVForDirection(horizontalDirection);
                    rangeSV = m_Tracker.EnvironmentalManagerInterface.GetAverageSVForRange();
                }

                // direction corrected for the average sound velocity
                DoubleVector correctedDirection = directionNED * directionSV / transceiverSV;
                // The product is a homogeneous vector, so only the first three components are
                // kept.
                correctedDirection = correctedDirection.Resize(3);
                double correctedHorizontalSquared = correctedDirection[0] * correctedDirection[0] + correctedDirection[1] * correctedDirection[1];
                // The sound-velocity ratio can push the horizontal part to one or beyond; it is
                // then clipped to horizontal, otherwise the vertical part is recomputed for unit
                // length while keeping its sign.
                if (correctedHorizontalSquared >= 1)
                {
                    correctedDirection[0] = correctedDirection[0] / Math.Sqrt(correctedHorizontalSquared);
                    correctedDirection[1] = correctedDirection[1] / Math.Sqrt(correctedHorizontalSquared);
                    correctedDirection[2] = 0;
                }
                else
                {
                    correctedDirection[2] = Math.Sqrt(1 - correctedHorizontalSquared) * Math.Sign(correctedDirection[2]);
                }

                // The range solvers receive the direction with its first two axes swapped and the
                // third negated.
                DoubleVector swappedDirection = CalculateVectorFromXYZ(correctedDirection);
                // Four solvers, chosen by fix type and node count; any node count other than two
                // or three leaves range NaN and the packet is rejected.
                if (positionType == PositionType.Transceiver)
                {
                    if (nodeCount == 3)
                        range = GetRangeAndTime(calibrationObs.Range_s, calibrationObs.TotalTat_s, rangeSV, swappedDirection, txTime, rxTime, transceiverUID, displayDevice, timeConverter, out positionTime);
                    else if (nodeCount == 2)
                        range = GetRange(calibrationObs.Range_s, calibrationObs.TotalTat_s, rangeSV, swappedDirection, txTime, rxTime, transceiverUID, displayDevice, timeConverter, out positionTime);
                }
                else if (positionType == PositionType.Beacon)
                {
                    if (nodeCount == 3)
                        range = GetRangeAndTimeFromEnd(calibrationObs.Range_s, calibrationObs.TotalTat_s, rangeSV, swappedDirection, txTime, rxTime, transceiverUID, displayDevice, timeConverter, out positionTime);
                    else if (nodeCount == 2)
                        range = GetRangeAndTimeSV(calibrationObs.Range_s, calibrationObs.TotalTat_s, rangeSV, swappedDirection, txTime, rxTime, transceiverUID, displayDevice, timeConverter, out positionTime);
                }

                if (double.IsNaN(range))
                    return false;

                // Transceiver fixes take the origin's lever arm at reception; beacon fixes take it
                // range / rangeSV earlier. Example: 750 m at 1500 m/s gives 0.5 s before
                // reception. The vessel is interpolated at this same time.
                if (positionType == PositionType.Transceiver)
                    offsetTime = rxTime;
                else
                    offsetTime = rxTime - TimeSpan.FromTicks((long)(1E7 * range / rangeSV));

                // Also returns the heading that is later sent with the fix; a null offset ends the
                // attempt.
                originOffset = GetDeviceOffset(originUID, offsetTime, timeConverter, out offsetHeading);
                if (originOffset == null)
                    return false;

                // The range vector is the unit corrected direction scaled to the range.
                rangeVector = correctedDirection * range;

                // blend in the known depth for steep directions
                if (haveTargetDepth)
                {
                    // Angle between the corrected direction and its third axis, in degrees; acos
                    // applies because the direction has unit length.
                    double directionAngle = Math.Acos(correctedDirection[2]) * 180 / Math.PI;
                    double depthWeight = 0;
                    // Weight example with the defaults 25 and 35: an angle of 30 gives 0.5, 35 or
                    // more gives 1, and 25 or less gives 0.
                    if (directionAngle >= m_dDepthTakeMaxAngle)
                        depthWeight = 1;
                    else if (directionAngle < m_dDepthTakeMaxAngle && directionAngle > m_dDepthTakeMinAngle)
                        depthWeight = (directionAngle - m_dDepthTakeMinAngle) / (m_dDepthTakeMaxAngle - m_dDepthTakeMinAngle);

                    if (depthWeight > 0)
                    {
                        // Mixes the measured vertical component with the depth difference between
                        // target and origin offset, entered negated; the branches below then
                        // restore the total length to range.
                        rangeVector[2] = rangeVector[2] * (1 - depthWeight) - (targetDepth - originOffset[2]) * depthWeight;
                        // If the blended vertical part reaches the range, the vector becomes
                        // purely vertical with length range.
                        if (range <= rangeVector[2])
                        {
                            rangeVector[0] = 0;
                            rangeVector[1] = 0;
                            rangeVector[2] = range;
                        }
                        else
                        {
                            // Otherwise the horizontal parts are rescaled so the whole vector has
                            // length range again. Example: range 100 with a vertical part of 60
                            // leaves a horizontal length of 80.
                            double horizontalRange = Math.Sqrt(range * range - rangeVector[2] * rangeVector[2]);
                            double currentHorizontalRange = Math.Sqrt(rangeVector[0] * rangeVector[0] + rangeVector[1] * rangeVector[1]);
                            double scale = horizontalRange / currentHorizontalRange;
                            rangeVector[0] = rangeVector[0] * scale;
                            rangeVector[1] = rangeVector[1] * scale;
                        }
                    }
                }
            }

            DoubleMatrix vesselCBN;
            double vesselPositionSD;
            // The vessel position comes from the display device at the lever-arm time, and the out
            // value is the larger horizontal SD of the two bracketing packets. A time outside the
            // buffered window gives no fix.
            DoubleVector vesselPos = GetInterpolatedDevicePos(offsetTime, displayDevice, timeConverter, out vesselCBN, out vesselPositionSD);
            if (vesselPos == null || vesselCBN == null)
                return false;

            // Converts to latitude, longitude and height and back only to set the height to zero.
            if (m_IsReportSurfaceVesselLocation)
            {
                DoubleVector vesselLatLongHeight = GeodesyECEF.TransformECEFToLatLongHeight(vesselPos);
                vesselLatLongHeight[2] = 0;
                vesselPos = GeodesyECEF.TransformLatLongHeightToECEF(vesselLatLongHeight);
            }

            // Lever arm and range vector are both rotated into ECEF with the NED-to-ECEF matrix at
            // the later bracketing vessel packet.
            DoubleVector offsetECEF = NMathFunctions.Product(vesselCBN, originOffset);
            DoubleVector swappedRangeVector = CalculateVectorFromXYZ(rangeVector);
            // For a beacon fix the measured vector points from the far transceiver toward the
            // vessel's node, so it is reversed to lead from the vessel to the transceiver.
            if (positionType == PositionType.Beacon)
                swappedRangeVector = -1 * swappedRangeVector;

            DoubleVector latLongHeight = ComputeLatLongHeight(positionType, vesselCBN, swappedRangeVector, vesselPos, offsetECEF);
            // The beacon direction was measured with the far transceiver's attitude, so the
            // rotation is rebuilt at the first estimate's latitude and longitude and the position
            // computed once more; the lever arm keeps the vessel rotation.
            if (positionType == PositionType.Beacon)
            {
                vesselCBN = GeodesyECEF.GetTransformationNEDToECEF(latLongHeight[0], latLongHeight[1]);
                latLongHeight = ComputeLatLongHeight(positionType, vesselCBN, swappedRangeVector, vesselPos, offsetECEF);
            }

            // A NaN in any coordinate is only logged, with the target frame's name or else its
            // identifier; the method still returns true, so the caller drops the packet.
            if (double.IsNaN(latLongHeight[0]) || double.IsNaN(latLongHeight[1]) || double.IsNaN(latLongHeight[2]))
            {
                ReferenceFrameUID invalidParent = ReferenceFrameManagerInterface.GetTopLevelParent(targetUID);
                IReferenceFrame invalidFrame = ReferenceFrameManagerInterface.GetReferenceFrame(invalidParent);
                string frameName = invalidParent.ValueAsBase64String();
                if (invalidFrame != null)
                    frameName = invalidFrame.GetName();
                WindowsEvent.Log("Invalid position computed for " + frameName);
            }
            else
            {
                LatLongObs latLongObs = new LatLongObs();
                // The solver's time: transmission, start of the return leg, or reception,
                // depending on the case.
                latLongObs.TimeStamp = positionTime;
                latLongObs.Latitude = latLongHeight[0];
                latLongObs.Longitude = latLongHeight[1];
                latLongObs.Altitude = latLongHeight[2];
                // Source is the world and parent is the target's top-level frame; GenerateObs keys
                // the stored fix and chooses subscribers from these.
                latLongObs.SourceUID = WorldReferenceFrameUID.WorldUID;
                latLongObs.ParentUID = ReferenceFrameManagerInterface.GetTopLevelParent(targetUID);
                double directionError = usblObs.DirectionSD * range;
                // Horizontal SD combines the direction error over the range with the vessel
                // position SD. Example: DirectionSD 0.01 at 500 m gives 5 m, and with a 3 m vessel
                // SD the result is √34 ≈ 5.83 m.
                latLongObs.HorizontalPositionSD = Math.Sqrt(directionError * directionError + vesselPositionSD * vesselPositionSD);
                latLongObs.FilterUID = ID;
                // Bearing is atan2 of the second component over the first of the reordered range
                // vector, in degrees.
                double bearing = Math.Atan2(swappedRangeVector[1], swappedRangeVector[0]) * 180 / Math.PI;
                // Attached data: one-way time (range over range sound velocity), the origin
                // heading and the bearing.
                SprintObs sprintObs = new SprintObs(range / rangeSV, offsetHeading, bearing);
                GenerateObs(targetUID, latLongObs, sprintObs, timeConverter);
            }
            return true;
        }

        /// <summary>
        /// Adds the vessel position, the rotated lever arm and the range vector rotated by
        /// vesselCBN in ECEF, then converts the sum to latitude, longitude and height; positionType
        /// does not change the result.
        /// </summary>
        static DoubleVector ComputeLatLongHeight(PositionType positionType, DoubleMatrix vesselCBN, DoubleVector rangeVector, DoubleVector vesselPosECEF, DoubleVector offsetECEF)
        {
            DoubleVector rangeVectorECEF = NMathFunctions.Product(vesselCBN, rangeVector);
            return GeodesyECEF.TransformECEFToLatLongHeight(vesselPosECEF + offsetECEF + rangeVectorECEF);
        }

        // Offset of the device from its top-level parent, rotated by the parent's attitude at the given time
        DoubleVector GetDeviceOffset(DeviceUID deviceUID, InstrumentTime timestamp, ITimeConverter timeConverter, out double heading)
        {
            // Collects pitch, roll and heading for the device at the timestamp into
            // pitchRollAndHeading.
            AssociationUID association = new AssociationUID();
            List<IDataItem> resolvedObservations = new List<IDataItem>();
            TrackerObservations.PitchRollAndHeading pitchRollAndHeading = new TrackerObservations.PitchRollAndHeading();
            m_Tracker.ObservationManagerInterface.CollectPitchRollHeading(deviceUID, association, timestamp, resolvedObservations, pitchRollAndHeading, null, null, timeConverter);

            ReferenceFrameUID topLevelParent = m_ReferenceFrameManagerInterface.GetTopLevelParent(deviceUID);
            IReferenceFrame topLevelReferenceFrame = m_ReferenceFrameManagerInterface.GetReferenceFrame(topLevelParent);
            IHeadingObs headingObs = pitchRollAndHeading.HeadingObs;
            // A manual heading on the top-level frame replaces the collected heading.
            if (topLevelReferenceFrame.IsManualHeadingEnabled())
                headingObs = new HeadingObs(new HeadingObsUID(), HeadingDeviceUID.Manual, null, null, InstrumentTime.MinValue, topLevelReferenceFrame.GetManualHeading(), true, HeadingType.True); // manual heading

            IPitchRollObs pr = pitchRollAndHeading.PitchRollObs;
            // Missing pitch/roll defaults to level, so only a missing heading makes the offset
            // unavailable.
            if (pr == null)
            {
                pr = new PitchRollObs(new PitchRollObsUID(), null, null, null, InstrumentTime.MinValue, 0, true, 0, true);
            }

            if (headingObs == null || pr == null)
            {
                heading = double.NaN;
                return null;
            }

            IHeadingObs headingCorrected = m_Tracker.ObservationManagerInterface.ConvertHeading(headingObs, HeadingType.True);
            // The heading is returned even on the paths below that return a zero offset.
            heading = headingCorrected.Heading;

            TransformationHomogeneous deviceToTopLevelParent = null;
            ReferenceFrameUID parent = ReferenceFrameManagerInterface.GetTopLevelParent(deviceUID);
            // A top-level device is its own reference, so it has no lever arm.
            if (parent == deviceUID)
            {
                // if deviceUID is a top-level device, then it's at the origin - return immediately.
                return new DoubleVector(0, 0, 0);
            }
            if (!ReferenceFrameManagerInterface.GetTransformation(deviceUID, parent, out deviceToTopLevelParent))
            {
                return null;
            }

            // Test to see if devices are all together, if they are, then there is no offset.
            IPositionXYZ offsetFromParent = deviceToTopLevelParent.GetXYZOffset();
            // Offsets shorter than 1 mm are treated as zero and are not rotated.
            if (Math.Sqrt(offsetFromParent.X * offsetFromParent.X + offsetFromParent.Y * offsetFromParent.Y + offsetFromParent.Z * offsetFromParent.Z) < 0.001)
            {
                return new DoubleVector(0, 0, 0);
            }

            // The lever arm is rotated by the attitude and then reordered in the same way as
            // CalculateVectorFromXYZ.
            TransformationHomogeneous rotatedOffset = TransformationHomogeneous.Product(
                TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(pr.Pitch, pr.Roll, headingCorrected.Heading), deviceToTopLevelParent);
            return CalculateVectorFromTransformationOFFSET(rotatedOffset);
        }

        // Interpolate the device's pos at time given its 2 surrounding latest packet records
         DoubleVector GetInterpolatedDevicePos(InstrumentTime time, DeviceUID deviceUID, ITimeConverter timeConverter, out DoubleMatrix deviceCBN, out double headingSD)
        {
            // Needs at least two buffered packets for the device; every failure returns null with
            // deviceCBN null and the out SD NaN.
            TransformationHomogeneous T_UIDAtoUIDBTransformation = null;

            headingSD = double.NaN;
            deviceCBN = null;

            LinkedList<TrackerObservation> packets = null;
            if(!m_VesselPackets.TryGetValue(deviceUID, out packets))
            { 
                return null;
            }
            else if(packets.Count < 2)
            {
                return null;
            }

             LinkedListNode<TrackerObservation> latestNode = packets.Last;
             LinkedListNode<TrackerObservation> secondLatestNode = latestNode.Previous;
            // The requested time is converted to the time base of the newest packet, which every
            // packet in the window shares.
            InstrumentTime convertedTime = timeConverter.ConvertToInstrumentTime(time, latestNode.Value.LatLong.TimeStamp.Originator);
            if (!convertedTime.IsValid) return null;
            // Walks back until the earlier packet is not after the requested time, which gives the
            // bracketing pair. Example: packets at 10, 11 and 12 s with time 11.4 s select 11 and
            // 12.
            while (secondLatestNode != null && secondLatestNode.Value.LatLong.TimeStamp > convertedTime)
            {
                    latestNode = secondLatestNode;
                    secondLatestNode = secondLatestNode.Previous;
            }
            // No extrapolation: a time before the oldest packet or after the newest returns null.
            // Example: 12.5 s with the newest at 12 s fails.
            if (secondLatestNode == null || secondLatestNode.Value.LatLong.TimeStamp > convertedTime || latestNode.Value.LatLong.TimeStamp < convertedTime) return null;
            TrackerObservation secondLastPacket = secondLatestNode.Value;
            TrackerObservation lastPacket = latestNode.Value;

            if (secondLastPacket.LatLong == null || lastPacket.LatLong == null)
                return null;

            // NED-to-ECEF rotation at the later packet of the pair, used for the lever arm and
            // handed back to the caller.
            deviceCBN = GeodesyECEF.GetTransformationNEDToECEF(latestNode.Value.LatLong.Latitude, latestNode.Value.LatLong.Longitude);

            ReferenceFrameUID parent = ReferenceFrameManagerInterface.GetTopLevelParent(deviceUID);
            // The transformation from the top-level parent to the device supplies the antenna
            // lever arm for both packets.
            if (!ReferenceFrameManagerInterface.GetTransformation(parent, deviceUID, out T_UIDAtoUIDBTransformation))
            { // Get antenna offset from device (in NED)
                return null;
            }

            DoubleVector secondLastPos = GetPosECEF(secondLastPacket, T_UIDAtoUIDBTransformation, deviceCBN);
            DoubleVector lastPos = GetPosECEF(lastPacket, T_UIDAtoUIDBTransformation, deviceCBN);

            if (secondLastPos == null || lastPos == null)
                return null;

            DoubleVector interpolatedPosAtTime = InterpolatePosAtTime(secondLastPos, secondLastPacket.LatLong.TimeStamp, lastPos, lastPacket.LatLong.TimeStamp, convertedTime);
            // The out parameter receives the larger horizontal position SD of the pair.
            headingSD = Math.Max(secondLastPacket.LatLong.HorizontalPositionSD, lastPacket.LatLong.HorizontalPositionSD);
            return interpolatedPosAtTime;
        }

        // Return an interpolated position
        DoubleVector InterpolatePosAtTime(DoubleVector PosA, InstrumentTime PosATime, DoubleVector PosB, InstrumentTime PosBTime, InstrumentTime Time)
        {
            // Linear interpolation by elapsed ticks. Example: A at 11 s, B at 12 s and time 11.4 s
            // give fraction 0.4, so A + 0.4·(B − A). The fraction is not clamped; the caller keeps
            // the time inside A..B.
            DoubleVector displacementUID_A_to_UID_B = PosB - PosA;
            TimeSpan t_UID_A_to_UID_B = PosBTime - PosATime;
            TimeSpan t_UID_A_to_Device = Time - PosATime;

            double percentAtoB = t_UID_A_to_Device.Ticks / Convert.ToDouble(t_UID_A_to_UID_B.Ticks);
            DoubleVector posInterp = PosA + displacementUID_A_to_UID_B * percentAtoB;

            return posInterp;
        }

        // Gets position of the surface vessel given its latest packet records, local tx antenna offset, and heading
        DoubleVector GetPosECEF(TrackerObservation packet, TransformationHomogeneous T_UIDAtoUIDBTransformation, DoubleMatrix deviceToECEF)
        {
            // A packet without pitch/roll is treated as level.
            IPitchRollObs pr = packet.PitchRollObs;
            if (pr == null)
            {
                pr = new PitchRollObs(new PitchRollObsUID(), null, null, null, InstrumentTime.MinValue, 0, true, 0, true);
            }

            IHeadingObs heading = packet.HeadingObs;
            DeviceUID SVDeviceUID = packet.LatLong.SourceUID as DeviceUID;
            ReferenceFrameUID svTopLevelParent = ReferenceFrameManagerInterface.GetTopLevelParent(SVDeviceUID);
            IReferenceFrame svTopLevelReferenceFrame = ReferenceFrameManagerInterface.GetReferenceFrame(svTopLevelParent);
            // A manual heading on the vessel's top-level frame replaces the packet's heading.
            if (svTopLevelReferenceFrame.IsManualHeadingEnabled())
                heading = new HeadingObs(new HeadingObsUID(), HeadingDeviceUID.Manual, null, null, InstrumentTime.MinValue, svTopLevelReferenceFrame.GetManualHeading(), true, HeadingType.True); // manual heading
            if (heading == null || pr == null)
            {
                return null;
            }

            // Antenna position from the packet's latitude, longitude and altitude.
            DoubleVector SVPos_ECEF = GeodesyECEF.TransformLatLongHeightToECEF(packet.LatLong.Latitude, packet.LatLong.Longitude, packet.LatLong.Altitude);

            IHeadingObs headingCorrected = m_Tracker.ObservationManagerInterface.ConvertHeading(heading, HeadingType.True);

            // The lever arm is rotated by the packet's attitude, reordered, rotated into ECEF with
            // the supplied matrix and added to the antenna position.
            TransformationHomogeneous NEDAtUIDA_to_ECEF = TransformationHomogeneous.Product(
                TransformationHomogeneous.GetRotationMatrixForDynamicAnglesCbn(pr.Pitch, pr.Roll, headingCorrected.Heading), T_UIDAtoUIDBTransformation);

            DoubleVector posDevice = CalculateVectorFromTransformationOFFSET(NEDAtUIDA_to_ECEF);

            DoubleVector posECEF = SVPos_ECEF + NMathFunctions.Product(deviceToECEF, posDevice);

            return posECEF;
        }

        /// <summary>
        /// Swaps the first two components and negates the third: (1, 2, 3) becomes (2, 1, −3).
        /// Applying it twice returns the input.
        /// </summary>
        DoubleVector CalculateVectorFromXYZ(DoubleVector xyz)
        {
            DoubleVector vector = new DoubleVector(3);

            vector[0] = xyz[1];
            vector[1] = xyz[0];
            vector[2] = -1 * xyz[2];

            return vector;
        }

        /// <summary>
        /// The same reordering, applied to the translation of a transformation.
        /// </summary>
        DoubleVector CalculateVectorFromTransformationOFFSET(TransformationHomogeneous transformation)
        {
            DoubleVector vector = new DoubleVector(3);

            vector[0] = transformation.GetXYZOffset().Y;
            vector[1] = transformation.GetXYZOffset().X;
            vector[2] = -transformation.GetXYZOffset().Z;

            return vector;
        }

        /// <summary>
        /// Picks, among the frame's working, uncloaked devices that provide lat/long, the one whose
        /// name sorts first by ordinal comparison. Example: names Nav2 and Nav1 give Nav1; on equal
        /// names the first listed wins; no devices gives null.
        /// </summary>
        DeviceUID GetDefaultDisplayDevice(ReferenceFrameUID uid)
        {
            IDevice displayDevice = null;
            List <DeviceUID> displayableDevices = ReferenceFrameManagerInterface.GetWorkingAndUncloakedDeviceUIDs(uid, typeof(ILatLongObs));
            string leastSignificantName = null;
            foreach(DeviceUID deviceUID in displayableDevices)
            {
                IDevice device = ReferenceFrameManagerInterface.GetDevice(deviceUID);
                if (leastSignificantName == null || String.CompareOrdinal(device.Name, leastSignificantName) < 0)
                {
                    leastSignificantName = device.Name;
                    displayDevice = device;
                }
            }
            return displayDevice != null ? displayDevice.UID : null;
        }

        /// <summary>
        /// Adds a delegate subscriber under the watched frame, or under the world key when none is
        /// given. It returns true every time and does not check for duplicates.
        /// </summary>
        public bool SubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading, string sHandlerName)
        {
            bool retVal = true;
            if (referenceFrameUID == null)
                referenceFrameUID = m_World;
            PositionUpdateBaseInfo posUpdateDelegate = new PositionUpdateDelegateInfo(del, WithRespectToReferenceFrameUID, nMaxNotifyRateMs,
                bBowsUp, bWithHeading, sHandlerName);
            List<PositionUpdateBaseInfo> listValue = m_PositionUpdateDelegates.GetOrAdd(referenceFrameUID, key => new List<PositionUpdateBaseInfo>());

            listValue.Add(posUpdateDelegate);
            return retVal;
        }

        /// <summary>
        /// Queue form of the delegate subscription, with the same defaults and return value.
        /// </summary>
        public bool SubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue, long nMaxNotifyRateMs, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading, string sHandlerName)
        {
            bool retVal = true;
            if (referenceFrameUID == null)
                referenceFrameUID = m_World;
            PositionUpdateBaseInfo posUpdateQueue = new PositionUpdateQueueInfo(queue, WithRespectToReferenceFrameUID, nMaxNotifyRateMs,
                bBowsUp, bWithHeading, sHandlerName);
            List<PositionUpdateBaseInfo> listValue = m_PositionUpdateDelegates.GetOrAdd(referenceFrameUID, key => new List<PositionUpdateBaseInfo>());

            listValue.Add(posUpdateQueue);
            return retVal;
        }

        /// <summary>
        /// Removes every entry equal by == to a criterion built from the same delegate, frame and
        /// flags, with rate 0 and an empty name. Returns false only when nothing was subscribed
        /// under that frame, and true even if nothing matched; an emptied list removes its key.
        /// </summary>
        public bool UnSubscribeTo_ReferenceFramePositionChanged(BaseSuperDelegate del, ReferenceFrameUID referenceFrameUID, ReferenceFrameUID WithRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading)
        {
            if (referenceFrameUID == null)
                referenceFrameUID = m_World;
            List<PositionUpdateBaseInfo> listValue = null;

            if (!m_PositionUpdateDelegates.TryGetValue(referenceFrameUID, out listValue))
            {
                return false;
            }

            PositionUpdateDelegateInfo deleteCriterion = new PositionUpdateDelegateInfo(del, WithRespectToReferenceFrameUID, 
                0, bBowsUp, bWithHeading, "");
            int count = listValue.RemoveAll(x => x == deleteCriterion);
            if(listValue.Count == 0)
            {
                m_PositionUpdateDelegates.TryRemove(referenceFrameUID, out listValue);
            }

            return true;
        }

        /// <summary>
        /// Queue form of the delegate unsubscribe, with the same matching and return rules.
        /// </summary>
        public bool UnSubscribeTo_ReferenceFramePositionChanged(BlockingCollection<ReferenceFramePositionChangedEventArgs> queue, ReferenceFrameUID referenceFrameUID, 
            ReferenceFrameUID WithRespectToReferenceFrameUID, bool bBowsUp, bool bWithHeading)
        {
            if (referenceFrameUID == null)
                referenceFrameUID = m_World;
            List<PositionUpdateBaseInfo> listValue = null;

            if (!m_PositionUpdateDelegates.TryGetValue(referenceFrameUID, out listValue))
            {
                return false;
            }

            PositionUpdateQueueInfo deleteCriterion = new PositionUpdateQueueInfo(queue, WithRespectToReferenceFrameUID, 
                0, bBowsUp, bWithHeading, "");
            listValue.RemoveAll(x => x == deleteCriterion);
            if (listValue.Count == 0)
            {
                m_PositionUpdateDelegates.TryRemove(referenceFrameUID, out listValue);
            }

            return true;
        }

        /// <summary>
        /// Stores the fix, converts it to grid coordinates, notifies matching subscribers and logs
        /// both forms.
        /// </summary>
        void GenerateObs(DeviceUID svTransceiverUID, LatLongObs transceiverPos, SprintObs sprintData, ITimeConverter timeConverter)
        {
            // The first UID is the target device and the second the world source, the same order
            // Predict looks up.
            UIDPair uidPair = new UIDPair(svTransceiverUID, transceiverPos.SourceUID);
            m_NewObsRecords[uidPair] = transceiverPos;

            string utmZone = m_Tracker.GeodesyManagerInterface.GetUTMZone(transceiverPos);
            // A zone already chosen for the tracker overrides the one computed for this position,
            // so all fixes share one grid zone.
            if (m_Tracker.GeodesyManagerInterface.CurrentUTMZone != null)
                utmZone = m_Tracker.GeodesyManagerInterface.CurrentUTMZone;
            IGridPositionObs nedX = m_Tracker.GeodesyManagerInterface.ConvertToTrackerGeodesy(transceiverPos, utmZone);
            // The grid position carries the one-way time, heading and bearing as its tag.
            nedX.Tag = sprintData;

            foreach (KeyValuePair<ReferenceFrameUID, List<PositionUpdateBaseInfo>> kvp in m_PositionUpdateDelegates)
            {
                ReferenceFrameUID updatePositionReferenceFrameUID = kvp.Key;
                // Only notify subscribers to the world or to the position's parent frame
                if (updatePositionReferenceFrameUID != m_World && updatePositionReferenceFrameUID != transceiverPos.ParentUID)
                    continue;
                foreach (PositionUpdateBaseInfo delegateInfo in kvp.Value)
                {
                    // Only subscribers asking for positions relative to the fix's source, the
                    // world, and not bows-up receive it; pitch/roll and heading are sent as null.
                    if (delegateInfo.WrtReferenceFrame == transceiverPos.SourceUID && delegateInfo.BowsUp == false)
                    {
                        {
                            IPitchRollObs pitchRoll = null;
                            IHeadingObs heading = null;

                            ReferenceFramePositionChangedEventArgs referenceFramePositionChangedEventArgs =
                                new ReferenceFramePositionChangedEventArgs(nedX, delegateInfo.WrtReferenceFrame,
                                   false,
                                    pitchRoll,
                                    heading,
                                    transceiverPos,
                                    delegateInfo.BowsUp,
                                   timeConverter);
                            delegateInfo.Send(referenceFramePositionChangedEventArgs);
                        }
                    }
                }
            }

            if (Logger != null)
            {
                List<ILoggerDataItem> dataItems = new List<ILoggerDataItem>();

                // The logged copies swap roles: the parent becomes the world source and the source
                // becomes the target's top-level frame. Both items share the fix time converted to
                // common time.
                ReferenceFrameUID svReferenceFrame = transceiverPos.SourceUID as ReferenceFrameUID;
                ReferenceFrameUID svParent = transceiverPos.ParentUID;
                IDataItem svWorldExportData = transceiverPos.Clone();
                svWorldExportData.ParentUID = svReferenceFrame;
                svWorldExportData.SourceUID = svParent;
                IDataItem posUpdateWorldExportData = nedX.Clone();
                posUpdateWorldExportData.ParentUID = svReferenceFrame;
                posUpdateWorldExportData.SourceUID = svParent;
                CommonTime logTime = timeConverter.ConvertToCommonTime(transceiverPos.TimeStamp);
                dataItems.Add(new LoggerDataItem(svWorldExportData, logTime));
                dataItems.Add(new LoggerDataItem(posUpdateWorldExportData, logTime));
                Logger.Log(dataItems);
            }
        }
        /// <summary>
        /// Returns the latest stored fix for the given target device, or null if there is none; the
        /// key order matches GenerateObs, and nothing is projected forward in time.
        /// </summary>
        public ILatLongObs Predict(ReferenceFrameUID referenceFrame)
        {
            UIDPair uidPair = new UIDPair(referenceFrame, WorldReferenceFrameUID.WorldUID);
            LatLongObs latLongObs;
            bool ok = m_NewObsRecords.TryGetValue(uidPair, out latLongObs);
            return latLongObs;
        }
    }
}
