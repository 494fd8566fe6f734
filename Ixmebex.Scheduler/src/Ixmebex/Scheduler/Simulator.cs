/*
 * Generates simulated acoustic range/USBL observations and surface position fixes, then hands them
 * to the tracker through the system interface. A caller invokes Simulate repeatedly and waits
 * until the returned time. Each call checks whether enough time has passed since m_LastSimUpdate;
 * if so it builds one batch of observations, otherwise it only works out when the next batch is
 * due. In SimulateOriginal each mobile transponder gets a fixed slot from m_SimPositionList plus a
 * circular drift. That offset is then rotated by heading and pitch/roll read from devices under
 * the transceiver's top-level reference frame. SimulateTBB instead reuses a fixed pair of beacons
 * with travel times computed from constants, and adds a latitude/longitude fix that moves with
 * elapsed time.
 */
using System;
using System.Collections.Generic;
using Ixmebex.UID;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.NReferenceFrame;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Acoustics;

namespace Ixmebex.Scheduler
{
    /// <summary>
    /// Simulator generates test observations and adds them to the tracker
    /// </summary>
    [Serializable]
    public class Simulator
    {
        /// <summary>
        /// Eight candidate offsets. Each one is bound to the first transponder that asks for a
        /// position in GetRangeOffset and stays with it, so a ninth transponder finds no spare slot
        /// and gets the default offset.
        /// </summary>
        private List<SimPosition> m_SimPositionList = new List<SimPosition>();
        /// <summary>
        /// MaxValue marks that no batch has been produced yet, which both simulate methods treat as
        /// due now; after a batch it holds the time of the last observation built.
        /// </summary>
        private PCInstrumentTime m_LastSimUpdate = PCInstrumentTime.MaxValue;
        /// <summary>
        /// Time origin for the circular drift in GetRangeOffset and for the moving latitude in
        /// SimulateTBB; SimulateTBB moves it forward when the travelled distance passes 1,000,000.
        /// </summary>
        private PCInstrumentTime m_StartTime = PCInstrumentTime.MinValue;
        /// <summary>
        /// The two beacons SimulateTBB keeps between calls; a slot is null until filled and is
        /// cleared again when its beacon no longer appears among the mobile transponders.
        /// </summary>
        private DeviceUID[] m_BeaconsUsed = new DeviceUID[2];
        private ISystemInterface m_ISystem;
        private Random m_rnd;

