/*
 * Device alarms and events reach the core's alarm and event managers: the system
 * manager core as the main window creates it, with a new job whose ship carries a GPS added as the
 * add-device window adds it, on 127.0.0.1 where nothing is sent at first. Silent for over 10 s,
 * the GPS raises its data-receiving alarm; a sentence with a bad checksum gives its checksum event
 * and leaves the alarm standing; GGA fixes clear it. An INS, a Lodestar added the same
 * way on its own port, whose BIST telegram sets the IMU status bit raises its IMU status fault; a BIST with the bit
 * clear clears it.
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
using Ixmebex.INS.Interface;
using Ixmebex.INS.LodestarStatus;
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
                    DeviceUID gps = AddOnShip(core, typeof(PositionDeviceUID), new CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), gnss.PortName, "", false, false, null));
                    string name = core.DeviceProviderCore.GetDevice(gps).GetComputedDeviceDisplayName();
                    Func<IAlarm> silent = () => ActiveAlarm(core, (int)DeviceAlarms.DataReceiving, gps);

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

        [TestMethod]
        public void InsBistWithImuStatusBit_RaisesItsImuStatusFaultUntilTheBitClears()
        {
            SystemManagerCore core = new SystemManagerCore(true);
            string job = "InsAlarms" + Guid.NewGuid().ToString("N").Substring(0, 8);
            JobFileManager jobs = (JobFileManager)core.GetJobFileManager();
            jobs.NewJob(job, "INS status alarms", false);
            using (DriverTests.Instrument unit = new DriverTests.Instrument())
            {
                try
                {
                    DeviceUID ins = AddOnShip(core, typeof(INSDeviceUID), new CreateNewDeviceInformation(typeof(Lodestar), unit.PortName, "", false, true));
                    Func<IAlarm> imu = () => ActiveAlarm(core, (int)INSDeviceAlarms.IMUStatus, ins);
                    // A BIST frame: no timestamp, its status block from payload byte 6; status byte 8 bit 0 is the IMU status.
                    Action<bool> bist = bImuFault =>
                    {
                        List<byte> frame = new List<byte> { 0, (byte)LodestarMessages.BIST };
                        byte[] payload = new byte[48];
                        payload[6 + 8] = (byte)(bImuFault ? 1 : 0);
                        frame.AddRange(payload);
                        unit.Send(new DataFormatters().ByteStuffNoCrLf(frame, true).ToArray());
                    };

                    bist(true);
                    Assert.IsTrue(SpinWait.SpinUntil(() => imu() != null, 10000), "the IMU status bit raises its alarm");
                    Assert.AreEqual("INS IMU status fault", imu().Summary);

                    bist(false);
                    Assert.IsTrue(SpinWait.SpinUntil(() => imu() == null, 10000), "a BIST with the bit clear clears it");
                }
                finally
                {
                    jobs.CloseJobOnShutDown();
                    jobs.DeleteJobSynchronous(job);
                    core.Shutdown();
                }
            }
        }

        /// <summary>
        /// Adds a device on the ship as the add-device window adds it.
        /// </summary>
        private static DeviceUID AddOnShip(SystemManagerCore core, Type uidType, CreateNewDeviceInformation information)
        {
            IReferenceFrameManager frames = core.TrackerCore.TrackerInterface.ReferenceFrameManagerInterface;
            ReferenceFrameUID ship = frames.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            DeviceUID uid = null;
            Task add = Task.Run(() => uid = (DeviceUID)frames.Create(ship, uidType, information));
            Assert.IsTrue(add.Wait(20000), "adding the device hangs");
            return uid;
        }

        /// <summary>
        /// The device's active alarm of that type in the core's alarm manager, or null.
        /// </summary>
        private static IAlarm ActiveAlarm(SystemManagerCore core, int nAlarmTypeID, DeviceUID device)
        {
            return (core.GetAlarmManagerUI().GetAlarms() ?? new List<IAlarm>()).SingleOrDefault(a =>
                a.AlarmTypeID == nAlarmTypeID && a.SourceUID.Value == device.Value && a.State == eState.Active);
        }
    }
}
