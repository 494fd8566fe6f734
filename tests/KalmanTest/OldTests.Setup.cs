/*
 * Setup half of OldTests. A real ReferenceFrameManager over the mocked tracker starts a new job
 * and the ship gets a USBL transceiver and a heading device, plus a GPS when the config asks;
 * reference beacons put an array with a beacon group at (10000, 20000, -1064) under the world and
 * a tracked beacon in it, calibrated when the beacons are fixed. Devices are mocks that report the
 * observation type of their kind. The Kalman filter under test takes the least-squares filter
 * offered by the mocked filter manager as its secondary, and the collector receives the ship's
 * attitude and then its position relative to the world frame.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.Tracking;
using Ixmebex.UID;
using Moq;

namespace KalmanTest
{
    public partial class OldTests
    {
        private ReferenceFrameManager m_rfm;
        private Mock<IDeviceProvider> m_deviceProviderMock;

        private void SetupMocksAndKalman(KalmanTestConfig config)
        {
            m_trackerMock.DefaultValue = DefaultValue.Mock;
            m_trackerMock.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            long pcTicksAtZero = PCInstrumentTime.Now.Ticks;
            m_timeConverterMock.Setup(c => c.ConvertToPCInstrumentTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime t) => new PCInstrumentTime(pcTicksAtZero + t.Ticks));
            m_deviceProviderMock = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            m_deviceProviderMock.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>())).Returns((Type t, string s, bool b) => CreateDevice(t));

            m_rfm = new ReferenceFrameManager(m_trackerMock.Object, new TimeProvider());
            m_rfm.DeviceProviderInterface = m_deviceProviderMock.Object;
            m_trackerMock.Setup(t => t.ReferenceFrameManagerInterface).Returns(m_rfm);
            Mock<IFilterManager> filterManagerMock = new Mock<IFilterManager> { DefaultValue = DefaultValue.Mock };
            filterManagerMock.Setup(f => f.SecondaryFilterInterface).Returns(new LeastSquares(m_trackerMock.Object, false, m_timeProviderMock.Object));
            m_trackerMock.Setup(t => t.FilterManagerInterface).Returns(filterManagerMock.Object);

            m_rfm.New();
            m_shipUID = (ShipReferenceFrameUID)m_rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            m_usblUID = (TransceiverDeviceUID)m_rfm.Create(m_shipUID, typeof(TransceiverDeviceUID));
            m_headingUID = (HeadingDeviceUID)m_rfm.Create(m_shipUID, typeof(HeadingDeviceUID));
            if (config.GPS)
            {
                m_gpsUID = (PositionDeviceUID)m_rfm.Create(m_shipUID, typeof(PositionDeviceUID));
            }
            if (config.ReferenceBeacons)
            {
                m_arrayUID = (ArrayReferenceFrameUID)m_rfm.Create(WorldReferenceFrameUID.WorldUID, typeof(ArrayReferenceFrameUID));
                m_groupUID = (BeaconGroupReferenceFrameUID)m_rfm.Create(m_arrayUID, typeof(BeaconGroupReferenceFrameUID));
                m_rfm.GetReferenceFrame(m_groupUID).SetDistanceFromParent(10000, 20000, -1064);
                m_beacon1UID = (BeaconDeviceUID)m_rfm.Create(m_groupUID, typeof(BeaconDeviceUID));
                IReferenceFrame beacon = m_rfm.GetReferenceFrame(m_beacon1UID);
                beacon.StartTracking(true);
                if (config.BeaconsFixed)
                {
                    beacon.SetBeaconCalibrationState(BeaconCalibrationState.Calibrated);
                }
            }

            m_kalman = new Kalman(m_trackerMock.Object, true, m_timeProviderMock.Object);
            m_kalman.ReferenceFrameManagerInterface = m_rfm;
            m_kalman.SubscribeTo_ReferenceFramePositionChanged(Collect, 0, m_shipUID, null, false, true, "OldTests attitude");
            m_kalman.SubscribeTo_ReferenceFramePositionChanged(Collect, 0, m_shipUID, WorldReferenceFrameUID.WorldUID, false, false, "OldTests position");
        }

        private DeviceUID CreateDevice(Type t)
        {
            DeviceUID uid = (DeviceUID)BaseUID.GenerateReferenceFrameUID(t);
            DeviceProperties properties = new DeviceProperties();
            HashSet<Type> observables = new HashSet<Type>();
            Mock<IDevice> device = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
            if (uid is BeaconDeviceUID)
            {
                device.As<IBeacon>().Setup(b => b.GetCurrentSettings()).Returns(new BeaconProperties());
                observables.Add(typeof(ILBLRangeObs));
            }
            else if (uid is PositionDeviceUID)
            {
                observables.Add(typeof(ILatLongObs));
            }
            else if (uid is HeadingDeviceUID)
            {
                observables.Add(typeof(IHeadingObs));
            }
            else if (uid is TransceiverDeviceUID)
            {
                observables.Add(typeof(IUSBLRangeObs));
            }
            device.Setup(d => d.GetPropertiesCopy()).Returns(properties);
            device.Setup(d => d.GetComputedDeviceDisplayName()).Returns(t.Name);
            device.SetupGet(d => d.Name).Returns(t.Name);
            device.Setup(d => d.GetDeviceObservables()).Returns(observables);
            m_deviceProviderMock.Setup(p => p.GetDevice(uid)).Returns(device.Object);
            m_rfm.DeviceInstanceReadyHandler(null, new List<EventArgs> { new DeviceInstanceReadyEventArgs(uid, properties, observables) });
            return uid;
        }

        private void Collect(object sender, IList<EventArgs> eaList)
        {
            m_results.AddRange(eaList);
        }
    }
}
