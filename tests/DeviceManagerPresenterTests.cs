/*
 * The device presenters as the beacon screens drive them. The discovery presenter runs a
 * discovery on the chosen transceiver of a mocked device provider and shows the beacons heard in
 * a mocked view, refuses when no initialised transceiver is there, and refuses an import beyond
 * the beacon limit (with no security key the limit is that of an unlicensed product). The iWAND
 * presenter creates a real iWAND driver and reads an iWAND XML export through it, in the format
 * the driver's file reader parses, into the rows of a mocked view, and refuses to import beyond
 * the same limit.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using DeviceInterfaces.Discovery;
    using DeviceManager.Discovery;
    using DeviceManager.Interface;
    using Ixmebex;
    using Ixmebex.Acoustics.Interfaces;
    using Ixmebex.DeviceInterfaces.IWand;
    using Ixmebex.DeviceInterfaces.IWand.Enumerates;
    using Ixmebex.DeviceInterfaces.IWand.Presenter;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.Time;
    using Ixmebex.UID;
    using IWandControls;
    using Jalderen.DeviceInterfaces.IWand.Data;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Moq;

    [TestClass]
    public class DeviceManagerPresenterTests
    {
        private const string NotInitialisedMessage = "This feature can not be used unless a 6G Transceiver is present and initialised";

        /// <summary>The beacon types a device provider offers: two 6G types.</summary>
        private static List<DeviceTypeInformation> BeaconTypes()
        {
            return new List<DeviceTypeInformation>
            {
                new DeviceTypeInformation(typeof(Compatt6), "Compatt 6", null, null, false, true),
                new DeviceTypeInformation(typeof(AvTrak6), "AvTrak 6", null, null, false, true),
            };
        }

        private static Mock<IDeviceProvider> Provider(params ITransceiver[] transceivers)
        {
            Mock<IDeviceProvider> provider = new Mock<IDeviceProvider>();
            provider.Setup(p => p.GetDeviceListByType<ITransceiver>()).Returns(() => transceivers.ToList());
            provider.Setup(p => p.GetDeviceListByType<IBeacon>()).Returns(() => new List<IBeacon>());
            provider.Setup(p => p.GetAvailableDeviceForType(typeof(BeaconDeviceUID))).Returns(() => BeaconTypes());
            provider.Setup(p => p.GetDevicesByType(typeof(BeaconDeviceUID))).Returns(() => new List<IDevice>());
            return provider;
        }

        private static Mock<ITransceiver> Transceiver(bool bInitialised, int nAddress, out Mock<IType4Device> type4)
        {
            Mock<IType4Device> t4 = new Mock<IType4Device>();
            Mock<ITransceiver> transceiver = new Mock<ITransceiver>();
            transceiver.Setup(t => t.GetType4DeviceInterface()).Returns(t4.Object);
            transceiver.Setup(t => t.IsInitialised).Returns(bInitialised);
            transceiver.Setup(t => t.TransceiverBand).Returns(Frequency_Band.LMF);
            transceiver.Setup(t => t.Address).Returns(nAddress);
            type4 = t4;
            return transceiver;
        }

        [TestMethod]
        public void DiscoveryRunsOnTheTransceiverAndShowsTheBeaconsHeard()
        {
            Mock<IType4Device> type4;
            Mock<ITransceiver> transceiver = Transceiver(true, 1, out type4);
            BaseSuperDelegate discoveryHandler = null;
            type4.Setup(t => t.SubscribeTo_Discovery(It.IsAny<BaseSuperDelegate>())).Callback<BaseSuperDelegate>(h => discoveryHandler = h);
            List<SignalType> requested = null;
            Frequency_Band requestedBand = Frequency_Band.Unknown;
            type4.Setup(t => t.DiscoveryMode(It.IsAny<double>(), It.IsAny<List<SignalType>>(), It.IsAny<Frequency_Band>()))
                 .Callback<double, List<SignalType>, Frequency_Band>((timeout, types, band) => { requested = types; requestedBand = band; });
            Mock<IDeviceProvider> provider = Provider(transceiver.Object);

            Mock<IDiscoveryView> view = new Mock<IDiscoveryView>();
            List<DiscoveredBeacon> shown = null;
            ManualResetEvent updated = new ManualResetEvent(false);
            view.Setup(v => v.UpdateBeacons(It.IsAny<List<DiscoveredBeacon>>())).Callback<List<DiscoveredBeacon>>(l => { shown = l; updated.Set(); });

            DiscoveryPresenter presenter = new DiscoveryPresenter(provider.Object, new Mock<IReferenceFrameManager>().Object);
            presenter.ConnectView(view.Object, true);
            view.Verify(v => v.AttachToPresenter(presenter, true));

            // The screen fills its combos: the constructor took the transceiver offered, and the
            // first offered signal type replaces None. Selecting the transceiver subscribes.
            CollectionAssert.AreEqual(new object[] { transceiver.Object }, presenter.TransceiverComboBox_ContentEnumerator(null));
            List<object> signalTypes = presenter.FrequencyBandComboBox_ContentEnumerator(null);
            Assert.IsFalse(signalTypes.Contains("None"));
            Assert.AreNotEqual(SignalType.None, presenter.CurrentSignalType);
            Assert.AreEqual("Compatt 6", presenter.CurrentBeaconType.Name);
            presenter.CurrentTransceiver = transceiver.Object;
            Assert.IsNotNull(discoveryHandler);

            Assert.IsTrue(presenter.DiscoverBeacons());
            CollectionAssert.AreEqual(new[] { presenter.CurrentSignalType }, requested);
            Assert.AreEqual(Frequency_Band.LMF, requestedBand);

            // The transceiver reports two replies: one from a beacon, one on its own address.
            DiscoveredBeaconsEventArgs heard = new DiscoveredBeaconsEventArgs();
            heard.AddBeacon(new DiscoveredBeacon { Address = 1301, FrequencyBand = Frequency_Band.LMF });
            heard.AddBeacon(new DiscoveredBeacon { Address = 1, FrequencyBand = Frequency_Band.LMF });
            discoveryHandler(transceiver.Object, new List<EventArgs> { heard });

            Assert.IsTrue(updated.WaitOne(5000));
            DiscoveredBeacon beacon = shown.Single();
            Assert.AreEqual(1301, beacon.Address);
            Assert.AreEqual(0L, beacon.Handle);
            Assert.AreEqual(ReferenceFrameData.UICategoryDiscovered, beacon.UICategory);
            Assert.AreEqual(DiscoveredBeaconState.None, beacon.State);
            Assert.IsTrue(beacon.ImportAsDefaultBeacon, "an unidentified beacon is imported as the default type");

            presenter.DisconnectView(view.Object);
            type4.Verify(t => t.UnSubscribeTo_Discovery(discoveryHandler));
        }

        [TestMethod]
        public void DiscoveryWithoutAnInitialisedTransceiverIsRefused()
        {
            // A transceiver that is not initialised: the view is told, nothing is started.
            Mock<IType4Device> type4;
            Mock<ITransceiver> transceiver = Transceiver(false, 1, out type4);
            Mock<IDiscoveryView> view = new Mock<IDiscoveryView>();
            DiscoveryPresenter presenter = new DiscoveryPresenter(Provider(transceiver.Object).Object, new Mock<IReferenceFrameManager>().Object);
            presenter.ConnectView(view.Object, false);
            Assert.AreSame(transceiver.Object, presenter.CurrentTransceiver);
            Assert.IsFalse(presenter.DiscoverBeacons());
            view.Verify(v => v.ShowMessageSync(NotInitialisedMessage, false), Times.Once());
            type4.Verify(t => t.DiscoveryMode(It.IsAny<double>(), It.IsAny<List<SignalType>>(), It.IsAny<Frequency_Band>()), Times.Never());

            // No transceiver at all: none is offered or selected, and no discovery can start.
            Mock<IDiscoveryView> emptyView = new Mock<IDiscoveryView>();
            DiscoveryPresenter empty = new DiscoveryPresenter(Provider().Object, new Mock<IReferenceFrameManager>().Object);
            empty.ConnectView(emptyView.Object, false);
            Assert.IsNull(empty.CurrentTransceiver);
            Assert.AreEqual(0, empty.TransceiverComboBox_ContentEnumerator(null).Count);
            Assert.IsTrue(empty.DiscoverBeacons());
            Assert.IsFalse(empty.CanProvideBeaconPositionInformation);
            emptyView.Verify(v => v.UpdateBeacons(It.IsAny<List<DiscoveredBeacon>>()), Times.Never());
        }

        [TestMethod]
        public void ImportBeyondTheUnlicensedBeaconLimitIsRefused()
        {
            Assert.IsFalse(ProductSettings.IsDongleValid);
            Mock<IReferenceFrameManager> frames = new Mock<IReferenceFrameManager>();
            Mock<IDiscoveryView> view = new Mock<IDiscoveryView>();
            DiscoveryPresenter presenter = new DiscoveryPresenter(Provider().Object, frames.Object);
            presenter.ConnectView(view.Object, false);

            Assert.IsFalse(presenter.ImportBeacons(new List<long> { 0 }));
            view.Verify(v => v.ShowMessageSync(string.Format("Beacon could not be added. The application is limited to {0} beacons.\r\n\r\n(The application contains already 0 beacons and you are requesting 1 more)",
                                                             ProductSettings.MaximumNumberOfBeaconsSupported()), false), Times.Once());
            frames.Verify(f => f.CreateDiscoveredBeacons(It.IsAny<List<DiscoveredBeacon>>(), It.IsAny<string>()), Times.Never());
        }

        /// <summary>
        /// One beacon record of an iWAND export: the secure-config, fixed-status, status, config
        /// and wand-time replies of the beacon, as the wand stored them.
        /// </summary>
        private static string Node(string sUid, int nAddress, int nTat, string sProduct, string sTime)
        {
            return "  <Node>\r\n    <Response>\r\n" +
                   "      <Value Text=\"SC:" + nAddress + ",U" + sUid + ",LKD0,OV0\" />\r\n" +
                   "      <Value Text=\"FS:FL005E;TDR;LMF;OMNI;180;187;190;FV1.2.3;PV1.00;US:TYPE" + sProduct + ",U" + sUid + "\" />\r\n" +
                   "      <Value Text=\"VS:BAT13.2\" />\r\n" +
                   "      <Value Text=\"CS:TAT" + nTat + ",BLK500\" />\r\n" +
                   "    </Response>\r\n    <Current>\r\n" +
                   "      <Value Text=\"GWT:TD" + sTime + "\" />\r\n" +
                   "    </Current>\r\n  </Node>\r\n";
        }

        [TestMethod]
        public void IWandRetrieveFromFileShowsTheBeaconsOfTheFile()
        {
            // The iWAND driver as the device manager creates it: through the transceiver plug-in.
            _Transceiver transceivers = new _Transceiver();
            DeviceUID wandUid = transceivers.CreateInstance();
            Device wand = (Device)transceivers.GetInterface(wandUid);
            wand.TimeProvider = new TimeProvider();
            Assert.IsTrue(wand.SetDeviceType(typeof(iWAND)));

            Mock<IDeviceProvider> provider = Provider();
            provider.Setup(p => p.GetAvailableDeviceForType(typeof(TransceiverDeviceUID)))
                    .Returns(() => new List<DeviceTypeInformation> { new DeviceTypeInformation(typeof(iWAND), "iWAND", null, null, false, true) });
            provider.Setup(p => p.CreateDevice(typeof(TransceiverDeviceUID), It.IsAny<CreateNewDeviceInformation>(), "iWAND")).Returns(wandUid);
            provider.Setup(p => p.GetDevice(wandUid)).Returns(wand);
            provider.Setup(p => p.GetAvailableSerialPorts()).Returns(new[] { "COM1" });
            provider.Setup(p => p.GetAvailableSerialPorts(true)).Returns(new[] { "COM1" });
            Mock<IDevicePropertyController> properties = new Mock<IDevicePropertyController>();
            provider.Setup(p => p.GetPropertyController()).Returns(properties.Object);
            Mock<IReferenceFrameManager> frames = new Mock<IReferenceFrameManager>();

            Mock<IiWandView> view = new Mock<IiWandView>();
            List<iWandBeaconPropertyContainer> rows = null;
            AutoResetEvent populated = new AutoResetEvent(false);
            view.Setup(v => v.PopulateImportedBeacons(It.IsAny<IEnumerable<iWandBeaconPropertyContainer>>()))
                .Callback<IEnumerable<iWandBeaconPropertyContainer>>(r => { rows = r.ToList(); populated.Set(); });
            string warning = null;
            AutoResetEvent warned = new AutoResetEvent(false);
            view.Setup(v => v.DisplayConfigurationWarnings(It.IsAny<string>(), false)).Callback<string, bool>((s, b) => { warning = s; warned.Set(); });

            string sFile = Path.Combine(Path.GetTempPath(), "iWandExport" + Guid.NewGuid().ToString("N") + ".xml");
            string sBadFile = sFile + ".bad.xml";
            IWandPresenter presenter = new IWandPresenter(provider.Object, frames.Object);
            try
            {
                presenter.ConnectView(view.Object, true);
                view.Verify(v => v.AttachToPresenter(presenter, true));
                view.Verify(v => v.PopulateAvailableSerialPorts(new object[] { "COM1" }));
                // No offered port names an iWAND, so none is picked for the user.
                Assert.AreEqual(string.Empty, presenter.CommunicationsPort);

                File.WriteAllText(sFile, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<iWAND>\r\n" +
                                         Node("00A1B2C3", 1301, 50, "8300", "10.20.30;17/12/26") +
                                         Node("00D4E5F6", 1302, 60, "8220", "11.00.00;17/12/26") +
                                         "</iWAND>\r\n");
                presenter.RetrieveFromFile(sFile);
                Assert.IsTrue(populated.WaitOne(10000), "the file's beacons reach the view");

                // Newest first. A 6G beacon on its individual interrogate channel turns round in a
                // fixed 320 ms whatever the file holds, so the second shares the first one's time.
                Assert.AreEqual(2, rows.Count);
                iWandBeaconPropertyContainer avtrak = rows[0];
                iWandBeaconPropertyContainer compatt = rows[1];
                Assert.AreEqual("00D4E5F6", avtrak.UniqueID);
                Assert.AreEqual("AvTrak 6", avtrak.Type);
                Assert.AreEqual("00A1B2C3", compatt.UniqueID);
                Assert.AreEqual("Compatt 6", compatt.Type);
                Assert.AreEqual("320.0", compatt.TurnAroundTime);
                Assert.AreEqual(Frequency_Band.LMF, compatt.FrequencyBand);
                Assert.AreEqual(new CommonTime(2026, 12, 17, 10, 20, 30), compatt.LastUpdateTime);
                Assert.AreEqual(iWandImportMode.New, compatt.ImportType);
                Assert.AreEqual(Supported.Yes, compatt.IsSupported);
                Assert.AreEqual(0, compatt.ErrorStates.Count, string.Join(",", compatt.ErrorStates));
                CollectionAssert.AreEqual(new[] { ErrorStates.Duplication_TurnaroundTime }, avtrak.ErrorStates);
                Assert.AreNotEqual(compatt.Handle, avtrak.Handle);

                // Importing a new beacon: with no security key the beacon limit is that of an
                // unlicensed product, so the beacon is refused and none is created.
                presenter.Import(new List<long> { compatt.Handle });
                view.Verify(v => v.DisplayConfigurationWarnings(string.Format("Beacon could not be added. The application is limited to {0} beacons.\r\n\r\n(The application contains already 0 beacons and you are requesting 1 more)",
                                                                              ProductSettings.MaximumNumberOfBeaconsSupported()), false), Times.Once());
                frames.Verify(f => f.CreateDiscoveredBeacons(It.IsAny<List<DiscoveredBeacon>>(), It.IsAny<string>()), Times.Never());
                properties.Verify(c => c.UpdateDeviceProperties(It.Is<List<LPTBeaconProperties>>(l => l.Count == 0)), Times.Once());
                view.Verify(v => v.DetachFromPresenter(), Times.Once());

                // A file that is not an iWAND export is reported as such.
                File.WriteAllText(sBadFile, "not an iWAND file");
                warned.Reset();
                presenter.RetrieveFromFile(sBadFile);
                Assert.IsTrue(warned.WaitOne(10000));
                Assert.AreEqual("Import from file failed.\r\n\r\nCheck that the XML file is a valid iWAND file", warning);
            }
            finally
            {
                wand.ShutDown();
                File.Delete(sFile);
                File.Delete(sBadFile);
            }
        }
    }
}
