/*
 * Live graphs (M35: 149's LiveGraphTool over 032's graph panels and 159's subscription contract):
 * the tool, subscribed to a mocked subscription proxy, adds the observation picked in its job tree
 * as a channel, plots what the proxy delivers for it, saves and restores the chosen channels, and
 * the graph's own rules for time stamps, channel removal and the time slider hold.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;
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
            ObservationUIDNode obs = (ObservationUIDNode)tree.AddNode(typeof(ObservationUIDNode), m_ObservationNodeUID, m_Ship, "Depth");
            obs.SourceUID = m_Ship;
            obs.ObservationType = EObservationType.position;
            obs.ObservationSubType = EObservationSubType.EObservationSubType_PositionZ;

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

        [TestMethod]
        public void LiveGraphToolPlotsTheObservationThatTheProxyDelivers()
        {
            var subscriptions = new List<Tuple<ObservationDataDelegate, ObservationSubscriptionSource, double>>();
            LiveGraphTool tool = ShowTool(MockProxy(subscriptions).Object, null);
            try
            {
                Graph graph = ActiveGraph(tool);
                Assert.IsNotNull(graph, "subscribing makes the stacked time-series graph");
                Assert.IsTrue(graph.IsTimeSeries);
                Assert.IsFalse(Find<StandardButton>(tool, "m_AddToNewYAxisButton").Enabled, "nothing picked yet");

                AddPickedObservationOnNewAxis(tool);

                ObservationSubscriptionSource expected = new ObservationSubscriptionSource(m_Ship, EObservationType.position, EObservationSubType.EObservationSubType_PositionZ, null);
                Assert.AreEqual(1, subscriptions.Count);
                Assert.AreEqual(expected, subscriptions[0].Item2);
                Assert.AreEqual(50.0, subscriptions[0].Item3);
                Assert.AreEqual(1, graph.YAxes.Count);
                Assert.AreEqual("Ship 1 - position EObservationSubType_PositionZ wrt ", graph.Channels[0].TitleText);

                // The proxy hands back the very source object each subscription was made with.
                DateTime t = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
                ObservationDataDelegate deliver = subscriptions[0].Item1;
                ObservationSubscriptionSource subscribed = subscriptions[0].Item2;
                deliver(this, new ObservationDataEventArgs(subscribed, new CommonTime(t), 12.5));
                deliver(this, new ObservationDataEventArgs(subscribed, new CommonTime(t), 13.0));
                ObservationSubscriptionSource other = new ObservationSubscriptionSource(new ShipReferenceFrameUID(), EObservationType.position, EObservationSubType.EObservationSubType_PositionZ, null);
                deliver(this, new ObservationDataEventArgs(other, new CommonTime(t), 99.0));

                Assert.AreEqual(2, graph.Channels[0].Count, "only the subscribed source is plotted");
                List<PlotPoint> points = graph.GetGraphObservationsForYAxis(graph.YAxes[0].Name)[0].PlottedPoints;
                Assert.AreEqual(12.5, points[0].Y);
                Assert.AreEqual(13.0, points[1].Y);
                Assert.AreEqual(t, points[0].DateTime);
                Assert.AreEqual(t.AddMilliseconds(1), points[1].DateTime, "a repeated time stamp is plotted 1 ms later");
            }
            finally
            {
                tool.Close();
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
