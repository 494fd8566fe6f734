/*
 * Device alarms and events reach the core's alarm and event managers (issue 49): the system
 * manager core as the main window creates it, with a new job whose ship carries a GPS added as the
 * add-device window adds it, on 127.0.0.1 where nothing is sent at first. Silent for over 10 s,
 * the GPS raises its data-receiving alarm; a sentence with a bad checksum gives its checksum event
 * and leaves the alarm standing; GGA fixes clear it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixmebex;
using Ixmebex.AlarmModel;
using Ixmebex.Communication;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.SystemManager;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using CreateNewDeviceInformation = global::DeviceManager.Interface.CreateNewDeviceInformation;

namespace Tests
{
    [TestClass]
    public class DeviceAlarmsAndEventsTests
    {
        [TestMethod]
        public void SilentGps_RaisesItsDataReceivingAlarmUntilGgaArrives_AndItsChecksumEventReachesSubscribers()
        {
            SystemManagerCore core = new SystemManagerCore(true);
            string job = "DeviceAlarms" + Guid.NewGuid().ToString("N").Substring(0, 8);
            JobFileManager jobs = (JobFileManager)core.GetJobFileManager();
            jobs.NewJob(job, "device alarms and events", false);
            List<IEvent> events = new List<IEvent>();
            BaseSuperDelegate record = (sender, args) =>
            {
                lock (events) events.AddRange(args.OfType<ReceivedLoggerDataEventArgs>().SelectMany(e => e.Data).Select(i => (IEvent)i.DataItem));
            };
            core.GetEventManagerUI().SubscribeTo_RxEvents(new List<eEventType> { eEventType.warning }, record);
            CancellationTokenSource stop = new CancellationTokenSource();
            Task player = null;
            using (DriverTests.Instrument gnss = new DriverTests.Instrument())
            {
                try
                {
                    IReferenceFrameManager frames = core.TrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
                    ReferenceFrameUID ship = frames.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
                    DeviceUID gps = null;
                    Task add = Task.Run(() => gps = (DeviceUID)frames.Create(ship, typeof(PositionDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), gnss.PortName, "", false, false, null)));
                    Assert.IsTrue(add.Wait(20000), "adding the GPS hangs");
                    string name = core.DeviceProviderCore.GetDevice(gps).GetComputedDeviceDisplayName();
                    Func<IAlarm> silent = () => (core.GetAlarmManagerUI().GetAlarms() ?? new List<IAlarm>()).SingleOrDefault(a =>
                        a.AlarmTypeID == (int)DeviceAlarms.DataReceiving && a.SourceUID.Value == gps.Value && a.State == eState.Active);

                    Assert.IsTrue(SpinWait.SpinUntil(() => silent() != null, 15000), "the silent GPS raises its alarm");
                    Assert.AreEqual(name + ": no data received", silent().Summary);

                    gnss.Send("$GPGGA,120000.00,0100.0000,N,00300.0000,E,1,08,0.9,0.0,M,0.0,M,,*00\r\n");
                    Assert.IsTrue(SpinWait.SpinUntil(() => { lock (events) return events.Any(e => e.EventID == (int)DeviceEvents.EVENT_NMEA_CHECKSUM_FAIL && e.Message == name + ": NMEA checksum failed"); }, 5000), "the checksum event reaches the subscribers");
                    Assert.IsNotNull(silent(), "a sentence that fails its checksum is no data");

                    player = Task.Run(() =>
                    {
                        while (!stop.IsCancellationRequested)
                        {
                            gnss.Send(DriverTests.Nmea("$GPGGA," + DateTime.UtcNow.ToString("HHmmss.ff") + ",0100.0000,N,00300.0000,E,1,08,0.9,0.0,M,0.0,M,,") + "\r\n");
                            Thread.Sleep(100);
                        }
                    });
                    Assert.IsTrue(SpinWait.SpinUntil(() => silent() == null, 5000), "GGA fixes clear the alarm");
                }
                finally
                {
                    stop.Cancel();
                    player?.Wait();
                    core.GetEventManagerUI().UnSubscribeTo_RxEvents(new List<eEventType> { eEventType.warning }, record);
                    jobs.CloseJobOnShutDown();
                    jobs.DeleteJobSynchronous(job);
                    core.Shutdown();
                }
            }
        }
    }
}
