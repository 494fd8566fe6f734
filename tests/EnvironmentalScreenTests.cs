/*
 * The environmental settings screen over the real environmental manager, as the main
 * window opens it: choosing Sound Speed Profile, loading a profile file saved into the manager's
 * profile folder (through the file list and the reduction dialog) and pressing OK makes the
 * manager range with that profile; the demonstration profiles are refused; without a security key
 * the operating range is limited to 0 m, so a larger range is refused and nothing is committed.
 * The data-analysis tracker (DummyTracker): it builds the tracker's managers around itself
 * and answers the newest logged record of a type and source from the logger, or nothing when the
 * logger is absent or answers more than one record.
 * The tracker spy: its reference frame window lists the frames of a real frame manager, its
 * filter state window shows the states the real filter manager tracks, and the launcher cannot be
 * closed while one of its windows is open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Environmental;
using Ixmebex.FilterMgr;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Helpers;
using Ixmebex.NLogger;
using Ixmebex.NLogger.Repository;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
using Ixmebex.Time;
using Ixmebex.TrackerObservations;
using Ixmebex.TrackerSpyHost;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    internal static class FormDriver
    {
        public const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Any).GetValue(owner);
        }

        /// <summary>
        /// Runs the WinForms loop until the condition holds or the time runs out; returns the
        /// condition.
        /// </summary>
        public static bool PumpUntil(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return condition();
        }

        public static void Call(object owner, string method)
        {
            owner.GetType().GetMethod(method, Any).Invoke(owner, new object[] { null, EventArgs.Empty });
        }

        /// <summary>
        /// Runs the action while a timer answers every modal dialog that opens with the answer
        /// the callback gives (None leaves it open); returns the text of each message shown.
        /// </summary>
        public static List<string> Answering(Func<Form, DialogResult> answer, Action action, params Form[] owners)
        {
            List<string> messages = new List<string>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && !owners.Contains(f)).ToList())
                    {
                        if (f is MessageForm)
                        {
                            messages.Add(string.Join(" ", AllControls(f).OfType<Label>().Select(l => l.Text)));
                            f.DialogResult = DialogResult.OK;
                        }
                        else
                        {
                            DialogResult result = answer(f);
                            if (result != DialogResult.None)
                                f.DialogResult = result;
                        }
                    }
                };
                timer.Start();
                action();
            }
            return messages;
        }

        public static IEnumerable<Control> AllControls(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grandChild in AllControls(child))
                    yield return grandChild;
            }
        }
    }

    [TestClass]
    public class EnvironmentalScreenTests
    {
        private const string ProfileText =
            "* test profile\nm m/s\n3\nDepth SoundSpeed Residue Salinity\nv1\n0 1500 0 35\n50 1490 0 35\n100 1495 0 35\n";

        private string[] m_SettingsFiles;
        private byte[][] m_SavedSettings;
        private string m_sProfileFolder;
        private EnvironmentalManager m_Manager;
        private EnvironmentalMainForm m_Form;
        private Mock<IUserTransactionLog> m_Log;

        [TestInitialize]
        public void SetUp()
        {
            string sSettingsFile = FolderHelper.GetPrivateFolderPath() + @"\Ixmebex\" + ProductSettings.InstallName + @"\Config\ApplicationSettings.xml";
            m_SettingsFiles = new[] { sSettingsFile, sSettingsFile + ".bak" };
            m_SavedSettings = m_SettingsFiles.Select(f => File.Exists(f) ? File.ReadAllBytes(f) : null).ToArray();
            m_sProfileFolder = EnvironmentalManagerTests.NewProfileFolder();

            m_Manager = new EnvironmentalManager(new Mock<ITracker>().Object);
            m_Manager.SaveSSPFile("Survey.cc", Encoding.ASCII.GetBytes(ProfileText));
            m_Manager.SaveSSPFile("DemoA.cc", Encoding.ASCII.GetBytes(ProfileText));
            m_Manager.SoundSpeedMethod = SoundSpeedMethod.FixedMethod;
            // Without a key the licensed range is 0 m; the manager clamps to it.
            m_Manager.MaximumRange = 1000;

            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            devices.Setup(d => d.GetDevicesByType(It.IsAny<Type>())).Returns(new List<IDevice>());
            m_Log = new Mock<IUserTransactionLog>();
            m_Form = new EnvironmentalMainForm { UserTransactionLog = m_Log.Object };
            m_Form.DeviceProviderInterface = devices.Object;
            m_Form.EnvironmentalManagerInterface = m_Manager;
            m_Form.Show();
            Application.DoEvents();
        }

        [TestCleanup]
        public void TearDown()
        {
            if (!m_Form.IsDisposed)
                m_Form.Dispose();
            for (int i = 0; i < m_SettingsFiles.Length; i++)
            {
                if (m_SavedSettings[i] != null)
                    File.WriteAllBytes(m_SettingsFiles[i], m_SavedSettings[i]);
                else if (File.Exists(m_SettingsFiles[i]))
                    File.Delete(m_SettingsFiles[i]);
            }
            Directory.Delete(m_sProfileFolder, true);
        }

        private List<string> LoadProfile(string sName)
        {
            FormDriver.Field<StandardRadioButton>(m_Form, "m_SoundSpeedProfileRadioButton").Checked = true;
            return FormDriver.Answering(f =>
            {
                FileOpenBrowseForm browser = f as FileOpenBrowseForm;
                if (browser != null)
                    browser.NameText = sName;
                return DialogResult.OK;
            }, () => FormDriver.Call(m_Form, "m_LoadSSPButton_Click"), m_Form);
        }

        [TestMethod]
        public void EnvironmentalForm_LoadedProfileBecomesTheManagersMethodOnOK()
        {
            Assert.AreEqual(0u, m_Manager.MaximumRange);
            Assert.AreEqual(0, LoadProfile("Survey").Count);
            Assert.IsTrue(FormDriver.Field<StandardButton>(m_Form, "m_OKButton").Enabled);
            Assert.AreEqual(SoundSpeedMethod.FixedMethod, m_Manager.SoundSpeedMethod, "nothing committed before OK");

            List<string> messages = FormDriver.Answering(f => DialogResult.OK, () => FormDriver.Call(m_Form, "m_OKButton_Click"), m_Form);

            Assert.AreEqual(0, messages.Count, string.Join("|", messages));
            Assert.IsTrue(m_Form.IsDisposed);
            Assert.AreEqual(SoundSpeedMethod.SoundSpeedProfileMethod, m_Manager.SoundSpeedMethod);
            Assert.IsTrue(m_Manager.SoundSpeedProfile.IsPresent);
            double[] speeds = m_Manager.SoundSpeedProfile.SoundSpeedProfileSamples.Select(s => s.SoundSpeed).ToArray();
            Assert.IsTrue(speeds.Length >= 2 && speeds.All(v => v >= 1490 && v <= 1500), string.Join(",", speeds));
            m_Log.Verify(l => l.LogUserTransaction("Change Environmental", "SoundSpeedMethod", It.IsAny<string>(), It.IsAny<string>()));
        }

        [TestMethod]
        public void EnvironmentalForm_DemonstrationProfileIsRefused()
        {
            List<string> messages = LoadProfile("DemoA");

            Assert.AreEqual(1, messages.Count);
            StringAssert.Contains(messages[0], "demonstration purposes only");
            // The selection goes back to the manager's fixed values.
            Assert.AreEqual(SoundSpeedMethod.FixedMethod, FormDriver.Field<SoundSpeedMethod>(m_Form, "m_SoundSpeedMethod"));
            Assert.IsTrue(FormDriver.Field<StandardRadioButton>(m_Form, "m_DefaultSoundSpeedRadioButton").Checked);
        }

        [TestMethod]
        public void EnvironmentalForm_RangeBeyondTheLicensedLimitIsNotCommitted()
        {
            RangeBox range = FormDriver.Field<RangeBox>(m_Form, "m_MaximumRange");
            range.Range = 500;
            range.UserModified = true;
            FormDriver.Field<StandardRadioButton>(m_Form, "m_DefaultSoundSpeedRadioButton").UserModified = true;

            List<string> messages = FormDriver.Answering(f => DialogResult.OK, () => FormDriver.Call(m_Form, "m_OKButton_Click"), m_Form);

            Assert.AreEqual(1, messages.Count);
            StringAssert.Contains(messages[0], "limited to 0 Meters");
            Assert.IsFalse(m_Form.IsDisposed, "the dialog stays open");
            Assert.AreEqual(0u, m_Manager.MaximumRange);
            m_Log.Verify(l => l.LogUserTransaction(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>(), It.IsAny<string>()), Times.Never());
        }
    }

    [TestClass]
    public class DummyTrackerTests
    {
        private static readonly Assembly Dat = typeof(Ixmebex.DAT.ConsoleWriter).Assembly;

        private static ITracker NewTracker()
        {
            Type type = Dat.GetType("Ixmebex.DAT.DummyTracker", true);
            return (ITracker)Activator.CreateInstance(type, new LevelledReaderWriterLockSlim(1.0, "NMath"), new TimeProvider());
        }

        /// <summary>
        /// A logger that answers each read, from another thread as the logger does, with the given
        /// logged records.
        /// </summary>
        private static Mock<ILogger> Logger(params ILoggerDataItem[] records)
        {
            Mock<ILogger> logger = new Mock<ILogger>();
            logger.Setup(l => l.Read(It.IsAny<DataItemType>(), It.IsAny<PhysicalObjectUID>(), It.IsAny<ReferenceFrameUID>(), It.IsAny<AssociationUID>(),
                                     It.IsAny<IReadDataLimits>(), It.IsAny<eDataRetrievalMethod>(), It.IsAny<int>(), It.IsAny<BaseSuperDelegate>()))
                  .Returns((DataItemType t, PhysicalObjectUID s, ReferenceFrameUID p, AssociationUID a, IReadDataLimits limits, eDataRetrievalMethod m, int n, BaseSuperDelegate handler) =>
                  {
                      new Thread(() => handler(logger.Object, new List<EventArgs> { new ReceivedLoggerDataEventArgs(records.ToList(), new List<DataItemType> { t }, true) })).Start();
                      return new DataObjectUID();
                  });
            return logger;
        }

        private static ILoggerDataItem Depth(DeviceUID source, DateTime time, double depth)
        {
            DepthObs obs = new DepthObs(new DepthObsUID(), source, null, null, new InstrumentTime(time.Ticks, 1), depth, true);
            return new LoggerDataItem(obs, new CommonTime(time));
        }

        [TestMethod]
        public void DummyTracker_AnswersTheNewestLoggedRecordFromTheLogger()
        {
            ITracker tracker = NewTracker();
            Assert.IsNotNull(tracker.ReferenceFrameManagerInterface);
            Assert.IsNotNull(tracker.FilterManagerInterface);
            Assert.IsNotNull(tracker.ObservationManagerInterface);
            Assert.IsNotNull(tracker.GeodesyManagerInterface);

            DeviceUID source = new DeviceUID();
            ILoggerDataItem newest = Depth(source, new DateTime(2024, 5, 1, 12, 0, 5), 42.0);
            Mock<ILogger> logger = Logger(newest);
            tracker.LoggerInterface = logger.Object;

            ILoggerDataItem answer = tracker.GetLastSQLDatabaseRecord(DataItemType.DepthObs, new CommonTime(DateTime.UtcNow), source);

            Assert.AreSame(newest, answer);
            Assert.AreEqual(42.0, ((DepthObs)answer.DataItem).Depth);
            logger.Verify(l => l.Read(DataItemType.DepthObs, source, null, null,
                                      It.Is<IReadDataLimits>(d => d.TopN == 1 && d.Direction == eDirection.Descending),
                                      eDataRetrievalMethod.Full, 1, It.IsAny<BaseSuperDelegate>()));
        }

        [TestMethod]
        public void DummyTracker_NoLoggerOrMoreThanOneRecordGivesNothing()
        {
            ITracker tracker = NewTracker();
            Assert.IsNull(tracker.GetLastSQLDatabaseRecord(DataItemType.DepthObs, new CommonTime(DateTime.UtcNow), new DeviceUID()));

            DeviceUID source = new DeviceUID();
            tracker.LoggerInterface = Logger(Depth(source, new DateTime(2024, 5, 1), 1.0), Depth(source, new DateTime(2024, 5, 2), 2.0)).Object;
            Assert.IsNull(tracker.GetLastSQLDatabaseRecord(DataItemType.DepthObs, new CommonTime(DateTime.UtcNow), source));
        }
    }

    [TestClass]
    public class TrackerSpyTests
    {
        [TestMethod]
        public void TrackerSpy_ShowsTheFramesAndFilterStatesOfTheTracker()
        {
            Mock<ITracker> tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            Mock<ITimeConverter> timeConverter = new Mock<ITimeConverter>();
            long pcTicksAtZero = PCInstrumentTime.Now.Ticks;
            timeConverter.Setup(c => c.ConvertToPCInstrumentTime(It.IsAny<InstrumentTime>())).Returns((InstrumentTime t) => new PCInstrumentTime(pcTicksAtZero + t.Ticks));
            timeConverter.Setup(c => c.ConvertToInstrumentTime(It.IsAny<InstrumentTime>(), It.IsAny<long>())).Returns((InstrumentTime t, long o) => t);
            Mock<ITimeProvider> timeProvider = new Mock<ITimeProvider> { DefaultValue = DefaultValue.Mock };
            timeProvider.Setup(p => p.GetTimeConverterSnapshot()).Returns(timeConverter.Object);
            Mock<IDeviceProvider> devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = devices.Object;
            tracker.Setup(t => t.ReferenceFrameManagerInterface).Returns(rfm);
            FilterManager fm = new FilterManager(tracker.Object, timeProvider.Object);
            tracker.Setup(t => t.FilterManagerInterface).Returns(fm);
            fm.ReferenceFrameManagerInterface = rfm;
            fm.DeviceProviderInterface = devices.Object;
            devices.Setup(p => p.CreateDevice(It.IsAny<Type>(), It.IsAny<string>(), It.IsAny<bool>())).Returns((Type type, string s, bool b) =>
            {
                // The device manager makes the device and reports it ready, as in the tracker.
                DeviceUID uid = (DeviceUID)BaseUID.GenerateReferenceFrameUID(type);
                DeviceProperties properties = new DeviceProperties();
                HashSet<Type> observables = new HashSet<Type> { uid is PositionDeviceUID ? typeof(IGridPositionObs) : typeof(IHeadingObs) };
                Mock<IDevice> device = new Mock<IDevice> { DefaultValue = DefaultValue.Mock };
                device.Setup(d => d.GetPropertiesCopy()).Returns(properties);
                device.Setup(d => d.GetDeviceObservables()).Returns(observables);
                devices.Setup(p => p.GetDevice(uid)).Returns(device.Object);
                rfm.DeviceInstanceReadyHandler(null, new List<EventArgs> { new DeviceInstanceReadyEventArgs(uid, properties, observables) });
                return uid;
            });
            rfm.New();
            ReferenceFrameUID ship = rfm.GetReferenceFramesByType(typeof(ShipReferenceFrameUID))[0];
            PositionDeviceUID gps = (PositionDeviceUID)rfm.Create(ship, typeof(PositionDeviceUID));
            HeadingDeviceUID compass = (HeadingDeviceUID)rfm.Create(ship, typeof(HeadingDeviceUID));

            // One tracker cycle with the ship's GPS fix and heading.
            InstrumentTime time = new InstrumentTime(TimeSpan.FromSeconds(1).Ticks, 10);
            GridPositionObs fix = new GridPositionObs(new GridPositionObsUID(), gps, ship, new AssociationUID(), time, 1000.0, true, 2000.0, true, 0, false);
            fix.HorizontalPositionSD = 0.1;
            HeadingObs heading = new HeadingObs(new HeadingObsUID(), compass, ship, new AssociationUID(), time, 30.0, true, HeadingType.True);
            List<ITrackerObservation> cycle = new List<ITrackerObservation> { new TrackerObservation { Observation = fix, HeadingObs = heading } };
            fm.AddTrackerObservation(cycle[0]);
            fm.CycleComplete(new FilterUpdateInfo { TimeConverter = timeConverter.Object, Observations = cycle });

            using (TrackerSpyForm spy = new TrackerSpyForm())
            {
                spy.Subscribe(rfm, fm);
                spy.Show();
                FormDriver.Call(spy, "m_ReferenceFramesButton_Click");
                FormDriver.Call(spy, "m_FilterStatesButton_Click");
                Application.DoEvents();

                ReferenceFrameSpyForm frames = FormDriver.Field<ReferenceFrameSpyForm>(spy, "m_ReferenceFramesSpyForm");
                ListView frameList = FormDriver.Field<ListView>(frames, "m_FrameList");
                List<string> names = frameList.Items.Cast<ListViewItem>().Select(i => i.Text).ToList();
                CollectionAssert.AreEquivalent(rfm.GetNameOrderedReferenceFrames().Select(f => f.GetName() ?? string.Empty).ToList(), names);
                Assert.IsTrue(frameList.Items.Cast<ListViewItem>().Any(i => i.SubItems[2].Text == gps.ValueAsBase64String()));

                FilterStatesSpyForm states = FormDriver.Field<FilterStatesSpyForm>(spy, "m_FilterStatesSpyForm");
                TreeView stateTree = FormDriver.Field<TreeView>(states, "m_StateTree");
                string shipUID = ship.ValueAsBase64String();
                Assert.IsTrue(stateTree.Nodes.Count > 0, "filter state groups shown");
                Assert.IsTrue(stateTree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Any(n => n.Text.StartsWith(shipUID)), shipUID + " in " + string.Join(" / ", stateTree.Nodes.Cast<TreeNode>().Select(n => n.Text + ": " + string.Join("; ", n.Nodes.Cast<TreeNode>().Select(c => c.Text)))));

                // The launcher stays open while a window is open.
                spy.Close();
                Assert.IsTrue(spy.Visible);
                frames.Close();
                states.Close();
                Application.DoEvents();
                spy.Close();
                Assert.IsFalse(spy.Visible);
            }
        }
    }
}
