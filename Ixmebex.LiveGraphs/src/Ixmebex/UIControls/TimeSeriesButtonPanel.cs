/*
 * Keeps a side panel of per-Y-axis add and remove button groups in step with the active graph, and
 * enables the add buttons only when the selected job-tree node can become a time-series channel.
 * Every graph event rebuilds the groups from the graph's Y axes through PopulateButtons and then
 * re-runs the enablement check. The same check runs again at click time, so a stale enabled button
 * cannot add an invalid channel. Removal goes through a popup: the remove button shows a
 * RemoveChannelForm, and the popup-closed handler applies the user's choice and rebuilds. JobTree
 * and GraphContainerWithSlider must both be set before any of this runs.
 */
using Ixmebex.IntelligentCombos;
using Ixmebex.UID;
using Ixmebex.UI;
using Ixmebex.UIControls;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Ixmebex.UIControls
{
    public class TimeSeriesButtonPanel : UserControl
    {
        #region Members
        const int ButtonWidth  = 80;
        const int ButtonHeight = 42;
        /// <summary>
        /// Stored by Subscribe; in this class it is only handed on to the frame-of-reference combo.
        /// </summary>
        IUISubscriptionProxy m_IUISubscriptionProxy;
        /// <summary>
        /// A single helper is shared by all remove buttons, and its PopupClosed handler is where
        /// channels are actually removed.
        /// </summary>
        private PopupWindowHelper m_PopupHelper;

        private IContainer components;
        private StandardButton m_AddToNewYAxisButton;
        private IntelligentCombos.FrameOfReferenceCombo m_FrameOfReferenceCombo;
        private ToolTip m_ToolTip;
        /// <summary>
        /// Holds exactly one TimeSeriesButtonGroup per Y axis of the active graph, and nothing
        /// else, because SetAddToButtonStates casts every child to that type.
        /// </summary>
        private DistributePanel m_DistributePanel;

        /// <summary>
        /// Must be set before Load for the node-selection subscription to be made, and
        /// CanAddTimeSeriesChannel dereferences it without a null check.
        /// </summary>
        [Browsable(false)]
        public JobTreeView JobTree { get; set; }

        /// <summary>
        /// Supplies the active graph, which decides whether any groups exist; PopulateButtons and
        /// CanAddTimeSeriesChannel dereference it without a null check.
        /// </summary>
        [Browsable(false)]
        public GraphContainerWithSlider GraphContainerWithSlider { get; set; }

        #endregion

        #region Construction

        public TimeSeriesButtonPanel()
        {
            InitializeComponent();

            // Starts disabled until a valid observation is selected on an active time-series
            // graph.
            m_AddToNewYAxisButton.Enabled = false;

            m_PopupHelper = new PopupWindowHelper();
            m_PopupHelper.PopupClosed += new PopupClosedEventHandler(m_PopupHelper_PopupClosed);                   
            m_PopupHelper.PopupCancel += new PopupCancelEventHandler(m_PopupHelper_PopupCancel);

            // A frame-of-reference change re-runs the enablement check, because time, plot and
            // trace observations cannot be added without a chosen frame.
            FrameOfReferenceCombo.Click += new MenuCombo.FrameOfReferenceChangedDelegate(m_FrameOfReferenceCombo_Click);
        }

        [Browsable(false)]
        public IntelligentCombos.FrameOfReferenceCombo FrameOfReferenceCombo => m_FrameOfReferenceCombo;

        public void Subscribe(IUISubscriptionProxy iSP)
        {
            m_IUISubscriptionProxy = iSP;
            m_FrameOfReferenceCombo.Subscribe(m_IUISubscriptionProxy);
        }

        public void UnSubscribe()
        {
            m_FrameOfReferenceCombo.UnSubscribe();
        }

        public void OnGraphAdded(DataObjectUID graphUID)
        {
            // Rebuilding comes first so that the new groups exist when the enablement check sets
            // their add buttons.
            PopulateButtons();
            var currentNode = JobTree.SelectedJobTreeNode;
            JobTree_NodeSelectedEventHandler(currentNode);
        }

        public void OnGraphRemoved(DataObjectUID graphUID)
        {
            PopulateButtons();
            var currentNode = JobTree.SelectedJobTreeNode;
            JobTree_NodeSelectedEventHandler(currentNode);
        }

        public void OnGraphSelected(DataObjectUID graphUID) 
        {            
            PopulateButtons();
            var currentNode = JobTree.SelectedJobTreeNode;
            JobTree_NodeSelectedEventHandler(currentNode);
        }

        public void SaveXML(ref System.Xml.XmlDocument doc, ref System.Xml.XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }
        }

        public void LoadXML(System.Xml.XmlElement formElement)
        {
            if (formElement == null)
            {
                return;
            }

            // Rebuilds the per-axis groups from whatever graph is active when loading.
            PopulateButtons();
        }

        /// <summary>
        /// Returning null gives a remoted instance an unlimited lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        private void TimeSeriesButtonPanel_Load(object sender, EventArgs e)
        {
            // TimeSeriesChannelPanel assigns JobTree in its constructor, which runs before Load,
            // so the subscription is made there.
            if (JobTree != null)
            {
                JobTree.NodeSelectedEvent += JobTree_NodeSelectedEventHandler;
            }
        }

        private void JobTree_NodeSelectedEventHandler(JobTreeNode node)
        {
            // The node argument is ignored; the check reads JobTree's current selection instead.
            if (CanAddTimeSeriesChannel(out var graph, out var _))
            {
                SetAddToButtonStates(true);
            }
            else
            {
                SetAddToButtonStates(false);
            }
        }

        private void m_FrameOfReferenceCombo_Click(ReferenceFrameUID uid)
        {
            if (CanAddTimeSeriesChannel(out var graph, out var _))
            {
                SetAddToButtonStates(true);
            }
            else
            {
                SetAddToButtonStates(false);
            }
        }

        private void AddToNewYAxisButton_Click(object sender, EventArgs e)
        {
            if (CanAddTimeSeriesChannel(out var activeGraph, out var obsUIDNode))
            {
                ReferenceFrameUID refFrame = null;
                // Only time, plot and trace observations carry a frame of reference, and the
                // others get null. CanAddTimeSeriesChannel has already ensured the combo selection
                // is non-null for these three types.
                if (obsUIDNode.ObservationType == EObservationType.eTime || obsUIDNode.ObservationType == EObservationType.ePlot || obsUIDNode.ObservationType == EObservationType.eTrace)
                {
                    refFrame = m_FrameOfReferenceCombo.SelectedItemUID;
                }

                var newObservationSubscriptionSource = new ObservationSubscriptionSource(obsUIDNode.SourceUID, obsUIDNode.ObservationType, obsUIDNode.ObservationSubType, refFrame);
                activeGraph.AddTimeChannelToNewStackingYAxis(newObservationSubscriptionSource);
                // Rebuilds so that a group appears for the axis just created.
                PopulateButtons();
                JobTree_NodeSelectedEventHandler(JobTree.SelectedJobTreeNode);
            }                     
        }

        private void AddChannelButton_Click(object sender, EventArgs e)
        {
            if (CanAddTimeSeriesChannel(out var activeGraph, out var obsUIDNode))
            {
                ReferenceFrameUID refFrame = null;
                if (obsUIDNode.ObservationType == EObservationType.eTime || obsUIDNode.ObservationType == EObservationType.ePlot || obsUIDNode.ObservationType == EObservationType.eTrace)
                {
                    refFrame = m_FrameOfReferenceCombo.SelectedItemUID;
                }

                var newObservationSubscriptionSource = new ObservationSubscriptionSource(obsUIDNode.SourceUID, obsUIDNode.ObservationType, obsUIDNode.ObservationSubType, refFrame);

                // The sender's Tag is read as its TimeSeriesButtonGroup, and the group's YAxisName
                // picks the axis that receives the channel.
                var buttonGroup = ((sender as StandardButton).Tag as TimeSeriesButtonGroup);
                activeGraph.AddTimeChannelToExistingYAxis(newObservationSubscriptionSource, buttonGroup.YAxisName);
            }           
        }

        private void RemoveChannelButton_Click(object sender, EventArgs e)
        {
            var graph = GraphContainerWithSlider.ActiveGraph;
            if (graph == null)
            {
                return;
            }

            var buttonGroup = ((sender as StandardButton).Tag as TimeSeriesButtonGroup);
            var removeChannelForm = new RemoveChannelForm();
            var size = removeChannelForm.ClientSize;
            // The popup is anchored to the remove button's bottom-left corner, in screen
            // coordinates.
            var lowerChannelLocation = buttonGroup.RemoveChannelButton.PointToScreen(new Point(0, 0));
            lowerChannelLocation.Y += buttonGroup.RemoveChannelButton.Height;

            // get screen that the button might appear on the edge so can resize
            foreach (var sc in Screen.AllScreens)
            {
                // Only the screen containing the anchor point is tested, and if none contains it
                // the popup stays below the button. Example: with the anchor at y=1000, a form 300
                // high and a working-area bottom of 1200, 1000+300+10 > 1200, so the anchor moves
                // up by the button height and 300, and the popup's bottom meets the button's top.
                if (sc.Bounds.Contains(lowerChannelLocation))
                {
                    if (lowerChannelLocation.Y + size.Height + 10 > sc.WorkingArea.Bottom)
                    {
                        lowerChannelLocation.Y -= buttonGroup.RemoveChannelButton.Height;
                        lowerChannelLocation.Y -= size.Height;
                    }
                    break;
                }
            }

            removeChannelForm.YAxisName = buttonGroup.YAxisName;
            // The form lists only this axis's observations, plus the axis name for removing all of
            // them.
            removeChannelForm.GraphObservationsForThisYAxis = graph.GetGraphObservationsForYAxis(buttonGroup.YAxisName);
            m_PopupHelper.ShowPopup(this, removeChannelForm, lowerChannelLocation);
        }

        private void m_PopupHelper_PopupClosed(object sender, PopupClosedEventArgs e)
        {
            var graph = GraphContainerWithSlider.ActiveGraph;
            if (graph == null)
            {
                return;
            }

            // PopupClosed only follows ShowPopup from RemoveChannelButton_Click, so the popup is
            // always a RemoveChannelForm.
            var rcf = e.Popup as RemoveChannelForm;

            // A null SelectedItem means nothing was chosen. A GraphObservation removes one channel
            // and rebuilds only if RemoveChannel reports success; a String removes every channel
            // on that axis name and always rebuilds.
            if (rcf.SelectedItem != null)
            {
                if (rcf.SelectedItem is GraphObservation)
                {                  
                    if (graph.RemoveChannel(rcf.SelectedItem as GraphObservation))
                    {
                        PopulateButtons();
                        JobTree_NodeSelectedEventHandler(JobTree.SelectedJobTreeNode);
                    }                                            
                }
                else if (rcf.SelectedItem is String)
                {
                    graph.RemoveAllChannels(rcf.SelectedItem as String);
                    PopulateButtons();
                    JobTree_NodeSelectedEventHandler(JobTree.SelectedJobTreeNode);
                }
            }
        }

        private void m_PopupHelper_PopupCancel(object sender, PopupCancelEventArgs e)
        {
            
        }

        /// <summary>
        /// Applies one state to the new-axis button and to every group's add button, so all of them
        /// always agree.
        /// </summary>
        private void SetAddToButtonStates(bool state)
        {
            m_AddToNewYAxisButton.Enabled = state;
            foreach (var c in m_DistributePanel.Controls)
            {
                (c as TimeSeriesButtonGroup).AddChannelButton.Enabled = state;
            }
        }

        /// <summary>
        /// The checks run in order: an active graph exists, it is time-series, a tree node is
        /// selected, that node is an ObservationUIDNode, and a time, plot or trace node has a
        /// chosen frame of reference. On false, activeGraph may still hold the graph, so callers
        /// must use the outputs only on true.
        /// </summary>
        private bool CanAddTimeSeriesChannel(out Graph activeGraph, out ObservationUIDNode obsUIDNode)
        {
            // Both out parameters must be assigned before the first return.
            activeGraph = null;
            obsUIDNode = null;

            activeGraph = GraphContainerWithSlider.ActiveGraph;
            if (activeGraph == null)
            {
                return false;
            }

            if (!activeGraph.IsTimeSeries)
            {
                return false;
            }

            var currentNode = JobTree.SelectedJobTreeNode;
            if (currentNode == null)
            {
                return false;
            }

            obsUIDNode = currentNode.BaseUIDNode as ObservationUIDNode;
            if (obsUIDNode == null)
            {
                return false;
            }

            if (obsUIDNode.ObservationType == EObservationType.eTrace || obsUIDNode.ObservationType == EObservationType.eTime || obsUIDNode.ObservationType == EObservationType.ePlot)
            {
                // check the frame of ref
                if (m_FrameOfReferenceCombo.SelectedItemUID == null)
                {
                    return false;
                }
            }               

            return true;                
        }
       
        private void PopulateButtons()
        {
            // Old groups are discarded on every rebuild, and with no active graph the panel stays
            // empty.
            while (m_DistributePanel.Controls.Count > 0)
            {
                m_DistributePanel.Controls[0].Dispose();
            }

            var graph = GraphContainerWithSlider.ActiveGraph;
            if (graph != null)
            {
                // New groups are created with fresh click handlers, one per Y axis, in the order
                // YAxes enumerates them.
                foreach (Iocomp.Classes.PlotYAxis yaxis in graph.YAxes)
                {
                    var buttonGroup = new TimeSeriesButtonGroup();
                    buttonGroup.YAxisName = yaxis.Name;
                    buttonGroup.AddChannelButton.Click += new StandardButton.StandardButtonDelegate(AddChannelButton_Click);
                    buttonGroup.RemoveChannelButton.Click += new StandardButton.StandardButtonDelegate(RemoveChannelButton_Click);
                    m_DistributePanel.Controls.Add(buttonGroup);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The frame combo sits at the top, the group panel fills the middle and stretches with the
        /// control, and the new-axis button is anchored to the bottom.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new ComponentResourceManager(typeof(TimeSeriesButtonPanel));
            this.m_ToolTip = new ToolTip(this.components);
            this.m_AddToNewYAxisButton = new StandardButton();
            this.m_FrameOfReferenceCombo = new IntelligentCombos.FrameOfReferenceCombo();
            this.m_DistributePanel = new DistributePanel();
            this.SuspendLayout();
            // 
            // m_ToolTip
            // 
            this.m_ToolTip.AutomaticDelay = 100;
            this.m_ToolTip.AutoPopDelay = 3000;
            this.m_ToolTip.InitialDelay = 100;
            this.m_ToolTip.ReshowDelay = 20;
            this.m_ToolTip.ShowAlways = true;
            // 
            // m_AddToNewYAxisButton
            // 
            this.m_AddToNewYAxisButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_AddToNewYAxisButton.BackColor = Color.Transparent;
            this.m_AddToNewYAxisButton.BorderWidth = 2;
            this.m_AddToNewYAxisButton.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_AddToNewYAxisButton.ButtonPressedBorderColour = Color.FromArgb(255, 170, 0);
            this.m_AddToNewYAxisButton.Checked = false;
            this.m_AddToNewYAxisButton.Font = new Font("Microsoft Sans Serif", 9F);
            this.m_AddToNewYAxisButton.ForeColor = Color.SteelBlue;
            this.m_AddToNewYAxisButton.HideImageWhenDisabled = false;
            this.m_AddToNewYAxisButton.HorizontalImageOverlapWithText = 1;
            this.m_AddToNewYAxisButton.Image = (Image)resources.GetObject("m_AddToNewYAxisButton.Image");
            this.m_AddToNewYAxisButton.ImageAlignment = ContentAlignment.MiddleCenter;
            this.m_AddToNewYAxisButton.InsideBorderMargin = 2;
            this.m_AddToNewYAxisButton.Label = "Add New Y Axis";
            this.m_AddToNewYAxisButton.Location = new Point(3, 309);
            this.m_AddToNewYAxisButton.Margin = new Padding(1);
            this.m_AddToNewYAxisButton.Name = "m_AddToNewYAxisButton";
            this.m_AddToNewYAxisButton.PressShift = 2;
            this.m_AddToNewYAxisButton.Size = new Size(124, 40);
            this.m_AddToNewYAxisButton.TabIndex = 0;
            this.m_AddToNewYAxisButton.TextAlignment = ContentAlignment.MiddleCenter;
            this.m_AddToNewYAxisButton.TextImageRelation = TextImageRelation.ImageBeforeText;
            this.m_AddToNewYAxisButton.Toggle = false;
            this.m_ToolTip.SetToolTip(this.m_AddToNewYAxisButton, "Add Channel to New YAxis");
            this.m_AddToNewYAxisButton.UseButtonPressedBorderColour = true;
            this.m_AddToNewYAxisButton.VerticalTextShift = 0;
            this.m_AddToNewYAxisButton.Click += new StandardButton.StandardButtonDelegate(this.AddToNewYAxisButton_Click);
            // 
            // m_FrameOfReferenceCombo
            // 
            this.m_FrameOfReferenceCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_FrameOfReferenceCombo.BackColor = Color.Black;
            this.m_FrameOfReferenceCombo.BorderWidth = 2;
            this.m_FrameOfReferenceCombo.ButtonNormalBorderColour = Color.SteelBlue;
            this.m_FrameOfReferenceCombo.ComboSize = ComboSize.Small;
            this.m_FrameOfReferenceCombo.Location = new Point(3, 5);
            this.m_FrameOfReferenceCombo.Name = "m_FrameOfReferenceCombo";
            this.m_FrameOfReferenceCombo.SelectedItemUID = null;
            this.m_FrameOfReferenceCombo.Size = new Size(121, 29);
            this.m_FrameOfReferenceCombo.TabIndex = 3;
            this.m_ToolTip.SetToolTip(this.m_FrameOfReferenceCombo, "Frame of reference");
            // 
            // m_DistributePanel
            // 
            this.m_DistributePanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_DistributePanel.FlowDirection = FlowDirection.BottomUp;
            this.m_DistributePanel.Location = new Point(0, 41);
            this.m_DistributePanel.Margin = new Padding(0, 0, 0, 3);
            this.m_DistributePanel.Name = "m_DistributePanel";
            this.m_DistributePanel.Size = new Size(127, 264);
            this.m_DistributePanel.TabIndex = 4;
            // 
            // TimeSeriesButtonPanel
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Black;
            this.Controls.Add(this.m_DistributePanel);
            this.Controls.Add(this.m_FrameOfReferenceCombo);
            this.Controls.Add(this.m_AddToNewYAxisButton);
            this.Name = "TimeSeriesButtonPanel";
            this.Size = new Size(127, 350);
            this.Load += new EventHandler(this.TimeSeriesButtonPanel_Load);
            this.ResumeLayout(false);
        }
    }
}
