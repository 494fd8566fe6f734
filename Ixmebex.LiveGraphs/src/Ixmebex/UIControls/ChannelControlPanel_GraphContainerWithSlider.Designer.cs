namespace Ixmebex.UIControls
{
    partial class ChannelControlPanel_GraphContainerWithSlider
    {
        private System.ComponentModel.IContainer components;
        private GraphContainerWithSlider m_GraphContainerWithSlider;
        private ChannelControlPanel m_ChannelControlPanel;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.m_GraphContainerWithSlider = new GraphContainerWithSlider();
            this.m_ChannelControlPanel = new ChannelControlPanel();
            this.SuspendLayout();
            // 
            // m_GraphContainerWithSlider
            // 
            this.m_GraphContainerWithSlider.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_GraphContainerWithSlider.BackColor = System.Drawing.Color.Black;
            this.m_GraphContainerWithSlider.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_GraphContainerWithSlider.Location = new System.Drawing.Point(443, 0);
            this.m_GraphContainerWithSlider.Margin = new System.Windows.Forms.Padding(0);
            this.m_GraphContainerWithSlider.Name = "m_GraphContainerWithSlider";
            this.m_GraphContainerWithSlider.Size = new System.Drawing.Size(464, 596);
            this.m_GraphContainerWithSlider.TabIndex = 1;
            // 
            // m_ChannelControlPanel
            // 
            this.m_ChannelControlPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.m_ChannelControlPanel.BackColor = System.Drawing.Color.Black;
            this.m_ChannelControlPanel.Description = "Add / Remove Channels";
            this.m_ChannelControlPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.m_ChannelControlPanel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_ChannelControlPanel.IsControlBarRightAligned = true;
            this.m_ChannelControlPanel.Location = new System.Drawing.Point(0, 0);
            this.m_ChannelControlPanel.Margin = new System.Windows.Forms.Padding(0);
            this.m_ChannelControlPanel.Name = "m_ChannelControlPanel";
            this.m_ChannelControlPanel.Size = new System.Drawing.Size(443, 596);
            this.m_ChannelControlPanel.TabIndex = 0;
            this.m_ChannelControlPanel.ExpandCollapsePanelEvent += new ExpandCollapsePanelEx.ExpandCollapsePanelDelegate(this.m_ChannelControlPanel_ExpandCollapsePanelEvent);
            // 
            // ChannelControlPanel_GraphContainerWithSlider
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_GraphContainerWithSlider);
            this.Controls.Add(this.m_ChannelControlPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ForeColor = System.Drawing.Color.SteelBlue;
            this.Name = "ChannelControlPanel_GraphContainerWithSlider";
            this.Size = new System.Drawing.Size(907, 596);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