        /// <summary>
        /// Starts the drift clock at construction and creates the eight SimPosition entries from
        /// the x/y pairs (±100, ±100), (±100, 0) and (0, ±100), each with 1000 as the third
        /// argument.
        /// </summary>
        public Simulator(ISystemInterface pISystem)
        {
            m_rnd = new Random(); // random test numbers to avoid sending identical angles repeatedly to datum.
            m_BeaconsUsed[0] = null;
            m_BeaconsUsed[1] = null;
            m_ISystem = pISystem;
            m_StartTime = PCInstrumentTime.Now;
            m_SimPositionList.Add(new SimPosition(m_ISystem, 100.0, 100.0, 1000.0));
            m_SimPositionList.Add(new SimPosition(m_ISystem, 100.0, -100.0, 1000.0));
            m_SimPositionList.Add(new SimPosition(m_ISystem, -100.0, 100.0, 1000.0));
            m_SimPositionList.Add(new SimPosition(m_ISystem, -100.0, -100.0, 1000.0));
            m_SimPositionList.Add(new SimPosition(m_ISystem, 100.0, 0.0, 1000.0));
            m_SimPositionList.Add(new SimPosition(m_ISystem, 0.0, 100.0, 1000.0));
            m_SimPositionList.Add(new SimPosition(m_ISystem, 0.0, -100.0, 1000.0));
            m_SimPositionList.Add(new SimPosition(m_ISystem, -100.0, 0.0, 1000.0));
        }
        /// <summary>
        /// Always runs the per-transponder simulation in SimulateOriginal, so SimulateTBB is
        /// reached only by calling it directly.
        /// </summary>
        public PCInstrumentTime Simulate()
        {
            return SimulateOriginal();
        }
        /// <summary>
        /// Produces at most one batch per 1000 ms. Each beacon in m_BeaconsUsed gets a range/USBL
        /// observation whose travel time comes from fixed constants, not from any position, and a
        /// GPS fix is added when a position-device frame exists.
        /// </summary>
        public PCInstrumentTime SimulateTBB()
        {
            double Latitude = 0;
            double Longitude = 0;
            double c = 0.5; // Speed of Platform
            double CNominal = 1400;
            double CError = 1500;
            double n = 1500;
            // Default return value, kept after a batch, when a batch is due but the preconditions
            // fail, and when an exception is caught.
            PCInstrumentTime NextSimulationTime = PCInstrumentTime.Now + TimeSpan.FromMilliseconds(250);

            try
            {
                // Entries are removed from this list as beacons are claimed, so after the two
                // loops below it holds only transponders not in use.
                List<DeviceUID> MobileTransponders = m_ISystem.GetMobileTransponders(true, true);
                List<DeviceUID> RefTransponders = m_ISystem.GetReferenceTransponders(true);
                List<DeviceUID> MobileAndRefTransponders = m_ISystem.GetMobileAndRefTransponders(true);

                // work out when the next sim update is
                if ((m_LastSimUpdate == PCInstrumentTime.MaxValue) || (PCInstrumentTime.Now >= (m_LastSimUpdate + TimeSpan.FromMilliseconds(1000))))
                {
                    List<DeviceUID> SimTransceivers = m_ISystem.GetSimTransceivers();

                    // Needs at least one simulated transceiver (only the first is used), one
                    // mobile transponder and a vessel enabled for tracking; otherwise nothing is
                    // output and m_LastSimUpdate stays unchanged, so the next call checks again.
                    if ((SimTransceivers.Count > 0) && (MobileTransponders.Count > 0) && (m_ISystem.IsSurfaceVesselEnabledForTracking()))
                    {
                        // loop through two transponders, select beacons to use and remove from the main list

                        // clean up beacons list
                        // if a beacon is not in the list of possible beacons, remove it from the beacons used list
                        for (int i = 0; i < m_BeaconsUsed.Length; i++)
                        {
                            if (m_BeaconsUsed[i] != null)
                            {
                                // A beacon that is still reported keeps its slot and is taken out
                                // of the candidate list, so the refill loop below cannot pick it a
                                // second time; a beacon no longer reported frees its slot.
                                if (MobileTransponders.Contains(m_BeaconsUsed[i]))
                                {
                                    MobileTransponders.Remove(m_BeaconsUsed[i]);
                                }
                                else
                                {
                                    m_BeaconsUsed[i] = null;
                                }
                            }
                        }

                        // see if we need to add extra beacons
                        for (int i = 0; i < m_BeaconsUsed.Length; i++)
                        {
                            if (m_BeaconsUsed[i] == null && MobileTransponders.Count > 0)
                            {
                                // Fills empty slots from the head of the remaining list. With only
                                // one mobile transponder the second slot stays empty and is left
                                // out of the batch below.
                                m_BeaconsUsed[i] = MobileTransponders[0];
                                MobileTransponders.Remove(m_BeaconsUsed[i]);
                            }
                        }

                        List<IDataItem> SimObservations = new List<IDataItem>();
                        // One transmit time shared by every observation in the batch; it also
                        // becomes m_LastSimUpdate.
                        PCInstrumentTime TxTime = PCInstrumentTime.Now;

                        // Calculate range and USBL vector for all the beacons we are using , and create range and USBL observations.
                        for (int Beacon = 0; Beacon < m_BeaconsUsed.Length; Beacon++)
                        {
                            DeviceUID m_CurrentTransponder = m_BeaconsUsed[Beacon];
                            if (m_CurrentTransponder == null)
                            {
                                continue;
                            }
                            // Reply frequency from the transponder's reply channel, used only for
                            // the USBL vector fields below.
                            double dFrequencyHz = FrequencyChart.GetFrequencyForChannel(m_ISystem.GetReplyChannel(m_CurrentTransponder));

                            // Repeated range calculation
                            double RangeTime2 = (2.0 * c * n - Math.Sqrt(4 * c * c * n * n - 4 * (c * c - CError * CError) * (n * n + CNominal * CNominal))) / (2.0 * (c * c - CError * CError));

                            // Same formula with the sign of the linear term flipped, giving about
                            // 1.36822 s. Since every input is constant, only the random jitter
                            // below changes between cycles.
                            double RangeTime = (-2.0 * c * n - Math.Sqrt(4 * c * c * n * n - 4 * (c * c - CError * CError) * (n * n + CNominal * CNominal))) / (2.0 * (c * c - CError * CError));

                            // With RangeTime ≈ 1.36822 this is −(1500 + 0.684) / 2052.3 ≈ −0.7312.
                            double fz = -(n + RangeTime * c) / (RangeTime * CError);

                            double SonarYaw = 0.0;
                            double AverageSoundSpeed = m_ISystem.GetAverageSoundSpeed_m_sec();

                            // SonarYaw is fixed at zero, so Jx is always 0, and Jy ≈ −0.7312 /
                            // 1500 ≈ −0.000487.
                            double Jx = SonarYaw / CError;
                            double Jy = fz / CError;

                            // Create a range observation...
                            IUSBLRangeObs RangeObs = new USBLRangeObs();
                            // Every observation names the first simulated transceiver as its
                            // source, whichever beacon it describes.
                            RangeObs.SourceUID = SimTransceivers[0];
                            double AdjustedTravelTime;
                            // Slot 0 reports RangeTime alone, while slot 1 adds RangeTime2 and the
                            // transponder's turn-around time (about 2.7358 s with zero
                            // turn-around), matching the extra transceiver node added for odd
                            // slots below. Both get uniform jitter within ±0.5 µs.
                            if (Beacon % 2 == 0)
                            {
                                AdjustedTravelTime = RangeTime + ((m_rnd.NextDouble() - 0.5) * 0.000001);
                            }
                            else
                            {
                                AdjustedTravelTime = RangeTime2 + RangeTime + m_ISystem.GetTat(m_CurrentTransponder).TotalSeconds + ((m_rnd.NextDouble() - 0.5) * 0.000001);
                            }

                            // Seconds become 100 ns ticks (10,000,000 per second), truncated
                            // toward zero, so 1.368219 s becomes 13,682,190 ticks.
                            RangeObs.Range = new RangeObs(TimeSpan.FromTicks((long)(AdjustedTravelTime * 10000000.0)), true, 100.0, 30.0, 0.0, TimeSpan.FromMilliseconds(8));
                            RangeObs.TimeStamp = TxTime;
                            // TimeOfTransmission lies exactly one travel time before TimeStamp.
                            RangeObs.TimeOfTransmission = TxTime - RangeObs.Range.TravelTime;

                            // Create a USBL vector observation...
                            RangeObs.USBLVector = new USBLVectorObs();
                            RangeObs.USBLVector.GoodSamples = 8;
                            RangeObs.USBLVector.Jx = Jx;
                            RangeObs.USBLVector.Jy = Jy;
                            // Depends only on the reply frequency and falls with its square, so
                            // doubling the frequency quarters QJSum.
                            RangeObs.USBLVector.QJSum = (0.001 / (5.0 * Math.Pow(0.111 * Math.Sin(Math.PI / 5.0) * dFrequencyHz, 2)));
                            RangeObs.USBLVector.FrequencyHz = dFrequencyHz;

                            RangeObs.InternalRoll = 0.0;
                            RangeObs.InternalPitch = 0.0;

                            RangeObs.EventID = 0;

                            List<INode> Nodes = new List<INode>();
                            // Odd slots list the transceiver, then the beacon with its turn-around
                            // time, then the transceiver again; even slots list only the beacon,
                            // with zero turn-around, and then the transceiver.
                            if (Beacon % 2 == 1)
                            {
                                Node NewNode = new Node();
                                NewNode.TurnAroundTime = TimeSpan.Zero;
                                NewNode.NodeID = SimTransceivers[0];
                                Nodes.Add(NewNode);
                            }
                            Node Transponder = new Node();
                            if (Beacon % 2 == 0)
                            {
                                Transponder.TurnAroundTime = TimeSpan.Zero;
                            }
                            else
                            {
                                Transponder.TurnAroundTime = m_ISystem.GetTat(m_CurrentTransponder);
                            }
                            Transponder.NodeID = m_CurrentTransponder;
                            Nodes.Add(Transponder);

                            Node Surface = new Node();
                            Surface.TurnAroundTime = TimeSpan.Zero;
                            Surface.NodeID = SimTransceivers[0];
                            Nodes.Add(Surface);
                            RangeObs.Nodes = Nodes;

                            // sqrt(1e−8) s = 1e−4 s, which is 1000 ticks; the direction SD below
                            // is sqrt(1e−16) = 1e−8.
                            RangeObs.RangeSD = new TimeSpan((long)(10000000.0 * Math.Sqrt(0.00000001)));
                            RangeObs.USBLVector.DirectionSD = Math.Sqrt(0.0000000000000001);

                            SimObservations.Add(RangeObs);
                        }

                        // Together with the 1000 ms check above, this limits output to one batch
                        // per second.
                        m_LastSimUpdate = TxTime;

                        // USBL obs for Ref trans
                        List<ReferenceFrameUID> RefTransceivers = m_ISystem.ReferenceFrameManager.GetReferenceFramesByType(typeof(PositionDeviceUID));
                        // A fix is produced only when at least one position-device reference frame
                        // exists, and the first one is used as its source.
                        if (RefTransceivers.Count > 0)
                        {
                            // Elapsed seconds times c (0.5): after 60 s this is 30. Once it passes
                            // 1,000,000 (after 2,000,000 s, about 23 days) the start time is moved
                            // to now and the value restarts from 0.
                            double LatToUse = (TxTime - m_StartTime).TotalSeconds * c;
                            if (LatToUse > 1000000.0)
                            {
                                m_StartTime = TxTime;
                                LatToUse = 0;
                            }

                            double BaseLat = 500000.0;
                            // The growing value and BaseLat go to GeodesyLib's UTM conversion with
                            // ellipsoid enum value 22 and A.AD.B(6833); the results land in the
                            // Latitude and Longitude locals, which start at 0.
                            GeodesyLib.GeodesyLib.ConvertUTMtoLL((GeodesyLib.Ellipsoids)22, LatToUse, BaseLat, A.AD.B(6833), ref Latitude, ref Longitude);
                            IGPSLatLongObs GPSLatLongObs = new GPSLatLongObs();
                            GPSLatLongObs.Altitude = 0;
                            GPSLatLongObs.Latitude = Latitude;
                            GPSLatLongObs.Longitude = Longitude;
                            GPSLatLongObs.SourceUID = RefTransceivers[0];
                            // Fixed horizontal SD of 1.001, and altitude is always 0.
                            GPSLatLongObs.HorizontalPositionSD = 1.001;
                            GPSLatLongObs.TimeStamp = TxTime;
                            SimObservations.Add(GPSLatLongObs);
                        }

                        // The whole batch reaches the tracker in one call: a range observation per
                        // filled slot, plus a GPS fix when a position frame exists.
                        m_ISystem.OutputObservationsToTracker(SimObservations, true);
                    }
                }
                else
                {
                    // Not due yet, so the returned time is the last batch time plus the shortest
                    // update rate from GetRefreshPeriod.
                    NextSimulationTime = m_LastSimUpdate + GetRefreshPeriod(MobileAndRefTransponders);
                }
            }
            catch (Exception e)
            {
                // Any exception is logged with event ID 31002, and the method still returns a
                // next time so a polling caller keeps going.
                WindowsEvent.Log(e, "", 31002);
            }
            return NextSimulationTime;
        }
        /// <summary>
        /// Create sim observations and give them to tracker
        /// </summary>
        /// <returns></returns>
        public PCInstrumentTime SimulateOriginal()
        {
            // A batch is built when none has run yet or when the shortest transponder update rate
            // has passed since the last one. It holds one range/USBL observation per mobile and
            // per reference transponder, all sourced from the first simulated transceiver.
            PCInstrumentTime NextSimulationTime = PCInstrumentTime.Now + TimeSpan.FromMilliseconds(250);

            try
            {
                List<DeviceUID> MobileTransponders = m_ISystem.GetMobileTransponders(true, true);
                List<DeviceUID> RefTransponders = m_ISystem.GetReferenceTransponders(true);
                List<DeviceUID> MobileAndRefTransponders = m_ISystem.GetMobileAndRefTransponders(true);

                // work out when the next sim update is
                if ((m_LastSimUpdate == PCInstrumentTime.MaxValue) || (PCInstrumentTime.Now >= (m_LastSimUpdate + GetRefreshPeriod(MobileAndRefTransponders))))
                {
                    List<DeviceUID> SimTransceivers = m_ISystem.GetSimTransceivers();

                    // Unlike SimulateTBB, either kind of transponder is enough here.
                    if ((SimTransceivers.Count > 0) && ((MobileTransponders.Count > 0) || (RefTransponders.Count > 0)) && (m_ISystem.IsSurfaceVesselEnabledForTracking()))
                    {
                        List<IDataItem> SimObservations = new List<IDataItem>();

                        foreach (DeviceUID m_CurrentTransponder in MobileTransponders)
                        {
                            double RangeX = 0.0;
                            double RangeY = 0.0;
                            double RangeZ = 0.0;
                            PCInstrumentTime TxTime = PCInstrumentTime.Now;
                            // Slot position plus the circular drift, as offsets from the
                            // transceiver.
                            GetRangeOffset(m_CurrentTransponder, out RangeX, out RangeY, out RangeZ, TxTime);

                            // Heading, pitch and roll are applied before range and angles are
                            // derived, so both follow the vessel's attitude.
                            Stabilise(ref RangeX, ref RangeY, ref RangeZ, TxTime, SimTransceivers[0]);

                            double dFrequencyHz = FrequencyChart.GetFrequencyForChannel(m_ISystem.GetReplyChannel(m_CurrentTransponder));

                            double AverageSoundSpeed = m_ISystem.GetAverageSoundSpeed_m_sec();
                            // Example: offset (100, 100, 1000) at 1500 m/s gives 1009.95 m and
                            // 0.6733 s. SonarYaw and SonarPitch reduce to RangeX/RangeMeters and
                            // RangeY/RangeMeters, here about 0.0990 each.
                            double RangeMeters = Math.Sqrt(RangeX * RangeX + RangeY * RangeY + RangeZ * RangeZ);
                            double TravelTimeSeconds = RangeMeters / AverageSoundSpeed;
                            double SonarYaw = RangeX / TravelTimeSeconds / AverageSoundSpeed;
                            double SonarPitch = RangeY / TravelTimeSeconds / AverageSoundSpeed;

                            // Direction cosines divided again by sound speed: 0.0990 / 1500 ≈
                            // 6.6e−5.
                            double Jx = SonarYaw / AverageSoundSpeed;
                            double Jy = SonarPitch / AverageSoundSpeed;

                            // Create a range observation...
                            IUSBLRangeObs RangeObs = new USBLRangeObs();
                            RangeObs.SourceUID = SimTransceivers[0];
                            // Ticks from seconds × 1000 × 2 × 1000 × 10, which is seconds × 2×10⁷
                            // for the two-way trip, plus the turn-around time. For 0.6733 s and
                            // zero turn-around that gives about 13,466,000 ticks, or 1.3466 s.
                            TimeSpan Tat = TimeSpan.FromTicks((long)(TravelTimeSeconds * 1000 /*ms*/ * 2 * 1000 * 10)) + m_ISystem.GetTat(m_CurrentTransponder);
                            RangeObs.Range = new RangeObs(Tat, true, 100.0, 30.0, 0.0, TimeSpan.FromMilliseconds(8));
                            RangeObs.TimeStamp = TxTime;
                            RangeObs.TimeOfTransmission = TxTime - RangeObs.Range.TravelTime;

                            // Create a USBL vector observation...
                            RangeObs.USBLVector = new USBLVectorObs();
                            RangeObs.USBLVector.GoodSamples = 8;
                            RangeObs.USBLVector.Jx = Jx;
                            RangeObs.USBLVector.Jy = Jy;
                            RangeObs.USBLVector.QJSum = (0.001 / (5.0 * Math.Pow(0.111 * Math.Sin(Math.PI / 5.0) * dFrequencyHz, 2)));
                            RangeObs.USBLVector.FrequencyHz = dFrequencyHz;
                            RangeObs.InternalRoll = 0.0;
                            RangeObs.InternalPitch = 0.0;
                            RangeObs.EventID = 0;

                            // Reply path is transceiver, then transponder, then transceiver; only
                            // the transponder node carries the turn-around time, which the range
                            // above already includes.
                            List<INode> Nodes = new List<INode>();
                            Node Surface = new Node();
                            Surface.TurnAroundTime = TimeSpan.Zero;
                            Surface.NodeID = SimTransceivers[0];
                            Nodes.Add(Surface);
                            Node Transponder = new Node();
                            Transponder.TurnAroundTime = m_ISystem.GetTat(m_CurrentTransponder);
                            Transponder.NodeID = m_CurrentTransponder;
                            Nodes.Add(Transponder);
                            Node Surface2 = new Node();
                            Surface2.TurnAroundTime = TimeSpan.Zero;
                            Surface2.NodeID = SimTransceivers[0];
                            Nodes.Add(Surface2);
                            RangeObs.Nodes = Nodes;

                            // sqrt(1e−12) s = 1e−6 s, which is 10 ticks, and direction SD 1e−6,
                            // both tighter than in SimulateTBB.
                            RangeObs.RangeSD = new TimeSpan((long)(10000000.0 * Math.Sqrt(0.000000000001)));
                            RangeObs.USBLVector.DirectionSD = Math.Sqrt(0.000000000001);

                            SimObservations.Add(RangeObs);
                            // Set for each observation, so after the loops it holds the time of
                            // the last observation built.
                            m_LastSimUpdate = PCInstrumentTime.Now;
                        }

                        // Reference transponders use their fixed distance from the parent
                        // reference frame instead of a SimPosition slot, so they get no drift.
                        foreach (DeviceUID refTransceiver in RefTransponders)
                        {
                            double RangeX = 0.0;
                            double RangeY = 0.0;
                            double RangeZ = 0.0;
                            PCInstrumentTime TxTime = PCInstrumentTime.Now;
                            // The frame is dereferenced directly: a null manager or frame throws,
                            // the catch logs it, and no observation of this cycle is output.
                            ReferenceFrameData ReferenceFrameData = m_ISystem.ReferenceFrameManager.GetReferenceFrame(refTransceiver).Data;
                            RangeX = ReferenceFrameData.DistanceFromParent.X;
                            RangeY = ReferenceFrameData.DistanceFromParent.Y;
                            RangeZ = ReferenceFrameData.DistanceFromParent.Z;

                            Stabilise(ref RangeX, ref RangeY, ref RangeZ, TxTime, SimTransceivers[0]);

                            double dFrequencyHz = FrequencyChart.GetFrequencyForChannel(m_ISystem.GetReplyChannel(refTransceiver));

                            double AverageSoundSpeed = m_ISystem.GetAverageSoundSpeed_m_sec();
                            double RangeMeters = Math.Sqrt(RangeX * RangeX + RangeY * RangeY + RangeZ * RangeZ);
                            double TravelTimeSeconds = RangeMeters / AverageSoundSpeed;
                            double SonarYaw = RangeX / TravelTimeSeconds / AverageSoundSpeed;
                            double SonarPitch = RangeY / TravelTimeSeconds / AverageSoundSpeed;

                            double Jx = SonarYaw / AverageSoundSpeed;
                            double Jy = SonarPitch / AverageSoundSpeed;

                            // Create a range observation...
                            IUSBLRangeObs RangeObs = new USBLRangeObs();
                            RangeObs.SourceUID = SimTransceivers[0];
                            TimeSpan Tat = TimeSpan.FromTicks((long)(TravelTimeSeconds * 1000 /*ms*/ * 2 * 1000 * 10)) + m_ISystem.GetTat(refTransceiver);
                            RangeObs.Range = new RangeObs(Tat, true, 100.0, 30.0, 0.0, TimeSpan.FromMilliseconds(8));
                            RangeObs.TimeStamp = TxTime;
                            RangeObs.TimeOfTransmission = TxTime - RangeObs.Range.TravelTime;

                            // Create a USBL vector observation...
                            RangeObs.USBLVector = new USBLVectorObs();
                            RangeObs.USBLVector.GoodSamples = 8;
                            RangeObs.USBLVector.Jx = Jx;
                            RangeObs.USBLVector.Jy = Jy;
                            RangeObs.USBLVector.QJSum = (0.001 / (5.0 * Math.Pow(0.111 * Math.Sin(Math.PI / 5.0) * dFrequencyHz, 2)));
                            RangeObs.USBLVector.FrequencyHz = dFrequencyHz;

                            RangeObs.InternalRoll = 0.0;
                            RangeObs.InternalPitch = 0.0;

                            RangeObs.EventID = 0;

                            List<INode> Nodes = new List<INode>();
                            Node Surface = new Node();
                            Surface.TurnAroundTime = TimeSpan.Zero;
                            Surface.NodeID = SimTransceivers[0];
                            Nodes.Add(Surface);
                            Node Transponder = new Node();
                            Transponder.TurnAroundTime = m_ISystem.GetTat(refTransceiver);
                            Transponder.NodeID = refTransceiver;
                            Nodes.Add(Transponder);
                            Node Surface2 = new Node();
                            Surface2.TurnAroundTime = TimeSpan.Zero;
                            Surface2.NodeID = SimTransceivers[0];
                            Nodes.Add(Surface2);
                            RangeObs.Nodes = Nodes;

                            RangeObs.RangeSD = new TimeSpan((long)(10000000.0 * Math.Sqrt(0.000000000001)));
                            RangeObs.USBLVector.DirectionSD = Math.Sqrt(0.000000000001);

                            SimObservations.Add(RangeObs);
                            m_LastSimUpdate = PCInstrumentTime.Now;
                        }

                        // Output happens only after both loops, so an exception anywhere discards
                        // every observation of the cycle.
                        m_ISystem.OutputObservationsToTracker(SimObservations, true);
                    }
                }
                else
                {
                    NextSimulationTime = m_LastSimUpdate + GetRefreshPeriod(MobileAndRefTransponders);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e, "", 31002);
            }
            return NextSimulationTime;
        }
        /// <summary>
        /// Returns the smallest update rate among the given transponders, with TimeSpan.MinValue
        /// meaning unset. Rates of 2 s and 5 s give 2 s, and an empty list falls back to one
        /// second.
        /// </summary>
        private TimeSpan GetRefreshPeriod(List<DeviceUID> MobileAndRefTransponders)
        {
            TimeSpan SimUpdate = TimeSpan.MinValue;

            foreach (DeviceUID Transponder in MobileAndRefTransponders)
            {
                TimeSpan UpdateRate = m_ISystem.GetTpdrsUpdateRate(Transponder);

                if ((SimUpdate == TimeSpan.MinValue) || (SimUpdate > UpdateRate))
                {
                    SimUpdate = UpdateRate;
                }
            }

            if (SimUpdate == TimeSpan.MinValue)
            {
                SimUpdate = TimeSpan.FromSeconds(1);
            }

            return SimUpdate;
        }

