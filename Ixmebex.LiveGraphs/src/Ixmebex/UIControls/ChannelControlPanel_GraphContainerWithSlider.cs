/*
 * Places the channel panel to the left of a graph container and keeps the two edge to edge as the
 * panel expands or collapses. The constructor passes the container to the time-series button
 * panel. Subscribe and UnSubscribe forward to both children. The panel's expand/collapse event
 * drives the resizing handler.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// This is a composite control consisting of the ChannelControlPanel docked to
    /// the left of a GraphContainerWithSlider. When the ChannelControlPanel expands
    /// or collapses the GraphContainerWithSlider will resize appropriately.
    /// </summary>
    public partial class ChannelControlPanel_GraphContainerWithSlider : UserControl
    {
        #region Public Properties
        [Browsable(false)]
        public ChannelControlPanel ChannelControlPanel
        {
            get
            {
                return m_ChannelControlPanel;
            }
        }

        [Browsable(false)]
        public GraphContainerWithSlider GraphContainerWithSlider
        {
            get
            {
                return m_GraphContainerWithSlider;
            }
        }
        #endregion
        #region Public Methods
        #region Subscribe / Unsubscribe
        /// <summary>
        /// Initializes a new instance of the ChannelControlPanel_GraphContainerWithSlider class.
        /// </summary>
        public ChannelControlPanel_GraphContainerWithSlider()
        {
            // Both children must already exist before the button panel can be given the container
            // reference.
            InitializeComponent();

            // Needed to link the container to the graph buttons
            m_ChannelControlPanel.TimeSeriesChannelPanel.ButtonPanel.GraphContainerWithSlider = m_GraphContainerWithSlider;
        }

        /// <param name="iSP">The interface subscription proxy object that is used to manage UI subscriptions.</param>
        public void Subscribe(IUISubscriptionProxy iSP)
        {
            m_ChannelControlPanel.Subscribe(iSP);
            m_GraphContainerWithSlider.Subscribe(iSP);
        }

        public void UnSubscribe()
        {
            m_ChannelControlPanel.UnSubscribe();
            m_GraphContainerWithSlider.UnSubscribe();
        }
        #endregion

        #region 'Class override' and others
        // Prevent this control time from expiring
        public override object InitializeLifetimeService()
        {
            // Null grants an unlimited remoting lease.
            return null;
        }
        #endregion // 'Class override' and others

        #endregion // Public Methods

        /// <summary>
        /// Example using the designer sizes: panel at X 0 with width 443, container at X 443 with
        /// width 464, client width 907. An event with offset 0 and width 23 gives a panel width of
        /// 23, a container X of 23, and a container width of 907 - 23 = 884.
        /// </summary>
        private void m_ChannelControlPanel_ExpandCollapsePanelEvent(int requestedXOffset, int requestedWidth)
        {
            // The offset shifts the current X rather than setting it. The panel must be moved and
            // resized before the container reads the panel's new right edge.
            m_ChannelControlPanel.Location = new Point(m_ChannelControlPanel.Location.X + requestedXOffset, m_ChannelControlPanel.Location.Y);
            m_ChannelControlPanel.Width = requestedWidth;
            m_GraphContainerWithSlider.Location = new Point(m_ChannelControlPanel.Location.X + m_ChannelControlPanel.Width, m_GraphContainerWithSlider.Location.Y);
            // The container fills all the client width to the right of the panel, so after each
            // event the two controls neither overlap nor leave a gap.
            m_GraphContainerWithSlider.Width = ClientRectangle.Width - m_GraphContainerWithSlider.Location.X;
        }
    }
}
