/*
 * Plots riser beacon time series in eight date-time graph views, grouped into five boxes: depth;
 * pitch, roll and heading; tilt and heading; temperature; and sound speed. ShowGraph makes only
 * one box visible at a time. The constructor pairs each view with its scales, wires hit-test
 * handlers and reads a default operating depth from the application settings. Subscribe then
 * stores the providers, registers for reference frame notifications and populates the graphs. The
 * public toggles store their flag in a field, apply it to every view or to every beacon's
 * channels, then refresh. Each public method catches and logs its own exceptions, so failures
 * reach only the event log.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Globalization;

using Ixmebex;
using Ixmebex.Time;
using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Scheduler;

using Ixmebex.ApplicationSettings;
using Ixmebex.DeviceManager.Interface;
using Ixmebex.Helpers;
using Ixmebex.NReferenceFrame;
using Ixmebex.UI;
using Ixmebex.UIControls;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public partial class BSMBeaconObservationPlots : BaseUserControl
    {
        /// <summary>
        /// Set by Subscribe and used again by UnSubscribe to remove the same four handlers, so it
        /// stays null until Subscribe has run.
        /// </summary>
        UISubscriptionHub m_UISubscriptionHub = null;

        bool m_bInitialised = false;
        /// <summary>
        /// Last group requested through ShowGraph; it is stored even when the value matches none of
        /// the switch cases.
        /// </summary>
        GraphType m_GraphType;
        /// <summary>
        /// Stays null until Subscribe runs; the alarm and marker methods read it, so calling them
        /// earlier throws into their catch and only logs.
        /// </summary>
        IReferenceFrameManager m_ReferenceFrameManager;
        IDeviceProvider m_DeviceProvider;
        ITimeProvider m_TimeProvider;

        /// <summary>
        /// Remembered zoom-to-fit choice, so RestoreViews can reapply it to all eight views without
        /// the caller passing it again.
        /// </summary>
        bool m_bZoomToFit;
        bool m_bAlarmThresholdsVisible;
        int m_AlarmCount = 0;

        /// <summary>
        /// Constant layout value for the graph panel.
        /// </summary>
        const int m_ViewPortVerticalGap = 15;
        const int m_Padding = 3;

        /// <summary>
        /// Each of these five flags mirrors the Visible state of its group box; only the matching
        /// visibility helper below sets it.
        /// </summary>
        bool m_bDepthGraphSelected;
        bool m_bPitchRollHeadingGraphSelected;
        bool m_bTiltHeadingGraphSelected;
        bool m_bTemperatureGraphSelected;
        bool m_bSoundSpeedGraphSelected;

        const int RINGBUFFERSIZE = 1000;
        /// <summary>
        /// Default used when the settings store cannot be opened or its value fails to parse; the
        /// constructor replaces it with the stored value, raised to the product minimum if it is
        /// lower.
        /// </summary>
        Double m_dDefaultOperatingDepthMetres = 11000d;

        bool m_bThreadCancel;
        bool m_bDataMarkersVisible;
        IScheduler m_Scheduler;
        bool m_bHistoryPlotted;

        private IContainer components;
        private Scale_DateTime m_XScaleDepth_DateTime;
        private Scale_Base10 m_YScaleDepth_Base10;
        private ViewPortWithDateTime m_ViewPortRoll;
        private Scale_Base10 m_YScaleRoll_Base10;
        private Scale_Base10 m_YScalePitch_Base10;
        private Scale_Base10 m_YScaleTemperature_Base10;
        private StandardGroupBox m_LegendGroupBox;
        private FlowLayoutPanel m_FlowLayoutPanel;
        private StandardGroupBox m_DepthGroupBox;
        private ViewPortWithDateTime m_ViewPortDepth;
        private Scale_DateTime m_XScaleTemperature_DateTime;
        private ViewPortWithDateTime m_ViewPortPitch;
        private ViewPortWithDateTime m_ViewPortTemperature;
        private Scale_DateTime m_XScalePitchRollHeading_DateTime;
        private StandardGroupBox m_TemperatureGroupBox;
        private StandardGroupBox m_PitchRollHeadingGroupBox;
        private StandardGroupBox m_TiltHeadingGroupBox;
        private Scale_DateTime m_XScaleTiltHeading_DateTime;
        private Scale_Base10 m_YScaleTilt_Base10;
        private ViewPortWithDateTime m_ViewPortTilt;
        /// <summary>
        /// Heading view of the tilt and heading group: it is aligned with the heading scale and its
        /// hit-test event goes to the heading handler.
        /// </summary>
        private ViewPortWithDateTime m_ViewPortVector;
        private Scale_Base10 m_YScaleHeading_Base10;
        private StandardGroupBox m_SoundSpeedGroupBox;
        private ViewPortWithDateTime m_ViewPortSoundSpeed;
        private Scale_Base10 m_YScaleSoundSpeed_Base10;
        private Scale_DateTime m_XScaleSoundSpeed_DateTime;
        /// <summary>
        /// Heading scale for the pitch, roll and heading group, kept apart from the tilt group's
        /// heading scale so the two groups scale independently.
        /// </summary>
        private Scale_Base10 m_YScalePRHeading_Base10;
        private ViewPortWithDateTime m_ViewPortPRHeading;
        private StandardLabel m_XLabel;
        private StandardLabel m_YLabel;

        public event AlarmsThresholdToggleHandler AlarmThresholdToggle;
        public event DataLoadedHandler DataLoaded;

        #region Constructor
        /// <summary>
        /// Standard Constructor
        /// </summary>
        public BSMBeaconObservationPlots()
        {
            try
            {
                // Double buffering is turned on before the designer builds the child controls, so
                // painting of the whole control is buffered from the start.
                DoubleBuffered = true;

                // The scale and view fields are created here, so all the alignment and event
                // wiring below must come after this call.
                InitializeComponent();

                // Each view gets its value scale on the left and a date-time scale along the
                // bottom.
                m_ViewPortDepth.AlignScaleToSide(m_YScaleDepth_Base10, AnchorStyles.Left);
                m_ViewPortDepth.AlignScaleToSide(m_XScaleDepth_DateTime, AnchorStyles.Bottom);

                m_ViewPortTemperature.AlignScaleToSide(m_YScaleTemperature_Base10, AnchorStyles.Left);
                m_ViewPortTemperature.AlignScaleToSide(m_XScaleTemperature_DateTime, AnchorStyles.Bottom);

                m_ViewPortPitch.AlignScaleToSide(m_YScalePitch_Base10, AnchorStyles.Left);
                // Pitch, roll and the pitch-roll heading view are all aligned to one shared
                // date-time scale object. The tilt and heading views do the same with theirs.
                m_ViewPortPitch.AlignScaleToSide(m_XScalePitchRollHeading_DateTime, AnchorStyles.Bottom);

                m_ViewPortRoll.AlignScaleToSide(m_YScaleRoll_Base10, AnchorStyles.Left);
                m_ViewPortRoll.AlignScaleToSide(m_XScalePitchRollHeading_DateTime, AnchorStyles.Bottom);

                m_ViewPortPRHeading.AlignScaleToSide(m_YScalePRHeading_Base10, AnchorStyles.Left);
                m_ViewPortPRHeading.AlignScaleToSide(m_XScalePitchRollHeading_DateTime, AnchorStyles.Bottom);

                m_ViewPortTilt.AlignScaleToSide(m_YScaleTilt_Base10, AnchorStyles.Left);
                m_ViewPortTilt.AlignScaleToSide(m_XScaleTiltHeading_DateTime, AnchorStyles.Bottom);

                m_ViewPortVector.AlignScaleToSide(m_YScaleHeading_Base10, AnchorStyles.Left);
                m_ViewPortVector.AlignScaleToSide(m_XScaleTiltHeading_DateTime, AnchorStyles.Bottom);

                m_ViewPortSoundSpeed.AlignScaleToSide(m_YScaleSoundSpeed_Base10, AnchorStyles.Left);
                m_ViewPortSoundSpeed.AlignScaleToSide(m_XScaleSoundSpeed_DateTime, AnchorStyles.Bottom);

                // Hit-test handlers are attached here rather than in Subscribe, and UnSubscribe
                // detaches the same eight. Any view added here must be added to that list too.
                m_ViewPortDepth.HitTestInfoEvent += m_ViewPortDepth_HitTestInfoEvent;
                m_ViewPortPitch.HitTestInfoEvent += m_ViewPortPitch_HitTestInfoEvent;
                m_ViewPortRoll.HitTestInfoEvent += m_ViewPortRoll_HitTestInfoEvent;
                m_ViewPortPRHeading.HitTestInfoEvent += m_ViewPortPRHeading_HitTestInfoEvent;
                m_ViewPortTemperature.HitTestInfoEvent += m_ViewPortTemperature_HitTestInfoEvent;
                // The tilt group's heading view is wired to the handler named for heading, not one
                // named for the view.
                m_ViewPortVector.HitTestInfoEvent += m_ViewPortHeading_HitTestInfoEvent;
                m_ViewPortTilt.HitTestInfoEvent += m_ViewPortTilt_HitTestInfoEvent;
                m_ViewPortSoundSpeed.HitTestInfoEvent += m_ViewPortSoundSpeed_HitTestInfoEvent;

                // Applies the current colour scheme once the controls exist.
                SettingDayTimeColorsChanged();

                // A nested try keeps a settings failure from reaching the outer catch, so the
                // control is still fully built and the depth default is kept.
                try
                {
                    ApplicationSerializer Serializer = ApplicationSerializer.Open(false);
                    if (Serializer != null)
                    {
                        // Parsed with the invariant culture, so a stored "8000.5" reads as 8000.5
                        // under any regional setting. A missing or malformed value throws, is
                        // logged, and the 11000 default stays.
                        m_dDefaultOperatingDepthMetres = double.Parse(Serializer.GetSettingsData("Job", "DefaultOperatingDepthMetres"), CultureInfo.InvariantCulture);

                        // Clamps the value to the product minimum: if the stored depth is below
                        // it, the minimum is used instead.
                        if (m_dDefaultOperatingDepthMetres < ProductSettings.GetMinimumOperatingRangePossible())
                        {
                            m_dDefaultOperatingDepthMetres = ProductSettings.GetMinimumOperatingRangePossible();
                        }
                    }
                }
                catch (Exception Error)
                {
                    WindowsEvent.Log(Error);
                }
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }
        #endregion

        /// <summary>
        /// The axis labels are built when the control's handle is first created, using the display
        /// units in force at that moment. For example, a metre depth unit produces "Depth" followed
        /// by that unit string.
        /// </summary>
        protected override void OnCreateControl()
        {
            String DepthDisplayUnit = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Depth);
            String SoundSpeedDisplayUnit = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.SoundSpeed);
            String TemperatureDisplayUnit = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Temperature);

            m_YScaleSoundSpeed_Base10.Label = "Sound Speed " + SoundSpeedDisplayUnit;
            m_YScaleDepth_Base10.Label = "Depth " + DepthDisplayUnit;
            m_YScaleTemperature_Base10.Label = "Temperature " + TemperatureDisplayUnit;

            // The base call comes after the labels are set, so they are in place before the base
            // creation logic runs.
            base.OnCreateControl();
        }

        #region Public Methods
        /// <summary>
        /// Subscribes the passed in ReferenceFrameManager to the control and populates the control
        /// </summary>
        public void Subscribe(UISubscriptionHub uihub, IReferenceFrameManager iRFM, IDeviceProvider iDRM, ITimeProvider itp, IScheduler ischeduler)
        {
            try
            {
                // All providers are stored before any subscription, because the handlers and
                // PopulateGraphs may read these fields as soon as they are registered.
                m_ReferenceFrameManager = iRFM;
                m_DeviceProvider = iDRM;
                m_TimeProvider = itp;
                m_UISubscriptionHub = uihub;
                m_Scheduler = ischeduler;

                // Registers for added, deleted and changed reference frames and for a manager
                // swap. UnSubscribe removes these same four.
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0L);
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0L);
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0L);
                m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0L);

                // Graphs are filled only after the fields and subscriptions are in place. A
                // failure here is logged, and the subscriptions made above stay registered.
                PopulateGraphs();
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }

        /// <summary>
        /// Stops background work and unsubscribes the control from any data.
        /// </summary>
        public override void UnSubscribe()
        {
            try
            {
                // The cancel flag is raised before anything is detached.
                m_bThreadCancel = true;

                // Mirrors the wiring done in the constructor, one removal per view.
                m_ViewPortDepth.HitTestInfoEvent -= m_ViewPortDepth_HitTestInfoEvent;
                m_ViewPortPitch.HitTestInfoEvent -= m_ViewPortPitch_HitTestInfoEvent;
                m_ViewPortRoll.HitTestInfoEvent -= m_ViewPortRoll_HitTestInfoEvent;
                m_ViewPortPRHeading.HitTestInfoEvent -= m_ViewPortPRHeading_HitTestInfoEvent;
                m_ViewPortTemperature.HitTestInfoEvent -= m_ViewPortTemperature_HitTestInfoEvent;
                m_ViewPortVector.HitTestInfoEvent -= m_ViewPortHeading_HitTestInfoEvent;
                m_ViewPortTilt.HitTestInfoEvent -= m_ViewPortTilt_HitTestInfoEvent;
                m_ViewPortSoundSpeed.HitTestInfoEvent -= m_ViewPortSoundSpeed_HitTestInfoEvent;

                // Uses the hub stored by Subscribe, so Subscribe must have run first.
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler);
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler);
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler);
                m_UISubscriptionHub.UnSubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler);

                // The base unsubscribe runs last, after this control's own handlers are detached.
                base.UnSubscribe();
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }

        /// <summary>
        /// Restore the views based upon the zoom to fit button value
        /// </summary>
        public void RestoreViews()
        {
            try
            {
                // Reapplies the stored zoom-to-fit flag to every view in every group, including
                // hidden ones, so a group shown later is already scaled.
                m_ViewPortDepth.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortTilt.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortVector.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortPRHeading.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortPitch.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortRoll.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortTemperature.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortSoundSpeed.ZoomToFit(true, m_bZoomToFit);
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }

        /// <summary>
        /// Show the specified graph
        /// </summary>
        public void ShowGraph(GraphType type)
        {
            try
            {
                // Records the request before switching, so a value matching no case still updates
                // m_GraphType but leaves every group's visibility as it was.
                m_GraphType = type;

                switch (type)
                {
                    // Each case shows one group and hides the other four. For example, TiltHeading
                    // hides depth, pitch-roll-heading, temperature and sound speed, and the
                    // helpers clear their selected flags.
                    case GraphType.Depth:
                        DepthVisibility(true);
                        PitchRollHeadingVisibility(false);
                        TemperatureVisibility(false);
                        TiltHeadingVisibility(false);
                        SoundSpeedVisibility(false);
                        break;
                    case GraphType.PitchRollHeading:
                        DepthVisibility(false);
                        PitchRollHeadingVisibility(true);
                        TemperatureVisibility(false);
                        TiltHeadingVisibility(false);
                        SoundSpeedVisibility(false);
                        break;
                    case GraphType.Temperature:
                        DepthVisibility(false);
                        PitchRollHeadingVisibility(false);
                        TemperatureVisibility(true);
                        TiltHeadingVisibility(false);
                        SoundSpeedVisibility(false);
                        break;
                    case GraphType.TiltHeading:
                        DepthVisibility(false);
                        PitchRollHeadingVisibility(false);
                        TemperatureVisibility(false);
                        TiltHeadingVisibility(true);
                        SoundSpeedVisibility(false);
                        break;
                    case GraphType.SoundSpeed:
                        DepthVisibility(false);
                        PitchRollHeadingVisibility(false);
                        TemperatureVisibility(false);
                        TiltHeadingVisibility(false);
                        SoundSpeedVisibility(true);
                        break;
                }
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }

        /// <summary>
        /// Zoom To Fit, used to set auto fit scales
        /// </summary>
        public void ZoomToFit(bool bZoomToFit)
        {
            try
            {
                // Stored first so RestoreViews can later reapply the same choice. The calls below
                // then apply it at once to all eight views.
                m_bZoomToFit = bZoomToFit;

                m_ViewPortDepth.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortTilt.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortVector.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortPRHeading.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortPitch.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortRoll.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortTemperature.ZoomToFit(true, m_bZoomToFit);
                m_ViewPortSoundSpeed.ZoomToFit(true, m_bZoomToFit);
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }

        /// <summary>
        /// Updates the visibility of the alarm thresholds
        /// </summary>
        public void UpdateAlarmVisibility(bool bVisible)
        {
            try
            {
                // The flag is stored before the loop, so it keeps the requested value even if a
                // beacon update below throws.
                m_bAlarmThresholdsVisible = bVisible;

                // Walks the riser beacons in the order GetDepthOrderedRiserBeacons returns them,
                // one set of threshold updates per beacon.
                foreach (IReferenceFrame RiserBeacon in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
                {
                    String RiserBeaconName = RiserBeacon.GetName();
                    ReferenceFrameUID RiserBeaconUID = RiserBeacon.GetUID();
                    // The 'as' cast yields null for a frame that is not an IDeviceReferenceFrame,
                    // and that null is passed by reference to each helper.
                    IDeviceReferenceFrame DeviceRF = RiserBeacon as IDeviceReferenceFrame;

                    // Only depth, temperature, tilt and sound speed get threshold updates.
                    UpdateDepthAlarmVisibility(RiserBeaconUID, ref DeviceRF, bVisible);
                    UpdateTemperatureAlarmVisibility(RiserBeaconUID, ref DeviceRF, bVisible);
                    UpdateTiltAlarmVisibility(RiserBeaconUID, ref DeviceRF, bVisible);
                    UpdateSoundSpeedAlarmVisibility(RiserBeaconUID, ref DeviceRF, bVisible);
                }

                // Only the four views that carry thresholds are repaint-requested. The pitch, roll
                // and heading views are left alone.
                m_ViewPortDepth.Refresh();
                m_ViewPortTilt.Refresh();
                m_ViewPortTemperature.Refresh();
                m_ViewPortSoundSpeed.Refresh();
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }

        /// <summary>
        /// Update alarm thresholds
        /// </summary>
        public void UpdateAlarmThresholds()
        {
            try
            {
                // Same beacon walk as UpdateAlarmVisibility, but it updates the threshold values
                // instead of their visibility.
                foreach (IReferenceFrame RiserBeacon in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
                {
                    String RiserBeaconName = RiserBeacon.GetName();
                    ReferenceFrameUID RiserBeaconUID = RiserBeacon.GetUID();
                    IDeviceReferenceFrame DeviceRF = RiserBeacon as IDeviceReferenceFrame;

                    UpdateDepthAlarmThresholds(RiserBeaconUID, ref DeviceRF);
                    UpdateTemperatureAlarmThresholds(RiserBeaconUID, ref DeviceRF);
                    UpdateTiltAlarmThresholds(RiserBeaconUID, ref DeviceRF);
                    UpdateSoundSpeedAlarmThresholds(RiserBeaconUID, ref DeviceRF);
                }

                m_ViewPortDepth.Refresh();
                m_ViewPortTilt.Refresh();
                m_ViewPortTemperature.Refresh();
                m_ViewPortSoundSpeed.Refresh();
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }

        /// <summary>
        /// Enables or disables the data markers
        /// </summary>
        public void DataMarkersEnabled(bool bEnabled)
        {
            try
            {
                // Stored before the channels are touched, so the field holds the request even if
                // the loop stops early.
                m_bDataMarkersVisible = bEnabled;

                foreach (IReferenceFrame RiserBeacon in m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(true))
                {
                    String RiserBeaconName = RiserBeacon.GetName();
                    ReferenceFrameUID RiserBeaconUID = RiserBeacon.GetUID();

                    // Channels are looked up by the beacon UID's string form, so each beacon has
                    // one channel per view under the same key.
                    GraphingChannelWithDateTime ChannelDepth = m_ViewPortDepth.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelDepth == null) return;
                    // Enabled markers draw the channel as points; disabled markers draw it as a
                    // line.
                    if (bEnabled) ChannelDepth.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelDepth.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;

                    GraphingChannelWithDateTime ChannelPitch = m_ViewPortPitch.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelPitch == null) return;
                    if (bEnabled) ChannelPitch.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelPitch.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;

                    GraphingChannelWithDateTime ChannelRoll = m_ViewPortRoll.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelRoll == null) return;
                    if (bEnabled) ChannelRoll.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelRoll.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;

                    GraphingChannelWithDateTime ChannelPRHeading = m_ViewPortPRHeading.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelPRHeading == null) return;
                    if (bEnabled) ChannelPRHeading.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelPRHeading.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;

                    GraphingChannelWithDateTime ChannelTemperature = m_ViewPortTemperature.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelTemperature == null) return;
                    if (bEnabled) ChannelTemperature.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelTemperature.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;

                    GraphingChannelWithDateTime ChannelTilt = m_ViewPortTilt.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelTilt == null) return;
                    if (bEnabled) ChannelTilt.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelTilt.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;

                    // The tilt group's heading channel gets the same style as the other seven.
                    GraphingChannelWithDateTime ChannelVector = m_ViewPortVector.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelVector == null) return;
                    if (bEnabled) ChannelVector.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelVector.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;

                    GraphingChannelWithDateTime ChannelSoundSpeed = m_ViewPortSoundSpeed.GetChannel(RiserBeaconUID.ToString());
                    if (ChannelSoundSpeed == null) return;
                    if (bEnabled) ChannelSoundSpeed.ChannelStyle = GraphingChannelWithDateTime.Style.Markers;
                    else ChannelSoundSpeed.ChannelStyle = GraphingChannelWithDateTime.Style.Lines;
                }

                // All eight views are refreshed here, not just the visible group, because channel
                // styles changed in every one.
                m_ViewPortDepth.Refresh();
                m_ViewPortPitch.Refresh();
                m_ViewPortRoll.Refresh();
                m_ViewPortPRHeading.Refresh();
                m_ViewPortTilt.Refresh();
                m_ViewPortVector.Refresh();
                m_ViewPortTemperature.Refresh();
                m_ViewPortSoundSpeed.Refresh();
            }
            catch (Exception Error)
            {
                WindowsEvent.Log(Error);
            }
        }
        #endregion

        #region Private Methods
        void TemperatureVisibility(bool bVisibility)
        {
            // The group box and its selected flag are set together, so the flag always matches
            // what is on screen.
            m_TemperatureGroupBox.Visible = bVisibility;

            m_bTemperatureGraphSelected = bVisibility;

            // Refreshes only when shown; hiding needs no repaint of the views inside.
            if (bVisibility == true)
            {
                m_ViewPortTemperature.Refresh();
                m_ViewPortTemperature.Refresh();
            }
        }

        /// <summary>
        /// Showing this group repaints all three views that share its date-time scale.
        /// </summary>
        void PitchRollHeadingVisibility(bool bVisibility)
        {
            m_PitchRollHeadingGroupBox.Visible = bVisibility;

            m_bPitchRollHeadingGraphSelected = bVisibility;

            if (bVisibility == true)
            {
                m_ViewPortPitch.Refresh();
                m_ViewPortRoll.Refresh();
                m_ViewPortPRHeading.Refresh();
            }
        }

        void DepthVisibility(bool bVisibility)
        {
            m_DepthGroupBox.Visible = bVisibility;

            m_bDepthGraphSelected = bVisibility;

            if (bVisibility == true) m_ViewPortDepth.Refresh();
        }

        /// <summary>
        /// Showing this group repaints both the tilt view and its heading view.
        /// </summary>
        void TiltHeadingVisibility(bool bVisibility)
        {
            m_TiltHeadingGroupBox.Visible = bVisibility;

            m_bTiltHeadingGraphSelected = bVisibility;

            if (bVisibility == true)
            {
                m_ViewPortTilt.Refresh();
                m_ViewPortVector.Refresh();
            }
        }

        void SoundSpeedVisibility(bool bVisibility)
        {
            // The group box's visibility and the selected flag are set together, and the sound
            // speed view is refreshed only when shown.
            m_SoundSpeedGroupBox.Visible = bVisibility;

            m_bSoundSpeedGraphSelected = bVisibility;

            if (bVisibility == true) m_ViewPortSoundSpeed.Refresh();
        }
        #endregion
    }
}
