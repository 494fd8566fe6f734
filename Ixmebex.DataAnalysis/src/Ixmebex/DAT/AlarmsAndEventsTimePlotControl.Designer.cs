using System.Windows.Forms;
using Ixmebex.AlarmModel;
using Ixmebex.EventModel;
using Ixmebex.NReferenceFrame;

namespace Ixmebex.DAT
{
    partial class AlarmsAndEventsTimePlotControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_AlarmsAndEventsViewUserControl = new AlarmsAndEventsView();
            this.SuspendLayout();
            // 
            // m_AlarmsAndEventsViewUserControl
            // 
            this.m_AlarmsAndEventsViewUserControl.AlarmsPlottedList = null;
            this.m_AlarmsAndEventsViewUserControl.AllDataLoaded = false;
            this.m_AlarmsAndEventsViewUserControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_AlarmsAndEventsViewUserControl.AutoScroll = true;
            this.m_AlarmsAndEventsViewUserControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.m_AlarmsAndEventsViewUserControl.BackColor = System.Drawing.Color.Black;
            this.m_AlarmsAndEventsViewUserControl.EarliestDataTextBox = new System.DateTime(0L);
            this.m_AlarmsAndEventsViewUserControl.EventsPlottedList = null;
            this.m_AlarmsAndEventsViewUserControl.LatestDataTextBox = new System.DateTime(0L);
            this.m_AlarmsAndEventsViewUserControl.Location = new System.Drawing.Point(2, 2);
            this.m_AlarmsAndEventsViewUserControl.Name = "m_AlarmsAndEventsViewUserControl";
            this.m_AlarmsAndEventsViewUserControl.NewDecimatedAlarmData = false;
            this.m_AlarmsAndEventsViewUserControl.NewDecimatedEventData = false;
            this.m_AlarmsAndEventsViewUserControl.ReferenceFrameManager = null;
            this.m_AlarmsAndEventsViewUserControl.Size = new System.Drawing.Size(1291, 620);
            this.m_AlarmsAndEventsViewUserControl.TabIndex = 0;
            this.m_AlarmsAndEventsViewUserControl.TabStop = false;
            this.m_AlarmsAndEventsViewUserControl.DataRePlotted += new AlarmsAndEventsView.DataRePlottedEventHandler(this.m_AlarmsAndEventsViewUserControl_DataRePlotted);
            // 
            // AlarmsAndEventsTimePlotControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.Black;
            this.Controls.Add(this.m_AlarmsAndEventsViewUserControl);
            this.Name = "AlarmsAndEventsTimePlotControl";
            this.Size = new System.Drawing.Size(1295, 623);
            this.ResumeLayout(false);

        }

        #endregion

        private AlarmsAndEventsView m_AlarmsAndEventsViewUserControl;
    }
}
