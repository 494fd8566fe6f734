/*
 * Provides a Windows Forms panel that hosts one Nevron chart, set up either as a flat
 * eastings/northings plot or as a rotatable 3D view, chosen once at construction. Callers add
 * content through public methods: point series, grid surfaces with a colour palette, axis ranges,
 * range circles and a beacon crosshair. They read that content back as a JPEG stream. Axis views
 * must be set with SetupAxis before AddBeaconPosition, because the crosshair spans the current
 * axis range. Mouse events record the last click position. A double-click uses that position and
 * the stored beacon coordinates to zoom onto the beacon. The 2D case also rescales the chart on
 * every resize.
 */
using Nevron.Chart;
using Nevron.Chart.WinForm;
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using Nevron;
using Nevron.GraphicsCore;
using Nevron.Dom;
using Ixmebex.Utilities;

namespace CASIUS
{
    public class Chart2DTabPage : UserControl
    {
        /// <summary>
        /// Fixed at construction and never changed; Resize, Load and DoubleClick all branch on it.
        /// </summary>
        private bool m_bType3D;
        private System.Windows.Forms.PictureBox Rotate_Pic;
        private System.Windows.Forms.Panel DragToRotate;
        private System.Windows.Forms.Label label2;
        private NChartControl ChartControl1;
        private System.Windows.Forms.Button ResetZoom;
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Last mouse-down or mouse-up position in chart client coordinates, used by the
        /// double-click hit test.
        /// </summary>
        private int m_nMouseX;
        private int m_nMouseY;
        /// <summary>
        /// NaN until AddBeaconPosition runs; the double-click zoom does nothing while either
        /// coordinate is NaN.
        /// </summary>
        private double m_dBeaconE;
        private double m_dBeaconN;
        /// <summary>
        /// Reused across AddBeaconPosition calls; set to null by ClearChart because that removes
        /// the series from the chart.
        /// </summary>
        private NLineSeries m_BeaconPosSeries;

        /// <summary>
        /// True gives the OpenGL 3D chart and false gives the 2D chart.
        /// </summary>
        public Chart2DTabPage(bool bType3D)
        {
            InitializeComponent();
            Initialise2D3D(bType3D);
        }

        public Chart2DTabPage()
        {
            // On initialisation, draw a 2D area
            InitializeComponent();
            Initialise2D3D(false);
        }

