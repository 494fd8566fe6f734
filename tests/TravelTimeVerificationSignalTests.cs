/*
 * Tool windows: travel-time plots, position verification and acoustic signal
 * analysis. The travel-time window is plain WinForms and runs under xvfb from its Subscribe on a
 * subscription hub. The verification form and its scatter plot hold WPF (tables, histogram, gamma
 * effect) and the analysis form the hosted transceiver combo, none of which Mono can load: their
 * tests run the logic beneath them, the scatter chart the verification draws its fixes, mean and 1DRMS/2DRMS
 * circles on, and the signal analysis's analysis object with its hemisphere display.
 */
namespace Tests
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;
    using Ixmebex.DeviceManager.BeaconInterface;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Environmental;
    using Ixmebex.FilterMgr;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.NReferenceFrame;
    using Ixmebex.NTracker;
    using Ixmebex.Observations;
    using Ixmebex.Scheduler;
    using Ixmebex.Time;
    using Ixmebex.TrackerObservations;
    using Ixmebex.UI;
    using Ixmebex.UID;
    using Ixmebex.UIControls;
    using Ixmebex.UITools;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Moq;

    [TestClass]
    public class TravelTimeVerificationSignalTests
    {
        // Each range observation the hub passes on becomes a point on the travel-time trace
        // of its node path, one trace per path, named by the frames along it.
        [TestMethod]
        public void TravelTimePlot_RangeObservationsPlottedPerNodePath()
        {
            TransceiverDeviceUID tcvr = new TransceiverDeviceUID(11);
            BeaconDeviceUID beacon = new BeaconDeviceUID(12);
            Mock<IReferenceFrameManager> rfm = new Mock<IReferenceFrameManager> { DefaultValue = DefaultValue.Mock };
            Frame(rfm, tcvr, "Tcvr 1");
            Frame(rfm, beacon, "BCN 7");
            BaseSuperDelegate observations = null;
            Mock<IObservationManager> observationManager = new Mock<IObservationManager>();
            observationManager.Setup(o => o.SubscribeTo_NewRangeObservation(It.IsAny<BaseSuperDelegate>())).Callback<BaseSuperDelegate>(d => observations = d);
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            UISubscriptionHub hub = new UISubscriptionHub { ReferenceFrameManager = rfm.Object, ObservationManager = observationManager.Object,
                                                            DeviceManager = devices.Object, SubscriptionControl = new SubscriptionControlDictionary() };

            using (TimeSeriesPlotForm form = new TimeSeriesPlotForm())
            {
                // As the main window opens it: subscribed, then shown.
                form.Subscribe(hub, rfm.Object, devices.Object,
                               new Mock<ITracker> { DefaultValue = DefaultValue.Mock }.Object, new TimeProvider());
                form.ShowModeless();
                Assert.IsNotNull(observations, "the travel-time chart subscribed through the hub");

                observations(null, new List<EventArgs> { Range(tcvr, beacon, 250.0, PCInstrumentTime.Now) });
                observations(null, new List<EventArgs> { Range(tcvr, beacon, 251.5, PCInstrumentTime.Now) });
                observations(null, new List<EventArgs> { Range(beacon, tcvr, 249.0, PCInstrumentTime.Now) });
                // The hub delivers on its own thread and the form moves each batch to its own.
                Assert.IsTrue(PumpUntil(() => form.GetTravelTimeObservationsForYAxis(0).Count == 2), "two traces");

                List<PlottedObservationType> traces = form.GetTravelTimeObservationsForYAxis(0);
                CollectionAssert.AreEqual(new[] { "Tcvr 1 ► BCN 7", "BCN 7 ► Tcvr 1" }, traces.Select(p => p.GetDescription()).ToArray());
                TimePlotCtrl plot = (TimePlotCtrl)typeof(TimeSeriesPlotForm).GetField("m_TravelTimePlot", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.IsTrue(PumpUntil(() => plot.Plot.Channels[traces[0].ChannelIndex].Count == 2), "both forward readings");
                Assert.AreEqual(1, plot.Plot.Channels[traces[1].ChannelIndex].Count);

                // A reading without a time stamp is not plotted; the readings after it in the
                // same batch are.
                form.ReceiveNewRangeObservationForTravelTime(null, new List<EventArgs> { Range(tcvr, beacon, 252.0, InstrumentTime.MinValue), Range(tcvr, beacon, 253.0, PCInstrumentTime.Now) });
                Assert.AreEqual(3, plot.Plot.Channels[traces[0].ChannelIndex].Count);
                form.UnSubscribe();
                form.Close();
            }
        }

        // The scatter chart as the verification tool drives it: fixes as dots (rejected ones
        // dimmed), the pinned mean fix with its 1DRMS and 2DRMS circles at their radii.
        [TestMethod]
        public void VerificationScatterChart_FixesMeanAndDrmsCircles()
        {
            using (Form form = new Form { ClientSize = new Size(300, 300) })
            {
                D2DChartCore chart = new D2DChartCore(null) { Dock = DockStyle.Fill, ShowFixPoints = true, ShowWatchCircles = true, ShowHistory = false };
                form.Controls.Add(chart);
                form.Show();
                chart.Initialize();
                chart.AddObject(1, ObjectType.TARGET_FIX, "", new Point2D(100.0, 200.0), -1L, false);
                chart.AddObject(2, ObjectType.TARGET_FIX, "", new Point2D(106.0, 200.0), -1L, false);
                chart.SetObjectRejected(2, true);
                chart.AddObject(99, ObjectType.MEAN_FIX, "", new Point2D(100.0, 200.0), -1);
                chart.PinnedObject = 99;
                chart.SetObjectDoubleWatchCircleRadius(99, 2.0, 4.0);
                chart.SetObjectDoubleWatchCircleStatus(99, WatchStatus.TIMING_OK, WatchStatus.TIMING_OK);
                chart.SetObjectDoubleWatchCircleVisibility(99, true);
                chart.SetObjectDoubleWatchCircleLabels(99, "1DRMS", "2DRMS");
                chart.MinObjectSpanMetresWhenZoomingToFit = 0.5;
                chart.ZoomToFit();
                Assert.IsTrue(chart.IsPresent(99));

                using (Bitmap bitmap = new Bitmap(chart.Width, chart.Height))
                {
                    chart.DrawToBitmap(bitmap, new Rectangle(0, 0, chart.Width, chart.Height));
                    // Centred on the pinned mean, framing the farthest fix (6 m) on both sides and a quarter.
                    double centre = chart.ClientSize.Width / 2.0, pixelsPerMetre = chart.ClientSize.Width / 15.0;
                    PointF rejected = Centroid(bitmap, Color.DimGray);
                    Assert.AreEqual(centre + 6 * pixelsPerMetre, rejected.X, 2.0);
                    Assert.AreEqual(centre, rejected.Y, 2.0);
                    // The two circles, green, cross the horizontal through the mean at 2 and 4 m.
                    int y = (int)Math.Round(centre);
                    int[] green = Enumerable.Range((int)centre + 10, (int)(5 * pixelsPerMetre)).Where(x => bitmap.GetPixel(x, y + 1).ToArgb() == Color.LimeGreen.ToArgb()).ToArray();
                    Assert.IsTrue(green.Any(x => Math.Abs(x - (centre + 2 * pixelsPerMetre)) <= 2), "1DRMS circle");
                    Assert.IsTrue(green.Any(x => Math.Abs(x - (centre + 4 * pixelsPerMetre)) <= 2), "2DRMS circle");
                }

                chart.SetObjectDoubleWatchCircleVisibility(99, false);
                chart.RemoveObject(99, false);
                Assert.IsFalse(chart.IsPresent(99));
                chart.ClearChart();
                Assert.IsFalse(chart.IsPresent(1));
                chart.Uninitialise();
                form.Close();
            }
        }

        // Distances on the chart follow the display unit.
        [TestMethod]
        public void VerificationScatterChart_ScaleBarInDisplayUnits()
        {
            MethodInfo format = typeof(D2DChartCore).GetMethod("FormatDistance", BindingFlags.NonPublic | BindingFlags.Instance);
            using (D2DChartCore chart = new D2DChartCore(null))
            {
                Assert.AreEqual(12.5.ToString("0.0") + " m", format.Invoke(chart, new object[] { 12.5 }));
                chart.Unit = Unit.FeetAndDecimalFeet;
                Assert.AreEqual(10.0.ToString("0.0") + " ft", format.Invoke(chart, new object[] { 3.048 }));
                chart.Unit = Unit.YardsFeetInches;
                Assert.AreEqual("1 yd 1 ft 1 in", format.Invoke(chart, new object[] { 49 * 0.0254 }));
                chart.Unit = Unit.IntlNauticalMiles;
                Assert.AreEqual(1.5.ToString("0.000") + " NM", format.Invoke(chart, new object[] { 2778.0 }));
                chart.Unit = Unit.None;
                Assert.AreEqual(12.5.ToString("0.0"), format.Invoke(chart, new object[] { 12.5 }));
            }
        }

        // Choosing a beacon subscribes to the transceiver's replies and asks the beacon for
        // spatial correlation; each reply is passed on and its bearing turned into L, M, N.
        [TestMethod]
        public void SignalAnalysis_ReplyForwardedAndBearingComputed()
        {
            Analysis analysis = new Analysis();
            List<DeviceObservationEventArgs> replies = new List<DeviceObservationEventArgs>();
            analysis.Business.RangeReplyObs += ea => replies.Add(ea);

            analysis.Business.SubscribeToObservations(analysis.BeaconUID);
            Assert.IsTrue(analysis.BeaconSettings.RequiresSpatialCorrelation);
            Assert.IsNotNull(analysis.Replies, "subscribed to the transceiver's observations");

            USBLRangeObs reply = Usbl(0.0004, 0.0002, 8, 3);
            DeviceObservationEventArgs ea = new DeviceObservationEventArgs(new List<IDataItem> { reply });
            analysis.Replies(analysis.Transceiver.Object, new List<EventArgs> { ea, new NewRangeObservationEventArgs(reply) });
            Assert.AreSame(ea, replies.Single());

            Assert.IsTrue(analysis.Business.CalculateLMN(reply, out PositionXYZ lmn));
            Assert.AreEqual(0.6, lmn.X, 1e-9);
            Assert.AreEqual(0.3, lmn.Y, 1e-9);
            Assert.AreEqual(-Math.Sqrt(0.55), lmn.Z, 1e-9);
            analysis.Environment.Verify(e => e.GetSV(120.0));

            analysis.Business.UnSubscribeToObservations();
            analysis.Transceiver.Verify(t => t.UnSubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>()));
        }

        [TestMethod]
        public void SignalAnalysis_NothingForwardedBeforeABeaconIsChosen()
        {
            Analysis analysis = new Analysis();
            int nForwarded = 0;
            analysis.Business.RangeReplyObs += ea => nForwarded++;
            analysis.Business.SubscribeToObservations(null);

            analysis.Replies(null, new List<EventArgs> { new DeviceObservationEventArgs(new List<IDataItem>()) });
            Assert.AreEqual(0, nForwarded);

            analysis.Business.BeaconUID = analysis.BeaconUID;
            analysis.Replies(null, new List<EventArgs> { new AcousticObservationEventArgs(new List<IDataItem>(), 1500.0, 1490.0) });
            Assert.AreEqual(1, nForwarded);
        }

        [TestMethod]
        public void SignalAnalysis_BearingRules()
        {
            Analysis analysis = new Analysis();

            // A horizontal sum above one: Z held at 0 and X, Y scaled back to unit length.
            Assert.IsTrue(analysis.Business.CalculateLMN(Usbl(0.0006, 0.0004, 8, 3), out PositionXYZ steep));
            Assert.AreEqual(0.9 / Math.Sqrt(1.17), steep.X, 1e-9);
            Assert.AreEqual(0.6 / Math.Sqrt(1.17), steep.Y, 1e-9);
            Assert.AreEqual(0.0, steep.Z);

            // One multifix bearing per phase sample, each from that sample's Kx and Ky over the
            // frequency (as Jx is the mean Kx over it), scaled back the same way.
            USBLRangeObs samples = Usbl(0.0006, 0.0004, 4, 2);
            samples.FrequencyHz = 15000.0;
            samples.KxMultiFixData = new[] { 1.0, 2.0, 3.0, 9.0 };
            samples.KyMultiFixData = new[] { 0.0, 0.0, 0.0, 6.0 };
            Assert.IsTrue(analysis.Business.CalculateMultifixLMN(samples, out PositionXYZ[] multifix));
            Assert.AreEqual(4, multifix.Length);
            Assert.AreEqual(0.1, multifix[0].X, 1e-9);
            Assert.AreEqual(-Math.Sqrt(0.99), multifix[0].Z, 1e-9);
            Assert.AreEqual(0.9 / Math.Sqrt(1.17), multifix[3].X, 1e-9);
            Assert.AreEqual(0.0, multifix[3].Z);
            Assert.IsFalse(analysis.Business.CalculateMultifixLMN(Usbl(0.0006, 0.0004, 4, 0), out multifix));
            Assert.IsNull(multifix);

            // No vector: no bearing.
            USBLRangeObs noVector = Usbl(0.0004, 0.0002, 8, 3);
            Mock.Get(noVector).SetupGet(o => o.JxJyValid).Returns(false);
            Assert.IsFalse(analysis.Business.CalculateLMN(noVector, out PositionXYZ none));
            Assert.IsNull(none);

            // When the position cannot be predicted the sound speed falls back to 1485 m/s.
            analysis.Filters.Setup(f => f.Predict(It.IsAny<IDataItem>())).Throws(new InvalidOperationException());
            Assert.IsTrue(analysis.Business.CalculateLMN(Usbl(0.0004, 0.0002, 8, 3), out PositionXYZ fallback));
            Assert.AreEqual(0.0004 * 1485.0, fallback.X, 1e-9);

            // Multifix on the transceiver means its internal multifix off, and back.
            analysis.Business.SetTcvrMultifixMode(true, true);
            analysis.Transceiver.As<ITransceiver>().Verify(t => t.UseInternalMultifix(false, true));
            analysis.Business.SetTcvrMultifixMode(false, false);
            analysis.Transceiver.As<ITransceiver>().Verify(t => t.UseInternalMultifix(true, false));
        }

        // The hemisphere shows each sample where its L and M put it, good ones green and
        // poor ones red; erasing clears them.
        [TestMethod]
        public void SignalAnalysis_HemisphereShowsSamples()
        {
            using (CombinedElevationHemisphere display = new CombinedElevationHemisphere { Size = new Size(300, 400) })
            using (Bitmap bitmap = new Bitmap(300, 400))
            {
                HemisphereCtrl hemisphere = display.HemisphereDisplay;
                Assert.AreEqual(100, display.ElevationDisplay.Height);
                hemisphere.PutSample(1, 0.5, 0.0, true);
                hemisphere.PutSample(2, 0.0, -0.5, false);
                hemisphere.DrawToBitmap(bitmap, new Rectangle(0, 0, hemisphere.Width, hemisphere.Height));

                float radius = (Math.Min(hemisphere.Width, hemisphere.Height) - 12 - hemisphere.Font.Height) / 2F;
                PointF good = Centroid(bitmap, Color.LimeGreen);
                PointF poor = Centroid(bitmap, Color.Red);
                Assert.AreEqual(hemisphere.Width / 2F + radius / 2, good.X, 2.0);
                Assert.AreEqual(hemisphere.Height / 2F, good.Y, 2.0);
                Assert.AreEqual(hemisphere.Width / 2F, poor.X, 2.0);
                Assert.AreEqual(hemisphere.Height / 2F + radius / 2, poor.Y, 2.0);

                hemisphere.EraseSamples();
                hemisphere.DrawToBitmap(bitmap, new Rectangle(0, 0, hemisphere.Width, hemisphere.Height));
                Assert.IsTrue(float.IsNaN(Centroid(bitmap, Color.LimeGreen).X));
            }
        }

        /// <summary>
        /// The analysis object over a transceiver, a beacon, the environment (1500 m/s) and the
        /// filters (the beacon predicted 120 m down).
        /// </summary>
        private sealed class Analysis
        {
            public readonly Mock<IDevice> Transceiver = new Mock<IDevice>();
            public readonly Mock<IEnvironmentalManager> Environment = new Mock<IEnvironmentalManager>();
            public readonly Mock<IFilterManager> Filters = new Mock<IFilterManager>();
            public readonly BeaconProperties BeaconSettings = new BeaconProperties();
            public readonly BeaconDeviceUID BeaconUID = new BeaconDeviceUID(21);
            public readonly AcousticSignalAnalysisBusiness Business;
            public BaseSuperDelegate Replies;

            public Analysis()
            {
                Transceiver.As<ITransceiver>();
                Transceiver.Setup(t => t.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), 0L))
                           .Callback<BaseSuperDelegate, long>((d, ms) => Replies = d).Returns(true);
                Mock<IDevice> beacon = new Mock<IDevice>();
                beacon.As<IBeacon>().Setup(b => b.GetCurrentSettings()).Returns(BeaconSettings);
                Mock<IDeviceProvider> devices = new Mock<IDeviceProvider>();
                devices.Setup(d => d.GetDevice(BeaconUID)).Returns(beacon.Object);

                Environment.Setup(e => e.GetSV(It.IsAny<double>())).Returns(1500.0);
                GridPositionObs predicted = new GridPositionObs { Z = 120.0, ZValid = true };
                Filters.Setup(f => f.Predict(It.IsAny<IDataItem>())).Returns(predicted);
                Mock<ITracker> tracker = new Mock<ITracker>();
                tracker.SetupGet(t => t.EnvironmentalManagerInterface).Returns(Environment.Object);
                tracker.SetupGet(t => t.FilterManagerInterface).Returns(Filters.Object);

                Business = new AcousticSignalAnalysisBusiness(new Mock<IScheduler>().Object, devices.Object,
                                                              new Mock<IReferenceFrameManager>().Object, tracker.Object);
                Business.Transceiver = (ITransceiver)Transceiver.Object;
            }
        }

        private static USBLRangeObs Usbl(double jx, double jy, int nSamples, int nGood)
        {
            Mock<USBLRangeObs> obs = new Mock<USBLRangeObs> { CallBase = true };
            obs.SetupGet(o => o.Valid).Returns(true);
            obs.SetupGet(o => o.JxJyValid).Returns(true);
            obs.SetupGet(o => o.Jx).Returns(jx);
            obs.SetupGet(o => o.Jy).Returns(jy);
            obs.SetupGet(o => o.PhaseDataSamplesNum).Returns(nSamples);
            obs.SetupGet(o => o.GoodSamples).Returns(nGood);
            obs.SetupGet(o => o.Nodes).Returns(new List<INode> { new Ixmebex.Observations.Node(TimeSpan.Zero, new TransceiverDeviceUID(11)), new Ixmebex.Observations.Node(TimeSpan.Zero, new BeaconDeviceUID(21)) });
            obs.Object.TimeStamp = PCInstrumentTime.Now;
            return obs.Object;
        }

        private static bool PumpUntil(Func<bool> condition)
        {
            DateTime end = DateTime.Now.AddSeconds(5);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return condition();
        }

        private static NewRangeObservationEventArgs Range(DeviceUID from, DeviceUID to, double dTravelTimeMs, InstrumentTime timeStamp)
        {
            RangeObs range = new RangeObs(TimeSpan.FromMilliseconds(dTravelTimeMs), true, 120.0, 20.0, 0.0, TimeSpan.FromMilliseconds(10),
                                          from, TimeSpan.Zero, to, TimeSpan.Zero, 1);
            range.TimeStamp = timeStamp;
            return new NewRangeObservationEventArgs(range);
        }

        private static void Frame(Mock<IReferenceFrameManager> rfm, ReferenceFrameUID uid, string name)
        {
            Mock<IReferenceFrame> frame = new Mock<IReferenceFrame> { DefaultValue = DefaultValue.Mock };
            frame.Setup(f => f.GetName()).Returns(name);
            frame.Setup(f => f.GetUID()).Returns(uid);
            frame.SetupGet(f => f.Data).Returns(new ReferenceFrameData());
            rfm.Setup(r => r.GetReferenceFrame(uid)).Returns(frame.Object);
        }

        /// <summary>
        /// The mean position of the pixels of one colour; NaN when there are none.
        /// </summary>
        private static PointF Centroid(Bitmap bitmap, Color colour)
        {
            double x = 0, y = 0;
            int n = 0;
            for (int j = 0; j < bitmap.Height; j++)
            {
                for (int i = 0; i < bitmap.Width; i++)
                {
                    if (bitmap.GetPixel(i, j).ToArgb() == colour.ToArgb())
                    {
                        x += i;
                        y += j;
                        n++;
                    }
                }
            }
            return new PointF((float)(x / n), (float)(y / n));
        }
    }
}
