/*
 * Runs canned test cases through the SPRINT filter and checks that exactly one
 * ReferenceFramePositionChangedEventArgs comes back, with latitude, longitude, altitude and time
 * inside set tolerances. Each test picks a BaseTestData subclass and a surface or subsea mode,
 * then calls DoSprintTest. The helpers turn that data into filter input: GPS rows and one USBL
 * round trip become tracker observations, and fixed transforms are built from lever arms and
 * mounting angles. Attitude is linearly interpolated from the AHRS matrix, so every time stamp
 * used must fall inside its time span. Values are converted between seconds and 100 ns ticks with
 * s2t and t2s.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Ixmebex;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.Filters;
using Ixmebex.Observations;
using Ixmebex.TrackerObservations;
using Ixmebex.Helpers;
using Moq;

namespace SprintFilterTest
{
    /// <summary>
    /// This test class provides example tests with reasonable data for SPRINT.
    /// </summary>
    [TestClass]
    public partial class SprintFilterTests
    {
        /// <summary>
        /// Chooses how AddGPSObs fills attitude: Surface attaches AHRS attitude interpolated at
        /// each fix time, and Subsea attaches zero pitch, roll and heading.
        /// </summary>
        private enum SurfaceSubsea { Surface, Subsea };

        [TestMethod]
        public void SprintTestCase1()
        {
            BaseTestData testData = new TestCase1Data();
            List<EventArgs> eaList = DoSprintTest(testData, SurfaceSubsea.Surface);
            Assert.AreEqual( 1, eaList.Count );
            // The as cast yields null for any other event type, so the LatLong access then throws
            // and the test fails with an exception rather than an assertion message.
            ILatLongObs result = (eaList[0] as ReferenceFramePositionChangedEventArgs).LatLong;
            Assert.AreEqual(testData.result[0], result.Latitude,1e-9 );
            Assert.AreEqual(testData.result[1], result.Longitude, 1e-9);
            Assert.AreEqual(testData.result[2], result.Altitude, 1e-5);
            // The result stamp is in ticks and is turned back into seconds so it can be compared
            // with result_validTime; the 1e-6 s tolerance is ten ticks.
            Assert.AreEqual(testData.result_validTime, t2s(result.TimeStamp.Ticks), 1e-6);
        }
        /// <summary>
        /// This test is the same as TestCase1, but changes the GNSS antenna height.
        /// </summary>
        [TestMethod]
        public void SprintTestCase1_NotUsingGNSSHeight()
        {
            BaseTestData testData = new TestCase1Data();
            // Both overrides change testData in place, and MakeT_ShipGPS takes its third offset
            // from lev_fsd_gps[2], so they must come before DoSprintTest runs.
            testData.discardGnssHeight = true; //don't use gnss height in test
            testData.lev_fsd_gps[2] = 10; //override the gnss height to something very different
            List<EventArgs> eaList = DoSprintTest(testData, SurfaceSubsea.Surface);
            Assert.AreEqual(1, eaList.Count);
            ILatLongObs result = (eaList[0] as ReferenceFramePositionChangedEventArgs).LatLong;
            Assert.AreEqual(testData.result[2], result.Altitude, 0.2); // the Z is not very accurate, unless height is used.
            // Latitude and longitude tolerances are also loosened here, from 1e-9 in
            // SprintTestCase1 to 2e-5.
            Assert.AreEqual(testData.result[0], result.Latitude, 2e-5);
            Assert.AreEqual(testData.result[1], result.Longitude, 2e-5);
            Assert.AreEqual(testData.result_validTime, t2s(result.TimeStamp.Ticks), 1e-6);
        }
        /// <summary>
        /// This test case has 2 USBLS with low motion. It corresponds to TestCase-2LM on other systems.
        /// </summary>
        [TestMethod]
        public void SprintTestCase2LM()
        {
            BaseTestData testData = new TestCase2LMData();
            List<EventArgs> eaList = DoSprintTest(testData, SurfaceSubsea.Surface);
            Assert.AreEqual(1, eaList.Count);
            ILatLongObs result = (eaList[0] as ReferenceFramePositionChangedEventArgs).LatLong;
            Assert.AreEqual(testData.result[0], result.Latitude,1e-8 );
            Assert.AreEqual(testData.result[1], result.Longitude, 1e-8);
            Assert.AreEqual(testData.result[2], result.Altitude, 1e-4);
            // d is the result time in seconds; the 1e-5 tolerance equals 100 ticks.
            double d = t2s(result.TimeStamp.Ticks);
            Assert.AreEqual(testData.result_validTime, d, 1e-5);
        }
        /// <summary>
        /// This test case has single USBL with large vessel movement. It corresponds to variants of TestCase-27 on other systems.
        /// </summary>
        [TestMethod]
        public void SprintTestCase27()
        {
            BaseTestData testData = new TestCase27Data();
            List<EventArgs> eaList = DoSprintTest(testData, SurfaceSubsea.Surface );
            Assert.AreEqual(1, eaList.Count);
            ILatLongObs result = (eaList[0] as ReferenceFramePositionChangedEventArgs).LatLong;
            Assert.AreEqual(testData.result[0], result.Latitude, 1e-8);
            Assert.AreEqual(testData.result[1], result.Longitude, 1e-8);
            Assert.AreEqual(testData.result[2], result.Altitude, 0.1);
            double d = t2s(result.TimeStamp.Ticks);
            Assert.AreEqual(testData.result_validTime, d, 1e-5);
        }
        /// <summary>
        /// This test has DP vessel, subsea ROV with single USBL TP transceiver moving. It corresponds to TestCase-29 in other systems.
        /// </summary>
        [TestMethod]
        public void SprintTestCase29()
        {
            BaseTestData testData = new TestCase29Data();
            // Subsea mode gives the GPS fixes zero attitude instead of interpolated AHRS values.
            List<EventArgs> eaList = DoSprintTest(testData, SurfaceSubsea.Subsea);
            Assert.AreEqual(1, eaList.Count);
            ILatLongObs result = (eaList[0] as ReferenceFramePositionChangedEventArgs).LatLong;
            Assert.AreEqual(testData.result[0], result.Latitude, 1e-8);
            Assert.AreEqual(testData.result[1], result.Longitude, 1e-8);
            Assert.AreEqual(testData.result[2], result.Altitude, 1e-3);
            double d = t2s(result.TimeStamp.Ticks);
            Assert.AreEqual(testData.result_validTime, d, 1e-5);
        }
        /// <summary>
        /// This test has DP vessel, subsea ROV with single USBL TP transceiver moving, and AHRS values. It corresponds to TestCase-30 in other systems.
        /// </summary>
        [TestMethod]
        public void SprintTestCase30()
        {
            BaseTestData testData = new TestCase30Data();
            List<EventArgs> eaList = DoSprintTest( testData, SurfaceSubsea.Subsea );
            Assert.AreEqual(1, eaList.Count);
            ILatLongObs result = (eaList[0] as ReferenceFramePositionChangedEventArgs).LatLong;
            Assert.AreEqual(testData.result[0], result.Latitude, 1e-8);
            Assert.AreEqual(testData.result[1], result.Longitude, 1e-8);
            Assert.AreEqual(testData.result[2], result.Altitude, 1e-3);
            double d = t2s(result.TimeStamp.Ticks);
            Assert.AreEqual(testData.result_validTime, d, 1e-5);
        }

        /// <summary>
        /// Rotation only: the three mounting angles, with a zero offset.
        /// </summary>
        private void MakeT_TcvrRov(BaseTestData testData, out TransformationHomogeneous outVal)
        {
            outVal = new TransformationHomogeneous(testData.beta_pitch_mm, testData.alpha_roll_mm, testData.gamma_heading_mm, 0, 0, 0);
        }
        private void MakeT_BcnShip(BaseTestData testData, out TransformationHomogeneous outVal)
        {
            //beacon to ship with zero misalignment
            outVal = new TransformationHomogeneous(0, 0, 0, 0, 0, 0);
        }
        /// <summary>
        /// Identity transform, with no rotation and no offset.
        /// </summary>
        private void MakeT_BcnBcn(BaseTestData testData, out TransformationHomogeneous outVal)
        {
            outVal = new TransformationHomogeneous(0, 0, 0, 0, 0, 0);
        }

        /// <summary>
        /// Fills arg7 in place rather than returning a value. Only a query whose requiredDeviceUID
        /// equals tcvr gets attitude interpolated at timeStampRaw; every other device gets zero
        /// pitch, roll and heading. One object serves as both heading and pitch-roll, and the
        /// interpolation throws if timeStampRaw lies outside the AHRS data.
        /// </summary>
        private void GetPRH(
            BaseTestData testData,
            PitchRollAndHeading arg7,
            InstrumentTime timeStampRaw,
            DeviceUID requiredDeviceUID,
            DeviceUID tcvr)
        {
            PitchRollHeadingObs prhObs;
            if (requiredDeviceUID == tcvr)
            {
                //if we want attitude for the transceiver, interpolate ahrs data
                prhObs = GetPitchRollHeading(testData, timeStampRaw);
                arg7.HeadingObs = prhObs;
                arg7.PitchRollObs = prhObs;
            }
            else
            {
                //assume something else is zero. Note we shouldn't really be queried for turnaround node as we didn't get
                //rx or tx from that node
                prhObs = new PitchRollHeadingObs();
                prhObs.Pitch = 0;
                prhObs.Roll = 0;
                prhObs.Heading = 0;
                arg7.HeadingObs = prhObs;
                arg7.PitchRollObs = prhObs;
            }
        }

        /// <summary>
        /// Translation only, with the lever arm reordered and re-signed: the last three arguments
        /// get -lev_fsd_gps[1], -lev_fsd_gps[0] and lev_fsd_gps[2]. A lever arm of (1, 2, 3)
        /// therefore gives an offset of (-2, -1, 3).
        /// </summary>
        private void MakeT_ShipGPS(BaseTestData testData, out TransformationHomogeneous outVal)
        {
            outVal = new TransformationHomogeneous(0, 0, 0, -testData.lev_fsd_gps[1], -testData.lev_fsd_gps[0], testData.lev_fsd_gps[2]);
        }
        /// <summary>
        /// The rotation uses the same mounting angles as MakeT_TcvrRov. Unlike MakeT_ShipGPS, the
        /// first two lever-arm terms keep their sign and the third is negated, so (1, 2, 3) gives
        /// (2, 1, -3).
        /// </summary>
        private void MakeT_TcvrShip(BaseTestData testData, out TransformationHomogeneous outVal)
        {
            outVal = new TransformationHomogeneous(testData.beta_pitch_mm, testData.alpha_roll_mm, testData.gamma_heading_mm, testData.lev_fsd_usbl[1], testData.lev_fsd_usbl[0], -testData.lev_fsd_usbl[2]);
        }
        /// <summary>
        /// Each GPS_Matrix row is read as time in seconds, latitude, longitude and altitude, and
        /// becomes one tracker observation sent to the filter in row order. In Surface mode every
        /// fix time must lie inside the AHRS time span, or GetPitchRollHeading throws.
        /// </summary>
        private void AddGPSObs(BaseTestData testData, SprintFilter sprintFilter, ITimeConverter timeConverter, PositionDeviceUID positionDeviceUid, SurfaceSubsea mode)
        {
            double[,] gpsData = testData.GPS_Matrix;
            for (int i = 0; i < gpsData.GetLength(0); i++)
            {
                GPSLatLongObs ll = new GPSLatLongObs();
                ll.TimeStamp = new InstrumentTime(s2t(gpsData[i, 0]), 1);
                ll.SourceUID = positionDeviceUid;
                ll.Latitude = gpsData[i, 1];
                ll.Longitude = gpsData[i, 2];
                ll.Altitude = gpsData[i, 3];
                TrackerObservation trackerObservation = new TrackerObservation();
                trackerObservation.LatLong = ll;
                if( mode == SurfaceSubsea.Surface)
                {
                    PitchRollHeadingObs t = GetPitchRollHeading( testData, ll.TimeStamp );
                    trackerObservation.PitchRollObs = t;
                    trackerObservation.HeadingObs = t;
                }
                else
                {
                    PitchRollHeadingObs t = new PitchRollHeadingObs();
                    t.Pitch = 0; t.Roll = 0; t.Heading = 0;
                    trackerObservation.PitchRollObs = t;
                    trackerObservation.HeadingObs = t;
                }
                sprintFilter.AddTrackerObservation(trackerObservation, timeConverter);
            }
        }
        /// <summary>
        /// Builds a single acoustic round trip: the transceiver transmits, the beacon turns around
        /// after Beacon_Tat, and the transceiver receives. usbl_toa is the reception time, and the
        /// transmission time is found by subtracting the two-way travel time; for example, toa
        /// 100.0 s and twt 2.0 s give transmission at 98.0 s.
        /// </summary>
        private void AddUBSLObs(
            BaseTestData testData,
            SprintFilter sprintFilter,
            ITimeConverter itc,
            TransceiverDeviceUID tcvr,
            BeaconDeviceUID bcn)
        {
            USBLRangeObs usblObs = new USBLRangeObs();
            usblObs.USBLVector.Jx = testData.usbl_Jx;
            usblObs.USBLVector.Jy = testData.usbl_Jy;
            usblObs.TravelTime = TimeSpan.FromTicks( s2t(testData.usbl_twt) );
            usblObs.TravelTimeValid = true;
            usblObs.JxJyValid = true;

            // The three Nodes give the round trip order. The transceiver appears first and last
            // with zero turnaround, and only the beacon carries Beacon_Tat.
            usblObs.Nodes.Add(new Node(TimeSpan.Zero, tcvr) );
            usblObs.Nodes.Add(new Node(TimeSpan.FromTicks(s2t(testData.Beacon_Tat)), bcn) );
            usblObs.Nodes.Add(new Node(TimeSpan.Zero, tcvr) );

            usblObs.TimeStamp = new InstrumentTime(s2t(testData.usbl_toa), 1 );
            usblObs.SourceUID = tcvr;
            usblObs.TimeOfTransmission = usblObs.TimeStamp - usblObs.TravelTime;

            TrackerUSBLRangeObservation usblRangeObs = new TrackerUSBLRangeObservation();
            usblRangeObs.Observation = usblObs;
            // Range_s holds the two-way travel time in seconds, not a distance.
            usblRangeObs.Range_s = testData.usbl_twt;
            usblRangeObs.TotalTat_s = testData.Beacon_Tat; //required for SPRINT
            // There is one TrackerRangeNode per Node, in the same order, so index 0 is the
            // transmit leg, 1 the beacon and 2 the receive leg; the beacon entry gets no attitude.
            usblRangeObs.Nodes.Add(new TrackerRangeNode());
            usblRangeObs.Nodes.Add(new TrackerRangeNode());
            usblRangeObs.Nodes.Add(new TrackerRangeNode());
            PitchRollHeadingObs gha = GetPitchRollHeading(testData, usblObs.TimeStamp );
            // Transmit attitude is sampled at the reception stamp minus the two-way travel time,
            // while the reception and USBL attitude use the reception
            // stamp itself.
            PitchRollHeadingObs twt = GetPitchRollHeading(testData, usblObs.TimeStamp - usblObs.TravelTime );
            usblRangeObs.Nodes[0].TxHeadingObs = twt;
            usblRangeObs.Nodes[0].TxPitchRollObs = twt;
            usblRangeObs.Nodes[2].RxHeadingObs = gha;
            usblRangeObs.Nodes[2].RxPitchRollObs = gha;
            usblRangeObs.USBLAttitude.HeadingObs = gha;
            usblRangeObs.USBLAttitude.PitchRollObs = gha;
            sprintFilter.AddTrackerObservation(usblRangeObs, itc );
        }
        /// <summary>
        /// Scans from row 1 for the first AHRS row whose time is strictly later than the requested
        /// time, then interpolates pitch, roll and heading (columns 1 to 3) between that row and
        /// the one before it. A time earlier than row 0 stops at row 1 and extrapolates. A time at
        /// or after the last row, or a matrix with fewer than two rows, throws
        /// IndexOutOfRangeException.
        /// </summary>
        private PitchRollHeadingObs GetPitchRollHeading( BaseTestData testData, InstrumentTime time )
        {
            bool bFound = false;
            double[,] ahrsData = testData.AHRS_Matrix;
            int row = 1;
            for (; row < ahrsData.GetLength(0); row++)
            {
                if( s2t( ahrsData[row, 0]) > time.Ticks )
                {
                    bFound = true;
                    break;
                }
            }
            if( !bFound) { throw new IndexOutOfRangeException(); }
            PitchRollHeadingObs prh = new PitchRollHeadingObs();
            prh.TimeStamp = time;
            prh.Pitch = Interpolate(row, time.Ticks, 1, ahrsData);
            prh.Roll = Interpolate(row, time.Ticks, 2, ahrsData);
            prh.Heading = Interpolate(row, time.Ticks, 3, ahrsData);
            return prh;
        }
        /// <summary>
        /// Linear interpolation of one column between rows k-1 and k. For example, times 10.0 s and
        /// 10.2 s with values 4 and 6, asked at 10.05 s, give alpha 0.25 and a result of 4.5. Alpha
        /// falls outside 0 to 1 when ticks lie outside the two rows.
        /// </summary>
        private double Interpolate( int k, long ticks, int index, double[,] data )
        {
            long leftTicks = s2t(data[k-1, 0]);
            long rightTicks = s2t(data[k, 0]);
            double left = data[k-1, index];
            double right = data[k, index];
            double alpha = (double)(ticks - leftTicks) / (double)(rightTicks - leftTicks);
            double result = left + (right - left) * alpha;
            return result;
        }
        /// <summary>
        /// Convert from seconds into ticks.
        /// </summary>
        /// <param name="dSeconds"></param>
        /// <returns></returns>
        public long s2t( double dSeconds )
        {
            // The cast truncates toward zero, so any fraction of a 100 ns tick is dropped; 1.5 s
            // gives 15000000 ticks.
            return (long)(10000000 * dSeconds);
        }
        /// <summary>
        /// Convert from ticks into seconds.
        /// </summary>
        /// <param name="dTicks"></param>
        /// <returns></returns>
        public double t2s(long dTicks)
        {
            // Dividing by a double keeps the sub-second part, so 15000000 ticks give 1.5 s.
            return dTicks / 10000000.0;
        }
    }
}
