namespace XSensUI
{
    partial class CalibrationResultsForm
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
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalibrationResultsForm));
            this.m_NormDataChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.m_ResidualdDataChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.m_CloseButton = new Ixmebex.UIControls.StandardButton();
            this.m_splitContainer = new System.Windows.Forms.SplitContainer();
            ((System.ComponentModel.ISupportInitialize)(this.m_NormDataChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ResidualdDataChart)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).BeginInit();
            this.m_splitContainer.Panel1.SuspendLayout();
            this.m_splitContainer.Panel2.SuspendLayout();
            this.m_splitContainer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_NormDataChart
            // 
            this.m_NormDataChart.BackColor = System.Drawing.Color.Transparent;
            this.m_NormDataChart.BorderlineColor = System.Drawing.Color.Empty;
            chartArea1.Name = "ChartArea1";
            this.m_NormDataChart.ChartAreas.Add(chartArea1);
            this.m_NormDataChart.Dock = System.Windows.Forms.DockStyle.Fill;
            legend1.Name = "Legend1";
            this.m_NormDataChart.Legends.Add(legend1);
            this.m_NormDataChart.Location = new System.Drawing.Point(0, 0);
            this.m_NormDataChart.Name = "m_NormDataChart";
            this.m_NormDataChart.Size = new System.Drawing.Size(848, 343);
            this.m_NormDataChart.TabIndex = 0;
            this.m_NormDataChart.Text = "chart1";
            // 
            // m_ResidualdDataChart
            // 
            this.m_ResidualdDataChart.BackColor = System.Drawing.Color.Transparent;
            chartArea2.Name = "ChartArea1";
            this.m_ResidualdDataChart.ChartAreas.Add(chartArea2);
            this.m_ResidualdDataChart.Dock = System.Windows.Forms.DockStyle.Fill;
            legend2.Name = "Legend1";
            this.m_ResidualdDataChart.Legends.Add(legend2);
            this.m_ResidualdDataChart.Location = new System.Drawing.Point(0, 0);
            this.m_ResidualdDataChart.Name = "m_ResidualdDataChart";
            this.m_ResidualdDataChart.Size = new System.Drawing.Size(848, 346);
            this.m_ResidualdDataChart.TabIndex = 1;
            this.m_ResidualdDataChart.Text = "chart1";
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_CloseButton.BackColor = System.Drawing.Color.Transparent;
            this.m_CloseButton.BorderWidth = 2;
            this.m_CloseButton.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.m_CloseButton.Checked = false;
            this.m_CloseButton.DialogResult = System.Windows.Forms.DialogResult.None;
            this.m_CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.m_CloseButton.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_CloseButton.HideImageWhenDisabled = false;
            this.m_CloseButton.HorizontalImageOverlapWithText = 0;
            this.m_CloseButton.Image = ((System.Drawing.Image)(resources.GetObject("m_CloseButton.Image")));
            this.m_CloseButton.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.InsideBorderMargin = 2;
            this.m_CloseButton.Label = "Close";
            this.m_CloseButton.Location = new System.Drawing.Point(761, 286);
            this.m_CloseButton.Margin = new System.Windows.Forms.Padding(1);
            this.m_CloseButton.Name = "m_CloseButton";
            this.m_CloseButton.PressShift = 2;
            this.m_CloseButton.Size = new System.Drawing.Size(80, 60);
            this.m_CloseButton.TabIndex = 44;
            this.m_CloseButton.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.m_CloseButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.m_CloseButton.Toggle = false;
            this.m_CloseButton.UseButtonPressedBorderColour = true;
            this.m_CloseButton.VerticalTextShift = 0;
            this.m_CloseButton.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.m_CloseButton_Click);
            // 
            // m_splitContainer
            // 
            this.m_splitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_splitContainer.ForeColor = System.Drawing.Color.Yellow;
            this.m_splitContainer.Location = new System.Drawing.Point(0, 0);
            this.m_splitContainer.Name = "m_splitContainer";
            this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // m_splitContainer.Panel1
            // 
            this.m_splitContainer.Panel1.BackColor = System.Drawing.Color.Transparent;
            this.m_splitContainer.Panel1.Controls.Add(this.m_ResidualdDataChart);
            this.m_splitContainer.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
            // 
            // m_splitContainer.Panel2
            // 
            this.m_splitContainer.Panel2.Controls.Add(this.m_CloseButton);
            this.m_splitContainer.Panel2.Controls.Add(this.m_NormDataChart);
            this.m_splitContainer.Size = new System.Drawing.Size(848, 693);
            this.m_splitContainer.SplitterDistance = 346;
            this.m_splitContainer.TabIndex = 45;
            // 
            // CalibrationResultsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(848, 705);
            this.Controls.Add(this.m_splitContainer);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CalibrationResultsForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "Magfield Mapping Results";
            ((System.ComponentModel.ISupportInitialize)(this.m_NormDataChart)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_ResidualdDataChart)).EndInit();
            this.m_splitContainer.Panel1.ResumeLayout(false);
            this.m_splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_splitContainer)).EndInit();
            this.m_splitContainer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataVisualization.Charting.Chart m_NormDataChart;
        private System.Windows.Forms.DataVisualization.Charting.Chart m_ResidualdDataChart;
        private Ixmebex.UIControls.StandardButton m_CloseButton;
        private System.Windows.Forms.SplitContainer m_splitContainer;
    }
}
