/*
 * Plots riser beacons against depth in three layouts that can be switched: inclination with water
 * current plus two top-view bullseyes, a computed deviation profile, and temperature. Subscribe
 * stores the reference frame manager and device provider, then builds every channel from the
 * depth-ordered riser beacons. Later add, delete and change notifications are marshalled to the UI
 * thread and either rebuild channels or patch single items by beacon UID. The draggable guide on
 * the main depth scale drives the bullseyes. Each scale change, resize, view change or first depth
 * reading replays a scale-changed event that bends the elbow line to the guide and picks the
 * beacon nearest the guide depth. The profile is built beacon by beacon from pitch, roll and
 * heading with NMath matrices, and Resize lays out every child from the client size.
 */
namespace Ixmebex.UIControls
{
    using Aquadopp;
    using Colours;
    using DeviceManager.BeaconInterface;
    using DeviceManager.Interface;
    using Generic.DataTypes.Primitives;
    using Ixmebex.Helpers;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Media;
    using Time;
    using UI;
    using UID;

    using Ixmebex.NReferenceFrame;

    using Color = System.Drawing.Color;
    using Point = System.Drawing.Point;

    /// <summary>
    /// Provides GUI for RPSCombinedView.
    /// </summary>
    public partial class RPSCombinedView : BaseUserControl
    {
        /// <summary>
        /// Signature of the selection event: it carries the selected water current item's name and
        /// its resolver status text.
        /// </summary>
        public delegate void WaterCurrentSelectionChangedDelegate(string label, string status);
        /// <summary>
        /// Raised from UpdateWaterCurrentBullseyeView every time the water current bullseye is
        /// rebuilt for a guide depth, even when the selected beacon has not changed. It stays null
        /// until a listener attaches, and the raise site checks for that.
        /// </summary>
        public event WaterCurrentSelectionChangedDelegate WaterCurrentSelectionChangedEvent = null;

        /// <summary>
        /// Hub, reference frame manager, device provider and time provider are all assigned
        /// together in Subscribe. Until then they are null, and every Populate method and
        /// CalculateProfile dereferences the reference frame manager, so population must follow
        /// Subscribe.
        /// </summary>
        private UISubscriptionHub m_UISubscriptionHub;
        private IReferenceFrameManager m_ReferenceFrameManager;
        private IDeviceProvider m_DeviceProvider;
        private ITimeProvider m_TimeProvider;

        /// <summary>
        /// Pixel gap between the P and Q view ports. Resize also subtracts it once when sizing the
        /// single wide temperature view port.
        /// </summary>
        private const int m_ViewPortHorizontalGap = 25;
        private const int m_Padding = 3;
        /// <summary>
        /// Vertical pixel gap between the two stacked bullseyes, filled by the joining line. Resize
        /// also uses the same value as the horizontal gap between the bullseye column and the depth
        /// scale.
        /// </summary>
        private const int m_BullseyeJoiningLineHeight = 30;
        private const int m_ElbowJoinerWidth = 30;

        // elements

        private bool m_bShowAllOnTopViews = false;
        /// <summary>
        /// Remembered zoom mode. Every Update and Populate method passes it back to the view ports'
        /// ZoomToFit after changing data, so the mode chosen by the operator survives data
        /// refreshes and rebuilds.
        /// </summary>
        private bool m_bZoomToFit = false;
        /// <summary>
        /// Set after the first unit-change prompt, whatever the answer, so the operator is asked at
        /// most once for each instance of this control.
        /// </summary>
        private bool m_bWarnedUserOfUnitChange;

        /// <summary>
        /// Attitude P view port holds two channels, attitude P and water current P. Both are
        /// plotted against m_DepthScale.
        /// </summary>
        private ViewPortXY m_AttitudePViewPort;
        private Scale_Base10 m_AttitudePScale;

        /// <summary>
        /// Main depth axis shared by the attitude and water current channels. Its guide is the
        /// beacon selector, and its GuideUnits value is compared directly with item Y values, which
        /// are stored in display distance units.
        /// </summary>
        private Scale_Base10 m_DepthScale;

        private ViewPortXY m_AttitudeQViewPort;
        private Scale_Base10 m_AttitudeQScale;

        private ViewPortXY m_TemperatureViewPort;
        private Scale_Base10 m_TemperatureScale;

        /// <summary>
        /// The water current scales have no view ports of their own. Resize aligns them on top of
        /// the attitude view ports, whose second channels carry the water current values.
        /// </summary>
        private Scale_Base10 m_WaterCurrentQScale;
        private Scale_Base10 m_WaterCurrentPScale;

        /// <summary>
        /// WinForms hosts for the two WPF bullseye controls. Resize positions and sizes these
        /// hosts; the WPF children fill them.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost m_HostedPitchRollBullseyeControl;
        private System.Windows.Forms.Integration.ElementHost m_HostedWaterCurrentBullseyeControl;

        /// <summary>
        /// WPF bullseye for water current, exposed read-only so an owner can reach its settings.
        /// Its content is replaced by UpdateWaterCurrentBullseyeView.
        /// </summary>
        private WpfRiserBullseyeControl m_WpfWaterCurrentBullseyeControl;
        public WpfRiserBullseyeControl WpfWaterCurrentBullseyeControl
        {
            get { return m_WpfWaterCurrentBullseyeControl; }
        }

        /// <summary>
        /// WPF bullseye for corrected pitch and roll. Its content is replaced by
        /// UpdateAttitudeBullseyeView, and its alarm ring follows the attitude P channel threshold.
        /// </summary>
        private WpfRiserBullseyeControl m_WpfPitchRollBullseyeControl;
        public WpfRiserBullseyeControl WpfPitchRollBullseyeControl
        {
            get { return m_WpfPitchRollBullseyeControl; }
        }

        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem zoomToFitToolStripMenuItem;

        /// <summary>
        /// Line from the bullseye centre column to the depth guide. Its ElbowTop and ElbowBottom
        /// are set in the depth scale handler each time the guide is replayed.
        /// </summary>
        private ElbowLine m_ElbowLine;

        private StandardLabel m_DepthLabel;

        /// <summary>
        /// Short vertical line drawn in the gap between the two bullseyes. Resize sets its bounds.
        /// </summary>
        private SimpleLineControl m_BullseyeJoiningLineControl;

        private StandardLabel m_AttitudeBullseyeLabel;
        private StandardLabel m_WaterCurrentBullseyeLabel;

        private StandardLabel m_TopViewLabel;

        /// <summary>
        /// Label placed just above the elbow line's horizontal leg, near the right edge of the
        /// upper bullseye.
        /// </summary>
        private StandardLabel m_BeaconSelectorLabel;

        /// <summary>
        /// Profile view ports use their own depth scale, separate from m_DepthScale. The
        /// temperature channel is also plotted against that profile depth scale.
        /// </summary>
        private ViewPortXY m_ProfilePViewPort;
        private ViewPortXY m_ProfileQViewPort;
        private Scale_Base10 m_ProfileDepthScale;
        private Scale_Base10 m_ProfilePScale;
        private Scale_Base10 m_ProfileQScale;

        /// <summary>
        /// Public accessors return the same designer-created view ports and scales as the fields.
        /// SettingDayTimeColorsChanged and the Populate methods reach them through these accessors.
        /// </summary>
        public ViewPortXY ProfilePViewPort
        {
            get { return m_ProfilePViewPort; }
        }
        public ViewPortXY ProfileQViewPort
        {
            get { return m_ProfileQViewPort; }
        }
        public ViewPortXY AttitudePViewPort
        {
            get { return m_AttitudePViewPort; }
        }
        public ViewPortXY AttitudeQViewPort
        {
            get { return m_AttitudeQViewPort; }
        }
        public ViewPortXY TemperatureViewPort
        {
            get { return m_TemperatureViewPort; }
        }

        public Scale_Base10 DepthScale
        {
            get { return m_DepthScale; }
        }

        public Scale_Base10 ProfileDepthScale
        {
            get { return m_ProfileDepthScale; }
        }
        public Scale_Base10 ProfilePScale
        {
            get { return m_ProfilePScale; }
        }
        public Scale_Base10 ProfileQScale
        {
            get { return m_ProfileQScale; }
        }
        public Scale_Base10 AttitudePScale
        {
            get { return m_AttitudePScale; }
        }
        public Scale_Base10 AttitudeQScale
        {
            get { return m_AttitudeQScale; }
        }
        public Scale_Base10 WaterCurrentPScale
        {
            get { return m_WaterCurrentPScale; }
        }
        public Scale_Base10 WaterCurrentQScale
        {
            get { return m_WaterCurrentQScale; }
        }
        public Scale_Base10 TemperatureScale
        {
            get { return m_TemperatureScale; }
        }

        /// <summary>
        /// Designer component container. Dispose releases it only when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Preferred water current window. Start -0.5 with span 1 covers -0.5 to +0.5 in metres per
        /// second; the feet-per-second pair covers -2 to +2. The values set the scale window at
        /// creation and the channel range on every population.
        /// </summary>
        private readonly double m_dPreferredWaterCurrentStartMetresPerSec = -0.5;
        private readonly double m_dPreferredWaterCurrentSpanMetresPerSec = 1;

        private readonly double m_dPreferredWaterCurrentStartFeetPerSec = -2;
        private readonly double m_dPreferredWaterCurrentSpanFeetPerSec = 4;

        /// <summary>
        /// Temperature window: -5 to +25 in Celsius, or 20 to 110 in Fahrenheit.
        /// PopulateTemperatureGraph picks one from the current display unit.
        /// </summary>
        private readonly double m_dPreferredTemperatureStartCelsius = -5;
        private readonly double m_dPreferredTemperatureSpanCelsius = 30;

        private readonly double m_dPreferredTemperatureStartFarenheit = 20;
        private readonly double m_dPreferredTemperatureSpanFarenheit = 90;

        /// <summary>
        /// Deviation window for the profile P and Q axes: -5 to +5 in metres, or -20 to +20 in
        /// feet.
        /// </summary>
        private readonly double m_dPreferredDeviationStartMetres = -5;
        private readonly double m_dPreferredDeviationSpanMetres = 10;

        private readonly double m_dPreferredDeviationStartFeet = -20;
        private readonly double m_dPreferredDeviationSpanFeet = 40;

        /// <summary>
        /// Layout selector for ShowGraph. Exactly one layout's controls are visible at a time.
        /// </summary>
        public enum GraphType
        {
            /// <summary>
            /// Inclination and water current
            /// </summary>
            InclinationAndWaterCurrent,

            /// <summary>
            /// Profile
            /// </summary>
            Profile,

            /// <summary>
            /// Temperature
            /// </summary>
            Temperature
        }

        /// <summary>
        /// Last layout passed to ShowGraph.
        /// </summary>
        private GraphType m_GraphType;

        /// <summary>
        /// Cleared by the first UpdateDepth call. That call then moves the depth guide to that
        /// beacon's depth, so the bullseyes get a selection without operator action.
        /// </summary>
        private bool m_bFirstDepthUpdateEver = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="RPSCombinedView" /> class.
        /// </summary>
        public RPSCombinedView()
        {
            // Designer construction must run first, because every statement below touches controls
            // that InitializeComponent creates. Double buffering reduces flicker from the frequent
            // view port invalidations.
            this.InitializeComponent();
            this.DoubleBuffered = true;

            // The profile depth scale shows no guide and cannot be dragged or rescaled. The
            // profile and temperature layouts therefore have no beacon selector.
            m_ProfileDepthScale.GuideColor = Color.SteelBlue;
            m_ProfileDepthScale.GuideUnits = 600;
            m_ProfileDepthScale.GuideVisible = false;
            m_ProfileDepthScale.GuideExtensionVisible = false;
            m_ProfileDepthScale.AllowUserInteraction = false;
            m_ProfileDepthScale.AllowScaleUserInteraction = false;

            // The main depth scale's guide is visible and can be moved by the user, but its span
            // cannot be changed. Dragging the guide raises ScaleChangedEvent, handled below. The
            // value 600 is only a starting guide position until depth data arrives.
            m_DepthScale.GuideColor = Color.SteelBlue;
            m_DepthScale.GuideUnits = 600;
            m_DepthScale.GuideVisible = true;
            m_DepthScale.GuideExtensionVisible = true;
            m_DepthScale.AllowUserInteraction = true;
            m_DepthScale.AllowScaleUserInteraction = false;

            // Profile and attitude scales accept both guide interaction and scale interaction, so
            // operators can pan and stretch those axes directly.
            m_ProfilePScale.AllowUserInteraction = true;
            m_ProfilePScale.AllowScaleUserInteraction = true;
            m_ProfileQScale.AllowUserInteraction = true;
            m_ProfileQScale.AllowScaleUserInteraction = true;

            m_AttitudePScale.AllowUserInteraction = true;
            m_AttitudePScale.AllowScaleUserInteraction = true;
            m_AttitudeQScale.AllowUserInteraction = true;
            m_AttitudeQScale.AllowScaleUserInteraction = true;

            m_WaterCurrentPScale.AllowUserInteraction = true;
            m_WaterCurrentQScale.AllowScaleUserInteraction = true;
            m_TemperatureScale.AllowUserInteraction = true;
            m_TemperatureScale.AllowScaleUserInteraction = true;

            // Operators may pan and zoom inside every view port, but the view ports' own context
            // menus are suppressed.
            this.ProfilePViewPort.DisableUserInteraction = false;
            this.ProfileQViewPort.DisableUserInteraction = false;
            this.AttitudePViewPort.DisableUserInteraction = false;
            this.AttitudeQViewPort.DisableUserInteraction = false;
            this.TemperatureViewPort.DisableUserInteraction = false;

            this.ProfilePViewPort.DisableContextMenu = true;
            this.ProfileQViewPort.DisableContextMenu = true;
            this.AttitudePViewPort.DisableContextMenu = true;
            this.AttitudeQViewPort.DisableContextMenu = true;
            this.TemperatureViewPort.DisableContextMenu = true;

            // Guide moves on the main depth scale go to the central guide handler. Pan or zoom in
            // any of the five view ports goes to a single handler that replays the guide and
            // repaints them all.
            m_DepthScale.ScaleChangedEvent += new Scale_Base10.ScaleChangedDelegate(m_DepthScale_ScaleChangedEvent);
            m_ProfilePViewPort.ViewChangedEvent += new ViewPortXY.ViewChangedDelegate(ViewChangedEventHandler);
            m_ProfileQViewPort.ViewChangedEvent += new ViewPortXY.ViewChangedDelegate(ViewChangedEventHandler);
            m_AttitudePViewPort.ViewChangedEvent += new ViewPortXY.ViewChangedDelegate(ViewChangedEventHandler);
            m_AttitudeQViewPort.ViewChangedEvent += new ViewPortXY.ViewChangedDelegate(ViewChangedEventHandler);
            m_TemperatureViewPort.ViewChangedEvent += new ViewPortXY.ViewChangedDelegate(ViewChangedEventHandler);

            // Bullseyes are display-only; selection comes solely from the depth guide. AutoScale
            // lets each bullseye fit its own content.
            m_WpfPitchRollBullseyeControl.AllowUserInteraction = false;
            m_WpfWaterCurrentBullseyeControl.AllowUserInteraction = false;

            m_WpfPitchRollBullseyeControl.AutoScale = true;
            m_WpfWaterCurrentBullseyeControl.AutoScale = true;

            // The pitch/roll bullseye shows angles, so its values carry a degree sign; the water
            // current bullseye has no unit text.
            m_WpfPitchRollBullseyeControl.Units = "°";
            m_WpfWaterCurrentBullseyeControl.Units = string.Empty;

            m_WpfPitchRollBullseyeControl.ShowLines = false;
            m_WpfWaterCurrentBullseyeControl.ShowLines = true;

            // Only the attitude bullseye starts with an alarm ring. UpdateAttitudeBullseyeView
            // later overwrites AlarmVisible and AlarmThreshold from the attitude P channel.
            m_WpfPitchRollBullseyeControl.AlarmVisible = true;
            m_WpfWaterCurrentBullseyeControl.AlarmVisible = false;

            // Applies the current colour scheme now. No channels exist yet, so the channel
            // recolouring inside is skipped by its null checks; it takes effect on later scheme
            // changes.
            SettingDayTimeColorsChanged();

            // DisplayUnits raises a static event, so this subscription is removed again in
            // Dispose. A static event would otherwise keep the control reachable after it is
            // closed.
            DisplayUnits.ChangedEvent += new DisplayUnits.UnitChangedDelegate(DisplayUnits_ChangedEvent);
        }

