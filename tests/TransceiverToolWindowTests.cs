/*
 * The transceiver tool windows: noise plot, admittance test, factory calibration,
 * phase calibration and pinger locator. The first four forms hold the hosted
 * WPF transceiver combo (an ElementHost), which Mono cannot load, so their tests run the logic
 * each form stands on through the program's own objects: the noise tool the plot is drawn from,
 * the attitude calibration tool, and a transceiver (the device manager's proxy with its driver)
 * running the admittance test and holding phase calibration data. The pinger locator's form holds
 * WPF too; its chart and elevation gauge are plain WinForms and are drawn under xvfb.
 */
namespace Tests
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using Ixmebex;
    using Ixmebex.Communication;
    using Ixmebex.DeviceManager.Interface;
    using Ixmebex.DeviceManager.TransceiverInterface;
    using Ixmebex.Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using Ixmebex.Observations;
    using Ixmebex.Time;
    using Ixmebex.UI;
    using Ixmebex.UID;
    using Microsoft.VisualStudio.TestTools.UnitTesting;
    using Moq;
    using PingerTrackingTool;

    [TestClass]
    public class TransceiverToolWindowTests
    {
        // Each reading batch becomes the current trace, with peaks kept and the last eight
        // values averaged per frequency; a reset restarts peaks and averages.
        [TestMethod]
        public void NoisePlot_ToolPublishesCurrentPeakAndAverageTraces()
        {
            Mock<IDevice> device = Transceiver(out Func<BaseSuperDelegate> feed);
            Mock<ITransceiver> transceiver = device.As<ITransceiver>();
            ConcurrentQueue<NoisePlotEventArgsUI> published = new ConcurrentQueue<NoisePlotEventArgsUI>();

            NoisePlotTool tool = new NoisePlotTool();
            tool.SubscribeTo_NoiseData((sender, list) => { foreach (NoisePlotEventArgsUI e in list.OfType<NoisePlotEventArgsUI>()) published.Enqueue(e); });
            tool.InitialiseForNewTransceiver(device.Object);
            transceiver.Verify(t => t.StartNoiseMeasurementCollection());

            feed()(device.Object, new List<EventArgs> { Noise(20, 20.0, 70.0, 21.0, 80.0) });
            feed()(device.Object, new List<EventArgs> { Noise(20, 20.0, 90.0, 22.0, 60.0) });
            NoisePlotEventArgsUI last = WaitFor(published, 2)[1];

            CollectionAssert.AreEqual(new[] { "20:90", "22:60" }, Trace(last.CurrentObservations));
            CollectionAssert.AreEqual(new[] { "20:90", "21:80", "22:60" }, Trace(last.PeakObservtions));
            CollectionAssert.AreEqual(new[] { "20:80", "21:80", "22:60" }, Trace(last.AverageObservations));
            Assert.AreEqual(20.0, last.MinFrequency);
            Assert.AreEqual(22.0, last.MaxFrequency);
            Assert.AreEqual("20 dB", last.SuggestedAttenuationDescription);
            // Any setting other than 100, 200, 400 or 800 keeps the default 400 Hz offset.
            Assert.AreEqual(10.0 * Math.Log10(400.0), last.SpectrumOffset, 1e-9);

            tool.ResetPeakAverageTraces();
            feed()(device.Object, new List<EventArgs> { Noise(30, 20.0, 50.0) });
            NoisePlotEventArgsUI afterReset = WaitFor(published, 3)[2];
            CollectionAssert.AreEqual(new[] { "20:50" }, Trace(afterReset.PeakObservtions));
            Assert.AreEqual("30 dB", afterReset.SuggestedAttenuationDescription);

            tool.UnSubscribeTo_NoiseData((sender, list) => { });
            transceiver.Verify(t => t.StopNoiseMeasurementCollection());
            device.Verify(t => t.UnSubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>()));
        }

        // A timed run in two halves with a rotate pause; the corrections are the average of
        // the halves' means and Commit writes them to the transceiver and saves it.
        [TestMethod]
        public void FactoryCalibration_TwoHalvesAveragedAndCommitted()
        {
            Mock<IDevice> device = Transceiver(out Func<BaseSuperDelegate> feed);
            Mock<ITransceiver> transceiver = device.As<ITransceiver>();
            TransceiverAttitudeCalibrationTool tool = new TransceiverAttitudeCalibrationTool(device.Object);
            ConcurrentQueue<AttitudeCalibrationStateEventArgs> states = new ConcurrentQueue<AttitudeCalibrationStateEventArgs>();
            ConcurrentQueue<AttitudeCalibrationDataEventArgs> data = new ConcurrentQueue<AttitudeCalibrationDataEventArgs>();
            tool.SubscribeTo_CalibrationState((sender, list) => { foreach (var e in list.OfType<AttitudeCalibrationStateEventArgs>()) states.Enqueue(e); });
            tool.SubscribeTo_CalibrationData((sender, list) => { foreach (var e in list.OfType<AttitudeCalibrationDataEventArgs>()) data.Enqueue(e); });
            try
            {
                // Four one-second ticks: rotate after two, complete after four.
                tool.Start(4);
                transceiver.Verify(t => t.StartAttitudeCollection());
                Feed(feed(), device.Object, 1.0, 2.0, 1200);
                Assert.IsTrue(SpinWait.SpinUntil(() => states.Any(s => s.State == CalibrationState.Rotate), 5000));

                tool.Resume();
                Assert.IsTrue(SpinWait.SpinUntil(() => states.SkipWhile(s => s.State != CalibrationState.Rotate).Any(s => s.State == CalibrationState.Progress), 5000));
                Feed(feed(), device.Object, -0.6, 0.4, 500);
                Assert.IsTrue(SpinWait.SpinUntil(() => states.Any(s => s.State == CalibrationState.Complete), 5000));

                AttitudeCalibrationStateEventArgs complete = states.First(s => s.State == CalibrationState.Complete);
                Assert.AreEqual(0.2, complete.CorrectedPitch, 1e-9);
                Assert.AreEqual(1.2, complete.CorrectedRoll, 1e-9);
                Assert.IsTrue(data.Any(d => d.CurrentDataSet == DataSet.One && d.RawPitch == 1.0 && d.MeanRoll == 2.0));
                Assert.IsTrue(data.Any(d => d.CurrentDataSet == DataSet.Two && d.RawPitch == -0.6 && d.MeanRoll == 0.4));
                transceiver.Verify(t => t.StopAttitudeCollection());

                tool.Commit(transceiver.Object);
                transceiver.Verify(t => t.SetTransceiverFactoryCorrections(It.Is<double>(p => Math.Abs(p - 0.2) < 1e-9), It.Is<double>(r => Math.Abs(r - 1.2) < 1e-9)));
                device.Verify(t => t.Save());
            }
            finally
            {
                tool.Stop();
                tool.UnSubscribe();
            }
        }

        // A run that hears nothing for three seconds stops with the reason for the operator.
        [TestMethod]
        public void FactoryCalibration_SilentTransceiverStopsTheRun()
        {
            Mock<IDevice> device = Transceiver(out Func<BaseSuperDelegate> feed);
            Mock<ITransceiver> transceiver = device.As<ITransceiver>();
            TransceiverAttitudeCalibrationTool tool = new TransceiverAttitudeCalibrationTool(device.Object);
            ConcurrentQueue<AttitudeCalibrationStateEventArgs> states = new ConcurrentQueue<AttitudeCalibrationStateEventArgs>();
            tool.SubscribeTo_CalibrationState((sender, list) => { foreach (var e in list.OfType<AttitudeCalibrationStateEventArgs>()) states.Enqueue(e); });
            try
            {
                tool.Start(30);
                Assert.IsTrue(SpinWait.SpinUntil(() => states.Any(s => s.State == CalibrationState.Stopped), 8000));
                StringAssert.Contains(states.First(s => s.State == CalibrationState.Stopped).Error, "No observation has been received for at least 3 seconds.");
                transceiver.Verify(t => t.StopAttitudeCollection());
            }
            finally
            {
                tool.UnSubscribe();
            }
        }

        // A Stop followed at once by a Start leaves only the new run ticking, once a second,
        // so a four-second run asks for the rotation after two ticks and not after one.
        [TestMethod]
        public void FactoryCalibration_RestartWithinASecondTicksOnceASecond()
        {
            TransceiverImpl transceiver = HptTransceiver();
            TransceiverAttitudeCalibrationTool tool = new TransceiverAttitudeCalibrationTool(transceiver);
            ConcurrentQueue<CalibrationState> states = new ConcurrentQueue<CalibrationState>();
            tool.SubscribeTo_CalibrationState((sender, list) => { foreach (var e in list.OfType<AttitudeCalibrationStateEventArgs>()) states.Enqueue(e.State); });
            try
            {
                tool.Start(4);
                Thread.Sleep(400);
                tool.Stop();
                tool.Start(4);

                Thread.Sleep(1500);
                Assert.AreEqual(1, states.Count(s => s == CalibrationState.Progress));
                Assert.IsFalse(states.Contains(CalibrationState.Rotate));
                Assert.IsTrue(SpinWait.SpinUntil(() => states.Contains(CalibrationState.Rotate), 3000));
            }
            finally
            {
                tool.Stop();
                tool.UnSubscribe();
                transceiver.ShutDown();
            }
        }

        // The admittance test of a transceiver driver (the device manager's proxy over an HPT
        // driver) writes its results file and reports progress to completion, which unlocks the
        // form. With no security key the driver sends nothing and every exchange comes back
        // empty, so the file holds its headings and archive stamp and no measurement.
        [TestMethod]
        public void AdmittanceTest_WithoutKeyCompletesWithHeadingsOnly()
        {
            Assert.IsFalse(ProductSettings.IsDongleValid);
            TransceiverImpl transceiver = HptTransceiver();
            ConcurrentQueue<AdmittanceTestStateEventArgs> updates = new ConcurrentQueue<AdmittanceTestStateEventArgs>();
            string folder = Path.Combine(Path.GetTempPath(), "AdmittanceTest" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                ITransceiver iTransceiver = transceiver;
                iTransceiver.SubscribeTo_AdmittanceTestUpdates((sender, list) => { foreach (var e in list.OfType<AdmittanceTestStateEventArgs>()) updates.Enqueue(e); });
                string file = Path.Combine(folder, "usbl_adm.csv");
                iTransceiver.AdmittanceTestBegin(file);

                Assert.IsTrue(SpinWait.SpinUntil(() => updates.Any(u => u.Complete), 15000));
                List<AdmittanceTestStateEventArgs> seen = updates.ToList();
                Assert.AreEqual("Admittance test measurement has started...", seen[0].CurrentAction);
                Assert.AreEqual("Admittance test measurement is complete...", seen[seen.Count - 2].CurrentAction);
                Assert.AreEqual(100.0, seen[seen.Count - 2].PercentComplete);
                Assert.IsTrue(seen.Last().Complete);

                List<string> lines = File.ReadAllLines(file).Where(l => l.Length > 0).ToList();
                Assert.AreEqual(8, lines.Count);
                Assert.AreEqual("ARCHIVE,TYPE,DATE,TIME", lines[0]);
                StringAssert.StartsWith(lines[7], "ARCHIVE,ADMITTANCE,");
                Assert.IsTrue(File.Exists(Path.Combine(folder, "HPTAdmittanceRAW.txt")));
            }
            finally
            {
                transceiver.ShutDown();
                Directory.Delete(folder, true);
            }
        }

        // A phase calibration run is refused without a key; calibration data per frequency
        // is averaged over accepted sets, a set spreading 30 or more is rejected, and a spread over
        // 8 (the form's red cells) raises the warning event.
        [TestMethod]
        public void PhaseCalibration_DataAveragedRejectedAndWarned()
        {
            TransceiverImpl transceiver = HptTransceiver();
            ConcurrentQueue<int> events = new ConcurrentQueue<int>();
            transceiver.SubscribeTo_DeviceEvents((sender, list) => { foreach (var e in list.OfType<DeviceEventEventArgs>()) events.Enqueue(e.EventID); }, 0);
            try
            {
                ITransceiver iTransceiver = transceiver;
                Assert.IsFalse(iTransceiver.PhaseCalibrate(19000, false, true, PCInstrumentTime.MinValue));

                Assert.IsTrue(iTransceiver.AddPhaseCalibrationData(19000, new[] { 0.0, 2.0, 4.0, 6.0, 8.0 }));
                Assert.IsTrue(iTransceiver.AddPhaseCalibrationData(19000, new[] { 2.0, 4.0, 6.0, 8.0, 10.0 }));
                IPhaseCalibrationData cal = iTransceiver.PhaseCalibrationData[19000];
                CollectionAssert.AreEqual(new[] { 1.0, 3.0, 5.0, 7.0, 9.0 }, cal.GetPhaseCalibrationData());
                Assert.AreEqual(8.0, cal.PhaseCalSpread(cal.GetPhaseCalibrationData()));

                iTransceiver.AddPhaseCalibrationData(19000, new[] { 0.0, 0.0, 0.0, 0.0, 30.0 });
                CollectionAssert.AreEqual(new[] { 1.0, 3.0, 5.0, 7.0, 9.0 }, iTransceiver.PhaseCalibrationData[19000].GetPhaseCalibrationData());
                Assert.IsTrue(SpinWait.SpinUntil(() => events.Contains((int)DeviceEvents.PhaseCalibrationFailedSpread), 5000));

                Assert.IsTrue(iTransceiver.AddPhaseCalibrationData(36000, new[] { 0.0, 9.0, 0.0, 0.0, 0.0 }));
                Assert.IsTrue(SpinWait.SpinUntil(() => events.Contains((int)DeviceEvents.PhaseCalibrationWarningSpread), 5000));
            }
            finally
            {
                transceiver.ShutDown();
            }
        }

        // A pinger fix moves the pinger on the chart, which reframes to keep both it and the
        // transceiver at the origin in view, north up and east to the right.
        [TestMethod]
        public void PingerChart_FixDrawnNorthEastOfTransceiver()
        {
            using (Form form = new Form { ClientSize = new Size(402, 402) })
            {
                PingerChart chart = new PingerChart { Dock = DockStyle.Fill };
                form.Controls.Add(chart);
                form.Show();
                Application.DoEvents();

                chart.UpdatePosition(30, 40);
                Application.DoEvents();

                D2DChartCore core = chart.Controls.OfType<D2DChartCore>().Single();
                using (Bitmap bitmap = new Bitmap(core.Width, core.Height))
                {
                    core.DrawToBitmap(bitmap, new Rectangle(0, 0, core.Width, core.Height));
                    // Framed on the midpoint (15, 20) with 40 m and a quarter (50 m) across the
                    // shorter side.
                    double centre = core.ClientSize.Width / 2.0, pixelsPerMetre = core.ClientSize.Width / 50.0;
                    PointF transceiver = Centroid(bitmap, Color.Yellow);
                    PointF pinger = Centroid(bitmap, Color.OrangeRed);
                    Assert.AreEqual(centre - 15 * pixelsPerMetre, transceiver.X, 3.0);
                    Assert.AreEqual(centre + 20 * pixelsPerMetre, transceiver.Y, 4.0);
                    Assert.AreEqual(centre + 15 * pixelsPerMetre, pinger.X, 3.0);
                    Assert.AreEqual(centre - 20 * pixelsPerMetre, pinger.Y, 3.0);
                }
                form.Close();
            }
        }

        // The elevation gauge's arrow lies along the horizontal at 0 degrees and straight up
        // at 90; values past the dial are held to it.
        [TestMethod]
        public void ElevationGauge_ArrowFollowsElevation()
        {
            using (Ixmebex.UIControls.ElevationCtrl gauge = new Ixmebex.UIControls.ElevationCtrl { Size = new Size(169, 210), GaugeArrowColour = Color.Magenta })
            using (Bitmap level = new Bitmap(169, 210))
            using (Bitmap upright = new Bitmap(169, 210))
            {
                gauge.Elevation = 0.0;
                gauge.DrawToBitmap(level, new Rectangle(0, 0, 169, 210));
                gauge.Elevation = 120.0;
                gauge.DrawToBitmap(upright, new Rectangle(0, 0, 169, 210));

                PointF along = Centroid(level, Color.Magenta);
                PointF up = Centroid(upright, Color.Magenta);
                Assert.IsTrue(along.X - up.X > 30, "level arrow reaches right");
                Assert.IsTrue(along.Y - up.Y > 30, "upright arrow reaches up");
                Assert.AreEqual(along.Y, up.Y + (along.X - up.X), 8.0, "both start at the pivot");
            }
        }

        private static DeviceObservationEventArgs Noise(int nNarrowBandGain, params double[] frequencyThenLevel)
        {
            Dictionary<double, double> levels = new Dictionary<double, double>();
            for (int i = 0; i < frequencyThenLevel.Length; i += 2)
            {
                levels.Add(frequencyThenLevel[i], frequencyThenLevel[i + 1]);
            }
            NoiseMeasurmentObs obs = new NoiseMeasurmentObs(new NoiseObsUID(), new TransceiverDeviceUID(), null, null, PCInstrumentTime.Now,
                                                            double.NaN, double.NaN, double.NaN, nNarrowBandGain, levels);
            return new DeviceObservationEventArgs(new List<IDataItem> { obs });
        }

        private static string[] Trace(List<NoiseReading> readings)
        {
            return readings.Select(r => r.Frequency_KHz + ":" + r.Noise_dB).ToArray();
        }

        private static List<T> WaitFor<T>(ConcurrentQueue<T> queue, int nCount)
        {
            Assert.IsTrue(SpinWait.SpinUntil(() => queue.Count >= nCount, 5000), "published " + queue.Count);
            return queue.ToList();
        }

        /// <summary>
        /// A transceiver device as the device provider hands it out; feed gives the observation
        /// handler the tool subscribed.
        /// </summary>
        private static Mock<IDevice> Transceiver(out Func<BaseSuperDelegate> feed)
        {
            Mock<IDevice> transceiver = new Mock<IDevice>();
            transceiver.As<ITransceiver>();
            transceiver.SetupGet(t => t.UID).Returns(new TransceiverDeviceUID());
            BaseSuperDelegate handler = null;
            transceiver.Setup(t => t.SubscribeTo_DeviceObservations(It.IsAny<BaseSuperDelegate>(), 0L))
                       .Callback<BaseSuperDelegate, long>((h, rate) => handler = h).Returns(true);
            feed = () => handler;
            return transceiver;
        }

        /// <summary>
        /// Attitude readings every 50 ms for the given time, as the transceiver reports them.
        /// </summary>
        private static void Feed(BaseSuperDelegate handler, IDevice sender, double dPitch, double dRoll, int nForMs)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(nForMs);
            while (DateTime.UtcNow < end)
            {
                PitchRollObs obs = new PitchRollObs { Pitch = dPitch, Roll = dRoll };
                handler(sender, new List<EventArgs> { new DeviceObservationEventArgs(new List<IDataItem> { obs }) });
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// The device manager's transceiver: its proxy with the time provider, driving an HPT
        /// driver (no port is needed, nothing goes out without a key).
        /// </summary>
        private static TransceiverImpl HptTransceiver()
        {
            TransceiverImpl transceiver = new TransceiverImpl();
            transceiver.TimeProvider = new TimeProvider();
            Assert.IsTrue(transceiver.SetDeviceType(typeof(Transceiver_HPT)));
            return transceiver;
        }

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
            Assert.IsTrue(n > 0, "no " + colour.Name + " pixels drawn");
            return new PointF((float)(x / n), (float)(y / n));
        }
    }
}
