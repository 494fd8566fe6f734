namespace Ixmebex.DAT.TravelTimePlot
{
    partial class TravelTimeSeriesPlotControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_XScaleTravelTimeJxJy_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_YScaleTravelTime_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_YScaleJxJy_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_LegendFlowControl = new System.Windows.Forms.FlowLayoutPanel();
            this.m_LegendGroupBox = new System.Windows.Forms.GroupBox();
            this.m_GraphGroupBox = new System.Windows.Forms.GroupBox();
            this.m_ViewPortTravelTime = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_ViewPortRT = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_YScaleRT_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_ViewPortJxJy = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_ViewPortRangePeriod = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_YScaleRP_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_XLabelInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_YValueInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_GraphGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_XScaleTravelTimeJxJy_DateTime
            // 
            this.m_XScaleTravelTimeJxJy_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleTravelTimeJxJy_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleTravelTimeJxJy_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleTravelTimeJxJy_DateTime.AllowUserInteraction = true;
            this.m_XScaleTravelTimeJxJy_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_XScaleTravelTimeJxJy_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScaleTravelTimeJxJy_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTravelTimeJxJy_DateTime.InvertMarkers = true;
            this.m_XScaleTravelTimeJxJy_DateTime.Label = "";
            this.m_XScaleTravelTimeJxJy_DateTime.Location = new System.Drawing.Point(81, 550);
            this.m_XScaleTravelTimeJxJy_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleTravelTimeJxJy_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleTravelTimeJxJy_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleTravelTimeJxJy_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleTravelTimeJxJy_DateTime.MinMarkerGapPixels = 18.507646560668945D;
            this.m_XScaleTravelTimeJxJy_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleTravelTimeJxJy_DateTime.Name = "m_XScaleTravelTimeJxJy_DateTime";
            this.m_XScaleTravelTimeJxJy_DateTime.ReverseScale = false;
            this.m_XScaleTravelTimeJxJy_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleTravelTimeJxJy_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTravelTimeJxJy_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleTravelTimeJxJy_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleTravelTimeJxJy_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleTravelTimeJxJy_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleTravelTimeJxJy_DateTime.Size = new System.Drawing.Size(895, 61);
            this.m_XScaleTravelTimeJxJy_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleTravelTimeJxJy_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleTravelTimeJxJy_DateTime.TabIndex = 3;
            this.m_XScaleTravelTimeJxJy_DateTime.Visited = false;
            this.m_XScaleTravelTimeJxJy_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.MidPoint;
            this.m_XScaleTravelTimeJxJy_DateTime.ScaleChangedEvent += new Ixmebex.UIControls.Scale_DateTime.ScaleChangedDelegate(this.m_XScaleTravelTimeJxJy_DateTime_ScaleChangedEvent);
            // 
            // m_YScaleTravelTime_Base10
            // 
            this.m_YScaleTravelTime_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleTravelTime_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleTravelTime_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleTravelTime_Base10.AllowUserInteraction = true;
            this.m_YScaleTravelTime_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleTravelTime_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTravelTime_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleTravelTime_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleTravelTime_Base10.GuideExtensionVisible = false;
            this.m_YScaleTravelTime_Base10.GuideSize = 0.125D;
            this.m_YScaleTravelTime_Base10.GuideUnits = 0D;
            this.m_YScaleTravelTime_Base10.GuideVisible = false;
            this.m_YScaleTravelTime_Base10.InvertMarkers = false;
            this.m_YScaleTravelTime_Base10.Label = "Travel Time";
            this.m_YScaleTravelTime_Base10.Location = new System.Drawing.Point(4, 26);
            this.m_YScaleTravelTime_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleTravelTime_Base10.MarkerLengthMajor = 16;
            this.m_YScaleTravelTime_Base10.MarkerLengthMinor = 4;
            this.m_YScaleTravelTime_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleTravelTime_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleTravelTime_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleTravelTime_Base10.Name = "m_YScaleTravelTime_Base10";
            this.m_YScaleTravelTime_Base10.ReverseScale = true;
            this.m_YScaleTravelTime_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleTravelTime_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTravelTime_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleTravelTime_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleTravelTime_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTravelTime_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleTravelTime_Base10.Size = new System.Drawing.Size(78, 165);
            this.m_YScaleTravelTime_Base10.SpanUnits = 5D;
            this.m_YScaleTravelTime_Base10.StartUnits = 0D;
            this.m_YScaleTravelTime_Base10.TabIndex = 4;
            this.m_YScaleTravelTime_Base10.Visited = false;
            this.m_YScaleTravelTime_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_LegendFlowControl
            // 
            this.m_LegendFlowControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LegendFlowControl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_LegendFlowControl.Location = new System.Drawing.Point(3, 16);
            this.m_LegendFlowControl.Margin = new System.Windows.Forms.Padding(0);
            this.m_LegendFlowControl.Name = "m_LegendFlowControl";
            this.m_LegendFlowControl.Size = new System.Drawing.Size(276, 537);
            this.m_LegendFlowControl.TabIndex = 5;
            this.m_LegendFlowControl.AutoScroll = true;
            // 
            // m_LegendGroupBox
            // 
            this.m_LegendGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_LegendGroupBox.Controls.Add(this.m_LegendFlowControl);
            this.m_LegendGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_LegendGroupBox.Location = new System.Drawing.Point(1002, 3);
            this.m_LegendGroupBox.Name = "m_LegendGroupBox";
            this.m_LegendGroupBox.Size = new System.Drawing.Size(282, 556);
            this.m_LegendGroupBox.TabIndex = 6;
            this.m_LegendGroupBox.TabStop = false;
            this.m_LegendGroupBox.Text = "Legend";
            // 
            // m_GraphGroupBox
            // 
            this.m_GraphGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortTravelTime);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortRangePeriod);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleRP_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortRT);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleRT_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortJxJy);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleJxJy_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_XScaleTravelTimeJxJy_DateTime);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleTravelTime_Base10);
            this.m_GraphGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GraphGroupBox.Name = "m_GraphGroupBox";
            this.m_GraphGroupBox.Size = new System.Drawing.Size(993, 614);
            this.m_GraphGroupBox.TabIndex = 6;
            this.m_GraphGroupBox.TabStop = false;
            this.m_GraphGroupBox.Text = "Graph";
            // 
            // m_ViewPortTravelTime
            // 
            this.m_ViewPortTravelTime.AlternateLabelPosition = false;
            this.m_ViewPortTravelTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortTravelTime.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortTravelTime.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortTravelTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortTravelTime.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortTravelTime.DisableContextMenu = false;
            this.m_ViewPortTravelTime.DisableUserInteraction = false;
            this.m_ViewPortTravelTime.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortTravelTime.GridVisible = true;
            this.m_ViewPortTravelTime.HitTestCompatiblityMode = false;
            this.m_ViewPortTravelTime.HitTestEvents = false;
            this.m_ViewPortTravelTime.HitTestInfoList = false;
            this.m_ViewPortTravelTime.HitTestInformation = true;
            this.m_ViewPortTravelTime.Location = new System.Drawing.Point(81, 16);
            this.m_ViewPortTravelTime.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortTravelTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortTravelTime.Name = "m_ViewPortTravelTime";
            this.m_ViewPortTravelTime.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortTravelTime.Size = new System.Drawing.Size(895, 165);
            this.m_ViewPortTravelTime.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            this.m_ViewPortTravelTime.TabIndex = 2;
            this.m_ViewPortTravelTime.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortTravelTime.XCursor = -1;
            this.m_ViewPortTravelTime.YCursor = -1;
            this.m_ViewPortTravelTime.ZoomToFitOnRestore = true;
            this.m_ViewPortTravelTime.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewChangedEvent);
            this.m_ViewPortTravelTime.HitTestExtraInfoEvent += new Ixmebex.UIControls.ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortTravelTime_HitTestInfoEvent);
            // 
            // m_YScaleTravelTime_Base10
            // 
            this.m_YScaleTravelTime_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleTravelTime_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleTravelTime_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleTravelTime_Base10.AllowUserInteraction = true;
            this.m_YScaleTravelTime_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleTravelTime_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTravelTime_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleTravelTime_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleTravelTime_Base10.GuideExtensionVisible = false;
            this.m_YScaleTravelTime_Base10.GuideSize = 0.125D;
            this.m_YScaleTravelTime_Base10.GuideUnits = 0D;
            this.m_YScaleTravelTime_Base10.GuideVisible = false;
            this.m_YScaleTravelTime_Base10.InvertMarkers = false;
            this.m_YScaleTravelTime_Base10.Label = "Travel Time";
            this.m_YScaleTravelTime_Base10.Location = new System.Drawing.Point(4, 16);
            this.m_YScaleTravelTime_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleTravelTime_Base10.MarkerLengthMajor = 16;
            this.m_YScaleTravelTime_Base10.MarkerLengthMinor = 4;
            this.m_YScaleTravelTime_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleTravelTime_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleTravelTime_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleTravelTime_Base10.Name = "m_YScaleTravelTime_Base10";
            this.m_YScaleTravelTime_Base10.ReverseScale = true;
            this.m_YScaleTravelTime_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleTravelTime_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTravelTime_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleTravelTime_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleTravelTime_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleTravelTime_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleTravelTime_Base10.Size = new System.Drawing.Size(78, 165);
            this.m_YScaleTravelTime_Base10.SpanUnits = 5D;
            this.m_YScaleTravelTime_Base10.StartUnits = 0D;
            this.m_YScaleTravelTime_Base10.TabIndex = 4;
            this.m_YScaleTravelTime_Base10.Visited = false;
            this.m_YScaleTravelTime_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_ViewPortRT
            // 
            this.m_ViewPortRT.AlternateLabelPosition = false;
            this.m_ViewPortRT.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortRT.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortRT.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortRT.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortRT.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortRT.DisableContextMenu = false;
            this.m_ViewPortRT.DisableUserInteraction = false;
            this.m_ViewPortRT.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortRT.GridVisible = true;
            this.m_ViewPortRT.HitTestCompatiblityMode = false;
            this.m_ViewPortRT.HitTestEvents = false;
            this.m_ViewPortRT.HitTestInfoList = false;
            this.m_ViewPortRT.HitTestInformation = true;
            this.m_ViewPortRT.Location = new System.Drawing.Point(81, 360);
            this.m_ViewPortRT.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortRT.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortRT.Name = "m_ViewPortRT";
            this.m_ViewPortRT.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortRT.Size = new System.Drawing.Size(895, 80);
            this.m_ViewPortRT.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortRT.TabIndex = 2;
            this.m_ViewPortRT.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortRT.XCursor = -1;
            this.m_ViewPortRT.YCursor = -1;
            this.m_ViewPortRT.ZoomToFitOnRestore = true;
            this.m_ViewPortRT.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewChangedEvent);
            this.m_ViewPortRT.HitTestExtraInfoEvent += new Ixmebex.UIControls.ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortTravelTime_HitTestInfoEvent);
            // 
            // m_YScaleRT_Base10
            // 
            this.m_YScaleRT_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleRT_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleRT_Base10.AllowScaleUserInteraction = false;
            this.m_YScaleRT_Base10.AllowUserInteraction = true;
            this.m_YScaleRT_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleRT_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRT_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleRT_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleRT_Base10.GuideExtensionVisible = false;
            this.m_YScaleRT_Base10.GuideSize = 0.125D;
            this.m_YScaleRT_Base10.GuideUnits = 0D;
            this.m_YScaleRT_Base10.GuideVisible = false;
            this.m_YScaleRT_Base10.InvertMarkers = false;
            this.m_YScaleRT_Base10.Label = "RT";
            this.m_YScaleRT_Base10.Location = new System.Drawing.Point(3, 360);
            this.m_YScaleRT_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleRT_Base10.MarkerLengthMajor = 16;
            this.m_YScaleRT_Base10.MarkerLengthMinor = 4;
            this.m_YScaleRT_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleRT_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleRT_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleRT_Base10.Name = "m_YScaleRT_Base10";
            this.m_YScaleRT_Base10.ReverseScale = true;
            this.m_YScaleRT_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleRT_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRT_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleRT_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleRT_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRT_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleRT_Base10.Size = new System.Drawing.Size(78, 80);
            this.m_YScaleRT_Base10.SpanUnits = 10.2D;
            this.m_YScaleRT_Base10.StartUnits = 0D;
            this.m_YScaleRT_Base10.TabIndex = 4;
            this.m_YScaleRT_Base10.Visited = false;
            this.m_YScaleRT_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_ViewPortJxJy
            // 
            this.m_ViewPortJxJy.AlternateLabelPosition = false;
            this.m_ViewPortJxJy.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortJxJy.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortJxJy.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortJxJy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortJxJy.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortJxJy.DisableContextMenu = false;
            this.m_ViewPortJxJy.DisableUserInteraction = false;
            this.m_ViewPortJxJy.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortJxJy.GridVisible = true;
            this.m_ViewPortJxJy.HitTestCompatiblityMode = false;
            this.m_ViewPortJxJy.HitTestEvents = false;
            this.m_ViewPortJxJy.HitTestInfoList = false;
            this.m_ViewPortJxJy.HitTestInformation = true;
            this.m_ViewPortJxJy.Location = new System.Drawing.Point(81, 190);
            this.m_ViewPortJxJy.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortJxJy.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortJxJy.Name = "m_ViewPortJxJy";
            this.m_ViewPortJxJy.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortJxJy.Size = new System.Drawing.Size(895, 158);
            this.m_ViewPortJxJy.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortJxJy.TabIndex = 2;
            this.m_ViewPortJxJy.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortJxJy.XCursor = -1;
            this.m_ViewPortJxJy.YCursor = -1;
            this.m_ViewPortJxJy.ZoomToFitOnRestore = true;
            this.m_ViewPortJxJy.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewChangedEvent);
            this.m_ViewPortJxJy.HitTestExtraInfoEvent += new Ixmebex.UIControls.ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortTravelTime_HitTestInfoEvent);
            // 
            // m_YScaleJxJy_Base10
            // 
            this.m_YScaleJxJy_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleJxJy_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleJxJy_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleJxJy_Base10.AllowUserInteraction = true;
            this.m_YScaleJxJy_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleJxJy_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleJxJy_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleJxJy_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleJxJy_Base10.GuideExtensionVisible = false;
            this.m_YScaleJxJy_Base10.GuideSize = 0.125D;
            this.m_YScaleJxJy_Base10.GuideUnits = 0D;
            this.m_YScaleJxJy_Base10.GuideVisible = false;
            this.m_YScaleJxJy_Base10.InvertMarkers = false;
            this.m_YScaleJxJy_Base10.Label = "Jx Jy";
            this.m_YScaleJxJy_Base10.Location = new System.Drawing.Point(3, 190);
            this.m_YScaleJxJy_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleJxJy_Base10.MarkerLengthMajor = 16;
            this.m_YScaleJxJy_Base10.MarkerLengthMinor = 4;
            this.m_YScaleJxJy_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleJxJy_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleJxJy_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleJxJy_Base10.Name = "m_YScaleJxJy_Base10";
            this.m_YScaleJxJy_Base10.ReverseScale = true;
            this.m_YScaleJxJy_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleJxJy_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleJxJy_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleJxJy_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleJxJy_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleJxJy_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleJxJy_Base10.Size = new System.Drawing.Size(78, 158);
            this.m_YScaleJxJy_Base10.SpanUnits = 5D;
            this.m_YScaleJxJy_Base10.StartUnits = 0D;
            this.m_YScaleJxJy_Base10.TabIndex = 4;
            this.m_YScaleJxJy_Base10.Visited = false;
            this.m_YScaleJxJy_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_ViewPortRangePeriod
            // 
            this.m_ViewPortRangePeriod.AlternateLabelPosition = false;
            this.m_ViewPortRangePeriod.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortRangePeriod.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortRangePeriod.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortRangePeriod.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortRangePeriod.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortRangePeriod.DisableContextMenu = false;
            this.m_ViewPortRangePeriod.DisableUserInteraction = false;
            this.m_ViewPortRangePeriod.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortRangePeriod.GridVisible = true;
            this.m_ViewPortRangePeriod.HitTestCompatiblityMode = false;
            this.m_ViewPortRangePeriod.HitTestEvents = false;
            this.m_ViewPortRangePeriod.HitTestInfoList = false;
            this.m_ViewPortRangePeriod.HitTestInformation = true;
            this.m_ViewPortRangePeriod.Location = new System.Drawing.Point(81, 450);
            this.m_ViewPortRangePeriod.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortRangePeriod.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortRangePeriod.Name = "m_ViewPortRangePeriod";
            this.m_ViewPortRangePeriod.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortRangePeriod.Size = new System.Drawing.Size(895, 100);
            this.m_ViewPortRangePeriod.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortRangePeriod.TabIndex = 2;
            this.m_ViewPortRangePeriod.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortRangePeriod.XCursor = -1;
            this.m_ViewPortRangePeriod.YCursor = -1;
            this.m_ViewPortRangePeriod.ZoomToFitOnRestore = true;
            this.m_ViewPortRangePeriod.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewChangedEvent);
            this.m_ViewPortRangePeriod.HitTestExtraInfoEvent += new Ixmebex.UIControls.ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortTravelTime_HitTestInfoEvent);
            // 
            // m_YScaleRP_Base10
            // 
            this.m_YScaleRP_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleRP_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleRP_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleRP_Base10.AllowUserInteraction = true;
            this.m_YScaleRP_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleRP_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRP_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleRP_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleRP_Base10.GuideExtensionVisible = false;
            this.m_YScaleRP_Base10.GuideSize = 0.125D;
            this.m_YScaleRP_Base10.GuideUnits = 0D;
            this.m_YScaleRP_Base10.GuideVisible = false;
            this.m_YScaleRP_Base10.InvertMarkers = false;
            this.m_YScaleRP_Base10.Label = "Range Period";
            this.m_YScaleRP_Base10.Location = new System.Drawing.Point(3, 450);
            this.m_YScaleRP_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleRP_Base10.MarkerLengthMajor = 16;
            this.m_YScaleRP_Base10.MarkerLengthMinor = 4;
            this.m_YScaleRP_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleRP_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleRP_Base10.MinSpanUnits = 1D;
            this.m_YScaleRP_Base10.Name = "m_YScaleRP_Base10";
            this.m_YScaleRP_Base10.ReverseScale = true;
            this.m_YScaleRP_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleRP_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRP_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleRP_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleRP_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleRP_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleRP_Base10.Size = new System.Drawing.Size(78, 100);
            this.m_YScaleRP_Base10.SpanUnits = 10D;
            this.m_YScaleRP_Base10.StartUnits = 0D;
            this.m_YScaleRP_Base10.TabIndex = 4;
            this.m_YScaleRP_Base10.Visited = false;
            this.m_YScaleRP_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.MidPoint;
            // 
            // m_XLabelInfo
            // 
            this.m_XLabelInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XLabelInfo.AutoSize = true;
            this.m_XLabelInfo.BackColor = System.Drawing.Color.Black;
            this.m_XLabelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_XLabelInfo.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XLabelInfo.Location = new System.Drawing.Point(1022, 562);
            this.m_XLabelInfo.Name = "m_XLabelInfo";
            this.m_XLabelInfo.Size = new System.Drawing.Size(38, 15);
            this.m_XLabelInfo.TabIndex = 7;
            this.m_XLabelInfo.Text = "Time:";
            // 
            // m_YValueInfo
            // 
            this.m_YValueInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_YValueInfo.AutoSize = true;
            this.m_YValueInfo.BackColor = System.Drawing.Color.Black;
            this.m_YValueInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_YValueInfo.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YValueInfo.Location = new System.Drawing.Point(1022, 577);
            this.m_YValueInfo.Name = "m_YValueInfo";
            this.m_YValueInfo.Size = new System.Drawing.Size(41, 15);
            this.m_YValueInfo.TabIndex = 7;
            this.m_YValueInfo.Text = "Value:";
            // 
            // TravelTimeSeriesPlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_YValueInfo);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_GraphGroupBox);
            this.Controls.Add(this.m_LegendGroupBox);
            this.MinimumSize = new System.Drawing.Size(800, 250);
            this.Name = "TravelTimeSeriesPlotControl";
            this.Size = new System.Drawing.Size(1295, 620);
            this.Load += new System.EventHandler(this.TravelTimeSeriesPlotControl_Load);
            this.Resize += new System.EventHandler(this.TravelTimeSeriesPlotControl_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_GraphGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortTravelTime;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortJxJy;
        private Ixmebex.UIControls.Scale_DateTime m_XScaleTravelTimeJxJy_DateTime;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleTravelTime_Base10;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleJxJy_Base10;
        private System.Windows.Forms.FlowLayoutPanel m_LegendFlowControl;
        private System.Windows.Forms.GroupBox m_LegendGroupBox;
        private System.Windows.Forms.GroupBox m_GraphGroupBox;
        private Ixmebex.UIControls.StandardLabel m_XLabelInfo;
        private Ixmebex.UIControls.StandardLabel m_YValueInfo;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortRT;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleRT_Base10;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortRangePeriod;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleRP_Base10;
    }
}
