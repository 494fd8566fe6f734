/*
 * Small screens of the environmental and controls projects, through the first commit's code: the
 * sound-speed reduction dialog opens on a profile file read by SoundSpeedProfile's loader, median-filters
 * and segments it into a few layers that follow the cast, writes the mean into the header and
 * hands the reduced profile back on OK; the tracking-bar tile raises its click, where the
 * main window starts or stops tracking, only for a left press released inside it, a tracked
 * frame's stop is confirmed through the main program's confirmation popup as the main window shows it (the main
 * window itself holds WPF fields and cannot load under Mono), and the tile paints a tracked
 * frame's border in the tracking colour; the beacon types a product may create are all
 * refused without a security key (BeaconResources in BeaconSetup keeps WPF images, so it cannot load under
 * Mono: the same licence flags are shown refusing through the device manager's beacon plugin).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.SSProfile;
using Ixmebex.Tracking;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class EnvironmentalAndControlsScreenTests
    {
        /// <summary>True speed of the made cast: 0.1 s^-1 down to 100 m, then 0.05 s^-1 back up.</summary>
        private static double Speed(double depth)
        {
            return depth <= 100.0 ? 1500.0 - 0.1 * depth : 1490.0 + 0.05 * (depth - 100.0);
        }

        [TestMethod]
        public void SSPReductionForm_ReducesALoadedProfileToFewLayersAndReturnsItOnOK()
        {
            string sFile = Path.Combine(Path.GetTempPath(), "ScreenGaps_" + Guid.NewGuid().ToString("N") + ".ssp");
            List<string> lines = new List<string> { "* knee cast", "m m/s", "41", "Depth SoundSpeed Residue Salinity", "v1" };
            for (int d = 0; d <= 200; d += 5)
                lines.Add(string.Format(CultureInfo.InvariantCulture, "{0} {1:F2} 0 35", d, Speed(d)));
            File.WriteAllLines(sFile, lines);
            SoundSpeedProfile raw = new SoundSpeedProfile();
            string sStatus;
            try
            {
                Assert.IsTrue(raw.Load(sFile, out sStatus), sStatus);
            }
            finally
            {
                File.Delete(sFile);
            }

            using (SSPReductionForm form = new SSPReductionForm())
            {
                form.RawSoundSpeedProfile = raw;
                form.Show();
                Application.DoEvents();

                // Median filter and layer reduction is the default: a few layers that stay on the cast.
                ISoundSpeedProfile reduced = form.ReducedSoundSpeedProfile;
                List<ISSProfileSample> samples = reduced.SoundSpeedProfileSamples.Cast<ISSProfileSample>().ToList();
                Assert.IsTrue(samples.Count >= 3 && samples.Count < 10, samples.Count + " points");
                Assert.AreEqual(0.0, samples.First().Depth, 1e-6);
                Assert.AreEqual(200.0, samples.Last().Depth, 1e-4);
                foreach (ISSProfileSample s in samples)
                    Assert.AreEqual(Speed(s.Depth), s.SoundSpeed, 0.5, "at " + s.Depth + " m");
                Assert.AreEqual(raw.FileName, reduced.FileName);
                CollectionAssert.AreEqual(raw.Header, reduced.Header.Take(5).ToList());
                string sMean = reduced.Header[5];
                StringAssert.StartsWith(sMean, "Mean Sound Speed: ");
                Assert.AreEqual(1493.75, double.Parse(sMean.Split(' ')[3], CultureInfo.CurrentCulture), 0.2, sMean);

                // Unchanged keeps every raw point.
                FormDriver.Field<StandardRadioButton>(FormDriver.Field<SSPReduction>(form, "m_SSPReduction"), "m_NoChangeRadioButton").Checked = true;
                Assert.AreEqual(41, form.ReducedSoundSpeedProfile.SoundSpeedProfileSamples.Count);

                FormDriver.Call(form, "m_OKButton_Click");
                Assert.AreEqual(DialogResult.OK, form.DialogResult);
                Assert.IsTrue(form.IsDisposed);
            }
        }

        private class PressableTrackingButton : TrackingButton
        {
            public void Press(Point down, Point up)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, down.X, down.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, up.X, up.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, up.X, up.Y, 0));
            }
        }

        [TestMethod]
        public void TrackingButton_ClickInsideIsConfirmedThroughThePopupAndTrackingStateIsPainted()
        {
            using (Form form = new Form())
            {
                // Set up as the main window's tracking bar refresh sets each tile.
                PressableTrackingButton tile = new PressableTrackingButton();
                tile.UID = new BeaconDeviceUID(2401);
                tile.ParentUID = new VehicleReferenceFrameUID();
                tile.UltimateParentUID = new WorldReferenceFrameUID();
                tile.LabelText = "Beacon 2401";
                tile.DeviceColour = Color.Yellow;
                tile.State = State.Tracking;
                tile.StateQualifier = StateQualifier.OK;
                tile.PoweredUp = false;
                tile.TabStop = false;
                form.Controls.Add(tile);
                form.Show();
                Application.DoEvents();

                // As the main window answers a click on a tracked frame (MainUIForm.JobMenuAndTrackingButtons): it asks
                // for confirmation under the tile; confirming closes the popup, whose originating
                // tile names the frame to stop.
                List<TrackingButton> clicked = new List<TrackingButton>();
                List<PopupConfirmForm> confirmed = new List<PopupConfirmForm>();
                PopupWindowHelper popups = new PopupWindowHelper();
                popups.PopupClosed += (s, e) => confirmed.Add((PopupConfirmForm)e.Popup);
                tile.ButtonClick += (s, e) =>
                {
                    clicked.Add(e.TrackingButton);
                    PopupConfirmForm popup = new PopupConfirmForm { OriginatingButton = e.TrackingButton };
                    popups.ShowPopup(form, popup, e.TrackingButton.PointToScreen(new Point(0, e.TrackingButton.Height)));
                    FormDriver.Call(popup, "m_OKButton_Click");
                };

                Point centre = new Point(tile.Width / 2, tile.Height / 2);
                tile.Press(centre, centre);
                CollectionAssert.AreEqual(new TrackingButton[] { tile }, clicked);
                Assert.AreEqual(1, confirmed.Count);
                Assert.AreSame(tile, confirmed[0].OriginatingButton);
                Assert.AreEqual(DialogResult.OK, confirmed[0].DialogResult);
                // Dragged off before release: no click, so nothing is asked.
                tile.Press(centre, new Point(tile.Width + 10, centre.Y));
                Assert.AreEqual(1, clicked.Count);

                Func<Color, int> border = colour =>
                {
                    using (Bitmap bmp = new Bitmap(tile.Width, tile.Height))
                    {
                        tile.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                        int n = 0;
                        for (int x = 0; x < bmp.Width; x++)
                            for (int y = 0; y < bmp.Height; y++)
                                if (bmp.GetPixel(x, y).ToArgb() == colour.ToArgb()) n++;
                        return n;
                    }
                };
                Assert.IsTrue(border(tile.ButtonTrackingGoodBorderColour) > 20, "tracked: good border");
                tile.State = State.NotTracking;
                Assert.AreEqual(0, border(tile.ButtonTrackingGoodBorderColour));
                Assert.IsTrue(border(tile.ButtonNormalBorderColour) > 20, "not tracked: normal border");
            }
        }

        [TestMethod]
        public void BeaconTypes_WithoutSecurityKey_AreAllRefused()
        {
            Assert.IsFalse(ProductSettings.IsDongleValid);
            _Beacon beacons = new _Beacon();
            Type[] catalogue = beacons.GetAvailablePluginTypes(true);
            CollectionAssert.IsSubsetOf(new[] { typeof(global::WSM6), typeof(global::Compatt6), typeof(global::RT_6_6000), typeof(Ixmebex.DeviceManager.BeaconInterface.SixGOemModem) }, catalogue);
            Assert.AreEqual(0, beacons.GetAvailablePluginTypes().Length);
            Assert.AreEqual(0, beacons.AvailableDeviceTypes().Count);
        }
    }
}
