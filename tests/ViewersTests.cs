/*
 * Viewers and panels over the alarm and event models and the reference frames, each opened under
 * xvfb on the program's own objects: the alarms viewer over a real alarm manager shows a
 * raised alarm and acknowledges it when it is selected; the events viewer over a real event
 * manager lists raised events live and finds one by keyword search through the logger (a
 * stand-in that filters as the repository's event log does); the device status panel
 * lights its tiles from device statuses and opens the editor of the chosen device; the job tree
 * over a real reference-frame manager adds and deletes a depth alarm from its context menus
 * and, without a key, offers no reference points. The system manager core and the job
 * editor's proxy are not built: their contracts are mocked onto the real managers, as their
 * own code wires them. Then the status tile's rules (DeviceDictionary) are checked on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Ixmebex.AlarmModel;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.EventModel;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.SystemManager;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Ixmebex.UITools;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using XPTable.Models;
using eSeverity = Ixmebex.AlarmModel.eSeverity;
using LedState = Ixmebex.UIControls.ImageProvider.LedState;

namespace Tests
{
    [TestClass]
    public class ViewersTests
    {
        private const string AlarmXml =
            "<AlarmIDResFile><Alarms><Alarm><ID>7</ID><DefaultSeverity>Critical</DefaultSeverity><Summary>Battery low on {0}</Summary>" +
            "<Description>Battery of {0} is below its limit</Description><SolutionURL></SolutionURL></Alarm></Alarms></AlarmIDResFile>";

        private const string EventXml =
            "<EventIDResFile><Events>" +
            "<Event><ID>101</ID><Type>information</Type><Msg>Pump {0} stopped</Msg></Event>" +
            "<Event><ID>102</ID><Type>warning</Type><Msg>Depth {0} m exceeded</Msg></Event>" +
            "</Events></EventIDResFile>";

        private static T Field<T>(object o, string name)
        {
            return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        private static void Invoke(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        private static bool PumpUntil(Func<bool> condition, int ms = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        /// <summary>
        /// A logger that keeps what it is given and answers event reads and counts as the
        /// repository's event log does: the query's event types, a case-insensitive LIKE on the
        /// message, newest first, from Index for TopN rows.
        /// </summary>
        private static Mock<ILogger> EventLogger(List<ILoggerDataItem> logged)
        {
            Func<IReadDataLimits, List<ILoggerDataItem>> match = limits =>
            {
                lock (logged)
                {
                    return logged.Where(i => i.DataItem is IEvent e
                            && (limits.EventTypes == null || limits.EventTypes.Contains(e.EventType))
                            && (string.IsNullOrEmpty(limits.Like) || (e.Message ?? "").IndexOf(limits.Like, StringComparison.OrdinalIgnoreCase) >= 0))
                        .Reverse().ToList();
                }
            };
            var logger = new Mock<ILogger>();
            logger.Setup(l => l.Log(It.IsAny<IEnumerable<ILoggerDataItem>>()))
                .Callback<IEnumerable<ILoggerDataItem>>(items => { lock (logged) logged.AddRange(items); });
            logger.Setup(l => l.ReadDataCount(DataItemType.Event, It.IsAny<List<PhysicalObjectUID>>(), It.IsAny<List<ReferenceFrameUID>>(), It.IsAny<List<AssociationUID>>(),
                    It.IsAny<IReadDataLimits>(), It.IsAny<BaseSuperDelegate>()))
                .Callback<DataItemType, List<PhysicalObjectUID>, List<ReferenceFrameUID>, List<AssociationUID>, IReadDataLimits, BaseSuperDelegate>(
                    (t, s, p, a, limits, handler) => handler(logger.Object, new List<EventArgs>
                    {
                        new ReceivedLoggerDataEventArgs(match(limits).Count, new List<DataItemType> { DataItemType.Event }, true)
                    }))
                .Returns(new DataObjectUID());
            logger.Setup(l => l.ReadEvents(It.IsAny<List<PhysicalObjectUID>>(), It.IsAny<List<ReferenceFrameUID>>(), It.IsAny<List<AssociationUID>>(),
                    It.IsAny<IReadDataLimits>(), It.IsAny<eDataRetrievalMethod>(), It.IsAny<int>(), It.IsAny<BaseSuperDelegate>()))
                .Callback<List<PhysicalObjectUID>, List<ReferenceFrameUID>, List<AssociationUID>, IReadDataLimits, eDataRetrievalMethod, int, BaseSuperDelegate>(
                    (s, p, a, limits, method, size, handler) =>
                    {
                        IEnumerable<ILoggerDataItem> rows = match(limits).Skip(Math.Max(0, limits.Index));
                        if (limits.TopN > 0)
                        {
                            rows = rows.Take(limits.TopN);
                        }
                        handler(logger.Object, new List<EventArgs>
                        {
                            new ReceivedLoggerDataEventArgs(rows.ToList(), new List<DataItemType> { DataItemType.Event }, true)
                        });
                    })
                .Returns(new DataObjectUID());
            return logger;
        }

        private static ReferenceFrameManager NewJob()
        {
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            var rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
            rfm.New();
            return rfm;
        }

        /// <summary>The system manager core as SystemManagerCore hands out its managers.</summary>
        private static Mock<ISystemManagerCore> SystemManager(AlarmManager alarms, EventManager events)
        {
            var sm = new Mock<ISystemManagerCore>();
            sm.Setup(s => s.GetAlarmManager()).Returns(alarms);
            sm.Setup(s => s.GetAlarmManagerUI()).Returns(alarms);
            sm.Setup(s => s.GetAlarmManagerHistory()).Returns(alarms);
            sm.Setup(s => s.GetEventManagerUI()).Returns(events);
            return sm;
        }

        [TestMethod]
        public void AlarmsViewer_ShowsRaisedAlarm_AndSelectingItAcknowledges()
        {
            var tp = new TimeProvider();
            var events = new EventManager(new Mock<ILogger>().Object, tp);
            var alarms = new AlarmManager(tp);
            var component = new DataObjectUID();
            alarms.Register(component, "Power monitor", AlarmXml);

            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is ShipReferenceFrameUID);
            DataObjectUID alarmUID = alarms.RaiseAlarm(component, vessel, null, null, eSeverity.Default, 7, new List<string> { "B1", "B1" });

            var sm = SystemManager(alarms, events);
            var hub = new UISubscriptionHub { SystemManager = sm.Object, ReferenceFrameManager = rfm, SubscriptionControl = new SubscriptionControlDictionary() };
            var log = new Mock<IUserTransactionLog>();

            using (var form = new AlarmsViewerForm())
            {
                form.Subscribe(hub, sm.Object, rfm, tp, log.Object);
                form.Show();
                AlarmsTableControl table = Field<AlarmsTableControl>(form, "tbAlarms");
                TableModel model = Field<TableModel>(table, "tableModel1");

                Func<Row> alarmRow = () => model.Rows.FirstOrDefault(r => (r.Cells[1].Tag as IAlarm)?.ObsUID == alarmUID);
                Assert.IsTrue(PumpUntil(() => alarmRow() != null), "the raised alarm is not listed");
                Assert.AreEqual("Battery low on B1", alarmRow().Cells[1].Text);

                // A live alarm reaches the table through the hub.
                ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
                DataObjectUID second = alarms.RaiseAlarm(component, world, null, null, eSeverity.Default, 7, new List<string> { "B2", "B2" });
                Assert.AreNotEqual(alarmUID, second);
                Assert.IsTrue(PumpUntil(() => model.Rows.Any(r => (r.Cells[1].Tag as IAlarm)?.ObsUID == second)), "the live alarm is not listed");

                model.Selections.SelectCell(alarmRow().Index, 1);
                Assert.IsTrue(PumpUntil(() => alarms.GetAlarm(alarmUID).State == eState.Acknowledged), "selecting the alarm did not acknowledge it");
                log.Verify(l => l.LogUserTransaction("Acknowledge Alarm", "Battery low on B1.  Battery of B1 is below its limit"), Times.Once());
                Assert.AreEqual(eState.Active, alarms.GetAlarm(second).State, "only the selected alarm is acknowledged");

                // The details name the alarm's source frame, and the row takes the acknowledged mark.
                PropertiesPanelControl panel = Field<PropertiesPanelControl>(form, "propertiesPanel");
                Label source = Field<Label>(panel.AlarmPropertiesControl, "lblSourceValue");
                Assert.AreEqual(rfm.GetReferenceFrame(vessel).GetName(), source.Text);
                Assert.IsTrue(PumpUntil(() => alarmRow().Cells[1].Image2Mask != null), "the row does not show the acknowledgement");

                form.Close();
            }
        }

        [TestMethod]
        public void EventsViewer_ListsRaisedEvents_AndFindsOneBySearch()
        {
            var tp = new TimeProvider();
            var logged = new List<ILoggerDataItem>();
            var events = new EventManager(EventLogger(logged).Object, tp);
            events.LoggerAvailable();
            var component = new DataObjectUID();
            events.Register(component, "Pump controller", "PMP", EventXml);
            var alarms = new AlarmManager(tp);
            var sm = SystemManager(alarms, events);
            var hub = new UISubscriptionHub { SystemManager = sm.Object, SubscriptionControl = new SubscriptionControlDictionary() };

            using (var form = new EventsViewerForm())
            {
                form.Initialize(hub, sm.Object, tp);
                // Wide enough for the search panel beside the list (narrower hides it).
                form.Size = new System.Drawing.Size(1280, 900);
                form.Show();
                EventsListView list = Field<EventsListView>(form, "m_EventsListView");
                System.Windows.Forms.Timer startup = Field<System.Windows.Forms.Timer>(form, "m_OneShotStartupQueryTimer");
                Assert.IsTrue(PumpUntil(() => !startup.Enabled), "the start-up query did not run");

                var source = new PhysicalObjectUID();
                events.RaiseEvent(source, null, null, component, 101, new List<string> { "3" });
                // Apart in time, so "newest first" has one answer whatever the clock's resolution.
                Thread.Sleep(50);
                events.RaiseEvent(source, null, null, component, 102, new List<string> { "120" });
                Assert.IsTrue(PumpUntil(() => list.VirtualListSize == 2), "live events not listed: " + list.VirtualListSize);
                Assert.AreEqual("Depth 120 m exceeded", list.Items[0].SubItems[1].Text, "newest first");
                Assert.AreEqual("Pump 3 stopped", list.Items[1].SubItems[1].Text);

                SearchOptionsPanel search = Field<SearchOptionsPanel>(form, "m_SidePanel");
                Assert.IsTrue(search.Visible, "the search panel is hidden");
                Field<TextBox>(search, "m_SummaryMatchTextBox").Text = "pump";
                Field<Button>(search, "m_SearchForTextButton").PerformClick();
                Assert.IsTrue(PumpUntil(() => list.VirtualListSize == 1), "search did not narrow the list: " + list.VirtualListSize);
                Assert.AreEqual("Pump 3 stopped", list.Items[0].SubItems[1].Text);
                StringAssert.Contains(Field<Label>(form, "m_NumberOfEventsLabel").Text, "1");

                form.ThreadSafeClose();
            }
        }

        [TestMethod]
        public void DeviceStatusPanel_LightsTilesFromStatus_AndOpensTheDeviceEditor()
        {
            var gpsUID = new PositionDeviceUID();
            var status = new Dictionary<DeviceCapability, DeviceCapabilityStatus>
            {
                { DeviceCapability.Position, new DeviceCapabilityStatus(PCInstrumentTime.Now, CapabilityStatus.Good) }
            };
            var gps = new Mock<IDevice>();
            gps.Setup(d => d.UID).Returns(gpsUID);
            gps.Setup(d => d.GetOperationalStatus()).Returns(OperationalStatus.Operational);
            gps.Setup(d => d.GetDeviceOperationalStatus()).Returns(() => status);

            BaseSuperDelegate statusHandler = null;
            var provider = new Mock<IDeviceProvider>();
            provider.Setup(p => p.GetNavControllerDeviceUIDs()).Returns(new List<NavControllerDeviceUID>());
            provider.Setup(p => p.GetDeviceList()).Returns(new List<IDevice> { gps.Object });
            provider.Setup(p => p.GetDevice(gpsUID)).Returns(gps.Object);
            provider.Setup(p => p.SubscribeTo_OperationalStatusChanged(It.IsAny<BaseSuperDelegate>(), It.IsAny<long>()))
                .Callback<BaseSuperDelegate, long>((h, r) => statusHandler = h).Returns(true);
            provider.Setup(p => p.UnSubscribeTo_OperationalStatusChanged(It.IsAny<BaseSuperDelegate>()))
                .Callback<BaseSuperDelegate>(h => statusHandler = null);

            var frame = new Mock<IReferenceFrame>();
            frame.Setup(f => f.GetName()).Returns("GNSS 1");
            var rfm = new Mock<IReferenceFrameManager>();
            rfm.Setup(r => r.GetReferenceFrame(gpsUID)).Returns(frame.Object);
            rfm.Setup(r => r.GetDevice(gpsUID)).Returns(gps.Object);
            var host = new Mock<IMainUIHost>();

            using (var form = new Form())
            {
                var panel = new NavDeviceStatusPanel();
                form.Controls.Add(panel);
                form.Show();
                panel.Subscribe(provider.Object, rfm.Object, host.Object);
                Application.DoEvents();

                Assert.AreEqual(LedState.Enabled, panel.GPS.DeviceState, "an operational GNSS shows green");
                Assert.AreEqual(LedState.Disabled, panel.Transceiver.DeviceState, "a group with no device is hidden");
                Assert.IsNotNull(statusHandler, "the panel follows the provider's status changes");

                var states = new List<LedState>();
                panel.StatusPanelChangeEvent += (s, e) => states.Add(e.DeviceState);
                statusHandler(provider.Object, new List<EventArgs>
                {
                    new OperationalStatusChangedEventArgs(gpsUID, OperationalStatus.NonOperational, new Dictionary<DeviceCapability, DeviceCapabilityStatus>
                    {
                        { DeviceCapability.Position, new DeviceCapabilityStatus(PCInstrumentTime.Now, CapabilityStatus.Bad) }
                    })
                });
                Assert.IsTrue(PumpUntil(() => panel.GPS.DeviceState == LedState.Fault), "a failed GNSS shows a fault");
                CollectionAssert.Contains(states, LedState.Fault);

                Invoke(panel.GPS, "NavDeviceStatusPanelElement_DoubleClick", panel.GPS, EventArgs.Empty);
                host.Verify(h => h.InvokeJobEditor(gpsUID), Times.Once());

                var other = new Mock<IDeviceProvider>();
                other.Setup(p => p.GetNavControllerDeviceUIDs()).Returns(new List<NavControllerDeviceUID>());
                other.Setup(p => p.GetDeviceList()).Returns(new List<IDevice>());
                panel.Subscribe(other.Object, new Mock<IReferenceFrameManager>().Object, host.Object);
                Assert.IsNull(statusHandler, "subscribing again lets go of the first provider");
                gps.Verify(d => d.UnSubscribeTo_OperationalStatusChanged(It.IsAny<BaseSuperDelegate>()), "and of its devices");

                panel.UnSubscribe();
                other.Verify(p => p.UnSubscribeTo_OperationalStatusChanged(It.IsAny<BaseSuperDelegate>()));
                form.Close();
            }
        }

        [TestMethod]
        public void JobTree_AddsAndDeletesADepthAlarm_FromItsContextMenus()
        {
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is ShipReferenceFrameUID);
            var hub = new UISubscriptionHub { ReferenceFrameManager = rfm, SubscriptionControl = new SubscriptionControlDictionary() };
            var proxy = new Mock<IUISubscriptionProxy>();
            var transactions = new List<string>();
            proxy.Setup(p => p.IsJobLoaded()).Returns(true);
            proxy.Setup(p => p.GetJobUIDTree()).Returns(() => rfm.JobUIDTree);
            proxy.Setup(p => p.CreateReferenceFrame(It.IsAny<ReferenceFrameUID>(), It.IsAny<Type>()))
                .Returns<ReferenceFrameUID, Type>((parent, type) => rfm.Create(parent, type));
            proxy.Setup(p => p.GetReferenceFrameName(It.IsAny<ReferenceFrameUID>()))
                .Returns<ReferenceFrameUID>(uid => uid == null ? string.Empty : rfm.GetReferenceFrame(uid)?.GetName() ?? string.Empty);
            proxy.Setup(p => p.DeleteReferenceFrame(It.IsAny<ReferenceFrameUID>())).Callback<ReferenceFrameUID>(uid => rfm.DeleteRecursive(uid));
            proxy.Setup(p => p.LogUserTransaction(It.IsAny<string>(), It.IsAny<string>())).Callback<string, string>((c, t) => transactions.Add(c));
            proxy.Setup(p => p.SubscribeTo_JobUIDTreeChanged(It.IsAny<JobUIDTreeChangedDelegate>()))
                .Callback<JobUIDTreeChangedDelegate>(del => hub.SubscribeTo_JobUIDTreeChanged((s, l) =>
                {
                    foreach (JobUIDTreeChangedEventArgs e in l.OfType<JobUIDTreeChangedEventArgs>())
                    {
                        del(null, e.BaseUIDTree);
                    }
                }));

            using (var form = new Form())
            {
                var tree = new JobTreeView { Dock = DockStyle.Fill };
                form.Controls.Add(tree);
                form.Show();
                tree.Subscribe(proxy.Object);
                TreeView view = Field<TreeView>(tree, "m_TreeView");
                Func<Func<BaseUIDNode, bool>, JobTreeNode> find = match => Flatten(view.Nodes).FirstOrDefault(n => n.BaseUIDNode != null && match(n.BaseUIDNode));

                JobTreeNode vesselNode = find(n => n.TreeNodeUID == vessel);
                Assert.IsNotNull(vesselNode, "the job's vessel is not in the tree");
                Assert.IsFalse(vesselNode.ContextMenuStrip.Items.Cast<ToolStripItem>().Any(i => i.Text == "Add Reference Point"),
                    "without a licence the vessel offers no reference points");

                JobTreeNode alarmsRoot = find(n => n is DepthThresholdsRootUIDNode);
                Assert.IsNotNull(alarmsRoot, "no depth alarms node");
                MenuItemNamed(alarmsRoot.ContextMenuStrip, "DepthAlarm", "Add").PerformClick();
                ReferenceFrameUID depthAlarm = rfm.GetAllReferenceFrames().SingleOrDefault(uid => uid is DepthThresholdReferenceFrameUID);
                Assert.IsNotNull(depthAlarm, "the depth alarm was not created in the job");
                Assert.IsTrue(PumpUntil(() => find(n => n.TreeNodeUID == depthAlarm) != null), "the added depth alarm is not shown");
                CollectionAssert.Contains(transactions, "Add Depth Alarm");

                tree.SetSelectedNode(depthAlarm);
                Assert.AreEqual(depthAlarm, tree.GetSelectedNode());
                MenuItemNamed(find(n => n.TreeNodeUID == depthAlarm).ContextMenuStrip, "", "Delete").PerformClick();
                Assert.IsNull(rfm.GetReferenceFrame(depthAlarm), "the depth alarm is still in the job");
                Assert.IsTrue(PumpUntil(() => find(n => n.TreeNodeUID == depthAlarm) == null), "the deleted depth alarm is still shown");
                CollectionAssert.Contains(transactions, "Delete Depth Alarm");
                form.Close();
            }
        }

        [TestMethod]
        public void JobTree_KeepsACollapsedNodeCollapsed_WhenTheJobTreeChanges()
        {
            ReferenceFrameManager rfm = NewJob();
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is ShipReferenceFrameUID);
            var hub = new UISubscriptionHub { ReferenceFrameManager = rfm, SubscriptionControl = new SubscriptionControlDictionary() };
            var proxy = new Mock<IUISubscriptionProxy>();
            proxy.Setup(p => p.IsJobLoaded()).Returns(true);
            proxy.Setup(p => p.GetJobUIDTree()).Returns(() => rfm.JobUIDTree);
            proxy.Setup(p => p.CreateReferenceFrame(It.IsAny<ReferenceFrameUID>(), It.IsAny<Type>()))
                .Returns<ReferenceFrameUID, Type>((parent, type) => rfm.Create(parent, type));
            proxy.Setup(p => p.SubscribeTo_JobUIDTreeChanged(It.IsAny<JobUIDTreeChangedDelegate>()))
                .Callback<JobUIDTreeChangedDelegate>(del => hub.SubscribeTo_JobUIDTreeChanged((s, l) =>
                {
                    foreach (JobUIDTreeChangedEventArgs e in l.OfType<JobUIDTreeChangedEventArgs>())
                    {
                        del(null, e.BaseUIDTree);
                    }
                }));

            using (var form = new Form())
            {
                var tree = new JobTreeView { Dock = DockStyle.Fill };
                form.Controls.Add(tree);
                form.Show();
                tree.Subscribe(proxy.Object);
                TreeView view = Field<TreeView>(tree, "m_TreeView");
                Func<Func<BaseUIDNode, bool>, JobTreeNode> find = match => Flatten(view.Nodes).FirstOrDefault(n => n.BaseUIDNode != null && match(n.BaseUIDNode));

                BaseUID vesselsUID = ((JobTreeNode)find(n => n.TreeNodeUID == vessel).Parent).BaseUIDNode.TreeNodeUID;
                find(n => n.TreeNodeUID == vesselsUID).Collapse();
                MenuItemNamed(find(n => n is DepthThresholdsRootUIDNode).ContextMenuStrip, "DepthAlarm", "Add").PerformClick();
                ReferenceFrameUID depthAlarm = rfm.GetAllReferenceFrames().Single(uid => uid is DepthThresholdReferenceFrameUID);
                Assert.IsTrue(PumpUntil(() => find(n => n.TreeNodeUID == depthAlarm) != null), "the added depth alarm is not shown");
                Assert.IsFalse(find(n => n.TreeNodeUID == vesselsUID).IsExpanded, "the collapsed node was expanded again by the rebuild");
                form.Close();
            }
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

        private static ToolStripItem MenuItemNamed(ContextMenuStrip menu, string part, string verb)
        {
            Assert.IsNotNull(menu, "the node has no context menu");
            ToolStripItem item = menu.Items.Cast<ToolStripItem>().FirstOrDefault(i =>
                i.Text.IndexOf(verb, StringComparison.OrdinalIgnoreCase) >= 0 && i.Name.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0);
            Assert.IsNotNull(item, verb + " " + part + " not in: " + string.Join(", ", menu.Items.Cast<ToolStripItem>().Select(i => i.Name + "=" + i.Text)));
            return item;
        }

        [TestMethod]
        public void StatusTile_Rules_FaultAmberInitCloakedDeploymentAndRemoval()
        {
            var element = new NavDeviceStatusPanelElement { DeviceName = "GNSS" };
            var tile = new DeviceDictionary(element);
            var a = new PositionDeviceUID();
            var b = new PositionDeviceUID();
            int changes = 0;
            tile.m_StatusPanelChangeEvent += (s, e) => changes++;

            tile.UpdateDeviceUIState();
            Assert.AreEqual(LedState.Disabled, element.DeviceState, "no device hides the tile");

            tile.UpDateDictionary(new Dictionary<DeviceUID, DeviceAvailablity> { { a, DeviceAvailablity.NonOperational } });
            Assert.AreEqual(LedState.Fault, element.DeviceState, "only faulty devices flash a fault");
            tile.UpDateDictionary(new Dictionary<DeviceUID, DeviceAvailablity> { { b, DeviceAvailablity.Operational } });
            Assert.AreEqual(LedState.Amber, element.DeviceState, "faulty beside working gives amber");
            Assert.AreEqual(a, tile.FindFirstFaultyDevice());
            Assert.AreEqual(b, tile.FindFirstGoodDevice());
            StringAssert.Contains(tile.ToolTipText, "1 NonOperational");

            tile.UpDateDictionary(new Dictionary<DeviceUID, DeviceAvailablity> { { a, DeviceAvailablity.Initialising } });
            Assert.AreEqual(LedState.Enabled | LedState.Blink, element.DeviceState, "an initialising device flashes green");
            tile.UpDateDictionary(new Dictionary<DeviceUID, DeviceAvailablity> { { a, DeviceAvailablity.NotAvailable }, { b, DeviceAvailablity.OperationalButCloaked } });
            Assert.IsFalse(tile.DeviceInDictionary(a), "NotAvailable takes the device off the tile");
            Assert.AreEqual(LedState.Enabled | LedState.Cloaked, element.DeviceState);
            Assert.AreEqual(b, tile.FindFirstCloakedDevice());

            int before = changes;
            tile.UpDateDictionary(new Dictionary<DeviceUID, DeviceAvailablity> { { b, DeviceAvailablity.OperationalButCloaked } });
            Assert.AreEqual(before, changes, "an unchanged status does not refresh the tile");

            var deployment = new NavDeviceStatusPanelElement { IsDeploymentDevice = true };
            var machines = new DeviceDictionary(deployment);
            var m1 = new DeploymentMachineDeviceUID();
            var m2 = new DeploymentMachineDeviceUID();
            machines.UpDateDictionary(new Dictionary<DeviceUID, DeviceAvailablity> { { m1, DeviceAvailablity.OperationalUpClosed } });
            Assert.AreEqual(LedState.Enabled | LedState.Closed, deployment.DeviceState);
            machines.UpDateDictionary(new Dictionary<DeviceUID, DeviceAvailablity> { { m2, DeviceAvailablity.OperationalDownOpen } });
            Assert.AreEqual(LedState.Enabled | LedState.Closed | LedState.Down, deployment.DeviceState, "two machines show both positions");

            machines.ClearAndUpdate();
            Assert.AreEqual(LedState.Disabled, deployment.DeviceState);
            Assert.IsNull(machines.FindFirstGoodDevice());
        }
    }
}
