/*
 * The body of the live graph tool: the channel panel (job tree, frame of reference, per-axis add
 * and remove buttons) beside the graph container with its time slider. Subscribe hands the proxy
 * to both; when no graph was restored from saved settings it creates the stacked time-series
 * graph, and it tells the channel panel which graph is active so its buttons match the graph's
 * axes. Saved settings hold the channel panel and the graphs side by side under the form's
 * element; loading restores the graphs before the channel panel, whose buttons follow them.
 */
using System.Windows.Forms;
using System.Xml;

namespace Ixmebex.UIControls
{
    public class GraphTool : UserControl
    {
        private const string DefaultGraphName = "Live Graph";
        private const int DefaultRingBufferSize = 24 * 3600; // one point a second for a day

        private readonly ChannelControlPanel_GraphContainerWithSlider m_ChannelsAndGraphs;

        public GraphTool()
        {
            m_ChannelsAndGraphs = new ChannelControlPanel_GraphContainerWithSlider();
            m_ChannelsAndGraphs.Name = "m_ChannelsAndGraphs";
            m_ChannelsAndGraphs.Dock = DockStyle.Fill;
            m_ChannelsAndGraphs.Margin = new Padding(0);
            Controls.Add(m_ChannelsAndGraphs);
        }

        public void Subscribe(IUISubscriptionProxy iSP)
        {
            m_ChannelsAndGraphs.Subscribe(iSP);

            GraphContainerWithSlider graphs = m_ChannelsAndGraphs.GraphContainerWithSlider;
            if (graphs.ActiveGraph == null)
            {
                graphs.CreateGraph(null, GraphType.StackedTimeSeries, DefaultGraphName, DefaultRingBufferSize);
            }
            m_ChannelsAndGraphs.ChannelControlPanel.OnGraphAdded(graphs.ActiveGraphUID);
        }

        public void UnSubscribe()
        {
            m_ChannelsAndGraphs.UnSubscribe();
        }

        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {
            m_ChannelsAndGraphs.ChannelControlPanel.SaveXML(ref doc, ref formElement);
            m_ChannelsAndGraphs.GraphContainerWithSlider.SaveXML(ref doc, ref formElement);
        }

        public void LoadXML(XmlElement formElement)
        {
            m_ChannelsAndGraphs.GraphContainerWithSlider.LoadXML(formElement);
            m_ChannelsAndGraphs.ChannelControlPanel.LoadXML(formElement);
        }
    }
}
