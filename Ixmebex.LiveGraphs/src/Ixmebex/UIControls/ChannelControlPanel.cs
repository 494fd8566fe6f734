/*
 * Wraps a time-series channel panel and an XY channel panel in an expand/collapse side panel, and
 * passes every outside call on to both of them. Subscribe and UnSubscribe give the same proxy
 * lifetime to both sub-panels. UnSubscribe releases the sub-panels before the base panel does its
 * own cleanup. SaveXML and LoadXML store the expanded flag along with each sub-panel's settings.
 * OnGraphAdded and OnGraphRemoved send a graph's UID to both sub-panels, so they track the same
 * set of graphs.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using Ixmebex.Helpers;
using Ixmebex.UID;

namespace Ixmebex.UIControls
{
    /// <summary>
    /// This control contains a panel that can add and remove graph channels from the time series and XY graphs
    /// </summary>
    public partial class ChannelControlPanel : ExpandCollapsePanelEx
    {
        #region Public properties
        /// <summary>
        /// Hidden from the designer's property grid. A container can reach the sub-panel through
        /// it, as the graph container composite does when it links its button panel.
        /// </summary>
        [Browsable(false)]
        public TimeSeriesChannelPanel TimeSeriesChannelPanel
        {
            get
            {
                return m_TimeSeriesChannelPanel;
            }
        }

        [Browsable(false)]
        public XYChannelPanel XYChannelPanel
        {
            get
            {
                return m_XYChannelPanel;
            }
        }
        #endregion // Public properties

        #region Intialization / Subscription / Termination
        /// <summary>
        /// Initializes a new instance of the ChannelControlPanel class.
        /// </summary>
        public ChannelControlPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Subscribes to the required subscriptions
        /// </summary>
        /// <param name="iSP">The interface subscription proxy object that is used to manage UI subscriptions.</param>
        public void Subscribe(IUISubscriptionProxy iSP)
        {
            // Both sub-panels share the one proxy, and this class keeps no reference to it itself.
            m_TimeSeriesChannelPanel.Subscribe(iSP);
            m_XYChannelPanel.Subscribe(iSP);
        }

        /// <summary>
        /// Unsubscribes from the subscriptions
        /// </summary>
        public override void UnSubscribe()
        {
            m_TimeSeriesChannelPanel.UnSubscribe();
            m_XYChannelPanel.UnSubscribe();
            // Base cleanup runs only after both sub-panels have unsubscribed.
            base.UnSubscribe();
        }
        #endregion // Intialization / Subscription / Termination

        #region XML Serialize / Deserialize
        /// <summary>
        /// This method will save this object to the provided XmlDocument and XmlElement
        /// </summary>
        public void SaveXML(ref XmlDocument doc, ref XmlElement formElement)
        {
            // A null parent element means nothing is written at all, not even the sub-panels'
            // settings. The doc argument itself is not checked.
            if (formElement == null)
            {
                return;
            }
            XmlElement thisElement = doc.CreateElement("ChannelControlPanel");

            // Append this element to the formElement
            formElement.AppendChild(thisElement);

            // Create a child node for each property we want to save
            XMLHelper.SaveAttribute(ref doc, ref thisElement, "IsExpanded", IsExpanded());

            // The sub-panels nest their settings under the new ChannelControlPanel element, not
            // directly under formElement.
            m_TimeSeriesChannelPanel.SaveXML(ref doc, ref thisElement);
            m_XYChannelPanel.SaveXML(ref doc, ref thisElement);
        }

        /// <summary>
        /// This method will load this object from the provided XmlElement
        /// </summary>
        /// <param name="formElement"></param>
        public void LoadXML(XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }

            // The sub-panels receive the ChannelControlPanel child, where their settings were saved. Their
            // settings are restored before the expanded state is applied.
            XmlElement thisElement = (formElement.SelectSingleNode("ChannelControlPanel") as XmlElement) ?? formElement;
            m_XYChannelPanel.LoadXML(thisElement);
            m_TimeSeriesChannelPanel.LoadXML(thisElement);

            // The third argument is the fallback value. Any result other than true collapses the
            // panel, so loading always leaves it in a definite expanded or collapsed state.
            if (XMLHelper.LoadAttribute(formElement.SelectSingleNode("ChannelControlPanel") as XmlElement, "IsExpanded", false) == true)
            {
                ExpandPanel();
            }
            else
            {
                CollapsePanel();
            }
        }
        #endregion

        #region Subscription Callbacks
        /// <summary>
        /// Callback executed when a graph is added, we need to add the relevant graph to our channel add panel
        /// </summary>
        public void OnGraphAdded(DataObjectUID graphUID)
        {
            // Each graph UID goes to both sub-panels, which keeps their graph lists in step.
            // Removal follows the same pattern.
            m_TimeSeriesChannelPanel.OnGraphAdded(graphUID);
            m_XYChannelPanel.OnGraphAdded(graphUID);
        }

        public void OnGraphRemoved(DataObjectUID graphUID)
        {
            m_TimeSeriesChannelPanel.OnGraphRemoved(graphUID);
            m_XYChannelPanel.OnGraphRemoved(graphUID);
        }
        #endregion // Subscription Callbacks

        #region 'Class override' and others
        /// <summary>
        /// Prevent this control time from expiring
        /// </summary>
        public override object InitializeLifetimeService()
        {
            // Returning null gives the object an unlimited .NET remoting lease, so the lease never
            // expires.
            return null;
        }

        /// <remarks>This override has been added to allow VSDesigner to render UserControls correctly</remarks>
        protected override void Dispose(bool disposing)
        {
            // Designer-created components are disposed only on explicit disposal, not from a
            // finalizer. The base call then releases the child controls.
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }
        #endregion // 'Class override' and others
    }
}