        protected override void Dispose( bool disposing )
        {
            // Removal uses a new delegate with the same target and method, which delegate equality
            // treats as the one added in the constructor.
            if ( disposing )
            {
                DisplayUnits.ChangedEvent -= new DisplayUnits.UnitChangedDelegate ( DisplayUnits_ChangedEvent );
            }
            if ( disposing && ( components != null ) )
            {
                components.Dispose ( );
            }
            base.Dispose ( disposing );
        }



        /// <summary>
        /// Unit changes are not applied live. Labels and scale windows are set only in
        /// OnCreateControl, and channel values are converted when channels are built. The operator
        /// is therefore offered to close the window instead, and a refusal leaves stale units until
        /// the window is reopened.
        /// </summary>
        void DisplayUnits_ChangedEvent(UnitType unitType, UnitValue newUnits)
        {
            try
            {
                if (m_bWarnedUserOfUnitChange == false)
                {
                    string message = "Riser Profiling Display unit changes will only take effect after\r\nthe Riser Profiling window is closed and re-opened.\r\n\r\nClose window now?";
                    if ( MessageForm.ShowDialog(message, MessageBoxButtons.YesNo) == DialogResult.Yes )
                    {
                        // The close attempt is logged if it throws, and the warned flag is still
                        // set afterwards, so no second prompt follows.
                        try { ParentForm.Close(); }
                        catch (Exception e) { WindowsEvent.Log(e); }
                    }
                    m_bWarnedUserOfUnitChange = true;
                }
            }
            catch (Exception e) { WindowsEvent.Log(e); }
        }
        protected override void OnCreateControl()
        {
            // Labels and preferred scale windows are set before the base call, so the first paint
            // already shows the current display units.
            UpdateLabelsAndScalesWithCurrentUnits();
            base.OnCreateControl();
        }

        /// <summary>
        /// Builds axis labels from the current unit strings and loads the matching preferred start
        /// and span into the deviation and water current scales. Any distance unit other than
        /// metres takes the feet values, and any speed unit other than metres per second takes the
        /// feet-per-second values. The temperature scale window is not set here; its channel range
        /// comes from PopulateTemperatureGraph.
        /// </summary>
        private void UpdateLabelsAndScalesWithCurrentUnits()
        {
            string distanceUnits = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Distance);
            string speedUnits = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Speed);
            string temperatureUnits = DisplayUnits.GetCurrentDisplayUnitAsString(UnitType.Temperature);

            m_DepthLabel.Text = "Depth (" + distanceUnits + ")";
            m_WaterCurrentBullseyeLabel.Text = "Water Current (" + speedUnits + ")";
            m_TemperatureScale.Label = "Temperature " + temperatureUnits;
            m_WaterCurrentPScale.Label = "Water Current (P) " + speedUnits;
            m_WaterCurrentQScale.Label = "Water Current (Q) " + speedUnits;
            m_ProfilePScale.Label = "Deviation (P) " + distanceUnits;
            m_ProfileQScale.Label = "Deviation (Q) " + distanceUnits;

            // update scales
            if (DisplayUnits.CurrentDistanceUnits == UnitValue.Metres)
            {
                m_ProfilePScale.StartUnits = m_dPreferredDeviationStartMetres;
                m_ProfilePScale.SpanUnits = m_dPreferredDeviationSpanMetres;
            }
            else
            {
                m_ProfilePScale.StartUnits = m_dPreferredDeviationStartFeet;
                m_ProfilePScale.SpanUnits = m_dPreferredDeviationSpanFeet;
            }

