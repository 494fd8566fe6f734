namespace Ixmebex.UIControls
{
	partial class Form1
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			this.m_TabControl = new System.Windows.Forms.TabControl();
			this.m_ShowDataPointsCheckBox = new System.Windows.Forms.CheckBox();
			this.m_YValueLabel = new System.Windows.Forms.Label();
			this.m_XValueLabel = new System.Windows.Forms.Label();
			this.m_FlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.legendItem1 = new LegendItem();
			this.legendItem2 = new LegendItem();
			this.legendItem3 = new LegendItem();
			this.legendItem4 = new LegendItem();
			this.legendItem5 = new LegendItem();
			this.legendItem6 = new LegendItem();
			this.legendItem7 = new LegendItem();
			this.legendItem8 = new LegendItem();
			this.legendItem9 = new LegendItem();
			this.legendItem10 = new LegendItem();
			this.legendItem11 = new LegendItem();
			this.legendItem12 = new LegendItem();
			this.m_ShowCursorCheckBox = new System.Windows.Forms.CheckBox();
			this.m_StatusLabel = new System.Windows.Forms.Label();
			this.m_EventsLegend = new System.Windows.Forms.FlowLayoutPanel();
			this.m_UIEventLegendItem = new LegendItem();
			this.m_AlarmEventLegendItem = new LegendItem();
			this.m_OtherEventLegendItem = new LegendItem();
			this.m_SlopeLabel = new System.Windows.Forms.Label();
			this.m_UserDefineLineGroupBox = new System.Windows.Forms.GroupBox();
			this.m_DrawLineButton = new SimpleButton();
			this.m_ClearLineButton = new SimpleButton();
			this.m_ZoomToFitButton = new SimpleButton();
			this.m_OpenEventsButton = new SimpleButton();
			this.m_OpenPerflogButton = new SimpleButton();
			this.m_RefreshButton = new SimpleButton();
			this.m_FlowLayoutPanel.SuspendLayout();
			this.m_EventsLegend.SuspendLayout();
			this.m_UserDefineLineGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_TabControl
			// 
			this.m_TabControl.AllowDrop = true;
			this.m_TabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TabControl.Location = new System.Drawing.Point(12, 70);
			this.m_TabControl.Name = "m_TabControl";
			this.m_TabControl.SelectedIndex = 0;
			this.m_TabControl.Size = new System.Drawing.Size(980, 529);
			this.m_TabControl.TabIndex = 0;
			this.m_TabControl.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_TabControl_DragDrop);
			this.m_TabControl.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_TabControl_DragEnter);
			// 
			// m_ShowDataPointsCheckBox
			// 
			this.m_ShowDataPointsCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ShowDataPointsCheckBox.AutoSize = true;
			this.m_ShowDataPointsCheckBox.BackColor = System.Drawing.Color.Black;
			this.m_ShowDataPointsCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_ShowDataPointsCheckBox.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_ShowDataPointsCheckBox.Location = new System.Drawing.Point(745, 13);
			this.m_ShowDataPointsCheckBox.Name = "m_ShowDataPointsCheckBox";
			this.m_ShowDataPointsCheckBox.Size = new System.Drawing.Size(138, 21);
			this.m_ShowDataPointsCheckBox.TabIndex = 3;
			this.m_ShowDataPointsCheckBox.Text = "Show Data Points";
			this.m_ShowDataPointsCheckBox.UseVisualStyleBackColor = false;
			this.m_ShowDataPointsCheckBox.CheckedChanged += new System.EventHandler(this.m_ShowDataPointsCheckBox_CheckedChanged);
			// 
			// m_YValueLabel
			// 
			this.m_YValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_YValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_YValueLabel.ForeColor = System.Drawing.Color.SkyBlue;
			this.m_YValueLabel.Location = new System.Drawing.Point(160, 627);
			this.m_YValueLabel.Name = "m_YValueLabel";
			this.m_YValueLabel.Size = new System.Drawing.Size(831, 36);
			this.m_YValueLabel.TabIndex = 2;
			this.m_YValueLabel.Text = resources.GetString("m_YValueLabel.Text");
			// 
			// m_XValueLabel
			// 
			this.m_XValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.m_XValueLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_XValueLabel.ForeColor = System.Drawing.Color.SkyBlue;
			this.m_XValueLabel.Location = new System.Drawing.Point(12, 627);
			this.m_XValueLabel.Name = "m_XValueLabel";
			this.m_XValueLabel.Size = new System.Drawing.Size(142, 36);
			this.m_XValueLabel.TabIndex = 2;
			this.m_XValueLabel.Text = "PTP = 2012-08-06  19:27:33";
			this.m_XValueLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_FlowLayoutPanel
			// 
			this.m_FlowLayoutPanel.AllowDrop = true;
			this.m_FlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem1);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem2);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem3);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem4);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem5);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem6);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem7);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem8);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem9);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem10);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem11);
			this.m_FlowLayoutPanel.Controls.Add(this.legendItem12);
			this.m_FlowLayoutPanel.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_FlowLayoutPanel.Location = new System.Drawing.Point(12, 667);
			this.m_FlowLayoutPanel.Name = "m_FlowLayoutPanel";
			this.m_FlowLayoutPanel.Size = new System.Drawing.Size(979, 81);
			this.m_FlowLayoutPanel.TabIndex = 1;
			this.m_FlowLayoutPanel.Click += new System.EventHandler(this.m_FlowLayoutPanel_Click);
			this.m_FlowLayoutPanel.DragDrop += new System.Windows.Forms.DragEventHandler(this.m_FlowLayoutPanel_DragDrop);
			this.m_FlowLayoutPanel.DragEnter += new System.Windows.Forms.DragEventHandler(this.m_FlowLayoutPanel_DragEnter);
			// 
			// legendItem1
			// 
			this.legendItem1.Location = new System.Drawing.Point(0, 2);
			this.legendItem1.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem1.Name = "legendItem1";
			this.legendItem1.Size = new System.Drawing.Size(250, 16);
			this.legendItem1.TabIndex = 0;
			// 
			// legendItem2
			// 
			this.legendItem2.Location = new System.Drawing.Point(252, 2);
			this.legendItem2.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem2.Name = "legendItem2";
			this.legendItem2.Size = new System.Drawing.Size(250, 16);
			this.legendItem2.TabIndex = 0;
			// 
			// legendItem3
			// 
			this.legendItem3.Location = new System.Drawing.Point(504, 2);
			this.legendItem3.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem3.Name = "legendItem3";
			this.legendItem3.Size = new System.Drawing.Size(250, 16);
			this.legendItem3.TabIndex = 0;
			// 
			// legendItem4
			// 
			this.legendItem4.Location = new System.Drawing.Point(0, 20);
			this.legendItem4.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem4.Name = "legendItem4";
			this.legendItem4.Size = new System.Drawing.Size(250, 16);
			this.legendItem4.TabIndex = 1;
			// 
			// legendItem5
			// 
			this.legendItem5.Location = new System.Drawing.Point(252, 20);
			this.legendItem5.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem5.Name = "legendItem5";
			this.legendItem5.Size = new System.Drawing.Size(250, 16);
			this.legendItem5.TabIndex = 2;
			// 
			// legendItem6
			// 
			this.legendItem6.Location = new System.Drawing.Point(504, 20);
			this.legendItem6.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem6.Name = "legendItem6";
			this.legendItem6.Size = new System.Drawing.Size(250, 16);
			this.legendItem6.TabIndex = 3;
			// 
			// legendItem7
			// 
			this.legendItem7.Location = new System.Drawing.Point(0, 38);
			this.legendItem7.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem7.Name = "legendItem7";
			this.legendItem7.Size = new System.Drawing.Size(250, 16);
			this.legendItem7.TabIndex = 4;
			// 
			// legendItem8
			// 
			this.legendItem8.Location = new System.Drawing.Point(252, 38);
			this.legendItem8.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem8.Name = "legendItem8";
			this.legendItem8.Size = new System.Drawing.Size(250, 16);
			this.legendItem8.TabIndex = 5;
			// 
			// legendItem9
			// 
			this.legendItem9.Location = new System.Drawing.Point(504, 38);
			this.legendItem9.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem9.Name = "legendItem9";
			this.legendItem9.Size = new System.Drawing.Size(250, 16);
			this.legendItem9.TabIndex = 6;
			// 
			// legendItem10
			// 
			this.legendItem10.Location = new System.Drawing.Point(0, 56);
			this.legendItem10.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem10.Name = "legendItem10";
			this.legendItem10.Size = new System.Drawing.Size(250, 16);
			this.legendItem10.TabIndex = 7;
			// 
			// legendItem11
			// 
			this.legendItem11.Location = new System.Drawing.Point(252, 56);
			this.legendItem11.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem11.Name = "legendItem11";
			this.legendItem11.Size = new System.Drawing.Size(250, 16);
			this.legendItem11.TabIndex = 8;
			// 
			// legendItem12
			// 
			this.legendItem12.Location = new System.Drawing.Point(504, 56);
			this.legendItem12.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.legendItem12.Name = "legendItem12";
			this.legendItem12.Size = new System.Drawing.Size(250, 16);
			this.legendItem12.TabIndex = 9;
			// 
			// m_ShowCursorCheckBox
			// 
			this.m_ShowCursorCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ShowCursorCheckBox.AutoSize = true;
			this.m_ShowCursorCheckBox.BackColor = System.Drawing.Color.Black;
			this.m_ShowCursorCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_ShowCursorCheckBox.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_ShowCursorCheckBox.Location = new System.Drawing.Point(745, 38);
			this.m_ShowCursorCheckBox.Name = "m_ShowCursorCheckBox";
			this.m_ShowCursorCheckBox.Size = new System.Drawing.Size(107, 21);
			this.m_ShowCursorCheckBox.TabIndex = 3;
			this.m_ShowCursorCheckBox.Text = "Show Cursor";
			this.m_ShowCursorCheckBox.UseVisualStyleBackColor = false;
			this.m_ShowCursorCheckBox.CheckedChanged += new System.EventHandler(this.m_ShowCursorCheckBox_CheckedChanged);
			// 
			// m_StatusLabel
			// 
			this.m_StatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_StatusLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_StatusLabel.ForeColor = System.Drawing.Color.Yellow;
			this.m_StatusLabel.Location = new System.Drawing.Point(12, 752);
			this.m_StatusLabel.Name = "m_StatusLabel";
			this.m_StatusLabel.Size = new System.Drawing.Size(639, 27);
			this.m_StatusLabel.TabIndex = 4;
			// 
			// m_EventsLegend
			// 
			this.m_EventsLegend.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.m_EventsLegend.Controls.Add(this.m_UIEventLegendItem);
			this.m_EventsLegend.Controls.Add(this.m_AlarmEventLegendItem);
			this.m_EventsLegend.Controls.Add(this.m_OtherEventLegendItem);
			this.m_EventsLegend.Location = new System.Drawing.Point(11, 604);
			this.m_EventsLegend.Name = "m_EventsLegend";
			this.m_EventsLegend.Size = new System.Drawing.Size(981, 19);
			this.m_EventsLegend.TabIndex = 6;
			// 
			// m_UIEventLegendItem
			// 
			this.m_UIEventLegendItem.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_UIEventLegendItem.Location = new System.Drawing.Point(0, 2);
			this.m_UIEventLegendItem.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.m_UIEventLegendItem.Name = "m_UIEventLegendItem";
			this.m_UIEventLegendItem.Size = new System.Drawing.Size(58, 16);
			this.m_UIEventLegendItem.TabIndex = 0;
			// 
			// m_AlarmEventLegendItem
			// 
			this.m_AlarmEventLegendItem.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_AlarmEventLegendItem.Location = new System.Drawing.Point(60, 2);
			this.m_AlarmEventLegendItem.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.m_AlarmEventLegendItem.Name = "m_AlarmEventLegendItem";
			this.m_AlarmEventLegendItem.Size = new System.Drawing.Size(58, 16);
			this.m_AlarmEventLegendItem.TabIndex = 0;
			// 
			// m_OtherEventLegendItem
			// 
			this.m_OtherEventLegendItem.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_OtherEventLegendItem.Location = new System.Drawing.Point(120, 2);
			this.m_OtherEventLegendItem.Margin = new System.Windows.Forms.Padding(0, 2, 2, 0);
			this.m_OtherEventLegendItem.Name = "m_OtherEventLegendItem";
			this.m_OtherEventLegendItem.Size = new System.Drawing.Size(58, 16);
			this.m_OtherEventLegendItem.TabIndex = 0;
			// 
			// m_SlopeLabel
			// 
			this.m_SlopeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_SlopeLabel.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.m_SlopeLabel.ForeColor = System.Drawing.Color.Orange;
			this.m_SlopeLabel.Location = new System.Drawing.Point(657, 752);
			this.m_SlopeLabel.Name = "m_SlopeLabel";
			this.m_SlopeLabel.Size = new System.Drawing.Size(334, 27);
			this.m_SlopeLabel.TabIndex = 4;
			this.m_SlopeLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
			// 
			// m_UserDefineLineGroupBox
			// 
			this.m_UserDefineLineGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_UserDefineLineGroupBox.Controls.Add(this.m_DrawLineButton);
			this.m_UserDefineLineGroupBox.Controls.Add(this.m_ClearLineButton);
			this.m_UserDefineLineGroupBox.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_UserDefineLineGroupBox.Location = new System.Drawing.Point(562, 3);
			this.m_UserDefineLineGroupBox.Name = "m_UserDefineLineGroupBox";
			this.m_UserDefineLineGroupBox.Size = new System.Drawing.Size(171, 59);
			this.m_UserDefineLineGroupBox.TabIndex = 8;
			this.m_UserDefineLineGroupBox.TabStop = false;
			this.m_UserDefineLineGroupBox.Text = "Trend Line";
			// 
			// m_DrawLineButton
			// 
			this.m_DrawLineButton.BackColor = System.Drawing.Color.Transparent;
			this.m_DrawLineButton.BorderWidth = 1;
			this.m_DrawLineButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
			this.m_DrawLineButton.ButtonPressedBorderColour = System.Drawing.Color.Orange;
			this.m_DrawLineButton.Checked = false;
			this.m_DrawLineButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_DrawLineButton.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_DrawLineButton.HideImageWhenDisabled = false;
			this.m_DrawLineButton.HorizontalImageOverlapWithText = 3;
			this.m_DrawLineButton.Image = ((System.Drawing.Image)(resources.GetObject("m_DrawLineButton.Image")));
			this.m_DrawLineButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_DrawLineButton.InsideBorderMargin = 2;
			this.m_DrawLineButton.Label = "Draw";
			this.m_DrawLineButton.Location = new System.Drawing.Point(13, 17);
			this.m_DrawLineButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_DrawLineButton.Name = "m_DrawLineButton";
			this.m_DrawLineButton.PressShift = 2;
			this.m_DrawLineButton.Size = new System.Drawing.Size(73, 37);
			this.m_DrawLineButton.TabIndex = 3;
			this.m_DrawLineButton.TabStop = false;
			this.m_DrawLineButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_DrawLineButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_DrawLineButton.Toggle = true;
			this.m_DrawLineButton.UseButtonPressedBorderColour = true;
			this.m_DrawLineButton.VerticalTextShift = 0;
			this.m_DrawLineButton.Click += new SimpleButton.SimpleButtonDelegate(this.m_DrawLineButton_Click);
			// 
			// m_ClearLineButton
			// 
			this.m_ClearLineButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ClearLineButton.BorderWidth = 1;
			this.m_ClearLineButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
			this.m_ClearLineButton.ButtonPressedBorderColour = System.Drawing.Color.Lime;
			this.m_ClearLineButton.Checked = false;
			this.m_ClearLineButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_ClearLineButton.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_ClearLineButton.HideImageWhenDisabled = false;
			this.m_ClearLineButton.HorizontalImageOverlapWithText = 3;
			this.m_ClearLineButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ClearLineButton.Image")));
			this.m_ClearLineButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ClearLineButton.InsideBorderMargin = 2;
			this.m_ClearLineButton.Label = "Clear";
			this.m_ClearLineButton.Location = new System.Drawing.Point(88, 17);
			this.m_ClearLineButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_ClearLineButton.Name = "m_ClearLineButton";
			this.m_ClearLineButton.PressShift = 2;
			this.m_ClearLineButton.Size = new System.Drawing.Size(73, 37);
			this.m_ClearLineButton.TabIndex = 4;
			this.m_ClearLineButton.TabStop = false;
			this.m_ClearLineButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ClearLineButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ClearLineButton.Toggle = false;
			this.m_ClearLineButton.UseButtonPressedBorderColour = true;
			this.m_ClearLineButton.VerticalTextShift = 0;
			this.m_ClearLineButton.Click += new SimpleButton.SimpleButtonDelegate(this.m_ClearLineButton_Click);
			// 
			// m_ZoomToFitButton
			// 
			this.m_ZoomToFitButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ZoomToFitButton.BackColor = System.Drawing.Color.Transparent;
			this.m_ZoomToFitButton.BorderWidth = 1;
			this.m_ZoomToFitButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
			this.m_ZoomToFitButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_ZoomToFitButton.Checked = false;
			this.m_ZoomToFitButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_ZoomToFitButton.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_ZoomToFitButton.HideImageWhenDisabled = false;
			this.m_ZoomToFitButton.HorizontalImageOverlapWithText = 0;
			this.m_ZoomToFitButton.Image = ((System.Drawing.Image)(resources.GetObject("m_ZoomToFitButton.Image")));
			this.m_ZoomToFitButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ZoomToFitButton.InsideBorderMargin = 2;
			this.m_ZoomToFitButton.Label = "Zoom";
			this.m_ZoomToFitButton.Location = new System.Drawing.Point(887, 10);
			this.m_ZoomToFitButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_ZoomToFitButton.Name = "m_ZoomToFitButton";
			this.m_ZoomToFitButton.PressShift = 2;
			this.m_ZoomToFitButton.Size = new System.Drawing.Size(105, 52);
			this.m_ZoomToFitButton.TabIndex = 2;
			this.m_ZoomToFitButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_ZoomToFitButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_ZoomToFitButton.Toggle = false;
			this.m_ZoomToFitButton.UseButtonPressedBorderColour = true;
			this.m_ZoomToFitButton.VerticalTextShift = 0;
			this.m_ZoomToFitButton.Click += new SimpleButton.SimpleButtonDelegate(this.m_ZoomToFitButton_Click);
			// 
			// m_OpenEventsButton
			// 
			this.m_OpenEventsButton.BackColor = System.Drawing.Color.Transparent;
			this.m_OpenEventsButton.BorderWidth = 1;
			this.m_OpenEventsButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
			this.m_OpenEventsButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_OpenEventsButton.Checked = false;
			this.m_OpenEventsButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_OpenEventsButton.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_OpenEventsButton.HideImageWhenDisabled = false;
			this.m_OpenEventsButton.HorizontalImageOverlapWithText = 0;
			this.m_OpenEventsButton.Image = ((System.Drawing.Image)(resources.GetObject("m_OpenEventsButton.Image")));
			this.m_OpenEventsButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_OpenEventsButton.InsideBorderMargin = 2;
			this.m_OpenEventsButton.Label = "Open Events";
			this.m_OpenEventsButton.Location = new System.Drawing.Point(150, 10);
			this.m_OpenEventsButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_OpenEventsButton.Name = "m_OpenEventsButton";
			this.m_OpenEventsButton.PressShift = 2;
			this.m_OpenEventsButton.Size = new System.Drawing.Size(133, 52);
			this.m_OpenEventsButton.TabIndex = 1;
			this.m_OpenEventsButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_OpenEventsButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_OpenEventsButton.Toggle = false;
			this.m_OpenEventsButton.UseButtonPressedBorderColour = true;
			this.m_OpenEventsButton.VerticalTextShift = 0;
			this.m_OpenEventsButton.Click += new SimpleButton.SimpleButtonDelegate(this.m_OpenEventsButton_Click);
			// 
			// m_OpenPerflogButton
			// 
			this.m_OpenPerflogButton.BackColor = System.Drawing.Color.Transparent;
			this.m_OpenPerflogButton.BorderWidth = 1;
			this.m_OpenPerflogButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
			this.m_OpenPerflogButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_OpenPerflogButton.Checked = false;
			this.m_OpenPerflogButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_OpenPerflogButton.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_OpenPerflogButton.HideImageWhenDisabled = false;
			this.m_OpenPerflogButton.HorizontalImageOverlapWithText = 0;
			this.m_OpenPerflogButton.Image = ((System.Drawing.Image)(resources.GetObject("m_OpenPerflogButton.Image")));
			this.m_OpenPerflogButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_OpenPerflogButton.InsideBorderMargin = 2;
			this.m_OpenPerflogButton.Label = "Open Perflog";
			this.m_OpenPerflogButton.Location = new System.Drawing.Point(15, 10);
			this.m_OpenPerflogButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_OpenPerflogButton.Name = "m_OpenPerflogButton";
			this.m_OpenPerflogButton.PressShift = 2;
			this.m_OpenPerflogButton.Size = new System.Drawing.Size(133, 52);
			this.m_OpenPerflogButton.TabIndex = 0;
			this.m_OpenPerflogButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_OpenPerflogButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_OpenPerflogButton.Toggle = false;
			this.m_OpenPerflogButton.UseButtonPressedBorderColour = true;
			this.m_OpenPerflogButton.VerticalTextShift = 0;
			this.m_OpenPerflogButton.Click += new SimpleButton.SimpleButtonDelegate(this.m_OpenPerflogButton_Click);
			// 
			// m_RefreshButton
			// 
			this.m_RefreshButton.BackColor = System.Drawing.Color.Transparent;
			this.m_RefreshButton.BorderWidth = 1;
			this.m_RefreshButton.ButtonNormalBorderColour = System.Drawing.Color.LightSkyBlue;
			this.m_RefreshButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
			this.m_RefreshButton.Checked = false;
			this.m_RefreshButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F);
			this.m_RefreshButton.ForeColor = System.Drawing.Color.LightSkyBlue;
			this.m_RefreshButton.HideImageWhenDisabled = false;
			this.m_RefreshButton.HorizontalImageOverlapWithText = 0;
			this.m_RefreshButton.Image = ((System.Drawing.Image)(resources.GetObject("m_RefreshButton.Image")));
			this.m_RefreshButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_RefreshButton.InsideBorderMargin = 2;
			this.m_RefreshButton.Label = "Refresh";
			this.m_RefreshButton.Location = new System.Drawing.Point(285, 10);
			this.m_RefreshButton.Margin = new System.Windows.Forms.Padding(1);
			this.m_RefreshButton.Name = "m_RefreshButton";
			this.m_RefreshButton.PressShift = 2;
			this.m_RefreshButton.Size = new System.Drawing.Size(133, 52);
			this.m_RefreshButton.TabIndex = 1;
			this.m_RefreshButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
			this.m_RefreshButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
			this.m_RefreshButton.Toggle = false;
			this.m_RefreshButton.UseButtonPressedBorderColour = true;
			this.m_RefreshButton.VerticalTextShift = 0;
			this.m_RefreshButton.Click += new SimpleButton.SimpleButtonDelegate(this.m_RefreshButton_Click);
			// 
			// Form1
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size(1004, 783);
			this.Controls.Add(this.m_UserDefineLineGroupBox);
			this.Controls.Add(this.m_SlopeLabel);
			this.Controls.Add(this.m_StatusLabel);
			this.Controls.Add(this.m_EventsLegend);
			this.Controls.Add(this.m_ZoomToFitButton);
			this.Controls.Add(this.m_RefreshButton);
			this.Controls.Add(this.m_OpenEventsButton);
			this.Controls.Add(this.m_OpenPerflogButton);
			this.Controls.Add(this.m_TabControl);
			this.Controls.Add(this.m_YValueLabel);
			this.Controls.Add(this.m_ShowCursorCheckBox);
			this.Controls.Add(this.m_ShowDataPointsCheckBox);
			this.Controls.Add(this.m_XValueLabel);
			this.Controls.Add(this.m_FlowLayoutPanel);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(751, 533);
			this.Name = "Form1";
			this.Text = "PerfLogViewer";
			this.Load += new System.EventHandler(this.Form1_Load);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.Form1_DragDrop);
			this.DragEnter += new System.Windows.Forms.DragEventHandler(this.Form1_DragEnter);
			this.m_FlowLayoutPanel.ResumeLayout(false);
			this.m_EventsLegend.ResumeLayout(false);
			this.m_UserDefineLineGroupBox.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TabControl m_TabControl;
		private System.Windows.Forms.FlowLayoutPanel m_FlowLayoutPanel;
		private System.Windows.Forms.Label m_YValueLabel;
		private System.Windows.Forms.Label m_XValueLabel;
		private System.Windows.Forms.CheckBox m_ShowDataPointsCheckBox;
		private LegendItem legendItem1;
		private LegendItem legendItem2;
		private LegendItem legendItem3;
		private SimpleButton m_OpenPerflogButton;
		private SimpleButton m_OpenEventsButton;
		private SimpleButton m_ZoomToFitButton;
		private LegendItem legendItem4;
		private LegendItem legendItem5;
		private LegendItem legendItem6;
		private LegendItem legendItem7;
		private LegendItem legendItem8;
		private LegendItem legendItem9;
		private LegendItem legendItem10;
		private LegendItem legendItem11;
		private LegendItem legendItem12;
		private System.Windows.Forms.CheckBox m_ShowCursorCheckBox;
		private System.Windows.Forms.Label m_StatusLabel;
		private LegendItem m_UIEventLegendItem;
		private LegendItem m_AlarmEventLegendItem;
		private LegendItem m_OtherEventLegendItem;
		private System.Windows.Forms.FlowLayoutPanel m_EventsLegend;
		private SimpleButton m_DrawLineButton;
		private SimpleButton m_ClearLineButton;
		private System.Windows.Forms.Label m_SlopeLabel;
		private System.Windows.Forms.GroupBox m_UserDefineLineGroupBox;
		private SimpleButton m_RefreshButton;
	}
}
