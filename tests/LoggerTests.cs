/*
 * Tests of the logger's repository on its SQLite type: RepositoryAdmin makes a new repository
 * file from the shipped schema; WriteData writes observations, events and alarms into it;
 * ReadData reads them back by time range, returns nothing for an empty time range and stops a
 * cancelled read before the next repository; lifespan housekeeping has the logger administrator
 * remove an old, offline repository and keeps the active one.
 * A depth read back from SQLite keeps its time stamp and parent frame. A job file in a data set
 * raises no job logging alarm, an XPath read from only a lower bound reads a logged job file, and
 * job files logged in a data set and alone read back by time with their times.
 * Range and USBL range observations with a beacon vector, after one with four nodes, read back
 * with their own nodes and beacon values; USBL vectors keep their validity flags; acceleration,
 * battery, DX matrix, displacement, estimate and observation metrics, heading, MUSBL, navigation
 * quality, pressure, name maps, PRH corrections and events read back by time with their times; an
 * event log line whose message holds a comma parses back to the same message. Salinity, sound
 * speed, speed, temperature, USBL vector, velocity and water current observations (one without
 * beam readings) read back by time too; water current samples keep their availability, age and
 * sample count; a parent offset update reads back and is counted by time. A calibration read
 * completes when a log has no CSV file or is not selected, and an archive of a data log reads back
 * its data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ixmebex.AlarmModel;
using Ixmebex.Data.Calibration;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Helper;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using eSeverity = Ixmebex.AlarmModel.eSeverity;

namespace Tests
{
    [TestClass]
    public class LoggerTests
    {
        private const int RowsPerRepository = 2000;

        private string m_Folder;

        [TestInitialize]
        public void Setup()
        {
            m_Folder = Path.Combine(Path.GetTempPath(), "LoggerTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(m_Folder);
        }

        [TestCleanup]
        public void Cleanup()
        {
            try
            {
                Directory.Delete(m_Folder, true);
            }
            catch (IOException)
            {
            }
        }

        private IRepositoryDetails CreateRepository(string name)
        {
            IRepositoryDetails rep = new RepositoryDetails("Job", name, m_Folder, eLogType.eDataLog, eRepositoryType.SQLite);
            Assert.IsTrue(new RepositoryAdmin(eRepositoryType.SQLite).CreateRepositoryFile(rep, true), "repository created");
            Assert.IsTrue(File.Exists(Path.Combine(m_Folder, name + ".db3")));
            return rep;
        }

        /// <summary>
        /// Waits for the write queue to hand the items to the table buffers, then writes them out.
        /// </summary>
        private static void Flush(WriteData writer)
        {
            Thread.Sleep(1000);
            var written = new ManualResetEventSlim(false);
            writer.AdhocBatchDatabaseUpdate(false, (sender, args) => written.Set());
            Assert.IsTrue(written.Wait(30000), "batch written");
        }

        private static List<ILoggerDataItem> Read(Func<BaseSuperDelegate, DataObjectUID> start)
        {
            var items = new List<ILoggerDataItem>();
            var done = new ManualResetEventSlim(false);
            start((sender, args) =>
            {
                foreach (ReceivedLoggerDataEventArgs e in args.OfType<ReceivedLoggerDataEventArgs>())
                {
                    lock (items)
                    {
                        if (e.Data != null)
                            items.AddRange(e.Data);
                    }
                    if (e.RetrievalComplete)
                        done.Set();
                }
            });
            Assert.IsTrue(done.Wait(30000), "read completed");
            return items;
        }

        private static void WriteDepths(IRepositoryDetails rep, ITimeProvider itp, DateTime t0, int count)
        {
            var writer = new WriteData(new Mock<ILogger>().Object, itp, eRepositoryType.SQLite);
            Assert.IsTrue(writer.SetActiveLog(rep));
            var source = new DeviceUID();
            var depths = new List<ILoggerDataItem>();
            for (int i = 0; i < count; i++)
            {
                var obs = new DepthObs(new DepthObsUID(), source, null, null, new InstrumentTime(t0.AddSeconds(i).Ticks, 1), i, true);
                depths.Add(new LoggerDataItem(obs, new CommonTime(t0.AddSeconds(i))));
            }
            Assert.IsTrue(writer.WriteDataSet(depths));
            Flush(writer);
        }

        private static ILoggerDataItem Job(DateTime t0)
        {
            return new LoggerDataItem(new Ixmebex.Data.JobData(new DataObjectUID(), new InstrumentTime(t0.Ticks, 1), "<Job><Vessel /></Job>"), new CommonTime(t0));
        }

        [TestMethod]
        public void Repository_SQLiteJobInDataSet_RaisesNoJobLogAlarm()
        {
            var alarms = new Mock<IAlarmsAndEvents>();
            var writer = new WriteData(new Mock<ILogger>().Object, new TimeProvider(), eRepositoryType.SQLite) { LoggerAlarmAndEvents = alarms.Object };
            Assert.IsTrue(writer.SetActiveLog(CreateRepository("Job_1")));
            Assert.IsTrue(writer.WriteDataSet(new List<ILoggerDataItem> { Job(new DateTime(2024, 5, 1, 12, 0, 0)) }));
            Flush(writer);
            alarms.Verify(a => a.RaiseAlarm(It.IsAny<PhysicalObjectUID>(), It.IsAny<ReferenceFrameUID>(), It.IsAny<DataObjectUID>(), It.IsAny<eSeverity>(),
                (int)eAlarmID.DB_LOG_JOB_FAIL_ALARM, It.IsAny<List<string>>()), Times.Never());
        }

        [TestMethod]
        public void Repository_SQLiteXPathRead_FromLowerBoundOnly_ReadsTheJobFile()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var reader = WriteAndOpen(w => w.WriteJob(Job(t0)), t0);
            var query = new GenericXPathQueriedXMLData(eRepositoryType.SQLite, "Job", "JobFile", new CommonTime(t0.AddSeconds(-1)), CommonTime.MinValue);
            query.AddXPathQuery("//Missing");
            List<List<object>> rows = null;
            var done = new ManualResetEventSlim(false);
            reader.ReadGenericData(new ReadDataLimits(new CommonTime(t0.AddMinutes(-1)), new CommonTime(t0.AddMinutes(1))), query, (sender, args) =>
            {
                rows = args.OfType<ReceivedGenericDataEventArgs>().First().Data;
                done.Set();
            });
            Assert.IsTrue(done.Wait(30000), "read completed");
            // Only a job file that was read can fail the XPath; with no rows the result stays true.
            Assert.AreEqual(false, rows.Single().Single());
        }

        [TestMethod]
        public void Repository_SQLiteJob_ReadsBackByTimeWithItsTimes()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            ReadData reader = WriteAndOpen(w => w.WriteDataSet(new List<ILoggerDataItem> { Job(t0) }) && w.WriteJob(Job(t0)), t0);
            var around = new ReadDataLimits(new CommonTime(t0.AddSeconds(-1)), new CommonTime(t0.AddSeconds(1)));
            List<ILoggerDataItem> read = Read(h => reader.ReadDataSet(DataItemType.JobData, null, null, null, around, eDataRetrievalMethod.Full, 100, h));
            Assert.AreEqual(2, read.Count, "the job in a data set and the job written alone");
            foreach (ILoggerDataItem job in read)
            {
                Assert.AreEqual("<Job><Vessel /></Job>", ((Ixmebex.Data.JobData)job.DataItem).JobXML);
                Assert.AreEqual(t0.Ticks, job.DataItem.TimeStamp.Ticks);
                Assert.AreEqual(t0, job.CommonTime.DateTime);
            }
        }

        [TestMethod]
        public void Read_Cancelled_StopsBeforeTheNextRepository()
        {
            var itp = new TimeProvider();
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var reader = new ReadData(eRepositoryType.SQLite, itp);
            foreach (string name in new[] { "Job_1", "Job_2", "Job_3" })
            {
                IRepositoryDetails rep = CreateRepository(name);
                WriteDepths(rep, itp, t0, RowsPerRepository);
                rep.DTOpened = new CommonTime(t0.AddMinutes(-1));
                rep.Online = true;
                Assert.IsTrue(reader.AddRepositoryLog(rep));
            }

            var received = new List<ILoggerDataItem>();
            bool completed = false;
            BaseSuperDelegate handler = (sender, args) =>
            {
                foreach (ReceivedLoggerDataEventArgs e in args.OfType<ReceivedLoggerDataEventArgs>())
                {
                    lock (received)
                    {
                        received.AddRange(e.Data);
                    }
                    completed |= e.RetrievalComplete;
                }
            };
            var limits = new ReadDataLimits(new CommonTime(t0.AddMinutes(-1)), new CommonTime(t0.AddHours(2)));
            DataObjectUID readUID = reader.ReadDataSet(DataItemType.DepthObs, null, null, null, limits, eDataRetrievalMethod.Buffered, 100, handler);
            reader.ReadThreadCancel(readUID);

            Thread.Sleep(5000);
            Assert.IsFalse(completed, "a cancelled read does not complete");
            Assert.IsTrue(received.Count < 3 * RowsPerRepository, "the read stopped before the last repository");
        }

        [TestMethod]
        public void HouseKeeping_Lifespan_RemovesOldOfflineRepository()
        {
            var time = new Mock<ITimeProvider>();
            time.Setup(t => t.GetApproximateCommonTime()).Returns(() => new CommonTime(DateTime.Now));
            ITimeProvider itp = time.Object;
            IRepositoryDetails oldRep = CreateRepository("Job_1");
            IRepositoryDetails activeRep = CreateRepository("Job_2");
            oldRep.Index = 1;
            oldRep.Online = false;
            oldRep.DTClosed = new CommonTime(DateTime.Now.AddDays(-10));
            activeRep.Index = 2;
            activeRep.Online = true;

            var repositories = new Mock<ILoggerRepository>();
            repositories.Setup(r => r.GetOnlineRepositoryDetails(eLogType.eDataLog)).Returns(new List<IRepositoryDetails> { activeRep });
            repositories.Setup(r => r.GetOfflineRepositoryDetails(eLogType.eDataLog)).Returns(new List<IRepositoryDetails> { oldRep });
            repositories.Setup(r => r.GetActiveRepository(eLogType.eDataLog)).Returns(activeRep);
            repositories.Setup(r => r.GetRepositoryDetails(eLogType.eDataLog)).Returns(new List<IRepositoryDetails> { oldRep, activeRep });
            repositories.Setup(r => r.RemoveRepository(oldRep)).Returns(true);
            var logger = new Mock<ILogger>();
            logger.SetupGet(l => l.LoggerRepositoryInterface).Returns(repositories.Object);
            var admin = new LoggerAdmin(logger.Object, itp) { RepositoryType = eRepositoryType.SQLite };
            logger.SetupGet(l => l.LoggerAdminInterface).Returns(admin);

            // The housekeeper is internal to the logger: it is built as the administrator builds
            // it, with a one-day lifespan online and offline and no count limits (no log age).
            Type houseKeepingType = typeof(LoggerAdmin).Assembly.GetType("Ixmebex.NLogger.Admin.HouseKeeping");
            object houseKeeping = Activator.CreateInstance(houseKeepingType, eLogType.eDataLog, TimeSpan.FromHours(1), eHouseKeepingMethod.Lifespan,
                TimeSpan.FromDays(1), TimeSpan.FromDays(1), (short)0, (short)0, TimeSpan.Zero, m_Folder, itp);
            houseKeepingType.GetProperty("LoggerInterface").SetValue(houseKeeping, logger.Object);
            Assert.IsTrue((bool)houseKeepingType.GetMethod("AdhocHouseKeepingSessionImpl").Invoke(houseKeeping, null));

            repositories.Verify(r => r.RemoveRepository(oldRep), Times.Once());
            repositories.Verify(r => r.RemoveRepository(activeRep), Times.Never());
        }

        // The administrator gives the event log monitor its switch size in bytes (5 MB); an event
        // CSV of 6 MB is past it, so the monitor asks for a new CSV file.
        [TestMethod]
        public void EventLogMonitor_SizeSwitch_RequestsNewCsvPastConfiguredSize()
        {
            const long nMB = 1024 * 1024;
            IRepositoryDetails rep = new RepositoryDetails("Job", "Job_Events_1", m_Folder, eLogType.eEventLog, eRepositoryType.SQLite);
            using (FileStream fs = File.Create(Path.Combine(m_Folder, "Job_Events_1.csv")))
            {
                fs.SetLength(6 * nMB);
            }
            var requested = new ManualResetEventSlim(false);
            BaseSuperDelegate handler = (sender, args) =>
            {
                if (args.OfType<LogEventArgs>().Any(a => a.LogEvent == eLogEvent.NewCsv))
                {
                    requested.Set();
                }
            };
            Type monitorsType = typeof(LoggerAdmin).Assembly.GetType("Ixmebex.NLogger.Admin.Monitors");
            object monitors = Activator.CreateInstance(monitorsType, (BaseSuperDelegate)((sender, args) => { }), new TimeProvider());
            try
            {
                Assert.IsTrue((bool)monitorsType.GetMethod("CreateLogMonitor").Invoke(monitors,
                    new object[] { rep, TimeSpan.FromMinutes(5), eAutoSwitchMethod.Size, TimeSpan.FromDays(1), 5 * nMB, 10 * nMB, handler }));
                Assert.IsTrue(requested.Wait(10000), "a new CSV file is requested");
            }
            finally
            {
                monitorsType.GetMethod("StopMonitors").Invoke(monitors, null);
            }
        }

        [TestMethod]
        public void Repository_WriteObservationsEventsAlarms_ReadBackByTimeRange()
        {
            IRepositoryDetails rep = CreateRepository("Job_1");
            var itp = new TimeProvider();
            var writer = new WriteData(new Mock<ILogger>().Object, itp, eRepositoryType.SQLite);
            Assert.IsTrue(writer.SetActiveLog(rep));

            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var source = new DeviceUID();
            var depths = new List<ILoggerDataItem>();
            for (int i = 0; i < 5; i++)
            {
                var obs = new DepthObs(new DepthObsUID(), source, null, null, new InstrumentTime(t0.AddSeconds(i).Ticks, 1), 10.0 + i, true);
                depths.Add(new LoggerDataItem(obs, new CommonTime(t0.AddSeconds(i))));
            }
            Assert.IsTrue(writer.WriteDataSet(depths));
            var evt = new Event(source, null, null, eEventType.warning, "Depth limit", false);
            evt.TimeStamp = new InstrumentTime(t0.AddSeconds(2).Ticks, 1);
            Assert.IsTrue(writer.WriteEvent(new LoggerDataItem(evt, new CommonTime(t0.AddSeconds(2)))));
            var alarm = new Alarm(source, null, null, null, 7, new InstrumentTime(t0.AddSeconds(3).Ticks, 1), eSeverity.Critical, "Battery low", "Battery below limit", "");
            Assert.IsTrue(writer.WriteAlarm(new LoggerDataItem(alarm, new CommonTime(t0.AddSeconds(3)))));
            Flush(writer);

            rep.DTOpened = new CommonTime(t0.AddMinutes(-1));
            rep.Online = true;
            var reader = new ReadData(eRepositoryType.SQLite, itp);
            Assert.IsTrue(reader.AddRepositoryLog(rep));
            var limits = new ReadDataLimits(new CommonTime(t0.AddSeconds(1)), new CommonTime(t0.AddSeconds(3)));
            List<ILoggerDataItem> readDepths = Read(h => reader.ReadDataSet(DataItemType.DepthObs, null, null, null, limits, eDataRetrievalMethod.Full, 100, h));
            CollectionAssert.AreEquivalent(new[] { 11.0, 12.0, 13.0 }, readDepths.Select(d => ((DepthObs)d.DataItem).Depth).ToArray());

            List<ILoggerDataItem> events = Read(h => reader.ReadEvents(null, null, null, new ReadDataLimits(new CommonTime(t0), new CommonTime(t0.AddSeconds(5))), eDataRetrievalMethod.Full, 100, h));
            Assert.AreEqual("Depth limit", ((IEvent)events.Single().DataItem).Message);

            List<ILoggerDataItem> alarms = Read(h => reader.ReadAlarms(null, null, null, null, new ReadDataLimits(new CommonTime(t0), new CommonTime(t0.AddSeconds(5))), eDataRetrievalMethod.Full, 100, h));
            Assert.AreEqual("Battery low", ((IAlarm)alarms.Single().DataItem).Summary);

            var empty = new ReadDataLimits(new CommonTime(t0.AddHours(1)), new CommonTime(t0.AddHours(2)));
            Assert.AreEqual(0, Read(h => reader.ReadDataSet(DataItemType.DepthObs, null, null, null, empty, eDataRetrievalMethod.Full, 100, h)).Count);
        }

        [TestMethod]
        public void Repository_SQLiteRead_KeepsTimeStampAndParent()
        {
            IRepositoryDetails rep = CreateRepository("Job_1");
            var itp = new TimeProvider();
            var writer = new WriteData(new Mock<ILogger>().Object, itp, eRepositoryType.SQLite);
            Assert.IsTrue(writer.SetActiveLog(rep));
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var parent = new VehicleReferenceFrameUID();
            var obs = new DepthObs(new DepthObsUID(), new DeviceUID(), parent, null, new InstrumentTime(t0.Ticks, 1), 42.0, true);
            Assert.IsTrue(writer.WriteDataSet(new List<ILoggerDataItem> { new LoggerDataItem(obs, new CommonTime(t0)) }));
            Flush(writer);

            rep.DTOpened = new CommonTime(t0.AddMinutes(-1));
            rep.Online = true;
            var reader = new ReadData(eRepositoryType.SQLite, itp);
            Assert.IsTrue(reader.AddRepositoryLog(rep));
            var around = new ReadDataLimits(new CommonTime(t0.AddMinutes(-1)), new CommonTime(t0.AddMinutes(1)));
            DepthObs read = (DepthObs)Read(h => reader.ReadDataSet(DataItemType.DepthObs, null, null, null, around, eDataRetrievalMethod.Full, 100, h)).Single().DataItem;
            Assert.AreEqual(t0.Ticks, read.TimeStamp.Ticks);
            Assert.IsInstanceOfType(read.ParentUID, typeof(VehicleReferenceFrameUID));
            Assert.AreEqual(parent.Value, read.ParentUID.Value);

            var before = new ReadDataLimits(new CommonTime(t0.AddHours(-2)), new CommonTime(t0.AddHours(-1)));
            Assert.AreEqual(0, Read(h => reader.ReadDataSet(DataItemType.DepthObs, null, null, null, before, eDataRetrievalMethod.Full, 100, h)).Count);
        }

        private List<ILoggerDataItem> WriteAndReadBack(List<ILoggerDataItem> items, DataItemType type, DateTime t0)
        {
            var reader = WriteAndOpen(w => w.WriteDataSet(items), t0);
            var around = new ReadDataLimits(new CommonTime(t0.AddMinutes(-1)), new CommonTime(t0.AddMinutes(1)));
            return Read(h => reader.ReadDataSet(type, null, null, null, around, eDataRetrievalMethod.Full, 100, h));
        }

        // Writes one Job_1 repository with the given call and opens it for reading from a minute before t0.
        private ReadData WriteAndOpen(Func<WriteData, bool> write, DateTime t0)
        {
            IRepositoryDetails rep = CreateRepository("Job_1");
            var itp = new TimeProvider();
            var writer = new WriteData(new Mock<ILogger>().Object, itp, eRepositoryType.SQLite);
            Assert.IsTrue(writer.SetActiveLog(rep));
            Assert.IsTrue(write(writer));
            Flush(writer);

            rep.DTOpened = new CommonTime(t0.AddMinutes(-1));
            rep.Online = true;
            var reader = new ReadData(eRepositoryType.SQLite, itp);
            Assert.IsTrue(reader.AddRepositoryLog(rep));
            return reader;
        }

        // A range observation with two or four relay nodes and an optional beacon vector.
        private static RangeObs Range(DateTime t, int nodes, BeaconVectorObs bvo)
        {
            TimeSpan tat = TimeSpan.FromMilliseconds(5);
            var range = new RangeObs(new RangeObsUID(), new DeviceUID(), null, null, new InstrumentTime(t.Ticks, 1), TimeSpan.FromMilliseconds(100), true, 1.0, 2.0, 0.0,
                TimeSpan.FromMilliseconds(10), TimeSpan.Zero, new DeviceUID(), tat, null, null, new DeviceUID(), tat, null, null,
                nodes > 2 ? new DeviceUID() : null, tat, null, null, nodes > 2 ? new DeviceUID() : null, tat, null, null, 3);
            range.BeaconVectorObs = bvo;
            return range;
        }

        private static BeaconVectorObs Beacon()
        {
            var bvo = new BeaconVectorObs { SoundVelocity = 1500.0 };
            bvo.Diagnostics.SignalToNoiseValue = 12.0;
            bvo.Diagnostics.InterferenceLevelValue = 7;
            bvo.Vector.Jx = 0.1;
            bvo.Vector.Jy = 0.2;
            bvo.Vector.Jz = 0.9;
            bvo.Vector.FrequencyHz = 25000.0;
            bvo.Vector.QJSum = 1.0;
            bvo.Vector.DirectionSD = 1.5;
            return bvo;
        }

        // A four-node range followed in the same bucket by a two-node range with a beacon vector:
        // both are written, and the second reads back with its own two nodes and beacon values.
        [TestMethod]
        public void Repository_SQLiteRangeObs_BeaconVectorAfterFourNodes_ReadsBackOwnNodesAndBeacon()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            RangeObs four = Range(t0, 4, null);
            RangeObs two = Range(t0.AddSeconds(1), 2, Beacon());
            List<ILoggerDataItem> read = WriteAndReadBack(new List<ILoggerDataItem> { new LoggerDataItem(four, new CommonTime(t0)), new LoggerDataItem(two, new CommonTime(t0.AddSeconds(1))) }, DataItemType.RangeObs, t0);

            Assert.AreEqual(2, read.Count);
            RangeObs readTwo = read.Select(i => (RangeObs)i.DataItem).Single(r => r.ObsUID.Value == two.ObsUID.Value);
            Assert.AreEqual(2, readTwo.Nodes.Count);
            Assert.AreEqual(1.5, readTwo.BeaconVectorObs.Vector.DirectionSD);
        }

        [TestMethod]
        public void Repository_SQLiteUSBLRangeObs_BeaconVectorAfterFourNodes_ReadsBackOwnNodesAndInterference()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var vector = new USBLVectorObs(new USBLVectorObsUID(), new DeviceUID(), null, null, new InstrumentTime(t0.Ticks, 1), 0.1, 0.2, 0.9, true, true, true, 25000.0, 1.0, 10, 0.5);
            var four = new USBLRangeObs(new USBLRangeObsUID(), new DeviceUID(), null, null, new InstrumentTime(t0.Ticks, 1), Range(t0, 4, null), vector, 0.0, 0.0, 3);
            var two = new USBLRangeObs(new USBLRangeObsUID(), new DeviceUID(), null, null, new InstrumentTime(t0.AddSeconds(1).Ticks, 1), Range(t0, 2, Beacon()), vector, 0.0, 0.0, 3);
            List<ILoggerDataItem> read = WriteAndReadBack(new List<ILoggerDataItem> { new LoggerDataItem(four, new CommonTime(t0)), new LoggerDataItem(two, new CommonTime(t0.AddSeconds(1))) }, DataItemType.USBLRangeObs, t0);

            USBLRangeObs readTwo = read.Select(i => (USBLRangeObs)i.DataItem).Single(r => r.ObsUID.Value == two.ObsUID.Value);
            Assert.AreEqual(2, readTwo.Nodes.Count);
            Assert.AreEqual(7, readTwo.BeaconVectorObs.Diagnostics.InterferenceLevelValue);
        }

        [TestMethod]
        public void Repository_SQLiteUSBLVectorObs_KeepsValidityFlags()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var obs = new USBLVectorObs(new USBLVectorObsUID(), new DeviceUID(), null, null, new InstrumentTime(t0.Ticks, 1), 0.1, 0.2, 0.9, true, false, true, 25000.0, 1.0, 10, 0.5);
            var read = (USBLVectorObs)WriteAndReadBack(new List<ILoggerDataItem> { new LoggerDataItem(obs, new CommonTime(t0)) }, DataItemType.USBLVectorObs, t0).Single().DataItem;
            CollectionAssert.AreEqual(new[] { true, false, true }, read.JxJyJz.ValidArray);
        }

        // Each type is read back by a time range from its own SQLite table, with its instrument
        // time to the tick and its record time.
        [TestMethod]
        public void Repository_SQLiteObservationTypes_ReadBackByTimeWithTheirTimes()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var source = new DeviceUID();
            var it = new InstrumentTime(t0.AddMilliseconds(1500).Ticks, 1);
            var items = new Dictionary<DataItemType, IDataItem>
            {
                { DataItemType.AccelerationObs, new AccelerationObs(new AccelerationObsUID(), source, null, null, it, 1, 2, 3, true, true, true) },
                { DataItemType.BatteryObs, new BatteryObs(new BatteryObsUID(), source, null, null, it) { Voltage = 12.5 } },
                { DataItemType.DXMatrixObs, new DXMatrixObs(new DXMatrixObsUID(), source, null, null, it) { BiasGyroX = 0.5 } },
                { DataItemType.DisplacementObs, new DisplacementObs(new DisplacementObsUID(), source, null, null, it, 1, true, 2, true, 3, true) },
                { DataItemType.EstimateTrackerMetrics, new Ixmebex.Data.Tracker.EstimateTrackerMetrics(source, null, null, it, DataItemType.DepthObs, new DataObjectUID(), new DataObjectUID(), 1, 2, 3, 4) },
                { DataItemType.ObsTrackerMetrics, new Ixmebex.Data.Tracker.ObsTrackerMetrics(source, null, null, it, DataItemType.DepthObs, new DataObjectUID(), new DataObjectUID(), 1, 2, 3) },
                { DataItemType.HeadingObs, new HeadingObs(new HeadingObsUID(), source, null, null, it, 90, true) },
                { DataItemType.MUSBLObs, new MUSBLObs(new MUSBLObsUID(), source, null, null, it) },
                { DataItemType.NavigationQualityObs, new NavigationQualityObs(new NavQualityObsUID(), source, null, null, it) },
                { DataItemType.PressureObs, new PressureObs(new PressureObsUID(), source, null, null, it, 100, true) },
                { DataItemType.NameUIDMap, new Ixmebex.Data.NameUIDMap(new DataObjectUID(), it, "Beacon 7") },
                { DataItemType.PRHCorrectionData, new Ixmebex.Data.PRHCorrectionData(source, null, null, it, 1, 2, 3) },
                { DataItemType.Event, new Event(source, null, null, eEventType.warning, "Depth limit", false) { TimeStamp = it } },
                { DataItemType.SalinityObs, new SalinityObs(new SalinityObsUID(), source, null, null, it, 35.1, true) },
                { DataItemType.SoundSpeedObs, new SoundSpeedObs(new SoundSpeedObsUID(), source, null, null, it, 1500, true, 10, true, 2, true, 8, true, 35, true) },
                { DataItemType.SpeedObs, new SpeedObs(new SpeedObsUID(), source, null, null, it, 2.5, true) },
                { DataItemType.TemperatureObs, new TemperatureObs(new TemperatureObsUID(), source, null, null, it, 8.5, true) },
                { DataItemType.USBLVectorObs, new USBLVectorObs(new USBLVectorObsUID(), source, null, null, it, 0.1, 0.2, 0.9, true, true, true, 25000.0, 1.0, 10, 0.5) },
                { DataItemType.VelocityObs, new VelocityObs(new VelocityObsUID(), source, null, null, it, 1, true, 2, true, 3, true) },
                { DataItemType.WaterCurrentObs, new WaterCurrentObs(new WaterCurrentObsUID(), source, null, null, it) },
            };
            ReadData reader = WriteAndOpen(w => w.WriteDataSet(items.Values.Select(i => (ILoggerDataItem)new LoggerDataItem(i, new CommonTime(t0.AddSeconds(2)))).ToList()), t0);
            var limits = new ReadDataLimits(new CommonTime(t0.AddSeconds(1)), new CommonTime(t0.AddSeconds(3)));
            foreach (DataItemType type in items.Keys)
            {
                ILoggerDataItem read = Read(h => reader.ReadDataSet(type, null, null, null, limits, eDataRetrievalMethod.Full, 100, h)).Single();
                Assert.AreEqual(items[type].ObsUID.Value, read.DataItem.ObsUID.Value, type.ToString());
                Assert.AreEqual(it.Ticks, read.DataItem.TimeStamp.Ticks, type.ToString());
                Assert.AreEqual(t0.AddSeconds(2), read.CommonTime.DateTime, type.ToString());
            }
        }

        // A calibration read over a log with a leg start, a newer log with no CSV yet and one never
        // opened completes with the start.
        [TestMethod]
        public void ReadCalibrationEvents_LogWithoutCsvOrNotSelected_CompletesWithTheLoggedEvents()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var itp = new TimeProvider();
            var writer = new WriteData(new Mock<ILogger>().Object, itp, eRepositoryType.SQLite);
            Assert.IsTrue(writer.SetActiveLog(CreateRepository("Job_1")));
            var reader = new ReadData(eRepositoryType.SQLite, itp);
            foreach (string name in new[] { "Job_CalibrationEvents_1", "Job_CalibrationEvents_2", "Job_CalibrationEvents_3" })
            {
                IRepositoryDetails rep = new RepositoryDetails("Job", name, m_Folder, eLogType.eCalEventLog, eRepositoryType.SQLite);
                if (name != "Job_CalibrationEvents_3")
                    rep.DTOpened = new CommonTime(t0.AddMinutes(-1));
                Assert.IsTrue(reader.AddRepositoryLog(rep));
                if (name == "Job_CalibrationEvents_1")
                    Assert.IsTrue(writer.SetActiveLog(rep));
            }
            var start = new CalibrationEvent(new DeviceUID(), null, null, itp.ConvertToPCInstrumentTime(new CommonTime(t0)), eCalibrationType.CASIUSTimeBracketStart);
            Assert.IsTrue(writer.WriteDataSet(new List<ILoggerDataItem> { new LoggerDataItem(start, new CommonTime(t0)) }));
            Flush(writer);

            var limits = new ReadDataLimits(new CommonTime(t0.AddMinutes(-1)), new CommonTime(t0.AddMinutes(1)), eDirection.Ascending, eLogType.eCalEventLog, 0);
            ILoggerDataItem read = Read(h => reader.ReadDataSet(DataItemType.CalibrationEvent, null, null, null, limits, eDataRetrievalMethod.Full, 0, h)).Single();
            Assert.AreEqual(eCalibrationType.CASIUSTimeBracketStart, ((CalibrationEvent)read.DataItem).CalibrationType);
        }

        // An archive of a data log is a copy that reads back the logged depths.
        [TestMethod]
        public void ArchiveRepository_SQLite_CopiesTheLoggedData()
        {
            var itp = new TimeProvider();
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            WriteDepths(CreateRepository("Job_1"), itp, t0, 3);
            var admin = new RepositoryAdmin(eRepositoryType.SQLite);
            Assert.IsTrue(admin.ArchiveRepository(new RepositoryDetails("Job", "Job_1", m_Folder, eLogType.eDataLog, eRepositoryType.SQLite), Path.Combine(m_Folder, "Job_1_Archive.db3")), "archived");

            IRepositoryDetails archive = new RepositoryDetails("Job", "Job_1_Archive", m_Folder, eLogType.eDataLog, eRepositoryType.SQLite);
            Assert.IsTrue(admin.GetRepositoryVersion(ref archive), "the archive holds the schema version");

            archive.DTOpened = new CommonTime(t0.AddMinutes(-1));
            archive.Online = true;
            var reader = new ReadData(eRepositoryType.SQLite, itp);
            Assert.IsTrue(reader.AddRepositoryLog(archive));
            var around = new ReadDataLimits(new CommonTime(t0.AddMinutes(-1)), new CommonTime(t0.AddMinutes(1)));
            Assert.AreEqual(3, Read(h => reader.ReadDataSet(DataItemType.DepthObs, null, null, null, around, eDataRetrievalMethod.Full, 100, h)).Count);
        }

        [TestMethod]
        public void Repository_SQLiteWaterCurrentObs_KeepsAvailabilityAgeAndSampleCount()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var obs = new WaterCurrentObs(new WaterCurrentObsUID(), new DeviceUID(), null, null, new InstrumentTime(t0.Ticks, 1));
            obs.WaterCurrentSensorDataCollection = new WaterCurrentSensorDataCollection(new[] { new WaterCurrentSensorData(1, 0.1, 0.01), new WaterCurrentSensorData(2, 0.2, 0.02), new WaterCurrentSensorData(3, 0.3, 0.03) }, false) { Available = true, Age = 5, NumberOfSamples = 7 };
            var read = ((WaterCurrentObs)WriteAndReadBack(new List<ILoggerDataItem> { new LoggerDataItem(obs, new CommonTime(t0)) }, DataItemType.WaterCurrentObs, t0).Single().DataItem).WaterCurrentSensorDataCollection;
            Assert.AreEqual("True 5 7 3", string.Join(" ", read.Available, read.Age, read.NumberOfSamples, read.Current[2].Amplitude));
        }

        // A parent offset update reads back by time with its time and offsets, and is counted by time.
        [TestMethod]
        public void Repository_SQLiteParentOffsetUpdate_ReadsBackAndCountsByTime()
        {
            var t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var update = new Ixmebex.Data.Tracker.RFMParentOffsetUpdate(new DeviceUID(), new ReferenceFrameUID(), new InstrumentTime(t0.Ticks, 1), 1, 2, 3, true, true, true);
            ReadData reader = WriteAndOpen(w => w.WriteDataSet(new List<ILoggerDataItem> { new LoggerDataItem(update, new CommonTime(t0)) }), t0);
            var around = new ReadDataLimits(new CommonTime(t0.AddMinutes(-1)), new CommonTime(t0.AddMinutes(1)));
            var read = (Ixmebex.Data.Tracker.RFMParentOffsetUpdate)Read(h => reader.ReadDataSet(DataItemType.RFMParentOffsetUpdate, null, null, null, around, eDataRetrievalMethod.Full, 100, h)).Single().DataItem;
            Assert.AreEqual(t0.Ticks, read.TimeStamp.Ticks);
            Assert.AreEqual(3.0, read.Z);
            int count = -1;
            var counted = new ManualResetEventSlim(false);
            reader.ReadDataCount(DataItemType.RFMParentOffsetUpdate, null, null, null, around, (sender, args) => { count = args.OfType<ReceivedLoggerDataEventArgs>().First().Count; counted.Set(); });
            Assert.IsTrue(counted.Wait(30000), "count completed");
            Assert.AreEqual(1, count);
        }

        [TestMethod]
        public void EventsLog_LogLineWithCommaInMessage_ParsesBackTheMessage()
        {
            var evt = new Event(new DeviceUID(), null, null, eEventType.warning, "Pump stopped, restarting", false);
            string line = evt.ToString("log", new CommonTime(new DateTime(2024, 5, 1, 12, 0, 0))).Trim();
            var parse = typeof(WriteData).Assembly.GetType("Ixmebex.NLogger.Repository.EventsLog").GetMethod("TryParse_RecordLogString");
            var item = (ILoggerDataItem)parse.Invoke(null, new object[] { line });
            Assert.AreEqual("Pump stopped, restarting", ((IEvent)item.DataItem).Message);
        }
    }
}
