/*
 * Pairs a job tree with a TimeSeriesButtonPanel and passes subscription, graph events and XML
 * persistence straight through to them. The constructor wires the tree into the button panel after
 * InitializeComponent, so the panel's node-selection subscription works once it loads. The owner
 * must set ButtonPanel.GraphContainerWithSlider before graph events arrive, because the button
 * panel reads the active graph from it.
 */
using Ixmebex.UID;
using Ixmebex.UIControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class TimeSeriesChannelPanel : UserControl
    {
        private IContainer components;
        private JobTreeView m_JobTree;
        private TimeSeriesButtonPanel m_TimeSeriesButtonPanel;

        #region Properties

        [Browsable(false)]
        public JobTreeView JobTree => m_JobTree;

        [Browsable(false)]
        public TimeSeriesButtonPanel ButtonPanel => m_TimeSeriesButtonPanel;

        #endregion

        #region Construction

        public TimeSeriesChannelPanel()
        {
            InitializeComponent();

            m_JobTree.ImageSize = ImageProvider.ImageSize.eLarge;
            // Must follow InitializeComponent, which sets JobTree to null, and precede the button
            // panel's Load, where it subscribes to node selection.
            m_TimeSeriesButtonPanel.JobTree = m_JobTree;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        public void Subscribe(IUISubscriptionProxy iSP)
        {
            // The tree and the button panel are subscribed to the same proxy, and UnSubscribe
            // releases both in the same order.
            this.m_JobTree.Subscribe(iSP);
            this.m_TimeSeriesButtonPanel.Subscribe(iSP);
        }

        public void UnSubscribe()
        {
            this.m_JobTree.UnSubscribe();
            this.m_TimeSeriesButtonPanel.UnSubscribe();
        }

        public void OnGraphAdded(DataObjectUID graphUID)
        {
            m_TimeSeriesButtonPanel.OnGraphAdded(graphUID);
        }

        public void OnGraphRemoved(DataObjectUID graphUID)
        {
            m_TimeSeriesButtonPanel.OnGraphRemoved(graphUID);
        }

        public void OnGraphSelected(DataObjectUID graphUID)
        {
            // Raises this panel above its siblings when one of its graphs becomes selected.
            BringToFront();
            m_TimeSeriesButtonPanel.OnGraphSelected(graphUID);
        }

        public void SaveXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }

            // Nothing is written unless the caller supplies a form element.
            m_TimeSeriesButtonPanel.SaveXML(ref doc, ref formElement);
        }

        public void LoadXML(System.Xml.XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }

           // Loading makes the button panel rebuild its axis groups.
           m_TimeSeriesButtonPanel.LoadXML(formElement);
        }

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
            this.m_TimeSeriesButtonPanel = new TimeSeriesButtonPanel();
            this.m_JobTree = new JobTreeView();
            this.SuspendLayout();
            // 
            // m_TimeSeriesButtonPanel
            // 
            this.m_TimeSeriesButtonPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_TimeSeriesButtonPanel.BackColor = Color.Black;
            this.m_TimeSeriesButtonPanel.GraphContainerWithSlider = null;
            this.m_TimeSeriesButtonPanel.JobTree = null;
            this.m_TimeSeriesButtonPanel.Location = new Point(210, 0);
            this.m_TimeSeriesButtonPanel.Margin = new Padding(0);
            this.m_TimeSeriesButtonPanel.Name = "m_TimeSeriesButtonPanel";
            this.m_TimeSeriesButtonPanel.Size = new Size(126, 333);
            this.m_TimeSeriesButtonPanel.TabIndex = 12;
            // 
            // m_JobTree
            // 
            this.m_JobTree.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_JobTree.BackColor = Color.Black;
            this.m_JobTree.ForeColor = Color.SteelBlue;
            this.m_JobTree.HideSelection = false;
            this.m_JobTree.ImageSize = ImageProvider.ImageSize.eLarge;
            this.m_JobTree.Location = new Point(0, 0);
            this.m_JobTree.Margin = new Padding(0);
            this.m_JobTree.Name = "m_JobTree";
            this.m_JobTree.ShowJobEditingContextMenu = false;
            this.m_JobTree.ShowObservationNodes = true;
            this.m_JobTree.ShowSystemNode = false;
            this.m_JobTree.Size = new Size(210, 333);
            this.m_JobTree.TabIndex = 13;
            // 
            // TimeSeriesChannelPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.Controls.Add(this.m_JobTree);
            this.Controls.Add(this.m_TimeSeriesButtonPanel);
            this.ForeColor = Color.SteelBlue;
            this.Name = "TimeSeriesChannelPanel";
            this.Size = new Size(336, 333);
            this.ResumeLayout(false);
        }
    }
}
