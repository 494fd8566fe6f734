/*
 * The main program's own non-WPF windows and its nav chart, each opened under xvfb as
 * MainUIForm's handlers open them (MainUIForm itself holds WPF fields and cannot load under Mono):
 * the backdrop chooser over a real reference-frame manager lists the .dxf drawings of
 * the backdrop folder, previews the current one, and Apply hands the chosen drawing and the edited
 * offset back to the manager; the exit dialog returns Yes for Shutdown and Cancel for
 * Cancel; the nav chart's job XML, saved from one chart, loads into a new chart with the same
 * settings, toolbar mode and zoom slider; the main window's nav text read-out (NavTextManager)
 * shows the vessel's Kalman fixes as grid in the world frame and as range and bearing in a
 * local frame. The two UI unlock dialogs hold a WPF combo in an ElementHost and are not
 * opened here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Ixmebex;
using Ixmebex.ApplicationSettings;
using Ixmebex.Dxf;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Time;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Observations;
using Ixmebex.Tracking;
using Ixmebex.UID;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using XPTable.Models;
using SimpleButton = Ixmebex.UI.SimpleButton;

namespace Tests
{
    [TestClass]
    public class MainProgramFormsTests
    {
        private const string Harbour =
            "0\nSECTION\n2\nENTITIES\n" +
            "0\nLINE\n8\n0\n10\n0.0\n20\n0.0\n30\n0.0\n11\n10.0\n21\n4.0\n31\n0.0\n" +
            "0\nCIRCLE\n8\n0\n10\n12.0\n20\n2.0\n30\n0.0\n40\n3.0\n" +
            "0\nENDSEC\n0\nEOF\n";

        private const string Pier =
            "0\nSECTION\n2\nENTITIES\n" +
            "0\nLINE\n8\n0\n10\n0.0\n20\n0.0\n30\n0.0\n11\n0.0\n21\n30.0\n31\n0.0\n" +
            "0\nENDSEC\n0\nEOF\n";

        private static int CountPixels(Control control, Color colour)
        {
            int n = 0;
            using (Bitmap bmp = new Bitmap(control.Width, control.Height))
            {
                control.DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
                for (int x = 0; x < bmp.Width; x++)
                {
                    for (int y = 0; y < bmp.Height; y++)
                    {
                        if (bmp.GetPixel(x, y).ToArgb() == colour.ToArgb())
                        {
                            n++;
                        }
                    }
                }
            }
            return n;
        }

        [TestMethod]
        public void ChangeBackdropForm_ListsTheDxfBackdrops_PreviewsTheCurrent_ApplyHandsBackTheChosenFileAndOffset()
        {
            // The backdrop folder is the "Paths/Backdrops" setting under the public folder.
            ApplicationSerializer settings = ApplicationSerializer.Open(false);
            string previous = settings.GetSettingsData("Paths", "Backdrops");
            string root = FolderHelper.GetPublicFolderPath();
            string folder = Path.Combine(root, "Backdrops_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                settings.SaveSettingsData("Paths", "Backdrops", folder.Substring(root.Length));
                File.WriteAllText(Path.Combine(folder, "harbour.dxf"), Harbour);
                File.WriteAllText(Path.Combine(folder, "pier.dxf"), Pier);
                File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a drawing");

                var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
                tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
                ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
                rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
                rfm.New();
                rfm.SetEditorDataBackdropFileName("harbour.dxf");
                rfm.SetEditorDataBackdropOffset(new PointF(10f, 20f));

                // As backdropOptionsMenuItem_Click builds and shows it.
                using (ChangeBackdropForm form = new ChangeBackdropForm())
                {
                    form.StartPosition = FormStartPosition.CenterScreen;
                    form.ExtensionsOfInterest = new List<string>(new string[] { "dxf" });
                    form.FileTransferInterface = new BackdropFileTransfer(rfm);
                    form.ReferenceFrameManager = rfm;
                    form.FileDetailsList = rfm.GetAvailableBackdropFileNames();
                    form.Show();
                    Assert.IsTrue(FormDriver.PumpUntil(() => form.Visible, 5000));

                    TableModel model = FormDriver.Field<TableModel>(form, "m_FileTableModel");
                    StandardButton apply = FormDriver.Field<StandardButton>(form, "m_ApplyButton");
                    GridPositionBox offset = FormDriver.Field<GridPositionBox>(form, "m_OffsetBox");
                    DxfPreview preview = FormDriver.Field<DxfPreview>(form, "m_DxfPreview");
                    string[] names = model.Rows.Cast<Row>().Select(r => r.Cells[0].Text).ToArray();
                    CollectionAssert.AreEquivalent(new[] { "«None»", "harbour", "pier" }, names, "the .dxf drawings and the none entry");

                    // Load selects the current backdrop, previews it and shows its offset; nothing
                    // is changed yet.
                    Assert.AreEqual("harbour", form.FileName);
                    Assert.IsTrue(CountPixels(preview, preview.ForeColor) > 50, "the current backdrop is previewed");
                    Assert.AreEqual(10.0, offset.Eastings, 1e-6);
                    Assert.AreEqual(20.0, offset.Northings, 1e-6);
                    Assert.IsFalse(apply.Enabled);

                    // Choosing another drawing previews it and enables Apply.
                    int pier = Array.IndexOf(names, "pier");
                    model.Selections.SelectCells(pier, 0, pier, 0);
                    Assert.AreEqual("pier", form.FileName);
                    Assert.IsTrue(apply.Enabled);

                    // An edit of the eastings is sent with the drawing.
                    NumericBox eastings = offset.Controls.OfType<NumericBox>().First();
                    form.Activate();
                    eastings.Focus();
                    Assert.IsTrue(FormDriver.PumpUntil(() => eastings.Focused, 2000), "the eastings box takes the focus");
                    eastings.Text = "15";
                    Application.DoEvents();
                    Assert.IsTrue(offset.UserModified);

                    apply.PerformClick();
                    Assert.AreEqual("pier.dxf", rfm.GetEditorDataBackdropFileName());
                    Assert.AreEqual(Pier, rfm.GetEditorDataBackdropAsString(), "the manager loaded the chosen drawing");
                    Assert.AreEqual(new PointF(15f, 20f), rfm.GetEditorDataBackdropOffset());
                    Assert.AreEqual(DialogResult.OK, form.DialogResult);
                    Assert.IsFalse(apply.Enabled, "the applied choice is the new baseline");

                    // Reselecting the applied drawing is no change.
                    int harbour = Array.IndexOf(names, "harbour");
                    model.Selections.SelectCells(harbour, 0, harbour, 0);
                    Assert.IsTrue(apply.Enabled);
                    model.Selections.SelectCells(pier, 0, pier, 0);
                    Assert.IsFalse(apply.Enabled);

                    FormDriver.Field<StandardButton>(form, "m_CloseButton").PerformClick();
                    Assert.IsTrue(FormDriver.PumpUntil(() => !form.Visible, 5000), "Close closes the chooser");
                }
            }
            finally
            {
                settings.SaveSettingsData("Paths", "Backdrops", previous);
                Directory.Delete(folder, true);
            }
        }

        [TestMethod]
        public void CloseAppForm_ShutdownReturnsYes_CancelReturnsCancel()
        {
            using (Form owner = new Form())
            {
                owner.Bounds = new Rectangle(0, 0, 1000, 800);
                owner.Show();
                foreach (string button in new[] { "m_ShutdownButton", "m_CancelButton" })
                {
                    // As exitMenuItem_Click shows it and reads the result.
                    CloseAppForm form = new CloseAppForm();
                    form.Owner = owner;
                    Point shownAt = Point.Empty, centre = Point.Empty;
                    form.Shown += (s, e) =>
                    {
                        shownAt = form.Location;
                        centre = new Point(owner.Left + (owner.Width - form.Width) / 2, owner.Top + (owner.Height - form.Height) / 2);
                        FormDriver.Field<StandardButton>(form, button).PerformClick();
                    };
                    DialogResult result = form.ShowDialog();
                    Assert.AreEqual("Exit  " + ProductSettings.Name, FormDriver.Field<Label>(form, "m_Label").Text);
                    Assert.AreEqual(centre, shownAt, "centred over the main window");
                    Assert.AreEqual(button == "m_ShutdownButton" ? DialogResult.Yes : DialogResult.Cancel, result, button);
                    form.Dispose();
                }
            }
        }

        [TestMethod]
        public void NavChart_JobXmlSavedFromOneChartLoadsIntoANewChart()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement chartDisplay = doc.CreateElement("ChartDisplay");
            doc.AppendChild(chartDisplay);
            using (Form form = new Form())
            using (NavChart chart = new NavChart())
            {
                // As the main window places it.
                form.ClientSize = new Size(1000, 800);
                chart.Dock = DockStyle.Fill;
                form.Controls.Add(chart);
                form.Show();
                Assert.IsTrue(FormDriver.PumpUntil(() => chart.ChartCore.IsInitialized, 5000), "Load initialises the core");

                FormDriver.Field<SimpleButton>(chart, "m_UIModeMouseCoordinatesButton").PerformClick();
                Assert.AreEqual(UIMode.MouseCoords, chart.ChartCore.InteractionMode);
                chart.ChartCore.ChartOrientation = ChartOrientation.ShipBowUp;
                chart.ChartCore.ShowHistory = !chart.ChartCore.ShowHistory;
                chart.ChartCore.GridStyle = GridStyle.Simple;
                Size core = chart.ChartCore.ClientSize;
                chart.ChartCore.ZoomAtPoint(new Point(core.Width / 2, core.Height / 2), 2.5f);
                chart.SaveJobSpecifiXML(ref doc, ref chartDisplay);
                form.Close();
            }
            XmlElement saved = chartDisplay.SelectSingleNode("ChartCore") as XmlElement;
            Assert.IsNotNull(saved);
            Assert.AreEqual("MouseCoords", saved.GetAttribute("InteractionMode"));
            Assert.AreEqual("ShipBowUp", saved.GetAttribute("ChartOrientation"));

            using (Form form = new Form())
            using (NavChart chart = new NavChart())
            {
                Assert.IsFalse(chart.LoadJobSpecificXML(chartDisplay, true), "nothing loads before the core is initialised");
                form.ClientSize = new Size(1000, 800);
                chart.Dock = DockStyle.Fill;
                form.Controls.Add(chart);
                form.Show();
                Assert.IsTrue(FormDriver.PumpUntil(() => chart.ChartCore.IsInitialized, 5000));

                Assert.IsTrue(chart.LoadJobSpecificXML(chartDisplay, true));
                Assert.AreEqual(UIMode.MouseCoords, chart.ChartCore.InteractionMode);
                Assert.AreEqual(ChartOrientation.ShipBowUp, chart.ChartCore.ChartOrientation);
                Assert.AreEqual(2.5f, chart.ChartCore.PixelsPerUnit, 1e-6);
                Assert.IsTrue(FormDriver.Field<SimpleButton>(chart, "m_UIModeMouseCoordinatesButton").Checked, "the toolbar shows the loaded mode");
                Assert.IsFalse(FormDriver.Field<SimpleButton>(chart, "m_UIModeNormalButton").Checked);
                Size core = chart.ChartCore.ClientSize;
                Assert.AreEqual(Math.Min(core.Width, core.Height) / 2.5, FormDriver.Field<TouchScreenSlider>(chart, "m_SliderPad").SliderRange, 1e-3,
                    "the slider shows the loaded zoom");

                // Saved again, the chart writes the same settings.
                XmlDocument doc2 = new XmlDocument();
                XmlElement again = doc2.CreateElement("ChartDisplay");
                doc2.AppendChild(again);
                chart.SaveJobSpecifiXML(ref doc2, ref again);
                Assert.AreEqual(chartDisplay.OuterXml, again.OuterXml);
                form.Close();
            }
        }

        [TestMethod]
        public void NavTextManager_ShowsKalmanFixesAsGridInTheWorld_AsRangeBearingInALocalFrame_WildFixesOutOfRange()
        {
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
            rfm.New();
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is VehicleReferenceFrameUID);
            ReferenceFrameUID waypoint = rfm.GetAllReferenceFrames().First(uid => !(uid is WorldReferenceFrameUID) && !(uid is VehicleReferenceFrameUID));
            IReferenceFrame ship = rfm.GetReferenceFrame(vessel);
            typeof(ReferenceFrame).GetMethod("StartTrackingForce", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(ship, null); // tracked, as a loaded job forces it

            DataObjectUID kalman = new DataObjectUID(4100);
            DataObjectUID passThrough = new DataObjectUID(4101);
            var filters = new Mock<IFilterManager> { DefaultValue = DefaultValue.Mock };
            filters.Setup(f => f.GetKalmanID()).Returns(kalman);
            filters.Setup(f => f.GetINSPassthroughID()).Returns(passThrough);
            ReferenceFrameUID subscribed = world;
            var host = new Mock<IMainUIHost> { DefaultValue = DefaultValue.Mock };
            host.Setup(h => h.TextCurrentlySubscribedToFrameOfReference).Returns(() => subscribed);

            using (Form form = new Form())
            {
                // The main window's layout: the nav text split beside the chart, two nav texts in it.
                form.ClientSize = new Size(1000, 700);
                SplitContainer outer = new SplitContainer { Dock = DockStyle.Fill };
                SplitContainer inner = new SplitContainer { Dock = DockStyle.Fill };
                NavText nav1 = new NavText { Dock = DockStyle.Fill };
                NavText nav2 = new NavText { Dock = DockStyle.Fill };
                inner.Panel1.Controls.Add(nav1);
                inner.Panel2.Controls.Add(nav2);
                outer.Panel1.Controls.Add(inner);
                form.Controls.Add(outer);
                form.Show();
                Application.DoEvents();

                NavTextManager manager = new NavTextManager();
                manager.Initialize(host.Object, rfm, filters.Object, outer, inner, nav1, nav2, new TimeProvider());
                manager.AddReferenceFrameToNavTextDisplay(ship);
                Assert.IsTrue(manager.IsReferenceFrameOnNavTextDisplay(vessel));
                Func<NavTextField, NavTextString> line = field => (nav1.GetGroup(vessel) ?? nav2.GetGroup(vessel)).InfoLines.Cast<NavTextString>().First(l => l.Field == field);
                Func<ReferenceFrameUID, BaseUID, double, double, GridPositionObs> fix = (frame, filter, x, y) =>
                    new GridPositionObs(new GridPositionObsUID(), frame, vessel, new AssociationUID(), PCInstrumentTime.Now, x, true, y, true, -25.0, true) { FilterUID = filter };

                // In the world frame a Kalman fix shows as grid, Z turned into depth.
                manager.UpdateTextData(fix(world, kalman, 512345.67, 6123456.78));
                Assert.AreEqual("512345.7m", line(NavTextField.Eastings).DataText);
                Assert.AreEqual("6123456.8m", line(NavTextField.Northings).DataText);
                Assert.AreEqual("25.0m", line(NavTextField.Depth).DataText);

                // A pass-through fix fills only the INS lines; a fix in another frame is ignored.
                manager.UpdateTextData(fix(world, passThrough, 512000.0, 6123000.0));
                Assert.AreEqual("512000.0m", line(NavTextField.INSEastings).DataText);
                Assert.AreEqual("512345.7m", line(NavTextField.Eastings).DataText);
                manager.UpdateTextData(fix(waypoint, kalman, 1.0, 1.0));
                Assert.AreEqual("512345.7m", line(NavTextField.Eastings).DataText);

                // In a local frame with range/bearing on: X 3, Y 4 is 5 m away on bearing 36.9.
                subscribed = waypoint;
                manager.SetRangeBearingMode(waypoint);
                manager.UpdateTextData(fix(waypoint, kalman, 3.0, 4.0));
                Assert.AreEqual("H. Range", line(NavTextField.Range).LabelText);
                Assert.AreEqual("5.0m", line(NavTextField.Range).DataText);
                Assert.AreEqual("36.9°", line(NavTextField.Bearing).DataText);
                manager.UpdateTextData(fix(waypoint, kalman, 0.0, -10.0));
                Assert.AreEqual("180.0°", line(NavTextField.Bearing).DataText);

                // A fix beyond the bounds reads Out of Range.
                manager.UpdateTextData(fix(waypoint, kalman, 900000.0, 4.0));
                Assert.AreEqual("Out of Range", line(NavTextField.Range).DataText);
                Assert.AreEqual("Out of Range", line(NavTextField.Depth).DataText);
                form.Close();
            }
        }

        [TestMethod]
        public void NavTextManager_ClearingADepthAlarm_ClearsItInEveryFrameThatUsesIt()
        {
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
            rfm.New();
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is VehicleReferenceFrameUID);
            ReferenceFrameUID rov = rfm.Create(world, typeof(ROVReferenceFrameUID));
            DepthThresholdReferenceFrameUID alarm = (DepthThresholdReferenceFrameUID)rfm.Create(world, typeof(DepthThresholdReferenceFrameUID));
            var host = new Mock<IMainUIHost> { DefaultValue = DefaultValue.Mock };
            host.Setup(h => h.TextCurrentlySubscribedToFrameOfReference).Returns(world);

            using (Form form = new Form { ClientSize = new Size(1000, 700) })
            {
                SplitContainer outer = new SplitContainer { Dock = DockStyle.Fill };
                SplitContainer inner = new SplitContainer { Dock = DockStyle.Fill };
                NavText nav1 = new NavText { Dock = DockStyle.Fill };
                NavText nav2 = new NavText { Dock = DockStyle.Fill };
                inner.Panel1.Controls.Add(nav1);
                inner.Panel2.Controls.Add(nav2);
                outer.Panel1.Controls.Add(inner);
                form.Controls.Add(outer);
                form.Show();
                Application.DoEvents();

                NavTextManager manager = new NavTextManager();
                manager.Initialize(host.Object, rfm, new Mock<IFilterManager> { DefaultValue = DefaultValue.Mock }.Object, outer, inner, nav1, nav2, new TimeProvider());
                manager.AddReferenceFrameToNavTextDisplay(rfm.GetReferenceFrame(vessel));
                manager.AddReferenceFrameToNavTextDisplay(rfm.GetReferenceFrame(rov));
                Func<ReferenceFrameUID, ImageProvider.ImageType> depthImage = frame => (nav1.GetGroup(frame) ?? nav2.GetGroup(frame)).InfoLines.Cast<NavTextString>()
                    .First(l => l.Field == NavTextField.Depth).CurrentImageType;

                // Both frames go below the one threshold, as the depth alarm handler reports them.
                manager.SetDepthAlarmState(vessel, alarm, true);
                manager.SetDepthAlarmState(rov, alarm, true);
                Assert.AreEqual(ImageProvider.ImageType.DepthThreshold, depthImage(vessel));
                Assert.AreEqual(ImageProvider.ImageType.DepthThreshold, depthImage(rov));

                // Clearing the threshold clears it in both groups.
                manager.ClearDepthAlarmStates(alarm);
                Assert.AreEqual(ImageProvider.ImageType.None, depthImage(vessel));
                Assert.AreEqual(ImageProvider.ImageType.None, depthImage(rov));
                form.Close();
            }
        }
    }
}
