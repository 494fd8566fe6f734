namespace Ixmebex.UIControls
{
    using Colours;
    using Ixmebex.Helpers;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    public partial class RPSCombinedView
    {
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.zoomToFitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.m_HostedWaterCurrentBullseyeControl = new System.Windows.Forms.Integration.ElementHost();
            this.m_WpfWaterCurrentBullseyeControl = new UIControls.WpfRiserBullseyeControl();
            this.m_HostedPitchRollBullseyeControl = new System.Windows.Forms.Integration.ElementHost();
            this.m_WpfPitchRollBullseyeControl = new UIControls.WpfRiserBullseyeControl();
            this.m_DepthLabel = new UIControls.StandardLabel();
            this.m_DepthScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_AttitudePScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_WaterCurrentPScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_WaterCurrentQScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_AttitudeQScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_TemperatureScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_AttitudeBullseyeLabel = new UIControls.StandardLabel();
            this.m_WaterCurrentBullseyeLabel = new UIControls.StandardLabel();
            this.m_TopViewLabel = new UIControls.StandardLabel();
            this.m_BeaconSelectorLabel = new UIControls.StandardLabel();
            this.m_ProfileDepthScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_ProfilePScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_ProfileQScale = new Ixmebex.UIControls.Scale_Base10();
            this.m_ProfileQViewPort = new Ixmebex.UIControls.ViewPortXY();
            this.m_ProfilePViewPort = new Ixmebex.UIControls.ViewPortXY();
            this.m_BullseyeJoiningLineControl = new Ixmebex.UIControls.SimpleLineControl();
            this.m_AttitudePViewPort = new Ixmebex.UIControls.ViewPortXY();
            this.m_AttitudeQViewPort = new Ixmebex.UIControls.ViewPortXY();
            this.m_TemperatureViewPort = new Ixmebex.UIControls.ViewPortXY();
            this.m_ElbowLine = new Ixmebex.UIControls.ElbowLine();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.zoomToFitToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.ShowImageMargin = false;
            this.contextMenuStrip1.Size = new System.Drawing.Size(112, 26);
            // 
            // zoomToFitToolStripMenuItem
            // 
            this.zoomToFitToolStripMenuItem.Name = "zoomToFitToolStripMenuItem";
            this.zoomToFitToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.zoomToFitToolStripMenuItem.Text = "Zoom to Fit";
            // 
            // m_HostedWaterCurrentBullseyeControl
            // 
            this.m_HostedWaterCurrentBullseyeControl.Location = new System.Drawing.Point(6, 403);
            this.m_HostedWaterCurrentBullseyeControl.Margin = new System.Windows.Forms.Padding(0);
            this.m_HostedWaterCurrentBullseyeControl.Name = "m_HostedWaterCurrentBullseyeControl";
            this.m_HostedWaterCurrentBullseyeControl.Size = new System.Drawing.Size(360, 360);
            this.m_HostedWaterCurrentBullseyeControl.TabIndex = 7;
            this.m_HostedWaterCurrentBullseyeControl.Text = "elementHost1";
            this.m_HostedWaterCurrentBullseyeControl.Child = this.m_WpfWaterCurrentBullseyeControl;
            // 
            // m_HostedPitchRollBullseyeControl
            // 
            this.m_HostedPitchRollBullseyeControl.Location = new System.Drawing.Point(6, 7);
            this.m_HostedPitchRollBullseyeControl.Margin = new System.Windows.Forms.Padding(0);
            this.m_HostedPitchRollBullseyeControl.Name = "m_HostedPitchRollBullseyeControl";
            this.m_HostedPitchRollBullseyeControl.Size = new System.Drawing.Size(360, 360);
            this.m_HostedPitchRollBullseyeControl.TabIndex = 6;
            this.m_HostedPitchRollBullseyeControl.Text = "elementHost1";
            this.m_HostedPitchRollBullseyeControl.Child = this.m_WpfPitchRollBullseyeControl;
            // 
            // m_DepthLabel
            // 
            this.m_DepthLabel.AutoSize = true;
            this.m_DepthLabel.BackColor = System.Drawing.Color.Black;
            this.m_DepthLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F);
            this.m_DepthLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_DepthLabel.Location = new System.Drawing.Point(442, 30);
            this.m_DepthLabel.Name = "m_DepthLabel";
            this.m_DepthLabel.Size = new System.Drawing.Size(53, 13);
            this.m_DepthLabel.TabIndex = 9;
            this.m_DepthLabel.Text = "Depth (m)";
            // 
            // m_DepthScale
            // 
            this.m_DepthScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_DepthScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_DepthScale.AllowScaleUserInteraction = true;
            this.m_DepthScale.AllowUserInteraction = true;
            this.m_DepthScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_DepthScale.BackColor = System.Drawing.Color.Transparent;
            this.m_DepthScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DepthScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_DepthScale.GuideColor = System.Drawing.Color.SteelBlue;
            this.m_DepthScale.GuideExtensionLineThickness = 6;
            this.m_DepthScale.GuideExtensionVisible = true;
            this.m_DepthScale.GuideSize = 0.07D;
            this.m_DepthScale.GuideUnits = 2000D;
            this.m_DepthScale.GuideVisible = true;
            this.m_DepthScale.InvertMarkers = false;
            this.m_DepthScale.Label = "";
            this.m_DepthScale.Location = new System.Drawing.Point(388, 61);
            this.m_DepthScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_DepthScale.MarkerLengthMajor = 16;
            this.m_DepthScale.MarkerLengthMinor = 4;
            this.m_DepthScale.MarkerLengthSemiMajor = 10;
            this.m_DepthScale.MinMarkerGapPixels = 20D;
            this.m_DepthScale.MinSpanUnits = 1E-09D;
            this.m_DepthScale.Name = "m_DepthScale";
            this.m_DepthScale.ReverseScale = false;
            this.m_DepthScale.ScaleEndMarginPixels = 15;
            this.m_DepthScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_DepthScale.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_DepthScale.ScaleStartMarginPixels = 15;
            this.m_DepthScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_DepthScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_DepthScale.Size = new System.Drawing.Size(117, 643);
            this.m_DepthScale.SpanUnits = 4000D;
            this.m_DepthScale.StartUnits = 0D;
            this.m_DepthScale.TabIndex = 4;
            this.m_DepthScale.Visited = false;
            this.m_DepthScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_AttitudePScale
            // 
            this.m_AttitudePScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_AttitudePScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_AttitudePScale.AllowScaleUserInteraction = true;
            this.m_AttitudePScale.AllowUserInteraction = true;
            this.m_AttitudePScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AttitudePScale.BackColor = System.Drawing.Color.Transparent;
            this.m_AttitudePScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AttitudePScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_AttitudePScale.GuideColor = System.Drawing.Color.Orange;
            this.m_AttitudePScale.GuideExtensionLineThickness = 5;
            this.m_AttitudePScale.GuideExtensionVisible = false;
            this.m_AttitudePScale.GuideSize = 0.125D;
            this.m_AttitudePScale.GuideUnits = 0D;
            this.m_AttitudePScale.GuideVisible = false;
            this.m_AttitudePScale.InvertMarkers = true;
            this.m_AttitudePScale.Label = "Pitch (P)°";
            this.m_AttitudePScale.Location = new System.Drawing.Point(551, 713);
            this.m_AttitudePScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_AttitudePScale.MarkerLengthMajor = 16;
            this.m_AttitudePScale.MarkerLengthMinor = 4;
            this.m_AttitudePScale.MarkerLengthSemiMajor = 10;
            this.m_AttitudePScale.MinMarkerGapPixels = 15D;
            this.m_AttitudePScale.MinSpanUnits = 1E-09D;
            this.m_AttitudePScale.Name = "m_AttitudePScale";
            this.m_AttitudePScale.ReverseScale = false;
            this.m_AttitudePScale.ScaleEndMarginPixels = 10;
            this.m_AttitudePScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_AttitudePScale.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_AttitudePScale.ScaleStartMarginPixels = 10;
            this.m_AttitudePScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_AttitudePScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_AttitudePScale.Size = new System.Drawing.Size(176, 50);
            this.m_AttitudePScale.SpanUnits = 2D;
            this.m_AttitudePScale.StartUnits = -1D;
            this.m_AttitudePScale.TabIndex = 4;
            this.m_AttitudePScale.Visited = false;
            this.m_AttitudePScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.EndPoint;
            // 
            // m_WaterCurrentPScale
            // 
            this.m_WaterCurrentPScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_WaterCurrentPScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_WaterCurrentPScale.AllowScaleUserInteraction = true;
            this.m_WaterCurrentPScale.AllowUserInteraction = true;
            this.m_WaterCurrentPScale.BackColor = System.Drawing.Color.Transparent;
            this.m_WaterCurrentPScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_WaterCurrentPScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_WaterCurrentPScale.GuideColor = System.Drawing.Color.Orange;
            this.m_WaterCurrentPScale.GuideExtensionLineThickness = 5;
            this.m_WaterCurrentPScale.GuideExtensionVisible = false;
            this.m_WaterCurrentPScale.GuideSize = 0.125D;
            this.m_WaterCurrentPScale.GuideUnits = 0D;
            this.m_WaterCurrentPScale.GuideVisible = false;
            this.m_WaterCurrentPScale.InvertMarkers = false;
            this.m_WaterCurrentPScale.Label = "Water Current (P) mm/s";
            this.m_WaterCurrentPScale.Location = new System.Drawing.Point(565, 12);
            this.m_WaterCurrentPScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_WaterCurrentPScale.MarkerLengthMajor = 16;
            this.m_WaterCurrentPScale.MarkerLengthMinor = 4;
            this.m_WaterCurrentPScale.MarkerLengthSemiMajor = 10;
            this.m_WaterCurrentPScale.MinMarkerGapPixels = 21.657793045043945D;
            this.m_WaterCurrentPScale.MinSpanUnits = 1E-09D;
            this.m_WaterCurrentPScale.Name = "m_WaterCurrentPScale";
            this.m_WaterCurrentPScale.ReverseScale = false;
            this.m_WaterCurrentPScale.ScaleEndMarginPixels = 10;
            this.m_WaterCurrentPScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_WaterCurrentPScale.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_WaterCurrentPScale.ScaleStartMarginPixels = 10;
            this.m_WaterCurrentPScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_WaterCurrentPScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_WaterCurrentPScale.Size = new System.Drawing.Size(162, 50);
            this.m_WaterCurrentPScale.SpanUnits = 1000D;
            this.m_WaterCurrentPScale.StartUnits = -500D;
            this.m_WaterCurrentPScale.TabIndex = 4;
            this.m_WaterCurrentPScale.Visited = false;
            this.m_WaterCurrentPScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.EndPoint;
            // 
            // m_WaterCurrentQScale
            // 
            this.m_WaterCurrentQScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_WaterCurrentQScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_WaterCurrentQScale.AllowScaleUserInteraction = true;
            this.m_WaterCurrentQScale.AllowUserInteraction = true;
            this.m_WaterCurrentQScale.BackColor = System.Drawing.Color.Transparent;
            this.m_WaterCurrentQScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_WaterCurrentQScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_WaterCurrentQScale.GuideColor = System.Drawing.Color.Orange;
            this.m_WaterCurrentQScale.GuideExtensionLineThickness = 5;
            this.m_WaterCurrentQScale.GuideExtensionVisible = false;
            this.m_WaterCurrentQScale.GuideSize = 0.125D;
            this.m_WaterCurrentQScale.GuideUnits = 0D;
            this.m_WaterCurrentQScale.GuideVisible = false;
            this.m_WaterCurrentQScale.InvertMarkers = false;
            this.m_WaterCurrentQScale.Label = "Water Current (Q) mm/s";
            this.m_WaterCurrentQScale.Location = new System.Drawing.Point(898, 12);
            this.m_WaterCurrentQScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_WaterCurrentQScale.MarkerLengthMajor = 16;
            this.m_WaterCurrentQScale.MarkerLengthMinor = 4;
            this.m_WaterCurrentQScale.MarkerLengthSemiMajor = 10;
            this.m_WaterCurrentQScale.MinMarkerGapPixels = 21.657793045043945D;
            this.m_WaterCurrentQScale.MinSpanUnits = 1E-09D;
            this.m_WaterCurrentQScale.Name = "m_WaterCurrentQScale";
            this.m_WaterCurrentQScale.ReverseScale = false;
            this.m_WaterCurrentQScale.ScaleEndMarginPixels = 10;
            this.m_WaterCurrentQScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_WaterCurrentQScale.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_WaterCurrentQScale.ScaleStartMarginPixels = 10;
            this.m_WaterCurrentQScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_WaterCurrentQScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_WaterCurrentQScale.Size = new System.Drawing.Size(137, 50);
            this.m_WaterCurrentQScale.SpanUnits = 1000D;
            this.m_WaterCurrentQScale.StartUnits = -500D;
            this.m_WaterCurrentQScale.TabIndex = 4;
            this.m_WaterCurrentQScale.Visited = false;
            this.m_WaterCurrentQScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.EndPoint;
            // 
            // m_AttitudeQScale
            // 
            this.m_AttitudeQScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_AttitudeQScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_AttitudeQScale.AllowScaleUserInteraction = true;
            this.m_AttitudeQScale.AllowUserInteraction = true;
            this.m_AttitudeQScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AttitudeQScale.BackColor = System.Drawing.Color.Transparent;
            this.m_AttitudeQScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_AttitudeQScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_AttitudeQScale.GuideColor = System.Drawing.Color.Orange;
            this.m_AttitudeQScale.GuideExtensionLineThickness = 5;
            this.m_AttitudeQScale.GuideExtensionVisible = false;
            this.m_AttitudeQScale.GuideSize = 0.125D;
            this.m_AttitudeQScale.GuideUnits = 0D;
            this.m_AttitudeQScale.GuideVisible = false;
            this.m_AttitudeQScale.InvertMarkers = true;
            this.m_AttitudeQScale.Label = "Roll (Q)°";
            this.m_AttitudeQScale.Location = new System.Drawing.Point(913, 713);
            this.m_AttitudeQScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_AttitudeQScale.MarkerLengthMajor = 16;
            this.m_AttitudeQScale.MarkerLengthMinor = 4;
            this.m_AttitudeQScale.MarkerLengthSemiMajor = 10;
            this.m_AttitudeQScale.MinMarkerGapPixels = 15D;
            this.m_AttitudeQScale.MinSpanUnits = 1E-09D;
            this.m_AttitudeQScale.Name = "m_AttitudeQScale";
            this.m_AttitudeQScale.ReverseScale = false;
            this.m_AttitudeQScale.ScaleEndMarginPixels = 10;
            this.m_AttitudeQScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_AttitudeQScale.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_AttitudeQScale.ScaleStartMarginPixels = 10;
            this.m_AttitudeQScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_AttitudeQScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_AttitudeQScale.Size = new System.Drawing.Size(156, 50);
            this.m_AttitudeQScale.SpanUnits = 2D;
            this.m_AttitudeQScale.StartUnits = -1D;
            this.m_AttitudeQScale.TabIndex = 4;
            this.m_AttitudeQScale.Visited = false;
            this.m_AttitudeQScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.EndPoint;
            // 
            // m_TemperatureScale
            // 
            this.m_TemperatureScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_TemperatureScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_TemperatureScale.AllowScaleUserInteraction = true;
            this.m_TemperatureScale.AllowUserInteraction = true;
            this.m_TemperatureScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_TemperatureScale.BackColor = System.Drawing.Color.Transparent;
            this.m_TemperatureScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TemperatureScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_TemperatureScale.GuideColor = System.Drawing.Color.Orange;
            this.m_TemperatureScale.GuideExtensionLineThickness = 5;
            this.m_TemperatureScale.GuideExtensionVisible = false;
            this.m_TemperatureScale.GuideSize = 0.125D;
            this.m_TemperatureScale.GuideUnits = 0D;
            this.m_TemperatureScale.GuideVisible = false;
            this.m_TemperatureScale.InvertMarkers = true;
            this.m_TemperatureScale.Label = "Temperature °C";
            this.m_TemperatureScale.Location = new System.Drawing.Point(758, 713);
            this.m_TemperatureScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_TemperatureScale.MarkerLengthMajor = 16;
            this.m_TemperatureScale.MarkerLengthMinor = 4;
            this.m_TemperatureScale.MarkerLengthSemiMajor = 10;
            this.m_TemperatureScale.MinMarkerGapPixels = 15D;
            this.m_TemperatureScale.MinSpanUnits = 1E-09D;
            this.m_TemperatureScale.Name = "m_TemperatureScale";
            this.m_TemperatureScale.ReverseScale = false;
            this.m_TemperatureScale.ScaleEndMarginPixels = 10;
            this.m_TemperatureScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_TemperatureScale.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_TemperatureScale.ScaleStartMarginPixels = 10;
            this.m_TemperatureScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_TemperatureScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_TemperatureScale.Size = new System.Drawing.Size(146, 50);
            this.m_TemperatureScale.SpanUnits = 30D;
            this.m_TemperatureScale.StartUnits = -10D;
            this.m_TemperatureScale.TabIndex = 4;
            this.m_TemperatureScale.Visited = false;
            this.m_TemperatureScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.EndPoint;
            // 
            // m_AttitudeBullseyeLabel
            // 
            this.m_AttitudeBullseyeLabel.AutoSize = true;
            this.m_AttitudeBullseyeLabel.BackColor = System.Drawing.Color.Black;
            this.m_AttitudeBullseyeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_AttitudeBullseyeLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_AttitudeBullseyeLabel.Location = new System.Drawing.Point(4, 352);
            this.m_AttitudeBullseyeLabel.Name = "m_AttitudeBullseyeLabel";
            this.m_AttitudeBullseyeLabel.Size = new System.Drawing.Size(47, 15);
            this.m_AttitudeBullseyeLabel.TabIndex = 9;
            this.m_AttitudeBullseyeLabel.Text = "Attitude";
            // 
            // m_WaterCurrentBullseyeLabel
            // 
            this.m_WaterCurrentBullseyeLabel.AutoSize = true;
            this.m_WaterCurrentBullseyeLabel.BackColor = System.Drawing.Color.Black;
            this.m_WaterCurrentBullseyeLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_WaterCurrentBullseyeLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_WaterCurrentBullseyeLabel.Location = new System.Drawing.Point(4, 748);
            this.m_WaterCurrentBullseyeLabel.Name = "m_WaterCurrentBullseyeLabel";
            this.m_WaterCurrentBullseyeLabel.Size = new System.Drawing.Size(124, 15);
            this.m_WaterCurrentBullseyeLabel.TabIndex = 9;
            this.m_WaterCurrentBullseyeLabel.Text = "Water Current (mm/s)";
            // 
            // m_TopViewLabel
            // 
            this.m_TopViewLabel.AutoSize = true;
            this.m_TopViewLabel.BackColor = System.Drawing.Color.Black;
            this.m_TopViewLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.m_TopViewLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_TopViewLabel.Location = new System.Drawing.Point(3, 7);
            this.m_TopViewLabel.Name = "m_TopViewLabel";
            this.m_TopViewLabel.Size = new System.Drawing.Size(82, 20);
            this.m_TopViewLabel.TabIndex = 9;
            this.m_TopViewLabel.Text = "Top Views";
            // 
            // m_BeaconSelectorLabel
            // 
            this.m_BeaconSelectorLabel.AutoSize = true;
            this.m_BeaconSelectorLabel.BackColor = System.Drawing.Color.Black;
            this.m_BeaconSelectorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_BeaconSelectorLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_BeaconSelectorLabel.Location = new System.Drawing.Point(266, 360);
            this.m_BeaconSelectorLabel.Name = "m_BeaconSelectorLabel";
            this.m_BeaconSelectorLabel.Size = new System.Drawing.Size(97, 15);
            this.m_BeaconSelectorLabel.TabIndex = 9;
            this.m_BeaconSelectorLabel.Text = "Beacon Selector";
            // 
            // m_ProfileDepthScale
            // 
            this.m_ProfileDepthScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_ProfileDepthScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_ProfileDepthScale.AllowScaleUserInteraction = true;
            this.m_ProfileDepthScale.AllowUserInteraction = true;
            this.m_ProfileDepthScale.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ProfileDepthScale.BackColor = System.Drawing.Color.Transparent;
            this.m_ProfileDepthScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ProfileDepthScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfileDepthScale.GuideColor = System.Drawing.Color.SteelBlue;
            this.m_ProfileDepthScale.GuideExtensionLineThickness = 6;
            this.m_ProfileDepthScale.GuideExtensionVisible = true;
            this.m_ProfileDepthScale.GuideSize = 0.07D;
            this.m_ProfileDepthScale.GuideUnits = 2000D;
            this.m_ProfileDepthScale.GuideVisible = true;
            this.m_ProfileDepthScale.InvertMarkers = false;
            this.m_ProfileDepthScale.Label = "";
            this.m_ProfileDepthScale.Location = new System.Drawing.Point(388, 61);
            this.m_ProfileDepthScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProfileDepthScale.MarkerLengthMajor = 16;
            this.m_ProfileDepthScale.MarkerLengthMinor = 4;
            this.m_ProfileDepthScale.MarkerLengthSemiMajor = 10;
            this.m_ProfileDepthScale.MinMarkerGapPixels = 20D;
            this.m_ProfileDepthScale.MinSpanUnits = 1E-09D;
            this.m_ProfileDepthScale.Name = "m_ProfileDepthScale";
            this.m_ProfileDepthScale.ReverseScale = false;
            this.m_ProfileDepthScale.ScaleEndMarginPixels = 15;
            this.m_ProfileDepthScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfileDepthScale.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_ProfileDepthScale.ScaleStartMarginPixels = 15;
            this.m_ProfileDepthScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfileDepthScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_ProfileDepthScale.Size = new System.Drawing.Size(117, 643);
            this.m_ProfileDepthScale.SpanUnits = 4000D;
            this.m_ProfileDepthScale.StartUnits = 0D;
            this.m_ProfileDepthScale.TabIndex = 4;
            this.m_ProfileDepthScale.Visited = false;
            this.m_ProfileDepthScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_ProfilePScale
            // 
            this.m_ProfilePScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_ProfilePScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_ProfilePScale.AllowScaleUserInteraction = true;
            this.m_ProfilePScale.AllowUserInteraction = true;
            this.m_ProfilePScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ProfilePScale.BackColor = System.Drawing.Color.Transparent;
            this.m_ProfilePScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ProfilePScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfilePScale.GuideColor = System.Drawing.Color.Orange;
            this.m_ProfilePScale.GuideExtensionLineThickness = 5;
            this.m_ProfilePScale.GuideExtensionVisible = false;
            this.m_ProfilePScale.GuideSize = 0.125D;
            this.m_ProfilePScale.GuideUnits = 0D;
            this.m_ProfilePScale.GuideVisible = false;
            this.m_ProfilePScale.InvertMarkers = true;
            this.m_ProfilePScale.Label = "Deviation (P)";
            this.m_ProfilePScale.Location = new System.Drawing.Point(415, 713);
            this.m_ProfilePScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProfilePScale.MarkerLengthMajor = 16;
            this.m_ProfilePScale.MarkerLengthMinor = 4;
            this.m_ProfilePScale.MarkerLengthSemiMajor = 10;
            this.m_ProfilePScale.MinMarkerGapPixels = 18.022567749023438D;
            this.m_ProfilePScale.MinSpanUnits = 1E-09D;
            this.m_ProfilePScale.Name = "m_ProfilePScale";
            this.m_ProfilePScale.ReverseScale = false;
            this.m_ProfilePScale.ScaleEndMarginPixels = 10;
            this.m_ProfilePScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfilePScale.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_ProfilePScale.ScaleStartMarginPixels = 10;
            this.m_ProfilePScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfilePScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_ProfilePScale.Size = new System.Drawing.Size(176, 50);
            this.m_ProfilePScale.SpanUnits = 200D;
            this.m_ProfilePScale.StartUnits = -100D;
            this.m_ProfilePScale.TabIndex = 4;
            this.m_ProfilePScale.Visited = false;
            this.m_ProfilePScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.EndPoint;
            // 
            // m_ProfileQScale
            // 
            this.m_ProfileQScale.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_ProfileQScale.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_ProfileQScale.AllowScaleUserInteraction = true;
            this.m_ProfileQScale.AllowUserInteraction = true;
            this.m_ProfileQScale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ProfileQScale.BackColor = System.Drawing.Color.Transparent;
            this.m_ProfileQScale.Font = new System.Drawing.Font("Microsoft Sans Serif", 8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ProfileQScale.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfileQScale.GuideColor = System.Drawing.Color.Orange;
            this.m_ProfileQScale.GuideExtensionLineThickness = 5;
            this.m_ProfileQScale.GuideExtensionVisible = false;
            this.m_ProfileQScale.GuideSize = 0.125D;
            this.m_ProfileQScale.GuideUnits = 0D;
            this.m_ProfileQScale.GuideVisible = false;
            this.m_ProfileQScale.InvertMarkers = true;
            this.m_ProfileQScale.Label = "Deviation (Q)";
            this.m_ProfileQScale.Location = new System.Drawing.Point(1048, 713);
            this.m_ProfileQScale.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProfileQScale.MarkerLengthMajor = 16;
            this.m_ProfileQScale.MarkerLengthMinor = 4;
            this.m_ProfileQScale.MarkerLengthSemiMajor = 10;
            this.m_ProfileQScale.MinMarkerGapPixels = 15D;
            this.m_ProfileQScale.MinSpanUnits = 1E-09D;
            this.m_ProfileQScale.Name = "m_ProfileQScale";
            this.m_ProfileQScale.ReverseScale = false;
            this.m_ProfileQScale.ScaleEndMarginPixels = 10;
            this.m_ProfileQScale.ScaleLinesColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfileQScale.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_ProfileQScale.ScaleStartMarginPixels = 10;
            this.m_ProfileQScale.ScaleTextColor = System.Drawing.Color.LightSkyBlue;
            this.m_ProfileQScale.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_ProfileQScale.Size = new System.Drawing.Size(156, 50);
            this.m_ProfileQScale.SpanUnits = 200D;
            this.m_ProfileQScale.StartUnits = -100D;
            this.m_ProfileQScale.TabIndex = 4;
            this.m_ProfileQScale.Visited = false;
            this.m_ProfileQScale.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.EndPoint;
            // 
            // m_ProfileQViewPort
            // 
            this.m_ProfileQViewPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ProfileQViewPort.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ProfileQViewPort.BackColor = System.Drawing.Color.Black;
            this.m_ProfileQViewPort.BottomColor = System.Drawing.Color.Black;
            this.m_ProfileQViewPort.DisableContextMenu = false;
            this.m_ProfileQViewPort.DisableUserInteraction = false;
            this.m_ProfileQViewPort.Font = new System.Drawing.Font("Arial", 7F);
            this.m_ProfileQViewPort.GridVisible = true;
            this.m_ProfileQViewPort.HitTestEvents = false;
            this.m_ProfileQViewPort.Location = new System.Drawing.Point(822, 62);
            this.m_ProfileQViewPort.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ProfileQViewPort.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProfileQViewPort.Name = "m_ProfileQViewPort";
            this.m_ProfileQViewPort.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ProfileQViewPort.Size = new System.Drawing.Size(296, 642);
            this.m_ProfileQViewPort.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ProfileQViewPort.TabIndex = 1;
            this.m_ProfileQViewPort.TopColor = System.Drawing.Color.Black;
            this.m_ProfileQViewPort.XCursor = -1;
            this.m_ProfileQViewPort.YCursor = -1;
            this.m_ProfileQViewPort.ZoomToFitOnRestore = false;
            // 
            // m_ProfilePViewPort
            // 
            this.m_ProfilePViewPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ProfilePViewPort.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ProfilePViewPort.BackColor = System.Drawing.Color.Black;
            this.m_ProfilePViewPort.BottomColor = System.Drawing.Color.Black;
            this.m_ProfilePViewPort.DisableContextMenu = false;
            this.m_ProfilePViewPort.DisableUserInteraction = false;
            this.m_ProfilePViewPort.Font = new System.Drawing.Font("Arial", 7F);
            this.m_ProfilePViewPort.GridVisible = true;
            this.m_ProfilePViewPort.HitTestEvents = false;
            this.m_ProfilePViewPort.Location = new System.Drawing.Point(505, 63);
            this.m_ProfilePViewPort.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ProfilePViewPort.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProfilePViewPort.Name = "m_ProfilePViewPort";
            this.m_ProfilePViewPort.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ProfilePViewPort.Size = new System.Drawing.Size(296, 641);
            this.m_ProfilePViewPort.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ProfilePViewPort.TabIndex = 1;
            this.m_ProfilePViewPort.TopColor = System.Drawing.Color.Black;
            this.m_ProfilePViewPort.XCursor = -1;
            this.m_ProfilePViewPort.YCursor = -1;
            this.m_ProfilePViewPort.ZoomToFitOnRestore = false;
            // 
            // m_BullseyeJoiningLineControl
            // 
            this.m_BullseyeJoiningLineControl.BackColor = System.Drawing.Color.Transparent;
            this.m_BullseyeJoiningLineControl.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_BullseyeJoiningLineControl.LineWidth = 6F;
            this.m_BullseyeJoiningLineControl.Location = new System.Drawing.Point(183, 367);
            this.m_BullseyeJoiningLineControl.Margin = new System.Windows.Forms.Padding(0);
            this.m_BullseyeJoiningLineControl.Name = "m_BullseyeJoiningLineControl";
            this.m_BullseyeJoiningLineControl.Size = new System.Drawing.Size(6, 30);
            this.m_BullseyeJoiningLineControl.SnapHorizontalOrVertical = true;
            this.m_BullseyeJoiningLineControl.TabIndex = 10;
            // 
            // m_AttitudePViewPort
            // 
            this.m_AttitudePViewPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AttitudePViewPort.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_AttitudePViewPort.BackColor = System.Drawing.Color.Black;
            this.m_AttitudePViewPort.BottomColor = System.Drawing.Color.Black;
            this.m_AttitudePViewPort.DisableContextMenu = false;
            this.m_AttitudePViewPort.DisableUserInteraction = false;
            this.m_AttitudePViewPort.Font = new System.Drawing.Font("Arial", 7F);
            this.m_AttitudePViewPort.GridVisible = true;
            this.m_AttitudePViewPort.HitTestEvents = false;
            this.m_AttitudePViewPort.Location = new System.Drawing.Point(505, 63);
            this.m_AttitudePViewPort.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_AttitudePViewPort.Margin = new System.Windows.Forms.Padding(0);
            this.m_AttitudePViewPort.Name = "m_AttitudePViewPort";
            this.m_AttitudePViewPort.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_AttitudePViewPort.Size = new System.Drawing.Size(296, 641);
            this.m_AttitudePViewPort.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_AttitudePViewPort.TabIndex = 1;
            this.m_AttitudePViewPort.TopColor = System.Drawing.Color.Black;
            this.m_AttitudePViewPort.XCursor = -1;
            this.m_AttitudePViewPort.YCursor = -1;
            this.m_AttitudePViewPort.ZoomToFitOnRestore = false;
            // 
            // m_AttitudeQViewPort
            // 
            this.m_AttitudeQViewPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_AttitudeQViewPort.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_AttitudeQViewPort.BackColor = System.Drawing.Color.Black;
            this.m_AttitudeQViewPort.BottomColor = System.Drawing.Color.Black;
            this.m_AttitudeQViewPort.DisableContextMenu = false;
            this.m_AttitudeQViewPort.DisableUserInteraction = false;
            this.m_AttitudeQViewPort.Font = new System.Drawing.Font("Arial", 7F);
            this.m_AttitudeQViewPort.GridVisible = true;
            this.m_AttitudeQViewPort.HitTestEvents = false;
            this.m_AttitudeQViewPort.Location = new System.Drawing.Point(822, 62);
            this.m_AttitudeQViewPort.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_AttitudeQViewPort.Margin = new System.Windows.Forms.Padding(0);
            this.m_AttitudeQViewPort.Name = "m_AttitudeQViewPort";
            this.m_AttitudeQViewPort.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_AttitudeQViewPort.Size = new System.Drawing.Size(296, 642);
            this.m_AttitudeQViewPort.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_AttitudeQViewPort.TabIndex = 1;
            this.m_AttitudeQViewPort.TopColor = System.Drawing.Color.Black;
            this.m_AttitudeQViewPort.XCursor = -1;
            this.m_AttitudeQViewPort.YCursor = -1;
            this.m_AttitudeQViewPort.ZoomToFitOnRestore = false;
            // 
            // m_TemperatureViewPort
            // 
            this.m_TemperatureViewPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_TemperatureViewPort.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_TemperatureViewPort.BackColor = System.Drawing.Color.Black;
            this.m_TemperatureViewPort.BottomColor = System.Drawing.Color.Black;
            this.m_TemperatureViewPort.DisableContextMenu = false;
            this.m_TemperatureViewPort.DisableUserInteraction = false;
            this.m_TemperatureViewPort.Font = new System.Drawing.Font("Arial", 7F);
            this.m_TemperatureViewPort.GridVisible = true;
            this.m_TemperatureViewPort.HitTestEvents = false;
            this.m_TemperatureViewPort.Location = new System.Drawing.Point(505, 62);
            this.m_TemperatureViewPort.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_TemperatureViewPort.Margin = new System.Windows.Forms.Padding(0);
            this.m_TemperatureViewPort.Name = "m_TemperatureViewPort";
            this.m_TemperatureViewPort.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_TemperatureViewPort.Size = new System.Drawing.Size(613, 642);
            this.m_TemperatureViewPort.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.m_TemperatureViewPort.TabIndex = 1;
            this.m_TemperatureViewPort.TopColor = System.Drawing.Color.Black;
            this.m_TemperatureViewPort.XCursor = -1;
            this.m_TemperatureViewPort.YCursor = -1;
            this.m_TemperatureViewPort.ZoomToFitOnRestore = false;
            // 
            // m_ElbowLine
            // 
            this.m_ElbowLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ElbowLine.BackColor = System.Drawing.Color.Black;
            this.m_ElbowLine.ElbowBottom = 370;
            this.m_ElbowLine.ElbowTop = 380;
            this.m_ElbowLine.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ElbowLine.LineThickness = 6;
            this.m_ElbowLine.Location = new System.Drawing.Point(189, 1);
            this.m_ElbowLine.Margin = new System.Windows.Forms.Padding(0);
            this.m_ElbowLine.Name = "m_ElbowLine";
            this.m_ElbowLine.Size = new System.Drawing.Size(199, 767);
            this.m_ElbowLine.TabIndex = 8;
            // 
            // RPSCombinedView
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_DepthLabel);
            this.Controls.Add(this.m_ProfileQScale);
            this.Controls.Add(this.m_ProfilePScale);
            this.Controls.Add(this.m_ProfileDepthScale);
            this.Controls.Add(this.m_ProfileQViewPort);
            this.Controls.Add(this.m_ProfilePViewPort);
            this.Controls.Add(this.m_BeaconSelectorLabel);
            this.Controls.Add(this.m_BullseyeJoiningLineControl);
            this.Controls.Add(this.m_AttitudeBullseyeLabel);
            this.Controls.Add(this.m_DepthScale);
            this.Controls.Add(this.m_AttitudePViewPort);
            this.Controls.Add(this.m_TopViewLabel);
            this.Controls.Add(this.m_WaterCurrentBullseyeLabel);
            this.Controls.Add(this.m_WaterCurrentPScale);
            this.Controls.Add(this.m_WaterCurrentQScale);
            this.Controls.Add(this.m_AttitudePScale);
            this.Controls.Add(this.m_AttitudeQViewPort);
            this.Controls.Add(this.m_TemperatureViewPort);
            this.Controls.Add(this.m_HostedPitchRollBullseyeControl);
            this.Controls.Add(this.m_AttitudeQScale);
            this.Controls.Add(this.m_TemperatureScale);
            this.Controls.Add(this.m_HostedWaterCurrentBullseyeControl);
            this.Controls.Add(this.m_ElbowLine);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "RPSCombinedView";
            this.Size = new System.Drawing.Size(1204, 768);
            this.Load += new System.EventHandler(this.RPSCombinedView_Load);
            this.Resize += new System.EventHandler(this.RPSCombinedView_Resize);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
