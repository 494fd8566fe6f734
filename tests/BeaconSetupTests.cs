/*
 * Beacon table logic under the WPF panel: the CSV beacon export row format read back through
 * SimpleCsvReader's parser into the import's field rules, the import's naming of beacons from their position
 * rows, the battery and transducer names both ways, and the user-defined group naming rules of UICategoryHelper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixmebex.Acoustics;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.BeaconSetup;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Geodesy;
using Ixmebex.NReferenceFrame;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using SimpleCsvReader;

namespace Ixmebex.Tests
{
    [TestClass]
    public class BeaconSetupTests
    {
        private static Dictionary<string, string> WriteAndReadBack(Dictionary<string, string> values)
        {
            List<string> header = CsvExport.GenerateHeaderFields();
            List<string> row = header.Select(h => values.ContainsKey(h) ? values[h] : string.Empty).ToList();
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(path, new[] { CsvExport.CreateRowFromFields(header), CsvExport.CreateRowFromFields(row) });
                using (TextReader reader = new StreamReader(path))
                {
                    CsvParser parser = new CsvParser(reader, ',');
                    string[] names = parser.ReadLine();
                    string[] fields = parser.ReadLine();
                    Assert.AreEqual(names.Length, fields.Length);
                    Dictionary<string, string> dict = new Dictionary<string, string>();
                    for (int i = 0; i < names.Length; i++)
                    {
                        dict.Add(names[i], fields[i]);
                    }
                    return dict;
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // A beacon written in the export's row format comes back with its settings.
        [TestMethod]
        public void CsvExportRow_ImportsBackWithTheSameSettings()
        {
            Dictionary<string, string> dict = WriteAndReadBack(new Dictionary<string, string>
            {
                { "Beacon Address", "2405" },
                { "Beacon Name Prefix", "Bcn, \"A\"" },
                { "Frequency Band", "LMF" },
                { "Interrogate SignalType", "Wideband 2+" },
                { "Transducer", DeviceManager.BeaconInterface.TransducerType.Directional.GetTransducerTypeDescription() },
                { "Comments", "[Exported at 2026-01-02 03:04:05 UTC] : " },
            });

            BeaconImportData info;
            ResultInfo result = dict.UpdateFromDictionary(out info);

            Assert.IsTrue(result.Success, result.Summary);
            Assert.AreEqual(2405, info.Address);
            Assert.AreEqual("Bcn, \"A\"", info.BeaconPrefixName);
            Assert.AreEqual(Frequency_Band.LMF, info.FreqBand);
            Assert.AreEqual(SignalType.Wideband2Plus, info.InterrogateSignalType);
            Assert.AreEqual(DeviceManager.BeaconInterface.TransducerType.Directional, info.Transducer);
        }

        // Import refusals: no address, an address outside the 14-address blocks (base 1800 to
        // 3100 and 5000 to 6300 in steps of 100), a non-numeric address, an unknown band.
        [TestMethod]
        public void CsvImportRow_WithoutValidAddressOrWithBadBand_IsRefused()
        {
            BeaconImportData info;
            Assert.IsFalse(new Dictionary<string, string> { { "Beacon Name Prefix", "B" } }.UpdateFromDictionary(out info).Success);
            foreach (string address in new[] { "12", "2400", "2415", "3201", "abc" })
            {
                Assert.IsFalse(new Dictionary<string, string> { { "Beacon Address", address } }.UpdateFromDictionary(out info).Success, address);
            }
            foreach (string address in new[] { "1801", "3114", "5001", "6314" })
            {
                Assert.IsTrue(new Dictionary<string, string> { { "Beacon Address", address } }.UpdateFromDictionary(out info).Success, address);
            }
            Assert.IsFalse(new Dictionary<string, string> { { "Beacon Address", "2405" }, { "Frequency Band", "XYZ" } }.UpdateFromDictionary(out info).Success);
        }

        // Placing imported beacons, lat/long and UTM: a beacon whose address has no position row
        // keeps its name, and the one with a row takes the row's location name.
        [TestMethod]
        public void CsvImportPlacement_BeaconWithoutPositionRowKeepsItsName()
        {
            foreach (string method in new[] { "UpdateGeographicLocationData", "UpdateProjectedLocationData" })
            {
                Mock<IDeviceProvider> provider = new Mock<IDeviceProvider>();
                List<ReferenceFrameUID> uids = new List<ReferenceFrameUID>();
                List<Mock<IDevice>> devices = new List<Mock<IDevice>>();
                foreach (int address in new[] { 2405, 2406 })
                {
                    BeaconDeviceUID uid = new BeaconDeviceUID();
                    Mock<IDevice> device = new Mock<IDevice>();
                    device.Setup(d => d.GetPropertiesCopy()).Returns(new BeaconProperties { Address = new Beacon_Address(address, FrequencyChart.GetIndividualInterrogateChannelForAddress(address, Frequency_Band.MF)) });
                    provider.Setup(p => p.GetDevice(uid)).Returns(device.Object);
                    uids.Add(uid);
                    devices.Add(device);
                }
                Dictionary<string, LocationImportData> rows = new Dictionary<string, LocationImportData>
                {
                    { "2406", new LocationImportData { EPSGCode = 4326, Location = "North" } }
                };
                CsvImport import = new CsvImport(provider.Object, new Mock<IReferenceFrameManager>().Object, new Mock<IGeodesyManager>().Object);

                typeof(CsvImport).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(import, new object[] { rows, uids });

                devices[0].Verify(d => d.SetName(It.IsAny<string>()), Times.Never(), method);
                devices[1].Verify(d => d.SetName("North"), Times.Once(), method);
            }
        }

        [TestMethod]
        public void BatteryAndTransducerNames_RoundTrip()
        {
            foreach (Battery_Type type in new[] { Battery_Type.LithiumIon, Battery_Type.Lithium, Battery_Type.Alkaline, Battery_Type.NiMH })
            {
                Assert.AreEqual(type, beaconImportExtensions.GetBatteryType(type.GetBatteryType()));
            }
            Assert.AreEqual(string.Empty, Battery_Type.NiCad.GetBatteryType());
            Assert.AreEqual((Battery_Type)(-1), beaconImportExtensions.GetBatteryType("UNKNOWN"));
            Assert.AreEqual("TiDirectional", DeviceManager.BeaconInterface.TransducerType.TiDirectional.GetTransducerTypeDescription());
        }

        private static IReferenceFrameManager Categories(params string[] userGroups)
        {
            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager>();
            List<long> ids = new List<long> { ReferenceFrameData.UICategoryDefinedByDeployment, ReferenceFrameData.UICategoryDiscovered };
            rfm.Setup(m => m.GetUICategoryName(ReferenceFrameData.UICategoryDefinedByDeployment)).Returns("Defined By Deployment");
            rfm.Setup(m => m.GetUICategoryName(ReferenceFrameData.UICategoryDiscovered)).Returns("Discovered");
            for (int i = 0; i < userGroups.Length; i++)
            {
                long id = 100 + i;
                ids.Add(id);
                rfm.Setup(m => m.GetUICategoryName(id)).Returns(userGroups[i]);
            }
            rfm.Setup(m => m.GetAllUICategories()).Returns(ids);
            rfm.Setup(m => m.GetAllReferenceFrames()).Returns(new List<ReferenceFrameUID>());
            return rfm.Object;
        }

        // Group naming: the next free "Group n", and the names a user group may not take.
        [TestMethod]
        public void UICategoryHelper_GroupNamesAvoidTakenAndReservedNames()
        {
            IReferenceFrameManager rfm = Categories("group 1", "Group 2");
            string reason;

            Assert.AreEqual("Group 3", UICategoryHelper.GetNewUniqueCategoryName(rfm));
            Assert.IsTrue(UICategoryHelper.NameAlreadyExists(rfm, "GROUP 2", out reason));
            Assert.IsTrue(UICategoryHelper.NameAlreadyExists(rfm, "My discovered ones", out reason));
            Assert.IsTrue(UICategoryHelper.NameAlreadyExists(rfm, "Mobiles", out reason));
            Assert.IsTrue(UICategoryHelper.NameAlreadyExists(rfm, "North array", out reason));
            Assert.IsFalse(UICategoryHelper.NameAlreadyExists(rfm, "North field", out reason));
            Assert.AreEqual(2, UICategoryHelper.GetUserDefinedCategoryTupleList(rfm).Count);
        }
    }
}
