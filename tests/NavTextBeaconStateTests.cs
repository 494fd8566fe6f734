/*
 * The main window's nav text and beacon calibration states: a beacon in an array
 * that is a fixed (calibrated) reference is never measured, so its nav text group shows no
 * stopwatch, while the same beacon calibrating shows one (NavTextManager).
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Time;
using Ixmebex.Tracking;
using Ixmebex.UI;
using Ixmebex.UID;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;

namespace Tests
{
    [TestClass]
    public class NavTextBeaconStateTests
    {
        [TestMethod]
        public void NavTextManager_FixedArrayBeacon_HasNoStopwatch_CalibratingBeaconHasOne()
        {
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            var devices = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock };
            devices.Setup(d => d.CreateDevice(typeof(BeaconDeviceUID), It.IsAny<string>(), It.IsAny<bool>())).Returns(new BeaconDeviceUID(2601));
            devices.Setup(d => d.GetDevice(It.IsAny<DeviceUID>())).Returns((IDevice)null);
            rfm.DeviceProviderInterface = devices.Object;
            rfm.New();
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID array = rfm.Create(world, typeof(ArrayReferenceFrameUID));
            ReferenceFrameUID beacon = rfm.Create(array, typeof(BeaconDeviceUID));
            IReferenceFrame iBeacon = rfm.GetReferenceFrame(beacon);
            Assert.AreEqual(array, iBeacon.GetParentUID());
            typeof(ReferenceFrame).GetMethod("StartTrackingForce", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(iBeacon, null); // tracked, as a loaded job forces it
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
                manager.AddReferenceFrameToNavTextDisplay(iBeacon);
                NavTextGroup group = nav1.GetGroup(beacon) ?? nav2.GetGroup(beacon);

                iBeacon.SetBeaconCalibrationState(BeaconCalibrationState.FIXED);
                manager.UpdateNavTextGroupState(iBeacon);
                Assert.IsFalse(group.StopwatchVisible, "a fixed array beacon is never measured");

                iBeacon.SetBeaconCalibrationState(BeaconCalibrationState.Calibrating);
                manager.UpdateNavTextGroupState(iBeacon);
                Assert.IsTrue(group.StopwatchVisible);
                form.Close();
            }
        }
    }
}