        private void GetRangeOffset(DeviceUID m_CurrentTransponder, out double RangeX, out double RangeY, out double RangeZ, PCInstrumentTime Now)
        {
            RangeX = 0.0;
            RangeY = 0.0;
            // Default used when all eight slots are already bound to other transponders: straight
            // below at 1000.
            RangeZ = 1000.0;
            bool foundPosition = false;

            foreach (SimPosition sim in m_SimPositionList)
            {
                if (sim.Transponder != null)
                {
                    // Matches on the UIDs' Value rather than on the UID objects themselves.
                    if (sim.Transponder.Value == m_CurrentTransponder.Value)
                    {
                        foundPosition = true;
                        sim.GetPosition(out RangeX, out RangeY, out RangeZ);
                        break;
                    }
                }
            }

            // use an unused SimPosition object if we can not find the transponder, assign it to the SimPosition object
            if (!foundPosition)
            {
                // look for a spare one
                foreach (SimPosition sim in m_SimPositionList)
                {
                    if (sim.Transponder == null)
                    {
                        // Nothing in this class releases a slot once it is bound, even after its
                        // transponder disappears.
                        sim.Transponder = m_CurrentTransponder;
                        sim.GetPosition(out RangeX, out RangeY, out RangeZ);
                        break;
                    }
                }
            }

            double speed = 0.5; // m/s;
            double radius = 5.0; // metres
            // One lap of the 5 m circle is 31.42 m. At 0.5 m/s that gives about 0.01592 laps per
            // second, or one lap per 62.8 s, so seconds counts laps, not time.
            double circumference = radius * 2.0 * Math.PI;
            double revs = speed / circumference;
            double totalSeconds = (PCInstrumentTime.Now - m_StartTime).TotalSeconds;
            double seconds = revs * totalSeconds;

            // At start the drift is (0, +5); a quarter lap later (about 15.7 s) it is (+5, 0).
            RangeX += (radius * Math.Sin(seconds * 2 * Math.PI));
            RangeY += (radius * Math.Cos(seconds * 2 * Math.PI));
        }

