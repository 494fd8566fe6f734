/*
 * Runs one test case through a SprintFilter whose tracker, frame manager, observation manager and
 * environment are mocks. In surface mode the GPS and the transceiver sit on the vessel and the
 * beacon is a frame of its own; in subsea mode the GPS and the beacon sit on the vessel and the
 * transceiver on a vehicle. Frame offsets are the test's MakeT_ transforms, made afresh for each
 * request as the frame manager does (the filter clears the offset of one it is given);
 * attitudes come from GetPRH, the sound velocity is the case's everywhere, and the filter keeps
 * or drops the GNSS height as the case asks (the setting is put back afterwards). The GPS rows
 * and the round trip are fed in, and the fixes delivered to a subscriber for positions relative
 * to the world frame are returned once the first has arrived (delivery runs on a pool thread).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Ixmebex;
using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Moq;

namespace SprintFilterTest
{
    public partial class SprintFilterTests
    {
        private delegate bool TransformationLookup(ReferenceFrameUID from, ReferenceFrameUID to, out TransformationHomogeneous transformation);

        private const string SettingsSection = "[USBR PS] Filter Settings";
        private const string ReportSurfaceVesselSetting = "[USBR PS] Filter Setting - Report Surface Vessel to Provide Velocity Compensation";

        private List<EventArgs> DoSprintTest(BaseTestData testData, SurfaceSubsea mode)
        {
            PositionDeviceUID gps = new PositionDeviceUID();
            TransceiverDeviceUID tcvr = new TransceiverDeviceUID();
            BeaconDeviceUID bcn = new BeaconDeviceUID();
            ShipReferenceFrameUID ship = new ShipReferenceFrameUID();
            ROVReferenceFrameUID rov = new ROVReferenceFrameUID();

            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager> { DefaultValue = DefaultValue.Mock };
            rfm.Setup(r => r.GetTopLevelParent(gps)).Returns(ship);
            rfm.Setup(r => r.GetTopLevelParent(ship)).Returns(ship);
            rfm.Setup(r => r.GetTopLevelParent(rov)).Returns(rov);
            rfm.Setup(r => r.GetTopLevelParent(tcvr)).Returns(mode == SurfaceSubsea.Surface ? (ReferenceFrameUID)ship : rov);
            rfm.Setup(r => r.GetTopLevelParent(bcn)).Returns(mode == SurfaceSubsea.Surface ? (ReferenceFrameUID)bcn : ship);
            rfm.Setup(r => r.GetReferenceFramesByType(typeof(SurfaceVesselReferenceFrameUID))).Returns(new List<ReferenceFrameUID> { ship });
            rfm.Setup(r => r.GetWorkingAndUncloakedDeviceUIDs(ship, typeof(ILatLongObs))).Returns(new List<DeviceUID> { gps });
            Mock<IDevice> gpsDevice = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
            gpsDevice.SetupGet(d => d.Name).Returns("GPS");
            gpsDevice.SetupGet(d => d.UID).Returns(gps);
            rfm.Setup(r => r.GetDevice(gps)).Returns(gpsDevice.Object);

            rfm.Setup(r => r.GetTransformation(It.IsAny<ReferenceFrameUID>(), It.IsAny<ReferenceFrameUID>(), out It.Ref<TransformationHomogeneous>.IsAny))
                .Returns(new TransformationLookup((ReferenceFrameUID from, ReferenceFrameUID to, out TransformationHomogeneous transformation) =>
                {
                    transformation = null;
                    if (from == ship && to == gps)
                        MakeT_ShipGPS(testData, out transformation);
                    else if (mode == SurfaceSubsea.Surface && from == tcvr && to == ship)
                        MakeT_TcvrShip(testData, out transformation);
                    else if (mode == SurfaceSubsea.Surface && from == bcn && to == bcn)
                        MakeT_BcnBcn(testData, out transformation);
                    else if (mode == SurfaceSubsea.Subsea && from == tcvr && to == rov)
                        MakeT_TcvrRov(testData, out transformation);
                    else if (mode == SurfaceSubsea.Subsea && from == bcn && to == ship)
                        MakeT_BcnShip(testData, out transformation);
                    return transformation != null;
                }));

            Mock<IObservationManager> observations = new Mock<IObservationManager> { DefaultValue = DefaultValue.Mock };
            observations.Setup(o => o.ConvertHeading(It.IsAny<IHeadingObs>(), It.IsAny<HeadingType>())).Returns((IHeadingObs h, HeadingType t) => h);
            observations.Setup(o => o.CollectPitchRollHeading(It.IsAny<DeviceUID>(), It.IsAny<AssociationUID>(), It.IsAny<InstrumentTime>(), It.IsAny<List<IDataItem>>(),
                    It.IsAny<PitchRollAndHeading>(), It.IsAny<IUSBLRangeObs>(), It.IsAny<IPitchRollHeadingObs>(), It.IsAny<ITimeConverter>()))
                .Callback((DeviceUID device, AssociationUID assoc, InstrumentTime time, List<IDataItem> log, PitchRollAndHeading attitude, IUSBLRangeObs usbl, IPitchRollHeadingObs prh, ITimeConverter converter) =>
                    GetPRH(testData, attitude, time, device, tcvr));

            Mock<IEnvironmentalManager> environment = new Mock<IEnvironmentalManager>();
            environment.Setup(e => e.GetTransceiverSV(It.IsAny<double>())).Returns(testData.SoundVelocity);
            environment.Setup(e => e.GetAverageSVForDirection(It.IsAny<double>())).Returns(testData.SoundVelocity);
            environment.Setup(e => e.GetAverageSVForDirection(It.IsAny<double>(), It.IsAny<double>(), It.IsAny<double>())).Returns(testData.SoundVelocity);
            environment.Setup(e => e.GetAverageSVForRange()).Returns(testData.SoundVelocity);
            environment.Setup(e => e.GetAverageSVForRange(It.IsAny<double>(), It.IsAny<double>())).Returns(testData.SoundVelocity);

            Mock<ITracker> tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.ReferenceFrameManagerInterface).Returns(rfm.Object);
            tracker.Setup(t => t.ObservationManagerInterface).Returns(observations.Object);
            tracker.Setup(t => t.EnvironmentalManagerInterface).Returns(environment.Object);

            Mock<ITimeConverter> timeConverter = new Mock<ITimeConverter>();
            timeConverter.Setup(c => c.ConvertToInstrumentTime(It.IsAny<InstrumentTime>(), It.IsAny<long>())).Returns((InstrumentTime t, long originator) => t);
            timeConverter.Setup(c => c.ConvertToPCInstrumentTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime t) => new PCInstrumentTime(t.Ticks));

            SprintFilter sprintFilter;
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            settings.SetSettingsData(SettingsSection, ReportSurfaceVesselSetting, testData.discardGnssHeight ? "true" : "false");
            try
            {
                sprintFilter = new SprintFilter(tracker.Object);
            }
            finally
            {
                settings.SetSettingsData(SettingsSection, ReportSurfaceVesselSetting, "true");
            }
            sprintFilter.ReferenceFrameManagerInterface = rfm.Object;

            List<EventArgs> received = new List<EventArgs>();
            Mock<IDelegateReceivedTest> receiver = new Mock<IDelegateReceivedTest>();
            receiver.Setup(r => r.TestDelegate(It.IsAny<object>(), It.IsAny<IList<EventArgs>>()))
                .Callback((object sender, IList<EventArgs> eventArgs) => { lock (received) { received.AddRange(eventArgs); } });
            sprintFilter.SubscribeTo_ReferenceFramePositionChanged(receiver.Object.TestDelegate, 0, null, WorldReferenceFrameUID.WorldUID, false, false, "SprintFilterTests");

            AddGPSObs(testData, sprintFilter, timeConverter.Object, gps, mode);
            AddUBSLObs(testData, sprintFilter, timeConverter.Object, tcvr, bcn);

            Stopwatch waited = Stopwatch.StartNew();
            while (waited.ElapsedMilliseconds < 5000)
            {
                lock (received)
                {
                    if (received.Count > 0)
                    {
                        break;
                    }
                }
                System.Threading.Thread.Sleep(20);
            }
            lock (received)
            {
                return new List<EventArgs>(received);
            }
        }
    }
}
