namespace Ixmebex.UITools
{
    partial class AlarmsViewerForm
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

        private void InitializeComponent()
        {
            this.colDateTime = new XPTable.Models.TextColumn();
            this.colEvent = new XPTable.Models.DoubleImageColumn();
            this.tbAlarms = new Ixmebex.UITools.AlarmsTableControl();
            this.propertiesPanel = new Ixmebex.UITools.PropertiesPanelControl();
            this.sbExport = new Ixmebex.UIControls.StandardButton();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(866, 660);
            this.m_PrintButton.TabIndex = 3;
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(948, 660);
            this.m_CloseButton.TabIndex = 4;
            // 
            // colDateTime
            // 
            this.colDateTime.SortOrder = System.Windows.Forms.SortOrder.None;
            this.colDateTime.Text = "Date/Time";
            this.colDateTime.Width = 180;
            // 
            // colEvent
            // 
            this.colEvent.SortOrder = System.Windows.Forms.SortOrder.None;
            this.colEvent.Text = "Event";
            this.colEvent.Width = 450;
            // 
            // tbAlarms
            // 
            this.tbAlarms.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tbAlarms.Location = new System.Drawing.Point(366, 15);
            this.tbAlarms.Name = "tbAlarms";
            this.tbAlarms.Size = new System.Drawing.Size(662, 641);
            this.tbAlarms.TabIndex = 5;
            this.tbAlarms.TouchScreen = true;
            // 
            // propertiesPanel
            // 
            this.propertiesPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.propertiesPanel.AnimationFrames = 2;
            this.propertiesPanel.ExpandBarSide = Ixmebex.UIControls.AnimatedPanelControl.eExpandBarSide.Right;
            this.propertiesPanel.Location = new System.Drawing.Point(6, 12);
            this.propertiesPanel.Name = "propertiesPanel";
            this.propertiesPanel.RefreshInterval = 50;
            this.propertiesPanel.Size = new System.Drawing.Size(354, 641);
            this.propertiesPanel.TabIndex = 0;
            this.propertiesPanel.PanelAnimationFrame += new Ixmebex.UIControls.AnimatedPanelControl.PanelAnimationHandler(this.propertiesPanel_PanelAnimationFrame);
            // 
            // sbExport
            // 
            this.sbExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.sbExport.BackColor = System.Drawing.Color.Transparent;
            this.sbExport.BorderWidth = 2;
            this.sbExport.ButtonNormalBorderColour = System.Drawing.Color.SteelBlue;
            this.sbExport.ButtonPressedBorderColour = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(0)))));
            this.sbExport.Checked = false;
            this.sbExport.Enabled = false;
            this.sbExport.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.sbExport.ForeColor = System.Drawing.Color.SteelBlue;
            this.sbExport.HideImageWhenDisabled = false;
            this.sbExport.HorizontalImageOverlapWithText = 0;
            this.sbExport.Image = null;
            this.sbExport.ImageAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbExport.InsideBorderMargin = 2;
            this.sbExport.Label = "Export Alarms";
            this.sbExport.Location = new System.Drawing.Point(752, 660);
            this.sbExport.Margin = new System.Windows.Forms.Padding(1);
            this.sbExport.Name = "sbExport";
            this.sbExport.PressShift = 2;
            this.sbExport.Size = new System.Drawing.Size(100, 60);
            this.sbExport.TabIndex = 2;
            this.sbExport.TextAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.sbExport.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
            this.sbExport.Toggle = false;
            this.sbExport.UseButtonPressedBorderColour = true;
            this.sbExport.VerticalTextShift = 0;
            this.sbExport.Visible = false;
            this.sbExport.Click += new Ixmebex.UIControls.StandardButton.StandardButtonDelegate(this.sbExport_Click);
            // 
            // AlarmsViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1040, 730);
            this.Controls.Add(this.sbExport);
            this.Controls.Add(this.tbAlarms);
            this.Controls.Add(this.propertiesPanel);
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimumSize = new System.Drawing.Size(440, 166);
            this.Name = "AlarmsViewerForm";
            this.Text = "Alarms Viewer";
            this.Resize += new System.EventHandler(this.AlarmsViewerForm_Resize);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.propertiesPanel, 0);
            this.Controls.SetChildIndex(this.tbAlarms, 0);
            this.Controls.SetChildIndex(this.sbExport, 0);
            this.ResumeLayout(false);

        }

        #endregion

        private XPTable.Models.TextColumn colDateTime;
        private XPTable.Models.DoubleImageColumn colEvent;
        private PropertiesPanelControl propertiesPanel;
        private AlarmsTableControl tbAlarms;
        private Ixmebex.UIControls.StandardButton sbExport;
    }
}
