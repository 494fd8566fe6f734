/*
 * The system manager core as the main window creates it, with one new job whose ship carries a GPS
 * played on 127.0.0.1 (added as the add-device window adds it) that moves the ship north. Devices
 * added, changed and deleted under the tracked ship never hang the frame tree against the filters,
 * and the lock checker records no conflict with the filter lock. BWC and RMB guidance outputs
 * added to the ship send the bearing and range to a chart waypoint on 127.0.0.1, RMB with a
 * valid status, and both follow the ship; each sentence they send ends in its NMEA checksum. A waypoint moved past another's depth threshold raises
 * the tracker's alarm in the core's alarm manager, and clears it past the hysteresis band; a
 * tracker event reaches the event subscribers. The job is made once: a job change closes the
 * communication layer, after which no new device hears its port.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.NTracker;
using Ixmebex.Tracking;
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

                // Bearing and range: BWC fields 6 and 10, RMB fields 11 and 10; RMB's status (field
                // 1) is A, the ship's fix being valid. The ship heads north, so the bearing to the
                // waypoint grows from 45° and the range falls from 1414 m (0.76 nautical miles).
                string name = s_Frames.GetReferenceFrame(destination).GetName();
                foreach (Tuple<DriverTests.Instrument, string, int> output in new[] { Tuple.Create(bwcPort, "$SNBWC", 6), Tuple.Create(rmbPort, "$SNRMB", 11) })
                {
                    string[] first = Sentence(output.Item1, output.Item2);
                    Assert.IsNotNull(first, output.Item2 + " is sent");
                    CollectionAssert.Contains(first, name);
                    Assert.AreEqual(45.0, Number(first[output.Item3]), 5.0, output.Item2 + " bearing");
                    Assert.AreEqual(0.76, Number(first[10]), 0.05, output.Item2 + " range");
                    if (output.Item2 == "$SNRMB")
                    {
                        Assert.AreEqual("A", first[1], "RMB status");
                    }
                    string[] later = first;
                    for (int i = 0; i < 50 && later != null && Number(later[10]) >= Number(first[10]); i++)
                    {
                        later = Sentence(output.Item1, output.Item2);
                    }
                    Assert.IsTrue(later != null && Number(later[10]) < Number(first[10]) && Number(later[output.Item3]) > Number(first[output.Item3]), output.Item2 + " follows the ship");
                }
            }
        }

        [TestMethod]
        public void GuidanceOutputsOnTheShip_EndEachSentenceWithItsNmeaChecksum()
        {
            using (DriverTests.Instrument bwcPort = new DriverTests.Instrument())
            using (DriverTests.Instrument rmbPort = new DriverTests.Instrument())
            {
                IDeviceProvider devices = s_Core.DeviceProviderCore;
                DeviceUID bwcUid = (DeviceUID)s_Frames.Create(s_Ship, typeof(GuidanceDeviceUID), new CreateNewDeviceInformation(typeof(BWC), bwcPort.PortName, "", false, false, null));
                DeviceUID rmbUid = (DeviceUID)s_Frames.Create(s_Ship, typeof(GuidanceDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.DeviceManager.RMB), rmbPort.PortName, "", false, false, null));
                try
                {
                    // Sentences as the BWC and RMB senders build them, ending in '*'; the checksum
                    // covers what lies between '$' and '*'.
                    foreach (Tuple<DriverTests.Instrument, IGuidance, string> output in new[]
                    {
                        Tuple.Create(bwcPort, (IGuidance)devices.GetDevice(bwcUid), "$SNBWC,120000.00,0100.0000,N,00300.0000,E,45.0,T,,,0.76000,N,WP1,A"),
                        Tuple.Create(rmbPort, (IGuidance)devices.GetDevice(rmbUid), "$SNRMB,A,0.0000,L,WP0,WP1,0100.0000,N,00300.0000,E,0.76000,45.0,0.000,V,A")
                    })
                    {
                        string sent = null;
                        for (int i = 0; i < 50 && sent == null; i++)
                        {
                            output.Item2.TransmitData(output.Item3 + "*");
                            string text = output.Item1.Receive(200);
                            sent = text?.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault(line => line.StartsWith(output.Item3 + "*"));
                        }
                        Assert.AreEqual(DriverTests.Nmea(output.Item3), sent);
                    }
                }
                finally
                {
                    s_Frames.DeleteRecursive(bwcUid);
                    s_Frames.DeleteRecursive(rmbUid);
                }
            }
        }

        [TestMethod]
        public void DepthThresholdCrossing_RaisesAndClearsTheTrackerAlarm_AndTrackerEventsReachSubscribers()
        {
            List<IEvent> events = new List<IEvent>();
            BaseSuperDelegate record = (sender, args) =>
            {
                lock (events) events.AddRange(args.OfType<ReceivedLoggerDataEventArgs>().SelectMany(e => e.Data).Select(i => (IEvent)i.DataItem));
            };
            s_Core.GetEventManagerUI().SubscribeTo_RxEvents(new List<eEventType> { eEventType.warning }, record);
            ReferenceFrameUID monitored = s_Frames.Create(WorldReferenceFrameUID.WorldUID, typeof(WayPointReferenceFrameUID));
            try
            {
                Assert.IsTrue(SpinWait.SpinUntil(() => s_Core.TrackerCore.TrackerInterface.FilterManagerInterface.Predict(s_Ship)?.XValid == true, 20000), "the GPS places the ship");
                // A waypoint put on the chart at the ship and given a depth as its property page
                // gives it; a second waypoint watches it against 40 m with 1 m of hysteresis. The
                // filters deliver the waypoint's position relative to the ship as the GPS moves it.
                s_Frames.GetReferenceFrame(monitored).SetDistanceFromGivenReferenceFrameFromChart(s_Ship, 0.0, 0.0);
                IPositionXYZ at = s_Frames.GetReferenceFrame(monitored).GetDistanceFromParent();
                Action<double> depth = d => s_Frames.GetReferenceFrame(monitored).SetDistanceFromParent(at.X, at.Y, -d);
                depth(30.0);
                ReferenceFrame threshold = (ReferenceFrame)s_Frames.GetReferenceFrame(s_Frames.Create(WorldReferenceFrameUID.WorldUID, typeof(WayPointReferenceFrameUID)));
                threshold.SetDepthThresholdAlarmEnabled(true);
                threshold.SetDepthThreshold(40.0);
                threshold.SetDepthThresholdHysteresis(1.0);
                threshold.SetDepthThresholdTransition(DepthThresholdTransition.Falling);
                threshold.SetDepthThresholdMonitoredObjectUID(monitored);
                Func<IAlarm> active = () => (s_Core.GetAlarmManagerUI().GetAlarms() ?? new List<IAlarm>()).SingleOrDefault(a =>
                    a.AlarmTypeID == (int)eTrackerAlarms.DepthThresholdCrossing && a.SourceUID == threshold.GetUID() && a.State == eState.Active);

                Assert.IsTrue(SpinWait.SpinUntil(() => threshold.GetDepthThresholdMonitoredObjectLocation() == DepthThresholdMonitoredObjectLocation.Below, 20000), "the waypoint's depth below the ship reaches the monitor");
                Assert.IsNull(active());
                depth(45.0);
                Assert.IsTrue(SpinWait.SpinUntil(() => active() != null, 20000), "the crossing raises the tracker's alarm");
                Assert.AreEqual(eSeverity.Error, active().Severity);
                Assert.AreEqual("Depth threshold crossing: " + s_Frames.GetReferenceFrameName(monitored) + " has fallen below 40.0 " + threshold.GetName(), active().Summary);
                depth(39.5);
                Thread.Sleep(1000);
                Assert.IsNotNull(active(), "inside the hysteresis band the alarm stays");
                depth(35.0);
                Assert.IsTrue(SpinWait.SpinUntil(() => active() == null, 20000), "past the hysteresis band the alarm clears");

                // A frame reports a tracker event as the RPS scheduler does.
                threshold.RaiseEvent((int)TrackerEvents.MEASUREMENT_TIMEOUT_RETRYING, threshold.GetName());
                Func<IEvent> retrying = () => { lock (events) return events.FirstOrDefault(e => e.EventID == (int)TrackerEvents.MEASUREMENT_TIMEOUT_RETRYING); };
                Assert.IsTrue(SpinWait.SpinUntil(() => retrying() != null, 5000));
                Assert.AreEqual("Measurement timeout retrying: " + threshold.GetName(), retrying().Message);
            }
            finally
            {
                s_Core.GetEventManagerUI().UnSubscribeTo_RxEvents(new List<eEventType> { eEventType.warning }, record);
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
