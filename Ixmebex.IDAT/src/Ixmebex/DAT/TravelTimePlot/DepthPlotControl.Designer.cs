namespace Ixmebex.DAT.TravelTimePlot
{
    partial class DepthPlotControl
    {
        private System.ComponentModel.IContainer components = null;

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
            this.m_YScaleDepth = new Ixmebex.UIControls.Scale_Base10();
            this.m_LegendFlowControl = new System.Windows.Forms.FlowLayoutPanel();
            this.m_LegendGroupBox = new System.Windows.Forms.GroupBox();
            this.m_GraphGroupBox = new System.Windows.Forms.GroupBox();
            this.m_ViewPortDepth = new Ixmebex.UIControls.ViewPortWithDateTime();
            this.m_XScaleDepth_DateTime = new Ixmebex.UIControls.Scale_DateTime();
            this.m_XLabelInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_YValueInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_GraphGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_YScaleDepth
            // 
            this.m_YScaleDepth.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleDepth.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleDepth.AllowScaleUserInteraction = true;
            this.m_YScaleDepth.AllowUserInteraction = true;
            this.m_YScaleDepth.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleDepth.BackColor = System.Drawing.Color.Black;
            this.m_YScaleDepth.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleDepth.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleDepth.GuideExtensionLineThickness = 5;
            this.m_YScaleDepth.GuideExtensionVisible = false;
            this.m_YScaleDepth.GuideSize = 0.125D;
            this.m_YScaleDepth.GuideUnits = 0D;
            this.m_YScaleDepth.GuideVisible = false;
            this.m_YScaleDepth.InvertMarkers = false;
            this.m_YScaleDepth.Label = "Depth";
            this.m_YScaleDepth.Location = new System.Drawing.Point(3, 26);
            this.m_YScaleDepth.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleDepth.MarkerLengthMajor = 16;
            this.m_YScaleDepth.MarkerLengthMinor = 4;
            this.m_YScaleDepth.MarkerLengthSemiMajor = 10;
            this.m_YScaleDepth.MinMarkerGapPixels = 15D;
            this.m_YScaleDepth.MinSpanUnits = 1D;
            this.m_YScaleDepth.Name = "m_YScaleDepth";
            this.m_YScaleDepth.ReverseScale = true;
            this.m_YScaleDepth.ScaleEndMarginPixels = 20;
            this.m_YScaleDepth.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleDepth.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleDepth.ScaleStartMarginPixels = 10;
            this.m_YScaleDepth.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleDepth.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleDepth.Size = new System.Drawing.Size(78, 524);
            this.m_YScaleDepth.SpanUnits = 5D;
            this.m_YScaleDepth.StartUnits = 0D;
            this.m_YScaleDepth.TabIndex = 4;
            this.m_YScaleDepth.Visited = false;
            this.m_YScaleDepth.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.StartPoint;
            // 
            // m_LegendFlowControl
            // 
            this.m_LegendFlowControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_LegendFlowControl.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_LegendFlowControl.Location = new System.Drawing.Point(3, 16);
            this.m_LegendFlowControl.Name = "m_LegendFlowControl";
            this.m_LegendFlowControl.Size = new System.Drawing.Size(280, 537);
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
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortDepth);
            this.m_GraphGroupBox.Controls.Add(this.m_XScaleDepth_DateTime);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleDepth);
            this.m_GraphGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GraphGroupBox.Name = "m_GraphGroupBox";
            this.m_GraphGroupBox.Size = new System.Drawing.Size(993, 614);
            this.m_GraphGroupBox.TabIndex = 6;
            this.m_GraphGroupBox.TabStop = false;
            this.m_GraphGroupBox.Text = "Graph";
            // 
            // m_ViewPortDepth
            // 
            this.m_ViewPortDepth.AlternateLabelPosition = false;
            this.m_ViewPortDepth.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortDepth.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortDepth.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortDepth.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortDepth.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortDepth.DisableContextMenu = false;
            this.m_ViewPortDepth.DisableUserInteraction = false;
            this.m_ViewPortDepth.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortDepth.GridVisible = true;
            this.m_ViewPortDepth.HitTestEvents = false;
            this.m_ViewPortDepth.HitTestInformation = true;
            this.m_ViewPortDepth.HitTestCompatiblityMode = false;
            this.m_ViewPortDepth.Location = new System.Drawing.Point(81, 26);
            this.m_ViewPortDepth.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortDepth.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortDepth.Name = "m_ViewPortDepth";
            this.m_ViewPortDepth.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortDepth.Size = new System.Drawing.Size(895, 524);
            this.m_ViewPortDepth.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            this.m_ViewPortDepth.TabIndex = 8;
            this.m_ViewPortDepth.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortDepth.XCursor = -1;
            this.m_ViewPortDepth.YCursor = -1;
            this.m_ViewPortDepth.ZoomToFitOnRestore = true;
            this.m_ViewPortDepth.ViewChangedEvent += new Ixmebex.UIControls.ViewPortWithDateTime.ViewChangedDelegate(this.m_ViewPortDepth_ViewChangedEvent);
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
            this.m_XScaleDepth_DateTime.Location = new System.Drawing.Point(81, 550);
            this.m_XScaleDepth_DateTime.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleDepth_DateTime.MarkerLengthMajor = 16;
            this.m_XScaleDepth_DateTime.MarkerLengthMinor = 4;
            this.m_XScaleDepth_DateTime.MarkerLengthSemiMajor = 10;
            this.m_XScaleDepth_DateTime.MinMarkerGapPixels = 20D;
            this.m_XScaleDepth_DateTime.MinSpanUnits = System.TimeSpan.Parse("00:00:00.0100000");
            this.m_XScaleDepth_DateTime.Name = "m_XScaleDepth_DateTime";
            this.m_XScaleDepth_DateTime.ReverseScale = false;
            this.m_XScaleDepth_DateTime.ScaleEndMarginPixels = 20;
            this.m_XScaleDepth_DateTime.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleDepth_DateTime.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleDepth_DateTime.ScaleStartMarginPixels = 10;
            this.m_XScaleDepth_DateTime.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleDepth_DateTime.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleDepth_DateTime.Size = new System.Drawing.Size(895, 61);
            this.m_XScaleDepth_DateTime.SpanUnits = System.TimeSpan.Parse("1.10:15:40.0330000");
            this.m_XScaleDepth_DateTime.StartUnits = new System.DateTime(1959, 8, 12, 16, 15, 0, 0);
            this.m_XScaleDepth_DateTime.TabIndex = 7;
            this.m_XScaleDepth_DateTime.Visited = false;
            this.m_XScaleDepth_DateTime.ZoomReference = Ixmebex.UIControls.Scale_DateTime.ZoomReferencePoint.StartPoint;
            this.m_XScaleDepth_DateTime.ScaleChangedEvent += new Ixmebex.UIControls.Scale_DateTime.ScaleChangedDelegate(this.m_XScaleDepth_DateTime_ScaleChangedEvent);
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
            // DepthPlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_YValueInfo);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_GraphGroupBox);
            this.Controls.Add(this.m_LegendGroupBox);
            this.MinimumSize = new System.Drawing.Size(800, 250);
            this.Name = "DepthPlotControl";
            this.Size = new System.Drawing.Size(1295, 620);
            this.Load += new System.EventHandler(this.DepthPlotControl_Load);
            this.Resize += new System.EventHandler(this.DepthPlotControl_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_GraphGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private Ixmebex.UIControls.Scale_Base10 m_YScaleDepth;
        private System.Windows.Forms.FlowLayoutPanel m_LegendFlowControl;
        private System.Windows.Forms.GroupBox m_LegendGroupBox;
        private System.Windows.Forms.GroupBox m_GraphGroupBox;
        private Ixmebex.UIControls.StandardLabel m_XLabelInfo;
        private Ixmebex.UIControls.StandardLabel m_YValueInfo;
        private Ixmebex.UIControls.Scale_DateTime m_XScaleDepth_DateTime;
        private Ixmebex.UIControls.ViewPortWithDateTime m_ViewPortDepth;
    }
}