        /// <summary>
        /// Rotates the offset first by heading about the vertical axis, then by pitch and roll
        /// through Rodrigues. Only the first returned observation of each kind is used, and a step
        /// is skipped when nothing of the right type comes back.
        /// </summary>
        private void Stabilise(ref double RangeX, ref double RangeY, ref double RangeZ, PCInstrumentTime TxTime, DeviceUID TransceiverID)
        {
            List<IDataItem> PitchRollObs = GetPitchRollObs(TxTime, TransceiverID);
            List<IDataItem> HeadingObs = GetHeadingObs(TxTime, TransceiverID);

            // SIM doesn't know transceiver yaw/pitch/roll

            if (HeadingObs.Count > 0)
            {
                if (HeadingObs[0] is IHeadingObs)
                {
                    IHeadingObs HeadingData = (IHeadingObs)HeadingObs[0];

                    // convert coords to surface vessel yaw use with x being the stab axis
                    double RangeXTemp = RangeX;
                    // Copies keep the inputs, because RangeX is overwritten before RangeY is
                    // computed from it.
                    double RangeYTemp = RangeY;
                    // Heading in degrees is converted to radians for a plane rotation by +heading;
                    // heading 90 maps (100, 0) to (0, 100).
                    double r = HeadingData.Heading * (Math.PI / 180.0);

                    RangeX = RangeXTemp * Math.Cos(r) - RangeYTemp * Math.Sin(r);
                    RangeY = RangeXTemp * Math.Sin(r) + RangeYTemp * Math.Cos(r);
                }
            }

            if (PitchRollObs.Count > 0)
            {
                if (PitchRollObs[0] is IPitchRollObs)
                {
                    IPitchRollObs PitchData = (IPitchRollObs)PitchRollObs[0];

                    double RangeXTemp = RangeX;
                    double RangeYTemp = RangeY;
                    double RangeZTemp = RangeZ;
                    // Z is negated on the way in and back out, and pitch and roll are negated too,
                    // so Rodrigues sees a flipped vertical axis and the opposite rotation sense.
                    Rodrigues(out RangeX, out RangeY, out RangeZ, RangeXTemp, RangeYTemp, -RangeZTemp, -PitchData.Pitch, -PitchData.Roll);
                    RangeZ = -RangeZ;
                }
            }
        }

