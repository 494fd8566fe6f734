/*
 * Device contracts: the address table hands out a beacon address, holds it while acquired
 * and gives it back on release; the power and gain table picks the row nearest the operating range
 * for two ranges of a 6G omni Compatt; and device settings carry their modified flags through
 * Clone and a modem save and load. A transceiver clone keeps its transmit power levels, a beacon
 * clone's power levels are its own, and a report keeps the index set for a new item.
 */
using System.Collections.Generic;
using System.Xml;
using Ixmebex.DeviceInterfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.DeviceManager.PANInterface;
using Ixmebex.DeviceManager.ReportsInterface;
using Ixmebex.DeviceManager.TransceiverInterface;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class DeviceContractTests
    {
        [TestMethod]
        public void AddressLookupTable_AcquireThenRelease_AddressIsHeldThenFreed()
        {
            Beacon_Address address = AddressLookupTable.GetNextAvailableAddress(AddressingType.Unknown);
            Assert.IsNotNull(address);
            Assert.IsTrue(address.Available);

            AddressLookupTable.AcquireAddress(address);
            try
            {
                Assert.IsFalse(address.Available);
                Assert.AreNotSame(address, AddressLookupTable.GetNextAvailableAddress(AddressingType.Unknown));
            }
            finally
            {
                AddressLookupTable.ReleaseAddress(address);
            }

            Assert.IsTrue(address.Available);
            Assert.AreSame(address, AddressLookupTable.GetNextAvailableAddress(AddressingType.Unknown));
        }

        [TestMethod]
        public void PowerAndGainLookupTable_TwoRanges_PicksNearestRow()
        {
            PowerAndGain shortRange = PowerAndGainLookupTable.GetPowerAndGain(DeviceGeneration.Six, TransducerType.Omni, 900, true);
            Assert.AreEqual(1000, shortRange.OperationalRange);
            Assert.AreEqual(187, shortRange.NavigationPower);
            Assert.AreEqual(20, shortRange.LinearGain);

            PowerAndGain longRange = PowerAndGainLookupTable.GetPowerAndGain(DeviceGeneration.Six, TransducerType.Omni, 2900, true);
            Assert.AreEqual(3000, longRange.OperationalRange);
            Assert.AreEqual(193, longRange.NavigationPower);
            Assert.AreEqual(34, longRange.LinearGain);
        }

        [TestMethod]
        public void DeviceProperties_Clone_KeepsSettingsAndModifiedFlags()
        {
            PANProperties pan = new PANProperties { Name = "PAN 1", RawMode = true };

            DeviceProperties copy = pan.Clone();

            Assert.IsInstanceOfType(copy, typeof(PANProperties));
            Assert.AreEqual("PAN 1", copy.Name);
            Assert.IsTrue(((PANProperties)copy).RawMode);
            Assert.IsTrue(copy.AreOnlyThesePropertiesModified(DevicePropertyModified.DeviceName, PANPropertyModified.RawMode));
            Assert.IsTrue(copy.ArePropertiesModified(DevicePropertyModified.Name));
        }

        [TestMethod]
        public void ModemProperties_SaveThenLoad_RestoresValues()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement settings = doc.CreateElement("Settings");
            ModemProperties saved = new ModemProperties { Port = 2, MasterMode = 1, DataDelay = 40, InterCharacterTime = 7 };

            Assert.IsTrue(saved.Save(doc, ref settings));

            ModemProperties loaded = new ModemProperties();
            Assert.IsTrue(loaded.Load((XmlElement)settings.SelectSingleNode("ModemProperties")));
            Assert.AreEqual(2, loaded.Port);
            Assert.AreEqual(1, loaded.MasterMode);
            Assert.AreEqual(40, loaded.DataDelay);
            Assert.AreEqual(7, loaded.InterCharacterTime);
        }

        [TestMethod]
        public void HPTTransceiverProperties_Clone_KeepsTransmitPowerLevels()
        {
            HPTTransceiverProperties hpt = new HPTTransceiverProperties();
            hpt.SetPowerLevelList(new List<int> { 196, 190, 184, 178, 172 });

            HPTTransceiverProperties copy = (HPTTransceiverProperties)hpt.Clone();

            Assert.AreEqual(190, copy.GetRangePowerFromEnum(Transmit_Power.High));
        }

        [TestMethod]
        public void WidebandSubMini6Properties_CloneSetsOwnPowerLevels_SourceKeepsItsLevels()
        {
            WidebandSubMini6Properties wsm = new WidebandSubMini6Properties();
            wsm.SetPowerLevelList(new List<int> { 190, 180, 170 });

            WidebandSubMini6Properties copy = (WidebandSubMini6Properties)wsm.Clone();
            copy.SetPowerLevelList(new List<int> { 160, 150 });

            Assert.AreEqual(180, wsm.GetTelemetryPowerFromEnum(Telemetry_Power.Low));
            Assert.AreEqual(150, copy.GetTelemetryPowerFromEnum(Telemetry_Power.Low));
        }

        [TestMethod]
        public void ReportProperties_SetIndexForNewItem_GetIndexReturnsIt()
        {
            ReportProperties report = new ReportProperties(null, null, string.Empty);
            ReferenceFrameUID item = new ReferenceFrameUID(7);

            report.SetIndex(item, 3);

            Assert.AreEqual(3, report.GetIndex(item));
        }
    }
}
