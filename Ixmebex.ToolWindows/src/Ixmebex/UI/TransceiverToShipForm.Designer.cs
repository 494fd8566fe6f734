using System.Drawing;
using System.Windows.Forms;

using Ixmebex.Generic.DataTypes.Primitives;
using Ixmebex.Observations;
using Ixmebex.Data;
using Ixmebex.Helpers;
using Ixmebex.UIControls;
using Iocomp.Types;
using Iocomp.Classes;
using Iocomp.Instrumentation.Plotting;

namespace Ixmebex.UI
{
   public partial class TransceiverToShipForm
    {
        #region Private Variables

        private StandardGroupBox grpProgress;
        private TableLayoutPanel tablePlotControls;
        private Plot m_PlotRoll;
        private Label lblPitchTitle;
        private Label lblRollTtitle;
        private Iocomp.Instrumentation.Plotting.Plot m_PlotPitch;
        private TransceiverToShipCtrl ctrlTransceiverToShip;
        private StandardButton sbCalculate;
        private StandardButton sbStop;
        private StandardButton sbStart;
        private Ixmebex.UIControls.ProgressIndicator m_ProgressIndicator;
        private StandardCheckBox chkLog;
        #endregion Private Variables

        #region Component Designer
        private void InitializeComponent()
        {
            PlotChannelTraceXY plotChannelTraceXY1 = new PlotChannelTraceXY();
            PlotChannelTraceXY plotChannelTraceXY2 = new PlotChannelTraceXY();
            PlotDataCursorXY plotDataCursorXY1 = new PlotDataCursorXY();
            PlotDataView plotDataView1 = new PlotDataView();
            PlotXAxis plotXAXis1 = new PlotXAxis();
            PlotYAxis plotYAxis1 = new PlotYAxis();

            PlotChannelTraceXY plotChannelTraceXY3 = new PlotChannelTraceXY();
            PlotChannelTraceXY plotChannelTraceXY4 = new PlotChannelTraceXY();
            PlotDataCursorXY plotDataCursorXY2 = new PlotDataCursorXY();
            PlotDataView plotDataView2 = new PlotDataView();
            PlotXAxis plotXAxis2 = new PlotXAxis();
            PlotYAxis plotYAxis2 = new PlotYAxis();
            
            this.grpProgress = new StandardGroupBox();
            this.m_ProgressIndicator = new Ixmebex.UIControls.ProgressIndicator();
            this.tablePlotControls = new TableLayoutPanel();
            this.m_PlotRoll = new Plot();
            this.lblPitchTitle = new Label();
            this.lblRollTtitle = new Label();
            this.m_PlotPitch = new Plot();
            this.ctrlTransceiverToShip = new TransceiverToShipCtrl();
            this.sbCalculate = new StandardButton();
            this.sbStop = new StandardButton();
            this.sbStart = new StandardButton();
            this.chkLog = new StandardCheckBox();
            this.grpProgress.SuspendLayout();
            this.tablePlotControls.SuspendLayout();
            this.SuspendLayout();

            #region Print and Close buttons
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(370, 650);
            this.m_PrintButton.TabIndex = 7;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(452, 650);
            this.m_CloseButton.TabIndex = 8;
            this.m_CloseButton.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_CloseButton_MouseClick);
            #endregion Print and Close buttons

            #region Progress Group Box
            // 
            // grpProgress
            // 
            this.grpProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpProgress.Controls.Add(this.m_ProgressIndicator);
            this.grpProgress.Location = new System.Drawing.Point(13, 592);
            this.grpProgress.Name = "grpProgress";
            this.grpProgress.Size = new System.Drawing.Size(529, 50);
            this.grpProgress.TabIndex = 2;
            this.grpProgress.TabStop = false;
            this.grpProgress.Text = "Progress";
            #endregion Progress Group Box

