namespace Ixmebex.DAT.TravelTimePlot
{
    partial class JxJyPlotControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private Ixmebex.UIControls.Scale_Base10 m_YScaleJy_Base10;
        private System.Windows.Forms.FlowLayoutPanel m_LegendFlowControl;
        private System.Windows.Forms.GroupBox m_LegendGroupBox;
        private System.Windows.Forms.GroupBox m_GraphGroupBox;
        private Ixmebex.UIControls.StandardLabel m_XLabelInfo;
        private Ixmebex.UIControls.StandardLabel m_YValueInfo;
        private Ixmebex.UIControls.ViewPortXY m_ViewPortJxJy;
        private Ixmebex.UIControls.Scale_Base10 m_XScaleJx_Base10;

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

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_YScaleJy_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_LegendFlowControl = new System.Windows.Forms.FlowLayoutPanel();
            this.m_LegendGroupBox = new System.Windows.Forms.GroupBox();
            this.m_GraphGroupBox = new System.Windows.Forms.GroupBox();
            this.m_ViewPortJxJy = new Ixmebex.UIControls.ViewPortXY();
            this.m_XScaleJx_Base10 = new Ixmebex.UIControls.Scale_Base10();
            this.m_XLabelInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_YValueInfo = new Ixmebex.UIControls.StandardLabel();
            this.m_LegendGroupBox.SuspendLayout();
            this.m_GraphGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_YScaleJy_Base10
            // 
            this.m_YScaleJy_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_YScaleJy_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_YScaleJy_Base10.AllowScaleUserInteraction = true;
            this.m_YScaleJy_Base10.AllowUserInteraction = true;
            this.m_YScaleJy_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.m_YScaleJy_Base10.BackColor = System.Drawing.Color.Black;
            this.m_YScaleJy_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleJy_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_YScaleJy_Base10.GuideExtensionLineThickness = 5;
            this.m_YScaleJy_Base10.GuideExtensionVisible = false;
            this.m_YScaleJy_Base10.GuideSize = 0.125D;
            this.m_YScaleJy_Base10.GuideUnits = 0D;
            this.m_YScaleJy_Base10.GuideVisible = false;
            this.m_YScaleJy_Base10.InvertMarkers = false;
            this.m_YScaleJy_Base10.Label = "Jy";
            this.m_YScaleJy_Base10.Location = new System.Drawing.Point(3, 26);
            this.m_YScaleJy_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_YScaleJy_Base10.MarkerLengthMajor = 16;
            this.m_YScaleJy_Base10.MarkerLengthMinor = 4;
            this.m_YScaleJy_Base10.MarkerLengthSemiMajor = 10;
            this.m_YScaleJy_Base10.MinMarkerGapPixels = 15D;
            this.m_YScaleJy_Base10.MinSpanUnits = 1E-09D;
            this.m_YScaleJy_Base10.Name = "m_YScaleJy_Base10";
            this.m_YScaleJy_Base10.ReverseScale = true;
            this.m_YScaleJy_Base10.ScaleEndMarginPixels = 20;
            this.m_YScaleJy_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleJy_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Vertical;
            this.m_YScaleJy_Base10.ScaleStartMarginPixels = 10;
            this.m_YScaleJy_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_YScaleJy_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_YScaleJy_Base10.Size = new System.Drawing.Size(78, 524);
            this.m_YScaleJy_Base10.SpanUnits = 5D;
            this.m_YScaleJy_Base10.StartUnits = 0D;
            this.m_YScaleJy_Base10.TabIndex = 4;
            this.m_YScaleJy_Base10.Visited = false;
            this.m_YScaleJy_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.MidPoint;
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
            this.m_GraphGroupBox.Controls.Add(this.m_ViewPortJxJy);
            this.m_GraphGroupBox.Controls.Add(this.m_XScaleJx_Base10);
            this.m_GraphGroupBox.Controls.Add(this.m_YScaleJy_Base10);
            this.m_GraphGroupBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphGroupBox.Location = new System.Drawing.Point(3, 3);
            this.m_GraphGroupBox.Name = "m_GraphGroupBox";
            this.m_GraphGroupBox.Size = new System.Drawing.Size(993, 614);
            this.m_GraphGroupBox.TabIndex = 6;
            this.m_GraphGroupBox.TabStop = false;
            this.m_GraphGroupBox.Text = "Graph";
            // 
            // m_ViewPortJxJy
            // 
            this.m_ViewPortJxJy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ViewPortJxJy.AxisColor = System.Drawing.Color.SteelBlue;
            this.m_ViewPortJxJy.BackColor = System.Drawing.Color.Black;
            this.m_ViewPortJxJy.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_ViewPortJxJy.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_ViewPortJxJy.BottomColor = System.Drawing.Color.Black;
            this.m_ViewPortJxJy.DisableContextMenu = false;
            this.m_ViewPortJxJy.DisableUserInteraction = false;
            this.m_ViewPortJxJy.Font = new System.Drawing.Font("Arial", 8F);
            this.m_ViewPortJxJy.GridVisible = true;
            this.m_ViewPortJxJy.HitTestEvents = false;
            this.m_ViewPortJxJy.Location = new System.Drawing.Point(81, 26);
            this.m_ViewPortJxJy.MajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(55)))), ((int)(((byte)(55)))));
            this.m_ViewPortJxJy.Margin = new System.Windows.Forms.Padding(0);
            this.m_ViewPortJxJy.Name = "m_ViewPortJxJy";
            this.m_ViewPortJxJy.SemiMajorGridColor = System.Drawing.Color.FromArgb(((int)(((byte)(35)))), ((int)(((byte)(35)))), ((int)(((byte)(35)))));
            this.m_ViewPortJxJy.Size = new System.Drawing.Size(895, 524);
            this.m_ViewPortJxJy.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            this.m_ViewPortJxJy.TabIndex = 6;
            this.m_ViewPortJxJy.TopColor = System.Drawing.Color.Black;
            this.m_ViewPortJxJy.XCursor = -1;
            this.m_ViewPortJxJy.YCursor = -1;
            this.m_ViewPortJxJy.ZoomToFitOnRestore = true;
            this.m_ViewPortJxJy.LockXYScales = true;
            // 
            // m_XScaleJx_Base10
            // 
            this.m_XScaleJx_Base10.AbsoluteMinimumMarkerGapPixels = 15D;
            this.m_XScaleJx_Base10.AbsoluteMinimumMarkerGapUnits = 1E-12D;
            this.m_XScaleJx_Base10.AllowScaleUserInteraction = true;
            this.m_XScaleJx_Base10.AllowUserInteraction = true;
            this.m_XScaleJx_Base10.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XScaleJx_Base10.BackColor = System.Drawing.Color.Black;
            this.m_XScaleJx_Base10.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleJx_Base10.GuideColor = System.Drawing.Color.Orange;
            this.m_XScaleJx_Base10.GuideExtensionLineThickness = 5;
            this.m_XScaleJx_Base10.GuideExtensionVisible = false;
            this.m_XScaleJx_Base10.GuideSize = 0.125D;
            this.m_XScaleJx_Base10.GuideUnits = 0D;
            this.m_XScaleJx_Base10.GuideVisible = false;
            this.m_XScaleJx_Base10.InvertMarkers = true;
            this.m_XScaleJx_Base10.Label = "Jx";
            this.m_XScaleJx_Base10.Location = new System.Drawing.Point(81, 550);
            this.m_XScaleJx_Base10.Margin = new System.Windows.Forms.Padding(0);
            this.m_XScaleJx_Base10.MarkerLengthMajor = 16;
            this.m_XScaleJx_Base10.MarkerLengthMinor = 4;
            this.m_XScaleJx_Base10.MarkerLengthSemiMajor = 10;
            this.m_XScaleJx_Base10.MinMarkerGapPixels = 20D;
            this.m_XScaleJx_Base10.MinSpanUnits = 1E-09D;
            this.m_XScaleJx_Base10.Name = "m_XScaleJx_Base10";
            this.m_XScaleJx_Base10.ReverseScale = false;
            this.m_XScaleJx_Base10.ScaleEndMarginPixels = 20;
            this.m_XScaleJx_Base10.ScaleLinesColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleJx_Base10.ScaleOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleJx_Base10.ScaleStartMarginPixels = 10;
            this.m_XScaleJx_Base10.ScaleTextColor = System.Drawing.Color.SteelBlue;
            this.m_XScaleJx_Base10.ScaleTextOrientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_XScaleJx_Base10.Size = new System.Drawing.Size(895, 61);
            this.m_XScaleJx_Base10.SpanUnits = 5D;
            this.m_XScaleJx_Base10.StartUnits = 0D;
            this.m_XScaleJx_Base10.TabIndex = 5;
            this.m_XScaleJx_Base10.Visited = false;
            this.m_XScaleJx_Base10.ZoomReference = Ixmebex.UIControls.Scale_Base10.ZoomReferencePoint.MidPoint;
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
            // JxJyPlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_YValueInfo);
            this.Controls.Add(this.m_XLabelInfo);
            this.Controls.Add(this.m_GraphGroupBox);
            this.Controls.Add(this.m_LegendGroupBox);
            this.MinimumSize = new System.Drawing.Size(800, 250);
            this.Name = "JxJyPlotControl";
            this.Size = new System.Drawing.Size(1295, 620);
            this.Load += new System.EventHandler(this.JxJyPlotControl_Load);
            this.Resize += new System.EventHandler(this.JxJyPlotControl_Resize);
            this.m_LegendGroupBox.ResumeLayout(false);
            this.m_GraphGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Private Members

        private const int MARKER_SIZE = 2;

        #endregion
    }
}
