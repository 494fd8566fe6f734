/*
 * Device manager as the system manager builds it: a GPS created with a UDP port on the
 * loopback is found through the device provider, saved to job XML and loaded back, port and all,
 * by a second manager. With no security key the beacon limit is already reached, no beacon model
 * is offered and the attitude choice is the one built-in sensor. Hubs answering at one address raise
 * the ambiguous-network alarm and clear it when apart. The acoustic engine counts a quick-set
 * channel's generic wideband signal as a common interrogate and gives a directional transducer
 * the directional depth offset, and its beacon configuration turns down an address that is not a
 * number.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.Communication;
using Ixmebex.DeviceManager;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.GPSInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

namespace Tests
{
    [TestClass]
    public class DeviceManagerTests
    {
        private const string Port = "UDP Tx Unicast 127.0.0.1:45001 Rx Unicast 127.0.0.1:45002";

        [TestMethod]
        public void DeviceManagerCore_CreateFindSaveLoad_GpsComesBackWithItsPort()
        {
            DeviceManagerCore manager = new DeviceManagerCore(null, null);
            IDeviceProvider provider = manager;
            string sJob;
            DeviceUID uid;
            try
            {
                uid = provider.CreateDevice(typeof(PositionDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), Port, "", false), "GPS 1");

                IGPS gps = provider.GetDeviceListByType<IGPS>().Single();
                Assert.AreSame((object)provider.GetDevice(uid), gps);
                Assert.AreEqual(typeof(Ixmebex.Devices.GPGGA), provider.GetDevice(uid).DeviceType);
                Assert.IsInstanceOfType(provider.GetDataPortSettings(uid, PortAllocation.Primary), typeof(UDPPort));

                sJob = manager.GetArchive().SaveToXML();
            }
            finally
            {
                manager.GetArchive().Close();
                manager.Shutdown();
            }
            StringAssert.Contains(sJob, "Communication Port=\"" + Port + "\"");

            DeviceManagerCore loaded = new DeviceManagerCore(null, null);
            try
            {
                loaded.GetArchive().LoadFromXML(sJob);

                IDevice device = loaded.GetDevicesByType(typeof(PositionDeviceUID)).Single();
                Assert.AreEqual(uid, device.UID);
                Assert.AreEqual("GPS 1", device.GetComputedDeviceDisplayName());
                Assert.AreEqual(typeof(Ixmebex.Devices.GPGGA), device.DeviceType);
                Assert.AreEqual(Port, device.DataPort(PortAllocation.Primary));
                Assert.IsInstanceOfType(loaded.GetDataPortSettings(uid, PortAllocation.Primary), typeof(UDPPort));
            }
            finally
            {
                loaded.GetArchive().Close();
                loaded.Shutdown();
            }
        }

        [TestMethod]
        public void DeviceManagerCore_NoKey_BeaconLimitReachedAndOfferRestricted()
        {
            DeviceManagerCore manager = new DeviceManagerCore(null, null);
            try
            {
                Assert.IsTrue(manager.CheckMaxNbOfBeacons(false));
                Assert.IsFalse(manager.CheckMaxNbOfBeacons(true));

                Assert.AreEqual(0, manager.GetAvailableDeviceForType(typeof(BeaconDeviceUID)).Count);
                Assert.IsFalse(manager.IsBeaconSupported("Compatt 6"));
                CollectionAssert.Contains(manager.GetDeviceTypes(typeof(PositionDeviceUID)), typeof(Ixmebex.Devices.GPGGA));

                CollectionAssert.AreEqual(new[] { typeof(Ixmebex.SON2) }, manager.GetDeviceTypes(typeof(PitchRollDeviceUID)));
            }
            finally
            {
                manager.Shutdown();
            }
        }

        [TestMethod]
        public void CommunicationFactory_HubsOnOneAddress_AmbiguousAlarmRaisedThenCleared()
        {
            CommunicationFactory factory = new CommunicationFactory(new Ixmebex.Time.TimeProvider(), false);
            ConcurrentQueue<DeviceAlarmEventArgs> alarms = new ConcurrentQueue<DeviceAlarmEventArgs>();
            factory.SubscribeTo_DeviceAlarms(new BaseSuperDelegate((s, list) =>
            {
                foreach (DeviceAlarmEventArgs a in list.OfType<DeviceAlarmEventArgs>())
                {
                    alarms.Enqueue(a);
                }
            }), 0);

            INavigationController first = Hub(factory, "Hub A", IPAddress.Loopback);
            INavigationController second = Hub(factory, "Hub B", IPAddress.Loopback);

            factory.CheckForAmbiguousNetworkConfiguration();
            factory.CheckForAmbiguousNetworkConfiguration();
            List<DeviceAlarmEventArgs> raised = Wait(alarms, 2);
            Assert.IsTrue(raised.All(a => a.AlarmType == DeviceAlarms.AmbiguousNetworkConfiguration && a.AlarmState == DeviceAlarmState.RAISED));
            CollectionAssert.AreEquivalent(new[] { "Hub A", "Hub B" }, raised.Select(a => a.Params[0]).ToArray());

            second.Connect(IPAddress.Parse("127.0.0.2"), second.GetMgmtPort());
            factory.CheckForAmbiguousNetworkConfiguration();
            List<DeviceAlarmEventArgs> cleared = Wait(alarms, 2);
            Assert.IsTrue(cleared.All(a => a.AlarmState == DeviceAlarmState.CLEARED));
            CollectionAssert.AreEquivalent(new DeviceUID[] { first.UID, second.UID }, cleared.Select(a => a.UID).ToArray());

            Thread.Sleep(200);
            Assert.IsTrue(alarms.IsEmpty);
            factory.Close();
        }

        [TestMethod]
        public void AcousticConfigurationEngine_QuickSetAndTransducer_CommonInterrogateAndOffset()
        {
            AcousticConfigurationEngine engine = new AcousticConfigurationEngine(new Mock<IDeviceProvider>().Object);

            IChannel quickSet = new Type4QuickSet(101, default(ChannelEnumerate), 5, 17, 0, null);
            Assert.AreEqual(SignalType.GenericWideband, quickSet.SignalType);
            Assert.IsTrue(engine.IsCommonInterrogate(quickSet));
            Assert.IsFalse(engine.IsCommonInterrogate(new WidebandIndividualInterrogateChannel(default(ChannelEnumerate), 5, 17, Frequency_Band.MF)));

            DiscoveredBeacon beacon = new DiscoveredBeacon { BeaconType = "Compatt 6", TransducerType = TransducerType.Directional };
            Assert.AreEqual(BeaconDepthSensorOffsets.XPTStandardDirectionalDepthSensorOffset_METERS, engine.GetStandardSensorOffsetForDiscoveredBeacon(beacon));
            beacon.TransducerType = TransducerType.Omni;
            Assert.AreEqual(BeaconDepthSensorOffsets.XPTStandardOmniDepthSensorOffset_METERS, engine.GetStandardSensorOffsetForDiscoveredBeacon(beacon));
        }

        // The beacon configuration the engine gives for a Compatt 6 turns down an address that is
        // not a number, or is empty, with its error text, as it does a number outside the list.
        [TestMethod]
        public void AcousticConfigurationEngine_ValidBeaconConfiguration_NonNumericAddressIsInvalid()
        {
            DeviceManagerCore manager = new DeviceManagerCore(null, null);
            try
            {
                ValidBeaconConfiguration configuration = manager.GetAcousticConfigurationEngine().GetValidBeaconConfiguration(typeof(Compatt6), 101, "");
                string sError;
                Assert.IsFalse(configuration.IsAddressValid("1", "", out sError));
                StringAssert.Contains(sError, "Address 1 is in use or invalid");
                Assert.IsFalse(configuration.IsAddressValid("10A", "", out sError));
                StringAssert.Contains(sError, "Address 10A is in use or invalid");
                Assert.IsFalse(configuration.IsAddressValid("", "", out sError));
                StringAssert.Contains(sError, "is in use or invalid");
            }
            finally
            {
                manager.Shutdown();
            }
        }

        // The pinger tracker turns a transceiver's USBL vector into an elevation and offsets: a
        // vector of 0.3 and 0.4 has the same tilt as 0.5 along x, so 30 degrees either way and
        // 57.7 m off at the default 100 m depth.
        [TestMethod]
        public void PingerTracker_UsblVector_ElevationFromTheTiltWhateverTheBearing()
        {
            BaseSuperDelegate observations = null;
            Mock<IDevice> transceiver = new Mock<IDevice>();
            transceiver.Setup(d => d.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => observations = h).Returns(true);
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider>();
            DeviceUID uid = new TransceiverDeviceUID();
            devices.Setup(p => p.GetDevice(uid)).Returns(transceiver.Object);
            var tracker = new global::DeviceManager.Pinger_Tracking.PingerTracker(devices.Object);
            Assert.IsTrue(tracker.SetTransceiver(uid));
            BlockingCollection<PingerTracking.IPingerTrackerPositionObs> positions = new BlockingCollection<PingerTracking.IPingerTrackerPositionObs>();
            tracker.SubscribeTo_UsblVectorObservations(new BaseSuperDelegate((s, list) =>
            {
                foreach (PingerTracking.PingerTrackerPositionObsEventArgs e in list) e.PositionObservations.ForEach(positions.Add);
            }), 0);

            foreach (double[] j in new[] { new[] { 0.3, 0.4 }, new[] { 0.5, 0.0 } })
            {
                Ixmebex.Observations.USBLRangeObs obs = new Ixmebex.Observations.USBLRangeObs { Jx = j[0] / tracker.SoundSpeed, Jy = j[1] / tracker.SoundSpeed, JxJyValid = true, FrequencyHz = tracker.Frequency };
                observations(transceiver.Object, new List<EventArgs> { new DeviceObservationEventArgs(new List<Ixmebex.Observations.IDataItem> { obs }) });
                PingerTracking.IPingerTrackerPositionObs position;
                Assert.IsTrue(positions.TryTake(out position, 5000));
                Assert.AreEqual(30.0, position.Elevation, 1e-6);
                Assert.AreEqual(100.0 / Math.Sqrt(3.0), Math.Sqrt(position.L * position.L + position.M * position.M), 1e-6);
            }
        }

        /// <summary>
        /// A hub added as the device manager adds one, named and given an address as its property
        /// page does; nothing answers there, which the alarm does not need.
        /// </summary>
        private static INavigationController Hub(CommunicationFactory factory, string sName, IPAddress address)
        {
            NavControllerDeviceUID uid = new NavControllerDeviceUID();
            Assert.IsTrue(factory.AddController(ControllerType.NSH, uid));
            INavigationController hub = (INavigationController)factory.GetCommunicatonsController(uid);
            hub.SetName(sName);
            hub.Connect(address, hub.GetMgmtPort());
            return hub;
        }

        private static List<DeviceAlarmEventArgs> Wait(ConcurrentQueue<DeviceAlarmEventArgs> queue, int nCount)
        {
            List<DeviceAlarmEventArgs> items = new List<DeviceAlarmEventArgs>();
            DateTime end = DateTime.Now.AddSeconds(5);
            while (items.Count < nCount && DateTime.Now < end)
            {
                DeviceAlarmEventArgs item;
                if (queue.TryDequeue(out item))
                {
                    items.Add(item);
                }
                else
                {
                    Thread.Sleep(10);
                }
            }
            Assert.AreEqual(nCount, items.Count);
            return items;
        }
    }
}