        /// <summary>
        /// Runs after InitializeComponent, so ResetZoom and DragToRotate already exist and can be
        /// hidden here. The chart control is built in code rather than in the designer.
        /// </summary>
        private void Initialise2D3D(bool bType3D)
        {
            m_bType3D = bType3D;
            m_dBeaconE = Double.NaN;
            m_dBeaconN = Double.NaN;
            m_BeaconPosSeries = null;

            ChartControl1 = new NChartControl();

            if (bType3D == true)
            {
                ChartControl1.Settings.RenderDevice = RenderDevice.OpenGL;
            }
           	else
		    {
                ChartControl1.Settings.RenderDevice = RenderDevice.GDIPlus;
            }
            
            ChartControl1.BackColor = System.Drawing.SystemColors.Control;
            ChartControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            ChartControl1.Name = "ChartControl";
            ChartControl1.Text = "ChartControl";
            ChartControl1.SendToBack();
            ChartControl1.BackgroundStyle.FillStyle = new NColorFillStyle(System.Drawing.SystemColors.ButtonFace); 
            NStandardFrameStyle fs = (ChartControl1.BackgroundStyle.FrameStyle as NStandardFrameStyle);
            fs.InnerBorderColor = System.Drawing.SystemColors.ButtonFace;
            fs.OuterBorderColor = System.Drawing.SystemColors.ButtonFace;

            ChartControl1.DoubleClick += new System.EventHandler(ChartControl1_DoubleClick);
            ChartControl1.MouseDown += new System.Windows.Forms.MouseEventHandler(ChartControl1_MouseUpOrDown);
            ChartControl1.MouseUp += new System.Windows.Forms.MouseEventHandler(ChartControl1_MouseUpOrDown);

            // The chart is added after the designer's button and rotate panel, so it sits behind
            // them in z-order. Those overlays stay clickable over the fill-docked chart.
            Controls.Add(ChartControl1);

            // Every later method works on Charts[0], the default chart, and most cast it to
            // NCartesianChart.
            NChart chart = ChartControl1.Charts[0];

            NLinearScaleConfigurator xC = new NLinearScaleConfigurator();
            chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = xC;

            NLinearScaleConfigurator yC = new NLinearScaleConfigurator();
            chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = yC;
            
            if (m_bType3D == true)
            {
                // 3D
                NLinearScaleConfigurator zC = new NLinearScaleConfigurator();
                chart.Axis(StandardAxis.Depth).ScaleConfigurator = zC;
                // Zoom only exists in 2D, where Load installs the data zoom tool, so the reset
                // button is hidden here.
                ResetZoom.Visible = false;
                
                ChartControl1.Settings.ShapeRenderingMode = ShapeRenderingMode.Optimized;
                chart.Projection.SetPredefinedProjection(PredefinedProjection.Trimetric);
                chart.LightModel.SetPredefinedLightModel(PredefinedLightModel.RedLights);

                chart.Dock = DockStyle.None;
                chart.ContentAlignment = System.Drawing.ContentAlignment.BottomRight;

                // These sizes are percentages of the control, and BoundsMode.Fit then scales the
                // box to fit them.
                chart.Width = 60;
                chart.Depth = 60;
                chart.Height = 40;
                chart.BoundsMode = BoundsMode.Fit;

                yC.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;
                
                yC.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true); 
                yC.MajorGridStyle.SetShowAtWall(ChartWallType.Floor, true);
                
                xC.Title.Text = "Eastings";
                // In 3D the Depth axis carries northings, which leaves the Y axis for the plotted
                // value.
                zC.Title.Text = "Northings";
                yC.Title.Angle = new NScaleLabelAngle(-90);
            }
            else
            {
                // 2D
                DragToRotate.Visible = false;

                chart.Projection.SetPredefinedProjection(PredefinedProjection.Isometric2);
                chart.Axis(StandardAxis.Depth).Visible = false;

                xC.Title.Text = "Eastings";
                yC.Title.Text = "Northings";
                yC.Title.Angle = new NScaleLabelAngle(-90);

                // These are the starting proportions only; the Resize handler replaces them with a
                // fixed pixel size.
                chart.Height = 85;
                chart.Width = 85;

                chart.Dock = DockStyle.None;
                chart.ContentAlignment = System.Drawing.ContentAlignment.BottomRight;

                xC.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;
                yC.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;

                xC.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true); 
                yC.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true); 
            }
        }

        /// <summary>
        /// The chart control is in Controls, so base.Dispose releases it along with the designer
        /// components.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing ) { if( components != null) components.Dispose(); }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Chart2DTabPage));
            this.ResetZoom = new System.Windows.Forms.Button();
            this.Rotate_Pic = new System.Windows.Forms.PictureBox();
            this.DragToRotate = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.Rotate_Pic)).BeginInit();
            this.DragToRotate.SuspendLayout();
            this.SuspendLayout();
            // 
            // ResetZoom
            // 
            this.ResetZoom.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ResetZoom.Location = new System.Drawing.Point(679, 436);
            this.ResetZoom.Name = "ResetZoom";
            this.ResetZoom.Size = new System.Drawing.Size(73, 25);
            this.ResetZoom.TabIndex = 1;
            this.ResetZoom.Text = "Reset Zoom";
            this.ResetZoom.UseVisualStyleBackColor = true;
            this.ResetZoom.Click += new System.EventHandler(this.ResetZoom_Click);
            // 
            // Rotate_Pic
            // 
            this.Rotate_Pic.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.Rotate_Pic.BackColor = System.Drawing.Color.Transparent;
            this.Rotate_Pic.Image = ((System.Drawing.Image)(resources.GetObject("Rotate_Pic.Image")));
            this.Rotate_Pic.Location = new System.Drawing.Point(18, 0);
            this.Rotate_Pic.Name = "Rotate_Pic";
            this.Rotate_Pic.Size = new System.Drawing.Size(43, 48);
            this.Rotate_Pic.TabIndex = 2;
            this.Rotate_Pic.TabStop = false;
            // 
            // DragToRotate
            // 
            this.DragToRotate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.DragToRotate.BackColor = System.Drawing.Color.Transparent;
            this.DragToRotate.Controls.Add(this.label2);
            this.DragToRotate.Controls.Add(this.Rotate_Pic);
            this.DragToRotate.Location = new System.Drawing.Point(673, 389);
            this.DragToRotate.Name = "DragToRotate";
            this.DragToRotate.Size = new System.Drawing.Size(79, 72);
            this.DragToRotate.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 46);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(58, 26);
            this.label2.TabIndex = 5;
            this.label2.Text = "Drag Chart\r\nto Rotate";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Chart2DTabPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.ResetZoom);
            this.Controls.Add(this.DragToRotate); 
            this.Name = "Chart2DTabPage";
            this.Size = new System.Drawing.Size(766, 474);
            this.Load += new System.EventHandler(this.Chart2DTabPage_Load);
            this.Resize += new System.EventHandler(this.Chart2DTabPage_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.Rotate_Pic)).EndInit();
            this.DragToRotate.ResumeLayout(false);
            this.DragToRotate.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Adds a further header label on every call.
        /// </summary>
        public void CreateHeading(string sHeadingText)
        {
            if (ChartControl1 == null) return;

            NLabel label = ChartControl1.Labels.AddHeader(sHeadingText);
            label.TextStyle.FontStyle = new NFontStyle("Arial", 20);
            label.TextStyle.FillStyle = new NColorFillStyle(Color.Black);
            label.ContentAlignment = ContentAlignment.BottomRight;
            // The header is offset 2% of the parent from its anchor, with bottom-right content
            // alignment.
            label.Location = new NPointL(new NLength(2, NRelativeUnit.ParentPercentage), new NLength(2, NRelativeUnit.ParentPercentage));
        }

        /// <summary>
        /// Returns null when there is no cartesian chart. Otherwise the caller fills the series and
        /// can later pass it to SetPointSeriesVisibility.
        /// </summary>
        public NPointSeries CreatePointSeries(string sName, Color SeriesColour)
        {
            if (ChartControl1 == null) return null;

            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return null;

            NPointSeries pointSeries = chart.Series.Add(SeriesType.Point) as NPointSeries;

            pointSeries.Name = sName;
            pointSeries.FillStyle = new NColorFillStyle(SeriesColour);
            pointSeries.BorderStyle.Color = SeriesColour;
            // Border width and marker size are percentages of the parent, so markers scale with
            // the chart.
            pointSeries.BorderStyle.Width = new NLength(0.1f, NRelativeUnit.ParentPercentage);
            pointSeries.InflateMargins = false;
            pointSeries.PointShape = PointShape.Circle;
            pointSeries.Size = new NLength(1f, NRelativeUnit.ParentPercentage);
            pointSeries.DataLabelStyle.Visible = false;
            pointSeries.UseXValues = true;

            return pointSeries;
        }

        /// <summary>
        /// The grid is square, nDivs by nDivs, and the caller supplies the values.
        /// </summary>
        public NGridSurfaceSeries Create3DSurface(string sName, int nDivs)
        {
            if (ChartControl1 == null) return null;
            NChart chart = ChartControl1.Charts[0];
            if (chart == null) return null;

            NGridSurfaceSeries surf3DSeries = chart.Series.Add(SeriesType.GridSurface) as NGridSurfaceSeries;
            surf3DSeries.Name = sName;
            surf3DSeries.Legend.Mode = SeriesLegendMode.DataPoints;
            surf3DSeries.PositionValue = 10;
            surf3DSeries.FrameMode = SurfaceFrameMode.ShowAll;
            surf3DSeries.InflateMargins = false;
            surf3DSeries.Data.SetGridSize(nDivs, nDivs);
            surf3DSeries.Legend.Order = SeriesLegendOrder.Reversed;

            return surf3DSeries;
        }

        /// <summary>
        /// Only Series[0] is changed, and it is cast to a grid surface, so Create3DSurface must
        /// have added the first series. The loop bound adds half a step so that floating-point
        /// build-up still lets the last value land at span. Hue falls linearly from 240 as dVal
        /// rises. For example, with span 10 and divsize 2, values 0, 4 and 8 get hues 240, 120 and
        /// 0.
        /// </summary>
        public void SetupSurfacePalette(double span, double divsize)
        {
            if (ChartControl1 == null) return;
            NChart chart = ChartControl1.Charts[0];
            if (chart == null) return;

            NGridSurfaceSeries surf3DSeries = chart.Series[0] as NGridSurfaceSeries;

            surf3DSeries.AutomaticPalette = false;
            surf3DSeries.Palette.Clear();
            int nIndex = 0;
            for (double dVal = 0; dVal < span + divsize / 2; dVal += divsize)
            {
                surf3DSeries.Palette.Add(dVal, GARLATIXUtils.HSVColour((int)(240 * (1 - dVal / (span - divsize))), 180, 255));
                nIndex++;
            }
        }

        /// <summary>
        /// Fixes the axis to exactly min to min+span, with no rounding to ticks. It allows at most
        /// nMaxTicks+1 major ticks. For example, min 100, span 50 and nMaxTicks 5 give a 100–150
        /// view with up to 6 ticks.
        /// </summary>
        public void SetupAxis(StandardAxis axis, double min, double span, int nMaxTicks)
        {
            if (ChartControl1 == null) return;
            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return;
            
            NRangeAxisView view = new NRangeAxisView(new NRange1DD(min, min + span), true, true);
            chart.Axis(axis).View = view;

            NLinearScaleConfigurator xC = chart.Axis(axis).ScaleConfigurator as NLinearScaleConfigurator;
            xC.RoundToTickMin = false;
            xC.RoundToTickMax = false;
            xC.MajorTickMode = MajorTickMode.MaxCount;
            xC.MaxTickCount = nMaxTicks + 1;
        }

        public void SetupHistogramAxis(StandardAxis axis, double griddivs, double dCustomStep, double dValueScale, double dValueOffset)
        {
            if (ChartControl1 == null) return;
            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return;
            
            // Cell indices run from 0 to griddivs−1, and a half-cell margin keeps the edge cells
            // whole. For example, griddivs 10 gives a range of −0.5 to 9.5.
            NRangeAxisView view = new NRangeAxisView(new NRange1DD(-0.5, griddivs- 1 + 0.5), true, true);
            chart.Axis(axis).View = view; 
            
            NLinearScaleConfigurator xC = chart.Axis(axis).ScaleConfigurator as NLinearScaleConfigurator;
            xC.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;
            xC.RoundToTickMin = false;
            xC.RoundToTickMax = false;
            // An empty fit-mode list turns off automatic label fitting, so the rotated labels stay
            // at every custom step.
            LabelFitMode[] fitModes = new LabelFitMode[0];

            if (axis == StandardAxis.PrimaryX)
            {
                xC.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
                xC.LabelStyle.Angle = new NScaleLabelAngle(-45);
                xC.LabelStyle.ContentAlignment = ContentAlignment.MiddleRight;
                xC.LabelFitModes = fitModes;
            }
            else if (axis == StandardAxis.Depth)
            {
                xC.MajorGridStyle.SetShowAtWall(ChartWallType.Floor, true); 
                xC.LabelStyle.Angle = new NScaleLabelAngle(45);
                xC.LabelStyle.ContentAlignment = ContentAlignment.MiddleLeft;
                xC.LabelFitModes = fitModes;
            }

            xC.CustomStep = dCustomStep;
            xC.MajorTickMode = MajorTickMode.CustomStep;
            // Labels show the cell index rescaled by dValueScale and dValueOffset rather than the
            // raw index.
            xC.LabelStyle.ValueScale = dValueScale;
            xC.LabelStyle.ValueOffset = dValueOffset;
        }

        /// <summary>
        /// Expects the object returned by CreatePointSeries; a null argument is ignored.
        /// </summary>
        public void SetPointSeriesVisibility(object oPointSeries, bool bVisibility)
        {
            if (oPointSeries == null) return;

            var pointSeries = oPointSeries as NPointSeries;
            pointSeries.Visible = bVisibility;
            Refresh();
        }

        /// <summary>
        /// Draws a red crosshair through the beacon that reaches from edge to edge of the current X
        /// and Y views. The axes must already hold NRangeAxisView views, as SetupAxis sets them.
        /// Repeat calls clear and refill the same series instead of adding another one.
        /// </summary>
        public void AddBeaconPosition(double dEasting, double dNorthing)
        {
            if (ChartControl1 == null) return;

            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return;

            if (m_BeaconPosSeries == null)
                m_BeaconPosSeries = chart.Series.Add(SeriesType.Line) as NLineSeries;

            m_BeaconPosSeries.ClearDataPoints();
            m_BeaconPosSeries.Name = "Beacon";
            m_BeaconPosSeries.BorderStyle.Color = Color.Red;
            m_BeaconPosSeries.BorderStyle.Width = new NLength(1, NGraphicsUnit.Pixel);
            m_BeaconPosSeries.InflateMargins = false;
            m_BeaconPosSeries.DataLabelStyle.Visible = false;
            m_BeaconPosSeries.UseXValues = true;

            // The position is stored so the double-click zoom can centre on it.
            m_dBeaconE = dEasting;
            m_dBeaconN = dNorthing;
            NRangeAxisView pView = chart.Axis(StandardAxis.PrimaryX).View as NRangeAxisView;
            NRangeAxisView dView = chart.Axis(StandardAxis.PrimaryY).View as NRangeAxisView;

            // The four points form a horizontal line at dNorthing and then a vertical line at
            // dEasting, joined in a single line series.
            m_BeaconPosSeries.AddDataPoint(new NDataPoint(pView.Range.GetBeginValue(), dNorthing));
            m_BeaconPosSeries.AddDataPoint(new NDataPoint(pView.Range.GetEndValue(), dNorthing));
            m_BeaconPosSeries.AddDataPoint(new NDataPoint(dEasting, dView.Range.GetBeginValue()));
            m_BeaconPosSeries.AddDataPoint(new NDataPoint(dEasting, dView.Range.GetEndValue()));

            // Data point 1 gets a transparent stroke so the jump from the east end of the
            // horizontal line to the south end of the vertical line is not drawn. This leaves two
            // separate lines.
            m_BeaconPosSeries.BorderStyles[1] = new NStrokeStyle(0, System.Drawing.Color.Transparent);
        }

        /// <summary>
        /// Renders the chart at the given pixel size and DPI to the stream as JPEG at quality 85.
        /// The background and inner border are switched to white only for the export, then set back
        /// to ButtonFace. The outer border is left as it is.
        /// </summary>
        public void GetBitmapOfChart(Stream stream, int width, int height, float dpi)
        {
            if (ChartControl1 == null) return;
            ChartControl1.BackgroundStyle.FillStyle = new NColorFillStyle(System.Drawing.Color.White);

            NStandardFrameStyle fs = (ChartControl1.BackgroundStyle.FrameStyle as NStandardFrameStyle);
            fs.InnerBorderColor = System.Drawing.Color.White;
            ChartControl1.Refresh();

            NJpegImageFormat v = new NJpegImageFormat();
            v.Quality = 85;
            ChartControl1.ImageExporter.SaveToStream(stream, new NSize(width, height), new NResolution(dpi, dpi), v);

            ChartControl1.BackgroundStyle.FillStyle = new NColorFillStyle(System.Drawing.SystemColors.ButtonFace);
            fs.InnerBorderColor = System.Drawing.SystemColors.ButtonFace;
            ChartControl1.Refresh();
        }

        //Refresh ChartControl1 when the Control is refreshed
        public override void Refresh()
        {
            base.Refresh();
            ChartControl1.Refresh();
        }

        /// <summary>
        /// Only 2D is handled: the plot stays square at 80% of the control height in pixels. For
        /// example, a height of 500 gives a 400×400 px chart at x = 25 px and 10% down from the
        /// top.
        /// </summary>
        private void Chart2DTabPage_Resize(object a, EventArgs b)
        {
            // Ensure chart fits the control height
            if (ChartControl1 == null) return;

            if (m_bType3D == false)
            {
                NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
                if (chart == null) return;

                float len = (float)(ChartControl1.Height * 0.8);
                chart.BoundsMode = BoundsMode.ConstantSize;
                chart.Size = new NSizeL(new NLength(len, NGraphicsUnit.Pixel), new NLength(len, NGraphicsUnit.Pixel));
                chart.Location = new NPointL(new NLength((float)(0.05 * ChartControl1.Height), NGraphicsUnit.Pixel), new NLength(10, NRelativeUnit.ParentPercentage));
            }
        }

        /// <summary>
        /// 3D gets a trackball tool, so dragging rotates the selected chart. 2D gets an
        /// aspect-preserving range selection and a data zoom tool instead. Both are added at Load,
        /// so the chart and its mode must already exist.
        /// </summary>
        private void Chart2DTabPage_Load(object a, EventArgs b)
        {
            // Add a trackball to rotate the chart
            if (ChartControl1 == null) return;

            if (m_bType3D == true)
            {
                NChart chart = ChartControl1.Charts[0];
                if (chart == null) return;

                NTrackballTool trackBallTool = new NTrackballTool();
                ChartControl1.Controller.Tools.Add(trackBallTool);
                ChartControl1.Controller.Selection.Add(chart);
                ChartControl1.Settings.EnableJittering = false;
            }
            else
            {
                NRangeSelection rs = new NRangeSelection();
                rs.PreserveAspectRatio = true;

                NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
                chart.RangeSelections.Add(rs);

                NDataZoomTool zoomTool = new NDataZoomTool();
                // A zoom-out gesture restores the full axis ranges instead of stepping back one
                // level.
                zoomTool.ZoomOutResetsAxes = true;
                
                ChartControl1.Controller.Tools.Add(zoomTool);
                zoomTool.ZoomOutResetsAxes = true;
                ChartControl1.Controller.Selection.Add(chart);
            }
        }

        /// <summary>
        /// Removes every series, the beacon crosshair included. The stored beacon coordinates are
        /// kept, so the double-click zoom still centres on the old position.
        /// </summary>
        public void ClearChart()
        {
            if (ChartControl1 == null) return;
            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return;
            chart.Series.Clear();
            m_BeaconPosSeries = null;
        }

        /// <summary>
        /// Adds a grey polyline of 37 points at 10° steps; the 360° point repeats the 0° point and
        /// closes the shape. For example, radius 5 about (100, 200) starts at (105, 200) and passes
        /// (100, 205) at 90°.
        /// </summary>
        public void AddCircle(string sName, LinePattern linePattern, double dRadius, double dCenterX, double dCenterY)
        {
            if (ChartControl1 == null) return;

            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return;
            
            NLineSeries circleSeries = chart.Series.Add(SeriesType.Line) as NLineSeries;

            circleSeries.Name = sName;
            circleSeries.BorderStyle.Color = System.Drawing.Color.Gray;
            circleSeries.BorderStyle.Width = new NLength(1, NGraphicsUnit.Pixel);
            circleSeries.BorderStyle.Pattern = linePattern;
            circleSeries.BorderStyle.Factor = 2;
            circleSeries.FillStyle = new NColorFillStyle(System.Drawing.Color.Gray);
            circleSeries.InflateMargins = false;
            circleSeries.DataLabelStyle.Visible = false;
            circleSeries.UseXValues = true;
           
	    	for (double dDeg = 0; dDeg <= 360; dDeg += 10)
		    {
			    double dRad = Math.Cos(dDeg * Math.PI / 180);
                double dVRad = Math.Sin(dDeg * Math.PI / 180);
			    circleSeries.AddDataPoint(new NDataPoint(dCenterX + dRadius * dRad, dCenterY + dRadius * dVRad));
	    	}
        }

        /// <summary>
        /// Turning off both paging views returns the axes to the full views set by SetupAxis.
        /// </summary>
        private void ResetZoom_Click(object sender, EventArgs e)
        {
            if (ChartControl1 == null) return;
            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return;
            
            chart.Axis(StandardAxis.PrimaryX).PagingView.Enabled = false;
            chart.Axis(StandardAxis.PrimaryY).PagingView.Enabled = false;
            Refresh();
        }

        public void SetAxisLabel(StandardAxis axis, string sLabel)
        {
            if (ChartControl1 == null) return;
            NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
            if (chart == null) return;

            NLinearScaleConfigurator xC = chart.Axis(axis).ScaleConfigurator as NLinearScaleConfigurator;
            if (xC == null) return;

            xC.Title.Text = sLabel;
        }

        /// <summary>
        /// Opens the zoom dialog only in 2D, only once a beacon exists, and only when the last
        /// click hit the plot. The hit test uses the stored client coordinates, while the dialog is
        /// placed at the screen cursor position.
        /// </summary>
        private void ChartControl1_DoubleClick(object sender, EventArgs e)
        {
            if (ChartControl1 == null) return;
            Point mousePos = Control.MousePosition;

            if (m_bType3D == false && (Double.IsNaN(m_dBeaconE) == false && Double.IsNaN(m_dBeaconN) == false))
            {
                NCartesianChart chart = ChartControl1.Charts[0] as NCartesianChart;
                if (chart == null) return;

                if (ChartControl1.HitTest(m_nMouseX, m_nMouseY).Chart == chart)
                {
                    Chart2DConfigure dlgConfigure = new Chart2DConfigure();                    
                    dlgConfigure.StartPosition = FormStartPosition.Manual;
                    dlgConfigure.Location = mousePos;

                    if (dlgConfigure.ShowDialog() == DialogResult.OK)
                    {
                        // The span is centred on the beacon on both axes. For example, with the
                        // beacon at E 1000 and a span of 20, the X axis pages to 990–1010.
                        double dSpan = dlgConfigure.ZoomSpan;
                        
                        chart.Axis(StandardAxis.PrimaryX).PagingView.Enabled = true;
                        chart.Axis(StandardAxis.PrimaryY).PagingView.Enabled = true;
                        chart.Axis(StandardAxis.PrimaryX).PagingView.ZoomIn(new NRange1DD(m_dBeaconE - dSpan / 2, m_dBeaconE + dSpan / 2), 0.01);
                        chart.Axis(StandardAxis.PrimaryY).PagingView.ZoomIn(new NRange1DD(m_dBeaconN - dSpan / 2, m_dBeaconN + dSpan / 2), 0.01);
                    }
                }
            }
        }

        /// <summary>
        /// MouseDown and MouseUp both use this handler, so the position from the second click of a
        /// double-click is the one tested.
        /// </summary>
        private void ChartControl1_MouseUpOrDown(object sender, MouseEventArgs e)
        {
            m_nMouseX = e.X;
            m_nMouseY = e.Y;
        }
    }
}
