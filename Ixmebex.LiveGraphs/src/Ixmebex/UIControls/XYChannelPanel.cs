/*
 * The channel panel for XY graphs, the counterpart of the time-series channel panel that shares
 * its place in the channel control panel. XY graphs are not built yet (the graph container
 * refuses to create one), so no graph ever reaches this panel: it has no channels to offer,
 * nothing to subscribe to and nothing to save.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    public class XYChannelPanel : UserControl
    {
        public XYChannelPanel()
        {
            BackColor = Color.Black;
            ForeColor = Color.SteelBlue;
        }

        public void Subscribe(IUISubscriptionProxy iSP)
        {
        }

        public void UnSubscribe()
        {
        }

        public void OnGraphAdded(DataObjectUID graphUID)
        {
        }

        public void OnGraphRemoved(DataObjectUID graphUID)
        {
        }

        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {
        }

        public void LoadXML(XmlElement formElement)
        {
        }
    }
}
