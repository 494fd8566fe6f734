/*
 * Tests of the event model, the alarm model, observations and usage counters: an event defined in
 * a component's XML is raised, reaches its subscriber, is logged and comes back from GetEvents (the
 * logger is a Moq stand-in); an alarm is raised, acknowledged and cleared with each state change
 * kept and logged; a fire-once alarm fires once; a heading observation is interpolated between two
 * samples; counters are found by alarm severity and survive the counter file's XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Ixmebex.UsageCounters;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using eSeverity = Ixmebex.AlarmModel.eSeverity;

namespace Tests
{
    [TestClass]
    public class EventAlarmObservationTests
    {
        private const string EventXml =
            "<EventIDResFile><Events><Event><ID>101</ID><Type>warning</Type><Msg>Depth {0} m exceeded</Msg></Event></Events></EventIDResFile>";

        private const string AlarmXml =
            "<AlarmIDResFile><Alarms><Alarm><ID>7</ID><DefaultSeverity>Critical</DefaultSeverity><Summary>Battery low on {0}</Summary>" +
            "<Description>Battery of {0} is below its limit</Description><SolutionURL></SolutionURL></Alarm></Alarms></AlarmIDResFile>";

        /// <summary>
        /// A logger that keeps what it is given and hands it back to ReadEvents.
        /// </summary>
        private static Mock<ILogger> RecordingLogger(List<ILoggerDataItem> logged)
        {
            var logger = new Mock<ILogger>();
            logger.Setup(l => l.Log(It.IsAny<IEnumerable<ILoggerDataItem>>()))
                .Callback<IEnumerable<ILoggerDataItem>>(items => logged.AddRange(items));
            logger.Setup(l => l.ReadEvents(It.IsAny<List<PhysicalObjectUID>>(), It.IsAny<List<ReferenceFrameUID>>(), It.IsAny<List<AssociationUID>>(),
                    It.IsAny<IReadDataLimits>(), It.IsAny<eDataRetrievalMethod>(), It.IsAny<int>(), It.IsAny<BaseSuperDelegate>()))
                .Callback<List<PhysicalObjectUID>, List<ReferenceFrameUID>, List<AssociationUID>, IReadDataLimits, eDataRetrievalMethod, int, BaseSuperDelegate>(
                    (s, p, a, limits, method, size, handler) => handler(logger.Object, new List<EventArgs>
                    {
                        new ReceivedLoggerDataEventArgs(logged.Where(i => i.DataItem is IEvent).ToList(), new List<DataItemType> { DataItemType.Event }, true)
                    }))
                .Returns(new DataObjectUID());
            return logger;
        }

        [TestMethod]
        public void Event_FromComponentXml_ReachesSubscriber_AndComesBackFromGetEvents()
        {
            var logged = new List<ILoggerDataItem>();
            var eventManager = new EventManager(RecordingLogger(logged).Object, new TimeProvider());
            eventManager.LoggerAvailable();
            var component = new DataObjectUID();
            eventManager.Register(component, "Depth sensor", "DPT", EventXml);

            var received = new List<IEvent>();
            var gotEvent = new ManualResetEventSlim(false);
            eventManager.SubscribeTo_RxEvents(eEventType.warning, (sender, args) =>
            {
                foreach (ReceivedLoggerDataEventArgs e in args)
                {
                    lock (received)
                    {
                        received.AddRange(e.Data.Select(i => (IEvent)i.DataItem));
                    }
                }
                gotEvent.Set();
            });

            var source = new PhysicalObjectUID();
            eventManager.RaiseEvent(source, new ReferenceFrameUID(), new AssociationUID(), component, 101, new List<string> { "120" });

            Assert.IsTrue(gotEvent.Wait(5000), "subscriber not called");
            Assert.AreEqual(1, received.Count);
            Assert.AreEqual("Depth 120 m exceeded", received[0].Message);
            Assert.AreEqual(eEventType.warning, received[0].EventType);
            Assert.AreEqual(101, received[0].EventID);

            List<ILoggerDataItem> events = eventManager.GetEvents(new List<PhysicalObjectUID> { source }, null, null, new ReadDataLimits());
            Assert.IsNotNull(events);
            Assert.AreEqual(1, events.Count);
            var logged0 = (IEvent)events[0].DataItem;
            Assert.AreEqual("Depth 120 m exceeded", logged0.Message);
            Assert.AreEqual(source, logged0.SourceUID);

            // An event ID the component did not define raises nothing.
            eventManager.RaiseEvent(source, null, null, component, 999, null);
            Assert.AreEqual(1, logged.Count);
        }

        [TestMethod]
        public void Event_WithAFormatItemThatHasAPrecision_IsFormatted()
        {
            var eventManager = new EventManager(RecordingLogger(new List<ILoggerDataItem>()).Object, new TimeProvider());
            eventManager.LoggerAvailable();
            var component = new DataObjectUID();
            eventManager.Register(component, "Depth sensor", "DPT", EventXml.Replace("{0}", "{0:0.00}"));
            var received = new List<IEvent>();
            var gotEvent = new ManualResetEventSlim(false);
            eventManager.SubscribeTo_RxEvents(eEventType.warning, (sender, args) =>
            {
                lock (received)
                {
                    received.AddRange(args.OfType<ReceivedLoggerDataEventArgs>().SelectMany(e => e.Data).Select(i => (IEvent)i.DataItem));
                }
                gotEvent.Set();
            });

            eventManager.RaiseEvent(new PhysicalObjectUID(), null, null, component, 101, new List<string> { "120" });

            Assert.IsTrue(gotEvent.Wait(5000), "subscriber not called");
            Assert.AreEqual("Depth 120 m exceeded", received[0].Message);
        }

        [TestMethod]
        public void Alarm_RaisedAcknowledgedCleared_RecordsEachStateChange()
        {
            var logged = new List<ILoggerDataItem>();
            var alarmManager = new AlarmManager(new TimeProvider());
            alarmManager.UseLogger(RecordingLogger(logged).Object);
            alarmManager.LoggerAvailable();
            var component = new DataObjectUID();
            alarmManager.Register(component, "Power monitor", AlarmXml);
            var source = new PhysicalObjectUID();

            DataObjectUID alarmUID = alarmManager.RaiseAlarm(component, source, null, null, eSeverity.Default, 7, new List<string> { "B1", "B1" });
            Assert.IsNotNull(alarmUID);
            IAlarm alarm = alarmManager.GetAlarm(alarmUID);
            Assert.AreEqual(eState.Active, alarm.State);
            Assert.AreEqual(eSeverity.Critical, alarm.Severity);
            Assert.AreEqual("Battery low on B1", alarm.Summary, "summary parameters come first, then the description's");
            Assert.AreEqual("Battery of B1 is below its limit", alarm.Description);
            Assert.AreEqual(alarmUID, alarmManager.RaiseAlarm(component, source, null, null, eSeverity.Default, 7, new List<string> { "B1", "B1" }), "a repeat raise returns the open alarm");

            alarmManager.AcknowledgeAlarm(alarmUID);
            Assert.AreEqual(eState.Acknowledged, alarm.State);

            alarmManager.ClearAlarm(component, alarmUID, source, 7);
            Assert.AreEqual(eState.Inactive, alarm.State);

            var expected = new[] { (eState.Inactive, eState.Active), (eState.Active, eState.Acknowledged), (eState.Acknowledged, eState.Inactive) };
            var kept = alarm.GetAlarmStateChanges().Cast<IAlarmStateChange>().Select(c => (c.PreviousState, c.NewState)).ToArray();
            CollectionAssert.AreEqual(expected, kept);
            var logs = logged.Select(i => i.DataItem).OfType<IAlarmStateChange>().Select(c => (c.PreviousState, c.NewState)).ToArray();
            CollectionAssert.AreEqual(expected, logs);
            Assert.IsTrue(logged.Any(i => i.DataItem is IAlarm), "the alarm itself is logged");
        }

        [TestMethod]
        public void FireOnceAlarm_FiresOnlyOnce()
        {
            var alarmManager = new AlarmManager(new TimeProvider());
            var component = new DataObjectUID();
            alarmManager.Register(component, "Power monitor", AlarmXml);
            alarmManager.AddToFireOnceAlarmInfoList(7, long.MinValue);
            var source = new PhysicalObjectUID();

            DataObjectUID first = alarmManager.RaiseAlarm(component, source, null, null, eSeverity.Default, 7, new List<string> { "B1", "B1" });
            Assert.IsNotNull(first);
            alarmManager.ClearAlarm(component, first, source, 7);

            Assert.IsNull(alarmManager.RaiseAlarm(component, source, null, null, eSeverity.Default, 7, new List<string> { "B1", "B1" }));
            Assert.IsNotNull(alarmManager.RaiseAlarm(component, new PhysicalObjectUID(), null, null, eSeverity.Default, 7, new List<string> { "B2", "B2" }),
                "another source still fires once");
        }

        [TestMethod]
        public void Alarm_RaisedWithParentAndAssociation_ReachesNewAlarmSubscriber()
        {
            var alarmManager = new AlarmManager(new TimeProvider());
            var component = new DataObjectUID();
            alarmManager.Register(component, "Power monitor", AlarmXml);
            var received = new List<IAlarm>();
            var gotAlarm = new ManualResetEventSlim(false);
            alarmManager.SubscribeToNewAlarmsUpdate((sender, args) =>
            {
                lock (received)
                {
                    received.AddRange(args.OfType<ReceivedAlarmsEventArgs>().SelectMany(e => e.Alarms));
                }
                gotAlarm.Set();
            });

            DataObjectUID alarmUID = alarmManager.RaiseAlarm(component, new PhysicalObjectUID(), new ReferenceFrameUID(), new AssociationUID(), null, null,
                eSeverity.Default, 7, new List<string> { "B1", "B1" });

            Assert.IsNotNull(alarmUID);
            Assert.IsTrue(gotAlarm.Wait(5000), "new-alarm subscriber not called");
            Assert.AreEqual(alarmUID, received.Single().ObsUID);
        }

        [TestMethod]
        public void FireNeverAlarm_ForOneSource_IsNotRaisedFromThatSource()
        {
            var alarmManager = new AlarmManager(new TimeProvider());
            var component = new DataObjectUID();
            alarmManager.Register(component, "Power monitor", AlarmXml);
            var source = new PhysicalObjectUID();
            alarmManager.AddToFireNeverAlarmInfoList(7, source.Value);

            Assert.IsNull(alarmManager.RaiseAlarm(component, source, null, null, eSeverity.Default, 7, new List<string> { "B1", "B1" }));
            Assert.IsNotNull(alarmManager.RaiseAlarm(component, new PhysicalObjectUID(), null, null, eSeverity.Default, 7, new List<string> { "B2", "B2" }),
                "another source still fires");
        }

        [TestMethod]
        public void HeadingObservation_InterpolatesBetweenTwoSamples_AcrossNorth()
        {
            long t0 = new DateTime(2024, 1, 2, 10, 0, 0).Ticks;
            var source = new PhysicalObjectUID();
            var frame = new ReferenceFrameUID();
            var buffer = new InterpolationBuffer(10);
            buffer.Add(new HeadingObs(new HeadingObsUID(), source, frame, new AssociationUID(), new InstrumentTime(t0, 10), 350, true, HeadingType.True));
            buffer.Add(new HeadingObs(new HeadingObsUID(), source, frame, new AssociationUID(), new InstrumentTime(t0 + TimeSpan.TicksPerSecond, 10), 20, true, HeadingType.True));

            var quarter = (IHeadingObs)buffer.GetInterpolatedValue(new InstrumentTime(t0 + TimeSpan.TicksPerSecond / 4, 10), null);
            Assert.IsNotNull(quarter);
            Assert.AreEqual(357.5, quarter.Heading, 1e-9);
            Assert.IsTrue(quarter.Valid);
            var half = (IHeadingObs)buffer.GetInterpolatedValue(new InstrumentTime(t0 + TimeSpan.TicksPerSecond / 2, 10), null);
            Assert.AreEqual(5.0, half.Heading, 1e-9);
        }

        [TestMethod]
        public void ObservationCsvRows_HaveTheirHeadersColumnCount()
        {
            var noise = new NoiseMeasurmentObs(new NoiseObsUID(), new DeviceUID(), null, null, new InstrumentTime(1, 0), 1, 2, 3, 4,
                                               new Dictionary<double, double> { { 20000, -90 }, { 21000, -91 } });
            foreach (IDataItem item in new IDataItem[] { new BeaconSensorObs(), new USBLVectorObs { JxJyJz = new ValidDoubleVector(2) }, noise })
            {
                Assert.AreEqual(item.ToString("csvheader", CommonTime.MinValue).Split(',').Length,
                                item.ToString("csv", CommonTime.MinValue).Split(',').Length, item.GetType().Name);
            }
        }

        [TestMethod]
        public void Clone_KeepsDepthAndAttitudeStandardDeviations()
        {
            var depth = new DepthObs(new DepthObsUID(), new DeviceUID(), null, null, new InstrumentTime(1, 0), 10, true) { SD = 0.5 };
            Assert.AreEqual(0.5, ((IDepthObs)depth.Clone()).SD);
            var fix = new USBLRangeObsExternalAttitude { AttitudeSD = 0.7, AttitudeSrcUID = new DeviceUID() };
            var copy = (USBLRangeObsExternalAttitude)fix.Clone();
            Assert.AreEqual(0.7, copy.AttitudeSD);
            Assert.AreEqual(fix.AttitudeSrcUID, copy.AttitudeSrcUID);
        }

        [TestMethod]
        public void UsageCounters_CountAlarmEventsBySeverity_AndRoundTripAsXml()
        {
            var counters = new Ixmebex.UsageCounters.UsageCounters();
            var raised = new List<NameValue> { new NameValue("EventType", "alarm"), new NameValue("EventID", "0"), new NameValue("Message", "Sv4St1Alarm Raised: Battery low on B1") };
            counters.Increment(Category.Events, raised, 1, new DateTime(2024, 1, 2, 10, 0, 0));
            counters.Increment(Category.Events, raised.Select(v => new NameValue(v.Name, v.Value)).ToList(), 1, new DateTime(2024, 1, 2, 11, 0, 0));
            counters.Increment(Category.Timeouts, new List<NameValue>(), 3, new DateTime(2024, 1, 2, 10, 0, 0));

            var serializer = new XmlSerializer(typeof(Ixmebex.UsageCounters.UsageCounters));
            var writer = new StringWriter();
            serializer.Serialize(writer, counters);
            var read = (Ixmebex.UsageCounters.UsageCounters)serializer.Deserialize(new StringReader(writer.ToString()));

            List<Counter> critical = read.GetAlarmCounters(Ixmebex.UsageCounters.eSeverity.Critical, false, "", false, -2);
            Assert.AreEqual(1, critical.Count);
            Assert.AreEqual(2, critical[0].Count);
            Assert.AreEqual(new DateTime(2024, 1, 2, 11, 0, 0), critical[0].LastTime);
            Assert.AreEqual(0, read.GetAlarmCounters(Ixmebex.UsageCounters.eSeverity.Major, false, "", false, -2).Count);
            Assert.AreEqual(1, read.GetCounters(Category.Events, "alarm", true, "battery", true, 0).Count);
            Assert.AreEqual(3, read.GetCounters(Category.Timeouts, false, "", false, -2).Single().Count);
        }
    }
}
