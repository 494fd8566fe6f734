/*
 * Setup half of KalmanTest. A real ReferenceFrameManager over a mocked tracker and device
 * provider starts a new job (world, DP waypoint and ship) and a USBL transceiver is added to the
 * ship; devices the manager asks for are made by CreateDevice. The tracker's filter manager is a
 * mock that forwards frame additions to the Kalman filter under test and offers a least-squares
 * filter as the secondary filter new Kalman states are seeded from. The time converter puts the
 * observations' instrument time zero at the PC time of the setup. The collector receives the
 * ship's attitude and the position of every frame relative to the world frame.
 */
using System;
using System.Collections.Generic;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UID;
using Moq;

namespace KalmanTest
{
    public partial class KalmanTest
    {
        private void SetupMocksAndKalman2()
        {
            m_trackerMock.DefaultValue = DefaultValue.Mock;
            m_trackerMock.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            long pcTicksAtZero = PCInstrumentTime.Now.Ticks;
            m_timeConverterMock.Setup(c => c.ConvertToPCInstrumentTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime t) => new PCInstrumentTime(pcTicksAtZero + t.Ticks));
            m_deviceProviderMock = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            m_deviceProviderMock.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>())).Returns((Type t, string s, bool b) => CreateDevice(t, m_rfm));

            m_rfm = new ReferenceFrameManager(m_trackerMock.Object, new TimeProvider());
            m_rfm.DeviceProviderInterface = m_deviceProviderMock.Object;
            m_trackerMock.Setup(t => t.ReferenceFrameManagerInterface).Returns(m_rfm);

            LeastSquares secondary = new LeastSquares(m_trackerMock.Object, false, m_timeProviderMock.Object);
            Mock<IFilterManager> filterManagerMock = new Mock<IFilterManager> { DefaultValue = DefaultValue.Mock };
            filterManagerMock.Setup(f => f.SecondaryFilterInterface).Returns(secondary);
            filterManagerMock.Setup(f => f.ReferenceFrameAddedEventHandler(It.IsAny<object>(), It.IsAny<IList<EventArgs>>()))
                .Callback<object, IList<EventArgs>>(FilterBaseReferenceFrameAddedEventHandler);
            m_trackerMock.Setup(t => t.FilterManagerInterface).Returns(filterManagerMock.Object);

            m_kalman = new Kalman(m_trackerMock.Object, true, m_timeProviderMock.Object);
            m_kalman.ReferenceFrameManagerInterface = m_rfm;

            m_rfm.New();
            m_shipUID = (ShipReferenceFrameUID)m_rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            m_usblUID = m_rfm.Create(m_shipUID, typeof(TransceiverDeviceUID)) as TransceiverDeviceUID;

            m_kalman.SubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChangedDelegate, 0, m_shipUID, null, false, true, "KalmanTest attitude");
            m_kalman.SubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChangedDelegate, 0, null, WorldReferenceFrameUID.WorldUID, false, false, "KalmanTest positions");
        }
    }
}
