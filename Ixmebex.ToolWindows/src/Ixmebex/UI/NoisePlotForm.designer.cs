namespace Ixmebex.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;

    partial class NoisePlotForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Iocomp.Classes.PlotChannelTrace plotChannelTrace = new Iocomp.Classes.PlotChannelTrace();
            Iocomp.Classes.PlotDataCursorXY plotDataCursorXY = new Iocomp.Classes.PlotDataCursorXY();
            Iocomp.Classes.PlotDataView plotDataView = new Iocomp.Classes.PlotDataView();
            Iocomp.Classes.PlotLabelBasic plotLabelBasic = new Iocomp.Classes.PlotLabelBasic();
            Iocomp.Classes.PlotLegendBasic plotLegendBasic = new Iocomp.Classes.PlotLegendBasic();
            Iocomp.Classes.PlotXAxis plotXAxis = new Iocomp.Classes.PlotXAxis();
            Iocomp.Classes.PlotYAxis plotYAxis = new Iocomp.Classes.PlotYAxis();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NoisePlotForm));
            this.tableLayoutNoise = new System.Windows.Forms.TableLayoutPanel();
            this.lblNoiseProfile = new System.Windows.Forms.Label();
            this.m_PlotNoise = new Iocomp.Instrumentation.Plotting.Plot();
            this.m_TransceiversCombo = new Ixmebex.UIControls.TransceiversComboControl();
            this.sbSave = new Ixmebex.UIControls.StandardButton();
            this.sbReset = new Ixmebex.UIControls.StandardButton();
            this.standardLabel1 = new Ixmebex.UIControls.StandardLabel();
            this.standardLabel2 = new Ixmebex.UIControls.StandardLabel();
            this.txtSuggested = new Ixmebex.UIControls.StandardTextBox();
            this.m_MaxBandwithCheckBox = new Ixmebex.UIControls.StandardCheckBox();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.m_WaterfallButton = new Ixmebex.UIControls.StandardButton();
            this.tableLayoutNoise.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(550, 424);
            this.m_PrintButton.TabIndex = 3;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(636, 424);
            this.m_CloseButton.TabIndex = 4;
            // 
            // tableLayoutNoise
            // 
            this.tableLayoutNoise.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutNoise.ColumnCount = 1;
            this.tableLayoutNoise.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutNoise.Controls.Add(this.lblNoiseProfile, 0, 0);
            this.tableLayoutNoise.Controls.Add(this.m_PlotNoise, 0, 1);
            this.tableLayoutNoise.Location = new System.Drawing.Point(12, 46);
            this.tableLayoutNoise.Name = "tableLayoutNoise";
            this.tableLayoutNoise.RowCount = 2;
            this.tableLayoutNoise.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
            this.tableLayoutNoise.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutNoise.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutNoise.Size = new System.Drawing.Size(707, 375);
            this.tableLayoutNoise.TabIndex = 2;
            // 
            // lblNoiseProfile
            // 
            this.lblNoiseProfile.AutoSize = true;
            this.lblNoiseProfile.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblNoiseProfile.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.lblNoiseProfile.Location = new System.Drawing.Point(3, 0);
            this.lblNoiseProfile.Name = "lblNoiseProfile";
            this.lblNoiseProfile.Size = new System.Drawing.Size(701, 22);
            this.lblNoiseProfile.TabIndex = 27;
            this.lblNoiseProfile.Text = "Noise Profile";
            this.lblNoiseProfile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_PlotNoise
            // 
            this.m_PlotNoise.LoadingBegin();
            plotChannelTrace.Color = System.Drawing.Color.Red;
            plotChannelTrace.ContextMenuEnabled = false;
            plotChannelTrace.Markers.ForeColor = System.Drawing.Color.DeepSkyBlue;
            plotChannelTrace.Name = "Channel 1";
            plotChannelTrace.TitleText = "Channel 1";
            plotChannelTrace.UserCanEdit = false;
            this.m_PlotNoise.Channels.Add(plotChannelTrace);
            plotDataCursorXY.Hint.Fill.Pen.Color = System.Drawing.SystemColors.InfoText;
            plotDataCursorXY.Name = "Data-Cursor 1";
            plotDataCursorXY.TitleText = "Data-Cursor 1";
            this.m_PlotNoise.DataCursors.Add(plotDataCursorXY);
            plotDataView.DockOrder = 0;
            plotDataView.Name = "Data-View 1";
            plotDataView.TitleText = "Data-View 1";
            this.m_PlotNoise.DataViews.Add(plotDataView);
            this.m_PlotNoise.Dock = System.Windows.Forms.DockStyle.Fill;
            plotLabelBasic.DockOrder = 0;
            plotLabelBasic.Name = "Label 1";
            plotLabelBasic.TitleText = "Label 1";
            this.m_PlotNoise.Labels.Add(plotLabelBasic);
            plotLegendBasic.DockOrder = 0;
            plotLegendBasic.Name = "Legend 1";
            plotLegendBasic.TitleText = "Legend 1";
            this.m_PlotNoise.Legends.Add(plotLegendBasic);
            this.m_PlotNoise.Location = new System.Drawing.Point(3, 25);
            this.m_PlotNoise.Name = "m_PlotNoise";
            this.m_PlotNoise.Size = new System.Drawing.Size(701, 347);
            this.m_PlotNoise.TabIndex = 28;
            plotXAxis.DockOrder = 0;
            plotXAxis.Name = "X-Axis 1";
            plotXAxis.Title.Text = "X-Axis 1";
            plotXAxis.Title.Visible = true;
            this.m_PlotNoise.XAxes.Add(plotXAxis);
            plotYAxis.DockOrder = 0;
            plotYAxis.Name = "Y-Axis 1";
            plotYAxis.Title.Text = "Y-Axis 1";
            this.m_PlotNoise.YAxes.Add(plotYAxis);
            this.m_PlotNoise.LoadingEnd();
            // 
            // m_TransceiversCombo
            // 
            this.m_TransceiversCombo.Location = new System.Drawing.Point(91, 12);
            this.m_TransceiversCombo.Name = "m_TransceiversCombo";
            this.m_TransceiversCombo.Size = new System.Drawing.Size(201, 28);
            this.m_TransceiversCombo.TabIndex = 0;
            this.m_TransceiversCombo.SelectedIndexChanged += new System.EventHandler(this.m_TransceiversCombo_SelectedIndexChanged);
            // 
            // sbSave
            // 
            this.sbSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.sbSave.BackColor = System.Drawing.Color.Transparent;
            this.sbSave.BorderWidth = 2;
            this.sbSave.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbSave.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbSave.Checked = false;
            this.sbSave.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbSave.Enabled = false;
            this.sbSave.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbSave.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbSave.HideImageWhenDisabled = false;
            this.sbSave.HorizontalImageOverlapWithText = 0;
            this.sbSave.Image = null;
            this.sbSave.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbSave.InsideBorderMargin = 2;
            this.sbSave.Label = "Make Default";
            this.sbSave.Location = new System.Drawing.Point(234, 424);
            this.sbSave.Margin = new System.Windows.Forms.Padding(1);
            this.sbSave.Name = "sbSave";
            this.sbSave.PressShift = 2;
            this.sbSave.Size = new System.Drawing.Size(100, 60);
            this.sbSave.TabIndex = 1;
            this.sbSave.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbSave.Toggle = false;
            this.sbSave.UseButtonPressedBorderColour = true;
            this.sbSave.VerticalTextShift = 0;
            this.sbSave.Visible = false;
            this.sbSave.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbSave_Click);
            // 
            // sbReset
            // 
            this.sbReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbReset.BackColor = System.Drawing.Color.Transparent;
            this.sbReset.BorderWidth = 2;
            this.sbReset.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbReset.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbReset.Checked = false;
            this.sbReset.DialogResult = System.Windows.Forms.DialogResult.None;
            this.sbReset.Enabled = false;
            this.sbReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbReset.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbReset.HideImageWhenDisabled = false;
            this.sbReset.HorizontalImageOverlapWithText = 0;
            this.sbReset.Image = null;
            this.sbReset.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbReset.InsideBorderMargin = 2;
            this.sbReset.Label = "Clear";
            this.sbReset.Location = new System.Drawing.Point(468, 424);
            this.sbReset.Margin = new System.Windows.Forms.Padding(1);
            this.sbReset.Name = "sbReset";
            this.sbReset.PressShift = 2;
            this.sbReset.Size = new System.Drawing.Size(80, 60);
            this.sbReset.TabIndex = 2;
            this.sbReset.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbReset.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbReset.Toggle = false;
            this.sbReset.UseButtonPressedBorderColour = true;
            this.sbReset.VerticalTextShift = 0;
            this.sbReset.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbReset_Click);
            // 
            // standardLabel1
            // 
            this.standardLabel1.AutoSize = true;
            this.standardLabel1.BackColor = System.Drawing.Color.Black;
            this.standardLabel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel1.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel1.Location = new System.Drawing.Point(15, 18);
            this.standardLabel1.Name = "standardLabel1";
            this.standardLabel1.Size = new System.Drawing.Size(70, 15);
            this.standardLabel1.TabIndex = 13;
            this.standardLabel1.Text = "Transceiver";
            // 
            // standardLabel2
            // 
            this.standardLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.standardLabel2.BackColor = System.Drawing.Color.Black;
            this.standardLabel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.standardLabel2.ForeColor = System.Drawing.Color.SteelBlue;
            this.standardLabel2.Location = new System.Drawing.Point(8, 428);
            this.standardLabel2.Name = "standardLabel2";
            this.standardLabel2.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.standardLabel2.Size = new System.Drawing.Size(131, 53);
            this.standardLabel2.TabIndex = 13;
            this.standardLabel2.Text = "Suggested transceiver receive attenuation\r\nfor new beacons";
            this.standardLabel2.Visible = false;
            // 
            // txtSuggested
            // 
            this.txtSuggested.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtSuggested.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtSuggested.BackColor = System.Drawing.Color.Black;
            this.txtSuggested.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.txtSuggested.ForeColor = System.Drawing.Color.LightBlue;
            this.txtSuggested.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.txtSuggested.HighlightForeColor = System.Drawing.Color.Black;
            this.txtSuggested.HighlightOnUserModify = true;
            this.txtSuggested.Location = new System.Drawing.Point(147, 439);
            this.txtSuggested.Margin = new System.Windows.Forms.Padding(5);
            this.txtSuggested.MultilineSupportsEnter = false;
            this.txtSuggested.Name = "txtSuggested";
            this.txtSuggested.ReadOnly = true;
            this.txtSuggested.Size = new System.Drawing.Size(81, 26);
            this.txtSuggested.TabIndex = 14;
            this.txtSuggested.UserModified = false;
            this.txtSuggested.Visible = false;
            // 
            // m_MaxBandwithCheckBox
            // 
            this.m_MaxBandwithCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_MaxBandwithCheckBox.AutoSize = true;
            this.m_MaxBandwithCheckBox.BackColor = System.Drawing.Color.Black;
            this.m_MaxBandwithCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_MaxBandwithCheckBox.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_MaxBandwithCheckBox.HighlightBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(164)))), ((int)(((byte)(0)))));
            this.m_MaxBandwithCheckBox.HighlightForeColor = System.Drawing.Color.Black;
            this.m_MaxBandwithCheckBox.HighlightOnUserModify = true;
            this.m_MaxBandwithCheckBox.Location = new System.Drawing.Point(576, 18);
            this.m_MaxBandwithCheckBox.Margin = new System.Windows.Forms.Padding(5);
            this.m_MaxBandwithCheckBox.Name = "m_MaxBandwithCheckBox";
            this.m_MaxBandwithCheckBox.Size = new System.Drawing.Size(143, 20);
            this.m_MaxBandwithCheckBox.TabIndex = 16;
            this.m_MaxBandwithCheckBox.Text = "Plot (0 Hz - 62.5 kHz)";
            this.m_MaxBandwithCheckBox.UserModified = false;
            this.m_MaxBandwithCheckBox.UseVisualStyleBackColor = false;
            this.m_MaxBandwithCheckBox.CheckedChanged += new System.EventHandler(this.m_cbMaxBandwith_CheckedChanged);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "");
            this.imageList1.Images.SetKeyName(12, "");
            this.imageList1.Images.SetKeyName(13, "");
            // 
            // m_WaterfallButton
            // 
            this.m_WaterfallButton.BackColor = System.Drawing.Color.Transparent;
            this.m_WaterfallButton.BorderWidth = 2;
            this.m_WaterfallButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_WaterfallButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_WaterfallButton.Checked = false;
            this.m_WaterfallButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_WaterfallButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_WaterfallButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_WaterfallButton.HideImageWhenDisabled = false;
            this.m_WaterfallButton.HorizontalImageOverlapWithText = 0;
            this.m_WaterfallButton.Image = null;
            this.m_WaterfallButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_WaterfallButton.InsideBorderMargin = 2;
            this.m_WaterfallButton.Label = "Show Waterfall";
            this.m_WaterfallButton.Location = new System.Drawing.Point(437, 10);
            this.m_WaterfallButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_WaterfallButton.Name = "m_WaterfallButton";
            this.m_WaterfallButton.PressShift = 2;
            this.m_WaterfallButton.Size = new System.Drawing.Size(111, 33);
            this.m_WaterfallButton.TabIndex = 1;
            this.m_WaterfallButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_WaterfallButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_WaterfallButton.Toggle = false;
            this.m_WaterfallButton.UseButtonPressedBorderColour = true;
            this.m_WaterfallButton.VerticalTextShift = 0;
            this.m_WaterfallButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_WaterfallButton_Click);
            // 
            // NoisePlotForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(728, 490);
            this.Controls.Add(this.m_WaterfallButton);
            this.Controls.Add(this.m_MaxBandwithCheckBox);
            this.Controls.Add(this.txtSuggested);
            this.Controls.Add(this.standardLabel2);
            this.Controls.Add(this.standardLabel1);
            this.Controls.Add(this.sbReset);
            this.Controls.Add(this.sbSave);
            this.Controls.Add(this.m_TransceiversCombo);
            this.Controls.Add(this.tableLayoutNoise);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(736, 524);
            this.Name = "NoisePlotForm";
            this.Text = "Noise Plot Tool";
            this.Controls.SetChildIndex(this.tableLayoutNoise, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_TransceiversCombo, 0);
            this.Controls.SetChildIndex(this.sbSave, 0);
            this.Controls.SetChildIndex(this.sbReset, 0);
            this.Controls.SetChildIndex(this.standardLabel1, 0);
            this.Controls.SetChildIndex(this.standardLabel2, 0);
            this.Controls.SetChildIndex(this.txtSuggested, 0);
            this.Controls.SetChildIndex(this.m_MaxBandwithCheckBox, 0);
            this.Controls.SetChildIndex(this.m_WaterfallButton, 0);
            this.tableLayoutNoise.ResumeLayout(false);
            this.tableLayoutNoise.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private TableLayoutPanel tableLayoutNoise;
        private Label lblNoiseProfile;
        private Iocomp.Instrumentation.Plotting.Plot m_PlotNoise;
        private Ixmebex.UIControls.TransceiversComboControl m_TransceiversCombo;
        private Ixmebex.UIControls.StandardButton sbSave;
        private Ixmebex.UIControls.StandardButton sbReset;
        private Ixmebex.UIControls.StandardLabel standardLabel1;
        private Ixmebex.UIControls.StandardLabel standardLabel2;
        private Ixmebex.UIControls.StandardTextBox txtSuggested;
        private Ixmebex.UIControls.StandardCheckBox m_MaxBandwithCheckBox;
        private ImageList imageList1;
        private Ixmebex.UIControls.StandardButton m_WaterfallButton;

        private delegate void ReceiveNoiseEvent_UIDelegate(object sender, List<EventArgs> e);
    }
}
