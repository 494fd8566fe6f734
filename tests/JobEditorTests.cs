/*
 * The subscription proxies and the job editor. The live graph tool's proxy, joined
 * to the frame, filter, job-file and device services as the main window joins it, hooks the device
 * a graph subscribes to and delivers its depth, honours the subscription switch and releases the
 * device on the last unsubscribe; the job editor's proxy hands a tree change in a real
 * reference-frame manager through the UI subscription hub to its client; the analysis graph
 * tool's proxy replays a beacon's depths logged in a SQLite log through the logger's ObsStateExport to
 * its subscriber. The job editor form opens under xvfb on a real job, shows its ship in a
 * spatial editor tab, and adds and deletes a depth alarm from its job tree through its own proxy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.DAT;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Filters;
using Ixmebex.Geodesy;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Admin;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Scheduler;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class JobEditorTests
    {
        private static ReferenceFrameManager NewJob()
        {
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            var rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
            rfm.New();
            return rfm;
        }

        private static bool PumpUntil(Func<bool> done)
        {
            for (int i = 0; i < 300 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return done();
        }

        private static List<EventArgs> Batch(DepthDeviceUID source, double depth)
        {
            var obs = new DepthObs(new DepthObsUID(), source, null, null, PCInstrumentTime.Now, depth, true);
            return new List<EventArgs> { new DeviceObservationEventArgs(new List<IDataItem> { obs }) };
        }

        [TestMethod]
        public void LiveGraphProxy_DeliversADeviceDepth_UnderItsSwitch_AndReleasesTheDevice()
        {
            var depthSensor = new DepthDeviceUID();
            BaseSuperDelegate deviceHandler = null;
            var device = new Mock<IDevice>();
            device.Setup(d => d.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((d, rate) => deviceHandler = d).Returns(true);
            var devices = new Mock<IDeviceProvider>();
            devices.Setup(p => p.GetDevice(depthSensor)).Returns(device.Object);
            var switches = new SubscriptionControlDictionary();

            var proxy = new LiveGraphToolSubscriptionProxy();
            proxy.Initialize(NewJob(), new Mock<IFilterManager>().Object, new Mock<IJobFileManager>().Object, devices.Object,
                new TimeProvider(), new Mock<IUserTransactionLog>().Object, switches);

            var received = new List<ObservationDataEventArgs>();
            ObservationDataDelegate graph = (s, e) => received.Add(e);
            var source = new ObservationSubscriptionSource(depthSensor, EObservationType.DepthObservable, EObservationSubType.DepthObservable, null);
            proxy.SubscribeTo_Observation(graph, source, 4.0);
            device.Verify(d => d.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), 250), Times.Once(), "4 Hz asks the device for 250 ms");

            deviceHandler(device.Object, Batch(depthSensor, 42.5));
            Assert.AreEqual(1, received.Count, "the graph gets the device's depth");
            Assert.AreEqual(42.5, received[0].Values.Single());
            Assert.AreEqual(source, received[0].Source);
            Assert.AreNotEqual(CommonTime.MinValue, received[0].TimeStamp);

            switches["Allow_LG_DeviceObservationsHandler"] = false;
            deviceHandler(device.Object, Batch(depthSensor, 43.0));
            Assert.AreEqual(1, received.Count, "a switched-off feed delivers nothing");
            switches["Allow_LG_DeviceObservationsHandler"] = true;

            proxy.UnSubscribeTo_Observation(graph, source);
            device.Verify(d => d.UnSubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>()), Times.Once(), "the last unsubscribe releases the device");
            deviceHandler(device.Object, Batch(depthSensor, 44.0));
            Assert.AreEqual(1, received.Count);
        }

        [TestMethod]
        public void LiveGraphProxy_SendsAVehiclePosition_OnlyToTheTypeOfItsFilter_WithZUp()
        {
            var ship = new ShipReferenceFrameUID();
            var origin = new WayPointReferenceFrameUID();
            DataObjectUID kalman = new DataObjectUID(), leastSquares = new DataObjectUID();
            BaseSuperDelegate positions = null;
            var filters = new Mock<IFilterManager>();
            filters.Setup(f => f.GetKalmanID()).Returns(kalman);
            filters.Setup(f => f.GetLeastSquaresID()).Returns(leastSquares);
            filters.Setup(f => f.SubscribeTo_ReferenceFramePositionChanged(It.IsAny<BaseSuperDelegate>(), 0, ship, origin, true, It.IsAny<string>()))
                .Callback<BaseSuperDelegate, long, ReferenceFrameUID, ReferenceFrameUID, bool, string>((d, r, s, w, l, n) => positions = d).Returns(true);
            var proxy = new LiveGraphToolSubscriptionProxy();
            proxy.Initialize(NewJob(), filters.Object, null, null, new TimeProvider(), null, new SubscriptionControlDictionary());

            var kalmanZ = new List<double>();
            var leastSquaresX = new List<double>();
            proxy.SubscribeTo_Observation((s, e) => kalmanZ.Add(e.Values[0]), new ObservationSubscriptionSource(ship, EObservationType.KalmanZPosition, EObservationSubType.ZPosition, origin), 0);
            proxy.SubscribeTo_Observation((s, e) => leastSquaresX.Add(e.Values[0]), new ObservationSubscriptionSource(ship, EObservationType.XPosition, EObservationSubType.XPosition, origin), 0);
            filters.Verify(f => f.SubscribeTo_ReferenceFramePositionChanged(It.IsAny<BaseSuperDelegate>(), 0, ship, origin, true, It.IsAny<string>()), Times.Once(), "one upstream hook per source and frame");

            var fix = new GridPositionObs(new GridPositionObsUID(), ship, ship, null, PCInstrumentTime.Now, 3.0, true, 4.0, true, 12.5, true) { FilterUID = kalman };
            positions(filters.Object, new List<EventArgs> { new ReferenceFramePositionChangedEventArgs(fix, origin, false, false, null) });
            CollectionAssert.AreEqual(new[] { -12.5 }, kalmanZ, "a Kalman fix reaches the Kalman Z subscription, Z up");
            Assert.AreEqual(0, leastSquaresX.Count, "a Kalman fix is not a least-squares X");

            fix = new GridPositionObs(new GridPositionObsUID(), ship, ship, null, PCInstrumentTime.Now, 3.0, true, 4.0, true, 12.5, true) { FilterUID = leastSquares };
            positions(filters.Object, new List<EventArgs> { new ReferenceFramePositionChangedEventArgs(fix, origin, false, false, null) });
            CollectionAssert.AreEqual(new[] { 3.0 }, leastSquaresX);
            Assert.AreEqual(1, kalmanZ.Count);
        }

        [TestMethod]
        public void JobEditorProxy_HandsATreeChangeThroughTheHub_UntilUnsubscribed()
        {
            ReferenceFrameManager rfm = NewJob();
            var hub = new UISubscriptionHub { ReferenceFrameManager = rfm, SubscriptionControl = new SubscriptionControlDictionary() };
            var proxy = new JobEditorSubscriptionProxy(hub, null, rfm, null, new Mock<IJobFileManager>().Object, null, null);

            var trees = new List<BaseUIDTree>();
            JobUIDTreeChangedDelegate client = (s, tree) => { lock (trees) trees.Add(tree); };
            proxy.SubscribeTo_JobUIDTreeChanged(client);
            ReferenceFrameUID alarm = proxy.CreateReferenceFrame(null, typeof(DepthThresholdReferenceFrameUID));
            Assert.IsNotNull(rfm.GetReferenceFrame(alarm), "the frame is made in the job");
            Assert.IsTrue(PumpUntil(() => { lock (trees) return trees.Any(t => t.FindNodeByTreeUID(alarm) != null); }), "the client gets the tree with the new frame");

            proxy.UnSubscribeTo_JobUIDTreeChanged(client);
            Thread.Sleep(200);
            int seen;
            lock (trees) seen = trees.Count;
            proxy.DeleteReferenceFrame(alarm);
            Assert.IsNull(rfm.GetReferenceFrame(alarm));
            Thread.Sleep(500);
            lock (trees) Assert.AreEqual(seen, trees.Count, "an unsubscribed client gets no more trees");
        }

        [TestMethod]
        public void AnalysisProxy_ReplaysLoggedDepths_ToItsSubscriber()
        {
            DateTime t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            string folder = Path.Combine(Path.GetTempPath(), "JobEditorTests_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                var core = new LoggerCore();
                IRepositoryDetails rep = new RepositoryDetails("Job", "Job_1", folder, eLogType.eDataLog, eRepositoryType.SQLite) { Index = 1 };
                Assert.IsTrue(new RepositoryAdmin(eRepositoryType.SQLite).CreateRepositoryFile(rep, true));
                ILoggerRepository repository = core.LoggerInterface.LoggerRepositoryInterface;
                Assert.IsTrue(repository.AddRepository(rep, false));
                rep.DTOpened = new CommonTime(t0.AddMinutes(-1));
                Assert.IsTrue(repository.SetActiveRepository(rep));
                Assert.IsTrue(repository.StartLogging());

                var beacon = new BeaconDeviceUID();
                var depths = new List<ILoggerDataItem>();
                for (int i = 0; i < 5; i++)
                {
                    var obs = new DepthObs(new DepthObsUID(), beacon, null, null, new InstrumentTime(t0.AddSeconds(i).Ticks, 1), 10.0 + i, true);
                    depths.Add(new LoggerDataItem(obs, new CommonTime(t0.AddSeconds(i))));
                }
                core.LoggerInterface.Log(depths);
                Thread.Sleep(1000);

                var proxy = new AnalysisGraphToolSubscriptionProxy(null, null, null, core.LoggerInterface, new TimeProvider(), t0.AddSeconds(-1), t0.AddSeconds(10));
                var values = new List<double>();
                var source = new ObservationSubscriptionSource(beacon, EObservationType.EObservationType_Depth, EObservationSubType.EObservationSubType_Depth, null);
                proxy.SubscribeTo_Observation((s, e) => { lock (values) values.Add(e.Values[0]); }, source, 0);
                Assert.IsTrue(PumpUntil(() => { lock (values) return values.Count == 5; }), "logged depths replayed: " + string.Join(",", values));
                CollectionAssert.AreEqual(new[] { 10.0, 11.0, 12.0, 13.0, 14.0 }, values.ToArray());
                core.LoggerInterface.LoggerRepositoryInterface.StopLogging();
            }
            finally
            {
                try { Directory.Delete(folder, true); } catch (IOException) { }
            }
        }

        [TestMethod]
        public void ObsStateExport_GoesOnReplaying_WhenTheNextBatchArrivesAfterTheReplayCaughtUp()
        {
            DateTime t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var beacon = new BeaconDeviceUID();
            BaseSuperDelegate read = null;
            var logger = new Mock<ILogger>();
            logger.Setup(l => l.Read(It.IsAny<DataItemType>(), It.IsAny<PhysicalObjectUID>(), It.IsAny<ReferenceFrameUID>(), It.IsAny<AssociationUID>(),
                                     It.IsAny<IReadDataLimits>(), It.IsAny<eDataRetrievalMethod>(), It.IsAny<int>(), It.IsAny<BaseSuperDelegate>()))
                .Callback<DataItemType, PhysicalObjectUID, ReferenceFrameUID, AssociationUID, IReadDataLimits, eDataRetrievalMethod, int, BaseSuperDelegate>((t, s, p, a, l, m, n, h) => read = h)
                .Returns(new DataObjectUID());
            var export = new Ixmebex.DataExport.ObsStateExport(logger.Object);
            export.AddDataToRetrieve(new Ixmebex.DataExport.RetrieveDataParams("Depth", DataItemType.DepthObs, beacon, null, null,
                new ReadDataLimits(new CommonTime(t0.AddSeconds(-1)), new CommonTime(t0.AddSeconds(10)), 0)) { UseAsReferenceBuffer = true });
            var values = new List<double>();
            export.SetDataHandler((s, args) => { foreach (Ixmebex.DataExport.ReceivedStateDataEventArgs e in args) lock (values) values.Add(((DepthObs)e.Data["Depth"].DataItem).Depth); });
            Assert.IsNotNull(export.ExportData(null));
            Func<int, int, bool, List<EventArgs>> batch = (from, to, last) => new List<EventArgs> { new ReceivedLoggerDataEventArgs(Enumerable.Range(from, to - from)
                .Select(i => (ILoggerDataItem)new LoggerDataItem(new DepthObs(new DepthObsUID(), beacon, null, null, new InstrumentTime(t0.AddSeconds(i).Ticks, 1), 10.0 + i, true),
                                                                 new CommonTime(t0.AddSeconds(i)))).ToList(), null, last) };

            // The replay catches up with the first batch before the logger delivers the second.
            read(null, batch(0, 3, false));
            Thread.Sleep(1000);
            read(null, batch(3, 5, true));
            Assert.IsTrue(PumpUntil(() => { lock (values) return values.Count == 5; }), "replayed: " + string.Join(",", values));
            CollectionAssert.AreEqual(new[] { 10.0, 11.0, 12.0, 13.0, 14.0 }, values.ToArray());
        }

        [TestMethod]
        public void JobEditor_AddsAndDeletesADepthAlarm_FromItsJobTree()
        {
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID ship = rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID)).Single();
            var jobFiles = new Mock<IJobFileManager> { DefaultValue = DefaultValue.Mock };
            jobFiles.Setup(j => j.JobState).Returns(JobState.Loaded);
            jobFiles.Setup(j => j.LastJobName).Returns("Job");
            var system = new Mock<ISystemManagerCore> { DefaultValue = DefaultValue.Mock };
            system.Setup(s => s.GetJobFileManager()).Returns(jobFiles.Object);
            var hub = new UISubscriptionHub { ReferenceFrameManager = rfm, SystemManager = system.Object, SubscriptionControl = new SubscriptionControlDictionary() };
            var host = new Mock<IMainUIHost> { DefaultValue = DefaultValue.Mock };
            var transactions = new List<string>();
            var log = new Mock<IUserTransactionLog>();
            log.Setup(l => l.LogUserTransaction(It.IsAny<string>(), It.IsAny<string>())).Callback<string, string>((c, t) => transactions.Add(c));

            using (var editor = new NavJobEditorForm())
            {
                editor.Subscribe(host.Object, rfm, new Mock<IGeodesyManager> { DefaultValue = DefaultValue.Mock }.Object,
                    new Mock<IFilterManager> { DefaultValue = DefaultValue.Mock }.Object, new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object,
                    system.Object, new Mock<IScheduler> { DefaultValue = DefaultValue.Mock }.Object, hub, host.Object, log.Object,
                    new Mock<ITrackerCore> { DefaultValue = DefaultValue.Mock }.Object);
                editor.Show();
                PumpUntil(() => false);

                var tabs = Field<NavTabControl>(editor, "m_SpatialEditorTabControl");
                Assert.IsTrue(tabs.Controls.Cast<Control>().Any(p => p.Text == rfm.GetReferenceFrame(ship).GetName()), "the ship has its spatial editor tab");

                TreeView view = Field<TreeView>(Field<JobTreeView>(editor, "m_JobTree"), "m_TreeView");
                Func<Func<BaseUIDNode, bool>, JobTreeNode> find = match => Flatten(view.Nodes).FirstOrDefault(n => n.BaseUIDNode != null && match(n.BaseUIDNode));

                JobTreeNode alarmsRoot = find(n => n is DepthThresholdsRootUIDNode);
                Assert.IsNotNull(alarmsRoot, "no depth alarms node");
                MenuItem(alarmsRoot.ContextMenuStrip, "DepthAlarm", "Add").PerformClick();
                ReferenceFrameUID alarm = rfm.GetAllReferenceFrames().SingleOrDefault(uid => uid is DepthThresholdReferenceFrameUID);
                Assert.IsNotNull(alarm, "the depth alarm was not created in the job");
                Assert.IsTrue(PumpUntil(() => find(n => n.TreeNodeUID == alarm) != null), "the added depth alarm is not shown");
                CollectionAssert.Contains(transactions, "Add Depth Alarm");

                editor.ShowItem(alarm);
                Assert.IsTrue(PumpUntil(() => editor.SelectedObjectUID == alarm), "selecting it in the tree makes it the editor's object");

                MenuItem(find(n => n.TreeNodeUID == alarm).ContextMenuStrip, "", "Delete").PerformClick();
                Assert.IsNull(rfm.GetReferenceFrame(alarm), "the depth alarm is still in the job");
                Assert.IsTrue(PumpUntil(() => find(n => n.TreeNodeUID == alarm) == null), "the deleted depth alarm is still shown");
                CollectionAssert.Contains(transactions, "Delete Depth Alarm");
                editor.UnSubscribe();
                editor.Close();
            }
        }

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static IEnumerable<JobTreeNode> Flatten(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                if (node is JobTreeNode jobNode)
                {
                    yield return jobNode;
                }
                foreach (JobTreeNode child in Flatten(node.Nodes))
                {
                    yield return child;
                }
            }
        }

        private static ToolStripItem MenuItem(ContextMenuStrip menu, string part, string verb)
        {
            Assert.IsNotNull(menu, "the node has no context menu");
            ToolStripItem item = menu.Items.Cast<ToolStripItem>().FirstOrDefault(i =>
                i.Text.IndexOf(verb, StringComparison.OrdinalIgnoreCase) >= 0 && i.Name.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0);
            Assert.IsNotNull(item, verb + " " + part + " not in: " + string.Join(", ", menu.Items.Cast<ToolStripItem>().Select(i => i.Name + "=" + i.Text)));
            return item;
        }

        [TestMethod]
        public void SpatialEditor_Paints_WhileItsRootFrameIsMissing()
        {
            using (var editor = new SpatialEditor { Size = new System.Drawing.Size(200, 200), ThisSpatialEditorReferenceFrameUID = new ShipReferenceFrameUID() })
            using (var bmp = new System.Drawing.Bitmap(200, 200))
            {
                editor.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, 200, 200));
            }
        }
    }
}
