/*
 * Drives a Windows Forms window that hosts a WPF tilt display for two beacons, the BOP and the
 * LFJ. Updates arrive two ways: subscription hub events, once Subscribe has run, and a
 * once-per-second timer. Both lead to CheckBOPLFJUpdateStatus, which checks that the beacons are
 * defined, measures the age of their data and sets the no-data flags. UpdateContols then reads
 * pitch and roll, removes offsets, applies the sensor convention and draws the differential angle,
 * the course to steer and the alarm colours. Subscribe must supply the reference frame manager and
 * other services before any of this can succeed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Media;
using System.Xml;

using Ixmebex;
using Ixmebex.Colours;
using Ixmebex.Helpers;
using Ixmebex.UI;
using Ixmebex.NReferenceFrame;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Time;
using Ixmebex.Scheduler;
using Ixmebex.UID;
using Ixmebex.SystemManager;
using Timer = System.Windows.Forms.Timer;
using Brushes = System.Windows.Media.Brushes;

namespace Ixmebex.UIControls  
{
    public partial class MRAMS : PrintableForm
    {
        /// <summary>
        /// Services supplied by Subscribe; they stay null until then, so every path that reads them
        /// depends on Subscribe having run first.
        /// </summary>
        private UISubscriptionHub m_UISubscriptionHub = null;
        private IReferenceFrameManager m_ReferenceFrameManager = null;
        private IDeviceProvider m_DeviceProvider = null;
        private ITimeProvider m_TimeProvider = null;
        private IScheduler m_Scheduler = null;
        private IUserTransactionLog m_UserTransactionLog = null;
        /// <summary>
        /// Keeps the Get button off for a fixed time after a forced update request (Interval is set
        /// in the constructor); its Tick handler ends the hold.
        /// </summary>
        private Timer m_GetButtonDisableTimer = new Timer();
        /// <summary>
        /// True while that hold is running; CheckBOPLFJUpdateStatus ANDs this flag into the
        /// button's Enabled state, so the one-second status check cannot re-enable the button
        /// early.
        /// </summary>
        private bool m_bGetButtonDisabledByTimer = false;
        /// <summary>
        /// Child forms keyed by their type's full name, so at most one instance of each type is
        /// recorded; CreateChildForm adds entries and form_FormClosing removes them.
        /// </summary>
        private Dictionary<string, BaseForm> m_ChildForms = new Dictionary<string, BaseForm>();

        /// <summary>
        /// Sets fixed display defaults, blanks the display and applies the colour scheme before the
        /// status timer starts, so the first tick works on an already blanked control.
        /// </summary>
        public MRAMS()
        {
            InitializeComponent();

            // Default WpfMRAMsControl properties
            m_WpfMRAMControl.AllowUserInteraction = true;
            // Auto scaling is only a starting value; UpdateContols turns it off whenever a
            // critical threshold is enabled and back on otherwise.
            m_WpfMRAMControl.AutoScale = true;
            m_WpfMRAMControl.BowUp = false;
            m_WpfMRAMControl.BopSnailTrailLength = 10;
            m_WpfMRAMControl.LFJSnailTrailLength = 10;
            m_WpfMRAMControl.SetCompassNSEW();

            m_WpfMRAMControl.TopLeftDescription.FontSize = 16;
            m_WpfMRAMControl.TopRightDescription.FontSize = 16;
            m_WpfMRAMControl.BottomLeftDescription.FontSize = 16;
            m_WpfMRAMControl.BOPLabel.FontSize = 16;
            m_WpfMRAMControl.LFJLabel.FontSize = 16;
            m_WpfMRAMControl.PitchLabel.FontSize = 16;
            m_WpfMRAMControl.RollLabel.FontSize = 16;
            m_WpfMRAMControl.BOPPitch.FontSize = 16;
            m_WpfMRAMControl.BOPRoll.FontSize = 16;
            m_WpfMRAMControl.LFJPitch.FontSize = 16;
            m_WpfMRAMControl.LFJRoll.FontSize = 16;

            // The three headline values are drawn at 48 points in bold, three times the size of
            // the 16-point labels and table cells above.
            m_WpfMRAMControl.TopLeft.FontSize = 48;
            m_WpfMRAMControl.TopRight.FontSize = 48;
            m_WpfMRAMControl.BottomLeft.FontSize = 48;

            m_WpfMRAMControl.TopLeft.FontWeight = FontWeights.Bold;
            m_WpfMRAMControl.TopRight.FontWeight = FontWeights.Bold;
            m_WpfMRAMControl.BottomLeft.FontWeight = FontWeights.Bold;

            // Leaves both points hidden and flagged as having no data until a status check finds
            // readings younger than their timeouts.
            ResetMRAMSDisplay();
            SettingDayTimeColorsChanged();

            // The timer (1000 ms interval) starts before Subscribe; until Subscribe supplies
            // m_ReferenceFrameManager, CheckBOPLFJUpdateStatus cannot read the beacons, its catch
            // absorbs the failure and the display stays blank.
            m_UpdateCheckTimer.Start();

            base.RestrictedMaximizeRequired = true;

            // 10000 ms is the hold applied to the Get button after each press.
            this.m_GetButtonDisableTimer.Interval = 10000;
            this.m_GetButtonDisableTimer.Tick += new EventHandler(this.m_GetButtonDisableTimer_Tick);

            SettingDayTimeColorsChanged();
        }

        /// <summary>
        /// Returns the WPF control to its empty state: every text blank, the pitch/roll table
        /// hidden, course, heading and both tilts set to zero, and both points flagged as no-data
        /// and made invisible. CheckBOPLFJUpdateStatus calls this whenever monitoring is off or a
        /// configuration error is found.
        /// </summary>
        private void ResetMRAMSDisplay()
        {
            m_WpfMRAMControl.TopLeftDescription.Text = String.Empty;
            m_WpfMRAMControl.TopRightDescription.Text = String.Empty;
            m_WpfMRAMControl.BottomLeftDescription.Text = String.Empty;

            m_WpfMRAMControl.BOPLabel.Text = String.Empty;
            m_WpfMRAMControl.LFJLabel.Text = String.Empty;
            m_WpfMRAMControl.PitchLabel.Text = String.Empty;
            m_WpfMRAMControl.RollLabel.Text = String.Empty;

            m_WpfMRAMControl.BOPPitch.Text = String.Empty;
            m_WpfMRAMControl.BOPRoll.Text = String.Empty;
            m_WpfMRAMControl.LFJPitch.Text = String.Empty;
            m_WpfMRAMControl.LFJRoll.Text = String.Empty;

            m_WpfMRAMControl.PitchRollGrid.Visibility = Visibility.Hidden;

            m_WpfMRAMControl.TopLeft.Text = String.Empty;
            m_WpfMRAMControl.TopRight.Text = String.Empty;
            m_WpfMRAMControl.BottomLeft.Text = String.Empty;

            m_WpfMRAMControl.UpdateCourseToSteer(0);
            m_WpfMRAMControl.UpdateBopHeading(0);
            m_WpfMRAMControl.UpdateBopRollPitch(0, 0);
            m_WpfMRAMControl.UpdateLFJRollPitch(0, 0);
            // UpdateContols tests these no-data flags before drawing the differential angle; only
            // CheckBOPLFJUpdateStatus clears them, once a reading is younger than its timeout.
            m_WpfMRAMControl.BopNoData = true;
            m_WpfMRAMControl.LFJNoData = true;
            m_WpfMRAMControl.BopVisible = false;
            m_WpfMRAMControl.LFJVisible = false;
        }

        /// <summary>
        /// Rebuilds every WPF brush from the current WinForms colour scheme, because the WPF
        /// elements take System.Windows.Media brushes rather than System.Drawing colours. It runs
        /// from the constructor and again whenever the day or night scheme changes.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            
            m_WpfMRAMControl.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ChartLinesColor, 255);
            m_WpfMRAMControl.Background = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MainBackColor, 255);

            m_WpfMRAMControl.CourseToSteerArrowBrush = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MRAMsArrow, 255);
            m_WpfMRAMControl.ScaleTextBrush = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);

            m_WpfMRAMControl.TopLeftDescription.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);
            m_WpfMRAMControl.BottomLeftDescription.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);

            m_WpfMRAMControl.BOPLabel.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MainMenuTextColor, 255);
            m_WpfMRAMControl.LFJLabel.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MainMenuTextColor, 255);
            m_WpfMRAMControl.PitchLabel.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MainMenuTextColor, 255);
            m_WpfMRAMControl.RollLabel.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MainMenuTextColor, 255);

            m_WpfMRAMControl.BOPPitch.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);
            m_WpfMRAMControl.BOPRoll.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);
            m_WpfMRAMControl.LFJPitch.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);
            m_WpfMRAMControl.LFJRoll.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);

            m_WpfMRAMControl.TopLeft.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);
            m_WpfMRAMControl.BottomLeft.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);

            // The large bubbles use alpha 164 of 255, so they are translucent, while the small
            // centre dots are opaque; the BOP and the LFJ take different scheme colours.
            m_WpfMRAMControl.BopPointLargeFill = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MRAMsBubble1, 164);
            m_WpfMRAMControl.BopPointSmallFill = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MRAMsBubble1, 255);
            m_WpfMRAMControl.LFJPointLargeFill = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MRAMsBubble2, 164);
            m_WpfMRAMControl.LFJPointSmallFill = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MRAMsBubble2, 255);

            m_GetButton.Image = ImageProvider.GetForceFullUpdate70x50();

            m_WpfMRAMControl.UpdateColors();

            this.Invalidate();
        }

        /// <summary>
        /// Stores the services this form reads from and registers the four reference frame
        /// handlers. It has to be called before any event or timer tick can produce a display.
        /// </summary>
        public void Subscribe(UISubscriptionHub hub, IReferenceFrameManager iRFM, IDeviceProvider iDP, ITimeProvider itp, IScheduler iScheduler, IUserTransactionLog log)
        {
            m_UISubscriptionHub = hub;
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDP;
            m_TimeProvider = itp;
            m_UserTransactionLog = log;
            m_Scheduler = iScheduler;

            // Register to see when beacons are defined, deleted or modified
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);

            // Draws the current state straight away instead of waiting for the first hub event or
            // timer tick.
            UpdateContols(ReferenceFramePropertyField.MonitoringConfig);
        }

        /// <summary>
        /// Removes the four handlers that Subscribe added, then defers to the base class.
        /// </summary>
        public override void UnSubscribe()
        {
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
            m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);

            base.UnSubscribe();
        }

        /// <summary>
        /// A null element gives nothing to write into, so nothing is saved; otherwise all saving is
        /// left to the base class, and this form adds no settings of its own.
        /// </summary>
        public override void SaveXML(ref XmlDocument doc, ref XmlElement formElement, bool bVisible)
        {
            if (formElement == null)
                return;
            base.SaveXML(ref doc, ref formElement, bVisible);
        }

        /// <summary>
        /// A null element is ignored; otherwise loading is left entirely to the base class.
        /// </summary>
        public override void LoadXML(XmlElement formElement)
        {
            if (formElement == null)
                return;
            base.LoadXML(formElement);
        }

        #region controller handlers
        /// <summary>
        /// Refused while the UI is locked, and the lock message is shown instead. Otherwise it
        /// opens a new configuration dialog modally, handing it the same services, and disposes it
        /// once the dialog closes; the empty catch keeps a disposal failure inside this click
        /// handler.
        /// </summary>
        private void m_ConfigButton_Click(object sender, EventArgs e)
        {
            if (UILockState.IsUILocked())
            {
                MessageForm.ShowDialog(UILockState.GetLockMessage(), MessageBoxButtons.OK);
                return;
            }

            //create mrams form
            MRAMSConfigForm frm = new MRAMSConfigForm();

            //subscribe for configuration updates
            frm.Subscribe(m_UISubscriptionHub, m_ReferenceFrameManager, m_DeviceProvider, m_Scheduler, m_UserTransactionLog);

            //show as modal
            frm.ShowDialog();

            try {  frm.Dispose(); } catch { }
        }

        /// <summary>
        /// Returns the child form recorded for the given type, or null when m_ChildForms has no
        /// entry for it.
        /// </summary>
        private BaseForm GetChildForm(System.Type formType)
        {


            BaseForm childForm = null;
            string key = formType.ToString();
            if (this.m_ChildForms.ContainsKey(key))
            {
                childForm = m_ChildForms[key];
            }
            return childForm;
        }

        /// <summary>
        /// Creates one child form of the given type, records it under the type name and hooks its
        /// closing event so the entry is removed later. A type that is already recorded throws
        /// ApplicationException instead of opening a second copy. Setting Owner keeps the child in
        /// front of this window, and WinForms closes and minimizes owned forms along with their
        /// owner.
        /// </summary>
        private BaseForm CreateChildForm(System.Type formType)
        {
            BaseForm childForm = null;

            string key = formType.ToString();
            if (this.m_ChildForms.ContainsKey(key))
            {
                throw new ApplicationException("MainUIForm.CreateChildForm attempting to create a duplicate form: " + key);
            }

            // Activator.CreateInstance needs a public parameterless constructor on formType.
            childForm = Activator.CreateInstance(formType) as BaseForm;
            m_ChildForms.Add(key, childForm);

            childForm.FormClosing += new FormClosingEventHandler(form_FormClosing);

            childForm.Owner = this;

            return childForm;
        }

        /// <summary>
        /// Acts only when the closing form is an MRAMSConfigForm. It unsubscribes the dialog,
        /// redraws with the MRAM flag so configuration edits show at once, and removes the map
        /// entry so CreateChildForm may create that type again.
        /// </summary>
        private void form_FormClosing(object sender, FormClosingEventArgs e)
        {
            MRAMSConfigForm frm = sender as MRAMSConfigForm;
            if (frm != null)
            {
                string key = frm.GetType().ToString();
                frm.UnSubscribe();

                UpdateContols(ReferenceFramePropertyField.MonitoringConfig);

                if (this.m_ChildForms.ContainsKey(key))
                {
                    m_ChildForms.Remove(key);
                }
            }
        }

        /// <summary>
        /// Hub events may arrive on another thread. The first call therefore reposts itself to the
        /// UI thread through BeginInvoke and returns, and the reposted call takes the else branch
        /// and redraws with the MRAM flag, whichever frame was added. Exceptions are logged and not
        /// rethrown, so a failed update never propagates back to the hub.
        /// </summary>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new Generic.DataTypes.Primitives.BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                }
                else
                {
                    UpdateContols(ReferenceFramePropertyField.MonitoringConfig);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Uses the same marshalling pattern as ReferenceFrameAddedHandler; if a monitored beacon
        /// was deleted, the redraw reports it as not defined.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new Generic.DataTypes.Primitives.BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                }
                else
                {
                    UpdateContols(ReferenceFramePropertyField.MonitoringConfig);
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Reacts only to changes of the current BOP or LFJ beacon, matched by UID. The beacons are
        /// looked up again for every event argument, so a reassigned beacon is picked up.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new Generic.DataTypes.Primitives.BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameChangedEventArgs ercea = ea as ReferenceFrameChangedEventArgs;

                        IDeviceReferenceFrame BOPRefFrm = m_ReferenceFrameManager.GetBOPBeacon();
                        IDeviceReferenceFrame LFJRefFrm = m_ReferenceFrameManager.GetLFJBeacon();

                        // && binds tighter than ||, so this reads as (BOP defined and matching) or
                        // (LFJ defined and matching); the null checks keep GetUID from being
                        // called on a missing beacon.
                        if (BOPRefFrm != null && ercea.UID == BOPRefFrm.GetUID() ||
                            LFJRefFrm != null && ercea.UID == LFJRefFrm.GetUID())
                        {
                            // The changed field is passed through as the reason, so UpdateContols
                            // redraws only when it carries the MRAM or General bit; other edits to
                            // the beacon change nothing here.
                            UpdateContols(ercea.ModifiedField);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }

        /// <summary>
        /// Turns a manager change into an UpdateContols reason, with one redraw per event argument,
        /// after marshalling to the UI thread in the same way as the other handlers.
        /// </summary>
        public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new Generic.DataTypes.Primitives.BaseSuperDelegate(ReferenceFrameManagerChangedHandler), new object[] { sender, eaList });
                }
                else
                {
                    foreach (EventArgs ea in eaList)
                    {
                        ReferenceFrameManagerChangedEventArgs ercea = ea as ReferenceFrameManagerChangedEventArgs;

                        // Only the MRAM and General bits are copied. A ModifiedField holding
                        // General plus unrelated bits yields just General, and one holding neither
                        // yields 0, which UpdateContols ignores.
                        ReferenceFramePropertyField reason = 0;
                        if (((ReferenceFramePropertyField)ercea.ModifiedField & ReferenceFramePropertyField.MonitoringConfig) != 0)
                        {
                            reason |= ReferenceFramePropertyField.MonitoringConfig;
                        }
                        if (((ReferenceFramePropertyField)ercea.ModifiedField & ReferenceFramePropertyField.RiserProfilingPitchRoll) != 0)
                        {
                            reason |= ReferenceFramePropertyField.RiserProfilingPitchRoll;
                        }

                        UpdateContols(reason);
                    }
                }
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
        }
        #endregion

        /// <summary>
        /// Rescales a roll and pitch pair so that its combined tilt follows the sensor convention
        /// while keeping its direction. The plain radius sqrt(roll² + pitch²) is replaced by
        /// acos(sqrt(1 − sin²roll − sin²pitch)), and both components are multiplied by
        /// corrected/radius. Example: roll 30 and pitch 40 give radius 50 and beta 0.25 + 0.413 =
        /// 0.663, so gamma is 0.580 and the magnitude about 54.5; the pair becomes about 32.7 and
        /// 43.6. Small angles barely move: 3 and 4 become about 3.002 and 4.002.
        /// </summary>
        void CorrectRollPitchForIxmebexSensorConvention(ref double dRollDegrees, ref double dPitchDegrees)
        {
            double dRadiusInDegrees = Math.Sqrt((dRollDegrees * dRollDegrees) + (dPitchDegrees * dPitchDegrees));

            // Each of these holds the sine of its angle; beta is the sum of their squares.
            double dRollRadians = Math.Sin(dRollDegrees * Math.PI / 180.0);
            double dPitchRadians = Math.Sin(dPitchDegrees * Math.PI / 180.0);
            double dBeta = (dRollRadians * dRollRadians) + (dPitchRadians * dPitchRadians);
            double dGamma = 0;

            // A beta above 1 would make the square root NaN; for example, roll 60 and pitch 60
            // give 0.75 + 0.75 = 1.5. Gamma is then set to 0, which makes the magnitude 90
            // degrees.
            if (dBeta > 1)
                dGamma = 0;
            else
                dGamma = Math.Sqrt(1 - dBeta);

            double dCorrectedRollPitchMagnitudeInDegrees = 180 * Math.Acos(dGamma) / Math.PI;

            // A zero radius would divide by zero, so a level reading returns exactly 0, 0.
            if (dRadiusInDegrees > 0)
            {
                dRollDegrees = dRollDegrees * (dCorrectedRollPitchMagnitudeInDegrees / dRadiusInDegrees);
                dPitchDegrees = dPitchDegrees * (dCorrectedRollPitchMagnitudeInDegrees / dRadiusInDegrees);
            }
            else
            {
                dRollDegrees = 0;
                dPitchDegrees = 0;
            }
        }

        #region Private methods

        /// <summary>
        /// Redraws the tilt display when reason carries the MRAM or General flag; any other reason
        /// does nothing. It first runs CheckBOPLFJUpdateStatus, which sets the BopNoData and
        /// LFJNoData flags tested further down, so that call must stay ahead of the drawing code.
        /// </summary>
        private void UpdateContols(ReferenceFramePropertyField reason)
        {
            if (((reason & ReferenceFramePropertyField.MonitoringConfig) != 0) ||
                ((reason & ReferenceFramePropertyField.RiserProfilingPitchRoll) != 0))
            {
                CheckBOPLFJUpdateStatus();

                IDeviceReferenceFrame BOPRefFrm = m_ReferenceFrameManager.GetBOPBeacon();
                IDeviceReferenceFrame LFJRefFrm = m_ReferenceFrameManager.GetLFJBeacon();

                bool isMRAMsEnabled = m_ReferenceFrameManager.GetBOPToLFJMonitoringEnabled();
                bool bBopDataValid = false;
                bool bLFJDataValid = false;

                if (isMRAMsEnabled == true)
                {
                    // With a critical limit enabled, the scale is fixed at 10% beyond that limit;
                    // for example, a 2.0 degree limit gives a 2.2 diameter. Otherwise auto scaling
                    // resumes with 0.75 as the smallest range.
                    if (m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdEnabled() == true)
                    {
                        m_WpfMRAMControl.MinimumAutoScaleRangeDiameterUnits = m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdAngle() * 1.1;
                        m_WpfMRAMControl.AutoScale = false;
                    }
                    else
                    {
                        m_WpfMRAMControl.MinimumAutoScaleRangeDiameterUnits = 0.75;
                        m_WpfMRAMControl.AutoScale = true;
                    }

                    double heading = 0;
                    if (BOPRefFrm != null)
                    {
                        #region BOP Status
                        double bopPitch = BOPRefFrm.GetBeaconLastSensorReadingPitch();
                        double bopRollOffset = BOPRefFrm.GetRiserProfilingRollOffset();
                        double bopRoll = BOPRefFrm.GetBeaconLastSensorReadingRoll();
                        double bopPitchOffset = BOPRefFrm.GetRiserProfilingPitchOffset();

                        // A NaN in either reading or either offset leaves the BOP point and its
                        // text as they were and bBopDataValid false.
                        if (!Double.IsNaN(bopPitch) && !Double.IsNaN(bopPitchOffset) && !Double.IsNaN(bopRoll) && !Double.IsNaN(bopRollOffset))
                        {
                            // Offsets are subtracted before the convention correction, so the
                            // correction works on the zeroed tilt; for example, pitch 1.50 with
                            // offset 0.25 enters as 1.25.
                            double bopPitchWithOffset = bopPitch - bopPitchOffset;
                            double bopRollWithOffset = bopRoll - bopRollOffset;

                            CorrectRollPitchForIxmebexSensorConvention(ref bopRollWithOffset, ref bopPitchWithOffset);

                            m_WpfMRAMControl.UpdateBopRollPitch(bopRollWithOffset, bopPitchWithOffset);
                            // The alarm limits are copied here and again in the LFJ block, so
                            // either valid beacon on its own keeps them current.
                            m_WpfMRAMControl.WarningAlarmDifferentialTilt = m_ReferenceFrameManager.GetBOPToLFJWarningThresholdAngle();
                            m_WpfMRAMControl.CriticalAlarmDifferentialTilt = m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdAngle();
                            m_WpfMRAMControl.WarningAlarmEnabled = m_ReferenceFrameManager.GetBOPToLFJWarningThresholdEnabled();
                            m_WpfMRAMControl.CriticalAlarmEnabled = m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdEnabled();

                            m_WpfMRAMControl.PitchRollGrid.Visibility = Visibility.Visible;

                            m_WpfMRAMControl.BOPLabel.Text = "BOP";
                            m_WpfMRAMControl.LFJLabel.Text = "LFJ";
                            m_WpfMRAMControl.PitchLabel.Text = "Pitch";
                            m_WpfMRAMControl.RollLabel.Text = "Roll";

                            // Shown to two decimals after the correction, so the table matches the
                            // plotted point.
                            m_WpfMRAMControl.BOPPitch.Text = bopPitchWithOffset.ToString("F2");
                            m_WpfMRAMControl.BOPRoll.Text = bopRollWithOffset.ToString("F2");

                            bBopDataValid = true;
                        }

                        // The heading is read even when the tilt was NaN. A NaN heading leaves the
                        // previous heading drawn and marks the BOP data invalid, which suppresses
                        // the differential figures below.
                        heading = m_ReferenceFrameManager.GetPhysicalBOPHeading();
                        if (!Double.IsNaN(heading))
                        {
                            m_WpfMRAMControl.UpdateBopHeading(heading);
                        }
                        else
                        {
                            bBopDataValid = false;
                        }

                        #endregion
                    }

                    // Same steps as the BOP block, without a heading check.
                    if (LFJRefFrm != null)
                    {
                        #region LFJ Status
                        double lfjPitch = LFJRefFrm.GetBeaconLastSensorReadingPitch();
                        double lfjRollOffset = LFJRefFrm.GetRiserProfilingRollOffset();
                        double lfjRoll = LFJRefFrm.GetBeaconLastSensorReadingRoll();
                        double lfjPitchOffset = LFJRefFrm.GetRiserProfilingPitchOffset();

                        if (!Double.IsNaN(lfjPitch) && !Double.IsNaN(lfjPitchOffset) && !Double.IsNaN(lfjRoll) && !Double.IsNaN(lfjRollOffset))
                        {
                            double lfjPitchWithOffset = lfjPitch - lfjPitchOffset;
                            double lfjRollWithOffset = lfjRoll - lfjRollOffset;

                            CorrectRollPitchForIxmebexSensorConvention(ref lfjRollWithOffset, ref lfjPitchWithOffset);

                            m_WpfMRAMControl.UpdateLFJRollPitch(lfjRollWithOffset, lfjPitchWithOffset);
                            m_WpfMRAMControl.WarningAlarmDifferentialTilt = m_ReferenceFrameManager.GetBOPToLFJWarningThresholdAngle();
                            m_WpfMRAMControl.CriticalAlarmDifferentialTilt = m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdAngle();

                            m_WpfMRAMControl.WarningAlarmEnabled = m_ReferenceFrameManager.GetBOPToLFJWarningThresholdEnabled();
                            m_WpfMRAMControl.CriticalAlarmEnabled = m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdEnabled();

                            m_WpfMRAMControl.PitchRollGrid.Visibility = Visibility.Visible;

                            m_WpfMRAMControl.BOPLabel.Text = "BOP";
                            m_WpfMRAMControl.LFJLabel.Text = "LFJ";
                            m_WpfMRAMControl.PitchLabel.Text = "Pitch";
                            m_WpfMRAMControl.RollLabel.Text = "Roll";

                            m_WpfMRAMControl.LFJPitch.Text = lfjPitchWithOffset.ToString("F2");
                            m_WpfMRAMControl.LFJRoll.Text = lfjRollWithOffset.ToString("F2");

                            bLFJDataValid = true;
                        }
                        #endregion
                    }

                    // If either beacon is older than its timeout (flags set by
                    // CheckBOPLFJUpdateStatus), all numbers are blanked and the arrow and table
                    // hidden, even if one side was drawn just above.
                    if ((m_WpfMRAMControl.BopNoData == true) || (m_WpfMRAMControl.LFJNoData == true))
                    {
                        m_WpfMRAMControl.TopRight.Text = String.Empty;
                        m_WpfMRAMControl.TopRightDescription.Text = String.Empty;

                        m_WpfMRAMControl.TopLeft.Text = String.Empty;
                        m_WpfMRAMControl.TopLeftDescription.Text = String.Empty;

                        m_WpfMRAMControl.BOPLabel.Text = String.Empty;
                        m_WpfMRAMControl.LFJLabel.Text = String.Empty;
                        m_WpfMRAMControl.PitchLabel.Text = String.Empty;
                        m_WpfMRAMControl.RollLabel.Text = String.Empty;

                        m_WpfMRAMControl.BOPPitch.Text = String.Empty;
                        m_WpfMRAMControl.BOPRoll.Text = String.Empty;
                        m_WpfMRAMControl.LFJPitch.Text = String.Empty;
                        m_WpfMRAMControl.LFJRoll.Text = String.Empty;

                        m_WpfMRAMControl.CourseToSteerVisible = false;
                        m_WpfMRAMControl.PitchRollGrid.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Differential figures are drawn only when both sides passed their NaN
                        // checks during this call.
                        if ((bBopDataValid == true) && (bLFJDataValid == true))
                        {
                            // The tilt and azimuth come from the manager; they are not computed
                            // from the corrected pitch and roll above.
                            double dDifferentialTilt = m_ReferenceFrameManager.GetBOPToLFJDifferentialTilt();
                            double dDifferentialAzimuth = m_ReferenceFrameManager.GetAbsoluteBOPToLFJAzimuth();

                            if (!Double.IsNaN(dDifferentialTilt) && !Double.IsNaN(dDifferentialAzimuth))
                            {
                                // The course to steer is the opposite of the BOP-to-LFJ azimuth.
                                // It is rounded to three decimals and raised by whole turns while
                                // negative, because C# % keeps the sign of a negative operand; it
                                // is then wrapped into 0 to 360. Examples: azimuth 250 gives 430,
                                // then 70; azimuth −200 gives −20, then 340; azimuth 180 gives
                                // 360, then 0.
                                double dhead1 = dDifferentialAzimuth + 180;
                                dhead1 = Math.Round(dhead1, 3);
                                while (dhead1 < 0)
                                    dhead1 += 360;
                                dhead1 = dhead1 % 360;


                                m_WpfMRAMControl.CourseToSteerVisible = true;
                                m_WpfMRAMControl.UpdateCourseToSteer(dhead1);

                                // Below 0.1 degree the stack counts as aligned: the top right
                                // reads Good in green and the arrow is hidden, overriding the
                                // visibility set just above.
                                if (Math.Abs(dDifferentialTilt) < 0.1)
                                {
                                    m_WpfMRAMControl.TopRight.Text = "Good";
                                    m_WpfMRAMControl.TopRightDescription.Text = String.Empty;
                                    m_WpfMRAMControl.TopRight.Foreground = Brushes.LimeGreen;
                                    m_WpfMRAMControl.TopRightDescription.Foreground = Brushes.LimeGreen;
                                    m_WpfMRAMControl.CourseToSteerVisible = false;
                                }
                                else
                                {
                                    m_WpfMRAMControl.TopRight.Text = dhead1.ToString("F1") + "°";
                                    m_WpfMRAMControl.TopRightDescription.Text = "Course to Steer";
                                    m_WpfMRAMControl.TopRight.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MRAMsArrow, 255);
                                    m_WpfMRAMControl.TopRightDescription.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MRAMsArrow, 255);
                                    m_WpfMRAMControl.CourseToSteerVisible = true;
                                }

                                // Colour rules below, in order: the warning block picks yellow or
                                // green, then the critical block overrides with red, yellow (only
                                // when warning is also enabled) or green, and with both disabled
                                // the scheme fore colour is used. Example with warning 1.0 and
                                // critical 2.0: 0.5 is green, 1.5 yellow and 2.5 red; with only
                                // critical 2.0 enabled, 1.5 stays green.
                                m_WpfMRAMControl.TopLeft.Text = dDifferentialTilt.ToString("F2") + "°";
                                m_WpfMRAMControl.TopLeftDescription.Text = "Differential Angle";

                                //Set warning status colour
                                if (m_ReferenceFrameManager.GetBOPToLFJWarningThresholdEnabled() == true)
                                {
                                    if (dDifferentialTilt > m_ReferenceFrameManager.GetBOPToLFJWarningThresholdAngle())
                                    {
                                        m_WpfMRAMControl.TopLeft.Foreground = Brushes.Yellow;
                                        m_WpfMRAMControl.TopLeftDescription.Foreground = Brushes.Yellow;
                                    }
                                    else
                                    {
                                        m_WpfMRAMControl.TopLeft.Foreground = Brushes.LimeGreen;
                                        m_WpfMRAMControl.TopLeftDescription.Foreground = Brushes.LimeGreen;
                                    }
                                }
                                
                                //Set alarm status colour
                                if (m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdEnabled() == true)
                                {
                                    // Comparisons are strict, so a tilt exactly equal to a limit
                                    // keeps the lower colour.
                                    if (dDifferentialTilt > m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdAngle())
                                    {
                                        m_WpfMRAMControl.TopLeft.Foreground = Brushes.Red;
                                        m_WpfMRAMControl.TopLeftDescription.Foreground = Brushes.Red;
                                    }
                                    else if ((dDifferentialTilt > m_ReferenceFrameManager.GetBOPToLFJWarningThresholdAngle()) &&
                                        (m_ReferenceFrameManager.GetBOPToLFJWarningThresholdEnabled() == true))
                                    {
                                        m_WpfMRAMControl.TopLeft.Foreground = Brushes.Yellow;
                                        m_WpfMRAMControl.TopLeftDescription.Foreground = Brushes.Yellow;
                                    }
                                    else
                                    {
                                        m_WpfMRAMControl.TopLeft.Foreground = Brushes.LimeGreen;
                                        m_WpfMRAMControl.TopLeftDescription.Foreground = Brushes.LimeGreen;
                                    }
                                }

                                // With neither alarm enabled, any colour left from an earlier
                                // redraw is replaced by the scheme fore colour.
                                if (m_ReferenceFrameManager.GetBOPToLFJCriticalThresholdEnabled() == false &&
                                    m_ReferenceFrameManager.GetBOPToLFJWarningThresholdEnabled() == false)
                                {
                                    m_WpfMRAMControl.TopLeft.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);
                                    m_WpfMRAMControl.TopLeftDescription.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ForeColor, 255);
                                }
                            }
                            else
                            {
                                // Both beacons are fresh and valid, but the manager gave a NaN
                                // tilt or azimuth, so question marks replace the headline values
                                // and the table is hidden.
                                m_WpfMRAMControl.TopLeft.Text = "?";
                                m_WpfMRAMControl.TopRight.Text = "?";

                                m_WpfMRAMControl.TopLeftDescription.Text = String.Empty;
                                m_WpfMRAMControl.TopRightDescription.Text = String.Empty;

                                m_WpfMRAMControl.BOPLabel.Text = String.Empty;
                                m_WpfMRAMControl.LFJLabel.Text = String.Empty;
                                m_WpfMRAMControl.PitchLabel.Text = String.Empty;
                                m_WpfMRAMControl.RollLabel.Text = String.Empty;

                                m_WpfMRAMControl.BOPPitch.Text = String.Empty;
                                m_WpfMRAMControl.BOPRoll.Text = String.Empty;
                                m_WpfMRAMControl.LFJPitch.Text = String.Empty;
                                m_WpfMRAMControl.LFJRoll.Text = String.Empty;

                                m_WpfMRAMControl.CourseToSteerVisible = false;
                                m_WpfMRAMControl.PitchRollGrid.Visibility = Visibility.Hidden;
                            }
                        }
                    }

                }
                else
                {
                    // With monitoring disabled, only the Get button is touched here;
                    // CheckBOPLFJUpdateStatus has already reset the display and shown the disabled
                    // message.
                    m_GetButton.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Runs once per second from the timer and at the start of each UpdateContols. It decides
        /// which of three states the bottom bar shows, in this order: monitoring disabled, a
        /// configuration error, or the data age of each beacon. It also sets the BopNoData and
        /// LFJNoData flags and the Get button's Enabled state. Any exception after Subscribe is
        /// logged and not rethrown, and finally always restarts the timer.
        /// </summary>
        private void CheckBOPLFJUpdateStatus()
        {
            try
            {
                // Stopping here and restarting in finally means the next tick comes a full
                // interval after this run ends, and the timer keeps running even when the body
                // fails.
                m_UpdateCheckTimer.Stop();
                
                IDeviceReferenceFrame BOPRefFrm = m_ReferenceFrameManager.GetBOPBeacon();
                IDeviceReferenceFrame LFJRefFrm = m_ReferenceFrameManager.GetLFJBeacon();

                bool isMRAMsEnabled = m_ReferenceFrameManager.GetBOPToLFJMonitoringEnabled();

                string errorMessage = String.Empty;
                bool bEnableGetButton = true;

                // Both beacons missing gives one combined line, and a single missing beacon gives
                // its own message. A NaN heading on a defined BOP is added after a line break to
                // any LFJ message, giving two lines. Every error disables Get.
                if (BOPRefFrm == null && LFJRefFrm == null)
                {
                    errorMessage = "BOP and LFJ beacons not defined";
                    bEnableGetButton = false;
                }
                else
                {
                    if (LFJRefFrm == null)
                    {
                        errorMessage = "LFJ beacon not defined";
                        bEnableGetButton = false;
                    }

                    if (BOPRefFrm == null)
                    {
                        errorMessage = "BOP beacon not defined";
                        bEnableGetButton = false;
                    }
                    else if (Double.IsNaN(m_ReferenceFrameManager.GetPhysicalBOPHeading()))
                    {
                        if (!String.IsNullOrEmpty(errorMessage))
                            errorMessage += "\r\n";

                        errorMessage += "BOP Heading not defined";
                        bEnableGetButton = false;
                    }
                }

                // Disabled monitoring takes precedence over any error message: Monitoring Disabled
                // is shown in orange and the age labels are hidden.
                if (isMRAMsEnabled==false)
                {
                    ResetMRAMSDisplay();

                    m_StatusLabel.Visible = true;

                    m_BOPStatus.Visible = false;
                    m_LFJStatus.Visible = false;
                    m_AgeLabel.Visible = false;

                    m_BOPStatus.Text = String.Empty;
                    m_LFJStatus.Text = String.Empty;
                    m_StatusLabel.ForeColor = System.Drawing.Color.Orange;
                    m_StatusLabel.Text = "Monitoring Disabled";

                    bEnableGetButton = false;
                }
                else if (errorMessage.Length > 0)
                {
                    // An error shows its text in orange in place of the age labels and blanks the
                    // display.
                    ResetMRAMSDisplay();
                    m_StatusLabel.Visible = true;
                    
                    m_BOPStatus.Visible = false;
                    m_LFJStatus.Visible = false;
                    m_AgeLabel.Visible = false;

                    m_BOPStatus.Text = String.Empty;
                    m_LFJStatus.Text = String.Empty;
                    m_StatusLabel.ForeColor = System.Drawing.Color.Orange;
                    m_StatusLabel.Text = errorMessage;

                    bEnableGetButton = false;               
                }
                else
                {
                    //set controls to "visible"
                    m_WpfMRAMControl.BopVisible = true;
                    m_WpfMRAMControl.LFJVisible = true;

                    m_StatusLabel.Visible = false;
                    m_BOPStatus.Visible = true;
                    m_LFJStatus.Visible = true;
                    m_AgeLabel.Visible = true;
                    m_StatusLabel.Text = String.Empty;

                    // Both beacons are non-null here, because a null one would have produced an
                    // error message above.
                    CommonTime BopLastPitchRollUpdateTime = BOPRefFrm.GetBeaconLastSensorReadingPitchRollUpdateTime();
                    CommonTime LFJLastPitchRollUpdateTime = LFJRefFrm.GetBeaconLastSensorReadingPitchRollUpdateTime();

                    double bopTimeout = BOPRefFrm.GetMRAMSTimeOutThresholdSeconds();
                    double lfjTimeout = LFJRefFrm.GetMRAMSTimeOutThresholdSeconds();

                    // Age is the approximate current common time minus each beacon's last
                    // pitch/roll update, in seconds; for example, a 60 s timeout and an update 75
                    // s ago marks the data stale.
                    CommonTime currentTimeUtc = m_TimeProvider.GetApproximateCommonTime();
                    TimeSpan tsBOP = currentTimeUtc - BopLastPitchRollUpdateTime;
                    TimeSpan tsLFJ = currentTimeUtc - LFJLastPitchRollUpdateTime;

                    double dSinceLastBopUpdate = tsBOP.TotalSeconds;
                    double dSinceLastLfjUpdate = tsLFJ.TotalSeconds;

                    // A stale BOP gets a red reason. Acoustic collection, or acceleration
                    // collection on a tracked beacon, shows Waiting for data; acceleration on an
                    // untracked beacon names the beacon and disables Get; any other method shows
                    // just the prefix. Fresh data shows its age, so 45 s reads "BOP   00:00:45".
                    if (dSinceLastBopUpdate > bopTimeout)
                    {
                        string extraMessage = "";
                        if (BOPRefFrm.GetMRAMSNodeCollectionMethod() == MonitoringCollectionMethod.Telemetry)
                        {
                            extraMessage = "Waiting for data";
                        }
                        else if (BOPRefFrm.GetMRAMSNodeCollectionMethod() == MonitoringCollectionMethod.PulsePositionRanging)
                        {
                            if (BOPRefFrm.GetState() == Tracking.State.Tracking)
                            {
                                extraMessage = "Waiting for data";
                            }
                            else
                            {
                                extraMessage = "Beacon " + BOPRefFrm.GetName() + " not tracked";
                                bEnableGetButton = false;
                            }
                        }

                        m_WpfMRAMControl.BopNoData = true;
                        m_BOPStatus.Text = "BOP   " + extraMessage;
                        m_BOPStatus.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        m_WpfMRAMControl.BopNoData = false;
                        m_BOPStatus.Text = "BOP   " + FormatSecondsToString(dSinceLastBopUpdate);
                        m_BOPStatus.ForeColor = ApplicationColours.Scheme.ForeColor;
                    }

                    // Applies the same rules to the LFJ beacon.
                    if (dSinceLastLfjUpdate > lfjTimeout)
                    {
                        string extraMessage = "";
                        if (LFJRefFrm.GetMRAMSNodeCollectionMethod() == MonitoringCollectionMethod.Telemetry)
                        {
                            extraMessage = "Waiting for data";
                        }
                        else if (LFJRefFrm.GetMRAMSNodeCollectionMethod() == MonitoringCollectionMethod.PulsePositionRanging)
                        {
                            if (LFJRefFrm.GetState() == Tracking.State.Tracking)
                            {
                                extraMessage = "Waiting for data";
                            }
                            else
                            {
                                extraMessage = "Beacon " + LFJRefFrm.GetName() + " not tracked";
                                bEnableGetButton = false;
                            }
                        }

                        m_WpfMRAMControl.LFJNoData = true;
                        m_LFJStatus.Text = "LFJ     " + extraMessage;
                        m_LFJStatus.ForeColor = System.Drawing.Color.Red;
                    }
                    else
                    {
                        m_WpfMRAMControl.LFJNoData = false;
                        m_LFJStatus.Text = "LFJ     " + FormatSecondsToString(dSinceLastLfjUpdate);
                        m_LFJStatus.ForeColor = ApplicationColours.Scheme.ForeColor;
                    }

                    // Blanks the headline and the table as soon as either side goes stale, without
                    // waiting for a change event to reach UpdateContols.
                    if ((m_WpfMRAMControl.BopNoData == true) || (m_WpfMRAMControl.LFJNoData == true))
                    {
                        m_WpfMRAMControl.TopRight.Text = String.Empty;
                        m_WpfMRAMControl.TopRightDescription.Text = String.Empty;

                        m_WpfMRAMControl.TopLeft.Text = String.Empty;
                        m_WpfMRAMControl.TopLeftDescription.Text = String.Empty;

                        m_WpfMRAMControl.BOPLabel.Text = String.Empty;
                        m_WpfMRAMControl.LFJLabel.Text = String.Empty;
                        m_WpfMRAMControl.PitchLabel.Text = String.Empty;
                        m_WpfMRAMControl.RollLabel.Text = String.Empty;

                        m_WpfMRAMControl.BOPPitch.Text = String.Empty;
                        m_WpfMRAMControl.BOPRoll.Text = String.Empty;
                        m_WpfMRAMControl.LFJPitch.Text = String.Empty;
                        m_WpfMRAMControl.LFJRoll.Text = String.Empty;

                        m_WpfMRAMControl.CourseToSteerVisible = false;
                    }
                }

                // Get stays off while the hold after a press is running, whatever the beacon
                // state.
                m_GetButton.Enabled = bEnableGetButton && (m_bGetButtonDisabledByTimer == false);
            }
            catch (Exception ex)
            {
                if (m_ReferenceFrameManager != null)
                    WindowsEvent.Log(ex);
            }
            finally
            {
                m_UpdateCheckTimer.Start();
            }
        }

        /// <summary>
        /// Formats a duration as hh:mm:ss and adds a day count only once a whole day has passed.
        /// Seconds are rounded first; Math.Round rounds halves to even, so 2.5 becomes 2. Example:
        /// 93784.4 rounds to 93784, which is 1 day (86400), 2 hours (7200), 3 minutes (180) and 4
        /// seconds, giving "1d 02:03:04"; 45 gives "00:00:45".
        /// </summary>
        private string FormatSecondsToString(double dSeconds)
        {
            string sTime = string.Empty;

            int iTotalSeconds = (int)(Math.Round(dSeconds, 0));

            int iDays = iTotalSeconds / (3600 * 24);
            iTotalSeconds -= (iDays * 3600 * 24);

            int iHours = iTotalSeconds / 3600;
            iTotalSeconds -= (iHours * 3600);

            int iMinutes = iTotalSeconds / 60;
            iTotalSeconds -= (iMinutes * 60);

            int iSeconds = iTotalSeconds;

            if (iDays > 0)
            {
                sTime = iDays.ToString() + "d " + iHours.ToString("D2") + ":" + iMinutes.ToString("D2") + ":" + iSeconds.ToString("D2");
            }
            else
            {
                sTime = iHours.ToString("D2") + ":" + iMinutes.ToString("D2") + ":" + iSeconds.ToString("D2");
            }

            return sTime;
        }

        #endregion

        /// <summary>
        /// Refreshes data ages and staleness once per second; CheckBOPLFJUpdateStatus catches its
        /// own exceptions, so this wrapper only logs whatever still escapes.
        /// </summary>
        private void m_UpdateCheckTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                CheckBOPLFJUpdateStatus();
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Converts a System.Drawing colour to a WPF brush. It keeps red, green and blue but
        /// replaces the colour's own alpha with transparency: 255 is opaque and 164 is about 64%
        /// opaque.
        /// </summary>
        private System.Windows.Media.SolidColorBrush GetSolidBrushFromDrawingColor(System.Drawing.Color dwgColor, byte transparency)
        {

            return new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(
                                            transparency,
                                            dwgColor.R,
                                            dwgColor.G,
                                            dwgColor.B));

        }

        /// <summary>
        /// Only the redundancy master may force an update; other stations get a warning dialog
        /// instead. On the master the button is disabled, the hold starts and the scheduler is
        /// asked for a fresh reading. The flag keeps the one-second status check from re-enabling
        /// the button during the hold.
        /// </summary>
        private void m_GetButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (Redundancy.IsMaster)
                {
                    m_GetButton.Enabled = false;
                    m_GetButtonDisableTimer.Start();
                    m_bGetButtonDisabledByTimer = true;
                    m_Scheduler.GetIFMeasurement().ForceMRAMSUpdate();
                }
                else
                {
                    MessageForm.ShowDialog(Redundancy.NotMasterWarningMessage, MessageBoxButtons.OK);
                }
            }
            catch (Exception ex)
            {
                WindowsEvent.Log(ex);
            }
        }

        /// <summary>
        /// Ends the hold. The button is enabled regardless of beacon state, and the next status
        /// check, at most a second later, disables it again if the beacon state calls for that.
        /// </summary>
        private void m_GetButtonDisableTimer_Tick(object sender, EventArgs e)
        {
            m_bGetButtonDisabledByTimer = false;
            m_GetButtonDisableTimer.Stop();
            m_GetButton.Enabled = true;
        }

        /// <summary>
        /// Hides buttons as the window narrows, Get first: below 710 Get is hidden, below 635
        /// Configure as well, and below 545 Print and Close too. At width 600, for example, only
        /// Print and Close remain. The 495 minimum width set in InitializeComponent still allows
        /// the last step.
        /// </summary>
        private void MRAMS_Resize(object sender, EventArgs e)
        {
            if (Width < 710)
            {
                m_GetButton.Visible = false;
            }
            else
            {
                m_GetButton.Visible = true;
            }

            if (Width < 635)
            {
                m_ConfigButton.Visible = false;
            }
            else
            {
                m_ConfigButton.Visible = true;
            }

            if (Width < 545)
            {
                m_PrintButton.Visible = false;
                m_CloseButton.Visible = false;
            }
            else
            {
                m_PrintButton.Visible = true;
                m_CloseButton.Visible = true;
            }
        }

        private void MRAMS_Load(object sender, EventArgs e)
        {
            // ensures controls and buttons are visible/invisible as needed
            MRAMS_Resize(null, null);
        }
    }
}
