/*
 * Tests of the WinForms controls library (Ixmebex.UIControls) through the first commit's code:
 * the nav text read-out lays out a group of info lines on a shown form, follows data, age
 * and status-blob changes and paints them; the alarm light opens, flashes, pulses and
 * raises Click through its own mouse handlers. They paint, so they run under a display (xvfb).
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class UIControlsTests
    {
        private static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            while (DateTime.Now < end);
        }

        private static int CountPixels(Bitmap bmp, Rectangle area, Func<Color, bool> match)
        {
            int n = 0;
            for (int x = Math.Max(0, area.Left); x < Math.Min(bmp.Width, area.Right); x++)
            {
                for (int y = Math.Max(0, area.Top); y < Math.Min(bmp.Height, area.Bottom); y++)
                {
                    if (match(bmp.GetPixel(x, y)))
                    {
                        n++;
                    }
                }
            }
            return n;
        }

        private static Bitmap Snapshot(Control control)
        {
            Bitmap bmp = new Bitmap(control.Width, control.Height);
            control.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
            return bmp;
        }

        [TestMethod]
        public void NavText_ShowsGroupReadOuts_FollowsDataAgeAndStatusBlobs()
        {
            using (Form form = new Form())
            {
                form.ClientSize = new Size(300, 400);
                NavText nav = new NavText();
                form.Controls.Add(nav);
                form.Show();
                Pump(50);

                int nAdded = 0;
                nav.GroupAddedEvent += (s, g) => nAdded++;

                ReferenceFrameUID uid = new ReferenceFrameUID(7);
                NavTextGroup group = new NavTextGroup();
                group.SourceUID = uid;
                group.GroupLabel = "Ship%%%Rig";
                NavTextString eastings = new NavTextString("-");
                eastings.LabelText = "Eastings";
                eastings.Field = NavTextField.Eastings;
                NavTextString depth = new NavTextString("-");
                depth.LabelText = "Depth";
                depth.Field = NavTextField.Depth;
                group.InfoLines.AddRange(new NavTextString[] { eastings, depth });

                nav.AddGroup(this, group);
                Pump(50);

                Assert.AreEqual(1, nAdded);
                Assert.AreSame(group, nav.GetGroup(uid));
                Assert.AreSame(nav, group.Parent);
                Assert.AreSame(group, eastings.Parent);
                Assert.IsNotNull(nav.InfoLineDataFont, "a layout ran with the group present");
                Assert.AreEqual(nav.ClientSize.Width, group.Bounds.Width);
                Assert.IsTrue(group.Bounds.Height > 0 && group.Bounds.Bottom <= nav.ClientSize.Height);

                // A longer reading relayouts: the data font can only stay or shrink.
                float fDataFontBefore = nav.InfoLineDataFont.Size;
                eastings.DataText = "512345.67 m";
                depth.DataText = "1203.4 m";
                Pump(50);
                Assert.IsTrue(nav.InfoLineDataFont.Size <= fDataFontBefore);

                Color newColour = nav.InfoLineDataNewColour;
                Rectangle dataArea = new Rectangle(nav.ClientSize.Width / 2, group.Bounds.Top, nav.ClientSize.Width / 2, group.Bounds.Height);
                int nNew;
                using (Bitmap bmp = Snapshot(nav))
                {
                    nNew = CountPixels(bmp, dataArea, c => c.ToArgb() == newColour.ToArgb());
                }
                Assert.IsTrue(nNew > 0, "fresh data is drawn in the new colour");

                // Older than the 7 s invalid time: the data turns to the old colour.
                group.UpdateAge(10.0);
                // The control's own 3 Hz age timer keeps adding the real time that passes.
                Assert.IsTrue(eastings.AgeSeconds >= 10.0 && eastings.AgeSeconds < 12.0);
                Assert.AreEqual(eastings.AgeSeconds, group.AgeSeconds, 1e-9);
                Color oldColour = nav.InfoLineDataOldColour;
                using (Bitmap bmp = Snapshot(nav))
                {
                    Assert.AreEqual(0, CountPixels(bmp, dataArea, c => c.ToArgb() == newColour.ToArgb()));
                    Assert.IsTrue(CountPixels(bmp, dataArea, c => c.ToArgb() == oldColour.ToArgb()) > 0);
                }

                // A red status blob grows at the bottom of the group.
                group.AddStatusBlob(Color.Red);
                Pump(600);
                Rectangle strip = new Rectangle(0, group.Bounds.Bottom - nav.StatusScrollerHeight - nav.BorderWidth - 2, nav.ClientSize.Width, nav.StatusScrollerHeight + 4);
                using (Bitmap bmp = Snapshot(nav))
                {
                    Assert.IsTrue(CountPixels(bmp, strip, c => c.R > 120 && c.G < 80 && c.B < 80) > 0, "the status blob is painted");
                }

                // A clone keeps the read-outs but not the owner.
                NavTextGroupCollection clones = nav.GetNavTextGroupCollectionClone(null);
                Assert.AreEqual(1, clones.Count);
                Assert.AreNotSame(group, clones[0]);
                Assert.AreEqual("512345.67 m", clones[0].InfoLines[0].DataText);
                Assert.AreSame(clones[0], clones[0].InfoLines[0].Parent);

                Assert.AreSame(group, nav.RemoveGroup(this, uid));
                Assert.AreEqual(0, nav.Groups.Count);
                Assert.IsNull(nav.GetGroup(uid));
            }
        }

        private class PressableAlarmButton : AlarmButtonForm
        {
            public void Press()
            {
                Point centre = new Point(ClientSize.Width / 2, ClientSize.Height / 2);
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, centre.X, centre.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, centre.X, centre.Y, 0));
            }
        }

        [TestMethod]
        public void AlarmButtonForm_Opens_FlashesPulsesAndRaisesClick()
        {
            using (PressableAlarmButton alarm = new PressableAlarmButton())
            {
                int nClicks = 0;
                alarm.Click += (s, e) => nClicks++;
                alarm.Show();
                Pump(50);
                Assert.IsTrue(alarm.Visible);
                Assert.IsTrue(alarm.TopMost && alarm.FormBorderStyle == FormBorderStyle.None);

                alarm.On = true;
                alarm.Flashing = true;
                Assert.IsTrue(alarm.Flashing);
                Pump(50);
                alarm.Flashing = false;

                // A pulse lights it and its timer puts it out again.
                alarm.Pulse(100);
                Assert.IsTrue(alarm.On);
                Pump(400);
                Assert.IsFalse(alarm.On);
                Assert.IsFalse(alarm.Flashing);

                alarm.Press();
                Assert.AreEqual(1, nClicks);

                // Without the sound file nothing plays; hiding is the only visibility change made.
                alarm.NotifyPropertyChange(true, false);
                Assert.IsFalse(alarm.Visible);
            }
        }
    }
}