        /// <summary>
        /// Tilts a vector about an axis whose horizontal parts are the sines of roll (negated) and
        /// pitch, with vertical part S = sqrt(1 − their squares). With zero pitch and roll, S = 1
        /// and the output equals the input.
        /// </summary>
        private void Rodrigues(out double RangeXOut, out double RangeYOut, out double RangeZOut, double RangeXIn, double RangeYIn, double RangeZIn, double Pitch, double Roll)
        {
            //Rodrigues rotation vector
            double S = 0.0; // scalar

            // These hold sines, not angles: pitch 30° gives pitchRad 0.5.
            double rollRad = -Math.Sin(Roll * (Math.PI / 180.0));
            double pitchRad = Math.Sin(Pitch * (Math.PI / 180.0));

            double X = (rollRad * rollRad) + (pitchRad * pitchRad);
            // Guards the square root: 60° pitch and 60° roll give 0.75 + 0.75 = 1.5, and S becomes
            // 0.
            if (X > 1.0)
            {
                S = 0.0;
            }
            else
            {
                S = Math.Sqrt(1.0 - X);
            }

            double XIZ = 0.0;

            // When cos(pitch) is negative (pitch beyond ±90°), the vertical input term changes
            // sign in every output and the Y output is mirrored.
            if (Math.Cos(Pitch * (Math.PI / 180.0)) >= 0.0)
            {
                // With pitch 30° (S ≈ 0.866) and roll 0, the vector (0, 0, −1000) becomes (0, 500,
                // −866), keeping its length of 1000.
                XIZ = RangeXIn * rollRad + RangeYIn * pitchRad;
                RangeXOut = RangeXIn - (rollRad) * ((XIZ / (S + 1)) + RangeZIn);
                RangeYOut = RangeYIn - (pitchRad) * ((XIZ / (S + 1)) + RangeZIn);
                RangeZOut = XIZ + RangeZIn * S;
            }
            else
            {
                XIZ = RangeXIn * rollRad + RangeYIn * pitchRad;
                RangeXOut = RangeXIn - (rollRad) * ((XIZ / (S + 1)) - RangeZIn);
                RangeYOut = pitchRad * ((XIZ / (S + 1)) - RangeZIn) - RangeYIn;
                RangeZOut = XIZ - RangeZIn * S;
            }
        }

