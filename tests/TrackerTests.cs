/*
 * The tracker with its observation manager, as the system manager builds it: one
 * Tracker over a shared NMath lock and a time provider builds the environmental, geodesy,
 * reference-frame, filter and observation managers and wires them to each other. A vessel with
 * a GPS receiver at its origin is made in the frame tree; once the job has loaded, a lat/long fix
 * handed to the observation manager as a device observation is projected to grid, goes to the
 * filter manager, and the vessel's filtered position comes out at the fix. Before the job has
 * loaded, the same fix is dropped. TrackerCore hands out the tracker and archives its managers as
 * one job element.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class TrackerTests
    {
        private readonly Mock<IDeviceProvider> m_devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
        private Tracker m_tracker;
        private ReferenceFrameUID m_ship;
        private PositionDeviceUID m_gps;

        [TestInitialize]
        public void Setup()
        {
            m_devices.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>())).Returns((Type t, string s, bool b) => CreateDevice(t));
            m_devices.Setup(p => p.GetObservation(It.IsAny<List<IDataItem>>(), It.IsAny<ITimeConverter>())).Returns(new List<IDataItem>());
            m_tracker = new Tracker(new LevelledReaderWriterLockSlim(1.0, "NMath"), new TimeProvider());
            m_tracker.DeviceProviderInterface = m_devices.Object;

            ReferenceFrameManager rfm = m_tracker.ReferenceFrameManager;
            rfm.New();
            m_ship = rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            m_gps = (PositionDeviceUID)rfm.Create(m_ship, typeof(PositionDeviceUID));
        }

        [TestMethod]
        public void TrackerBuildsAndWiresItsManagers()
        {
            Assert.IsNotNull(m_tracker.EnvironmentalManagerInterface);
            Assert.IsNotNull(m_tracker.GeodesyManagerInterface);
            Assert.AreSame(m_tracker.ReferenceFrameManager, m_tracker.ReferenceFrameManagerInterface);
            Assert.IsNotNull(m_tracker.FilterManagerInterface);
            Assert.IsNotNull(m_tracker.ObservationManagerInterface);
            ITracker contract = m_tracker;
            Assert.AreSame(m_devices.Object, contract.DeviceProviderInterface);
        }

        [TestMethod]
        public void GpsFixOnTheVesselGivesTheVesselPosition()
        {
            m_tracker.JobFinishLoading("TrackerTests");

            // On the equator at 3 deg E (the central meridian of UTM zone 31) the grid position is
            // easting 500000 m, northing 0 m.
            IGridPositionObs position = null;
            for (int i = 1; i <= 5 && !IsFixed(position); i++)
            {
                SendFix(i, 0.0, 3.0);
                position = WaitForPosition(2000);
            }
            Assert.IsTrue(IsFixed(position), "no vessel position");
            Assert.AreEqual(500000.0, position.X, 1.0);
            Assert.AreEqual(0.0, position.Y, 1.0);
            Assert.AreEqual("31N", m_tracker.GeodesyManagerInterface.CurrentUTMZone.Substring(0, 3));
        }

        [TestMethod]
        public void FixBeforeTheJobHasLoadedIsDropped()
        {
            SendFix(1, 0.0, 3.0);
            Assert.IsFalse(IsFixed(WaitForPosition(1000)));
        }

        [TestMethod]
        public void TrackerCoreArchivesItsManagersInOneElement()
        {
            TrackerCore core = new TrackerCore();
            core.SetInterfaces(m_devices.Object, null, null, null);
            Assert.IsNotNull(core.TrackerInterface.ReferenceFrameManagerInterface);
            core.New();
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(core.SaveToXML());
            Assert.AreEqual(ComponentNames.TrackerCoreName, doc.DocumentElement.Name);
            Assert.IsNotNull(doc.DocumentElement[ComponentNames.ReferenceFrameManagerName]);
            core.LoadFromXML(doc.OuterXml);
            Assert.AreEqual(core.TrackerInterface.ReferenceFrameManagerInterface.GetReferenceFramesByType(typeof(ShipReferenceFrameUID)).Count, 1);
        }

        private void SendFix(int second, double latitude, double longitude)
        {
            InstrumentTime time = new PCInstrumentTime(PCInstrumentTime.Now.Ticks + TimeSpan.FromSeconds(second).Ticks);
            LatLongObs fix = new LatLongObs(new LatLongObsUID(), m_gps, m_ship, new AssociationUID(), time, latitude, true, longitude, true, 0, true);
            fix.HorizontalPositionSD = 0.1;
            ObservationManager observations = (ObservationManager)m_tracker.ObservationManagerInterface;
            observations.DeviceObservationEventHandler(this, new List<EventArgs> { new DeviceObservationEventArgs(new List<IDataItem> { fix }) });
        }

        private IGridPositionObs WaitForPosition(int timeoutMs)
        {
            IGridPositionObs position = null;
            for (int waited = 0; waited < timeoutMs && !IsFixed(position); waited += 50)
            {
                Thread.Sleep(50);
                position = m_tracker.FilterManagerInterface.Predict(m_ship);
            }
            return position;
        }

        private static bool IsFixed(IGridPositionObs position)
        {
            return position != null && position.XValid && position.YValid;
        }

        private DeviceUID CreateDevice(Type t)
        {
            DeviceUID uid = (DeviceUID)BaseUID.GenerateReferenceFrameUID(t);
            DeviceProperties properties = new DeviceProperties();
            HashSet<Type> observables = new HashSet<Type> { typeof(ILatLongObs) };
            Mock<IDevice> device = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
            device.Setup(d => d.GetPropertiesCopy()).Returns(properties);
            device.Setup(d => d.GetDeviceObservables()).Returns(observables);
            device.Setup(d => d.GetComputedDeviceDisplayName()).Returns(t.Name);
            device.SetupGet(d => d.Name).Returns(t.Name);
            m_devices.Setup(p => p.GetDevice(uid)).Returns(device.Object);
            m_tracker.ReferenceFrameManager.DeviceInstanceReadyHandler(null, new List<EventArgs> { new DeviceInstanceReadyEventArgs(uid, properties, observables) });
            return uid;
        }
    }
}
