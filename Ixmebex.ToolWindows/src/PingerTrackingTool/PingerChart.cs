/*
 * Wraps a D2D chart in a user control that plots one pinger against a transceiver fixed at the
 * origin. InitializeComponent applies designer defaults. OnLoad then initializes the chart,
 * overrides several of those defaults for a north-up polar view, and adds the two objects with ids
 * 1 and 2. UpdatePosition later moves object 2 and rescales, so it depends on OnLoad having
 * already added those ids.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Ixmebex.UI;


namespace PingerTrackingTool
{
    public class PingerChart: UserControl
    {
        #region Construction, Initalisation & Finalisation

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private D2DChartCore m_PingerLocationChart;

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_PingerLocationChart = new D2DChartCore(this.components);
            this.SuspendLayout();
            //
            // PingerChart
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PingerChart";
            this.Size = new System.Drawing.Size(487, 430);
            this.ResumeLayout(false);

            #region Setup D2D Chart

            m_PingerLocationChart.AllowPanning = true;
            this.m_PingerLocationChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PingerLocationChart.Bannermessage = "";
            this.m_PingerLocationChart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_PingerLocationChart.BottomLeftData = "";
            this.m_PingerLocationChart.BottomLeftInfoTextDataFontHeight = 48F;
            this.m_PingerLocationChart.BottomLeftInfoTextLabelFontHeight = 18F;
            this.m_PingerLocationChart.BottomLeftLabel = "";
            this.m_PingerLocationChart.BottomRightData = "";
            this.m_PingerLocationChart.BottomRightInfoTextDataFontHeight = 48F;
            this.m_PingerLocationChart.BottomRightInfoTextLabelFontHeight = 18F;
            this.m_PingerLocationChart.BottomRightLabel = "";
            this.m_PingerLocationChart.ChartOrientation = Ixmebex.UI.ChartOrientation.ShipBowUp;
            this.m_PingerLocationChart.GridStyle = Ixmebex.UI.GridStyle.NoGrid;
            this.m_PingerLocationChart.HighQualityRendering = true;
            this.m_PingerLocationChart.InteractionMode = Ixmebex.UI.UIMode.Normal;
            this.m_PingerLocationChart.Location = new System.Drawing.Point(74, 2);
            this.m_PingerLocationChart.MaximumHistoryForAllObjects = 200;
            this.m_PingerLocationChart.MaxSliderRange = 15000;
            this.m_PingerLocationChart.MinObjectSpanMetresWhenZoomingToFit = 10D;
            this.m_PingerLocationChart.Name = "m_PingerLocationChart";
            this.m_PingerLocationChart.PinnedObject = ((long)(-1));
            this.m_PingerLocationChart.SelectedRunLineCount = 8;
            this.m_PingerLocationChart.SelectedRunLineSpacingMetres = 20D;
            this.m_PingerLocationChart.SelectedRunLineType = Ixmebex.UI.RunLineType.Standard;
            this.m_PingerLocationChart.ShowAcousticPaths = true;
            this.m_PingerLocationChart.ShowAnimatedAcousticPaths = true;
            this.m_PingerLocationChart.ShowBackdrop = true;
            this.m_PingerLocationChart.ShowBannerMessage = true;
            this.m_PingerLocationChart.ShowBeaconLabels = true;
            this.m_PingerLocationChart.ShowCalibratingBeaconAnimation = true;
            this.m_PingerLocationChart.ShowCourseMadeGoodArrows = false;
            this.m_PingerLocationChart.ShowCurvedAcousticPaths = false;
            this.m_PingerLocationChart.ShowErrorEllipses = true;
            this.m_PingerLocationChart.ShowFixPoints = true;
            this.m_PingerLocationChart.ShowHeadingArrows = true;
            this.m_PingerLocationChart.ShowHistory = true;
            this.m_PingerLocationChart.ShowInfoText = true;
            this.m_PingerLocationChart.ShowMiniNorthUpSymbol = true;
            this.m_PingerLocationChart.ShowPinSymbol = true;
            this.m_PingerLocationChart.ShowPolarCompassRing = false;
            this.m_PingerLocationChart.ShowPolarGrid = false;
            this.m_PingerLocationChart.ShowPolarNSEWAxes = false;
            this.m_PingerLocationChart.ShowPulsedAcousticPaths = true;
            this.m_PingerLocationChart.ShowRangeBearingLargeFont = false;
            this.m_PingerLocationChart.ShowRangeBearingLines = true;
            this.m_PingerLocationChart.ShowRawAcousticPositions = false;
            this.m_PingerLocationChart.ShowRegions = true;
            this.m_PingerLocationChart.ShowRunLines = true;
            this.m_PingerLocationChart.ShowScaleBar = false;
            this.m_PingerLocationChart.ShowVehicleReferencePointLabels = true;
            this.m_PingerLocationChart.ShowVehicleReferencePoints = true;
            this.m_PingerLocationChart.ShowWatchCircles = true;
            this.m_PingerLocationChart.ShowWayPointLabels = true;
            this.m_PingerLocationChart.ShowWayPoints = true;
            this.m_PingerLocationChart.Size = new System.Drawing.Size(915, 529);
            this.m_PingerLocationChart.TabIndex = 0;
            this.m_PingerLocationChart.TopLeftData = "";
            this.m_PingerLocationChart.TopLeftInfoTextDataFontHeight = 48F;
            this.m_PingerLocationChart.TopLeftInfoTextLabelFontHeight = 18F;
            this.m_PingerLocationChart.TopLeftLabel = "";
            this.m_PingerLocationChart.TopRightData = "";
            this.m_PingerLocationChart.TopRightInfoTextDataFontHeight = 48F;
            this.m_PingerLocationChart.TopRightInfoTextLabelFontHeight = 18F;
            this.m_PingerLocationChart.TopRightLabel = "";
            this.m_PingerLocationChart.Unit = Ixmebex.UI.Unit.Metres;
            this.m_PingerLocationChart.ZoomToFitDistanceRelativeToPinnedObject = 7500D;
            this.Controls.Add(this.m_PingerLocationChart);
            this.ResumeLayout();

            #endregion

        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public PingerChart()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            //Initialise the tracking chart
            m_PingerLocationChart.Initialize();
            // These values, applied after Initialize, replace the designer ones: panning goes from
            // on to off and the orientation from HeadingUp to NorthUp.
            m_PingerLocationChart.AllowPanning = false;
            m_PingerLocationChart.GridStyle = GridStyle.NoGrid;
            m_PingerLocationChart.ShowPolarNSEWAxes = true;
            m_PingerLocationChart.ChartOrientation = ChartOrientation.NorthUp;
            m_PingerLocationChart.InteractionMode = UIMode.Normal;
            m_PingerLocationChart.ShowPolarGrid = true;
            m_PingerLocationChart.ShowPolarCompassRing = true;
            m_PingerLocationChart.ShowMiniNorthUpSymbol = false;
            // A minimum span of 0.5 metres, down from the designer's 10, lets zoom-to-fit close in
            // on objects only a short distance apart.
            m_PingerLocationChart.MinObjectSpanMetresWhenZoomingToFit = 0.5;
            m_PingerLocationChart.Dock = DockStyle.Fill;
            m_PingerLocationChart.ZoomToFit();
            // Both objects start at the origin, and ids 1 and 2 are the keys UpdatePosition relies
            // on.
            m_PingerLocationChart.AddObject(1, ObjectType.Transceiver, "Transceiver", new Point2D(0, 0));
            m_PingerLocationChart.AddObject(2, ObjectType.Pinger, "Pinger", new Point2D( 0, 0));

            base.OnLoad(e);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Places object 2 at (l, m), pulses the acoustic path between objects 2 and 1, then
        /// auto-scales the chart.
        /// </summary>
        public void UpdatePosition(double l, double m)
        {
            m_PingerLocationChart.SetObjectPrimaryPosition(2, new Point2D(l, m));
            m_PingerLocationChart.PulseAcousticPath(2, 1, AcousticPathState.UnPings, 2);
            this.m_PingerLocationChart.PerformAutoScale();
            // Both flags are already true from InitializeComponent, and they are set to true again
            // on every update.
            m_PingerLocationChart.ShowRangeBearingLines = true;
            m_PingerLocationChart.ShowRunLines = true;
        }

        public void ZoomToFit()
        {
            m_PingerLocationChart.ZoomToFit();
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