        /// <summary>
        /// Requests a most-accurate pitch/roll reading at TxTime from every pitch/roll device under
        /// the transceiver's top-level frame. An empty list is returned when the reference frame
        /// manager, the device manager or the UID is missing.
        /// </summary>
        private List<IDataItem> GetPitchRollObs(PCInstrumentTime TxTime, DeviceUID TransceiverID)
        {
            List<IDataItem> PitchRollObs = new List<IDataItem>(0);

            IReferenceFrameManager rfMgr = m_ISystem.ReferenceFrameManager;
            if (rfMgr == null)
            {
                return PitchRollObs;
            }

            IDeviceProvider devProvider = m_ISystem.DeviceManager;

            if (devProvider == null)
                return PitchRollObs;

            List<IDataItem> pitchRollObsRequests = new List<IDataItem>();

            // The transceiver's device UID is used as its reference frame UID.
            ReferenceFrameUID rfUID = TransceiverID;
            if (rfUID != null)
            {
                // Searching from the top-level parent finds sensors anywhere under the same top
                // frame, not only those attached to the transceiver.
                ReferenceFrameUID topLevelUID = rfMgr.GetTopLevelParent(rfUID);

                List<DeviceUID> pitchRollObs = rfMgr.GetDeviceUIDs(topLevelUID, typeof(IPitchRollObs));
                foreach (DeviceUID deviceUID in pitchRollObs)
                {
                    IPitchRollObs pitchRoll = new PitchRollObs();
                    pitchRoll.AttitudeType = AttitudeType.Undefined;
                    pitchRoll.SourceUID = deviceUID;
                    pitchRoll.TimeStamp = TxTime;
                    pitchRollObsRequests.Add(pitchRoll);
                }

                // get the pitch & roll observations
                PitchRollObs = devProvider.GetObservation(pitchRollObsRequests, m_ISystem.TimeProvider);
            }            

            return PitchRollObs;
        }

