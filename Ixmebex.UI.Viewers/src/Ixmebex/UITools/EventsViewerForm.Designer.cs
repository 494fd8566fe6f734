namespace Ixmebex.UITools
{
    partial class EventsViewerForm
    {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ImageListEvents = new System.Windows.Forms.ImageList(this.components);
            this.m_NumberOfEventsLabel = new System.Windows.Forms.Label();
            this.m_Tip = new System.Windows.Forms.ToolTip(this.components);
            this.m_OneShotStartupQueryTimer = new System.Windows.Forms.Timer(this.components);
            this.m_SidePanel = new SearchOptionsPanel();
            this.m_EventsListView = new EventsListView();
            this.SuspendLayout();
            // 
            // m_PrintButton
            // 
            this.m_PrintButton.Location = new System.Drawing.Point(670, 449);
            // 
            // m_CloseButton
            // 
            this.m_CloseButton.Location = new System.Drawing.Point(752, 449);
            // 
            // m_ImageListEvents
            // 
            this.m_ImageListEvents.ColorDepth = System.Windows.Forms.ColorDepth.Depth32Bit;
            this.m_ImageListEvents.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ImageListEvents.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_NumberOfEventsLabel
            // 
            this.m_NumberOfEventsLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_NumberOfEventsLabel.AutoSize = true;
            this.m_NumberOfEventsLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_NumberOfEventsLabel.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_NumberOfEventsLabel.Location = new System.Drawing.Point(12, 465);
            this.m_NumberOfEventsLabel.Name = "m_NumberOfEventsLabel";
            this.m_NumberOfEventsLabel.Size = new System.Drawing.Size(128, 20);
            this.m_NumberOfEventsLabel.TabIndex = 1;
            this.m_NumberOfEventsLabel.Text = "Events in List:   0";
            this.m_Tip.SetToolTip(this.m_NumberOfEventsLabel, "Events Displayed in List");
            // 
            // m_Tip
            // 
            this.m_Tip.AutomaticDelay = 100;
            this.m_Tip.AutoPopDelay = 7000;
            this.m_Tip.InitialDelay = 100;
            this.m_Tip.ReshowDelay = 20;
            this.m_Tip.ShowAlways = true;
            // 
            // m_OneShotStartupQueryTimer
            // 
            this.m_OneShotStartupQueryTimer.Interval = 200;
            this.m_OneShotStartupQueryTimer.Tick += new System.EventHandler(this.m_OneShotStartupQueryTimer_Tick);
            // 
            // m_SidePanel
            // 
            this.m_SidePanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left)));
            this.m_SidePanel.AnimationFrames = 2;
            this.m_SidePanel.BackColor = System.Drawing.Color.Transparent;
            this.m_SidePanel.ExpandBarSide = Ixmebex.UIControls.AnimatedPanelControl.eExpandBarSide.Right;
            this.m_SidePanel.Location = new System.Drawing.Point(3, 10);
            this.m_SidePanel.Name = "m_SidePanel";
            this.m_SidePanel.RefreshInterval = 50;
            this.m_SidePanel.Size = new System.Drawing.Size(278, 431);
            this.m_SidePanel.TabIndex = 5;
            // 
            // m_EventsListView
            // 
            this.m_EventsListView.AllowLiveEvents = true;
            this.m_EventsListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.m_EventsListView.BackColor = System.Drawing.Color.Black;
            this.m_EventsListView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.m_EventsListView.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_EventsListView.ForeColor = System.Drawing.Color.SteelBlue;
            this.m_EventsListView.FullRowSelect = true;
            this.m_EventsListView.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48)))));
            this.m_EventsListView.HeaderLineColor = System.Drawing.Color.DimGray;
            this.m_EventsListView.HideSelection = false;
            this.m_EventsListView.HorizontalPadding = 2;
            this.m_EventsListView.Location = new System.Drawing.Point(287, 10);
            this.m_EventsListView.MultiSelect = false;
            this.m_EventsListView.Name = "m_EventsListView";
            this.m_EventsListView.OwnerDraw = true;
            this.m_EventsListView.SelectedRowColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(99)))));
            this.m_EventsListView.Size = new System.Drawing.Size(549, 430);
            this.m_EventsListView.TabIndex = 4;
            this.m_EventsListView.UseCompatibleStateImageBehavior = false;
            this.m_EventsListView.View = System.Windows.Forms.View.Details;
            this.m_EventsListView.VirtualMode = true;
            // 
            // EventsViewerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(842, 516);
            this.Controls.Add(this.m_NumberOfEventsLabel);
            this.Controls.Add(this.m_SidePanel);
            this.Controls.Add(this.m_EventsListView);
            this.DoubleBuffered = true;
            this.Location = new System.Drawing.Point(0, 0);
            this.MinimumSize = new System.Drawing.Size(350, 150);
            this.Name = "EventsViewerForm";
            this.Text = "Events Viewer";
            this.Load += new System.EventHandler(this.EventsViewerForm_Load);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.EventsViewerForm_FormClosed);
            this.Move += new System.EventHandler(this.EventsViewerForm_Move);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.EventsViewerForm_FormClosing);
            this.Resize += new System.EventHandler(this.EventsViewerForm_Resize);
            this.Controls.SetChildIndex(this.m_EventsListView, 0);
            this.Controls.SetChildIndex(this.m_CloseButton, 0);
            this.Controls.SetChildIndex(this.m_SidePanel, 0);
            this.Controls.SetChildIndex(this.m_PrintButton, 0);
            this.Controls.SetChildIndex(this.m_NumberOfEventsLabel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ImageList m_ImageListEvents;
        private System.Windows.Forms.Label m_NumberOfEventsLabel;
        private EventsListView m_EventsListView;
        private SearchOptionsPanel m_SidePanel;
        private System.Windows.Forms.ToolTip m_Tip;
        private System.Windows.Forms.Timer m_OneShotStartupQueryTimer;
    }
}
