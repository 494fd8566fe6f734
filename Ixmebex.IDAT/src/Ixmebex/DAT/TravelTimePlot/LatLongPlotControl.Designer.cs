namespace Ixmebex.DAT.TravelTimePlot
{
    partial class LatLongPlotControl
    {
        #region Component Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_YScaleLatitude_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_LegendFlowControl = new System.Windows.Forms.FlowLayoutPanel();
            this.m_LegendGroupBox = new System.Windows.Forms.GroupBox();
            this.m_GraphGroupBox = new System.Windows.Forms.GroupBox();
            this.m_ViewPortLatitude = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_ViewPortAltitude = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_ViewPortLongitude = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_XScaleLatLong_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_YScaleAltitude_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_YScaleLongitude_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_XLabelInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_YValueInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_ViewPortQC = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_YScaleQC_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_GraphGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_YScaleLatitude_Base10
            // 
            this.m_YScaleLatitude_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleLatitude_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleLatitude_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleLatitude_Base10.AllowUserInteraction = true;
            this.m_YScaleLatitude_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleLatitude_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleLatitude_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleLatitude_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleLatitude_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleLatitude_Base10.GuideExtensionVisible = false;
            this.m_YScaleLatitude_Base10.GuideSize = 0.125D;
            this.m_YScaleLatitude_Base10.GuideUnits = 0D;
            this.m_YScaleLatitude_Base10.GuideVisible = false;
            this.m_YScaleLatitude_Base10.InvertMarkers = false;
            this.m_YScaleLatitude_Base10.Label = "Latitude";
            this.m_YScaleLatitude_Base10.Location = new System.Drawing.Point(3, 153);
            this.m_YScaleLatitude_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleLatitude_Base10.MarkerLengthMajor = 16;
            this.m_YScaleLatitude_Base10.MarkerLengthMinor = 4;
            this.m_YScaleLatitude_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleLatitude_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleLatitude_Base10.MinSpanUnits = 0.0001D;
            this.m_YScaleLatitude_Base10.Name = "m_YScaleLatitude_Base10";
            this.m_YScaleLatitude_Base10.ReverseScale = true;
            this.m_YScaleLatitude_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleLatitude_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleLatitude_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleLatitude_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleLatitude_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleLatitude_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleLatitude_Base10.Size = new System.Drawing.Size(78, 112);
            this.m_YScaleLatitude_Base10.SpanUnits = 5;
            this.m_YScaleLatitude_Base10.StartUnits = 0;
            this.m_YScaleLatitude_Base10.TabIndex = 4;
            this.m_YScaleLatitude_Base10.Visited = false;
            this.m_YScaleLatitude_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_LegendFlowControl
            // 
            this.m_LegendFlowControl.AutoScroll = true;
            this.m_LegendFlowControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LegendFlowControl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_LegendFlowControl.Location = new System.Drawing.Point(3, 16);
            this.m_LegendFlowControl.Name = "m_LegendFlowControl";
            this.m_LegendFlowControl.Size = new System.Drawing.Size(276, 537);
            this.m_LegendFlowControl.TabIndex = 5;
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
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortQC);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleQC_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortLatitude);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortAltitude);
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortLongitude);
            this.m_GraphGroupBox.Controls.Add(this.m_XScaleLatLong_DateTime);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleAltitude_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleLongitude_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleLatitude_Base10);
            this.m_GraphGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GraphGroupBox.Name = "m_GraphGroupBox";
            this.m_GraphGroupBox.Size = new System.Drawing.Size(993, 614);
            this.m_GraphGroupBox.TabIndex = 6;
            this.m_GraphGroupBox.TabStop = false;
            this.m_GraphGroupBox.Text = "Graph";
            // 
            // m_ViewPortLatitude
            // 
            this.m_ViewPortLatitude.AlternateLabelPosition = false;
            this.m_ViewPortLatitude.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortLatitude.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortLatitude.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortLatitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortLatitude.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortLatitude.DisableContextMenu = false;
            this.m_ViewPortLatitude.DisableUserInteraction = false;
            this.m_ViewPortLatitude.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortLatitude.GridVisible = true;
            this.m_ViewPortLatitude.HitTestEvents = false;
            this.m_ViewPortLatitude.HitTestInformation = true;
            this.m_ViewPortLatitude.HitTestCompatiblityMode = false;
            this.m_ViewPortLatitude.Location = new System.Drawing.Point(81, 153);
            this.m_ViewPortLatitude.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortLatitude.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortLatitude.Name = "m_ViewPortLatitude";
            this.m_ViewPortLatitude.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortLatitude.Size = new System.Drawing.Size(878, 112);
            this.m_ViewPortLatitude.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortLatitude.TabIndex = 8;
            this.m_ViewPortLatitude.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortLatitude.XCursor = -1;
            this.m_ViewPortLatitude.YCursor = -1;
            this.m_ViewPortLatitude.ZoomToFitOnRestore = true;
            this.m_ViewPortLatitude.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortLatitude.HitTestInfoEvent +=new Ixmebex.UIControls.ViewPortWithDateTime.HitTestInfoDelegate(m_ViewPortLongitude_HitTestInfoEvent);
            // 
            // m_ViewPortAltitude
            // 
            this.m_ViewPortAltitude.AlternateLabelPosition = false;
            this.m_ViewPortAltitude.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortAltitude.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortAltitude.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortAltitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortAltitude.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortAltitude.DisableContextMenu = false;
            this.m_ViewPortAltitude.DisableUserInteraction = false;
            this.m_ViewPortAltitude.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortAltitude.GridVisible = true;
            this.m_ViewPortAltitude.HitTestEvents = false;
            this.m_ViewPortAltitude.HitTestInformation = true;
            this.m_ViewPortAltitude.HitTestCompatiblityMode = false;
            this.m_ViewPortAltitude.Location = new System.Drawing.Point(81, 280);
            this.m_ViewPortAltitude.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortAltitude.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortAltitude.Name = "m_ViewPortAltitude";
            this.m_ViewPortAltitude.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortAltitude.Size = new System.Drawing.Size(878, 112);
            this.m_ViewPortAltitude.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortAltitude.TabIndex = 8;
            this.m_ViewPortAltitude.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortAltitude.XCursor = -1;
            this.m_ViewPortAltitude.YCursor = -1;
            this.m_ViewPortAltitude.ZoomToFitOnRestore = true;
            this.m_ViewPortAltitude.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortAltitude.HitTestInfoEvent += new Ixmebex.UIControls.ViewPortWithDateTime.HitTestInfoDelegate(this.m_ViewPortAltitude_HitTestInfoEvent);
            // 
            // m_ViewPortLongitude
            // 
            this.m_ViewPortLongitude.AlternateLabelPosition = false;
            this.m_ViewPortLongitude.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortLongitude.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortLongitude.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortLongitude.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortLongitude.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortLongitude.DisableContextMenu = false;
            this.m_ViewPortLongitude.DisableUserInteraction = false;
            this.m_ViewPortLongitude.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortLongitude.GridVisible = true;
            this.m_ViewPortLongitude.HitTestEvents = false;
            this.m_ViewPortLongitude.HitTestInformation = true;
            this.m_ViewPortLongitude.HitTestCompatiblityMode = false;
            this.m_ViewPortLongitude.Location = new System.Drawing.Point(81, 26);
            this.m_ViewPortLongitude.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortLongitude.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortLongitude.Name = "m_ViewPortLongitude";
            this.m_ViewPortLongitude.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.m_ViewPortLongitude.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortLongitude.Size = new System.Drawing.Size(878, 112);
            this.m_ViewPortLongitude.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortLongitude.TabIndex = 8;
            this.m_ViewPortLongitude.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortLongitude.XCursor = -1;
            this.m_ViewPortLongitude.YCursor = -1;
            this.m_ViewPortLongitude.ZoomToFitOnRestore = true;
            this.m_ViewPortLongitude.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortLongitude.HitTestInfoEvent +=new Ixmebex.UIControls.ViewPortWithDateTime.HitTestInfoDelegate(m_ViewPortLatitude_HitTestInfoEvent);
            // 
            // m_XScaleLatLong_DateTime
            // 
            this.m_XScaleLatLong_DateTime.AbbreviatedDateTime = true;
            this.m_XScaleLatLong_DateTime.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleLatLong_DateTime.AbsoluteMinimumMarkerGapUnits = System.TimeSpan.Parse("00:00:00.0010000");
            this.m_XScaleLatLong_DateTime.AllowUserInteraction = true;
            this.m_XScaleLatLong_DateTime.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XScaleLatLong_DateTime.BackColor = System.Drawing.Color.Black;
            this.m_XScaleLatLong_DateTime.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleLatLong_DateTime.InvertMarkers = true;
            this.m_XScaleLatLong_DateTime.Label = "";
            this.m_XScaleLatLong_DateTime.Location = new System.Drawing.Point(81, 465);
            this.m_XScaleLatLong_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleLatLong_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleLatLong_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleLatLong_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleLatLong_DateTime.MinMarkerGapPixels = 20D;
            this.m_XScaleLatLong_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleLatLong_DateTime.Name = "m_XScaleLatLong_DateTime";
            this.m_XScaleLatLong_DateTime.ReverseScale = false;
            this.m_XScaleLatLong_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleLatLong_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleLatLong_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleLatLong_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleLatLong_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleLatLong_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleLatLong_DateTime.Size = new System.Drawing.Size(878, 61);
            this.m_XScaleLatLong_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleLatLong_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleLatLong_DateTime.TabIndex = 7;
            this.m_XScaleLatLong_DateTime.Visited = false;
            this.m_XScaleLatLong_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            this.m_XScaleLatLong_DateTime.ScaleChangedEvent += new Ixmebex.UIControls.Scale_DateTime.ScaleChangedDelegate(this.m_ScaleLatLong_DateTime_ScaleChangedEvent);
            // 
            // m_YScaleAltitude_Base10
            // 
            this.m_YScaleAltitude_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleAltitude_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleAltitude_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleAltitude_Base10.AllowUserInteraction = true;
            this.m_YScaleAltitude_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleAltitude_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleAltitude_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleAltitude_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleAltitude_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleAltitude_Base10.GuideExtensionVisible = false;
            this.m_YScaleAltitude_Base10.GuideSize = 0.125D;
            this.m_YScaleAltitude_Base10.GuideUnits = 0D;
            this.m_YScaleAltitude_Base10.GuideVisible = false;
            this.m_YScaleAltitude_Base10.InvertMarkers = false;
            this.m_YScaleAltitude_Base10.Label = "Altitude";
            this.m_YScaleAltitude_Base10.Location = new System.Drawing.Point(3, 280);
            this.m_YScaleAltitude_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleAltitude_Base10.MarkerLengthMajor = 16;
            this.m_YScaleAltitude_Base10.MarkerLengthMinor = 4;
            this.m_YScaleAltitude_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleAltitude_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleAltitude_Base10.MinSpanUnits = 1D;
            this.m_YScaleAltitude_Base10.Name = "m_YScaleAltitude_Base10";
            this.m_YScaleAltitude_Base10.ReverseScale = true;
            this.m_YScaleAltitude_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleAltitude_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleAltitude_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleAltitude_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleAltitude_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleAltitude_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleAltitude_Base10.Size = new System.Drawing.Size(78, 112);
            this.m_YScaleAltitude_Base10.SpanUnits = 5;
            this.m_YScaleAltitude_Base10.StartUnits = 0;
            this.m_YScaleAltitude_Base10.TabIndex = 4;
            this.m_YScaleAltitude_Base10.Visited = false;
            this.m_YScaleAltitude_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_YScaleLongitude_Base10
            // 
            this.m_YScaleLongitude_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleLongitude_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleLongitude_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleLongitude_Base10.AllowUserInteraction = true;
            this.m_YScaleLongitude_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleLongitude_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleLongitude_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleLongitude_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleLongitude_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleLongitude_Base10.GuideExtensionVisible = false;
            this.m_YScaleLongitude_Base10.GuideSize = 0.125D;
            this.m_YScaleLongitude_Base10.GuideUnits = 0D;
            this.m_YScaleLongitude_Base10.GuideVisible = false;
            this.m_YScaleLongitude_Base10.InvertMarkers = false;
            this.m_YScaleLongitude_Base10.Label = "Longitude";
            this.m_YScaleLongitude_Base10.Location = new System.Drawing.Point(3, 26);
            this.m_YScaleLongitude_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleLongitude_Base10.MarkerLengthMajor = 16;
            this.m_YScaleLongitude_Base10.MarkerLengthMinor = 4;
            this.m_YScaleLongitude_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleLongitude_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleLongitude_Base10.MinSpanUnits = 0.0001D;
            this.m_YScaleLongitude_Base10.Name = "m_YScaleLongitude_Base10";
            this.m_YScaleLongitude_Base10.ReverseScale = true;
            this.m_YScaleLongitude_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleLongitude_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleLongitude_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleLongitude_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleLongitude_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleLongitude_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleLongitude_Base10.Size = new System.Drawing.Size(78, 112);
            this.m_YScaleLongitude_Base10.SpanUnits = 5;
            this.m_YScaleLongitude_Base10.StartUnits = 0;
            this.m_YScaleLongitude_Base10.TabIndex = 4;
            this.m_YScaleLongitude_Base10.Visited = false;
            this.m_YScaleLongitude_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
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
            // m_ViewPortQC
            // 
            this.m_ViewPortQC.AlternateLabelPosition = false;
            this.m_ViewPortQC.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortQC.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortQC.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortQC.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortQC.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortQC.DisableContextMenu = false;
            this.m_ViewPortQC.DisableUserInteraction = false;
            this.m_ViewPortQC.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortQC.GridVisible = true;
            this.m_ViewPortQC.HitTestEvents = false;
            this.m_ViewPortQC.HitTestInformation = true;
            this.m_ViewPortQC.HitTestCompatiblityMode = false;
            this.m_ViewPortQC.Location = new System.Drawing.Point(81, 407);
            this.m_ViewPortQC.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortQC.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortQC.Name = "m_ViewPortQC";
            this.m_ViewPortQC.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortQC.Size = new System.Drawing.Size(878, 58);
            this.m_ViewPortQC.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            this.m_ViewPortQC.TabIndex = 10;
            this.m_ViewPortQC.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortQC.XCursor = -1;
            this.m_ViewPortQC.YCursor = -1;
            this.m_ViewPortQC.ZoomToFitOnRestore = true;
            this.m_ViewPortQC.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPort_ViewChangedEvent);
            this.m_ViewPortQC.HitTestExtraInfoEvent +=new Ixmebex.UIControls.ViewPortWithDateTime.HitTestExtraInfoDelegate(this.m_ViewPortQC_HitTestInfoEvent);
            // 
            // m_YScaleQC_Base10
            // 
            this.m_YScaleQC_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleQC_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleQC_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleQC_Base10.AllowUserInteraction = true;
            this.m_YScaleQC_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleQC_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleQC_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleQC_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleQC_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleQC_Base10.GuideExtensionVisible = false;
            this.m_YScaleQC_Base10.GuideSize = 0.125D;
            this.m_YScaleQC_Base10.GuideUnits = 0D;
            this.m_YScaleQC_Base10.GuideVisible = false;
            this.m_YScaleQC_Base10.InvertMarkers = false;
            this.m_YScaleQC_Base10.Label = "QC";
            this.m_YScaleQC_Base10.Location = new System.Drawing.Point(3, 407);
            this.m_YScaleQC_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleQC_Base10.MarkerLengthMajor = 16;
            this.m_YScaleQC_Base10.MarkerLengthMinor = 4;
            this.m_YScaleQC_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleQC_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleQC_Base10.MinSpanUnits = 0.0001D;
            this.m_YScaleQC_Base10.Name = "m_YScaleQC_Base10";
            this.m_YScaleQC_Base10.ReverseScale = true;
            this.m_YScaleQC_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleQC_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleQC_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleQC_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleQC_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleQC_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleQC_Base10.Size = new System.Drawing.Size(78, 58);
            this.m_YScaleQC_Base10.SpanUnits = 5;
            this.m_YScaleQC_Base10.StartUnits = 0;
            this.m_YScaleQC_Base10.TabIndex = 9;
            this.m_YScaleQC_Base10.Visited = false;
            this.m_YScaleQC_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_YValueInfo);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_GraphGroupBox);
            this.Controls.Add(this.m_LegendGroupBox);
            this.MinimumSize = new System.Drawing.Size(800, 250);
            this.Name = "LatLongPlotControl";
            this.Size = new System.Drawing.Size(1295, 620);
            this.Load += new System.EventHandler(this.LatLongPlotControl_Load);
            this.Resize += new System.EventHandler(this.LatLongPlotControl_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_GraphGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Ixmebex.UIControls.Scale_Base10 m_YScaleLatitude_Base10;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleLongitude_Base10;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleAltitude_Base10;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleQC_Base10;
        private System.Windows.Forms.FlowLayoutPanel m_LegendFlowControl;
        private System.Windows.Forms.GroupBox m_LegendGroupBox;
        private System.Windows.Forms.GroupBox m_GraphGroupBox;
        private Ixmebex.UIControls.StandardLabel m_XLabelInfo;
        private Ixmebex.UIControls.StandardLabel m_YValueInfo;
        private Ixmebex.UIControls.Scale_DateTime m_XScaleLatLong_DateTime;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortLongitude;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortLatitude;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortAltitude;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortQC;

    }
}
