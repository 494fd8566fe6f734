/*
 * Data-analysis plot controls: the depth plot, fed depth observations as the
 * travel-time plot feeds it, makes one legend entry and channel per named source and draws the
 * buffered readings when PublishPoints runs; the frame-name rules, the filter labels and markers
 * and the exact-time value lookup behind the legends and exports. The controls are WinForms, so
 * these run under a display (xvfb). The chart assembly is referenced under the alias Charts.
 */
extern alias Charts;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Charts::Ixmebex.UIControls;
using Ixmebex.DAT.TravelTimePlot;
using Ixmebex.Helpers;
using Ixmebex.IDAT;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class IxmebexIDATTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        [TestMethod]
        public void DepthPlotControl_ReceivesDepthObservations_PublishesThemToTheSourceChannel()
        {
            DateTime t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var time = new Mock<ITimeProvider>();
            time.Setup(t => t.ConvertToCommonTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime it) => new CommonTime(it.Ticks));
            var beacon = new DeviceUID(1234);
            var names = new Dictionary<string, RefFrameProperties> { { beacon.ValueAsBase64String(), new RefFrameProperties("Beacon 1", Color.Red) } };
            var depths = new List<IDepthObs>();
            for (int i = 0; i < 3; i++)
            {
                depths.Add(new DepthObs(new DepthObsUID(), beacon, null, null, new InstrumentTime(t0.AddSeconds(i).Ticks, 0), 100.0 + i, true));
            }

            using (var form = new Form())
            {
                var plot = new DepthPlotControl { Dock = DockStyle.Fill };
                form.Controls.Add(plot);
                form.Show();
                plot.Subscribe(time.Object);
                plot.ReceiveNewDepthObservation(this, new NewDepthObservationEventArgs(depths), names);
                plot.ReceiveNewDepthObservation(this, EventArgs.Empty, names);

                var legend = Field<FlowLayoutPanel>(plot, "m_LegendFlowControl");
                Assert.AreEqual(1, legend.Controls.Count);
                Assert.AreEqual("Beacon 1", ((Ixmebex.UIControls.BSMLegendItem)legend.Controls[0]).Text);
                GraphingChannelWithDateTime channel = Field<ViewPortWithDateTime>(plot, "m_ViewPortDepth").GetChannel("Beacon 1");
                Assert.IsNotNull(channel);
                Assert.AreEqual(Color.Red, channel.GraphColor);
                Assert.AreEqual(0, channel.Count, "nothing is drawn before PublishPoints");

                plot.PublishPoints(this, null);
                Application.DoEvents();

                // The first reading creates the channel; every reading is buffered and drawn.
                Assert.AreEqual(3, channel.Count);
                Assert.AreEqual(t0, channel[0].X);
                Assert.AreEqual(102.0, channel[2].Y);

                plot.ClearGraphs();
                Assert.IsNull(Field<ViewPortWithDateTime>(plot, "m_ViewPortDepth").GetChannel("Beacon 1"));
                Assert.AreEqual(0, legend.Controls.Count);
            }
        }

        [TestMethod]
        public void DepthPlotControl_SourceWithoutChannelDoesNotStopTheOthersBeingDrawn()
        {
            DateTime t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var time = new Mock<ITimeProvider>();
            time.Setup(t => t.ConvertToCommonTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime it) => new CommonTime(it.Ticks));
            var first = new DeviceUID(1111);
            var second = new DeviceUID(2222);
            var names = new Dictionary<string, RefFrameProperties>
            {
                { first.ValueAsBase64String(), new RefFrameProperties("Beacon 1", Color.Red) },
                { second.ValueAsBase64String(), new RefFrameProperties("Beacon 2", Color.Blue) }
            };
            // Beacon 1's first reading is invalid, so it gets a legend entry but no channel.
            var depths = new List<IDepthObs>
            {
                new DepthObs(new DepthObsUID(), first, null, null, new InstrumentTime(t0.Ticks, 0), 100.0, false),
                new DepthObs(new DepthObsUID(), second, null, null, new InstrumentTime(t0.Ticks, 0), 200.0, true),
                new DepthObs(new DepthObsUID(), first, null, null, new InstrumentTime(t0.AddSeconds(1).Ticks, 0), 101.0, true),
                new DepthObs(new DepthObsUID(), second, null, null, new InstrumentTime(t0.AddSeconds(1).Ticks, 0), 201.0, true)
            };

            using (var form = new Form())
            {
                var plot = new DepthPlotControl { Dock = DockStyle.Fill };
                form.Controls.Add(plot);
                form.Show();
                plot.Subscribe(time.Object);
                plot.ReceiveNewDepthObservation(this, new NewDepthObservationEventArgs(depths), names);
                plot.PublishPoints(this, null);
                Application.DoEvents();

                ViewPortWithDateTime viewPort = Field<ViewPortWithDateTime>(plot, "m_ViewPortDepth");
                Assert.IsNull(viewPort.GetChannel("Beacon 1"));
                GraphingChannelWithDateTime beacon2 = viewPort.GetChannel("Beacon 2");
                Assert.AreNotEqual(0, beacon2.Count, "Beacon 2's readings are drawn though Beacon 1 has no channel");
                Assert.AreEqual(201.0, beacon2[beacon2.Count - 1].Y);
            }
        }

        [TestMethod]
        public void GridPositionPlotControl_ChangeChannelVisibleUnticksTheNamedSourceOnly()
        {
            DateTime t0 = new DateTime(2024, 5, 1, 12, 0, 0);
            var time = new Mock<ITimeProvider>();
            time.Setup(t => t.ConvertToCommonTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime it) => new CommonTime(it.Ticks));
            var one = new DeviceUID(1);
            var ten = new DeviceUID(10);
            var names = new Dictionary<string, RefFrameProperties>
            {
                { one.ValueAsBase64String(), new RefFrameProperties("Beacon 1", Color.Red) },
                { ten.ValueAsBase64String(), new RefFrameProperties("Beacon 10", Color.Blue) }
            };
            var positions = new List<IDATGridPositionObs>
            {
                new DATGridPositionObs(one, new InstrumentTime(t0.Ticks, 0), 0, false, 0, false, 0, false, 10, true, 20, true, 0, false, 0.5, 0.5, null, eFilterID.Kalman),
                new DATGridPositionObs(ten, new InstrumentTime(t0.Ticks, 0), 0, false, 0, false, 0, false, 30, true, 40, true, 0, false, 0.5, 0.5, null, eFilterID.Kalman)
            };

            using (var form = new Form())
            {
                var plot = new GridPositionPlotControl { Dock = DockStyle.Fill };
                form.Controls.Add(plot);
                form.Show();
                plot.Subscribe(time.Object);
                plot.ReceiveNewGridPositionObservation(this, new NewGridPositionObservationEventArgs(positions), names);
                plot.PublishPoints(this, null);

                // As the depth plot raises it when Beacon 1 is unticked there.
                plot.ChangeChannelVisible("Beacon 1", false);

                var legend = Field<FlowLayoutPanel>(plot, "m_LegendFlowControl");
                foreach (Ixmebex.UIControls.BSMLegendItem item in legend.Controls)
                {
                    Assert.AreEqual(item.Text != "Beacon 1(K)", item.CheckBox.Checked, item.Text);
                }
            }
        }

        [TestMethod]
        public void RefFrameProperties_NamesFromPathsAndMap()
        {
            string name;
            Assert.IsTrue(RefFrameProperties.GetName("Ship ► USBL ► B1", out name));
            Assert.AreEqual("USBL", name, "the first and last segments are dropped");
            RefFrameProperties.GetName("Beacon(K)", out name);
            Assert.AreEqual("Beacon", name, "without a separator the filter suffix is cut");

            Color colour;
            var map = new Dictionary<string, RefFrameProperties> { { "id1", new RefFrameProperties("Vessel", Color.Blue) } };
            RefFrameProperties.GetName("id1", map, out name, out colour);
            Assert.AreEqual("Vessel", name);
            Assert.AreEqual(Color.Blue, colour);
            RefFrameProperties.GetName("unknown", map, out name, out colour);
            Assert.AreEqual("unknown", name, "an unmapped id is named by itself");
        }

        [TestMethod]
        public void RefFrameProperties_FilterLabelsAndMarkersFollowTheFilterLetters()
        {
            Assert.AreEqual("(L)", RefFrameProperties.GetFilterAbbrev(eFilterID.LeastSquares));
            Assert.AreEqual("(K)", RefFrameProperties.GetFilterAbbrev(eFilterID.Kalman));
            Assert.AreEqual("(I)", RefFrameProperties.GetFilterAbbrev(eFilterID.INSPassthrough));
            Assert.AreEqual("(S)", RefFrameProperties.GetFilterAbbrev(eFilterID.SprintFilter));
            Assert.AreEqual(string.Empty, RefFrameProperties.GetFilterAbbrev(default(eFilterID)));

            Assert.AreEqual(GraphingChannelWithDateTime.MarkerShape.UpTriangle, RefFrameProperties.GetMarker(eFilterID.LeastSquares));
            Assert.AreEqual(GraphingChannelWithDateTime.MarkerShape.Diamond, RefFrameProperties.GetMarker(eFilterID.Kalman));
            Assert.AreEqual(GraphingChannelWithDateTime.MarkerShape.Circle, RefFrameProperties.GetMarker(default(eFilterID)));
            Assert.AreEqual(GraphingChannelXY.MarkerShape.DownTriangle, RefFrameProperties.GetXYMarker(eFilterID.INSPassthrough));
            Assert.AreEqual(GraphingChannelXY.MarkerShape.Square, RefFrameProperties.GetXYMarker(eFilterID.SprintFilter));
        }

        [TestMethod]
        public void DATHelpers_GetValueStr_ExactTimeOnlyWithLeadingComma()
        {
            DateTime t0 = new DateTime(2024, 5, 1);
            var points = new Dictionary<string, List<GraphingChannelItemWithDateTime>>
            {
                { "B1", new List<GraphingChannelItemWithDateTime> { new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", t0, 3.14159, ""), new GraphingChannelItemWithDateTime(new ReferenceFrameUID(), "", t0.AddSeconds(2), 1.5, "") } }
            };
            Assert.AreEqual(",3.14", DATHelpers.GetValueStr(points, "B1", t0, "F2"));
            Assert.AreEqual(",1.5", DATHelpers.GetValueStr(points, "B1", t0.AddSeconds(2), "0.0"));
            Assert.AreEqual(string.Empty, DATHelpers.GetValueStr(points, "B1", t0.AddSeconds(1), "F2"));
            Assert.AreEqual(string.Empty, DATHelpers.GetValueStr(points, "B2", t0, "F2"));
        }
    }
}
