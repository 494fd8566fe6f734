using Ixmebex.UIControls;

namespace Ixmebex.UIControls
{
    partial class BSMBeaconObservationPlots
    {
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_XScaleDepth_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_YScaleDepth_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_YScaleRoll_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_YScalePitch_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_YScaleTemperature_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_LegendGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_DepthGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ViewPortDepth = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_TiltHeadingGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ViewPortVector = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_ViewPortTilt = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_XScaleTiltHeading_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_YScaleHeading_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_YScaleTilt_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_SoundSpeedGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_YScaleSoundSpeed_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_XScaleSoundSpeed_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_ViewPortSoundSpeed = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_XScaleTemperature_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_XScalePitchRollHeading_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_TemperatureGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ViewPortTemperature = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_PitchRollHeadingGroupBox = new Ixmebex.UIControls.StandardGroupBox();
            this.m_ViewPortPitch = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_YScalePRHeading_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_ViewPortPRHeading = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_ViewPortRoll = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_XLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_YLabel = new Ixmebex.UIControls.StandardLabel();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_DepthGroupBox.SuspendLayout();
            this.m_TiltHeadingGroupBox.SuspendLayout();
            this.m_SoundSpeedGroupBox.SuspendLayout();
            this.m_TemperatureGroupBox.SuspendLayout();
            this.m_PitchRollHeadingGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_XScaleDepth_DateTime
            // 
            this.m_XScaleDepth_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleDepth_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleDepth_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleDepth_DateTime.AllowUserInteraction = true;
            this.m_XScaleDepth_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XScaleDepth_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScaleDepth_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleDepth_DateTime.InvertMarkers = true;
            this.m_XScaleDepth_DateTime.Label = "";
            this.m_XScaleDepth_DateTime.Location = new System.Drawing.Point(80, 467);
            this.m_XScaleDepth_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleDepth_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleDepth_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleDepth_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleDepth_DateTime.MinMarkerGapPixels = 26.693191528320312D;
            this.m_XScaleDepth_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleDepth_DateTime.Name = "m_XScaleDepth_DateTime";
            this.m_XScaleDepth_DateTime.ReverseScale = false;
            this.m_XScaleDepth_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleDepth_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleDepth_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleDepth_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleDepth_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleDepth_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleDepth_DateTime.Size = new System.Drawing.Size(743, 61);
            this.m_XScaleDepth_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleDepth_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleDepth_DateTime.TabIndex = 1;
            this.m_XScaleDepth_DateTime.Visited = false;
            this.m_XScaleDepth_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            // 
            // m_YScaleDepth_Base10
            // 
            this.m_YScaleDepth_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleDepth_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleDepth_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleDepth_Base10.AllowUserInteraction = true;
            this.m_YScaleDepth_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleDepth_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleDepth_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleDepth_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleDepth_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleDepth_Base10.GuideExtensionVisible = false;
            this.m_YScaleDepth_Base10.GuideSize = 0.125D;
            this.m_YScaleDepth_Base10.GuideUnits = 0D;
            this.m_YScaleDepth_Base10.GuideVisible = false;
            this.m_YScaleDepth_Base10.InvertMarkers = false;
            this.m_YScaleDepth_Base10.Label = "Depth m";
            this.m_YScaleDepth_Base10.Location = new System.Drawing.Point(3, 16);
            this.m_YScaleDepth_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleDepth_Base10.MarkerLengthMajor = 16;
            this.m_YScaleDepth_Base10.MarkerLengthMinor = 4;
            this.m_YScaleDepth_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleDepth_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleDepth_Base10.MinSpanUnits = 0.01D;
            this.m_YScaleDepth_Base10.Name = "m_YScaleDepth_Base10";
            this.m_YScaleDepth_Base10.ReverseScale = false;
            this.m_YScaleDepth_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleDepth_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleDepth_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleDepth_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleDepth_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleDepth_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleDepth_Base10.Size = new System.Drawing.Size(77, 451);
            this.m_YScaleDepth_Base10.SpanUnits = 5D;
            this.m_YScaleDepth_Base10.StartUnits = 0D;
            this.m_YScaleDepth_Base10.TabIndex = 2;
            this.m_YScaleDepth_Base10.Visited = false;
            this.m_YScaleDepth_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_YScaleRoll_Base10
            // 
            this.m_YScaleRoll_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleRoll_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleRoll_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleRoll_Base10.AllowUserInteraction = true;
            this.m_YScaleRoll_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleRoll_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRoll_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleRoll_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleRoll_Base10.GuideExtensionVisible = false;
            this.m_YScaleRoll_Base10.GuideSize = 0.125D;
            this.m_YScaleRoll_Base10.GuideUnits = 0D;
            this.m_YScaleRoll_Base10.GuideVisible = false;
            this.m_YScaleRoll_Base10.InvertMarkers = false;
            this.m_YScaleRoll_Base10.Label = "Roll°";
            this.m_YScaleRoll_Base10.Location = new System.Drawing.Point(4, 169);
            this.m_YScaleRoll_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleRoll_Base10.MarkerLengthMajor = 16;
            this.m_YScaleRoll_Base10.MarkerLengthMinor = 4;
            this.m_YScaleRoll_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleRoll_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleRoll_Base10.MinSpanUnits = 0.01D;
            this.m_YScaleRoll_Base10.Name = "m_YScaleRoll_Base10";
            this.m_YScaleRoll_Base10.ReverseScale = true;
            this.m_YScaleRoll_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleRoll_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRoll_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleRoll_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleRoll_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRoll_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleRoll_Base10.Size = new System.Drawing.Size(85, 144);
            this.m_YScaleRoll_Base10.SpanUnits = 5D;
            this.m_YScaleRoll_Base10.StartUnits = 0D;
            this.m_YScaleRoll_Base10.TabIndex = 2;
            this.m_YScaleRoll_Base10.Visited = false;
            this.m_YScaleRoll_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_YScalePitch_Base10
            // 
            this.m_YScalePitch_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScalePitch_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScalePitch_Base10.AllowScaleUserInteraction = true;
            this.m_YScalePitch_Base10.AllowUserInteraction = true;
            this.m_YScalePitch_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScalePitch_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScalePitch_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScalePitch_Base10.GuideExtensionLineThickness = 5;
            this.m_YScalePitch_Base10.GuideExtensionVisible = false;
            this.m_YScalePitch_Base10.GuideSize = 0.125D;
            this.m_YScalePitch_Base10.GuideUnits = 0D;
            this.m_YScalePitch_Base10.GuideVisible = false;
            this.m_YScalePitch_Base10.InvertMarkers = false;
            this.m_YScalePitch_Base10.Label = "Pitch°";
            this.m_YScalePitch_Base10.Location = new System.Drawing.Point(3, 22);
            this.m_YScalePitch_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScalePitch_Base10.MarkerLengthMajor = 16;
            this.m_YScalePitch_Base10.MarkerLengthMinor = 4;
            this.m_YScalePitch_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScalePitch_Base10.MinMarkerGapPixels = 15D;
            this.m_YScalePitch_Base10.MinSpanUnits = 0.01D;
            this.m_YScalePitch_Base10.Name = "m_YScalePitch_Base10";
            this.m_YScalePitch_Base10.ReverseScale = true;
            this.m_YScalePitch_Base10.ScaleEndMarginPixels = 20;
            this.m_YScalePitch_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScalePitch_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScalePitch_Base10.ScaleStartMarginPixels = 10;
            this.m_YScalePitch_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScalePitch_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScalePitch_Base10.Size = new System.Drawing.Size(85, 140);
            this.m_YScalePitch_Base10.SpanUnits = 5D;
            this.m_YScalePitch_Base10.StartUnits = 0D;
            this.m_YScalePitch_Base10.TabIndex = 2;
            this.m_YScalePitch_Base10.Visited = false;
            this.m_YScalePitch_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_YScaleTemperature_Base10
            // 
            this.m_YScaleTemperature_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleTemperature_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleTemperature_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleTemperature_Base10.AllowUserInteraction = true;
            this.m_YScaleTemperature_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleTemperature_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleTemperature_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTemperature_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleTemperature_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleTemperature_Base10.GuideExtensionVisible = false;
            this.m_YScaleTemperature_Base10.GuideSize = 0.125D;
            this.m_YScaleTemperature_Base10.GuideUnits = 0D;
            this.m_YScaleTemperature_Base10.GuideVisible = false;
            this.m_YScaleTemperature_Base10.InvertMarkers = false;
            this.m_YScaleTemperature_Base10.Label = "Temperature °C";
            this.m_YScaleTemperature_Base10.Location = new System.Drawing.Point(3, 22);
            this.m_YScaleTemperature_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleTemperature_Base10.MarkerLengthMajor = 16;
            this.m_YScaleTemperature_Base10.MarkerLengthMinor = 4;
            this.m_YScaleTemperature_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleTemperature_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleTemperature_Base10.MinSpanUnits = 0.01D;
            this.m_YScaleTemperature_Base10.Name = "m_YScaleTemperature_Base10";
            this.m_YScaleTemperature_Base10.ReverseScale = true;
            this.m_YScaleTemperature_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleTemperature_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTemperature_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleTemperature_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleTemperature_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTemperature_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleTemperature_Base10.Size = new System.Drawing.Size(85, 442);
            this.m_YScaleTemperature_Base10.SpanUnits = 5D;
            this.m_YScaleTemperature_Base10.StartUnits = 0D;
            this.m_YScaleTemperature_Base10.TabIndex = 2;
            this.m_YScaleTemperature_Base10.Visited = false;
            this.m_YScaleTemperature_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_LegendGroupBox
            // 
            this.m_LegendGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LegendGroupBox.Controls.Add(this.m_FlowLayoutPanel);
            this.m_LegendGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LegendGroupBox.Location = new System.Drawing.Point(852, 3);
            this.m_LegendGroupBox.Name = "m_LegendGroupBox";
            this.m_LegendGroupBox.Size = new System.Drawing.Size(121, 467);
            this.m_LegendGroupBox.TabIndex = 4;
            this.m_LegendGroupBox.TabStop = false;
            this.m_LegendGroupBox.Text = "Legend";
            // 
            // m_FlowLayoutPanel
            // 
            this.m_FlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_FlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_FlowLayoutPanel.Location = new System.Drawing.Point(3, 16);
            this.m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
            this.m_FlowLayoutPanel.Size = new System.Drawing.Size(115, 448);
            this.m_FlowLayoutPanel.TabIndex = 0;
            // 
            // m_DepthGroupBox
            // 
            this.m_DepthGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DepthGroupBox.Controls.Add(this.m_XScaleDepth_DateTime);
            this.m_DepthGroupBox.Controls.Add(this.m_ViewPortDepth);
            this.m_DepthGroupBox.Controls.Add(this.m_YScaleDepth_Base10);
            this.m_DepthGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DepthGroupBox.Location = new System.Drawing.Point(1, 3);
            this.m_DepthGroupBox.Name = "m_DepthGroupBox";
            this.m_DepthGroupBox.Size = new System.Drawing.Size(845, 531);
            this.m_DepthGroupBox.TabIndex = 5;
            this.m_DepthGroupBox.TabStop = false;
            this.m_DepthGroupBox.Text = "Depth (m)";
            // 
            // m_ViewPortDepth
            // 
            this.m_ViewPortDepth.AlternateLabelPosition = true;
            this.m_ViewPortDepth.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortDepth.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortDepth.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortDepth.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortDepth.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortDepth.DisableContextMenu = false;
            this.m_ViewPortDepth.DisableUserInteraction = false;
            this.m_ViewPortDepth.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortDepth.GridVisible = true;
            this.m_ViewPortDepth.HitTestEvents = false;
            this.m_ViewPortDepth.Location = new System.Drawing.Point(125, 22);
            this.m_ViewPortDepth.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortDepth.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortDepth.Name = "m_ViewPortDepth";
            this.m_ViewPortDepth.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortDepth.Size = new System.Drawing.Size(698, 445);
            this.m_ViewPortDepth.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortDepth.TabIndex = 0;
            this.m_ViewPortDepth.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortDepth.XCursor = -1;
            this.m_ViewPortDepth.YCursor = -1;
            this.m_ViewPortDepth.ZoomToFitOnRestore = false;
            this.m_ViewPortDepth.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortDepth_ViewChangedEvent);
            this.m_ViewPortDepth.Click += new System.EventHandler(this.m_ViewPortDepth_Click);
            // 
            // m_TiltHeadingGroupBox
            // 
            this.m_TiltHeadingGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TiltHeadingGroupBox.Controls.Add(this.m_ViewPortVector);
            this.m_TiltHeadingGroupBox.Controls.Add(this.m_ViewPortTilt);
            this.m_TiltHeadingGroupBox.Controls.Add(this.m_XScaleTiltHeading_DateTime);
            this.m_TiltHeadingGroupBox.Controls.Add(this.m_YScaleHeading_Base10);
            this.m_TiltHeadingGroupBox.Controls.Add(this.m_YScaleTilt_Base10);
            this.m_TiltHeadingGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TiltHeadingGroupBox.Location = new System.Drawing.Point(1, 3);
            this.m_TiltHeadingGroupBox.Name = "m_TiltHeadingGroupBox";
            this.m_TiltHeadingGroupBox.Size = new System.Drawing.Size(845, 531);
            this.m_TiltHeadingGroupBox.TabIndex = 3;
            this.m_TiltHeadingGroupBox.TabStop = false;
            this.m_TiltHeadingGroupBox.Text = "Tilt/Vector (°)";
            // 
            // m_ViewPortVector
            // 
            this.m_ViewPortVector.AlternateLabelPosition = false;
            this.m_ViewPortVector.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortVector.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortVector.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortVector.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortVector.DisableContextMenu = false;
            this.m_ViewPortVector.DisableUserInteraction = false;
            this.m_ViewPortVector.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortVector.GridVisible = true;
            this.m_ViewPortVector.HitTestEvents = false;
            this.m_ViewPortVector.Location = new System.Drawing.Point(125, 251);
            this.m_ViewPortVector.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortVector.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortVector.Name = "m_ViewPortVector";
            this.m_ViewPortVector.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortVector.Size = new System.Drawing.Size(698, 213);
            this.m_ViewPortVector.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortVector.TabIndex = 3;
            this.m_ViewPortVector.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortVector.XCursor = -1;
            this.m_ViewPortVector.YCursor = -1;
            this.m_ViewPortVector.ZoomToFitOnRestore = false;
            this.m_ViewPortVector.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortHeading_ViewChangedEvent);
            this.m_ViewPortVector.Click += new System.EventHandler(this.m_ViewPortHeading_Click);
            // 
            // m_ViewPortTilt
            // 
            this.m_ViewPortTilt.AlternateLabelPosition = false;
            this.m_ViewPortTilt.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortTilt.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortTilt.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortTilt.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortTilt.DisableContextMenu = false;
            this.m_ViewPortTilt.DisableUserInteraction = false;
            this.m_ViewPortTilt.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortTilt.GridVisible = true;
            this.m_ViewPortTilt.HitTestEvents = false;
            this.m_ViewPortTilt.Location = new System.Drawing.Point(125, 28);
            this.m_ViewPortTilt.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortTilt.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortTilt.Name = "m_ViewPortTilt";
            this.m_ViewPortTilt.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortTilt.Size = new System.Drawing.Size(698, 213);
            this.m_ViewPortTilt.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortTilt.TabIndex = 3;
            this.m_ViewPortTilt.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortTilt.XCursor = -1;
            this.m_ViewPortTilt.YCursor = -1;
            this.m_ViewPortTilt.ZoomToFitOnRestore = false;
            this.m_ViewPortTilt.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortTilt_ViewChangedEvent);
            this.m_ViewPortTilt.Click += new System.EventHandler(this.m_ViewPortTilt_Click);
            // 
            // m_XScaleTiltHeading_DateTime
            // 
            this.m_XScaleTiltHeading_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleTiltHeading_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleTiltHeading_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleTiltHeading_DateTime.AllowUserInteraction = true;
            this.m_XScaleTiltHeading_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_XScaleTiltHeading_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScaleTiltHeading_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTiltHeading_DateTime.InvertMarkers = true;
            this.m_XScaleTiltHeading_DateTime.Label = "";
            this.m_XScaleTiltHeading_DateTime.Location = new System.Drawing.Point(88, 464);
            this.m_XScaleTiltHeading_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleTiltHeading_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleTiltHeading_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleTiltHeading_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleTiltHeading_DateTime.MinMarkerGapPixels = 26.693191528320312D;
            this.m_XScaleTiltHeading_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleTiltHeading_DateTime.Name = "m_XScaleTiltHeading_DateTime";
            this.m_XScaleTiltHeading_DateTime.ReverseScale = false;
            this.m_XScaleTiltHeading_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleTiltHeading_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTiltHeading_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleTiltHeading_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleTiltHeading_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTiltHeading_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleTiltHeading_DateTime.Size = new System.Drawing.Size(735, 61);
            this.m_XScaleTiltHeading_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleTiltHeading_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleTiltHeading_DateTime.TabIndex = 1;
            this.m_XScaleTiltHeading_DateTime.Visited = false;
            this.m_XScaleTiltHeading_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            // 
            // m_YScaleHeading_Base10
            // 
            this.m_YScaleHeading_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleHeading_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleHeading_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleHeading_Base10.AllowUserInteraction = true;
            this.m_YScaleHeading_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleHeading_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleHeading_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleHeading_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleHeading_Base10.GuideExtensionVisible = false;
            this.m_YScaleHeading_Base10.GuideSize = 0.125D;
            this.m_YScaleHeading_Base10.GuideUnits = 0D;
            this.m_YScaleHeading_Base10.GuideVisible = false;
            this.m_YScaleHeading_Base10.InvertMarkers = false;
            this.m_YScaleHeading_Base10.Label = "Vector°";
            this.m_YScaleHeading_Base10.Location = new System.Drawing.Point(3, 251);
            this.m_YScaleHeading_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleHeading_Base10.MarkerLengthMajor = 16;
            this.m_YScaleHeading_Base10.MarkerLengthMinor = 4;
            this.m_YScaleHeading_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleHeading_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleHeading_Base10.MinSpanUnits = 0.01D;
            this.m_YScaleHeading_Base10.Name = "m_YScaleHeading_Base10";
            this.m_YScaleHeading_Base10.ReverseScale = true;
            this.m_YScaleHeading_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleHeading_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleHeading_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleHeading_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleHeading_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleHeading_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleHeading_Base10.Size = new System.Drawing.Size(85, 213);
            this.m_YScaleHeading_Base10.SpanUnits = 5D;
            this.m_YScaleHeading_Base10.StartUnits = 0D;
            this.m_YScaleHeading_Base10.TabIndex = 2;
            this.m_YScaleHeading_Base10.Visited = false;
            this.m_YScaleHeading_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_YScaleTilt_Base10
            // 
            this.m_YScaleTilt_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleTilt_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleTilt_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleTilt_Base10.AllowUserInteraction = true;
            this.m_YScaleTilt_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleTilt_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTilt_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleTilt_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleTilt_Base10.GuideExtensionVisible = false;
            this.m_YScaleTilt_Base10.GuideSize = 0.125D;
            this.m_YScaleTilt_Base10.GuideUnits = 0D;
            this.m_YScaleTilt_Base10.GuideVisible = false;
            this.m_YScaleTilt_Base10.InvertMarkers = false;
            this.m_YScaleTilt_Base10.Label = "Tilt°";
            this.m_YScaleTilt_Base10.Location = new System.Drawing.Point(3, 16);
            this.m_YScaleTilt_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleTilt_Base10.MarkerLengthMajor = 16;
            this.m_YScaleTilt_Base10.MarkerLengthMinor = 4;
            this.m_YScaleTilt_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleTilt_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleTilt_Base10.MinSpanUnits = 0.01D;
            this.m_YScaleTilt_Base10.Name = "m_YScaleTilt_Base10";
            this.m_YScaleTilt_Base10.ReverseScale = true;
            this.m_YScaleTilt_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleTilt_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTilt_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleTilt_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleTilt_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTilt_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleTilt_Base10.Size = new System.Drawing.Size(85, 225);
            this.m_YScaleTilt_Base10.SpanUnits = 5D;
            this.m_YScaleTilt_Base10.StartUnits = 0D;
            this.m_YScaleTilt_Base10.TabIndex = 2;
            this.m_YScaleTilt_Base10.Visited = false;
            this.m_YScaleTilt_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_SoundSpeedGroupBox
            // 
            this.m_SoundSpeedGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SoundSpeedGroupBox.Controls.Add(this.m_YScaleSoundSpeed_Base10);
            this.m_SoundSpeedGroupBox.Controls.Add(this.m_XScaleSoundSpeed_DateTime);
            this.m_SoundSpeedGroupBox.Controls.Add(this.m_ViewPortSoundSpeed);
            this.m_SoundSpeedGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SoundSpeedGroupBox.Location = new System.Drawing.Point(1, 3);
            this.m_SoundSpeedGroupBox.Name = "m_SoundSpeedGroupBox";
            this.m_SoundSpeedGroupBox.Size = new System.Drawing.Size(845, 531);
            this.m_SoundSpeedGroupBox.TabIndex = 6;
            this.m_SoundSpeedGroupBox.TabStop = false;
            this.m_SoundSpeedGroupBox.Text = "Sound Speed m/s";
            // 
            // m_YScaleSoundSpeed_Base10
            // 
            this.m_YScaleSoundSpeed_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleSoundSpeed_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleSoundSpeed_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleSoundSpeed_Base10.AllowUserInteraction = true;
            this.m_YScaleSoundSpeed_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleSoundSpeed_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleSoundSpeed_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleSoundSpeed_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleSoundSpeed_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleSoundSpeed_Base10.GuideExtensionVisible = false;
            this.m_YScaleSoundSpeed_Base10.GuideSize = 0.125D;
            this.m_YScaleSoundSpeed_Base10.GuideUnits = 0D;
            this.m_YScaleSoundSpeed_Base10.GuideVisible = false;
            this.m_YScaleSoundSpeed_Base10.InvertMarkers = false;
            this.m_YScaleSoundSpeed_Base10.Label = "Sound Speed m/s";
            this.m_YScaleSoundSpeed_Base10.Location = new System.Drawing.Point(3, 22);
            this.m_YScaleSoundSpeed_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleSoundSpeed_Base10.MarkerLengthMajor = 16;
            this.m_YScaleSoundSpeed_Base10.MarkerLengthMinor = 4;
            this.m_YScaleSoundSpeed_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleSoundSpeed_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleSoundSpeed_Base10.MinSpanUnits = 0.01D;
            this.m_YScaleSoundSpeed_Base10.Name = "m_YScaleSoundSpeed_Base10";
            this.m_YScaleSoundSpeed_Base10.ReverseScale = true;
            this.m_YScaleSoundSpeed_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleSoundSpeed_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleSoundSpeed_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleSoundSpeed_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleSoundSpeed_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleSoundSpeed_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleSoundSpeed_Base10.Size = new System.Drawing.Size(85, 442);
            this.m_YScaleSoundSpeed_Base10.SpanUnits = 0.05D;
            this.m_YScaleSoundSpeed_Base10.StartUnits = 1490;
            this.m_YScaleSoundSpeed_Base10.TabIndex = 2;
            this.m_YScaleSoundSpeed_Base10.Visited = false;
            this.m_YScaleSoundSpeed_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_XScaleSoundSpeed_DateTime
            // 
            this.m_XScaleSoundSpeed_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleSoundSpeed_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleSoundSpeed_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleSoundSpeed_DateTime.AllowUserInteraction = true;
            this.m_XScaleSoundSpeed_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XScaleSoundSpeed_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScaleSoundSpeed_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleSoundSpeed_DateTime.InvertMarkers = true;
            this.m_XScaleSoundSpeed_DateTime.Label = "";
            this.m_XScaleSoundSpeed_DateTime.Location = new System.Drawing.Point(88, 464);
            this.m_XScaleSoundSpeed_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleSoundSpeed_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleSoundSpeed_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleSoundSpeed_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleSoundSpeed_DateTime.MinMarkerGapPixels = 26.693191528320312D;
            this.m_XScaleSoundSpeed_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleSoundSpeed_DateTime.Name = "m_XScaleSoundSpeed_DateTime";
            this.m_XScaleSoundSpeed_DateTime.ReverseScale = false;
            this.m_XScaleSoundSpeed_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleSoundSpeed_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleSoundSpeed_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleSoundSpeed_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleSoundSpeed_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleSoundSpeed_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleSoundSpeed_DateTime.Size = new System.Drawing.Size(736, 64);
            this.m_XScaleSoundSpeed_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleSoundSpeed_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleSoundSpeed_DateTime.TabIndex = 1;
            this.m_XScaleSoundSpeed_DateTime.Visited = false;
            this.m_XScaleSoundSpeed_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            // 
            // m_ViewPortSoundSpeed
            // 
            this.m_ViewPortSoundSpeed.AlternateLabelPosition = false;
            this.m_ViewPortSoundSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortSoundSpeed.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortSoundSpeed.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortSoundSpeed.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortSoundSpeed.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortSoundSpeed.DisableContextMenu = false;
            this.m_ViewPortSoundSpeed.DisableUserInteraction = false;
            this.m_ViewPortSoundSpeed.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortSoundSpeed.GridVisible = true;
            this.m_ViewPortSoundSpeed.HitTestEvents = false;
            this.m_ViewPortSoundSpeed.Location = new System.Drawing.Point(125, 22);
            this.m_ViewPortSoundSpeed.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortSoundSpeed.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortSoundSpeed.Name = "m_ViewPortSoundSpeed";
            this.m_ViewPortSoundSpeed.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortSoundSpeed.Size = new System.Drawing.Size(699, 442);
            this.m_ViewPortSoundSpeed.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortSoundSpeed.TabIndex = 3;
            this.m_ViewPortSoundSpeed.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortSoundSpeed.XCursor = -1;
            this.m_ViewPortSoundSpeed.YCursor = -1;
            this.m_ViewPortSoundSpeed.ZoomToFitOnRestore = false;
            this.m_ViewPortSoundSpeed.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortSoundSpeed_ViewChangedEvent);
            this.m_ViewPortSoundSpeed.Click += new System.EventHandler(this.m_ViewPortSoundSpeed_Click);
            // 
            // m_XScaleTemperature_DateTime
            // 
            this.m_XScaleTemperature_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleTemperature_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleTemperature_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleTemperature_DateTime.AllowUserInteraction = true;
            this.m_XScaleTemperature_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XScaleTemperature_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScaleTemperature_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTemperature_DateTime.InvertMarkers = true;
            this.m_XScaleTemperature_DateTime.Label = "";
            this.m_XScaleTemperature_DateTime.Location = new System.Drawing.Point(88, 464);
            this.m_XScaleTemperature_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleTemperature_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleTemperature_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleTemperature_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleTemperature_DateTime.MinMarkerGapPixels = 26.693191528320312D;
            this.m_XScaleTemperature_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleTemperature_DateTime.Name = "m_XScaleTemperature_DateTime";
            this.m_XScaleTemperature_DateTime.ReverseScale = false;
            this.m_XScaleTemperature_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleTemperature_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTemperature_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleTemperature_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleTemperature_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTemperature_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleTemperature_DateTime.Size = new System.Drawing.Size(735, 61);
            this.m_XScaleTemperature_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleTemperature_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleTemperature_DateTime.TabIndex = 1;
            this.m_XScaleTemperature_DateTime.Visited = false;
            this.m_XScaleTemperature_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            // 
            // m_XScalePitchRollHeading_DateTime
            // 
            this.m_XScalePitchRollHeading_DateTime.AbbreviatedDateTime = true;
            this.m_XScalePitchRollHeading_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScalePitchRollHeading_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScalePitchRollHeading_DateTime.AllowUserInteraction = true;
            this.m_XScalePitchRollHeading_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XScalePitchRollHeading_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScalePitchRollHeading_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScalePitchRollHeading_DateTime.InvertMarkers = true;
            this.m_XScalePitchRollHeading_DateTime.Label = "";
            this.m_XScalePitchRollHeading_DateTime.Location = new System.Drawing.Point(88, 464);
            this.m_XScalePitchRollHeading_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScalePitchRollHeading_DateTime.MarkerLengthMajor = 16;
            this.m_XScalePitchRollHeading_DateTime.MarkerLengthMinor = 4;
            this.m_XScalePitchRollHeading_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScalePitchRollHeading_DateTime.MinMarkerGapPixels = 26.693191528320312D;
            this.m_XScalePitchRollHeading_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScalePitchRollHeading_DateTime.Name = "m_XScalePitchRollHeading_DateTime";
            this.m_XScalePitchRollHeading_DateTime.ReverseScale = false;
            this.m_XScalePitchRollHeading_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScalePitchRollHeading_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScalePitchRollHeading_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScalePitchRollHeading_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScalePitchRollHeading_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScalePitchRollHeading_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScalePitchRollHeading_DateTime.Size = new System.Drawing.Size(719, 61);
            this.m_XScalePitchRollHeading_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScalePitchRollHeading_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScalePitchRollHeading_DateTime.TabIndex = 1;
            this.m_XScalePitchRollHeading_DateTime.Visited = false;
            this.m_XScalePitchRollHeading_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            // 
            // m_TemperatureGroupBox
            // 
            this.m_TemperatureGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TemperatureGroupBox.Controls.Add(this.m_XScaleTemperature_DateTime);
            this.m_TemperatureGroupBox.Controls.Add(this.m_ViewPortTemperature);
            this.m_TemperatureGroupBox.Controls.Add(this.m_YScaleTemperature_Base10);
            this.m_TemperatureGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TemperatureGroupBox.Location = new System.Drawing.Point(1, 3);
            this.m_TemperatureGroupBox.Name = "m_TemperatureGroupBox";
            this.m_TemperatureGroupBox.Size = new System.Drawing.Size(845, 531);
            this.m_TemperatureGroupBox.TabIndex = 3;
            this.m_TemperatureGroupBox.TabStop = false;
            this.m_TemperatureGroupBox.Text = "Temperature (°C)";
            // 
            // m_ViewPortTemperature
            // 
            this.m_ViewPortTemperature.AlternateLabelPosition = false;
            this.m_ViewPortTemperature.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortTemperature.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortTemperature.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortTemperature.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortTemperature.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortTemperature.DisableContextMenu = false;
            this.m_ViewPortTemperature.DisableUserInteraction = false;
            this.m_ViewPortTemperature.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortTemperature.GridVisible = true;
            this.m_ViewPortTemperature.HitTestEvents = false;
            this.m_ViewPortTemperature.Location = new System.Drawing.Point(125, 22);
            this.m_ViewPortTemperature.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortTemperature.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortTemperature.Name = "m_ViewPortTemperature";
            this.m_ViewPortTemperature.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortTemperature.Size = new System.Drawing.Size(698, 442);
            this.m_ViewPortTemperature.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortTemperature.TabIndex = 0;
            this.m_ViewPortTemperature.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortTemperature.XCursor = -1;
            this.m_ViewPortTemperature.YCursor = -1;
            this.m_ViewPortTemperature.ZoomToFitOnRestore = false;
            this.m_ViewPortTemperature.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortTemperature_ViewChangedEvent);
            this.m_ViewPortTemperature.Click += new System.EventHandler(this.m_ViewPortTemperature_Click);
            // 
            // m_PitchRollHeadingGroupBox
            // 
            this.m_PitchRollHeadingGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_PitchRollHeadingGroupBox.Controls.Add(this.m_ViewPortPitch);
            this.m_PitchRollHeadingGroupBox.Controls.Add(this.m_YScalePRHeading_Base10);
            this.m_PitchRollHeadingGroupBox.Controls.Add(this.m_ViewPortPRHeading);
            this.m_PitchRollHeadingGroupBox.Controls.Add(this.m_YScalePitch_Base10);
            this.m_PitchRollHeadingGroupBox.Controls.Add(this.m_XScalePitchRollHeading_DateTime);
            this.m_PitchRollHeadingGroupBox.Controls.Add(this.m_YScaleRoll_Base10);
            this.m_PitchRollHeadingGroupBox.Controls.Add(this.m_ViewPortRoll);
            this.m_PitchRollHeadingGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_PitchRollHeadingGroupBox.Location = new System.Drawing.Point(1, 3);
            this.m_PitchRollHeadingGroupBox.Name = "m_PitchRollHeadingGroupBox";
            this.m_PitchRollHeadingGroupBox.Size = new System.Drawing.Size(845, 531);
            this.m_PitchRollHeadingGroupBox.TabIndex = 3;
            this.m_PitchRollHeadingGroupBox.TabStop = false;
            this.m_PitchRollHeadingGroupBox.Text = "Pitch/Roll/Heading (°)";
            // 
            // m_ViewPortPitch
            // 
            this.m_ViewPortPitch.AlternateLabelPosition = false;
            this.m_ViewPortPitch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortPitch.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortPitch.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortPitch.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortPitch.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortPitch.DisableContextMenu = false;
            this.m_ViewPortPitch.DisableUserInteraction = false;
            this.m_ViewPortPitch.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortPitch.GridVisible = true;
            this.m_ViewPortPitch.HitTestEvents = false;
            this.m_ViewPortPitch.Location = new System.Drawing.Point(125, 18);
            this.m_ViewPortPitch.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortPitch.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortPitch.Name = "m_ViewPortPitch";
            this.m_ViewPortPitch.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortPitch.Size = new System.Drawing.Size(699, 144);
            this.m_ViewPortPitch.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortPitch.TabIndex = 0;
            this.m_ViewPortPitch.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortPitch.XCursor = -1;
            this.m_ViewPortPitch.YCursor = -1;
            this.m_ViewPortPitch.ZoomToFitOnRestore = false;
            this.m_ViewPortPitch.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortPitch_ViewChangedEvent);
            this.m_ViewPortPitch.Click += new System.EventHandler(this.m_ViewPortPitch_Click);
            // 
            // m_YScalePRHeading_Base10
            // 
            this.m_YScalePRHeading_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScalePRHeading_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScalePRHeading_Base10.AllowScaleUserInteraction = true;
            this.m_YScalePRHeading_Base10.AllowUserInteraction = true;
            this.m_YScalePRHeading_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScalePRHeading_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScalePRHeading_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScalePRHeading_Base10.GuideExtensionLineThickness = 5;
            this.m_YScalePRHeading_Base10.GuideExtensionVisible = false;
            this.m_YScalePRHeading_Base10.GuideSize = 0.125D;
            this.m_YScalePRHeading_Base10.GuideUnits = 0D;
            this.m_YScalePRHeading_Base10.GuideVisible = false;
            this.m_YScalePRHeading_Base10.InvertMarkers = false;
            this.m_YScalePRHeading_Base10.Label = "Heading°";
            this.m_YScalePRHeading_Base10.Location = new System.Drawing.Point(4, 320);
            this.m_YScalePRHeading_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScalePRHeading_Base10.MarkerLengthMajor = 16;
            this.m_YScalePRHeading_Base10.MarkerLengthMinor = 4;
            this.m_YScalePRHeading_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScalePRHeading_Base10.MinMarkerGapPixels = 15D;
            this.m_YScalePRHeading_Base10.MinSpanUnits = 0.01D;
            this.m_YScalePRHeading_Base10.Name = "m_YScalePRHeading_Base10";
            this.m_YScalePRHeading_Base10.ReverseScale = true;
            this.m_YScalePRHeading_Base10.ScaleEndMarginPixels = 20;
            this.m_YScalePRHeading_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScalePRHeading_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScalePRHeading_Base10.ScaleStartMarginPixels = 10;
            this.m_YScalePRHeading_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScalePRHeading_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScalePRHeading_Base10.Size = new System.Drawing.Size(85, 144);
            this.m_YScalePRHeading_Base10.SpanUnits = 5D;
            this.m_YScalePRHeading_Base10.StartUnits = 0D;
            this.m_YScalePRHeading_Base10.TabIndex = 2;
            this.m_YScalePRHeading_Base10.Visited = false;
            this.m_YScalePRHeading_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_ViewPortPRHeading
            // 
            this.m_ViewPortPRHeading.AlternateLabelPosition = false;
            this.m_ViewPortPRHeading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortPRHeading.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortPRHeading.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortPRHeading.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortPRHeading.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortPRHeading.DisableContextMenu = false;
            this.m_ViewPortPRHeading.DisableUserInteraction = false;
            this.m_ViewPortPRHeading.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortPRHeading.GridVisible = true;
            this.m_ViewPortPRHeading.HitTestEvents = false;
            this.m_ViewPortPRHeading.Location = new System.Drawing.Point(125, 320);
            this.m_ViewPortPRHeading.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortPRHeading.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortPRHeading.Name = "m_ViewPortPRHeading";
            this.m_ViewPortPRHeading.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortPRHeading.Size = new System.Drawing.Size(699, 144);
            this.m_ViewPortPRHeading.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortPRHeading.TabIndex = 4;
            this.m_ViewPortPRHeading.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortPRHeading.XCursor = -1;
            this.m_ViewPortPRHeading.YCursor = -1;
            this.m_ViewPortPRHeading.ZoomToFitOnRestore = false;
            this.m_ViewPortPRHeading.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortPRHeading_ViewChangedEvent);
            this.m_ViewPortPRHeading.Click += new System.EventHandler(this.m_ViewPortPRHeading_Click);
            // 
            // m_ViewPortRoll
            // 
            this.m_ViewPortRoll.AlternateLabelPosition = false;
            this.m_ViewPortRoll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortRoll.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortRoll.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortRoll.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_ViewPortRoll.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortRoll.DisableContextMenu = false;
            this.m_ViewPortRoll.DisableUserInteraction = false;
            this.m_ViewPortRoll.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortRoll.GridVisible = true;
            this.m_ViewPortRoll.HitTestEvents = false;
            this.m_ViewPortRoll.Location = new System.Drawing.Point(125, 169);
            this.m_ViewPortRoll.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortRoll.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortRoll.Name = "m_ViewPortRoll";
            this.m_ViewPortRoll.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortRoll.Size = new System.Drawing.Size(698, 144);
            this.m_ViewPortRoll.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortRoll.TabIndex = 0;
            this.m_ViewPortRoll.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortRoll.XCursor = -1;
            this.m_ViewPortRoll.YCursor = -1;
            this.m_ViewPortRoll.ZoomToFitOnRestore = false;
            this.m_ViewPortRoll.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortRoll_ViewChangedEvent);
            this.m_ViewPortRoll.Click += new System.EventHandler(this.m_ViewPortRoll_Click);
            // 
            // m_XLabel
            // 
            this.m_XLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XLabel.AutoSize = true;
            this.m_XLabel.BackColor = System.Drawing.Color.Black;
            this.m_XLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_XLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XLabel.Location = new System.Drawing.Point(862, 484);
            this.m_XLabel.Name = "m_XLabel";
            this.m_XLabel.Size = new System.Drawing.Size(0, 15);
            this.m_XLabel.TabIndex = 7;
            // 
            // m_YLabel
            // 
            this.m_YLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_YLabel.AutoSize = true;
            this.m_YLabel.BackColor = System.Drawing.Color.Black;
            this.m_YLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_YLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YLabel.Location = new System.Drawing.Point(862, 499);
            this.m_YLabel.Name = "m_YLabel";
            this.m_YLabel.Size = new System.Drawing.Size(0, 15);
            this.m_YLabel.TabIndex = 7;
            // 
            // BSMBeaconObservationPlots
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_YLabel);
            this.Controls.Add(this.m_XLabel);
            this.Controls.Add(this.m_LegendGroupBox);
            this.Controls.Add(this.m_PitchRollHeadingGroupBox);
            this.Controls.Add(this.m_TemperatureGroupBox);
            this.Controls.Add(this.m_DepthGroupBox);
            this.Controls.Add(this.m_SoundSpeedGroupBox);
            this.Controls.Add(this.m_TiltHeadingGroupBox);
            this.Name = "BSMBeaconObservationPlots";
            this.Size = new System.Drawing.Size(976, 537);
            this.Load += new System.EventHandler(this.BSMBeaconObservationPlots_Load);
            this.Resize += new System.EventHandler(this.BSMBeaconObservationPlots_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_DepthGroupBox.ResumeLayout(false);
            this.m_TiltHeadingGroupBox.ResumeLayout(false);
            this.m_SoundSpeedGroupBox.ResumeLayout(false);
            this.m_TemperatureGroupBox.ResumeLayout(false);
            this.m_PitchRollHeadingGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