            // update scales
            if (DisplayUnits.CurrentSpeedUnits == UnitValue.MetresPerSecond)
            {
                m_WaterCurrentPScale.StartUnits = m_dPreferredWaterCurrentStartMetresPerSec;
                m_WaterCurrentPScale.SpanUnits = m_dPreferredWaterCurrentSpanMetresPerSec;
                m_WaterCurrentQScale.StartUnits = m_dPreferredWaterCurrentStartMetresPerSec;
                m_WaterCurrentQScale.SpanUnits = m_dPreferredWaterCurrentSpanMetresPerSec;
            }
            else
            {
                m_WaterCurrentPScale.StartUnits = m_dPreferredWaterCurrentStartFeetPerSec;
                m_WaterCurrentPScale.SpanUnits = m_dPreferredWaterCurrentSpanFeetPerSec;
                m_WaterCurrentQScale.StartUnits = m_dPreferredWaterCurrentStartFeetPerSec;
                m_WaterCurrentQScale.SpanUnits = m_dPreferredWaterCurrentSpanFeetPerSec;
            }
        }

        /// <summary>
        /// Order matters here. Resize runs first, so scale pixel geometry is valid. The replayed
        /// DisplayUnitsChanged event then places the elbow line and builds the bullseyes. After
        /// that the inclination layout is shown with zoom-to-fit off.
        /// </summary>
        private void RPSCombinedView_Load(object sender, EventArgs e)
        {
            RPSCombinedView_Resize(null, null);

            // DisplayUnitsChanged is one of the reasons both scale handlers accept, so this
            // synthetic event runs the full guide update. The guide's current pixel and value are
            // copied from the scale so the handlers see no movement.
            ScaleChangedEventArgs sea = new ScaleChangedEventArgs(
                ScaleChangeReason.StartAndSpanChanged);
            sea.GuideClientPixelPosition = m_DepthScale.GetGuideClientPixelPosition();
            sea.GuideValueUnits = m_DepthScale.GuideUnits;
            m_DepthScale_ScaleChangedEvent(this, sea);
            m_ProfileDepthScale_ScaleChangedEvent(this, sea);

            ShowGraph(GraphType.InclinationAndWaterCurrent);
            ZoomToFit(false);
        }

        /// <summary>
        /// Handles the Resize event of the control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void RPSCombinedView_Resize(object sender, EventArgs e)
        {

            // Two square bullseyes, stacked with the joining line between them, fill the client
            // height. Example: a height of 768 gives (768 - 30 - 6) / 2 = 366. The pitch/roll
            // bullseye then sits at (3,3) and the water current bullseye starts at y = 3 + 366 +
            // 30 = 399.
            int bullseyeSize = (ClientRectangle.Height - m_BullseyeJoiningLineHeight - 2 * m_Padding) / 2 ;
            
            Rectangle hostedPitchRollBullseyeControlBounds = new Rectangle(m_Padding, m_Padding, bullseyeSize, bullseyeSize);
            Rectangle hostedWaterCurrentBullseyeControlBounds = new Rectangle(m_Padding, m_Padding + bullseyeSize + m_BullseyeJoiningLineHeight, bullseyeSize, bullseyeSize);

            m_HostedPitchRollBullseyeControl.Bounds = hostedPitchRollBullseyeControlBounds;
            m_HostedWaterCurrentBullseyeControl.Bounds = hostedWaterCurrentBullseyeControlBounds;

            Rectangle bullsseyeJoiningLineBounds = m_BullseyeJoiningLineControl.Bounds;
            // Centres the fixed-width joining line under the upper bullseye. With size 366 and
            // width 6, X = 3 + 183 - 3 = 183, and the line spans y 369 to 399.
            bullsseyeJoiningLineBounds.X = m_Padding + bullseyeSize / 2 - bullsseyeJoiningLineBounds.Width / 2;
            bullsseyeJoiningLineBounds.Y = m_Padding + bullseyeSize;
            bullsseyeJoiningLineBounds.Height = m_BullseyeJoiningLineHeight;
            
            // horizontalBullseyeAxis is the bullseyes' centre column, where the elbow line begins:
            // 186 in the example. verticalBullseyeAxis is the middle of the gap between the
            // bullseyes: (369 + 399) / 2 = 384, which becomes the elbow's top.
            int horizontalBullseyeAxis = hostedPitchRollBullseyeControlBounds.Left + hostedPitchRollBullseyeControlBounds.Width / 2;
            int verticalBullseyeAxis = ((m_HostedPitchRollBullseyeControl.Bounds.Bottom + m_HostedWaterCurrentBullseyeControl.Bounds.Top) / 2);

            m_BullseyeJoiningLineControl.Bounds = bullsseyeJoiningLineBounds;

            
            // Labels are pinned to the bullseye corners. The beacon selector label is
            // right-aligned to the upper bullseye and sits just above the elbow's horizontal leg,
            // offset by half the line thickness.
            m_TopViewLabel.Location = new Point(hostedPitchRollBullseyeControlBounds.X, hostedPitchRollBullseyeControlBounds.Y);
            m_AttitudeBullseyeLabel.Location = new Point(hostedPitchRollBullseyeControlBounds.X, hostedPitchRollBullseyeControlBounds.Bottom - m_AttitudeBullseyeLabel.Height);
            m_WaterCurrentBullseyeLabel.Location = new Point(hostedWaterCurrentBullseyeControlBounds.X, hostedWaterCurrentBullseyeControlBounds.Bottom - m_WaterCurrentBullseyeLabel.Height);
            m_BeaconSelectorLabel.Location = new Point(hostedPitchRollBullseyeControlBounds.Right - m_BeaconSelectorLabel.Width, verticalBullseyeAxis - m_ElbowLine.LineThickness / 2 - m_BeaconSelectorLabel.Height);
            
            
            // graphs

            // get shared graph bounds
            Rectangle profilePViewPortBounds = m_ProfilePViewPort.Bounds;
            Rectangle profileQViewPortBounds = m_ProfileQViewPort.Bounds;
            Rectangle attitudePViewPortBounds = m_AttitudePViewPort.Bounds;
            Rectangle attitudeQViewPortBounds = m_AttitudeQViewPort.Bounds;
            Rectangle temperatureViewPortBounds = m_TemperatureViewPort.Bounds;

            // Splits the remaining width between the P and Q graphs. It subtracts the bullseye
            // column, a 30-pixel gap, the depth scale's current width and two view-port gaps.
            // Example: width 1204 and a depth scale 117 wide give (1204 - 369 - 30 - 117 - 50) / 2
            // = 319. P then starts at 516, and Q at 516 + 319 + 25 = 860.
            int minimumGraphWidth = ( ClientRectangle.Width - hostedPitchRollBullseyeControlBounds.Right - m_BullseyeJoiningLineHeight - m_DepthScale.Width - 2 * m_ViewPortHorizontalGap ) / 2; // the minimum single graph
            profilePViewPortBounds.X = hostedPitchRollBullseyeControlBounds.Right + m_BullseyeJoiningLineHeight + m_DepthScale.Width;
            profilePViewPortBounds.Width = minimumGraphWidth;
            profileQViewPortBounds.X = profilePViewPortBounds.Right + m_ViewPortHorizontalGap;
            profileQViewPortBounds.Width = minimumGraphWidth;

            // Attitude view ports take the same slots as the profile view ports, since ShowGraph
            // keeps only one of those layouts visible.
            attitudePViewPortBounds.X = hostedPitchRollBullseyeControlBounds.Right + m_BullseyeJoiningLineHeight + m_DepthScale.Width;
            attitudePViewPortBounds.Width = minimumGraphWidth;
            attitudeQViewPortBounds.X = attitudePViewPortBounds.Right + m_ViewPortHorizontalGap;
            attitudeQViewPortBounds.Width = minimumGraphWidth;

            // Temperature spans both slots in one view port: 1204 - 369 - 30 - 117 - 25 = 663
            // pixels wide in the example.
            temperatureViewPortBounds.X = attitudePViewPortBounds.X;
            temperatureViewPortBounds.Width = ClientRectangle.Width - hostedPitchRollBullseyeControlBounds.Right - m_BullseyeJoiningLineHeight - m_DepthScale.Width - m_ViewPortHorizontalGap;

            // Bounds are written back only after all are computed. Rectangle is a value type, so
            // the copies read above must be assigned back for the changes to take effect.
            m_ProfilePViewPort.Bounds = profilePViewPortBounds;
            m_ProfileQViewPort.Bounds = profileQViewPortBounds;
            m_AttitudePViewPort.Bounds = attitudePViewPortBounds;
            m_AttitudeQViewPort.Bounds = attitudeQViewPortBounds;
            m_TemperatureViewPort.Bounds = temperatureViewPortBounds;

            // Compute the height of the scale based on the view port height.
            m_ProfilePViewPort.AlignScaleToSide(m_ProfileDepthScale, AnchorStyles.Left);
            m_ProfilePViewPort.AlignScaleToSide(m_ProfilePScale, AnchorStyles.Bottom);

            // Q view ports get only a bottom scale. The depth axes are aligned to the left of the
            // P view ports alone and serve both graphs of a layout.
            m_ProfileQViewPort.AlignScaleToSide(m_ProfileQScale, AnchorStyles.Bottom);

            m_AttitudePViewPort.AlignScaleToSide(m_DepthScale, AnchorStyles.Left);
            m_AttitudePViewPort.AlignScaleToSide(m_AttitudePScale, AnchorStyles.Bottom);

            m_AttitudeQViewPort.AlignScaleToSide(m_AttitudeQScale, AnchorStyles.Bottom);

            m_TemperatureViewPort.AlignScaleToSide(m_TemperatureScale, AnchorStyles.Bottom);

            // Water current scales are aligned to the top of the attitude view ports, which also
            // hold the water current channels. Their markers are then forced non-inverted, while
            // the attitude scales below keep the inverted markers set in the designer.
            m_AttitudePViewPort.AlignScaleToSide(m_WaterCurrentPScale, AnchorStyles.Top);
            m_AttitudeQViewPort.AlignScaleToSide(m_WaterCurrentQScale, AnchorStyles.Top);
            m_WaterCurrentQScale.InvertMarkers = false;
            m_WaterCurrentPScale.InvertMarkers = false;

            // The elbow line covers the full height, from the bullseye centre column to the depth
            // scale's left edge, so its horizontal leg can reach the guide at any depth. The depth
            // label sits 5 pixels above the scale, right-aligned with it.
            Rectangle depthBounds = m_DepthScale.Bounds;
            Rectangle elbowLineBounds = new Rectangle(horizontalBullseyeAxis, 0, depthBounds.Left - horizontalBullseyeAxis, ClientRectangle.Height - 1);
            m_ElbowLine.Bounds = elbowLineBounds;
            m_DepthLabel.Top = depthBounds.Top - 5;
            m_DepthLabel.Left = depthBounds.Right - m_DepthLabel.Width;

            // trigger a redraw of the guides now all the info is to hand
            ScaleChangedEventArgs sea = new ScaleChangedEventArgs(
                ScaleChangeReason.GuideMoved);
            // Replays the guide at its current pixel and value, so the elbow line and bullseyes
            // follow the new geometry. AttitudePSpanChanged is used only because both handlers
            // accept that reason.
            sea.GuideClientPixelPosition = m_DepthScale.GetGuideClientPixelPosition();
            sea.GuideValueUnits = m_DepthScale.GuideUnits;
            m_DepthScale_ScaleChangedEvent(this, sea);
            m_ProfileDepthScale_ScaleChangedEvent(this, sea);
        }

        /// <summary>
        /// Pan or zoom in any view port changes the view ports' display. The guide is therefore
        /// replayed through both handlers before all five view ports are redrawn synchronously with
        /// Refresh.
        /// </summary>
        private void ViewChangedEventHandler(object sender, EventArgs args)
        {
            ScaleChangedEventArgs sea = new ScaleChangedEventArgs(
                ScaleChangeReason.GuideMoved);
            sea.GuideClientPixelPosition = m_DepthScale.GetGuideClientPixelPosition();
            sea.GuideValueUnits = m_DepthScale.GuideUnits;
            m_DepthScale_ScaleChangedEvent(this, sea);
            m_ProfileDepthScale_ScaleChangedEvent(this, sea);

            m_ProfilePViewPort.Refresh();
            m_ProfileQViewPort.Refresh();
            m_AttitudePViewPort.Refresh();
            m_AttitudeQViewPort.Refresh();
            m_TemperatureViewPort.Refresh();
        }

        /// <summary>
        /// Profile depth scale changes only repaint the two profile view ports. No bullseye or
        /// elbow work is tied to this scale.
        /// </summary>
        private void m_ProfileDepthScale_ScaleChangedEvent(
            object sender, ScaleChangedEventArgs ea)
        {
            // Only unit, start, span and the two span reasons pass; other ScaleChangeReason values
            // are ignored.
            if (ea.Reason == ScaleChangeReason.StartAndSpanChanged ||
                ea.Reason == ScaleChangeReason.StartChanged ||
                ea.Reason == ScaleChangeReason.SpanChanged ||
                ea.Reason == ScaleChangeReason.GuideMoved ||
                ea.Reason == ScaleChangeReason.SizeChanged)
            {
                // graph
                m_ProfilePViewPort.Refresh();
                m_ProfileQViewPort.Refresh();
            }
        }

        /// <summary>
        /// Central guide handler. It converts the guide's scale-relative pixel to control
        /// coordinates and clamps it inside the scale's margins. It then bends the elbow line to it
        /// and rebuilds both bullseyes for the guide's depth value.
        /// </summary>
        private void m_DepthScale_ScaleChangedEvent(
            object sender, ScaleChangedEventArgs ea)
        {
            if (ea.Reason == ScaleChangeReason.StartAndSpanChanged ||
                ea.Reason == ScaleChangeReason.StartChanged ||
                ea.Reason == ScaleChangeReason.SpanChanged ||
                ea.Reason == ScaleChangeReason.GuideMoved ||
                ea.Reason == ScaleChangeReason.SizeChanged)
            {
                Rectangle bounds = m_DepthScale.Bounds;
                // Clamp example: scale top 61, bottom 704, both margins 15. A guide pixel of 5
                // gives 66 and is raised to 76; a guide pixel of 680 gives 741 and is lowered to
                // 689.
                int clientPixelPosition = bounds.Top + ea.GuideClientPixelPosition;

                if (clientPixelPosition < m_DepthScale.Top + m_DepthScale.ScaleStartMarginPixels)
                {
                    clientPixelPosition = m_DepthScale.Top + m_DepthScale.ScaleStartMarginPixels;
                }
                if (clientPixelPosition > m_DepthScale.Bottom - m_DepthScale.ScaleEndMarginPixels)
                {
                    clientPixelPosition = m_DepthScale.Bottom - m_DepthScale.ScaleEndMarginPixels;
                }

                Rectangle pitchRollBullseyeBounds = m_HostedPitchRollBullseyeControl.Bounds;
                int verticalBullseyeAxis = (m_HostedPitchRollBullseyeControl.Bounds.Bottom + m_HostedWaterCurrentBullseyeControl.Bounds.Top) / 2;
                // The elbow always starts at the middle of the bullseye gap. Its lower end is
                // shifted by half the line thickness toward the guide side, so the horizontal leg
                // lines up with the guide. Example with thickness 6 and top 384: a guide at 200
                // gives 197, and a guide at 500 gives 503.
                m_ElbowLine.ElbowTop = verticalBullseyeAxis;

                if (clientPixelPosition < m_ElbowLine.ElbowTop)
                {
                    m_ElbowLine.ElbowBottom = clientPixelPosition - m_ElbowLine.LineThickness / 2;
                }
                else
                {
                    m_ElbowLine.ElbowBottom = clientPixelPosition + m_ElbowLine.LineThickness / 2;
                }

                // Each bullseye rebuild has its own try, so a failure in one is logged without
                // stopping the other. Both rebuilds receive the guide value, which is in display
                // distance units like the item Y values.
                try
                {
                    UpdateAttitudeBullseyeView(ea.GuideValueUnits);
                }
                catch (Exception e) { WindowsEvent.Log(e); }

                try
                {
                    UpdateWaterCurrentBullseyeView(ea.GuideValueUnits);
                }
                catch (Exception e) { WindowsEvent.Log(e); }

            }
        }

        /// <summary>
        /// Toggles every child's visibility for one of three layouts. Channels and data are
        /// untouched, so switching is immediate and needs no repopulation.
        /// </summary>
        public void ShowGraph(GraphType type)
        {
            m_GraphType = type;

            switch (type)
            {
                // Inclination layout: main depth scale, attitude and water current view ports and
                // scales, both bullseyes, elbow line and labels. All profile and temperature
                // controls are hidden.
                case GraphType.InclinationAndWaterCurrent:
                    m_DepthScale.Visible = true;
                    m_AttitudePScale.Visible = true;
                    m_AttitudeQScale.Visible = true;
                    m_AttitudePViewPort.Visible = true;
                    m_AttitudeQViewPort.Visible = true;
                    m_WaterCurrentPScale.Visible = true;
                    m_WaterCurrentQScale.Visible = true;

                    m_WpfPitchRollBullseyeControl.Visibility = Visibility.Visible;
                    m_WpfWaterCurrentBullseyeControl.Visibility = Visibility.Visible;
                    m_BullseyeJoiningLineControl.Visible = true;

                    m_ElbowLine.Visible = true;

                    m_TopViewLabel.Visible = true;
                    m_AttitudeBullseyeLabel.Visible = true;
                    m_WaterCurrentBullseyeLabel.Visible = true;
                    m_BeaconSelectorLabel.Visible = true;

                    m_ProfileDepthScale.Visible = false;
                    m_ProfilePScale.Visible = false;
                    m_ProfileQScale.Visible = false;
                    m_ProfilePViewPort.Visible = false;
                    m_ProfileQViewPort.Visible = false;

                    m_TemperatureScale.Visible = false;
                    m_TemperatureViewPort.Visible = false;
                    break;

                // Profile layout hides the WPF bullseyes through their Visibility property. The
                // element hosts themselves are not toggled here.
                case GraphType.Profile:
                    m_DepthScale.Visible = false;
                    m_AttitudePScale.Visible = false;
                    m_AttitudeQScale.Visible = false;
                    m_AttitudePViewPort.Visible = false;
                    m_AttitudeQViewPort.Visible = false;
                    m_WaterCurrentPScale.Visible = false;
                    m_WaterCurrentQScale.Visible = false;

                    m_WpfPitchRollBullseyeControl.Visibility = Visibility.Hidden;
                    m_WpfWaterCurrentBullseyeControl.Visibility = Visibility.Hidden;
                    m_BullseyeJoiningLineControl.Visible = false;

                    m_ElbowLine.Visible = false;

                    m_TopViewLabel.Visible = false;
                    m_AttitudeBullseyeLabel.Visible = false;
                    m_WaterCurrentBullseyeLabel.Visible = false;
                    m_BeaconSelectorLabel.Visible = false;

                    m_ProfileDepthScale.Visible = true;
                    m_ProfilePScale.Visible = true;
                    m_ProfileQScale.Visible = true;
                    m_ProfilePViewPort.Visible = true;
                    m_ProfileQViewPort.Visible = true;

                    m_TemperatureScale.Visible = false;
                    m_TemperatureViewPort.Visible = false;
                    break;

                // Temperature layout shows the profile depth scale because the temperature channel
                // is built against ProfileDepthScale, not against the guide-bearing main depth
                // scale.
                case GraphType.Temperature:
                    m_DepthScale.Visible = false;
                    m_AttitudePScale.Visible = false;
                    m_AttitudeQScale.Visible = false;
                    m_AttitudePViewPort.Visible = false;
                    m_AttitudeQViewPort.Visible = false;
                    m_WaterCurrentPScale.Visible = false;
                    m_WaterCurrentQScale.Visible = false;

                    m_WpfPitchRollBullseyeControl.Visibility = Visibility.Hidden;
                    m_WpfWaterCurrentBullseyeControl.Visibility = Visibility.Hidden;
                    m_BullseyeJoiningLineControl.Visible = false;

                    m_ElbowLine.Visible = false;

                    m_TopViewLabel.Visible = false;
                    m_AttitudeBullseyeLabel.Visible = false;
                    m_WaterCurrentBullseyeLabel.Visible = false;
                    m_BeaconSelectorLabel.Visible = false;

                    m_ProfileDepthScale.Visible = true;
                    m_ProfilePScale.Visible = false;
                    m_ProfileQScale.Visible = false;
                    m_ProfilePViewPort.Visible = false;
                    m_ProfileQViewPort.Visible = false;

                    m_TemperatureScale.Visible = true;
                    m_TemperatureViewPort.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Stores the mode for later data updates and applies it to all five view ports at once.
        /// The second argument is passed as true on every ZoomToFit call in this control.
        /// </summary>
        public void ZoomToFit(bool bZoomToFit)
        {
            m_bZoomToFit = bZoomToFit;
            m_ProfilePViewPort.ZoomToFit(bZoomToFit, true);
            m_ProfileQViewPort.ZoomToFit(bZoomToFit, true);
            m_AttitudePViewPort.ZoomToFit(bZoomToFit, true);
            m_AttitudeQViewPort.ZoomToFit(bZoomToFit, true);
            m_TemperatureViewPort.ZoomToFit(bZoomToFit, true);
        }

        /// <summary>
        /// Stores the flag and replays the guide event. Both bullseyes are then rebuilt at once,
        /// with or without the beacons that are not selected.
        /// </summary>
        public void ShowAllOnTopViews(bool bShowAll)
        {
            m_bShowAllOnTopViews = bShowAll;

            ScaleChangedEventArgs sea = new ScaleChangedEventArgs(
                ScaleChangeReason.GuideMoved);
            sea.GuideClientPixelPosition = m_DepthScale.GetGuideClientPixelPosition();
            sea.GuideValueUnits = m_DepthScale.GuideUnits;
            m_DepthScale_ScaleChangedEvent(this, sea);
            m_ProfileDepthScale_ScaleChangedEvent(this, sea);
        }

        /// <summary>
        /// Notifications can arrive off the UI thread. In that case the same handler is queued with
        /// BeginInvoke and this call returns, so the body only ever runs on the UI thread. Adding a
        /// frame rebuilds every channel, because item order must follow beacon depth order.
        /// </summary>
        public void ReferenceFrameAddedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameAddedHandler), new object[] { sender, eaList });
                    return;
                }
                PopulateGraphs();
            }
            catch (Exception e) { WindowsEvent.Log(e); }
        }

        /// <summary>
        /// Same marshalling as the add handler. A deleted beacon drops out because all channels are
        /// rebuilt from the manager's current beacon list.
        /// </summary>
        public void ReferenceFrameDeletedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameDeletedHandler), new object[] { sender, eaList });
                    return;
                }
                PopulateGraphs();
            }
            catch (Exception e) { WindowsEvent.Log(e); }
        }

        /// <summary>
        /// Patches single items instead of rebuilding, testing each bit of ModifiedField on its
        /// own. One notification may set several bits, and each of them is handled in turn.
        /// </summary>
        public void ReferenceFrameChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameChangedHandler), new object[] { sender, eaList });
                    return;
                }

                // Loop through however many args we have
                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameChangedEventArgs rfcea = ea as ReferenceFrameChangedEventArgs;
                    if (rfcea != null)
                    {
                        // Fetches the device frame by the UID carried in the notification. Its
                        // current readings and settings feed every update below.
                        IDeviceReferenceFrame idrf = m_ReferenceFrameManager.GetReferenceFrame(rfcea.UID) as IDeviceReferenceFrame;
                        if (idrf == null)
                        {
                            continue;
                        }

                        // Name, depth, heading and attitude all feed the computed profile. Any of
                        // them sets this flag, and the profile is recomputed once after all bits
                        // are handled. Temperature and water current do not affect the profile.
                        bool bRepopulateProfileGraph = false;

                        if ((rfcea.ModifiedField & ReferenceFramePropertyField.Name) != 0)
                        {
                            UpdateName(rfcea.UID, idrf.GetName());
                            bRepopulateProfileGraph = true;
                        }

                        if ((rfcea.ModifiedField & (ReferenceFramePropertyField.RiserProfilingDepth | ReferenceFramePropertyField.RiserProfilingManualDepth)) != 0)
                        {
                            // A manual depth, when enabled, overrides the beacon's last measured
                            // depth. The same rule is used in every Populate method and in
                            // CalculateProfile.
                            double displayDepth = ( idrf.GetRiserProfilingManuaDepthEnabled() ? idrf.GetRiserProfilingManuaDepth() : idrf.GetBeaconLastSensorReadingDepth());
                            UpdateDepth(rfcea.UID, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, displayDepth));
                            bRepopulateProfileGraph = true;
                        }

                        if ((rfcea.ModifiedField & ReferenceFramePropertyField.RiserProfilingHeadingOffsetToRiser) != 0)
                        {
                            // The heading passed on is the beacon-to-riser offset plus the
                            // riser-to-BOP offset plus the physical BOP heading.
                            double displayHeading = idrf.GetRiserProfilingHeadingOffsetToRiser() + m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset() + m_ReferenceFrameManager.GetPhysicalBOPHeading();
                            UpdateHeading(rfcea.UID, displayHeading);
                            bRepopulateProfileGraph = true;
                        }

                        if ((rfcea.ModifiedField & (ReferenceFramePropertyField.RiserProfilingPitchRoll | ReferenceFramePropertyField.RiserProfilingPRHOffset)) != 0)
                        {
                            double rollQCorrected;
                            double pitchPCorrected;

                            // Same offset, correction and rotation path as the initial population,
                            // so patched attitude values match rebuilt ones.
                            GetRotatedAndCorrectedPitchRoll(idrf, out rollQCorrected, out pitchPCorrected);

                            UpdateAttitude(rfcea.UID, pitchPCorrected, rollQCorrected);
                            bRepopulateProfileGraph = true;
                        }

                        if ((rfcea.ModifiedField & ReferenceFramePropertyField.RiserProfilingTemperature) != 0)
                        {
                            double displayTemperature = idrf.GetBeaconLastSensorReadingTemperature();
                            UpdateTemperature(rfcea.UID, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Temperature, displayTemperature));
                        }

                        if ((rfcea.ModifiedField & ReferenceFramePropertyField.RiserProfilingWaterCurrent) != 0)
                        {
                            double dWaterCurrentP;
                            double dWaterCurrentQ;
                            AquadoppResolver.Status status;

                            // Rotated components and the resolver's status text are passed to
                            // UpdateWaterCurrent. There the status lands on the items and later in
                            // WaterCurrentSelectionChangedEvent.
                            GetRotatedWaterCurrentData(idrf, out dWaterCurrentP, out dWaterCurrentQ, out status);
                            string statusDesciption = AquadoppResolver.GetStatusDescription(status);

                            UpdateWaterCurrent(rfcea.UID, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Speed, dWaterCurrentP / 1000.0), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Speed, dWaterCurrentQ / 1000.0), statusDesciption);
                        }

                        if (bRepopulateProfileGraph)
                        {
                            PopulateProfileGraph();
                        }
                    }
                }
            }
            catch (Exception e) { WindowsEvent.Log(e); }
        }

        /// <summary>
        /// Only a change to the BOP heading offset matters here. Both bullseyes are then given the
        /// manager's current physical BOP heading.
        /// </summary>
        public void ReferenceFrameManagerChangedHandler(object sender, IList<EventArgs> eaList)
        {
            try
            {
                if (FormHelper.InvokeRequired(this))
                {
                    FormHelper.BeginInvoke(this, new BaseSuperDelegate(ReferenceFrameManagerChangedHandler), new object[] { sender, eaList });
                    return;
                }

                // Loop through however many args we have
                foreach (EventArgs ea in eaList)
                {
                    ReferenceFrameManagerChangedEventArgs rfmcea = ea as ReferenceFrameManagerChangedEventArgs;
                    if (rfmcea != null)
                    {
                        if ((rfmcea.ModifiedField & ReferenceFrameManagerPropertyField.RiserProfilingReferenceFrameManagerSettingsRefreshUI) != 0)
                        {
                            m_WpfPitchRollBullseyeControl.UpdateBopHeading(m_ReferenceFrameManager.GetPhysicalBOPHeading());
                            m_WpfWaterCurrentBullseyeControl.UpdateBopHeading(m_ReferenceFrameManager.GetPhysicalBOPHeading());
                        }
                    }
                }
            }
            catch (Exception e) { WindowsEvent.Log(e); }
        }
        /// <summary>
        /// Reapplies the colour scheme to scales, guides, lines, bullseyes and channels; the
        /// constructor also calls it. Channel colours change only when all seven channels exist, so
        /// before the first population only the scales and bullseyes are recoloured.
        /// </summary>
        protected override void SettingDayTimeColorsChanged()
        {
            base.SettingDayTimeColorsChanged();
            Ixmebex.UI.Helpers.UACHelper.SetProteusComboColours(this.Controls, Ixmebex.UIControls.Properties.Settings.Default.ColourScheme);

            Color colourPitch = ApplicationColours.Scheme.RiserProfileWaterCurrentColor; 
            Color colourWaterCurrent = ApplicationColours.Scheme.RiserProfileWaterCurrentColor;
            Color colourAttitude = ApplicationColours.Scheme.RiserProfileAttitudeColor;
            Color colourTemperature = ApplicationColours.Scheme.RiserProfileWaterCurrentColor; // the water current colour is used for temperature
            Color colourHighlight = ApplicationColours.Scheme.RiserProfileSelectionColor;
            Color colourScaleMajorGridLines = ApplicationColours.Scheme.NavTextInfoLineLabelColour;

            // Joining line, elbow line and both depth guides share the splitter colour, so the
            // selector path from bullseyes to guide reads as one element.
            m_BullseyeJoiningLineControl.ForeColor = ApplicationColours.Scheme.SplitterColor;
            m_ElbowLine.ForeColor = ApplicationColours.Scheme.SplitterColor;

            m_ProfileDepthScale.GuideColor = ApplicationColours.Scheme.SplitterColor;
            m_DepthScale.GuideColor = ApplicationColours.Scheme.SplitterColor;

            ProfileDepthScale.ScaleLinesColor = colourScaleMajorGridLines;
            DepthScale.ScaleLinesColor = colourScaleMajorGridLines;
            TemperatureScale.ScaleLinesColor = colourWaterCurrent;
            ProfilePScale.ScaleLinesColor = colourPitch;
            ProfileQScale.ScaleLinesColor = colourPitch;
            AttitudePScale.ScaleLinesColor = colourAttitude;
            AttitudeQScale.ScaleLinesColor = colourAttitude;
            WaterCurrentPScale.ScaleLinesColor = colourWaterCurrent;
            WaterCurrentQScale.ScaleLinesColor = colourWaterCurrent;

            ProfileDepthScale.ScaleTextColor = colourScaleMajorGridLines;
            DepthScale.ScaleTextColor = colourScaleMajorGridLines;
            TemperatureScale.ScaleTextColor = colourPitch;
            ProfilePScale.ScaleTextColor = colourPitch;
            ProfileQScale.ScaleTextColor = colourPitch;
            AttitudePScale.ScaleTextColor = colourAttitude;
            AttitudeQScale.ScaleTextColor = colourAttitude;
            WaterCurrentPScale.ScaleTextColor = colourWaterCurrent;
            WaterCurrentQScale.ScaleTextColor = colourWaterCurrent;

            // bullseyes


            m_WpfPitchRollBullseyeControl.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ChartLinesColor, 255);
            m_WpfPitchRollBullseyeControl.Background = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MainBackColor, 255);
            m_WpfPitchRollBullseyeControl.ScaleTextColor = ApplicationColours.Scheme.ForeColor;
            // Bullseye colours are converted to WPF brushes at full opacity. SetContentColors
            // gives the plotted points the content colour and the selection the highlight colour,
            // and UpdateColors applies the new set.
            m_WpfPitchRollBullseyeControl.SetContentColors(colourAttitude, colourAttitude, colourHighlight, colourHighlight);
            m_WpfPitchRollBullseyeControl.UpdateColors();

            m_WpfWaterCurrentBullseyeControl.Foreground = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.ChartLinesColor, 255);
            m_WpfWaterCurrentBullseyeControl.Background = GetSolidBrushFromDrawingColor(ApplicationColours.Scheme.MainBackColor, 255);
            m_WpfWaterCurrentBullseyeControl.ScaleTextColor = ApplicationColours.Scheme.ForeColor;
            m_WpfWaterCurrentBullseyeControl.SetContentColors(colourWaterCurrent, colourWaterCurrent, colourHighlight, colourHighlight);
            m_WpfWaterCurrentBullseyeControl.UpdateColors();





            // VIEW PORTS
            GraphingChannelXY profilePchannel = m_ProfilePViewPort.GetChannel(GraphingChannelXY.Content.ProfileP);
            // Channels are looked up by their content tag. Each attitude view port holds two
            // channels, so the water current P and Q channels are fetched from the attitude view
            // ports too.
            GraphingChannelXY profileQchannel = m_ProfileQViewPort.GetChannel(GraphingChannelXY.Content.ProfileQ);
            GraphingChannelXY attitudePchannel = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.AttitudeP);
            GraphingChannelXY attitudeQchannel = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.AttitudeQ);
            GraphingChannelXY wcPchannel = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentP);
            GraphingChannelXY wcQchannel = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentQ);
            GraphingChannelXY temperatureChannelChannel = m_TemperatureViewPort.GetChannel(GraphingChannelXY.Content.Temperature);

            if (profilePchannel != null &&
                profileQchannel != null &&
                attitudePchannel != null &&
                attitudeQchannel != null &&
                wcPchannel != null &&
                wcQchannel != null &&
                temperatureChannelChannel != null)
            {
                profilePchannel.LabelColor = colourPitch;
                profilePchannel.GraphColor = colourPitch;
                profilePchannel.HighlightGraphColor = colourHighlight;

                profileQchannel.LabelColor = colourPitch;
                profileQchannel.GraphColor = colourPitch;
                profileQchannel.HighlightGraphColor = colourHighlight;

                attitudePchannel.LabelColor = colourAttitude;
                attitudePchannel.GraphColor = colourAttitude;
                attitudePchannel.HighlightGraphColor = colourHighlight;

                attitudeQchannel.LabelColor = colourAttitude;
                attitudeQchannel.GraphColor = colourAttitude;
                attitudeQchannel.HighlightGraphColor = colourHighlight;

                wcPchannel.LabelColor = colourWaterCurrent;
                wcPchannel.GraphColor = colourWaterCurrent;
                wcPchannel.HighlightGraphColor = colourHighlight;

                wcQchannel.LabelColor = colourWaterCurrent;
                wcQchannel.GraphColor = colourWaterCurrent;
                wcQchannel.HighlightGraphColor = colourHighlight;

                temperatureChannelChannel.LabelColor = colourTemperature;
                temperatureChannelChannel.GraphColor = colourTemperature;
                temperatureChannelChannel.HighlightGraphColor = colourHighlight;
            }

            // Invalidate queues a repaint rather than painting at once, so all colour changes
            // appear together on the next paint cycle.
            m_ProfilePViewPort.Invalidate();
            m_ProfileQViewPort.Invalidate();
            m_AttitudePViewPort.Invalidate();
            m_AttitudeQViewPort.Invalidate();
            m_TemperatureViewPort.Invalidate();

            this.Invalidate();
        }

        /// <summary>
        /// Providers must be stored before subscribing, because the handlers and PopulateGraphs
        /// read them. The initial population happens here; afterwards, notifications keep the
        /// channels current.
        /// </summary>
        public void Subscribe(UISubscriptionHub uiHub, IReferenceFrameManager iRFM, IDeviceProvider iDRM, ITimeProvider itp)
        {
            m_ReferenceFrameManager = iRFM;
            m_DeviceProvider = iDRM;
            m_TimeProvider = itp;
            m_UISubscriptionHub = uiHub;

            m_UISubscriptionHub.SubscribeTo_ReferenceFrameAdded(ReferenceFrameAddedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameDeleted(ReferenceFrameDeletedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameChanged(ReferenceFrameChangedHandler, 0);
            m_UISubscriptionHub.SubscribeTo_ReferenceFrameManagerChanged(ReferenceFrameManagerChangedHandler, 0);

            PopulateGraphs();
        }

        /// <summary>
        /// Removes the four handlers registered in Subscribe through the stored hub. Subscribe must
        /// therefore have run before this is called.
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
        /// Rebuilds all channels, turns zoom-to-fit off and resets the view of both bullseyes.
        /// </summary>
        public void RestoreViews()
        {
            PopulateGraphs();
            ZoomToFit(false);

            m_WpfWaterCurrentBullseyeControl.ResetView();
            m_WpfPitchRollBullseyeControl.ResetView();

            m_ProfilePViewPort.ZoomToFit(false, true);
            m_ProfileQViewPort.ZoomToFit(false, true);
            m_AttitudePViewPort.ZoomToFit(false, true);
            m_AttitudeQViewPort.ZoomToFit(false, true);
            m_TemperatureViewPort.ZoomToFit(false, true);
        }

        /// <summary>
        /// Renaming is all-or-nothing across the seven channels. If any channel, or the beacon's
        /// item in any of them, is missing, nothing is renamed, so a beacon's name never differs
        /// between graphs.
        /// </summary>
        public void UpdateName(ReferenceFrameUID uid, string name)
        {
            GraphingChannelXY profilePchannel = m_ProfilePViewPort.GetChannel(GraphingChannelXY.Content.ProfileP);
            GraphingChannelXY profileQchannel = m_ProfileQViewPort.GetChannel(GraphingChannelXY.Content.ProfileQ);
            GraphingChannelXY attitudePchannel = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.AttitudeP);
            GraphingChannelXY attitudeQchannel = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.AttitudeQ);
            GraphingChannelXY wcPchannel = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentP);
            GraphingChannelXY wcQchannel = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentQ);
            GraphingChannelXY temperatureChannelChannel = m_TemperatureViewPort.GetChannel(GraphingChannelXY.Content.Temperature);

            if (profilePchannel == null ||
                profileQchannel == null ||
                attitudePchannel == null ||
                attitudeQchannel == null ||
                wcPchannel == null ||
                wcQchannel == null ||
                temperatureChannelChannel == null)
            {
                return;
            }

            GraphingChannelItemXY profilePchannelItem = profilePchannel.GetItem(uid);
            GraphingChannelItemXY profileQchannelItem = profileQchannel.GetItem(uid);
            GraphingChannelItemXY attitudePchannelItem = attitudePchannel.GetItem(uid);
            GraphingChannelItemXY attitudeQchannelItem = attitudeQchannel.GetItem(uid);
            GraphingChannelItemXY wcPchannelItem = wcPchannel.GetItem(uid);
            GraphingChannelItemXY wcQchannelItem = wcQchannel.GetItem(uid);
            GraphingChannelItemXY temperatureChannelItem = temperatureChannelChannel.GetItem(uid);

            if (profilePchannelItem == null ||
                profileQchannelItem == null ||
                attitudePchannelItem == null ||
                attitudeQchannelItem == null ||
                wcPchannelItem == null ||
                wcQchannelItem == null ||
                temperatureChannelItem == null)
            {
                return;
            }

            profilePchannelItem.Name = name;
            profileQchannelItem.Name = name;
            attitudePchannelItem.Name = name;
            attitudeQchannelItem.Name = name;
            wcPchannelItem.Name = name;
            wcQchannelItem.Name = name;
            temperatureChannelItem.Name = name;

            m_ProfilePViewPort.Invalidate();
            m_ProfileQViewPort.Invalidate();
            m_AttitudePViewPort.Invalidate();
            m_AttitudeQViewPort.Invalidate();
            m_TemperatureViewPort.Invalidate();
        }

        /// <summary>
        /// Rotated attitude values arrive through UpdateAttitude. This method only re-fits the
        /// attitude view ports in zoom-to-fit mode, and otherwise just repaints them.
        /// </summary>
        public void UpdateHeading(ReferenceFrameUID uid, double heading)
        {
            if (m_bZoomToFit)
            {
                m_AttitudePViewPort.ZoomToFit(true, true);
                m_AttitudeQViewPort.ZoomToFit(true, true);
            }
            else
            {
                // no need to redraw these ... we are just using the current sample data
                m_AttitudePViewPort.Invalidate();
                m_AttitudeQViewPort.Invalidate();
            }
        }

        /// <summary>
        /// Writes corrected pitch and roll as the X of the beacon's two attitude items and moves
        /// its point on the pitch/roll bullseye. Depth, held in Y, is left as it was. A missing
        /// channel or item returns before the bullseye is touched.
        /// </summary>
        public void UpdateAttitude(ReferenceFrameUID uid, double pitchP, double rollQ)
        {
            GraphingChannelXY attitudePViewPort = AttitudePViewPort.GetChannel(GraphingChannelXY.Content.AttitudeP);
            GraphingChannelXY attitudeQViewPort = AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.AttitudeQ);

            if (attitudePViewPort == null || attitudeQViewPort == null)
            {
                return;
            }

            GraphingChannelItemXY attitudePItem = attitudePViewPort.GetItem(uid);
            GraphingChannelItemXY attitudeQItem = attitudeQViewPort.GetItem(uid);

            if (attitudePItem == null || attitudeQItem == null)
            {
                return;
            }

            attitudePItem.X = pitchP;
            attitudeQItem.X = rollQ;

            // Bullseye x is roll Q and y is negated pitch P, the same mapping
            // UpdateAttitudeBullseyeView uses when it rebuilds the bullseye.
            m_WpfPitchRollBullseyeControl.UpdateCoordinate(uid, rollQ, -pitchP);

            if (m_bZoomToFit)
            {
                m_AttitudePViewPort.ZoomToFit(true, true);
                m_AttitudeQViewPort.ZoomToFit(true, true);
            }
            else
            {
                m_AttitudePViewPort.ZoomToFit(false, true);
                m_AttitudeQViewPort.ZoomToFit(false, true);
            }
        }

        /// <summary>
        /// Writes the water current components and the status text onto the beacon's two items,
        /// then moves its point on the water current bullseye. A missing item returns before the
        /// bullseye update. An exception while writing is logged, and the bullseye is still
        /// updated.
        /// </summary>
        public void UpdateWaterCurrent(ReferenceFrameUID uid, double wcP, double wcQ, string status)
        {
            GraphingChannelXY wcPChannelXY = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentP);
            GraphingChannelXY wcQChannelXY = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentQ);

            if (wcPChannelXY == null || wcQChannelXY == null)
            {
                return;
            }

            try
            {
                GraphingChannelItemXY wcPItem = wcPChannelXY.GetItem(uid);
                GraphingChannelItemXY wcQItem = wcQChannelXY.GetItem(uid);

                if (wcPItem == null || wcQItem == null)
                {
                    return;
                }

                wcPItem.X = wcP;
                wcQItem.X = wcQ;

                wcPItem.Status = status;
                wcQItem.Status = status;
            }
            catch (Exception e) 
            { 
                WindowsEvent.Log(e);
            }


            m_WpfWaterCurrentBullseyeControl.UpdateCoordinate(uid, wcQ, -wcP);

            if (m_bZoomToFit)
            {
                m_AttitudePViewPort.ZoomToFit(true, true);
                m_AttitudeQViewPort.ZoomToFit(true, true);
            }
            else
            {
                m_AttitudePViewPort.ZoomToFit(false, true);
                m_AttitudeQViewPort.ZoomToFit(false, true);
            }
        }

        /// <summary>
        /// Only the item's X changes here; the value is written as given. Depth stays in Y until
        /// UpdateDepth changes it.
        /// </summary>
        public void UpdateTemperature(ReferenceFrameUID uid, double temperature)
        {
            GraphingChannelXY temperatureViewPort = m_TemperatureViewPort.GetChannel(GraphingChannelXY.Content.Temperature);

            if (temperatureViewPort == null)
            {
                return;
            }

            GraphingChannelItemXY temperatureItem = temperatureViewPort.GetItem(uid);

            if (temperatureItem == null)
            {
                return;
            }

            temperatureItem.X = temperature;

            if (m_bZoomToFit)
            {
                m_TemperatureViewPort.ZoomToFit(true, true);

            }
            else
            {
                m_TemperatureViewPort.ZoomToFit(false, true);
            }
        }

        /// <summary>
        /// Depth is each item's Y value. It is written into every channel that has an item for this
        /// UID, and each block tolerates missing channels or items independently of the others.
        /// </summary>
        public void UpdateDepth(ReferenceFrameUID uid, double depth)
        {
            {
                GraphingChannelXY profilePViewPort = m_ProfilePViewPort.GetChannel(GraphingChannelXY.Content.ProfileP);
                GraphingChannelXY profileQViewPort = m_ProfileQViewPort.GetChannel(GraphingChannelXY.Content.ProfileQ);

                if (profilePViewPort != null && profileQViewPort != null)
                {
                    GraphingChannelItemXY profilePItem = profilePViewPort.GetItem(uid);
                    GraphingChannelItemXY profileQItem = profileQViewPort.GetItem(uid);

                    if (profilePItem != null)
                    {
                        profilePItem.Y = depth;
                    }

                    if (profileQItem != null)
                    {
                        profileQItem.Y = depth;
                    }

                    m_ProfilePViewPort.Invalidate();
                    m_ProfileQViewPort.Invalidate();
                }
            }
            {
                // Attitude items get the new depth as Y, and both attitude view ports are
                // invalidated so the points move on the next paint.
                GraphingChannelXY attitudePpsViewPort = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.AttitudeP);
                GraphingChannelXY attitudeQpsViewPort = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.AttitudeQ);
                if (attitudePpsViewPort != null && attitudeQpsViewPort != null)
                {
                    GraphingChannelItemXY attitudePpsItem = attitudePpsViewPort.GetItem(uid);
                    GraphingChannelItemXY attitudeQpsItem = attitudeQpsViewPort.GetItem(uid);

                    if (attitudePpsItem != null)
                    {
                        attitudePpsItem.Y = depth;
                    }

                    if (attitudeQpsItem != null)
                    {
                        attitudeQpsItem.Y = depth;
                    }
                    m_AttitudePViewPort.Invalidate();
                    m_AttitudeQViewPort.Invalidate();
                }
            }

            {
                GraphingChannelXY wcPsViewPort = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentP);
                GraphingChannelXY wcQsViewPort = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentQ);

                if (wcPsViewPort != null && wcQsViewPort != null)
                {
                    GraphingChannelItemXY wcPsItem = wcPsViewPort.GetItem(uid);
                    GraphingChannelItemXY wcQsItem = wcQsViewPort.GetItem(uid);

                    if (wcPsItem != null)
                    {
                        wcPsItem.Y = depth;
                    }

                    if (wcQsItem != null)
                    {
                        wcQsItem.Y = depth;
                    }

                    // Bullseye depths are set only inside the water current block, so they need
                    // both water current channels to exist.
                    m_WpfPitchRollBullseyeControl.UpdateDepth(uid, depth);
                    m_WpfWaterCurrentBullseyeControl.UpdateDepth(uid, depth);
                }
            }

            {
                // Temperature items share the same depth; the temperature view port is repainted
                // even when this beacon has no item in it.
                GraphingChannelXY temperatureViewPort = m_TemperatureViewPort.GetChannel(GraphingChannelXY.Content.Temperature);

                if (temperatureViewPort != null)
                {
                    GraphingChannelItemXY temperatureItem = temperatureViewPort.GetItem(uid);

                    if (temperatureItem != null)
                    {
                        temperatureItem.Y = depth;
                    }

                    m_TemperatureViewPort.Invalidate();
                }
            }

            // The very first depth reading moves the guide to that depth and replays the guide
            // event, so a beacon is selected at once. Later depth updates leave the guide where
            // the operator put it.
            if (m_bFirstDepthUpdateEver)
            {
                m_bFirstDepthUpdateEver = false;
                m_DepthScale.GuideUnits = depth;

                ScaleChangedEventArgs sea = new ScaleChangedEventArgs(ScaleChangeReason.GuideMoved);
                sea.GuideClientPixelPosition = m_DepthScale.GetGuideClientPixelPosition();
                sea.GuideValueUnits = m_DepthScale.GuideUnits;
                m_DepthScale_ScaleChangedEvent(this, sea);
                m_ProfileDepthScale_ScaleChangedEvent(this, sea);
            }
        }

        /// <summary>
        /// Rebuild order: attitude and water current, then temperature, then profile. Each method
        /// clears and recreates only its own channels.
        /// </summary>
        public void PopulateGraphs()
        {
            PopulateAttitudeWaterCurrentGraph();
            PopulateTemperatureGraph();
            PopulateProfileGraph();
        }

        /// <summary>
        /// Rebuilds four channels from the depth-ordered riser beacons. Attitude P and Q are
        /// plotted as value bubbles with alarm thresholds, and water current P and Q as bars, all
        /// against the main depth scale. Depth and speed are converted to display units; attitude
        /// stays in degrees.
        /// </summary>
        public void PopulateAttitudeWaterCurrentGraph()
        {
            double speedStart = m_dPreferredWaterCurrentStartMetresPerSec;
            double speedSpan = m_dPreferredWaterCurrentSpanMetresPerSec;

            if (DisplayUnits.CurrentSpeedUnits == UnitValue.MetresPerSecond)
            {
                speedStart = m_dPreferredWaterCurrentStartMetresPerSec;
                speedSpan = m_dPreferredWaterCurrentSpanMetresPerSec;
            }
            else
            {
                speedStart = m_dPreferredWaterCurrentStartFeetPerSec;
                speedSpan = m_dPreferredWaterCurrentSpanFeetPerSec;
            }

            // Existing channels are removed first, so repeated calls never stack duplicate
            // channels in the attitude view ports.
            AttitudePViewPort.RemoveAllChannels();
            AttitudeQViewPort.RemoveAllChannels();

            // Each beacon adds one item to all four lists at the end of the same iteration. Index
            // i therefore refers to the same beacon in every channel, and the bullseye rebuilds
            // pair P and Q items by that index.
            List<IReferenceFrame> iRFs = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);

            List<GraphingChannelItemXY> attitudePsFields = new List<GraphingChannelItemXY>();
            List<GraphingChannelItemXY> attitudeQsFields = new List<GraphingChannelItemXY>();
            List<GraphingChannelItemXY> waterCurrentPsFields = new List<GraphingChannelItemXY>();
            List<GraphingChannelItemXY> waterCurrentQsFields = new List<GraphingChannelItemXY>();

            // Tracks the last beacon in the list with a depth that is not NaN. After the loop the
            // guide is moved to that depth.
            double depthValue = 0.0;

            foreach (IReferenceFrame iRF in iRFs)
            {
                try
                {
                    string displayName = iRF.GetName();

                    ReferenceFrameUID uid = iRF.GetUID();

                    IDeviceReferenceFrame iDRF = iRF as IDeviceReferenceFrame;


                    // depth
                    double displayDepth = iDRF.GetRiserProfilingManuaDepthEnabled() ? iDRF.GetRiserProfilingManuaDepth() : iDRF.GetBeaconLastSensorReadingDepth();
                    // Items still get NaN depths, but a NaN depth is never chosen as the guide
                    // position.
                    if (!double.IsNaN(displayDepth))
                    {
                        depthValue = displayDepth;
                    }

                    // pitch / roll
                    double rollQCorrected;
                    double pitchPCorrected;
                    GetRotatedAndCorrectedPitchRoll(iDRF, out rollQCorrected, out pitchPCorrected);

                    // water current
                    double dWaterCurrentP = 0;
                    double dWaterCurrentQ = 0;
                    AquadoppResolver.Status status;

                    // Beacons without a HeadingSpeedBattery sensor keep zero current and get
                    // NotAvailable status. Their bars therefore show zero, labelled with that
                    // status text.
                    if (BeaconHasCurrentMeter(iDRF))
                    {
                        GetRotatedWaterCurrentData(iDRF, out dWaterCurrentP, out dWaterCurrentQ, out status);
                    }
                    else
                    {
                        status = AquadoppResolver.Status.NotAvailable;
                    }

                    string statusDesciption = AquadoppResolver.GetStatusDescription(status);

                    attitudePsFields.Add(
                        new GraphingChannelItemXY(uid, displayName, pitchPCorrected, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, displayDepth), statusDesciption));
                    attitudeQsFields.Add(
                        new GraphingChannelItemXY(uid, displayName, rollQCorrected, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, displayDepth), statusDesciption));
                    // Water current components are divided by 1000 before conversion to the
                    // display speed unit. Depth uses the same distance conversion as the attitude
                    // items, so Y values match across channels.
                    waterCurrentPsFields.Add(
                        new GraphingChannelItemXY(uid, displayName, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Speed, dWaterCurrentP / 1000.0), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, displayDepth), statusDesciption));
                    waterCurrentQsFields.Add(
                        new GraphingChannelItemXY(uid, displayName, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Speed, dWaterCurrentQ / 1000.0), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, displayDepth), statusDesciption));
                }
                catch (Exception e) 
                {
                    WindowsEvent.Log(e);
                }
            }

            // The threshold angle becomes symmetric upper and lower alarm limits on both attitude
            // channels, enabled by bAlarm. UpdateAttitudeBullseyeView later copies the upper limit
            // and its visibility into the bullseye.
            double threshold = m_ReferenceFrameManager.GetRiserProfilingThresholdAngle();
            bool bAlarm = m_ReferenceFrameManager.GetRiserProfilingThresholdEnabled();

            // Scale colours are reapplied on every rebuild: the depth scale gets the grid-line
            // colour, the attitude scales the attitude colour and the water current scales the
            // water current colour.
            Color colourPitch = ApplicationColours.Scheme.RiserProfileAttitudeColor;
            Color colourWaterCurrent = ApplicationColours.Scheme.RiserProfileWaterCurrentColor;
            Color colourHighlight = ApplicationColours.Scheme.RiserProfileSelectionColor;
            Color colourScaleMajorGridLines = ApplicationColours.Scheme.NavTextInfoLineLabelColour;

            m_BullseyeJoiningLineControl.ForeColor = ApplicationColours.Scheme.SplitterColor;
            m_ElbowLine.ForeColor = ApplicationColours.Scheme.SplitterColor;

            m_DepthScale.GuideColor = ApplicationColours.Scheme.SplitterColor;

            DepthScale.ScaleLinesColor = colourScaleMajorGridLines;
            AttitudePScale.ScaleLinesColor = colourPitch;
            AttitudeQScale.ScaleLinesColor = colourPitch;
            WaterCurrentPScale.ScaleLinesColor = colourWaterCurrent;
            WaterCurrentQScale.ScaleLinesColor = colourWaterCurrent;

            DepthScale.ScaleTextColor = colourScaleMajorGridLines;
            AttitudePScale.ScaleTextColor = colourPitch;
            AttitudeQScale.ScaleTextColor = colourPitch;
            WaterCurrentPScale.ScaleTextColor = colourWaterCurrent;
            WaterCurrentQScale.ScaleTextColor = colourWaterCurrent;

            try
            {
                // Each channel is created in its own try, so a failure in one leaves the others
                // plotted. Both attitude channels use the shared DepthScale as their vertical
                // axis.
                DepthScale.ForeColor = colourPitch;

                // attitude p
                GraphingChannelXY attitudePChannel = new GraphingChannelXY(
                    GraphingChannelXY.Content.AttitudeP, true, true, true, true, true, "AttitudeP", 2, colourPitch, colourPitch,
                    colourHighlight, 3, GraphingChannelXY.Style.Markers, Orientation.Horizontal, 20, bAlarm, (float)threshold, (float)-threshold,
                    AttitudePScale, DepthScale, -1, 2, 0, 0, true, false);

                attitudePChannel.AddRange(attitudePsFields);
                AttitudePViewPort.AddChannel(attitudePChannel);
                AttitudePViewPort.GridVisible = true;
            }
            catch (Exception e) 
            {
                WindowsEvent.Log(e);
            }

            try
            {
                // attitude q
                GraphingChannelXY attitudeQChannel = new GraphingChannelXY(
                    GraphingChannelXY.Content.AttitudeQ, true, true, true, true, true, "AttitudeQ", 2, colourPitch, colourPitch,
                    colourHighlight, 3, GraphingChannelXY.Style.Markers, Orientation.Horizontal, 20, bAlarm, (float)threshold, (float)-threshold,
                    AttitudeQScale, DepthScale, -1, 2, 0, 0, true, false);

                attitudeQChannel.AddRange(attitudeQsFields);
                AttitudeQViewPort.AddChannel(attitudeQChannel);
                AttitudeQViewPort.GridVisible = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            try
            {
                // water current p
                GraphingChannelXY waterCurrentPChannel = new GraphingChannelXY(
                    GraphingChannelXY.Content.WaterCurrentP, true, false, true, true, false, "WaterCurrentP", 2, colourWaterCurrent, colourWaterCurrent,
                    colourHighlight, 3, GraphingChannelXY.Style.Bars, Orientation.Horizontal, 6, false, 0, 0,
                    WaterCurrentPScale, DepthScale, speedStart, speedSpan, 0, 0, true, false);

                waterCurrentPChannel.AddRange(waterCurrentPsFields);
                AttitudePViewPort.AddChannel(waterCurrentPChannel);
            }
            catch (Exception e) 
            {
                WindowsEvent.Log(e);
            }

            try
            {
                // water current q
                GraphingChannelXY waterCurrentQChannel = new GraphingChannelXY(
                    GraphingChannelXY.Content.WaterCurrentQ, true, false, true, true, false, "WaterCurrentQ", 2, colourWaterCurrent, colourWaterCurrent,
                    colourHighlight, 3, GraphingChannelXY.Style.Bars, Orientation.Horizontal, 6, false, 0, 0,
                    WaterCurrentQScale, DepthScale, speedStart, speedSpan, 0, 0, true, false);

                waterCurrentQChannel.AddRange(waterCurrentQsFields);
                AttitudeQViewPort.AddChannel(waterCurrentQChannel);
            }
            catch (Exception e) 
            {
                WindowsEvent.Log(e);
            }

            try
            {
                AttitudePViewPort.SmoothingMode = SmoothingMode.AntiAlias;
                AttitudeQViewPort.SmoothingMode = SmoothingMode.AntiAlias;
                // The guide is moved to the last valid depth and replayed, so the elbow line and
                // bullseyes match the new channels. Only the main depth scale handler is called
                // here.
                m_DepthScale.GuideUnits = DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, depthValue);

                // trigger a redraw of the guides now all the info is to hand
                ScaleChangedEventArgs sea = new ScaleChangedEventArgs(
                    ScaleChangeReason.GuideMoved);
                sea.GuideClientPixelPosition = m_DepthScale.GetGuideClientPixelPosition();
                sea.GuideValueUnits = m_DepthScale.GuideUnits;
                m_DepthScale_ScaleChangedEvent(this, sea);

                AttitudePViewPort.ZoomToFit(m_bZoomToFit, true);
                AttitudeQViewPort.ZoomToFit(m_bZoomToFit, true);
            }
            catch (Exception e) 
            { 
                WindowsEvent.Log(e); 
            }
        }

        /// <summary>
        /// Rebuilds the single temperature channel against the profile depth scale, converting
        /// temperature and depth to display units. Temperature items carry an empty status.
        /// </summary>
        public void PopulateTemperatureGraph()
        {

            double tempStart = 0;
            double tempSpan = 4000;


            // Any unit other than Celsius takes the Fahrenheit window.
            if (DisplayUnits.CurrentTemperatureUnits == UnitValue.Celsius)
            {
                tempStart = m_dPreferredTemperatureStartCelsius;
                tempSpan = m_dPreferredTemperatureSpanCelsius;
            }
            else
            {
                tempStart = m_dPreferredTemperatureStartFarenheit;
                tempSpan = m_dPreferredTemperatureSpanFarenheit;
            }

            // Clears the old channel first, so repeated calls do not add duplicates.
            TemperatureViewPort.RemoveAllChannels();

            List<IReferenceFrame> iRFs = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);

            List<GraphingChannelItemXY> temperatureFields = new List<GraphingChannelItemXY>();


            foreach (IReferenceFrame iRF in iRFs)
            {
                try
                {
                    string displayName = iRF.GetName();

                    ReferenceFrameUID uid = iRF.GetUID();

                    IDeviceReferenceFrame iDRF = iRF as IDeviceReferenceFrame;

                    double displayDepth = iDRF.GetRiserProfilingManuaDepthEnabled() ? iDRF.GetRiserProfilingManuaDepth() : iDRF.GetBeaconLastSensorReadingDepth();
                    double displayTemperature = iDRF.GetBeaconLastSensorReadingTemperature();

                    temperatureFields.Add(
                        new GraphingChannelItemXY(uid, displayName, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Temperature, displayTemperature), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, displayDepth), ""));


                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }

            Color colourPitch = ApplicationColours.Scheme.RiserProfileWaterCurrentColor;
            Color colourHighlight = ApplicationColours.Scheme.RiserProfileSelectionColor;

            ProfileDepthScale.ScaleLinesColor = colourPitch;
            ProfileDepthScale.ScaleTextColor = colourPitch;

            TemperatureScale.ScaleLinesColor = colourPitch;
            TemperatureScale.ScaleTextColor = colourPitch;



            try
            {
                // temperature
                GraphingChannelXY temperatureChannel = new GraphingChannelXY(
                    GraphingChannelXY.Content.Temperature, true, true, true, false, true, "Temperature", 2, colourPitch, colourPitch,
                    colourHighlight, 3, GraphingChannelXY.Style.Lines, Orientation.Horizontal, 20, false, 0, 0,
                    TemperatureScale, ProfileDepthScale, tempStart, tempSpan, 0, 1, true, false);

                temperatureChannel.AddRange(temperatureFields);
                TemperatureViewPort.AddChannel(temperatureChannel);
                TemperatureViewPort.GridVisible = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            
            try
            {
                TemperatureViewPort.SmoothingMode = SmoothingMode.AntiAlias;
                TemperatureViewPort.ZoomToFit(m_bZoomToFit, true);
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }
            
        }

        /// <summary>
        /// Clears both profile channels, then computes the profile. When CalculateProfile yields
        /// null, both view ports are left empty. That happens with fewer than two usable beacons or
        /// two neighbours at the same depth.
        /// </summary>
        public void PopulateProfileGraph()
        {
            double profileStart = m_dPreferredDeviationStartMetres;
            double profileSpan = m_dPreferredDeviationSpanMetres;

            if (DisplayUnits.CurrentDistanceUnits == UnitValue.Metres)
            {
                profileStart = m_dPreferredDeviationStartMetres;
                profileSpan = m_dPreferredDeviationSpanMetres;
            }
            else
            {
                profileStart = m_dPreferredDeviationStartFeet;
                profileSpan = m_dPreferredDeviationSpanFeet;
            }

            ProfilePViewPort.RemoveAllChannels();
            ProfileQViewPort.RemoveAllChannels();

            List<IReferenceFrame> iRFs = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);

            List<GraphingChannelItemXY> profilePsFields = new List<GraphingChannelItemXY>();
            List<GraphingChannelItemXY> profileQsFields = new List<GraphingChannelItemXY>();

            List<RPSNode> iRNs = null;

            // CalculateProfile reads the beacons itself, so the list fetched above does not feed
            // the profile items.
            CalculateProfile(out iRNs);

            if (iRNs == null)
            {
                return;
            }

            double threshold = m_ReferenceFrameManager.GetRiserProfilingThresholdAngle();
            bool bAlarm = m_ReferenceFrameManager.GetRiserProfilingThresholdEnabled();

            // Output nodes interleave plane points and beacons. Every node becomes an item, so the
            // plotted lines run through both. Plane points have no UID and an empty name.
            foreach (RPSNode iRN in iRNs)
            {
                try
                {
                    GraphingChannelItemXY profileP = null;
                    GraphingChannelItemXY profileQ = null;

                    if (iRN is BeaconNode)
                    {
                        BeaconNode bn = iRN as BeaconNode;
                        // P deviation uses the node's Y, Q deviation uses its X, and depth is the
                        // negated Z, all converted to display distance units.
                        profileP = new GraphingChannelItemXY(bn.UID, bn.Name, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, iRN.Position.Y), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, -iRN.Position.Z), "");
                        profileQ = new GraphingChannelItemXY(bn.UID, bn.Name, DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, iRN.Position.X), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, -iRN.Position.Z), "");

                        // The alarm uses the beacons' offset-corrected pitch and roll from
                        // CalculateProfile. Example: threshold 2, pitch 1.5 and roll -2.5; |-2.5|
                        // > 2, so both items are set to the alarm state.
                        if (bAlarm && (Math.Abs(bn.Pitch) > threshold || Math.Abs(bn.Roll) > threshold))
                        {
                            profileP.ItemState = GraphingChannelItemXY.State.Alarm;
                            profileQ.ItemState = GraphingChannelItemXY.State.Alarm;
                        }
                    }
                    else
                    {
                        profileP = new GraphingChannelItemXY(null, "", DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, iRN.Position.Y), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, -iRN.Position.Z), "");
                        profileQ = new GraphingChannelItemXY(null, "", DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, iRN.Position.X), DisplayUnits.ConvertInternalToDisplayValue(UnitType.Distance, -iRN.Position.Z), "");
                    }

                    profilePsFields.Add(profileP);
                    profileQsFields.Add(profileQ);
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }

            Color colourPitch = ApplicationColours.Scheme.RiserProfileWaterCurrentColor;
            Color colourHighlight = ApplicationColours.Scheme.RiserProfileSelectionColor;
            Color colourScaleMajorGridLines = ApplicationColours.Scheme.NavTextInfoLineLabelColour;

            ProfileDepthScale.ScaleLinesColor = colourScaleMajorGridLines;
            ProfilePScale.ScaleLinesColor = colourPitch;
            ProfileQScale.ScaleLinesColor = colourPitch;

            ProfileDepthScale.ScaleTextColor = colourScaleMajorGridLines;
            ProfilePScale.ScaleTextColor = colourPitch;
            ProfileQScale.ScaleTextColor = colourPitch;

            // Each profile channel is built in its own try against the profile depth scale, with
            // the deviation window chosen above.
            try
            {
                DepthScale.ForeColor = colourPitch;

                // profile p
                GraphingChannelXY profilePpsChannel = new GraphingChannelXY(
                    GraphingChannelXY.Content.ProfileP, true, true, true, true, true, "ProfileP", 3, colourPitch, colourPitch,
                    colourHighlight, 5, GraphingChannelXY.Style.Lines, Orientation.Horizontal, 20, false, 0, 0,
                    ProfilePScale, ProfileDepthScale, profileStart, profileSpan, 0, 0, true, false);

                profilePpsChannel.AddRange(profilePsFields);
                ProfilePViewPort.AddChannel(profilePpsChannel);
                ProfilePViewPort.GridVisible = true;
            }
            catch (Exception e) 
            {
                WindowsEvent.Log(e);
            }
            

            try
            {
                // profile q
                GraphingChannelXY profileQpsChannel = new GraphingChannelXY(
                    GraphingChannelXY.Content.ProfileQ, true, true, true, true, true, "ProfileQ", 3, colourPitch, colourPitch,
                    colourHighlight, 5, GraphingChannelXY.Style.Lines, Orientation.Horizontal, 20, false, 0, 0,
                    ProfileQScale, ProfileDepthScale, profileStart, profileSpan, 0, 0, true, false);

                profileQpsChannel.AddRange(profileQsFields);
                ProfileQViewPort.AddChannel(profileQpsChannel);
                ProfileQViewPort.GridVisible = true;
            }
            catch (Exception e)
            {
                WindowsEvent.Log(e);
            }

            try
            {
                ProfilePViewPort.SmoothingMode = SmoothingMode.AntiAlias;
                ProfileQViewPort.SmoothingMode = SmoothingMode.AntiAlias;
                ProfilePViewPort.ZoomToFit(m_bZoomToFit, true);
                ProfileQViewPort.ZoomToFit(m_bZoomToFit, true);
            }
            catch (Exception e) 
            { 
                WindowsEvent.Log(e); 
            }
        }

        /// <summary>
        /// Helper method to create a solid colour brush from the drawing objects Coilour
        /// </summary>
        /// <param name="dwgColour">Colour to crerate an SolidColorBrush from.</param>
        /// <param name="transparency"> Transparancy levels 0 > fully transparant, 255 > fully opaque</param>
        /// <returns> A new SolidColourBrush </returns>
        private SolidColorBrush GetSolidBrushFromDrawingColor(Color dwgColor, byte transparency)
        {
            // WPF colours take an explicit alpha, so the drawing colour's own alpha is replaced by
            // the transparency argument.
            return new SolidColorBrush(System.Windows.Media.Color.FromArgb(transparency, dwgColor.R, dwgColor.G, dwgColor.B));
        }

        /// <summary>
        /// Rescales a roll/pitch pair so its magnitude becomes the tilt angle obtained when the two
        /// angles' sines are taken as horizontal components; the direction stays the same. Example:
        /// roll 30 and pitch 40 have magnitude 50. Their sines, 0.5 and 0.643, give squares summing
        /// to 0.663. The cosine sqrt(0.337) = 0.580 gives an angle of 54.5°, so both values scale
        /// by 1.09, to 32.7 and 43.6.
        /// </summary>
        private void CorrectRollPitchForDataWellianSensorConvention(ref double dRollDegrees, ref double dPitchDegrees)
        {
            double dRollPitchMagnitude = Math.Sqrt(dRollDegrees * dRollDegrees + dPitchDegrees * dPitchDegrees);

            double dSinOfRollRad = Math.Sin(dRollDegrees * Math.PI / 180);
            double dSinOfPitchRad = Math.Sin(dPitchDegrees * Math.PI / 180);

            double dSquareOfXYSinMagnitude = dSinOfRollRad * dSinOfRollRad + dSinOfPitchRad * dSinOfPitchRad;

            double dCosineOfTotalRad = 0;

            // A sum of squared sines above 1 has no real cosine, so the tilt is capped at 90°. For
            // example, roll 60 and pitch 60 give 0.75 + 0.75 = 1.5.
            if (dSquareOfXYSinMagnitude > 1.0)
            {
                dCosineOfTotalRad = 0;
            }
            else
            {
                dCosineOfTotalRad = Math.Sqrt(1.0 - dSquareOfXYSinMagnitude);
            }

            double dCorrectedMagnitude = 180 * Math.Acos(dCosineOfTotalRad) / Math.PI;

            // A zero input has no direction, so both outputs are set to zero instead of dividing
            // by zero.
            if (dRollPitchMagnitude > 0)
            {
                dRollDegrees = dRollDegrees * (dCorrectedMagnitude / dRollPitchMagnitude);
                dPitchDegrees = dPitchDegrees * (dCorrectedMagnitude / dRollPitchMagnitude);
            }
            else
            {
                dRollDegrees = 0;
                dPitchDegrees = 0;
            }
        }
        /// <summary>
        /// Picks the attitude item whose depth is nearest the guide value and builds bullseye
        /// objects for it, and also for all other beacons when show-all is on. It replaces the
        /// bullseye content only if the list changed, then marks the chosen item highlighted in
        /// both attitude graphs.
        /// </summary>
        private void UpdateAttitudeBullseyeView(double dDepth)
        {
            // get viewports
            GraphingChannelXY attitudePViewPort = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.AttitudeP);
            GraphingChannelXY attitudeQViewPort = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.AttitudeQ);

            if (attitudePViewPort != null && attitudeQViewPort != null)
            {
                // The alarm ring follows the P channel's upper threshold and threshold visibility,
                // set in PopulateAttitudeWaterCurrentGraph.
                m_WpfPitchRollBullseyeControl.AlarmThreshold = attitudePViewPort.AlarmThresholdUpper;
                m_WpfPitchRollBullseyeControl.AlarmVisible = attitudePViewPort.AlarmThresholdsVisible;

                // find corresponding value at that depth
                double valueClosestDelta = double.MaxValue;
                int valueClosestIndex = -1;

                // Nearest-depth search with a strict less-than, so on equal distance the earlier
                // item wins. An empty channel leaves the index at -1, and no bullseye or highlight
                // changes follow.
                for (int i = 0; i < attitudePViewPort.Count; i++)
                {
                    GraphingChannelItemXY item = attitudePViewPort[i];
                    double delta = Math.Abs(item.Y - dDepth);
                    if (delta < valueClosestDelta)
                    {
                        valueClosestDelta = delta;

                        ReferenceFrameUID uid = item.UID;
                        valueClosestIndex = i;
                    }
                }

                // create bullseye list            
                if (valueClosestIndex != -1)
                {
                    // add to bullseye
                    List<WpfRiserBullseyeControl.BullseyeObject> bullseyeObjects = new List<WpfRiserBullseyeControl.BullseyeObject>();

                    // add non highlighted bullseyes first
                    if (m_bShowAllOnTopViews)
                    {
                        for (int i = 0; i < attitudePViewPort.Count; i++)
                        {
                            GraphingChannelItemXY item = attitudePViewPort[i];

                            if (i != valueClosestIndex)
                            {
                                // Q and P items are paired by index, which relies on both channels
                                // having been filled in the same beacon order.
                                GraphingChannelItemXY attitudeQItem = attitudeQViewPort[i];
                                GraphingChannelItemXY attitudePItem = attitudePViewPort[i];

                                double x = attitudeQItem.X;
                                double y = attitudePItem.X;

                                // Beacons other than the selected one are drawn smaller: size 7
                                // against 11 for the selected beacon. Their x is roll Q and y is
                                // negated pitch P.
                                bullseyeObjects.Add(new WpfRiserBullseyeControl.BullseyeObject(
                                    attitudeQItem.UID, attitudeQItem.Name, false, attitudePViewPort.LabelColor, attitudePViewPort.GraphColor, attitudePViewPort.HighlightGraphColor,
                                    attitudePViewPort.HighlightGraphColor, attitudeQItem.Y, x, -y, 7, 1, 1, false));
                            }
                        }
                    }

                    // add highlighted bullseye LAST as data is plotted in order
                    GraphingChannelItemXY attitudeQItem1 = attitudeQViewPort[valueClosestIndex];

                    GraphingChannelItemXY attitudePItem1 = attitudePViewPort[valueClosestIndex];
                    double x1 = attitudeQItem1.X;
                    double y1 = attitudePItem1.X;

                    bullseyeObjects.Add(new WpfRiserBullseyeControl.BullseyeObject(
                        attitudeQItem1.UID, attitudeQItem1.Name, true, attitudePViewPort.LabelColor, attitudePViewPort.GraphColor, attitudePViewPort.HighlightGraphColor,
                        attitudePViewPort.HighlightGraphColor, attitudeQItem1.Y, x1, -y1, 11, 1, 1, false));

                    // Comparing with the current content avoids clearing and re-adding WPF objects
                    // on every guide replay when nothing has changed.
                    List<WpfRiserBullseyeControl.BullseyeObject> existingBullseyeObjects = m_WpfPitchRollBullseyeControl.GetBullseyeObjects();
                    if (!BullseyeListsIdentical(existingBullseyeObjects, bullseyeObjects))
                    {
                        m_WpfPitchRollBullseyeControl.RemoveAllBullseyeObjects();
                        m_WpfPitchRollBullseyeControl.AddBullseyeObjects(bullseyeObjects);
                    }

                    // update highlighted items
                    for (int i = 0; i < attitudePViewPort.Count; i++)
                    {
                        // Highlight flags are set on the matching items of both channels, so the
                        // selected beacon stands out in both attitude graphs.
                        GraphingChannelItemXY item = attitudePViewPort[i];
                        GraphingChannelItemXY item2 = attitudeQViewPort[i];

                        item.Highlighed = (i == valueClosestIndex);
                        item2.Highlighed = item.Highlighed;
                    }
                    m_AttitudeQViewPort.Invalidate();
                    m_AttitudePViewPort.Invalidate();
                }
            }

            // The BOP heading is refreshed on every rebuild once the manager is known. Before
            // Subscribe the manager is null and this step is skipped.
            if (m_ReferenceFrameManager != null)
            {
                m_WpfPitchRollBullseyeControl.UpdateBopHeading(m_ReferenceFrameManager.GetPhysicalBOPHeading());
            }
        }

        /// <summary>
        /// Water current counterpart of the attitude rebuild. It uses the same nearest-depth
        /// choice, but points with NaN components are left out and no highlight flags are set. The
        /// selection is reported through WaterCurrentSelectionChangedEvent.
        /// </summary>
        private void UpdateWaterCurrentBullseyeView(double dDepth)
        {
            // get viewports
            GraphingChannelXY wcPViewPort = m_AttitudePViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentP);
            GraphingChannelXY wcQViewPort = m_AttitudeQViewPort.GetChannel(GraphingChannelXY.Content.WaterCurrentQ);

            if (wcPViewPort != null && wcQViewPort != null)
            {
                // find corresponding value at that depth
                double valueClosestDelta = double.MaxValue;
                int valueClosestIndex = -1;

                for (int i = 0; i < wcPViewPort.Count; i++)
                {
                    GraphingChannelItemXY item = wcPViewPort[i];
                    double delta = Math.Abs(item.Y - dDepth);
                    if (delta < valueClosestDelta)
                    {
                        valueClosestDelta = delta;
                        ReferenceFrameUID uid = item.UID;
                        valueClosestIndex = i;
                    }
                }

                // create bullseye list            
                if (valueClosestIndex != -1)
                {
                    // add to bullseye
                    List<WpfRiserBullseyeControl.BullseyeObject> bullseyeObjects = new List<WpfRiserBullseyeControl.BullseyeObject>();

                    // add non highlighted bullseyes first
                    if (m_bShowAllOnTopViews)
                    {
                        for (int i = 0; i < wcPViewPort.Count; i++)
                        {
                            GraphingChannelItemXY item = wcPViewPort[i];

                            if (i != valueClosestIndex)
                            {
                                GraphingChannelItemXY wcQItem = wcQViewPort[i];
                                GraphingChannelItemXY wcPItem = wcPViewPort[i];

                                // A NaN component gives no position, so such beacons are left off
                                // the top view.
                                if (!Double.IsNaN(wcQItem.X) && !Double.IsNaN(wcPItem.X))
                                {
                                    bullseyeObjects.Add(new WpfRiserBullseyeControl.BullseyeObject(
                                        wcQItem.UID, wcQItem.Name, false, wcPViewPort.LabelColor, wcPViewPort.GraphColor, wcPViewPort.HighlightGraphColor,
                                        wcPViewPort.HighlightGraphColor, wcQItem.Y, wcQItem.X, -wcPItem.X, 6, 1, 1, true));
                                }
                            }
                        }
                    }

                    // add highlighted bullseye LAST as data is plotted in order
                    GraphingChannelItemXY wcQItem1 = wcQViewPort[valueClosestIndex];
                    GraphingChannelItemXY wcPItem1 = wcPViewPort[valueClosestIndex];

                    // The selected beacon's point is also dropped when either component is NaN,
                    // leaving only the other beacons in show-all mode.
                    if (!Double.IsNaN(wcQItem1.X) && !Double.IsNaN(wcPItem1.X))
                    {
                        bullseyeObjects.Add(new WpfRiserBullseyeControl.BullseyeObject(
                            wcQItem1.UID, wcQItem1.Name, true, wcPViewPort.LabelColor, wcPViewPort.GraphColor, wcPViewPort.HighlightGraphColor,
                            wcPViewPort.HighlightGraphColor, wcQItem1.Y, wcQItem1.X, -wcPItem1.X, 6, 1, 1, true));
                    }

                    // Reported even when the selected beacon's point was dropped for NaN, using
                    // its name and status text.
                    if (WaterCurrentSelectionChangedEvent != null)
                    {
                        WaterCurrentSelectionChangedEvent(wcQItem1.Name, wcQItem1.Status);
                    }

                    List<WpfRiserBullseyeControl.BullseyeObject> existingBullseyeObjects = m_WpfWaterCurrentBullseyeControl.GetBullseyeObjects();
                    if (!BullseyeListsIdentical(existingBullseyeObjects, bullseyeObjects))
                    {
                        m_WpfWaterCurrentBullseyeControl.RemoveAllBullseyeObjects();
                        m_WpfWaterCurrentBullseyeControl.AddBullseyeObjects(bullseyeObjects);
                    }

                }
            }

            if (m_ReferenceFrameManager != null)
            {
                m_WpfWaterCurrentBullseyeControl.UpdateBopHeading(m_ReferenceFrameManager.GetPhysicalBOPHeading());
            }
        }


        /// <summary>
        /// Order-sensitive comparison through BullseyeObject.Equals; lists of different length
        /// differ at once. Example: the same two objects in swapped order count as different.
        /// </summary>
        private bool BullseyeListsIdentical(List<WpfRiserBullseyeControl.BullseyeObject> listA, List<WpfRiserBullseyeControl.BullseyeObject> listB)
        {
            if (listA.Count != listB.Count)
            {
                return false;
            }

            bool bIdentical = true;

            for (int i = 0; i < listA.Count; i++)
            {
                if (!listA[i].Equals(listB[i]))
                {
                    bIdentical = false;
                    break;
                }
            }

            return bIdentical;
        }


        /// <summary>
        /// Produces the displayed roll Q and pitch P. It subtracts the configured offsets, applies
        /// the DataWellian correction, then rotates the vector by the beacon-to-riser plus
        /// riser-to-BOP heading offsets. If any reading or offset is NaN, both values start at zero
        /// and stay zero after the rotation.
        /// </summary>
        private void GetRotatedAndCorrectedPitchRoll(IDeviceReferenceFrame iDRF, out double dRollQCorrected, out double dPitchPCorrected)
        {
            // pitch / roll            
            dRollQCorrected = 0;
            dPitchPCorrected = 0;

            double dPitch = iDRF.GetBeaconLastSensorReadingPitch();
            double dPitchOffset = iDRF.GetRiserProfilingPitchOffset();
            double dRoll = iDRF.GetBeaconLastSensorReadingRoll();
            double dRollOffset = iDRF.GetRiserProfilingRollOffset();

            if (!double.IsNaN(dPitch) && !double.IsNaN(dPitchOffset) && !double.IsNaN(dRoll) && !double.IsNaN(dRollOffset))
            {
                dPitchPCorrected = dPitch - dPitchOffset;
                dRollQCorrected = dRoll - dRollOffset;
                CorrectRollPitchForDataWellianSensorConvention(ref dRollQCorrected, ref dPitchPCorrected);
            }

            // rotated for heading
            double dTotalAngle = Math.Sqrt(dRollQCorrected * dRollQCorrected + dPitchPCorrected * dPitchPCorrected);

            // The vector's angle is measured from the Q axis toward P, and adding the offset
            // rotates it. Example: Q 1 and P 0 with a total offset of 90°: angle 0 becomes 90°,
            // giving P = 1 and Q = 0.
            double dAngleRad = Math.Atan2(dPitchPCorrected, dRollQCorrected);
            double dHeadingOffset = iDRF.GetRiserProfilingHeadingOffsetToRiser();
            double bopHeading = m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset();

            double totalOffset = dHeadingOffset + bopHeading;

            dAngleRad += (totalOffset * Math.PI / 180.0);

            dPitchPCorrected = dTotalAngle * Math.Sin(dAngleRad);
            dRollQCorrected = dTotalAngle * Math.Cos(dAngleRad);
        }

        /// <summary>
        /// Splits the resolved current into P and Q, using the beacon-to-riser and riser-to-BOP
        /// offsets minus the current's heading. Status starts as Bad and then holds whatever the
        /// frame's call reports. A NaN magnitude, heading or error gives zero components but keeps
        /// that status.
        /// </summary>
        private void GetRotatedWaterCurrentData(IDeviceReferenceFrame iDRF, out double dWaterCurrentP, out double dWaterCurrentQ, out AquadoppResolver.Status status)
        {
            dWaterCurrentP = 0;
            dWaterCurrentQ = 0;
            status = AquadoppResolver.Status.Invalid;

            double dWaterCurrentMagnitude;

            double dWaterCurrentMagnitudeError;

            double dWaterCurrentHeading;
            Observations.WaterCurrentSensorDataCollection wcsdc;

            iDRF.GetRiserProfilingWaterCurrent(
                out dWaterCurrentMagnitude,
                out dWaterCurrentHeading,
                out dWaterCurrentMagnitudeError,
                out status,
                out wcsdc);

            if (double.IsNaN(dWaterCurrentMagnitude) || double.IsNaN(dWaterCurrentHeading) || double.IsNaN(dWaterCurrentMagnitudeError))
            {
                dWaterCurrentP = 0;
                dWaterCurrentQ = 0;
                return;
            }

            // apply the heading offset
            double dDisplayWaterCurrentHeading = (
                iDRF.GetRiserProfilingHeadingOffsetToRiser() +
                m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset() -
                dWaterCurrentHeading + 360.0) % 360.0;

            // Example: zero offsets and a heading of 120 give (0 - 120 + 360) % 360 = 240. P =
            // magnitude × cos 240° = -0.5 × magnitude, and Q = -magnitude × sin 240° = +0.866 ×
            // magnitude.
            dWaterCurrentP = dWaterCurrentMagnitude * Math.Cos(dDisplayWaterCurrentHeading * Math.PI / 180);
            dWaterCurrentQ = -dWaterCurrentMagnitude * Math.Sin(dDisplayWaterCurrentHeading * Math.PI / 180);
        }

        /// <summary>
        /// True when any sensor in the beacon's current settings has type HeadingSpeedBattery; the
        /// loop stops at the first match. The device is looked up by casting the frame UID to a
        /// DeviceUID.
        /// </summary>
        private bool BeaconHasCurrentMeter(IDeviceReferenceFrame iDRF)
        {
            bool bRetVal = false;

            IBeacon iBeacon = m_DeviceProvider.GetDevice(iDRF.GetUID() as DeviceUID) as IBeacon;

            // check for a WCM
            foreach (Ixmebex.DeviceManager.Sensors.SensorData sd in iBeacon.GetCurrentSettings().Sensors)
            {
                if (sd.Sensor == DeviceManager.Sensors.SensorType.CurrentMeter)
                {
                    bRetVal = true;
                    break;
                }
            }
            return bRetVal;
        }

        #region profiling algorithm

        /// <summary>
        /// Builds a 3×3 rotation for one beacon. A tilt matrix whose third column is the tilted
        /// vertical (-yRoll, -xPitch, z) is multiplied on the left by a rotation about the vertical
        /// through the heading. CalculateProfile uses only the product's third column.
        /// </summary>
        private void CalculateTransformMatrix(
            double dPitch, double dRoll, double dHeading,
            out CenterSpace.NMath.Core.DoubleMatrix rTransform)
        {
            rTransform = CenterSpace.NMath.Core.DoubleMatrix.Identity(3);

            CenterSpace.NMath.Core.DoubleMatrix pitchTransform =
                CenterSpace.NMath.Core.DoubleMatrix.Identity(3);

            CenterSpace.NMath.Core.DoubleMatrix headingTransform =
                CenterSpace.NMath.Core.DoubleMatrix.Identity(3);

            // convert degrees to radians
            dPitch *= 0.017453292519943295;
            dRoll *= 0.017453292519943295;
            dHeading *= 0.017453292519943295;

            // yRoll and xPitch are the sines of the tilt angles, taken as the horizontal parts of
            // the tilt vector. z completes the vector to unit length when the squared parts sum to
            // at most 1, and stays 0 otherwise.
            double yRoll = -Math.Sin(dRoll);
            double xPitch = Math.Sin(dPitch);

            double yRollSquared = yRoll * yRoll;
            double xPitchSquared = xPitch * xPitch;

            double xyRollPitchSquared = yRollSquared + xPitchSquared;

            double zRoll_Pitch = 0.0;
            if ((xyRollPitchSquared) <= 1.0)
            {
                zRoll_Pitch = Math.Sqrt(1.0 - xyRollPitchSquared);
            }

            // Dividing by z + 1 gives a rotation that carries (0,0,1) to the tilt vector. Since z
            // is at least 0, the divisor is at least 1. Example: pitch 10° and roll 0 give xPitch
            // 0.174 and z 0.985, so the third column is (0, -0.174, 0.985).
            pitchTransform[0, 0] = 1.0 - (yRollSquared) / (zRoll_Pitch + 1.0);
            pitchTransform[0, 1] = (-yRoll * xPitch) / (zRoll_Pitch + 1.0);
            pitchTransform[0, 2] = -yRoll;

            pitchTransform[1, 0] = (-yRoll * xPitch) / (zRoll_Pitch + 1.0);
            pitchTransform[1, 1] = 1.0 - (xPitchSquared) / (zRoll_Pitch + 1.0);
            pitchTransform[1, 2] = -xPitch;

            pitchTransform[2, 0] = yRoll;
            pitchTransform[2, 1] = xPitch;
            pitchTransform[2, 2] = zRoll_Pitch;

            // calculate heading
            headingTransform[0, 0] = Math.Cos(dHeading);
            headingTransform[0, 1] = Math.Sin(dHeading);

            headingTransform[1, 0] = -Math.Sin(dHeading);
            headingTransform[1, 1] = Math.Cos(dHeading);

            // Heading is applied after tilt. At 90° it maps (0, -0.174, 0.985) to (-0.174, 0,
            // 0.985), moving the lean from the second axis to the first.
            rTransform = CenterSpace.NMath.Core.NMathFunctions.Product(headingTransform, pitchTransform);
        }

        /// <summary>
        /// Builds the riser profile. Each beacon becomes a straight segment along its tilted
        /// vertical, starting where the previous segment crossed a horizontal plane halfway to the
        /// next beacon. Output is null when fewer than two beacons have depths or two neighbours
        /// share a depth; otherwise it interleaves plane points with beacons whose X and Y have
        /// been recomputed.
        /// </summary>
        void CalculateProfile(out List<RPSNode> outputNodes)
        {
            List<IReferenceFrame> iRFs = m_ReferenceFrameManager.GetDepthOrderedRiserBeacons(false);

            outputNodes = null;

            // With fewer than two riser beacons there is no spacing to build planes from, so the
            // output stays null.
            if (iRFs.Count < 2)
            {
                return;
            }

            // STEP 1: Populate input node list with node at position with pitch, roll and heading.
            List<RPSNode> inputNodes = new List<RPSNode>();

            foreach (IReferenceFrame iRF in iRFs)
            {
                try
                {
                    string displayName = iRF.GetName();

                    ReferenceFrameUID uid = iRF.GetUID();

                    IDeviceReferenceFrame iDRF = iRF as IDeviceReferenceFrame;

                    // Beacons with NaN depth are left out. Pitch and roll here are only
                    // offset-corrected, without the DataWellian correction, and fall back to zero
                    // if any input is NaN.
                    double displayDepth = iDRF.GetRiserProfilingManuaDepthEnabled() ? iDRF.GetRiserProfilingManuaDepth() : iDRF.GetBeaconLastSensorReadingDepth();

                    double displayPitch = 0;
                    double displayRoll = 0;

                    double pitch = iDRF.GetBeaconLastSensorReadingPitch();
                    double pitchOffset = iDRF.GetRiserProfilingPitchOffset();
                    double roll = iDRF.GetBeaconLastSensorReadingRoll();
                    double rollOffset = iDRF.GetRiserProfilingRollOffset();

                    if (!Double.IsNaN(pitch) && !Double.IsNaN(pitchOffset) && !Double.IsNaN(roll) && !Double.IsNaN(rollOffset))
                    {
                        displayPitch = pitch - pitchOffset;
                        displayRoll = roll - rollOffset;
                    }

                    // Heading per beacon is its offset to the riser plus the riser-to-BOP offset.
                    // The physical BOP heading is not added here.
                    double displayHeading = iDRF.GetRiserProfilingHeadingOffsetToRiser() + m_ReferenceFrameManager.GetPhysicalRiserToBOPHeadingOffset();

                    if (!Double.IsNaN(displayDepth))
                    {
                        BeaconNode bn = new BeaconNode(uid, displayName, displayPitch, displayRoll, displayHeading, displayDepth);
                        inputNodes.Add(bn);
                    }
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e);
                }
            }


            // STEP 2: Sort nodes from Riser Top to Riser Bottom
            // Sort the input nodes in Z ascending order
            if (inputNodes.Count < 2)
            {
                // Beacons dropped for NaN depth can leave fewer than two nodes, which ends the
                // calculation with a null output.
                return;
            }

            // Order after sorting comes from RPSNodeSorter. The loop below treats list neighbours
            // as depth neighbours.
            inputNodes.Sort(new RPSNodeSorter());

            outputNodes = new List<RPSNode>();

            // plan is the unit vertical (0,0,1). It serves both as the vector rotated into each
            // beacon's direction and as the normal of every horizontal plane.
            CenterSpace.NMath.Core.DoubleMatrix plan = new CenterSpace.NMath.Core.DoubleMatrix(3, 1);
            plan[0, 0] = 0.0;
            plan[1, 0] = 0.0;
            plan[2, 0] = 1.0;

            Point3D ptPrevious = null;

            for (int i = 0; i < inputNodes.Count; i++)
            {
                BeaconNode cnN = inputNodes[i] as BeaconNode;

                double zPlane = double.NaN;

                // determine the transformation for this node
                CenterSpace.NMath.Core.DoubleMatrix transformation = CenterSpace.NMath.Core.DoubleMatrix.Identity(3);
                // Each beacon's direction is the third column of its transform, obtained by
                // multiplying the transform with the unit vertical.
                CalculateTransformMatrix(cnN.Pitch, cnN.Roll, cnN.Heading, out transformation);

                CenterSpace.NMath.Core.DoubleMatrix vector = CenterSpace.NMath.Core.NMathFunctions.Product(transformation, plan);

                // The first beacon's segment starts at X = Y = 0, half a gap beyond it on the side
                // away from its neighbour. Example with Z values 10, 20 and 30: the start is at Z
                // = 10 + (10 - 20) / 2 = 5. The planes then lie at 15, 25 and 30 - (20 - 30) / 2 =
                // 35.
                if (i == 0)
                {
                    // make a node at the surface halfway towards the lower node
                    BeaconNode node1 = inputNodes[i + 1] as BeaconNode;

                    double zHalfDepth = (cnN.Position.Z - node1.Position.Z);

                    // Neighbours closer than 1e-6 in Z leave no plane spacing, so the whole
                    // profile is dropped rather than drawn partially.
                    if (Math.Abs(zHalfDepth) < 0.000001)
                    {
                        outputNodes = null;
                        return;
                    }



                    ptPrevious = new Point3D(0, 0, cnN.Position.Z + zHalfDepth / 2.0f);

                    outputNodes.Add(new RPSNode(ptPrevious));
                }

                // The last beacon has no lower neighbour, so its plane mirrors the previous gap on
                // the far side of it.
                if (i == inputNodes.Count - 1)
                {
                    double zHalfDepth = (inputNodes[i - 1] as BeaconNode).Position.Z - cnN.Position.Z;

                    if (Math.Abs(zHalfDepth) < 0.000001)
                    {
                        outputNodes = null;
                        return;
                    }

                    zPlane = cnN.Position.Z - zHalfDepth / 2.0f;
                }
                else
                {
                    BeaconNode cnN1 = inputNodes[i + 1] as BeaconNode;

                    if (Math.Abs(cnN.Position.Z - cnN1.Position.Z) < 0.000001)
                    {
                        outputNodes = null;
                        return;
                    }

                    // Interior planes sit midway between this beacon and the next.
                    zPlane = (cnN.Position.Z + cnN1.Position.Z) / 2.0f;
                }

                try
                {
                    // The segment runs from the previous plane point along the beacon's direction.
                    // The beacon is placed on it at its own Z, and the segment's crossing with
                    // this beacon's plane becomes the start of the next segment.
                    Line3D inputVector = new Line3D(ptPrevious, new CenterSpace.NMath.Core.DoubleVector(vector.Col(0)));
                    Plane3D plane = new Plane3D(plan.Col(0), new Point3D(0, 0, zPlane));

                    Point3D ptPointOnPlane = plane.Intersection(inputVector);
                    Point3D ptPointOnVector = inputVector.PointOnLineFromZ(cnN.Position.Z);

                    cnN.Position = ptPointOnVector;

                    outputNodes.Add(cnN);
                    outputNodes.Add(new RPSNode(ptPointOnPlane));

                    ptPrevious = ptPointOnPlane;
                }
                catch (Exception e)
                {
                    WindowsEvent.Log(e, "Beacon=" + cnN.Name + " ptPrev=" + (ptPrevious != null ? ptPrevious.ToString() : "null"));
                }
            }
        }
        #endregion

    }
}
