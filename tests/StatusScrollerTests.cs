/*
 * The group reply status viewer as the main form opens it: Initialise subscribes to the
 * observation manager's measured ranges, and a measured range whose replier (the node before the
 * receiver) is a beacon on a nodal unique reply channel shows as a bar in that group's colour on
 * the member's row of the newest column; a range that was not measured shows nothing. Hovering a
 * column names that column's group in the legend.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.Acoustics.Interfaces;
using Ixmebex.DeviceManager.BeaconInterface;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.TrackerObservations;
using Ixmebex.UI;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class StatusScrollerTests
    {
        private static IDevice Beacon(int nChannelID)
        {
            var channel = new Mock<INodalUniqueReplyChannel>();
            channel.Setup(c => c.ChannelID).Returns(nChannelID);
            var device = new Mock<IDevice>();
            device.As<IBeacon>().Setup(b => b.ReplyChannel).Returns(channel.Object);
            return device.Object;
        }

        [TestMethod]
        public void StatusScrollerForm_MeasuredGroupReply_ShowsOnMemberRow()
        {
            BaseSuperDelegate measuredRanges = null;
            var observationManager = new Mock<IObservationManager>();
            observationManager.Setup(m => m.SubscribeTo_MeasuredRanges(It.IsAny<BaseSuperDelegate>(), 0))
                              .Callback<BaseSuperDelegate, long>((d, rate) => measuredRanges = d)
                              .Returns(true);
            DeviceUID transceiver = new DeviceUID(1), node12 = new DeviceUID(2), node13 = new DeviceUID(3);
            var deviceProvider = new Mock<IDeviceProvider>();
            deviceProvider.Setup(p => p.GetDevice(node12)).Returns(Beacon(10312));   // group 3, member 12
            deviceProvider.Setup(p => p.GetDevice(node13)).Returns(Beacon(10313));   // group 3, member 13

            using (var form = new StatusScrollerForm())
            {
                form.ShowModeless();
                form.Initialise(observationManager.Object, deviceProvider.Object);
                Assert.IsNotNull(measuredRanges);

                var ranges = new MeasuredRangesEventArgs();
                // Status bits as the observation manager sets them: a valid travel time is a measured range.
                ranges.RangeInfo.Add(new RangeDisplayInfo(null, null, new List<DeviceUID> { transceiver, node12, transceiver }, RangeStatus.TravelTimeValid));
                ranges.RangeInfo.Add(new RangeDisplayInfo(null, null, new List<DeviceUID> { transceiver, node13, transceiver }, RangeStatus.ALL_FAILED));
                measuredRanges(observationManager.Object, new List<EventArgs> { ranges });

                DateTime end = DateTime.Now.AddMilliseconds(800);   // the new column grows to full width on a 30 ms timer
                while (DateTime.Now < end)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }

                Control canvas = form.Controls[0];
                using (var bmp = new Bitmap(canvas.Width, canvas.Height))
                {
                    canvas.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                    int x = canvas.Width - 20 - 9;   // middle of the newest column, left of the label strip
                    Assert.AreEqual(Color.FromArgb(0, 255, 0).ToArgb(), bmp.GetPixel(x, 11 * 7 + 3).ToArgb());   // member 12: group 3's green
                    Assert.AreEqual(Color.Black.ToArgb(), bmp.GetPixel(x, 12 * 7 + 3).ToArgb());                 // member 13: no reply
                }
            }
        }

        [TestMethod]
        public void StatusScrollerForm_HoverOverOlderColumn_NamesItsGroupInLegend()
        {
            using (var form = new StatusScrollerForm())
            {
                form.ShowModeless();
                Control canvas = form.Controls[0];
                for (int group = 0; group < 12; group++)
                {
                    ((StatusScrollerCanvas)canvas).AddGroupReplyEpoch(new Ixmebex.UIControls.GroupReplyEpoch(group, new List<int> { 1 }));
                }
                canvas.GetType().GetMethod("showLegendToolStripMenuItem_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(canvas, new object[] { null, EventArgs.Empty });
                Legend legend = form.OwnedForms.OfType<Legend>().Single();
                MethodInfo onMouseMove = typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance);

                // Columns are 17 pixels wide and 18 apart, the newest (group 11) ending at the 20-pixel label strip.
                for (int column = 1; column <= 12; column++)
                {
                    int x = canvas.Width - 20 - 18 * (column - 1) - 9;
                    onMouseMove.Invoke(canvas, new object[] { new MouseEventArgs(MouseButtons.None, 0, x, 3, 0) });
                    Assert.AreEqual("Group = " + (12 - column) + "\r\nIndex = 1", legend.MouseOverText, "column " + column + " from the right");
                }
                legend.Close();
            }
        }
    }
}