            #region progress indicator
            // 
            // m_ProgressIndicator
            // 
            this.m_ProgressIndicator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ProgressIndicator.BackColor = System.Drawing.Color.Black;
            this.m_ProgressIndicator.BorderColor = System.Drawing.Color.SteelBlue;
            this.m_ProgressIndicator.BorderEnabled = false;
            this.m_ProgressIndicator.Critical = false;
            this.m_ProgressIndicator.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_ProgressIndicator.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ProgressIndicator.Location = new System.Drawing.Point(11, 16);
            this.m_ProgressIndicator.Margin = new System.Windows.Forms.Padding(0);
            this.m_ProgressIndicator.Name = "m_ProgressIndicator";
            this.m_ProgressIndicator.Overriden = false;
            this.m_ProgressIndicator.Padding = new System.Windows.Forms.Padding(3);
            this.m_ProgressIndicator.Percent = 0;
            this.m_ProgressIndicator.Size = new System.Drawing.Size(508, 25);
            this.m_ProgressIndicator.TabIndex = 0;
            #endregion progress Indicator

            #region Plot Tablelayout
            // 
            // tablePlotControls
            // 
            this.tablePlotControls.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                    | System.Windows.Forms.AnchorStyles.Left)
                    | System.Windows.Forms.AnchorStyles.Right)));
            this.tablePlotControls.ColumnCount = 1;
            this.tablePlotControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePlotControls.Controls.Add(this.m_PlotRoll, 0, 3);
            this.tablePlotControls.Controls.Add(this.lblPitchTitle, 0, 0);
            this.tablePlotControls.Controls.Add(this.lblRollTtitle, 0, 2);
            this.tablePlotControls.Controls.Add(this.m_PlotPitch, 0, 1);
            this.tablePlotControls.Location = new System.Drawing.Point(15, 224);
            this.tablePlotControls.Name = "tablePlotControls";
            this.tablePlotControls.RowCount = 4;
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tablePlotControls.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tablePlotControls.Size = new System.Drawing.Size(527, 362);
            this.tablePlotControls.TabIndex = 0;

            // 
            // m_PlotRoll
            // 
            this.m_PlotRoll.LoadingBegin();
            this.m_PlotRoll.BackColor = System.Drawing.Color.White;
            this.m_PlotRoll.Border.Margin = 0;
            // 
            // Roll plot -> plotChannelTraceXY1
            // 
            plotChannelTraceXY1.Color = System.Drawing.Color.Red;
            plotChannelTraceXY1.ContextMenuEnabled = false;
            plotChannelTraceXY1.Markers.Size = 2;
            plotChannelTraceXY1.Name = "SHIP_ROLL";
            plotChannelTraceXY1.TitleText = "SHIP_ROLL1";
            plotChannelTraceXY1.Trace.Visible = true;
            plotChannelTraceXY1.UserCanEdit = false;
            plotChannelTraceXY1.VisibleInLegend = false;
            // 
            // Roll plot -> plotChannelTraceXY2
            // 
            plotChannelTraceXY2.Color = System.Drawing.Color.Blue;
            plotChannelTraceXY2.ContextMenuEnabled = false;
            plotChannelTraceXY2.Markers.Size = 2;
            plotChannelTraceXY2.Name = "TCVR_ROLL";
            plotChannelTraceXY2.TitleText = "TCVR_ROLL1";
            plotChannelTraceXY2.Trace.Visible = true;
            plotChannelTraceXY2.UserCanEdit = false;
            plotChannelTraceXY2.VisibleInLegend = false;

            // 
            // Roll plot.Channels
            // 
            this.m_PlotRoll.Channels.Add(plotChannelTraceXY1);
            this.m_PlotRoll.Channels.Add(plotChannelTraceXY2);
            // 
            // Roll plot -> plotDataCursorXY1
            // 
            plotDataCursorXY1.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorXY1.Name = "Data-Cursor 1";
            plotDataCursorXY1.TitleText = "Data-Cursor 1";
            // 
            // Roll plot.DataCursors
            // 
            this.m_PlotRoll.DataCursors.Add(plotDataCursorXY1);
            // 
            // Roll plot -> dataView1
            // 
            plotDataView1.ContextMenuEnabled = false;
            plotDataView1.DockMargin = 0;
            plotDataView1.DockOrder = 0;
            plotDataView1.Name = "Data-View 1";
            plotDataView1.TitleText = "Data-View 1";
            plotDataView1.UserCanEdit = false;
            // 
            // Roll plot.DataViews
            // 
            this.m_PlotRoll.DataViews.Add(plotDataView1);
            this.m_PlotRoll.DefaultGridLineColor = System.Drawing.Color.Black;
            this.m_PlotRoll.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PlotRoll.ForeColor = System.Drawing.Color.Black;
            this.m_PlotRoll.Location = new System.Drawing.Point(0, 203);
            this.m_PlotRoll.Margin = new System.Windows.Forms.Padding(0);
            this.m_PlotRoll.Name = "m_PlotRoll";
            this.m_PlotRoll.Size = new System.Drawing.Size(527, 159);
            this.m_PlotRoll.TabIndex = 3;
            // 
            // Roll plot -> axis x1
            // 
            plotXAXis1.ContextMenuEnabled = false;
            plotXAXis1.DockOrder = 0;
            plotXAXis1.GridLines.Color = System.Drawing.Color.LightGray;
            plotXAXis1.GridLines.Mid.Color = System.Drawing.Color.DarkGray;
            plotXAXis1.GridLines.Mid.Visible = true;
            plotXAXis1.Name = "X-Axis 1";
            plotXAXis1.ScaleDisplay.Margin = 0;
            plotXAXis1.ScaleDisplay.TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
            plotXAXis1.ScaleDisplay.TextFormatting.Precision = 0;
            plotXAXis1.ScaleDisplay.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.Max;
            plotXAXis1.ScaleDisplay.TextFormatting.Style = Iocomp.Types.TextFormatDoubleStyle.date;
            plotXAXis1.Title.Color = System.Drawing.Color.White;
            plotXAXis1.Title.MarginSpacing = 0;

            plotXAXis1.Title.Text = "";
            plotXAXis1.UserCanEdit = false;
            // 
            // Roll plot.XAxes
            // 
            this.m_PlotRoll.XAxes.Add(plotXAXis1);
            // 
            // Roll plot -> axis y1
            // 
            plotYAxis1.ContextMenuEnabled = false;
            plotYAxis1.DockOrder = 0;
            plotYAxis1.GridLines.Color = System.Drawing.Color.LightGray;
            plotYAxis1.GridLines.Mid.Visible = true;
            plotYAxis1.Name = "Y-Axis 1";
            plotYAxis1.ScaleDisplay.Margin = 0;
            plotYAxis1.ScaleDisplay.TextFormatting.Precision = 2;
            plotYAxis1.ScaleDisplay.TickMid.TextVisible = false;
            plotYAxis1.ScaleRange.Min = -2.5;
            plotYAxis1.ScaleRange.Span = 5;
            plotYAxis1.Title.Text = "Y-Axis 1";
            plotYAxis1.UserCanEdit = false;
            // 
            // Roll plot.YAxes
            // 
            this.m_PlotRoll.YAxes.Add(plotYAxis1);
            this.m_PlotRoll.LoadingEnd();
            // 
            // lblPitchTitle
            // 
            this.lblPitchTitle.AutoSize = true;
            this.lblPitchTitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblPitchTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPitchTitle.Location = new System.Drawing.Point(3, 0);
            this.lblPitchTitle.Name = "lblPitchTitle";
            this.lblPitchTitle.Size = new System.Drawing.Size(521, 22);
            this.lblPitchTitle.TabIndex = 0;
            this.lblPitchTitle.Text = "Pitch";
            this.lblPitchTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblRollTtitle
            // 
            this.lblRollTtitle.AutoSize = true;
            this.lblRollTtitle.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRollTtitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRollTtitle.Location = new System.Drawing.Point(3, 181);
            this.lblRollTtitle.Name = "lblRollTtitle";
            this.lblRollTtitle.Size = new System.Drawing.Size(521, 22);
            this.lblRollTtitle.TabIndex = 2;
            this.lblRollTtitle.Text = "Roll";
            this.lblRollTtitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            
            // 
            // m_PlotPitch
            // 
            this.m_PlotPitch.LoadingBegin();
            this.m_PlotPitch.BackColor = System.Drawing.Color.White;
            this.m_PlotPitch.Border.Margin = 0;
            // 
            // Pitch plot -> plotChannelTraceXY3
            // 
            plotChannelTraceXY3.Color = System.Drawing.Color.Red;
            plotChannelTraceXY3.ContextMenuEnabled = false;
            plotChannelTraceXY3.Markers.Size = 2;
            plotChannelTraceXY3.Name = "SHIP_PITCH";
            plotChannelTraceXY3.TitleText = "SHIP_PITCH1";
            plotChannelTraceXY3.Trace.Visible = true;
            plotChannelTraceXY3.UserCanEdit = false;
            plotChannelTraceXY3.VisibleInLegend = false;
            // 
            // Pitch plot -> plotChannelTraceXY4
            // 
            plotChannelTraceXY4.Color = System.Drawing.Color.Blue;
            plotChannelTraceXY4.ContextMenuEnabled = false;
            plotChannelTraceXY4.Markers.Size = 2;
            plotChannelTraceXY4.Name = "TCVR_PITCH";
            plotChannelTraceXY4.TitleText = "TCVR_PITCH1";
            plotChannelTraceXY4.Trace.Visible = true;
            plotChannelTraceXY4.UserCanEdit = false;
            plotChannelTraceXY4.VisibleInLegend = false;

            // 
            // Pitch plot.Channels
            // 
            this.m_PlotPitch.Channels.Add(plotChannelTraceXY3);
            this.m_PlotPitch.Channels.Add(plotChannelTraceXY4);
            // 
            // Pitch plot -> plotDataCursorXY2
            // 
            plotDataCursorXY2.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorXY2.Name = "Data-Cursor 1";
            plotDataCursorXY2.TitleText = "Data-Cursor 1";
            // 
            // Pitch plot.DataCursors
            // 
            this.m_PlotPitch.DataCursors.Add(plotDataCursorXY2);
            // 
            // Pitch plot -> dataView2
            // 
            plotDataView2.ContextMenuEnabled = false;
            plotDataView2.DockMargin = 0;
            plotDataView2.DockOrder = 0;
            plotDataView2.Name = "Data-View 1";
            plotDataView2.TitleText = "Data-View 1";
            plotDataView2.UserCanEdit = false;
            // 
            // Pitch plot.DataViews
            // 
            this.m_PlotPitch.DataViews.Add(plotDataView2);
            this.m_PlotPitch.DefaultGridLineColor = System.Drawing.Color.Black;
            this.m_PlotPitch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_PlotPitch.ForeColor = System.Drawing.Color.Black;
            this.m_PlotPitch.Location = new System.Drawing.Point(0, 22);
            this.m_PlotPitch.Margin = new System.Windows.Forms.Padding(0);
            this.m_PlotPitch.Name = "m_PlotPitch";
            this.m_PlotPitch.Size = new System.Drawing.Size(527, 159);
            this.m_PlotPitch.TabIndex = 1;
            // 
            // Pitch plot -> axis x1
            // 
            plotXAxis2.ContextMenuEnabled = false;
            plotXAxis2.DockOrder = 0;
            plotXAxis2.GridLines.Mid.Color = System.Drawing.Color.DarkGray;
            plotXAxis2.GridLines.Mid.Visible = true;
            plotXAxis2.GridLines.Minor.Color = System.Drawing.Color.LightGray;
            plotXAxis2.Name = "X-Axis 1";
            plotXAxis2.ScaleDisplay.Margin = 0;
            plotXAxis2.ScaleDisplay.TextFormatting.DateTimeFormat = "HH:mm:ss.fff";
            plotXAxis2.ScaleDisplay.TextFormatting.Precision = 0;
            plotXAxis2.ScaleDisplay.TextFormatting.PrecisionStyle = Iocomp.Types.PrecisionStyle.Max;
            plotXAxis2.ScaleDisplay.TextFormatting.Style = Iocomp.Types.TextFormatDoubleStyle.date;
            plotXAxis2.Title.Color = System.Drawing.Color.White;
            plotXAxis2.Title.MarginSpacing = 0;

            plotXAxis2.Title.Text = "X-Axis 1";
            plotXAxis2.UserCanEdit = false;
            // 
            // Pitch plot.XAxes
            // 
            this.m_PlotPitch.XAxes.Add(plotXAxis2);
            // 
            // Pitch plot -> axis y1
            // 
            plotYAxis2.ContextMenuEnabled = false;
            plotYAxis2.DockOrder = 0;
            plotYAxis2.GridLines.Color = System.Drawing.Color.LightGray;
            plotYAxis2.GridLines.Mid.Visible = true;
            plotYAxis2.Name = "Y-Axis 1";
            plotYAxis2.ScaleDisplay.Margin = 0;
            plotYAxis2.ScaleDisplay.TextFormatting.Precision = 2;
            plotYAxis2.ScaleDisplay.TickMid.TextVisible = false;
            plotYAxis2.ScaleRange.Min = -2.5;
            plotYAxis2.ScaleRange.Span = 5;
            plotYAxis2.Title.Text = "Y-Axis 1";
            plotYAxis2.UserCanEdit = false;
            // 
            // Pitch plot.YAxes
            // 
            this.m_PlotPitch.YAxes.Add(plotYAxis2);
            this.m_PlotPitch.LoadingEnd();
            #endregion Plot Table layout

            #region Left Upper corner panel with Ship And TCVR Localiser

            this.ctrlTransceiverToShip.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ctrlTransceiverToShip.BackColor = System.Drawing.Color.Black;
            this.ctrlTransceiverToShip.Location = new System.Drawing.Point(11, 12);
            this.ctrlTransceiverToShip.Name = "ctrlTransceiverToShip";
            this.ctrlTransceiverToShip.Size = new System.Drawing.Size(531, 206);
            this.ctrlTransceiverToShip.TabIndex = 0;
            #endregion Left Upper corner panel with Ship And TCVR Localiser

            #region Calculate, Stop & Start button

            //
            // sbCalculate
            // 
            this.sbCalculate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbCalculate.BackColor = System.Drawing.Color.Transparent;
            this.sbCalculate.BorderWidth = 2;
            this.sbCalculate.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbCalculate.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbCalculate.Checked = false;
            this.sbCalculate.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbCalculate.Enabled = false;
            this.sbCalculate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbCalculate.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbCalculate.HideImageWhenDisabled = false;
            this.sbCalculate.HorizontalImageOverlapWithText = 0;
            this.sbCalculate.Image = null;
            this.sbCalculate.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbCalculate.InsideBorderMargin = 2;
            this.sbCalculate.Label = "Calculate";
            this.sbCalculate.Location = new System.Drawing.Point(176, 650);
            this.sbCalculate.Margin = new System.Windows.Forms.Padding(1);
            this.sbCalculate.Name = "sbCalculate";
            this.sbCalculate.PressShift = 2;
            this.sbCalculate.Size = new System.Drawing.Size(80, 60);
            this.sbCalculate.TabIndex = 5;
            this.sbCalculate.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbCalculate.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbCalculate.Toggle = false;
            this.sbCalculate.UseButtonPressedBorderColour = true;
            this.sbCalculate.VerticalTextShift = 0;
            this.sbCalculate.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbCalculate_Click);
            // 
            // sbStop
            // 
            this.sbStop.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbStop.BackColor = System.Drawing.Color.Transparent;
            this.sbStop.BorderWidth = 2;
            this.sbStop.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbStop.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbStop.Checked = false;
            this.sbStop.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbStop.Enabled = false;
            this.sbStop.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbStop.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbStop.HideImageWhenDisabled = false;
            this.sbStop.HorizontalImageOverlapWithText = 0;
            this.sbStop.Image = null;
            this.sbStop.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStop.InsideBorderMargin = 2;
            this.sbStop.Label = "Stop";
            this.sbStop.Location = new System.Drawing.Point(94, 650);
            this.sbStop.Margin = new System.Windows.Forms.Padding(1);
            this.sbStop.Name = "sbStop";
            this.sbStop.PressShift = 2;
            this.sbStop.Size = new System.Drawing.Size(80, 60);
            this.sbStop.TabIndex = 4;
            this.sbStop.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStop.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbStop.Toggle = false;
            this.sbStop.UseButtonPressedBorderColour = true;
            this.sbStop.VerticalTextShift = 0;
            this.sbStop.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbStop_Click);
            // 
            // sbStart
            // 
            this.sbStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbStart.BackColor = System.Drawing.Color.Transparent;
            this.sbStart.BorderWidth = 2;
            this.sbStart.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbStart.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbStart.Checked = false;
            this.sbStart.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbStart.Enabled = false;
            this.sbStart.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbStart.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbStart.HideImageWhenDisabled = false;
            this.sbStart.HorizontalImageOverlapWithText = 0;
            this.sbStart.Image = null;
            this.sbStart.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.InsideBorderMargin = 2;
            this.sbStart.Label = "Start";
            this.sbStart.Location = new System.Drawing.Point(11, 650);
            this.sbStart.Margin = new System.Windows.Forms.Padding(1);
            this.sbStart.Name = "sbStart";
            this.sbStart.PressShift = 2;
            this.sbStart.Size = new System.Drawing.Size(80, 60);
            this.sbStart.TabIndex = 3;
            this.sbStart.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbStart.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbStart.Toggle = false;
            this.sbStart.UseButtonPressedBorderColour = true;
            this.sbStart.VerticalTextShift = 0;
            this.sbStart.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbStart_Click);
            #endregion Calculate, Stop & Start button

            #region Check Log Button
            // 
            // chkLog
            // 
            this.chkLog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.chkLog.AutoSize = true;
            this.chkLog.BackColor = System.Drawing.Color.Black;
            this.chkLog.Checked = true;
            this.chkLog.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkLog.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.chkLog.ForeColor = System.Drawing.Color.SteelBlue;
            this.chkLog.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.chkLog.HighlightForeColor = System.Drawing.Color.Black;
            this.chkLog.HighlightOnUserModify = false;
            this.chkLog.Location = new System.Drawing.Point(283, 669);
            this.chkLog.Margin = new System.Windows.Forms.Padding(5);
            this.chkLog.Name = "chkLog";
            this.chkLog.Size = new System.Drawing.Size(46, 20);
            this.chkLog.TabIndex = 6;
            this.chkLog.Text = "Log";
            this.chkLog.UserModified = false;
            this.chkLog.UseVisualStyleBackColor = true;

            #endregion Check Log Button
            #region User Control Window
            // 
            // TransceiverToShipForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(552, 716);
            this.Controls.Add(this.sbCalculate);
            this.Controls.Add(this.sbStop);
            this.Controls.Add(this.sbStart);
            this.Controls.Add(this.tablePlotControls);
            this.Controls.Add(this.grpProgress);
            this.Controls.Add(this.chkLog);
            this.Controls.Add(this.ctrlTransceiverToShip);

            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(560, 750);
            this.Name = "TransceiverToShipForm";
            this.Text = "Transceiver To Ship Calibration Tool";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TransceiverToShipForm_FormClosing);


            //
            // Re-arrange layout z-index on forms
            //
            this.Controls.SetChildIndex(this.ctrlTransceiverToShip, 0);
            this.Controls.SetChildIndex(this.chkLog, 0);
            this.Controls.SetChildIndex(this.grpProgress, 0);
            this.Controls.SetChildIndex(this.tablePlotControls, 0);
            this.Controls.SetChildIndex(this.sbStart, 0);
            this.Controls.SetChildIndex(this.sbStop, 0);
            this.Controls.SetChildIndex(this.sbCalculate, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.grpProgress.ResumeLayout(false);
            this.tablePlotControls.ResumeLayout(false);
            this.tablePlotControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
            #endregion User Control Window
        }

        #endregion Component Designer
    }
}
