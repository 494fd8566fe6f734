/*
 * Live graphs (LiveGraphTool over the graph panels and the subscription contract):
 * over the system manager core, the tool plots what a GPS on 127.0.0.1 sends for the entries
 * picked in its real job tree. Subscribed to a mocked subscription proxy, it saves and
 * restores the chosen channels, and the graph's own rules for channel removal and the time slider
 * hold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;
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
    public class LiveGraphsTests
    {
        private readonly ShipReferenceFrameUID m_Ship = new ShipReferenceFrameUID();
        private readonly ObservationUID m_ObservationNodeUID = new ObservationUID();

        private Mock<IUISubscriptionProxy> MockProxy(List<Tuple<ObservationDataDelegate, ObservationSubscriptionSource, double>> subscriptions)
        {
            BaseUIDTree tree = new BaseUIDTree();
            DataObjectUID rootUID = new DataObjectUID();
            DataObjectUID mobilesUID = new DataObjectUID();
            tree.AddNode(typeof(RootUIDNode), rootUID, null, "Job");
            tree.AddNode(typeof(MobilesRootUIDNode), mobilesUID, rootUID, "Mobiles");
            tree.AddNode(typeof(ReferenceFrameUIDNode), m_Ship, mobilesUID, "Ship 1");
            ObservationUIDNode obs = (ObservationUIDNode)tree.AddNode(typeof(ObservationUIDNode), m_ObservationNodeUID, m_Ship, "Heading (degrees)");
            obs.SourceUID = m_Ship;
            obs.ObservationType = EObservationType.EOT_Vehicle_Heading;
            obs.ObservationSubType = EObservationSubType.EOST_Heading_Degrees;

            Mock<IUISubscriptionProxy> proxy = new Mock<IUISubscriptionProxy>();
            proxy.Setup(p => p.IsJobLoaded()).Returns(true);
            proxy.Setup(p => p.GetJobUIDTree()).Returns(tree);
            proxy.Setup(p => p.GetPositioningTree()).Returns(new List<List<ReferenceFrameUID>> { new List<ReferenceFrameUID> { m_Ship } });
            proxy.Setup(p => p.GetReferenceFrameName(It.IsAny<ReferenceFrameUID>())).Returns("Ship 1");
            proxy.Setup(p => p.SubscribeTo_Observation(It.IsAny<ObservationDataDelegate>(), It.IsAny<ObservationSubscriptionSource>(), It.IsAny<double>()))
                 .Callback<ObservationDataDelegate, ObservationSubscriptionSource, double>((d, s, hz) => subscriptions.Add(Tuple.Create(d, s, hz)));
            return proxy;
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        private static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
            }
        }

        private LiveGraphTool ShowTool(IUISubscriptionProxy proxy, XmlElement savedSettings)
        {
            LiveGraphTool tool = new LiveGraphTool();
            tool.LoadXML(savedSettings);
            tool.Subscribe(proxy);
            tool.Show();
            Pump();
            return tool;
        }

        private void AddPickedObservationOnNewAxis(LiveGraphTool tool)
        {
            Find<JobTreeView>(tool, "m_JobTree").SetSelectedNode(m_ObservationNodeUID);
            StandardButton add = Find<StandardButton>(tool, "m_AddToNewYAxisButton");
            Assert.IsTrue(add.Enabled, "an observation is picked, so it can be added");
            add.PerformClick();
            Pump();
        }

        private static Graph ActiveGraph(LiveGraphTool tool)
        {
            return Find<GraphContainerWithSlider>(tool, "m_GraphContainerWithSlider").ActiveGraph;
        }

        /// <summary>
        /// The node a user opens in the tool's job tree by its names, e.g. "GPS 1", "Position", "Height".
        /// </summary>
        private static TreeNode TreeNodeAt(TreeNodeCollection nodes, string[] path, int nStep = 0)
        {
            foreach (TreeNode node in nodes)
            {
                TreeNode found = node.Text != path[nStep] ? TreeNodeAt(node.Nodes, path, nStep) : nStep == path.Length - 1 ? node : TreeNodeAt(node.Nodes, path, nStep + 1);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static double[] Plotted(Graph graph, int nAxis)
        {
            return graph.GetGraphObservationsForYAxis(graph.YAxes[nAxis].Name)[0].PlottedPoints.Select(p => p.Y).ToArray();
        }

        // Over the back end the main window builds, the tool opened and subscribed as the
        // main window does plots what a GPS played on 127.0.0.1 sends for the entries picked in its
        // job tree: GPS 1 > Position > Height (altitudes) and GPS 1 > Surface Vessel State > State
        // (HDOP).
        [TestMethod]
        public void LiveGraphToolPlotsAGpsHeightAndHdopPickedInTheJobTree()
        {
            SystemManagerCore core = new SystemManagerCore(true);
            MainUICore ui = new MainUICore();
            ui.InitialiseMembers(core);
            JobFileManager jobs = (JobFileManager)core.GetJobFileManager();
            string sJob = "LiveGraphs" + Guid.NewGuid().ToString("N").Substring(0, 8);
            LiveGraphTool tool = null;
            using (DriverTests.Instrument gps = new DriverTests.Instrument())
            {
                try
                {
                    jobs.NewJob(sJob, "Live graphs", false);
                    ReferenceFrameUID ship = ui.ReferenceFrameManager.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
                    ui.ReferenceFrameManager.Create(ship, typeof(PositionDeviceUID), new global::DeviceManager.Interface.CreateNewDeviceInformation(typeof(Ixmebex.Devices.GPGGA), gps.PortName, "", false));

                    // MainUIForm joins its proxy to the cores with itself as the transaction log (a
                    // WPF-holding form Mono cannot load; the proxy logs nothing without one).
                    LiveGraphToolSubscriptionProxy proxy = new LiveGraphToolSubscriptionProxy();
                    proxy.Initialize(ui.ReferenceFrameManager, ui.FilterManager, jobs, ui.DeviceProviderCore, new TimeProvider(), null, new SubscriptionControlForm().SubscriptionControl);
                    tool = new LiveGraphTool();
                    tool.Subscribe(proxy);
                    tool.ShowModeless();

                    TreeView tree = FormDriver.Field<TreeView>(Find<JobTreeView>(tool, "m_JobTree"), "m_TreeView");
                    StandardButton add = Find<StandardButton>(tool, "m_AddToNewYAxisButton");
                    foreach (string[] path in new[] { new[] { "GPS 1", "Position", "Height" }, new[] { "GPS 1", "Surface Vessel State", "State" } })
                    {
                        Assert.IsTrue(FormDriver.PumpUntil(() => TreeNodeAt(tree.Nodes, path) != null, 10000), string.Join(" > ", path) + " is in the job tree");
                        tree.SelectedNode = TreeNodeAt(tree.Nodes, path);
                        Assert.IsTrue(add.Enabled);
                        add.PerformClick();
                    }

                    // GGA fields: ..., fix quality, satellites, HDOP, altitude, M, ...
                    foreach (string hdopAndAltitude in new[] { "0.8,10.0", "0.9,12.5", "1.0,15.0" })
                    {
                        gps.Send(DriverTests.Nmea("$GPGGA,123519,4807.038,N,01131.000,E,1,08," + hdopAndAltitude + ",M,46.9,M,,") + "\r\n");
                    }

                    Graph graph = ActiveGraph(tool);
                    Assert.IsTrue(FormDriver.PumpUntil(() => graph.Channels.Count == 2 && graph.Channels.All(c => c.Count == 3), 10000), "three fixes plotted on each channel");
                    CollectionAssert.AreEqual(new[] { 10.0, 12.5, 15.0 }, Plotted(graph, 0));
                    CollectionAssert.AreEqual(new[] { 0.8, 0.9, 1.0 }, Plotted(graph, 1));
                }
                finally
                {
                    tool?.Close();
                    jobs.CloseJobOnShutDown();
                    jobs.DeleteJobSynchronous(sJob);
                    core.Shutdown();
                }
            }
        }

        [TestMethod]
        public void LiveGraphToolSaveAndLoadRestoreTheChosenChannels()
        {
            var first = new List<Tuple<ObservationDataDelegate, ObservationSubscriptionSource, double>>();
            LiveGraphTool tool = ShowTool(MockProxy(first).Object, null);
            XmlDocument doc = new XmlDocument();
            XmlElement formElement = doc.CreateElement("LiveGraphTool");
            doc.AppendChild(formElement);
            string title;
            DataObjectUID graphUID;
            try
            {
                AddPickedObservationOnNewAxis(tool);
                Graph graph = ActiveGraph(tool);
                title = graph.Channels[0].TitleText;
                graphUID = graph.UID;
                tool.SaveXML(ref doc, ref formElement, true);
            }
            finally
            {
                tool.Close();
            }

            var second = new List<Tuple<ObservationDataDelegate, ObservationSubscriptionSource, double>>();
            LiveGraphTool restored = ShowTool(MockProxy(second).Object, formElement);
            try
            {
                Graph graph = ActiveGraph(restored);
                Assert.AreEqual(graphUID, graph.UID);
                Assert.AreEqual(1, Find<GraphContainerWithSlider>(restored, "m_GraphContainerWithSlider").GraphCollection.Count, "the restored graph, no new one");
                Assert.AreEqual(1, graph.Channels.Count);
                Assert.AreEqual(title, graph.Channels[0].TitleText);
                Assert.AreEqual(1, second.Count, "the restored channel subscribes again");
                Assert.AreEqual(first[0].Item2, second[0].Item2);

                second[0].Item1(this, new ObservationDataEventArgs(second[0].Item2, new CommonTime(DateTime.UtcNow), 4.0));
                Assert.AreEqual(1, graph.Channels[0].Count);
            }
            finally
            {
                restored.Close();
            }
        }

        [TestMethod]
        public void RemoveChannelPopupTakesTheChannelOffTheGraph()
        {
            var subscriptions = new List<Tuple<ObservationDataDelegate, ObservationSubscriptionSource, double>>();
            Mock<IUISubscriptionProxy> proxy = MockProxy(subscriptions);
            LiveGraphTool tool = ShowTool(proxy.Object, null);
            try
            {
                AddPickedObservationOnNewAxis(tool);
                Graph graph = ActiveGraph(tool);
                TimeSeriesButtonGroup group = Find<DistributePanel>(tool, "m_DistributePanel").Controls.OfType<TimeSeriesButtonGroup>().Single();
                Assert.AreEqual(graph.YAxes[0].Name, group.YAxisName);

                group.RemoveChannelButton.PerformClick();
                Pump();
                RemoveChannelForm popup = Application.OpenForms.OfType<RemoveChannelForm>().Single();
                ListBox list = popup.Controls.OfType<ListBox>().Single();
                Assert.AreEqual(2, list.Items.Count, "the channel and the remove-all entry");
                Rectangle first = list.GetItemRectangle(0);
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                    .Invoke(list, new object[] { new MouseEventArgs(MouseButtons.Left, 1, first.X + 2, first.Y + 2, 0) });
                Pump();

                Assert.AreEqual(0, graph.Channels.Count);
                Assert.AreEqual(0, graph.YAxes.Count);
                Assert.AreEqual(0, Find<DistributePanel>(tool, "m_DistributePanel").Controls.Count);
                proxy.Verify(p => p.UnSubscribeTo_Observation(It.IsAny<ObservationDataDelegate>(), subscriptions[0].Item2), Times.Once());
            }
            finally
            {
                tool.Close();
            }
        }

        [TestMethod]
        public void RemovingTheLastChannelOfAnAxisUnsubscribesAndDropsTheAxis()
        {
            var subscriptions = new List<Tuple<ObservationDataDelegate, ObservationSubscriptionSource, double>>();
            Mock<IUISubscriptionProxy> proxy = MockProxy(subscriptions);
            Graph graph = new Graph();
            graph.SetXAxisTimeBased();
            graph.Subscribe(proxy.Object);
            ObservationSubscriptionSource source = new ObservationSubscriptionSource(m_Ship, EObservationType.position, EObservationSubType.EObservationSubType_PositionZ, null);
            graph.AddTimeChannelToNewStackingYAxis(source);
            string axis = graph.YAxes[0].Name;
            graph.AddTimeChannelToExistingYAxis(new ObservationSubscriptionSource(m_Ship, EObservationType.position, EObservationSubType.EObservationSubType_PositionX, null), axis);
            Assert.AreEqual(2, graph.Channels.Count);

            List<GraphObservation> onAxis = graph.GetGraphObservationsForYAxis(axis);
            Assert.IsFalse(graph.RemoveChannel(onAxis[0]), "the axis still has a channel");
            Assert.IsTrue(graph.RemoveChannel(onAxis[1]), "the last channel takes its axis with it");
            Assert.AreEqual(0, graph.YAxes.Count);
            Assert.AreEqual(0, graph.Channels.Count);
            proxy.Verify(p => p.UnSubscribeTo_Observation(It.IsAny<ObservationDataDelegate>(), It.IsAny<ObservationSubscriptionSource>()), Times.Exactly(2));
        }

        [TestMethod]
        public void TimeSliderMapsOntoTheGraphTimeSpans()
        {
            Assert.AreEqual(10.0, Graph.ConvertNormalizedSliderPositionToTimeSpanSeconds(0.0), 1e-9);
            Assert.AreEqual(604800.0, Graph.ConvertNormalizedSliderPositionToTimeSpanSeconds(1.0), 1e-6);
            Assert.AreEqual(0.5, Graph.ConvertTimeSpanSecondsToNormalizedSliderPosition(Graph.ConvertNormalizedSliderPositionToTimeSpanSeconds(0.5)), 1e-9);
            Assert.AreEqual(0.0, Graph.ConvertTimeSpanSecondsToNormalizedSliderPosition(1.0));
            Assert.AreEqual(600.0, Graph.GetNearestIntervalInfo(900).TimeSpanSeconds, "of two equally near spans the shorter wins");
            Assert.AreEqual("1 Hrs 2 Min 5 Sec", Graph.GetTimeSpanString(3725));

            TimeSlider slider = new TimeSlider();
            slider.SliderPosition = 1.7;
            Assert.AreEqual(1.0, slider.SliderPosition, "kept within 0 to 1");
        }

        [TestMethod]
        public void TurningTheSliderWheelSetsTheGraphsTimeSpan()
        {
            GraphContainerWithSlider container = new GraphContainerWithSlider();
            container.CreateControl();
            container.CreateGraph(null, GraphType.StackedTimeSeries, "G", 100);
            TimeSlider slider = Find<TimeSlider>(container, "m_TimeSlider");
            Control spanBox = Find<Control>(container, "m_TimeSpanTextBox");
            slider.SliderPosition = Graph.ConvertTimeSpanSecondsToNormalizedSliderPosition(60) - 0.02;

            // One wheel notch (120) moves the slider by 0.02.
            typeof(Control).GetMethod("OnMouseWheel", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120) });

            Assert.AreEqual(Graph.ConvertTimeSpanSecondsToNormalizedSliderPosition(60), slider.SliderPosition, 1e-9);
            Assert.AreEqual("1 Min", spanBox.Text);
            Assert.AreEqual(60.0 / 86400.0, container.ActiveGraph.XAxes[0].ScaleRange.Span, 1e-12);
            Assert.AreEqual(System.Drawing.Color.DodgerBlue, spanBox.ForeColor);

            // Letting go of a drag shows the span as settled.
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.Left, 1, slider.Width, 10, 0) });
            Assert.AreEqual("7 Days", spanBox.Text, "pressing at the right end picks the longest span");
            typeof(Control).GetMethod("OnMouseUp", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Invoke(slider, new object[] { new MouseEventArgs(MouseButtons.Left, 1, slider.Width, 10, 0) });
            Assert.AreEqual(System.Drawing.Color.SteelBlue, spanBox.ForeColor);
        }
    }
}
