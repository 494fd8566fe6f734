/*
 * Setup half of FiltersTests. A real ReferenceFrameManager over the mocked tracker starts a new
 * job, a USBL transceiver is added to the ship, and a real FilterManager is given the frame
 * manager, the mocked device provider and the tracker; the tracker hands out that filter manager
 * and a mocked environment giving 1500 m/s. The collector receives the position of every frame
 * relative to the world frame from the filter of the given report source (Kalman, least
 * squares, INS pass-through or sprint), or from all of them for any other source.
 */
using System;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.Environmental;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.Time;
using Ixmebex.UID;
using Moq;

namespace KalmanTest
{
    public partial class FiltersTests
    {
        private void SetupMocksAndFilters(ReportSource source)
        {
            m_trackerMock.DefaultValue = DefaultValue.Mock;
            m_trackerMock.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            Mock<IEnvironmentalManager> environment = new Mock<IEnvironmentalManager>();
            environment.Setup(e => e.GetAverageSVForRange()).Returns(1500.0);
            m_trackerMock.Setup(t => t.EnvironmentalManagerInterface).Returns(environment.Object);
            long pcTicksAtZero = PCInstrumentTime.Now.Ticks;
            m_timeConverterMock.Setup(c => c.ConvertToPCInstrumentTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime t) => new PCInstrumentTime(pcTicksAtZero + t.Ticks));
            m_timeProviderMock.Setup(p => p.GetTimeConverterSnapshot()).Returns(m_timeConverterMock.Object);
            m_deviceProviderMock = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            m_deviceProviderMock.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>())).Returns((Type t, string s, bool b) => CreateDevice(t, m_rfm));

            m_rfm = new ReferenceFrameManager(m_trackerMock.Object, new TimeProvider());
            m_rfm.DeviceProviderInterface = m_deviceProviderMock.Object;
            m_trackerMock.Setup(t => t.ReferenceFrameManagerInterface).Returns(m_rfm);
            m_fm = new FilterManager(m_trackerMock.Object, m_timeProviderMock.Object);
            m_trackerMock.Setup(t => t.FilterManagerInterface).Returns(m_fm);
            m_fm.ReferenceFrameManagerInterface = m_rfm;
            m_fm.DeviceProviderInterface = m_deviceProviderMock.Object;

            m_rfm.New();
            m_shipUID = (ShipReferenceFrameUID)m_rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            m_usblUID = (TransceiverDeviceUID)m_rfm.Create(m_shipUID, typeof(TransceiverDeviceUID));

            if (source == ReportSource.Kalman || source == ReportSource.LeastSquares || source == ReportSource.INS || source == ReportSource.SprintFilter)
            {
                m_fm.SubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChangedDelegate, 0, null, WorldReferenceFrameUID.WorldUID, source, false, false, "FiltersTests position");
            }
            else
            {
                m_fm.SubscribeTo_ReferenceFramePositionChanged(ReferenceFramePositionChangedDelegate, 0, null, WorldReferenceFrameUID.WorldUID, true, false, false, "FiltersTests position");
            }
        }

        private void ReferenceFramePositionChangedDelegate(object sender, System.Collections.Generic.IList<EventArgs> eaList)
        {
            m_results.AddRange(eaList);
        }
    }
}
