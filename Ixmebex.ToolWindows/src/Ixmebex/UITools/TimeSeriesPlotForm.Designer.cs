using System;
using System.Windows.Forms;
using Ixmebex.UIControls;
using Iocomp.Instrumentation.Plotting;

namespace Ixmebex.UITools
{
	public partial class TimeSeriesPlotForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        private TimePlotCtrl m_TravelTimePlot;
        private PlotLegendCtrl m_TravelTimeLegendCtrl;
        private TimePlotCtrl m_DBVPlot;
        private PlotLegendCtrl m_DBVLegendCtrl;
        private TimePlotCtrl m_SNRPlot;
        private PlotLegendCtrl m_SNRLegendCtrl;
        private TimePlotCtrl m_IFLPlot;
        private PlotLegendCtrl m_IFLLegendCtrl;
        private TimePlotCtrl m_XCPlot;
        private PlotLegendCtrl m_XCLegendCtrl;
        private TimePlotCtrl m_JxJyPlot;
        private PlotLegendCtrl m_JxJyLegendCtrl;
        private TimePlotCtrl m_QJSumPlot;
        private PlotLegendCtrl m_QJSumLegendCtrl;
        private StandardButton m_TravelTimeButton;
        private StandardButton m_DBVButton;
        private StandardButton m_SNRButton;
        private StandardButton m_IFLButton;
        private StandardButton m_XCButton;
        private StandardButton m_JxJyButton;
        private StandardButton m_QJSumButton;
        private ToolTip m_ToolTip;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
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
            this.components = new System.ComponentModel.Container();
            this.m_TravelTimePlot = new Ixmebex.UIControls.TimePlotCtrl();
            this.m_TravelTimeLegendCtrl = new Ixmebex.UIControls.PlotLegendCtrl();
            this.m_DBVPlot = new Ixmebex.UIControls.TimePlotCtrl();
            this.m_DBVLegendCtrl = new Ixmebex.UIControls.PlotLegendCtrl();
            this.m_SNRPlot = new Ixmebex.UIControls.TimePlotCtrl();
            this.m_SNRLegendCtrl = new Ixmebex.UIControls.PlotLegendCtrl();
            this.m_IFLPlot = new Ixmebex.UIControls.TimePlotCtrl();
            this.m_IFLLegendCtrl = new Ixmebex.UIControls.PlotLegendCtrl();
            this.m_XCPlot = new Ixmebex.UIControls.TimePlotCtrl();
            this.m_XCLegendCtrl = new Ixmebex.UIControls.PlotLegendCtrl();
            this.m_JxJyPlot = new Ixmebex.UIControls.TimePlotCtrl();
            this.m_JxJyLegendCtrl = new Ixmebex.UIControls.PlotLegendCtrl();
            this.m_QJSumPlot = new Ixmebex.UIControls.TimePlotCtrl();
            this.m_QJSumLegendCtrl = new Ixmebex.UIControls.PlotLegendCtrl();
            this.m_TravelTimeButton = new Ixmebex.UIControls.StandardButton();
            this.m_DBVButton = new Ixmebex.UIControls.StandardButton();
            this.m_SNRButton = new Ixmebex.UIControls.StandardButton();
            this.m_IFLButton = new Ixmebex.UIControls.StandardButton();
            this.m_ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.m_JxJyButton = new Ixmebex.UIControls.StandardButton();
            this.m_XCButton = new Ixmebex.UIControls.StandardButton();
            this.m_QJSumButton = new Ixmebex.UIControls.StandardButton();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(258, 12);
            this.m_PrintButton.Visible = false;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(340, 12);
            this.m_CloseButton.Visible = false;
            // 
            // m_TravelTimePlot
            // 
            this.m_TravelTimePlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TravelTimePlot.BackColor = System.Drawing.Color.Black;
            this.m_TravelTimePlot.GridBackColor = System.Drawing.Color.Black;
            this.m_TravelTimePlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_TravelTimePlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_TravelTimePlot.Location = new System.Drawing.Point(0, 6);
            this.m_TravelTimePlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TravelTimePlot.MainTitleText = "";
            this.m_TravelTimePlot.MainTitleVisible = false;
            this.m_TravelTimePlot.Name = "m_TravelTimePlot";
            this.m_TravelTimePlot.RingBufferSize = 100;
            this.m_TravelTimePlot.Size = new System.Drawing.Size(855, 400);
            this.m_TravelTimePlot.TabIndex = 0;
            this.m_TravelTimePlot.XAxisTitle = "X-Axis 1";
            this.m_TravelTimePlot.XAxisTitleVisible = false;
            this.m_TravelTimePlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TravelTimePlot.YAxisTitleVisible = false;
            // 
            // m_TravelTimeLegendCtrl
            // 
            this.m_TravelTimeLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TravelTimeLegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_TravelTimeLegendCtrl.Location = new System.Drawing.Point(859, 32);
            this.m_TravelTimeLegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_TravelTimeLegendCtrl.Name = "m_TravelTimeLegendCtrl";
            this.m_TravelTimeLegendCtrl.PlotCtrl = null;
            this.m_TravelTimeLegendCtrl.Size = new System.Drawing.Size(150, 361);
            this.m_TravelTimeLegendCtrl.TabIndex = 1;
            // 
            // m_DBVPlot
            // 
            this.m_DBVPlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DBVPlot.BackColor = System.Drawing.Color.Black;
            this.m_DBVPlot.GridBackColor = System.Drawing.Color.Black;
            this.m_DBVPlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_DBVPlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_DBVPlot.Location = new System.Drawing.Point(0, 6);
            this.m_DBVPlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DBVPlot.MainTitleText = "";
            this.m_DBVPlot.MainTitleVisible = false;
            this.m_DBVPlot.Name = "m_DBVPlot";
            this.m_DBVPlot.RingBufferSize = 100;
            this.m_DBVPlot.Size = new System.Drawing.Size(855, 400);
            this.m_DBVPlot.TabIndex = 0;
            this.m_DBVPlot.XAxisTitle = "X-Axis 1";
            this.m_DBVPlot.XAxisTitleVisible = false;
            this.m_DBVPlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DBVPlot.YAxisTitleVisible = false;
            // 
            // m_DBVLegendCtrl
            // 
            this.m_DBVLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_DBVLegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_DBVLegendCtrl.Location = new System.Drawing.Point(859, 32);
            this.m_DBVLegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_DBVLegendCtrl.Name = "m_DBVLegendCtrl";
            this.m_DBVLegendCtrl.PlotCtrl = null;
            this.m_DBVLegendCtrl.Size = new System.Drawing.Size(150, 361);
            this.m_DBVLegendCtrl.TabIndex = 1;
            // 
            // m_SNRPlot
            // 
            this.m_SNRPlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SNRPlot.BackColor = System.Drawing.Color.Black;
            this.m_SNRPlot.GridBackColor = System.Drawing.Color.Black;
            this.m_SNRPlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_SNRPlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_SNRPlot.Location = new System.Drawing.Point(0, 6);
            this.m_SNRPlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SNRPlot.MainTitleText = "";
            this.m_SNRPlot.MainTitleVisible = false;
            this.m_SNRPlot.Name = "m_SNRPlot";
            this.m_SNRPlot.RingBufferSize = 100;
            this.m_SNRPlot.Size = new System.Drawing.Size(855, 400);
            this.m_SNRPlot.TabIndex = 0;
            this.m_SNRPlot.XAxisTitle = "X-Axis 1";
            this.m_SNRPlot.XAxisTitleVisible = false;
            this.m_SNRPlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SNRPlot.YAxisTitleVisible = false;
            // 
            // m_SNRLegendCtrl
            // 
            this.m_SNRLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SNRLegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_SNRLegendCtrl.Location = new System.Drawing.Point(859, 32);
            this.m_SNRLegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_SNRLegendCtrl.Name = "m_SNRLegendCtrl";
            this.m_SNRLegendCtrl.PlotCtrl = null;
            this.m_SNRLegendCtrl.Size = new System.Drawing.Size(150, 361);
            this.m_SNRLegendCtrl.TabIndex = 1;
            // 
            // m_IFLPlot
            // 
            this.m_IFLPlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_IFLPlot.BackColor = System.Drawing.Color.Black;
            this.m_IFLPlot.GridBackColor = System.Drawing.Color.Black;
            this.m_IFLPlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_IFLPlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_IFLPlot.Location = new System.Drawing.Point(0, 6);
            this.m_IFLPlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IFLPlot.MainTitleText = "";
            this.m_IFLPlot.MainTitleVisible = false;
            this.m_IFLPlot.Name = "m_IFLPlot";
            this.m_IFLPlot.RingBufferSize = 100;
            this.m_IFLPlot.Size = new System.Drawing.Size(855, 400);
            this.m_IFLPlot.TabIndex = 0;
            this.m_IFLPlot.XAxisTitle = "X-Axis 1";
            this.m_IFLPlot.XAxisTitleVisible = false;
            this.m_IFLPlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IFLPlot.YAxisTitleVisible = false;
            // 
            // m_IFLLegendCtrl
            // 
            this.m_IFLLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_IFLLegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_IFLLegendCtrl.Location = new System.Drawing.Point(859, 32);
            this.m_IFLLegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_IFLLegendCtrl.Name = "m_IFLLegendCtrl";
            this.m_IFLLegendCtrl.PlotCtrl = null;
            this.m_IFLLegendCtrl.Size = new System.Drawing.Size(150, 361);
            this.m_IFLLegendCtrl.TabIndex = 1;
            // 
            // m_XCPlot
            // 
            this.m_XCPlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XCPlot.BackColor = System.Drawing.Color.Black;
            this.m_XCPlot.GridBackColor = System.Drawing.Color.Black;
            this.m_XCPlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_XCPlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_XCPlot.Location = new System.Drawing.Point(0, 6);
            this.m_XCPlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_XCPlot.MainTitleText = "";
            this.m_XCPlot.MainTitleVisible = false;
            this.m_XCPlot.Name = "m_XCPlot";
            this.m_XCPlot.RingBufferSize = 100;
            this.m_XCPlot.Size = new System.Drawing.Size(855, 400);
            this.m_XCPlot.TabIndex = 0;
            this.m_XCPlot.XAxisTitle = "X-Axis 1";
            this.m_XCPlot.XAxisTitleVisible = false;
            this.m_XCPlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_XCPlot.YAxisTitleVisible = false;
            // 
            // m_XCLegendCtrl
            // 
            this.m_XCLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XCLegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_XCLegendCtrl.Location = new System.Drawing.Point(859, 32);
            this.m_XCLegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_XCLegendCtrl.Name = "m_XCLegendCtrl";
            this.m_XCLegendCtrl.PlotCtrl = null;
            this.m_XCLegendCtrl.Size = new System.Drawing.Size(150, 361);
            this.m_XCLegendCtrl.TabIndex = 1;
            // 
            // m_JxJyPlot
            // 
            this.m_JxJyPlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_JxJyPlot.BackColor = System.Drawing.Color.Black;
            this.m_JxJyPlot.GridBackColor = System.Drawing.Color.Black;
            this.m_JxJyPlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_JxJyPlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_JxJyPlot.Location = new System.Drawing.Point(0, 6);
            this.m_JxJyPlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_JxJyPlot.MainTitleText = "";
            this.m_JxJyPlot.MainTitleVisible = false;
            this.m_JxJyPlot.Name = "m_JxJyPlot";
            this.m_JxJyPlot.RingBufferSize = 100;
            this.m_JxJyPlot.Size = new System.Drawing.Size(855, 400);
            this.m_JxJyPlot.TabIndex = 0;
            this.m_JxJyPlot.XAxisTitle = "X-Axis 1";
            this.m_JxJyPlot.XAxisTitleVisible = false;
            this.m_JxJyPlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_JxJyPlot.YAxisTitleVisible = false;
            // 
            // m_JxJyLegendCtrl
            // 
            this.m_JxJyLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_JxJyLegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_JxJyLegendCtrl.Location = new System.Drawing.Point(859, 32);
            this.m_JxJyLegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_JxJyLegendCtrl.Name = "m_JxJyLegendCtrl";
            this.m_JxJyLegendCtrl.PlotCtrl = null;
            this.m_JxJyLegendCtrl.Size = new System.Drawing.Size(150, 361);
            this.m_JxJyLegendCtrl.TabIndex = 1;
            // 
            // m_QJSumPlot
            // 
            this.m_QJSumPlot.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_QJSumPlot.BackColor = System.Drawing.Color.Black;
            this.m_QJSumPlot.GridBackColor = System.Drawing.Color.Black;
            this.m_QJSumPlot.GridForeColor = System.Drawing.Color.LightSkyBlue;
            this.m_QJSumPlot.GridLinesColor = System.Drawing.Color.DarkGray;
            this.m_QJSumPlot.Location = new System.Drawing.Point(0, 6);
            this.m_QJSumPlot.MainTitleFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_QJSumPlot.MainTitleText = "";
            this.m_QJSumPlot.MainTitleVisible = false;
            this.m_QJSumPlot.Name = "m_QJSumPlot";
            this.m_QJSumPlot.RingBufferSize = 100;
            this.m_QJSumPlot.Size = new System.Drawing.Size(855, 400);
            this.m_QJSumPlot.TabIndex = 0;
            this.m_QJSumPlot.XAxisTitle = "X-Axis 1";
            this.m_QJSumPlot.XAxisTitleVisible = false;
            this.m_QJSumPlot.XYAxisFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_QJSumPlot.YAxisTitleVisible = false;
            // 
            // m_QJSumLegendCtrl
            // 
            this.m_QJSumLegendCtrl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_QJSumLegendCtrl.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_QJSumLegendCtrl.Location = new System.Drawing.Point(840, 32);
            this.m_QJSumLegendCtrl.Margin = new System.Windows.Forms.Padding(0);
            this.m_QJSumLegendCtrl.Name = "m_QJSumLegendCtrl";
            this.m_QJSumLegendCtrl.PlotCtrl = null;
            this.m_QJSumLegendCtrl.Size = new System.Drawing.Size(170, 361);
            this.m_QJSumLegendCtrl.TabIndex = 1;
            // 
            // m_TravelTimeButton
            // 
            this.m_TravelTimeButton.BackColor = System.Drawing.Color.Transparent;
            this.m_TravelTimeButton.BorderWidth = 2;
            this.m_TravelTimeButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_TravelTimeButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
            this.m_TravelTimeButton.Checked = false;
            this.m_TravelTimeButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_TravelTimeButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_TravelTimeButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TravelTimeButton.HideImageWhenDisabled = false;
            this.m_TravelTimeButton.HorizontalImageOverlapWithText = 0;
            this.m_TravelTimeButton.Image = null;
            this.m_TravelTimeButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_TravelTimeButton.InsideBorderMargin = 2;
            this.m_TravelTimeButton.Label = "Travel Time";
            this.m_TravelTimeButton.Location = new System.Drawing.Point(390, 1);
            this.m_TravelTimeButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_TravelTimeButton.Name = "m_TravelTimeButton";
            this.m_TravelTimeButton.PressShift = 2;
            this.m_TravelTimeButton.Size = new System.Drawing.Size(84, 30);
            this.m_TravelTimeButton.TabIndex = 4;
            this.m_TravelTimeButton.TabStop = false;
            this.m_TravelTimeButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_TravelTimeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_TravelTimeButton.Toggle = true;
            this.m_ToolTip.SetToolTip(this.m_TravelTimeButton, "Two Way Travel Time (ms)");
            this.m_TravelTimeButton.UseButtonPressedBorderColour = true;
            this.m_TravelTimeButton.VerticalTextShift = 0;
            this.m_TravelTimeButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_TravelTimeButton_Click);
            // 
            // m_DBVButton
            // 
            this.m_DBVButton.BackColor = System.Drawing.Color.Transparent;
            this.m_DBVButton.BorderWidth = 2;
            this.m_DBVButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_DBVButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
            this.m_DBVButton.Checked = false;
            this.m_DBVButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_DBVButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_DBVButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_DBVButton.HideImageWhenDisabled = false;
            this.m_DBVButton.HorizontalImageOverlapWithText = 0;
            this.m_DBVButton.Image = null;
            this.m_DBVButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_DBVButton.InsideBorderMargin = 2;
            this.m_DBVButton.Label = "DBV";
            this.m_DBVButton.Location = new System.Drawing.Point(716, 1);
            this.m_DBVButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_DBVButton.Name = "m_DBVButton";
            this.m_DBVButton.PressShift = 2;
            this.m_DBVButton.Size = new System.Drawing.Size(58, 30);
            this.m_DBVButton.TabIndex = 4;
            this.m_DBVButton.TabStop = false;
            this.m_DBVButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_DBVButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_DBVButton.Toggle = true;
            this.m_ToolTip.SetToolTip(this.m_DBVButton, "Amplitude in dbV");
            this.m_DBVButton.UseButtonPressedBorderColour = true;
            this.m_DBVButton.VerticalTextShift = 0;
            this.m_DBVButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_DBVButton_Click);
            // 
            // m_SNRButton
            // 
            this.m_SNRButton.BackColor = System.Drawing.Color.Transparent;
            this.m_SNRButton.BorderWidth = 2;
            this.m_SNRButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_SNRButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
            this.m_SNRButton.Checked = false;
            this.m_SNRButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_SNRButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_SNRButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_SNRButton.HideImageWhenDisabled = false;
            this.m_SNRButton.HorizontalImageOverlapWithText = 0;
            this.m_SNRButton.Image = null;
            this.m_SNRButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SNRButton.InsideBorderMargin = 2;
            this.m_SNRButton.Label = "SNR";
            this.m_SNRButton.Location = new System.Drawing.Point(656, 1);
            this.m_SNRButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_SNRButton.Name = "m_SNRButton";
            this.m_SNRButton.PressShift = 2;
            this.m_SNRButton.Size = new System.Drawing.Size(58, 30);
            this.m_SNRButton.TabIndex = 4;
            this.m_SNRButton.TabStop = false;
            this.m_SNRButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_SNRButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_SNRButton.Toggle = true;
            this.m_ToolTip.SetToolTip(this.m_SNRButton, "Signal to Noise Ratio");
            this.m_SNRButton.UseButtonPressedBorderColour = true;
            this.m_SNRButton.VerticalTextShift = 0;
            this.m_SNRButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_SNRButton_Click);
            // 
            // m_IFLButton
            // 
            this.m_IFLButton.BackColor = System.Drawing.Color.Transparent;
            this.m_IFLButton.BorderWidth = 2;
            this.m_IFLButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_IFLButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
            this.m_IFLButton.Checked = false;
            this.m_IFLButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_IFLButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_IFLButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_IFLButton.HideImageWhenDisabled = false;
            this.m_IFLButton.HorizontalImageOverlapWithText = 0;
            this.m_IFLButton.Image = null;
            this.m_IFLButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_IFLButton.InsideBorderMargin = 2;
            this.m_IFLButton.Label = "IFL";
            this.m_IFLButton.Location = new System.Drawing.Point(776, 1);
            this.m_IFLButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_IFLButton.Name = "m_IFLButton";
            this.m_IFLButton.PressShift = 2;
            this.m_IFLButton.Size = new System.Drawing.Size(58, 30);
            this.m_IFLButton.TabIndex = 4;
            this.m_IFLButton.TabStop = false;
            this.m_IFLButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_IFLButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_IFLButton.Toggle = true;
            this.m_ToolTip.SetToolTip(this.m_IFLButton, "Interference Level");
            this.m_IFLButton.UseButtonPressedBorderColour = true;
            this.m_IFLButton.VerticalTextShift = 0;
            this.m_IFLButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_IFLButton_Click);
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.AutomaticDelay = 100;
            this.m_ToolTip.AutoPopDelay = 10000;
            this.m_ToolTip.InitialDelay = 100;
            this.m_ToolTip.ReshowDelay = 20;
            // 
            // m_JxJyButton
            // 
            this.m_JxJyButton.BackColor = System.Drawing.Color.Transparent;
            this.m_JxJyButton.BorderWidth = 2;
            this.m_JxJyButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_JxJyButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
            this.m_JxJyButton.Checked = false;
            this.m_JxJyButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_JxJyButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_JxJyButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_JxJyButton.HideImageWhenDisabled = false;
            this.m_JxJyButton.HorizontalImageOverlapWithText = 0;
            this.m_JxJyButton.Image = null;
            this.m_JxJyButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_JxJyButton.InsideBorderMargin = 2;
            this.m_JxJyButton.Label = "Jx Jy Jz";
            this.m_JxJyButton.Location = new System.Drawing.Point(476, 1);
            this.m_JxJyButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_JxJyButton.Name = "m_JxJyButton";
            this.m_JxJyButton.PressShift = 2;
            this.m_JxJyButton.Size = new System.Drawing.Size(58, 30);
            this.m_JxJyButton.TabIndex = 4;
            this.m_JxJyButton.TabStop = false;
            this.m_JxJyButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_JxJyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_JxJyButton.Toggle = true;
            this.m_ToolTip.SetToolTip(this.m_JxJyButton, "Jx / Jy");
            this.m_JxJyButton.UseButtonPressedBorderColour = true;
            this.m_JxJyButton.VerticalTextShift = 0;
            this.m_JxJyButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_JxJyButton_Click);
            // 
            // m_XCButton
            // 
            this.m_XCButton.BackColor = System.Drawing.Color.Transparent;
            this.m_XCButton.BorderWidth = 2;
            this.m_XCButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_XCButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
            this.m_XCButton.Checked = false;
            this.m_XCButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_XCButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_XCButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_XCButton.HideImageWhenDisabled = false;
            this.m_XCButton.HorizontalImageOverlapWithText = 0;
            this.m_XCButton.Image = null;
            this.m_XCButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_XCButton.InsideBorderMargin = 2;
            this.m_XCButton.Label = "XC";
            this.m_XCButton.Location = new System.Drawing.Point(596, 1);
            this.m_XCButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_XCButton.Name = "m_XCButton";
            this.m_XCButton.PressShift = 2;
            this.m_XCButton.Size = new System.Drawing.Size(58, 30);
            this.m_XCButton.TabIndex = 4;
            this.m_XCButton.TabStop = false;
            this.m_XCButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_XCButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_XCButton.Toggle = true;
            this.m_XCButton.UseButtonPressedBorderColour = true;
            this.m_XCButton.VerticalTextShift = 0;
            this.m_XCButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_XCButton_Click);
            // 
            // m_QJSumButton
            // 
            this.m_QJSumButton.BackColor = System.Drawing.Color.Transparent;
            this.m_QJSumButton.BorderWidth = 2;
            this.m_QJSumButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_QJSumButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
            this.m_QJSumButton.Checked = false;
            this.m_QJSumButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_QJSumButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_QJSumButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_QJSumButton.HideImageWhenDisabled = false;
            this.m_QJSumButton.HorizontalImageOverlapWithText = 0;
            this.m_QJSumButton.Image = null;
            this.m_QJSumButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_QJSumButton.InsideBorderMargin = 2;
            this.m_QJSumButton.Label = "QJSum";
            this.m_QJSumButton.Location = new System.Drawing.Point(536, 1);
            this.m_QJSumButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_QJSumButton.Name = "m_QJSumButton";
            this.m_QJSumButton.PressShift = 2;
            this.m_QJSumButton.Size = new System.Drawing.Size(58, 30);
            this.m_QJSumButton.TabIndex = 4;
            this.m_QJSumButton.TabStop = false;
            this.m_QJSumButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_QJSumButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_QJSumButton.Toggle = true;
            this.m_QJSumButton.UseButtonPressedBorderColour = true;
            this.m_QJSumButton.VerticalTextShift = 0;
            this.m_QJSumButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_QJSumButton_Click);
            // 
            // TimeSeriesPlotForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Black;
            this.ClientSize = new System.Drawing.Size(1009, 412);
            this.Controls.Add(this.m_XCButton);
            this.Controls.Add(this.m_QJSumButton);
            this.Controls.Add(this.m_JxJyButton);
            this.Controls.Add(this.m_IFLButton);
            this.Controls.Add(this.m_SNRButton);
            this.Controls.Add(this.m_DBVButton);
            this.Controls.Add(this.m_TravelTimeButton);
            this.Controls.Add(this.m_QJSumLegendCtrl);
            this.Controls.Add(this.m_QJSumPlot);
            this.Controls.Add(this.m_JxJyLegendCtrl);
            this.Controls.Add(this.m_JxJyPlot);
            this.Controls.Add(this.m_XCLegendCtrl);
            this.Controls.Add(this.m_XCPlot);
            this.Controls.Add(this.m_IFLLegendCtrl);
            this.Controls.Add(this.m_IFLPlot);
            this.Controls.Add(this.m_SNRLegendCtrl);
            this.Controls.Add(this.m_SNRPlot);
            this.Controls.Add(this.m_DBVLegendCtrl);
            this.Controls.Add(this.m_DBVPlot);
            this.Controls.Add(this.m_TravelTimeLegendCtrl);
            this.Controls.Add(this.m_TravelTimePlot);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimumSize = new System.Drawing.Size(1025, 250);
            this.Name = "TimeSeriesPlotForm";
            this.Text = "Time Series Plot";
            this.Load += new System.EventHandler(this.TimeSeriesPlotForm_Load);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_TravelTimePlot, 0);
            this.Controls.SetChildIndex(this.m_TravelTimeLegendCtrl, 0);
            this.Controls.SetChildIndex(this.m_DBVPlot, 0);
            this.Controls.SetChildIndex(this.m_DBVLegendCtrl, 0);
            this.Controls.SetChildIndex(this.m_SNRPlot, 0);
            this.Controls.SetChildIndex(this.m_SNRLegendCtrl, 0);
            this.Controls.SetChildIndex(this.m_IFLPlot, 0);
            this.Controls.SetChildIndex(this.m_IFLLegendCtrl, 0);
            this.Controls.SetChildIndex(this.m_XCPlot, 0);
            this.Controls.SetChildIndex(this.m_XCLegendCtrl, 0);
            this.Controls.SetChildIndex(this.m_JxJyPlot, 0);
            this.Controls.SetChildIndex(this.m_JxJyLegendCtrl, 0);
            this.Controls.SetChildIndex(this.m_QJSumPlot, 0);
            this.Controls.SetChildIndex(this.m_QJSumLegendCtrl, 0);
            this.Controls.SetChildIndex(this.m_TravelTimeButton, 0);
            this.Controls.SetChildIndex(this.m_DBVButton, 0);
            this.Controls.SetChildIndex(this.m_SNRButton, 0);
            this.Controls.SetChildIndex(this.m_IFLButton, 0);
            this.Controls.SetChildIndex(this.m_JxJyButton, 0);
            this.Controls.SetChildIndex(this.m_QJSumButton, 0);
            this.Controls.SetChildIndex(this.m_XCButton, 0);
            this.ResumeLayout(false);

		}

		#endregion
	}
}
