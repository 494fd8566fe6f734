/*
 * Tests of the system-manager parts that stand without the tracker and device manager: the NMEA
 * ALR output turns a raised, acknowledged and cleared alarm into $SNALR sentences (framed with
 * the NMEA checksum the ALR device adds) and passes a device acknowledgement back to the alarm
 * manager; the latitude, longitude and distance fields the BWC and RMB sentences are built from;
 * the instance record the Haggler exchanges survives its XML; the hardware ID is the masked sum
 * of MACs and disk serials.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using Ixmebex.DeviceManager.ALRInterface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.Observations;
using Ixmebex.Security;
using Ixmebex.Time;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using eSeverity = Ixmebex.AlarmModel.eSeverity;

namespace Tests
{
    [TestClass]
    public class SystemManagerPartsTests
    {
        private const string AlarmXml =
            "<AlarmIDResFile><Alarms><Alarm><ID>7</ID><DefaultSeverity>Critical</DefaultSeverity><Summary>Battery low on {0}</Summary>" +
            "<Description>Battery of {0} is below its limit</Description><SolutionURL></SolutionURL></Alarm></Alarms></AlarmIDResFile>";

        private static readonly Assembly StatusOutputs = typeof(SystemStatus.UIDProxyGenerator).Assembly;

        private static string Take(BlockingCollection<string> sent)
        {
            string sentence;
            Assert.IsTrue(sent.TryTake(out sentence, 5000), "no sentence was sent");
            return sentence;
        }

        [TestMethod]
        public void NmeaAlr_RaisedAcknowledgedCleared_SendsSnalrSentences()
        {
            var alarmManager = new AlarmManager(new TimeProvider());
            var component = new DataObjectUID();
            alarmManager.Register(component, "Power monitor", AlarmXml);

            // The ALR device frames each sentence with its checksum and CR LF, as it does on the wire.
            var sent = new BlockingCollection<string>();
            BaseSuperDelegate ackHandler = null;
            var device = new Mock<IALR>();
            device.Setup(d => d.GetALRProperties()).Returns(new ALRProperties { ALREnabled = true });
            device.Setup(d => d.TransmitData(It.IsAny<string>()))
                .Callback<string>(s => sent.Add(s + DataFormatters.GetNMEAChecksumString(s) + "\r\n"));
            device.Setup(d => d.SubscribeTo_ALRData(It.IsAny<BaseSuperDelegate>())).Callback<BaseSuperDelegate>(h => ackHandler = h);

            Type alrType = StatusOutputs.GetType("SystemStatus.NMEA_ALR", true);
            object alr = Activator.CreateInstance(alrType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                new object[] { device.Object, alarmManager }, null);
            // Every alarm change is stamped 14:03:07.25 common time.
            var clock = new Mock<ITimeProvider>();
            clock.Setup(c => c.ConvertToCommonTime(It.IsAny<InstrumentTime>())).Returns(new CommonTime(new DateTime(2026, 12, 18, 14, 3, 7, 250)));
            alrType.GetField("m_iTimeProvider", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(alr, clock.Object);
            try
            {
                var source = new PhysicalObjectUID();
                DataObjectUID alarmUID = alarmManager.RaiseAlarm(component, source, null, null, eSeverity.Default, 7, new List<string> { "B1", "B1" });
                // ALR: time, alarm number 001 (the first short ID), condition A (active), not acknowledged (V), text.
                Assert.AreEqual("$SNALR,140307.25,001,A,V,Battery low on B1*0B\r\n", Take(sent));

                // The operator acknowledges on the ALR device: alarm 001 comes back as ALR data.
                var ack = new Mock<IALRData>();
                ack.SetupGet(a => a.AlarmId).Returns(1);
                Assert.IsNotNull(ackHandler, "the output subscribes to the device's acknowledgements");
                ackHandler(device.Object, new List<EventArgs> { new ALRDataEventArgs(ack.Object) });
                Assert.AreEqual("$SNALR,140307.25,001,A,A,Battery low on B1*1C\r\n", Take(sent));
                Assert.AreEqual(eState.Acknowledged, alarmManager.GetAlarm(alarmUID).State);

                alarmManager.ClearAlarm(component, alarmUID, source, 7);
                Assert.AreEqual("$SNALR,140307.25,001,V,A,Battery low on B1*0B\r\n", Take(sent), "cleared, and once acknowledged");
            }
            finally
            {
                alrType.GetMethod("UnInitialise").Invoke(alr, null);
            }
        }

        [TestMethod]
        public void GuidanceFields_LatitudeLongitudeBearingDistance()
        {
            Type utils = StatusOutputs.GetType("Ixmebex.SystemManager.Utils", true);
            Func<string, object[], object> call = (name, args) => utils.GetMethod(name).Invoke(null, args);

            // 43.67384 deg = 43 deg 40.4304 min; 7.5 deg W = 007 deg 30 min.
            Assert.AreEqual("4340.43040,N", call("FormatLatitude", new object[] { 43.67384 }));
            Assert.AreEqual("4340.43040,S", call("FormatLatitude", new object[] { -43.67384 }));
            Assert.AreEqual("00730.00000,W", call("FormatLongitude", new object[] { -7.5 }));
            // 59.99999999 deg is 3599.9999994 min: rounded to 5 places it is 60 deg 00 min, not 59 deg 60 min.
            Assert.AreEqual("6000.00000,N", call("FormatLatitude", new object[] { 59.99999999 }));

            // One degree of latitude on the 6371 km sphere is 111195 m, 60.04 nautical miles.
            double metres = (double)call("Haversine", new object[] { 0.0, 0.0, 1.0, 0.0, 6371000.0 });
            Assert.AreEqual(111194.93, metres, 0.01);
            Assert.AreEqual(2.0, (double)call("MetersToNauticalMiles", new object[] { -3704.0 }), 1e-12);
            Assert.AreEqual(9.99, (double)call("MetersToNauticalMilesWithMaxLimit", new object[] { 40000.0, 9.99 }), 1e-12);

            // Bearing from the waypoint to the ship (due east), turned round: the ship steers west to it.
            double radians = (double)call("Bearing", new object[] { 0.0, 0.0, 0.0, 1.0 });
            Assert.AreEqual(Math.PI / 2, radians, 1e-12);
            Assert.AreEqual(270.0, (double)call("NormaliseToCompassBearing", new object[] { radians * 180.0 / Math.PI }), 1e-9);
        }

        [TestMethod]
        public void InstanceInfo_XmlRoundTrip_KeepsEverythingButUpdateTime()
        {
            var info = new InstanceInfo
            {
                Name = "pc-a", User = "op", Version = "5.1", LocalUIRunning = true, DeNovoCoreRunning = true,
                HagglerID = 123456789012L, HaggledValue = 6010, State = InstanceState.Assigned,
                ApplicationStartupType = eDeNovoProductType.Ranger2USBL,
                HagglerEndPoint = new IPEndPoint(IPAddress.Parse("192.0.2.7"), 40001),
                DualRedundantProtocolEndPoint = new IPEndPoint(IPAddress.Parse("192.0.2.7"), 40002),
                LastUpdateTime = DateTime.UtcNow
            };

            string xml = info.SaveToXMLString();
            StringAssert.StartsWith(xml, "<II ");
            var back = new InstanceInfo();
            Assert.IsTrue(back.LoadFromXML(xml));

            Assert.AreEqual(new InstanceInfo(info) { LastUpdateTime = DateTime.MinValue }.ToString(), back.ToString());
            Assert.AreEqual(info.DualRedundantProtocolEndPoint, back.DualRedundantProtocolEndPoint);
            Assert.IsFalse(new InstanceInfo().LoadFromXML("<II Nm=\"x\" />"), "no Haggler address, not loaded");
        }

        [TestMethod]
        public void HardwareId_IsTheMaskedSumOfMacsAndDiskSerials()
        {
            const ulong mask = 0x0FFFFFFFFFFFFFFF;
            ulong expected = 0;
            foreach (ulong value in SysInfo.GetAllMACAddresses().Concat(SysInfo.GetAllDiskDriveSerialNumbers()))
            {
                expected += value & mask;
            }

            Assert.AreEqual(expected, SysInfo.GetHardwareID());
            Assert.AreEqual(SysInfo.GetHardwareID(), SysInfo.GetHardwareID(), "the same PC gives the same ID");
        }
    }
}