        /// <summary>
        /// Same lookup as GetPitchRollObs but for heading devices, and the requests carry no
        /// attitude type.
        /// </summary>
        private List<IDataItem> GetHeadingObs(PCInstrumentTime TxTime, DeviceUID TransceiverID)
        {
            List<IDataItem> HeadingObs = new List<IDataItem>(0);

            IReferenceFrameManager rfMgr = m_ISystem.ReferenceFrameManager;
            if (rfMgr == null)
            {
                return HeadingObs;
            }

            IDeviceProvider devProvider = m_ISystem.DeviceManager;

            if (devProvider == null)
                return HeadingObs;

            List<IDataItem> headingObsRequests = new List<IDataItem>();

            ReferenceFrameUID rfUID = TransceiverID;
            if (rfUID != null)
            {
                // request the Heading observations for the given ReferenceFrame
                ReferenceFrameUID topLevelUID = rfMgr.GetTopLevelParent(rfUID);

                List<DeviceUID> headingSources = rfMgr.GetDeviceUIDs(topLevelUID, typeof(IHeadingObs));
                foreach (DeviceUID deviceUID in headingSources)
                {
                    IHeadingObs headObs = new HeadingObs();
                    headObs.SourceUID = deviceUID;
                    headObs.TimeStamp = TxTime;
                    headingObsRequests.Add(headObs);
                }

                // get the heading observations
                HeadingObs = devProvider.GetObservation(headingObsRequests, m_ISystem.TimeProvider);
            }

            return HeadingObs;
        }
    }
}
