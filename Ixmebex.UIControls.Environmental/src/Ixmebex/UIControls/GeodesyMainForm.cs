/*
 * Shows the projection, ellipsoid, current zone and grid convergence as read-only fields, and
 * keeps the zone and convergence current by subscribing to the geodesy manager on Load and
 * unsubscribing on FormClosing. Updates may arrive on another thread and are re-posted to the UI
 * thread before any control is touched. The reset button asks the manager to reset the zone, but
 * only while the UI is unlocked.
 */
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Geodesy;
using Ixmebex.Helpers;
using Ixmebex.SystemManager;
using Ixmebex.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public partial class GeodesyMainForm : BaseForm
    {
        private IGeodesyManager m_GeodesyInterface;
        /// <summary>
        /// Latched true by any reported unit-aware change; only OK clears it.
        /// </summary>
        bool m_bModified;
        public IMainUIHost MainUIHost { get; set; }
        /// <summary>
        /// Must be assigned before the form loads, because Load is the only place the zone listener
        /// is attached.
        /// </summary>
        public IGeodesyManager GeodesyManagerInterface
        {
            get { return m_GeodesyInterface; }
            set { m_GeodesyInterface = value; }
        }

        public GeodesyMainForm()
        {
            InitializeComponent();
            m_OKButton.Image = ImageProvider.GetTickImage();
            m_CancelButton.Image = ImageProvider.GetCloseImage();

            m_OKButton.Enabled = false;
            m_bModified = false;

            Helpers.SubscribeToUnitAwareControlChanges(this.Controls, UnitAwareControlChangeEventHandler);
            SettingDayTimeColorsChanged();
        }

        public void ZoneOrConvergenceChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    // Re-posts this same call onto the UI thread; the return stops the worker
                    // thread from writing to controls.
                    FormHelper.BeginInvoke(this, (BaseSuperDelegate)ZoneOrConvergenceChangedHandler, sender, eaList);
                    return;
                }

                // Items are applied in order, so the last one in the list is what stays on screen.
                foreach (EventArgs e in eaList)
                {
                    // An item of any other type ends the whole loop, so later items in the same
                    // list are not applied.
                    ZoneAndConvergenceEventArgs args = e as ZoneAndConvergenceEventArgs;
                    if (args == null)
                    {
                        return;
                    }

                    // No zone means no convergence either, so the box is set to NaN rather than
                    // keeping a stale value.
                    if (string.IsNullOrEmpty(args.Zone))
                    {
                        UTMZoneTextBox.Text = "unknown";
                        ConvergenceNumericBox.Value = double.NaN;
                    }
                    else
                    {
                        UTMZoneTextBox.Text = args.Zone;
                        ConvergenceNumericBox.Value = args.Convergence;
                    }
                }
            }
            catch (Exception e)
            {
                Ixmebex.Helpers.WindowsEvent.Log(e);
            }
        }

        private void UnitAwareControlChangeEventHandler(object sender, UnitAwareControlChangeEventArgs args)
        {
            switch (args.ChangeType)
            {
                case ChangeType.valid:
                case ChangeType.validity:
                    {
                        // The |= keeps the flag true even if a later check finds no changed
                        // control.
                        m_bModified |= Helpers.HasAtLeastOneUnitAwareControlChanged(this.Controls);
                        m_OKButton.Enabled = m_bModified;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// OK Clicked
        /// cannot modify Geodesy/UTMZone/Ellipsoid or Waypoints now
        /// </summary>
        private void m_OKButton_Click(object sender, EventArgs e)
        {
            // Nothing is written back to the manager; clicking OK only clears the modified state
            // and closes.
            m_OKButton.Enabled = false;
            m_bModified = false;
            Close();
        }

        private void m_CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Zone Reset Clicked
        /// </summary>
        private void ZoneResetButton_Click(object sender, EventArgs e)
        {
            if (UILockState.IsUILocked())
            {
                MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK);
                return;
            }

            // A false result means the manager refused the reset; the shown fields change only if
            // it later raises a zone event.
            if (!m_GeodesyInterface.ResetZone())
            {
                MessageForm.ShowDialog("Zone cannot currently be reset as there are reference beacons\r\nor waypoints fixed in that zone -\r\nmake all beacons mobile and remove waypoints to make this possible", MessageBoxButtons.OK);
            }
        }

        //Detach listener
        private void GeodesyMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_GeodesyInterface != null)
            {
                // Detaches the handler so the manager stops calling into this form once it is
                // closing.
                m_GeodesyInterface.UnSubscribeTo_ZoneAndConvergence(this.ZoneOrConvergenceChangedHandler);
            }
        }

        //Attach listener
        private void GeodesyMainForm_Load(object sender, EventArgs e)
        {
            if (m_GeodesyInterface != null)
            {
                m_GeodesyInterface.SubscribeTo_ZoneAndConvergence(this.ZoneOrConvergenceChangedHandler);
            }
        }
    }
}
