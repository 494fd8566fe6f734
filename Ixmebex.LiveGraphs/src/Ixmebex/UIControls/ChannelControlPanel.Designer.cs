namespace Ixmebex.UIControls
{
    partial class ChannelControlPanel
    {
        private System.ComponentModel.IContainer components;
        private TimeSeriesChannelPanel m_TimeSeriesChannelPanel;
        private XYChannelPanel m_XYChannelPanel;
        private System.Windows.Forms.Panel m_ControlsPanel;

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.m_TimeSeriesChannelPanel = new TimeSeriesChannelPanel();
            this.m_XYChannelPanel = new XYChannelPanel();
            this.m_ControlsPanel = new System.Windows.Forms.Panel();
            this.m_ControlsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TimeSeriesChannelPanel
            // 
            this.m_TimeSeriesChannelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TimeSeriesChannelPanel.BackColor = System.Drawing.Color.Black;
            this.m_TimeSeriesChannelPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_TimeSeriesChannelPanel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_TimeSeriesChannelPanel.Location = new System.Drawing.Point(0, 0);
            this.m_TimeSeriesChannelPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_TimeSeriesChannelPanel.Name = "m_TimeSeriesChannelPanel";
            this.m_TimeSeriesChannelPanel.Size = new System.Drawing.Size(365, 453);
            this.m_TimeSeriesChannelPanel.TabIndex = 1;
            // 
            // m_XYChannelPanel
            // 
            this.m_XYChannelPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_XYChannelPanel.Location = new System.Drawing.Point(0, 0);
            this.m_XYChannelPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_XYChannelPanel.Name = "m_XYChannelPanel";
            this.m_XYChannelPanel.Size = new System.Drawing.Size(365, 453);
            this.m_XYChannelPanel.TabIndex = 2;
            // 
            // m_ControlsPanel
            // 
            this.m_ControlsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_ControlsPanel.Controls.Add(this.m_TimeSeriesChannelPanel);
            this.m_ControlsPanel.Controls.Add(this.m_XYChannelPanel);
            this.m_ControlsPanel.Location = new System.Drawing.Point(0, 0);
            this.m_ControlsPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_ControlsPanel.Name = "m_ControlsPanel";
            this.m_ControlsPanel.Size = new System.Drawing.Size(365, 453);
            this.m_ControlsPanel.TabIndex = 3;
            // 
            // ChannelControlPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.m_ControlsPanel);
            this.Description = "Add / Remove Channels";
            this.Name = "ChannelControlPanel";
            this.Size = new System.Drawing.Size(388, 453);
            this.Controls.SetChildIndex(this.m_ControlsPanel, 0);
            this.m_ControlsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
