/*
 * The graph and legend controls on the plotting stand-in: a time plot with legend takes
 * readings on a stacked Y axis, keeps them as channel points and draws them in the channel's
 * colour, and its legend rows follow the channels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Iocomp.Types;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class GraphControlsTests
    {
        static bool HasColour(Control c, Color colour)
        {
            using (Bitmap bmp = new Bitmap(c.Width, c.Height))
            {
                c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
                for (int x = 0; x < bmp.Width; x++)
                    for (int y = 0; y < bmp.Height; y++)
                        if (bmp.GetPixel(x, y).ToArgb() == colour.ToArgb())
                            return true;
            }
            return false;
        }

        [TestMethod]
        public void TimePlotTakesReadingsAsChannelPointsAndLegendFollows()
        {
            TimePlotWithLegendCtrl ctrl = new TimePlotWithLegendCtrl();
            ctrl.CreateControl();
            int depthAxis = ctrl.CreateYAxis("Depth", 0, 10);
            int tempAxis = ctrl.CreateYAxis("Temp", 0, 30);
            Assert.AreEqual(2, ctrl.YAxesCount);
            Assert.AreEqual(0.5, ctrl.TimePlot.YAxes[0].DockPercentStart, 1e-9);

            int depth = ctrl.AddChannelToYAxis(depthAxis, "Depth m", Color.Lime, PlotMarkerStyle.Square, 3);
            int temp = ctrl.AddChannelToYAxis(tempAxis, "Temp C", Color.Red, PlotMarkerStyle.Circle, 3);

            DateTime t0 = DateTime.UtcNow;
            for (int i = 0; i < 5; i++)
            {
                Assert.AreEqual(i, ctrl.AddXY(depth, new CommonTime(t0.AddSeconds(i)), 2.0 + i));
            }
            ctrl.AddXY(temp, new CommonTime(t0), 12.5);
            Assert.AreEqual(-1, ctrl.AddXY(7, new CommonTime(t0), 1.0));

            Assert.AreEqual(5, ctrl.TimePlot.Channels[depth].Count);
            Assert.AreEqual(1, ctrl.TimePlot.Channels[temp].Count);
            Assert.AreEqual("Y-Axis 1", ctrl.TimePlot.Channels[depth].YAxisName);
            Assert.IsTrue(HasColour(ctrl.TimePlot.Plot, Color.Lime));

            PlotLegendCtrl legend = (PlotLegendCtrl)typeof(TimePlotWithLegendCtrl).GetField("m_LegendCtrl", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ctrl);
            Assert.AreEqual(2, legend.Controls.Count);
            LegendGroupCtrl tempGroup = (LegendGroupCtrl)legend.Controls[1];
            Assert.AreEqual(tempAxis, tempGroup.YAxisIndex);
            Assert.IsTrue(tempGroup.UpdateLegendDescription(temp, "Water temp C"));
            Assert.AreEqual("Water temp C", ((LegendGroupItemCtrl)tempGroup.Controls[0]).Description);

            legend.RemoveLegendItem(depth);
            Assert.AreEqual(0, ((LegendGroupCtrl)legend.Controls[0]).Controls.Count);
            Assert.AreEqual(temp - 1, ((LegendGroupItemCtrl)tempGroup.Controls[0]).ChannelIndex);
            legend.YAxisRemoved(depthAxis);
            Assert.AreEqual(1, legend.Controls.Count);
            Assert.AreEqual(0, tempGroup.YAxisIndex);
        }

        [TestMethod]
        public void RemovingTheFirstTileRemovesItsOwnLegendGroup()
        {
            PlotLegendCtrl legend = new PlotLegendCtrl();
            legend.AddItem(0, 0, "Depth m", Color.Lime, PlotMarkerStyle.Square);
            legend.AddItem(1, 1, "Temp C", Color.Red, PlotMarkerStyle.Circle);
            LegendGroupCtrl tempGroup = (LegendGroupCtrl)legend.Controls[1];

            legend.YAxisRemoved(0);
            Assert.AreEqual(1, legend.Controls.Count);
            Assert.AreSame(tempGroup, legend.Controls[0], "the surviving tile keeps its legend");
            Assert.AreEqual(0, tempGroup.YAxisIndex);
        }

        [TestMethod]
        public void AxisAddedAfterARemovalTakesItsOwnTraces()
        {
            TimePlotWithLegendCtrl ctrl = new TimePlotWithLegendCtrl();
            ctrl.CreateControl();
            ctrl.CreateYAxis("Depth", 0, 10);
            ctrl.CreateYAxis("Temp", 0, 30);
            ctrl.TimePlot.RemoveYAxis(0);

            int salinityAxis = ctrl.CreateYAxis("Salinity", 0, 40);
            int salinity = ctrl.AddChannelToYAxis(salinityAxis, "Salinity psu", Color.Aqua, PlotMarkerStyle.Square, 3);
            Assert.AreSame(ctrl.TimePlot.YAxes[salinityAxis], ctrl.TimePlot.YAxes[ctrl.TimePlot.Channels[salinity].YAxisName]);
        }

        [TestMethod]
        public void RestoredButtonStatesGiveResumeOnlyItsOwnEntry()
        {
            TimePlotCtrl plot = new TimePlotCtrl();
            var states = plot.GetButtonStates();
            states.Find(s => s.Name == "PrinterButton").Pushed = true;
            plot.SetButtonStates(states);
            ToolBarButton resume = (ToolBarButton)typeof(TimePlotCtrl).GetField("ResumeButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(plot);
            Assert.IsFalse(resume.Pushed, "Resume keeps its own entry's state, not the last entry's");

            plot.XAxes[0].Tracking.Enabled = false;
            plot.SetButtonStates(new List<Ixmebex.UIControls.ButtonState> { new Ixmebex.UIControls.ButtonState("GridButton", true) });
            Assert.IsFalse(plot.XAxes[0].Tracking.Enabled, "a Grid entry does not resume tracking");
        }

        [TestMethod]
        public void LegendRowsStackAndCloseUpOnRemoval()
        {
            LegendGroupCtrl group = new LegendGroupCtrl(0);
            group.AddLegendItem(0, "A", Color.Red, PlotMarkerStyle.Diamond);
            group.AddLegendItem(1, "B", Color.Blue, PlotMarkerStyle.TriangleLeft);
            group.AddLegendItem(2, "C", Color.Green, PlotMarkerStyle.Circle);
            Assert.AreEqual(23, group.Controls[1].Top);
            group.RemoveItem(1);
            Assert.AreEqual(2, group.Controls.Count);
            Assert.AreEqual(23, group.Controls[1].Top);
            Assert.AreEqual(1, ((LegendGroupItemCtrl)group.Controls[1]).ChannelIndex);
        }
    }
}
