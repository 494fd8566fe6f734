/*
 * The main window's nav text read-out (NavTextManager) marks aided values: a Kalman fix with
 * position aiding underlines its Eastings and Northings, velocity depth aiding its depth, the way
 * NavTextGroup draws a line's attribute; an unaided fix clears the mark.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ixmebex;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.FilterMgr;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.NTracker;
using Ixmebex.Observations;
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
    public class NavTextAidingTests
    {
        [TestMethod]
        public void NavTextManager_UnderlinesAidedPositionAndDepth_ClearsTheMarkWhenUnaided()
        {
            var tracker = new Mock<ITracker> { DefaultValue = DefaultValue.Mock };
            tracker.Setup(t => t.NMathRWLock).Returns(new LevelledReaderWriterLockSlim(1.0, "NMath"));
            ReferenceFrameManager rfm = new ReferenceFrameManager(tracker.Object, new TimeProvider());
            rfm.DeviceProviderInterface = new Mock<IDeviceProvider> { DefaultValue = DefaultValue.Mock }.Object;
            rfm.New();
            ReferenceFrameUID world = rfm.GetAllReferenceFrames().First(uid => uid is WorldReferenceFrameUID);
            ReferenceFrameUID vessel = rfm.GetAllReferenceFrames().First(uid => uid is VehicleReferenceFrameUID);
            typeof(ReferenceFrame).GetMethod("StartTrackingForce", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(rfm.GetReferenceFrame(vessel), null); // tracked, as a loaded job forces it
            DataObjectUID kalman = new DataObjectUID(4200);
            var filters = new Mock<IFilterManager> { DefaultValue = DefaultValue.Mock };
            filters.Setup(f => f.GetKalmanID()).Returns(kalman);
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
                manager.Initialize(host.Object, rfm, filters.Object, outer, inner, nav1, nav2, new TimeProvider());
                manager.AddReferenceFrameToNavTextDisplay(rfm.GetReferenceFrame(vessel));
                Func<NavTextField, bool> underlined = field => ((nav1.GetGroup(vessel) ?? nav2.GetGroup(vessel)).InfoLines.Cast<NavTextString>()
                    .First(l => l.Field == field).NavTextAttribute & NavTextAttribute.Underline) != 0;
                Func<bool, DepthAidingModes, GridPositionObs> fix = (bAided, depthAiding) =>
                    new GridPositionObs(new GridPositionObsUID(), world, vessel, new AssociationUID(), PCInstrumentTime.Now, 512345.0, true, 6123456.0, true, -25.0, true)
                    { FilterUID = kalman, PositionAided = bAided, DepthAidingMode = depthAiding };

                manager.UpdateTextData(fix(true, DepthAidingModes.Velocity));
                Assert.IsTrue(underlined(NavTextField.Eastings) && underlined(NavTextField.Northings) && underlined(NavTextField.Depth));

                manager.UpdateTextData(fix(false, DepthAidingModes.Measurement));
                Assert.IsFalse(underlined(NavTextField.Eastings) || underlined(NavTextField.Northings) || underlined(NavTextField.Depth));
                form.Close();
            }
        }
    }
}
