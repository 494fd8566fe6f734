/*
 * The system manager core as the main window creates it, with one new job whose ship carries a GPS
 * played on 127.0.0.1 (added as the add-device window adds it) that moves the ship north. Devices
 * added, changed and deleted under the tracked ship never hang the frame tree against the filters,
 * and the lock checker records no conflict with the filter lock. BWC and RMB guidance outputs
 * added to the ship (B19) send the bearing and range to a chart waypoint on 127.0.0.1, and both
 * follow the ship. The job is made once: a job change closes the communication layer, after which
 * no new device hears its port.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixmebex;
using Ixmebex.DeviceManager.GuidanceInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

namespace Tests
{
    [TestClass]
    public class ShipMovedByGpsTests
    {
        private static SystemManagerCore s_Core;
        private static string s_sJob;
        private static IReferenceFrameManager s_Frames;
        private static ReferenceFrameUID s_Ship;
        private static DriverTests.Instrument s_Gps;
        private static readonly CancellationTokenSource s_Stop = new CancellationTokenSource();
        private static Task s_Player;

        /// <summary>
        /// A GGA fix every 100 ms from 1° N 3° E, each 0.001' (1.85 m) further north.
        /// </summary>
        [ClassInitialize]
        public static void StartWithAShipMovedByGps(TestContext context)
        {
            s_Core = new SystemManagerCore(true);
            s_sJob = "GpsTest" + Guid.NewGuid().ToString("N").Substring(0, 8);
            ((JobFileManager)s_Core.GetJobFileManager()).NewJob(s_sJob, "ship moved by a GPS", false);
            s_Frames = s_Core.TrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
            s_Ship = s_Frames.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            s_Gps = new DriverTests.Instrument();
            s_Player = Task.Run(() =>
            {
                for (int i = 0; !s_Stop.IsCancellationRequested; i++)
                {
                    string latitude = "01" + (i * 0.001).ToString("00.0000", CultureInfo.InvariantCulture);
                    s_Gps.Send(DriverTests.Nmea("$GPGGA," + DateTime.UtcNow.ToString("HHmmss.ff") + "," + latitude + ",N,00300.0000,E,1,08,0.9,0.0,M,0.0,M,,") + "\r\n");
                    Thread.Sleep(100);
                }
            });
            Task add = Task.Run(() => s_Frames.Create(s_Ship, typeof(PositionDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), s_Gps.PortName, "", false, false, null)));
            Assert.IsTrue(add.Wait(20000), "adding the GPS under the ship hangs");
        }

        [ClassCleanup]
        public static void ShutDown()
        {
            s_Stop.Cancel();
            s_Player?.Wait();
            s_Gps?.Dispose();
            JobFileManager jobs = (JobFileManager)s_Core?.GetJobFileManager();
            jobs?.CloseJobOnShutDown();
            jobs?.DeleteJobSynchronous(s_sJob);
            s_Core?.Shutdown();
        }

        [TestMethod]
        public void DevicesAddedChangedAndDeletedUnderTheTrackedShip_NeverHangAndKeepTheLockOrder()
        {
            s_Frames.GetReferenceFrame(s_Ship).StartTracking();
            Task changes = Task.Run(() =>
            {
                for (int i = 0; i < 10; i++)
                {
                    using (DriverTests.Instrument gyro = new DriverTests.Instrument())
                    {
                        ReferenceFrameUID heading = s_Frames.Create(s_Ship, typeof(HeadingDeviceUID), new CreateNewDeviceInformation(typeof(global::Devices.NMEA), gyro.PortName, "", false, false, null));
                        s_Frames.GetReferenceFrame(heading).SetDistanceFromParent(1.0, i, 0.0);
                        s_Frames.GetReferenceFrame(heading).SetCloak(i % 2 == 0);
                        s_Frames.DeleteRecursive(heading);
                    }
                }
            });
            Assert.IsTrue(changes.Wait(30000), "a device change under the tracked ship hangs");
            ConcurrentDictionary<string, bool> conflicts = (ConcurrentDictionary<string, bool>)typeof(LevelledReaderWriterLockSlim)
                .GetField("s_ReportedConflicts", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            Assert.IsFalse(conflicts.Keys.Any(pair => pair.Contains("FilterChangeLock")), "lock conflicts: " + string.Join(", ", conflicts.Keys));
        }

        [TestMethod]
        public void GuidanceOutputsOnTheShip_SendBearingAndRangeToTheWaypointAsTheShipMoves()
        {
            using (DriverTests.Instrument bwcPort = new DriverTests.Instrument())
            using (DriverTests.Instrument rmbPort = new DriverTests.Instrument())
            {
                // The job tree's Add Guidance: the add-device window creates each output on the ship.
                IDeviceProvider devices = s_Core.DeviceProviderCore;
                IGuidance bwc = (IGuidance)devices.GetDevice((DeviceUID)s_Frames.Create(s_Ship, typeof(GuidanceDeviceUID), new CreateNewDeviceInformation(typeof(BWC), bwcPort.PortName, "", false, false, null)));
                IGuidance rmb = (IGuidance)devices.GetDevice((DeviceUID)s_Frames.Create(s_Ship, typeof(GuidanceDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.DeviceManager.RMB), rmbPort.PortName, "", false, false, null)));
                Assert.IsTrue(SpinWait.SpinUntil(() => s_Core.TrackerCore.TrackerInterface.FilterManagerInterface.Predict(s_Ship)?.XValid == true, 20000), "the GPS places the ship");

                // Waypoints put on the chart as the main window puts them: the origin at the ship,
                // the destination 1000 m east and 1000 m north of it.
                ReferenceFrameUID origin = s_Frames.Create(WorldReferenceFrameUID.WorldUID, typeof(WayPointReferenceFrameUID));
                s_Frames.GetReferenceFrame(origin).SetDistanceFromGivenReferenceFrameFromChart(s_Ship, 0.0, 0.0);
                ReferenceFrameUID destination = s_Frames.Create(WorldReferenceFrameUID.WorldUID, typeof(WayPointReferenceFrameUID));
                s_Frames.GetReferenceFrame(destination).SetDistanceFromGivenReferenceFrameFromChart(s_Ship, 1000.0, 1000.0);

                // The guidance configuration page's Apply.
                foreach (IGuidance guidance in new[] { bwc, rmb })
                {
                    if (guidance.IsRMB())
                    {
                        guidance.OriginWayPointUID = origin;
                        guidance.ArrivalCircle = 50.0;
                    }
                    else
                    {
                        guidance.OriginWayPointUID = null;
                        guidance.ArrivalCircle = 0.0;
                    }
                    guidance.DestinationWayPointUID = destination;
                    IDevice device = (IDevice)guidance;
                    device.BroadcastDevicePropertyUpdate(new DevicePropertyUpdateEventArgs(device.UID, guidance.GetProperties()));
                }

                // Bearing and range: BWC fields 6 and 10, RMB fields 11 and 10. The ship heads
                // north, so the bearing to the waypoint grows from 45° and the range falls from
                // 1414 m (0.76 nautical miles).
                string name = s_Frames.GetReferenceFrame(destination).GetName();
                foreach (Tuple<DriverTests.Instrument, string, int> output in new[] { Tuple.Create(bwcPort, "$SNBWC", 6), Tuple.Create(rmbPort, "$SNRMB", 11) })
                {
                    string[] first = Sentence(output.Item1, output.Item2);
                    Assert.IsNotNull(first, output.Item2 + " is sent");
                    CollectionAssert.Contains(first, name);
                    Assert.AreEqual(45.0, Number(first[output.Item3]), 5.0, output.Item2 + " bearing");
                    Assert.AreEqual(0.76, Number(first[10]), 0.05, output.Item2 + " range");
                    string[] later = first;
                    for (int i = 0; i < 50 && later != null && Number(later[10]) >= Number(first[10]); i++)
                    {
                        later = Sentence(output.Item1, output.Item2);
                    }
                    Assert.IsTrue(later != null && Number(later[10]) < Number(first[10]) && Number(later[output.Item3]) > Number(first[output.Item3]), output.Item2 + " follows the ship");
                }
            }
        }

        /// <summary>
        /// The fields of the next sentence with the given address that the output sends, or null.
        /// </summary>
        private static string[] Sentence(DriverTests.Instrument output, string address)
        {
            for (string text = output.Receive(); text != null; text = output.Receive())
            {
                string sentence = text.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).LastOrDefault(line => line.StartsWith(address + ","));
                if (sentence != null)
                {
                    return sentence.Split(',');
                }
            }
            return null;
        }

        private static double Number(string field)
        {
            return double.Parse(field, CultureInfo.InvariantCulture);
        }
    }
}
