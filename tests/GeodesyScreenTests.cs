/*
 * The geodesy settings screen (GeodesyMainForm) on the base controls, under a
 * display (xvfb): it opens with its labels, boxes and buttons drawn; the zone and grid convergence
 * the geodesy manager works out for a fix reach its zone box and convergence unit box through the
 * screen's own handler; an edit of the unit box raises its change event into the screen, which
 * enables OK; the reset button resets the zone through the manager while the UI is unlocked and
 * is refused while it is locked. Also the program-wide UI lock (UILockState, reaching
 * BaseForm.UILockChange) and the redundancy role (Redundancy).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ixmebex.Geodesy;
using Ixmebex.SystemManager;
using Ixmebex.UIControls;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Tests
{
    [TestClass]
    public class GeodesyScreenTests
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

        private static bool PumpUntil(Func<bool> condition, int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return condition();
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
        }

        /// <summary>
        /// Pixels of the given colour inside a control, as drawn on the form.
        /// </summary>
        private static int CountPixels(Bitmap bmp, Form form, Control control, Color colour)
        {
            Rectangle area = form.RectangleToClient(control.RectangleToScreen(control.ClientRectangle));
            int n = 0;
            for (int x = Math.Max(0, area.Left); x < Math.Min(bmp.Width, area.Right); x++)
            {
                for (int y = Math.Max(0, area.Top); y < Math.Min(bmp.Height, area.Bottom); y++)
                {
                    if (bmp.GetPixel(x, y).ToArgb() == colour.ToArgb())
                    {
                        n++;
                    }
                }
            }
            return n;
        }

        private static Bitmap Snapshot(Form form)
        {
            Bitmap bmp = new Bitmap(form.ClientSize.Width, form.ClientSize.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.CopyFromScreen(form.PointToScreen(Point.Empty), Point.Empty, bmp.Size);
            }
            return bmp;
        }

        [TestMethod]
        public void GeodesyMainForm_OpensDrawn_ShowsZoneAndConvergenceFromTheManager_UnitBoxRaisesChange()
        {
            GeodesyManager geodesy = new GeodesyManager(null);
            using (GeodesyMainForm form = new GeodesyMainForm())
            {
                form.GeodesyManagerInterface = geodesy;
                form.StartPosition = FormStartPosition.Manual;
                form.Location = new Point(20, 20);
                form.Show();
                Pump(300);

                StandardLabel zoneLabel = Field<StandardLabel>(form, "standardLabel3");
                StandardLabel convergenceLabel = Field<StandardLabel>(form, "standardLabel4");
                StandardTextBox projectionBox = Field<StandardTextBox>(form, "GeodesyTextBox1");
                StandardTextBox ellipsoidBox = Field<StandardTextBox>(form, "EllipsoidTextBox1");
                StandardTextBox zoneBox = Field<StandardTextBox>(form, "UTMZoneTextBox");
                NumericBox convergenceBox = Field<NumericBox>(form, "ConvergenceNumericBox");
                StandardButton resetButton = Field<StandardButton>(form, "ZoneResetButton");
                StandardButton closeButton = Field<StandardButton>(form, "m_CancelButton");
                StandardButton okButton = Field<StandardButton>(form, "m_OKButton");

                Assert.AreEqual("Zone", zoneLabel.Text);
                Assert.AreEqual("Convergence", convergenceLabel.Text);
                Assert.AreEqual("UTM", projectionBox.Text);
                Assert.AreEqual("WGS84", ellipsoidBox.Text);
                Assert.IsTrue(double.IsNaN(convergenceBox.Value));
                Assert.IsFalse(okButton.Enabled);

                // Labels, boxes and buttons are drawn on the screen in their own colours.
                using (Bitmap bmp = Snapshot(form))
                {
                    Assert.IsTrue(CountPixels(bmp, form, zoneLabel, zoneLabel.ForeColor) > 0, "the Zone label is drawn");
                    Assert.IsTrue(CountPixels(bmp, form, convergenceLabel, convergenceLabel.ForeColor) > 0, "the Convergence label is drawn");
                    Assert.IsTrue(CountPixels(bmp, form, ellipsoidBox, ellipsoidBox.ForeColor) > 0, "the ellipsoid box shows its text");
                    Assert.IsTrue(CountPixels(bmp, form, resetButton, resetButton.ButtonNormalBorderColour) > 0, "the Reset button is drawn");
                    Assert.IsTrue(CountPixels(bmp, form, closeButton, closeButton.ButtonNormalBorderColour) > 0, "the Close button is drawn");
                }

                // A fix converted to UTM sets the manager's zone and convergence; the screen's
                // handler shows them (the convergence unit box with its 5 decimals).
                double dLatitude = 43.0 + 38.0 / 60.0 + 33.24 / 3600.0;
                double dLongitude = -(79.0 + 23.0 / 60.0 + 13.7 / 3600.0);
                double dNorthing, dEasting;
                geodesy.ConvertLatLongToUTM(dLatitude, dLongitude, out dNorthing, out dEasting, "17T");
                Assert.IsTrue(PumpUntil(() => zoneBox.Text == "17T", 5000), "the zone reaches the screen");
                Assert.AreEqual(geodesy.Convergence, convergenceBox.Value);
                Assert.AreEqual(1.11328, convergenceBox.Value, 1e-4);
                Assert.AreEqual(geodesy.Convergence.ToString("F5"), convergenceBox.Text);
                Assert.IsFalse(convergenceBox.UserModified, "a value from the system is not a user edit");

                // A fix in the southern hemisphere changes the zone shown.
                geodesy.ConvertLatLongToUTM(-33.8568, 151.2153, out dNorthing, out dEasting, "56H");
                Assert.IsTrue(PumpUntil(() => zoneBox.Text == "56H", 5000), "the new zone reaches the screen");
                Assert.AreEqual(0.99452, convergenceBox.Value, 1e-4);

                // The unit box takes a typed value and raises its change event into the screen,
                // which then enables OK. (The designer makes the box read-only, as the geodesy is
                // not edited here; the test lifts that to drive the screen's edit handling.)
                List<UnitAwareControlChangeEventArgs> changes = new List<UnitAwareControlChangeEventArgs>();
                convergenceBox.UnitAwareControlChangeEvent += (sender, args) => changes.Add(args);
                convergenceBox.ReadOnly = false;
                form.Activate();
                convergenceBox.Focus();
                Assert.IsTrue(PumpUntil(() => convergenceBox.Focused, 2000), "the unit box takes the focus");
                convergenceBox.Text = "1.5";
                Pump(50);
                Assert.AreEqual(1.5, convergenceBox.Value);
                Assert.IsTrue(convergenceBox.UserModified);
                Assert.AreEqual(1, changes.Count);
                Assert.AreEqual(ChangeType.TextBoxTextChanged, changes[0].ChangeType);
                Assert.IsTrue(okButton.Enabled, "the screen saw the edit");
                convergenceBox.UndoModification();
                convergenceBox.ReadOnly = true;

                // Reset, with the UI unlocked, clears the zone through the manager.
                Assert.IsFalse(UILockState.IsUILocked());
                resetButton.PerformClick();
                Assert.IsNull(geodesy.CurrentUTMZone);
                Assert.IsTrue(PumpUntil(() => zoneBox.Text == "unknown", 5000), "the reset reaches the screen");
                Assert.IsTrue(double.IsNaN(convergenceBox.Value));
                Assert.AreEqual("", convergenceBox.Text);

                // While the UI is locked the reset is refused with the lock message.
                geodesy.ConvertLatLongToUTM(dLatitude, dLongitude, out dNorthing, out dEasting, "17T");
                Assert.IsTrue(PumpUntil(() => zoneBox.Text == "17T", 5000));
                string sShownMessage = null;
                Timer closer = new Timer();
                closer.Interval = 100;
                closer.Tick += (s, e) =>
                {
                    foreach (Form open in Application.OpenForms)
                    {
                        if (open is MessageForm)
                        {
                            sShownMessage = string.Join(" ", CollectText(open));
                            open.Close();
                            closer.Stop();
                            return;
                        }
                    }
                };
                try
                {
                    UILockState.LockUiForRemoteControl = true;
                    closer.Start();
                    resetButton.PerformClick();
                }
                finally
                {
                    closer.Stop();
                    closer.Dispose();
                    UILockState.LockUiForRemoteControl = false;
                }
                Assert.IsNotNull(sShownMessage, "the lock message was shown");
                StringAssert.Contains(sShownMessage, "remote control");
                Assert.AreEqual("17T", geodesy.CurrentUTMZone, "the zone was not reset");

                // Close unsubscribes the screen from the manager.
                closeButton.PerformClick();
                Pump(50);
                Assert.IsFalse(form.Visible);
                geodesy.ConvertLatLongToUTM(-33.8568, 151.2153, out dNorthing, out dEasting, "56H");
                Pump(200);
                Assert.AreEqual("17T", zoneBox.Text);
            }
        }

        private static List<string> CollectText(Control control)
        {
            List<string> texts = new List<string>();
            foreach (Control child in control.Controls)
            {
                if (!string.IsNullOrEmpty(child.Text))
                {
                    texts.Add(child.Text);
                }
                texts.AddRange(CollectText(child));
            }
            return texts;
        }

        private class LockFollowingForm : BaseForm
        {
            public readonly List<KeyValuePair<UiLockReason, string>> Changes = new List<KeyValuePair<UiLockReason, string>>();

            protected override void UILockChange(UiLockReason reason, string sMsg)
            {
                Changes.Add(new KeyValuePair<UiLockReason, string>(reason, sMsg));
                base.UILockChange(reason, sMsg);
            }
        }

        [TestMethod]
        public void UILockState_LocksForRemoteControlAndEnforcedTracking_OverrideLifts_FormsFollow()
        {
            using (LockFollowingForm form = new LockFollowingForm())
            {
                form.Show();
                Pump(50);
                List<UiLockReason> raised = new List<UiLockReason>();
                Action<UiLockReason, string> listener = (reason, sMsg) => raised.Add(reason);
                UILockState.LockChangedEvent += listener;
                try
                {
                    Assert.IsFalse(UILockState.IsUILocked());

                    // Tracking locks only when the key's settings enforce it.
                    UILockState.LockUiForTracking = true;
                    Assert.IsFalse(UILockState.IsUILocked());
                    Assert.AreEqual(0, raised.Count);
                    UILockState.DongleEnforceUiLockDuringTracking = true;
                    Assert.IsTrue(UILockState.IsUILocked());
                    Assert.AreEqual(UiLockReason.UILR_DongleEnforcedTrackingLock | UiLockReason.UILR_AnyReason, raised[0]);
                    StringAssert.Contains(UILockState.GetLockMessage(), "tracking");

                    UILockState.LockUiForRemoteControl = true;
                    Assert.IsTrue(raised[1].HasFlag(UiLockReason.UILR_UiAccessLocked));
                    Assert.IsTrue(raised[1].HasFlag(UiLockReason.UILR_DongleEnforcedTrackingLock));

                    // A temporary override lifts every reason until it is stopped.
                    UILockState.StartTemporaryLockOverrideTimer(5);
                    Assert.IsTrue(UILockState.TemporaryLockOverride);
                    Assert.IsFalse(UILockState.IsUILocked());
                    Assert.AreEqual(UiLockReason.Unlocked, raised[2]);
                    UILockState.StopTemporaryLockOverride();
                    Assert.IsFalse(UILockState.TemporaryLockOverride);
                    Assert.IsTrue(UILockState.IsUILocked());

                    UILockState.LockUiForRemoteControl = false;
                    UILockState.LockUiForTracking = false;
                    Assert.IsFalse(UILockState.IsUILocked());
                    Assert.AreEqual(UiLockReason.Unlocked, raised[raised.Count - 1]);

                    // Each change reached the open form's UILockChange, with the lock text.
                    Assert.AreEqual(raised.Count, form.Changes.Count);
                    Assert.AreEqual(UiLockReason.Unlocked, form.Changes[form.Changes.Count - 1].Key);
                    StringAssert.Contains(form.Changes[1].Value, "remote control");
                }
                finally
                {
                    UILockState.LockChangedEvent -= listener;
                    UILockState.StopTemporaryLockOverride();
                    UILockState.LockUiForRemoteControl = false;
                    UILockState.LockUiForTracking = false;
                    UILockState.DongleEnforceUiLockDuringTracking = false;
                }
            }
        }

        [TestMethod]
        public void Redundancy_KeepsStateAndOldState_RaisesChanged_MasterUnlessStandby()
        {
            DualRedundantState start = Redundancy.State;
            int nChanged = 0;
            EventHandler listener = (sender, e) => nChanged++;
            Redundancy.ChangedEvent += listener;
            try
            {
                Redundancy.State = DualRedundantState.UnSupported;
                Assert.IsTrue(Redundancy.IsMaster, "a system without redundancy is its own master");

                Redundancy.State = DualRedundantState.eDRState_Master;
                Assert.IsTrue(Redundancy.IsMaster);
                Assert.AreEqual(DualRedundantState.UnSupported, Redundancy.OldState);

                int nBefore = nChanged;
                Redundancy.State = DualRedundantState.eDRState_Master;
                Assert.AreEqual(nBefore, nChanged, "the same state again is no change");

                Redundancy.State = DualRedundantState.eDRState_Slave;
                Assert.IsFalse(Redundancy.IsMaster);
                Assert.AreEqual(DualRedundantState.eDRState_Master, Redundancy.OldState);
                Redundancy.State = DualRedundantState.eOnline;
                Assert.IsFalse(Redundancy.IsMaster);
                Redundancy.State = DualRedundantState.Standby;
                Assert.IsFalse(Redundancy.IsMaster);
                Redundancy.State = DualRedundantState.eForcedMaster;
                Assert.IsTrue(Redundancy.IsMaster);
                Assert.IsTrue(nChanged >= 5);
                Assert.IsFalse(string.IsNullOrEmpty(Redundancy.NotMasterWarningMessage));
            }
            finally
            {
                Redundancy.ChangedEvent -= listener;
                Redundancy.State = start;
            }
        }
    }
}
