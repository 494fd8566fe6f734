/*
 * Lets the operator choose which alarm severities to show and reports the choice as a severity
 * list. Critical is always included; High and Low follow their checkboxes. Checkbox changes raise
 * per-severity events unless a reset is in progress, and the Refresh button raises
 * RefreshRequested, which the owner uses to reload with the current list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ixmebex.AlarmModel;
using Ixmebex.UIControls;

namespace Ixmebex.UITools
{
    public partial class AlarmTypesFilterControl : UserControl
    {
        /// <summary>
        /// True only inside Reset, so programmatic checkbox changes raise no selection events.
        /// </summary>
        private bool m_bResettingControl = false;

        public delegate void SelectedDelegate(bool selected);

        /// <summary>
        /// Raised with the new checked state whenever the user changes High or Low.
        /// </summary>
        public event SelectedDelegate HighAlarmSelectionChange;
        public event SelectedDelegate LowAlarmSelectionChange;

        /// <summary>
        /// Raised from the Refresh button with the button's sender and arguments passed through.
        /// </summary>
        public event EventHandler RefreshRequested;

        # region Properties

        public bool ShowHighAlarms { get { return this.chkHigh.Checked; } }
        public bool ShowLowAlarms { get { return this.chkLow.Checked; } }

        #endregion Properties
        public AlarmTypesFilterControl()
        {
            InitializeComponent();

            // An image is assigned only when the provider returns one, otherwise that picture box
            // stays empty.
            Image imgCritical = ImageProvider.GetCriticalAlarmImage(ImageProvider.ImageSize.Normal);
            Image imgHigh = ImageProvider.GetMajorAlarmImage(ImageProvider.ImageSize.Normal);
            Image imgLow = ImageProvider.GetMinorAlarmImage(ImageProvider.ImageSize.Normal);

            if (imgCritical != null)
            {
                pbCritical.Image = imgCritical;
            }
            if (imgHigh != null)
            {
                pbHigh.Image = imgHigh;
            }
            if (imgLow != null)
            {
                pbLow.Image = imgLow;
            }
        }

        #region Event Handling
        private void chkHigh_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.m_bResettingControl && this.HighAlarmSelectionChange != null)
            {
                this.HighAlarmSelectionChange.Invoke(this.chkHigh.Checked);
            }
        }
        private void chkLow_CheckedChanged(object sender, EventArgs e)
        {
            if (!this.m_bResettingControl && this.LowAlarmSelectionChange != null)
            {
                this.LowAlarmSelectionChange.Invoke(this.chkLow.Checked);
            }
        }
        private void sbRefresh_Click(object sender, EventArgs e)
        {
            if (this.RefreshRequested != null)
            {
                this.RefreshRequested.Invoke(sender, e);
            }
        }
        #endregion Event Handling

        #region Protected Overrides

        public override object InitializeLifetimeService()
        {
            // This object has an "infinite" lease
            return null;
        }
        #endregion Protected Overrides

        #region Public Methods

        /// <summary>
        /// Checks High and Low with events suppressed. The flag is cleared afterwards so later user
        /// changes report again.
        /// </summary>
        public void Reset()
        {
            this.m_bResettingControl = true;
            this.chkHigh.Checked = true;
            this.chkLow.Checked = true;
            this.m_bResettingControl = false;
        }

        /// <summary>
        /// Critical always comes first, then High and Low in that order: both checked gives
        /// CRITICAL, HIGH, LOW; only Low gives CRITICAL, LOW; neither gives CRITICAL alone.
        /// </summary>
        public List<eSeverity> GetSelectedAlarmSeverities()
        {
            List<eSeverity> list = new List<eSeverity>();
            //Always show Critical
            list.Add(eSeverity.Critical);

            if (this.chkHigh.Checked)
            {
                list.Add(eSeverity.High);
            }

            if (this.chkLow.Checked)
            {
                list.Add(eSeverity.Low);
            }

            return list;
        }
        #endregion Public Methods
    }
}
